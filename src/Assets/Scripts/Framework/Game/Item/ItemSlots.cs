/*
 * Holds one item code per ITEM_SLOT_ID, read from and written to a network message as a count
 * followed by the codes, with SetItemCode changing single entries after a callback.
 */
using System;
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	public class ItemSlots : SimpleStreamSerializable, INwiSerializable
	{
		#region Accept Variables
		private Dictionary<ITEM_SLOT_ID, uint> m_itemSlots = new Dictionary<ITEM_SLOT_ID, uint>();
		#endregion


		public ItemSlots()
			: base(18771, 1, 1)
		{
		}


		#region SimpleStreamSerializable members
		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
			try
			{
				encoder.Encode1((byte)m_itemSlots.Count);

				foreach (KeyValuePair<ITEM_SLOT_ID, uint> pair in m_itemSlots)
				{
					// Only values are written; as in OnDeSerialize, a code's position is what ties
					// it to a slot ID.
					encoder.Encode4(pair.Value);
				}
				encoder.CheckFunction();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
        }

        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
			try
			{
				byte countSlots = decoder.Decode1();
				for (byte i = 0; i < countSlots; ++i)
				{
					// Keys come from position, not from the stream: the i-th code goes to slot ID
					// i. Add throws on a key that is already present, and the catch turns that
					// into false.
					ITEM_SLOT_ID key = (ITEM_SLOT_ID)i;
					uint ordNum = decoder.Decode4();

					m_itemSlots.Add(key, ordNum);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return decoder.IsValid();
        }

		#region public methods

		public uint this [ITEM_SLOT_ID slotID]
		{
			get { return m_itemSlots[slotID]; }
		}

		/// <summary>
		/// 네트워크 콜백 수신 후 호출
		/// </summary>
		internal void SetItemCode(ITEM_SLOT_ID slotID, uint itemCode)
		{
			m_itemSlots[slotID] = itemCode;
		}
		#endregion
		#endregion
	}
}
