/*
 * A fixed 16 KiB byte buffer for building and parsing little-endian messages. Encode and Append
 * write at Size and move it forward, and Decode reads at Offset and moves that forward, so writing
 * and reading use separate cursors over one array. Change overwrites bytes already written without
 * moving either cursor. The numeric Append overloads return false when the buffer is full, while
 * Encode, the array Append overloads and the Buffer setter throw OverflowException. Instances come
 * from IOBufferPool through Alloc, and a reference count sends each one back to the pool when the
 * count reaches zero.
 */
namespace CyleDor.Foundation.Network.NWI
{
	using System;
	using System.Threading;

	public class IOBuffer : ICloneable
	{
		/// <summary>
		/// Each write checks that it ends at or before 16 * 1024 = 16384 bytes, so a write that
		/// would end at byte 16385 is refused.
		/// </summary>
		private const int	MAX_BUFFER_SIZE = 16 * 1024;

		private byte[] m_buffer;
		private int m_size;
		/// <summary>
		/// Read cursor for the Decode methods; each Decode checks Offset + length against m_size
		/// before reading.
		/// </summary>
		private int m_offset;
		/// <summary>
		/// Starts at 1 for the caller that got the buffer; ReleaseRef returns the buffer to the
		/// pool when the count drops to 0.
		/// </summary>
		private int m_cntReference;

		internal IOBuffer()
		{
			m_buffer = new byte[MAX_BUFFER_SIZE];
			m_size = 0;
			m_offset = 0;
			m_cntReference = 1;
		}

		/* ---------------------------------------
				properties
		--------------------------------------- */

		public byte[] Buffer
		{
			get 
			{ 
				// Returns the whole 16384-byte backing array, not a copy trimmed to Size, so
				// readers must stop at Size and any write through it changes this buffer.
				return m_buffer;
			}
			set
			{
				// Both cursors are cleared first, so the new bytes start at index 0 and reading
				// starts over; input longer than 16384 bytes throws.
				Reset();
				CopyIntoBuffer(value, value.Length);
			}	
		}

		public int Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		public int Offset
		{
			get { return m_offset; }
			set { m_offset = value; }
		}

		/* ---------------------------------------
				function of member
		--------------------------------------- */
		public object Clone()
		{
			// Only bytes up to Size are copied into a pooled buffer, so later writes to either
			// buffer do not affect the other; this buffer's Offset is not carried over.
			IOBuffer buf = IOBuffer.Alloc();
			buf.Append(this);
			
			return buf;
		}

		private void CopyIntoBuffer(byte[] src, int size)
		{
			// The check runs before the copy, so a failed call leaves both the bytes and m_size
			// unchanged.
			if (size + m_size > MAX_BUFFER_SIZE)
			{
				throw new OverflowException("buffer overflow in CopyIntoBuffer()");
			}

			Array.Copy(src, 0, m_buffer, m_size, size);
			m_size += size;
		}

		public void Reset()
		{
			m_size = 0;
			m_offset = 0;
		}

		/// <summary>
		/// Patches a value that is already written, such as a length field filled in after the
		/// body; a position at or past Size returns false.
		/// </summary>
		public bool Change(int index, byte value)
		{
			if (index < 0 || index >= m_size)
			{
				return false;
			}

			m_buffer[index] = value;

			return true;
		}

		public bool Change(int index, ushort value)
		{
			// The last byte must still lie inside Size: with Size 10, index 8 is accepted (bytes 8
			// and 9) and index 9 is refused.
			if (index < 0 || index+1 >= m_size)
			{
				return false;
			}

			// Low byte first, so 0x1234 is stored as 0x34 then 0x12, the order Decode2 reads back.
			m_buffer[index] = (byte)value;
			m_buffer[index+1] = (byte)(value>>8);

			return true;
		}

		public bool Change(int index, uint value)
		{
			if (index < 0 || index+3 >= m_size)
			{
				return false;
			}

			m_buffer[index] = (byte)(value);
			m_buffer[index+1] = (byte)(value>>8);
			m_buffer[index+2] = (byte)(value>>16);
			m_buffer[index+3] = (byte)(value>>24);

			return true;
		}

