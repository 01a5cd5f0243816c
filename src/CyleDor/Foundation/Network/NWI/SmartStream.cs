/*
 * Paired reader and writer for a typed binary message format. OSmartStream appends values to a raw
 * IOBuffer, and each write folds a shift-and-XOR step, chosen by the value's kind, into a running
 * 32-bit signature. CompressBuffer then frames the raw bytes with sizes, flags, an encryption seed
 * and that signature. ISmartStream takes such a frame through SetBuffer and decrypts it if it is
 * flagged. It recomputes the signature as values are read, so CheckSignature matches only when the
 * reader calls the same kinds of decode, with the same lengths, in the same order as the writer's
 * encodes.
 */
using System;
using System.Text;

namespace CyleDor.Foundation.Network.NWI
{
    //////////////////////////////////////////////////////////////////////////
    // ISmartStream
    public class ISmartStream
    {
        /////////////////////////////////////////////////////////////////////////
        // constructor
        public ISmartStream()
        {
            m_rawBuf = IOBuffer.Alloc();
        }

        /////////////////////////////////////////////////////////////////////////
        // Dispose
        public void Dispose()
        {
            m_rawBuf.ReleaseRef();
            m_rawBuf = null;
        }

        /////////////////////////////////////////////////////////////////////////
        // CheckSignature
        public bool CheckSignature()
        {
            // m_readSignature comes from the frame header and m_signature is built up by the
            // Decode calls, so call this only after every field has been read.
            return (m_signature == m_readSignature);
        }


        public byte Decode1()
        {
            byte val = m_rawBuf.Decode1();

            // This step matches Encode1 in OSmartStream. The shift and constant differ for each
            // value kind, so reading a byte where a ushort was written changes the result.
            m_signature = (m_signature << 3) ^ 4164752039u;
            return val;
        }


        /////////////////////////////////////////////////////////////////////////
        // Decode
        public ushort Decode2()
        {
            ushort val = m_rawBuf.Decode2();

            m_signature = (m_signature << 5) ^ 2055462417u;
            return val;
        }

        public uint Decode4()
        {
            uint val = m_rawBuf.Decode4();

            m_signature = (m_signature << 8) ^ 3456074037u;
            return val;
        }

        /// <summary>
        /// Floats are sent as a length-prefixed byte array (see OSmartStream.Encode4(float)), so
        /// this reads a 4-byte length and then the bytes, and the signature takes both the Decode4
        /// and the DecodeBuffer steps.
        /// </summary>
        public float Decode4AsSingle() // float
        {
            byte[] buffer = DecodeBuffer();

            return BitConverter.ToSingle(buffer, 0);
        }


        public ulong Decode8()
        {
            ulong val = m_rawBuf.Decode8();

            m_signature = (m_signature << 8) ^ 2015354537u;
            return val;
        }

        public double Decode8AsDouble() // double
        {
            byte[] buffer = DecodeBuffer();

            return BitConverter.ToDouble(buffer, 0);
        }

        public string DecodeAnsiToString()
        {
            // The length prefix counts characters, and ASCII uses one byte for each. Reading the
            // prefix through Decode2 adds its own signature step before the one below.
            ushort count = Decode2();
            string val = Encoding.ASCII.GetString(m_rawBuf.DecodeBuffer(count));

            m_signature = ((m_signature << 7) ^ 2881976655u) + ( uint )count;
            return val;
        }

        public string DecodeUnicodeToString()
        {
            ushort count = Decode2();

            // The count is in UTF-16 code units, so count << 1 bytes are read; for example, a
            // count of 3 reads 6 bytes.
            string val = Encoding.Unicode.GetString(m_rawBuf.DecodeBuffer(count << 1));

            m_signature = ((m_signature << 7) ^ 2865133646u) + ( uint )count;
            return val;
        }

        public byte[] DecodeBuffer()
        {
            uint count = Decode4();
            byte[] val = m_rawBuf.DecodeBuffer(( int )count); // return new array

            // The byte count is added after the shift and XOR, so two buffers of different lengths
            // give different signatures.
            m_signature = ((m_signature << 9) ^ 424016590u) + ( uint )count;

            return val;
        }

