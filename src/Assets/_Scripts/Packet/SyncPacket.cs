/*
 * A packet with no payload: encoding writes nothing and decoding only checks the signature.
 */
using CyleDor;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
    class SyncPacket : SmartPacket
    {
        public SyncPacket()
        {
            m_code = (uint)PACKET_CODE.SYNC;
        }

        public override void DoEncoding(OSmartStream stream)
        {

        }

        /// <summary>
        /// Returns the signature check's result as is.
        /// </summary>
        public override bool DoDecoding(ISmartStream stream)
        {
            return stream.CheckSignature();
        }
    }
}
