/*
 * Notice that a game has closed; only decoding fills it, and DoEncoding writes nothing. It reads a
 * state byte, the player's rank and the total rank, then a count-prefixed table of per-user
 * results, and checks the stream signature last.
 */
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyGameClosedPacket : SmartPacket
	{
		public ushort m_transNum;

		public byte	m_state;
		public uint m_myRank;
		public uint m_totalRank;

		public List<MultiGameResult> m_results;
		public NotifyGameClosedPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_GAME_CLOSED;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			// Rebuilt on every decode, so results never pile up across calls.
			m_results	= new List<MultiGameResult>();

			m_transNum	= issStream.Decode2();
			m_state		= issStream.Decode1();
			m_myRank	= issStream.Decode4();
			m_totalRank	= issStream.Decode4();

			byte cntUser = issStream.Decode1();

			// Each entry takes one Decode1 and six Decode4 reads in this fixed order; a count of 2
			// means 14 reads before the signature check.
			for (byte i=0; i < cntUser; ++i)
			{
				MultiGameResult entry = new MultiGameResult();
				entry.Rank		= issStream.Decode1();
				entry.UserSN	= issStream.Decode4();
				entry.Score		= issStream.Decode4();
				entry.SumPerfectBonus	= issStream.Decode4();
				entry.SumWeight	= issStream.Decode4();
				entry.RewardCoin	= issStream.Decode4();
				entry.RewardMultiPoint= issStream.Decode4();

				m_results.Add(entry);
			}
			
			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
