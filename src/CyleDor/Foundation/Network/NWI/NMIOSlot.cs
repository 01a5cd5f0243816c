/*
 * Holds returned IOBuffers on a stack guarded by a lock. GetIOBuffer reuses the most recently
 * returned buffer and calls AddRef on it, or creates a new IOBuffer when the stack is empty.
 */
using System.Collections.Generic;

namespace CyleDor.Foundation.Network.NWI
{
	internal class IOSlot
	{
		private Stack<IOBuffer>	m_stackIOBuffer = new Stack<IOBuffer>();

		public IOSlot()
		{

		}

		internal IOBuffer GetIOBuffer()
		{
			IOBuffer ioBuffer = null;
			lock (m_stackIOBuffer)
			{
				if (m_stackIOBuffer.Count > 0)
				{
					ioBuffer = m_stackIOBuffer.Pop();
					ioBuffer.AddRef();
				}
			}

			if (null == ioBuffer)
				ioBuffer = new IOBuffer();

			return ioBuffer;
		}

		internal void GoBackIOBuffer(IOBuffer ioBuffer)
		{
			if (null == ioBuffer) return;

			lock (m_stackIOBuffer)
			{
				m_stackIOBuffer.Push(ioBuffer);
			}
		}

		internal void ClearSlot()
		{
			lock (m_stackIOBuffer)
			{
				// Drops the pooled buffers from the stack without calling ReleaseRef on them.
				m_stackIOBuffer.Clear();
			}
		}
	}
}
