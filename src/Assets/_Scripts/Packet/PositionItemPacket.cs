/*
 * Sends a request to place an item in an aquarium and decodes the reply. The request gives the
 * aquarium number, the item's eight-byte serial number, its position, its scale and a
 * layer-and-sequence value. The reply repeats the same fields after a result code, overwriting
 * what was sent.
 */
using UnityEngine;
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class PositionItemPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        
        public byte m_aquaNum;
        public ulong m_itemSN;
        /// <summary>
        /// Kept unsigned here, while the object notice casts the same kinds of values to int.
        /// </summary>
        public uint m_posX;
        public uint m_posY;
        public uint m_scale;
        public uint m_layerAndSeq;

        public PositionItemPacket()
        {
            m_code = (uint)PACKET_CODE.POSITION_ITEM;
        }

        #region Implementation of ICloneable

        public override object Clone()
        {
            // Copies all request fields, so a clone encodes to identical bytes; m_resultCode is
            // not copied.
            return new PositionItemPacket(){ 
                m_transNum = this.m_transNum,
                m_aquaNum = this.m_aquaNum,
                m_itemSN = this.m_itemSN,
                m_posX = this.m_posX,
                m_posY = this.m_posY,
                m_scale = this.m_scale,
                m_layerAndSeq = this.m_layerAndSeq
            };
        }

        #endregion
        
        public override void DoEncoding(OSmartStream ossStream)
        {
            // Writes 2+1+8+4*4 = 27 bytes in fixed order.
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_aquaNum);
            ossStream.Encode8(m_itemSN);
            ossStream.Encode4(m_posX);
            ossStream.Encode4(m_posY);
            ossStream.Encode4(m_scale);
            ossStream.Encode4(m_layerAndSeq);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            // The echoed fields are read whatever the result code is, so the decoder always
            // expects them in the reply.
            m_resultCode = issStream.Decode4();
            m_aquaNum = issStream.Decode1();
            m_itemSN = issStream.Decode8();
            m_posX = issStream.Decode4();
            m_posY = issStream.Decode4();
            m_scale = issStream.Decode4();
            m_layerAndSeq = issStream.Decode4();
            return issStream.CheckSignature();
        }
    }
}
