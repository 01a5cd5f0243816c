/*
 * Request and reply for equipping or unequipping an item. After the transaction number, the
 * request sends the equipping flag, item slot id, inventory number and slot number, one byte each.
 * The reply returns the transaction number, result code, flag, slot id and a four-byte item code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class EquipItemPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_isEquipping = 0;
    public byte m_itemSlotID = 0;
    public byte m_invenNum;
    public byte m_slotNum;
    public uint m_itemCode;

    public EquipItemPacket()
    {
      m_code = 20;
    }

    public override object Clone()
    {
      EquipItemPacket packet = new EquipItemPacket
      {
        m_transNum = m_transNum,
        m_isEquipping = m_isEquipping,
        m_itemSlotID = m_itemSlotID,
        m_invenNum = m_invenNum,
        m_slotNum = m_slotNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_isEquipping);
      ossStream.Encode1(m_itemSlotID);
      ossStream.Encode1(m_invenNum);
      ossStream.Encode1(m_slotNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      m_isEquipping = issStream.Decode1();
      m_itemSlotID = issStream.Decode1();
      // The reply carries an item code in place of the inventory and slot numbers, so decoding
      // never updates those two fields.
      m_itemCode = issStream.Decode4();

      return issStream.CheckSignature();
    }
  }
}
