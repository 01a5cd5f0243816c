/*
 * End of the player's own multiplayer play. The request sends a failed flag and, on success, the
 * caught fish and two bonuses. The reply returns a result code and the score change.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class PlayMultiEndPacket : CloneableSmartPacket
	{
		public uint m_resultCode;

		public bool	m_isFailed;
		public CaughtFishInMulti m_fish;

		public uint	m_perfectBonus;
		public uint	m_controlBonus;

		public int	m_scoreDelta;

		public PlayMultiEndPacket()
		{
			m_code = (int)PACKET_CODE.PLAY_MULTI_END;
		}

		public override object Clone()
		{
			// m_scoreDelta and m_resultCode are not copied; the clone carries only the request
			// fields.
			return new PlayMultiEndPacket()
			{
				m_transNum		= m_transNum,

				m_isFailed		= m_isFailed,
				m_fish			= m_fish,
				m_perfectBonus	= m_perfectBonus,
				m_controlBonus	= m_controlBonus,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode1( m_isFailed ? (byte)1 : (byte)0 );

			// When the play succeeded, m_fish must be set before encoding, because its fields are
			// read here.
			if ( !m_isFailed )
			{
				ossStream.Encode4( m_fish.FishCode );
				ossStream.Encode1( m_fish.FishGrade );
				ossStream.Encode4( m_fish.Weight );
				ossStream.Encode4( m_fish.Length );
				ossStream.Encode4( m_perfectBonus );
				ossStream.Encode4( m_controlBonus );
			}
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();
			m_scoreDelta	= (int)issStream.Decode4();

			return issStream.CheckSignature();
		}
	}
}
