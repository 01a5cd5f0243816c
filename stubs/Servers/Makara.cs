// Stand-in for the game's Makara multiplayer lobby server (not the real one): rooms of the clients that joined with a Varuna session, relaying what each player does to the others.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2;

namespace BF2.Servers
{
	public class Makara : Listener
	{
		private const ushort DeleUserCode = 21828;		// DeleUserSerializable's main code ('UD'; the class is internal)

		public class Member
		{
			public Conn Conn;
			public bool Ready;
			public int Score;
			public uint Perfect;
			public uint Weight;
			public bool Guard;
		}

		public class Room
		{
			public byte League;
			public uint Map;
			public byte Size;
			public List<Member> Members = new List<Member>();
			public bool Started;
			public Timer Timer;
		}

		private readonly List<Room> m_rooms = new List<Room>();
		private readonly Random m_random = new Random();

		public Makara(Store store)
			: base(store)
		{
		}

		protected override void Closed(Conn c)
		{
			lock (m_store.Lock)
				Exit(c);
		}

		protected override void Handle(Conn c, ushort code, ISmartStream q)
		{
			lock (m_store.Lock)
			{
				if (code == 2 || code == 3)		// CLOSE_CONNECTION, KEEP_ALIVE: no reply
					return;
				q.Decode2();	// T: the replies carry this session's own counter
				if (code != 101 && c.User == null)
				{
					Log("Makara: request " + code + " before JOIN_LOBBY");
					c.Close();
					return;
				}
				Room room = c.Room as Room;
				Member me = room == null ? null : room.Members.First(m => m.Conn == c);
				switch (code)
				{
				case 101:	// JOIN_LOBBY with the Varuna session; a rejoin goes on from the client's transNum
				{
					ulong session = q.Decode8();
					UserData u = m_store.FindUser(q.Decode4());
					byte already = q.Decode1();
					ushort recvTrans = q.Decode2();
					uint r = 0;
					if (u == null || u.Session != session)
						r = (uint)VARUNA_SERVER_ERROR.ERR_NOT_LOGIN_STATE;
					else
					{
						c.User = u;
						if (already != 0)
							c.Trans = recvTrans;
					}
					c.SendT(101, o => { o.Encode4(r); o.Encode1(already); });
					break;
				}
				case 102:	// LEAVE_LOBBY
				case 107:	// EXIT_ROOM
					Exit(c);
					c.SendT(code, o => o.Encode4(0));
					break;
				case 103:	// MAKE_ROOM
				case 104:	// FIND_ROOM: the friend's room, else an open one like it, else a new one
				{
					uint friend = code == 104 ? q.Decode4() : 0;
					byte league = q.Decode1();
					uint map = q.Decode4();
					byte size = q.Decode1();
					if (code == 103)
						q.Decode4();
					Exit(c);
					Room found = null;
					if (code == 104)
						found = m_rooms.FirstOrDefault(x => !x.Started && x.Members.Count < x.Size
							&& (friend != 0 ? x.Members.Any(m => m.Conn.User.SN == friend) : x.League == league && (map == 0 || x.Map == map) && x.Size == size));
					uint r = friend != 0 && found == null ? (uint)VARUNA_SERVER_ERROR.ERR_DATA_NOT_EXIST : 0;
					c.SendT(code, o => o.Encode4(r));
					if (r == 0)
						Enter(c, found ?? NewRoom(league, map, size));
					break;
				}
				case 110:	// SET_READY: all ready in a full room starts the game
				{
					byte ready = q.Decode1();
					if (me != null)
						me.Ready = ready != 0;
					c.SendT(110, o => { o.Encode4(0); o.Encode1(ready); });
					if (me == null)
						break;
					Others(room, c, m => m.SendT(111, o => { o.Encode4(c.User.SN); o.Encode1(ready); }));
					if (!room.Started && room.Members.Count == room.Size && room.Members.All(m => m.Ready))
						StartGame(room);
					break;
				}
				case 113:	// SIGNAL_OTHERS
					c.SendT(113, o => o.Encode4(0));
					if (me != null)
						Others(room, c, m => m.SendT(114, o => o.Encode4(c.User.SN)));
					break;
				case 116:	// PLAY_MULTI_START
					c.SendT(116, o => o.Encode4(0));
					if (me != null)
						Others(room, c, m => m.SendT(117, o => o.Encode4(c.User.SN)));
					break;
				case 118:	// PLAY_MULTI_END: the score is the fish's weight plus the bonuses
				{
					bool failed = q.Decode1() != 0;
					uint fish = 0, weight = 0, length = 0, perfect = 0, control = 0;
					byte grade = 0;
					if (!failed)
					{
						fish = q.Decode4();
						grade = q.Decode1();
						weight = q.Decode4();
						length = q.Decode4();
						perfect = q.Decode4();
						control = q.Decode4();
					}
					int delta = failed ? 0 : (int)(weight + perfect + control);
					if (me != null)
					{
						me.Score += delta;
						me.Perfect += perfect;
						me.Weight += weight;
					}
					c.SendT(118, o => { o.Encode4(0); o.Encode4((uint)delta); });
					if (me != null)
						Others(room, c, m => m.SendT(119, o =>
						{
							o.Encode4(c.User.SN);
							o.Encode4((uint)delta);
							o.Encode1((byte)(failed ? 1 : 0));
							if (!failed)
							{
								o.Encode4(fish); o.Encode1(grade); o.Encode4(weight); o.Encode4(length); o.Encode4(perfect); o.Encode4(control);
							}
						}));
					break;
				}
				case 120:	// PLAY_MULTI_ITEM: the others see it played (no score change) as the second item of OPPO_PLAYED_ITEM (none
				{			// first): a help item on the player, an attack on all the others; a guarded angler's guard takes the attack first
					byte type = q.Decode1();
					c.SendT(120, o => o.Encode4(0));
					if (me == null)
						break;
					bool help = type == (byte)enMULTI_ITEM.HELP_GROUNDBAIT || type == (byte)enMULTI_ITEM.HELP_BIGFISH || type == (byte)enMULTI_ITEM.HELP_FISHES;
					if (!help && type != (byte)enMULTI_ITEM.ATTACK_WAVE)
					{
						foreach (Member guarded in room.Members.Where(m => m != me && m.Guard).ToArray())
						{
							guarded.Guard = false;
							Others(room, c, m => PlayedItem(m, c.User.SN, (byte)enMULTI_ITEM.HELP_GUARD, guarded.Conn.User.SN));
						}
					}
					Others(room, c, m => PlayedItem(m, c.User.SN, type, help ? c.User.SN : 0));
					break;
				}
				case 124:	// ACQUIRE_MULTI_ITEM: the guard held (type HELP_GUARD) or dropped
				{
					byte type = q.Decode1();
					bool acquired = q.Decode1() != 0;
					if (me != null && type == (byte)enMULTI_ITEM.HELP_GUARD)
						me.Guard = acquired;
					c.SendT(124, o => o.Encode4(0));
					break;
				}
				default:
					Log("Makara: no stand-in for request " + code);
					break;
				}
			}
		}

