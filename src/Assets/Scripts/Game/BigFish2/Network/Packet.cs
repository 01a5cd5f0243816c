/*
 * Bundles a packet with a notify event code and an auto-reset event that starts unsignaled.
 */
using UnityEngine;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2
{
    class RetryPacket
    {
        public NOTIFY_EVENT_CODE m_nec;
        public CloneableSmartPacket m_packet;
        public NwiAutoResetEvent m_event = new NwiAutoResetEvent(false);
    }
}
