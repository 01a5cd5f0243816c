/*
 * Decodes a server notice that a friend asked for a match, carrying the friend's serial number and
 * nickname after the transaction number.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyFriendRequestedMatchingPacket : SmartPacket
    {
        public ushort m_transNum;
        public uint m_friendSN;
        public string m_nickname;
        
        public NotifyFriendRequestedMatchingPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_FRIEND_REQUESTED_MATCHING;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_friendSN = issStream.Decode4();
            // The nickname is read with the Unicode string decoder, so the sender must write it in
            // the matching Unicode form, not the ANSI form.
            m_nickname = issStream.DecodeUnicodeToString();
            return issStream.CheckSignature();
        }
    }
}
