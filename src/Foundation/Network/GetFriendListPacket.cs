/*
 * Carries only the transaction number in each direction; decoding reads it back and then checks
 * the signature.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetFriendListPacket : CloneableSmartPacket
  {
    public GetFriendListPacket()
    {
      m_code = 58;
    }

    public override object Clone()
    {
      GetFriendListPacket packet = new GetFriendListPacket
      {
        m_transNum = m_transNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();

      return issStream.CheckSignature();
    }
  }
}