        public bool SetBuffer(byte[] buffer, ref uint readed)
        {
            // Frame layout: byte 0 must be 24 and bytes 1-3 hold the big-endian size of the rest.
            // Any other first byte returns false with readed set to 0.
            if (buffer[0] != ( byte )24)
            {
                readed = 0;
                return false;
            }

            // For example, bytes 0x00, 0x01, 0x0C give 268, so 268 bytes from offset 4 are copied
            // and readed reports the frame's full length, 272.
            uint totalSize = ( uint )(buffer[1] << 16) + ( uint )(buffer[2] << 8) + buffer[3];
            byte[] tempBuf = new byte[totalSize]; // copy
            Array.Copy(buffer, 4, tempBuf, 0, totalSize);

            readed = totalSize + 4;
            return UncompressBuffer(tempBuf);
        }


        /////////////////////////////////////////////////////////////////////////
        // Data
        private uint m_signature;
        /// <summary>
        /// Holds the writer's signature from the frame header. m_signature starts at zero in a new
        /// instance, and SetBuffer does not reset it.
        /// </summary>
        private uint m_readSignature;
        private IOBuffer m_rawBuf;






        //////////////////////////////////////////////////////////////////////////
        // UncompressBuffer
        private bool UncompressBuffer(byte[] buffer)
        {
            // The inner header is 12 bytes as written by CompressBuffer: byte 0 flags (2 means
            // encrypted), bytes 1-3 the raw size, bytes 4-7 the seed and bytes 8-11 the writer's
            // signature. Raw data starts at offset 12.
            uint rawSize = ( uint )(buffer[1] << 16) + ( uint )(buffer[2] << 8) + buffer[3];
            uint encryptedSeed = ( uint )(buffer[4] << 24) + ( uint )(buffer[5] << 16) + ( uint )(buffer[6] << 8) + ( uint )(buffer[7]);
            m_readSignature = ( uint )(buffer[8] << 24) + ( uint )(buffer[9] << 16) + ( uint )(buffer[10] << 8) + ( uint )(buffer[11]);

            // copy raw buffer
            byte[] rawBuf = new byte[rawSize]; // copy

            Array.Copy(buffer, 12, rawBuf, 0, rawSize);

            // decryption
            if ((buffer[0] & 2) != 0)
            {
                // Decrypted in place, using the seed that the writer stored in the header.
                NMCryptor.DecryptBuffer(rawBuf, encryptedSeed);
            }

            // untach IOBuffer
            m_rawBuf.Buffer = rawBuf;

            return true;
        }
    }






    //////////////////////////////////////////////////////////////////////////
    // OSmartStream
    public class OSmartStream
    {
        /////////////////////////////////////////////////////////////////////////
        // constructor
        public OSmartStream()
        {
            m_rawBuf = IOBuffer.Alloc();
            m_compBuf = IOBuffer.Alloc();

            // Clear zeroes the signature, which is the reader's starting value, and resets both
            // buffers.
            Clear();
        }

        /////////////////////////////////////////////////////////////////////////
        // Dispose
        public void Dispose()
        {
            m_rawBuf.ReleaseRef();
            m_rawBuf = null;

            m_compBuf.ReleaseRef();
            m_compBuf = null;
        }

        /////////////////////////////////////////////////////////////////////////
        // Clear
        public void Clear()
        {
            m_signature = ( uint )0;

            m_rawBuf.Reset();
            m_compBuf.Reset();
        }
        

        public void Encode1(byte value)
        {
            m_rawBuf.Encode1(value);
            
            m_signature = (m_signature << 3) ^ 4164752039u;
        }


        /////////////////////////////////////////////////////////////////////////
        // Encode
        public void Encode2(ushort value)
        {
            m_rawBuf.Encode2(value);

            m_signature = (m_signature << 5) ^ 2055462417u;
        }

        public void Encode4(uint value)
        {
            m_rawBuf.Encode4(value);

            m_signature = (m_signature << 8) ^ 3456074037u;
        }

        public void Encode4(float val)
        {
            byte[] AB = BitConverter.GetBytes(val);
            EncodeBuffer(AB);
        }

        public void Encode8(ulong value)
        {
            m_rawBuf.Encode8(value);
            
            m_signature = (m_signature << 8) ^ 2015354537u;
        }

        public void Encode8(double val)
        {
            byte[] AB = BitConverter.GetBytes(val);
            EncodeBuffer(AB);
        }

