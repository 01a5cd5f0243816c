/*
 * Notice of item use, decoded as two fixed slots. Each slot holds a serial number, an item type, a
 * target serial number and a score change. Both slots are always read, and the signature check
 * decides the result.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyOppoPlayedItemPacket : SmartPacket
	{
		public ushort m_transNum;

		public uint	m_1stOppoSN;
		public byte m_1stItemType;
		public uint m_1stTargetSN;
		public int	m_1stScoreDelta;

		public uint	m_2ndOppoSN;
		public byte m_2ndItemType;
		public uint m_2ndTargetSN;
		public int	m_2ndScoreDelta;

		public NotifyOppoPlayedItemPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_OPPO_PLAYED_ITEM;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign = true;

			m_transNum			= issStream.Decode2();
			m_1stOppoSN			= issStream.Decode4();
			m_1stItemType		= issStream.Decode1();
			m_1stTargetSN		= issStream.Decode4();
			// The cast reads the unsigned value as signed, so values above int.MaxValue come out
			// negative.
			m_1stScoreDelta		= (int)issStream.Decode4();

			m_2ndOppoSN			= issStream.Decode4();
			m_2ndItemType		= issStream.Decode1();
			m_2ndTargetSN		= issStream.Decode4();
			m_2ndScoreDelta		= (int)issStream.Decode4();

			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
