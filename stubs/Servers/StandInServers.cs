// Stand-in for the game's servers as a whole (not the real ones): starts the GLS, Varuna, Makara and Prilevik stand-ins on 127.0.0.1 over one Store, and their shared NWI framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyleDor.Foundation.Network.NWI;
using static CyleDor.Foundation.Network.NWI.SimpleStream;

namespace BF2.Servers
{
	// What the game's shop sells, for the stand-in: the servers' start reads it from the game's table (Catalogue).
	public enum GoodsKind
	{
		Item,			// Count of ItemCode into the inventory
		Coin,			// Count coins
		Character,		// player character ItemCode
		Map,			// stage ItemCode into the stage box
		InventoryTab,	// unlocks the next inventory tab
		AquaItem,		// Count of ItemCode into the aquarium box (fish food)
		AquaObject,		// ItemCode placed in the aquarium given by the request's extra byte
		Aquarium,		// one more aquarium
		Paid,			// the full game (the user's paid flag)
	}

	public class Goods
	{
		public GoodsKind Kind;
		public uint Price;
		public uint ItemCode;
		public uint Count = 1;
		public bool Store;	// sold only with an app store receipt (the bank's goods: the coin packs, the full game)
	}

	public class GlsNotice
	{
		public uint Type;
		public uint SN;
		public string Title = string.Empty;
		public string Contents = string.Empty;
		public string LinkUrl = string.Empty;
		public string ImageUrl = string.Empty;
	}

	public class Settings
	{
		public string Host = "127.0.0.1";
		public int GlsPort = 9091;			// as in GLSLoader's default URL; also answers the PMS push registration
		public int VarunaPort = 9092;
		public int MakaraPort = 9093;
		public int PrilevikPort = 9094;
		public string ClientVersion = "1.0.0.0";	// GLS <client version>: GLSLoader asks for an update when above its own
		public List<GlsNotice> Notices = new List<GlsNotice>();		// GLS notices
		public List<GlsNotice> UserNotices = new List<GlsNotice>();	// each new user's notices in LOGIN
		public string Resources = UnityEngine.Host.FindResources();	// the game's data, whose table the servers' start reads the goods from
		public Dictionary<uint, Goods> Goods = new Dictionary<uint, Goods>();
		public Dictionary<uint, uint> Treasures = new Dictionary<uint, uint>();	// a box item used (USE_ITEM) gives these goods
		public uint StartCoin = 1000;
		public byte StartAquariums = 2;
		public uint FishLifeSeconds = (5 + 7) * 24 * 3600;	// a new or revived fish's life as the client counts it (CatchedFishInfo.ServerLifeTime): 5 days, then 7 as a tombstone
		// a kept fish's coins (CREATE_COIN), by grade: the happy seconds that make them and how many (the game's table, 603000060
		// and 603000070, which the servers do not read)
		public uint[] FishCoinSeconds = { 86400, 86400, 86400, 86400, 86400, 86400, 86400 };
		public uint[] FishCoins = { 10, 20, 30, 40, 50, 60, 70 };
		// a dead fish's revival and its tombstone's clearing (RESURRECT_FISH), by grade (the table's 603000090 and 603000080)
		public uint[] ReviveCoins = { 100, 200, 300, 400, 500, 600, 700 };
		public uint[] TombstoneClearCoins = { 10, 20, 30, 40, 50, 60, 70 };
		public byte RankCode = 1;			// Stage.RankCode: the map ranking is game code (map << 16) + RankCode
		public byte UserRankingTop = 50;	// GET_USER_RANKING names no top count
		public List<uint> MultiMaps = new List<uint> { 301010010 };	// the maps a room asked for any map (0) is played on
		public int MultiGameSeconds = 180;	// a multiplayer game: GAME_STARTED .. GAME_CLOSED
		public int MultiShowTimeSeconds = 30;	// ROOM_TIMEOUT this long before the end
		public Action<string> Log;

