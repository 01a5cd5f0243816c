/*
 * Builds the goods purchase message. The request sends the goods code, two ANSI strings of
 * purchase data, a flags byte and a receiver name. The reply reports the goods code, a completion
 * byte and, when completed, a coin amount. The coupon bool has no wire field of its own and
 * travels in the top bit of the flags byte.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class BuyGoodsPacket : CloneableSmartPacket
	{
		public uint		m_resultCode;

		public uint		m_goodsCode;
		public string	m_iapData1;
		public string	m_iapData2;
		public byte		m_isCompleted;
		public uint		m_coin;
		public byte		m_extra;
		public bool		m_isCouponUsed;

		public string	m_receiver;

		public BuyGoodsPacket()
		{
			m_code = (int)PACKET_CODE.BUY_GOODS;
		}

		public override object Clone()
		{
			return new BuyGoodsPacket()
			{
				m_transNum		= m_transNum,
				m_goodsCode		= m_goodsCode,
				m_iapData1		= m_iapData1,
				m_iapData2		= m_iapData2,
				m_extra			= m_extra,
				m_isCouponUsed	= m_isCouponUsed,
				m_receiver		= m_receiver,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.Encode4( m_goodsCode );
			ossStream.EncodeStringToAnsi( m_iapData1 );
			ossStream.EncodeStringToAnsi( m_iapData2 );

			// Bit 7 (0x80) marks coupon use. For example, m_extra 0x03 with a coupon gives 0x83
			// and without one gives 0x03, so only bits 0–6 of m_extra can be told apart from the
			// flag.
			byte extra = (byte)(m_extra | (m_isCouponUsed ? 0x80 : 0));

			ossStream.Encode1( extra );
			ossStream.EncodeStringToUnicode(m_receiver);		
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();

			m_goodsCode		= issStream.Decode4();
			m_isCompleted	= issStream.Decode1();

			// m_coin is read only when the completion byte is nonzero; otherwise no coin bytes
			// follow and m_coin keeps its previous value.
			if (m_isCompleted > 0)
			{
				m_coin		= issStream.Decode4();
			}
			
			return issStream.CheckSignature();
		}
	}
}
