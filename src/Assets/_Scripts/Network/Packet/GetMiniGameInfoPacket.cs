/*
 * Requests mini-game data. The request sends only the transaction number. On a zero result code
 * the reply's byte buffer is deserialized into a new MiniGameBox, and the signature is checked
 * only after a successful parse.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetMiniGameInfoPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public MiniGameBox m_miniGameBox;

    public GetMiniGameInfoPacket()
    {
      m_code = 36;
    }

    public override object Clone()
    {
      GetMiniGameInfoPacket packet = new GetMiniGameInfoPacket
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
      bool result = true;

      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();

      // On a non-zero result code no buffer is read, and any earlier box stays in place.
      if (m_resultCode == 0)
      {
        m_miniGameBox = new MiniGameBox();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_miniGameBox.DeSerialize(ss);
      }

      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
