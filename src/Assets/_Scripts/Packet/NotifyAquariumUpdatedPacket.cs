/*
 * Decodes a server notice that an aquarium changed. It reads a transaction number and two one-byte
 * values, the aquarium number and its grade, then runs the signature check.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyAquariumUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;

        public byte m_aquaNum;
        public byte m_grade;
        
        public NotifyAquariumUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_AQUARIUM_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        /// <summary>
        /// The return value is the signature check's result; the three reads themselves report no
        /// failure.
        /// </summary>
        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_aquaNum = issStream.Decode1();
            m_grade = issStream.Decode1();
            return issStream.CheckSignature();
        }
    }
}
