/*
 * Notice that a player changed ready state. Decoding reads the transaction number, that player's
 * serial number and a ready byte, where any nonzero value means ready, then checks the signature.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyOppoSetReadyPacket : SmartPacket
	{
		public ushort m_transNum;

		public uint	m_oppoSN;
		public bool	m_isReady;

		public NotifyOppoSetReadyPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_OPPO_SET_READY;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			m_transNum		= issStream.Decode2();
			m_oppoSN		= issStream.Decode4();			
			m_isReady		= issStream.Decode1() > 0 ? true : false;

			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
