/*
 * Sends a list of friend serial numbers to request a match with, and decodes a reply holding a
 * result code.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class RequestMatchingPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        /// <summary>
        /// Must be set before encoding because its Count is read; decoding never fills it.
        /// </summary>
        public List<uint> m_friendSNs;

        public RequestMatchingPacket()
        {
            m_code = (uint)PACKET_CODE.REQUEST_MATCHING;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // The clone shares the same list with the original.
            return new RequestMatchingPacket(){ 
                m_transNum = this.m_transNum,
                m_friendSNs = this.m_friendSNs
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            // The count is one byte, so at most 255 friends; each follows as a four-byte serial
            // number.
            ossStream.Encode1((byte)m_friendSNs.Count);
            foreach (var friendSN in m_friendSNs)
            {
                ossStream.Encode4(friendSN);
            }
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
