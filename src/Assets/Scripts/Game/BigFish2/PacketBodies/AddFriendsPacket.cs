/*
 * Builds a bulk friend request: it sends a one-byte count and then each ID as an ANSI-encoded
 * string, and reads back only the transaction number and a 4-byte result code.
 */
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;

namespace ElmeMex.Game.BigFish2.Packet
{
	internal class AddFriendsPacket : CloneableSmartPacket
	{
		public uint m_resultCode;

		public List<string>		m_friendIDs;

		public AddFriendsPacket()
		{
			m_code = (int)PACKET_CODE.ADD_FRIENDS;
		}

		public override object Clone()
		{
			// The copy shares the same List instance, so later changes to the list show in both
			// packets.
			return new AddFriendsPacket()
			{
				m_transNum		= m_transNum,
				m_friendIDs		= m_friendIDs,
			};
		}

		public override void DoEncoding( OSmartStream ossStream )
		{
			ossStream.Encode2( m_transNum );

			// The cast keeps the low 8 bits of the count, so 300 IDs would write 44 while all 300
			// strings still follow; m_friendIDs must be non-null here.
			ossStream.Encode1( (byte)m_friendIDs.Count );
			foreach (string friendID in m_friendIDs)
			{
				ossStream.EncodeStringToAnsi( friendID );
			}
		}

		public override bool DoDecoding( ISmartStream issStream )
		{
			m_transNum		= issStream.Decode2();
			m_resultCode	= issStream.Decode4();
			
			return issStream.CheckSignature();
		}
	}
}
