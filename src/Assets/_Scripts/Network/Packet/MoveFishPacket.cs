/*
 * Request and reply for moving a fish between aquariums. The request sends the transaction number,
 * source aquarium number, eight-byte fish serial and destination aquarium number. The reply
 * returns the transaction number, a result code and the same three fields, followed by the
 * signature check.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class MoveFishPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_srcAquaNum = 0;
    public ulong m_fishSN = 0;
    public byte m_dstAquaNum;

    public MoveFishPacket()
    {
      m_code = 52;
    }

    public override object Clone()
    {
      MoveFishPacket packet = new MoveFishPacket
      {
        m_transNum = m_transNum,
        m_srcAquaNum = m_srcAquaNum,
        m_fishSN = m_fishSN,
        m_dstAquaNum = m_dstAquaNum
        ,
      }; return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_srcAquaNum);
      ossStream.Encode8(m_fishSN);
      ossStream.Encode1(m_dstAquaNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      // The result code is the only field in the reply that the request does not contain.
      m_resultCode = issStream.Decode4();
      m_srcAquaNum = issStream.Decode1();
      m_fishSN = issStream.Decode8();
      m_dstAquaNum = issStream.Decode1();

      return issStream.CheckSignature();
    }
  }
}
