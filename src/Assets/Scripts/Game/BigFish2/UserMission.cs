using System;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	// A mission of the user (in the User blob of LOGIN and in NOTIFY_MISSION_UPDATED), read only.
	// Layout ('UM'): u32 missionCode, u64 receivedDate, u64 achievedDate (dates packed as Converter.GetUlong).
	public class UserMission : SimpleStreamSerializable, INwiSerializable
	{
		private uint m_missionCode;
		private ulong m_receivedDate;
		private ulong m_achievedDate;

		public UserMission()
			: base(0x554D, 1, 1)
		{
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			// Read Only
			return true;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			try {
				m_missionCode	= decoder.Decode4();
				m_receivedDate	= decoder.Decode8();
				m_achievedDate	= decoder.Decode8();
			}
			catch (Exception) {
				return false;
			}

			return decoder.IsValid();
		}

		public uint MissionCode {
			get { return m_missionCode; }
			internal set { m_missionCode = value; }
		}

		public DateTime ReceivedDate {
			get { return Converter.GetDateTime(m_receivedDate); }
		}

		public DateTime AchievedDate {
			get { return Converter.GetDateTime(m_achievedDate); }
		}

		internal void SetDates(ulong receivedDate, ulong achievedDate)
		{
			m_receivedDate	= receivedDate;
			m_achievedDate	= achievedDate;
		}
	}
}
