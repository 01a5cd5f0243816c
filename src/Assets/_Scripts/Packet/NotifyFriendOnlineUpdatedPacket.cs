/*
 * Decodes a server notice about a friend's online state. It reads the friend's four-byte serial
 * number and a one-byte state code after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyFriendOnlineUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public uint m_friendSN;
        /// <summary>
        /// Kept as a raw byte; no mapping to named states is applied here.
        /// </summary>
        public byte m_stateCode;
        
        public NotifyFriendOnlineUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_FRIEND_ONLINE_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_friendSN = issStream.Decode4();
            m_stateCode = issStream.Decode1();
            return issStream.CheckSignature();
        }
    }
}
