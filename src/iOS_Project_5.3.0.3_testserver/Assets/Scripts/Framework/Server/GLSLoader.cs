/*
 * Fetches the game-info XML from the GLS web service, keeps it parsed in a shared object, and
 * answers queries about it. LoadGLS makes a blocking HTTP request and LoadGLS_Async downloads in a
 * coroutine. Both create the shared object on first use and reuse a document already loaded with
 * result 0. ValidateCheck sets bResult from the root's result attribute, and each reader checks
 * bResult before touching the document.
 */
using System.IO;
using System.Net;
using System.Security;
using System.Collections;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// Holds up to four dotted numbers. Parts missing from the string stay 0, and a non-numeric part
/// makes int.Parse throw.
/// </summary>
public class GLSDot4Version
{
    public int[] v = new int[4];

    public GLSDot4Version(string version)
    {
        string[] strVer = version.Split(new char[] {'.'});
        for (int iLoopCount = 0; iLoopCount < strVer.Length && iLoopCount < 4; iLoopCount++)
        {
            v[iLoopCount] = int.Parse(strVer[iLoopCount]);
        }
    }

    public bool isNewVersion(string version)
    {
        GLSDot4Version now = new GLSDot4Version(version);
        for (int iLoopCount = 0; iLoopCount < 4; iLoopCount++)
        {
            if (this.v[iLoopCount] < now.v[iLoopCount])
            {
                return false;
            }
        }

        return true;
    }
}

public class GLSNotice
{
    public uint type; // type에 따라 formtype이 변하고 formtype에 연동해서 노출되는 UI또한 변경.
    public uint sn;
    public string title;
    public string contents;
    public string linkURL;
    public string imageURL;
}

// 게임 리소스(Guide Line Server)
// 여기서는 [마켓정보, 모드인지 아닌지] 이다.
// GLS 서버 정보

// 인트로에 있어야한다.
public class GLSLoader : MonoBehaviour
{
	public static GLSLoader shared;

	// GLS base URL: a setting, so that runs and tests can point it at a local server
	public static string glsBaseURL = "http://gls.example:9091";

	string clientver = "1.0.0.0";

    private System.Action<bool> actionResult;

	// 스트림 가능하도록 만들어놨다.
	private SecurityParser xmlDoc;

	public bool bResult = false;
	
	/// <summary>
	/// Reads the text of the first matching tag. A missing tag or any exception gives the fallback
	/// value, and exceptions are logged.
	/// </summary>
	private static string GetStringByXML(SecurityParser xmlDoc, string tag, string strException)
	{
		try
		{
			string str = xmlDoc.ToXml().SearchForTextOfTag(tag);
			
            if( str == null )
			{
                return strException;
			}

			return str;
		}
		catch(System.Exception e)
		{
			Debug.LogException(e);
		}
		
		return strException;
	}
	
	private static int GetIntByXML(SecurityParser xmlDoc, string tag, int iException)
	{
		try
		{
			string str = xmlDoc.ToXml().SearchForTextOfTag(tag);
			
            if( str == null )
			{
                return iException;
			}
			
			return int.Parse(str);
			
		}
		catch(System.Exception e)
		{
			Debug.LogException(e);
		}
		
		return iException;
	}
    	
	// Async로 사용할 때 완전하진 않다.	// 샌드박스 모드에서 예외 처리가 없다.
	public static void LoadGLS_Async( System.Action<bool> actionResult_ )
	{
		// AddComponent runs Awake at once, so shared is already set when the code below uses it. A
		// document already loaded with result 0 answers true immediately, with no download.
		if( shared == null )
		{
			GameObject obj = new GameObject( "GLSLoader" );
			obj.AddComponent<GLSLoader>();
		}
		else
		{
			if( shared.xmlDoc != null && shared.bResult ) // bResult=0 인데.. 처리해줌 이미 이 부분
			{
				actionResult_( true );
				return;
			}
		}

        shared.actionResult = actionResult_;
        shared.StartCoroutine("PrivateGLSLoad_Async");
	}

