/*
 * Sends one typed eight-byte value for the user and decodes a reply that echoes the type and value
 * after a result code.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class SetUserDataPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public byte m_type;
        /// <summary>
        /// Eight bytes wide whatever the type is; the code here does not interpret it.
        /// </summary>
        public ulong m_data1;

        public SetUserDataPacket()
        {
            m_code = (uint)PACKET_CODE.SET_USER_DATA;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies the encoded fields, so the clone writes the same 2+1+8 = 11 bytes.
            return new SetUserDataPacket(){ 
                m_transNum = this.m_transNum,
                m_type = this.m_type,
                m_data1 = this.m_data1
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_type);
            ossStream.Encode8(m_data1);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            // The echoed type and value overwrite the sent ones for every result code.
            m_type = issStream.Decode1();
            m_data1 = issStream.Decode8();
            return issStream.CheckSignature();
        }
    }
}
