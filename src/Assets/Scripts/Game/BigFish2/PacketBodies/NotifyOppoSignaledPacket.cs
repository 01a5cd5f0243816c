/*
 * Notice that a player sent a signal. Decoding reads the transaction number and that player's
 * serial number, then returns the stream's signature check. Encoding writes nothing.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyOppoSignaledPacket : SmartPacket
	{
		public ushort m_transNum;

		public uint	m_oppoSN;

		public NotifyOppoSignaledPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_OPPO_SIGNALED;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			m_transNum		= issStream.Decode2();
			m_oppoSN		= issStream.Decode4();			

			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
