using System;
using System.Collections.Generic;
using System.IO;
using BF2;
using BF2.Servers;
using UnityEngine;
using Xunit;
using static Player;

// The tutorials, each from the program's start against the stand-in servers: the TUTORIAL scene (the title's option
// board), the tutorial in the stage as a new player meets it, and its re-tutorial from the TUTORIAL scene. The data
// is data.txt's "TUTORIAL jobs".
[Collection("Game")]
public class TutorialTests
{
	const uint Pond = 301010010;
	// the log since the start
	static readonly List<string> log = new List<string>();

	// The TUTORIAL scene from the option board: its menu, the arcade guide paged through and left (the reward), back to
	// the title.
	[Fact]
	public void TutorialMenuShowsTheGuideAndGoesBack()
	{
		Play(servers =>
		{
			ToTutorial(servers);
			Expect(() => Shows("Learn to fish") && Shows("Guide") && Shows("Tutorial"));
			Tap(Field<PlayObjectBase>(GUITutorialMain.shared, "aniGoFishing"));
			Expect(() => Shows("1/8") && Shows("Tap the water to aim."));
			Tap(Field<PlayObjectBase>(GUITutorialGuide.shared, "sprRight"));
			Expect(() => Shows("2/8") && Shows("Tap the button twice to cast."));
			Tap(Field<PlayObjectBase>(GUITutorialGuide.shared, "sprBack"));
			Expect(() => GUIAchievementReward.shared.IsShow() && Shows("Arcade reader") && Shows("+50 coins +5 points"));
			Assert.Equal(enACHIEVEMENT_STATE.COMPLETE, UserAchievement.shared.GetAchievementState(701010021));
			Expect(() => !GUIAchievementReward.shared.IsShow() && GUITutorialMain.shared.panel.gameObject.activeSelf
				&& !Field<PlayObjectPanel>(GUITutorialGuide.shared, "panel").gameObject.activeSelf);
			Tap(Field<PlayObjectBase>(GUITutorialMain.shared, "sprBack"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && MainMenuManager.shared != null && MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.OPTION);
			Assert.True(Exceptions().Count == 0, string.Join("\n", Exceptions()));
		});
	}

	// A new player's run, then the title again, logged in; the option board's Tutorial.
	static void ToTutorial(StandInServers servers)
	{
		FirstRun("Angler1");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		string save = Host.PersistentDataPath;
		Game.Stop();
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null && BFProxyServer.shared.Server.IsLogin
			&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		if (Until(() => !Field<bool>(StageCustumMainMenuTitle.shared, "bNeedCheckReviewAchievement"), 1000) && Shows("Enjoying the game? Rate it!"))
		{
			TapText("Cancel");
		}
		Expect(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog());
		Game.Frames(30);
		Game.Tap(870, 540);
		Expect(() => MainMenuManager.shared.mainMenuLevel == enMAINMENU_LEVEL.OPTION);
		Game.Frames(60);
		TapText("Tutorial");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.TUTORIAL && PlayObjectRoot.prevShared == null && GUITutorialMain.shared != null);
		lock (log)
		{
			log.Clear();
		}
	}

	static List<string> Exceptions()
	{
		lock (log)
		{
			return log.FindAll(l => l.StartsWith("Exception"));
		}
	}

	// The stand-in servers, a save folder and the program started; then the test; the program and the servers stop.
	static void Play(Action<StandInServers> test)
	{
		StandInServers servers = StandInServers.Start(0);
		log.Clear();
		Action<LogType, string> logged = (type, message) => { lock (log) { log.Add(type + ": " + message); } };
		Host.Logged += logged;
		string save = Path.Combine(Path.GetTempPath(), "bf2-tutorial-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		try
		{
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			test(servers);
		}
		finally
		{
			Host.Logged -= logged;
			Game.Stop();
			servers.Stop();
		}
	}
}
