using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The ranking jobs, each from the program's start against the stand-in servers: the player's first run makes the
// account (Angler1), then the player and three other anglers play Bluegill Pond, each posting its result to Varuna as
// its client does (PLAY_SINGLE_RESULT: the stage's points and the fish caught), which fills the rankings; the program
// starts again and the player opens the rankings. The screens' data is data.txt's "RANKING jobs".
[Collection("Game")]
public class RankingTests
{
	const uint Pond = 301010010, Bluegill = 201010010;

	// The option board's Ranking: the type select with the biggest fish of all (the reset ranking); the single ranking
	// lists the anglers by their points with the ranks the client labels, the player's own row below; back, the types.
	[Fact]
	public void RankingMainListsTheSingleRankingInPointsOrder()
	{
		Play(servers =>
		{
			Focus(870, 540, enMAINMENU_LEVEL.OPTION);
			TapText("Ranking");
			Expect(() => Shows("Single ranking") && Shows("Biggest fish: Pike, 2.50 lb Bluegill"));
			TapText("Single ranking");
			Expect(() => Stands(GUIRankingMain.shared.guiDetailPage));
			Assert.Equal(new[] { "1 Pike 300", "2 Angler1 200", "3 Carp 120", "4 Perch 50" }, Rows());
			Assert.Equal("2 Angler1 200", Row(Field<GUIRankingDetail_User>(GUIRankingMain.shared.guiDetailPage, "detailUserMyRanking")));

			Tap(Field<PlayObjectBase>(GUIRankingMain.shared, "sprBack"));
			Expect(() => Stands(GUIRankingMain.shared.guiTypeSelect) && !GUIRankingMain.shared.guiDetailPage.bShow);
		});
	}

	// The single and multi menus' ranking buttons open their detail page straight away; no multiplayer game has been
	// played: the multi ranking is empty, and so is the player's row.
	[Fact]
	public void MenusRankingButtonsOpenTheirRankingAndAnEmptyOneShowsNoRows()
	{
		Play(servers =>
		{
			Focus(150, 540, enMAINMENU_LEVEL.SINGLE);
			Tap(Field<PlayObjectBase>(GUIMainMenuSingleBtns.shared, "aniRanking"));
			Expect(() => GUIRankingMain.shared != null && Stands(GUIRankingMain.shared.guiDetailPage) && Shows("Single ranking"));
			Assert.Equal(4, Rows().Count);
			Tap(Field<PlayObjectBase>(GUIRankingMain.shared, "sprBack"));
			Expect(() => Stands(GUIRankingMain.shared.guiTypeSelect));
			Tap(Field<PlayObjectBase>(GUIRankingMain.shared, "sprBack"));
			Expect(() => GUIRankingMain.shared == null);

			Focus(875, 600, enMAINMENU_LEVEL.TITLE);
			Focus(390, 540, enMAINMENU_LEVEL.MULTI);
			Tap(Field<PlayObjectBase>(GUIMainMenuMultiBtns.shared, "aniRanking"));
			Expect(() => GUIRankingMain.shared != null && Stands(GUIRankingMain.shared.guiDetailPage) && Shows("Multi ranking"));
			Assert.Empty(Rows());
			Assert.Equal("  ", Row(Field<GUIRankingDetail_User>(GUIRankingMain.shared.guiDetailPage, "detailUserMyRanking")));
		});
	}

	// World records: a card a fish with its champion and weight beside the player's own best; the Bluegill's card opens
	// its weight ranking; back goes to the cards.
	[Fact]
	public void WorldRecordShowsEachFishsChampionAndItsWeightRanking()
	{
		Play(servers =>
		{
			Focus(870, 540, enMAINMENU_LEVEL.OPTION);
			TapText("Ranking");
			TapText("World records");
			Expect(() => Stands(GUIRankingMain.shared.guiWorldRecord));
			GUIRankingWorldRecord_Fish card = Field<List<GUIRankingWorldRecord_Fish>>(GUIRankingMain.shared.guiWorldRecord, "listRank")
				.Single(f => f.tableFish.UIID == Bluegill);
			Assert.Equal("Pike 2.50 lb 1.80", Text(card.textUserName) + " " + Text(card.textWeight) + " " + Text(card.textMyWeight));

			Tap(card.textFishName);
			Expect(() => Stands(GUIRankingMain.shared.guiDetailPage) && Shows("Bluegill"));
			Assert.Equal(new[] { "1 Pike 2.50 lb", "2 Angler1 1.80 lb", "3 Carp 1.20 lb" }, Rows());
			Tap(Field<PlayObjectBase>(GUIRankingMain.shared, "sprBack"));
			Expect(() => Stands(GUIRankingMain.shared.guiWorldRecord));
		});
	}

