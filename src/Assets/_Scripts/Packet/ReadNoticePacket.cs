/*
 * Sends a list of notice serial numbers to mark as read, and decodes a reply that holds a result
 * code and a list of serial numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class ReadNoticePacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        /// <summary>
        /// The same list holds the outgoing serial numbers and receives the decoded ones. Decoding
        /// appends, so any entries set for the request stay in front of the reply's.
        /// </summary>
        public List<ulong> m_noticeSNs = new List<ulong>();
        
        public ReadNoticePacket()
        {
            m_code = (uint)PACKET_CODE.READ_NOTICE;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // The clone shares this list with the original rather than holding its own.
            return new ReadNoticePacket(){ 
                m_transNum = this.m_transNum,
                m_noticeSNs = this.m_noticeSNs
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            // The count is one byte, so a request carries at most 255 serial numbers.
            ossStream.Encode1((byte)m_noticeSNs.Count);
            foreach (var sn in m_noticeSNs)
            {
                ossStream.Encode8(sn);
            }
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            byte cntNotice = issStream.Decode1();
            // Each serial number takes eight bytes; the count read above decides how many are
            // appended.
            for (byte i = 0; i < cntNotice; ++i)
			{
                m_noticeSNs.Add(issStream.Decode8());
            }
            return issStream.CheckSignature();
        }
    }
}
