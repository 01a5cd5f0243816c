/*
 * Nickname check with no transaction number. The request carries only the nickname as a Unicode
 * string. The reply carries a four-byte result code and a one-byte flags value, followed by the
 * signature check.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class CheckNicknamePacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public string m_nickname;
    public byte m_flags = 0x00;

    public CheckNicknamePacket()
    {
      m_code = 5;
    }

    public override object Clone()
    {
      CheckNicknamePacket packet = new CheckNicknamePacket
      {
        m_nickname = m_nickname
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.EncodeStringToUnicode(m_nickname);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_resultCode = issStream.Decode4();
      m_flags = issStream.Decode1();

      return issStream.CheckSignature();
    }
  }
}
