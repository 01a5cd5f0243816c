/*
 * Request to signal the other players. It sends only the transaction number. The reply yields that
 * number and a result code, and the signature check is the return value.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class SignalOthersPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		public SignalOthersPacket()
		{
			m_code = (int)PACKET_CODE.SIGNAL_OTHERS;
		}

		public override object Clone()
		{
			return new SignalOthersPacket()
			{
				m_transNum = m_transNum,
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
