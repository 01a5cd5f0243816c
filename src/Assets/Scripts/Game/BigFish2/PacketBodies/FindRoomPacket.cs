/*
 * Room search request and reply. The request writes the transaction number, a friend serial
 * number, the league id, the map code and the member count. The reply yields only the transaction
 * number and a result code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class FindRoomPacket : CloneableSmartPacket
	{
		public uint m_resultCode;

		public uint	m_friendSN	= 0;

		// for matching
		public byte m_leagueId;
		public uint m_mapCode;
		public byte m_cntMember;

		public FindRoomPacket()
		{
			m_code = (int)PACKET_CODE.FIND_ROOM;
		}

		public override object Clone()
		{
			return new FindRoomPacket()
			{
				m_transNum		= m_transNum,
				m_friendSN		= m_friendSN,
				m_leagueId		= m_leagueId,
				m_mapCode		= m_mapCode,
				m_cntMember		= m_cntMember,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode4( m_friendSN );
			ossStream.Encode1( m_leagueId );
			ossStream.Encode4( m_mapCode );
			ossStream.Encode1( m_cntMember );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			// The matching fields are not refreshed from the reply; they keep the values that were
			// sent.
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();			

			return issStream.CheckSignature();
		}
	}
}
