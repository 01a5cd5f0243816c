/*
 * Multiplayer start request. It sends only the transaction number. Decoding the reply reads that
 * number and a result code and returns the stream's signature check as the outcome.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class PlayMultiStartPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		
		public PlayMultiStartPacket()
		{
			m_code = (int)PACKET_CODE.PLAY_MULTI_START;
		}

		public override object Clone()
		{
			return new PlayMultiStartPacket()
			{
				m_transNum		= m_transNum,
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
