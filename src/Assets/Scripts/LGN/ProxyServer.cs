/*
 * Routes client requests through one process-wide instance to three connection objects: a
 * VarunaServer for the account, item, aquarium and stage requests, a MakaraServer for the lobby,
 * room and multiplayer requests, and a PrilevikServer for rankings, which is created only on first
 * use. Initialize must run first. It restores an encrypted cache blob holding the server address
 * and config, creates the Varuna and Makara objects, and gives each this instance and
 * OnNotifyHandler. Each request method checks local state and then either forwards the call or
 * reports an error code at once through OnNotifyHandler. OnNotifyHandler logs every event and
 * passes it to the handler set through NotifyHandler. The internal Set* methods store the user,
 * data boxes, room and config that later requests read and check.
 */
using System;
using System.Collections.Generic;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;
using CyleDor.Ranking.Prilevik.Comm2Prilevik;

namespace    ElmeMex.Game.BigFish2
{
    /// <summary>
    /// Serialize and DeSerialize, called below on a SimpleStream, are inherited from
    /// SimpleStreamSerializable. This class overrides OnSerialize and OnDeSerialize, so those two
    /// overrides set the field order of the cache blob built by GetCacheData and read back in
    /// Initialize.
    /// </summary>
    public class	ProxyServer: SimpleStreamSerializable, INwiSerializable
    {
        #region Constants
        /// <summary>
        /// Seed used by EncryptBuffer in GetCacheData and by DecryptBuffer in Initialize. Both
        /// sides must use the same value, or a blob saved earlier can no longer be decoded and
        /// Initialize falls back to the addresses it is given.
        /// </summary>
        private const	uint    DATA_ENCRYPT_SEED           = 13;
        /// <summary>
        /// Game code sent with every user-ranking and top-ranking request to the ranking server.
        /// </summary>
        private const   uint    BIGFISH2_GAME_CODE          = 100010001;
        /// <summary>
        /// Reset-ranking code for fish. GetResetRanking sends it, and OnPrilevikNotifyHandler turns
        /// a returned rank code of 1 into GET_RESET_RANKING, so these two values must stay in step
        /// with the literals in that switch.
        /// </summary>
        private const   uint    RESET_RANKING_GAME_CODE_FISH         = 1;
        /// <summary>
        /// Reset-ranking code for aquariums. GetAquaRanking sends it, and OnPrilevikNotifyHandler
        /// maps a returned rank code of 2 back to GET_AQUA_RANKING.
        /// </summary>
        private const   uint    RESET_RANKING_GAME_CODE_AQUA         = 2;
        #endregion

        #region Variables
        // == Caching Data == //
        private string          m_serverIp;
        /// <summary>
        /// The current server address is saved in the cache. An address given to Initialize that
        /// differs from it replaces both it and the last-connected address.
        /// </summary>
        private int             m_serverPort;
        /// <summary>
        /// Stored by Initialize. The getters expose it, and it is passed to
        /// PrilevikServer.Initialize when the ranking connection is built.
        /// </summary>
        private int             m_socketTimeout;
        private int             m_keepAliveInterval;
        private	byte			m_clientProductVer;
        /// <summary>
        /// Config restored from the cache or set through SetServerConfig. The ranking connection
        /// reads its ip and port from it, so it must be present before the first ranking request.
        /// </summary>
        private VarunaConfig    m_config;

        /// <summary>
        /// Guards the bulk resets of session state in Uninitialize and Logout. The individual Set*
        /// methods below write their fields without taking it.
        /// </summary>
        private object          m_lock = new object();

        // == Server Data == //
        private string          m_lastConnectedServerIp;
        private int             m_lastConnectedServerPort;
        /// <summary>
        /// Set at the end of Initialize and cleared by Uninitialize. Almost every request method
        /// checks it first and otherwise reports SERVER_IS_NOT_INITIALIZED.
        /// </summary>
        private bool            m_isInitialized;
        /// <summary>
        /// Outward event sink. Every event, whether an immediate local error or a server reply
        /// routed here, reaches it only through OnNotifyHandler.
        /// </summary>
        private ServerEventHandler  m_notifyHandler;
        /// <summary>
        /// Copied into Varuna and Makara during Initialize. It must therefore be set before
        /// Initialize for those objects to log; setting it later reaches only Log and the ranking
        /// connection.
        /// </summary>
        private ServerLogHandler    m_logHandler;

        // == Server Connection == //
        private VarunaServer            m_serverVaruna;
        /// <summary>
        /// Created fresh on every successful Initialize. The ranking connection below is built
        /// lazily by the ranking requests instead.
        /// </summary>
        private MakaraServer            m_serverMakara;
        private PrilevikServer             m_serverPrilevik;

        // == Client == //
        private User            m_me;
        /// <summary>
        /// Plain flags changed through SetLoginState and SetIsJoinedLobby, and reset by
        /// Uninitialize and Logout.
        /// </summary>
        private bool            m_isLogin;
        private bool            m_isJoinedLobby;

        // == Game == //
        private AquariumBox    			m_aquriumBox;
        private StageBox				m_stageBox;
		private MiniGameBox				m_miniGameBox;
        /// <summary>
        /// Built by SetRoom and dropped by SetIsJoinedLobby(false).
        /// </summary>
        private	Room					m_room;

        /// <summary>
        /// Mode list sent whole by GetFishTopScores. It is filled once, in the constructor.
        /// </summary>
        private	List<byte>				m_gameModes;

        /// <summary>
        /// Map code of the latest map-ranking request. OnPrilevikNotifyHandler reads it to rebuild
        /// the map code in the reply, so a second map-ranking request sent before the first reply
        /// arrives replaces the value the first reply will use.
        /// </summary>
        private	uint					m_mapCode;
        #endregion

        #region Singleton
        /// <summary>
        /// volatile so that a thread whose unlocked check sees a non-null value also sees a fully
        /// constructed object.
        /// </summary>
        static volatile ProxyServer m_instance = null;
        static object m_syncRoot = new object();

