/*
 * Defines two request/reply packets for using an item: one on the user's own aquarium, and one
 * aimed at another user's caught fish. Each packet writes its request fields in a fixed order. It
 * reads the reply in its own order and returns the stream's signature check as the decode result.
 * Clone copies the transaction number and request fields, so the copy carries the same transaction
 * number.
 */
using UnityEngine;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class UseAquariumItemPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public uint m_itemCode;
        public ushort m_quantity;

        public UseAquariumItemPacket()
        {
            // Each packet class sets its own m_code in its constructor: 24 here and 69 for the
            // targeted variant.
            m_code = 24u;
        }

        public override object Clone()
        {
            UseAquariumItemPacket cloneTarget = new UseAquariumItemPacket();
            // m_resultCode is not copied, because only DoDecoding fills it.
            cloneTarget.m_transNum = this.m_transNum;
            cloneTarget.m_itemCode = this.m_itemCode;
            cloneTarget.m_quantity = this.m_quantity;
            return cloneTarget;
        }

        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode4(m_itemCode);
            ossStream.Encode2(m_quantity);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            // The reply puts the result code between the transaction number and the echoed item
            // code and quantity, so the read order differs from the write order.
            m_resultCode = issStream.Decode4();
            m_itemCode = issStream.Decode4();
            m_quantity = issStream.Decode2();
            return issStream.CheckSignature();
        }
    }

    class UseAquariumItemToOtherPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public uint m_otherUserSN;
        public ulong m_caughtFishSN;
        public uint m_itemCode;
        public ushort m_quantity;

        public UseAquariumItemToOtherPacket()
        {
            m_code = 69u;
        }

        public override object Clone()
        {
            UseAquariumItemToOtherPacket cloneTarget = new UseAquariumItemToOtherPacket();
            cloneTarget.m_transNum = this.m_transNum;
            // Both target fields are copied, since DoEncoding sends them.
            cloneTarget.m_otherUserSN = this.m_otherUserSN;
            cloneTarget.m_caughtFishSN = this.m_caughtFishSN;
            cloneTarget.m_itemCode = this.m_itemCode;
            cloneTarget.m_quantity = this.m_quantity;
            return cloneTarget;
        }

        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode4(m_otherUserSN);
            ossStream.Encode8(m_caughtFishSN);
            ossStream.Encode4(m_itemCode);
            ossStream.Encode2(m_quantity);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            m_itemCode = issStream.Decode4();
            // The reply does not read m_otherUserSN or m_caughtFishSN, so they keep whatever
            // values they held before decoding.
            m_quantity = issStream.Decode2();
            return issStream.CheckSignature();
        }
    }
}
