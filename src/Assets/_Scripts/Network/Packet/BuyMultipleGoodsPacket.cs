/*
 * Request and reply for buying several goods at once. DoEncoding writes the transaction number and
 * a one-byte item count, then a four-byte goods code and a flag byte for each item. DoDecoding
 * reads the transaction number and result code, reads a coin value only on success, and then
 * checks the stream signature. Clone copies the request-side fields and shares the same goods list
 * instead of copying it.
 */
using System.Collections.Generic;

using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class BuyMultipleGoodsPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public List<MultipleGoods> m_multipleGoods;
    public bool m_isCouponUsed = false;
    public uint m_coin = 0;

    public BuyMultipleGoodsPacket()
    {
      m_code = 54;
    }

    public override object Clone()
    {
      BuyMultipleGoodsPacket packet = new BuyMultipleGoodsPacket
      {
        m_transNum = m_transNum,
        m_multipleGoods = m_multipleGoods,
        m_isCouponUsed = m_isCouponUsed
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      // The count is cast to one byte, and the reader relies on it to know how many goods-code and
      // flag pairs follow.
      ossStream.Encode1((byte)m_multipleGoods.Count);
      foreach (MultipleGoods mGoods in m_multipleGoods)
      {
        ossStream.Encode4(mGoods.GoodsCode);

        // The flag byte stays zero unless a coupon is used. With a coupon, only the top bit (0x80)
        // of the item's Extra is kept, so Extra 0x85 sends 0x80 and Extra 0x05 sends 0.
        byte bMask = 0x0;
        if (m_isCouponUsed)
          bMask = (byte)(mGoods.Extra & 0x80);

        ossStream.Encode1(bMask);
      }
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();

      // The coin value is present only when the result code is zero. On failure, m_coin keeps its
      // earlier value.
      if (m_resultCode == 0)
      {
        m_coin = issStream.Decode4();
      }

      return issStream.CheckSignature();
    }
  }
}
