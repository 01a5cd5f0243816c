/*
 * Looks up a user's aquarium by nickname and aquarium number. The request sends the transaction
 * number, the nickname as a Unicode string, and the aquarium number. The reply echoes these after
 * the result code. Only on success does it add the user serial, type code, ANSI user ID, a
 * four-byte value, a byte-counted list of aquarium numbers and a buffer deserialized into a new
 * Aquarium.
 */
using System.Collections.Generic;

using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetUserAquariumPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;

    public uint m_userSN;
    public byte m_typeCode;
    public string m_userID;
    public string m_nickname;
    public uint m_pointAqua;
    public byte m_aquaNum;
    public List<byte> m_aquaNums;
    public Aquarium m_aquarium;

    public GetUserAquariumPacket()
    {
      m_code = 65;
    }

    public override object Clone()
    {
      GetUserAquariumPacket packet = new GetUserAquariumPacket
      {
        m_transNum = m_transNum,
        m_nickname = m_nickname,
        m_aquaNum = m_aquaNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.EncodeStringToUnicode(m_nickname);
      ossStream.Encode1(m_aquaNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      bool result = true;

      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      m_nickname = issStream.DecodeUnicodeToString();
      m_aquaNum = issStream.Decode1();

      if (m_resultCode == 0)
      {
        m_userSN = issStream.Decode4();
        m_typeCode = issStream.Decode1();
        m_userID = issStream.DecodeAnsiToString();
        m_pointAqua = issStream.Decode4();
        m_aquaNums = new List<byte>();

        // The count is one byte, so the list holds between 0 and 255 entries. For example, a count
        // of 2 reads two more single bytes.
        int aquaNumsCount = issStream.Decode1();
        for (int i = 0; i < aquaNumsCount; i++)
        {
          m_aquaNums.Add(issStream.Decode1());
        }

        m_aquarium = new Aquarium();

        SimpleStream ss = new SimpleStream();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_aquarium.DeSerialize(ss);
      }

      // The signature check runs only after the Aquarium parse has succeeded.
      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
