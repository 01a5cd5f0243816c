/*
 * Requests a list of gifts tied to caught fish. The request sends only the transaction number. The
 * reply holds the transaction number, a result code, a one-byte count, and that many records of
 * gift serial, caught-fish serial and a one-byte food count, keyed by gift serial.
 */
using System.Collections.Generic;

using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class GetCFGiftBoxPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public Dictionary<ulong, CaughtFishGift> m_gifts;

    public GetCFGiftBoxPacket()
    {
      m_code = 67;
    }

    public override object Clone()
    {
      GetCFGiftBoxPacket packet = new GetCFGiftBoxPacket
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
      // A new dictionary is built on each decode, and the records are read whatever the result
      // code is.
      m_gifts = new Dictionary<ulong, CaughtFishGift>();

      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      byte giftCount = issStream.Decode1();

      for (byte i = 0; i < giftCount; i++)
      {
        CaughtFishGift cfGift = new CaughtFishGift();

        cfGift.CFGiftSN = issStream.Decode8();
        cfGift.CaughtFishSN = issStream.Decode8();
        cfGift.CntFood = issStream.Decode1();

        // Dictionary.Add throws on a repeated gift serial, so the serials within one reply must
        // all differ.
        m_gifts.Add(cfGift.CFGiftSN, cfGift);
      }

      return issStream.CheckSignature();
    }
  }
}
