/*
 * Notice received on entering a room. It decodes the map code and member count, then the win,
 * lose, played-total, multi-rank and hp values in fixed order, and returns the signature check.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyUserEnteredRoomPacket : SmartPacket
	{
		public ushort m_transNum;

		public uint m_mapCode;
		public byte m_cntMember;

		public uint m_win;
		public uint m_lose;
		public uint m_playedTotal;
		public uint m_multiRank;
		public uint m_hp;

		public NotifyUserEnteredRoomPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_USER_ENTERED_ROOM;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			// Every field is read unconditionally and without a length prefix, so a change to this
			// order shifts every later value.
			m_transNum			= issStream.Decode2();
			m_mapCode			= issStream.Decode4();
			m_cntMember			= issStream.Decode1();

			m_win				= issStream.Decode4();
			m_lose				= issStream.Decode4();
			m_playedTotal		= issStream.Decode4();
			m_multiRank			= issStream.Decode4();
			m_hp				= issStream.Decode4();

			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}

	}
}
