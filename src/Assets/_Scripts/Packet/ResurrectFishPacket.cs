/*
 * Sends a request about one fish in an aquarium, with a deleting flag, and decodes the reply. The
 * reply echoes the aquarium number, the fish serial number and the flag. It adds the remaining
 * lifetime when the result is zero and the flag is clear.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class ResurrectFishPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public byte m_aquaNum;
        public ulong m_fishSN;
        public bool m_isDeleting;
        /// <summary>
        /// Set only by a successful reply with the flag clear; otherwise it keeps its previous
        /// value.
        /// </summary>
        public uint m_remainedLifeTime;

        public ResurrectFishPacket()
        {
            m_code = (uint)PACKET_CODE.RESURRECT_FISH;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies the request fields; m_remainedLifeTime and m_resultCode are not copied.
            return new ResurrectFishPacket(){ 
                m_transNum = this.m_transNum,
                m_aquaNum = this.m_aquaNum,
                m_fishSN = this.m_fishSN,
                m_isDeleting = this.m_isDeleting
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_aquaNum);
            ossStream.Encode8(m_fishSN);
            // The bool is sent as one byte, 1 for true and 0 for false.
            ossStream.Encode1(m_isDeleting ? (byte)1 : (byte)0);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            m_aquaNum = issStream.Decode1();
            m_fishSN = issStream.Decode8();
            // The reply's flag replaces the one sent, so the branch below tests the server's
            // value.
            m_isDeleting = (issStream.Decode1() > 0 ? true : false);
            // Result 0 with flag 0 reads four more bytes. Result 0 with flag 1, or any non-zero
            // result, goes straight to the signature check.
            if (m_resultCode == 0 && !m_isDeleting)
            {
                m_remainedLifeTime = issStream.Decode4();
            }

            return issStream.CheckSignature();
        }
    }
}
