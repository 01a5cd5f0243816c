/*
 * Builds the item activation message. It sends the transaction number and then three single bytes:
 * the flag, the inventory number and the slot number. The reply holds only the transaction number
 * and a 4-byte result code.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class ActivateItemPacket : CloneableSmartPacket
	{
		public uint m_resultCode;
		public byte m_isActivating;
		public byte m_invenNum;
		public byte m_slotNum;

		public ActivateItemPacket()
		{
			m_code = (int)PACKET_CODE.ACTIVATE_ITEM;
		}

		public override object Clone()
		{
			return new ActivateItemPacket()
			{
				m_transNum		= m_transNum,
				m_isActivating	= m_isActivating,
				m_invenNum		= m_invenNum,
				m_slotNum		= m_slotNum,
			};
		}

		/// <summary>
		/// The order of these calls is the wire layout, so reordering them changes what the
		/// receiver reads.
		/// </summary>
		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode1( m_isActivating );
			ossStream.Encode1( m_invenNum );
			ossStream.Encode1( m_slotNum );
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();

			return issStream.CheckSignature();
		}
	}
}
