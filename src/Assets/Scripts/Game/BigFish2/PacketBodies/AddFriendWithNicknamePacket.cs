/*
 * Builds a friend request by nickname. It sends the transaction number and the nickname in the
 * stream's Unicode string form. The reply carries a result code and, only when that code is 0, a
 * byte buffer.
 */
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class AddFriendWithNicknamePacket : CloneableSmartPacket
	{
		public uint m_resultCode;

		public string m_nickname;
		public byte[] m_buffer;	// DeleUser

		public AddFriendWithNicknamePacket()
		{
			m_code = (int)PACKET_CODE.ADD_FRIEND_WITH_NICKNAME;
		}

		public override object Clone()
		{
			return new AddFriendWithNicknamePacket()
			{
				m_transNum		= m_transNum,
				m_nickname		= m_nickname,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );
			ossStream.EncodeStringToUnicode(m_nickname);
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();


			// Only a result code of 0 is followed by a buffer; otherwise m_buffer keeps its
			// previous value, which is null on a new packet.
			if( m_resultCode == 0 )
			{
				m_buffer = issStream.DecodeBuffer();
			}
			
			return issStream.CheckSignature();
		}
	}
}
