/*
 * Sends a list of serial numbers to receive, and decodes a reply that holds a result code and a
 * list of serial numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class ReceiveCFGiftPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        /// <summary>
        /// Used both for the request and for the reply. Decoding appends, so request entries stay
        /// ahead of the received ones.
        /// </summary>
        public List<ulong> m_cfgiftSNs = new List<ulong>();
        
        public ReceiveCFGiftPacket()
        {
            m_code = (uint)PACKET_CODE.RECEIVE_CFGIFT;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // The clone shares this list with the original.
            return new ReceiveCFGiftPacket(){ 
                m_transNum = this.m_transNum,
                m_cfgiftSNs = this.m_cfgiftSNs
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            // The count is one byte, so at most 255 serial numbers per request; each follows as
            // eight bytes.
            ossStream.Encode1((byte)m_cfgiftSNs.Count);
            foreach (var cfgiftSN in m_cfgiftSNs)
            {
                ossStream.Encode8(cfgiftSN);
            }
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            // The count is read whatever the result code is, so every reply is expected to carry a
            // count byte, zero for none.
            byte cntNotice = issStream.Decode1();
            for (byte i = 0; i < cntNotice; ++i)
			{
                m_cfgiftSNs.Add(issStream.Decode8());
            }
            return issStream.CheckSignature();
        }
    }
}
