/*
 * Frames the ranking protocol on top of BasicSocket. Each message is a 4-byte header followed by a
 * body. The header holds a big-endian 2-byte body size and a 2-byte packet code, and m_packetMode
 * says whether the header or the body is being collected. Every Read asks only for the bytes still
 * missing, and its count is kept in ReadByte. The reader thread hands that count back to
 * OnReadCompleted. That method either issues the next partial read, or decodes a complete packet,
 * passes it to the receive handler, and starts on the next header.
 */
using System;
using System.Net.Sockets;

using CyleDor.Foundation.Network.NWI;
using CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik
{
	internal class PrilevikSocket : BasicSocket
	{
		private enum PACKET_MODE
		{
			HEADER = 0,
			DATA,
		}

		// [정보]
		private PACKET_MODE	m_packetMode	= PACKET_MODE.HEADER;
		/// <summary>
		/// Number of body bytes that follow the header, taken from the header.
		/// </summary>
		private ushort 		m_recvPacketSize;
		private ushort		m_recvPacketCode;
		private int		m_readByte;

		private RecvPacketHandler	m_recvPacketHandler;
		private ErrorHandler		m_errHandler;
		private string				m_errMessage;

		public PrilevikSocket(TcpClient client)
		: base()
		{
			SetClient(client);
		}

		public RecvPacketHandler RecvPacketHandler
		{
			set {m_recvPacketHandler = value;}
		}

		public ErrorHandler ErrHandler
		{
			set {m_errHandler = value;}
		}

		public string ErrorMessage
		{
			get {return m_errMessage;}
		}

		public int ReadByte
		{
			get {return m_readByte;}
		}

		public ERR_CODE TriggerReading()
		{
			ERR_CODE	eRetVal = ERR_CODE.ERR_SUCCESS;

			ResetRecvBuf();
			eRetVal = IssueRecvPacketHeader();

			return eRetVal;
		}

		/// <summary>
		/// Write failures are not thrown; they go to the error handler as ERR_NETWORK_IO_WRITE.
		/// </summary>
		public void SendPacket(SmartPacket packet)
		{
			packet.PrepareSendBuffer();
			try
			{
				Write(packet.EncodedBuffer);
			}
			catch (Exception e)
			{
				OnIOError(e, false);
			}
		}

		/// <summary>
		/// A count of 0 means the peer closed the connection. Any failure is also passed to the
		/// error handler, if one is attached.
		/// </summary>
		public ERR_CODE OnReadCompleted(int readBytes)
		{
			ERR_CODE eRetVal = ERR_CODE.ERR_SUCCESS;

			if (readBytes == 0)
			{
				eRetVal = ERR_CODE.ERR_NETWORK_CONNECTION_CLOSED;
			}
			else
			{
				if (m_packetMode == PACKET_MODE.HEADER)
				{
					eRetVal = OnRecvPacketHeader();
				}
				else
				{
					eRetVal = OnRecvPacketData();
				}
			}

			if (eRetVal != ERR_CODE.ERR_SUCCESS && m_errHandler != null) 
				m_errHandler(eRetVal);

			return eRetVal;
		}

		protected void OnWriteCompleted()
		{
		}

		protected void OnIOError(Exception e, bool isReading)
		{
			m_errMessage = e.Message;
			if (m_errHandler != null)
			{
				if (isReading)
					m_errHandler(ERR_CODE.ERR_NETWORK_IO_READ);
				else
					m_errHandler(ERR_CODE.ERR_NETWORK_IO_WRITE);
			}
		}

		#region To receive a packet
		private ERR_CODE IssueRecvPacketHeader()
		{
			m_packetMode = PACKET_MODE.HEADER;
			try
			{
				// Asks only for the header bytes still missing; after a one-byte read that is 4 -
				// 1 = 3.
				m_readByte = Read(4 - GetRecvBufSize());
			}
			catch (Exception)
			{
				return ERR_CODE.ERR_NETWORK_IO_READ;
			}
			return ERR_CODE.ERR_SUCCESS;
		}

		private ERR_CODE IssueRecvPacketData()
		{
			m_packetMode = PACKET_MODE.DATA;
			try
			{
				m_readByte = Read(m_recvPacketSize - GetRecvBufSize());
			}
			catch (Exception)
			{
				return ERR_CODE.ERR_NETWORK_IO_READ;
			}
			return ERR_CODE.ERR_SUCCESS;
		}

		/// <summary>
		/// Keeps reading until 4 bytes are buffered. A header of 00 20 00 05 gives size 32 and code
		/// 5, and sizes under 16 are rejected. The buffer is then reset so the body starts at
		/// offset 0.
		/// </summary>
		private ERR_CODE OnRecvPacketHeader()
		{
			if (GetRecvBufSize() < 4) 
				return IssueRecvPacketHeader();

			byte[] headerBuf = GetRawRecvBuf();
			m_recvPacketSize = (ushort)((headerBuf[0] << 8) + headerBuf[1]);
			m_recvPacketCode = (ushort)((headerBuf[2] << 8) + headerBuf[3]);

			if (m_recvPacketSize < 16) 
				return ERR_CODE.ERR_PACKET_SIZE;

			ResetRecvBuf();
			return IssueRecvPacketData();
		}

		/// <summary>
		/// Waits until the whole body is buffered. Each of these yields an error: a buffer the
		/// stream reports as holding no valid data, an unknown code, or a failed decode. After the
		/// handler succeeds, the next header read starts only if the connection is still open,
		/// since the handler may have closed it.
		/// </summary>
		private ERR_CODE OnRecvPacketData()
		{
			ERR_CODE eRetVal = ERR_CODE.ERR_SUCCESS;

			if (m_recvPacketSize > GetRecvBufSize()) 
				return IssueRecvPacketData();

			ISmartStream readStream = new ISmartStream();
			uint validLength = 0;
			readStream.SetBuffer(GetRawRecvBuf(), ref validLength);
			if (validLength == 0)
			{
				eRetVal = ERR_CODE.ERR_PACKET_SIZE;
			}
			else
			{
				SmartPacket packet = CreateSmartPacket(m_recvPacketCode);
				if (packet != null)
				{
					if (packet.DoDecoding(readStream))
					{
						if (m_recvPacketHandler != null)
						{
							eRetVal = m_recvPacketHandler(packet);
							if (eRetVal == ERR_CODE.ERR_SUCCESS)
							{
								if (Connected == false)
								{
									eRetVal = ERR_CODE.ERR_NETWORK_SOCKET_CLOSED;
								}
								else
								{
									ResetRecvBuf();
									eRetVal = IssueRecvPacketHeader();
								}
							}
						}
					}
					else
					{
						eRetVal = ERR_CODE.ERR_PACKET_DATA;
					}
					packet.Dispose();
				}
				else
				{
					m_errMessage = string.Format("Received invalid packet code ({0})", m_recvPacketCode);
					eRetVal = ERR_CODE.ERR_INVALID_PACKET_CODE;
				}
			}
			readStream.Dispose();

			return eRetVal;
		}

		/// <summary>
		/// Only these four codes produce a packet. Any other code returns null, which the caller
		/// reports as an invalid packet code.
		/// </summary>
		private SmartPacket CreateSmartPacket(ushort packetCode)
		{
			SmartPacket packet = null;
			switch ((PACKET_CODE)packetCode)
			{
			case PACKET_CODE.KEEP_ALIVE:
				packet = new KeepAlivePacket();
				break;
			case PACKET_CODE.GET_USER_RANKING:
				packet = new GetUserRankingPacket();
				break;
			case PACKET_CODE.GET_TOP_RANKING:
				packet = new GetTopRankingPacket();
				break;
			case PACKET_CODE.GET_RESET_RANKING:
				packet = new GetResetRankingPacket();
				break;
			}
			return packet;
		}
		#endregion
	}
}
