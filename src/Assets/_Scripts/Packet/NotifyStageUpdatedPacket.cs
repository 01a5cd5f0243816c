/*
 * Decodes a server notice of an updated stage. It reads the transaction number, then one buffer
 * that a new Stage deserializes from its own SimpleStream, then runs the signature check.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyStageUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        public Stage m_stage;

        public NotifyStageUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_STAGE_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            bool bSuccess = true;
            m_transNum = issStream.Decode2();

            m_stage = new Stage();
            SimpleStream simpleStream = new SimpleStream();
            simpleStream.SetBuffer(issStream.DecodeBuffer(), true);
            // If the Stage cannot deserialize, the signature check is skipped and false is
            // returned, while m_stage still holds the partly filled object.
            bSuccess = m_stage.DeSerialize(simpleStream);

            if (bSuccess)
                bSuccess = issStream.CheckSignature();

            return bSuccess;
        }
    }
}
