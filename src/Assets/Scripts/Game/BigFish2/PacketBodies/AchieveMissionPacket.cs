/*
 * Builds the mission-achievement message. The outgoing body carries a 2-byte transaction number,
 * the 4-byte mission code and a 1-byte achieved flag. The reply is read as transaction number,
 * 4-byte result code, mission code and two 8-byte dates. Encoding and decoding differ, so each
 * must match its own direction of the protocol.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class AchieveMissionPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		public uint m_missionCode;

		public byte m_isAchieved;
		public ulong m_receivedDate;
		public ulong m_achievedDate;

		public AchieveMissionPacket()
		{
			m_code = (int)PACKET_CODE.ACHIEVE_MISSION;
		}

		/// <summary>
		/// Clone copies only the fields DoEncoding writes, so a copy can be re-sent but carries
		/// none of the reply values.
		/// </summary>
		public override object Clone()
		{
			return new AchieveMissionPacket()
			{
				m_transNum		= m_transNum,
				m_missionCode	= m_missionCode,
				m_isAchieved	= m_isAchieved,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode4( m_missionCode );
			ossStream.Encode1( m_isAchieved );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();
			m_missionCode	= issStream.Decode4();
			m_receivedDate	= issStream.Decode8();
			m_achievedDate	= issStream.Decode8();

			// Returns the stream's signature check, which runs after all reply fields are read.
			return issStream.CheckSignature();
		}
	}
}
