/*
 * Request and reply carrying one fish's state inside an aquarium. The request writes the
 * transaction number, aquarium number, eight-byte fish serial, four-byte remaining life and
 * one-byte eaten count. The reply reads the same fields, with a result code inserted, and ends
 * with a signature check.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class ChangeFishStatePacket :CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_aquaNum = 0;
    public ulong m_fishSN = 0;
    public uint m_remainedLife = 0;
    public byte m_eatenCnt = 0;

    public ChangeFishStatePacket()
    {
      m_code = 26;
    }

    public override object Clone()
    {
      ChangeFishStatePacket packet = new ChangeFishStatePacket
      {
        m_transNum = m_transNum,
        m_aquaNum = m_aquaNum,
        m_fishSN = m_fishSN,
        m_remainedLife = m_remainedLife,
        m_eatenCnt = m_eatenCnt
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_aquaNum);
      ossStream.Encode8(m_fishSN);
      ossStream.Encode4(m_remainedLife);
      ossStream.Encode1(m_eatenCnt);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      // In the reply, a four-byte result code sits between the transaction number and the echoed
      // fields, so the decode order differs from the encode order at this point.
      m_resultCode = issStream.Decode4();
      m_aquaNum = issStream.Decode1();
      m_fishSN = issStream.Decode8();
      m_remainedLife = issStream.Decode4();
      m_eatenCnt = issStream.Decode1();

      return issStream.CheckSignature();
    }
  }
}
