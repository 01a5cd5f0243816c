// Stand-in for the game servers' database (not the real one): the accounts, each user's game data and the ranking scores, in memory, shared by the stand-in servers.
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeMex.Game.BigFish2;

namespace BF2.Servers
{
	public class InvenSlot
	{
		public uint Item;
		public byte Qty;
		public byte Flag;		// bit0 equipped, bit1 activated
	}

	public class Inven
	{
		public InvenSlot[] Slots = Enumerable.Range(0, (int)SIZE.INVENTORY_SLOT_MAX).Select(i => new InvenSlot()).ToArray();
		public bool Unlock;
	}

	public class RepFishData
	{
		public uint Count;
		public byte GradeMax;
		public uint WeightMax;
		public uint LengthMax;
	}

	public class StageData
	{
		public uint Map;
		public uint Clear;
		public uint Failed;
		public byte ScoreArcade;
		public byte ScoreSim;
		public byte FailStArcade;
		public byte FailStSim;
		public byte RankCode;
		public uint MapPoint;
		public SortedDictionary<uint, RepFishData> Fishes = new SortedDictionary<uint, RepFishData>();
	}

	public class FishData
	{
		public ulong SN;
		public uint Code;
		public byte Grade;
		public uint Weight;
		public uint Length;
		public uint Life;
		public byte Eaten;
	}

	public class AquaObjectData
	{
		public ulong SN;
		public uint Item;
		public uint X, Y, Scale, Layer;
	}

	public class AquariumData
	{
		public byte Grade = 1;
		public List<FishData> Fishes = new List<FishData>();
		public List<AquaObjectData> Objects = new List<AquaObjectData>();
	}

	public class MiniGameData
	{
		public uint ScoreMax;
		public ulong LastPlayed;
	}

	public class GiftData
	{
		public ulong SN;
		public uint Goods;
		public string Sender;
		public byte Type;
	}

	public class CFGiftData
	{
		public ulong SN;
		public ulong FishSN;
		public byte Food;
	}

	public class NoticeData
	{
		public ulong SN;
		public string Title;
		public string Contents;
		public ulong Date;
	}

	public class RecordData
	{
		public uint Win, Lose, Played, Draw;
		public ushort DrawStreak;
		public uint[] Perfect = new uint[5];
		public uint LineBreak;
	}

	public class UserData
	{
		public uint SN;
		public ulong Session;
		public byte Type;
		public string Id;
		public string Pwd;
		public string Nickname;
		public ushort Country;
		public byte Level = 1;
		public uint Coin;
		public uint PointSingle, PointMulti, PointAqua, Popularity;
		public ulong AquaLastChecked;
		public byte Flags;
		public List<uint> Characters = new List<uint>();
		public uint[] ItemSlots = new uint[Enum.GetValues(typeof(ITEM_SLOT_ID)).Length];
		public Inven[] Inventories = Enumerable.Range(0, 4).Select(i => new Inven { Unlock = i == 0 }).ToArray();
		public SortedDictionary<uint, ulong[]> Missions = new SortedDictionary<uint, ulong[]>();	// code -> received, achieved
		public SortedDictionary<uint, StageData> Stages = new SortedDictionary<uint, StageData>();
		public SortedDictionary<byte, MiniGameData> MiniGames = new SortedDictionary<byte, MiniGameData>();
		public RecordData Record = new RecordData();
		public List<AquariumData> Aquariums = new List<AquariumData>();
		public SortedDictionary<uint, ushort> AquaItems = new SortedDictionary<uint, ushort>();
		public List<GiftData> Gifts = new List<GiftData>();
		public List<CFGiftData> CFGifts = new List<CFGiftData>();
		public List<NoticeData> Notices = new List<NoticeData>();
		public List<uint> Friends = new List<uint>();
		public List<string> FriendRequests = new List<string>();
		public Conn Online;		// the Varuna connection logged in as this user

		// Adds qty of item to the inventory (stacking on the same item first); the slots changed, or null when it does not fit.
		public List<byte[]> AddItem(uint item, uint qty)
		{
			long room = Inventories.Where(i => i.Unlock).SelectMany(i => i.Slots).Sum(s => s.Item == 0 ? 255 : s.Item == item ? 255 - s.Qty : 0);
			if (room < qty)
				return null;
			List<byte[]> changed = new List<byte[]>();
			for (byte pass = 0; pass < 2 && qty > 0; pass++)
			{
				for (byte inv = 0; inv < Inventories.Length && qty > 0; inv++)
				{
					if (!Inventories[inv].Unlock)
						continue;
					for (byte slot = 0; slot < Inventories[inv].Slots.Length && qty > 0; slot++)
					{
						InvenSlot s = Inventories[inv].Slots[slot];
						if (pass == 0 ? s.Item != item || s.Qty == 255 : s.Item != 0)
							continue;
						s.Item = item;
						uint add = Math.Min(qty, 255u - s.Qty);
						s.Qty += (byte)add;
						qty -= add;
						changed.Add(new byte[] { inv, slot });
					}
				}
			}
			return changed;
		}
	}

