using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The fishing stage's jobs (STAGE), each from the program's start against the stand-in servers, reached as
// WorldMapTests reach it: the player's account made and the game started again, the world map, Bluegill Pond in arcade
// mode, Go Fishing. The stage's data is data.txt's "STAGE jobs".
[Collection("Game")]
public class StageTests
{
	const uint Pond = 301010010;
	// the log since STAGE opened
	static readonly List<string> log = new List<string>();

	// STAGE opens from the world map: the map, the angler, the fish and the HUD, without an exception; the stage info
	// popup shows the stage and its mode, and a tap (after its first 2 s) puts it away.
	[Fact]
	public void StageOpensWithItsAnglerFishAndHudAndItsInfo()
	{
		Play(servers =>
		{
			ToStage(servers);
			Expect(() => Shows("Bluegill Pond") && Shows("Arcade mode") && Shows("Arcade: quick fights.\nJoe: a long cast.\n"));
			Assert.Equal(Pond, StageManager.shared.tableStage.UIID);
			Assert.False(StageManager.shared.bTutorialMode);
			Assert.NotNull(BF2Stage.shared.GetCellInfo().GetCellInfoFromScreenPos(new Vector2(600, 340)));
			Assert.NotNull(SmartFish.shared);
			Assert.Equal(enANGLER_ACTION_STATE.STAND, ProAngler.shared.state);
			foreach (Type hud in new Type[] { typeof(GUICastingButton), typeof(GUICastingGauge), typeof(GUIFishingReel), typeof(GUIFishingTension),
				typeof(GUIFishingGaugeStamina), typeof(GUIPopupFishingResult), typeof(GUIStagePause), typeof(GUIPopupFishingStageClear) })
			{
				Assert.NotNull(GUIStageCustum.shared.GetComponent(hud));
			}
			CloseInfo();
			Assert.False(Shows("Bluegill Pond"));
			Assert.Empty(Exceptions());
		});
	}

	// The cast: a tap on the water aims (the casting button comes), two taps on the button set the power (arcade); the
	// line flies and lands, a fish nibbles and bites; left unhooked, it gets away and the angler stands again.
	[Fact]
	public void CastLandsTheLineAndAFishBitesAndGetsAwayUnhooked()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Game.Tap(600, 300);
			Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
			Game.Tap(860, 540);
			Assert.Equal(enCASTING_GAUGE_STATE.POWER, GUICastingGauge.shared.State);
			Assert.Equal(enANGLER_ACTION_STATE.CASTING_PREPARE, ProAngler.shared.state);
			Game.Frames(10);
			Game.Tap(860, 540);
			Assert.Equal(enCASTING_GAUGE_STATE.COMPLETE, GUICastingGauge.shared.State);
			List<enANGLER_ACTION_STATE> states = new List<enANGLER_ACTION_STATE>();
			Assert.True(Game.FramesUntil(() =>
			{
				if (states.Count == 0 || states[states.Count - 1] != ProAngler.shared.state)
				{
					states.Add(ProAngler.shared.state);
				}
				return states.Count > 1 && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND;
			}, 3000), string.Join(" ", states));
			Assert.Equal(new[] { enANGLER_ACTION_STATE.CASTING_PREPARE, enANGLER_ACTION_STATE.CASTING, enANGLER_ACTION_STATE.WAITING_BITE,
				enANGLER_ACTION_STATE.NIBBLE, enANGLER_ACTION_STATE.BITE, enANGLER_ACTION_STATE.MISSING, enANGLER_ACTION_STATE.STAND }, states);
			Assert.Empty(Exceptions());
		});
	}

	// A bite hooked (a jerk of the device: Input.acceleration, as the host feeds it), the fight, the catch: the catch result
	// shows the fish, and the stage's playing data counts the catch.
	[Fact]
	public void HookedFishIsCaughtAndTheCatchResultShowsIt()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Cast();
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
			Game.Shake(new Vector3(0f, 0f, -2f));
			Assert.Equal(enANGLER_ACTION_STATE.HOOKING, ProAngler.shared.state);
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300));
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.SUCCESS, 3000), ProAngler.shared.state.ToString());
			Assert.Equal(1, UserStagePlayingData.shared.GetPlayingData().fishingSuccessCount);
			Expect(() => Shows("<color=#FFFFFFFF>Bluegill</color>"));
			Assert.Empty(Exceptions());
		});
	}

	// Pause (the button at the top left) lists the menu; Exit leaves the stage for the world map.
	[Fact]
	public void PauseExitGoesBackToTheWorldMap()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Game.Tap(50, 50);
			Expect(() => Shows("Shop") && Shows("Aquarium") && Shows("Options") && Shows("Return"));
			TapText("Exit");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.Empty(Exceptions());
		});
	}

	// Aims at the water (600, 300) and casts with two taps on the casting button (arcade: power, then the cast).
	static void Cast()
	{
		Game.Tap(600, 300);
		Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
		Game.Tap(860, 540);
		Game.Frames(10);
		Game.Tap(860, 540);
	}

	// From the world map: Bluegill Pond, arcade, no assistant, Go Fishing. The player has seen the arcade greeting (the
	// stage's tutorial, not these jobs). Once in STAGE the random generator gets a fixed seed: the fish's timing repeats.
	static void ToStage(StandInServers servers)
	{
		ToWorldMap(servers);
		Tap(StageButton(Pond));
		Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textArcade"));
		Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "sprAssistantNone"));
		UserProfileInfo.shared.bAracdeGreeting_Done = true;
		Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
		UnityEngine.Random.seed = 1;
		lock (log)
		{
			log.Clear();
		}
	}

	// The stage info popup put away: the player taps it until it goes (it takes no tap in its first 2 s).
	static void CloseInfo()
	{
		Expect(() => GUIPopupFishingPlayInfo.shared != null);
		Assert.True(Until(() =>
		{
			if (!GUIPopupFishingPlayInfo.shared.IsPlayInfoShowEnd() && Time.frameCount % 30 == 0)
			{
				Game.Tap(480, 320);
			}
			return GUIPopupFishingPlayInfo.shared.IsPlayInfoShowEnd() && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND;
		}, 600));
		Game.Frames(30);
	}

	// The exceptions logged since STAGE opened.
	static List<string> Exceptions()
	{
		lock (log)
		{
			return log.FindAll(l => l.StartsWith("Exception"));
		}
	}

	// The stand-in servers, a save folder and the program started, the goods the lock board sells (each stage's map, at
	// its table price); then the test; the program and the servers stop (the folder stays, as Game.Start's own do: the
	// next start's clean-up may still log into it).
	static void Play(Action<StandInServers> test)
	{
		StandInServers servers = StandInServers.Start(0);
		log.Clear();
		Action<LogType, string> logged = (type, message) => { lock (log) { log.Add(type + ": " + message); } };
		Host.Logged += logged;
		string save = Path.Combine(Path.GetTempPath(), "bf2-stage-" + Guid.NewGuid().ToString("N"));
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