	// The stage ranking (UserStageRankingInfo, GET_MAP_RANKING): Bluegill Pond's detail on the world map shows its best
	// angler's points; tapped, the world ranking of the stage by points, the player's row below; the friends button (on the
	// screen), the ranking of the player and its friend, which the client ranks from the friends' stage points.
	[Fact]
	public void StageRankingListsTheWorldThenTheFriendsByTheStagePoints()
	{
		Play(servers =>
		{
			Tap(Field<PlayObjectBase>(GUIMainMenuTitleBtns.shared, "aniSingle"));
			Tap(Field<PlayObjectBase>(GUIMainMenuSingleBtns.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Tap(StageButton(Pond));
			Expect(() => Shows("Best 300"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "picBest"));
			Expect(() => GameObject.Find("GUIGlobalStageRanking") != null && Shows("World ranking"));
			GUIGlobalStageRanking ranking = GameObject.Find("GUIGlobalStageRanking").GetComponent<GUIGlobalStageRanking>();
			Expect(() => StageRows(ranking).Count == 4);
			Assert.Equal(new[] { "1 Pike 300", "2 Angler1 200", "3 Carp 120", "4 Perch 50" }, StageRows(ranking));
			Assert.Equal("2 Angler1 200", StageRow(Field<GUIGlobalStageRanking_User>(ranking, "detailUserMyRanking")));

			PlayObjectBase friends = Field<PlayObjectBase>(ranking, "aniBtnFriend");
			Tap(friends);
			Assert.True(OnScreen(friends));
			Expect(() => Shows("Friends ranking") && StageRows(ranking).Count == 2);
			Assert.Equal(new[] { "1 Angler1 200", "2 Carp 120" }, StageRows(ranking));
		});
	}

	// The stage clear's rank changed popup: the player (2nd, 200 points) clears Bluegill Pond in arcade mode, passing
	// Pike's 300: the clear's GET_MAP_RANKING finds the player's new rank (1) better than its last (2), and the popup
	// lists the world ranking with the player's row above Pike's; the server's map ranking holds the player first.
	[Fact]
	public void StageClearShowsTheNewRankAboveTheAnglerPassed()
	{
		Play(servers =>
		{
			Tap(Field<PlayObjectBase>(GUIMainMenuTitleBtns.shared, "aniSingle"));
			Tap(Field<PlayObjectBase>(GUIMainMenuSingleBtns.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Tap(StageButton(Pond));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textArcade"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "sprAssistantNone"));
			UserProfileInfo.shared.bAracdeGreeting_Done = true;
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
			UnityEngine.Random.seed = 2;
			FishTillTheStageClear();
			Expect(() => GameObject.Find("GUIGlobalStageRanking_RankChanged") != null && Shows("World ranking"));
			GUIGlobalStageRanking_RankChanged popup = GameObject.Find("GUIGlobalStageRanking_RankChanged").GetComponent<GUIGlobalStageRanking_RankChanged>();
			uint points;
			lock (servers.Store.Lock)
			{
				UserData me = servers.Store.FindByNickname("Angler1");
				points = me.Stages[Pond].MapPoint;
				Assert.Equal(me.SN, servers.Store.Ranking((Pond << 16) + me.Stages[Pond].RankCode, 0)[0].SN);
			}
			Assert.True(points > 300);
			Assert.Equal("1 Angler1 " + points.ToString("n0"), StageRow(Field<GUIGlobalStageRanking_User>(popup, "detailUserMyRanking")));
			Assert.Equal(new[] { "2 Pike 300", "3 Carp 120", "4 Perch 50" }, StageRows(popup));
			TapText("OK");
			Expect(() => !Shows("World ranking"));
		});
	}

	// Fishes as StageTests do: the stage info tapped away; a cast (a tap on the water, two on the casting button), the
	// bite hooked (a jerk), the reel held in short pulls, the catch sold (a treasure box's notice read, its pointer
	// followed to the inventory and back), until the Good gauge is full and the stage clear opens.
	const string Box = "A treasure box! Open it from your inventory.";
	static void FishTillTheStageClear()
	{
		Expect(() => GUIPopupFishingPlayInfo.shared != null);
		Assert.True(Until(() =>
		{
			bool gone = GUIPopupFishingPlayInfo.shared == null || GUIPopupFishingPlayInfo.shared.IsPlayInfoShowEnd();
			if (!gone && Time.frameCount % 30 == 0)
			{
				Game.Tap(480, 320);
			}
			return gone && ProAngler.shared != null && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND;
		}, 600));
		Game.Frames(30);
		Host.Acceleration = new Vector3(0.5f, 0f, -1f);		// the device held tilted right through the fights
		for (int catches = 1; GUIPopupFishingStageClear.shared.panel == null; catches++)
		{
			Assert.True(catches < 9, "no stage clear");
			Game.Tap(600, 300);
			Expect(() => Aimed() || Shows(Box));
			if (Shows(Box))
			{
				TapText("OK", Box);
				Expect(() => !Shows(Box));
				Game.Tap(480, 470);
				Expect(() => GUIInventory.shared != null);
				Game.Key(KeyCode.Escape);
				Game.Frames(30);
				Game.Tap(600, 300);
				Expect(Aimed);
			}
			Game.Tap(860, 540);
			Game.Frames(10);
			Game.Tap(860, 540);
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000));
			Game.Shake(new Vector3(0f, 0f, -2f));
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300));
			for (int i = 0; i < 100 && ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING; i++)
			{
				Game.Drag(480, 320, 480, 320, 10);
				Game.Frames(40);
			}
			Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell") != null);
			Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
			Expect(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND || GUIPopupFishingStageClear.shared.panel != null);
		}
	}

