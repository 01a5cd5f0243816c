/*
 * Request to use an item in a multiplayer game. It sends the transaction number and the item type.
 * The reply gives the transaction number and a result code, and the signature check decides
 * success.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class PlayMultiItemPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		public byte m_itemType;

		public PlayMultiItemPacket()
		{
			m_code = (int)PACKET_CODE.PLAY_MULTI_ITEM;
		}

		public override object Clone()
		{
			return new PlayMultiItemPacket()
			{
				m_transNum		= m_transNum,
				m_itemType		= m_itemType,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode1( m_itemType );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();

			return issStream.CheckSignature();
		}
	}
}
