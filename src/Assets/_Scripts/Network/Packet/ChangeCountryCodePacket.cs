/*
 * Request and reply for changing the country code. The request sends the transaction number and a
 * two-byte code. The reply returns the transaction number, a four-byte result code and the code
 * again, then the signature is checked.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class ChangeCountryCodePacket :CloneableSmartPacket
  {
    public uint m_resultCode = 0;
    public ushort m_countryCode = 0;

    public ChangeCountryCodePacket()
    {
      m_code = 50;
    }

    public override object Clone()
    {
      ChangeCountryCodePacket packet = new ChangeCountryCodePacket
      {
        m_transNum = m_transNum,
        m_countryCode = m_countryCode
        ,
      };
      return packet;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_transNum);
      ossStream.Encode2(m_countryCode);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      m_transNum = issStream.Decode2();
      m_resultCode = issStream.Decode4();
      m_countryCode = issStream.Decode2();

      return issStream.CheckSignature();
    }
  }
}