		private Room NewRoom(byte league, uint map, byte size)
		{
			List<uint> maps = m_store.Settings.MultiMaps;	// map 0: any map, the server picks one
			Room room = new Room { League = league, Map = map != 0 ? map : maps[m_random.Next(maps.Count)], Size = Math.Max(size, (byte)1) };
			m_rooms.Add(room);
			return room;
		}

		// USER_ENTERED_ROOM to the newcomer, OPPO_ENTERED_ROOM both ways; a full room freezes (its players then get ready).
		private void Enter(Conn c, Room room)
		{
			UserData u = c.User;
			room.Members.Add(new Member { Conn = c });
			c.Room = room;
			c.SendT(105, o =>
			{
				o.Encode4(room.Map);
				o.Encode1(room.Size);
				o.Encode4(u.Record.Win);
				o.Encode4(u.Record.Lose);
				o.Encode4(u.Record.Played);
				o.Encode4(m_store.RankOf(Store.GameCode, (byte)RANK_MODE.MULTI, u.SN));
				o.Encode4(0);		// hp
			});
			Others(room, c, m =>
			{
				m.SendT(106, o => { o.Encode1(1); o.EncodeBuffer(DeleUser(u)); });
				c.SendT(106, o => { o.Encode1(1); o.EncodeBuffer(DeleUser(m.User)); });
			});
			if (room.Members.Count == room.Size)
				All(room, m => m.SendT(109, o => { }));
		}

