/*
 * Request and reply for changing the nickname. The request sends the transaction number and the
 * nickname as a Unicode string. The reply returns the transaction number, a result code and the
 * nickname, and then the stream signature is verified.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class ChangeNicknamePacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public string m_nickname;

    public ChangeNicknamePacket()
    {
      m_code = 13;
    }

    public override object Clone()
    {
      ChangeNicknamePacket packet = new ChangeNicknamePacket
      {
        m_transNum = m_transNum,
        m_nickname = m_nickname
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.EncodeStringToUnicode(m_nickname);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      m_nickname = issStream.DecodeUnicodeToString();

      return issStream.CheckSignature();
    }
  }
}
