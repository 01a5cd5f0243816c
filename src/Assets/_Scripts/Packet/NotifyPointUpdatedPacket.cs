/*
 * Decodes a server notice of a point change: a one-byte type, a signed delta and the new unsigned
 * total, after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyPointUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public byte m_type;
        public int m_delta;
        public uint m_total;
        
        public NotifyPointUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_POINT_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            bool bSuccess = true;
            m_transNum = issStream.Decode2();
            m_type = issStream.Decode1();
            // The delta is cast to int so losses arrive as negatives. For example, 4294967291
            // becomes -5 in the default unchecked context.
            m_delta = (int)issStream.Decode4();
            m_total = issStream.Decode4();

            // No earlier step sets the flag to false, so the result equals the signature check.
            if (bSuccess)
                bSuccess = issStream.CheckSignature();

            return bSuccess;
        }
    }
}
