/*
 * Frames a body of encoded fields as start marker, 4-byte body length, body and end marker, and
 * keeps one cursor, m_bufPtr, that writers and readers both advance. Encoder appends fixed-width
 * values and length-prefixed strings and byte arrays, growing the array in 4096-byte blocks.
 * Decoder reads them back in the same order and throws InvalidStreamException on most reads past
 * the body. SerializableEncoder and SerializableDecoder wrap a SimpleStreamSerializable subclass's
 * fields in an 8-byte object header, bound reads to that object and skip past it when disposed.
 * GetBufferPtr patches the length and end marker, so call it before handing the bytes on.
 */
using System;
using System.Text;

namespace CyleDor.Foundation.Network.NWI
{
    ///////////////////////////////////////////////////////////////
    // SimpleSream: Encoding/Decoding implementation
    ///////////////////////////////////////////////////////////////
    public class SimpleStream
    {
        /////////////////////////////////////////////////////////////////////////
        // definition of encoding ( length = until tail [4] + 1 byte( = 2 bit type + 6 bit length) )
        //
        // len < 64         : [6 bit len] + [2 bit 00]
        // 64 <= len < 16384: [14 bit len] + [2 bit 01]
        // 16384 <= len     : [30 bit len] + [2 bit 10]
        //-----------------------------------------------
        // constant
        //-----------------------------------------------
        public const int START_MARKER          = 0x1fca34;
        /// <summary>
        /// SetBuffer accepts a buffer only if this value sits right after the body, at offset 8
        /// plus the stored body length; GetBufferPtr writes it at that same place.
        /// </summary>
        public const int END_MARKER            = 0x8a119e;
        //-----------------------------------------------
        public const int START_MARKER_SIZE     = 4;
        /// <summary>
        /// The length field counts body bytes only, not the 12 framing bytes, so a 10-byte body
        /// stores 10 here and the whole frame is 22 bytes.
        /// </summary>
        public const int BUF_LEN_SIZE          = 4;
        public const int END_MARKER_SIZE       = 4;
        /// <summary>
        /// GetBufferSize adds this to the body length to give the number of frame bytes a receiver
        /// needs.
        /// </summary>
        public const int EXTRA_SIZE            = 12;            // ( startMarkerSize + lenSize + endMarkerSize );
        /// <summary>
        /// Capacity chosen by RequestBuffer is always a multiple of this, through GetBlockSize.
        /// </summary>
        public const int BLOCK_SIZE            = 4096;
        //-----------------------------------------------

        /////////////////////////////////////////////////////////////////////////
        // Constructor & Destructor
        public SimpleStream()
        {
            // reset
            ResetBuffer();

            // alloc buffer
            RequestBuffer(1024);
        }

        //-------------------------------------------------------------------------
        // ResetBuffer
        private void ResetBuffer()
        {
            // Drops the array and marks the stream invalid; the constructor then reallocates
            // through RequestBuffer, while a failed SetBuffer leaves the stream in this invalid
            // state.
            m_buf = null;
            m_bReference = false;
            m_bufLen = 0;
            m_bufMaxLen = 0;
            m_bufPtr = 0;

            m_isValid = false;
        }

        //-------------------------------------------------------------------------
        // RequestBuffer
        private bool RequestBuffer(int bufSize)
        {
            // Makes room for bufSize more bytes at m_bufPtr while keeping END_MARKER_SIZE bytes
            // spare after them, so GetBufferPtr can always write the end marker. It returns true
            // on every path here, so the callers' checks never skip a write.
            bool bRet = true;

            // before init, reference buffer check
            if (m_bReference || !m_isValid)
            {
                // A borrowed array from SetBuffer with bReference true is never written into: the
                // first write after such a SetBuffer discards it and starts a new, empty body. The
                // constructor also comes through here, while the stream is still invalid, to get
                // its first array.
                ResetBuffer();
            }

            if (m_buf == null)
            {
                // Example: the constructor asks for 1024, so GetBlockSize(1036) gives a 4096-byte
                // array.
                m_bufMaxLen = GetBlockSize((bufSize + EXTRA_SIZE));
                m_buf = new byte[m_bufMaxLen];
                m_bufLen = 0;
                m_isValid = true;

                // assign value
                HelperFunc.AssignValueToBuffer(( uint )START_MARKER, m_buf, ( int )0);
                // Writing starts after the start marker and the length slot; the length itself is
                // filled in later by GetBufferPtr.
                m_bufPtr = START_MARKER_SIZE + BUF_LEN_SIZE;
            }
            else if (m_bufPtr + bufSize >(m_bufMaxLen - END_MARKER_SIZE))
            {
                // resize buffer
                int newMaxLen = GetBlockSize((m_bufPtr + bufSize + END_MARKER_SIZE));
                // Example: with m_bufPtr at 4090 and 8 bytes requested, 4098 exceeds 4092, so the
                // new size is GetBlockSize(4102) = 8192.
                byte[] newBuf = new byte[newMaxLen];
                // Only bytes before m_bufPtr are kept, and at their same offsets, so absolute
                // indexes held by SerializableEncoder stay correct after growth.
                Array.Copy(m_buf, 0, newBuf, 0, (m_bufPtr));

                m_buf = newBuf;
                m_bufMaxLen = newMaxLen;
            }
            
            return bRet;
        }