        /// <summary>
        /// Double-checked locking. The outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both saw null from each building an instance.
        /// </summary>
        public static ProxyServer   Instance
        {
            get 
            {
                if (m_instance == null) 
                {
                    lock (m_syncRoot) 
                    {
                        if (m_instance == null) 
                            m_instance = new ProxyServer();
                    }
                }

                return  m_instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the object. The game-mode list is ready
        /// before any request can run.
        /// </summary>
        private ProxyServer() :  base(20563, 1, 1) { InitGameModes(); }
        #endregion


        #region Methods
        //  Initializers
        private void    InitGameModes()
        {
            // A new list on each call, so calling this again rebuilds the list rather than
            // appending duplicates.
            m_gameModes = new List<byte>();

            //  Game modes requested for the top scores
            for (byte mode = 6; mode <= 50; mode++)
                m_gameModes.Add(mode);
        }
        #endregion
        #region for Cache
        /// <summary>
        /// Writes the current address, then the last-connected address, then the config straight
        /// into the stream when there is one. OnDeSerialize reads in the same order, so a field
        /// added here needs the matching read there at the same position. Any exception yields
        /// false instead of propagating.
        /// </summary>
        protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
        {
            try
            {
                //  ServerInfo
                encoder.EncodeString(m_serverIp);
                encoder.Encode4((uint)m_serverPort);
                encoder.EncodeString(m_lastConnectedServerIp);
                encoder.Encode4((uint)m_lastConnectedServerPort);
                // With no config nothing follows the addresses. On reading,
                // VarunaConfig.DeSerialize still runs on what remains, and a false result leaves
                // m_config null.
                if (m_config != null)
                {
                    m_config.Serialize(stream);
                }

                //  Validate
                encoder.CheckFunction();
            }
            catch (Exception) { return  false; }

            return true;
        }

        /// <summary>
        /// Reads fields directly into the instance in OnSerialize's order, so an exception partway
        /// leaves the earlier fields already overwritten. Success is whatever decoder.IsValid
        /// reports once the reads finish.
        /// </summary>
        protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
        {
            try
            {
                // Decoded into a separate object, so a failed config read sets m_config to null
                // instead of leaving it half filled.
                VarunaConfig config = new VarunaConfig();

                //  ServerInfo
                m_serverIp                  = decoder.DecodeString();
                m_serverPort                = (int)decoder.Decode4();
                m_lastConnectedServerIp     = decoder.DecodeString();
                m_lastConnectedServerPort   = (int)decoder.Decode4();
                if (config.DeSerialize(stream))
                {
                    m_config = config;
                }
                else
                {
                    m_config = null;
                }
            }
            catch (Exception) { return  false; }

            return decoder.IsValid();
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Runs only while not initialized. A second call does nothing and still reports success,
        /// so Uninitialize must come first to re-run it. errCode is never reassigned, so the result
        /// is always ERR_SUCCESS as a uint.
        /// </summary>
        public uint Initialize(string serverIp, int serverPort, int methodTimeout, int keepAliveInterval, byte clientProductVer, byte[] configData)
        {
            ERR_CODE    errCode = ERR_CODE.ERR_SUCCESS;

            if (!m_isInitialized)
            {
                byte[]  oldConfigData = null;
                // Tears down any leftover connection objects and session state. The cache blob it
                // produces is discarded here.
                Uninitialize(out oldConfigData);

                m_socketTimeout     = methodTimeout;
                m_keepAliveInterval = keepAliveInterval;
                m_clientProductVer  = clientProductVer;

                //  Restore cached data
                if (configData != null)
                {
                    try
                    {
                        // The return value isn't used. The stream is built over configData itself,
                        // so whatever DecryptBuffer leaves in that array is what DeSerialize
                        // reads.
                        NMCryptor.DecryptBuffer(configData, DATA_ENCRYPT_SEED);
                        SimpleStream stream = new SimpleStream();
                        stream.SetBuffer(configData, false);
                        // Its result is ignored, and the catch swallows any exception. A bad or
                        // foreign blob therefore just leaves the fields read before the failure,
                        // and the address checks below still run.
                        DeSerialize(stream);
                    }
                    catch (Exception) { }
                }

                //  A changed server address replaces the cached one
                if (serverIp != m_serverIp || serverPort != m_serverPort)
                {
                    // Example: if the cache holds host A on port 9000 and the call passes host B
                    // on port 9000, both the current and last-connected addresses become host B on
                    // port 9000, dropping any other last-connected address from the cache.
                    m_lastConnectedServerIp   = m_serverIp   = serverIp;
                    m_lastConnectedServerPort = m_serverPort = serverPort;
                }

                // Covers a missing blob or one with an empty last address. The connection then
                // falls back to the configured address.
                if (m_lastConnectedServerIp == null || m_lastConnectedServerIp.Length < 1)
                {
                    m_lastConnectedServerIp   = m_serverIp;
                    m_lastConnectedServerPort = m_serverPort;
                }

                m_serverVaruna = new VarunaServer();
                // Each connection reports through OnNotifyHandler rather than straight to
                // m_notifyHandler, so its events are logged and disconnects are handled here
                // first.
                m_serverVaruna.NotifyHandler = OnNotifyHandler;
                m_serverVaruna.LogHandler = m_logHandler;
                m_serverVaruna.Initialize(this);

                m_serverMakara = new MakaraServer();
                m_serverMakara.NotifyHandler = OnNotifyHandler;
                m_serverMakara.LogHandler = m_logHandler;
                m_serverMakara.Initialize(this);

                // Set last, so the request methods start forwarding only once both connection
                // objects exist.
                m_isInitialized = true;
            }

            return  (uint)errCode;
        }

        /// <summary>
        /// Produces the cache blob before teardown so a caller can store it and pass it back to
        /// Initialize. The reset clears the initialized, login and lobby flags, the user and the
        /// data boxes. The addresses, config and room keep their values.
        /// </summary>
        public void Uninitialize(out byte[] configData)
        {
            GetCacheData(out configData);

            if (m_serverVaruna != null)     m_serverVaruna.Uninitialize();
            if (m_serverMakara != null)     m_serverMakara.Uninitialize();
            if (m_serverPrilevik != null)      m_serverPrilevik.Uninitialize();

            lock (m_lock)
            {
                m_isInitialized     = false;
                m_isLogin           = false;
                m_isJoinedLobby     = false;
                m_me                = null;
                m_aquriumBox        = null;
                m_stageBox          = null;
                m_miniGameBox       = null;
            }
        }

        /// <summary>
        /// The returned array is the one serialized and then passed to EncryptBuffer with the same
        /// seed Initialize decrypts with, so blob and Initialize form a round trip.
        /// </summary>
        public void GetCacheData(out byte[] configData)
        {
            configData = null;

            SimpleStream stream = new SimpleStream();
            Serialize(stream);
            configData = stream.GetBufferPtr();
            NMCryptor.EncryptBuffer(configData, DATA_ENCRYPT_SEED);
        }
        #endregion

        #region Event Setter
        /// <summary>
        /// Write-only. NotifyHandler must be set before any event arrives, since OnNotifyHandler
        /// calls it without a null check and logs the resulting exception.
        /// </summary>
        public ServerEventHandler   NotifyHandler               { set { m_notifyHandler = value; } }
        public ServerLogHandler     LogHandler                  { set { m_logHandler = value; } }
        #endregion
        
        #region Getter
        // For Server
        public bool                 IsInitialized
        {
            get { return  m_isInitialized; }
        }
        public string               ServerIp
        {
            get { return  m_serverIp; }
        }
        public int                  ServerPort
        {
            get { return  m_serverPort; }
        }
        public string               LastConnectedServerIp
        {
            get { return  m_lastConnectedServerIp; }
        }
        public int                  LastConnectedServerPort
        {
            get { return  m_lastConnectedServerPort; }
        }
        public int                  SocketTimeout
        {
            get { return  m_socketTimeout; }
        }
        public int                  KeepAliveInterval
        {
            get { return m_keepAliveInterval; }
        }
        /// <summary>
        /// Internal, used by code in this assembly to read the config cached by SetServerConfig or
        /// restored in Initialize.
        /// </summary>
        internal VarunaConfig       ServerConfig
        {
            get { return m_config; }
        }
        public	byte				ProductVer
        {
            get	{ return m_clientProductVer; }
        }
        
        // For logged-in
        public bool                 IsLogin
        {
            get { return  m_isLogin; }
        }
        public bool                 IsJoinedLobby
        {
            get { return  m_isJoinedLobby; }
        }
        public User                 Me
        {
            get { return  m_me; }
        }
        public AquariumBox          AquariumBox
        {
            get { return m_aquriumBox; }
        }
        public StageBox             StageBox
        {
            get { return  m_stageBox; }
        }
        public  MiniGameBox         MiniGameBox
        {
            get { return m_miniGameBox; }
        }

        // For multi
        public Room                 MultiRoom
        {
            get { return  m_room; }            
        }
        #endregion

        #region Actions
        /// <summary>
        /// Forwards straight to the Varuna object built in Initialize, with no state check and no
        /// error notification.
        /// </summary>
        public void TestVrnaConn(uint time)
        {
            m_serverVaruna.TestConn(time);
        }

        // Account
        public void CheckUserID(USER_TYPE_CODE typeCode, string userID)
        {
            // Pattern shared by the request methods below: errCode stays 0 when the request is
            // forwarded. Any other value is reported right away through OnNotifyHandler with this
            // method's event code, so a local rejection reaches the same handler as a server
            // reply.
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CHECK_USER_ID;
            
            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                // Lengths 4 through 50 inclusive pass. A 3-character ID is rejected locally with
                // INVALID_ARGUMENT_VALUE and no server call.
                if (userID.Length < 4 || userID.Length > 50)
                {
                    errCode = (uint)ERR_CODE.INVALID_ARGUMENT_VALUE;
                }
                else
                {
                   m_serverVaruna.CheckUserID(typeCode, userID);
                }
            }

            // param1 is false here rather than the null most methods report.
            if (errCode != 0) OnNotifyHandler(ec, errCode, false, null);
        }

        public void CheckNickname(string nickname)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CHECK_NICKNAME;
            
            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                // Lengths 2 through 19 inclusive pass. ChangeNickname applies the same range.
                if (nickname.Length < 2 || nickname.Length > 19)
                {
                    errCode = (uint)ERR_CODE.INVALID_ARGUMENT_VALUE;
                }
                else
                {
                   m_serverVaruna.CheckNickname(nickname);
                }
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, false, null);
        }

