/*
 * Scrambles a byte array in place, one 32-bit little-endian word at a time. Each word is XORed
 * with the seed, with the m_randomVal entry at the word index modulo 16, and with the previous
 * plaintext word. DecryptBuffer undoes EncryptBuffer for the same seed by recovering each
 * plaintext word and carrying it into the next step.
 */
using System.Runtime.CompilerServices;

namespace CyleDor.Foundation.Network.NWI
{
	public static class NMCryptor
	{
		private static uint[] m_randomVal = new uint[16]
		{
			0x00000000, 0x00000000, 0x00000000, 0x00000000, 
			0x00000000, 0x00000000, 0x00000000, 0x00000000, 
			0x00000000, 0x00000000, 0x00000000, 0x00000000, 
			0x00000000, 0x00000000, 0x00000000, 0x00000000
		};

		public static bool EncryptBuffer(byte[] buffer, uint seed)
		{
			uint length;
			uint i;
			uint randomSeed;
			uint tmpValue;
			uint orgValue;

			// Only whole 4-byte words are processed. A 10-byte buffer gives 2 words and its last 2
			// bytes stay unchanged, and an empty buffer is left as it is.
			length = ((uint) buffer.Length)>>2;
			randomSeed = 0;
			orgValue = 0;

			for(i = 0;i < length;i++)
			{
				// orgValue still holds the previous plaintext word here, 0 for the first, so each
				// word's key depends on all the plaintext before it.
				randomSeed = seed ^ m_randomVal[i&0x00000F] ^ orgValue;
				orgValue = (uint) buffer[i*4] +
						((uint) buffer[i*4 + 1] << 8) +
						((uint) buffer[i*4 + 2] << 16) +
						((uint) buffer[i*4 + 3] << 24);
				tmpValue = orgValue ^ randomSeed;
				buffer[i*4] = (byte) tmpValue;
				buffer[i*4 + 1] = (byte) (tmpValue >> 8);
				buffer[i*4 + 2] = (byte) (tmpValue >> 16);
				buffer[i*4 + 3] = (byte) (tmpValue >> 24);
			}

			// Always returns true.
			return true;
		}

		public static bool DecryptBuffer(byte[] buffer, uint seed)
		{
			uint length;
			uint i;
			uint randomSeed;
			uint newValue;
			uint orgValue;

			length = ((uint) buffer.Length)>>2;
			randomSeed = 0;
			orgValue = 0;

			for(i = 0;i < length;i++)
			{
				randomSeed = seed ^ m_randomVal[i&0x00000F] ^ orgValue;
				newValue = (uint) buffer[i*4] +
						((uint) buffer[i*4 + 1] << 8) +
						((uint) buffer[i*4 + 2] << 16) +
						((uint) buffer[i*4 + 3] << 24);
				// The recovered plaintext stays in orgValue, so the next word's key matches the
				// one EncryptBuffer used.
				orgValue = newValue ^ randomSeed;
				buffer[i*4] = (byte) (orgValue);
				buffer[i*4 + 1] = (byte) (orgValue >> 8);
				buffer[i*4 + 2] = (byte) (orgValue >> 16);
				buffer[i*4 + 3] = (byte) (orgValue >> 24);
			}

			return true;
		}
	}
}
