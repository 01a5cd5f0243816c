/*
 * Models a keep-alive packet with no payload, identified only by its code.
 */
using CyleDor.Foundation.Network.NWI;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet
{
    class KeepAlivePacket : CloneableSmartPacket
    {
        public KeepAlivePacket()
        {
            m_code = (uint)PACKET_CODE.KEEP_ALIVE;
        }

        public override object Clone()
        {
            // A fresh instance already carries the keep-alive code, the only value this class
            // sets.
            KeepAlivePacket cloned = new KeepAlivePacket();
            return cloned;
        }

        public override void DoEncoding(OSmartStream stream)
        {
        }

        public override bool DoDecoding(ISmartStream stream)
        {
            // Nothing else is read; decoding succeeds only if the signature check passes.
            return stream.CheckSignature();
        }
    }
}