		public void GetGuestID()
		{
			uint errCode    = 0; 
			NOTIFY_EVENT_CODE    ec     = NOTIFY_EVENT_CODE.GET_GUEST_ID;

            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				// No argument or login check applies, so being initialized is the only condition.
				m_serverVaruna.GetGuestID();
			}

			if (errCode != 0) OnNotifyHandler(ec, errCode, false, null);
		}

		public void RegisterUser(User userInfo, uint characterCode)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.REGISTER_USER;
            
            if (!m_isInitialized)					errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                if       (userInfo == null)           errCode = (uint)ERR_CODE.NULL_REFERENCED;
                else
                {
                    // Each validity flag lives on User. Failing any one of the four gives a single
                    // INVALID_ARGUMENT_VALUE without saying which.
                    if(!userInfo.IsTypeCodeValid
                       || !userInfo.IsUserIDValid
                       || !userInfo.IsPwdValid
                       || !userInfo.IsNicknameValid)     
                    {
                        errCode = (uint)ERR_CODE.INVALID_ARGUMENT_VALUE;
                    }
                    else
                    {
                        m_serverVaruna.RegisterUser(userInfo, characterCode);
                    }
                }
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }
        
        public void Login(User user, byte localeCode)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.LOGIN;

            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                if (user == null)           errCode = (uint)ERR_CODE.NULL_REFERENCED;
                else
                {
                    // Unlike RegisterUser, this doesn't check the nickname flag.
                    if (!user.IsTypeCodeValid || !user.IsUserIDValid || !user.IsPwdValid)   errCode = (uint)ERR_CODE.INVALID_ARGUMENT_VALUE;
                    else
                    {
                        m_serverVaruna.Login(user, localeCode);                     
                    }
                }
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        public void ReadNotice(List<ulong> noticeSNs)
        {
            uint errCode                = 0;
            NOTIFY_EVENT_CODE   ec      = NOTIFY_EVENT_CODE.READ_NOTICE;
                
            if (!m_isInitialized)						errCode     = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                // The notice list is forwarded without a null or content check.
                m_serverVaruna.ReadNotice(noticeSNs);    
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        //  For Game
        public void GetAquariumInfo()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_AQUARIUM_INFO;
            
            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                // A loaded box short-circuits: success with errCode 0 is reported at once and
                // nothing is sent. Once SetMe, Logout or Uninitialize nulls the box, the next call
                // fetches it again.
                if (m_aquriumBox == null)    m_serverVaruna.GetAquariumInfo();
                else                        OnNotifyHandler(ec, errCode, null, null);
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }
        
        public void GetStageInfo()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_STAGE_INFO;
            
            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                // Same short-circuit as GetAquariumInfo, keyed on the stage box.
                if (m_stageBox == null)  m_serverVaruna.GetStageInfo();
                else                    OnNotifyHandler(ec, errCode, null, null);
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

		public void GetMiniGameInfo()
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_MINIGAME_INFO;
			
			if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				// Same short-circuit, keyed on the mini-game box.
				if (m_miniGameBox == null)  m_serverVaruna.GetMiniGameInfo();
				else                        OnNotifyHandler(ec, errCode, null, null);
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}

		public void GetUserAquarium(string nickname, byte aquaNum)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_USER_AQUARIUM;
			
			if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else                        m_serverVaruna.GetUserAquarium(nickname, aquaNum);

			if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}

        public void DoAction(byte actionId, uint param1, uint param2, uint param3, uint param4)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.DO_ACTION;

            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else                        m_serverVaruna.DoAction(actionId, param1, param2, param3, param4);   

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        public void TestMkraConn(uint time)
        {
            m_serverMakara.TestConn(time);
        }

        // For multi
        public void JoinLobby()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.JOIN_LOBBY;

            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                // Needs a user set by SetMe, because the lobby join sends that user's session id
                // and serial number.
                if (m_me == null)           errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
                else                        m_serverMakara.JoinLobby(m_me.SessionId, m_me.UserSN);
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        public void LeaveLobby()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.LEAVE_LOBBY;

            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                if (m_me == null)           errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
                else                        m_serverMakara.LeaveLobby();
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        public void MakeRoom(byte leagueId, uint mapCode, byte cntMember)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.MAKE_ROOM;

            if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            else
            {
                if (m_me == null)           errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
                else                        m_serverMakara.MakeRoom(leagueId, mapCode, cntMember, Me.UserSN);
            }

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

		public void FindRoom(uint friendSN, byte leagueId, uint mapCode, byte cntMember)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.FIND_ROOM;

			if (!m_isInitialized)		errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)           errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else                        m_serverMakara.FindRoom(friendSN, leagueId, mapCode, cntMember);
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}
        
		// For rank
		public void GetUserRanking(uint userSN, RANK_MODE mode, byte count)
		{
			// Like every ranking request below, this needs login. It builds the ranking connection
			// on first use from the config's Prilevik address and reuses that connection
			// afterwards.
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_USER_RANKING;

			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)   errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else
				{
					// m_config must already be set by the cache or SetServerConfig, since the
					// ranking address is read from it here.
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						// Ranking logs go through Log and so reach whichever log handler is
						// current, not a copy taken at Initialize.
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}
					// The rank mode enum is narrowed to a byte for the wire.
					m_serverPrilevik.GetUserRanking(BIGFISH2_GAME_CODE, (byte)mode, userSN, count);
				}
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}
		
		public void GetTopRanking(RANK_MODE rankMode)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_TOP_RANKING;
			
			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)   errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else
				{
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}
					
					// A one-element mode list, so the reply covers only the requested mode.
					List<byte>  modes = new List<byte>();
					modes.Add((byte)rankMode);
					
					m_serverPrilevik.GetTopRanking(BIGFISH2_GAME_CODE, modes, 1);
				}
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}
		
		public void GetFishTopScores()
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_TOP_RANKING;
			
			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)   errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else
				{
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}
					
					// Sends all 45 modes from m_gameModes in one request. Local errors share
					// GET_TOP_RANKING with GetTopRanking, so the handler can't tell the two apart
					// by event code alone.
					m_serverPrilevik.GetTopRanking(BIGFISH2_GAME_CODE, m_gameModes, 1);
				}
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}
		
		public void GetResetRanking(byte count)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_RESET_RANKING;
			
			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)   errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else
				{
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}	
					
					// Fish reset ranking with a count of top entries. The two zero arguments are
					// passed as they stand.
					m_serverPrilevik.GetResetRanking(RESET_RANKING_GAME_CODE_FISH, count, 0, 0);
				}
			}
			
			// param2 carries the fish code, the same rank code OnPrilevikNotifyHandler maps back
			// to GET_RESET_RANKING, so errors and replies are tagged alike.
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, RESET_RANKING_GAME_CODE_FISH);
		}
		
		public void GetAquaRanking(byte count)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_AQUA_RANKING;
			
			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)   errCode = (uint)ERR_CODE.NOT_LOGGED_IN;             
				else
				{
					// Same lazy creation of the ranking connection as in GetUserRanking.
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}
					// Get resetRanking
					m_serverPrilevik.GetResetRanking(RESET_RANKING_GAME_CODE_AQUA, count, m_me.UserSN, 1);   
				}
			}

			// Errors carry the aqua code as param2, matching the code that OnPrilevikNotifyHandler
			// maps to GET_AQUA_RANKING.
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, RESET_RANKING_GAME_CODE_AQUA);
		}
		
		/// <summary>
		/// Builds a per-map game code from the stage's map code and rank code, and remembers the
		/// map code for the reply.
		/// </summary>
		public void GetMapRanking(uint mapCode, byte topRankerCnt)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_MAP_RANKING;
			Stage    stage;

			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				// The checks run in order: login, then a loaded stage box, then the requested map
				// present in it. Each failure reports the requested mapCode as param2.
				if (m_me == null)       	errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else if(m_stageBox == null)	errCode = (uint)ERR_CODE.REQ_STAGE_DETAIL_FIRST;
				else if(!m_stageBox.Stages.TryGetValue(mapCode, out stage))	errCode = (uint)ERR_CODE.STAGE_DOES_NOT_EXIST;
				else
				{
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}
					// Stored for OnPrilevikNotifyHandler, which needs the high half that the shift
					// below discards.
					m_mapCode = stage.MapCode;
					// Example: map code 3 and rank code 5 give (3 << 16) + 5 = 196613, that is
					// 0x00030005. Only the low 16 bits of the map code survive the shift: map
					// 0x00010003 also becomes 0x00030000 before the rank code is added.
					uint    gameCode = (m_mapCode << 16) + stage.RankCode;
					// Get resetRanking
					m_serverPrilevik.GetResetRanking(gameCode, topRankerCnt, m_me.UserSN, 1);
				}   
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, mapCode);
		}
		
		/// <summary>
		/// Same as GetMapRanking, except that the rank code comes from the caller instead of the
		/// stage.
		/// </summary>
		public void GetMapRankingForTest(uint mapCode, byte topRankerCnt, byte rankCode)
		{
			uint    errCode = 0; 
			NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_MAP_RANKING;
			Stage    stage;
			
			if (!m_isInitialized)       errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
			else
			{
				if (m_me == null)       	errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
				else if(m_stageBox == null)	errCode = (uint)ERR_CODE.REQ_STAGE_DETAIL_FIRST;
				else if(!m_stageBox.Stages.TryGetValue(mapCode, out stage))	errCode = (uint)ERR_CODE.STAGE_DOES_NOT_EXIST;
				else
				{
					if (m_serverPrilevik == null)
					{
						m_serverPrilevik = new PrilevikServer();
						m_serverPrilevik.NotifyHandler = OnPrilevikNotifyHandler;
						m_serverPrilevik.LogHandler = Log;
						m_serverPrilevik.Initialize(m_config.GetPrilevikInfo().m_ip
						                         , m_config.GetPrilevikInfo().m_port
						                         , m_socketTimeout
						                         , m_keepAliveInterval);
					}
					m_mapCode = stage.MapCode;
					// The caller's rankCode replaces stage.RankCode, with the same shift as in
					// GetMapRanking.
					uint    gameCode = (m_mapCode << 16) + rankCode;
					// Get resetRanking
					m_serverPrilevik.GetResetRanking(gameCode, topRankerCnt, m_me.UserSN, 1);
				}   
			}
			
			if (errCode != 0) OnNotifyHandler(ec, errCode, null, mapCode);
		}

        /// <summary>
        /// Closes only the Varuna and Makara connections. The ranking connection, if created, is
        /// left as it is.
        /// </summary>
        public void CloseConnection()
        {
            if (m_isInitialized)
            {
                m_serverVaruna.CloseConnection();
                m_serverMakara.CloseConnection();
            }
        }
        #endregion
        //  ////////////////////////////////////////////////////////////////// //

        #region for Server Connection
        internal void Logout()
        {
            // Closes the multiplayer connection before the account logout. It then clears the
            // user, boxes and login/lobby flags under the lock, while m_isInitialized and m_room
            // keep their values.
            if (m_isInitialized)
            {                
                m_serverMakara.CloseConnection();
                m_serverVaruna.Logout();

                lock (m_lock)
                {	
                    m_me            	= null;
                    m_aquriumBox		= null;
                    m_stageBox			= null;
					m_miniGameBox		= null;
                    m_isLogin       	= false;
                    m_isJoinedLobby 	= false;
                }
            }
        }

        internal void ConvertUser(User userInfo)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CONVERT_USER;
            
            // Forwarded as given, with no validity check on the user.
            if (m_isInitialized)        m_serverVaruna.ConvertUser(userInfo);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ChangeNickname(string nickname)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CHANGE_NICKNAME;
            
            if (m_isInitialized)
            {
                // Same 2 to 19 length range as CheckNickname.
                if (nickname.Length < 2 || nickname.Length > 19)    errCode = (uint)ERR_CODE.INVALID_ARGUMENT_VALUE;
                else                                                m_serverVaruna.ChangeNickname(nickname);
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ChangeCountryCode(ushort countryCode)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CHANGE_COUNTRY_CODE;
            
            if (m_isInitialized)        m_serverVaruna.ChangeCountryCode(countryCode);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void GetRecord()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_RECORD;
            
            if (m_isInitialized)        m_serverVaruna.GetRecord();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void AchieveMission(uint missionCode, bool isAchieved)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.ACHIEVE_MISSION;
            
            if (m_isInitialized)        m_serverVaruna.AchieveMission(missionCode, isAchieved);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void UpdateLevel(byte level)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.UPDATE_LEVEL;
            
            if (m_isInitialized)        m_serverVaruna.UpdateLevel(level);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void SetUserData(ulong lastAquaCheckedDate)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.SET_USER_DATA;
            
            if (m_isInitialized)        m_serverVaruna.SetUserData(lastAquaCheckedDate);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }
        

        /// <summary>
        /// Validates the whole list before sending, so a single bad entry stops the request and
        /// nothing is forwarded.
        /// </summary>
        internal void AddFriends(List<string> friendIDs)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.ADD_FRIENDS;

            if (m_isInitialized)
            {
                if (friendIDs != null)
                {
                    // More than 300 entries is rejected, and exactly 300 is allowed. An empty list
                    // passes every check and is forwarded.
                    if (friendIDs.Count > 300)  errCode = (uint)ERR_CODE.FRIEND_CNT_FULL;
                    else
                    {
                        foreach (string id in friendIDs)
                        {
                            // The first ID outside 4 to 50 characters stops the scan. For example,
                            // with "abcd" then "ab", the scan fails on the second.
                            if (id.Length < 4 || id.Length > 50)
                            {
                                errCode = (uint)ERR_CODE.INVALID_ARGUMENT_VALUE;
                                break;
                            }
                        }
                    }
                }
                else                    errCode = (uint)ERR_CODE.NULL_REFERENCED;
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            // Unlike most methods, the forward happens after validation, only when errCode is
            // still 0.
            if (errCode == 0)           m_serverVaruna.AddFriends(friendIDs);
            else                        OnNotifyHandler(ec, errCode, null, null);
        }


        internal void GetFriendList()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_FRIEND_LIST;
            
            if (m_isInitialized)        m_serverVaruna.GetFriendList();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void AddFriendWithNickname(string nickname)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME;
            
            if (m_isInitialized)        m_serverVaruna.AddFriendWithNickname(nickname);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void RequestMatching(List<uint> friendSNs)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.REQUEST_MATCHING;
            
            if (m_isInitialized)
            {
                if (m_me == null)           errCode = (uint)ERR_CODE.NOT_LOGGED_IN;
                else
                {
                FriendGroup fg = m_me.FriendGroup;                
                // Each serial number must be a key in the user's friend map, and the first missing
                // one stops the scan. An empty list is forwarded.
                foreach (uint friendSN in friendSNs)
                {
                    if (!fg.Friends.ContainsKey(friendSN))
                    {
                        errCode = (uint)ERR_CODE.FRIEND_DOES_NOT_EXIST;
                        break;
                    }
                }
                }
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode == 0)           m_serverVaruna.RequestMatching(friendSNs);
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }
        internal void BuyGoods(uint goodsCode, string iapData1, string iapData2, byte extra, bool isCouponUsed, string receiver)
        {
			uint errCode = 0; 
			NOTIFY_EVENT_CODE ec = NOTIFY_EVENT_CODE.BUY_GOODS;
            
            if (m_isInitialized)        m_serverVaruna.BuyGoods(goodsCode, iapData1, iapData2, extra, isCouponUsed, receiver);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void BuyMultipleGoods(List<MultipleGoods> lstGoods, bool isCouponUsed)
        {
            uint    errCode = 0; 
            // Errors are reported under BUY_GOODS, the same code BuyGoods uses.
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.BUY_GOODS;
            
            if (m_isInitialized)        m_serverVaruna.BuyMultipleGoods(lstGoods, isCouponUsed);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void		SellItemInInventory(byte invenNum, byte slotNum, byte itemCnt)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.SELL_ITEM_IN_INVENTORY;
            
            if (m_isInitialized)        m_serverVaruna.SellItemInInventory(invenNum, slotNum, itemCnt);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void MoveItem(byte srcInvenNum, byte srcSlotNum, byte itemCnt, byte dstInvenNum, byte dstSlotNum)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.MOVE_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.MoveItem(srcInvenNum, srcSlotNum, itemCnt, dstInvenNum, dstSlotNum);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void UseItem(byte invenNum, byte slotNum, byte quantity)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.USE_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.UseItem(invenNum, slotNum, quantity);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void EquipItem(bool isEquipping, ITEM_SLOT_ID itemSlotID, byte invenNum, byte slotNum)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.EQUIP_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.EquipItem(isEquipping, itemSlotID, invenNum, slotNum);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ActivateItem(bool isActivating, byte invenNum, byte slotNum)
        {
            uint    errCode = 0; 
            // Errors are reported under EQUIP_ITEM, shared with EquipItem.
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.EQUIP_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.ActivateItem(isActivating, invenNum, slotNum);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void AcquireItem(uint itemCode)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.ACQUIRE_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.AcquireItem(itemCode);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void GetGiftBox()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_GIFT_BOX;
            
            if (m_isInitialized)        m_serverVaruna.GetGiftBox();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ReceiveGift(ulong giftSN)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.RECEIVE_GIFT;
            
            if (m_isInitialized)        m_serverVaruna.ReceiveGift(giftSN);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void GetCFGiftBox()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_CFGIFT_BOX;
            
            if (m_isInitialized)        m_serverVaruna.GetCFGiftBox();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ReceiveCFGift(List<ulong> cfgiftSNs)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.RECEIVE_CFGIFT;
            
            if (m_isInitialized)        m_serverVaruna.ReceiveCFGift(cfgiftSNs);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void GetAquariumDetail(byte aquaNum)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_AQUARIUM_DETAIL;
            
            if (m_isInitialized)
            {
                // The aquarium box must be loaded first, through GetAquariumInfo.
                if (m_aquriumBox == null)
                    errCode = (uint)ERR_CODE.AQUARIUM_INFO_EMPTY;
                else
                {
                    Dictionary<byte, Aquarium> aquas = m_aquriumBox.Aquariums;
                    // Treats aquarium numbers as 0 through Count−1. With 3 aquariums, numbers 0 to
                    // 2 pass and 3 gets INVALID_AQUATORIUM_NUM.
                    if (aquas.Count <= aquaNum)
                        errCode = (uint)ERR_CODE.INVALID_AQUATORIUM_NUM;
                    else
                    {
                        // An aquarium already marked as synced is answered at once with success;
                        // only unsynced ones go to the server.
                        if (!aquas[aquaNum].IsSync)
                            m_serverVaruna.GetAquariumDetail(aquaNum);
                        else
                            OnNotifyHandler(ec, errCode, null, null);
                    }
                }
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }
        
        internal void UseAquariumItem(uint itemCode, ushort quantity)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.USE_AQUARIUM_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.UseAquariumItem(itemCode, quantity);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void UseAquariumItemToOther(uint otherUserSN, ulong caughtFishSN, uint itemCode, ushort quantity)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.USE_AQUARIUM_ITEM_TO_OTHER;
            
            if (m_isInitialized)        m_serverVaruna.UseAquariumItemToOther(otherUserSN, caughtFishSN, itemCode, quantity);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void PositionItem(byte aquaNum, ulong itemSN, int posX, int posY, int scale, int layerAndSeq)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.POSITION_ITEM;
            
            if (m_isInitialized)        m_serverVaruna.PositionItem(aquaNum, itemSN, posX, posY, scale, layerAndSeq);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ChangeFishState(byte aquaNum, ulong fishSN, uint remainedLife, byte eatenCnt)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CHANGE_FISH_STATE;
            
            if (m_isInitialized)        m_serverVaruna.ChangeFishState(aquaNum, fishSN, remainedLife, eatenCnt);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void MoveFish(byte srcAquaNum, ulong fishSN, byte dstAquaNum)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.MOVE_FISH;
            
            if (m_isInitialized)        m_serverVaruna.MoveFish(srcAquaNum, fishSN, dstAquaNum);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void CreateCoin(byte aquaNum, ulong fishSN, uint seconds)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.CREATE_COIN;
            
            if (m_isInitialized)        m_serverVaruna.CreateCoin(aquaNum, fishSN, seconds);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void ResurrectFish(byte aquaNum, ulong fishSN, bool isDeleting)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.RESURRECT_FISH;

            if (m_isInitialized)        m_serverVaruna.ResurrectFish(aquaNum, fishSN, isDeleting);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void SellItemInAquarium(byte aquaNum, bool isFish, ulong itemSN)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.SELL_ITEM_IN_AQUARIUM;
            
            if (m_isInitialized)        m_serverVaruna.SellItemInAquarium(aquaNum, isFish, itemSN);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void GetStageDetail(uint mapCode)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.GET_STAGE_DETAIL;
            
            if (m_isInitialized)        
            {
                // Needs the stage box from GetStageInfo. This path reports STAGE_LEVELS_EMPTY,
                // whereas map ranking reports REQ_STAGE_DETAIL_FIRST for the same missing box.
                if (m_stageBox == null)
                    errCode = (uint)ERR_CODE.STAGE_LEVELS_EMPTY;
                else
                {
                    Stage	stage;
                    if (m_stageBox.Stages.TryGetValue(mapCode, out stage))
                    {
                        // An already synced stage is answered at once with success; only unsynced
                        // stages are requested.
                        if (!stage.IsSync)
                            m_serverVaruna.GetStageDetail(mapCode);
                        else
                            OnNotifyHandler(ec, errCode, null, null);
                    }
                    else
                        errCode = (uint)ERR_CODE.STAGE_DOES_NOT_EXIST;
                }
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void PlaySingleResult(uint mapCode, bool isArcade, bool isClear, bool isFailed, byte cntFailStreak, byte score, uint mapPointDelta, List<CaughtFishInMap> fishes)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT;
            
            if (m_isInitialized)
            {
                // Only the stage box's presence is checked. mapCode isn't looked up in it before
                // the result is sent.
                if (m_stageBox == null)
                    errCode = (uint)ERR_CODE.STAGE_LEVELS_EMPTY;
                else
                    m_serverVaruna.PlaySingleResult(mapCode, isArcade, isClear, isFailed, 
                                                    cntFailStreak, score, mapPointDelta, fishes);
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void PlaySingleRecord(byte perfectMov1, byte perfectMov2, byte perfectMov3, byte perfectMov4, byte perfectMov5, byte lineBreak)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.PLAY_SINGLE_RECORD;
            
            if (m_isInitialized)
            {
                // Same stage-box check as PlaySingleResult, with no map involved.
                if (m_stageBox == null)
                    errCode = (uint)ERR_CODE.STAGE_LEVELS_EMPTY;
                else
                    m_serverVaruna.PlaySingleRecord(perfectMov1, perfectMov2, perfectMov3, 
                                                    perfectMov4, perfectMov5, lineBreak);
            }
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

		internal	void	PlayMiniGameResult(byte miniGameCode, uint score, uint param, ulong playedDate)
		{
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.PLAY_MINIGAME_RESULT;
            
			// No box check here, unlike the single-play results.
			if (m_isInitialized)
				m_serverVaruna.PlayMiniGameResult(miniGameCode, score, param, playedDate);
			else						errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;
            
            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
		}

        internal void ExitRoom()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.EXIT_ROOM;
            
            // Multiplayer calls below check only initialization, not login or lobby state.
            if (m_isInitialized)      m_serverMakara.ExitRoom();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void SetReady(bool isReady)
        {
            uint    errCode = 0; 
            // Errors are reported under SIGNAL_OTHERS, shared with SignalOthers.
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.SIGNAL_OTHERS;
            
            if (m_isInitialized)      m_serverMakara.SetReady(isReady);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal void SignalOthers()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.SIGNAL_OTHERS;
            
            if (m_isInitialized)      m_serverMakara.SignalOthers();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal	void	PlayMultiStart()
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.PLAY_MULTI_START;
            
            if (m_isInitialized)        m_serverMakara.PlayMultiStart();
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal	void	PlayMultiEnd(bool isFailed, CaughtFishInMulti fish, uint perfectBonus, uint controlBonus)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.PLAY_MULTI_END;
            
            if (m_isInitialized)        m_serverMakara.PlayMultiEnd(isFailed, fish, perfectBonus, controlBonus);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal	void	PlayMultiItem(byte itemType)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.PLAY_MULTI_ITEM;
            
            if (m_isInitialized)        m_serverMakara.PlayMultiItem(itemType);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }

        internal	void	AcquireMultiItem(byte itemType, bool isAcquired)
        {
            uint    errCode = 0; 
            NOTIFY_EVENT_CODE    ec = NOTIFY_EVENT_CODE.ACQUIRE_MULTI_ITEM;

            if (m_isInitialized)        m_serverMakara.AcquireMultiItem(itemType, isAcquired);
            else                        errCode = (uint)ERR_CODE.SERVER_IS_NOT_INITIALIZED;

            if (errCode != 0) OnNotifyHandler(ec, errCode, null, null);
        }
        #endregion	
        
        //  ////////////////////////////////////////////////////////////////// //

        #region Event Handlers
        internal    void    Log(string msg)
        {
            // Silently does nothing when no log handler is set.
            if (m_logHandler != null)	m_logHandler(msg);
        }

        /// <summary>
        /// Single funnel for every event the class raises or receives: it logs the event, applies
        /// the disconnect rule and calls the outward handler.
        /// </summary>
        private void    OnNotifyHandler(NOTIFY_EVENT_CODE code, uint errCode, object param1, object param2)
        {
			// Null parameters are logged as "(null)" so that the format arguments never receive
			// null.
			Log(string.Format("[PSVR] OnNotifyHandler() : NC={0}, EC={1}, P1={2}, P2={3}"
				                  , code
				                  , errCode
				                  , param1 != null ? param1 : "(null)"
				                  , param2 != null ? param2 : "(null)"));
			
			try
			{
				// A main-server disconnect also closes the multiplayer connection. Ranking
				// disconnects arrive as DISCONNECT_FROM_PRILEVIK, so they don't match here.
				if (code == NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER
				    && m_serverMakara != null)
					m_serverMakara.CloseConnection();

                // An exception at this call, including the one thrown when no handler was set, is
                // caught and logged instead of reaching the caller or the connection that raised
                // the event.
                m_notifyHandler(code, errCode, param1, param2);
			}
			catch (Exception ex)
			{
				Log(string.Format("[PSVR] Error occurred in the notify-handler : {0}", ex.Message));
			}
        }
        #endregion
        
        //  ////////////////////////////////////////////////////////////////// //

        #region Etc
        private void OnPrilevikNotifyHandler(CyleDor.Ranking.Prilevik.Comm2Prilevik.NOTIFY_EVENT_CODE nec, uint errCode, object param1, object param2)
        {
			// Translates ranking-server event codes into this class's codes. A code without a case
			// is still forwarded, as NONE.
			NOTIFY_EVENT_CODE	ec = NOTIFY_EVENT_CODE.NONE;
			switch (nec) 
			{
			case CyleDor.Ranking.Prilevik.Comm2Prilevik.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
				ec = NOTIFY_EVENT_CODE.DISCONNECT_FROM_PRILEVIK;
				break;
			case CyleDor.Ranking.Prilevik.Comm2Prilevik.NOTIFY_EVENT_CODE.GET_USER_RANKING:
				ec = NOTIFY_EVENT_CODE.GET_USER_RANKING;
				break;
			case CyleDor.Ranking.Prilevik.Comm2Prilevik.NOTIFY_EVENT_CODE.GET_TOP_RANKING:
				ec = NOTIFY_EVENT_CODE.GET_TOP_RANKING;
				break;
			case CyleDor.Ranking.Prilevik.Comm2Prilevik.NOTIFY_EVENT_CODE.GET_RESET_RANKING:
				// The rank code in param2 chooses the event: 1 and 2 are the fish and aqua codes
				// from the constants, and any other value is treated as a map game code.
				uint	rankCode = (uint)param2;
				if(rankCode == 1)			ec = NOTIFY_EVENT_CODE.GET_RESET_RANKING;
				else if(rankCode == 2)		ec = NOTIFY_EVENT_CODE.GET_AQUA_RANKING;
				else
				{
					ec = NOTIFY_EVENT_CODE.GET_MAP_RANKING;
					// Rebuilds the map code by taking the high 16 bits from m_mapCode and the low
					// 16 from the top half of the rank code. With the code built in GetMapRanking
					// for map 0x00010003 and rank code 5, 0x00030005 >> 16 = 3 and 0x00010000 + 3
					// = 0x00010003.
					param2 = (m_mapCode & 0xFFFF0000) + (rankCode >> 16);
				}
				break;
			}
			OnNotifyHandler(ec, errCode, param1, param2);
        }

        /// <summary>
        /// The new address goes into the next cache blob, and Initialize keeps it unless the
        /// configured address changes.
        /// </summary>
        internal void SetLastConnectedServerInfo(string ip, int port)
        {
            m_lastConnectedServerIp   = ip;
            m_lastConnectedServerPort = port;
        }

        internal void   SetLoginState(bool isLogin)
        {
            m_isLogin = isLogin;
        }

        /// <summary>
        /// Leaving the lobby also drops the room, so MultiRoom returns null afterwards.
        /// </summary>
        internal void SetIsJoinedLobby(bool isJoined)
        {
            m_isJoinedLobby = isJoined;
            
			// In multi-playing, room object will be invalid if user left the lobby
            if (!m_isJoinedLobby)	m_room = null;
        }

        internal void SetServerConfig(VarunaConfig config)
        {
            m_config = config;
        }

        /// <summary>
        /// A new user invalidates the per-user boxes, so the next GetAquariumInfo, GetStageInfo or
        /// GetMiniGameInfo fetches them again instead of answering from the previous user's data.
        /// </summary>
        internal void   SetMe(User user)
        {
            m_me = user;

            // initialize properties of user data
            m_aquriumBox	= null;
            m_stageBox		= null;
			m_miniGameBox 	= null;
        }

        internal void   SetAquariumBox(AquariumBox box)
        {
            m_aquriumBox = box;
        }

        internal void   SetStageBox(StageBox box)
        {
            m_stageBox = box;
        }

		internal void	SetMiniGameBox(MiniGameBox box)
		{
			m_miniGameBox = box;
		}

        /// <summary>
        /// Replaces any earlier room with a new one bound to this instance.
        /// </summary>
        internal void SetRoom(uint mapCode, byte cntMember)
        {
			m_room = new Room(this, mapCode, cntMember);
        }
        #endregion
    }
}