        //-------------------------------------------------------------------------
        // GetBlockSize
        private int GetBlockSize(int x)
        {
            // Rounds up to the next multiple of BLOCK_SIZE strictly above x: 1036 gives 4096, and
            // an exact 4096 gives 8192, never x itself.
            return ((x / BLOCK_SIZE + 1) * BLOCK_SIZE);
        }

        //-------------------------------------------------------------------------
        // IsValid
        public bool IsValid()
        {
            return m_isValid;
        }

        //-------------------------------------------------------------------------
        // SetBuffer
        // set buffer into stream
        public bool SetBuffer(byte[] buf, bool bReference)
        {
            // Loads an already framed buffer for reading: the start marker at offset 0 and the end
            // marker at 8 plus the stored length must both match, otherwise the stream is reset
            // and left invalid. A null buf returns false and leaves the current state as it was.
            bool bRet = false;

            if (buf != null)
            {
                // reset
                ResetBuffer();

                int startMarker = ( int )HelperFunc.ExtractValueFromBuffer(buf, 0, 4);
                if (( int )startMarker == START_MARKER)
                {
                    m_bufLen = ( int )HelperFunc.ExtractValueFromBuffer(buf, START_MARKER_SIZE, BUF_LEN_SIZE);
                    // The end marker's position comes from the stored length, so a stored length
                    // that disagrees with the real body makes this read look at the wrong offset.
                    int endMarker = ( int )HelperFunc.ExtractValueFromBuffer(buf, ( START_MARKER_SIZE + BUF_LEN_SIZE + m_bufLen ), END_MARKER_SIZE);
                    if (( int )endMarker == END_MARKER)
                    {
                        bRet = true;
                        m_bReference = bReference;

                        // With bReference the caller's array is used as is, m_bufMaxLen stays 0
                        // from ResetBuffer, and changes the caller makes to that array are seen by
                        // later reads.
                        if (bReference == true)
                        {
                            m_buf = buf;
                        }
                        else
                        {
                            // The copy is sized exactly to the frame, with no spare block
                            // capacity; both markers are written afresh and the body keeps its
                            // offset of 8.
                            m_buf = new byte[( int )(m_bufLen + EXTRA_SIZE)];

                            // init start marker
                            HelperFunc.AssignValueToBuffer(( uint )START_MARKER, m_buf, 0); // start marker
                            Array.Copy(buf, 4 + 4, m_buf, 4 + 4, ( int )m_bufLen); // body copy
                            HelperFunc.AssignValueToBuffer(( uint )END_MARKER, m_buf, 4 + 4 + ( int )m_bufLen); // end flag
                            m_bufMaxLen = ( int )(m_bufLen + EXTRA_SIZE);
                        }
                    }

                    if (bRet == true)
                    {
                        // Actual set just now.
                        m_bufPtr = START_MARKER_SIZE + BUF_LEN_SIZE;
                        m_isValid = true;
                    }
                }

                // Any marker mismatch clears every field, so IsValid reports false and every
                // encode and decode call on this stream throws until a later SetBuffer succeeds.
                if (bRet != true)
                {
                    ResetBuffer();
                }
            }
            
            return bRet;
        }

        //-------------------------------------------------------------------------
        // ResetPtr
        public void ResetPtr()
        {
            // Moves the cursor back to the first body byte so data just encoded can be decoded
            // from the start, as Assign does; m_bufLen is not touched, so the readable range is
            // the encoded body.
            m_bufPtr = START_MARKER_SIZE + BUF_LEN_SIZE;
        }

        //-------------------------------------------------------------------------
        // GetBufferPtr
        public byte[] GetBufferPtr()
        {
            // Patches the start marker, current body length and end marker into the array and
            // returns the internal array itself, not a copy. The array is usually longer than the
            // frame, so use GetBufferSize for the count of meaningful bytes; the end marker lands
            // at 8 + m_bufLen, inside the spare bytes RequestBuffer keeps.
            HelperFunc.AssignValueToBuffer(( uint )START_MARKER, m_buf, ( int )0); // start marker
            HelperFunc.AssignValueToBuffer(( uint )m_bufLen, m_buf, START_MARKER_SIZE); // body len
            HelperFunc.AssignValueToBuffer(( uint )END_MARKER, m_buf, ( int )(START_MARKER_SIZE + BUF_LEN_SIZE + m_bufLen));

            // outline	( size = buffer_len + EXTRA_SIZE )
            // buffer[ start_marker_size + buf_len_size + buffer_len + end_marker_size ]

            return m_buf;
        }

