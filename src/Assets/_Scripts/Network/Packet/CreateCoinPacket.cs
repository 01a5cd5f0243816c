/*
 * Request and reply keyed by an aquarium number and an eight-byte fish serial. The request also
 * sends the transaction number and a four-byte seconds value. The reply carries only the
 * transaction number and a result code before the signature check.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class CreateCoinPacket : CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public byte m_aquaNum = 0;
    public ulong m_fishSN = 0;
    public uint m_seconds = 0;

    public CreateCoinPacket()
    {
      m_code = 42;
    }

    public override object Clone()
    {
      CreateCoinPacket packet = new CreateCoinPacket
      {
        m_transNum = m_transNum,
        m_aquaNum = m_aquaNum,
        m_fishSN = m_fishSN,
        m_seconds = m_seconds
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode1(m_aquaNum);
      ossStream.Encode8(m_fishSN);
      ossStream.Encode4(m_seconds);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      // Only the result code comes back, so the request fields stay as they were sent.
      m_resultCode = issStream.Decode4();

      return issStream.CheckSignature();
    }
  }
}
