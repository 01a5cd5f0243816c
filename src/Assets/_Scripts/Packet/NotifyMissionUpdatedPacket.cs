/*
 * Decodes a server notice of updated missions. It reads a one-byte count and, only when the count
 * is non-zero, a buffer of serialized UserMission entries. Those entries are parsed from their own
 * SimpleStream into a dictionary keyed by mission code.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class NotifyMissionUpdatedPacket : SmartPacket
    {
        public ushort m_transNum;
        /// <summary>
        /// Stays null when the count is zero, because it is only created inside the non-zero
        /// branch; readers must check for null.
        /// </summary>
        public Dictionary<uint, UserMission> m_missions;

        public NotifyMissionUpdatedPacket()
        {
            m_code = (uint)PACKET_CODE.NOTIFY_MISSION_UPDATED;
        }
        
        public override void DoEncoding(OSmartStream ossStream)
        {
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            bool bSuccess = true;
            m_transNum = issStream.Decode2();

            byte cntMission = issStream.Decode1();
            // With a zero count no buffer is decoded, and the next read is the signature check.
            if (cntMission > 0)
            {
                SimpleStream simpleStream = new SimpleStream();
                simpleStream.SetBuffer(issStream.DecodeBuffer(), true);
                m_missions = new Dictionary<uint, UserMission>();
                for (byte i = 0; i < cntMission; ++i)
			    {
                    UserMission mission = new UserMission();
                    bSuccess = mission.DeSerialize(simpleStream);
                    // The first failed entry stops parsing, which skips the signature check and
                    // makes the decode return false.
                    if (!bSuccess)
                        break;
               
                    // Dictionary.Add throws ArgumentException if two missions share a code.
                    m_missions.Add(mission.MissionCode, mission);
			    }

            }

            if (bSuccess)
                bSuccess = issStream.CheckSignature();

            return bSuccess;
        }
    }
}
