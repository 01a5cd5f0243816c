/*
 * Request and reply body for acquiring an item in a multiplayer game. The request carries the
 * transaction number, the item type and the acquired flag as 1 or 0. The reply carries the
 * transaction number and a result code, and the signature check decides success.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class AcquireMultiItemPacket : CloneableSmartPacket
	{
		public uint		m_resultCode;
		public byte		m_itemType;
		public bool		m_isAcquired;

		public AcquireMultiItemPacket()
		{
			m_code = (int)PACKET_CODE.ACQUIRE_MULTI_ITEM;
		}

		public override object Clone()
		{
			// m_resultCode is not copied, so a clone starts with 0 there.
			return new AcquireMultiItemPacket()
			{
				m_transNum			= m_transNum,
				m_itemType			= m_itemType,
				m_isAcquired		= m_isAcquired,
			};
		}

		public override void DoEncoding(OSmartStream ossStream)
		{
			ossStream.Encode2(m_transNum);
			ossStream.Encode1(m_itemType);
			ossStream.Encode1((byte)(m_isAcquired ? 1 : 0));
		}

		public override bool DoDecoding(ISmartStream issStream)
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();

			return issStream.CheckSignature();
		}
	}
}
