/*
 * Version exchange with no transaction number. The request sends two two-byte version values, a
 * product version byte and the client's config version. The reply gives a result code and, on
 * success, a config version byte; when that byte is zero, a buffer follows and is deserialized
 * into a new VarunaConfig.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class HelloPacket : SmartPacket
  {
    public uint m_resultCode;
    public ushort m_ver1;
    public ushort m_ver2;
    public byte m_clientProductVer;
    public byte m_configVer;

    public VarunaConfig m_config;

    public HelloPacket()
    {
      m_code = 1;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
      ossStream.Encode2(m_ver1);
      ossStream.Encode2(m_ver2);
      ossStream.Encode1(m_clientProductVer);
      ossStream.Encode1(m_configVer);
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      bool result = true;
      
      m_resultCode = issStream.Decode4();

      if (m_resultCode == 0)
      {
        m_configVer = issStream.Decode1();

        // A non-zero config version means the reply contains no config buffer, and m_config is
        // left unchanged.
        if (m_configVer == 0)
        {
        SimpleStream ss = new SimpleStream();
        m_config = new VarunaConfig();
        ss.SetBuffer(issStream.DecodeBuffer(), true);
        result = m_config.DeSerialize(ss);
      }
        }

      if (result)
        result = issStream.CheckSignature();

      return result;
    }
  }
}
