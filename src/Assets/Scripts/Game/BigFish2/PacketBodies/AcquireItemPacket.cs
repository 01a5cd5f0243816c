/*
 * Builds the item-acquire message: it sends a 2-byte transaction number and a 4-byte item code,
 * then reads back the transaction number and a 4-byte result code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class AcquireItemPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		public uint m_itemCode;

		public AcquireItemPacket()
		{
			m_code = (int)PACKET_CODE.ACQUIRE_ITEM;
		}

		/// <summary>
		/// Copies the two sent fields only; m_resultCode stays zero on the copy.
		/// </summary>
		public override object Clone()
		{
			return new AcquireItemPacket()
			{
				m_transNum		= m_transNum,
				m_itemCode		= m_itemCode,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode4( m_itemCode );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();

			// Returns the signature check of the reply.
			return issStream.CheckSignature();
		}
	}
}
