/*
 * Wraps the ProxyServer singleton for the game. Initialize reads the server address from GLSLoader
 * and starts the connection. ServerEventHandler queues server events under a lock, and FixedUpdate
 * delivers them to every handler registered through AddServerHandler, in ascending handleOrder.
 * Server log lines pass through a second locked queue into a log file. Config bytes that the
 * server returns on Uninitialize are stored under persistentDataPath and handed back on the next
 * Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
using System.IO;

public class BFProxyServerNotify
{
	public NOTIFY_EVENT_CODE code;
	public uint	retCode;
	public object param1;
	public object param2;
}

/// <summary>
/// Pairs a handler with its sort key; lower handleOrder values are called first.
/// </summary>
public class BFProxyServerNotify_HandlerInfo
{
	public int handleOrder;
	public ServerEventHandler handler;
	public BFProxyServerNotify_HandlerInfo( int handleOrder_ , ServerEventHandler handler_ )
	{
		this.handleOrder = handleOrder_;
		this.handler = handler_;
	}
}

public class BFProxyServer : MonoBehaviour
{
   public bool bOfflineTest;

	// Receive Call back
	// EVENT_KEEP_ALIVE
	// EVENT_LOGIN_WITH_GAME_ID_AND_KEY
	// EVENT_DISCONNECT_FROM_SERVER
	// EVENT_CHECK_ACCOUNT_AND_CHARACTER_LOGIN

	// Data base
	public	static BFProxyServer shared = null;
	private ProxyServer server = null;

	public ProxyServer Server
	{
		get
		{
			return this.server;
		}
	}

	private string serverWhere = "server1";
    private string serverWhere_Test = "server1";

	private int methodTimeout = 0x1388;
	private int keepAliveInternal = 0xea60;

	/// <summary>
	/// ServerEventHandler fills this list and FixedUpdate drains it, and both touch it only under
	/// m_lock.
	/// </summary>
	private List<BFProxyServerNotify> listNotify = new List<BFProxyServerNotify>();
	private List<BFProxyServerNotify_HandlerInfo> listEventHanlder = new List<BFProxyServerNotify_HandlerInfo>();

	//---------------------------------------------------------
	// Log
	private bool bLogHandlerAdded = false;
	private List<string> listLog = new List<string>();
	private object m_lockLog = new object();
	//---------------------------------------------------------

	//Server Proxy Event Callback
	private object m_lock = new object();

	// Cache 
	private ElmeMex.Game.BigFish2.Room cachedMultiRoom = null;

	// Use this for initialization
	void Awake()
	{
		shared = this;

		this.server = ElmeMex.Game.BigFish2.ProxyServer.Instance;
		// Every event the proxy reports goes into the queue rather than straight to game handlers.
		this.server.NotifyHandler = new ServerEventHandler(this.ServerEventHandler);

		// The log handler, and with it the log flush in FixedUpdate, is enabled only in the editor
		// or in non-commercial builds.
		if( Application.isEditor || !BF2Global.shared.isCommercial() )
		{
			this.server.LogHandler = new ServerLogHandler(this.ServerLogHandler);
			this.bLogHandlerAdded = true;
		}

		Object.DontDestroyOnLoad(this);
	}

    private string GetConfigDataFilePath()
    {
        return Application.persistentDataPath + "/_s_temp";
    }

    public bool Initialize()
    {
        // GLS must be loaded with result 0, or no connection is attempted. A server that is
        // already initialized counts as success, and bOfflineTest blocks any new start.
        if (GLSLoader.shared == null) { return false; }
        if (!GLSLoader.shared.bResult) { return false; } // GLS가 잘못되어 있으면 초기화 진행 하지 않는다. // 연결 시도해서 초기화가 됬을 경우 Result가 false 일때.. 로그인전에 문제 있다. // LOGIN_FINISH 이벤트를 띄워준다.

        if (this.server.IsInitialized) { return true; }
        if (this.bOfflineTest) { return false; }

        string serverIP;
        int port;
        // Commercial builds read the serverWhere entry and other builds read serverWhere_Test;
        // with both set to "server1", they read the same GLS element.
        if (BF2Global.shared.isCommercial())
        {
            if (!GLSLoader.shared.GetServerAddress(serverWhere, out serverIP, out port))
            {
                return false;
            }
        }
        else
        {
            if (!GLSLoader.shared.GetServerAddress(serverWhere_Test, out serverIP, out port))
            {
                return false;
            }
        }

        // The base flags are assigned, not combined, so a paid build gets 0x40 whether or not it
        // is commercial. The market then ORs in low bits: a commercial, unpaid Google build sends
        // 0x80 | 0x03 = 0x83. Any other market adds nothing.
        int productVersion = 0;
        if (BF2Global.shared.isCommercial()) { productVersion = 0x80; }
        if (BF2Global.shared.isPaidVersion()) { productVersion = 0x40; }

        if (BF2Global.serviceMarket == enSERVICE_MARKET.OLLEH)
        {
            productVersion |= 0x01;
            Debug.Log("productVersion Set Olleh");
        }
        else if (BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE)
        {
            productVersion |= 0x01 | 0x02;
            Debug.Log("productVersion Set Google");
        }
        else if (BF2Global.serviceMarket == enSERVICE_MARKET.APPSTORE)
        {
            productVersion |= 0x02;
            Debug.Log("productVersion Set AppStore");
        }

        // A nonzero return is an error code. The last saved config bytes are handed to the server
        // here, or null if there is no file.
        uint ret = this.server.Initialize(serverIP, port, this.methodTimeout, this.keepAliveInternal, (byte)productVersion, this.ReadConfigData());
        if (ret != 0)
        {
            Debug.LogError("ProxyServer Initialize Error. ErrCode = " + ret + ", ip = " + serverIP + ", port = " + port);
            return false;
        }

		Debug.Log("ProxyServer Initialize Success");

        return true;
    }

	public void AddServerHandler( ServerEventHandler eventHandler , int handleOrder )
	{
        int iLoopCount = 0;
        // Finds the first entry with a larger order; inserting there keeps the list sorted and
        // keeps equal orders in registration order. For orders 0, 0, 5, a new 0 goes to index 2,
        // after both zeros.
        for (iLoopCount = 0; iLoopCount < this.listEventHanlder.Count; iLoopCount++)
        {
            if (this.listEventHanlder[iLoopCount].handleOrder > handleOrder)
            {
                break;
            }
        }

		this.listEventHanlder.Insert( iLoopCount , new BFProxyServerNotify_HandlerInfo( handleOrder , eventHandler ) );
	}
	
	public void DelServerHandler( ServerEventHandler eventHandler )
	{
        // Removes only the first entry whose delegate equals the one given.
        for (int iLoopCount = 0; iLoopCount < this.listEventHanlder.Count; iLoopCount++)
        {
            if (this.listEventHanlder[iLoopCount].handler == eventHandler)
            {
                this.listEventHanlder.RemoveAt(iLoopCount);
                break;
            }
        }
	}

	private void ServerLogHandler( string message )
	{
		Debug.Log( "ServerLog ------------------ " + message );

		lock( this.m_lockLog )
		{
			this.listLog.Add( message );
		}
	}

	// 무조건 여기에서는 스크립트 데이트만을 조작하기로 했을 때 호출한다 (Sync...)
	// 여기에서 Unity에 대한 모든 핸들링을 조작하면 안된다.
	private void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		// Only records the event; the handlers run later from FixedUpdate.
		BFProxyServerNotify notify = new BFProxyServerNotify();
		notify.code = code;
		notify.retCode = retCode;
		notify.param1 = param1;
		notify.param2 = param2;

		lock( this.m_lock )
		{
			this.listNotify.Add( notify );
		}

	}

	// FixeUpdate는 Update와 달리 Update 함수 이후에 호출되지 않는다.. 확정적.
	void FixedUpdate()
	{
		// Log
		if( bLogHandlerAdded )
		{
			string[] strListLog = this.listLog.ToArray();

			foreach( string strLog in strListLog )
			{
				ExceptionHandler.LogToFile( "serverLog" , strLog );
			}
		
			lock( this.m_lockLog )
			{
				// Removes exactly as many messages as were written, so any added during the write
				// stay queued for the next frame.
				this.listLog.RemoveRange( 0 , strListLog.Length );
			}
		}

		// browsing을 하기 위한 카피본 생성.
		BFProxyServerNotify_HandlerInfo[] arrayHandler = this.listEventHanlder.ToArray();
		
		// The handler list is copied above so that handlers which register or unregister during
		// dispatch do not disturb this loop. Notifications are copied under the lock for the same
		// reason.
		BFProxyServerNotify[] notifys = null;
		lock( this.m_lock )
		{
			notifys = this.listNotify.ToArray(); 
		}
		
		foreach( BFProxyServerNotify notify in notifys )
		{	
			// Each event first clears the waiting-for-response UI keyed by its code, then goes to
			// every handler in order.
			GUIGlobalWaitingServerResponse.Shared().PopResponse( notify.code );

			foreach( BFProxyServerNotify_HandlerInfo handler in arrayHandler )
			{
				handler.handler( notify.code, notify.retCode, notify.param1, notify.param2);
			}
		}

		lock( this.m_lock )
		{
			// Drops only the events just dispatched, leaving any queued meanwhile for the next
			// FixedUpdate.
			this.listNotify.RemoveRange(0 , notifys.Length );
		}
	}

	/// <summary>
	///  BFAllDataSyncToServer.TrySync처럼 객체를 생성하고 재로그인및 동기화 같은 네트워크 묶음을 진행하는 경우,
	///  그와 동시에 멀티룸에 진입하면 순서가 꿬일수 있으므로 MultiRoom값이 널이 되면 최종적으로 캐시해둔 값으로 오버라이드해준다
	/// </summary>
	public ElmeMex.Game.BigFish2.Room CachedMultiRoom
	{
		get
		{
			// Returns the live room and remembers it; while the server reports no room, the last
			// non-null room is returned instead.
			if( this.Server.MultiRoom == null )
			{
				return this.cachedMultiRoom;
			}
			else
			{
				this.cachedMultiRoom = this.Server.MultiRoom;
				return this.cachedMultiRoom;
			}
		}
	}

	public void OnApplicationPause( bool pause )
	{
		// A forced login check starts only on resume, and only when no login check is running, an
		// account exists, and the next scene is not character select.
		if( !pause )
		{
			// 앱을 죽이지 않았거나 서버 작동에 문제가 생겨서 로그인이 풀린정도면..

			if( !GUIGlobalLoginCheck.bProgressLoginCheck ) // 로그인이 없으면 아직 게임이 시작되지 않는것.
			{
				if( BF2SceneLevel.shared != null && AccountInfo.shared != null && AccountInfo.shared.AccountType != enACCOUNT_TYPE.NONE )
				{
					// 0. From Anywhere
					if( BF2SceneLevel.shared.NextScene != SCENE_LEVEL_NAME.CHARACTER_SELECT )
					{
						// 로그인 상태 점검.
                        GUIGlobalLoginCheck.LoginCheck(null, true ); // 위에서 의미 없는 초단거리 연결 시도가 있기 때문에 강제 연결 처리까지 해준다.
					}
				}
			}
		}
	}

	public void Uninitialize()
	{
        byte[] configData;
        // The server hands back its config bytes, which are saved for the next Initialize; null
        // deletes the file.
        this.server.Uninitialize(out configData);
        this.WriteConfigData(configData);
	}

    private byte[] ReadConfigData()
    {
        // Returns null when there is no file; otherwise reads up to 100000 bytes.
        if (!File.Exists(this.GetConfigDataFilePath())) return null;

        BinaryReader br = new BinaryReader(File.Open(this.GetConfigDataFilePath(), FileMode.Open));
        byte[] data = br.ReadBytes(100000);
        br.Close();
        
        return data;
    }
    
    public void WriteConfigData(byte[] configData)
    {
        if (configData == null)
        {
            // Any exception from the delete is swallowed, so clearing the config never throws.
            try
            {
                File.Delete(this.GetConfigDataFilePath());
            }
            catch (System.Exception)
            {
            }
            return;
        }

        BinaryWriter bw = new BinaryWriter(File.Create(this.GetConfigDataFilePath()));
        bw.Write(configData);
        bw.Close();
    }

	void OnDestroy()
	{
		Debug.Log( "BFProxyServer OnDestroy" );

        // 단말 끊어졌을때 저장 처리.
        this.Uninitialize();
	}

    // 죽을 때 마지막으로 호출된다.
    void OnApplicationQuit()
    {
        Debug.Log("BFProxyServer OnApplicationQuit");

        this.Uninitialize();
    }
}
