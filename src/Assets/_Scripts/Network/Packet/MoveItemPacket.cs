/*
 * Request and reply for moving items between inventory slots. After the transaction number, the
 * request sends the source inventory and slot, an item count, and the destination inventory and
 * slot, one byte each. The reply carries only the transaction number and a result code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class MoveItemPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_srcInvenNum;
    public byte m_srcSlotNum;
    public byte m_cntItem;
    public byte m_dstInvenNum;
    public byte m_dstSlotNum;


    public MoveItemPacket()
    {
      m_code = 18;
    }

    public override object Clone()
    {
      MoveItemPacket packet = new MoveItemPacket
      {
        m_transNum = m_transNum,
        m_srcInvenNum = m_srcInvenNum,
        m_srcSlotNum = m_srcSlotNum,
        m_cntItem = m_cntItem,
        m_dstInvenNum = m_dstInvenNum,
        m_dstSlotNum = m_dstSlotNum
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_srcInvenNum);
      ossStream.Encode1(m_srcSlotNum);
      ossStream.Encode1(m_cntItem);
      ossStream.Encode1(m_dstInvenNum);
      ossStream.Encode1(m_dstSlotNum);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      // The slot fields are not echoed, so after decoding they still hold the request values.
      m_resultCode = issStream.Decode4();

      return issStream.CheckSignature();
    }
  }
}
