/*
 * Sends a request to accept one gift by serial number. The reply holds a result code, the gift's
 * serial number and, on success, a list of four-byte goods codes.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class ReceiveGiftPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public ulong m_giftSN;

        /// <summary>
        /// Null until a successful reply is decoded; a non-zero result leaves it untouched.
        /// </summary>
        public List<uint> m_goodsCodes;

        public ReceiveGiftPacket()
        {
            m_code = (uint)PACKET_CODE.RECEIVE_GIFT;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Only the transaction number and the gift serial number are copied, matching what
            // DoEncoding writes.
            return new ReceiveGiftPacket(){ 
                m_transNum = this.m_transNum,
                m_giftSN = this.m_giftSN
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode8(m_giftSN);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            m_giftSN = issStream.Decode8();

            // On a non-zero result nothing is read after the gift serial number except the
            // signature.
            if (m_resultCode == 0)
            {
                m_goodsCodes = new List<uint>();
                // The count is one byte, so a reply lists at most 255 goods codes.
                byte cntGoodsCode = issStream.Decode1();
                for (byte i = 0; i < cntGoodsCode; ++i)
                {
                    m_goodsCodes.Add(issStream.Decode4());
                }
            }

            return issStream.CheckSignature();
        }
    }
}
