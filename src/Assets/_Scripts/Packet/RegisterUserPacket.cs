/*
 * Sends a new account's registration and decodes a reply that holds only a result code.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class RegisterUserPacket : CloneableSmartPacket
    {
        public uint m_resultCode;

        public byte m_typeCode;
        public string m_userID;
        public string m_pwd;
        public string m_nickname;
        public ushort m_countryCode;
        public uint m_characterCode;

        public RegisterUserPacket()
        {
            m_code = (uint)PACKET_CODE.REGISTER_USER;
        }
        
        /// <summary>
        /// No transaction number is written first here. The ID and password are encoded as ANSI
        /// strings and the nickname as Unicode.
        /// </summary>
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode1(m_typeCode);
            ossStream.EncodeStringToAnsi(m_userID);
            ossStream.EncodeStringToAnsi(m_pwd);
            ossStream.EncodeStringToUnicode(m_nickname);
            ossStream.Encode2(m_countryCode);
            ossStream.Encode4(m_characterCode);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            // The reply is read without a transaction number as well, so the result code is its
            // first field.
            m_resultCode = issStream.Decode4();

            return issStream.CheckSignature();
        }
    }
}
