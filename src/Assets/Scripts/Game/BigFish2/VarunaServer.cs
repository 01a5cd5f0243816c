/*
 * Keeps one TCP session to the game server and turns each request method into a packet queued in
 * m_sendingPackets. A send thread drains that queue only in the READY state and moves each entry
 * to m_retryPackets, where a watch thread waits up to SocketTimeout for the reply to the oldest
 * one. ConnectThread connects, starts a read thread that feeds OnRecvPacket, does a synchronous
 * HELLO and resends the saved login after a reconnect. OnRecvPacket applies replies to ProxyServer
 * state and releases retry entries. OnNotifyHandler's state machine then reconnects, re-queues
 * unanswered packets after SYNC, or tears down and reports. Initialize must run before requests
 * can be sent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2.Packet;

namespace ElmeMex.Game.BigFish2
{
    class VarunaServer
    {
        /// <summary>
        /// Source of the server address, timeouts, keep-alive interval and config, and the place
        /// where user, aquarium, stage and mini-game state parsed from replies is stored. It is
        /// null until Initialize runs, and the thread loops and most reply cases dereference it
        /// without a check.
        /// </summary>
        private ProxyServer m_proxyServer = null;
        /// <summary>
        /// Zero means no server has been picked from the config for the current login. Login resets
        /// it to 0, and the ERR_ALREADY_CONNECTED branch of OnNotifyHandler sets it, so that
        /// redirect happens at most once for each Login call.
        /// </summary>
        private byte m_serverId;
        /// <summary>
        /// Receives every event that OnNotifyHandler forwards. It is invoked without a null check,
        /// so it must be assigned through NotifyHandler before the first notification can occur.
        /// </summary>
        private ServerEventHandler m_notifyHandler;
        private ServerLogHandler m_logHandler;
        /// <summary>
        /// Current connection, or null while disconnected. ConnectThread replaces it and
        /// CloseSocket clears it, both under m_lockSocket. ReadPacketThread keeps its own copy and
        /// compares it with this field to tell a stale socket from the live one.
        /// </summary>
        private BigFish2Socket m_socket;
        /// <summary>
        /// Drives both SendPacketThread and OnNotifyHandler. NONE becomes CONNECTING when queued
        /// work needs a socket. A successful connect makes it READY. In READY, timeouts or send
        /// errors lead to RELOGIN, and an already-connected error leads to LOGIN. LOGIN returns to
        /// READY on the next notification and RELOGIN returns to READY on SYNC. Any failure or
        /// cleanup sets it back to NONE.
        /// </summary>
        private SOCKET_STATE m_socketState;
        /// <summary>
        /// Clone of the packet from the last Login call, kept so that ConnectThread can log in
        /// again after a reconnect. This class owns it: it is disposed when Login replaces it and
        /// when Logout or CleanupResource clears it.
        /// </summary>
        private LoginPacket m_retryLoginPacket;
        /// <summary>
        /// True while ConnectThread is sending the saved login synchronously. OnRecvPacket then
        /// signals m_eventSyncPacket for the LOGIN reply and keeps the retry entries, so that SYNC
        /// can re-queue them.
        /// </summary>
        private bool m_isLoginPacketSync;
        /// <summary>
        /// Result and code of the last reply handled by OnRecvPacket. ConnectThread reads both
        /// after its HELLO wait to tell a genuine HELLO answer from a wait that an error ended.
        /// </summary>
        private uint m_resultCode;
        private PACKET_CODE m_packetCode;
        /// <summary>
        /// Each request issued after login stamps m_transNum with a pre-increment of this counter.
        /// After a fresh login resets it to 0, the first request carries 1 and the next carries 2.
        /// The ushort arithmetic is unchecked.
        /// </summary>
        private ushort m_sendTransNum;
        /// <summary>
        /// Highest transaction number accepted from the server. Most reply cases only act when the
        /// incoming m_transNum is strictly greater, so with a value of 5 a reply numbered 5 is
        /// ignored and one numbered 6 is applied. It is reset only on a fresh login.
        /// </summary>
        private ushort m_recvTransNum;
        /// <summary>
        /// Collects friend-list chunks across GET_FRIEND_LIST_REPLY packets until the last chunk
        /// arrives. GetFriendList and ConnectThread empty it so that old bytes are not put in front
        /// of a new list.
        /// </summary>
        private byte[] m_buffer;
        /// <summary>
        /// Guards m_socket, m_socketState, m_retryLoginPacket and m_serverId. C# lock is reentrant,
        /// so methods that already hold it, such as Logout calling CleanupResource, can take it
        /// again on the same thread.
        /// </summary>
        private object m_lockSocket = new object();
        /// <summary>
        /// Manual-reset event that SendSyncPacket waits on. It is set by the HELLO reply, by the
        /// LOGIN reply during a synchronous relogin, and by OnErrorHandler, so a broken socket ends
        /// the wait early.
        /// </summary>
        private NwiManualResetEvent m_eventSyncPacket = new NwiManualResetEvent(false);
        /// <summary>
        /// FIFO of requests that have not yet been written to the socket. The list is locked on
        /// itself, and PushPacketInQueue adds to its tail.
        /// </summary>
        private List<RetryPacket> m_sendingPackets = new List<RetryPacket>();
        /// <summary>
        /// Requests already written but not yet answered, in send order and locked on itself. The
        /// watch thread times out the head entry, and OnRecvPacket releases entries up to the first
        /// one that matches a reply.
        /// </summary>
        private List<RetryPacket> m_retryPackets = new List<RetryPacket>();
        /// <summary>
        /// Manual-reset stop signal shared by the send, watch and connect waits. Once set it stays
        /// set, so every loop sees it until Initialize resets it.
        /// </summary>
        private NwiManualResetEvent m_eventThreadStop = new NwiManualResetEvent(false);
        /// <summary>
        /// Set by ConnectCallback when an asynchronous connect attempt completes, whether it
        /// succeeded or not.
        /// </summary>
        private NwiManualResetEvent m_eventConnect = new NwiManualResetEvent(false);
        /// <summary>
        /// Auto-reset wake-up for SendPacketThread. Each Set releases one wait, and a Set made
        /// while the thread is busy is kept until its next wait.
        /// </summary>
        private NwiAutoResetEvent m_eventSendPacket = new NwiAutoResetEvent(false);
        /// <summary>
        /// Auto-reset wake-up for WatchPacketThread. It is set once for every packet the send
        /// thread writes.
        /// </summary>
        private NwiAutoResetEvent m_eventWatchPacket = new NwiAutoResetEvent(false);
        /// <summary>
        /// Manual-reset event set by OnErrorHandler and reset for each new connection. It lets the
        /// watch thread give up waiting on a reply from a socket that has failed.
        /// </summary>
        private NwiManualResetEvent m_eventSocketError = new NwiManualResetEvent(false);
        private NwiManualResetEvent m_eventThreadKAStop = new NwiManualResetEvent(false);
        /// <summary>
        /// Serializes the body of OnRecvPacket so that replies update the shared result fields and
        /// transaction counter one at a time.
        /// </summary>
        private object m_lockVaruna = new object();

        public VarunaServer() { }

        /// <summary>
        /// Must be called once with a non-null proxy before any request. It starts the long-lived
        /// send and watch threads. The read thread and the connection itself are created later, on
        /// demand.
        /// </summary>
        public void Initialize(ProxyServer proxyServer)
        {
            m_proxyServer = proxyServer;
            
            // The stop event is manual-reset. Without this reset, a previous Uninitialize would
            // leave it set and both new threads would exit on their first wait.
            m_eventThreadStop.Reset();
            // Both threads start idle, blocked on their own events, so starting them before any
            // socket exists is harmless.
            StartWatchPacketThread();
            StartSendPacketThread();
        }

        /// <summary>
        /// Setting the stop event first lets every thread loop and any connect wait exit.
        /// CleanupResource then signals each pending retry event, drops both queues and closes the
        /// socket.
        /// </summary>
        public void Uninitialize()
        {
            m_eventThreadStop.Set();
            CleanupResource();
        }

        #region Thread Routine
        /// <summary>
        /// Clearing the auto-reset event before the thread starts drops any stale wake-up.
        /// IsBackground keeps the thread from holding the process open, and Sleep(0) gives up the
        /// rest of the time slice so the new thread can start running.
        /// </summary>
        private void StartSendPacketThread()
        {
            m_eventSendPacket.Reset();
            Thread thread = new Thread(new ThreadStart(SendPacketThread));
            thread.IsBackground = true;
            thread.Start();
            Thread.Sleep(0);
        }

        private void StartWatchPacketThread()
        {
            m_eventWatchPacket.Reset();
            Thread thread = new Thread(new ThreadStart(WatchPacketThread));
            thread.IsBackground = true;
            thread.Start();
            Thread.Sleep(0);
        }

        /// <summary>
        /// Started by ConnectThread once per new connection. It reads the socket that m_socket
        /// holds at the moment the thread begins.
        /// </summary>
        private void StartReadPacketThread()
        {
            Thread thread = new Thread(new ThreadStart(ReadPacketThread));
            thread.IsBackground = true;
            thread.Start();
            Thread.Sleep(0);
        }
        #endregion

        /// <summary>
        /// Write-only. The assigned delegate is called for every forwarded event without a null
        /// check.
        /// </summary>
        public ServerEventHandler NotifyHandler { set { m_notifyHandler = value; } }
        /// <summary>
        /// Optional. Log does nothing while this is null.
        /// </summary>
        public ServerLogHandler LogHandler { set { m_logHandler = value; } }

        #region Connect Thread
        /// <summary>
        /// Runs on its own thread. SendPacketThread starts it in state CONNECTING, and
        /// OnNotifyHandler starts it in RELOGIN or LOGIN. It holds m_lockSocket for the whole
        /// attempt, so other locking callers wait. With three failed attempts, three 3000 ms waits
        /// plus two 5000 ms pauses take about 19 seconds.
        /// </summary>
        private void ConnectThread()
        {
            // Starts as success. Later steps overwrite it with a connect, HELLO or relogin result,
            // and that value decides the final state and whether a disconnect is reported.
            uint ec = (int)ERR_CODE.ERR_SUCCESS;
            // Three attempts in total, because the counter is decremented before the check at the
            // bottom of the loop.
            int retryCount = 3;

            Log(string.Format("[VRNA] ConnectThread() : START"));

            lock (m_lockSocket)
            {
                // Drops any previous socket and partial friend-list data so that the new
                // connection starts clean.
                CloseSocket();
                m_buffer = new byte[0];

                // The first attempt goes to the last connected server. Every later attempt uses
                // the ProxyServer's configured address and records it as the last connected
                // address.
                bool isLast = true;
                while (true)
                {
                    try
                    {
                        // Cleared on each attempt so that a completion signal from an earlier
                        // attempt does not end this attempt's wait.
                        m_eventConnect.Reset();
                        string ip;
                        int port;

                        if (isLast)
                        {
                            //최근에 접속되었던 서버 정보 가져옴.
                            isLast = false;
                            ip = m_proxyServer.LastConnectedServerIp;
                            port = m_proxyServer.LastConnectedServerPort;
                        }
                        else
                        {
                            //최근에 접속되었던 서버 정보가 없었으므로
                            //ProxyServer가 가지고 있는 서버 접속 정보를 사용.
                            ip = m_proxyServer.ServerIp;
                            port = m_proxyServer.ServerPort;
                            //최근에 접속된 서버 정보 설정.
                            m_proxyServer.SetLastConnectedServerInfo(ip, port);
                        }
                        Log(string.Format("[VRNA] ConnectThread({0}, {1}) : Try connecting...", ip, port));
                        // NoDelay turns off Nagle's algorithm, so small packets such as
                        // keep-alives are sent at once instead of being coalesced.
                        TcpClient tc = new TcpClient();
                        tc.NoDelay = true;
                        // The TcpClient is passed as the async state so that ConnectCallback can
                        // call EndConnect on it.
                        tc.BeginConnect(ip, port,
                            new AsyncCallback(ConnectCallback), tc);

                        NwiWaitHandle[] handles = new NwiWaitHandle[2];
                        handles[0] = m_eventThreadStop;
                        handles[1] = m_eventConnect;
                        // Waits up to 3000 ms for either the stop signal or connect completion. A
                        // timeout is not handled separately: it falls through to the Connected
                        // check and counts as a failed attempt.
                        int index = NwiWaitHandle.WaitAny(handles, 3000);
                        if (index == 0)
                        {
                            Log("[VRNA] ConnectThread() : m_eventThreadStop signaled");
                            // On stop, the loop exits with ec still at success and m_socket null,
                            // so the post-connect block is skipped, no disconnect is reported, and
                            // m_socketState keeps its current value.
                            break;
                        }

                        if (tc.Connected == true)
                        {
                            Log(string.Format("[VRNA] ConnectThread() : Connected"));
                            // The receive and error handlers are attached before the read thread
                            // starts, so the first reply, the HELLO answer, already has a handler.
                            m_socket = new BigFish2Socket(tc);
                            m_socket.RecvPacketHandler = new RecvPacketHandler(OnRecvPacket);
                            m_socket.ErrHandler = new ErrorHandler(OnErrorHandler);
                            // Clears an error left from the previous connection. Otherwise the
                            // watch thread's next wait would end at once through the socket-error
                            // handle.
                            m_eventSocketError.Reset();

                            // The reader must be running before HELLO is sent, or the reply could
                            // not be received. The 100 ms pause gives it time to begin reading.
                            StartReadPacketThread();
                            Thread.Sleep(100);

                            //Send HELLO
                            HelloPacket packet = new HelloPacket();
                            packet.m_ver1 = 3;
                            packet.m_ver2 = 0;
                            packet.m_clientProductVer = m_proxyServer.ProductVer;
                            // When no server config is held yet, the config version sent is 0.
                            packet.m_configVer = m_proxyServer.ServerConfig == null ? (byte)0 : m_proxyServer.ServerConfig.Version;

                            // The wait ends when OnRecvPacket handles HELLO, when OnErrorHandler
                            // signals the same event, or after 3000 ms, which gives
                            // ERR_TIMEOUT_PACKET.
                            ec = SendSyncPacket(m_socket, packet,
                                3000);
                            if (ec == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // A completed wait alone does not prove success, because an error
                                // can also set the event. Only when m_packetCode is HELLO is the
                                // server's result, or the 120152008u set for a missing config,
                                // taken as the outcome.
                                if (m_packetCode == PACKET_CODE.HELLO)
                                {
                                    ec = m_resultCode;
                                }
                                else
                                {
                                    ec = 120152002u;
                                }
                            }
                            // Once a socket has connected, the loop ends whatever the HELLO
                            // outcome. Only failed connects are retried.
                            packet.Dispose();
                            break;
                        }
                        else
                        {
                            Log(string.Format("[VRNA] ConnectThread() : Not connected"));
                        }
                    }
                    catch (Exception e)
                    {
                        Log(string.Format("[VRNA] ConnectThread() : Exception={0}",
                            e.Message));
                        // A thrown exception only records ERR_INVALID_CONNECT and goes on to the
                        // retry count. A later successful connect overwrites it, and exhausting
                        // the attempts replaces it with 120151002u.
                        ec = (int)ERR_CODE.ERR_INVALID_CONNECT;
                    }

                    // The counter goes 3, 2, 1, 0, so the third failure ends the loop with the
                    // fixed error code, whatever earlier attempts recorded.
                    if (--retryCount <= 0)
                    {
                        ec = 120151002u;
                        break;
                    }

                    // Pauses five seconds between attempts while still holding m_lockSocket.
                    Thread.Sleep(5000);
                }

                // The session is only continued after a HELLO that succeeded on a live socket.
                if (ec == (int)ERR_CODE.ERR_SUCCESS && m_socket != null)
                {
                    if (m_retryLoginPacket != null)
                    {
                        // A saved login is replayed only when the state shows an existing session
                        // (RELOGIN) or a server redirect (LOGIN). From CONNECTING, the queued
                        // requests, which may include the Login itself, are sent normally.
                        if (m_socketState == SOCKET_STATE.LOGIN ||
                            m_socketState == SOCKET_STATE.RELOGIN)
                        {
                            Log(string.Format("[VRNA] ConnectThread() : Send Relogin Packet"));
                            // The relogin carries the highest transaction number accepted so far,
                            // so the session resumes from where replies stopped.
                            m_retryLoginPacket.m_recvTransNum = m_recvTransNum;
                            // A value of 0 for LOGIN makes OnRecvPacket treat the reply as a fresh
                            // login that installs user data and resets the counters. A value of 1
                            // for RELOGIN keeps the existing Me and both counters.
                            m_retryLoginPacket.m_isAlreadyLogined = (byte)(m_socketState == SOCKET_STATE.LOGIN ? 0 : 1);
                            // Makes the LOGIN reply signal m_eventSyncPacket and skip releasing
                            // retry entries, so that unanswered requests survive until SYNC moves
                            // them back to the send queue.
                            m_isLoginPacketSync = true;
                            // The state stays LOGIN or RELOGIN after this call. OnNotifyHandler
                            // moves it to READY later, on the next notification for LOGIN and on
                            // SYNC for RELOGIN.
                            ec = SendSyncPacket(m_socket, m_retryLoginPacket, 5000);
                        }
                        else
                        {
                            // A saved login exists but the state is neither LOGIN nor RELOGIN, so
                            // the session is simply marked usable and the send thread is woken to
                            // drain the queue.
                            m_socketState = SOCKET_STATE.READY;
                            m_eventSendPacket.Set();
                        }
                    }
                    else
                    {
                        // No login has been saved, so pre-login requests such as CheckUserID or
                        // GetGuestID can now be sent.
                        m_socketState = SOCKET_STATE.READY;
                        m_eventSendPacket.Set();
                    }
                }

                if (ec != (int)ERR_CODE.ERR_SUCCESS)
                {
                    // Returning to NONE lets the next queued request start a fresh ConnectThread
                    // from SendPacketThread.
                    m_socketState = SOCKET_STATE.NONE;
                }
            }

            if (ec != (int)ERR_CODE.ERR_SUCCESS)
            {
                // The notification is raised outside the lock. In state NONE it is forwarded
                // without special handling, after CleanupResource and SetLoginState(false).
                OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, ec, null, null);
            }

            Log(string.Format("[VRNA] ConnectThread() : END (EC={0}, SS={1})", ec, m_socketState));
        }
        #endregion

        #region SendPacketThread
        /// <summary>
        /// Long-lived loop that turns queue wake-ups into socket writes. When KeepAliveInterval is
        /// nonzero, an idle period of that many milliseconds sends a keep-alive instead. The
        /// interval is read again before every wait, so a change takes effect on the next cycle.
        /// </summary>
        private void SendPacketThread()
        {
            Log(string.Format("[VRNA] SendPacketThread() : START"));
            
            // Only the stop signal or an unexpected wait result ends the loop.
            bool isStop = false;

            NwiWaitHandle[] handles = new NwiWaitHandle[2];
            handles[0] = m_eventThreadStop;
            handles[1] = m_eventSendPacket;

            while (isStop == false)
            {
                int index = 0;
                Log(string.Format("[VRNA] SendPacketThread() : Before WaitAny"));
                //계속 체크 해주기 위해서
                if (m_proxyServer.KeepAliveInterval == 0)
                {
                    index = NwiWaitHandle.WaitAny(handles);
                }
                else
                {
                    index = NwiWaitHandle.WaitAny(handles, m_proxyServer.KeepAliveInterval);
                }
                Log(string.Format("[VRNA] SendPacketThread() : After WaitAny : index={0}", index));

                switch (index)
                {
                    case 0: //m_eventStop
                        isStop = true;
                        break;
                    case 1: //m_eventSendPacket
                        // While a connect or relogin is in progress, the wake-up is consumed
                        // without sending. The packets stay queued until ConnectThread or SYNC
                        // handling sets the event again.
                        if (m_socketState == SOCKET_STATE.CONNECTING ||
                            m_socketState == SOCKET_STATE.RELOGIN)
                        {
                            Log(string.Format("[VRNA] SendPacketThread() : SS={0}", m_socketState));
                            break;
                        }
                        lock (m_lockSocket)
                        {
                            // With no socket, only state NONE starts a connection. Switching to
                            // CONNECTING first means later wake-ups do not start a second
                            // ConnectThread. The break leaves the switch while still inside the
                            // lock block.
                            if (m_socket == null)
                            {
                                //3번 시도해도 못 붙는경우 + 재 로그인에서 붙지 못한 경우.
                                if (m_socketState == SOCKET_STATE.NONE)
                                {
                                    m_socketState = SOCKET_STATE.CONNECTING;
                                    Thread thread = new Thread(new ThreadStart(ConnectThread));
                                    thread.IsBackground = true;
                                    thread.Start();
                                }
                                break;
                            }
                        }
                        // The state is checked again for every packet, so a switch to RELOGIN
                        // during the drain stops sending further packets.
                        while (m_socketState == SOCKET_STATE.READY)
                        {
                            RetryPacket rp = null;
                            lock (m_sendingPackets)
                            {
                                if (0 == m_sendingPackets.Count)
                                {
                                    Log("[VRNA] SendPacketThread() : m_sendingPackets.Count == 0");
                                    break;
                                }
                                // The head entry is taken, so requests go out in the order they
                                // were queued.
                                rp = m_sendingPackets[0];
                                m_sendingPackets.Remove(rp);
                            }
                            // A clone is written and then disposed, and the original stays in the
                            // retry entry so that it can be sent again after a SYNC.
                            CloneableSmartPacket argsPacket = (CloneableSmartPacket)rp.m_packet.Clone();
                            // The entry is added to the retry list before the write, so a very
                            // fast reply still finds it. Resetting its event clears any signal
                            // from a previous round when the entry was re-queued.
                            lock (m_retryPackets)
                            {
                                rp.m_event.Reset();
                                m_retryPackets.Add(rp);
                            }
                            try
                            {
                                // Wakes the watch thread so it starts timing the oldest
                                // outstanding entry.
                                m_eventWatchPacket.Set();
                                m_socket.SendPacket(argsPacket);
                                Log(string.Format("[VRNA] SendPacketThread() : Called SendPacket(). NC={0}", rp.m_nec));
                            }
                            catch (Exception e)
                            {
                                Log(string.Format("[VRNA] SendPacketThread() : Exception while Sendpacket() : {0}", e.Message));
                                // A failed write stops this drain. The entry is already in the
                                // retry list, so the watch thread times it out later.
                                break;
                            }
                            finally
                            {
                                argsPacket.Dispose();
                            }
                        }
                        break;
                    // Idle for a full keep-alive interval. KeepAlive only sends while the state is
                    // READY.
                    case (int)NwiWaitHandle.WAIT_TIMEOUT:
                        KeepAlive();
                        Log(string.Format("[VRNA] SendPacketThread() : Called KeepAlive(). "));
                        break;
                    default:
                        isStop = true;
                        // Any other wait result ends the thread and is reported with a fixed error
                        // code.
                        OnNotifyHandler(NOTIFY_EVENT_CODE.VRNA_SEND_PACKET_THREAD, 120152006u, null, null);
                        break;
                }
            }

            Log("[VRNA] SendPacketThread() : END");
        }
        #endregion

        #region WatchPacketThread
        /// <summary>
        /// Long-lived loop that times the oldest unanswered request. On each wake-up it walks
        /// m_retryPackets from the head. It drops entries whose reply event is already set and
        /// blocks on the first one still pending, until a reply, a socket error, stop, or
        /// SocketTimeout.
        /// </summary>
        private void WatchPacketThread()
        {
            Log(string.Format("[VRNA] WatchPacketThread() : START"));
            
            bool isStop = false;
            NwiWaitHandle[] handles = new NwiWaitHandle[2];
            handles[0] = m_eventThreadStop;
            handles[1] = m_eventWatchPacket;
            while (isStop == false)
            {
                Log(string.Format("[VRNA] WatchPacketThread() : Before WaitAny(handles)"));
                int index = NwiWaitHandle.WaitAny(handles);
                Log(string.Format("[VRNA] WatchPacketThread() : After WaitAny(handles) : index={0}", index));

                switch (index)
                {
                    case 0: //m_eventStop
                        isStop = true;
                        break;
                    case 1: //m_eventWatchPacket
                        while (true)
                        {
                            RetryPacket rp = null;
                            // Rebuilt for each entry. Slot 2 is filled inside the lock with the
                            // current head's event.
                            NwiWaitHandle[] handles2 = new NwiWaitHandle[3];
                            handles2[0] = m_eventThreadStop;
                            handles2[1] = m_eventSocketError;
                            lock (m_retryPackets)
                            {
                                // An empty retry list ends this round, and the thread goes back to
                                // waiting for the next send.
                                if (0 == m_retryPackets.Count)
                                {
                                    Log("[VRNA] WatchPacketThread() : m_retryPackets.Count == 0");
                                    break;
                                }

                                rp = m_retryPackets[0];
                                // A zero timeout only polls. An entry already answered is disposed
                                // and removed, and continue goes on to the next entry after the
                                // lock is released.
                                if (rp.m_event.WaitOne(0))
                                {
                                    rp.m_packet.Dispose();
                                    m_retryPackets.Remove(rp);
                                    Log(string.Format("[VRNA] WatchPacketThread() : rp.m_event signaled : {0}", rp.m_nec));
                                    continue;
                                }
                                handles2[2] = rp.m_event;
                            }

                            Log(string.Format("[VRNA] WatchPacketThread() : Before WaitAny(handles2) : {0}", rp.m_nec));
                            // SocketTimeout, in milliseconds, is the time allowed for each
                            // unanswered request.
                            int index2 = NwiWaitHandle.WaitAny(handles2, m_proxyServer.SocketTimeout);
                            Log(string.Format("[VRNA] WatchPacketThread() : After WaitAny(handles2) : index2={0}, {1}", index2, rp.m_nec));
                            if (index2 == 0)
                            {
                                isStop = true;
                            }
                            else if (index2 == 1) { }
                            else if (index2 == 2) { continue; }
                            else
                            {
                                // Timeout. The request's own event code is reported with
                                // ERR_TIMEOUT_PACKET, which in state READY makes OnNotifyHandler
                                // start a relogin. The entry stays in the list, so SYNC can
                                // re-queue it.
                                OnNotifyHandler(rp.m_nec, (int)ERR_CODE.ERR_TIMEOUT_PACKET, null, null);
                            }

                            // After a stop, an error or a timeout, the thread waits for the next
                            // send before it looks at the list again.
                            break;
                        }
                        break;
                    default:
                        isStop = true;
                        OnNotifyHandler(NOTIFY_EVENT_CODE.VRNA_WATCH_PACKET_THREAD, 120152007u, null, null);
                        break;
                }
            }

            Log(string.Format("[VRNA] WatchSocketEvent() : END"));
        }
        #endregion

        #region ReadPacketThread
        /// <summary>
        /// Runs once per connection. Reads continue until OnReadCompleted returns an error code.
        /// Any exception is reported as ERR_NETWORK_CANT_RECEIVE, but only if this socket is still
        /// the live one. A socket already replaced or closed by CloseSocket therefore stays silent.
        /// </summary>
        private void ReadPacketThread()
        {
            Log("[VRNA] ReadPacketThread() : START");
            // A local copy of the socket, so that a reconnect replacing m_socket does not redirect
            // this loop to the new socket.
            BigFish2Socket socket = m_socket;
            try
            {
                // Reading is started once, and then each completed read is handed on until a
                // non-success code ends the loop.
                ERR_CODE ec = socket.TriggerReading();
                if (ERR_CODE.ERR_SUCCESS == ec)
                {
                    while (true)
                    {
                        ec = socket.OnReadCompleted(socket.ReadByte);
                        if (ERR_CODE.ERR_SUCCESS != ec)
                        {
                            Log(string.Format("[VRNA] ReadPacketThread() : while() break. EC={0}", ec));
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log(string.Format("[VRNA] ReadPacketThread() : Exception={0}", e.Message));
                if (socket == m_socket)
                {
                    OnErrorHandler(ERR_CODE.ERR_NETWORK_CANT_RECEIVE);
                }
            }
            Log(string.Format("[VRNA] ReadPacketThread() : END"));
        }
        #endregion

        #region Close connection
        /// <summary>
        /// Sends a close request only while the session is READY, bypassing the queue so that no
        /// reply is tracked. It returns 120151002u when the state is READY but no socket exists,
        /// and success in every other case, including when nothing was sent. Neither the socket nor
        /// the state is changed.
        /// </summary>
        public uint CloseConnection()
        {
            uint ec = (int)ERR_CODE.ERR_SUCCESS;
            lock (m_lockSocket)
            {
                if (m_socketState == SOCKET_STATE.READY)
                {
                    CloseConnectionPacket packet = new CloseConnectionPacket();
                    if (m_socket == null)
                    {
                        ec = 120151002u;
                    }
                    else if (ec == (int)ERR_CODE.ERR_SUCCESS)
                    {
                        m_socket.SendPacket(packet);
                    }
                    packet.Dispose();
                }
            }
            return ec;
        }
        #endregion

        #region CheckUserID
        /// <summary>
        /// Pre-login requests such as this one, CheckNickname, GetGuestID and RegisterUser carry no
        /// transaction number, and their reply cases in OnRecvPacket apply without the
        /// m_recvTransNum check. After PushPacketInQueue the queue owns the packet, and the retry
        /// handling or cleanup disposes it.
        /// </summary>
        public void CheckUserID(USER_TYPE_CODE typeCode, string userID)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CHECK_USER_ID;
            CheckUserIDPacket packet = new CheckUserIDPacket();
            // The enum value is narrowed to a byte for the wire.
            packet.m_typeCode = (byte)typeCode;
            packet.m_userID = userID;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region CheckNickname
        public void CheckNickname(string nickname)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CHECK_NICKNAME;
            CheckNicknamePacket packet = new CheckNicknamePacket();
            packet.m_nickname = nickname;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region GetGuestID
        public void GetGuestID()
        {
            // No fields to fill. The assigned ID comes back as errParam1 of the GET_GUEST_ID
            // notification, and only when the reply succeeds.
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_GUEST_ID;
            GetGuestIDPacket packet = new GetGuestIDPacket();

            PushPacketInQueue(nec, packet);
        }

        #endregion

        #region RegisterUser
        /// <summary>
        /// characterCode is passed separately. All other fields are copied from userInfo, with the
        /// type narrowed to a byte.
        /// </summary>
        public void RegisterUser(User userInfo, uint characterCode)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.REGISTER_USER;
            RegisterUserPacket packet = new RegisterUserPacket();
            packet.m_typeCode = (byte)userInfo.TypeCode;
            packet.m_userID = userInfo.UserID;
            packet.m_pwd = userInfo.Pwd;
            packet.m_nickname = userInfo.Nickname;
            packet.m_countryCode = userInfo.CountryCode;
            packet.m_characterCode = characterCode;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region Login
        /// <summary>
        /// Keeps a clone of this login so that ConnectThread can replay it after a reconnect or a
        /// server redirect. The original is queued like any other request, and its reply is handled
        /// by the normal notify path.
        /// </summary>
        public void Login(User user, byte localeCode)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.LOGIN;
            LoginPacket packet = new LoginPacket();
            packet.m_typeCode = (byte)user.TypeCode;
            packet.m_userID = user.UserID;
            packet.m_userPwd = user.Pwd;
            packet.m_localeCode = localeCode;
            packet.m_isAlreadyLogined = 0;

            // The old saved login is disposed before it is replaced. m_serverId is reset so that
            // one ERR_ALREADY_CONNECTED redirect is allowed for this login.
            lock (m_lockSocket)
            {
                if (m_retryLoginPacket != null)
                {
                    m_retryLoginPacket.Dispose();
                }
                m_serverId = 0;
                m_retryLoginPacket = (LoginPacket)packet.Clone();
            }
            // The login queued here is not sent synchronously, so its reply releases retry entries
            // and reaches the caller through the normal notify path.
            m_isLoginPacketSync = false;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// Sends the logout directly if a socket exists, without waiting for a reply, and then
        /// tears everything down. The LOGOUT notification is raised in state NONE, so
        /// OnNotifyHandler forwards it unchanged.
        /// </summary>
        internal void Logout()
        {
            lock (m_lockSocket)
            {
                LogoutPacket packet = new LogoutPacket();
                if (m_socket != null)
                {
                    m_socket.SendPacket(packet);
                }
                packet.Dispose();
                // Closes the socket, empties both queues, sets NONE and disposes the saved login,
                // so no relogin can follow.
                CleanupResource();

                if (m_retryLoginPacket != null)
                {
                    m_retryLoginPacket.Dispose();
                    m_retryLoginPacket = null;
                }
                m_socketState = SOCKET_STATE.NONE;
                OnNotifyHandler(NOTIFY_EVENT_CODE.LOGOUT, (int)ERR_CODE.ERR_SUCCESS, null, null);
            }
            // Disposes and clears the retry list a second time, after the lock on m_lockSocket is
            // released.
            lock (m_retryPackets)
            {
                foreach (RetryPacket rp in m_retryPackets)
                {
                    rp.m_packet.Dispose();
                }
                m_retryPackets.Clear();
            }
        }
        #endregion

        #region ConvertUser
        /// <summary>
        /// Requests from here on run after login. Each stamps the next m_sendTransNum value, and
        /// the matching reply is applied only if its number beats m_recvTransNum. After a fresh
        /// login, three such calls send 1, 2 and 3.
        /// </summary>
        internal void ConvertUser(User userInfo)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CONVERT_USER;
            ConvertUserPacket packet = new ConvertUserPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_typeCode    = (byte)userInfo.TypeCode;
            packet.m_userID      = userInfo.UserID;
            packet.m_pwd = userInfo.Pwd;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region ReadNotice
        /// <summary>
        /// The caller's list is handed to the packet, and READ_NOTICE handling later removes the
        /// notices whose serial numbers the reply lists.
        /// </summary>
        internal void ReadNotice(List<ulong> noticeSNs)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.READ_NOTICE;
            ReadNoticePacket packet = new ReadNoticePacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_noticeSNs = noticeSNs;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region ChangeNickname
        /// <summary>
        /// The local nickname changes only when the reply reports success. It is not changed when
        /// the request is sent.
        /// </summary>
        internal void ChangeNickname(string nickname)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CHANGE_NICKNAME;
            ChangeNicknamePacket packet = new ChangeNicknamePacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_nickname = nickname;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region ChangeCountryCode
        /// <summary>
        /// The country code stored on Me is updated from the reply, not from this argument.
        /// </summary>
        internal void ChangeCountryCode(ushort countryCode)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CHANGE_COUNTRY_CODE;
            ChangeCountryCodePacket packet = new ChangeCountryCodePacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_countryCode = countryCode;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region GetRecord
        /// <summary>
        /// A successful reply replaces the record stored on Me.
        /// </summary>
        internal void GetRecord()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_RECORD;
            GetRecordPacket packet = new GetRecordPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);

            PushPacketInQueue(nec, packet);
        }
        #endregion 

        #region Missions

        // Mission
        internal void AchieveMission(uint missionCode, bool isAchieved)
        {
            // isAchieved is sent as a byte, 1 for true and 0 for false. A successful reply updates
            // the mission on Me with dates taken from the reply.
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.ACHIEVE_MISSION;
            AchieveMissionPacket packet = new AchieveMissionPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_missionCode = missionCode;
            packet.m_isAchieved = (byte)(isAchieved ? 1 : 0);

            PushPacketInQueue(nec, packet);
        }

        // Level
        internal void UpdateLevel(byte level)
        {
            // A successful reply sets the level on Me from the level echoed in the reply.
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.UPDATE_LEVEL;
            UpdateLevelPacket packet = new UpdateLevelPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_level = level;

            PushPacketInQueue(nec, packet);
        }

        // User Data
        internal void SetUserData(ulong lastAquaCheckedDate)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.SET_USER_DATA;
            SetUserDataPacket packet = new SetUserDataPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            // Type 1 is the only type that SET_USER_DATA reply handling applies to Me, as the aqua
            // last-checked date taken from m_data1.
            packet.m_type = 1; // lastCheckedAquaDate
            packet.m_data1 = lastAquaCheckedDate;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region Friend
        // Add Friends
        internal void AddFriends(List<string> friendIDs)
        {
            // The reply only reports a result code. The friend group itself is refreshed through
            // GetFriendList.
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.ADD_FRIENDS;
            AddFriendsPacket packet = new AddFriendsPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_friendIDs = friendIDs;

            PushPacketInQueue(nec, packet);
        }

        // Get Friend List
        internal void GetFriendList()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_FRIEND_LIST;
            // Empties the chunk buffer so that a list from an earlier request is not put in front
            // of the new reply.
            m_buffer = new byte[0];
            GetFriendListPacket packet = new GetFriendListPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);

            PushPacketInQueue(nec, packet);
        }

        // Add Friend With Nickname
        internal void AddFriendWithNickname(string nickname)
        {
            // On success, the reply carries a serialized FriendInfo that is added to Me, and its
            // UserSN becomes errParam1.
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME;
            AddFriendWithNicknamePacket packet = new AddFriendWithNicknamePacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_nickname = nickname;

            PushPacketInQueue(nec, packet);
        }

        // Request Matching
        internal void RequestMatching(List<uint> friendSNs)
        {
            // The reply only reports a result code. A friend's request arrives separately as
            // NOTIFY_FRIEND_REQUESTED_MATCHING.
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.REQUEST_MATCHING;
            RequestMatchingPacket packet = new RequestMatchingPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_friendSNs = friendSNs;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region Shop
        /// <summary>
        /// Null strings are sent as empty strings. The reply is notified with the goods code as
        /// param1 and, once the purchase completes, followed by NOTIFY_BUY_GOODS_COMPLETED.
        /// </summary>
        internal void BuyGoods(uint goodsCode, string iapData1, string iapData2, byte extra, bool isCouponUsed, string receiver)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.BUY_GOODS;
            BuyGoodsPacket packet = new BuyGoodsPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_goodsCode = goodsCode;
            packet.m_iapData1 = iapData1 != null ? iapData1 : string.Empty;
            packet.m_iapData2 = iapData2 != null ? iapData2 : string.Empty;
            packet.m_extra = extra;
            packet.m_isCouponUsed = isCouponUsed;
            packet.m_receiver = receiver != null ? receiver : string.Empty;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// The caller's goods list is handed to the packet as is. On success the coin total on Me
        /// is replaced from the reply.
        /// </summary>
        internal void BuyMultipleGoods(List<MultipleGoods> lstGoods, bool isCouponUsed)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.BUY_MULTIPLE_GOODS;
            BuyMultipleGoodsPacket packet = new BuyMultipleGoodsPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_multipleGoods = lstGoods;

            PushPacketInQueue(nec, packet);
        }

        #endregion

        #region Inventory
        /// <summary>
        /// On success, if the reply says the item was unequipped, the matching item slot on Me is
        /// cleared to code 0.
        /// </summary>
        internal void SellItemInInventory(byte invenNum, byte slotNum, byte itemCnt)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.SELL_ITEM_IN_INVENTORY;
            SellItemInInventoryPacket packet = new SellItemInInventoryPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_invenNum = invenNum;
            packet.m_slotNum = slotNum;
            packet.m_itemCnt = itemCnt; 

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// The reply only reports a result code. Inventory contents change through
        /// NOTIFY_INVENTORY_SLOT_UPDATED.
        /// </summary>
        internal void MoveItem(byte srcInvenNum, byte srcSlotNum, byte itemCnt, byte dstInvenNum, byte dstSlotNum)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.MOVE_ITEM;
            MoveItemPacket packet = new MoveItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_srcInvenNum = srcInvenNum;
            packet.m_srcSlotNum = srcSlotNum;
            packet.m_cntItem = itemCnt;
            packet.m_dstInvenNum = dstInvenNum;
            packet.m_dstSlotNum = dstSlotNum;

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// On success, an unequipped item clears its slot on Me, and the reply's reward goods code
        /// is passed as errParam1.
        /// </summary>
        internal void UseItem(byte invenNum, byte slotNum, byte quantity)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.USE_ITEM;
            UseItemPacket packet = new UseItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_invenNum = invenNum;
            packet.m_slotNum = slotNum;
            packet.m_quantity = quantity;

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// Both the flag and the slot ID are narrowed to bytes. A successful reply writes the item
        /// code it returns into that slot on Me.
        /// </summary>
        internal void EquipItem(bool isEquipping, ITEM_SLOT_ID itemSlotID, byte invenNum, byte slotNum)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.EQUIP_ITEM;
            EquipItemPacket packet = new EquipItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_isEquipping = (byte)(isEquipping ? 1 : 0);
            packet.m_itemSlotID = (byte)itemSlotID;
            packet.m_invenNum = invenNum;
            packet.m_slotNum = slotNum;

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// isActivating is sent as 1 or 0, and the reply only reports a result code.
        /// </summary>
        internal void ActivateItem(bool isActivating, byte invenNum, byte slotNum)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.ACTIVATE_ITEM;
            ActivateItemPacket packet = new ActivateItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_isActivating = (byte)(isActivating ? 1 : 0);
            packet.m_invenNum = invenNum;
            packet.m_slotNum = slotNum;

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// The reply only reports a result code.
        /// </summary>
        internal void AcquireItem(uint itemCode)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.ACQUIRE_ITEM;
            AcquireItemPacket packet = new AcquireItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_itemCode = itemCode;

            PushPacketInQueue(nec, packet);
        }

        #endregion

        #region Gift
        /// <summary>
        /// A successful reply replaces the gift list on Me.
        /// </summary>
        internal void GetGiftBox()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_GIFT_BOX;
            GetGiftBoxPacket packet = new GetGiftBoxPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            
            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// A successful reply removes the gift with this serial number from Me and passes the
        /// received goods codes as errParam1.
        /// </summary>
        internal void ReceiveGift(ulong giftSN)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.RECEIVE_GIFT;
            ReceiveGiftPacket packet = new ReceiveGiftPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_giftSN = giftSN;

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// A successful reply replaces the gift list of this type on Me.
        /// </summary>
        internal void GetCFGiftBox()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_CFGIFT_BOX;
            GetCFGiftBoxPacket packet = new GetCFGiftBoxPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            
            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// A successful reply removes the listed serial numbers from Me.
        /// </summary>
        internal void ReceiveCFGift(List<ulong> cfgiftSNs)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.RECEIVE_CFGIFT;
            ReceiveCFGiftPacket packet = new ReceiveCFGiftPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_cfgiftSNs = cfgiftSNs;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region Aquarium
        /// <summary>
        /// A successful reply installs a new AquariumBox on the proxy. Later aquarium replies and
        /// notifications update that box.
        /// </summary>
        internal void GetAquariumInfo()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_AQUARIUM_INFO;
            GetAquariumInfoPacket packet = new GetAquariumInfoPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            
            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// A successful reply stores that aquarium in the current AquariumBox, and aquaNum is
        /// echoed as errParam1.
        /// </summary>
        internal void GetAquariumDetail(byte aquaNum)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_AQUARIUM_DETAIL;
            GetAquariumDetailPacket packet = new GetAquariumDetailPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_aquaNum = aquaNum;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// A successful reply sets the item count in AquariumBox from the itemCode and quantity
        /// echoed in the reply.
        /// </summary>
        internal void UseAquariumItem(uint itemCode, ushort quantity)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.USE_AQUARIUM_ITEM;
            UseAquariumItemPacket packet = new UseAquariumItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_itemCode = itemCode;
            packet.m_quantity = quantity;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// The local item count is updated from the reply, in the same way as UseAquariumItem.
        /// </summary>
        internal void UseAquariumItemToOther(uint otherUserSN, ulong caughtFishSN, uint itemCode, ushort quantity)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.USE_AQUARIUM_ITEM_TO_OTHER;
            UseAquariumItemToOtherPacket packet = new UseAquariumItemToOtherPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_otherUserSN = otherUserSN;
            packet.m_caughtFishSN = caughtFishSN;
            packet.m_itemCode = itemCode;
            packet.m_quantity = quantity;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// The int coordinates are cast to uint for the packet. In the default unchecked context,
        /// -5 becomes 4294967291, and the reply handling casts it back to int as -5, so negative
        /// positions round-trip.
        /// </summary>
        internal void PositionItem(byte aquaNum, ulong itemSN, int posX, int posY, int scale, int layerAndSeq)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.POSITION_ITEM;
            PositionItemPacket packet = new PositionItemPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_aquaNum = aquaNum;
            packet.m_itemSN = itemSN;
            packet.m_posX = (uint)posX;
            packet.m_posY = (uint)posY;
            packet.m_scale = (uint)scale;
            packet.m_layerAndSeq = (uint)layerAndSeq;
            
            PushPacketInQueue(nec, packet);
 
        }

        /// <summary>
        /// When the reply reports a remaining life of 0, the fish is deleted from AquariumBox
        /// instead of being updated.
        /// </summary>
        internal void ChangeFishState(byte aquaNum, ulong fishSN, uint remainedLife, byte eatenCnt)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CHANGE_FISH_STATE;
            ChangeFishStatePacket packet = new ChangeFishStatePacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_aquaNum = aquaNum;
            packet.m_fishSN = fishSN;
            packet.m_remainedLife = remainedLife;
            packet.m_eatenCnt = eatenCnt;

            PushPacketInQueue(nec, packet);
        }
        /// <summary>
        /// A successful reply moves the fish between the two aquariums in AquariumBox.
        /// </summary>
        internal void MoveFish(byte srcAquaNum, ulong fishSN, byte dstAquaNum)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.MOVE_FISH;
            MoveFishPacket packet = new MoveFishPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_srcAquaNum = srcAquaNum;
            packet.m_fishSN = fishSN;
            packet.m_dstAquaNum = dstAquaNum;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// The reply only reports a result code. Coin totals arrive through NOTIFY_POINT_UPDATED.
        /// </summary>
        internal void CreateCoin(byte aquaNum, ulong fishSN, uint seconds)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.CREATE_COIN;
            CreateCoinPacket packet = new CreateCoinPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_aquaNum = aquaNum;
            packet.m_fishSN = fishSN;
            packet.m_seconds = seconds;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// On success, isDeleting decides whether the fish is removed or only gets the remaining
        /// lifetime returned by the server.
        /// </summary>
        internal void ResurrectFish(byte aquaNum, ulong fishSN, bool isDeleting)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.RESURRECT_FISH;
            ResurrectFishPacket packet = new ResurrectFishPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_aquaNum = aquaNum;
            packet.m_fishSN = fishSN;
            packet.m_isDeleting = isDeleting;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// isFish is sent as a byte, and a successful reply deletes the item or fish from
        /// AquariumBox.
        /// </summary>
        internal void SellItemInAquarium(byte aquaNum, bool isFish, ulong itemSN)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.SELL_ITEM_IN_AQUARIUM;
            SellItemInAquariumPacket packet = new SellItemInAquariumPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_aquaNum = aquaNum;
            packet.m_isFish = (byte)(isFish ? 1 : 0);
            packet.m_itemSN = itemSN;

            PushPacketInQueue(nec, packet);
        }

        #endregion

        #region Stage
        /// <summary>
        /// A successful reply installs a new StageBox on the proxy.
        /// </summary>
        internal void GetStageInfo()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_STAGE_INFO;
            GetStageInfoPacket packet = new GetStageInfoPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// mapCode is echoed as errParam1, and on success the stage is stored in the current
        /// StageBox.
        /// </summary>
        internal void GetStageDetail(uint mapCode)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_STAGE_DETAIL;
            GetStageDetailPacket packet = new GetStageDetailPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_mapCode = mapCode;

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// On success, the reply updates the stage in StageBox and adds the caught fishes to
        /// AquariumBox.
        /// </summary>
        internal void PlaySingleResult(uint mapCode, bool isArcade, bool isClear, bool isFailed, byte cntFailStreak, byte score, uint mapPointDelta, List<CaughtFishInMap> fishes)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT;
            PlaySingleResultPacket packet = new PlaySingleResultPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_mapCode = mapCode;
            // The three booleans are packed into bits 1, 2 and 4. A clear in arcade mode gives 1 +
            // 2 = 3, and all three true gives 7.
            packet.m_flags = (byte)((isArcade ? 1 : 0) + (isClear ? 2 : 0) + (isFailed ? 4 : 0));
            packet.m_cntFailedStreak = cntFailStreak;
            packet.m_score = score;
            packet.m_mapPointDelta = mapPointDelta;
            packet.m_fishes = fishes;

            PushPacketInQueue(nec, packet);

        }

        /// <summary>
        /// The reply only reports a result code.
        /// </summary>
        internal void PlaySingleRecord(byte perfectMov1, byte perfectMov2, byte perfectMov3, byte perfectMov4, byte perfectMov5, byte lineBreak)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.PLAY_SINGLE_RECORD;
            PlaySingleRecordPacket packet = new PlaySingleRecordPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_perfectMov1 = perfectMov1;
            packet.m_perfectMov2 = perfectMov2;
            packet.m_perfectMov3 = perfectMov3;
            packet.m_perfectMov4 = perfectMov4;
            packet.m_perfectMov5 = perfectMov5;
            packet.m_lineBreak = lineBreak;

            PushPacketInQueue(nec, packet);

        }
        #endregion

        #region MiniGame
        /// <summary>
        /// A successful reply installs a new MiniGameBox on the proxy.
        /// </summary>
        internal void GetMiniGameInfo()
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_MINIGAME_INFO;
            GetMiniGameInfoPacket packet = new GetMiniGameInfoPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);

            PushPacketInQueue(nec, packet);
        }

        /// <summary>
        /// A successful reply stores the returned game entry in MiniGameBox.
        /// </summary>
        internal void PlayMiniGameResult(byte miniGameCode, uint score, uint param, ulong playedDate)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.PLAY_MINIGAME_RESULT;
            PlayMiniGameResultPacket packet = new PlayMiniGameResultPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_param = param;
            packet.m_game.MiniGameCode = miniGameCode;
            packet.m_game.ScoreMax = score;
            packet.m_game.LastPlayedDateAsUlong = playedDate;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region UserAquarium
        /// <summary>
        /// On failure the notification carries the nickname and aquaNum. On success it carries a
        /// UserAquarium and the user's aquarium numbers.
        /// </summary>
        internal void GetUserAquarium(string nickname, byte aquaNum)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.GET_USER_AQUARIUM;
            GetUserAquariumPacket packet = new GetUserAquariumPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_nickname = nickname;
            packet.m_aquaNum = aquaNum;
            
            PushPacketInQueue(nec, packet);
        }
        #endregion

        #region ACTION
        /// <summary>
        /// The action ID is echoed back as errParam1 of the DO_ACTION notification.
        /// </summary>
        internal void DoAction(byte actionId, uint param1, uint param2, uint param3, uint param4)
        {
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.DO_ACTION;
            DoActionPacket packet = new DoActionPacket();
            packet.m_transNum = (ushort)(++m_sendTransNum);
            packet.m_actionId = actionId;
            packet.m_param1 = param1;
            packet.m_param2 = param2;
            packet.m_param3 = param3;
            packet.m_param4 = param4;

            PushPacketInQueue(nec, packet);
        }
        #endregion

        /// <summary>
        /// Drops the socket without changing the state, blocks the calling thread for time
        /// milliseconds, and then raises a disconnect. Because that error is not one the READY
        /// branch reacts to, the result is a full cleanup. CloseSocket clears m_socket, so the read
        /// thread's failure on the closed socket is not reported.
        /// </summary>
        internal void TestConn(uint time)
        {
            CloseSocket();
            Thread.Sleep((int)time);
            OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, 120151007u, null, null);
        }

        /// <summary>
        /// Sent directly instead of through the queue, so no retry entry or reply timeout is
        /// involved. It returns 120151002u when the state is READY but no socket exists, and
        /// success otherwise, even when nothing was sent.
        /// </summary>
        internal uint KeepAlive()
        {
            uint ec = (int)ERR_CODE.ERR_SUCCESS;
            lock (m_lockSocket)
            {
                if (m_socketState == SOCKET_STATE.READY)
                {
                    KeepAlivePacket packet = new KeepAlivePacket();
                    if (m_socket == null)
                    {
                        ec = 120151002u;
                    }
                    else if (ec == (int)ERR_CODE.ERR_SUCCESS)
                    {
                        m_socket.SendPacket(packet);
                    }
                    packet.Dispose();
                }
            }
            return ec;
        }

        #region Private Method

        /// <summary>
        /// The completion event is signalled first, and then the connect is finished. A failed
        /// connect throws from EndConnect, which is ignored here, and ConnectThread sees the
        /// failure through tc.Connected.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            m_eventConnect.Set();
            try
            {
                TcpClient tc = (TcpClient)ar.AsyncState;
                tc.EndConnect(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ErrHandler is cleared before Close, so OnErrorHandler is no longer registered on the
        /// socket being closed. m_socket is set to null last, which is what ReadPacketThread
        /// compares against.
        /// </summary>
        private void CloseSocket()
        {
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
        /// Full teardown, used by Uninitialize, by Logout and by every DISCONNECT_FROM_SERVER
        /// notification. Each retry event is set so that a watch-thread wait ends. All packets in
        /// both queues are disposed, the state goes to NONE, the saved login is dropped so no
        /// relogin can follow, and the socket is closed.
        /// </summary>
        private void CleanupResource()
        {
            lock (m_retryPackets)
            {
                foreach (RetryPacket rp in m_retryPackets)
                {
                    rp.m_event.Set();
                    rp.m_packet.Dispose();
                }
                m_retryPackets.Clear();
            }
            lock (m_sendingPackets)
            {
                foreach (RetryPacket rp in m_sendingPackets)
                {
                    rp.m_packet.Dispose();
                }
                m_sendingPackets.Clear();
            }
            lock (m_lockSocket)
            {
                m_socketState = SOCKET_STATE.NONE;

                if (m_retryLoginPacket != null)
                {
                    m_retryLoginPacket.Dispose();
                    m_retryLoginPacket = null;
                }
                if (m_socket != null)
                {
                    CloseSocket();
                }
            }

        }

        /// <summary>
        /// Appends at the tail and wakes the send thread after the lock is released. If the state
        /// is not READY, the packet waits in the queue, and in state NONE the wake-up starts a
        /// connection.
        /// </summary>
        private void PushPacketInQueue(NOTIFY_EVENT_CODE code, CloneableSmartPacket packet)
        {
            lock (m_sendingPackets)
            {
                RetryPacket rp = new RetryPacket();
                rp.m_nec = code;
                rp.m_packet = packet;
                m_sendingPackets.Add(rp);
            }
            m_eventSendPacket.Set();
            Log(string.Format("[VRNA] m_eventSendPacket.Set() : NC={0}", code));
        }

        /// <summary>
        /// The event is reset before the write so that a reply arriving right after the write is
        /// not lost. A return of success only means the event was set within timeout, so callers
        /// must check m_packetCode or m_resultCode to see what set it.
        /// </summary>
        private uint SendSyncPacket(BigFish2Socket socket, SmartPacket packet, int timeout)
        {
            uint ec = (int)ERR_CODE.ERR_SUCCESS;

            m_eventSyncPacket.Reset();
            socket.SendPacket(packet);
            if (m_eventSyncPacket.WaitOne(timeout) == false)
            {
                ec = (int)ERR_CODE.ERR_TIMEOUT_PACKET;
            }

            return ec;
        }

        #endregion Private Method

        #region Event Handler
        /// <summary>
        /// Registered as the socket's error handler. It ends a pending SendSyncPacket wait and the
        /// watch thread's current wait, reads the socket's message under the lock, and reports a
        /// disconnect with that code. OnNotifyHandler may turn this into a relogin instead of a
        /// teardown.
        /// </summary>
        private void OnErrorHandler(ERR_CODE errCode)
        {
            string errMsg = null;

            m_eventSyncPacket.Set();
            m_eventSocketError.Set();
            lock (m_lockSocket)
            {
                if (m_socket != null)
                {
                    errMsg = m_socket.ErrorMessage;
                }
            }

            OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, (uint)errCode, errMsg, null);
        }

        public void Log(string msg)
        {
            if (m_logHandler != null)
            {
                m_logHandler(msg);
            }
        }

        /// <summary>
        /// Central state machine for every event. Depending on m_socketState and the error code, it
        /// may start a reconnect and return early so the caller never sees the event, move the
        /// state to READY, or re-queue unanswered packets. DISCONNECT_FROM_SERVER events that reach
        /// the end trigger CleanupResource and mark the proxy logged out before m_notifyHandler
        /// runs.
        /// </summary>
        private void OnNotifyHandler(NOTIFY_EVENT_CODE code, uint errCode, object param1, object param2)
        {
            // Only disconnect events carry an error message, in param1, so only they log it.
            if (code == NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER)
            {
                Log(string.Format("[VRNA] OnNotifyHandler() : NC={0}, EC={1}, SS={2}, EM={3}", code, errCode, m_socketState, param1));
            }
            else
            {
                Log(string.Format("[VRNA] OnNotifyHandler() : NC={0}, EC={1}, SS={2}", code, errCode, m_socketState));
            }

            lock (m_lockSocket)
            {
                switch (m_socketState)
                {
                    case SOCKET_STATE.READY:
                        // A packet timeout or a send failure on a live session starts a relogin
                        // and hides the event from the caller. A disconnect caused by
                        // ERR_NETWORK_CANT_SEND therefore reconnects, while
                        // ERR_NETWORK_CANT_RECEIVE from the read thread falls through to the
                        // teardown.
                        if (errCode == (int)ERR_CODE.ERR_TIMEOUT_CONNECT_INGAME ||
                            errCode == (int)ERR_CODE.ERR_TIMEOUT_PACKET ||
                            errCode == (int)ERR_CODE.ERR_NETWORK_CANT_SEND)
                        {
                            m_socketState = SOCKET_STATE.RELOGIN;
                            Thread thread = new Thread(new ThreadStart(ConnectThread));
                            thread.IsBackground = true;
                            thread.Start();
                            return;
                        }
                        else if (errCode == (int)ERR_CODE.ERR_ALREADY_CONNECTED &&
                            m_serverId == 0 && m_retryLoginPacket != null)
                        {
                            // The server is chosen from the config by user ID. When its address
                            // differs from the last one used, it becomes the last connected
                            // address, which ConnectThread's first attempt uses.
                            m_serverId = m_proxyServer.ServerConfig.GetServerId(m_retryLoginPacket.m_userID);
                            ServerInfo si = m_proxyServer.ServerConfig.GetServerInfo(m_serverId);
                            if (m_proxyServer.LastConnectedServerIp != si.m_ip ||
                                m_proxyServer.LastConnectedServerPort != si.m_port)
                            {
                                m_proxyServer.SetLastConnectedServerInfo(si.m_ip, si.m_port);
                            }

                            // In LOGIN state, ConnectThread replays the saved login with the flag
                            // at 0, so the reply is handled as a fresh login on the new server.
                            m_socketState = SOCKET_STATE.LOGIN;
                            Thread thread = new Thread(new ThreadStart(ConnectThread));
                            thread.IsBackground = true;
                            thread.Start();
                            return;
                        }
                        else if (errCode == 120120307u)
                        {
                            return;
                        }
                        break;
                    case SOCKET_STATE.CONNECTING:
                        // While a connect is in progress, packet timeouts and this code are
                        // silenced, so a timed-out request does not disconnect a session that is
                        // still starting.
                        if (errCode == 120120307u ||
                            errCode == (int)ERR_CODE.ERR_TIMEOUT_PACKET)
                        {
                            return;
                        }
                        break;
                    case SOCKET_STATE.LOGIN:
                        // The first event after a redirected login, normally its LOGIN reply,
                        // makes the session usable, and the event is still forwarded.
                        m_socketState = SOCKET_STATE.READY;
                        break;
                    case SOCKET_STATE.RELOGIN:
                        // During a relogin, timeouts and this code are silenced, because
                        // unanswered requests are re-sent after SYNC.
                        if (errCode == 120120307u ||
                            errCode == (int)ERR_CODE.ERR_TIMEOUT_PACKET)
                        {
                            return;
                        }
                        else if (errCode == (int)ERR_CODE.ERR_SUCCESS)
                        {
                            // A successful relogin reply is not shown to the caller. The session
                            // only becomes READY when SYNC arrives.
                            if (code == NOTIFY_EVENT_CODE.LOGIN)
                            {
                                return;
                            }
                            else if (code == NOTIFY_EVENT_CODE.SYNC)
                            {
                                // Unanswered requests are moved to the front of the send queue in
                                // their original order. With retry [A, B] and sending [C], the
                                // queue becomes [A, B, C]. Their events are reset again when they
                                // are resent.
                                List<RetryPacket> retryPackets = new List<RetryPacket>();
                                lock (m_retryPackets)
                                {
                                    foreach (RetryPacket rp in m_retryPackets)
                                    {
                                        retryPackets.Add(rp);
                                    }
                                    m_retryPackets.Clear();
                                }
                                lock (m_sendingPackets)
                                {
                                    m_sendingPackets.InsertRange(0, retryPackets);
                                }

                                m_socketState = SOCKET_STATE.READY;
                                m_eventSendPacket.Set();
                                return;
                            }
                        }
                        else if (code == NOTIFY_EVENT_CODE.LOGIN)
                        {
                            // A failed relogin is turned into a disconnect, so the teardown below
                            // runs and the caller sees DISCONNECT_FROM_SERVER.
                            code = NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER;
                        }
                        break;
                    case SOCKET_STATE.NONE:
                    default:
                        break;
                }
            }
            if (code == NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER)
            {
                // Runs outside m_lockSocket. CleanupResource takes that lock itself, and
                // SetLoginState(false) keeps the proxy in step with the torn-down session.
                CleanupResource();
                m_proxyServer.SetLoginState(false);
            }

            m_notifyHandler(code, errCode, param1, param2);
        }

        /// <summary>
        /// Registered as the socket's receive handler. The switch runs under m_lockVaruna, and most
        /// cases skip the reply unless its m_transNum beats m_recvTransNum. After the switch, retry
        /// entries are released unless isExceptExpired is set, and a notification is raised unless
        /// isExceptError is set. The returned code goes back to the socket, and
        /// ERR_NO_IMPLEMENTATION is returned for unknown packets.
        /// </summary>
        private ERR_CODE OnRecvPacket(SmartPacket packet)
        {
            ERR_CODE ec = ERR_CODE.ERR_SUCCESS;
            PACKET_CODE pc = (PACKET_CODE)packet.Code;
            NOTIFY_EVENT_CODE nec = NOTIFY_EVENT_CODE.NONE;
            // Set for server-pushed notifications and for the synchronous relogin reply. Those do
            // not answer a queued request, so pending retry entries must not be released.
            bool isExceptExpired = false;
            // Set only by BUY_GOODS, which raises its own notifications with the goods code. This
            // flag keeps the generic notification from firing a second time.
            bool isExceptError = false;
            object errParam1 = null;
            object errParam2 = null;
            Log(string.Format("[VRNA] OnRecvPacket : PacketCode={0}", pc));

            lock (m_lockVaruna)
            {
                switch (pc)
                {
                    // HELLO returns before the generic tail. It releases no retry entries and
                    // raises no notification unless the result is an error.
                    case PACKET_CODE.HELLO:
                        HelloPacket helloPacket = (HelloPacket)packet;
                        m_packetCode = pc;
                        m_resultCode = helloPacket.m_resultCode;
                        if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                        {
                            // The config is only replaced when the server sends one. If none is
                            // held afterwards, the session cannot continue, so the result becomes
                            // 120152008u.
                            if (helloPacket.m_config != null)
                            {
                                m_proxyServer.SetServerConfig(helloPacket.m_config);
                            }
                            if (m_proxyServer.ServerConfig == null)
                            {
                                m_resultCode = 120152008u;
                            }
                        }
                        // Signalled after m_packetCode and m_resultCode are stored, so
                        // ConnectThread reads the final values when its wait ends.
                        m_eventSyncPacket.Set();
                        if (m_resultCode != (int)ERR_CODE.ERR_SUCCESS)
                        {
                            // Any HELLO failure, including a missing config, is reported as
                            // LOWER_CLIENT_VERSION with the result code.
                            OnNotifyHandler(NOTIFY_EVENT_CODE.LOWER_CLIENT_VERSION, (uint)m_resultCode, null, null);
                        }
                        return ec;
                    case PACKET_CODE.CHECK_USER_ID:
                        CheckUserIDPacket checkUserIDPacket = (CheckUserIDPacket)packet;
                        nec = NOTIFY_EVENT_CODE.CHECK_USER_ID;
                        m_packetCode = pc;
                        m_resultCode = checkUserIDPacket.m_resultCode;
                        // Any nonzero m_isExist value is reported as true.
                        errParam1 = (checkUserIDPacket.m_isExist > 0) ? true : false;
                        break;
                    case PACKET_CODE.CHECK_NICKNAME:
                        CheckNicknamePacket checkNicknamePacket = (CheckNicknamePacket)packet;
                        nec = NOTIFY_EVENT_CODE.CHECK_NICKNAME;
                        m_packetCode = pc;
                        m_resultCode = checkNicknamePacket.m_resultCode;
                        // Bit 1 of m_flags becomes errParam1 and bit 2 becomes errParam2. A value
                        // of 3 gives true, true, and a value of 2 gives false, true.
                        errParam1 = (((checkNicknamePacket.m_flags & 1) > 0) ? true : false);
                        errParam2 = (((checkNicknamePacket.m_flags & 2) > 0) ? true : false);
                        break;
                    case PACKET_CODE.GET_GUEST_ID:
                        GetGuestIDPacket getGuestIDPacket = (GetGuestIDPacket)packet;
                        nec = NOTIFY_EVENT_CODE.GET_GUEST_ID;
                        m_packetCode = pc;
                        m_resultCode = getGuestIDPacket.m_resultCode;
                        if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                        {
                            // The guest ID is passed only on success, so on failure errParam1
                            // stays null.
                            errParam1 = getGuestIDPacket.m_guestID;
                        }
                        break;
                    case PACKET_CODE.REGISTER_USER:
                        RegisterUserPacket registerUserPacket = (RegisterUserPacket)packet;
                        nec = NOTIFY_EVENT_CODE.REGISTER_USER;
                        m_packetCode = pc;
                        m_resultCode = registerUserPacket.m_resultCode;
                        break;
                    case PACKET_CODE.LOGIN:
                        LoginPacket loginPacket = (LoginPacket)packet;
                        nec = NOTIFY_EVENT_CODE.LOGIN;
                        m_packetCode = pc;
                        m_resultCode = loginPacket.m_resultCode;
                        if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                        {
                            // A fresh login installs the user, links it to the proxy, and loads
                            // any notices it carries.
                            if (loginPacket.m_isAlreadyLogined == 0)
                            {
                                m_proxyServer.SetMe(loginPacket.m_user);

                                m_proxyServer.Me.SetServer(m_proxyServer);
                                if (loginPacket.m_notices != null && loginPacket.m_notices.Count > 0)
                                {
                                    m_proxyServer.Me.SetNotices(loginPacket.m_notices);
                                }
                            }
                            else
                            {
                                // A relogin keeps the existing user, so if none exists the result
                                // is treated as invalid.
                                if(m_proxyServer.Me == null)
                                {
                                    m_resultCode = (int)ERR_CODE.ERR_INVALID_RESULT;
                                }
                            }
                        }
                        // The reply to a synchronous relogin ends ConnectThread's wait and keeps
                        // the retry entries for the later SYNC.
                        if (m_isLoginPacketSync)
                        {
                            m_eventSyncPacket.Set();
                            isExceptExpired = true;
                        }
                        if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                        {
                            m_proxyServer.SetLoginState(true);
                            // The counters are reset only on a fresh login. A relogin keeps them,
                            // so replies already applied before the reconnect are still filtered
                            // out.
                            if (loginPacket.m_isAlreadyLogined == 0)
                            {
                                m_sendTransNum = 0;
                                m_recvTransNum = 0;
                            }
                        }
                        break;
                    case PACKET_CODE.SYNC:
                        // SYNC is passed straight to the state machine. In RELOGIN it re-queues
                        // unanswered requests and makes the session READY.
                        OnNotifyHandler(NOTIFY_EVENT_CODE.SYNC, (int)ERR_CODE.ERR_SUCCESS, null, null);
                        return ec;
                    case PACKET_CODE.CONVERT_USER:
                        ConvertUserPacket convertUserPacket = (ConvertUserPacket)packet;
                        // This filter pattern repeats in the cases below. A reply with a number no
                        // greater than m_recvTransNum is ignored, nec stays NONE, and nothing is
                        // released or notified.
                        if (m_recvTransNum < convertUserPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.CONVERT_USER;
                            m_packetCode = pc;
                            m_recvTransNum = convertUserPacket.m_transNum;
                            m_resultCode = convertUserPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // On success, the user's type, ID and nickname on Me are replaced
                                // with the converted account's values.
                                m_proxyServer.Me.SetDefaultInfo(
                                    (USER_TYPE_CODE)convertUserPacket.m_typeCode,
                                    convertUserPacket.m_userID,
                                    convertUserPacket.m_nickname);
                            }
                        }
                        break;
                    case PACKET_CODE.READ_NOTICE:
                        ReadNoticePacket readNoticePacket = (ReadNoticePacket)packet;
                        if (m_recvTransNum < readNoticePacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.READ_NOTICE;
                            m_packetCode = pc;
                            m_recvTransNum = readNoticePacket.m_transNum;
                            m_resultCode = readNoticePacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.RemoveNotice(readNoticePacket.m_noticeSNs);
                            }
                        }
                        break;
                    case PACKET_CODE.CHANGE_NICKNAME:
                        ChangeNicknamePacket changeNicknamePacket = (ChangeNicknamePacket)packet;
                        if (m_recvTransNum < changeNicknamePacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.CHANGE_NICKNAME;
                            m_packetCode = pc;
                            m_recvTransNum = changeNicknamePacket.m_transNum;
                            m_resultCode = changeNicknamePacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.Nickname = changeNicknamePacket.m_nickname;
                            }
                        }
                        break;
                    case PACKET_CODE.CHANGE_COUNTRY_CODE:
                        ChangeCountryCodePacket changeCountryCodePacket = (ChangeCountryCodePacket)packet;
                        if (m_recvTransNum < changeCountryCodePacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.CHANGE_COUNTRY_CODE;
                            m_packetCode = pc;
                            m_recvTransNum = changeCountryCodePacket.m_transNum;
                            m_resultCode = changeCountryCodePacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.CountryCode = changeCountryCodePacket.m_countryCode;
                            }
                        }
                        break;
                    case PACKET_CODE.ACHIEVE_MISSION:
                        AchieveMissionPacket achieveMissionPacket = (AchieveMissionPacket)packet;
                        if (m_recvTransNum < achieveMissionPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.ACHIEVE_MISSION;
                            m_packetCode = pc;
                            m_recvTransNum = achieveMissionPacket.m_transNum;
                            m_resultCode = achieveMissionPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.UpdateMission(achieveMissionPacket.m_missionCode, achieveMissionPacket.m_receivedDate, achieveMissionPacket.m_achievedDate);
                            }
                        }
                        break;
                    case PACKET_CODE.UPDATE_LEVEL:
                        UpdateLevelPacket updateLevelPacket = (UpdateLevelPacket)packet;
                        if (m_recvTransNum < updateLevelPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.UPDATE_LEVEL;
                            m_packetCode = pc;
                            m_recvTransNum = updateLevelPacket.m_transNum;
                            m_resultCode = updateLevelPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.SetLevel(updateLevelPacket.m_level);
                            }
                        }
                        break;
                    case PACKET_CODE.SET_USER_DATA:
                        SetUserDataPacket setUserDataPacket = (SetUserDataPacket)packet;
                        if (m_recvTransNum < setUserDataPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.SET_USER_DATA;
                            m_packetCode = pc;
                            m_recvTransNum = setUserDataPacket.m_transNum;
                            m_resultCode = setUserDataPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS && setUserDataPacket.m_type == 1)
                            {
                                m_proxyServer.Me.SetAquaLastCheckedDate(setUserDataPacket.m_data1);
                            }
                        }
                        break;
                    case PACKET_CODE.GET_RECORD:
                        GetRecordPacket getRecordPacket = (GetRecordPacket)packet;
                        if (m_recvTransNum < getRecordPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_RECORD;
                            m_packetCode = pc;
                            m_recvTransNum = getRecordPacket.m_transNum;
                            m_resultCode = getRecordPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.SetRecord(getRecordPacket.m_record);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_MISSION_UPDATED:
                        NotifyMissionUpdatedPacket notifyMissionUpdatedPacket = (NotifyMissionUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyMissionUpdatedPacket.m_transNum)
                        {
                            // A server-pushed update: it is applied to Me and notified without
                            // releasing any pending request. m_packetCode is left unchanged.
                            nec = NOTIFY_EVENT_CODE.NOTIFY_MISSION_UPDATED;
                            m_recvTransNum = notifyMissionUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            m_proxyServer.Me.UpdateMissions(notifyMissionUpdatedPacket.m_missions);
                        }
                        break;
                    case PACKET_CODE.ADD_FRIENDS:
                        AddFriendsPacket addFriendsPack = (AddFriendsPacket)(packet);
                        if (m_recvTransNum < addFriendsPack.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.ADD_FRIENDS;
                            m_packetCode = pc;
                            m_recvTransNum = addFriendsPack.m_transNum;
                            m_resultCode = addFriendsPack.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.GET_FRIEND_LIST_REPLY:
                        GetFriendListReplyPacket getFriendListReplyPacket = (GetFriendListReplyPacket)(packet);
                        if (m_recvTransNum < getFriendListReplyPacket.m_transNum)
                        {
                            m_packetCode = pc;
                            m_recvTransNum = getFriendListReplyPacket.m_transNum;
                            m_resultCode = getFriendListReplyPacket.m_resultCode;
                            nec = NOTIFY_EVENT_CODE.GET_FRIEND_LIST;
                            // Each chunk is appended to the earlier ones. A 10-byte buffer plus a
                            // 6-byte chunk gives 16 bytes. Because m_recvTransNum advances for
                            // every chunk, each chunk must carry a larger transaction number to be
                            // accepted.
                            byte[] buffer = new byte[m_buffer.Length + getFriendListReplyPacket.m_buffer.Length];
                            Array.Copy(m_buffer, buffer, m_buffer.Length);
                            Array.Copy(getFriendListReplyPacket.m_buffer, 0, buffer, m_buffer.Length, getFriendListReplyPacket.m_buffer.Length);
                            m_buffer = buffer;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // Until the chunk marked last arrives, the method returns without
                                // notifying. The GET_FRIEND_LIST retry entry stays pending and the
                                // bytes stay in m_buffer.
                                if (getFriendListReplyPacket.m_isLastPacket == 0)
                                {
                                    return ec;
                                }
                                // The assembled bytes are deserialized in one pass into the friend
                                // group stored on Me.
                                SimpleStream sstream = new SimpleStream();
                                sstream.SetBuffer(m_buffer, false);
                                FriendGroup friendGroup = new FriendGroup();
                                friendGroup.DeSerialize(sstream);
                                m_proxyServer.Me.SetFriendGroup(friendGroup);
                            }
                        }
                        break;
                    case PACKET_CODE.ADD_FRIEND_WITH_NICKNAME:
                        AddFriendWithNicknamePacket addFriendWithNickNamePacket = (AddFriendWithNicknamePacket)(packet);
                        if (m_recvTransNum < addFriendWithNickNamePacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME;
                            m_packetCode = pc;
                            m_recvTransNum = addFriendWithNickNamePacket.m_transNum;
                            m_resultCode = addFriendWithNickNamePacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // The reply's buffer holds one serialized FriendInfo, which is
                                // added to Me. Its user serial number becomes errParam1.
                                SimpleStream sstream = new SimpleStream();
                                sstream.SetBuffer(addFriendWithNickNamePacket.m_buffer, false);
                                FriendInfo fiAdded = new FriendInfo();
                                fiAdded.DeSerialize(sstream);
                                m_proxyServer.Me.AddFriendInfo(fiAdded);
                                errParam1 = fiAdded.FriendUserInfo.UserSN;

                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_FRIEND_ONLINE_UPDATED:
                        NotifyFriendOnlineUpdatedPacket notifyFriendOnlineUpdatedPacket = (NotifyFriendOnlineUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyFriendOnlineUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_FRIEND_ONLINE_UPDATED;
                            m_recvTransNum = notifyFriendOnlineUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyFriendOnlineUpdatedPacket.m_friendSN;
                            // A state code above zero means online, and the same boolean is passed
                            // both to the listener and to Me.
                            errParam2 = notifyFriendOnlineUpdatedPacket.m_stateCode > 0 ? true : false;
                            m_proxyServer.Me.UpdateFriendOnline(notifyFriendOnlineUpdatedPacket.m_friendSN, notifyFriendOnlineUpdatedPacket.m_stateCode > 0 ? true : false);
                        }
                        break;
                    case PACKET_CODE.REQUEST_MATCHING:
                        RequestMatchingPacket requestMatchingPacket = (RequestMatchingPacket)(packet);
                        if (m_recvTransNum < requestMatchingPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.REQUEST_MATCHING;
                            m_packetCode = pc;
                            m_recvTransNum = requestMatchingPacket.m_transNum;
                            m_resultCode = requestMatchingPacket.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.NOTIFY_FRIEND_REQUESTED_MATCHING:
                        NotifyFriendRequestedMatchingPacket notifyFriendRequestedMatchingPacket = (NotifyFriendRequestedMatchingPacket)(packet);
                        if (m_recvTransNum < notifyFriendRequestedMatchingPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_FRIEND_REQUESTED_MATCHING;
                            m_recvTransNum = notifyFriendRequestedMatchingPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            // The requesting friend's serial number and nickname are passed to the
                            // listener. Local state is not changed.
                            errParam1 = notifyFriendRequestedMatchingPacket.m_friendSN;
                            errParam2 = notifyFriendRequestedMatchingPacket.m_nickname;
                        }
                        break;
                    case PACKET_CODE.NOTIFY_FRIEND_POINT_UPDATED:
                        NotifyFriendPointUpdatedPacket notifyFriendPointUpdatedPacket = (NotifyFriendPointUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyFriendPointUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_FRIEND_POINT_UPDATED;
                            m_recvTransNum = notifyFriendPointUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyFriendPointUpdatedPacket.m_friendSN;
                            errParam2 = notifyFriendPointUpdatedPacket.m_mapCode;
                            // Both point values are applied to the friend on Me, while the
                            // listener receives the friend serial number and map code.
                            m_proxyServer.Me.UpdateFriendPoint(notifyFriendPointUpdatedPacket.m_friendSN, notifyFriendPointUpdatedPacket.m_mapCode, notifyFriendPointUpdatedPacket.m_point1, notifyFriendPointUpdatedPacket.m_point2);
                        }
                        break;
                    case PACKET_CODE.BUY_GOODS:
                        BuyGoodsPacket buyGoodsPacket = (BuyGoodsPacket)(packet);
                        if (m_recvTransNum < buyGoodsPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.BUY_GOODS;
                            m_packetCode = pc;
                            m_recvTransNum = buyGoodsPacket.m_transNum;
                            m_resultCode = buyGoodsPacket.m_resultCode;
                            // The purchase result is notified right away with the goods code. A
                            // completed purchase then updates the coins and sends a second
                            // notification. Retry entries are still released after the switch.
                            OnNotifyHandler(nec, m_resultCode, buyGoodsPacket.m_goodsCode, null);
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS && buyGoodsPacket.m_isCompleted > 0)
                            {
                                m_proxyServer.Me.SetCoin(buyGoodsPacket.m_coin);
                                OnNotifyHandler(NOTIFY_EVENT_CODE.NOTIFY_BUY_GOODS_COMPLETED, (int)ERR_CODE.ERR_SUCCESS, buyGoodsPacket.m_goodsCode, null);
                            }
                            isExceptError = true;
                        }
                        break;
                    case PACKET_CODE.BUY_MULTIPLE_GOODS:
                        BuyMultipleGoodsPacket buyMultipleGoodsPacket = (BuyMultipleGoodsPacket)(packet);
                        if (m_recvTransNum < buyMultipleGoodsPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.BUY_MULTIPLE_GOODS;
                            m_packetCode = pc;
                            m_recvTransNum = buyMultipleGoodsPacket.m_transNum;
                            m_resultCode = buyMultipleGoodsPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.SetCoin(buyMultipleGoodsPacket.m_coin);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_BUY_GOODS_COMPLETED:
                        NotifyBuyGoodsCompletedPacket notifyBuyGoodsCompletedPacket = (NotifyBuyGoodsCompletedPacket)(packet);
                        if (m_recvTransNum < notifyBuyGoodsCompletedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_BUY_GOODS_COMPLETED;
                            m_recvTransNum = notifyBuyGoodsCompletedPacket.m_transNum;
                            // The result is taken from the in-app purchase result field, and coins
                            // change only on success.
                            m_resultCode = notifyBuyGoodsCompletedPacket.m_iapResultCode;
                            isExceptExpired = true;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.SetCoin(notifyBuyGoodsCompletedPacket.m_coin);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_INVENTORY_SLOT_UPDATED:
                        NotifyInventorySlotUpdatedPacket notifyInventorySlotUpdatedPacket = (NotifyInventorySlotUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyInventorySlotUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_INVENTORY_SLOT_UPDATED;
                            m_recvTransNum = notifyInventorySlotUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyInventorySlotUpdatedPacket.m_infos;
                            // The slot infos are both applied to Me and passed as errParam1, and
                            // the coin total is replaced.
                            m_proxyServer.Me.UpdateInventory(notifyInventorySlotUpdatedPacket.m_infos);
                            m_proxyServer.Me.SetCoin(notifyInventorySlotUpdatedPacket.m_coin);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_INVENTORY_UPDATED:
                        NotifyInventoryUpdatedPacket notifyInventoryUpdatedPacket = (NotifyInventoryUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyInventoryUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_INVENTORY_UPDATED;
                            m_recvTransNum = notifyInventoryUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyInventoryUpdatedPacket.m_invenNum;
                            errParam2 = notifyInventoryUpdatedPacket.m_isUnlock > 0 ? true : false;
                            m_proxyServer.Me.UpdateInventory(notifyInventoryUpdatedPacket.m_invenNum, notifyInventoryUpdatedPacket.m_isUnlock > 0 ? true : false);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_AQUA_OBJECT_UPDATED:
                        NotifyAquaObjectUpdatedPacket notifyAquaObjectUpdatedPacket = (NotifyAquaObjectUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyAquaObjectUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED;
                            m_recvTransNum = notifyAquaObjectUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyAquaObjectUpdatedPacket.m_object.SN;
                            // Aquarium notifications are applied only when an AquariumBox has
                            // already been loaded through GetAquariumInfo.
                            if (m_proxyServer.AquariumBox != null)
                            {
                                m_proxyServer.AquariumBox.UpdatePosObject(notifyAquaObjectUpdatedPacket.m_object);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_AQUA_ITEM_UPDATED:
                        NotifyAquaItemUpdatedPacket notifyAquaItemUpdatedPacket = (NotifyAquaItemUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyAquaItemUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_AQUA_ITEM_UPDATED;
                            m_recvTransNum = notifyAquaItemUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyAquaItemUpdatedPacket.m_itemCode;
                            if (m_proxyServer.AquariumBox != null)
                            {
                                m_proxyServer.AquariumBox.UpdateItem(notifyAquaItemUpdatedPacket.m_itemCode, notifyAquaItemUpdatedPacket.m_itemCnt);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_AQUARIUM_UPDATED:
                        NotifyAquariumUpdatedPacket notifyAquariumUpdatedPacket = (NotifyAquariumUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyAquariumUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED;
                            m_recvTransNum = notifyAquariumUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyAquariumUpdatedPacket.m_aquaNum;
                            if (m_proxyServer.AquariumBox != null)
                            {
                                m_proxyServer.AquariumBox.UpdateAquarium(notifyAquariumUpdatedPacket.m_aquaNum, notifyAquariumUpdatedPacket.m_grade);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_STAGE_UPDATED:
                        NotifyStageUpdatedPacket notifyStageUpdatedPacket = (NotifyStageUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyStageUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_STAGE_UPDATED;
                            m_recvTransNum = notifyStageUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyStageUpdatedPacket.m_stage.MapCode;
                            // The stage update is applied only when a StageBox has been loaded.
                            if (m_proxyServer.StageBox != null)
                            {
                                m_proxyServer.StageBox.SetStage(notifyStageUpdatedPacket.m_stage);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_CHARACTER_UPDATED:
                        NotifyCharacterUpdatedPacket notifyCharacterPacket = (NotifyCharacterUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyCharacterPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_CHARACTER_UPDATED;
                            m_recvTransNum = notifyCharacterPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            errParam1 = notifyCharacterPacket.m_itemTypeCode;
                            errParam2 = notifyCharacterPacket.m_itemCode;
                            m_proxyServer.Me.SetCharacter(notifyCharacterPacket.m_itemTypeCode, notifyCharacterPacket.m_itemCode);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_ITEM_SOLD:
                        NotifyItemSoldPacket notifyItemSoldPacket = (NotifyItemSoldPacket)(packet);
                        if (m_recvTransNum < notifyItemSoldPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_ITEM_SOLD;
                            m_recvTransNum = notifyItemSoldPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            // The aquarium number, fish flag and serial number from the notice
                            // remove the sold object from AquariumBox.
                            m_proxyServer.AquariumBox.DeleteItem(notifyItemSoldPacket.m_aquaNum, notifyItemSoldPacket.m_isFish > 0 ? true : false, notifyItemSoldPacket.m_itemSN);
                        }
                        break;
                    case PACKET_CODE.SELL_ITEM_IN_INVENTORY:
                        SellItemInInventoryPacket sellItemInInventoryPacket = (SellItemInInventoryPacket)(packet);
                        if (m_recvTransNum < sellItemInInventoryPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.SELL_ITEM_IN_INVENTORY;
                            m_packetCode = pc;
                            m_recvTransNum = sellItemInInventoryPacket.m_transNum;
                            m_resultCode = sellItemInInventoryPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS && sellItemInInventoryPacket.m_isUnequipped > 0)
                            {
                                // An item that was equipped before the sale leaves its slot empty,
                                // marked by item code 0.
                                m_proxyServer.Me.SetItemCodeInItemSlot((ITEM_SLOT_ID)sellItemInInventoryPacket.m_itemSlotID, 0);
                            }
                        }
                        break;
                    case PACKET_CODE.MOVE_ITEM:
                        MoveItemPacket moveItemPacket = (MoveItemPacket)(packet);
                        if (m_recvTransNum < moveItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.MOVE_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = moveItemPacket.m_transNum;
                            m_resultCode = moveItemPacket.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.USE_ITEM:
                        UseItemPacket useItemPacket = (UseItemPacket)(packet);
                        if (m_recvTransNum < useItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.USE_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = useItemPacket.m_transNum;
                            m_resultCode = useItemPacket.m_resultCode;
                            // The reward goods code is passed even when the result is a failure.
                            errParam1 = useItemPacket.m_goodsCodeReward;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS && useItemPacket.m_isUnequipped > 0)
                            {
                                m_proxyServer.Me.SetItemCodeInItemSlot((ITEM_SLOT_ID)useItemPacket.m_itemSlotID, 0);
                            }
                        }
                        break;
                    case PACKET_CODE.EQUIP_ITEM:
                        EquipItemPacket equipItemPacket = (EquipItemPacket)(packet);
                        if (m_recvTransNum < equipItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.EQUIP_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = equipItemPacket.m_transNum;
                            m_resultCode = equipItemPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // The slot receives the item code returned by the server. This
                                // also covers unequipping when the server returns the
                                // corresponding code.
                                m_proxyServer.Me.SetItemCodeInItemSlot((ITEM_SLOT_ID)equipItemPacket.m_itemSlotID, equipItemPacket.m_itemCode);
                            }
                        }
                        break;
                    case PACKET_CODE.ACTIVATE_ITEM:
                        ActivateItemPacket activateItemPacket = (ActivateItemPacket)(packet);
                        if (m_recvTransNum < activateItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.ACTIVATE_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = activateItemPacket.m_transNum;
                            m_resultCode = activateItemPacket.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.ACQUIRE_ITEM:
                        AcquireItemPacket acquireItemPacket = (AcquireItemPacket)(packet);
                        if (m_recvTransNum < acquireItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.ACQUIRE_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = acquireItemPacket.m_transNum;
                            m_resultCode = acquireItemPacket.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.GET_GIFT_BOX:
                        GetGiftBoxPacket getGiftBoxPacket = (GetGiftBoxPacket)(packet);
                        if (m_recvTransNum < getGiftBoxPacket.m_transNum)
                        {
                            m_packetCode = pc;
                            m_recvTransNum = getGiftBoxPacket.m_transNum;
                            m_resultCode = getGiftBoxPacket.m_resultCode;
                            nec = NOTIFY_EVENT_CODE.GET_GIFT_BOX;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.SetGifts(getGiftBoxPacket.m_gifts);
                            }
                        }
                        break;
                    case PACKET_CODE.RECEIVE_GIFT:
                        ReceiveGiftPacket receiveGiftPacket = (ReceiveGiftPacket)(packet);
                        if (m_recvTransNum < receiveGiftPacket.m_transNum)
                        {
                            m_packetCode = pc;
                            m_recvTransNum = receiveGiftPacket.m_transNum;
                            m_resultCode = receiveGiftPacket.m_resultCode;
                            nec = NOTIFY_EVENT_CODE.RECEIVE_GIFT;
                            errParam1 = receiveGiftPacket.m_goodsCodes;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.RemoveGift(receiveGiftPacket.m_giftSN);
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_GIFT_ARRIVED:
                        NotifyGiftArrivedPacket notifyGiftPacket = (NotifyGiftArrivedPacket)packet;
                        if (m_recvTransNum < notifyGiftPacket.m_transNum)
                        {
                            m_recvTransNum = notifyGiftPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            nec = NOTIFY_EVENT_CODE.NOTIFY_GIFT_ARRIVED;
                            errParam1 = notifyGiftPacket.m_gift.GiftSN;
                            m_proxyServer.Me.SetGift(notifyGiftPacket.m_gift);
                            isExceptExpired = true;
                        }
                        break;
                    case PACKET_CODE.GET_CFGIFT_BOX:
                        GetCFGiftBoxPacket getCFGiftBoxPacket = (GetCFGiftBoxPacket)(packet);
                        if (m_recvTransNum < getCFGiftBoxPacket.m_transNum)
                        {
                            m_packetCode = pc;
                            m_recvTransNum = getCFGiftBoxPacket.m_transNum;
                            m_resultCode = getCFGiftBoxPacket.m_resultCode;
                            nec = NOTIFY_EVENT_CODE.GET_CFGIFT_BOX;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.SetCFGifts(getCFGiftBoxPacket.m_gifts);
                            }
                        }
                        break;
                    case PACKET_CODE.RECEIVE_CFGIFT:
                        ReceiveCFGiftPacket receiveCFGiftPacket = (ReceiveCFGiftPacket)(packet);
                        if (m_recvTransNum < receiveCFGiftPacket.m_transNum)
                        {
                            m_packetCode = pc;
                            m_recvTransNum = receiveCFGiftPacket.m_transNum;
                            m_resultCode = receiveCFGiftPacket.m_resultCode;
                            nec = NOTIFY_EVENT_CODE.RECEIVE_CFGIFT;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.Me.RemoveCFGift(receiveCFGiftPacket.m_cfgiftSNs);
                            }
                        }
                        break;
                    case PACKET_CODE.GET_AQUARIUM_INFO:
                        GetAquariumInfoPacket getAquariumInfoPacket = (GetAquariumInfoPacket)(packet);
                        if (m_recvTransNum < getAquariumInfoPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_AQUARIUM_INFO;
                            m_packetCode = pc;
                            m_recvTransNum = getAquariumInfoPacket.m_transNum;
                            m_resultCode = getAquariumInfoPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // The new box is linked to the proxy before it replaces the
                                // current one.
                                getAquariumInfoPacket.m_aquariumBox.SetServer(m_proxyServer);
                                m_proxyServer.SetAquariumBox(getAquariumInfoPacket.m_aquariumBox);
                            }
                        }
                        break;
                    case PACKET_CODE.GET_AQUARIUM_DETAIL:
                        GetAquariumDetailPacket getAquariumDetailPacket = (GetAquariumDetailPacket)(packet);
                        if (m_recvTransNum < getAquariumDetailPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_AQUARIUM_DETAIL;
                            m_packetCode = pc;
                            m_recvTransNum = getAquariumDetailPacket.m_transNum;
                            m_resultCode = getAquariumDetailPacket.m_resultCode;
                            // The aquarium number is passed on failure too, so the listener knows
                            // which request failed.
                            errParam1 = getAquariumDetailPacket.m_aquaNum;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.AquariumBox.SetAquarium(getAquariumDetailPacket.m_aquarium);
                            }
                        }
                        break;
                    case PACKET_CODE.USE_AQUARIUM_ITEM:
                        UseAquariumItemPacket useAquariumItemPacket = (UseAquariumItemPacket)(packet);
                        if (m_recvTransNum < useAquariumItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.USE_AQUARIUM_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = useAquariumItemPacket.m_transNum;
                            m_resultCode = useAquariumItemPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.AquariumBox.UpdateItem(useAquariumItemPacket.m_itemCode, useAquariumItemPacket.m_quantity);
                            }
                        }
                        break;
                    case PACKET_CODE.USE_AQUARIUM_ITEM_TO_OTHER:
                        UseAquariumItemToOtherPacket useAquariumItemToOtherPacket = (UseAquariumItemToOtherPacket)(packet);
                        if (m_recvTransNum < useAquariumItemToOtherPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.USE_AQUARIUM_ITEM_TO_OTHER;
                            m_packetCode = pc;
                            m_recvTransNum = useAquariumItemToOtherPacket.m_transNum;
                            m_resultCode = useAquariumItemToOtherPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.AquariumBox.UpdateItem(useAquariumItemToOtherPacket.m_itemCode, useAquariumItemToOtherPacket.m_quantity);
                            }
                        }
                        break;
                    case PACKET_CODE.POSITION_ITEM:
                        PositionItemPacket positionItemPacket = (PositionItemPacket)(packet);
                        if (m_recvTransNum < positionItemPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.POSITION_ITEM;
                            m_packetCode = pc;
                            m_recvTransNum = positionItemPacket.m_transNum;
                            m_resultCode = positionItemPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // The uint fields are cast back to int, which restores the
                                // negative values that PositionItem sent.
                                m_proxyServer.AquariumBox.UpdatePosObject(positionItemPacket.m_aquaNum, 
                                    positionItemPacket.m_itemSN, (int)positionItemPacket.m_posX,
                                    (int)positionItemPacket.m_posY, (int)positionItemPacket.m_scale, 
                                    (int)positionItemPacket.m_layerAndSeq);
                            }
                        }
                        break;
                    case PACKET_CODE.CHANGE_FISH_STATE:
                        ChangeFishStatePacket changeFishStatePacket = (ChangeFishStatePacket)(packet);
                        if (m_recvTransNum < changeFishStatePacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.CHANGE_FISH_STATE;
                            m_packetCode = pc;
                            m_recvTransNum = changeFishStatePacket.m_transNum;
                            m_resultCode = changeFishStatePacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // A fish with no life left is removed instead of being updated.
                                if (changeFishStatePacket.m_remainedLife == 0)
                                {
                                    m_proxyServer.AquariumBox.DeleteItem(changeFishStatePacket.m_aquaNum, true, changeFishStatePacket.m_fishSN);
                                }
                                else
                                {
                                    m_proxyServer.AquariumBox.UpdateFishState(changeFishStatePacket.m_aquaNum, changeFishStatePacket.m_fishSN, changeFishStatePacket.m_remainedLife, changeFishStatePacket.m_eatenCnt);
                                }
                            }
                        }
                        break;
                    case PACKET_CODE.MOVE_FISH:
                        MoveFishPacket moveFishPacket = (MoveFishPacket)(packet);
                        if (m_recvTransNum < moveFishPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.MOVE_FISH;
                            m_packetCode = pc;
                            m_recvTransNum = moveFishPacket.m_transNum;
                            m_resultCode = moveFishPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.AquariumBox.SetFishAquarium(moveFishPacket.m_srcAquaNum, moveFishPacket.m_fishSN, moveFishPacket.m_dstAquaNum);
                            }
                        }
                        break;
                    case PACKET_CODE.SELL_ITEM_IN_AQUARIUM:
                        SellItemInAquariumPacket sellItemInAquariumPacket = (SellItemInAquariumPacket)(packet);
                        if (m_recvTransNum < sellItemInAquariumPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.SELL_ITEM_IN_AQUARIUM;
                            m_packetCode = pc;
                            m_recvTransNum = sellItemInAquariumPacket.m_transNum;
                            m_resultCode = sellItemInAquariumPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.AquariumBox.DeleteItem(sellItemInAquariumPacket.m_aquaNum, sellItemInAquariumPacket.m_isFish > 0 ? true : false, sellItemInAquariumPacket.m_itemSN);
                            }
                        }
                        break;
                    case PACKET_CODE.GET_STAGE_INFO:
                        GetStageInfoPacket getStageInfoPacket = (GetStageInfoPacket)(packet);
                        if (m_recvTransNum < getStageInfoPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_STAGE_INFO;
                            m_packetCode = pc;
                            m_recvTransNum = getStageInfoPacket.m_transNum;
                            m_resultCode = getStageInfoPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                getStageInfoPacket.m_stageBox.SetServer(m_proxyServer);
                                m_proxyServer.SetStageBox(getStageInfoPacket.m_stageBox);
                            }
                        }
                        break;
                    case PACKET_CODE.GET_STAGE_DETAIL:
                        GetStageDetailPacket getStageDetailPacket = (GetStageDetailPacket)(packet);
                        if (m_recvTransNum < getStageDetailPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_STAGE_DETAIL;
                            m_packetCode = pc;
                            m_recvTransNum = getStageDetailPacket.m_transNum;
                            m_resultCode = getStageDetailPacket.m_resultCode;
                            errParam1 = getStageDetailPacket.m_mapCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.StageBox.SetStage(getStageDetailPacket.m_stage);
                            }
                        }
                        break;
                    case PACKET_CODE.PLAY_SINGLE_RESULT:
                        PlaySingleResultPacket playSingleResultPacket = (PlaySingleResultPacket)(packet);
                        if (m_recvTransNum < playSingleResultPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT;
                            m_packetCode = pc;
                            m_recvTransNum = playSingleResultPacket.m_transNum;
                            m_resultCode = playSingleResultPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.StageBox.UpdateStage(playSingleResultPacket.m_stage, playSingleResultPacket.m_repFishes);
                                m_proxyServer.AquariumBox.AddFishes(playSingleResultPacket.m_caughtfishes);
                            }
                        }
                        break;
                    case PACKET_CODE.PLAY_SINGLE_RECORD:
                        PlaySingleRecordPacket playSingleRecordPacket = (PlaySingleRecordPacket)(packet);
                        if (m_recvTransNum < playSingleRecordPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.PLAY_SINGLE_RECORD;
                            m_packetCode = pc;
                            m_recvTransNum = playSingleRecordPacket.m_transNum;
                            m_resultCode = playSingleRecordPacket.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.CREATE_COIN:
                        CreateCoinPacket createCoinPacket = (CreateCoinPacket)(packet);
                        if (m_recvTransNum < createCoinPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.CREATE_COIN;
                            m_packetCode = pc;
                            m_recvTransNum = createCoinPacket.m_transNum;
                            m_resultCode = createCoinPacket.m_resultCode;
                        }
                        break;
                    case PACKET_CODE.RESURRECT_FISH:
                        ResurrectFishPacket resurrectFishPacket = (ResurrectFishPacket)(packet);
                        if (m_recvTransNum < resurrectFishPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.RESURRECT_FISH;
                            m_packetCode = pc;
                            m_recvTransNum = resurrectFishPacket.m_transNum;
                            m_resultCode = resurrectFishPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // The server's isDeleting echo decides whether the fish is removed
                                // or only gets a new remaining lifetime.
                                if (resurrectFishPacket.m_isDeleting)
                                {
                                    m_proxyServer.AquariumBox.DeleteItem(resurrectFishPacket.m_aquaNum, true, resurrectFishPacket.m_fishSN);
                                }
                                else
                                {
                                    m_proxyServer.AquariumBox.UpdateFishLifeTime(resurrectFishPacket.m_aquaNum, resurrectFishPacket.m_fishSN, resurrectFishPacket.m_remainedLifeTime);
                                }
                            }
                        }
                        break;
                    case PACKET_CODE.GET_MINIGAME_INFO:
                        GetMiniGameInfoPacket getMiniGameInfoPacket = (GetMiniGameInfoPacket)(packet);
                        if (m_recvTransNum < getMiniGameInfoPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_MINIGAME_INFO;
                            m_packetCode = pc;
                            m_recvTransNum = getMiniGameInfoPacket.m_transNum;
                            m_resultCode = getMiniGameInfoPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                getMiniGameInfoPacket.m_miniGameBox.SetServer(m_proxyServer);
                                m_proxyServer.SetMiniGameBox(getMiniGameInfoPacket.m_miniGameBox);
                            }
                        }
                        break;
                    case PACKET_CODE.PLAY_MINIGAME_RESULT:
                        PlayMiniGameResultPacket playMiniGameResultPacket = (PlayMiniGameResultPacket)(packet);
                        if (m_recvTransNum < playMiniGameResultPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.PLAY_MINIGAME_RESULT;
                            m_packetCode = pc;
                            m_recvTransNum = playMiniGameResultPacket.m_transNum;
                            m_resultCode = playMiniGameResultPacket.m_resultCode;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                m_proxyServer.MiniGameBox.SetMiniGame(playMiniGameResultPacket.m_game);
                            }
                        }
                        break;

                    case PACKET_CODE.NOTIFY_POINT_UPDATED:
                        NotifyPointUpdatedPacket notifyPointUpdatedPacket = (NotifyPointUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyPointUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_POINT_UPDATED;
                            m_recvTransNum = notifyPointUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            // The point type and delta go to the listener, while the new total is
                            // written to the matching field on Me. USER_PAID only sets the paid
                            // flag, and unknown types only notify.
                            POINT_TYPE type = (POINT_TYPE)(notifyPointUpdatedPacket.m_type);
                            errParam1 = type;
                            errParam2 = notifyPointUpdatedPacket.m_delta;
                            switch (type)
                            {
                                case POINT_TYPE.USER_POINT_SINGLE:
                                    m_proxyServer.Me.UpdatePointSingle(notifyPointUpdatedPacket.m_total);
                                    break;
                                case POINT_TYPE.USER_POINT_MULTI:
                                    m_proxyServer.Me.UpdatePointMulti(notifyPointUpdatedPacket.m_total);
                                    break;
                                case POINT_TYPE.USER_POINT_AQUA:
                                    m_proxyServer.Me.UpdatePointAqua(notifyPointUpdatedPacket.m_total);
                                    break;
                                case POINT_TYPE.USER_POINT_POPULARITY:
                                    m_proxyServer.Me.UpdatePopularity(notifyPointUpdatedPacket.m_total);
                                    break;
                                case POINT_TYPE.USER_COIN:
                                    m_proxyServer.Me.SetCoin(notifyPointUpdatedPacket.m_total);
                                    break;
                                case POINT_TYPE.USER_PAID:
                                    m_proxyServer.Me.SetIsPaid();
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case PACKET_CODE.NOTIFY_RANK_UPDATED:
                        NotifyRankUpdatedPacket notifyRankUpdatedPacket = (NotifyRankUpdatedPacket)(packet);
                        if (m_recvTransNum < notifyRankUpdatedPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.NOTIFY_RANK_UPDATED;
                            m_recvTransNum = notifyRankUpdatedPacket.m_transNum;
                            m_resultCode = (int)(ERR_CODE.ERR_SUCCESS);
                            isExceptExpired = true;
                            // Only MULTI and SINGLE modes update Me. Any other mode is still
                            // notified with the mode as errParam1.
                            RANK_MODE mode = (RANK_MODE)(notifyRankUpdatedPacket.m_mode);
                            errParam1 = mode;
                            switch (mode)
                            {
                                case RANK_MODE.MULTI:
                                    m_proxyServer.Me.RankMyMulti = notifyRankUpdatedPacket.m_userRank;
                                    m_proxyServer.Me.RankTotalMulti = notifyRankUpdatedPacket.m_totalRank;
                                    break;
                                case RANK_MODE.SINGLE:
                                    m_proxyServer.Me.RankMySingle = notifyRankUpdatedPacket.m_userRank;
                                    m_proxyServer.Me.RankTotalSingle = notifyRankUpdatedPacket.m_totalRank;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case PACKET_CODE.GET_USER_AQUARIUM:
                        GetUserAquariumPacket getUserAquariumPacket = (GetUserAquariumPacket)(packet);
                        if (m_recvTransNum < getUserAquariumPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.GET_USER_AQUARIUM;
                            m_packetCode = pc;
                            m_recvTransNum = getUserAquariumPacket.m_transNum;
                            m_resultCode = getUserAquariumPacket.m_resultCode;
                            errParam1 = getUserAquariumPacket.m_nickname;
                            errParam2 = getUserAquariumPacket.m_aquaNum;
                            if (m_resultCode == (int)ERR_CODE.ERR_SUCCESS)
                            {
                                // On success, errParam1 changes from the nickname to a
                                // UserAquarium built from the reply, and errParam2 changes to the
                                // list of that user's aquarium numbers.
                                errParam1 = new UserAquarium
                                {
                                    UserSN = getUserAquariumPacket.m_userSN,
                                    TypeCode = (USER_TYPE_CODE)getUserAquariumPacket.m_typeCode,
                                    UserID = getUserAquariumPacket.m_userID,
                                    Nickname = getUserAquariumPacket.m_nickname,
                                    PointAqua = getUserAquariumPacket.m_pointAqua,
                                    Aquarium = getUserAquariumPacket.m_aquarium
                                };

                                errParam2 = getUserAquariumPacket.m_aquaNums;
                            }
                        }
                        break;
                    case PACKET_CODE.DO_ACTION:
                        DoActionPacket doActionPacket = (DoActionPacket)(packet);
                        if (m_recvTransNum < doActionPacket.m_transNum)
                        {
                            nec = NOTIFY_EVENT_CODE.DO_ACTION;
                            m_packetCode = pc;
                            m_recvTransNum = doActionPacket.m_transNum;
                            m_resultCode = doActionPacket.m_resultCode;
                            errParam1 = doActionPacket.m_actionId;
                        }
                        break;
                    default:
                        // Unknown packet codes leave nec at NONE, so nothing is released or
                        // notified, and the socket receives ERR_NO_IMPLEMENTATION.
                        ec = ERR_CODE.ERR_NO_IMPLEMENTATION;
                        break;
                }
            }

            if (nec != NOTIFY_EVENT_CODE.NONE)
            {
                if (isExceptExpired == false)
                {
                    // Walks the retry list in send order. Every entry up to and including the
                    // first one with the same event code is signalled, disposed and removed. With
                    // [GET_RECORD, MOVE_ITEM, USE_ITEM] and a MOVE_ITEM reply, the first two go
                    // and USE_ITEM stays. With no match, every entry goes.
                    lock (m_retryPackets)
                    {
                        List<RetryPacket> rps = new List<RetryPacket>();
                        foreach (RetryPacket rp in m_retryPackets)
                        {
                            rp.m_event.Set();
                            rp.m_packet.Dispose();
                            if (rp.m_nec == nec)
                            {
                                // Removing from the list being enumerated is allowed only because
                                // the loop breaks right away, before the enumerator moves on.
                                m_retryPackets.Remove(rp);
                                break;
                            }
                            else
                            {
                                rps.Add(rp);
                                // Entries ahead of the matched one are taken as never answered and
                                // are dropped with only a log line.
                                Log(string.Format("[VRNA] No response. NC={0}", rp.m_nec));
                            }
                        }
                        foreach (RetryPacket rp in rps)
                        {
                            m_retryPackets.Remove(rp);
                        }
                    }
                }
                if (isExceptError == false)
                {
                    // The notification goes through the state machine, which may change state or
                    // hold the event back, for example the first event after a redirected login.
                    OnNotifyHandler(nec, m_resultCode, errParam1, errParam2);
                }
            }

            return ec;
        }
        #endregion

    }
}