		public bool Change(int index, ulong value)
		{
			if (index < 0 || index+7 >= m_size)
			{
				return false;
			}

			m_buffer[index] = (byte)value;
			m_buffer[index+1] = (byte)(value>>8);
			m_buffer[index+2] = (byte)(value>>16);
			m_buffer[index+3] = (byte)(value>>24);
			m_buffer[index+4] = (byte)(value>>32);
			m_buffer[index+5] = (byte)(value>>40);
			m_buffer[index+6] = (byte)(value>>48);
			m_buffer[index+7] = (byte)(value>>56);

			return true;
		}

		public bool Append(byte value)
		{
			if (m_size+1 > MAX_BUFFER_SIZE)
			{
				return false;
			}

			m_buffer[m_size++] = value;

			return true;
		}

		public bool Append(ushort value)
		{
			if (m_size+2 > MAX_BUFFER_SIZE)
			{
				return false;
			}

			m_buffer[m_size++] = (byte)value;
			m_buffer[m_size++] = (byte)(value>>8);

			return true;
		}
		
		public bool Append(uint value)
		{
			if (m_size+4 > MAX_BUFFER_SIZE)
			{
				return false;
			}

			m_buffer[m_size++] = (byte)value;
			m_buffer[m_size++] = (byte)(value>>8);
			m_buffer[m_size++] = (byte)(value>>16);
			m_buffer[m_size++] = (byte)(value>>24);

			return true;
		}
		
		public bool Append(ulong value)
		{
			if (m_size+8 > MAX_BUFFER_SIZE)
			{
				return false;
			}

			m_buffer[m_size++] = (byte)value;
			m_buffer[m_size++] = (byte)(value>>8);
			m_buffer[m_size++] = (byte)(value>>16);
			m_buffer[m_size++] = (byte)(value>>24);
			m_buffer[m_size++] = (byte)(value>>32);
			m_buffer[m_size++] = (byte)(value>>40);
			m_buffer[m_size++] = (byte)(value>>48);
			m_buffer[m_size++] = (byte)(value>>56);

			return true;
		}

		public void Append(IOBuffer buf)
		{
			CopyIntoBuffer(buf.Buffer, buf.Size);
		}

		public void Append(byte[] bytes)
		{
			CopyIntoBuffer(bytes, bytes.Length);
		}

		public void Encode1(byte value)
		{
			if (m_size + 1 > MAX_BUFFER_SIZE)
			{
                throw new OverflowException("buffer overflow in Encode1()");
			}

			m_buffer[m_size++] = value;
		}

		public void Encode2(ushort value)
		{
			if (m_size + 2 > MAX_BUFFER_SIZE)
			{
				throw new OverflowException("buffer overflow in Encode2()");
			}

			m_buffer[m_size++] = (byte)value;
			m_buffer[m_size++] = (byte)(value>>8);
		}

		public void Encode4(uint value)
		{
			if (m_size + 4 > MAX_BUFFER_SIZE)
			{
				throw new OverflowException("buffer overflow in Encode4()");
			}

			m_buffer[m_size++] = (byte)value;
			m_buffer[m_size++] = (byte)(value>>8);
			m_buffer[m_size++] = (byte)(value>>16);
			m_buffer[m_size++] = (byte)(value>>24);
		}

		public void Encode8(ulong value)
		{
			if (m_size + 8 > MAX_BUFFER_SIZE)
			{
				throw new OverflowException("buffer overflow in Encode8()");
			}

			m_buffer[m_size++] = (byte)value;
			m_buffer[m_size++] = (byte)(value>>8);
			m_buffer[m_size++] = (byte)(value>>16);
			m_buffer[m_size++] = (byte)(value>>24);
			m_buffer[m_size++] = (byte)(value>>32);
			m_buffer[m_size++] = (byte)(value>>40);
			m_buffer[m_size++] = (byte)(value>>48);
			m_buffer[m_size++] = (byte)(value>>56);
		}

