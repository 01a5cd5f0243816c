using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using Xunit;
using NEC = ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE;
using Notify = NetworkFixture.Notify;
using PrilevikError = CyleDor.Ranking.Prilevik.Comm2Prilevik.ERR_CODE;
using UserRankingInfo = CyleDor.Ranking.Prilevik.Comm2Prilevik.UserRankingInfo;

// The game's network clients (ProxyServer and the Varuna, Makara and Prilevik clients behind it), called as the
// game calls them, against the stand-in servers: one test a request family, then the error paths they handle.
[Collection("Network")]
public class NetworkTests
{
	const uint FoodItem = 140100010;
	const uint RodItem = 501010010;
	const uint LureItem = 508010010;

	readonly NetworkFixture net;
	readonly ProxyServer ps;

	public NetworkTests(NetworkFixture fixture)
	{
		net = fixture;
		ps = fixture.Proxy;
		net.Clear();
	}

	static List<CaughtFishInMap> Fish(params uint[] weights)
	{
		return weights.Select(w => new CaughtFishInMap { FishCode = 201010020, FishGrade = 1, Weight = w, Length = w / 20 }).ToList();
	}

	// PLAY_SINGLE_RESULT needs the stage and aquarium boxes, as the game loads them after login.
	void LoadBoxes()
	{
		ps.GetStageInfo();
		net.Expect(NEC.GET_STAGE_INFO);
		ps.GetAquariumInfo();
		net.Expect(NEC.GET_AQUARIUM_INFO);
	}

	void PlayMap(uint map, uint mapPoint, List<CaughtFishInMap> fishes)
	{
		ps.StageBox.PlaySingleResult(map, true, true, false, 0, 1, mapPoint, fishes);
		net.Expect(NEC.PLAY_SINGLE_RESULT);
	}

	[Fact]
	public void GuestRegistersAndLogsInWithItsSavedData()
	{
		ps.GetGuestID();
		string id = (string)net.Expect(NEC.GET_GUEST_ID).Param1;
		ps.RegisterUser(new User { TypeCode = USER_TYPE_CODE.GUEST, UserID = id, Pwd = NetworkFixture.Password, Nickname = "Angler", CountryCode = 82 }, NetworkFixture.Character);
		net.Expect(NEC.REGISTER_USER);
		ps.CheckUserID(USER_TYPE_CODE.GUEST, id);
		Assert.True((bool)net.Expect(NEC.CHECK_USER_ID).Param1);
		ps.CheckNickname("Angler");
		Assert.True((bool)net.Expect(NEC.CHECK_NICKNAME).Param1);

		User me = net.LogIn(id);
		Assert.True(ps.IsLogin);
		Assert.Equal(id, me.UserID);
		Assert.Equal("Angler", me.Nickname);
		Assert.Equal(82, me.CountryCode);
		Assert.Equal(net.Servers.Settings.StartCoin, me.Coin);
		Assert.Equal(new[] { NetworkFixture.Character }, me.ChrCodePlayers);

		me.UpdateLevel(5);
		net.Expect(NEC.UPDATE_LEVEL);
		me.ChangeCountryCode(1);
		net.Expect(NEC.CHANGE_COUNTRY_CODE);
		User again = net.LogIn(id);
		Assert.NotSame(me, again);
		Assert.Equal(5, again.Level);
		Assert.Equal(1, again.CountryCode);
	}

	[Fact]
	public void PurchaseDebitsCoinsAndFillsTheInventory()
	{
		net.Servers.Settings.Goods[100] = new Goods { Kind = GoodsKind.Item, Price = 300, ItemCode = RodItem, Count = 2 };
		net.Servers.Settings.Goods[101] = new Goods { Kind = GoodsKind.Item, Price = 1000000, ItemCode = RodItem };
		User me = net.SignUp("Shopper");
		uint coin = me.Coin;

		ps.BuyGoods(100, null, null, 0, false, null);
		net.Expect(NEC.BUY_GOODS);
		net.Expect(NEC.NOTIFY_BUY_GOODS_COMPLETED);
		Assert.Equal(coin - 300, me.Coin);
		Assert.Equal(RodItem, me.Inventories[0][0].ItemCode);
		Assert.Equal(2, me.Inventories[0][0].Quantity);

		ps.AcquireItem(LureItem);
		net.Expect(NEC.ACQUIRE_ITEM);
		Assert.Equal(LureItem, me.Inventories[0][1].ItemCode);

		// an error code in the reply: too dear, nothing is debited
		ps.BuyGoods(101, null, null, 0, false, null);
		net.Expect(NEC.BUY_GOODS, (uint)VARUNA_SERVER_ERROR.ERR_LACK_OF_COIN);
		Assert.Equal(coin - 300, me.Coin);
	}