	public class RankEntry
	{
		public uint SN;
		public uint Score;
		public uint Param;
		public long Seq;		// ties rank the earlier score first
	}

	public class Store
	{
		public const uint GameCode = BF2Global.server_gameCode;		// ProxyServer.BIGFISH2_GAME_CODE: the ranking of the RANK_MODE modes
		public const uint ResetRankingFish = 1;		// ProxyServer's reset ranking codes: biggest fish, aquarium points
		public const uint ResetRankingAqua = 2;

		public readonly object Lock = new object();
		public readonly Settings Settings;
		public int VarunaPort, MakaraPort, PrilevikPort;
		public readonly Dictionary<uint, string> PushDevices = new Dictionary<uint, string>();	// PMS: each user key's device key

		private readonly Dictionary<string, UserData> m_byId = new Dictionary<string, UserData>();
		private readonly Dictionary<uint, UserData> m_bySN = new Dictionary<uint, UserData>();
		private readonly Dictionary<ulong, Dictionary<uint, RankEntry>> m_ranks = new Dictionary<ulong, Dictionary<uint, RankEntry>>();
		private readonly Random m_random = new Random();
		private uint m_nextSN = 10001;
		private ulong m_nextItemSN = 1;
		private uint m_nextGuest = 1;
		private long m_rankSeq;

		public Store(Settings settings)
		{
			Settings = settings;
		}

		public void SetAddresses(int varuna, int makara, int prilevik)
		{
			VarunaPort = varuna;
			MakaraPort = makara;
			PrilevikPort = prilevik;
		}

		public string NewGuestId()
		{
			string id;
			do
				id = "guest" + m_nextGuest++ + "x" + m_random.Next(0x1000, 0x10000).ToString("x");
			while (m_byId.ContainsKey(id));
			return id;
		}

		public ulong NewSession()
		{
			return ((ulong)m_random.Next() << 32) | (uint)m_random.Next();
		}

		public ulong NewItemSN()
		{
			return m_nextItemSN++;
		}

		public UserData FindUser(string id)
		{
			UserData u;
			m_byId.TryGetValue(id, out u);
			return u;
		}

		public UserData FindUser(uint sn)
		{
			UserData u;
			m_bySN.TryGetValue(sn, out u);
			return u;
		}

		public UserData FindByNickname(string nickname)
		{
			return m_bySN.Values.FirstOrDefault(u => u.Nickname == nickname);
		}

		public UserData Register(byte type, string id, string pwd, string nickname, ushort country, uint character)
		{
			UserData u = new UserData();
			u.SN = m_nextSN++;
			u.Type = type;
			u.Id = id;
			u.Pwd = pwd;
			u.Nickname = nickname;
			u.Country = country;
			u.Coin = Settings.StartCoin;
			u.Characters.Add(character);
			for (int i = 0; i < Settings.StartAquariums; i++)
				u.Aquariums.Add(new AquariumData());
			ulong now = Converter.GetUlong(DateTime.Now);
			foreach (GlsNotice n in Settings.UserNotices)
				u.Notices.Add(new NoticeData { SN = n.SN, Title = n.Title, Contents = n.Contents, Date = now });
			m_byId.Add(id, u);
			m_bySN.Add(u.SN, u);
			SetScore(ResetRankingAqua, 0, u.SN, u.PointAqua, 0, false);
			return u;
		}

		public void ChangeId(UserData u, string id)
		{
			m_byId.Remove(u.Id);
			u.Id = id;
			m_byId.Add(id, u);
		}

		private static ulong Key(uint gameCode, byte mode)
		{
			return ((ulong)gameCode << 8) | mode;
		}

		// Sets a user's score in a ranking; keepBest keeps the higher of the old and the new one.
		public void SetScore(uint gameCode, byte mode, uint sn, uint score, uint param, bool keepBest)
		{
			Dictionary<uint, RankEntry> board;
			if (!m_ranks.TryGetValue(Key(gameCode, mode), out board))
				m_ranks.Add(Key(gameCode, mode), board = new Dictionary<uint, RankEntry>());
			RankEntry e;
			if (board.TryGetValue(sn, out e) && keepBest && e.Score >= score)
				return;
			board[sn] = new RankEntry { SN = sn, Score = score, Param = param, Seq = ++m_rankSeq };
		}

		public List<RankEntry> Ranking(uint gameCode, byte mode)
		{
			Dictionary<uint, RankEntry> board;
			if (!m_ranks.TryGetValue(Key(gameCode, mode), out board))
				return new List<RankEntry>();
			return board.Values.OrderByDescending(e => e.Score).ThenBy(e => e.Seq).ToList();
		}

		// 1-based rank of the user, 0 when unranked
		public uint RankOf(uint gameCode, byte mode, uint sn)
		{
			return (uint)(Ranking(gameCode, mode).FindIndex(e => e.SN == sn) + 1);
		}
	}
}
