// Stand-in for the game's Varuna server (user and game data; not the real one): answers each request of the client's VarunaServer from the Store, in the client's packet layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2;

namespace BF2.Servers
{
	public class Varuna : Listener
	{
		// main codes of the SimpleStream objects, as the client's classes declare them
		private static readonly ushort UserCode = new User().m_objectMainCode;
		private static readonly ushort ConfigCode = new VarunaConfig().m_objectMainCode;
		private static readonly ushort MissionCode = new UserMission().m_objectMainCode;
		private static readonly ushort ItemSlotsCode = new ItemSlots().m_objectMainCode;
		private static readonly ushort InventoryCode = new Inventory().m_objectMainCode;
		private static readonly ushort InvenInfoCode = new InvenInfo().m_objectMainCode;
		private static readonly ushort StageCode = new Stage().m_objectMainCode;
		private static readonly ushort StageBoxCode = new StageBox().m_objectMainCode;
		private static readonly ushort RepFishCode = new RepFish().m_objectMainCode;
		private static readonly ushort RecordCode = new Record().m_objectMainCode;
		private static readonly ushort MiniGameCode = new MiniGame().m_objectMainCode;
		private static readonly ushort MiniGameBoxCode = new MiniGameBox().m_objectMainCode;
		private static readonly ushort AquariumCode = new Aquarium().m_objectMainCode;
		private static readonly ushort AquariumBoxCode = new AquariumBox().m_objectMainCode;
		private static readonly ushort FriendGroupCode = new FriendGroup().m_objectMainCode;
		private static readonly ushort FriendInfoCode = new FriendInfo().m_objectMainCode;
		private static readonly ushort FriendUserCode = new FriendUser().m_objectMainCode;
		private static readonly ushort FriendRequestCode = new FriendRequest().m_objectMainCode;

		private const int ChunkSize = 16000;	// GET_FRIEND_LIST_REPLY chunks: a frame holds 16 KiB

		public Varuna(Store store)
			: base(store)
		{
		}

		protected override void Closed(Conn c)
		{
			lock (m_store.Lock)
			{
				if (c.User != null && c.User.Online == c)
					c.User.Online = null;
			}
		}

		protected override void Handle(Conn c, ushort code, ISmartStream q)
		{
			lock (m_store.Lock)
			{
				if (code > 10 && c.User == null)
				{
					Log("Varuna: request " + code + " before LOGIN");
					c.Close();
					return;
				}
				if (code > 10)
					q.Decode2();	// T: the replies carry this session's own counter
				Dispatch(c, code, q);
			}
		}

