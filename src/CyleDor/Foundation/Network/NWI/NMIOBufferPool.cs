/*
 * Hands out and takes back IOBuffers through IOSlot objects. SLOT_SIZE is 1, so every Alloc and
 * Free goes to slot 0, and FreeAll empties each slot's stack.
 */
using System.Threading;

namespace CyleDor.Foundation.Network.NWI
{
	/// <summary>
	/// IOBufferPool class
	/// </summary>
	internal static class IOBufferPool
	{
		private const int SLOT_SIZE = 1;

		private static int m_indexAlloc = 0;
		private static int m_indexFree = -1;
		private static IOSlot[] m_slots;

		static IOBufferPool()
		{
			m_slots = new IOSlot[SLOT_SIZE];

			for (int i = 0; i < SLOT_SIZE; ++i)
			{
				m_slots[i] = new IOSlot();
			}
		}

		internal static IOBuffer Alloc()
		{
			Interlocked.Increment(ref m_indexAlloc);
			IOSlot slot = m_slots[0];

			return slot.GetIOBuffer();
		}

		internal static void Free(IOBuffer buf)
		{
			// A null buffer returns before the counter or the slot is touched.
			if (null == buf) return;

			Interlocked.Increment(ref m_indexFree);
			IOSlot slot = m_slots[0];

			slot.GoBackIOBuffer(buf);
		}

		internal static void FreeAll()
		{
			for (int slotIndex = 0; slotIndex < SLOT_SIZE; ++slotIndex)
			{
				m_slots[slotIndex].ClearSlot();
			}
		}
	}
}
