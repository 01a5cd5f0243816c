/*
 * Client for a remote ranking service over one TCP connection. Initialize stores the address and
 * timeouts. Each request method then takes m_lockSocket, connects on demand, and starts a
 * background reader thread whenever it opens a new connection. It sends one packet without waiting
 * for a reply. Replies arrive on that thread, where OnRecvPacket renumbers ranking entries and
 * passes the results to the notify handler. A request that cannot be sent is reported through the
 * same event code. Network errors close the connection and raise DISCONNECT_FROM_SERVER, and the
 * next request reconnects.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

using CyleDor.Foundation.Network.NWI;

using CyleDor.Ranking.Prilevik.Comm2Prilevik.Packet;

namespace CyleDor.Ranking.Prilevik.Comm2Prilevik
{
	public class PrilevikServer
	{
		/// <summary>
		/// Set by CloseSocket, and reset before each new connection attempt.
		/// </summary>
		private NwiManualResetEvent m_eventThreadStop = new NwiManualResetEvent(false);
		/// <summary>
		/// Signalled by ConnectCallback.
		/// </summary>
		private NwiManualResetEvent m_eventConnect = new NwiManualResetEvent(false);

		// [정보]
		private bool		m_isInitialized = false;
		/// <summary>
		/// Points to this instance while initialized and is cleared by Uninitialize.
		/// GetConnectedSocket starts the reader thread through it.
		/// </summary>
		private PrilevikServer	m_server;
		private PrilevikEventHandler	m_notifyHandler;
		private PrilevikLogHandler		m_logHandler;

		private string		m_serverIp;
		private int			m_serverPort;
		private int			m_socketTimeout;
		private int			m_keepAliveInterval;
		private PrilevikSocket	m_socket;


		// [For result of MT-UNSAFE calls]
		private uint	m_resultCode;
		/// <summary>
		/// Code of the last received packet, written under m_lockPrilevik.
		/// </summary>
		private PACKET_CODE	m_packetCode;
		/// <summary>
		/// Guards m_socket. C# locks are re-entrant, so a send error that reaches OnErrorHandler on
		/// the same thread can take this lock again without blocking.
		/// </summary>
		private object m_lockSocket = new object();
		/// <summary>
		/// Guards the initialization state and the handling of received packets.
		/// </summary>
		private object m_lockPrilevik = new object();

		public PrilevikServer()
		{
		}

		/// <summary>
		/// Closes any existing connection first, so a repeated call starts from a clean state. No
		/// connection is made here; the first ranking request connects. methodTimeout is the
		/// connect wait in milliseconds.
		/// </summary>
		public uint Initialize(string serverIp, int serverPort, int methodTimeout, int keepAliveInterval)
		{
			Uninitialize();

			lock (m_lockPrilevik)
			{
				m_serverIp = serverIp;
				m_serverPort = serverPort;
				m_socketTimeout = methodTimeout;
				m_keepAliveInterval = keepAliveInterval;

				// Sagar의 핸들을 저장한다.
				m_server = this;
				m_isInitialized = true;
			}

			return (uint)ERR_CODE.ERR_SUCCESS;
		}

		/// <summary>
		/// Closes the socket before clearing the flag; afterwards every request returns
		/// ERR_NOT_INITIALIZED.
		/// </summary>
		public void Uninitialize()
		{
			CloseSocket();
			lock (m_lockPrilevik)
			{
				m_server = null;
				m_isInitialized = false;
			}
		}

		#region Notification & Log
		public PrilevikEventHandler NotifyHandler
		{
			set {m_notifyHandler = value;}
		}

		public PrilevikLogHandler LogHandler
		{
			set {m_logHandler = value;}
		}
		#endregion

		#region APIs
		/// <summary>
		/// Unlike the ranking requests, this never opens a connection. With no socket it returns
		/// ERR_NETWORK_INVALID_SOCKET and raises no notification.
		/// </summary>
		internal uint KeepAlive()
		{
			uint resultCode = (uint)ERR_CODE.ERR_SUCCESS;

			if (m_isInitialized == false)
			{
				return (uint)ERR_CODE.ERR_NOT_INITIALIZED;
			}

			lock (m_lockSocket)
			{
				KeepAlivePacket packet = new KeepAlivePacket();

				if (m_socket == null)
				{
					resultCode = (uint)ERR_CODE.ERR_NETWORK_INVALID_SOCKET;
				}
				else if (resultCode == (uint)ERR_CODE.ERR_SUCCESS)
				{
					m_socket.SendPacket(packet);
				}

				packet.Dispose();
			}
			return resultCode;
		}

		/// <summary>
		/// The return code covers only the send. The ranking list arrives later on the reader
		/// thread as a GET_USER_RANKING notification. On failure the same event is raised here with
		/// the error code and no data, so the handler learns of the failure through that event.
		/// </summary>
		public uint GetUserRanking(uint gameCode, byte gameMode, uint userSN, byte rankingCnt)
		{
			uint			resultCode = (uint)ERR_CODE.ERR_SUCCESS;

			if (m_isInitialized == false)
			{
				resultCode = (uint)ERR_CODE.ERR_NOT_INITIALIZED;
			}
			else
			{
				lock (m_lockSocket)
				{
					GetUserRankingPacket packet = new GetUserRankingPacket();
					packet.m_gameCode = gameCode;
					packet.m_gameMode = gameMode;
					packet.m_userSN = userSN;
					packet.m_rankingCnt = rankingCnt;

					// Connects if there is no socket yet. Returns null when the connection attempt
					// timed out or failed.
					PrilevikSocket socket = GetConnectedSocket(true, m_socketTimeout, ref resultCode);

					if (socket == null)
					{
						resultCode = (uint)ERR_CODE.ERR_NETWORK_INVALID_SOCKET;
					}
					else if (resultCode == (uint)ERR_CODE.ERR_SUCCESS)
					{
						socket.SendPacket(packet);
					}

					packet.Dispose();
				}
			}
			if (resultCode != (uint)ERR_CODE.ERR_SUCCESS)
			{
				OnNotifyHandler(NOTIFY_EVENT_CODE.GET_USER_RANKING, resultCode, null, null);
			}
			return resultCode;
		}

		/// <summary>
		/// Same flow as GetUserRanking; replies arrive as GET_TOP_RANKING carrying the ranking
		/// list.
		/// </summary>
		public uint GetTopRanking(uint gameCode, List<byte> gameModes, byte rankingCnt)
		{
			uint			resultCode = (uint)ERR_CODE.ERR_SUCCESS;

			if (m_isInitialized == false)
			{
				resultCode = (uint)ERR_CODE.ERR_NOT_INITIALIZED;
			}
			else
			{
				lock (m_lockSocket)
				{
					GetTopRankingPacket packet = new GetTopRankingPacket();
					packet.m_gameCode = gameCode;
					packet.m_gameModes = gameModes;
					packet.m_rankingCnt = rankingCnt;

					PrilevikSocket socket = GetConnectedSocket(true, m_socketTimeout, ref resultCode);

					if (socket == null)
					{
						resultCode = (uint)ERR_CODE.ERR_NETWORK_INVALID_SOCKET;
					}
					else if (resultCode == (uint)ERR_CODE.ERR_SUCCESS)
					{
						socket.SendPacket(packet);
					}

					packet.Dispose();
				}
			}
			if (resultCode != (uint)ERR_CODE.ERR_SUCCESS)
			{
				OnNotifyHandler(NOTIFY_EVENT_CODE.GET_TOP_RANKING, resultCode, null, null);
			}
			return resultCode;
		}

		/// <summary>
		/// Same flow again, except that the failure notification carries gameCode as its second
		/// parameter, as the reply notification does.
		/// </summary>
		public uint GetResetRanking(uint gameCode, byte topRankCnt, uint userSN, byte rankingCnt)
		{
			uint			resultCode = (uint)ERR_CODE.ERR_SUCCESS;

			if (m_isInitialized == false)
			{
				resultCode = (uint)ERR_CODE.ERR_NOT_INITIALIZED;
			}
			else
			{
				lock (m_lockSocket)
				{
					GetResetRankingPacket packet = new GetResetRankingPacket();
					packet.m_gameCode = gameCode;
					packet.m_topRecordNum = topRankCnt;
					packet.m_userSN = userSN;
					packet.m_rankingCnt = rankingCnt;

					PrilevikSocket socket = GetConnectedSocket(true, m_socketTimeout, ref resultCode);

					if (socket == null)
					{
						resultCode = (uint)ERR_CODE.ERR_NETWORK_INVALID_SOCKET;
					}
					else if (resultCode == (uint)ERR_CODE.ERR_SUCCESS)
					{
						socket.SendPacket(packet);
					}

					packet.Dispose();
				}
			}
			if (resultCode != (uint)ERR_CODE.ERR_SUCCESS)
			{
				OnNotifyHandler(NOTIFY_EVENT_CODE.GET_RESET_RANKING, resultCode, null, gameCode);
			}
			return resultCode;
		}
		#endregion

		/// <summary>
		/// Server and client in the receiving of the packet
		/// Of a standardized transmission and reception methods
		/// </summary>
		private void ReadPacketThread()
		{
			Log("[SGAR] ReadPacketThread() : START");
			// The socket is captured at the start so that errors are reported only while it is
			// still the current connection. A reader left over from a closed socket must not tear
			// down a newer one.
			PrilevikSocket	socket = m_socket;
			try
			{
				// Issues the first header read. Each OnReadCompleted call consumes the bytes of
				// the previous Read and issues the next one.
				ERR_CODE	eRetVal = socket.TriggerReading();

				if (eRetVal == ERR_CODE.ERR_SUCCESS)
				{
					while (true)
					{
						eRetVal = socket.OnReadCompleted(socket.ReadByte);
						if (eRetVal == ERR_CODE.ERR_SUCCESS)
						{
							continue;
						}
						// OnReadCompleted has already passed the failure to the error handler, if
						// one is still attached, so the loop only logs and exits.
						Log(string.Format("[SGAR] ReadPacketThread() : while() break. EC={0}", eRetVal));
						break;
					}
				}
				else if (socket == m_socket)
				{
					OnErrorHandler(eRetVal);
				}
			}
			catch (Exception e)
			{
				Log(string.Format("[SGAR] ReadPacketThread() : Exception={0}", e.Message));
				if (socket == m_socket)
				{
					OnErrorHandler(ERR_CODE.ERR_NETWORK_CANT_RECEIVE);
				}
			}
			Log("[SGAR] ReadPacketThread() : END");
		}

		private void Log(string msg)
		{
			if (m_logHandler != null) m_logHandler(msg);
		}

		/// <summary>
		/// Signals m_eventConnect, then completes the connect, ignoring any exception from
		/// EndConnect.
		/// </summary>
		private void ConnectCallback(IAsyncResult ar)
		{
			m_eventConnect.Set();
			try
			{
				TcpClient client = (TcpClient)ar.AsyncState;
				client.EndConnect(ar);
			}
			catch (Exception)
			{
			}
		}

		#region For socket communication
		/// <summary>
		/// Sets the stop event, then detaches the error handler before closing, so errors from the
		/// closing socket no longer reach OnErrorHandler. m_socket becomes null, which makes the
		/// next ranking request reconnect.
		/// </summary>
		public void CloseSocket()
		{
			// SAFE : one-server decision
			m_eventThreadStop.Set();

			lock (m_lockSocket)
			{
				if (m_socket != null)
				{
					m_socket.ErrHandler = null;
					m_socket.Close();
					m_socket = null;
				}
			}
		}

		/// <summary>
		/// Callers hold m_lockSocket. It connects only when there is no socket and reconnect is
		/// true, waiting at most timeout milliseconds. On a timeout the client is closed, and any
		/// exception is swallowed; in both cases m_socket stays null and is returned.
		/// </summary>
		private PrilevikSocket GetConnectedSocket(bool reconnect, int timeout, ref uint errCode)
		{
			if (m_socket == null && reconnect)
			{
				TcpClient client;

				try
				{
					m_eventThreadStop.Reset();

					client = new TcpClient();
					client.NoDelay = true;
					IAsyncResult ar = client.BeginConnect(m_serverIp, m_serverPort, null, null);
					if (ar.AsyncWaitHandle.WaitOne(timeout)) client.EndConnect(ar);

					if (client.Connected)
					{
						m_socket = new PrilevikSocket(client);
						m_socket.RecvPacketHandler = OnRecvPacket;
						m_socket.ErrHandler = OnErrorHandler;

						// The reader runs as a background thread, so it does not keep the process
						// alive.
						Thread readThread = new Thread(m_server.ReadPacketThread);
						readThread.IsBackground = true;
						readThread.Start();
					}
					else
					{
						client.Close();
					}
				}
				catch (Exception)
				{
				}
			}
			return m_socket;
		}
		#endregion

		#region Error and Notification Handler
		/// <summary>
		/// Runs on whichever thread detected the error. It records the code, closes the connection,
		/// and reports DISCONNECT_FROM_SERVER with that code.
		/// </summary>
		private void OnErrorHandler(ERR_CODE errCode)
		{
			string	em = null;

			m_resultCode = (uint)errCode;
			lock (m_lockSocket)
			{
				if (m_socket != null)
				{
					em = m_socket.ErrorMessage;
				}
			}
			CloseSocket();

			OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, (uint)errCode, null, null);
		}

		/// <summary>
		/// For the four connection-level error codes the socket is closed first, so the next
		/// request reconnects. Exceptions thrown by the handler are logged and not passed on.
		/// </summary>
		private void OnNotifyHandler(NOTIFY_EVENT_CODE code, uint errCode, object param1, object param2)
		{
			// OnNotifyCallback의 에러 코드가 Server와의 통신 과정에서 발생한 에러인 경우Restart 처리
			if (errCode == (uint)ERR_CODE.ERR_NETWORK_SOCKET_ERROR 
				|| errCode == (uint)ERR_CODE.ERR_NETWORK_CONNECT 
				|| errCode == (uint)ERR_CODE.ERR_NETWORK_AUTH_TIMEOUT 
				|| errCode == (uint)ERR_CODE.ERR_NETWORK_CONNECTION_CLOSED)
			{
				lock (m_lockSocket)
				{
					CloseSocket();
				}
			}

			if (m_notifyHandler != null)
			{
				try
				{
					m_notifyHandler(code, errCode, param1, param2);
				}
				catch (Exception e)
				{
					Log(string.Format("[SGAR] Error occurred in the notify-handler : {0}", e.Message));
				}
			}
		}
		#endregion
		#region For packet-transmission processing
		/// <summary>
		/// Runs on the reader thread. Results are gathered under m_lockPrilevik, but the notify
		/// handler is called after the lock is released. A non-success return makes the socket
		/// report an error, and the reader loop stops.
		/// </summary>
		private ERR_CODE OnRecvPacket(SmartPacket packet)
		{
			ERR_CODE		eRetVal = ERR_CODE.ERR_SUCCESS;
			NOTIFY_EVENT_CODE	NotifyCode = NOTIFY_EVENT_CODE.NONE;
			object			Param1 = null;
			object			Param2 = null;

			lock (m_lockPrilevik)
			{
				m_packetCode = (PACKET_CODE)packet.Code;
				switch(m_packetCode)
				{
				case PACKET_CODE.GET_USER_RANKING:
					GetUserRankingPacket recvGetUserRankingPacket = (GetUserRankingPacket)packet;
					m_resultCode = recvGetUserRankingPacket.m_resultCode;
					NotifyCode = NOTIFY_EVENT_CODE.GET_USER_RANKING;
					if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS)
					{
						#region [게임별 랭킹 정보]
						// The first m_topRankCnt entries are numbered from 1. After that the
						// numbering jumps so the entry at m_userIndex gets m_userRanking. Example:
						// topRankCnt 3, userIndex 5, userRanking 100 give an offset of 2 and a
						// generalIndexer of 97, so entries are numbered 1, 2, 3, 98, 99, 100. With
						// topRankCnt 0 the jump never happens and the numbering stays 1, 2, 3 and
						// so on.
						uint flatRank = 0;
						int topRecordsOffset = recvGetUserRankingPacket.m_userIndex - recvGetUserRankingPacket.m_topRankCnt;
						int generalIndexer = (int)recvGetUserRankingPacket.m_userRanking - topRecordsOffset - 1;
						foreach (UserRankingInfo element in recvGetUserRankingPacket.m_infos)
						{
							element.m_rankMode = recvGetUserRankingPacket.m_gameMode;
							element.m_ranking = ++flatRank;
							if (flatRank == recvGetUserRankingPacket.m_topRankCnt)
								flatRank = (uint)generalIndexer;
						}
						Param1 = recvGetUserRankingPacket.m_infos;
						#endregion
					}
					break;
				case PACKET_CODE.GET_TOP_RANKING:
					GetTopRankingPacket recvGetTopRankingPacket = (GetTopRankingPacket)packet;
					m_resultCode = recvGetTopRankingPacket.m_resultCode;
					NotifyCode = NOTIFY_EVENT_CODE.GET_TOP_RANKING;
					if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS)
					{
						Param1 = recvGetTopRankingPacket.m_infos;
					}
					break;
				case PACKET_CODE.GET_RESET_RANKING:
					GetResetRankingPacket recvGetResetRankingPacket = (GetResetRankingPacket)packet;
					m_resultCode = recvGetResetRankingPacket.m_resultCode;
					NotifyCode = NOTIFY_EVENT_CODE.GET_RESET_RANKING;
					if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS)
					{
						#region [게임별 랭킹 정보]
						// Same renumbering as for user rankings, but reset rankings carry no mode,
						// so 0 is stored.
						uint flatRank = 0;
						int topRecordsOffset = recvGetResetRankingPacket.m_userIndex - recvGetResetRankingPacket.m_topRankCnt;
						int generalIndexer = (int)recvGetResetRankingPacket.m_userRanking - topRecordsOffset - 1;
						foreach (UserRankingInfo element in recvGetResetRankingPacket.m_infos)
						{
							element.m_rankMode = 0;
							element.m_ranking = ++flatRank;
							if (flatRank == recvGetResetRankingPacket.m_topRankCnt)
								flatRank = (uint)generalIndexer;
						}
						Param1 = recvGetResetRankingPacket.m_infos;
						#endregion
					}
					// Set even on failure, so the handler always learns which game the reply is
					// for.
					Param2 = recvGetResetRankingPacket.m_gameCode;
					break;
				default:
					// Keep-alive replies are accepted silently. Any other unhandled packet returns
					// ERR_NO_IMPLEMENTATION.
					if (!(packet is KeepAlivePacket))
						eRetVal = ERR_CODE.ERR_NO_IMPLEMENTATION;
					break;
				}
			}
			if (NotifyCode != NOTIFY_EVENT_CODE.NONE)
			{
				OnNotifyHandler(NotifyCode, m_resultCode, Param1, Param2);
			}
			return eRetVal;
		}
		#endregion
	}
}
