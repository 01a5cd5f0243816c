/*
 * A packet with code 3 that encodes no payload; decoding succeeds or fails on the stream's
 * CheckSignature result alone.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
  internal class KeepAlivePacket : SmartPacket
  {
		public KeepAlivePacket()
		{
      m_code = 3;
		}

    public override void DoEncoding(OSmartStream stream)
    {
    }

    public override bool DoDecoding(ISmartStream stream)
    {
      return stream.CheckSignature();
    }
  }
}
