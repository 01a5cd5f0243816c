using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The jobs of the MAIN_TITLE scene, each from the program's start against the stand-in servers, with the player a first
// run made (PlayerAccountTests' path: Guest, Joe, a nickname): the login and the notices after it, the title's buttons,
// the single and multi menus, the option board and the user's HUD. Every start but the notices' takes a copy of that
// player's save folder and answers the review request No, as a returning player does.
[Collection("Game")]
public class TitleTests : IClassFixture<TitleTests.Player>
{
	public class Player : IDisposable
	{
		public readonly StandInServers Servers = StandInServers.Start(0);
		public readonly string Save;

		public Player()
		{
			string id;
			Save = FirstRun(Servers, out id);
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

	public TitleTests(Player player)
	{
		this.player = player;
	}

	[Fact]
	public void LoginThenTheNoticesInTurn()
	{
		StandInServers servers = StandInServers.Start(0);
		servers.Settings.ClientVersion = "9.0.0.0";
		try
		{
			string id;
			string save = FirstRun(servers, out id);
			// the plain servers' notices (their notices.txt), posted after the player's first run: the GLS notice, and the
			// user notice, which the login gives a new user, on this player
			servers.Settings.ReadNotices(Path.Combine(AppContext.BaseDirectory, "notices.txt"));
			GlsNotice notice = servers.Settings.UserNotices[0];
			UserData user;
			lock (servers.Store.Lock)
			{
				user = servers.Store.FindUser(id);
				user.Notices.Add(new NoticeData { SN = notice.SN, Title = notice.Title, Contents = notice.Contents });
				user.Gifts.Add(new GiftData { SN = servers.Store.NewItemSN(), Goods = 504020010, Sender = "Friend", Type = (byte)GIFT_TYPE.FROM_SYSTEM });
			}
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);

			// logged in at INTRO; after the title's animation: the review request (OK: the achievement is done), the GLS
			// notices, the server's notice to this player, the update (the GLS names a newer client), the new gift (a present:
			// a friend's gift the login receives by itself)
			TapText("OK", "Enjoying the game? Rate it!");
			Assert.True(BFProxyServer.shared.Server.IsLogin);
			Assert.Equal(enACHIEVEMENT_STATE.COMPLETE, UserAchievement.shared.GetAchievementState(701010040));
			ClosePaper("GLSGameObject", servers.Settings.Notices[0].Contents);
			ClosePaper("PaperGO", notice.Contents);
			TapText("Cancel", "A new version is out. Update now?");
			TapText("OK", "Friend sent you a gift!");
			Assert.True(Until(() => !GUIGlobalDialog.bIsShowingDialog() && !GUIGlobalWaitingServerResponse.Shared().IsWaiting()));
			lock (servers.Store.Lock)
			{
				Assert.Empty(user.Notices);		// READ_NOTICE
			}
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}

	[Fact]
	public void BackKeyAsksToQuitAndThePremiumStaysLocked()
	{
		ToTitle();
		Game.Key(KeyCode.Escape);
		TapText("Cancel", "Quit the game?");
		Assert.True(Until(() => !GUIGlobalDialog.bIsShowingDialog()));
		Assert.False(Game.Quit);
		Game.Key(KeyCode.Escape);
		TapText("OK", "Quit the game?");
		Assert.True(Game.Quit);
		Game.Stop();

		// the premium's box on the title: its price, a login check, then the store (the billing stand-in), which answers
		// unpaid on a later frame: the waiting screen closes and the premium stays locked
		ToTitle();
		Purchases store = new Purchases();
		SEInAppPurchase.shared.AddHandler(store);
		Game.Tap(480, 320);
		TapText("OK", "Buy the full game for $4.99?");
		Assert.True(Until(() => store.Failed && !GUIGlobalWaitingServerResponse.Shared().IsWaiting()));
		Assert.False(store.Paid);
		Assert.False(UserProfileInfo.shared.IsPaid || BF2Global.shared.isPaidVersion());
		Game.Stop();
	}

	// The test's own call sets the premium paid (no run can): the store answers success, its receipt goes to Varuna
	// (BUY_GOODS), which sets the user paid; the game thanks (then reloads the title) with the premium unlocked.
	[Fact]
	public void PremiumPaidByTheTestUnlocksThroughTheServer()
	{
		StandInServers servers = StandInServers.Start(0);
		try
		{
			string id;
			Title(FirstRun(servers, out id), servers.GlsUrl);
			Billing.SetPaid("bf2_premium");
			Game.Tap(480, 320);
			TapText("OK", "Buy the full game for $4.99?");
			TapText("OK", "Thank you! The full game is yours.");
			Assert.True(UserProfileInfo.shared.IsPaid && BF2Global.shared.isPaidVersion());
			lock (servers.Store.Lock)
			{
				Assert.Equal(1, servers.Store.FindUser(id).Flags & 1);
			}
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}

	[Fact]
	public void SingleMenuLinksFacebookAndGoesFishing()
	{
		ToTitle();
		Focus(150, 540, enMAINMENU_LEVEL.SINGLE);
		Assert.True(Shows("Tester") && Shows("Guest account") && Shows("Coins 1000"));

		// the back button, then Single again; Facebook beside the account line offers the guest a link
		Focus(875, 600, enMAINMENU_LEVEL.TITLE);
		Focus(150, 540, enMAINMENU_LEVEL.SINGLE);
		Game.Tap(260, 235);
		Assert.True(Until(() => GameObject.Find("GUIGlobalLoginStateChange") != null && GUIGlobalDialog.bIsShowingDialog()));
		TapText("Cancel");
		Assert.True(Until(() => GameObject.Find("GUIGlobalLoginStateChange") == null && !GUIGlobalDialog.bIsShowingDialog()));
		Game.Frames(30);

		Game.Tap(90, 560);
		Assert.True(Until(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.WORLD_MAP));
		Assert.False(MultiplayData.shared.MultiplayActive);
		Game.Stop();
	}

	[Fact]
	public void MultiMenuJoinsTheLobbyThenTheWorldMap()
	{
		List<string> log = Log();
		try
		{
			ToTitle();
			Focus(390, 540, enMAINMENU_LEVEL.MULTI);
			Assert.True(Shows("Games 0") && Shows("Wins 0") && Shows("No ranking yet"));
			Game.Key(KeyCode.Escape);
			Assert.True(Until(() => MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.TITLE));
			Game.Frames(60);

			Focus(390, 540, enMAINMENU_LEVEL.MULTI);
			Game.Tap(765, 560);
			Assert.True(Until(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.WORLD_MAP));
			Assert.True(MultiplayData.shared.MultiplayActive);
			lock (log)
			{
				Assert.Contains("PopResponse JOIN_LOBBY", log);
			}
		}
		finally
		{
			Host.Logged -= Logger;
			Game.Stop();
		}
	}

	// The single and multi menus' inventory (GUIInventory) and ranking (GUIRankingMain) buttons, each from a new start.
	[Fact]
	public void SingleAndMultiMenusOpenTheInventoryAndTheRanking()
	{
		foreach (bool multi in new[] { false, true })
		{
			foreach (string button in new[] { "aniInven", "aniRanking" })
			{
				ToTitle();
				Focus(multi ? 390 : 150, 540, multi ? enMAINMENU_LEVEL.MULTI : enMAINMENU_LEVEL.SINGLE);
				Tap(Field<PlayObjectBase>(multi ? GUIMainMenuMultiBtns.shared : GUIMainMenuSingleBtns.shared, button));
				Assert.True(Until(() => button == "aniInven" ? GUIInventory.shared != null : GUIRankingMain.shared != null));
				Game.Stop();
			}
		}
	}

	[Fact]
	public void OptionBoardShowsTheCreditsThenTheSettings()
	{
		ToTitle();
		Focus(870, 540, enMAINMENU_LEVEL.OPTION);
		Focus(880, 569, enMAINMENU_LEVEL.TITLE);
		Focus(870, 540, enMAINMENU_LEVEL.OPTION);

		TapText("Credits");
		Assert.True(Until(() => GUICredit.shared != null && Game.Dump().Contains("Thanks for playing.")));
		Game.Frames(30);
		Game.Tap(905, 45);
		Assert.True(Until(() => GUICredit.shared == null));

		TapText("Options");
		Assert.True(Until(() => Game.Scene == SCENE_LEVEL_NAME.SETTING));
		Game.Stop();
	}

	// The board's other buttons: Bulletin (GUIAchievementList, closed by the back key), Tutorial and Wall of Fish (their
	// scenes), Ranking (GUIRankingMain), each from the board of a new start but the tutorial.
	[Fact]
	public void OptionBoardOpensTheAchievementsTutorialWallOfFishAndRanking()
	{
		ToTitle();
		Focus(870, 540, enMAINMENU_LEVEL.OPTION);
		TapText("Bulletin");
		Assert.True(Until(() => GUIAchievementList.shared != null && Shows("Critic")));
		Game.Frames(60);
		Game.Key(KeyCode.Escape);
		Assert.True(Until(() => GUIAchievementList.shared == null));
		TapText("Tutorial");
		Assert.True(Until(() => Game.Scene == SCENE_LEVEL_NAME.TUTORIAL));
		Game.Stop();

		ToTitle();
		Focus(870, 540, enMAINMENU_LEVEL.OPTION);
		TapText("Wall of Fish");
		Assert.True(Until(() => Game.Scene == SCENE_LEVEL_NAME.WALL_OF_FISH));
		Game.Stop();

		ToTitle();
		Focus(870, 540, enMAINMENU_LEVEL.OPTION);
		TapText("Ranking");
		Assert.True(Until(() => GUIRankingMain.shared != null));
		Game.Stop();
	}

	[Fact]
	public void UserHudOpensTheUserInfoMessagesFriendsAndAquarium()
	{
		List<string> log = Log();
		try
		{
			ToTitle();
			Game.Tap(62, 62);
			Assert.True(Until(() => Game.Scene == SCENE_LEVEL_NAME.USERINFO));
			Game.Stop();
			ToTitle();
			Game.Tap(806, 70);
			Assert.True(Until(() => GameObject.Find("GUIMessengerMainFrame") != null));
			Game.Stop();
			ToTitle();
			lock (log)
			{
				log.Clear();	// the login's sync asked for the friends too
			}
			Game.Tap(901, 70);
			Assert.True(Until(() => { lock (log) return GUIFriendListDialog.shared != null && log.Contains("PopResponse GET_FRIEND_LIST"); }));
			Game.Stop();
			ToTitle();
			Game.Tap(630, 540);
			Assert.True(Until(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM));
		}
		finally
		{
			Host.Logged -= Logger;
			Game.Stop();
		}
	}

	// Taps a title or board button and waits till the camera has moved to its menu and the menu's buttons stand.
	static void Focus(float x, float y, enMAINMENU_LEVEL level)
	{
		Game.Tap(x, y);
		Assert.True(Until(() => MainMenuManager.shared.mainMenuLevel == level));
		Game.Frames(60);
	}

	// The save folders the tests make, deleted with the fixture.
	static readonly List<string> folders = new List<string>();

	static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "bf2-title-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		folders.Add(folder);
		return folder;
	}

	// The first run: Guest at the title's create-account dialog, Joe, the nickname Tester; the save folder it leaves.
	static string FirstRun(StandInServers servers, out string id)
	{
		string save = NewFolder();
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		global::Player.FirstRun("Tester");
		id = AccountInfo.shared.GetAccountID();
		Game.Stop();
		return save;
	}

	// The program started again on a copy of the player's save (Title: on a save): logged in, the review request answered
	// No, the title's buttons standing.
	void ToTitle()
	{
		string save = NewFolder();
		foreach (string file in Directory.GetFiles(player.Save))
		{
			File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
		}
		Title(save, player.Servers.GlsUrl);
	}

	static void Title(string save, string glsUrl)
	{
		Game.Start(savePath: save, glsUrl: glsUrl);
		TapText("Cancel", "Enjoying the game? Rate it!");
		Assert.True(Until(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
			&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting()));
		Game.Frames(30);
	}

	// A news paper (GUIGLSMessagePaper, GUISystemMessagePaper) showing text, closed once open by its button at the top right.
	static void ClosePaper(string name, string text)
	{
		Assert.True(Until(() => GameObject.Find(name) != null && Game.Dump().Contains(text)), "no paper with \"" + text + "\":\n" + Game.Dump());
		Game.Frames(40);
		Game.Tap(818, 88);
		Assert.True(Until(() => GameObject.Find(name) == null));
	}

	// The game's log from now on (the client logs from its own threads).
	static List<string> logged;

	static List<string> Log()
	{
		logged = new List<string>();
		Host.Logged += Logger;
		return logged;
	}

	static void Logger(LogType type, string message)
	{
		lock (logged)
		{
			logged.Add(message);
		}
	}

	// What the store answers a purchase.
	class Purchases : SEInAppPurchaseResultHandlerInterface
	{
		public bool Paid, Failed;

		public void OnPurchaseSuccess(PurchaseResultData purchaseResultData) { Paid = true; }
		public void OnPurchaseFailed(PurchaseResultData purchaseResultData) { Failed = true; }
		public void OnApprovedUseSuccess(ApproveUseData approveUseData, bool bApproveAfterPurchase) { }
		public void OnApprovedUseFailed(ApproveUseData approveUseData, bool bApproveAfterPurchase) { }
		public void OnUsableListSuccess(List<string> listIapID) { }
		public void OnUsableListFailed() { }
		public void OnItemStatusSuccess(int usableCount) { }
		public void OnItemStatusFailed() { }
	}
}
