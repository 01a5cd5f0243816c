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

	// The program started on a copy of the player's save: logged in, the review request answered No, the title's buttons
	// standing; the copy's folder.
	string Title()
	{
		string save = NewFolder();
		foreach (string file in Directory.GetFiles(player.Save))
		{
			File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
		}
		Game.Start(savePath: save, glsUrl: player.Servers.GlsUrl);
		TapText("Cancel", "Enjoying the game? Rate it!");
		Expect(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
			&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		Game.Frames(30);
		return save;
	}
}
