/*
 * Sends the record of a single-play round and decodes the server's reply. The request is the
 * transaction number followed by six one-byte values: five perfect-move values and a line-break
 * value. The reply holds only a result code before the signature check.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class PlaySingleRecordPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public byte m_perfectMov1;
        public byte m_perfectMov2;
        public byte m_perfectMov3;
        public byte m_perfectMov4;
        public byte m_perfectMov5;

        public byte m_lineBreak;

        public PlaySingleRecordPacket()
        {
            m_code = (uint)PACKET_CODE.PLAY_SINGLE_RECORD;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies every field that DoEncoding writes, so a clone encodes to the same bytes;
            // m_resultCode is not copied.
            return new PlaySingleRecordPacket(){ 
                m_transNum = this.m_transNum,
                m_perfectMov1 = this.m_perfectMov1,
                m_perfectMov2 = this.m_perfectMov2,
                m_perfectMov3 = this.m_perfectMov3,
                m_perfectMov4 = this.m_perfectMov4,
                m_perfectMov5 = this.m_perfectMov5,
                m_lineBreak = this.m_lineBreak
            };
        }

        #endregion
        
        /// <summary>
        /// Writes 2 + 6 = 8 bytes of payload in a fixed order that the receiver reads positionally.
        /// </summary>
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_perfectMov1);
            ossStream.Encode1(m_perfectMov2);
            ossStream.Encode1(m_perfectMov3);
            ossStream.Encode1(m_perfectMov4);
            ossStream.Encode1(m_perfectMov5);
            ossStream.Encode1(m_lineBreak);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            // The reply does not echo the sent values, so they keep what the caller set.
            m_resultCode = issStream.Decode4();

            return issStream.CheckSignature();
        }
    }
}
