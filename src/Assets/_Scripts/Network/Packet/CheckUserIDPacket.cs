/*
 * User ID check with no transaction number. The request sends a one-byte type code and the ID as
 * an ANSI string. The reply returns a four-byte result code and a one-byte existence value before
 * the signature is checked.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class CheckUserIDPacket : CloneableSmartPacket
  {
    public uint m_resultCode;
    public byte m_typeCode;
    public string m_userID;
    public byte m_isExist;

    public CheckUserIDPacket()
    {
      m_code = 4;
    }

    public override object Clone()
    {
      CheckUserIDPacket packet = new CheckUserIDPacket
      {
        m_typeCode = m_typeCode,
        m_userID = m_userID
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode1(m_typeCode);
      ossStream.EncodeStringToAnsi(m_userID);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_resultCode = issStream.Decode4();
      m_isExist = issStream.Decode1();

      return issStream.CheckSignature();
    }
  }
}