	// The line aimed: the casting button waits for the power taps.
	static bool Aimed()
	{
		return GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY;
	}

	// The rows of the ranking detail page: rank, nickname, points.
	static List<string> Rows()
	{
		return Field<List<GUIRankingDetail_User>>(GUIRankingMain.shared.guiDetailPage, "listRank").Select(Row).ToList();
	}

	static string Row(GUIRankingDetail_User row)
	{
		return Text(row.sprRank) + " " + Text(row.sprNickname) + " " + Text(row.sprPoint);
	}

	static string Text(SpritePlay plate)
	{
		return Text(plate.GetTextMesh_Play());
	}

	static string Text(SETextMesh_Play text)
	{
		return text.GetComponent<TextMesh>().text;
	}

	// A ranking screen (its panel) showing and standing: no fade, in or out, goes on.
	static bool Stands(Component screen)
	{
		PlayObjectPanel panel = Field<PlayObjectPanel>(screen, "panel");
		return panel.gameObject.activeSelf && !PlayObjectTransitionManager.shared.IsContain(panel) && panel.GetColor().a == 1f;
	}

	static List<string> StageRows(Component ranking)
	{
		return Field<List<GUIGlobalStageRanking_User>>(ranking, "listRank").Select(StageRow).ToList();
	}

	static string StageRow(GUIGlobalStageRanking_User row)
	{
		return Text(row.sprRank) + " " + Text(row.sprNickname) + " " + Text(row.sprPoint);
	}

	// Taps a title or board button and waits till the camera has moved to its menu and the menu's buttons stand.
	static void Focus(float x, float y, enMAINMENU_LEVEL level)
	{
		Game.Tap(x, y);
		Assert.True(Until(() => MainMenuManager.shared.mainMenuLevel == level));
		Game.Frames(60);
	}

	// An angler plays Bluegill Pond: its client logs in to Varuna and posts the result (arcade, cleared with no stars: the
	// points won and the Bluegills caught, their weights in hundredths of a pound); a nickname the store lacks is
	// registered first. (With stars, the player's next go at the pond would load its map for that star level, which the
	// data lacks: only STAGE_301010010_0 is there.)
	static void Played(StandInServers servers, string nickname, uint points, params uint[] weights)
	{
		UserData u;
		lock (servers.Store.Lock)
		{
			u = servers.Store.FindByNickname(nickname) ?? servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-" + nickname, "pwd", nickname, 0, UserInventoryItemID.CHAR_JOE);
		}
		using (TcpClient client = new TcpClient("127.0.0.1", servers.VarunaPort))
		{
			Conn c = new Conn(client);
			c.Send(8, o => { o.Encode1(u.Type); o.EncodeStringToAnsi(u.Id); o.EncodeStringToAnsi(u.Pwd); o.Encode1(0); o.Encode1(0); o.Encode2(0); });
			c.Send(39, o =>
			{
				o.Encode2(1);
				o.Encode4(Pond);
				o.Encode1(1 | 2);
				o.Encode1(0);
				o.Encode1(0);
				o.Encode4(points);
				o.Encode1((byte)weights.Length);
				foreach (uint w in weights)
				{
					o.Encode4(Bluegill); o.Encode1(1); o.Encode4(w); o.Encode4(w / 10); o.Encode1(1);
				}
			});
			ushort code;
			byte[] payload;
			while (c.Read(out code, out payload) && code != 39)
			{
			}
			Assert.Equal(39, code);
		}
	}

	// The stand-in servers and a save folder; the player's first run (Angler1), then the anglers' results: Pike 300
	// points and a Bluegill of 2.50 lb, Angler1 200 and 1.80 lb, Carp 120 and 1.20 lb, Perch 50 and none; Carp and the
	// player are friends (in the store, as an accepted request leaves them); the program started again (it logs in), the
	// review request answered No, the title's buttons standing; then the test.
	static void Play(Action<StandInServers> test)
	{
		RunGame("ranking", servers =>
		{
			FirstRun("Angler1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			string save = Host.PersistentDataPath;
			Game.Stop();
			Played(servers, "Pike", 300, 250);
			Played(servers, "Angler1", 200, 180);
			Played(servers, "Carp", 120, 120);
			Played(servers, "Perch", 50);
			lock (servers.Store.Lock)
			{
				UserData me = servers.Store.FindByNickname("Angler1"), carp = servers.Store.FindByNickname("Carp");
				me.Friends.Add(carp.SN);
				carp.Friends.Add(me.SN);
			}

			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			TapText("Cancel", "Enjoying the game? Rate it!");
			Assert.True(Until(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
				&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting()));
			Game.Frames(30);
			test(servers);
		});
	}
}
