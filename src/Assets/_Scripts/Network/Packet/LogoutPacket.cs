/*
 * Message with code 10 and an empty body; decoding only verifies the signature.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class LogoutPacket : SmartPacket
  {
    public LogoutPacket()
    {
      m_code = 10;
    }

    public override void DoEncoding(OSmartStream ossStream)
    {
    }

    public override bool DoDecoding(ISmartStream issStream)
    {
      return issStream.CheckSignature();
    }
  }
}
