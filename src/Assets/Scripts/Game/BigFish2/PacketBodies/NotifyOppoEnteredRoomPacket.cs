/*
 * Notice that another player entered or left the room; a flag byte picks the layout. When entered,
 * a nested buffer holds that player's user data. When not, only that player's serial number
 * follows.
 */
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class NotifyOppoEnteredRoomPacket : SmartPacket
	{
		public ushort m_transNum;

		public bool		m_isEntered;
		public DeleUser m_oppo;
		public uint		m_oppoSN;	// only if OPPO exited;

		public NotifyOppoEnteredRoomPacket()
		{
			m_code = (int)PACKET_CODE.NOTIFY_OPPO_ENTERED_ROOM;
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			bool bCheckSign	= true;

			m_transNum		= issStream.Decode2();
			m_isEntered		= issStream.Decode1() > 0 ? true : false;

			if (m_isEntered)
			{
				m_oppo = new DeleUser();
				SimpleStream stream	= new SimpleStream();
				DeleUserSerializable ser = new DeleUserSerializable(m_oppo);
				// The nested buffer is deserialized through DeleUserSerializable into m_oppo; if
				// that fails, the outer signature is not checked and false is returned.
				stream.SetBuffer(issStream.DecodeBuffer(), true);
				bCheckSign = ser.DeSerialize(stream);
			}
			else
			{
				m_oppoSN		= issStream.Decode4();
			}

			if (bCheckSign)
			{
				bCheckSign = issStream.CheckSignature();
			}

			return bCheckSign;
		}
	}
}
