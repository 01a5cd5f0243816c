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
			Assert.True(Exceptions(log).Count == 0, string.Join("\n", Exceptions(log)));
		});
	}

	// A new player's first stage: Bluegill Pond in arcade mode opens the tutorial (the assistant Al), which walks its
	// states in order as the player does what each asks: read (a tap), yes to the dialog, aim, cast, hook (a jerk), reel,
	// steer against the fish's swim (the device tilted), pull against its jumps (the rod button, left half), reel the
	// tired fish in; the done achievement's reward, then the stage goes on as a normal play (its info popup).
	[Fact]
	public void StageTutorialWalksANewPlayerThroughItsStatesToTheReward()
	{
		Play(servers =>
		{
			FirstRun("Angler1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			TapText("OK", "Welcome to the island! Tap a stage to go fishing.");
			Tap(StageButton(Pond));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textArcade"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && GUIStageTutorial.shared != null);
			lock (log)
			{
				log.Clear();
			}
			Assert.True(StageManager.shared.bTutorialMode);
			Assert.Equal(enASSISTANT.AL, StageManager.shared.assistant);
			UnityEngine.Random.seed = 1;
			states.Clear();
			Walk("Dialog_Continue");
			TapText("OK");
			Walk("CastingTarget");
			Game.Frames(60);
			Game.Tap(600, 300);
			Walk("ExplainCastingUI_Arcade");
			Assert.True(Game.FramesUntil(() => Field<int>(GUITutorialActionState_ExplainCastingUI_Arcade.shared, "tableIndex") == 1, 600));
			Game.Tap(860, 540);
			Walk("CastingGauge");
			Assert.Equal(enCASTING_GAUGE_STATE.POWER, GUICastingGauge.shared.State);
			object gauge = Field<object>(GUIStageTutorial.shared, "actionState");
			Assert.True(Game.FramesUntil(() => Field<float>(gauge, "fRightNowTime") > 0f, 600));
			Game.Tap(860, 540);
			Walk("Bite");
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
			Game.Shake(new Vector3(0f, 0f, -2f));
			Walk("Reeling");
			object reeling = Field<object>(GUIStageTutorial.shared, "actionState");
			Walk("TrainingSwimControl", () =>
			{
				if (!Field<bool>(reeling, "bReelingComplete"))
				{
					Game.Drag(480, 320, 480, 320, 5);
				}
			});
			Walk("ExplainJumpControl", () => Host.Acceleration = new Vector3(SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT ? 0.5f : -0.5f, -1f, 0f));
			Walk("TrainingJumpControl_Arcade");
			object jump = Field<object>(GUIStageTutorial.shared, "actionState");
			Walk("ExplainFishStamina", () =>
			{
				Host.Acceleration = new Vector3(SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT ? 0.5f : -0.5f, -1f, 0f);
				if (SmartFish.shared.state == enSMART_FISH_ACTION_STATE.HEAD_SHAKE && Field<bool>(jump, "bWaitingReaction") && !Field<bool>(jump, "bWaitingSwim")
					&& Time.frameCount % 10 == 0)
				{
					Game.Tap(200, 400);
				}
			});
			Host.Acceleration = new Vector3(0f, 0f, -1f);
			Walk("Groggy");
			Assert.True(Until(() =>
			{
				Game.Drag(480, 320, 480, 320, 5);
				return ProAngler.shared.state == enANGLER_ACTION_STATE.SUCCESS;
			}, 600));
			Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell") != null);
			Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
			Walk("Complete");
			Assert.Equal(new[] { "Greeting", "Dialog_Continue", "CastingTarget", "ExplainCastingUI_Arcade", "CastingGauge", "CastingSuccess",
				"ExplainStaminaUI", "ExplainGoodUI", "ExplainBadUI", "WaitingBite", "Nibble", "Bite", "ExplainTensionUI", "ExplainLineBreak",
				"ExplainFishingControl", "Reeling", "TrainingSwimControl", "ExplainJumpControl", "TrainingJumpControl_Arcade", "ExplainFishStamina",
				"Groggy", "Complete" }, states);
			Expect(() => GUIAchievementReward.shared.IsShow() && Shows("First cast") && Shows("+100 coins +10 points"));
			Assert.Equal(enACHIEVEMENT_STATE.COMPLETE, UserAchievement.shared.GetAchievementState(701010010));
			Expect(() => GUIStageTutorial.shared == null && GUIPopupFishingPlayInfo.shared != null);
			Assert.False(StageManager.shared.bTutorialMode);
			Assert.True(UserProfileInfo.shared.bAracdeGreeting_Done);
			Assert.True(Exceptions(log).Count == 0, string.Join("\n", Exceptions(log)));
		});
	}

	// The TUTORIAL scene's arcade tutorial (the re-tutorial): STAGE 301010010 in tutorial mode, its greeting cut short to the
	// aim; the pause's Leave the tutorial goes back to the TUTORIAL scene.
	[Fact]
	public void ReTutorialFromTheMenuPlaysTheStageTutorialAndLeavesToTheMenu()
	{
		Play(servers =>
		{
			ToTutorial(servers);
			Tap(Field<SpritePlay[]>(GUITutorialMain.shared, "sprIcons")[2]);
			Tap(Field<PlayObjectBase>(GUITutorialMain.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && GUIStageTutorial.shared != null);
			Assert.Equal(Pond, StageManager.shared.tableStage.UIID);
			Assert.Equal(enSTAGE_PLAY_MODE.ARCADE, StageManager.shared.playMode);
			Assert.True(StageManager.bReTutorial && StageManager.shared.bTutorialMode);
			states.Clear();
			Walk("CastingTarget");
			Assert.Equal(new[] { "Greeting", "CastingTarget" }, states);
			Game.Frames(60);
			Game.Tap(50, 50);
			TapText("Leave the tutorial");
			TapText("OK", "Leave the tutorial?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.TUTORIAL && GUITutorialMain.shared != null);
			Assert.False(StageManager.bReTutorial);
			Assert.True(Exceptions(log).Count == 0, string.Join("\n", Exceptions(log)));
		});
	}

	static readonly List<string> states = new List<string>();

	// Runs frames, reading each speech (a tap once "Touch the screen" shows), until the tutorial's state is the named one.
	static void Walk(string state, Action each = null)
	{
		Assert.True(Until(() =>
		{
			string now = State();
			if (states.Count == 0 || states[states.Count - 1] != now)
			{
				states.Add(now);
			}
			if (now != state && GUIStageTutorial.shared != null && GUIStageTutorial.shared.textTouchPlz.gameObject.activeSelf && Time.frameCount % 10 == 0)
			{
				Game.Tap(480, 320);
			}
			if (now != state && each != null)
			{
				each();
			}
			return now == state;
		}, 3000), "not in " + state + ": " + string.Join(" ", states) + "\n" + string.Join("\n", Exceptions(log)) + "\n" + Game.Dump());
	}

	static string State()
	{
		if (GUIStageTutorial.shared == null)
		{
			return Game.Scene;
		}
		object state = Field<object>(GUIStageTutorial.shared, "actionState");
		return state == null ? "" : state.GetType().Name.Replace("GUITutorialActionState_", "");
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


	// The program from its start against the stand-in servers (RunGame), the game's log kept.
	static void Play(Action<StandInServers> test)
	{
		RunGame("tutorial", test, log);
	}
}
