using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The world map's jobs (WORLD_MAP), each from the program's start against the stand-in servers: a new player's first
// run makes the account (PlayerAccountTests' path), the player comes back, and the title (it logs in) leads to the map
// through Single (or Multi), then Go Fishing. The stages are data.txt's "WORLD_MAP jobs": Bluegill Pond open, Reed
// Creek and Stone River locked (the stage before not cleared; a map sold for 400 coins), the Casting Contest open, the
// Long Cast locked, the Photo Studio.
[Collection("Game")]
public class WorldMapTests
{
	const uint Pond = 301010010, Creek = 301010020, River = 301010030, Casting = 301020010, LongCast = 301020030, Studio = 301020100;

	[Fact]
	public void StageButtonOpensItsDetailAndItsFishInfo()
	{
		Play(servers =>
		{
			ToWorldMap(servers);
			Tap(StageButton(Pond));
			Expect(() => Detail<GUIWorldMapSelectDetail>() && Shows("Bluegill Pond"));
			Assert.Equal(Pond, WorldMapSelect.shared.tableSelectedStage.UIID);

			// the stage map's fish: its info
			Tap(Field<AnimationPlay[]>(GUIWorldMapSelectDetail.shared, "aniFishs")[0]);
			Expect(() => Shows("Caught 0") && Shows("Bluegill"));
		});
	}

	[Fact]
	public void LockedStageRefusesAndItsMapSellsOnlyForTheCoinsTheServerHolds()
	{
		Play(servers =>
		{
			servers.Settings.StartCoin = 500;
			ToWorldMap(servers);
			Tap(StageButton(LongCast));
			Expect(() => Detail<GUIWorldMapLockInfos_Minigame>() && Shows("Clear Bluegill Pond to open it."));
			Tap(Field<PlayObjectBase>(GUIWorldMapLockInfos_Minigame.shared, "sprBack"));
			Expect(() => WorldMapSelect.shared.tableSelectedStage == null);

			// Reed Creek: locked behind Bluegill Pond, its map for 400 of the player's 500 coins
			Tap(StageButton(Creek));
			Expect(() => Detail<GUIWorldMapLockInfos>() && Shows("Clear Bluegill Pond first.") && Shows("Map needed"));
			Tap(Field<PlayObjectBase>(GUIWorldMapLockInfos.shared, "sprMap"));
			TapText("OK", "Buy the map for 400 coins?");
			Expect(() => Shows("Map bought") && Shows("Coins 100"));
			Assert.Equal(100, UserProfileInfo.shared.GetCoin());
			Assert.True(UserInventoryInfo.shared.isHasMap(Creek));
			Assert.False(BF2Table.shared.GetElement_STAGE(Creek).IsCanPlay());		// still behind Bluegill Pond
			lock (servers.Store.Lock)
			{
				UserData user = servers.Store.FindByNickname("Angler1");
				Assert.Equal(100u, user.Coin);
				Assert.True(user.Stages.ContainsKey(Creek));
			}

			// Stone River's map now costs more than the 100 left: refused before any purchase, the shop offered
			Tap(Field<PlayObjectBase>(GUIWorldMapLockInfos.shared, "sprBack"));
			Expect(() => WorldMapSelect.shared.tableSelectedStage == null);
			Tap(StageButton(River));
			Expect(() => Detail<GUIWorldMapLockInfos>() && Shows("Clear Reed Creek first."));
			Tap(Field<PlayObjectBase>(GUIWorldMapLockInfos.shared, "sprMap"));
			TapText("OK", "Buy the map for 400 coins?");
			Expect(() => Shows("Not enough coins. Go to the shop?"));
			TapText("Cancel");
			Assert.False(UserInventoryInfo.shared.isHasMap(River));
			lock (servers.Store.Lock)
			{
				UserData user = servers.Store.FindByNickname("Angler1");
				Assert.Equal(100u, user.Coin);
				Assert.False(user.Stages.ContainsKey(River));
			}
		});
	}

	// An angler the player lacks (a new player has Joe): the detail sells Ariel for the table's price (BUY_GOODS), then picks her.
	[Fact]
	public void StageDetailSellsAnAnglerThePlayerLacks()
	{
		Play(servers =>
		{
			uint ariel = UserInventoryItemID.CHAR_ARIEL;
			ToWorldMap(servers);
			Tap(StageButton(Pond));
			Expect(() => Detail<GUIWorldMapSelectDetail>());
			Tap(Field<SpritePlay[]>(GUIWorldMapSelectDetail.shared, "sprCharacters")[(int)enANGLER.ARIEL]);
			TapText("OK", "Buy this angler for 500 coins?");
			Expect(() => UserInventoryInfo.shared.isHasCharacter(ariel) && UserProfileInfo.shared.lastPlayedAngler == enANGLER.ARIEL);
			Assert.Equal(500, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				UserData user = servers.Store.FindByNickname("Angler1");
				Assert.Equal(500u, user.Coin);
				Assert.Contains(ariel, user.Characters);
			}
		});
	}

