/*
 * Decodes a server notice about one placed object. After the transaction number it fills a fresh
 * PositionedObject field by field, then runs the signature check.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyAquaObjectUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public PositionedObject m_object;

        public NotifyAquaObjectUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_AQUA_OBJECT_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            // A new object is made on every decode, so a reused packet never keeps fields from an
            // earlier notice.
            m_object = new PositionedObject();
            m_object.SN = issStream.Decode8();
            m_object.AquaNum = issStream.Decode1();
            m_object.ItemCode = issStream.Decode4();
            // The position, scale and layout values arrive unsigned and are cast to int. In the
            // default unchecked context this wraps, so 4294967295 becomes -1.
            m_object.PosX = (int)issStream.Decode4();
            m_object.PosY = (int)issStream.Decode4();
            m_object.Scale = (int)issStream.Decode4();
            m_object.LayerAndSeq = (int)issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
