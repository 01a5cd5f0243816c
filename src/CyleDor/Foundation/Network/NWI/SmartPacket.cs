/*
 * Base class for outgoing packets. PrepareSendBuffer has a subclass write its fields through
 * DoEncoding into an OSmartStream, has that stream frame and optionally encrypt them, and copies
 * the result into a pooled IOBuffer behind a 4-byte prefix holding the payload size and the packet
 * code. EncodedBuffer holds this result only after PrepareSendBuffer has run. Dispose releases
 * that buffer, so the packet must not be used after it. DoDecoding is the hook for the reading
 * side.
 */
using System;

namespace CyleDor.Foundation.Network.NWI
{
    public abstract class SmartPacket : IFactoryPacket , ISmartPacket
    {
        /////////////////////////////////////////////////////////////////////////
        // constructor
        public SmartPacket()
        {
            // Code stays zero until PrepareSendBuffer copies it from GetFactoryKey.
            m_code = ( uint )0;
            m_bCRCCheck = false;
            // Encryption is on and CRC is off by default; subclasses can change these protected
            // flags before PrepareSendBuffer passes both to CompressBuffer.
            m_bEncrypt  = true;
            m_encodedBuf = IOBuffer.Alloc();
            m_dataSize = 0;
        }

        /////////////////////////////////////////////////////////////////////////
        // Dispose
        public void Dispose()
        {
            // release encoded buffer
            m_encodedBuf.ReleaseRef();
            // After this, any later PrepareSendBuffer or Dispose call throws
            // NullReferenceException, and EncodedBuffer returns null.
            m_encodedBuf = null;
        }



        /////////////////////////////////////////////////////////////////////////
        // Code
        public uint Code
        {
            get { return m_code; }
        }



        /////////////////////////////////////////////////////////////////////////
        // Encoded buffer ( after PrepareSendBuffer() call )
        public IOBuffer EncodedBuffer
        {
            get { return m_encodedBuf; }
        }



        /////////////////////////////////////////////////////////////////////////
        // GetFactoryKey
        public virtual object GetFactoryKey()
        {
            // Boxes the uint code. An override must also return a boxed uint, because
            // PrepareSendBuffer unboxes the result with a uint cast, which throws
            // InvalidCastException for any other type.
            return this.m_code;
        }



        /////////////////////////////////////////////////////////////////////////
        // PrepareSendBuffer
        public void PrepareSendBuffer()
        {
            OSmartStream streamTemp = new OSmartStream();

            DoEncoding(streamTemp);

            streamTemp.CompressBuffer(m_bCRCCheck, m_bEncrypt, 0);

            m_dataSize = streamTemp.m_compBuf.Size;
            // The framed stream is placed after a 4-byte prefix, starting at offset 4.
            Array.Copy(streamTemp.m_compBuf.Buffer, 0, m_encodedBuf.Buffer, 4, m_dataSize);

            m_code = (uint)GetFactoryKey();
            // The prefix is big-endian: bytes 0-1 hold the low 16 bits of the payload size and
            // bytes 2-3 the low 16 bits of the code. For example, a size of 300 (0x012C) gives
            // 0x01, 0x2C.
            m_encodedBuf.Buffer[0] = ( byte )((m_dataSize & 0xff00) >> 8);
            m_encodedBuf.Buffer[1] = ( byte )((m_dataSize & 0x00ff));
            m_encodedBuf.Buffer[2] = ( byte )((m_code & 0xff00) >> 8);
            m_encodedBuf.Buffer[3] = ( byte )((m_code & 0x00ff));

            m_dataSize += 4;
            // Size counts the prefix as well, so 300 payload bytes give 304.
            m_encodedBuf.Size = m_dataSize;

            streamTemp.Dispose();
        }



        /////////////////////////////////////////////////////////////////////////
        // DoEncoding
        public virtual void DoEncoding(OSmartStream ossStream) { }



        /////////////////////////////////////////////////////////////////////////
        // DoDecoding
        public virtual bool DoDecoding(ISmartStream issStream) { return false; }



        /////////////////////////////////////////////////////////////////////////
        // Data
        protected uint m_code;
        protected bool m_bCRCCheck;
        protected bool m_bEncrypt;
        private IOBuffer m_encodedBuf;
        private int m_dataSize;
    }
}
