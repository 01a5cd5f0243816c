/*
 * Lobby join request and reply. The request sends the session id, the user serial number, the
 * joined byte and a received transaction number. The reply returns a result code and the server's
 * joined byte.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class JoinLobbyPacket : CloneableSmartPacket
	{
		public uint		m_resultCode;
		public ulong	m_sessionId;
		public uint		m_userSN;
		public byte		m_isAlreadyJoined;
		public ushort	m_recvTransNum;

		public JoinLobbyPacket()
		{
			m_code = (int)PACKET_CODE.JOIN_LOBBY;
		}

		public override object Clone()
		{
			return new JoinLobbyPacket()
			{
				m_transNum			= m_transNum,
				m_sessionId			= m_sessionId,
				m_userSN			= m_userSN,
				m_isAlreadyJoined	= m_isAlreadyJoined,
				m_recvTransNum		= m_recvTransNum,
			};
		}
		 
		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode8( m_sessionId );
			ossStream.Encode4( m_userSN );
			ossStream.Encode1( m_isAlreadyJoined );
			ossStream.Encode2( m_recvTransNum );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();
			// Overwrites the outgoing m_isAlreadyJoined, so after decoding it holds the reply's
			// value, not what was sent.
			m_isAlreadyJoined = issStream.Decode1();

			return issStream.CheckSignature();
		}
	}
}