	[Fact]
	public void GoFishingOpensTheStageWithTheChosenStageModeAndAssistant()
	{
		Play(servers =>
		{
			ToWorldMap(servers);
			Tap(StageButton(Pond));
			Expect(() => Detail<GUIWorldMapSelectDetail>() && Shows("Bluegill Pond"));

			// simulation is refused to a new player (level 1, no arcade star on the first stage)
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textSimulation"));
			TapText("OK", "Simulation is for level 3 and up.");
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			TapText("OK", "Clear Bluegill Pond in arcade mode first.");
			Assert.DoesNotContain(SCENE_LEVEL_NAME.STAGE, Game.Loaded);

			// arcade, no assistant: STAGE opens with them
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textArcade"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "sprAssistantNone"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			Expect(() => Game.Loaded.Contains(SCENE_LEVEL_NAME.STAGE));
			Assert.Equal(Pond, StageManager.stageID);
			Assert.Equal(enSTAGE_PLAY_MODE.ARCADE, StageManager.s_playMode);
			Assert.Equal(enANGLER.JOE, StageManager.s_angler);
			Assert.Equal(enASSISTANT.NONE, StageManager.s_assistant);
		});
	}

	[Fact]
	public void MinigameDetailShowsTheWorldBestAndOpensTheStage()
	{
		Play(servers =>
		{
			lock (servers.Store.Lock)
			{
				UserData other = servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-champion", "pwd", "Champion", 0, UserInventoryItemID.CHAR_JOE);
				servers.Store.SetScore(Store.GameCode, (byte)RANK_MODE.CASTING, other.SN, 1234, 0, true);
			}
			ToWorldMap(servers);
			Tap(StageButton(Casting));
			Expect(() => Detail<GUIWorldMapSelectDetail_Minigame>() && Shows("Casting Contest") && Shows("Champion: 1234"));
			TapText("OK", "A minigame plays free once a day.");
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail_Minigame.shared, "aniGoFishing"));
			Expect(() => Game.Loaded.Contains(SCENE_LEVEL_NAME.STAGE));
			Assert.Equal(Casting, StageManager.stageID);
			Assert.Equal(enSTAGE_PLAY_MODE.SIMULATION, StageManager.s_playMode);
			Assert.Equal(enASSISTANT.NONE, StageManager.s_assistant);
		});
	}

	[Fact]
	public void PhotoStudioDetailOpensThePhotoStudio()
	{
		Play(servers =>
		{
			ToWorldMap(servers);
			Tap(StageButton(Studio));
			Expect(() => Detail<GUIWorldMapSelectDetail_PhotoStudio>() && Shows("A picture with your best catch."));
			TapText("Go");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.PHOTO_STUDIO);
		});
	}

	// The first visit, from CHARACTER_SELECT: the loading's login check asks for the friends (GET_FRIEND_LIST), whom the
	// top rankers' bubbles read as the map wakes; the map waits for them.
	[Fact]
	public void FirstVisitWakesTheMapWithTheFriendList()
	{
		Play(servers =>
		{
			FirstRun("Angler1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.NotEmpty(Rankers());		// the bubbles were made: the map woke whole
		});
	}

	[Fact]
	public void NoticeBalloonShowsTheNoticesAndTheShopOpens()
	{
		Play(servers =>
		{
			ToWorldMap(servers);
			AnimationPlay balloon = Field<AnimationPlay>(GUIWorldMapWholeViewBtns.shared, "play_AirBalloon");
			Tap(balloon.GetAniTrackPlayObjectBaseForName("NOTICE"));
			Expect(() => GameObject.Find("PaperGO") != null && Shows("Notices"));
			Tap(Field<PlayObjectBase>(GameObject.Find("PaperGO").GetComponent<GUISystemMessagePaper>(), "exitMessagePaperButton"));
			Expect(() => GameObject.Find("PaperGO") == null && balloon.CurrAniIdx == 33);		// the balloon: notices read

			Tap(Field<PlayObjectBase>(GUIWorldMapWholeViewBtns.shared, "play_Shop"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.SHOP_MAIN);
		});
	}

	[Fact]
	public void BackGoesToTheTitleAndATopRankersBubbleOpensTheStageRanking()
	{
		Play(servers =>
		{
			lock (servers.Store.Lock)
			{
				UserData other = servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-champion", "pwd", "Champion", 0, UserInventoryItemID.CHAR_JOE);
				servers.Store.SetScore((Creek << 16) + servers.Settings.RankCode, 0, other.SN, 4321, 0, false);
			}
			ToWorldMap(servers);
			// a stage's ranking is the player's once the stage is in the player's stage box: bought here
			Tap(StageButton(Creek));
			Expect(() => Detail<GUIWorldMapLockInfos>());
			Tap(Field<PlayObjectBase>(GUIWorldMapLockInfos.shared, "sprMap"));
			TapText("OK", "Buy the map for 400 coins?");
			Expect(() => Shows("Map bought"));
			Tap(Field<PlayObjectBase>(GUIWorldMapLockInfos.shared, "sprBack"));
			Expect(() => WorldMapSelect.shared.tableSelectedStage == null);

			AnimationPlay balloon = Field<AnimationPlay>(GUIWorldMapWholeViewBtns.shared, "play_AirBalloon");
			Tap(balloon.GetAniTrackPlayObjectBaseForName("BACK"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null);

			// back on the map, Reed Creek's top ranker shows; the bubble, then the stage ranking
			GoFishing(false);
			WorldMapTopRankerPicture ranker = null;
			Expect(() =>
			{
				ranker = Rankers().Find(r => r.stageID == Creek);
				return ranker != null && ranker.bScaleUP;
			});
			Tap(ranker.sprPicture);
			Expect(() => Shows("4,321"));
			Tap(ranker.speech.GetPanel());
			Expect(() => Shows("World ranking") && Shows("Champion") && Shows("Angler1"));
		});
	}

	[Fact]
	public void QuickMatchCancelsLeavesTheLobbyAndFindsARoomThatStartsTheStage()
	{
		Play(servers =>
		{
			ToWorldMap(servers, true);
			Assert.True(MultiplayData.shared.MultiplayActive);
			// a new player's simulation is refused until Bluegill Pond is cleared in arcade
			Tap(Field<SETextMesh_Play>(GUIWorldMapQuickMatch.shared, "textSimulation"));
			TapText("OK", "Clear Bluegill Pond in arcade mode first.");
			Assert.Equal(enSTAGE_PLAY_MODE.ARCADE, Field<enSTAGE_PLAY_MODE>(GUIWorldMapQuickMatch.shared, "playMode"));
			TapText("Find a match");
			Expect(() => Shows("Looking for anglers...") && BFProxyServer.shared.Server.MultiRoom != null);
			TapText("Cancel");
			Expect(() => GUIWorldMapQuickMatchFinding.shared == null);

			// back: out of the lobby, to the title
			Tap(Field<PlayObjectBase>(GUIWorldMapQuickMatch.shared, "sprBack"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE);
			Assert.False(MultiplayData.shared.MultiplayActive);
			Assert.False(BFProxyServer.shared.Server.IsJoinedLobby);

			// three anglers wait, ready, in a room of four: the player's match fills it and the game starts
			TcpClient[] others = { Angler(servers, "Carp"), Angler(servers, "Pike"), Angler(servers, "Perch") };
			try
			{
				GoFishing(true);
				TapText("Find a match");
				Expect(() => Game.Loaded.Contains(SCENE_LEVEL_NAME.STAGE));
				Assert.Equal(Pond, StageManager.stageID);		// the server picked the room's map (any map asked)
				Assert.Equal(enANGLER.JOE, StageManager.s_angler);
				Assert.Equal(enSTAGE_PLAY_MODE.ARCADE, StageManager.s_playMode);
			}
			finally
			{
				foreach (TcpClient other in others)
				{
					other.Close();
				}
			}
		});
	}

	// Another player in the lobby (a Makara client of its own, its Varuna session as the store keeps it): it finds a
	// quick match room as the game asks for one (any friend, the amateur league, any map, four anglers) and is ready.
	static TcpClient Angler(StandInServers servers, string nickname)
	{
		UserData u;
		lock (servers.Store.Lock)
		{
			u = servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-" + nickname, "pwd", nickname, 0, UserInventoryItemID.CHAR_JOE);
			u.Session = servers.Store.NewSession();
		}
		TcpClient client = new TcpClient("127.0.0.1", servers.MakaraPort);
		Conn c = new Conn(client);
		ushort t = 0;
		c.Send(101, o => { o.Encode2(++t); o.Encode8(u.Session); o.Encode4(u.SN); o.Encode1(0); o.Encode2(0); });
		c.Send(104, o => { o.Encode2(++t); o.Encode4(0); o.Encode1((byte)enMULTI_LEAGUE.AMA); o.Encode4(0); o.Encode1(4); });
		c.Send(110, o => { o.Encode2(++t); o.Encode1(1); });
		ushort code;
		byte[] payload;
		while (c.Read(out code, out payload) && code != 110)
		{
		}
		Assert.Equal(110, code);
		return client;
	}

	// The stand-in servers (selling the table's goods: each stage's map, an angler), a save folder and the program
	// started; then the test; the program and the servers stop (the folder stays, as Game.Start's own do: the next
	// start's clean-up may still log into it).
	static void Play(Action<StandInServers> test)
	{
		RunGame("worldmap", test);
	}

	static List<WorldMapTopRankerPicture> Rankers()
	{
		return Field<List<WorldMapTopRankerPicture>>(GUIWorldMapWholeViewBtns.shared, "listRankerPicture");
	}

	// A popup of GUIWorldMapCustum (its panel) showing.
	static bool Detail<T>() where T : Component
	{
		PlayObjectPanel panel = Field<PlayObjectPanel>(GUIWorldMapCustum.shared.GetComponent<T>(), "panel");
		return panel.gameObject.activeSelf && panel.aniColor.a >= 1f;
	}
}
