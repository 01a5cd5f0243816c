/*
 * Sends a request to sell one item from an aquarium and decodes the reply. The reply repeats the
 * aquarium number, the fish flag and the item serial number after a result code.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class SellItemInAquariumPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public byte m_aquaNum;
        /// <summary>
        /// Sent as a raw byte; the code does not restrict it to 0 or 1.
        /// </summary>
        public byte m_isFish;
        public ulong m_itemSN;

        public SellItemInAquariumPacket()
        {
            m_code = (uint)PACKET_CODE.SELL_ITEM_IN_AQUARIUM;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies every encoded field, so a clone writes the same 2+1+1+8 = 12 bytes.
            return new SellItemInAquariumPacket(){ 
                m_transNum = this.m_transNum,
                m_aquaNum = this.m_aquaNum,
                m_isFish = this.m_isFish,
                m_itemSN = this.m_itemSN
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_aquaNum);
            ossStream.Encode1(m_isFish);
            ossStream.Encode8(m_itemSN);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            // The echoed fields are read for every result code and overwrite the values that were
            // sent.
            m_aquaNum = issStream.Decode1();
            m_isFish = issStream.Decode1();
            m_itemSN = issStream.Decode8();
            return issStream.CheckSignature();
        }
    }
}