    // Sandbox 모드에서 실패할때는 반드시 예외처리 할 것.
	public static bool LoadGLS()
	{
		if( shared == null )
		{
			GameObject obj = new GameObject( "GLSLoader" );
			obj.AddComponent<GLSLoader>();
		}
		else
		{
			if( shared.xmlDoc != null && shared.bResult ) // bResult=0 인데.. 처리해줌 이미 이 부분
			{
				return true;
			}
		}
        // There is no catch here, so a failed request or bad XML throws to the caller.
        return shared.PrivateGLSLoad();
	}

	// ServiceMarket 읽기에 관련된 처리.
	private string getWWWPath()
	{
		// Market codes are OLLEH 1, APPSTORE 2 and GOOGLE 3, and any other market keeps 3. For an
		// App Store build the query carries apiver=1, marketcode=2, the locale code and
		// clientver=1.0.0.0.
		int apiVersion = 1; // int      1 고정
		int marketCode = 3; // marketCode // BigFish1.0 강제 3
		int localeCode = BF2TableElementString.LocaleCode;
		
		if( BF2Global.serviceMarket == enSERVICE_MARKET.OLLEH )
		{
			marketCode = 1;
		}
		else if( BF2Global.serviceMarket == enSERVICE_MARKET.APPSTORE )
		{
			marketCode = 2;
		}
		else if( BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE )
		{
			marketCode = 3;
		}

		return string.Format( glsBaseURL + "/getgameinfo.aspx?apiver={0}&gamecode={1}&marketcode={2}&localeCode={3}&clientver={4}",apiVersion, BF2Global.server_gameCode ,marketCode , localeCode , clientver );
	}

	// Console App에서는 모든 예외처리 구문에서 로그를 찍어준다. Catch
	private bool PrivateGLSLoad()
	{
		string wwwPath = getWWWPath();
		
		// Web을 통해서 로딩하는 구조에서 통하는 구조로 바꿔본다.
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(wwwPath);
		
		// HttpWebRequest.Timeout is in milliseconds, so this waits up to 60 seconds.
		request.Timeout = 60000; // OTA 오픈 이후[ 8. 10] Timeout을 30초에서 60초로 변경.
		
		HttpWebResponse response = (request.GetResponse() as HttpWebResponse);
		
		using (Stream immediateStream = response.GetResponseStream())
		{
			StreamReader sr = new StreamReader(immediateStream);
			string text = sr.ReadToEnd();

            this.xmlDoc = new SecurityParser();
            this.xmlDoc.LoadXml(text);

			return this.ValidateCheck();
		}
	}

	// 별도로 분리되었다.
	private bool ValidateCheck()
	{
        // Cleared first, so any early return leaves the loader marked as failed.
        this.bResult = false;

		if( this.xmlDoc == null ) { return false; }

		SecurityElement gameEntry = this.xmlDoc.ToXml();
		if( gameEntry == null ) { return false; }

		// A missing result attribute makes int.Parse throw; only a value of 0 counts as success.
		bResult = int.Parse( gameEntry.Attribute("result") ) == 0;
		
        return bResult;
	}

	// for Product
	private IEnumerator PrivateGLSLoad_Async()
	{
		string wwwPath = getWWWPath();
		
		WWW www = new WWW(wwwPath);
		yield return www;

		if( !string.IsNullOrEmpty( www.error ) )
		{
            if (this.actionResult != null) { this.actionResult(false); }
        }
		else
		{
			try
            {
                this.xmlDoc = new SecurityParser();
                this.xmlDoc.LoadXml(www.text); // InvalidOperationException 이곳에서 처리 해야한다.. ^^ // More data is expected. Line 22, position 0. // 에러 처리.
                this.ValidateCheck();
                // Exceptions from parsing or ValidateCheck set bResult to false. GetNotices
                // catches its own exceptions, and its result is not kept.
                this.GetNotices();            
			}
			catch(System.Exception e)
			{
				Debug.LogException(e);
				bResult = false;
			}

			if( this.actionResult != null ) { this.actionResult(bResult); }
		}
	}

