/*
 * Decodes a server notice of changed inventory slots. It reads a one-byte count, then one buffer
 * holding that many serialized InvenInfo entries, then the coin total and the signature check. The
 * entries are parsed from their own SimpleStream while the outer stream moves past the buffer at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyInventorySlotUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        /// <summary>
        /// Created at construction and only appended to, so decoding the same instance twice would
        /// hold the entries of both notices.
        /// </summary>
        public List<InvenInfo> m_infos = new List<InvenInfo>();
        public uint m_coin;

        public NotifyInventorySlotUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_INVENTORY_SLOT_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            bool bSuccess = true;
            m_transNum = issStream.Decode2();

            byte cntInfo = issStream.Decode1();
            SimpleStream simpleStream = new SimpleStream();
            simpleStream.SetBuffer(issStream.DecodeBuffer(), true);
            // Parsing stops at the first entry that fails; the entries before it stay in the list.
            for (byte i = 0; i < cntInfo; ++i)
            {
                InvenInfo info = new InvenInfo();
                bSuccess = info.DeSerialize(simpleStream);
                if (!bSuccess)
                    break;
               
                m_infos.Add(info);
            }

            // Read from the outer stream after the buffer, so it is read even when an entry
            // failed.
            m_coin = issStream.Decode4();

            // A failed entry skips the signature check and makes the decode return false.
            if (bSuccess)
                bSuccess = issStream.CheckSignature();

            return bSuccess;
        }
    }
}
