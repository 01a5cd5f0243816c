/*
 * Lobby-leave notice whose only payload is its transaction number. Decoding reads that number and
 * returns the stream's signature check, and encoding writes nothing.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyUserLeftLobbyPacket : SmartPacket
	{
		public ushort m_transNum;
		
		public NotifyUserLeftLobbyPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_USER_LEFT_LOBBY;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			m_transNum		= issStream.Decode2();
			
			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
