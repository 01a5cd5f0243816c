using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using Xunit;
using NEC = ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE;

// The network tests' collection: the stand-in servers on ephemeral loopback ports and the game's ProxyServer
// initialized once against them, as the game does (ProxyServer is a singleton: every test that touches it
// belongs to this collection). Each test logs in a user of its own.
[CollectionDefinition("Network")]
public class NetworkCollection : ICollectionFixture<NetworkFixture>
{
}

public class NetworkFixture : IDisposable
{
	public class Notify
	{
		public NEC Code;
		public uint Result;
		public object Param1;
		public object Param2;
	}

	public const string Password = "pass1";
	public const uint Character = 601010010;
	const int MethodTimeout = 1000;		// the client's per-request watchdog (the game uses 5000)
	const int WaitMs = 5000;

	public StandInServers Servers;
	public readonly ProxyServer Proxy = ProxyServer.Instance;
	readonly List<Notify> m_events = new List<Notify>();
	readonly List<string> m_log = new List<string>();

	public NetworkFixture()
	{
		Servers = StandInServers.Start(0);
		string ip;
		int port;
		VarunaFromGls(Servers.GlsUrl, out ip, out port);
		Proxy.NotifyHandler = (code, result, p1, p2) =>
		{
			lock (m_events)
				m_events.Add(new Notify { Code = code, Result = result, Param1 = p1, Param2 = p2 });
		};
		Proxy.LogHandler = msg =>
		{
			lock (m_log)
				m_log.Add(msg);
		};
		Assert.Equal(0u, Proxy.Initialize(ip, port, MethodTimeout, 60000, 0, null));
	}

	// The Varuna address as BFProxyServer.Initialize takes it: GLSLoader loads the GLS and gives "server1".
	static void VarunaFromGls(string glsUrl, out string ip, out int port)
	{
		GLSLoader.glsBaseURL = glsUrl;
		Assert.True(GLSLoader.LoadGLS());
		Assert.True(GLSLoader.shared.GetServerAddress("server1", out ip, out port));
	}

	public void Dispose()
	{
		byte[] cache;
		Proxy.Uninitialize(out cache);
		Servers.Stop();
	}

	public void Clear()
	{
		lock (m_events)
			m_events.Clear();
		lock (m_log)
			m_log.Clear();
	}

	// The next notification of this code (they are taken in the order they came); its result code must be `result`.
	public Notify Expect(NEC code, uint result = 0)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < WaitMs)
		{
			lock (m_events)
			{
				int i = m_events.FindIndex(e => e.Code == code);
				if (i >= 0)
				{
					Notify e = m_events[i];
					m_events.RemoveAt(i);
					Assert.True(e.Result == result, code + ": result " + e.Result + ", expected " + result);
					return e;
				}
			}
			Thread.Sleep(5);
		}
		lock (m_events)
			Assert.Fail("no " + code + " came; got " + string.Join(", ", m_events.Select(e => e.Code + "/" + e.Result)));
		return null;
	}

	public void ExpectLog(string text)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < WaitMs)
		{
			lock (m_log)
			{
				if (m_log.Any(m => m.Contains(text)))
					return;
			}
			Thread.Sleep(5);
		}
		Assert.Fail("the client did not log " + text);
	}

	// A new account as the game's login check makes it: a guest ID, registered, then logged in.
	public User SignUp(string nickname)
	{
		Proxy.GetGuestID();
		string id = (string)Expect(NEC.GET_GUEST_ID).Param1;
		Proxy.RegisterUser(new User { TypeCode = USER_TYPE_CODE.GUEST, UserID = id, Pwd = Password, Nickname = nickname, CountryCode = 82 }, Character);
		Expect(NEC.REGISTER_USER);
		return LogIn(id);
	}

	public User LogIn(string id)
	{
		Proxy.Login(new User { TypeCode = USER_TYPE_CODE.GUEST, UserID = id, Pwd = Password }, 0);
		Expect(NEC.LOGIN);
		return Proxy.Me;
	}

	// The servers go down; StartAgain brings them back on the same addresses, with an empty store.
	public void StopServers()
	{
		Servers.Stop();
	}

	public void StartAgain()
	{
		Servers = StandInServers.Start(new Settings { GlsPort = Servers.GlsPort, VarunaPort = Servers.VarunaPort, MakaraPort = Servers.MakaraPort, PrilevikPort = Servers.PrilevikPort });
	}
}
