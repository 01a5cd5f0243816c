/*
 * Decodes a server notice that an item's count changed: a transaction number, a four-byte item
 * code and a two-byte count, followed by the signature check.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyAquaItemUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;

        public uint m_itemCode;
        public ushort m_itemCnt;
        
        public NotifyAquaItemUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_AQUA_ITEM_UPDATED;
        }
        
        /// <summary>
        /// Writes no payload fields; only the decoding side is filled in.
        /// </summary>
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        /// <summary>
        /// Each Decode call takes the next bytes of the stream, so the widths 2, 4 and 2 must stay
        /// in this order or every later read, including the signature check, shifts.
        /// </summary>
        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_itemCode = issStream.Decode4();
            m_itemCnt = issStream.Decode2();
            return issStream.CheckSignature();
        }
    }
}
