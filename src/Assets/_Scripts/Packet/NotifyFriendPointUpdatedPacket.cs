/*
 * Decodes a server notice of a friend's points on one map. It reads the friend's serial number,
 * the map code and two point values, each four bytes, after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyFriendPointUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public uint m_friendSN;
        public uint m_mapCode;
        public uint m_point1;
        public uint m_point2;
        
        public NotifyFriendPointUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_FRIEND_POINT_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        /// <summary>
        /// Reads 18 bytes in fixed order: 2 for the transaction number and 4 for each of the other
        /// four fields. It then returns the signature check's result.
        /// </summary>
        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_friendSN = issStream.Decode4();
            m_mapCode = issStream.Decode4();
            m_point1 = issStream.Decode4();
            m_point2 = issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
