/*
 * Decodes a server notice that an aquarium item was sold. It reads the aquarium number, a one-byte
 * fish flag and the item's eight-byte serial number after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyItemSoldPacket : SmartPacket
    {
        public ushort m_transNum;
        public byte m_aquaNum;
        public byte m_isFish;
        /// <summary>
        /// Eight bytes wide, unlike the four-byte friend serial numbers in the friend notices.
        /// </summary>
        public ulong m_itemSN;

        public NotifyItemSoldPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_ITEM_SOLD;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_aquaNum = issStream.Decode1();
            m_isFish = issStream.Decode1();
            m_itemSN = issStream.Decode8();
            return issStream.CheckSignature();
        }
    }
}
