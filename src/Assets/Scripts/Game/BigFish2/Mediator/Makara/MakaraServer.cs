/*
 * Runs one client connection to the Makara server, from the first connect through queued requests,
 * timeout watching, receiving, reconnecting and cleanup. Public request methods build a packet
 * with the next send transaction number and push it onto m_sendingPackets. SendPacketThread drains
 * that queue in order while the state is READY and moves each sent entry to m_retryPackets.
 * WatchPacketThread waits on each entry's event for up to SocketTimeout, and OnRecvPacket sets
 * those events as replies arrive, updates lobby and room data on the proxy, and forwards a
 * notification through OnNotifyHandler. On a network error while joined to the lobby, the state
 * becomes RELOGIN; ConnectThread then resends the cached join, and unanswered packets are queued
 * again. Initialize must be called before any request, and Uninitialize stops the threads and
 * clears all queues.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2.Packet;

namespace ElmeMex.Game.BigFish2 {

    /// <summary>
    /// 서버 관련 클래스
    /// </summary>
    internal class MakaraServer {

        #region members

        /// <summary>
        /// Proxy server 객체
        /// </summary>
        private ProxyServer m_proxyServer;

        /// <summary>
        /// Guards the blocking join resend. SendSyncPacket resets this event and then waits on it.
        /// OnRecvPacket sets it when a JOIN_LOBBY reply arrives while m_isJoinPacketSync is true.
        /// OnErrorHandler also sets it, so a socket error ends the wait early.
        /// </summary>
        private NwiManualResetEvent m_eventSyncPacket = new NwiManualResetEvent(false);

        /// <summary>
        /// Notify handler
        /// </summary>
        private ServerEventHandler m_notifyHandler;

        /// <summary>
        /// Sever log hander
        /// </summary>
        private ServerLogHandler m_logHandler;

        /// <summary>
        /// Socket object
        /// </summary>
        private BigFish2Socket m_socket;
        
        /// <summary>
        /// Object for synchronizing socket access. 
        /// </summary>
        private object m_lockSocket = new object();

        /// <summary>
        /// Held by OnRecvPacket while it decodes one received packet and updates m_recvTransNum,
        /// m_resultCode, m_packetCode and the proxy's room data. It is released before the
        /// retry-queue check and the notification.
        /// </summary>
        private object m_lockMakara = new object();

        /// <summary>
        /// Socket state             (SS_NONE, SS_CONNECTING, SS_READY, SS_RELOGIN)
        /// </summary>
        SOCKET_STATE m_socketState = SOCKET_STATE.NONE;

        /// <summary>
        /// Cached JoinLobbyPacket   (if SS_CONNECTING, SS_RELOGIN send cached packet)
        /// </summary>
        JoinLobbyPacket m_retryJoinPacket = null;

        /// <summary>
        /// When true, a JOIN_LOBBY reply sets m_eventSyncPacket and counts as doSent, so that reply
        /// does not clear entries from m_retryPackets. ConnectThread sets it before resending the
        /// cached join, and JoinLobby clears it for a normal queued join.
        /// </summary>
        bool m_isJoinPacketSync = false;

        /// <summary>
        /// Last receives error code 
        /// </summary>
        uint m_resultCode = (uint)ERR_CODE.ERR_SUCCESS;

        /// <summary>
        /// Last receives packet code
        /// </summary>
        PACKET_CODE m_packetCode;

        /// <summary>
        /// 패킷별 transaction 번호 생성용. sender 기준.
        /// </summary>
        UInt16 m_sendTransNum = 0;

        /// <summary>
        /// 패킷별 transaction 번호 생성용. receiver 기준.
        /// </summary>
        UInt16 m_recvTransNum = 0;

        /// <summary>
        /// 패킷 발신 Queueing용 List
        /// </summary>
        List<RetryPacket> m_sendingPackets = new List<RetryPacket>();

        /// <summary>
        /// 패킷 발신 완료 Queueing용 List
        /// </summary>
        List<RetryPacket> m_retryPackets = new List<RetryPacket>();

        /// <summary>
        /// 소켓, 스레드 등의 리소스를 해제하기 위한 이벤트
        /// </summary>
        NwiManualResetEvent m_eventThreadStop = new NwiManualResetEvent(false);

        /// <summary>
        /// 접속 완료 이벤트
        /// </summary>
        NwiManualResetEvent m_eventConnect = new NwiManualResetEvent(false);

        /// <summary>
        /// 패킷 발신 큐잉 이벤트
        /// </summary>
        NwiAutoResetEvent m_eventSendPacket = new NwiAutoResetEvent(false);

        /// <summary>
        /// 패킷이 등록된 타임아웃 체크 이벤트
        /// </summary>
        NwiAutoResetEvent m_eventWatchPacket = new NwiAutoResetEvent(false);

        /// <summary>
        /// 소켓 에러 이벤트
        /// </summary>
        NwiManualResetEvent m_eventSocketError = new NwiManualResetEvent(false);

        /// <summary>
        /// Thread Keep Alive Stop
        /// </summary>
        NwiManualResetEvent m_eventThreadKAStop = new NwiManualResetEvent(false);
		#endregion

        #region constructors

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public MakaraServer() {
        }
        #endregion

        #region initialization
        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="proxyServer">프록시 인스턴스</param>
        public void Initialize(ProxyServer proxyServer) {
            // Uninitialize signals m_eventThreadStop and clears the queues, transaction counters,
            // cached join and socket left from any earlier session, before the new proxy is
            // stored.
            Uninitialize();
            m_proxyServer   = proxyServer;
            // The stop event has to be cleared again after Uninitialize set it. Otherwise the
            // threads started next would find it signalled at their first WaitAny and exit at
            // once.
            m_eventThreadStop.Reset();
            // Only the watch and send threads start here. The connection and the read thread start
            // later, when SendPacketThread is woken by a queued packet and finds no socket in
            // state NONE.
            StartWatchPacketThread();
            StartSendPacketThread();
        }

        /// <summary>
        /// 종료
        /// </summary>
        public void Uninitialize() {
            // Setting the stop event is index 0 in the WaitAny of the send loop, the watch loop
            // and ConnectThread, so each of them stops waiting and exits.
            m_eventThreadStop.Set();
            // Cleanup releases the events of pending entries, so a watch wait that is still
            // running returns on index 2 instead of waiting for a timeout.
            CleanupResource();
        }

        /// <summary>
        /// 발신 패킷 처리 스레드 시작
        /// </summary>
        private void StartSendPacketThread() {
            // Clears a leftover signal so the new send loop does not make a pass before anything
            // is queued. Queued entries from earlier were already discarded by CleanupResource.
            m_eventSendPacket.Reset();
            new System.Threading.Thread(
                    new System.Threading.ThreadStart(SendPacketThread)) {
                IsBackground = true
            }.Start();
            // Sleep(0) gives up the rest of this time slice so the new thread can be scheduled.
            System.Threading.Thread.Sleep(0);
        }

        /// <summary>
        /// 발신 패킷 타임아웃 감시 스레드 시작
        /// </summary>
        private void StartWatchPacketThread()
        {
            // Cleared for the same reason as the send event: the watcher should wake only after a
            // packet has actually been sent.
            m_eventWatchPacket.Reset();
            new System.Threading.Thread(
                    new System.Threading.ThreadStart(WatchPacketThread))
            {
                IsBackground = true
            }.Start();
            System.Threading.Thread.Sleep(0);
        }

        /// <summary>
        /// Start receiving thread
        /// </summary> 
        private void StartReadPacketThread() {
            // This is called only from ConnectThread, after m_socket has been assigned and its
            // handlers hooked, because ReadPacketThread copies m_socket when it starts.
            new System.Threading.Thread(
                    new System.Threading.ThreadStart(ReadPacketThread)) {
                IsBackground = true
            }.Start();
            System.Threading.Thread.Sleep(0);
        }

        /// <summary>
        /// 노티 핸들러
        /// </summary>
        public ServerEventHandler NotifyHandler {
            // m_notifyHandler is called directly in OnNotifyHandler, with no null test, so it must
            // be set before the first request or connection attempt.
            set { m_notifyHandler = value; }
        }

        /// <summary>
        /// 서버 로그 핸들러
        /// </summary>
        public ServerLogHandler LogHandler {
            // Log tests this handler for null, so logging is optional.
            set { m_logHandler = value; }
        }

        #endregion

        #region thread

        /// <summary>
        /// Connection start thread. 
        /// </summary>
        private void ConnectThread() {
            // EC stays ERR_SUCCESS only when a connection is made and, on the relogin path, the
            // join resend gets a reply. It becomes ERR_NETWORK_DNS after an exception,
            // ERR_NETWORK_CONNECT when the attempts run out, or the result of SendSyncPacket.
            UInt32 EC = (uint)ERR_CODE.ERR_SUCCESS;
            // Three attempts in total. Each waits up to 3000 ms for the callback, and a 5000 ms
            // pause separates them. With nTryCount 3, the count drops to 2, then 1, then 0, so
            // three attempts and two pauses give a worst case of about 19 s.
            Int32 nTryCount = 3;
            Log(String.Format("[MKRA] ConnectThread() : START"));
            // The whole connect and join resend runs under m_lockSocket. KeepAlive,
            // CloseConnection, CloseSocket and the state switch in OnNotifyHandler on other
            // threads block until it ends. A JOIN_LOBBY reply during the resend sets
            // m_eventSyncPacket first and only then waits here in OnNotifyHandler.
            lock (m_lockSocket) {
                // Drops any earlier socket. CloseSocket takes m_lockSocket again, which Monitor
                // allows for the thread that already holds it, and clears ErrHandler so the old
                // socket no longer calls OnErrorHandler.
                CloseSocket();

                while (true) {
                    try {	// Exception by DNS querying failure
                        // Reset before each attempt. ConnectCallback sets this event whether the
                        // connect succeeded or failed, so tempSocket.Connected decides the outcome
                        // afterwards.
                        m_eventConnect.Reset();
                        string addr;
                        int port;
                        System.Net.Sockets.TcpClient tempSocket = new System.Net.Sockets.TcpClient();
                        
                        // Turns off Nagle so small request packets go out at once instead of being
                        // grouped.
                        tempSocket.NoDelay  = true; // Disable Nagle Algorithm

                        // The address and port are read again from the proxy's configuration on
                        // every attempt.
                        addr = m_proxyServer.ServerConfig.GetMakaraInfo().m_ip;
                        port = m_proxyServer.ServerConfig.GetMakaraInfo().m_port;

                        Log(String.Format("[MKRA] ConnectThread({0}, {1}) : Try connecting...", addr, port ));
                        // BeginConnect returns immediately. tempSocket is passed as the async
                        // state so ConnectCallback can call EndConnect on it.
                        tempSocket.BeginConnect(addr, port, ConnectCallback, tempSocket);

                        NwiWaitHandle[] handles = new NwiWaitHandle[2];
                        
                        handles[0]              = m_eventThreadStop;
                        handles[1]              = m_eventConnect;

                        // Index 0 means stop was requested. Index 1 means the callback ran. A 3000
                        // ms timeout also goes to the else branch, where Connected is still false
                        // and the attempt counts as failed.
                        int nIndex = NwiWaitHandle.WaitAny(handles, 3000);

                        if (nIndex == 0) {
                            Log(String.Format("[MKRA] ConnectThread() : m_eventThreadStop signaled"));
                            break;
                        } else {
                            // This check handles both a callback for a refused connection and a
                            // timeout, since neither leaves tempSocket connected.
                            if (tempSocket.Connected) {
                                Log(String.Format("[MKRA] ConnectThread() : Connected"));
                                EC = (uint)ERR_CODE.ERR_SUCCESS;
                                // The wrapper and both handlers are set before the read thread
                                // starts, so the first received packet reaches OnRecvPacket and
                                // read errors reach OnErrorHandler.
                                m_socket = new BigFish2Socket(tempSocket);
                                m_socket.RecvPacketHandler  = new RecvPacketHandler(OnRecvPacket);
                                m_socket.ErrHandler         = new ErrorHandler(OnErrorHandler);

                                // Clears the error flag from the previous connection. If it stayed
                                // set, WatchPacketThread would stop waiting on index 1 right after
                                // every send.
                                m_eventSocketError.Reset();

                                StartReadPacketThread();
                                // Pauses 100 ms after starting the read thread, before any packet
                                // is sent on the new socket below or by the send loop.
                                System.Threading.Thread.Sleep(100);
                                break;
                            } else {
                                Log(String.Format("[MKRA] ConnectThread() : Not connected"));
                            }
                        }
                    } catch (Exception ex) {
                        // Any exception in the attempt, including a failed address lookup raised
                        // by BeginConnect, is logged and still uses up one of the three tries.
                        Log(String.Format("[MKRA] ConnectThread() : Exception={0}", ex.Message));
                        EC = (uint)ERR_CODE.ERR_NETWORK_DNS;
                    }

                    // After the last failed try, EC is overwritten with ERR_NETWORK_CONNECT, even
                    // if that try ended with ERR_NETWORK_DNS.
                    if (--nTryCount <= 0) {
                        EC = (uint)ERR_CODE.ERR_NETWORK_CONNECT;
                        break;
                    } else {
                        // Waits 5000 ms before the next try while still holding m_lockSocket.
                        System.Threading.Thread.Sleep(5000);
                    }
                }

                // Reached after a success, after a stop, or after running out of tries. Only a
                // real connection has both a success code and a socket.
                if (EC == (uint)ERR_CODE.ERR_SUCCESS && m_socket != null) {
                    // The relogin path runs only when OnNotifyHandler started this thread in state
                    // RELOGIN and JoinLobby has cached a join packet. A first connect from state
                    // CONNECTING takes the else branch.
                    if (m_retryJoinPacket != null && 
                        m_socketState == SOCKET_STATE.RELOGIN) {
    
                        Log(String.Format("[MKRA] ConnectThread() : Send Rejoin Packet"));
                        // The resent join carries the last accepted notify transaction number and
                        // sets m_isAlreadyJoined to 1. JoinLobby sends 0 in that field.
                        m_retryJoinPacket.m_recvTransNum  = m_recvTransNum;
                        m_retryJoinPacket.m_isAlreadyJoined = 1;

                        // Resend Cached JoinLobbyPacket
                        m_isJoinPacketSync = true;
                        // Blocks for up to 3000 ms for the JOIN_LOBBY reply. The state stays
                        // RELOGIN here, and OnNotifyHandler switches it to READY and requeues old
                        // packets once this lock is released.
                        EC = SendSyncPacket(m_socket, m_retryJoinPacket, 3000);

                    } else {
                        // First connect. The packets that triggered it are still in
                        // m_sendingPackets, because the send loop broke out when m_socket was
                        // null, so waking the sender sends them now.
                        m_socketState = SOCKET_STATE.READY;
                        m_eventSendPacket.Set();
                    } 
                }
                
                // Any failure, including a stop request or a timed-out join resend, resets the
                // state to NONE so the next queued packet starts a new ConnectThread.
                if (EC != (uint)ERR_CODE.ERR_SUCCESS) {
                    m_socketState = SOCKET_STATE.NONE;	// To make next connect try
                }
            }

            // Reported after the lock is released. With the state now NONE, OnNotifyHandler takes
            // the disconnect path: it fails every pending entry with EC, cleans up and clears the
            // lobby flag.
            if ((ERR_CODE)EC != ERR_CODE.ERR_SUCCESS) {
                OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, EC, null, null);
            }
            // Logs the final error code and socket state when the connect thread ends.
            Log(String.Format("[MKRA] ConnectThread() : END (EC={0}, SS={1})", EC, m_socketState));
        }

        /// <summary>
        /// 발신 패킷 처리 스레드
        /// </summary>
        private void SendPacketThread() {
            // The loop ends on the stop event or on an unexpected WaitAny result. It can also send
            // keep-alive packets while idle.
            Log(String.Format("[MKRA] SendPacketThread() : START"));

            bool finish = false;

            // Index 0 is the stop request and index 1 is the send signal. The switch below depends
            // on this order.
            NwiWaitHandle[] handles = new NwiWaitHandle[2];
            handles[0]              = m_eventThreadStop;
            handles[1]              = m_eventSendPacket;

            while (!finish) {
                int nIndex = 0;
                Log(String.Format("[MKRA] SendPacketThread() : Before WaitAny"));
                // KeepAliveInterval 0 waits with no timeout, so no keep-alive is sent. Otherwise
                // each wake restarts the interval, so a keep-alive goes out only after a full idle
                // interval with no send signal.
                if (m_proxyServer.KeepAliveInterval == 0) {
                    nIndex = NwiWaitHandle.WaitAny(handles);
                } else {
                    nIndex = NwiWaitHandle.WaitAny(handles, (int)m_proxyServer.KeepAliveInterval);
                }
                Log(String.Format("[MKRA] SendPacketThread() : After WaitAny : index={0}", nIndex));

                // Index 0 stops, 1 sends queued packets, and WaitTimeout sends a keep-alive. Any
                // other value ends the thread with an error notice.
                switch(nIndex) {
                    case 0:
                        finish = true;
                        break;
                    case 1:
                        // While a connect or relogin runs, the wake is ignored and the packets
                        // stay queued. ConnectThread or OnNotifyHandler sets m_eventSendPacket
                        // again once the state is READY.
                        if (m_socketState == SOCKET_STATE.CONNECTING ||
                            m_socketState == SOCKET_STATE.RELOGIN) {
                            Log(String.Format("[MKRA] SendPacketThread() : SS={0}", m_socketState ));
                            break;
                        }

                        // The socket test and the start of ConnectThread run under m_lockSocket,
                        // so they cannot overlap a connect already holding that lock.
                        lock (m_lockSocket) {
                            if (m_socket == null) {
                                // A connect is started only from state NONE. Setting CONNECTING
                                // first makes later wakes return at the check above instead of
                                // starting a second connect thread.
                                if (m_socketState == SOCKET_STATE.NONE) {
                                    m_socketState = SOCKET_STATE.CONNECTING;

                                    new System.Threading.Thread(
                                        new System.Threading.ThreadStart(ConnectThread)) {
                                            IsBackground = true
                                    }.Start();
                                }
                                // This break leaves the switch. The queued packets wait until
                                // ConnectThread sets READY and signals this loop again.
                                break;
                            }
                        }

                        // Drains while READY. If another thread switches the state to RELOGIN, the
                        // loop stops after the current packet and the rest stays queued.
                        while (m_socketState == SOCKET_STATE.READY) {
                            RetryPacket rp      = null;

                            // PushPacketInQueue and OnNotifyHandler change this list from other
                            // threads under the same lock.
                            lock (m_sendingPackets) {
                                if (m_sendingPackets.Count == 0) {
                                    Log(String.Format("[MKRA] SendPacketThread() : m_sendingPackets.Count == 0"));
                                    break;
                                }

                                // Takes the head of the list. Remove drops the first match, which
                                // is index 0, so requests go out in the order they were queued.
                                rp = m_sendingPackets[0];
                                m_sendingPackets.Remove(rp);        // FIFO
                            }

                            // Send packet. Because Socket throws exception at sending already disposed packet. (sometimes)
                            CloneableSmartPacket clonePacket = (CloneableSmartPacket)rp.m_packet.Clone();
                            // The original entry is reset and moved to m_retryPackets before the
                            // send, so a fast reply in OnRecvPacket already finds it there. The
                            // original is kept so it can be requeued after a relogin.
                            lock (m_retryPackets) {
                                rp.m_event.Reset();
                                m_retryPackets.Add(rp);             // Push sended packet to queue.
                            }

                            try {   // Serialization exception
                                // Wakes the watcher before the send so it starts timing the
                                // entries that are now outstanding.
                                m_eventWatchPacket.Set();
                                // Only the clone goes to the socket, and the finally block
                                // disposes it whatever the outcome.
                                m_socket.SendPacket(clonePacket);
                                Log(String.Format("[MKRA] SendPacketThread() : Called SendPacket(). NC={0}", rp.m_nec));
                            } catch (Exception ex) {
                                Log(String.Format("[MKRA] SendPacketThread() : Exception while Sendpacket() : {0}", ex.Message));
                                // On a send exception the drain stops. The failed entry stays in
                                // m_retryPackets for the watcher to time out, and later entries
                                // stay queued until the next signal.
                                break;
                            } finally {
                                clonePacket.Dispose();
                            }
                        }

                        break;
                    // Reached only when KeepAliveInterval is nonzero and no send signal arrived
                    // within that many milliseconds.
                    case System.Threading.WaitHandle.WaitTimeout:
                        // KeepAlive sends only in state READY with a socket, so idle periods while
                        // disconnected send nothing.
                        KeepAlive();
                        Log(String.Format("[MKRA] SendPacketThread() : Called KeepAlive(). "));
                        break;
                    default:
                        // An unexpected wait result ends this thread and reports
                        // MKRA_SEND_PACKET_THREAD through OnNotifyHandler.
                        finish = true;
                        OnNotifyHandler(NOTIFY_EVENT_CODE.MKRA_SEND_PACKET_THREAD, (uint)ERR_CODE.ERR_INVALIDE_THREAD_EVENT, null, null);
                        break;
                }
            }

            Log(String.Format("[MKRA] SendPacketThread() : END"));
        }

        /// <summary>
        /// 패킷 전송 타임아웃 감시 스레드
        /// </summary>
        private void WatchPacketThread()
        {
            // Watches only the oldest outstanding entry at a time. Each send sets
            // m_eventWatchPacket and wakes this loop.
            Log(String.Format("[MKRA] WatchPacketThread() : START"));

            bool finish = false;

            NwiWaitHandle[] handles = new NwiWaitHandle[2];
            handles[0] = m_eventThreadStop;
            handles[1] = m_eventWatchPacket;

            while (!finish)
            {
                Log(String.Format("[MKRA] WatchPacketThread() : Before WaitAny(handles)"));
                // Waits with no timeout. Once woken, it works through m_retryPackets until the
                // list is empty, an error occurs, or a timeout is reported.
                int nIndex = NwiWaitHandle.WaitAny(handles);
                Log(String.Format("[MKRA] WatchPacketThread() : After WaitAny(handles) : index={0}", nIndex));
               
                switch (nIndex)
                {
                    case 0:
                        finish = true;
                        break;
                    case 1:
                        // Each pass looks at the head of m_retryPackets: it removes the head if
                        // already answered, or else waits on the head's event.
                        while (true)
                        {
                            RetryPacket rp = null;
                            // A new array is built on each pass because slot 2 holds the event of
                            // the current head entry.
                            NwiWaitHandle[] handles2 = new NwiWaitHandle[3];
                            handles2[0] = m_eventThreadStop;
                            handles2[1] = m_eventSocketError;

                            // 처리 완료된 packet은 m_retryQueue에서 삭제해준다.
                            lock (m_retryPackets) 
                            {
                                // An empty list ends the inner loop. This break leaves
                                // while(true), and the switch then breaks at the end of case 1.
                                if (m_retryPackets.Count == 0) 
                                {
                                    Log(String.Format("[MKRA] WatchPacketThread() : m_retryPackets.Count == 0"));
                                    break;
                                }
                                rp = m_retryPackets[0];
                                // WaitOne(0) only polls. A head already set by OnRecvPacket or
                                // CleanupResource is disposed and dropped, and continue moves to
                                // the next head.
                                if (rp.m_event.WaitOne(0)) 
                                {
                                    rp.m_packet.Dispose();
                                    m_retryPackets.Remove(rp);
                                    Log(String.Format("[MKRA] WatchPacketThread() : rp.m_event signaled : {0}", rp.m_nec));
                                    continue;
                                }
                                // The head entry stays in the list while this thread waits on its
                                // event outside the lock.
                                handles2[2] = rp.m_event;
                            }

                            Log(String.Format("[MKRA] WatchPacketThread() : Before WaitAny(handles2) : {0}", rp.m_nec));
                            // Waits up to SocketTimeout ms for a stop request, a socket error, or
                            // the head's event. Other entries are not timed until the head is
                            // settled.
                            int nIndex2 = NwiWaitHandle.WaitAny(handles2, m_proxyServer.SocketTimeout );
                            Log(String.Format("[MKRA] WatchPacketThread() : After WaitAny(handles2) : index2={0}, {1}", nIndex2, rp.m_nec));

                            // A stop request during the wait ends both loops and the thread.
                            if (nIndex2 == 0) 
                            {
                                finish = true;
                                break;
                            }
                            else if (nIndex2 == 1) 
                            {
                                // A socket error stops watching without reporting a timeout. The
                                // disconnect or relogin is reported through OnErrorHandler and
                                // OnNotifyHandler instead.
                                break;
                            }
                            else if (nIndex2 == 2) 
                            {
                                // The head was answered. The next pass finds it signalled in the
                                // WaitOne(0) poll and removes it.
                                continue;
                            }
                            else
                            {
                                // Timeout: the head's own code is reported with
                                // ERR_NETWORK_TIMEOUT, and the entry is not removed. In READY
                                // while joined, OnNotifyHandler turns this into a relogin; in
                                // CONNECTING or RELOGIN it is ignored.
                                OnNotifyHandler(rp.m_nec, (uint)ERR_CODE.ERR_NETWORK_TIMEOUT, null, null);
                                break;
                            }
                        }
                        // Leaves case 1. The watcher sleeps until the next send wakes it.
                        break;
                    default:
                        // An unexpected wait result ends this thread and reports
                        // MKRA_WATCH_PACKET_THREAD.
                        finish = true;
                        OnNotifyHandler(NOTIFY_EVENT_CODE.MKRA_WATCH_PACKET_THREAD, (uint)ERR_CODE.ERR_INVALIDE_WATCH_THREAD_EVENT, null, null);
                        break;
                }
            }
            Log(String.Format("[MKRA] WatchSocketEvent() : END"));
        }

        /// <summary>
        /// Receiving loop thread
        /// </summary>
        private void ReadPacketThread() {
            // Each connection gets its own read thread, which reads the socket copied into a local
            // when the thread starts.
            Log("[MKRA] ReadPacketThread() : START");
            // Trigger while loop first time. 
            BigFish2Socket socket = m_socket;
            // Received packets reach OnRecvPacket through the RecvPacketHandler that ConnectThread
            // set on this socket.
            try {
                ERR_CODE returnValue = socket.TriggerReading(); // OnReadCompleted() 포함 동기적

                // A failed start of reading ends the thread without any call to OnErrorHandler
                // from here.
                if (returnValue == ERR_CODE.ERR_SUCCESS) {
                    while (true) {
                        // Passes socket.ReadByte back to OnReadCompleted on each pass. Any result
                        // other than ERR_SUCCESS ends the loop.
                        returnValue = socket.OnReadCompleted(socket.ReadByte);

                        if (returnValue != ERR_CODE.ERR_SUCCESS) {
                            // A failed read result is only logged here. OnErrorHandler is called
                            // from this thread only after an exception.
                            Log(String.Format("[MKRA] ReadPacketThread() : while() break. EC={0}", returnValue));
                            break; 
                        }
                    }
                } 
            } catch (Exception ex) {
                Log(String.Format("[MKRA] ReadPacketThread() : Exception={0}", ex.Message));
                // An exception is reported only if this thread's socket is still the current one.
                // A reader for a socket that was closed or replaced, with m_socket set to null or
                // to a newer socket, ends silently.
                if (socket == m_socket) {
                    OnErrorHandler(ERR_CODE.ERR_NETWORK_CANT_RECEIVE);
                }
            }

            Log("[MKRA] ReadPacketThread() : END");
        }
        #endregion thread
		#region public APIs

        /// <summary>
        /// 방에 입장한다.
        /// </summary>
        /// <param name="sessionId">방에 입장하여 얻은 세션아이디</param>
        /// <param name="userSN">방에 입장하는 유저SN</param>
        public void JoinLobby(UInt64 sessionId, UInt32 userSN) {
            // The same code is stored in the queued entry, so the JOIN_LOBBY reply and any timeout
            // or failure are matched to it.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.JOIN_LOBBY;

            // 6-1 방에 입장한다.
            JoinLobbyPacket packet  = new JoinLobbyPacket();
            // Increments the 16-bit counter first and uses the new value. For example, if
            // m_sendTransNum is 4, the packet gets 5 and the field becomes 5. After 65535 the cast
            // wraps to 0. Every request method numbers its packet this way.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_sessionId      = sessionId;
            packet.m_userSN         = userSN;
            // A normal join sends 0 in this field. ConnectThread sets 1 on the cached copy when it
            // resends the join.
            packet.m_isAlreadyJoined = 0;
            // The cached clone is replaced under m_lockSocket because ConnectThread reads it under
            // that lock. The previous clone is disposed first.
            lock (m_lockSocket) {
                if (m_retryJoinPacket != null) {
                    m_retryJoinPacket.Dispose();
                }
                m_retryJoinPacket   = (JoinLobbyPacket)packet.Clone();
            }
            
            // This join goes through the queue, and its reply is matched through m_retryPackets
            // rather than waited on.
            m_isJoinPacketSync  = false;
            // The queue takes ownership of the packet. The cached clone is a separate object that
            // only the relogin path uses.
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 로비에서 나간다.
        /// </summary>
        public void LeaveLobby() {
            // A successful LEAVE_LOBBY reply clears the proxy's joined flag in OnRecvPacket. After
            // that, network errors no longer start a relogin.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.LEAVE_LOBBY;

            // 6-21 로비에서 나간다.
            LeaveLobbyPacket packet = new LeaveLobbyPacket();
            // Takes the next send transaction number as in JoinLobby. The value is written
            // straight into the packet.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 방을 만든다.
        /// </summary>
        /// <param name="leagueId">리그 방 ID (Level:1~5, Cup:10,11)</param>
        /// <param name="mapCode">방 지도코드</param>
        /// <param name="cntMember">방 인원설정 (5명, 10명)</param>
        /// <param name="makerSN">방을 만든 유저 SN</param>
        public void MakeRoom(Byte leagueId, UInt32 mapCode, Byte cntMember, UInt32 makerSN) {
            // The MAKE_ROOM reply copies its result code into m_resultCode and is forwarded with
            // no parameters.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.MAKE_ROOM;

            // 6-2 방을 만든다.
            MakeRoomPacket packet   = new MakeRoomPacket();
            // This counter is read and incremented on the caller's thread with no lock.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_leagueId       = leagueId;
            packet.m_mapCode        = mapCode;
            packet.m_cntMember      = cntMember;
            packet.m_makerSN        = makerSN;
            // Returns at once. The result arrives later through the notify handler as MAKE_ROOM,
            // or as a timeout or disconnect error for this code.
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 방을 찾는다.
        /// </summary>
        /// <param name="friendSN">초대한 친구 SN (친구 선택적으로 매칭시 자신의 SN, 일반적 랜덤 매칭시 0)</param>
        /// <param name="leagueId">리그 방 ID (Level:1~5, Cup:10,11)</param>
        /// <param name="mapCode">방 지도코드</param>
        /// <param name="cntMember">방 인원설정 (5명, 10명)</param>
        public void FindRoom(UInt32 friendSN, Byte leagueId, UInt32 mapCode, Byte cntMember) {
            // The reply is handled like MAKE_ROOM. Room details arrive separately through the
            // NOTIFY_USER_ENTERED_ROOM notification.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.FIND_ROOM;

            // 6-3 방을 찾는다.
            FindRoomPacket packet   = new FindRoomPacket();
            // Takes the next send transaction number as in JoinLobby.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_friendSN       = friendSN;
            packet.m_leagueId       = leagueId;
            packet.m_mapCode        = mapCode;
            packet.m_cntMember      = cntMember;
            PushPacketInQueue(code, packet);
        }
        
        /// <summary>
        /// 방에서 나간다.
        /// </summary>
        public void ExitRoom() {
            // The EXIT_ROOM reply is forwarded with the server's result code and no parameters.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.EXIT_ROOM;

            // 6-4 방에서 나간다.
            ExitRoomPacket packet   = new ExitRoomPacket();
            // Takes the next send transaction number as in JoinLobby.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 방에서 레디 상태를 설정한다.
        /// </summary>
        /// <param name="isReady">true:ready, false:not ready</param>
        public void SetReady(Boolean isReady) {
            // On a successful SET_READY reply, OnRecvPacket marks the local user ready with the
            // flag echoed back in the reply.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.SET_READY;

            // 6-5 방에서 레디 상태를 설정한다.
            SetReadyPacket packet   = new SetReadyPacket();
            // The flag is sent as given. The room's member state changes only when the reply
            // succeeds.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_isReady        = isReady;
            PushPacketInQueue(code, packet);
        }
        
        /// <summary>
        /// 방에서 시그널을 보낸다.
        /// </summary>
        public void SignalOthers() {
            // On a successful SIGNAL_OTHERS reply, OnRecvPacket marks the local user as signalled
            // in the room.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.SIGNAL_OTHERS;

            // 6-8 방에서 시그널을 보낸다.
            SignalOthersPacket packet   = new SignalOthersPacket();
            // Takes the next send transaction number as in JoinLobby.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 멀티게임의 시작을 알린다.
        /// </summary>
        public void PlayMultiStart() {
            // The PLAY_MULTI_START reply is forwarded with the server's result code and no
            // parameters.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.PLAY_MULTI_START;

            // 6-11 멀티게임의 시작을 알린다.
            PlayMultiStartPacket packet = new PlayMultiStartPacket();
            // Takes the next send transaction number as in JoinLobby.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            PushPacketInQueue(code, packet);
        }
        
        /// <summary>
        /// 멀티게임의 끝을 알린다.
        /// </summary>
        /// <param name="isFailed">게임 실패 확인 (0:성공, 1:실패)</param>
        /// <param name="fish">잡은 물고기</param>
        /// <param name="perfectBonus">퍼펙트 Combo 누적 획득점수</param>
        /// <param name="controlBonus">컨트롤 보너스 누적 획득점수</param>
        public void PlayMultiEnd(Boolean isFailed, CaughtFishInMulti fish, UInt32 perfectBonus, UInt32 controlBonus) {
            // On a successful PLAY_MULTI_END reply, the server's score delta is added to the local
            // user's score, and that delta is passed as param2.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.PLAY_MULTI_END;

            // 6-12 멀티게임의 끝을 알린다.
            PlayMultiEndPacket packet= new PlayMultiEndPacket();
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_isFailed       = isFailed;
            // The fish object is stored by reference in the packet, which stays queued until it is
            // sent and answered.
            packet.m_fish           = fish;
            packet.m_perfectBonus   = perfectBonus;
            packet.m_controlBonus   = controlBonus;
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 게임속의 아이템 사용을 서버에 알린다.
        /// </summary>
        /// <param name="itemType">아이템의 종류 (0:조류 바꾸기, 1:한마리 더, 2:F폭탄, 3:속삭임)</param>
        public void PlayMultiItem(byte itemType) {
            // The PLAY_MULTI_ITEM reply passes the local user's SN and the echoed item type to the
            // notify handler.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.PLAY_MULTI_ITEM;

            // 6-15 멀티게임 적용된(몇초 후에 사용되는) 아이템을 서버에 알린다.
            PlayMultiItemPacket packet = new PlayMultiItemPacket();
            // Takes the next send transaction number as in JoinLobby.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_itemType       = itemType;
            PushPacketInQueue(code, packet);
        }
        
        /// <summary>
        /// 게임 전의 아이템 획득여부를 서버에 알린다.
        /// </summary>
        /// <param name="itemType">아이템의 종류 (0:조류 바꾸기, 1:한마리 더, 2:F폭탄, 3:속삭임)</param>
        /// <param name="isAcquired">true:획득, false:획득포기</param>
        public void AcquireMultiItem(Byte itemType, bool isAcquired) {
            // The ACQUIRE_MULTI_ITEM reply is forwarded with the server's result code only.
            NOTIFY_EVENT_CODE code  = NOTIFY_EVENT_CODE.ACQUIRE_MULTI_ITEM;

            // 6-16 획득한 아이템을 서버에 알린다.
            AcquireMultiItemPacket packet   = new AcquireMultiItemPacket();
            // Takes the next send transaction number as in JoinLobby.
            packet.m_transNum       = m_sendTransNum = (ushort)(m_sendTransNum + 1); 
            packet.m_itemType       = itemType;
            packet.m_isAcquired     = isAcquired;
            PushPacketInQueue(code, packet);
        }

        /// <summary>
        /// 서버와의 접속을 테스트하기 위한 API
        /// </summary>
        /// <param name="time">기다릴 시간(밀리초)</param>
        internal void TestConn(uint time) {
            // Closes the socket without changing m_socketState. It then blocks the caller for the
            // given milliseconds and reports ERR_NETWORK_CANT_RECEIVE. In READY while joined, that
            // starts a relogin; otherwise pending entries are failed and everything is cleaned up.
            CloseSocket();
            System.Threading.Thread.Sleep((int)time);
            OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, (uint)ERR_CODE.ERR_NETWORK_CANT_RECEIVE, null, null);
        }

        /// <summary>
        /// Keep Alive 패킷을 보낸다.
        /// </summary>
        /// <returns>Error code</returns>
        internal UInt32 KeepAlive() {
            // Returns ERR_NETWORK_CONNECT only when the state is READY but no socket exists. Any
            // other state returns ERR_SUCCESS without sending.
            UInt32 EC = (uint)ERR_CODE.ERR_SUCCESS;
            // Sends directly on the socket under m_lockSocket and bypasses both queues, so the
            // watcher never times a keep-alive.
            lock (m_lockSocket) {
                if (m_socketState == SOCKET_STATE.READY ) {
                    KeepAlivePacket packet = new KeepAlivePacket();

                    if (m_socket == null) {
                        EC = (uint)ERR_CODE.ERR_NETWORK_CONNECT;
                    } else if (EC == (uint)ERR_CODE.ERR_SUCCESS ) {
                        m_socket.SendPacket(packet);
                    }
                    // The packet is disposed right after the send, whether or not it was sent.
                    packet.Dispose();
                }
            }
            return EC;
        }

        /// <summary>
        /// Close 패킷을 보낸다.
        /// </summary>
        /// <returns>Error code</returns>
        internal UInt32 CloseConnection() {
            // Same pattern as KeepAlive: a direct send under m_lockSocket, only in READY, with
            // ERR_NETWORK_CONNECT when the socket is missing.
            UInt32 EC = (uint)ERR_CODE.ERR_SUCCESS;
            lock (m_lockSocket) {
                    if (m_socketState == SOCKET_STATE.READY ) {
                    CloseConnectionPacket packet = new CloseConnectionPacket();
                        
                    if (m_socket == null) {
                        EC = (uint)ERR_CODE.ERR_NETWORK_CONNECT;
                    } else if (EC == (uint)ERR_CODE.ERR_SUCCESS ) {
                        // Sending this packet changes neither the state nor the socket. Closing is
                        // left to the server or to a later CloseSocket.
                        m_socket.SendPacket(packet);
                    }
                    packet.Dispose();
                }
            }
            return EC;
        }
        #endregion public APIs

        #region socket

        /// <summary>
        /// Called when TCP connection completed.
        /// </summary>
        /// <param name="ar"></param>
        private void ConnectCallback(IAsyncResult ar) {
            // The event is set before EndConnect, so ConnectThread wakes even if EndConnect
            // throws. The swallowed exception leaves Connected false, which ConnectThread treats
            // as a failed try.
            m_eventConnect.Set();
            try {
                TcpClient internalSocket = (TcpClient)ar.AsyncState;
                internalSocket.EndConnect(ar);
            } catch (Exception) {
            } 
        }

        /// <summary>
        /// Safe to call when no socket exists. Callers already holding m_lockSocket take it again
        /// on the same thread.
        /// </summary>
        private void CloseSocket() {
            lock (m_lockSocket) {
                if (m_socket != null) {
                    // The error handler is cleared before Close, so the socket being closed no
                    // longer calls OnErrorHandler.
                    m_socket.ErrHandler = null;
                    m_socket.Close();
                    m_socket = null;
                }
            }
        }
        #endregion socket

        #region resource

        /// <summary>
        /// 리소스 초기화
        /// </summary>
        private void CleanupResource() {
            // Both transaction counters go back to 0, so the next session's first request gets 1,
            // and any notification above 0 passes the receive check.
            m_sendTransNum    = 0;
            m_recvTransNum    = 0;

            // Setting each entry's event releases a watcher waiting on it, on index 2, before the
            // packets are disposed and the list is cleared.
            lock (m_retryPackets) {
                foreach (RetryPacket rp in m_retryPackets) {
                    rp.m_event.Set();
                    rp.m_packet.Dispose();
                }
                m_retryPackets.Clear();
            }

            // Entries that were never sent have their packets disposed. Their events are not set,
            // since the watcher never waits on them.
            lock (m_sendingPackets) {
                foreach (RetryPacket rp in m_sendingPackets) {
                    rp.m_packet.Dispose();
                }
                m_sendingPackets.Clear();
            }

            // The state goes back to NONE, so the next queued request starts a fresh connect.
            lock (m_lockSocket) {
                m_socketState = SOCKET_STATE.NONE;
                if (m_retryJoinPacket != null) {
                    // Drops the cached join, so after cleanup no relogin is possible until
                    // JoinLobby runs again.
                    m_retryJoinPacket.Dispose();
                    m_retryJoinPacket = null;
                }
                // CloseSocket tests for null again and takes the same lock again on this thread.
                if (m_socket != null) {
                    CloseSocket();
                }
            }
        }
        #endregion resource

        #region packet

        /// <summary>
        /// Queue pushing to packet sending thread.
        /// </summary>
        /// <param name="code">New packet's code.</param>
        /// <param name="packet">Packet to be pushed.</param>
        private void PushPacketInQueue(NOTIFY_EVENT_CODE code, CloneableSmartPacket packet) {
            // From here the queue owns the packet. The watcher, OnRecvPacket or CleanupResource
            // disposes it later, while the send loop sends only clones.
            lock (m_sendingPackets) {
                RetryPacket rp      = new RetryPacket();
                rp.m_nec            = code;
                rp.m_packet         = packet;
                m_sendingPackets.Add(rp);
            }
            // Set outside the list lock. If the state is not READY, the send loop either starts a
            // connect or leaves the entry queued.
            m_eventSendPacket.Set();
            Log(String.Format("[MKRA] m_eventSendPacket.Set() : NC={0}", code));
        }

        /// <summary>
        /// Sends packet with blocking. (Synchronous)
        /// </summary>
        /// <param name="socket">Target socket</param>
        /// <param name="packet">Packet to be sent</param>
        /// <param name="timeout">Timeout in ms.(milliseconds)</param>
        /// <returns>Error Code</returns>
        private UInt32 SendSyncPacket(BigFish2Socket socket, SmartPacket packet, int timeout) {
            // Sends directly and bypasses both queues and the watcher. Only ConnectThread uses
            // this, for the join resend.
            UInt32 EC = (uint)ERR_CODE.ERR_SUCCESS;

            // Reset before the send, so an earlier signal cannot satisfy this wait.
            m_eventSyncPacket.Reset();
            socket.SendPacket(packet);
            // Returns ERR_NETWORK_TIMEOUT after timeout ms with no signal. When OnErrorHandler
            // sets the event, the wait returns true, EC stays ERR_SUCCESS, and the error is
            // reported separately through OnNotifyHandler.
            if (!m_eventSyncPacket.WaitOne(timeout)) {
                EC = (uint)ERR_CODE.ERR_NETWORK_TIMEOUT;
            }

            return EC;
        }
        #endregion packet
		#region event handler

        /// <summary>
        /// 소켓 에러 핸들러
        /// </summary>
        /// <param name="errCode">발생한 에러코드</param>
        private void OnErrorHandler(ERR_CODE errCode) {
            // Holds the socket's error message, which is passed to OnNotifyHandler as param1.
            string errMsg = null;
            // Both events are set first: this one ends a SendSyncPacket wait early, and
            // m_eventSocketError makes the watcher stop waiting.
            m_eventSyncPacket.Set();
			
			m_eventSocketError.Set();
            // The message is read under the lock because ConnectThread or CloseSocket may replace
            // or clear m_socket at the same time.
            lock (m_lockSocket) {
                if (m_socket != null) {
                    errMsg = m_socket.ErrorMessage;
                }
            }

            // Every socket error is reported as DISCONNECT_FROM_SERVER with the error code.
            // OnNotifyHandler then decides between relogin, ignoring it, and a full disconnect.
            OnNotifyHandler(NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER, (uint)errCode, errMsg, null);
        }

        // 서버 로그 핸들러
        public void Log(string msg) {
            // With no handler set, log messages are dropped.
            if (m_logHandler != null ) {
                m_logHandler(msg);
            }
        }

        /// <summary>
        /// 노티 핸들러 호출
        /// </summary>
        /// <param name="code">처리요청된 동작코드</param>
        /// <param name="errCode">발생한 에러코드</param>
        /// <param name="param1">참조 객체 1</param>
        /// <param name="param2">참조 객체 2</param>
        private void OnNotifyHandler(NOTIFY_EVENT_CODE code, UInt32 errCode, Object param1, Object param2) {
            // For disconnects, param1 is the error message, so it is logged as well.
            if (code == NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER) {
                Log(String.Format("[MKRA] OnNotifyHandler() : NC={0}, EC={1}, SS={2}, EM={3}",
                                code, errCode, m_socketState, param1));
            } else {
                Log(String.Format("[MKRA] OnNotifyHandler() : NC={0}, EC={1}, SS={2}", 
                                code, errCode, m_socketState));
            }

            // The state decision runs under m_lockSocket. This blocks while ConnectThread holds
            // the lock for a connect or a join resend.
            lock (m_lockSocket) {
                switch (m_socketState) {
                // In READY, a receive, send or timeout error while joined starts a relogin.
                // ERR_INVALIDE_SOCKET is dropped, and everything else is forwarded.
                case SOCKET_STATE.READY:
                    if (m_proxyServer.IsJoinedLobby) {
                        if (errCode == (uint)ERR_CODE.ERR_NETWORK_CANT_RECEIVE ||
                            errCode == (uint)ERR_CODE.ERR_NETWORK_CANT_SEND ||
                            errCode == (uint)ERR_CODE.ERR_NETWORK_TIMEOUT) 
                        {
                            // For example, a MAKE_ROOM timeout from the watcher while joined sets
                            // RELOGIN and starts ConnectThread. Nothing is forwarded, and
                            // MAKE_ROOM stays in m_retryPackets to be requeued.
                            m_socketState = SOCKET_STATE.RELOGIN;
                            new System.Threading.Thread(
                                new System.Threading.ThreadStart(ConnectThread)) {
                                    IsBackground = true
                            }.Start();
                            return;
                        }
                    }
                    // An invalid-socket code in READY outside the relogin case is dropped without
                    // a notification.
                    if (errCode == (uint)ERR_CODE.ERR_INVALIDE_SOCKET) {
                        return;
                    }
                    break;
                // While connecting, invalid-socket and timeout codes are dropped, because
                // ConnectThread reports its own outcome.
                case SOCKET_STATE.CONNECTING:
                    if (errCode == (uint)ERR_CODE.ERR_INVALIDE_SOCKET ||
                        errCode == (uint)ERR_CODE.ERR_NETWORK_TIMEOUT ) {
                        return;
                    }
                    break;
                // During relogin, invalid-socket and timeout codes are dropped, since
                // ConnectThread reports a failed resend itself.
                case SOCKET_STATE.RELOGIN:
                    if (errCode == (uint)ERR_CODE.ERR_INVALIDE_SOCKET ||
                        errCode == (uint)ERR_CODE.ERR_NETWORK_TIMEOUT) {
                        return;
                    }       
                    // Serve Resend Cached JoinLobbyPacket
                    if (errCode == (uint)ERR_CODE.ERR_SUCCESS) {
                        if (code == NOTIFY_EVENT_CODE.JOIN_LOBBY) {
                            // Move m_retryPackets to m_sendingPackets to make resend of old packets.
                            List<RetryPacket> retry = new List<RetryPacket>();
                            // Unanswered entries are moved out in their original order.
                            // OnRecvPacket left them in place, because the resent join counted as
                            // doSent.
                            lock (m_retryPackets) {
                                foreach (RetryPacket packet in m_retryPackets) {
                                    retry.Add(packet);
                                }
                                m_retryPackets.Clear();
                            }
                            lock (m_sendingPackets) {
                                // The old entries go ahead of newer ones. For example, retry [A,
                                // B] and sending [C] become sending [A, B, C].
                                m_sendingPackets.InsertRange(0, retry);
                            }

                            // READY plus the send signal makes SendPacketThread send the requeued
                            // and new packets in order.
                            m_socketState = SOCKET_STATE.READY;
                            m_eventSendPacket.Set();
                            return;
                        }
                    } else {
                        if (code == NOTIFY_EVENT_CODE.JOIN_LOBBY) {
                            // A failed join during relogin becomes a disconnect, so every pending
                            // request is failed with that error.
                            code = NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER;
                        }
                    }
                    break;
                case SOCKET_STATE.NONE:
                    // NONE changes nothing here, so any code, including a disconnect, is forwarded
                    // below.
                    break;
                }
            }

            // A disconnect fails each pending request under its own code with the same error,
            // first the sent entries and then the unsent ones. The handler runs while each list
            // lock is held.
            if (code == NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER) {
                lock (m_retryPackets) {
                    foreach (RetryPacket packet in m_retryPackets) {
                        code = packet.m_nec;
                        m_notifyHandler(code, errCode, param1, param2);
                    }
                }

                lock (m_sendingPackets) {
                    foreach (RetryPacket packet in m_sendingPackets) {
                        code = packet.m_nec;
                        m_notifyHandler(code, errCode, param1, param2);
                    }
                }

                // Cleanup sets the state to NONE, disposes the cached join and closes the socket,
                // after all pending entries have been reported.
                CleanupResource();

                // If the user was joined to the lobby, the flag is cleared and one extra
                // NOTIFY_USER_LEFT_LOBBY is sent with the same error.
                if (m_proxyServer.IsJoinedLobby) {
                    m_proxyServer.SetIsJoinedLobby(false);
                    m_notifyHandler(NOTIFY_EVENT_CODE.NOTIFY_USER_LEFT_LOBBY, errCode, param1, param2);
                }
            } else {
                // Anything that is not a disconnect goes to the handler with its original code and
                // parameters.
                m_notifyHandler(code, errCode, param1, param2);
            }
        }
        #endregion event handler
		
        #region Receive

        /// <summary>
        /// 수신된 패킷 처리 핸들러
        /// </summary>
        /// <param name="packet">수신된 패킷 인스턴스</param>
        private ERR_CODE OnRecvPacket(SmartPacket packet) {
            // The return value goes back to the socket. Only an unknown packet code gives
            // ERR_NO_IMPLEMENTATION.
            ERR_CODE EC = ERR_CODE.ERR_SUCCESS;

            // The packet's code selects both the cast to the concrete packet type and the
            // notification code.
            PACKET_CODE pc              = (PACKET_CODE)packet.Code;

            // If this stays NONE, nothing is forwarded and the retry queue is left alone. That
            // happens for unknown codes and for notifications rejected by the transaction check.
            NOTIFY_EVENT_CODE ntfCode   = NOTIFY_EVENT_CODE.NONE;
            // True for server notifications and for the sync join. Such packets do not answer a
            // queued request, so they leave m_retryPackets as it is.
            Boolean doSent              = false;
            Boolean makeException       = false;
            Object param1               = null;
            Object param2               = null;

            Log(String.Format("[MKRA] OnRecvPacket : PacketCode={0}", pc));
            // The single read thread per socket calls this handler. The lock also separates it
            // from a read thread of a previous socket that is still running.
            lock (m_lockMakara) {

                switch (pc) {
                    // Reply cases such as this one copy the server's result code into
                    // m_resultCode. Notification cases instead check a transaction number.
                    case PACKET_CODE.JOIN_LOBBY:
                        JoinLobbyPacket s_joinLobbyPacket = (JoinLobbyPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.JOIN_LOBBY;
                        m_packetCode            = pc;
                        m_resultCode            = s_joinLobbyPacket.m_resultCode;
                        // During a relogin resend, this reply releases ConnectThread from
                        // SendSyncPacket and skips the retry cleanup.
                        if (m_isJoinPacketSync) {
                            m_eventSyncPacket.Set();
                            doSent              = true;
                        }
                        // The joined flag is set only on success. OnNotifyHandler then relies on
                        // it to decide whether to start a relogin.
                        if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS) {
                            m_proxyServer.SetIsJoinedLobby(true);
                        }
                        break;
                    case PACKET_CODE.LEAVE_LOBBY:
                        LeaveLobbyPacket s_leaveLobbyPacket = (LeaveLobbyPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.LEAVE_LOBBY;
                        m_packetCode            = pc;
                        m_resultCode            = s_leaveLobbyPacket.m_resultCode;
                        // A successful leave clears the joined flag, so later network errors cause
                        // a full disconnect instead of a relogin.
                        if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS) {
                            m_proxyServer.SetIsJoinedLobby(false);
                        }
                        break;
                    case PACKET_CODE.MAKE_ROOM:
                        MakeRoomPacket s_makeRoomPacket = (MakeRoomPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.MAKE_ROOM;
                        m_packetCode            = pc;
                        m_resultCode            = s_makeRoomPacket.m_resultCode;
                        break;
                    case PACKET_CODE.FIND_ROOM:
                        FindRoomPacket s_findRoomPacket = (FindRoomPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.FIND_ROOM;
                        m_packetCode            = pc;
                        m_resultCode            = s_findRoomPacket.m_resultCode;
                        break;
                    case PACKET_CODE.NOTIFY_USER_ENTERED_ROOM:
                        NotifyUserEnteredRoomPacket s_notifyUserEnteredRoomPacket =(NotifyUserEnteredRoomPacket)packet;
                        // A notification is accepted only if its transaction number is above the
                        // last accepted one. For example, with m_recvTransNum at 7, a packet with
                        // 7 is dropped silently, and one with 8 is accepted and raises the counter
                        // to 8.
                        if (m_recvTransNum < s_notifyUserEnteredRoomPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_USER_ENTERED_ROOM;
                            m_recvTransNum      = s_notifyUserEnteredRoomPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;

                            param1              = s_notifyUserEnteredRoomPacket.m_mapCode;
                            param2              = s_notifyUserEnteredRoomPacket.m_cntMember;
                            // The local user is built from the proxy's own SN, nickname and
                            // country code plus the statistics in this packet.
                            DeleUser user       = new DeleUser();
                            user.UserSN         = m_proxyServer.Me.UserSN;
                            user.Nickname       = m_proxyServer.Me.Nickname;
                            user.CountryCode    = m_proxyServer.Me.CountryCode;
                            user.Win            = s_notifyUserEnteredRoomPacket.m_win;
                            user.Lose           = s_notifyUserEnteredRoomPacket.m_lose;
                            user.PlayedTotal    = s_notifyUserEnteredRoomPacket.m_playedTotal;
                            user.MultiRank      = s_notifyUserEnteredRoomPacket.m_multiRank;
                            user.HP             = s_notifyUserEnteredRoomPacket.m_hp;
                            // The room is set from this packet's map code and member count before
                            // the user is stored in MultiRoom.
                            m_proxyServer.SetRoom(s_notifyUserEnteredRoomPacket.m_mapCode, s_notifyUserEnteredRoomPacket.m_cntMember);
                            m_proxyServer.MultiRoom.SetUser(user);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_OPPO_ENTERED_ROOM:
                        NotifyOppoEnteredRoomPacket s_notifyOppoEnteredRoomPacket = (NotifyOppoEnteredRoomPacket)packet;
                        if (m_recvTransNum < s_notifyOppoEnteredRoomPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_OPPO_ENTERED_ROOM;
                            m_recvTransNum      = s_notifyOppoEnteredRoomPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;

                            param1              = s_notifyOppoEnteredRoomPacket.m_isEntered;
                            // m_isEntered chooses between adding the opponent to the room and
                            // removing it by SN. In both cases param2 is the opponent's SN.
                            if (s_notifyOppoEnteredRoomPacket.m_isEntered) {
                                m_proxyServer.MultiRoom.AddMember(s_notifyOppoEnteredRoomPacket.m_oppo);
                                param2          = s_notifyOppoEnteredRoomPacket.m_oppo.UserSN;
                            } else {
                                m_proxyServer.MultiRoom.DelMember(s_notifyOppoEnteredRoomPacket.m_oppoSN);
                                param2          = s_notifyOppoEnteredRoomPacket.m_oppoSN;
                            }
                        }
                        break;
                    case PACKET_CODE.EXIT_ROOM:
                        ExitRoomPacket s_exitRoomPacket = (ExitRoomPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.EXIT_ROOM;
                        m_packetCode            = pc;
                        m_resultCode            = s_exitRoomPacket.m_resultCode;
                        break;
                    case PACKET_CODE.NOTIFY_ROOM_FROZEN:
                        NotifyRoomFrozenPacket s_notifyRoomFrozenPacket = (NotifyRoomFrozenPacket)packet;
                        if (m_recvTransNum < s_notifyRoomFrozenPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_ROOM_FROZEN;
                            m_recvTransNum      = s_notifyRoomFrozenPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            // The room is marked frozen, and the handler receives no parameters.
                            m_proxyServer.MultiRoom.SetGameFrozen();
                        }
                        break;
                    case PACKET_CODE.SET_READY:
                        SetReadyPacket s_setReadyPacket = (SetReadyPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.SET_READY;
                        m_packetCode            = pc;
                        m_resultCode            = s_setReadyPacket.m_resultCode;
                        if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS) {
                            // Only a successful reply marks the local user, using the ready flag
                            // echoed back by the server.
                            m_proxyServer.MultiRoom.SetMemberReady(m_proxyServer.Me.UserSN, s_setReadyPacket.m_isReady);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_OPPO_SET_READY:
                        NotifyOppoSetReadyPacket s_notifyOppoSetReadyPacket = (NotifyOppoSetReadyPacket)packet;
                        if (m_recvTransNum < s_notifyOppoSetReadyPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_OPPO_SET_READY;
                            m_recvTransNum      = s_notifyOppoSetReadyPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;

                            param1              = s_notifyOppoSetReadyPacket.m_oppoSN;
                            param2              = s_notifyOppoSetReadyPacket.m_isReady;
                            // param1 and param2 carry the opponent's SN and ready flag, matching
                            // what is stored in the room.
                            m_proxyServer.MultiRoom.SetMemberReady(s_notifyOppoSetReadyPacket.m_oppoSN, s_notifyOppoSetReadyPacket.m_isReady);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_GAME_STARTED:
                        NotifyGameStartedPacket s_notifyGameStartedPacket = (NotifyGameStartedPacket)packet;
                        if (m_recvTransNum < s_notifyGameStartedPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_GAME_STARTED;
                            m_recvTransNum      = s_notifyGameStartedPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            // The room is marked as started, and the handler receives no
                            // parameters.
                            m_proxyServer.MultiRoom.SetGameStarted();
                        }
                        break;
                    case PACKET_CODE.SIGNAL_OTHERS:
                        SignalOthersPacket s_SignalOthersPacket = (SignalOthersPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.SIGNAL_OTHERS;
                        m_packetCode            = pc;
                        m_resultCode            = s_SignalOthersPacket.m_resultCode;
                        if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS) {
                            // Only a successful reply marks the local user as signalled.
                            m_proxyServer.MultiRoom.SetMemberSignaled(m_proxyServer.Me.UserSN);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_OPPO_SIGNALED:
                        NotifyOppoSignaledPacket s_notifyOppoSignaledPacket = (NotifyOppoSignaledPacket)packet;
                        if (m_recvTransNum < s_notifyOppoSignaledPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_OPPO_SIGNALED;
                            m_recvTransNum      = s_notifyOppoSignaledPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            param1              = s_notifyOppoSignaledPacket.m_oppoSN;
                            // The opponent's SN is both stored in the room and passed as param1.
                            m_proxyServer.MultiRoom.SetMemberSignaled(s_notifyOppoSignaledPacket.m_oppoSN);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_USER_LEFT_LOBBY:
                        NotifyUserLeftLobbyPacket s_notifyUserLeftLobbyPacket = (NotifyUserLeftLobbyPacket)packet;
                        if (m_recvTransNum < s_notifyUserLeftLobbyPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_USER_LEFT_LOBBY;
                            m_recvTransNum      = s_notifyUserLeftLobbyPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            // The server ended the lobby session, so the joined flag is cleared
                            // and later network errors no longer start a relogin.
                            m_proxyServer.SetIsJoinedLobby(false);
                        }
                        break;
                    case PACKET_CODE.PLAY_MULTI_START:
                        PlayMultiStartPacket s_playMultiStartPacket = (PlayMultiStartPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.PLAY_MULTI_START;
                        m_packetCode            = pc;
                        m_resultCode            = s_playMultiStartPacket.m_resultCode;
                        break;
                    case PACKET_CODE.NOTIFY_OPPO_PLAYED_START:
                        NotifyOppoPlayedStartPacket s_notifyOppoPlayedStartPacket = (NotifyOppoPlayedStartPacket)packet;
                        if (m_recvTransNum < s_notifyOppoPlayedStartPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_OPPO_PLAYED_START;
                            m_recvTransNum      = s_notifyOppoPlayedStartPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            // Only the opponent's SN is forwarded. The room is not changed.
                            param1              = s_notifyOppoPlayedStartPacket.m_oppoSN;
                        }
                        break;
                    case PACKET_CODE.PLAY_MULTI_END:
                        PlayMultiEndPacket s_playMultiEndPacket = (PlayMultiEndPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.PLAY_MULTI_END;
                        m_packetCode            = pc;
                        m_resultCode            = s_playMultiEndPacket.m_resultCode;
                        // param1 and param2 are set even for a failed result, but the score
                        // changes only on success.
                        param1                  = m_proxyServer.Me.UserSN;
                        param2                  = s_playMultiEndPacket.m_scoreDelta;
                        if (m_resultCode == (uint)ERR_CODE.ERR_SUCCESS) {
                            m_proxyServer.MultiRoom.UpdateScore(m_proxyServer.Me.UserSN, s_playMultiEndPacket.m_scoreDelta);
                        }
                        break;
                    case PACKET_CODE.NOTIFY_OPPO_PLAYED_END:
                        NotifyOppoPlayedEndPacket s_notifyOppoPlayedEndPacket = (NotifyOppoPlayedEndPacket)packet;
                        if (m_recvTransNum < s_notifyOppoPlayedEndPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_OPPO_PLAYED_END;
                            m_recvTransNum      = s_notifyOppoPlayedEndPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;

                            // Collects the opponent's outcome into one object for param2. The
                            // score delta is also applied to that opponent in the room.
                            MultiPlayResult result  = new MultiPlayResult();
                            result.IsFailed         = s_notifyOppoPlayedEndPacket.m_isFailed;
                            result.ScoreDelte       = s_notifyOppoPlayedEndPacket.m_scoreDelta;
                            result.CaughtFish       = s_notifyOppoPlayedEndPacket.m_fish;
                            result.PerfectBonus     = s_notifyOppoPlayedEndPacket.m_perfectBonus;
                            result.ControlBonus     = s_notifyOppoPlayedEndPacket.m_controlBonus;
                            param1                  = s_notifyOppoPlayedEndPacket.m_oppoSN;
                            param2                  = result;

                            m_proxyServer.MultiRoom.UpdateScore(s_notifyOppoPlayedEndPacket.m_oppoSN, s_notifyOppoPlayedEndPacket.m_scoreDelta);
                        }
                        break;
                    case PACKET_CODE.PLAY_MULTI_ITEM:
                        PlayMultiItemPacket s_playMultiItemPacket = (PlayMultiItemPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.PLAY_MULTI_ITEM;
                        m_packetCode            = pc;
                        m_resultCode            = s_playMultiItemPacket.m_resultCode;
                        // param1 is the local user's SN, and param2 is the item type echoed in the
                        // reply.
                        param1                  = m_proxyServer.Me.UserSN;
                        param2                  = s_playMultiItemPacket.m_itemType;
                        break;
                    case PACKET_CODE.NOTIFY_OPPO_PLAYED_ITEM:
                        NotifyOppoPlayedItemPacket s_notifyOppoPlayedItemPacket = (NotifyOppoPlayedItemPacket)packet;
                        if (m_recvTransNum < s_notifyOppoPlayedItemPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_OPPO_PLAYED_ITEM;
                            m_recvTransNum      = s_notifyOppoPlayedItemPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            // Both applied items are packed into param1. Each target's score delta
                            // is then added in the room, the first item before the second.
                            param1              = new AppliedItemInfo() {
                                FirstItemUserSN     = s_notifyOppoPlayedItemPacket.m_1stOppoSN,
                                FirstItemType       = s_notifyOppoPlayedItemPacket.m_1stItemType,
                                FirstTargetSN       = s_notifyOppoPlayedItemPacket.m_1stTargetSN,
                                FirstTargetScoreDelta = s_notifyOppoPlayedItemPacket.m_1stScoreDelta,
                                SecondItemUserSN    = s_notifyOppoPlayedItemPacket.m_2ndOppoSN,
                                SecondItemType      = s_notifyOppoPlayedItemPacket.m_2ndItemType,
                                SecondTargetSN      = s_notifyOppoPlayedItemPacket.m_2ndTargetSN,
                                SecondTargetScoreDelta = s_notifyOppoPlayedItemPacket.m_2ndScoreDelta,
                            };
                            m_proxyServer.MultiRoom.UpdateScore(s_notifyOppoPlayedItemPacket.m_1stTargetSN, s_notifyOppoPlayedItemPacket.m_1stScoreDelta);
                            m_proxyServer.MultiRoom.UpdateScore(s_notifyOppoPlayedItemPacket.m_2ndTargetSN, s_notifyOppoPlayedItemPacket.m_2ndScoreDelta);
                        }
                        break;
                    case PACKET_CODE.ACQUIRE_MULTI_ITEM:
                        AcquireMultiItemPacket s_acquireMultiItemPacket = (AcquireMultiItemPacket)packet;
                        ntfCode                 = NOTIFY_EVENT_CODE.ACQUIRE_MULTI_ITEM;
                        m_packetCode            = pc;
                        m_resultCode            = s_acquireMultiItemPacket.m_resultCode;
                        // The reply only copies its result code, with no room change and no
                        // parameters.
                        break;
                    case PACKET_CODE.NOTIFY_ROOM_TIMEOUT:
                        NotifyRoomTimeoutPacket s_notifyRoomTimeoutPacket = (NotifyRoomTimeoutPacket)packet;
                        if (m_recvTransNum < s_notifyRoomTimeoutPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_ROOM_TIMEOUT;
                            m_recvTransNum      = s_notifyRoomTimeoutPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;
                            // param1 carries the remaining seconds reported by the server.
                            param1              = s_notifyRoomTimeoutPacket.m_remainedSeconds;
                        }
                        break;
                    case PACKET_CODE.NOTIFY_GAME_CLOSED:
                        NotifyGameClosedPacket s_notifyGameClosedPacket = (NotifyGameClosedPacket)packet;
                        if (m_recvTransNum < s_notifyGameClosedPacket.m_transNum) {
                            ntfCode             = NOTIFY_EVENT_CODE.NOTIFY_GAME_CLOSED;
                            m_recvTransNum      = s_notifyGameClosedPacket.m_transNum;
                            m_resultCode        = (uint)ERR_CODE.ERR_SUCCESS;
                            doSent              = true;

                            // param1 is the room state and param2 the results. The user's rank
                            // data is updated from the same packet.
                            param1              = s_notifyGameClosedPacket.m_state;
                            param2              = s_notifyGameClosedPacket.m_results;
                            m_proxyServer.MultiRoom.UpdateUserInfo(
                                s_notifyGameClosedPacket.m_state, 
                                s_notifyGameClosedPacket.m_myRank, 
                                s_notifyGameClosedPacket.m_totalRank);
                        }
                        break;
                    default:
                        // An unknown code returns ERR_NO_IMPLEMENTATION to the socket and leaves
                        // ntfCode as NONE, so nothing is forwarded.
                        EC = ERR_CODE.ERR_NO_IMPLEMENTATION;
                        break;
                }
            }

            // 서버에서 받은 status와 에러코드로 집계하여 status, 에러 이벤트를 보낸다.
            if (ntfCode != NOTIFY_EVENT_CODE.NONE) {
                // 응닶받은 패킷 처리 예외 규칙
                if (!doSent) {
                    // A reply clears m_retryPackets from the oldest entry up to and including the
                    // first entry with the same code. For example, [SET_READY, MAKE_ROOM,
                    // FIND_ROOM] and a MAKE_ROOM reply leave [FIND_ROOM]. If no entry matches, the
                    // list is emptied.
                    lock (m_retryPackets) {
                        List<RetryPacket> removed = new List<RetryPacket>();
                        foreach(RetryPacket item in m_retryPackets){
                            // Setting the event lets a watcher waiting on that entry return,
                            // before the packet is disposed.
                            item.m_event.Set();
                            item.m_packet.Dispose();
                            if (item.m_nec == ntfCode) {
                                // The matching entry is removed, and break follows at once, so the
                                // loop never advances over the changed list.
                                m_retryPackets.Remove(item);
                                break;
                            }
                            // Earlier entries are collected and removed after the loop, since the
                            // list cannot change while it is being enumerated.
                            removed.Add(item);
                            Log(String.Format("[MKRA] No response. NC={0}", item.m_nec));
                        }
                        foreach(RetryPacket item in removed) {
                            m_retryPackets.Remove(item);
                        }
                    }
                }

                if (!makeException) {
                    // Forwarded outside m_lockMakara with the result code just stored.
                    // OnNotifyHandler may block on m_lockSocket while a connect is running.
                    OnNotifyHandler(ntfCode, m_resultCode, param1, param2);
                }
            }
            return EC;
        }
        #endregion Receive
    }

}