		private void Exit(Conn c)
		{
			Room room = c.Room as Room;
			if (room == null)
				return;
			room.Members.RemoveAll(m => m.Conn == c);
			c.Room = null;
			Others(room, c, m => m.SendT(106, o => { o.Encode1(0); o.Encode4(c.User.SN); }));
			if (room.Members.Count == 0)
			{
				if (room.Timer != null)
					room.Timer.Dispose();
				m_rooms.Remove(room);
			}
		}

		private void StartGame(Room room)
		{
			room.Started = true;
			foreach (Member m in room.Members)
			{
				m.Score = 0;
				m.Perfect = 0;
				m.Weight = 0;
			}
			All(room, m => m.SendT(112, o => { }));
			int total = m_store.Settings.MultiGameSeconds, show = Math.Min(m_store.Settings.MultiShowTimeSeconds, total);
			int step = 0;
			room.Timer = new Timer(_ =>
			{
				lock (m_store.Lock)
				{
					if (!m_rooms.Contains(room) || !room.Started)
						return;
					if (step++ == 0 && show > 0)
					{
						All(room, m => m.SendT(123, o => o.Encode2((ushort)show)));
						room.Timer.Change(show * 1000, Timeout.Infinite);
					}
					else
						CloseGame(room);
				}
			}, null, (total - show) * 1000, Timeout.Infinite);
		}

		// GAME_CLOSED: ranks by score; the result goes to each player's record, multi points and the MULTI ranking.
		private void CloseGame(Room room)
		{
			room.Started = false;
			room.Timer.Dispose();
			room.Timer = null;
			List<Member> order = room.Members.OrderByDescending(m => m.Score).ToList();
			bool draw = order.Count > 1 && order.All(m => m.Score == order[0].Score);
			foreach (Member m in order)
			{
				m.Ready = false;
				RecordData rec = m.Conn.User.Record;
				rec.Played++;
				if (draw)
				{
					rec.Draw++;
					rec.DrawStreak++;
				}
				else
				{
					rec.DrawStreak = 0;
					if (m == order[0])
						rec.Win++;
					else
						rec.Lose++;
				}
				m.Conn.User.PointMulti += (uint)m.Score;
				m_store.SetScore(Store.GameCode, (byte)RANK_MODE.MULTI, m.Conn.User.SN, m.Conn.User.PointMulti, 0, false);
			}
			uint total = (uint)m_store.Ranking(Store.GameCode, (byte)RANK_MODE.MULTI).Count;
			foreach (Member m in order)
			{
				byte state = (byte)(draw ? 3 : m == order[0] ? 1 : 2);
				uint myRank = m_store.RankOf(Store.GameCode, (byte)RANK_MODE.MULTI, m.Conn.User.SN);
				m.Conn.SendT(122, o =>
				{
					o.Encode1(state);
					o.Encode4(myRank);
					o.Encode4(total);
					o.Encode1((byte)order.Count);
					foreach (Member x in order)
					{
						o.Encode1((byte)(order.FindIndex(y => y.Score == x.Score) + 1));
						o.Encode4(x.Conn.User.SN);
						o.Encode4((uint)x.Score);
						o.Encode4(x.Perfect);
						o.Encode4(x.Weight);
						o.Encode4(0);		// reward coin
						o.Encode4((uint)x.Score);		// reward multi points
					}
				});
			}
		}

		private static void PlayedItem(Conn to, uint user, byte type, uint target)
		{
			to.SendT(121, o =>
			{
				o.Encode4(0); o.Encode1((byte)enMULTI_ITEM.NONE); o.Encode4(0); o.Encode4(0);
				o.Encode4(user); o.Encode1(type); o.Encode4(target); o.Encode4(0);
			});
		}

		private byte[] DeleUser(UserData u)
		{
			return Obj.Image(new Obj(DeleUserCode, (e, s) =>
			{
				e.Encode4(u.SN);
				e.EncodeString(u.Nickname);
				e.Encode2(u.Country);
				e.Encode4(0);		// hp
				e.Encode4(m_store.RankOf(Store.GameCode, (byte)RANK_MODE.MULTI, u.SN));
			}));
		}

		private static void Others(Room room, Conn c, Action<Conn> send)
		{
			foreach (Member m in room.Members.ToArray())
			{
				if (m.Conn != c)
					send(m.Conn);
			}
		}

		private static void All(Room room, Action<Conn> send)
		{
			Others(room, null, send);
		}
	}
}
