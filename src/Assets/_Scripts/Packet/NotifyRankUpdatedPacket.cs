/*
 * Decodes a server notice of a rank change. It reads a one-byte mode, the user's rank and the
 * total rank, each rank four bytes, after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyRankUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public byte m_mode;
        public uint m_userRank;
        /// <summary>
        /// Both ranks are stored as received; nothing here compares the user's rank with the total.
        /// </summary>
        public uint m_totalRank;
        
        public NotifyRankUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_RANK_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            bool bSuccess = true;
            m_transNum = issStream.Decode2();
            m_mode = issStream.Decode1();
            m_userRank = issStream.Decode4();
            m_totalRank = issStream.Decode4();

            // The flag is still true here, so the return value is exactly what the signature check
            // reports.
            if (bSuccess)
                bSuccess = issStream.CheckSignature();

            return bSuccess;
        }
    }
}
