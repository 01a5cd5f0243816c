/*
 * A packet for using an item from an inventory slot. The request sends the inventory number, the
 * slot number and a one-byte quantity, and the reply returns a result code. The reply carries a
 * reward goods code, an unequip flag and a slot ID only when the result code is 0.
 */
using UnityEngine;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class UseItemPacket : CloneableSmartPacket
    {
        public uint m_resultCode;
        public byte m_invenNum;
        public byte m_slotNum;
        public byte m_quantity;

        public uint m_goodsCodeReward;
        public byte m_isUnequipped;
        public byte m_itemSlotID;

        public UseItemPacket()
        {
            m_code = 19u;
        }

        public override object Clone()
        {
            // Clone copies the transaction number and the three request bytes, and the reply
            // fields stay at their defaults.
            UseItemPacket cloneTarget = new UseItemPacket();
            cloneTarget.m_transNum = this.m_transNum;
            cloneTarget.m_invenNum = this.m_invenNum;
            cloneTarget.m_slotNum = this.m_slotNum;
            cloneTarget.m_quantity = this.m_quantity;
            return cloneTarget;
        }

        public override void DoEncoding(OSmartStream ossStream)
        {
            ossStream.Encode2(m_transNum);
            ossStream.Encode1(m_invenNum);
            ossStream.Encode1(m_slotNum);
            ossStream.Encode1(m_quantity);
        }

        public override bool DoDecoding(ISmartStream issStream)
        {
            m_transNum = issStream.Decode2();
            m_resultCode = issStream.Decode4();
            // On a nonzero result the three extra fields are not read, keep their prior values,
            // and decoding goes straight to the signature check.
            if (m_resultCode == 0)
            {
                m_goodsCodeReward = issStream.Decode4();
                m_isUnequipped = issStream.Decode1();
                m_itemSlotID = issStream.Decode1();
            }

            return issStream.CheckSignature();
        }
    }
}
