/*
 * Wraps a TcpClient connection, reading from its network stream into a receive buffer that keeps
 * growing and writing IOBuffer contents straight to the stream. Connect and BeginConnect both end
 * in SetClient, which stores the stream and swaps in a buffer from IOBuffer.Alloc under m_lock.
 * Read fills a reused temp buffer outside the lock and then appends it to the receive buffer under
 * the lock, so the receive-buffer accessors never see an append half done. Read and Write use
 * m_stream without the lock and need a prior successful connect.
 */
using System;
using System.Net.Sockets;

namespace CyleDor.Foundation.Network.NWI
{
	public class BasicSocket
	{

		private TcpClient m_tcpClient = null;
		private NetworkStream m_stream = null;
		private IOBuffer m_recvBuf = null;
		private IOBuffer m_recvTempBuf = new IOBuffer();

		/// <summary>
		/// Set by BeginConnect and called from ConnectCallback, with null on success or with the
		/// caught exception on failure.
		/// </summary>
		private NwiAsyncCallback m_asyncCallback = null;

		private object m_lock = new Object();

		public BasicSocket()
		{
		}

		public void SetClient(TcpClient tcpClient)
		{
			lock (m_lock)
			{
				m_stream = tcpClient.GetStream();
				// When a client is set again, the old receive buffer gives up its reference before
				// a new one replaces it.
				if (m_recvBuf != null) m_recvBuf.ReleaseRef();
				m_recvBuf = IOBuffer.Alloc();

				m_tcpClient = tcpClient;
			}
		}

		private void ConnectCallback(IAsyncResult ar)
		{
			try 
			{
				// AsyncState carries the TcpClient that BeginConnect passed as its state argument.
				TcpClient t = (TcpClient) ar.AsyncState;
				// EndConnect throws if the connection failed, so SetClient is skipped and the
				// catch block hands the exception to the callback.
				t.EndConnect(ar);

				// set values if the request was successful.
				SetClient(t);

				// invoke the callback if NwiAsyncCallback is not null.
				if (m_asyncCallback != null)
				{
					m_asyncCallback(null);
				}
			}
			catch(Exception ex)
			{
				if (m_asyncCallback != null)
				{
					m_asyncCallback(ex);
				}
			}
		}

		~BasicSocket()
		{
			this.Close();
			// m_recvTempBuf is created by the field initializer, not taken from Alloc, and is
			// released only here.
			m_recvTempBuf.ReleaseRef();
		}

		/* ---------------------------------------
				properties
		--------------------------------------- */

		public bool Connected
		{
			get
			{
				bool bConnectState = true;

				lock (m_lock)
				{
					if (m_tcpClient == null) 
					{
						bConnectState = false;
					} 
					else 
					{
						bConnectState = m_tcpClient.Connected;
					}
				}

				return bConnectState;
			}
		}

		/* ---------------------------------------
				function of member
		--------------------------------------- */

		public int GetRecvBufSize()
		{
			lock (m_lock)
			{
				// Throws NullReferenceException before SetClient or after Close, because m_recvBuf
				// is null then.
				return (int) m_recvBuf.Size;
			}
		}

		public void ResetRecvBuf()
		{
			lock (m_lock)
			{
				m_recvBuf.Reset();
			}
		}

		public byte[] GetRawRecvBuf()
		{
			lock (m_lock)
			{
				return m_recvBuf.Buffer;
			}
		}

		public IOBuffer GetClonedRecvBuf()
		{
			lock (m_lock)
			{
				// The clone is taken under the lock, so no Read append is in progress while it is
				// made.
				return (IOBuffer) m_recvBuf.Clone();
			}
		}

		public void Connect(string hostname, int port)
		{
			TcpClient client = new TcpClient();
			// Turns off Nagle batching, so small packets are sent at once instead of being held
			// back.
			client.NoDelay = true;
			try 
			{
				client.Connect(hostname, port);
			} 
			catch(SocketException socketException) 
			{
				throw socketException;
			} 
			catch(Exception ex) 
			{
				// Failures that are not socket failures, such as a null hostname or an
				// out-of-range port, are rethrown as ArgumentException carrying the full exception
				// text.
				throw new ArgumentException(ex.ToString());
			}
			SetClient(client);
		}

		public void BeginConnect(string hostname, int port, NwiAsyncCallback requestCallback)
		{
			m_asyncCallback = requestCallback;

			TcpClient client = new TcpClient();
			client.NoDelay = true;

			try 
			{
				// Returns before the connection exists; ConnectCallback finishes it on a
				// thread-pool thread.
				client.BeginConnect(hostname, port, new AsyncCallback(this.ConnectCallback), client);
			} 
			catch(SocketException socketException) 
			{
				throw socketException;
			} 
			catch(Exception ex) 
			{
				throw new ArgumentException(ex.ToString());
			}
		}

		public void Close()
		{
			lock (m_lock)
			{
				if (m_tcpClient != null) 
				{
					m_tcpClient.Close();
					m_tcpClient = null;
				}
				if (m_recvBuf != null)
				{
					m_recvBuf.ReleaseRef();
					m_recvBuf = null;
				}
			}
		}

		public int Read(int bytesToRead)
		{
			int temp;
			m_recvTempBuf.Reset();
			// Reads up to bytesToRead bytes at the temp buffer's current Size. The count can be
			// lower than asked for, and it is 0 once the remote side has closed the stream.
			temp = m_stream.Read(m_recvTempBuf.Buffer, (int) m_recvTempBuf.Size, bytesToRead);
			// Size grows only by the bytes actually read, so Append copies no stale data.
			m_recvTempBuf.Size += temp;
			lock(m_lock)
			{
				m_recvBuf.Append(m_recvTempBuf);
			}

			return temp;
		}

		public void Write(IOBuffer data)
		{
			// Sends bytes 0 to Size-1 of data and blocks until the stream has accepted them.
			m_stream.Write(data.Buffer, 0, (int) data.Size);
		}
	}
}
