/*
 * Keeps a fixed set of inventory slots that are filled from a network message and later patched
 * one at a time. Inventory creates its slots once and then only changes them in place, either
 * while deserializing or through SetSlot with a decoded InvenInfo. InventorySlot setters are
 * internal, so code outside this assembly can only read slots.
 */
using System;
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace ElmeMex.Game.BigFish2
{
	public class InventorySlot
	{
		private uint  m_itemCode;
		private byte  m_quantity;
		private bool  m_isEquipped;
		private bool  m_isActivated;

		public InventorySlot(){}

		#region InventorySlot members
		public uint ItemCode
		{
			get { return m_itemCode; }
			internal set { m_itemCode = value; }
		}

		public byte Quantity
		{
			get { return m_quantity; }
			internal set { m_quantity = value; }
		}

		public bool IsEquipped
		{
			get { return m_isEquipped; }
			internal set { m_isEquipped = value; }
		}

		public bool IsActivated
		{
			get { return m_isActivated; }
			internal set { m_isActivated = value; }
		}
		#endregion
	}


	public class Inventory : SimpleStreamSerializable, INwiSerializable
	{
		#region Receive Variables
		private bool  m_isUnlock;
		private Dictionary<byte, InventorySlot> m_slots = new Dictionary<byte, InventorySlot>();
		#endregion


		public Inventory()
			: base(18774, 1, 1)
		{
			// Keys 0 through 11 exist from construction on; deserialization and SetSlot only
			// update these and never add keys.
			for (byte i = 0; i < 12; i++)
				m_slots.Add(i, new InventorySlot());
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
				byte countItems = decoder.Decode1();
				for (byte i = 0; i < countItems; ++i)
				{
					InventorySlot slot;

					// A slot number outside 0 to 11 stops decoding and returns false. Slots
					// decoded before it keep their new values, and slots absent from the message
					// keep their old ones.
					byte key = decoder.Decode1();
					if (m_slots.TryGetValue(key, out slot) == false)
						throw new Exception();

					slot.ItemCode = decoder.Decode4();
					slot.Quantity = decoder.Decode1();

					byte flag = decoder.Decode1();
					slot.IsEquipped = ((flag & 0x01) > 0) ? true : false;
					slot.IsActivated = ((flag & 0x02) > 0) ? true : false;
				}

				byte unlock = decoder.Decode1();
				m_isUnlock = (unlock > 0) ? true : false;
			}
			catch (Exception)
			{
				return false;
			}
			return decoder.IsValid();
        }
		#endregion

		#region public methods
		public InventorySlot this [byte index]
		{
			get { return m_slots[index]; }
		}

		public Dictionary<byte, InventorySlot> Slots
		{
			// Copies the dictionary but not the slots, so callers can't add or remove keys, yet
			// they still see later updates to each slot.
			get { return new Dictionary<byte, InventorySlot>(m_slots); }
		}

		public bool IsUnlock
		{
			get { return m_isUnlock; }
			internal set { m_isUnlock = value; }
		}
		#endregion

		/// <summary>
		/// 네트워크 콜백 수신 후, 해당 슬롯 최신화
		/// </summary>
		internal void SetSlot(InvenInfo info)
		{
			InventorySlot slot;
			// Unknown slot numbers are ignored without error, and m_invenNum is not checked.
			if (m_slots.TryGetValue(info.m_slotNum, out slot))
			{
				slot.ItemCode = info.m_itemCode;
				slot.Quantity = info.m_quantity;
				slot.IsEquipped = info.m_isEquipped;
				slot.IsActivated = info.m_isActivated;
			}
		}
	}
}
