using System;
using System.IO;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The account jobs besides the first run (PlayerAccountTests), each from the program's start: the nickname's length
// check, the offline way with no server, a restart on the same save, the login state change.
[Collection("Game")]
public class AccountTests
{
	// An empty nickname: the length check's dialog, whose OK opens the keyboard again.
	[Fact]
	public void EmptyNicknameShowsTheLengthDialog()
	{
		StandInServers servers = StandInServers.Start(0);
		try
		{
			Game.Start(glsUrl: servers.GlsUrl);
			TapText("Guest");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.CHARACTER_SELECT && PlayObjectRoot.prevShared == null);
			Game.Tap(480, 320);
			TapText("Next");
			TapText("OK");
			TypeName("");
			Expect(() => Shows("Nicknames are 3 to 10 letters."));
			TapText("OK");
			Expect(() => TouchScreenKeyboard.lastOpened.active && !TouchScreenKeyboard.lastOpened.done);
			Assert.False(Shows("Is this name right?"));
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}

	// No server answers (nothing listens at the GLS's address): Guest's retry dialog, Cancel, the angler and nickname, the
	// retry dialog again, Cancel: the offline way, a notice, then the world map with an offline guest.
	[Fact]
	public void WithoutServersCharacterSelectGoesOffline()
	{
		System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		try
		{
			Game.Start(glsUrl: "http://127.0.0.1:" + port);
			TapText("Guest");
			TapText("Cancel", "Could not reach the server. Try again?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.CHARACTER_SELECT && PlayObjectRoot.prevShared == null);
			Game.Tap(480, 320);
			TapText("Next");
			TapText("OK");
			TypeName("Offline1");
			TapText("OK", "Is this name right?");
			TapText("Cancel", "Could not reach the server. Try again?");
			TapText("OK", "Playing offline: your catches stay on this device.");
			Expect(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.WORLD_MAP);
			Assert.Equal(enACCOUNT_TYPE.GUEST, AccountInfo.shared.AccountType);
			Assert.Equal("Unknown", AccountInfo.shared.GetAccountID());
			Assert.Equal("Offline1", UserProfileInfo.shared.GetUserName());
			Assert.False(BFProxyServer.shared.Server.IsLogin);
		}
		finally
		{
			Game.Stop();
		}
	}

	// A restart on the same save folder: the account the first run saved (AccountInfo, UserProfileInfo through
	// Cryptography) loads, and INTRO's silent login check logs it in (LOGIN) with no new guest.
	[Fact]
	public void RestartWithTheSameSaveLogsTheSavedAccountIn()
	{
		StandInServers servers = StandInServers.Start(0);
		string save = Path.Combine(Path.GetTempPath(), "bf2-save-" + Guid.NewGuid().ToString("N"));
		try
		{
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			FirstRun("Saved1");
			string id = AccountInfo.shared.GetAccountID();
			uint sn = AccountInfo.shared.userSN;
			Game.Stop();

			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			Assert.Equal(id, AccountInfo.shared.GetAccountID());
			Assert.Equal("Saved1", UserProfileInfo.shared.GetUserName());
			Expect(() => BFProxyServer.shared.Server.IsLogin && AccountInfo.shared.userSN == sn);
		}
		finally
		{
			Game.Stop();
			servers.Stop();
			Host.Reset();
			Directory.Delete(save, true);
		}
	}

	// GUIGlobalLoginStateChange from the single menu's Facebook button: the guest links Facebook (the plugin's stand-in,
	// CONVERT_USER), then as a Facebook player logs out (LOGOUT, after which the server ends the session) back to
	// MAIN_TITLE, and signs in again from the create-account dialog (BF2FacebookJoin, CHECK_USER_ID, a new LOGIN), which the
	// title's login check validates (BF2FacebookValidateCheck).
	[Fact]
	public void LoginStateChangeConvertsTheGuestThenLogsOut()
	{
		StandInServers servers = StandInServers.Start(0);
		string save = Path.Combine(Path.GetTempPath(), "bf2-save-" + Guid.NewGuid().ToString("N"));
		try
		{
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			FirstRun("Linker1");
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			TapText("Cancel", "Enjoying the game? Rate it!");
			Expect(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog() && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Game.Frames(30);
			Game.Tap(150, 540);
			Expect(() => MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.SINGLE);
			Game.Frames(60);
			Game.Tap(260, 235);
			Expect(() => GameObject.Find("GUIGlobalLoginStateChange") != null && GUIGlobalDialog.bIsShowingDialog());
			TapText("OK", "Link your Facebook account?");
			Expect(() => AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Assert.Equal(Facebook.Plugin.UserID, AccountInfo.shared.GetAccountID());
			uint sn = AccountInfo.shared.userSN;
			lock (servers.Store.Lock)
			{
				UserData user = servers.Store.FindUser(Facebook.Plugin.UserID);
				Assert.Equal(sn, user.SN);
				Assert.Equal((byte)USER_TYPE_CODE.FACEBOOK, user.Type);
			}
			Game.Frames(30);
			Game.Tap(260, 235);
			TapText("OK", "Log out of Facebook?");
			Expect(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.MAIN_TITLE && AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE);
			Assert.False(BFProxyServer.shared.Server.IsLogin);

			// the title's create-account dialog again: Facebook (left of Guest), CHECK_USER_ID, LOGIN
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && Shows("Welcome! Make an account to keep your catches."));
			Game.Frames(60);
			Game.Tap(360, 400);
			Expect(() => AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK && BFProxyServer.shared.Server.IsLogin
				&& AccountInfo.shared.userSN == sn);
			Expect(() => GUIGlobalLoginCheck.bFacebookValidateDone);	// the title's login check: BF2FacebookValidateCheck, the same ID
		}
		finally
		{
			Game.Stop();
			servers.Stop();
			Host.Reset();
			Directory.Delete(save, true);
		}
	}
}
