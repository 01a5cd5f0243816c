/*
 * Request to leave a room. The request sends only the transaction number. The reply decodes that
 * number plus a result code and returns the stream's signature check as the success flag.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class ExitRoomPacket : CloneableSmartPacket
	{
		public uint m_resultCode;

		public ExitRoomPacket()
		{
			m_code = (int)PACKET_CODE.EXIT_ROOM;
		}

		public override object Clone()
		{
			return new ExitRoomPacket()
			{
				m_transNum			= m_transNum,
			};
		}
		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();			

			return issStream.CheckSignature();
		}
	}
}