        //-------------------------------------------------------------------------
        // GetBufferSize
        public int GetBufferSize()
        {
            // Example: a 10-byte body gives 22, the span from the first byte of the start marker
            // to the last byte of the end marker.
            return ( int )(m_bufLen + EXTRA_SIZE);
        }
        
        
        /// <summary>
        /// Appends values at the shared cursor of the wrapped stream: each write checks IsValid,
        /// reserves room through RequestBuffer, then advances m_bufPtr and m_bufLen by the same
        /// amount, so on a freshly built stream m_bufPtr stays equal to 8 + m_bufLen.
        /// </summary>
        public class Encoder
        {
            /////////////////////////////////////////////////////////////////////////
            // constructor
            public Encoder(SimpleStream stream)
            {
                m_stream = stream;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // EncodeLen
            protected void EncodeLen(int  len)
            {
                // Writes a length prefix whose low two bits select its width, plus a fourth form
                // for lengths of 2^30 and more: a tag byte of 3 followed by the full 4-byte
                // length. A negative len satisfies len < 64 and goes through the one-byte branch.
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }
        
                // 00
                if (len < (1 << 6))        // 64
                {
                    // Example: len 5 becomes 5 << 2 = 20, the single byte 0x14 with tag 00.
                    byte a = ( byte )len;
                    a = ( byte )( (a << 2) | 0x00 );
        
                    if (m_stream.RequestBuffer(1))
                    {
                        HelperFunc.AssignValueToBuffer(a, m_stream.m_buf, m_stream.m_bufPtr);
                        m_stream.m_bufPtr += 1;
                        m_stream.m_bufLen += 1;
                    }
                }
        
                // 01
                else if (len < (1 << 14))    // 16384
                {
                    // Example: len 300 becomes (300 << 2) | 1 = 1201, written as a 2-byte value;
                    // the decoder shifts right by 2 to get 300 back.
                    short a = ( short )len;
                    a = ( short )((a << 2) | 0x01);
        
                    if (m_stream.RequestBuffer(2))
                    {
                        HelperFunc.AssignValueToBuffer(( ushort )a, m_stream.m_buf, m_stream.m_bufPtr);
                        m_stream.m_bufPtr += 2;
                        m_stream.m_bufLen += 2;
                    }
                }
        
                // 10
                else if (len < (1 << 30))    // 1073741824
                {
                    // Example: len 20000 becomes 80002 written as 4 bytes; for len of 2^29 or more
                    // the shifted int goes negative, but the cast to uint keeps the same 32 bits.
                    int a = len;
                    a = (int)((a << 2) | 0x02);
        
                    if (m_stream.RequestBuffer(4))
                    {
                        HelperFunc.AssignValueToBuffer(( uint )a, m_stream.m_buf, m_stream.m_bufPtr);
                        m_stream.m_bufPtr += 4;
                        m_stream.m_bufLen += 4;
                    }
                }
                // 11
                else
                {
                    // The tag byte 3 is written on its own, then the unshifted length as 4 bytes,
                    // five bytes in all.
                    byte  a = 0x03;
                    int  a32 = len;
        
                    if (m_stream.RequestBuffer(5))
                    {
                        HelperFunc.AssignValueToBuffer(a, m_stream.m_buf, m_stream.m_bufPtr);
                        m_stream.m_bufPtr += 1;
                        m_stream.m_bufLen += 1;
                        
                        HelperFunc.AssignValueToBuffer(( uint )a32, m_stream.m_buf, m_stream.m_bufPtr);
                        m_stream.m_bufPtr += 4;
                        m_stream.m_bufLen += 4;
                    }
                }
            }
        
        
            /////////////////////////////////////////////////////////////////////////
            // Encode1
            public void Encode1(byte val)
            {
                // A raw byte with no tag or prefix; the reader must call Decode1 at exactly this
                // position in the field order.
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }
            
                if (m_stream.RequestBuffer(1))
                {
                    HelperFunc.AssignValueToBuffer(val, m_stream.m_buf, m_stream.m_bufPtr);
                    m_stream.m_bufPtr += 1;
                    m_stream.m_bufLen += 1;
                }
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Encode2
            public void Encode2(ushort val)
            {
                // Fixed-width writes carry no type information, so the reader must call the
                // matching DecodeN in the same order; the byte layout is whatever
                // HelperFunc.AssignValueToBuffer produces.
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }
        
                if (m_stream.RequestBuffer(2))
                {
                    HelperFunc.AssignValueToBuffer(val, m_stream.m_buf, m_stream.m_bufPtr);
                    m_stream.m_bufPtr += 2; 
                    m_stream.m_bufLen += 2;
                }
            }

            /////////////////////////////////////////////////////////////////////////
            // Encode4
            public void Encode4(uint val)
            {
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }

                if (m_stream.RequestBuffer(4))
                {
                    HelperFunc.AssignValueToBuffer(val, m_stream.m_buf, m_stream.m_bufPtr);
                    m_stream.m_bufPtr += 4;
                    m_stream.m_bufLen += 4;
                }
            }


            /// <summary>
            /// Writes the float's bytes from BitConverter, so their order is that of the running
            /// machine rather than going through HelperFunc; read it back only with
            /// Decode4AsSingle.
            /// </summary>
            public void Encode4(float val)
            {
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }

                if (m_stream.RequestBuffer(4))
                {
                    byte[] AB = BitConverter.GetBytes(val);
                    Array.Copy(AB, 0, m_stream.m_buf, m_stream.m_bufPtr, sizeof(float));
                    m_stream.m_bufPtr += sizeof(float);
                    m_stream.m_bufLen += sizeof(float);
                }
            }


            /////////////////////////////////////////////////////////////////////////
            // Encode8
            public void Encode8(ulong val)
            {
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }
        
                if (m_stream.RequestBuffer(8))
                {
                    HelperFunc.AssignValueToBuffer(val, m_stream.m_buf, m_stream.m_bufPtr);
                    m_stream.m_bufPtr += 8;
                    m_stream.m_bufLen += 8;
                }
            }
        
        
            /// <summary>
            /// Same as the float overload with eight bytes; pair it with Decode8AsDouble, since
            /// Decode8 reads through HelperFunc instead of BitConverter.
            /// </summary>
            public void Encode8(double val)
            {
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }

                if (m_stream.RequestBuffer(8))
                {
                    byte[] AB = BitConverter.GetBytes(val);
                    Array.Copy(AB, 0, m_stream.m_buf, m_stream.m_bufPtr, sizeof(double));
                    m_stream.m_bufPtr += sizeof(double);
                    m_stream.m_bufLen += sizeof(double);
                }
            }
        
            /////////////////////////////////////////////////////////////////////////
            // EncodeString
            public void EncodeString(string val)
            {
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }
        
                // A null string writes nothing, not even a length prefix, so a reader calling
                // DecodeString here would consume the following field; an empty string writes the
                // one-byte prefix 0 and decodes as string.Empty.
                if (val != null)
                {
                    // The prefix counts UTF-16 code units, not bytes, and the payload is twice
                    // that; for example "hi" gives the prefix byte 0x08 followed by 4 payload
                    // bytes.
                    int len = val.Length;
                    EncodeLen(len);
                
                    if (m_stream.RequestBuffer(len << 1))
                    {
                        byte[] _uniBuf = Encoding.Unicode.GetBytes(val);
                        // Encoding.Unicode is UTF-16 little-endian, two bytes per char; a byte
                        // count other than twice the length throws NwiException.
                        if (_uniBuf.Length != (len << 1))
                        {
                            throw new NwiException();
                        }
        
                        Array.Copy(_uniBuf, 0, m_stream.m_buf, m_stream.m_bufPtr, len << 1);
                        m_stream.m_bufPtr += len << 1;
                        m_stream.m_bufLen += len << 1;
                    }
                }
            }
        
            /////////////////////////////////////////////////////////////////////////
            // EncodeBinary
            public void EncodeBinary(byte[] val, int len)
            {
                if (!m_stream.IsValid())
                {
                    throw new InvalidStreamException();
                }
        
                // Writes len as a prefix, then the first len bytes of val; len must not exceed
                // val.Length or Array.Copy throws. A null val writes nothing at all, as with a
                // null string.
                if (val != null)
                {
                    EncodeLen(len);
        
                    if (m_stream.RequestBuffer(len))
                    {
                        Array.Copy(val, 0, m_stream.m_buf, m_stream.m_bufPtr, len);
                        m_stream.m_bufPtr += len;
                        m_stream.m_bufLen += len;
                    }
                }
            }


            /////////////////////////////////////////////////////////////////////////
            // Data
            protected SimpleStream m_stream;
        };
        
        /////////////////////////////////////////////////////////////////////////
        // Decoder
        public class Decoder
        {
            /////////////////////////////////////////////////////////////////////////
            // constructor
            public Decoder(SimpleStream stream)
            {
                // The decoder keeps no position of its own; it reads and advances the stream's
                // m_bufPtr, the same cursor encoders move.
                m_stream = stream;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // DecodeLen
            protected int DecodeLen()
            {
                // Reads a prefix written by EncodeLen: the low two bits of the byte at the cursor
                // select how many bytes to take, and the value is shifted right by 2 to drop the
                // tag. The limit m_bufLen + 4 + 4 is the index just past the body.
                int nLength = 0;
                if (m_stream.IsValid() && m_stream.m_bufPtr + 1 <= (m_stream.m_bufLen + 4 + 4))
                {
                    // Example: byte 0x14 has tag 00, so the length is 0x14 >> 2 = 5 and the cursor
                    // moves by 1.
                    byte type = ( byte )(m_stream.m_buf[m_stream.m_bufPtr] & 0x03);
                    switch (type)
                    {
                        // 00
                        // 1byte
                        case 0x00:
                            byte a = ( byte )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 1);
                            nLength = a;
                            m_stream.m_bufPtr += 1;
                            nLength >>= 2;
                            break;
        
                        //01
                        case 0x01:
                            // Here and in the two wider forms below, a prefix that does not fit
                            // before the body end returns 0 with the cursor unmoved rather than
                            // throwing.
                            if (m_stream.m_bufPtr + 2 <= (m_stream.m_bufLen + 4 + 4))
                            {
                                ushort b = ( ushort )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 2);
                                nLength = b;
                                m_stream.m_bufPtr += 2;
                                nLength >>= 2;
                            }
                            break;
        
                        //10
                        case 0x02:
                            if (m_stream.m_bufPtr + 4 <= (m_stream.m_bufLen + 4 + 4))
                            {
                                nLength = ( int )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 4);
                                nLength >>= 2;
                                m_stream.m_bufPtr += 4;
                            }
                            break;
        
                        //11
                        case 0x03:
                            if ((m_stream.m_bufPtr + 5) <= (m_stream.m_bufLen + 4 + 4))
                            {
                                nLength = ( int )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 4);
                                // This form advances five bytes, the tag byte plus four, the size
                                // EncodeLen writes for tag 11.
                                m_stream.m_bufPtr += 5;
                            }
                            break;
        
                        default:
                            throw new InvalidStreamException();
                    }
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return nLength;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Decode1
            public byte Decode1()
            {
                byte val = ( byte )0;
                // Throws InvalidStreamException if the stream is invalid or no body byte remains,
                // so a returned 0 is always a real byte.
                if (m_stream.IsValid() && m_stream.m_bufPtr + 1 <= (m_stream.m_bufLen + 4 + 4))
                {
                    val = ( byte )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 1);
                    m_stream.m_bufPtr += 1;
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return val;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Decode2
            public ushort Decode2()
            {
                ushort val = (ushort)0;
                // Each fixed-width read follows the same steps: check the body end, read through
                // HelperFunc, advance by the width.
                if (m_stream.IsValid() && m_stream.m_bufPtr + 2 <= (m_stream.m_bufLen + 4 + 4))
                {
                    val = (ushort)HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 2);
                    m_stream.m_bufPtr += 2;
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return val;
            }

            /////////////////////////////////////////////////////////////////////////
            // Decode4
            public uint Decode4()
            {
                uint val = ( uint )0;
                if (m_stream.IsValid() && m_stream.m_bufPtr + 4 <= (m_stream.m_bufLen + 4 + 4))
                {
                    val = ( uint )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 4);
                    m_stream.m_bufPtr += 4;
                }
                else
                {
                    throw new InvalidStreamException();
                }

                return val;
            }
        

            /// <summary>
            /// Reads through BitConverter in machine byte order, mirroring Encode4(float); bounds
            /// are checked against the body end only.
            /// </summary>
            public float Decode4AsSingle() // float
            {
                float val = 0.0f;

                if (m_stream.IsValid() && m_stream.m_bufPtr + 4 <= (m_stream.m_bufLen + 4 + 4))
                {
                    val = BitConverter.ToSingle(m_stream.m_buf, m_stream.m_bufPtr);
                    m_stream.m_bufPtr += sizeof(float);
                }
                else
                {
                    throw new InvalidStreamException();
                }

                return val;
            }


            /////////////////////////////////////////////////////////////////////////
            // Decode8
            public ulong Decode8()
            {
                ulong val = 0;
                if (m_stream.IsValid() && m_stream.m_bufPtr + 8 <= (m_stream.m_bufLen + 4 + 4))
                {
                    val = HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 8);
                    m_stream.m_bufPtr += 8;
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return val;
            }

            /// <summary>
            /// Mirror of Encode8(double), checked against the body end only.
            /// </summary>
            public double Decode8AsDouble() // double
            {
                double val = 0.0;
                if (m_stream.IsValid() && m_stream.m_bufPtr + 8 <= (m_stream.m_bufLen + 4 + 4))
                {
                    val = BitConverter.ToDouble(m_stream.m_buf, m_stream.m_bufPtr);
                    m_stream.m_bufPtr += sizeof(double);
                }
                else
                {
                    throw new InvalidStreamException();
                }

                return val;
            }

            /////////////////////////////////////////////////////////////////////////
            // DecodeString
            public string DecodeString()
            {
                string val = null;
        
                if (m_stream.IsValid())
                {
                    // Reads the prefix first; a zero length returns string.Empty, and a negative
                    // length or one whose payload runs past the body throws.
                    int len = DecodeLen();
        
                    // Example: a prefix of 5 needs 10 payload bytes between the cursor and 8 +
                    // m_bufLen.
                    if (len > 0 && m_stream.m_bufPtr + (len << 1) <= (m_stream.m_bufLen + 4 + 4))
                    {
                        byte[] pBuf = new byte[len << 1];
        
                        Array.Copy(m_stream.m_buf, m_stream.m_bufPtr, pBuf, 0, (len << 1));
                        m_stream.m_bufPtr += len << 1;
        
                        val = Encoding.Unicode.GetString(pBuf);
                    }
                    else if (len == 0)
                    {
                        val = string.Empty;
                    }
                    else
                    {
                        throw new InvalidStreamException();
                    }
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return val;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // DecodeBinary
            public int DecodeBinary(byte[] val, int bufLen)
            {
                // A zero-length payload throws InvalidStreamException here, whereas DecodeString
                // returns an empty string for it; val must hold at least the copied length.
                int len = 0;
                if (m_stream.IsValid())
                {
                    int _len = DecodeLen();
        
                    if (_len > 0 && m_stream.m_bufPtr + _len <= (m_stream.m_bufLen + 4 + 4))
                    {
                        // Copies at most bufLen bytes, with bufLen 0 meaning no limit, but the
                        // cursor skips the whole payload so the next field lines up. Example: a
                        // 10-byte payload with bufLen 4 copies 4, moves the cursor by 10 and
                        // returns 4.
                        len = (( bufLen == 0 ) ? _len : (( _len < bufLen ) ? _len : bufLen));

                        Array.Copy(m_stream.m_buf, m_stream.m_bufPtr, val, 0, (len));
                        m_stream.m_bufPtr += _len;
                    }
                    else
                    {
                        throw new InvalidStreamException();
                    }
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return len;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Data
            protected SimpleStream m_stream;
        };
        
        /////////////////////////////////////////////////////////////////////////
        // SimpleStreamSerializable implementation
        
        public class SimpleStreamSerializable : INwiSerializable
        {
            /////////////////////////////////////////////////////////////////////////
            // constructor & destructor
            public SimpleStreamSerializable(ushort objectMainCode, byte objectSubCode, byte objectVersion)
            {
                // The three codes are packed into the 4-byte object header as main << 16 | sub <<
                // 8 | version; on reading, only the main code and the version are compared, not
                // the sub code.
                m_objectMainCode = objectMainCode;
                m_objectSubCode = objectSubCode;
                m_objectVersion = objectVersion;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Assign
            public SimpleStreamSerializable Assign(SimpleStreamSerializable rhs)
            {
                // Copies state by a round trip: rhs writes itself into a fresh stream, the cursor
                // is rewound and this object reads the result. If rhs carries a different main
                // code or version, DeSerialize returns false and no fields are read, yet this is
                // still returned.
                SimpleStream buffer = new SimpleStream();
                rhs.Serialize(buffer);
                buffer.ResetPtr();
        
                DeSerialize(buffer);
                
                return this;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Serialize
            public bool Serialize(SimpleStream stream)
            {
                // The encoder constructor writes the 8-byte object header before OnSerialize adds
                // any fields.
                SerializableEncoder SEncoder = new SerializableEncoder(stream, this);
        
                bool bRet = OnSerialize(SEncoder, stream);
        
                // Dispose patches the object's byte length into the header placeholder; it runs
                // only if OnSerialize returns without throwing.
                SEncoder.Dispose();
        
                return bRet;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // DeSerialize
            public bool DeSerialize(SimpleStream stream)
            {
                // Returns true only when the header's main code matches, its version equals
                // m_objectVersion and OnDeSerialize returns true. Any exception, such as a header
                // that does not fit in the body, is caught and reported as false.
                bool bRet = false;
                try
                {
        
                    SerializableDecoder SDecoder = new SerializableDecoder(stream, this);
    
                    if (SDecoder.IsValid())
                    {
                        // A version mismatch skips OnDeSerialize, but Dispose below still moves
                        // the cursor past the whole object, so a following object in the stream
                        // can still be read.
                        if (SDecoder.m_decodedVersion == m_objectVersion)
                        {
                            bRet = OnDeSerialize(SDecoder, stream);
                        }
                    }
        
                    // Not reached when an exception is thrown, so the cursor then stays wherever
                    // the failed read stopped.
                    SDecoder.Dispose();
                }
                catch (Exception ) { }
        
                return bRet;
            }


        
            /////////////////////////////////////////////////////////////////////////
            // Encoding/Decoding
            protected virtual bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
            { return false; }

            /// <summary>
            /// Both hooks return false by default, so Serialize on a class that overrides neither
            /// still writes an empty object header and reports false.
            /// </summary>
            protected virtual bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
            { return false; }
        
            /////////////////////////////////////////////////////////////////////////
            // Constants
            /// <summary>
            /// object main code
            /// </summary>
            public ushort m_objectMainCode;



            /// <summary>
            /// object sub code
            /// </summary>
            public byte m_objectSubCode;



            /// <summary>
            /// object version
            /// </summary>
            public byte m_objectVersion;
        };
        
        /////////////////////////////////////////////////////////////////////////
        // SerializableEncoder
        public class SerializableEncoder : Encoder
        {
            /////////////////////////////////////////////////////////////////////////
            // cosntructor
            public SerializableEncoder(SimpleStream stream, SimpleStreamSerializable serializable)
                : base(stream)
            {
                // Example: main code 0x0102, sub code 3 and version 4 pack to 0x01020304.
                uint obejctCode = (uint)(serializable.m_objectMainCode << 16) | (uint)(serializable.m_objectSubCode << 8) | serializable.m_objectVersion;
                m_objectLen = ( int )0;
                // m_lenPtr is computed before the header is written, so it points at the second
                // Encode4 below, the zero placeholder that CloseObjectData overwrites.
                m_lenPtr = ( int )(stream.m_bufPtr + 4);        // 4 = sizeof(objectCode)
        
                Encode4(obejctCode);
                Encode4(( uint )0);
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Dispose
            public void Dispose()
            {
                // Must be called after all fields are written; until then the header's length
                // reads 0.
                CloseObjectData();
            }

            /////////////////////////////////////////////////////////////////////////
            // CheckFunction
            public void CheckFunction()
            {

            }
        
            /////////////////////////////////////////////////////////////////////////
            // CloseObjectData
            protected int CloseObjectData()
            {
                if (m_stream.IsValid())
                {
                    // The length counts bytes written after the length slot. Example: a header
                    // starting at 8 gives m_lenPtr 12; after 10 field bytes m_bufPtr is 26, so 26
                    // - 12 - 4 = 10.
                    m_objectLen = m_stream.m_bufPtr - m_lenPtr - 4;
                    HelperFunc.AssignValueToBuffer(( uint )m_objectLen, m_stream.m_buf, m_lenPtr);
                }
        
                return m_objectLen;
            }

            /////////////////////////////////////////////////////////////////////////
            // Data
            protected int m_objectLen;
            /// <summary>
            /// An absolute index into the stream array; RequestBuffer keeps offsets when it grows
            /// the array, so the index stays valid.
            /// </summary>
            protected int m_lenPtr;
        };
        
        /////////////////////////////////////////////////////////////////////////
        // SerializableDecoder
        public class SerializableDecoder : Decoder
        {
            /////////////////////////////////////////////////////////////////////////
            // constructor
            public SerializableDecoder(SimpleStream stream, SimpleStreamSerializable serializable)
                : base(stream)
            {
                // The header is read with base.Decode4 because this class's Decode4 checks against
                // m_startPtr + m_objectLen, which are still 0 here and would make it throw.
                uint objectCode = base.Decode4();
                m_objectLen = base.Decode4();
                // m_startPtr marks the first field byte; the bounded reads below use m_startPtr +
                // m_objectLen as the object end.
                m_startPtr = ( int )m_stream.m_bufPtr;
    
                // Only the high 16 bits, the main code, are compared; the sub code is ignored and
                // the version is kept for DeSerialize to compare.
                if ((objectCode >> 16) == serializable.m_objectMainCode)
                {
                    m_isValid = true;
                    m_decodedVersion = ( byte )(objectCode & 0xff);
                }
                else
                {
                    m_isValid = false;
                }
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Dispose
            public void Dispose()
            {
                if (m_isValid)
                {
                    // Jumps the cursor to the object end, capped at the body end 8 + m_bufLen, so
                    // fields OnDeSerialize left unread are skipped. With an invalid header the
                    // cursor stays just after the 8 header bytes.
                    m_stream.m_bufPtr = ( int )(m_startPtr + m_objectLen < (8 + m_stream.m_bufLen) ? m_startPtr + m_objectLen : (8 + m_stream.m_bufLen));
                }
            }

            /////////////////////////////////////////////////////////////////////////
            // GetVersion
            public int GetVersion()
            {
                return m_decodedVersion;
            }

            /////////////////////////////////////////////////////////////////////////
            // IsValid
            public bool IsValid()
            {
                // Reports whether the header's main code matched, not whether the stream itself is
                // valid.
                return m_isValid;
            }
        
        
            /////////////////////////////////////////////////////////////////////////
            // DecodeLen
            new protected int DecodeLen()
            {
                // Same prefix decoding as Decoder.DecodeLen, with every width also checked against
                // the object end. Because the base methods are hidden with new, not overridden,
                // DecodeString and DecodeBinary are repeated below so that they call this bounded
                // version.
                int nLength = 0;
                if (m_stream.IsValid() && m_stream.m_bufPtr + 1 <= ( m_startPtr + m_objectLen ) && m_stream.m_bufPtr + 1 <= (m_stream.m_bufLen + 4 + 4))
                {
        
                    int type = m_stream.m_buf[m_stream.m_bufPtr] & 0x03;
        
                    switch (type)
                    {
                        // 00
                        // 1byte
                        case 0x00:
                            byte a = ( byte )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 1);
                            nLength = a;
                            m_stream.m_bufPtr += 1;
                            nLength >>= 2;
                            break;
        
                        //01
                        case 0x01:
                            // As in the base, a wider form that does not fit returns 0 with the
                            // cursor unmoved.
                            if (m_stream.m_bufPtr + 2 <= (m_startPtr + m_objectLen) && m_stream.m_bufPtr + 2 <= (m_stream.m_bufLen + 4 + 4))
                            {
                                ushort _a = (ushort)HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 2);
                                nLength = _a;
                                m_stream.m_bufPtr += 2;
                                nLength >>= 2;
                            }
                            break;
        
                        //10
                        case 0x02:
                            if (m_stream.m_bufPtr + 4 <= (m_startPtr + m_objectLen) && m_stream.m_bufPtr + 4 <= (m_stream.m_bufLen + 4 + 4))
                            {
                                nLength = ( int )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 4);
                                nLength >>= 2;
                                m_stream.m_bufPtr += 4;
                            }
                            break;
        
                        // 11
                        case 0x03:
                            if (m_stream.m_bufPtr + 5 <= (m_startPtr + m_objectLen) && m_stream.m_bufPtr + 5 <= (m_stream.m_bufLen + 4 + 4))
                            {
                                nLength = ( int )HelperFunc.ExtractValueFromBuffer(m_stream.m_buf, m_stream.m_bufPtr, 4);
                                m_stream.m_bufPtr += 5;
                            }
                            break;
        
                        default:
                            throw new InvalidStreamException();
                    }
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return nLength;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Decode1
            new public byte Decode1()
            {
                // Checks only the object end here; base.Decode1 then checks stream validity and
                // the body end.
                if (m_stream.m_bufPtr + 1 > (m_startPtr + m_objectLen))
                {
                    throw new InvalidStreamException();
                }
        
                return base.Decode1();
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Decode2
            new public ushort Decode2()
            {
                if (m_stream.m_bufPtr + 2 > (m_startPtr + m_objectLen))
                {
                    throw new InvalidStreamException();
                }
        
                return base.Decode2();
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Decode4
            new public uint Decode4()
            {
                if (m_stream.m_bufPtr + 4 > (m_startPtr + m_objectLen))
                {
                    throw new InvalidStreamException();
                }

                return base.Decode4();
            }


            /////////////////////////////////////////////////////////////////////////
            // Decode8
            new public ulong Decode8()
            {
                // Decode4AsSingle and Decode8AsDouble are not hidden in this class, so through it
                // they are bounded by the body end only.
                if (m_stream.m_bufPtr + 8 > (m_startPtr + m_objectLen))
                {
                    throw new InvalidStreamException();
                }
        
                return base.Decode8();
            }
        
            /////////////////////////////////////////////////////////////////////////
            // DecodeString
            new public string DecodeString()
            {
                string val = null;
        
                if (m_stream.IsValid())
                {
                    // The prefix is read through the object-bounded DecodeLen; the payload copy
                    // then also requires the bytes to fit before the body end.
                    int len = DecodeLen();
        
                    if (len > 0 && m_stream.m_bufPtr <= m_startPtr + m_objectLen + (len << 1) && m_stream.m_bufPtr + (len << 1) <= (m_stream.m_bufLen + 4 + 4))
                    {
                        byte[] pBuf = new byte[len << 1];
        
                        Array.Copy(m_stream.m_buf, m_stream.m_bufPtr, pBuf, 0, (len << 1));
                        m_stream.m_bufPtr += len << 1;
        
                        val = Encoding.Unicode.GetString(pBuf);
                    }
                    else if (len == 0)
                    {
                        val = string.Empty;
                    }
                    else
                    {
                        throw new InvalidStreamException();
                    }
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return val;
            }

            /////////////////////////////////////////////////////////////////////////
            // DecodeBinary
            new public int DecodeBinary(byte[] buf, int bufLen)
            {
                int len = 0;
                if (m_stream.IsValid())
                {
                    int _len = DecodeLen();
        
                    if (_len > 0 && m_stream.m_bufPtr <= m_startPtr + m_objectLen + (int)_len && m_stream.m_bufPtr + _len <= (m_stream.m_bufLen + 4 + 4))
                    {
                        // Same truncation as Decoder.DecodeBinary: copies min(_len, bufLen), or
                        // _len when bufLen is 0, and skips the whole payload.
                        len = (( bufLen == 0 ) ? _len : (( _len < bufLen ) ? _len : bufLen));
                        Array.Copy(m_stream.m_buf, m_stream.m_bufPtr, buf, 0, len);
                        m_stream.m_bufPtr += _len;
                    }
                    else
                    {
                        throw new InvalidStreamException();
                    }
                }
                else
                {
                    throw new InvalidStreamException();
                }
        
                return len;
            }
        
            /////////////////////////////////////////////////////////////////////////
            // Data
            protected uint m_objectLen;
            /// <summary>
            /// The result of the header check, kept apart from the stream's own m_isValid.
            /// </summary>
            protected bool m_isValid;
            /// <summary>
            /// The low byte of the object code; it is set only when the main code matched.
            /// </summary>
            public byte m_decodedVersion;
            /// <summary>
            /// Absolute index of the first field byte, just after the 8-byte header.
            /// </summary>
            protected int m_startPtr;
        };
    
        /////////////////////////////////////////////////////////////////////////
        // internal buffer
        private byte[] m_buf;
        /// <summary>
        /// When true, m_buf is the caller's array, and RequestBuffer drops it on the next write
        /// instead of writing into it.
        /// </summary>
        private bool m_bReference;            // if buffer is borrowed from external then true.
        /// <summary>
        /// Body length only, without the 12 framing bytes; every read bound and the end marker's
        /// offset come from it.
        /// </summary>
        private int m_bufLen;
        /// <summary>
        /// Allocated capacity: 0 when the array is borrowed, and exactly m_bufLen + 12 after a
        /// copying SetBuffer.
        /// </summary>
        private int m_bufMaxLen;
        /// <summary>
        /// Absolute index of the next byte to read or write; 8 is the first body byte.
        /// </summary>
        private int m_bufPtr;
        /// <summary>
        /// Set once an array is allocated or a SetBuffer succeeds; encoders and decoders throw
        /// while it is false.
        /// </summary>
        private bool m_isValid;               // valid flag
    }
}
