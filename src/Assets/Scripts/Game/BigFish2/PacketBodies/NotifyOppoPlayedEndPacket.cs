/*
 * Notice that an opponent finished a play. It decodes the opponent's serial number and score
 * change, then a failed flag. The caught fish and the two bonus values are read only when the flag
 * is zero.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyOppoPlayedEndPacket : SmartPacket
	{
		public ushort m_transNum;

		public uint	m_oppoSN;
		public int	m_scoreDelta;

		public bool	m_isFailed;
		public CaughtFishInMulti m_fish;

		public uint	m_perfectBonus;
		public uint	m_controlBonus;

		public NotifyOppoPlayedEndPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_OPPO_PLAYED_END;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			m_transNum		= issStream.Decode2();
			m_oppoSN		= issStream.Decode4();			
			// The cast reads the unsigned value as signed, so 4294967291 becomes -5.
			m_scoreDelta	= (int)issStream.Decode4();

			m_isFailed		= issStream.Decode1() > 0 ? true : false;
			// When the play failed, m_fish and both bonuses are left as they were before decoding.
			if (!m_isFailed)
			{
				m_fish = new CaughtFishInMulti();
				m_fish.FishCode	= issStream.Decode4();
				m_fish.FishGrade= issStream.Decode1();
				m_fish.Weight	= issStream.Decode4();
				m_fish.Length	= issStream.Decode4();
				m_perfectBonus	= issStream.Decode4();
				m_controlBonus	= issStream.Decode4();
			}

			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