	// 전에 호출된 함수의 결과는 계속 테이블에 물려 있으면 안된다.
	public GLSNotice[] GetNotices()
	{
		// Each call builds a new array from the current document; without a successful load the
		// array is empty.
		if( !bResult ) { return new GLSNotice[0]; }

        GLSNotice[] notices = new GLSNotice[0];

		try
		{
			SecurityElement gameEntry = this.xmlDoc.ToXml();
			SecurityElement noticeEntry = gameEntry.SearchForChildByTag("notices");

			if( noticeEntry != null && noticeEntry.Children != null ) // 수정. bResult == false일때 객체가 잡히진 않는다. // Null 체크 추가
			{
                // Makes one entry per child of the notices element, filled from its type and sn
                // attributes and its title, contents, link_url and image_url tags. If a type or sn
                // fails to parse, the exception is logged. The array then comes back with that
                // entry partly filled and every later entry null.
                notices = new GLSNotice[noticeEntry.Children.Count];

                int iLoopCount = 0;
				foreach( SecurityElement node in noticeEntry.Children)
				{
                    notices[iLoopCount] = new GLSNotice();           
                    notices[iLoopCount].type = uint.Parse(node.Attribute("type"));
                    notices[iLoopCount].sn = uint.Parse(node.Attribute("sn"));
                    notices[iLoopCount].title = node.SearchForTextOfTag("title");
                    notices[iLoopCount].contents = node.SearchForTextOfTag("contents");
                    notices[iLoopCount].linkURL = node.SearchForTextOfTag("link_url");
                    notices[iLoopCount].imageURL = node.SearchForTextOfTag("image_url");

                    iLoopCount += 1;
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.LogException(e);
		}

        return notices;
	}

	public bool isNeedUpdate()
	{
		if( !bResult ) { return false; }

		try
		{
			SecurityElement gameEntry = this.xmlDoc.ToXml();
			SecurityElement clientEntry = gameEntry.SearchForChildByTag("client");

			string version = clientEntry.Attribute("version");
			
			// this.clientver 1 3 2 // 클라이언트가 몇파이다.
			// version        1 3 2 3 // 2파 이상 업데이트 해주란 이야기..
						
			GLSDot4Version clientVersion = new GLSDot4Version(this.clientver);
			return !clientVersion.isNewVersion( version );			
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}

		return false;
	}

	public string GetUpdateURL()
	{
        // Each missing piece, from a failed load to an absent mod_update_url tag, gives an empty
        // string rather than null.
        if (!bResult)
        {
            return string.Empty;
        }

        SecurityElement gameEntry = this.xmlDoc.ToXml();
        if (gameEntry == null)
        {
            return string.Empty;
        }

        SecurityElement clentEntry = gameEntry.SearchForChildByTag("client");
        if (clentEntry == null)
        {
            return string.Empty;
        }
        
        string updateURL = clentEntry.SearchForTextOfTag("mod_update_url");

        if (updateURL == null)
        {
            return string.Empty;
        }

		return updateURL;
	}

	public bool GetServerAddress(string serverWhere, out string ip, out int port)
	{
		if( !bResult )
		{
			ip = string.Empty;
			port = 0;
			return false;
		}
		
		try
		{
			SecurityElement gameEntry = this.xmlDoc.ToXml();
			// serverWhere names the child element, e.g. "server1". A missing element or an
			// unparsable port is caught, and ip and port are then set to empty and 0.
			SecurityElement serverEntry = gameEntry.SearchForChildByTag( serverWhere );

			ip = serverEntry.Attribute( "ip" );
			port = int.Parse( serverEntry.Attribute( "port" ) );			
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
			
			ip = string.Empty;
			port = 0;
			
			return false;
		}
		
		return true;
	}

	private void Awake()
	{
		// Set during AddComponent so the static loaders can use shared right away.
		// DontDestroyOnLoad keeps the object, and its document, across scene loads.
		shared = this;
		
		Object.DontDestroyOnLoad( this );
	}
	
	private void OnDestroy()
	{
		// Cleared so the next load creates a fresh loader.
		shared = null;
	}
	
} // class GLSLoader
