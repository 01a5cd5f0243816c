/*
 * Request and reply for converting an account. The request sends the transaction number, a
 * one-byte type code, and the user ID and password as ANSI strings. The reply returns the
 * transaction number and result code, and only on success the type code, ANSI user ID and Unicode
 * nickname.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class ConvertUserPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_typeCode;
    public string m_userID;
    public string m_pwd;
    public string m_nickname;

    public ConvertUserPacket()
    {
      m_code = 11;
    }

    public override object Clone()
    {
      ConvertUserPacket packet = new ConvertUserPacket
      {
        m_typeCode = m_typeCode,
        m_userID = m_userID,
        m_pwd = m_pwd
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_typeCode);
      ossStream.EncodeStringToAnsi(m_userID);
      ossStream.EncodeStringToAnsi(m_pwd);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();

      // On a non-zero result the reply ends after the result code, so the type code, ID and
      // nickname keep their earlier values.
      if (m_resultCode == 0)
      {
        m_typeCode = issStream.Decode1();
        m_userID = issStream.DecodeAnsiToString();
        m_nickname = issStream.DecodeUnicodeToString();
      }

      return issStream.CheckSignature();
    }
  }
}