        public void EncodeStringToAnsi(string value)
        {
            // The length is cast to ushort, so strings longer than 65535 characters store the
            // length modulo 65536. ASCII writes one byte per char.
            ushort count = ( ushort )value.Length;
            Encode2(count);

            m_rawBuf.EncodeBuffer(Encoding.ASCII.GetBytes(value));

            m_signature = ((m_signature << 7) ^ 2881976655u) + ( uint )count;
        }

        public void EncodeStringToUnicode(string value)
        {
            ushort count = ( ushort )value.Length;
            Encode2(count);
            
            // UTF-16 gives two bytes per char, which matches the reader's count << 1.
            m_rawBuf.EncodeBuffer(Encoding.Unicode.GetBytes(value));

            m_signature = ((m_signature << 7) ^ 2865133646u) + ( uint )count;
        }

        public void EncodeBuffer(byte[] value)
        {
            uint count = ( uint )value.Length;
            Encode4(count);

            m_rawBuf.EncodeBuffer(value);

            m_signature = ((m_signature << 9) ^ 424016590u) + ( uint )count;
        }

        public void CompressBuffer(bool bCRCCheck, bool bEncrypt, uint encryptedSeed)
        {
            if (encryptedSeed == 0)
            {
                // A zero seed means none was supplied, so one is derived from the clock's tick
                // count. PrepareSendBuffer always passes zero and so always takes this path.
                encryptedSeed = ( uint )DateTime.Now.Ticks ^ 1599392275u;
            }

            // This is the size after the first 4 bytes: a 12-byte inner header plus the raw data.
            // For example, 100 raw bytes give 112.
            uint totalSize = ( uint )(m_rawBuf.Size + 12);

            m_compBuf.Encode1(24);
            m_compBuf.Encode1(( byte )( (totalSize & 0xff0000) >> 16));					// header size
            m_compBuf.Encode1(( byte )( (totalSize & 0x00ff00) >> 8));
            m_compBuf.Encode1(( byte )( (totalSize & 0x0000ff)));

            // Flags byte: 2 when encrypting and 4 when CRC is requested, so both together give 6.
            m_compBuf.Encode1(( byte )((bEncrypt ? 2 : 0) | (bCRCCheck ? 4 : 0)));
            m_compBuf.Encode1(( byte )((m_rawBuf.Size & 0xff0000) >> 16));
            m_compBuf.Encode1(( byte )((m_rawBuf.Size & 0x00ff00) >> 8));
            m_compBuf.Encode1(( byte )((m_rawBuf.Size & 0x0000ff)));

            m_compBuf.Encode1(( byte )((encryptedSeed & 0xff000000) >> 24));
            m_compBuf.Encode1(( byte )((encryptedSeed & 0x00ff0000) >> 16));
            m_compBuf.Encode1(( byte )((encryptedSeed & 0x0000ff00) >> 8));
            m_compBuf.Encode1(( byte )((encryptedSeed & 0x000000ff)));

            // The writer's signature, which the reader compares in CheckSignature.
            m_compBuf.Encode1(( byte )((m_signature & 0xff000000) >> 24));
            m_compBuf.Encode1(( byte )((m_signature & 0x00ff0000) >> 16));
            m_compBuf.Encode1(( byte )((m_signature & 0x0000ff00) >> 8));
            m_compBuf.Encode1(( byte )((m_signature & 0x000000ff)));


            // copy raw buffer
            byte[] tempRawBuf = new byte[m_rawBuf.Size];
            // Encryption works on this copy, so m_rawBuf keeps the plain bytes.
            Array.Copy(m_rawBuf.Buffer, 0, tempRawBuf, 0, m_rawBuf.Size);

            // encryption
            if (bEncrypt == true)
            {
                NMCryptor.EncryptBuffer(tempRawBuf, encryptedSeed);
            }

            m_compBuf.EncodeBuffer(tempRawBuf, tempRawBuf.Length);
        }


        /////////////////////////////////////////////////////////////////////////
        // Data
        private uint m_signature;
        private IOBuffer m_rawBuf;
        /// <summary>
        /// Internal so that SmartPacket.PrepareSendBuffer can copy the finished frame out after
        /// CompressBuffer.
        /// </summary>
        internal IOBuffer m_compBuf;
    }
}
