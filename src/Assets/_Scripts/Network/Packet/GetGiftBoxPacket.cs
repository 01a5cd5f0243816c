/*
 * Requests the gift box. The request sends only the transaction number. The reply holds the
 * transaction number, a result code, a one-byte gift count and that many gift records (serial,
 * goods code, sender nickname, type, remaining seconds), stored in a dictionary keyed by gift
 * serial.
 */
using System.Collections.Generic;

using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetGiftBoxPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public Dictionary<ulong, Gift> m_gifts;

    public GetGiftBoxPacket()
    {
      m_code = 47;
    }

    public override object Clone()
    {
      GetGiftBoxPacket packet = new GetGiftBoxPacket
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
      // A new dictionary is built on every decode, so gifts from an earlier reply are dropped. The
      // count is read whatever the result code is.
      m_gifts = new Dictionary<ulong, Gift>();

      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      byte giftCount = issStream.Decode1();

      for (byte i = 0; i < giftCount; i++)
      {
        Gift gift = new Gift();

        gift.GiftSN = issStream.Decode8();
        gift.GoodsCode = issStream.Decode4();
        gift.SenderNickname = issStream.DecodeUnicodeToString();
        gift.GiftType = (GIFT_TYPE)issStream.Decode1();
        gift.ExpiringRemainedSeconds = issStream.Decode4();

        // Dictionary.Add throws on a repeated key, so each gift serial within one reply must be
        // unique.
        m_gifts.Add(gift.GiftSN, gift);
      }

      return issStream.CheckSignature();
    }
  }
}
