/*
 * Decodes a server notice that a goods purchase finished. After the transaction number come three
 * four-byte values: the purchase result code, the goods code and the coin amount.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyBuyGoodsCompletedPacket : SmartPacket
    {
        public ushort m_transNum;

        public uint m_iapResultCode;
        public uint m_goodsCode;
        public uint m_coin;
        
        public NotifyBuyGoodsCompletedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_BUY_GOODS_COMPLETED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        /// <summary>
        /// The result code is stored but not tested, so all fields are read whether or not it
        /// signals success.
        /// </summary>
        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_iapResultCode = issStream.Decode4();
            m_goodsCode = issStream.Decode4();
            m_coin = issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
