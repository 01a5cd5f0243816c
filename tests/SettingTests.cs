using System;
using System.Collections.Generic;
using System.IO;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The jobs of the option board's scenes and popups and the user's info, each from the program's start against the
// stand-in servers, on a copy of the save of a player a first run made (Guest, Joe, a nickname): the settings, the user
// info, the wall of fish, the achievements, the notices and the notifications.
[Collection("Game")]
public class SettingTests : IClassFixture<SettingTests.Player>
{
	public class Player : IDisposable
	{
		public readonly StandInServers Servers = StandInServers.Start(0);
		public readonly string Save = NewFolder();
		public readonly string Id;

		public Player()
		{
			Game.Start(savePath: Save, glsUrl: Servers.GlsUrl);
			FirstRun("Setter1");
			Id = AccountInfo.shared.GetAccountID();
			Game.Stop();
		}

		public void Dispose()
		{
			Host.Reset();	// the last start's objects go (they write to its save folder) before the folders
			Servers.Stop();
			foreach (string folder in folders)
			{
				Directory.Delete(folder, true);
			}
		}
	}

	readonly Player player;

	public SettingTests(Player player)
	{
		this.player = player;
	}

	// The option board's Options: each control tapped once (the effect volume twice: full, then off, then a fifth), the
	// two-hand play's warning read; back to the title's option board, whose strings are now Korean; the next start reads
	// the saved choices back.
	[Fact]
	public void SettingsAreSavedAndReadBackOnTheNextStart()
	{
		string save = Title();
		Board();
		TapText("Options");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.SETTING && PlayObjectRoot.prevShared == null);
		Game.Frames(10);
		Game.Tap(280, 240);
		Game.Tap(280, 240);
		Game.Tap(280, 320);
		Game.Tap(680, 240);
		Game.Tap(280, 480);
		Game.Tap(680, 400);
		TapText("OK", "Playing with one hand makes the fight harder.");
		Expect(() => !GUIGlobalDialog.bIsShowingDialog());
		Game.Tap(280, 400);
		Game.Tap(905, 45);
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.OPTION && Shows("설정"));
		Game.Stop();

		Game.Start(savePath: save, glsUrl: player.Servers.GlsUrl);
		SettingInfo s = SettingInfo.shared;
		Assert.True(s.bLoadFromLocal);
		Assert.Equal((0.2f, 0f, false, false, STRING_LANGUAGE.HANGUL), (s.fEffectVolume, s.fBGMVolume, s.bVibration, s.bRightHand, s.nLanguage));
		Game.Stop();
	}

	// The user HUD's level: the profile (name, level, the next level's achievements, the records); the flag opens the
	// country dialog, Korea chosen; back to the title, whose sync sends the country to the server (CHANGE_COUNTRY_CODE).
	[Fact]
	public void UserInfoShowsTheProfileAndTheCountryChangeReachesTheServer()
	{
		Title();
		Game.Tap(62, 62);
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.USERINFO && PlayObjectRoot.prevShared == null);
		Assert.True(Shows("Setter1") && Shows("Level: Rookie") && Shows("1. Clear the first stage") && Shows("Coins 1,000"));
		Tap(Field<PlayObjectBase>(GUIUserInfo_Top.shared, "sprNationalFlag"));
		Expect(() => GameObject.Find("GUIUserCountry_Dialog") != null);
		Tap(Field<SpritePlay[]>(GameObject.Find("GUIUserCountry_Dialog").GetComponent<GUIUserCountry_Dialog>(), "sprNationalFlags")[(int)enNATIONAL_FLAG.KOREA]);
		Expect(() => UserProfileInfo.shared.nationalflag == enNATIONAL_FLAG.KOREA && !GUIGlobalDialog.bIsShowingDialog());
		Game.Tap(905, 45);
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		lock (player.Servers.Store.Lock)
		{
			Assert.Equal((ushort)enNATIONAL_FLAG.KOREA, player.Servers.Store.FindUser(player.Id).Country);
		}
		Game.Stop();
	}

	// The server's record of a catch (two Bluegills on Bluegill Pond, as a play result leaves it) comes down at the login
	// (GET_STAGE_DETAIL): the wall shows the Bluegill known and the Golden Carp not; the Bluegill's detail counts the
	// catches, and its way to the stage opens the world map on Bluegill Pond. The Creek Chub's way is refused first: its
	// stage, Reed Creek, is not open to a new player.
	[Fact]
	public void WallOfFishShowsTheCatchesAndLeadsToTheirStage()
	{
		lock (player.Servers.Store.Lock)
		{
			StageData stage = new StageData { Map = 301010010 };
			stage.Fishes[201010010] = new RepFishData { Count = 2, GradeMax = 2, WeightMax = 350, LengthMax = 4200 };
			player.Servers.Store.FindUser(player.Id).Stages[301010010] = stage;
		}
		Title();
		Expect(() => UserFishRecord.shared.FishRecord.GetCatchTotalCount() == 2);
		Board();
		TapText("Wall of Fish");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WALL_OF_FISH && PlayObjectRoot.prevShared == null);
		GUIWallFish[] fishes = Field<GUIWallFish[]>(GameObject.Find("GUIWallOfFishCustum").GetComponent<GUIWallOfFishes>(), "guiWallFishes");
		Assert.Equal((201010010u, 0, 201010420u, 4), (fishes[0].fishID, fishes[0].aniFish.CurrAniIdx, fishes[1].fishID, fishes[1].aniFish.CurrAniIdx));
		Assert.True(Shows("Bluegill") && Shows("Golden Carp"));

		TapText("Creek Chub");
		TapText("Beat 0 lb 0 in: go fishing");
		TapText("OK", "Its stage is not open yet.");
		Assert.Equal(SCENE_LEVEL_NAME.WALL_OF_FISH, Game.Scene);

		TapText("Bluegill");
		Expect(() => Shows("Caught 2") && Shows("Biggest 3.5 42"));
		TapText("Beat 3.5 lb 42 in: go fishing");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && WorldMapSelect.shared != null && WorldMapSelect.shared.tableSelectedStage != null
			&& WorldMapSelect.shared.tableSelectedStage.UIID == 301010010);
		Game.Stop();
	}

	// The review request answered OK completes the achievement 701010040: its reward shows (name, text, coins and points);
	// the option board's Bulletin lists it done among the others; the next scene's sync sends it (ACHIEVE_MISSION) and
	// the user info counts it in the game done.
	[Fact]
	public void AchievementEarnedShowsItsRewardThenTheListAndReachesTheServer()
	{
		Title(true);
		Expect(() => GUIAchievementReward.shared.IsShow() && Shows("Critic") && Shows("You rated the game.") && Shows("+100 coins +10 points"));
		Expect(() => !GUIAchievementReward.shared.IsShow());
		Board();
		TapText("Bulletin");
		Expect(() => GUIAchievementList.shared != null && Shows("You rated the game.") && Shows("Land a small fish without a slip."));
		Assert.False(Shows("Rate the game."));
		Game.Frames(30);
		Game.Tap(905, 45);
		Expect(() => GUIAchievementList.shared == null);
		Game.Tap(880, 569);
		Expect(() => MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.TITLE);
		Game.Frames(60);
		Game.Tap(62, 62);
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.USERINFO && Shows("Game done 14%"));
		Expect(() => !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		lock (player.Servers.Store.Lock)
		{
			Assert.Contains(701010040u, player.Servers.Store.FindUser(player.Id).Missions.Keys);
		}
		Game.Stop();
	}

	// The option board (the title's Option button), once its buttons stand.
	static void Board()
	{
		Game.Tap(870, 540);
		Expect(() => MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.OPTION);
		Game.Frames(60);
	}

	// The save folders the tests make, deleted with the fixture.
	static readonly List<string> folders = new List<string>();

	static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "bf2-setting-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		folders.Add(folder);
		return folder;
	}

	// The program started on a copy of the player's save: logged in, the review request answered No (or OK), the title's buttons
	// standing; the copy's folder.
	string Title(bool rate = false)
	{
		string save = NewFolder();
		foreach (string file in Directory.GetFiles(player.Save))
		{
			File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
		}
		Game.Start(savePath: save, glsUrl: player.Servers.GlsUrl);
		if (rate)
		{
			TapText("OK", "Enjoying the game? Rate it!");
		}
		else if (Until(() => Shows("Enjoying the game? Rate it!"), 600))	// none once the rating's achievement is on the server
		{
			TapText("Cancel");
		}
		Expect(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
			&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		Game.Frames(30);
		return save;
	}
}