	[Fact]
	public void AquariumKeepsItsFoodAndFish()
	{
		net.Servers.Settings.Goods[300] = new Goods { Kind = GoodsKind.AquaItem, Price = 10, ItemCode = FoodItem, Count = 5 };
		User me = net.SignUp("Aquarist");
		LoadBoxes();
		Assert.Equal(net.Servers.Settings.StartAquariums, ps.AquariumBox.Aquariums.Count);
		ps.GetAquariumDetail(1);
		net.Expect(NEC.GET_AQUARIUM_DETAIL);
		Assert.True(ps.AquariumBox[1].IsSync);

		ps.BuyGoods(300, null, null, 0, false, null);
		net.Expect(NEC.BUY_GOODS);
		Assert.Equal(5, ps.AquariumBox.Items[FoodItem]);
		ps.UseAquariumItem(FoodItem, 2);
		net.Expect(NEC.USE_AQUARIUM_ITEM);
		Assert.Equal(3, ps.AquariumBox.Items[FoodItem]);

		PlayMap(101010020, 10, Fish(700));
		ulong fish = ps.AquariumBox[0].CaughtFishes.Keys.Single();
		ps.MoveFish(0, fish, 1);
		net.Expect(NEC.MOVE_FISH);
		Assert.Empty(ps.AquariumBox[0].CaughtFishes);
		Assert.True(ps.AquariumBox[1].CaughtFishes.ContainsKey(fish));

		ps.SetUserData(Converter.GetUlong(new DateTime(2020, 1, 2, 3, 4, 5)));
		net.Expect(NEC.SET_USER_DATA);
		Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), me.AquaLastCheckedDate);
	}

	[Fact]
	public void StageResultsUpdateTheStageRecordAndPoints()
	{
		const uint map = 101010010;
		User me = net.SignUp("Stager");
		LoadBoxes();
		Assert.Empty(ps.StageBox.Stages);

		List<CaughtFishInMap> fishes = Fish(1234, 999);
		fishes.Add(new CaughtFishInMap { FishCode = 201010165, FishGrade = 3, Weight = 5000, Length = 90, IsForSelling = true });
		ps.StageBox.PlaySingleResult(map, true, true, false, 0, 3, 120, fishes);
		net.Expect(NEC.NOTIFY_STAGE_UPDATED);
		net.Expect(NEC.PLAY_SINGLE_RESULT);
		Stage stage = ps.StageBox.Stages[map];
		Assert.Equal(1u, stage.CntClear);
		Assert.Equal(3, stage.ScoreArcade);
		Assert.Equal(120u, stage.MapPoint);
		Assert.Equal(2, ps.AquariumBox[0].CaughtFishes.Count);		// the one for selling is not kept
		net.Expect(NEC.NOTIFY_POINT_UPDATED);
		Assert.Equal(120u, me.PointSingle);

		ps.StageBox.PlaySingleResult(map, true, false, true, 1, 1, 30, new List<CaughtFishInMap>());
		net.Expect(NEC.PLAY_SINGLE_RESULT);
		Assert.Equal(1u, stage.CntFailed);
		Assert.Equal(3, stage.ScoreArcade);
		Assert.Equal(150u, stage.MapPoint);

		ps.StageBox.PlaySingleRecord(1, 2, 3, 4, 5, 6);
		net.Expect(NEC.PLAY_SINGLE_RECORD);
		ps.GetRecord();
		net.Expect(NEC.GET_RECORD);
		Assert.Equal(3u, me.Record.PerfectMov3);
		Assert.Equal(6u, me.Record.LineBreak);
	}

	[Fact]
	public void MiniGameResultKeepsTheScoreAndPaysCoins()
	{
		User me = net.SignUp("Caster");
		uint coin = me.Coin;
		ps.GetMiniGameInfo();
		net.Expect(NEC.GET_MINIGAME_INFO);

		ps.MiniGameBox.PlayMiniGameResult(1, 777, 25, new DateTime(2024, 5, 6, 7, 8, 9));
		net.Expect(NEC.PLAY_MINIGAME_RESULT);
		Assert.Equal(777u, ps.MiniGameBox.MiniGames[1].ScoreMax);
		net.Expect(NEC.NOTIFY_POINT_UPDATED);
		Assert.Equal(coin + 25, me.Coin);
	}

	[Fact]
	public void FriendIsAddedAndReceivesAGift()
	{
		net.Servers.Settings.Goods[300] = new Goods { Kind = GoodsKind.AquaItem, Price = 10, ItemCode = FoodItem, Count = 5 };
		User friend = net.SignUp("Friend");
		User me = net.SignUp("Giver");

		ps.AddFriendWithNickname("Friend");
		Assert.Equal(friend.UserSN, net.Expect(NEC.ADD_FRIEND_WITH_NICKNAME).Param1);
		me.GetFriendList();
		net.Expect(NEC.GET_FRIEND_LIST);
		Assert.Equal("Friend", me.FriendGroup.Friends[friend.UserSN].FriendUserInfo.Nickname);

		uint coin = me.Coin;
		ps.BuyGoods(300, null, null, 0, false, "Friend");
		net.Expect(NEC.BUY_GOODS);
		Assert.Equal(coin - 10, me.Coin);

		friend = net.LogIn(friend.UserID);
		ps.GetAquariumInfo();
		net.Expect(NEC.GET_AQUARIUM_INFO);
		ps.GetGiftBox();
		net.Expect(NEC.GET_GIFT_BOX);
		Gift gift = friend.Gifts.Values.Single();
		Assert.Equal(300u, gift.GoodsCode);
		Assert.Equal("Giver", gift.SenderNickname);
		friend.ReceiveGift(gift.GiftSN);
		Assert.Equal(new uint[] { 300 }, (List<uint>)net.Expect(NEC.RECEIVE_GIFT).Param1);
		Assert.Empty(friend.Gifts);
		Assert.Equal(5, ps.AquariumBox.Items[FoodItem]);
	}

	[Fact]
	public void LobbyRoomGameIsPlayedToItsEnd()
	{
		const uint map = 101010040;
		net.Servers.Settings.MultiGameSeconds = 1;
		net.Servers.Settings.MultiShowTimeSeconds = 0;
		User me = net.SignUp("Multi");

		ps.JoinLobby();
		net.Expect(NEC.JOIN_LOBBY);
		Assert.True(ps.IsJoinedLobby);
		ps.MakeRoom(0, map, 1);
		net.Expect(NEC.MAKE_ROOM);
		net.Expect(NEC.NOTIFY_USER_ENTERED_ROOM);
		Room room = ps.MultiRoom;
		Assert.Equal(map, room.MapCode);
		Assert.Equal(me.UserSN, room.User.UserSN);
		net.Expect(NEC.NOTIFY_ROOM_FROZEN);
		Assert.True(room.IsFrozen);

		room.SetReady(true);
		net.Expect(NEC.SET_READY);
		net.Expect(NEC.NOTIFY_GAME_STARTED);
		Assert.True(room.IsGameStarted);
		room.PlayMultiStart();
		net.Expect(NEC.PLAY_MULTI_START);
		room.PlayMultiEnd(false, new CaughtFishInMulti { FishCode = 201010020, FishGrade = 1, Weight = 800, Length = 40 }, 10, 5);
		Assert.Equal(815, Convert.ToInt32(net.Expect(NEC.PLAY_MULTI_END).Param2));
		Assert.Equal((byte)1, net.Expect(NEC.NOTIFY_GAME_CLOSED).Param1);		// won
		Assert.Equal(1u, room.User.Win);

		room.ExitRoom();
		net.Expect(NEC.EXIT_ROOM);
		ps.LeaveLobby();
		net.Expect(NEC.LEAVE_LOBBY);
		Assert.False(ps.IsJoinedLobby);
	}

	[Fact]
	public void RankingsAreSortedFromTheSubmittedScores()
	{
		const uint map = 101010030;
		User low = net.SignUp("Ranker1");
		LoadBoxes();
		PlayMap(map, 100, Fish());
		User high = net.SignUp("Ranker2");
		LoadBoxes();
		PlayMap(map, 250, Fish());

		ps.GetMapRanking(map, 10);
		Notify n = net.Expect(NEC.GET_MAP_RANKING);
		Assert.Equal(map, n.Param2);
		UserRankingInfo[] ranking = (UserRankingInfo[])n.Param1;
		Assert.Equal(new[] { high.UserSN, low.UserSN }, ranking.Select(r => r.m_userSN));
		Assert.Equal(new uint[] { 250, 100 }, ranking.Select(r => r.m_score));
		Assert.Equal(new uint[] { 1, 2 }, ranking.Select(r => r.m_ranking));

		ps.GetUserRanking(high.UserSN, RANK_MODE.SINGLE, 1);
		ranking = (UserRankingInfo[])net.Expect(NEC.GET_USER_RANKING).Param1;
		UserRankingInfo mine = ranking.Single(r => r.m_userSN == high.UserSN);
		Assert.Equal("Ranker2", mine.m_nickname);
		Assert.True(mine.m_ranking < ranking.Single(r => r.m_userSN == low.UserSN).m_ranking);

		ps.GetMiniGameInfo();
		net.Expect(NEC.GET_MINIGAME_INFO);
		ps.MiniGameBox.PlayMiniGameResult(3, 4321, 0, DateTime.Now);		// minigame 3 ranks as TREASURE
		net.Expect(NEC.PLAY_MINIGAME_RESULT);
		ps.GetTopRanking(RANK_MODE.TREASURE);
		UserRankingInfo top = ((UserRankingInfo[])net.Expect(NEC.GET_TOP_RANKING).Param1).Single();
		Assert.Equal(high.UserSN, top.m_userSN);
		Assert.Equal(4321u, top.m_score);
	}

	[Fact]
	public void RefusalsReachTheNotifyHandler()
	{
		User me = net.SignUp("Taken");

		ps.RegisterUser(new User { TypeCode = USER_TYPE_CODE.GUEST, UserID = "other" + me.UserID, Pwd = NetworkFixture.Password, Nickname = "Taken", CountryCode = 82 }, NetworkFixture.Character);
		net.Expect(NEC.REGISTER_USER, (uint)BFNetworkErrorCode.DUPLICATED_NICKNAME);

		ps.Login(new User { TypeCode = USER_TYPE_CODE.GUEST, UserID = me.UserID, Pwd = "wrong" }, 0);
		net.Expect(NEC.LOGIN, (uint)BFNetworkErrorCode.WRONG_PASSWORD);
		Assert.Same(me, ps.Me);
	}

	[Fact]
	public void StalledReplyIsResentAfterTheClientLogsInAgain()
	{
		User me = net.SignUp("Staller");
		Monitor.Enter(net.Servers.Store.Lock);		// the servers stop answering
		try
		{
			me.UpdateLevel(7);
			net.ExpectLog("NC=UPDATE_LEVEL, EC=" + (uint)ERR_CODE.ERR_TIMEOUT_PACKET);
		}
		finally
		{
			Monitor.Exit(net.Servers.Store.Lock);
		}
		net.Expect(NEC.UPDATE_LEVEL);
		Assert.Equal(7, me.Level);
		Assert.True(ps.IsLogin);
	}

	[Fact]
	public void DroppedConnectionIsReportedAndTheNextRequestConnectsAgain()
	{
		User me = net.SignUp("Dropped");
		ps.GetUserRanking(me.UserSN, RANK_MODE.SINGLE, 1);
		net.Expect(NEC.GET_USER_RANKING);

		net.StopServers();
		net.Expect(NEC.DISCONNECT_FROM_SERVER, (uint)ERR_CODE.ERR_NETWORK_CONNECTION_CLOSED);
		net.Expect(NEC.DISCONNECT_FROM_PRILEVIK, (uint)PrilevikError.ERR_NETWORK_CONNECTION_CLOSED);
		Assert.False(ps.IsLogin);
		ps.GetUserRanking(me.UserSN, RANK_MODE.SINGLE, 1);
		net.Expect(NEC.GET_USER_RANKING, (uint)PrilevikError.ERR_NETWORK_INVALID_SOCKET);

		net.StartAgain();
		ps.GetGuestID();
		net.Expect(NEC.GET_GUEST_ID);
	}
}
