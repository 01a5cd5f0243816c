/*
 * Decodes a single inventory slot update from a network message into public fields, which
 * Inventory.SetSlot later copies into the matching slot. Only decoding does work; encoding returns
 * true without writing anything.
 */
using System;
using UnityEngine;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	public class InvenInfo : SimpleStreamSerializable, INwiSerializable
	{
		#region Accept variables
		public byte m_invenNum;
		public byte m_slotNum;
		public uint m_itemCode;
		public byte m_quantity;
		public bool m_isEquipped;
		public bool m_isActivated;
		#endregion


		public InvenInfo()
			: base(18761, 1, 1)
		{		
		}


		#region SimpleStreamSerializable members
		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
			return true;
        }

        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
			try
			{
				m_invenNum  = decoder.Decode1();
				m_slotNum   = decoder.Decode1();
				m_itemCode  = decoder.Decode4();
				m_quantity  = decoder.Decode1();
				// One byte carries two flags: bit 0 is equipped and bit 1 is activated, so a flag
				// of 3 sets both and 2 sets only activated.
				byte flag   = decoder.Decode1();
				m_isEquipped = ((flag & 0x01) > 0) ? true : false;
				m_isActivated = ((flag & 0x02) > 0) ? true : false;
			}
			catch (Exception)
			{
				return false;
			}
			return decoder.IsValid();
        }
		#endregion
	}
}
