/*
 * Sends a mini-game play request and decodes its result. The request carries the transaction
 * number, a parameter and the MiniGame serialized into one buffer. The reply carries a result code
 * and, on success, a game buffer read back into the same m_game object.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class PlayMiniGameResultPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public uint m_param;

        /// <summary>
        /// Created with the packet, so encoding has a game to serialize unless a caller replaces it
        /// with null.
        /// </summary>
        public MiniGame m_game = new MiniGame();
        
        public PlayMiniGameResultPacket()
        {
            m_code = (uint)PACKET_CODE.PLAY_MINIGAME_RESULT;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies the request fields only; the result code is not carried over, and m_game is
            // assigned directly.
            return new PlayMiniGameResultPacket(){ 
                m_transNum = this.m_transNum,
                m_game = this.m_game,
                m_param = this.m_param
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode4(m_param);
            SimpleStream simpleStream = new SimpleStream();
            m_game.Serialize(simpleStream);
            ossStream.EncodeBuffer(simpleStream.GetBufferPtr());
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();

            // Only a zero result code has a game buffer after it. On any other code m_game keeps
            // its earlier contents and the next read is the signature check.
            if (m_resultCode == 0)
            {
                SimpleStream simpleStream = new SimpleStream();
                simpleStream.SetBuffer(issStream.DecodeBuffer(), true);
                // The deserialize result is not checked, so the return value depends only on the
                // signature.
                m_game.DeSerialize(simpleStream);
            }

            return issStream.CheckSignature();
        }
    }
}
