/*
 * Decodes a server notice that the character changed. It holds a one-byte item type code and a
 * four-byte item code after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyCharacterUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        
        public byte m_itemTypeCode;
        public uint m_itemCode;
        
        public NotifyCharacterUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_CHARACTER_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        /// <summary>
        /// The type code is read before the item code; swapping these reads would misalign the
        /// one-byte and four-byte fields.
        /// </summary>
        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_itemTypeCode = issStream.Decode1();
            m_itemCode = issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
