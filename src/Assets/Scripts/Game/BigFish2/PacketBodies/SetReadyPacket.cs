/*
 * Ready toggle request. It sends the transaction number and the ready flag as 1 or 0. The reply
 * returns a result code and the server's ready byte, where any nonzero value means ready.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class SetReadyPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		public bool m_isReady;

		public SetReadyPacket()
		{
			m_code = (int)PACKET_CODE.SET_READY;
		}

		public override object Clone()
		{
			return new SetReadyPacket()
			{
				m_transNum		= m_transNum,
				m_isReady		= m_isReady,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode1( m_isReady ? (byte)1 : (byte)0 );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();
			// Overwrites the flag that was sent, so after decoding m_isReady holds the reply's
			// value.
			m_isReady		= issStream.Decode1() > 0 ? true : false;

			return issStream.CheckSignature();
		}
	}
}