		public void EncodeBuffer(byte[] buffer)
		{
			if (m_size + buffer.Length > MAX_BUFFER_SIZE)
			{
				throw new OverflowException("buffer overflow in EncodeBuffer()");
			}

			Array.Copy(buffer, 0, m_buffer, m_size, buffer.Length);

			m_size += buffer.Length;
		}

		public void EncodeBuffer(byte[] buffer, int size)
		{
			// A size larger than the source array raises the same OverflowException as a full
			// buffer.
			if (buffer.Length < size || m_size + size > MAX_BUFFER_SIZE)
			{
				throw new OverflowException("buffer overflow in EncodeBuffer()");
			}

			Array.Copy(buffer, 0, m_buffer, m_size, size);

			m_size += size;
		}
		
		public byte Decode1()
		{
			if (m_offset + 1 > m_size)
			{
				throw new OverflowException("buffer overflow in Decode1()");
			}

			byte ui8Value = m_buffer[m_offset];
			m_offset += 1;

			return ui8Value;
		}

		public ushort Decode2()
		{
			if (m_offset + 2 > m_size)
			{
				throw new OverflowException("buffer overflow in Decode2()");
			}

			ushort ui16Value = (ushort) (m_buffer[m_offset] |
						 (m_buffer[m_offset+1]<<8));

				m_offset += 2;
			
				return ui16Value;
		}

		public uint Decode4()
		{
			if (m_offset + 4 > m_size)
			{
				throw new OverflowException("buffer overflow in Decode4()");
			}

			uint ui32Value = (uint)(
				 m_buffer[m_offset] |
				(m_buffer[m_offset+1]<<8) |
				(m_buffer[m_offset+2]<<16) |
				(m_buffer[m_offset+3]<<24));

			m_offset += 4;
			
			return ui32Value;
		}

		public ulong Decode8()
		{
			if (m_offset + 8 > m_size)
			{
				throw new OverflowException("buffer overflow in Decode8()");
			}

			// Each byte is widened to ulong before the shift, because C# takes an int shift count
			// modulo 32, and shifts of 32 or more would otherwise wrap onto the low bytes.
			ulong ui64Value = (ulong)(
				(m_buffer[m_offset]) |
				((ulong)m_buffer[m_offset+1]<<8) |
				((ulong)m_buffer[m_offset+2]<<16) |
				((ulong)m_buffer[m_offset+3]<<24) |
				((ulong)m_buffer[m_offset+4]<<32) |
				((ulong)m_buffer[m_offset+5]<<40) |
				((ulong)m_buffer[m_offset+6]<<48) |
				((ulong)m_buffer[m_offset+7]<<56));

			m_offset += 8;
			
			return ui64Value;
		}

		public byte[] DecodeBuffer(int size)
		{
            if (Offset + size > m_size)
			{
                throw new OverflowException("buffer overflow in DecodeBuffer(int)");
			}

			// The result is a separate array, so it stays valid after this buffer is reset or
			// reused.
			byte[] wrapper = new byte[size];
			Array.Copy(m_buffer, m_offset, wrapper, 0, size);

			m_offset += size;
			
			return wrapper;
		}
	
		/*
		*  When taking object from pool, increase reference count
		*/
		public int AddRef()
		{
			return Interlocked.Increment(ref m_cntReference);
		}

		/*
		*  decrease reference count
		*/
		public int ReleaseRef()
		{
			// Interlocked stops two concurrent releases from seeing the same count, so only the
			// call that reaches 0 resets the buffer and frees it.
			int cntReference = Interlocked.Decrement(ref m_cntReference);

			if (cntReference == 0)
			{
				Reset();
				IOBufferPool.Free(this);
			}

			return cntReference;
		}

		/*
		*  alloc IOBuffer from pool
		*/
		public static IOBuffer Alloc()
		{
			return IOBufferPool.Alloc();
		}
	}
}
