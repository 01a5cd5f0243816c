/*
 * Decodes a server notice that an inventory changed. It reads an inventory number and a one-byte
 * unlock flag after the transaction number, then checks the signature.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyInventoryUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public byte m_invenNum;
        /// <summary>
        /// Kept as a raw byte rather than a bool; the code does not test its value.
        /// </summary>
        public byte m_isUnlock;
        
        public NotifyInventoryUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_INVENTORY_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_invenNum = issStream.Decode1();
            m_isUnlock = issStream.Decode1();
            return issStream.CheckSignature();
        }
    }
}