		private void Dispatch(Conn c, ushort code, ISmartStream q)
		{
			UserData u = c.User;
			Settings set = m_store.Settings;
			uint r = 0;
			switch (code)
			{
			case 1:		// HELLO
				q.Decode2(); q.Decode2(); q.Decode1(); q.Decode1();
				c.Send(1, o => { o.Encode4(0); o.Encode1(0); o.EncodeBuffer(ConfigImage()); });
				break;
			case 2:		// CLOSE_CONNECTION, KEEP_ALIVE: no reply
			case 3:
				break;
			case 4:		// CHECK_USER_ID
			{
				q.Decode1();
				bool exists = m_store.FindUser(q.DecodeAnsiToString()) != null;
				c.Send(4, o => { o.Encode4(0); o.Encode1((byte)(exists ? 1 : 0)); });
				break;
			}
			case 5:		// CHECK_NICKNAME: b0 a user has it (the shop's gift check reads it so), b1 a master
			{
				bool taken = m_store.FindByNickname(q.DecodeUnicodeToString()) != null;
				c.Send(5, o => { o.Encode4(0); o.Encode1((byte)(taken ? 1 : 0)); });
				break;
			}
			case 6:		// GET_GUEST_ID
			{
				string id = m_store.NewGuestId();
				c.Send(6, o => { o.Encode4(0); o.EncodeStringToAnsi(id); });
				break;
			}
			case 7:		// REGISTER_USER
			{
				byte type = q.Decode1();
				string id = q.DecodeAnsiToString(), pwd = q.DecodeAnsiToString(), nick = q.DecodeUnicodeToString();
				ushort country = q.Decode2();
				uint chr = q.Decode4();
				if (m_store.FindUser(id) != null)
					r = (uint)BFNetworkErrorCode.DUPLICATED_USERID;
				else if (m_store.FindByNickname(nick) != null)
					r = (uint)BFNetworkErrorCode.DUPLICATED_NICKNAME;
				else
					m_store.Register(type, id, pwd, nick, country, chr);
				c.Send(7, o => o.Encode4(r));
				break;
			}
			case 8:		// LOGIN (on relogin: LOGIN then SYNC)
				Login(c, q);
				break;
			case 10:	// LOGOUT: no reply; the server ends the session (the client's next request connects anew)
				if (u != null && u.Online == c)
					u.Online = null;
				c.User = null;
				c.Close();
				break;
			case 11:	// CONVERT_USER
			{
				byte type = q.Decode1();
				string id = q.DecodeAnsiToString(), pwd = q.DecodeAnsiToString();
				UserData other = m_store.FindUser(id);
				if (other != null && other != u)
					r = (uint)BFNetworkErrorCode.DUPLICATED_USERID;
				else
				{
					u.Type = type;
					u.Pwd = pwd;
					m_store.ChangeId(u, id);
				}
				c.SendT(11, o =>
				{
					o.Encode4(r);
					if (r != 0)
						return;
					o.Encode1(u.Type);
					o.EncodeStringToAnsi(u.Id);
					o.EncodeStringToUnicode(u.Nickname);
				});
				break;
			}
			case 12:	// READ_NOTICE
			{
				List<ulong> sns = ReadList(q, () => q.Decode8());
				u.Notices.RemoveAll(n => sns.Contains(n.SN));
				c.SendT(12, o => { o.Encode4(0); WriteList(o, sns, sn => o.Encode8(sn)); });
				break;
			}
			case 13:	// CHANGE_NICKNAME
			{
				string nick = q.DecodeUnicodeToString();
				UserData other = m_store.FindByNickname(nick);
				if (other != null && other != u)
					r = (uint)BFNetworkErrorCode.DUPLICATED_NICKNAME;
				else
					u.Nickname = nick;
				c.SendT(13, o => { o.Encode4(r); o.EncodeStringToUnicode(nick); });
				break;
			}
			case 15:	// BUY_GOODS
				BuyGoods(c, q);
				break;
			case 18:	// MOVE_ITEM
			{
				byte[] from = { q.Decode1(), q.Decode1() };
				InvenSlot src = Slot(u, from[0], from[1]);
				byte cnt = q.Decode1();
				byte[] to = { q.Decode1(), q.Decode1() };
				InvenSlot dst = Slot(u, to[0], to[1]);
				if (src == null || dst == null || src.Qty < cnt || (dst.Item != 0 && dst.Item != src.Item) || dst.Qty + cnt > 255)
					r = (uint)BFNetworkErrorCode.INVALID_INVENNUM_OR_SLOTNUM;
				else if (cnt > 0 && src != dst)
				{
					dst.Item = src.Item;
					dst.Qty += cnt;
					src.Qty -= cnt;
					if (src.Qty == 0)
					{
						dst.Flag |= src.Flag;
						src.Item = 0;
						src.Flag = 0;
					}
					InventorySlotUpdated(c, new List<byte[]> { from, to });	// the client learns the moved slots as after a use or sale
				}
				c.SendT(18, o => o.Encode4(r));
				break;
			}
			case 19:	// USE_ITEM
			case 51:	// SELL_ITEM_IN_INVENTORY
			{
				byte[] at = { q.Decode1(), q.Decode1() };
				InvenSlot s = Slot(u, at[0], at[1]);
				byte qty = q.Decode1();
				int unequipped = -1;
				uint reward = 0;
				if (s == null || s.Item == 0 || s.Qty < qty)
					r = (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_ITEM_IN_INVENTORY_SLOT;
				else if (code == 19 && m_store.Settings.Treasures.TryGetValue(s.Item, out reward)	// a box opened gives what it holds
					&& (r = Grant(c, m_store.Settings.Goods[reward], 0)) != 0)
					reward = 0;
				else
				{
					s.Qty -= qty;
					if (s.Qty == 0)
					{
						if ((s.Flag & 1) != 0)
							unequipped = Array.IndexOf(u.ItemSlots, s.Item);
						if (unequipped >= 0)
							u.ItemSlots[unequipped] = 0;
						s.Item = 0;
						s.Flag = 0;
					}
					InventorySlotUpdated(c, new List<byte[]> { at });
				}
				c.SendT(code, o =>
				{
					o.Encode4(r);
					if (r != 0)
						return;
					if (code == 19)
						o.Encode4(reward);	// the reward goods, if any
					o.Encode1((byte)(unequipped >= 0 ? 1 : 0));
					o.Encode1((byte)Math.Max(unequipped, 0));
				});
				break;
			}
			case 20:	// EQUIP_ITEM
			{
				byte equip = q.Decode1(), slotId = q.Decode1();
				InvenSlot s = Slot(u, q.Decode1(), q.Decode1());
				uint item = 0;
				if (s == null || slotId >= u.ItemSlots.Length || (equip != 0 && s.Item == 0))
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_ITEM_SLOT_ID;
				else
				{
					foreach (InvenSlot other in u.Inventories.SelectMany(i => i.Slots).Where(x => x.Item == u.ItemSlots[slotId]))
						other.Flag &= 0xFE;
					if (equip != 0)
					{
						item = s.Item;
						s.Flag |= 1;
					}
					else
						s.Flag &= 0xFE;
					u.ItemSlots[slotId] = item;
				}
				c.SendT(20, o => { o.Encode4(r); o.Encode1(equip); o.Encode1(slotId); o.Encode4(item); });
				break;
			}
			case 21:	// ACTIVATE_ITEM
			{
				byte on = q.Decode1();
				InvenSlot s = Slot(u, q.Decode1(), q.Decode1());
				if (s == null)
					r = (uint)BFNetworkErrorCode.INVALID_INVENNUM_OR_SLOTNUM;
				else
					s.Flag = (byte)(on != 0 ? s.Flag | 2 : s.Flag & 0xFD);
				c.SendT(21, o => o.Encode4(r));
				break;
			}
			case 22:	// GET_AQUARIUM_INFO
			{
				byte[] box = Obj.Image(new Obj(AquariumBoxCode, (e, s) =>
				{
					e.Encode1((byte)u.AquaItems.Count);
					foreach (KeyValuePair<uint, ushort> item in u.AquaItems)
					{
						e.Encode4(item.Key);
						e.Encode2(item.Value);
					}
					e.Encode1((byte)u.Aquariums.Count);
				}));
				c.SendT(22, o => { o.Encode4(0); o.EncodeBuffer(box); });
				break;
			}
			case 23:	// GET_AQUARIUM_DETAIL
			{
				byte aqua = q.Decode1();
				if (aqua >= u.Aquariums.Count)
					r = (uint)BFNetworkErrorCode.INVALID_AQUANUM;
				c.SendT(23, o => { o.Encode4(r); o.Encode1(aqua); if (r == 0) o.EncodeBuffer(Obj.Image(AquariumObj(u, aqua))); });
				break;
			}
			case 24:	// USE_AQUARIUM_ITEM: replies the count left
			{
				uint item = q.Decode4();
				ushort qty = q.Decode2();
				r = TakeAquaItem(u, item, qty);
				c.SendT(24, o => { o.Encode4(r); o.Encode4(item); o.Encode2(AquaItem(u, item)); });
				break;
			}
			case 25:	// POSITION_ITEM
			{
				byte aqua = q.Decode1();
				ulong sn = q.Decode8();
				uint x = q.Decode4(), y = q.Decode4(), scale = q.Decode4(), layer = q.Decode4();
				AquaObjectData obj = aqua < u.Aquariums.Count ? u.Aquariums[aqua].Objects.FirstOrDefault(b => b.SN == sn) : null;
				if (obj == null)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_POSITIONED_ITEM_SN;
				else
				{
					obj.X = x;
					obj.Y = y;
					obj.Scale = scale;
					obj.Layer = layer;
				}
				c.SendT(25, o => { o.Encode4(r); o.Encode1(aqua); o.Encode8(sn); o.Encode4(x); o.Encode4(y); o.Encode4(scale); o.Encode4(layer); });
				break;
			}
			case 26:	// CHANGE_FISH_STATE: life 0 is a dead fish
			{
				byte aqua = q.Decode1();
				ulong sn = q.Decode8();
				uint life = q.Decode4();
				byte eaten = q.Decode1();
				FishData fish = Fish(u, aqua, sn);
				if (fish == null)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_FISH_SN;
				else if (life == 0)
					u.Aquariums[aqua].Fishes.Remove(fish);
				else
				{
					fish.Life = life;
					fish.Eaten = eaten;
				}
				c.SendT(26, o => { o.Encode4(r); o.Encode1(aqua); o.Encode8(sn); o.Encode4(life); o.Encode1(eaten); });
				break;
			}
			case 27:	// SELL_ITEM_IN_AQUARIUM
			{
				byte aqua = q.Decode1(), isFish = q.Decode1();
				ulong sn = q.Decode8();
				int removed = aqua >= u.Aquariums.Count ? 0 : isFish != 0 ? u.Aquariums[aqua].Fishes.RemoveAll(f => f.SN == sn) : u.Aquariums[aqua].Objects.RemoveAll(b => b.SN == sn);
				if (removed == 0)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_POSITIONED_ITEM_SN;
				c.SendT(27, o => { o.Encode4(r); o.Encode1(aqua); o.Encode1(isFish); o.Encode8(sn); });
				break;
			}
			case 31:	// GET_STAGE_INFO
			{
				byte[] box = Obj.Image(new Obj(StageBoxCode, (e, s) =>
				{
					e.Encode1((byte)u.Stages.Count);
					foreach (uint map in u.Stages.Keys)
						e.Encode4(map);
				}));
				c.SendT(31, o => { o.Encode4(0); o.EncodeBuffer(box); });
				break;
			}
			case 32:	// GET_STAGE_DETAIL
			{
				uint map = q.Decode4();
				StageData st;
				if (!u.Stages.TryGetValue(map, out st))
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_MAP_CODE;
				c.SendT(32, o => { o.Encode4(r); o.Encode4(map); if (r == 0) o.EncodeBuffer(Obj.Image(StageObj(st))); });
				break;
			}
			case 36:	// GET_MINIGAME_INFO
			{
				byte[] box = Obj.Image(new Obj(MiniGameBoxCode, (e, s) =>
				{
					e.Encode1((byte)u.MiniGames.Count);
					foreach (KeyValuePair<byte, MiniGameData> g in u.MiniGames)
						MiniGameObj(g.Key, g.Value).Serialize(s);
				}));
				c.SendT(36, o => { o.Encode4(0); o.EncodeBuffer(box); });
				break;
			}
			case 37:	// GET_RECORD
			{
				RecordData rec = u.Record;
				byte[] image = Obj.Image(new Obj(RecordCode, (e, s) =>
				{
					e.Encode4(rec.Win); e.Encode4(rec.Lose); e.Encode4(rec.Played); e.Encode4(rec.Draw);
					e.Encode2(rec.DrawStreak);
					foreach (uint p in rec.Perfect)
						e.Encode4(p);
					e.Encode4(rec.LineBreak);
				}));
				c.SendT(37, o => { o.Encode4(0); o.EncodeBuffer(image); });
				break;
			}
			case 39:	// PLAY_SINGLE_RESULT
				PlaySingleResult(c, q);
				break;
			case 40:	// PLAY_SINGLE_RECORD
			{
				for (int i = 0; i < 5; i++)
					u.Record.Perfect[i] += q.Decode1();
				u.Record.LineBreak += q.Decode1();
				c.SendT(40, o => o.Encode4(0));
				break;
			}
			case 41:	// PLAY_MINIGAME_RESULT: param is the coins won
			{
				uint coin = q.Decode4();
				byte game = 0;
				uint score = 0;
				ulong played = 0;
				SimpleStream ss = new SimpleStream();
				ss.SetBuffer(q.DecodeBuffer(), false);
				new Obj(MiniGameCode, d => { game = d.Decode1(); score = d.Decode4(); played = d.Decode8(); }).DeSerialize(ss);
				MiniGameData g;
				if (!u.MiniGames.TryGetValue(game, out g))
					u.MiniGames.Add(game, g = new MiniGameData());
				g.ScoreMax = Math.Max(g.ScoreMax, score);
				g.LastPlayed = played;
				byte mode = MiniGameMode(game);
				if (mode != 0)
					m_store.SetScore(Store.GameCode, mode, u.SN, g.ScoreMax, 0, true);
				u.Coin += coin;
				c.SendT(41, o => { o.Encode4(0); o.EncodeBuffer(Obj.Image(MiniGameObj(game, g))); });
				if (coin > 0)
					PointUpdated(c, POINT_TYPE.USER_COIN, coin, u.Coin);
				break;
			}
			case 42:	// CREATE_COIN: a fish's happy seconds make coins, by its grade
			{
				byte aqua = q.Decode1();
				FishData fish = Fish(u, aqua, q.Decode8());
				uint seconds = q.Decode4(), coin = 0;
				if (fish == null)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_FISH_SN;
				else
				{
					int grade = Math.Clamp(fish.Grade - 1, 0, set.FishCoins.Length - 1);
					coin = seconds / set.FishCoinSeconds[grade] * set.FishCoins[grade];
					u.Coin += coin;
				}
				c.SendT(42, o => o.Encode4(r));
				if (coin > 0)
					PointUpdated(c, POINT_TYPE.USER_COIN, coin, u.Coin);
				break;
			}
			case 43:	// ACHIEVE_MISSION
			{
				uint mission = q.Decode4();
				byte achieved = q.Decode1();
				ulong now = Converter.GetUlong(DateTime.Now);
				ulong[] dates;
				if (!u.Missions.TryGetValue(mission, out dates))
					u.Missions.Add(mission, dates = new ulong[] { now, 0 });
				if (achieved != 0 && dates[1] == 0)
					dates[1] = now;
				c.SendT(43, o => { o.Encode4(0); o.Encode4(mission); o.Encode8(dates[0]); o.Encode8(dates[1]); });
				break;
			}
			case 44:	// ACQUIRE_ITEM
			{
				List<byte[]> changed = u.AddItem(q.Decode4(), 1);
				if (changed == null)
					r = (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_INVENTORY_SLOT;
				else
					InventorySlotUpdated(c, changed);
				c.SendT(44, o => o.Encode4(r));
				break;
			}
			case 45:	// UPDATE_LEVEL
				u.Level = q.Decode1();
				c.SendT(45, o => { o.Encode4(0); o.Encode1(u.Level); });
				break;
			case 47:	// GET_GIFT_BOX
				c.SendT(47, o =>
				{
					o.Encode4(0);
					WriteList(o, u.Gifts, g => GiftFields(o, g));
				});
				break;
			case 48:	// RECEIVE_GIFT
			{
				ulong sn = q.Decode8();
				GiftData gift = u.Gifts.FirstOrDefault(g => g.SN == sn);
				Goods goods = null;
				if (gift == null || !set.Goods.TryGetValue(gift.Goods, out goods))
					r = (uint)VARUNA_SERVER_ERROR.ERR_DATA_NOT_EXIST;
				else
					r = Grant(c, goods, 0);
				if (r == 0)
					u.Gifts.Remove(gift);
				c.SendT(48, o =>
				{
					o.Encode4(r);
					o.Encode8(sn);
					if (r != 0)
						return;
					o.Encode1(1);
					o.Encode4(gift.Goods);
				});
				break;
			}
			case 50:	// CHANGE_COUNTRY_CODE
				u.Country = q.Decode2();
				c.SendT(50, o => { o.Encode4(0); o.Encode2(u.Country); });
				break;
			case 52:	// MOVE_FISH
			{
				byte src = q.Decode1();
				ulong sn = q.Decode8();
				byte dst = q.Decode1();
				FishData fish = Fish(u, src, sn);
				if (fish == null || dst >= u.Aquariums.Count)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_FISH_SN;
				else
				{
					u.Aquariums[src].Fishes.Remove(fish);
					u.Aquariums[dst].Fishes.Add(fish);
				}
				c.SendT(52, o => { o.Encode4(r); o.Encode1(src); o.Encode8(sn); o.Encode1(dst); });
				break;
			}
			case 53:	// SET_USER_DATA: type 1 the aquarium's last checked date
			{
				byte type = q.Decode1();
				ulong data = q.Decode8();
				if (type == 1)
					u.AquaLastChecked = data;
				c.SendT(53, o => { o.Encode4(0); o.Encode1(type); o.Encode8(data); });
				break;
			}
			case 54:	// BUY_MULTIPLE_GOODS
			{
				List<byte> extras = new List<byte>();
				List<uint> codes = ReadList(q, () => { uint g = q.Decode4(); extras.Add(q.Decode1()); return g; });
				Goods goods = null;
				if (codes.Any(g => !set.Goods.TryGetValue(g, out goods) || goods.Store))
					r = (uint)BFNetworkErrorCode.WRONG_GOODSCODE;
				else if (codes.Sum(g => (long)set.Goods[g].Price) > u.Coin)
					r = (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_COIN;
				List<Action> after = new List<Action>();
				uint before = u.Coin;
				for (int i = 0; i < codes.Count && r == 0; i++)
				{
					u.Coin -= set.Goods[codes[i]].Price;
					r = Grant(c, set.Goods[codes[i]], extras[i], after);
					if (r != 0)
						u.Coin += set.Goods[codes[i]].Price;
				}
				if (u.Coin != before)	// the coins paid, as every change of the user's coins is told
					PointUpdated(c, POINT_TYPE.USER_COIN, unchecked(u.Coin - before), u.Coin);
				c.Batch(() =>
				{
					c.SendT(54, o => { o.Encode4(r); if (r == 0) o.Encode4(u.Coin); });
					after.ForEach(send => send());
				});
				break;
			}
			case 55:	// RESURRECT_FISH
			{
				byte aqua = q.Decode1();
				ulong sn = q.Decode8();
				byte del = q.Decode1();
				FishData fish = Fish(u, aqua, sn);
				uint price = fish == null ? 0 : (del != 0 ? set.TombstoneClearCoins : set.ReviveCoins)[Math.Clamp(fish.Grade - 1, 0, set.ReviveCoins.Length - 1)];
				if (fish == null)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_FISH_SN;
				else if (price > u.Coin)
					r = (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_COIN;
				else if (del != 0)
					u.Aquariums[aqua].Fishes.Remove(fish);
				else
					fish.Life = set.FishLifeSeconds;
				if (r == 0)
					u.Coin -= price;
				c.SendT(55, o => { o.Encode4(r); o.Encode1(aqua); o.Encode8(sn); o.Encode1(del); if (r == 0 && del == 0) o.Encode4(fish.Life); });
				if (r == 0 && price > 0)
					PointUpdated(c, POINT_TYPE.USER_COIN, unchecked((uint)-(int)price), u.Coin);
				break;
			}
			case 57:	// ADD_FRIENDS: users by ID become friends; unknown IDs stay requested
			{
				foreach (string id in ReadList(q, () => q.DecodeAnsiToString()))
				{
					UserData f = m_store.FindUser(id);
					if (f == null)
					{
						if (!u.FriendRequests.Contains(id))
							u.FriendRequests.Add(id);
					}
					else if (f != u)
						MakeFriends(u, f);
				}
				c.SendT(57, o => o.Encode4(0));
				break;
			}
			case 58:	// GET_FRIEND_LIST -> GET_FRIEND_LIST_REPLY chunks
			{
				byte[] image = Obj.Image(new Obj(FriendGroupCode, (e, s) =>
				{
					e.Encode2((ushort)u.Friends.Count);
					foreach (uint sn in u.Friends)
						FriendInfoObj(m_store.FindUser(sn)).Serialize(s);
					new Obj(FriendRequestCode, (e2, s2) =>
					{
						e2.Encode2((ushort)u.FriendRequests.Count);
						foreach (string id in u.FriendRequests)
							e2.EncodeString(id);
					}).Serialize(s);
				}));
				for (int at = 0; at < image.Length; at += ChunkSize)
				{
					byte[] chunk = image.Skip(at).Take(ChunkSize).ToArray();
					byte last = (byte)(at + ChunkSize >= image.Length ? 1 : 0);
					c.SendT(59, o => { o.Encode4(0); o.EncodeBuffer(chunk); o.Encode1(last); });
				}
				break;
			}
			case 60:	// ADD_FRIEND_WITH_NICKNAME
			{
				UserData f = m_store.FindByNickname(q.DecodeUnicodeToString());
				if (f == null)
					r = (uint)BFNetworkErrorCode.WRONG_NICKNAME;
				else if (f == u)
					r = (uint)BFNetworkErrorCode.CANT_ADD_MYSELF_AS_FRIEND;
				else if (u.Friends.Contains(f.SN))
					r = (uint)BFNetworkErrorCode.DUPLICATED_FRIENDSN;
				else
					MakeFriends(u, f);
				c.SendT(60, o => { o.Encode4(r); if (r == 0) o.EncodeBuffer(Obj.Image(FriendInfoObj(f))); });
				break;
			}
			case 62:	// REQUEST_MATCHING: the friends online are told
			{
				foreach (uint sn in ReadList(q, () => q.Decode4()))
				{
					UserData f = m_store.FindUser(sn);
					if (f != null && f.Online != null && u.Friends.Contains(sn))
						f.Online.SendT(63, o => { o.Encode4(u.SN); o.EncodeStringToUnicode(u.Nickname); });
				}
				c.SendT(62, o => o.Encode4(0));
				break;
			}
			case 65:	// GET_USER_AQUARIUM
			{
				string nick = q.DecodeUnicodeToString();
				byte aqua = q.Decode1();
				UserData f = m_store.FindByNickname(nick);
				if (f == null)
					r = (uint)BFNetworkErrorCode.WRONG_NICKNAME;
				else if (aqua >= f.Aquariums.Count)
					r = (uint)BFNetworkErrorCode.INVALID_AQUANUM;
				c.SendT(65, o =>
				{
					o.Encode4(r);
					o.EncodeStringToUnicode(nick);
					o.Encode1(aqua);
					if (r != 0)
						return;
					o.Encode4(f.SN);
					o.Encode1(f.Type);
					o.EncodeStringToAnsi(f.Id);
					o.Encode4(f.PointAqua);
					o.Encode1((byte)f.Aquariums.Count);
					for (int i = 0; i < f.Aquariums.Count; i++)
						o.Encode1((byte)i);
					o.EncodeBuffer(Obj.Image(AquariumObj(f, aqua)));
				});
				break;
			}
			case 66:	// DO_ACTION: done, params back; a LIKE (0) of user p[0] is a charm point of that aquarium's ranking
			{
				byte id = q.Decode1();
				uint[] p = { q.Decode4(), q.Decode4(), q.Decode4(), q.Decode4() };
				UserData liked = id == 0 ? m_store.FindUser(p[0]) : null;
				if (liked != null)
					m_store.SetScore(Store.ResetRankingAqua, 0, liked.SN, liked.PointAqua + ++liked.Popularity, liked.Popularity, false);
				c.SendT(66, o => { o.Encode4(0); o.Encode1(id); foreach (uint x in p) o.Encode4(x); });
				break;
			}
			case 67:	// GET_CFGIFT_BOX
				c.SendT(67, o =>
				{
					o.Encode4(0);
					WriteList(o, u.CFGifts, g => { o.Encode8(g.SN); o.Encode8(g.FishSN); o.Encode1(g.Food); });
				});
				break;
			case 68:	// RECEIVE_CFGIFT: the food goes to the fish
			{
				List<ulong> sns = ReadList(q, () => q.Decode8());
				foreach (CFGiftData g in u.CFGifts.Where(g => sns.Contains(g.SN)))
				{
					FishData fish = u.Aquariums.SelectMany(a => a.Fishes).FirstOrDefault(f => f.SN == g.FishSN);
					if (fish != null)
						fish.Eaten = (byte)Math.Min(255, fish.Eaten + g.Food);
				}
				u.CFGifts.RemoveAll(g => sns.Contains(g.SN));
				c.SendT(68, o => { o.Encode4(0); WriteList(o, sns, sn => o.Encode8(sn)); });
				break;
			}
			case 69:	// USE_AQUARIUM_ITEM_TO_OTHER: feeds another user's fish, who gets a caught-fish gift
			{
				UserData f = m_store.FindUser(q.Decode4());
				ulong fishSN = q.Decode8();
				uint item = q.Decode4();
				ushort qty = q.Decode2();
				if (f == null)
					r = (uint)VARUNA_SERVER_ERROR.ERR_INVALID_USER_SN;
				else
					r = TakeAquaItem(u, item, qty);
				if (r == 0)
					f.CFGifts.Add(new CFGiftData { SN = m_store.NewItemSN(), FishSN = fishSN, Food = (byte)Math.Min(qty, (ushort)255) });
				c.SendT(69, o => { o.Encode4(r); o.Encode4(item); o.Encode2(AquaItem(u, item)); });
				break;
			}
			default:
				Log("Varuna: no stand-in for request " + code);
				break;
			}
		}

		private void Login(Conn c, ISmartStream q)
		{
			q.Decode1();
			string id = q.DecodeAnsiToString(), pwd = q.DecodeAnsiToString();
			q.Decode1();
			byte already = q.Decode1();
			ushort recvTrans = q.Decode2();
			UserData u = m_store.FindUser(id);
			uint r = 0;
			if (u == null)
				r = (uint)BFNetworkErrorCode.INVALID_USERID;
			else if (u.Pwd != pwd)
				r = (uint)BFNetworkErrorCode.WRONG_PASSWORD;
			if (r != 0)
			{
				c.Send(8, o => { o.Encode4(r); o.Encode1(already); });
				return;
			}
			if (c.User != null && c.User.Online == c)
				c.User.Online = null;
			c.User = u;
			u.Online = c;
			if (already != 0)
			{
				c.Trans = recvTrans;
				c.Send(8, o => { o.Encode4(0); o.Encode1(already); });
				c.Send(9, o => { });
				return;
			}
			c.Trans = 0;
			u.Session = m_store.NewSession();
			byte[] user = Obj.Image(UserObj(u));
			c.Send(8, o =>
			{
				o.Encode4(0);
				o.Encode1(0);
				WriteList(o, u.Notices, n => { o.Encode8(n.SN); o.EncodeStringToUnicode(n.Title); o.EncodeStringToUnicode(n.Contents); o.Encode8(n.Date); });
				o.EncodeBuffer(user);
			});
		}

		private void BuyGoods(Conn c, ISmartStream q)
		{
			UserData u = c.User;
			uint code = q.Decode4();
			string iap = q.DecodeAnsiToString();
			q.DecodeAnsiToString();
			byte extra = (byte)(q.Decode1() & 0x7F);
			string receiver = q.DecodeUnicodeToString();
			Goods goods;
			uint r = 0;
			uint price = 0;
			UserData to = receiver.Length > 0 ? m_store.FindByNickname(receiver) : null;
			List<Action> after = new List<Action>();
			if (!m_store.Settings.Goods.TryGetValue(code, out goods) || (goods.Store && iap.Length == 0))
				r = (uint)BFNetworkErrorCode.WRONG_GOODSCODE;
			else if (receiver.Length > 0 && to == null)
				r = (uint)BFNetworkErrorCode.WRONG_NICKNAME;
			else if ((price = iap.Length > 0 ? 0 : goods.Price) > u.Coin)	// paid in the app store: the receipt is not checked
				r = (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_COIN;
			else if (to != null)
			{
				u.Coin -= price;
				GiftData gift = new GiftData { SN = m_store.NewItemSN(), Goods = code, Sender = u.Nickname, Type = (byte)GIFT_TYPE.FROM_USER };
				to.Gifts.Add(gift);
				if (to.Online != null)
					to.Online.SendT(49, o => GiftFields(o, gift));
			}
			else
			{
				u.Coin -= price;
				r = Grant(c, goods, extra, after);
				if (r != 0)
					u.Coin += price;
			}
			if (r == 0 && price > 0)	// the coins paid, as every change of the user's coins is told
				PointUpdated(c, POINT_TYPE.USER_COIN, unchecked((uint)-(int)price), u.Coin);
			c.Batch(() =>
			{
				c.SendT(15, o => { o.Encode4(r); o.Encode4(code); o.Encode1((byte)(r == 0 ? 1 : 0)); if (r == 0) o.Encode4(u.Coin); });
				after.ForEach(send => send());
			});
		}

		// Gives goods to the user of c and notifies the client of what changed; an error code leaves the user as it was. The
		// aquarium's news go in after (when given), sent after the purchase's reply and with it (Conn.Batch): the client waits
		// for them once it has the reply, until the end of that frame.
		private uint Grant(Conn c, Goods goods, byte extra, List<Action> after = null)
		{
			UserData u = c.User;
			switch (goods.Kind)
			{
			case GoodsKind.Item:
			{
				List<byte[]> changed = u.AddItem(goods.ItemCode, goods.Count);
				if (changed == null)
					return (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_INVENTORY_SLOT;
				InventorySlotUpdated(c, changed);
				break;
			}
			case GoodsKind.Paid:
				u.Flags |= 1;	// User's flags: 1 paid by goods
				PointUpdated(c, POINT_TYPE.USER_PAID, 1, 1);
				break;
			case GoodsKind.Coin:
				u.Coin += goods.Count;
				PointUpdated(c, POINT_TYPE.USER_COIN, goods.Count, u.Coin);
				break;
			case GoodsKind.Character:
				if (u.Characters.Contains(goods.ItemCode))
					return (uint)VARUNA_SERVER_ERROR.ERR_CHARACTER_CODE_ALREADY_EXIST;
				u.Characters.Add(goods.ItemCode);
				c.SendT(34, o => { o.Encode1((byte)ITEM_TYPE.CHARACTER_PLAYER); o.Encode4(goods.ItemCode); });
				break;
			case GoodsKind.Map:
			{
				if (u.Stages.ContainsKey(goods.ItemCode))
					return (uint)VARUNA_SERVER_ERROR.ERR_MAP_CODE_ALREADY_EXIST;
				StageData st = NewStage(goods.ItemCode);
				u.Stages.Add(st.Map, st);
				c.SendT(33, o => o.EncodeBuffer(Obj.Image(StageObj(st))));
				break;
			}
			case GoodsKind.InventoryTab:
			{
				int tab = Array.FindIndex(u.Inventories, i => !i.Unlock);
				if (tab < 0)
					return (uint)VARUNA_SERVER_ERROR.ERR_NO_INVENTORY_TO_UNLOCK;
				u.Inventories[tab].Unlock = true;
				c.SendT(35, o => { o.Encode1((byte)tab); o.Encode1(1); });
				break;
			}
			case GoodsKind.AquaItem:
			{
				ushort n = (ushort)Math.Min(AquaItem(u, goods.ItemCode) + goods.Count, ushort.MaxValue);
				u.AquaItems[goods.ItemCode] = n;
				c.SendT(29, o => { o.Encode4(goods.ItemCode); o.Encode2(n); });
				break;
			}
			case GoodsKind.AquaObject:
			{
				if (extra >= u.Aquariums.Count)
					return (uint)BFNetworkErrorCode.INVALID_AQUANUM;
				AquaObjectData obj = new AquaObjectData { SN = m_store.NewItemSN(), Item = goods.ItemCode };
				u.Aquariums[extra].Objects.Add(obj);
				Later(after, () => c.SendT(28, o => { o.Encode8(obj.SN); o.Encode1(extra); o.Encode4(obj.Item); o.Encode4(obj.X); o.Encode4(obj.Y); o.Encode4(obj.Scale); o.Encode4(obj.Layer); }));
				break;
			}
			case GoodsKind.Aquarium:
			{
				AquariumData aqua = new AquariumData();
				u.Aquariums.Add(aqua);
				byte num = (byte)(u.Aquariums.Count - 1);
				Later(after, () => c.SendT(30, o => { o.Encode1(num); o.Encode1(aqua.Grade); }));
				break;
			}
			}
			return 0;
		}

		private static void Later(List<Action> after, Action send)
		{
			if (after != null)
				after.Add(send);
			else
				send();
		}

		private void PlaySingleResult(Conn c, ISmartStream q)
		{
			UserData u = c.User;
			Settings set = m_store.Settings;
			uint map = q.Decode4();
			byte flags = q.Decode1(), failStreak = q.Decode1(), score = q.Decode1();
			uint delta = q.Decode4();
			List<FishData> caught = new List<FishData>();
			List<bool> forSale = new List<bool>();
			byte n = q.Decode1();
			for (int i = 0; i < n; i++)
			{
				caught.Add(new FishData { Code = q.Decode4(), Grade = q.Decode1(), Weight = q.Decode4(), Length = q.Decode4(), Life = set.FishLifeSeconds });
				forSale.Add(q.Decode1() != 0);
			}

			StageData st;
			bool isNew = !u.Stages.TryGetValue(map, out st);
			if (isNew)
				u.Stages.Add(map, st = NewStage(map));
			if ((flags & 2) != 0)
				st.Clear++;
			if ((flags & 4) != 0)
				st.Failed++;
			if ((flags & 1) != 0)
			{
				st.ScoreArcade = Math.Max(st.ScoreArcade, score);
				st.FailStArcade = failStreak;
			}
			else
			{
				st.ScoreSim = Math.Max(st.ScoreSim, score);
				st.FailStSim = failStreak;
			}
			st.MapPoint += delta;
			u.PointSingle += delta;

			List<uint> dirty = new List<uint>();
			List<FishData> kept = new List<FishData>();
			for (int i = 0; i < caught.Count; i++)
			{
				FishData f = caught[i];
				RepFishData rep;
				if (!st.Fishes.TryGetValue(f.Code, out rep))
					st.Fishes.Add(f.Code, rep = new RepFishData());
				rep.Count++;
				if (f.Grade > rep.GradeMax || f.Weight > rep.WeightMax || f.Length > rep.LengthMax)
				{
					rep.GradeMax = Math.Max(rep.GradeMax, f.Grade);
					rep.WeightMax = Math.Max(rep.WeightMax, f.Weight);
					rep.LengthMax = Math.Max(rep.LengthMax, f.Length);
					if (!dirty.Contains(f.Code))
						dirty.Add(f.Code);
				}
				m_store.SetScore(Store.ResetRankingFish, 0, u.SN, f.Weight, f.Code, true);
				byte mode = FishMode(f.Code);
				if (mode != 0)
					m_store.SetScore(Store.GameCode, mode, u.SN, f.Weight, f.Code, true);
				if (!forSale[i] && u.Aquariums.Count > 0)
				{
					f.SN = m_store.NewItemSN();
					u.Aquariums[0].Fishes.Add(f);
					kept.Add(f);
				}
			}
			m_store.SetScore((map << 16) + st.RankCode, 0, u.SN, st.MapPoint, 0, false);
			m_store.SetScore(Store.GameCode, (byte)RANK_MODE.SINGLE, u.SN, u.PointSingle, 0, false);

			if (isNew)		// the client's stage box learns of a first-played map
				c.SendT(33, o => o.EncodeBuffer(Obj.Image(StageObj(st))));
			List<uint> codes = caught.Select(f => f.Code).Distinct().ToList();
			c.SendT(39, o =>
			{
				o.Encode4(0);
				o.Encode4(map);
				o.Encode4(st.Clear);
				o.Encode4(st.Failed);
				o.Encode1(st.ScoreArcade);
				o.Encode1(st.ScoreSim);
				o.Encode1(st.FailStArcade);
				o.Encode1(st.FailStSim);
				o.Encode4(st.MapPoint);
				WriteList(o, codes, code =>
				{
					RepFishData rep = st.Fishes[code];
					o.Encode4(code);
					o.Encode4(rep.Count);
					o.Encode1((byte)(dirty.Contains(code) ? 1 : 0));
					if (dirty.Contains(code))
					{
						o.Encode1(rep.GradeMax);
						o.Encode4(rep.WeightMax);
						o.Encode4(rep.LengthMax);
					}
				});
				WriteList(o, kept, f =>
				{
					o.Encode8(f.SN);
					o.Encode1(0);
					o.Encode4(f.Code);
					o.Encode1(f.Grade);
					o.Encode4(f.Weight);
					o.Encode4(f.Length);
					o.Encode4(f.Life);
					o.Encode1(f.Eaten);
				});
			});
			if (delta > 0)
			{
				PointUpdated(c, POINT_TYPE.USER_POINT_SINGLE, delta, u.PointSingle);
				List<RankEntry> ranking = m_store.Ranking(Store.GameCode, (byte)RANK_MODE.SINGLE);
				uint rank = m_store.RankOf(Store.GameCode, (byte)RANK_MODE.SINGLE, u.SN);
				c.SendT(56, o => { o.Encode1((byte)RANK_MODE.SINGLE); o.Encode4(rank); o.Encode4((uint)ranking.Count); });
			}
		}

		#region blobs
		private byte[] ConfigImage()
		{
			string host = m_store.Settings.Host;
			return Obj.Image(new Obj(ConfigCode, (e, s) =>
			{
				e.Encode1(1);
				e.EncodeString(host);
				e.Encode4((uint)m_store.MakaraPort);
				e.EncodeString(host);
				e.Encode4((uint)m_store.PrilevikPort);
				e.Encode1(1);		// one shard: this Varuna
				e.EncodeString(host);
				e.Encode4((uint)m_store.VarunaPort);
			}));
		}

		private Obj UserObj(UserData u)
		{
			return new Obj(UserCode, (e, s) =>
			{
				e.Encode4(u.SN);
				e.Encode8(u.Session);
				e.Encode1(u.Type);
				e.EncodeString(u.Id);
				e.EncodeString(u.Nickname);
				e.Encode2(u.Country);
				e.Encode1(u.Level);
				e.Encode4(u.Coin);
				e.Encode4(u.PointSingle);
				e.Encode4(u.PointMulti);
				e.Encode4(u.PointAqua);
				e.Encode4(u.Popularity);
				foreach (RANK_MODE mode in new[] { RANK_MODE.SINGLE, RANK_MODE.MULTI })
				{
					e.Encode4(m_store.RankOf(Store.GameCode, (byte)mode, u.SN));
					e.Encode4((uint)m_store.Ranking(Store.GameCode, (byte)mode).Count);
				}
				e.Encode8(u.AquaLastChecked);
				e.Encode1(u.Flags);
				e.Encode1((byte)u.Characters.Count);
				foreach (uint chr in u.Characters)
					e.Encode4(chr);
				new Obj(ItemSlotsCode, (e2, s2) =>
				{
					e2.Encode1((byte)u.ItemSlots.Length);
					foreach (uint item in u.ItemSlots)
						e2.Encode4(item);
				}).Serialize(s);
				e.Encode1((byte)u.Inventories.Length);
				foreach (Inven inv in u.Inventories)
				{
					new Obj(InventoryCode, (e2, s2) =>
					{
						e2.Encode1((byte)inv.Slots.Count(x => x.Item != 0));
						for (byte i = 0; i < inv.Slots.Length; i++)
						{
							if (inv.Slots[i].Item == 0)
								continue;
							e2.Encode1(i);
							e2.Encode4(inv.Slots[i].Item);
							e2.Encode1(inv.Slots[i].Qty);
							e2.Encode1(inv.Slots[i].Flag);
						}
						e2.Encode1((byte)(inv.Unlock ? 1 : 0));
					}).Serialize(s);
				}
				e.Encode2((ushort)u.Missions.Count);
				foreach (KeyValuePair<uint, ulong[]> m in u.Missions)
					new Obj(MissionCode, (e2, s2) => { e2.Encode4(m.Key); e2.Encode8(m.Value[0]); e2.Encode8(m.Value[1]); }).Serialize(s);
			});
		}

		private StageData NewStage(uint map)
		{
			return new StageData { Map = map, RankCode = m_store.Settings.RankCode };
		}

		private static Obj StageObj(StageData st)
		{
			return new Obj(StageCode, (e, s) =>
			{
				e.Encode4(st.Map);
				e.Encode4(st.Clear);
				e.Encode4(st.Failed);
				e.Encode1(st.ScoreArcade);
				e.Encode1(st.ScoreSim);
				e.Encode1(st.FailStArcade);
				e.Encode1(st.FailStSim);
				e.Encode1(st.RankCode);
				e.Encode4(st.MapPoint);
				e.Encode1((byte)st.Fishes.Count);
				foreach (KeyValuePair<uint, RepFishData> f in st.Fishes)
					new Obj(RepFishCode, (e2, s2) => { e2.Encode4(f.Key); e2.Encode4(f.Value.Count); e2.Encode1(f.Value.GradeMax); e2.Encode4(f.Value.WeightMax); e2.Encode4(f.Value.LengthMax); }).Serialize(s);
			});
		}

		private static Obj MiniGameObj(byte code, MiniGameData g)
		{
			return new Obj(MiniGameCode, (e, s) => { e.Encode1(code); e.Encode4(g.ScoreMax); e.Encode8(g.LastPlayed); });
		}

		private static Obj AquariumObj(UserData u, byte num)
		{
			AquariumData a = u.Aquariums[num];
			return new Obj(AquariumCode, (e, s) =>
			{
				e.Encode1(num);
				e.Encode1(a.Grade);
				e.Encode1((byte)a.Fishes.Count);
				foreach (FishData f in a.Fishes)
				{
					e.Encode8(f.SN); e.Encode4(f.Code); e.Encode1(f.Grade); e.Encode4(f.Weight); e.Encode4(f.Length); e.Encode4(f.Life); e.Encode1(f.Eaten);
				}
				e.Encode1((byte)a.Objects.Count);
				foreach (AquaObjectData b in a.Objects)
				{
					e.Encode8(b.SN); e.Encode4(b.Item); e.Encode4(b.X); e.Encode4(b.Y); e.Encode4(b.Scale); e.Encode4(b.Layer);
				}
			});
		}

		private static Obj FriendInfoObj(UserData f)
		{
			return new Obj(FriendInfoCode, (e, s) =>
			{
				new Obj(FriendUserCode, (e2, s2) =>
				{
					e2.Encode4(f.SN);
					e2.Encode1(f.Type);
					e2.EncodeString(f.Id);
					e2.EncodeString(f.Nickname);
					e2.Encode2(f.Country);
					e2.Encode1(f.Level);
					e2.Encode4(f.PointSingle);
					e2.Encode4(f.PointMulti);
					e2.Encode4(f.PointAqua);
					e2.Encode1((byte)f.Stages.Count);
					foreach (StageData st in f.Stages.Values)
					{
						e2.Encode4(st.Map);
						e2.Encode4(st.MapPoint);
						e2.Encode4(Math.Max(st.ScoreArcade, st.ScoreSim));
					}
				}).Serialize(s);
				e.Encode1((byte)(f.Online != null ? 1 : 0));
			});
		}
		#endregion

		#region helpers
		private void InventorySlotUpdated(Conn c, List<byte[]> changed)
		{
			UserData u = c.User;
			byte[] image = Obj.Image(s =>
			{
				foreach (byte[] at in changed)
				{
					InvenSlot slot = u.Inventories[at[0]].Slots[at[1]];
					new Obj(InvenInfoCode, (e, s2) => { e.Encode1(at[0]); e.Encode1(at[1]); e.Encode4(slot.Item); e.Encode1(slot.Qty); e.Encode1(slot.Flag); }).Serialize(s);
				}
			});
			c.SendT(16, o => { o.Encode1((byte)changed.Count); o.EncodeBuffer(image); o.Encode4(u.Coin); });
		}

		private static void PointUpdated(Conn c, POINT_TYPE type, uint delta, uint total)
		{
			c.SendT(46, o => { o.Encode1((byte)type); o.Encode4(delta); o.Encode4(total); });
		}

		private static void GiftFields(OSmartStream o, GiftData g)
		{
			o.Encode8(g.SN);
			o.Encode4(g.Goods);
			o.EncodeStringToUnicode(g.Sender);
			o.Encode1(g.Type);
			o.Encode4(0);		// no expiry
		}

		private static void MakeFriends(UserData a, UserData b)
		{
			if (!a.Friends.Contains(b.SN))
				a.Friends.Add(b.SN);
			if (!b.Friends.Contains(a.SN))
				b.Friends.Add(a.SN);
			a.FriendRequests.Remove(b.Id);
			b.FriendRequests.Remove(a.Id);
		}

		private static InvenSlot Slot(UserData u, byte inv, byte slot)
		{
			return inv < u.Inventories.Length && slot < u.Inventories[inv].Slots.Length ? u.Inventories[inv].Slots[slot] : null;
		}

		private static FishData Fish(UserData u, byte aqua, ulong sn)
		{
			return aqua < u.Aquariums.Count ? u.Aquariums[aqua].Fishes.FirstOrDefault(f => f.SN == sn) : null;
		}

		private static ushort AquaItem(UserData u, uint item)
		{
			ushort n;
			u.AquaItems.TryGetValue(item, out n);
			return n;
		}

		private static uint TakeAquaItem(UserData u, uint item, ushort qty)
		{
			if (AquaItem(u, item) < qty)
				return (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_ITEM_IN_AQUARIUM_BOX;
			u.AquaItems[item] = (ushort)(AquaItem(u, item) - qty);
			return 0;
		}

		// RANK_MODE.FISH_xxx ranks the fish 201010000 + xxx (as GUIRankingWorldRecord reads it)
		private static byte FishMode(uint fishCode)
		{
			RANK_MODE mode;
			if (fishCode > 201010000 && Enum.TryParse("FISH_" + (fishCode - 201010000).ToString("000"), out mode))
				return (byte)mode;
			return 0;
		}

		// the minigame codes of UserStageInfo.GetMinigameCodeForServer, ranked as WorldMapSelect asks for them
		private static byte MiniGameMode(byte game)
		{
			switch (game)
			{
			case 1: return (byte)RANK_MODE.CASTING;
			case 2: return (byte)RANK_MODE.SYTATIA;
			case 3: return (byte)RANK_MODE.TREASURE;
			case 5: return (byte)RANK_MODE.SHARK;
			}
			return 0;
		}

		private static List<T> ReadList<T>(ISmartStream q, Func<T> read)
		{
			List<T> list = new List<T>();
			byte n = q.Decode1();
			for (int i = 0; i < n; i++)
				list.Add(read());
			return list;
		}

		private static void WriteList<T>(OSmartStream o, IList<T> list, Action<T> write)
		{
			o.Encode1((byte)list.Count);
			foreach (T item in list)
				write(item);
		}
		#endregion
	}
}
