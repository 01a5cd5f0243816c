/*
 * A packet carrying a one-byte level. The request sends the transaction number and the level. The
 * reply returns the transaction number, a result code and the level.
 */
using UnityEngine;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class UpdateLevelPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public byte m_level;

        public UpdateLevelPacket()
        {
            m_code = 45u;
        }

        public override object Clone()
        {
            UpdateLevelPacket cloneTarget = new UpdateLevelPacket();
            cloneTarget.m_transNum = this.m_transNum;
            // The result code is left out, because only decoding sets it.
            cloneTarget.m_level = this.m_level;
            return cloneTarget;
        }

        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_level);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            // The level is read from the reply after the result code, which overwrites the value
            // that was sent.
            m_level = issStream.Decode1();
            return issStream.CheckSignature();
        }
    }
}
