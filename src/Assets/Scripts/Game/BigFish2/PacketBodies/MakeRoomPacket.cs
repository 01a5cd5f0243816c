/*
 * Room creation request and reply. The request writes the transaction number, the league id, the
 * map code, the member count and the maker's serial number. The reply decodes the transaction
 * number and a result code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class MakeRoomPacket : CloneableSmartPacket
	{
		public uint m_resultCode;

		// for matching
		public byte m_leagueId;
		public uint m_mapCode;
		public byte m_cntMember;
		public uint m_makerSN;

		public MakeRoomPacket()
		{
			m_code = (int)PACKET_CODE.MAKE_ROOM;
		}

		public override object Clone()
		{
			// The clone copies only the outgoing fields, so m_resultCode starts at 0 in the copy.
			return new MakeRoomPacket()
			{
				m_transNum		= m_transNum,
				m_leagueId		= m_leagueId,
				m_mapCode		= m_mapCode,
				m_cntMember		= m_cntMember,
				m_makerSN		= m_makerSN,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode1( m_leagueId );
			ossStream.Encode4( m_mapCode );
			ossStream.Encode1( m_cntMember );
			ossStream.Encode4( m_makerSN );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();			

			return issStream.CheckSignature();
		}
	}
}