		// The notices of a file (notices.txt): gls lines go to Notices, user lines to UserNotices.
		public void ReadNotices(string path)
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('\t');
				if (!line.StartsWith("#") && f.Length == 4)
					(f[0] == "gls" ? Notices : UserNotices).Add(new GlsNotice { SN = uint.Parse(f[1]), Title = f[2], Contents = f[3] });
			}
		}
	}

	public class StandInServers
	{
		public Settings Settings { get; private set; }
		public Store Store { get; private set; }
		public Gls Gls { get; private set; }
		public Varuna Varuna { get; private set; }
		public Makara Makara { get; private set; }
		public Prilevik Prilevik { get; private set; }

		public int GlsPort { get { return Gls.Port; } }
		public int VarunaPort { get { return Varuna.Port; } }
		public int MakaraPort { get { return Makara.Port; } }
		public int PrilevikPort { get { return Prilevik.Port; } }
		public string GlsUrl { get { return "http://" + Settings.Host + ":" + Gls.Port; } }

		// port 0: every server on an ephemeral port; else GLS on port and the others on port+1..port+3.
		public static StandInServers Start(int port = 0)
		{
			Settings settings = new Settings();
			settings.GlsPort = port;
			settings.VarunaPort = port == 0 ? 0 : port + 1;
			settings.MakaraPort = port == 0 ? 0 : port + 2;
			settings.PrilevikPort = port == 0 ? 0 : port + 3;
			return Start(settings);
		}

		public static StandInServers Start(Settings settings)
		{
			StandInServers s = new StandInServers();
			s.Settings = settings;
			Catalogue.Fill(settings);
			s.Store = new Store(settings);
			s.Prilevik = new Prilevik(s.Store);
			s.Prilevik.Start(settings.PrilevikPort);
			s.Makara = new Makara(s.Store);
			s.Makara.Start(settings.MakaraPort);
			s.Varuna = new Varuna(s.Store);
			s.Varuna.Start(settings.VarunaPort);
			s.Store.SetAddresses(s.Varuna.Port, s.Makara.Port, s.Prilevik.Port);
			s.Gls = new Gls(s.Store);
			s.Gls.Start(settings.GlsPort);
			return s;
		}

		public void Stop()
		{
			Gls.Stop();
			Varuna.Stop();
			Makara.Stop();
			Prilevik.Stop();
		}

		// The program: dotnet Servers.dll [port]: GLS on port (default 9091), Varuna, Makara, Prilevik on the next three; 0 = ephemeral.
		public static void Main(string[] args)
		{
			StandInServers s = Start(args.Length > 0 ? int.Parse(args[0]) : 9091);
			s.Settings.Log = Console.WriteLine;
			s.Settings.ReadNotices(Path.Combine(AppContext.BaseDirectory, "notices.txt"));
			Console.WriteLine("GLS {0} (PMS too), Varuna {1}, Makara {2}, Prilevik {3}. Enter stops.", s.GlsUrl, s.VarunaPort, s.MakaraPort, s.PrilevikPort);
			Console.ReadLine();
			s.Stop();
		}
	}

	// A TCP listener on the store's host with one thread per connection.
	public abstract class TcpServer
	{
		protected readonly Store m_store;
		private TcpListener m_listener;

		public int Port { get; private set; }

		protected TcpServer(Store store)
		{
			m_store = store;
		}

		public void Start(int port)
		{
			m_listener = new TcpListener(IPAddress.Parse(m_store.Settings.Host), port);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			Thread t = new Thread(AcceptLoop);
			t.IsBackground = true;
			t.Start();
		}

		public virtual void Stop()
		{
			m_listener.Stop();
		}

		private void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = m_listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Thread t = new Thread(Accepted(client));
				t.IsBackground = true;
				t.Start();
			}
		}

		// What the connection's own thread runs.
		protected abstract ThreadStart Accepted(TcpClient client);
	}

	// An NWI server: frames in, replies out.
	public abstract class Listener : TcpServer
	{
		private readonly List<Conn> m_conns = new List<Conn>();

		protected Listener(Store store) : base(store)
		{
		}

		public override void Stop()
		{
			base.Stop();
			lock (m_conns)
			{
				foreach (Conn c in m_conns.ToArray())
					c.Close();
			}
		}

		protected override ThreadStart Accepted(TcpClient client)
		{
			client.NoDelay = true;
			Conn c = new Conn(client);
			lock (m_conns)
				m_conns.Add(c);
			return () => Serve(c);
		}

		private void Serve(Conn c)
		{
			try
			{
				ReadLoop(c);
			}
			catch (Exception e)
			{
				if (!c.Closed)
					Log(GetType().Name + ": " + e.Message);
			}
			c.Close();
			lock (m_conns)
				m_conns.Remove(c);
			Closed(c);
		}

		private void ReadLoop(Conn c)
		{
			ushort code;
			byte[] payload;
			while (c.Read(out code, out payload))
			{
				ISmartStream req = new ISmartStream();
				uint read = 0;
				req.SetBuffer(payload, ref read);
				Handle(c, code, req);
				if (!req.CheckSignature())
					Log(GetType().Name + ": request " + code + " read other fields than the client wrote");
				req.Dispose();
			}
		}

		protected abstract void Handle(Conn c, ushort code, ISmartStream req);

		protected virtual void Closed(Conn c)
		{
		}

		protected void Log(string msg)
		{
			if (m_store.Settings.Log != null)
				m_store.Settings.Log(msg);
		}
	}

	// One client connection: NWI frames in, replies out, and the per-session transNum counter.
	public class Conn
	{
		private readonly TcpClient m_client;
		private readonly NetworkStream m_stream;
		private readonly object m_send = new object();
		private MemoryStream m_batch;

		public ushort Trans;		// the last transNum sent
		public UserData User;
		public object Room;
		public bool Closed;

		public Conn(TcpClient client)
		{
			m_client = client;
			m_stream = client.GetStream();
		}

		// [u16 BE payload size][u16 BE code][payload], the payload being the SmartStream buffer.
		public bool Read(out ushort code, out byte[] payload)
		{
			code = 0;
			payload = null;
			byte[] head = new byte[4];
			if (!ReadAll(head))
				return false;
			code = (ushort)((head[2] << 8) | head[3]);
			payload = new byte[(head[0] << 8) | head[1]];
			return ReadAll(payload);
		}

		private bool ReadAll(byte[] buf)
		{
			int got = 0;
			while (got < buf.Length)
			{
				int n = m_stream.Read(buf, got, buf.Length - got);
				if (n <= 0)
					return false;
				got += n;
			}
			return true;
		}

		public void Send(ushort code, Action<OSmartStream> body)
		{
			lock (m_send)
			{
				if (Closed)
					return;
				Out p = new Out(code, body);
				p.PrepareSendBuffer();
				try
				{
					(m_batch ?? (Stream)m_stream).Write(p.EncodedBuffer.Buffer, 0, p.EncodedBuffer.Size);
				}
				catch (Exception)
				{
					Close();
				}
				p.Dispose();
			}
		}

		// The packets that sends sends, written at once (as one segment reaches the client, read together).
		public void Batch(Action sends)
		{
			lock (m_send)
			{
				m_batch = new MemoryStream();
				try
				{
					sends();
				}
				finally
				{
					byte[] all = m_batch.ToArray();
					m_batch = null;
					try
					{
						if (!Closed)
							m_stream.Write(all, 0, all.Length);
					}
					catch (Exception)
					{
						Close();
					}
				}
			}
		}

		// A packet that starts with T: the next transNum of this session.
		public void SendT(ushort code, Action<OSmartStream> body)
		{
			Send(code, o =>
			{
				o.Encode2(++Trans);
				body(o);
			});
		}

		public void Close()
		{
			Closed = true;
			m_client.Close();
		}
	}

	// A reply or notification written by the project's own SmartPacket (framing, encryption, signature).
	public class Out : SmartPacket
	{
		private readonly Action<OSmartStream> m_body;

		public Out(ushort code, Action<OSmartStream> body)
		{
			m_code = code;
			m_body = body;
		}

		public override void DoEncoding(OSmartStream ossStream)
		{
			m_body(ossStream);
		}
	}

	// A SimpleStream object (main code, sub 1, version 1) written by a lambda; objects nest by serializing inside it.
	public class Obj : SimpleStreamSerializable
	{
		private readonly Action<SerializableEncoder, SimpleStream> m_write;
		private readonly Action<SerializableDecoder> m_read;

		public Obj(ushort mainCode, Action<SerializableEncoder, SimpleStream> write)
			: base(mainCode, 1, 1)
		{
			m_write = write;
		}

		public Obj(ushort mainCode, Action<SerializableDecoder> read)
			: base(mainCode, 1, 1)
		{
			m_read = read;
		}

		protected override bool OnSerialize(SerializableEncoder encoder, SimpleStream stream)
		{
			m_write(encoder, stream);
			return true;
		}

		protected override bool OnDeSerialize(SerializableDecoder decoder, SimpleStream stream)
		{
			m_read(decoder);
			return decoder.IsValid();
		}

		// The stream image of objects written one after the other, trimmed to its size.
		public static byte[] Image(Action<SimpleStream> write)
		{
			SimpleStream s = new SimpleStream();
			write(s);
			byte[] image = new byte[s.GetBufferSize()];
			Array.Copy(s.GetBufferPtr(), image, image.Length);
			return image;
		}

		public static byte[] Image(Obj obj)
		{
			return Image(s => obj.Serialize(s));
		}
	}
}
