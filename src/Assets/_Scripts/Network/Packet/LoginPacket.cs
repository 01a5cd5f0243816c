/*
 * Login request and reply. The request sends the type code, ANSI user ID and password, locale
 * code, an already-logged-in flag and a two-byte received transaction number, but no transaction
 * number of its own. The reply returns a result code and the flag. Only when both are zero does it
 * also carry a counted list of notices, keyed by serial, and a buffer deserialized into a new
 * User.
 */
using System.Collections.Generic;

using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class LoginPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_typeCode;
    public string m_userID;
    public string m_userPwd;
    public byte m_localeCode = 0;
    public byte m_isAlreadyLogined = 0;
    public ushort m_recvTransNum;

    public Dictionary<ulong, Notice> m_notices;
    public User m_user = null;

    public LoginPacket()
    {
      m_code = 8;
    }

    public override object Clone()
    {
      LoginPacket packet = new LoginPacket
      {
        m_typeCode = m_typeCode,
        m_userID = m_userID,
        m_userPwd = m_userPwd,
        m_localeCode = m_localeCode,
        m_isAlreadyLogined = m_isAlreadyLogined,
        m_recvTransNum = m_recvTransNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode1(m_typeCode);
      ossStream.EncodeStringToAnsi(m_userID);
      ossStream.EncodeStringToAnsi(m_userPwd);
      ossStream.Encode1(m_localeCode);
      ossStream.Encode1(m_isAlreadyLogined);
      ossStream.Encode2(m_recvTransNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      bool result = true;

      // Notices are recreated on every decode, so a failed or already-logged-in reply leaves an
      // empty dictionary rather than older notices.
      m_notices = new Dictionary<ulong, Notice>();

      m_resultCode = issStream.Decode4();
      m_isAlreadyLogined = issStream.Decode1();

      // Both the result code and the flag must be zero. For example, result 0 with flag 1 reads no
      // notices and no user, and m_user keeps its previous value.
      if (m_resultCode == 0 && m_isAlreadyLogined == 0)
      {
        byte noticeCount = issStream.Decode1();
        for (byte i = 0; i < noticeCount; i++)
        {
          Notice notice = new Notice();

          notice.NoticeSN = issStream.Decode8();
          notice.Title = issStream.DecodeUnicodeToString();
          notice.Contents = issStream.DecodeUnicodeToString();
          notice.ReceivedDate = Converter.GetDateTime(issStream.Decode8());

          // Dictionary.Add throws if two notices share a serial.
          m_notices.Add(notice.NoticeSN, notice);
        }

        m_user = new User();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_user.DeSerialize(ss);
      }

      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
