/*
 * Message with code 2 and an empty body; decoding only verifies the stream signature.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class CloseConnectionPacket : SmartPacket
  {
    public CloseConnectionPacket()
    {
      m_code = 2;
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
