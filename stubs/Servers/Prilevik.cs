// Stand-in for the game's Prilevik ranking server (not the real one): answers the client's PrilevikServer from the scores the other stand-ins submitted to the Store, sorted.
using System;
using System.Collections.Generic;
using System.Linq;
using CyleDor.Foundation.Network.NWI;

namespace BF2.Servers
{
	public class Prilevik : Listener
	{
		public Prilevik(Store store)
			: base(store)
		{
		}

		protected override void Handle(Conn c, ushort code, ISmartStream q)
		{
			lock (m_store.Lock)
			{
				switch (code)
				{
				case 3:		// KEEP_ALIVE: no reply
					break;
				case 4:		// GET_USER_RANKING: the top, then the user and cnt either side
				{
					uint gameCode = q.Decode4();
					byte mode = q.Decode1();
					uint sn = q.Decode4();
					byte cnt = q.Decode1();
					List<RankEntry> list = Window(gameCode, mode, m_store.Settings.UserRankingTop, sn, cnt, out byte top, out uint rank, out byte index);
					c.Send(4, o =>
					{
						o.Encode4(0);
						o.Encode1(mode);
						o.Encode4(sn);
						o.Encode1(top);
						o.Encode4(rank);
						o.Encode1((byte)list.Count);
						foreach (RankEntry e in list)
							Entry(o, e);
						o.Encode1(index);
					});
					break;
				}
				case 5:		// GET_TOP_RANKING: the first cnt of each mode
				{
					q.Decode4();
					List<byte> modes = new List<byte>();
					for (int n = q.Decode1(), i = 0; i < n; i++)
						modes.Add(q.Decode1());
					byte cnt = q.Decode1();
					List<KeyValuePair<byte, RankEntry>> list = new List<KeyValuePair<byte, RankEntry>>();
					foreach (byte mode in modes)
					{
						foreach (RankEntry e in m_store.Ranking(Store.GameCode, mode).Take(cnt))
							list.Add(new KeyValuePair<byte, RankEntry>(mode, e));
					}
					c.Send(5, o =>
					{
						o.Encode4(0);
						o.Encode1((byte)list.Count);
						foreach (KeyValuePair<byte, RankEntry> e in list)
						{
							o.Encode1(e.Key);
							Entry(o, e.Value);
						}
					});
					break;
				}
				case 6:		// GET_RESET_RANKING: game code 1 the biggest fish, 2 aquarium points, else (map << 16) + rank code
				{
					uint gameCode = q.Decode4();
					byte topCnt = q.Decode1();
					uint sn = q.Decode4();
					byte cnt = q.Decode1();
					List<RankEntry> list = Window(gameCode, 0, topCnt, sn, cnt, out byte top, out uint rank, out byte index);
					c.Send(6, o =>
					{
						o.Encode4(gameCode);
						o.Encode4(0);
						o.Encode4(sn);
						o.Encode1(top);
						o.Encode4(rank);
						o.Encode1((byte)list.Count);
						foreach (RankEntry e in list)
						{
							Entry(o, e);
							o.Encode4(e.Param);
						}
						o.Encode1(index);
					});
					break;
				}
				default:
					Log("Prilevik: no stand-in for request " + code);
					break;
				}
			}
		}

		// The first topCnt entries (ranks 1..top), then the ones from rank-cnt to rank+cnt not among them.
		// The client labels them 1..top, then on from rank - (index - top): index is the user's place in the list.
		private List<RankEntry> Window(uint gameCode, byte mode, int topCnt, uint sn, int cnt, out byte top, out uint rank, out byte index)
		{
			List<RankEntry> all = m_store.Ranking(gameCode, mode);
			rank = (uint)(all.FindIndex(e => e.SN == sn) + 1);
			int t = Math.Min(Math.Max(topCnt, 1), Math.Min(all.Count, 200));
			List<RankEntry> list = all.GetRange(0, t);
			if (rank > 0)
			{
				int from = Math.Max(t, (int)rank - 1 - cnt), to = Math.Min(all.Count, (int)rank + cnt);
				if (from < to)
					list.AddRange(all.GetRange(from, to - from));
			}
			top = (byte)t;
			index = (byte)(rank == 0 ? list.Count : list.FindIndex(e => e.SN == sn));
			return list;
		}

		private void Entry(OSmartStream o, RankEntry e)
		{
			UserData u = m_store.FindUser(e.SN);
			o.Encode4(e.SN);
			o.EncodeStringToUnicode(u.Nickname);
			o.EncodeStringToAnsi(u.Id);		// param1: the user ID (for the profile picture)
			o.Encode4(e.Score);
		}
	}
}
