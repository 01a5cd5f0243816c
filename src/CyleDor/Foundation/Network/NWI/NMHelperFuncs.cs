/*
 * Writes integers into a caller-supplied byte array at an offset in little-endian order, lowest
 * byte first, and reads them back the same way.
 */
using System.Runtime.CompilerServices;

namespace CyleDor.Foundation.Network.NWI
{
	#region HelperFunc
	// helper function class to conversion byte-stream to concrete type 
	// and vice versa
	public class HelperFunc
	{
		public HelperFunc() 
		{
		}

		public static void AssignValueToBuffer(
			byte value,
			byte[] buffer,
			int offset)
		{
			buffer[offset] = value;
		}

		public static void AssignValueToBuffer(
			ushort value,
			byte[] buffer,
			int offset)
		{
			for (int i = 0; i < sizeof(ushort); i++)
			{
				// For ushort 0x1234 at offset 5, buffer[5] gets 0x34 and buffer[6] gets 0x12. The
				// array must have room for every byte, or IndexOutOfRangeException is thrown.
				buffer[offset+i] = (byte)(value>>i*8);
			}
		}

		public static void AssignValueToBuffer(
			uint value,
			byte[] buffer,
			int offset)
		{
			for (int i = 0; i < sizeof(uint); i++)
			{
				buffer[offset+i] = (byte)(value>>i*8);
			}
		}

		public static void AssignValueToBuffer(
			ulong value,
			byte[] buffer,
			int offset)
		{
			for (int i = 0; i < sizeof(ulong); i++)
			{
				buffer[offset+i] = (byte)(value>>i*8);
			}
		}

		public static ulong ExtractValueFromBuffer(
			byte[] buffer,
			int offset,
			int length)
		{
			ulong ui64Value = 0;

			for (int i = 0; i < length; i++)
			{
				// Reading bytes 0x34, 0x12 with length 2 gives back 0x1234. Length 0 returns 0,
				// and the caller narrows the ulong to the type it needs.
				ui64Value += (ulong)(buffer[offset + i])<<(i*8);
			}

			return ui64Value;
		}
	}
	#endregion

}
