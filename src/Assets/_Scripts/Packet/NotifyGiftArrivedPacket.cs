/*
 * Decodes a server notice that a gift arrived. It fills a new Gift with its serial number, goods
 * code, sender nickname, type and seconds until expiry, then checks the signature.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyGiftArrivedPacket : SmartPacket
    {
        public ushort m_transNum;
        public Gift m_gift;
        
        public NotifyGiftArrivedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_GIFT_ARRIVED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            // The Gift is created before any read, so m_gift is set after every decode.
            m_gift = new Gift();
            m_transNum = issStream.Decode2();
            m_gift.GiftSN = issStream.Decode8();
            m_gift.GoodsCode = issStream.Decode4();
            m_gift.SenderNickname = issStream.DecodeUnicodeToString();
            // The type byte is cast straight to GIFT_TYPE. C# allows values with no named member,
            // so unknown types pass through unchanged.
            m_gift.GiftType = (GIFT_TYPE)issStream.Decode1();
            m_gift.ExpiringRemainedSeconds = issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
