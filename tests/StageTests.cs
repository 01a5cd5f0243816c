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
	const uint Pond = 301010010, LakeShore = 301010080;
	// the log since STAGE opened
	static readonly List<string> log = new List<string>();

	// STAGE opens from the world map: the map, the angler, Electra (the assistant a player gets by rating the game), the
	// fish and the HUD, without an exception; the stage info popup shows the stage and its mode, and a tap (after its
	// first 2 s) puts it away.
	[Fact]
	public void StageOpensWithItsAnglerFishAndHudAndItsInfo()
	{
		Play(servers =>
		{
			ToStage(servers, false, enASSISTANT.ELECTRA);
			Expect(() => Shows("Bluegill Pond") && Shows("Arcade mode") && Shows("Arcade: quick fights.\nJoe: a long cast.\n"));
			Assert.Equal(Pond, StageManager.shared.tableStage.UIID);
			Assert.False(StageManager.shared.bTutorialMode);
			Assert.NotNull(BF2Stage.shared.GetCellInfo().GetCellInfoFromScreenPos(new Vector2(600, 340)));
			Assert.NotNull(SmartFish.shared);
			Assert.Equal(enANGLER_ACTION_STATE.STAND, ProAngler.shared.state);
			Assert.Equal(enASSISTANT.ELECTRA, ProAssistant.shared.assistant);
			foreach (Type hud in new Type[] { typeof(GUICastingButton), typeof(GUICastingGauge), typeof(GUIFishingReel), typeof(GUIFishingTension),
				typeof(GUIFishingGaugeStamina), typeof(GUIPopupFishingResult), typeof(GUIStagePause), typeof(GUIPopupFishingStageClear) })
			{
				Assert.NotNull(GUIStageCustum.shared.GetComponent(hud));
			}
			CloseInfo();
			Assert.False(Shows("Bluegill Pond"));
			Assert.Empty(Exceptions(log));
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
			Assert.Empty(Exceptions(log));
		});
	}

	// The fight, driven by the player: a bite hooked (a jerk of the device: Input.acceleration, as the host feeds it), the
	// reel held (a finger down anywhere: arcade) draws the line in, tightens it (the Tension gauge) and tires the fish;
	// let go, the fish takes line and the tension eases. Held in short pulls, the fish tires out and is caught: the catch
	// result shows it (its points, the line under them; the HUD its points caption), the Good gauge grows by its weight,
	// the angler's Stamina gauge has paid for the cast. Sold; the next catch, kept, goes to the server's aquarium.
	[Fact]
	public void HeldReelTiresTheFishUntilItIsCaught()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Hook();
			float feet = LineFeet();
			Game.Drag(480, 320, 480, 320, 10);
			Assert.True(LineFeet() < feet);
			Assert.InRange(Field<float>(WellMadeFishingGut.shared, "fTension"), 0.2f, 0.8f);
			Assert.True(SmartFish.shared.stamina < SmartFish.shared.GetfMaxStamina());
			Assert.True(GUIFishingTension.shared.fTension > 0.1f);
			float tension = Field<float>(WellMadeFishingGut.shared, "fTension");
			feet = LineFeet();
			Game.Frames(20);
			Assert.True(Field<float>(WellMadeFishingGut.shared, "fTension") < tension);
			Assert.True(LineFeet() > feet);
			float good = UserStagePlayingData.shared.GetPlayingData().good;
			Reel();
			Assert.Equal(enANGLER_ACTION_STATE.SUCCESS, ProAngler.shared.state);
			Assert.Equal(1, UserStagePlayingData.shared.GetPlayingData().fishingSuccessCount);
			Expect(() => Shows("Bluegill") && Shows("Sell it for coins, or keep it in your aquarium.") && Shows("Points")
				&& Field<SETextMesh_Play>(GUIPopupFishingResult.shared, "textMeshPlay_FishPoint").textMesh.GetText().EndsWith(" points"));
			Assert.InRange(UserStagePlayingData.shared.GetPlayingData().good - good, SmartFish.shared.fWeight, SmartFish.shared.fWeight + 0.1f);
			Assert.True(Field<float>(GUIFishingGaugeGood.shared, "fToGauge") > 0f);
			Assert.True(Field<float>(GUIFishingGaugeStamina.shared, "fToGauge") < 1f);

			// sold, then the next catch kept: it goes to the aquarium, not sold as the one before
			Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
			Expect(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND);
			Hook();
			Reel();
			Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnKeep") != null);
			Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnKeep"));
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					return servers.Store.FindByNickname("Angler1").Aquariums[0].Fishes.Count == 1 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
				}
			});
			Assert.Empty(Exceptions(log));
		});
	}

	// The reel held too long: the tension reaches the top and the line breaks; the fish is lost (a failed fishing, the
	// Bad gauge up by 50) and the angler stands again. The stage's playing data is saved on the way out (Exit) and loads
	// again at the next start (both need FishGaugeInfo, on the player's data).
	[Fact]
	public void ReelHeldTooLongBreaksTheLine()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Hook();
			Game.Drag(480, 320, 480, 320, 60);
			Assert.Equal(enANGLER_ACTION_STATE.MISSING, ProAngler.shared.state);
			Assert.Equal(1f, Field<float>(WellMadeFishingGut.shared, "fTension"));
			Assert.Equal(1, UserStagePlayingData.shared.GetPlayingData().fishingFailCount);
			Assert.Equal(50f, UserStagePlayingData.shared.GetPlayingData().bad);
			Assert.Equal(0.1f + 0.9f * 0.5f, Field<float>(GUIFishingGaugeBad.shared, "fToGauge"));
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 300));
			Game.Tap(50, 50);
			TapText("Exit");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.Empty(Exceptions(log));
			string save = Host.PersistentDataPath;
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE);
			Assert.Equal(1, UserStagePlayingData.shared.GetPlayingData(Pond, false).fishingFailCount);
		});
	}

	// The Bad gauge full: a second lost fish (with no assistant, or with Al, who has no ending of his own) ends the stage
	// in the game over, whose tap (after 4 s) goes back to WORLD_MAP; the failed play is counted and reaches the stand-in
	// Varuna.
	[Theory]
	[InlineData(enASSISTANT.NONE)]
	[InlineData(enASSISTANT.AL)]
	public void FullBadGaugeEndsTheStageInTheGameOver(enASSISTANT assistant)
	{
		Play(servers =>
		{
			ToStage(servers, false, assistant);
			CloseInfo();
			Hook();
			Game.Drag(480, 320, 480, 320, 60);
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 300));
			Hook();
			Game.Drag(480, 320, 480, 320, 60);
			Assert.Equal(100f, UserStagePlayingData.shared.GetPlayingData().bad);
			Expect(() => GUIPopupFishingEnding.bGameEndCalled);
			Assert.Equal(1, UserStageInfo.shared.GetStageInfo(Pond).failedCount);
			Game.Frames(120);
			Game.Tap(480, 320);
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.Empty(Exceptions(log));
			Assert.True(Until(() =>
			{
				lock (servers.Store.Lock)
				{
					StageData stage;
					return servers.Store.FindByNickname("Angler1").Stages.TryGetValue(Pond, out stage) && stage.Failed == 1;
				}
			}), "no failed play on the server");
		});
	}

	// The Good gauge full after a catch: the stage clear plays its states (the gauges, the stars, the best fish, the
	// single points, the ranking, the reward, the level up and its music) and goes back to WORLD_MAP. On the way: the
	// third catch brings a treasure box (CatchUntilClear). Each catch went to the stand-in Varuna as PLAY_SINGLE_RESULT,
	// the clear as one more (its score and single points) and the record (PLAY_SINGLE_RECORD): the history is empty; the
	// fish record and the stage's clear count are saved.
	[Fact]
	public void FullGoodGaugeClearsTheStageAndTheResultsReachTheServer()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			int catches = CatchUntilClear();
			int stars = GUIPopupFishingStageClear.shared.GetFinalStarScore();
			Expect(() => Shows("Stage clear!") && Shows("World ranking"));
			TapText("OK");
			Expect(() => GUIPopupFishingLevelUp.shared.isShow() && GUIPopupFishingLevelUp.shared.fShowTime > 3f && Shows("<color=#FFFFFFFF>You are now <color=#FFFFFFFF>Bronze</color>!</color>"));
			Assert.Equal("LEVEL_UP", BGMScript.shared.audio.clip.name);
			Game.Tap(480, 320);
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.Empty(Exceptions(log));
			Assert.Empty(UserStagePlayingData.shared.listPlayingDataHistory);
			Assert.Equal(catches, UserFishRecord.shared.FishRecord.GetCatchTotalCount());
			Assert.Equal(1, UserStageInfo.shared.GetStageInfo(Pond).clearCount);
			lock (servers.Store.Lock)
			{
				StageData stage = servers.Store.FindByNickname("Angler1").Stages[Pond];
				Assert.Equal(1u, stage.Clear);
				Assert.Equal(stars, stage.ScoreArcade);
				Assert.True(stage.MapPoint > 0);
				Assert.Equal((uint)catches, stage.Fishes[201010010].Count);
			}
		});
	}

	// Lake Shore, open from the start, its button on the island: its water holds the Golden Carp; the Good gauge full
	// clears it; back on the world map, which loads its part of the island at its star
	// level, Lake Bay, the boss stage behind it, is open.
	[Fact]
	public void LakeShoreFromItsIslandButtonClearsAndOpensLakeBay()
	{
		Play(servers =>
		{
			ToStage(servers, false, enASSISTANT.NONE, LakeShore);
			CloseInfo();
			int catches = CatchUntilClear();
			Assert.Equal(catches, UserFishRecord.shared.FishRecord.GetFishCatchInfo(201010420).catchCount);
			Expect(() => Shows("Stage clear!") && Shows("World ranking"));
			TapText("OK");
			Assert.True(Until(() =>
			{
				if (Game.Scene == SCENE_LEVEL_NAME.STAGE && Time.frameCount % 60 == 0)
				{
					Game.Tap(480, 320);
				}
				return Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null;
			}));
			Assert.True(BF2Table.shared.GetElement_STAGE(301010090).IsCanPlay());
			Assert.Empty(log.FindAll(l => l.Contains("Can't Find")));
			Assert.Empty(Exceptions(log));
		});
	}

	// Simulation mode (the player has cleared the pond in arcade mode and reached level 3): the cast takes three taps (the
	// gauge, its power, its accuracy); the hooked fish is fought with the reel's handle, turned by a finger on its ring
	// (bottom right): a finger held as in arcade does nothing; each turn draws the line in and tightens it, until the
	// tired fish is caught.
	[Fact]
	public void SimulationFishIsFoughtByTurningTheReel()
	{
		Play(servers =>
		{
			ToStage(servers, true);
			Assert.Equal(enSTAGE_PLAY_MODE.SIMULATION, StageManager.shared.playMode);
			CloseInfo();
			Game.Tap(600, 300);
			Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
			Game.Tap(860, 540);
			Game.Frames(30);
			Game.Tap(860, 540);
			Assert.Equal(enCASTING_GAUGE_STATE.ACC, GUICastingGauge.shared.State);
			Game.Frames(10);
			Game.Tap(860, 540);
			Assert.Equal(enCASTING_GAUGE_STATE.COMPLETE, GUICastingGauge.shared.State);
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
			Host.Acceleration = new Vector3(0.5f, 0f, -1f);		// the device held tilted right through the fight
			Game.Shake(new Vector3(0f, 0f, -2f));
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300));
			float feet = LineFeet();
			Game.Drag(480, 320, 480, 320, 10);
			Assert.Equal(0f, Field<float>(WellMadeFishingGut.shared, "fTension"));
			for (int i = 0; i < 100 && ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING; i++)
			{
				Game.Circle(820, 500, 65, -0.3f, 5);
				Assert.True(i > 0 || LineFeet() < feet && Field<float>(WellMadeFishingGut.shared, "fTension") > 0f);
				Game.Frames(60);
			}
			Assert.Equal(enANGLER_ACTION_STATE.SUCCESS, ProAngler.shared.state);
			Assert.Equal(1, UserStagePlayingData.shared.GetPlayingData().fishingSuccessCount);
			Assert.Equal(enSTAGE_PLAY_MODE.SIMULATION, UserStagePlayingData.shared.GetPlayingData().playMode);
			Assert.Empty(Exceptions(log));
		});
	}

	// Two bites missed in a row (left unhooked): the second miss, the most misses in a row yet, offers the guide and its
	// reward (the arcade guide not read yet); Cancel, and the angler stands again.
	[Fact]
	public void TwoBitesMissedInARowOfferTheGuide()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			for (int i = 0; i < 2; i++)
			{
				Cast();
				Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.MISSING, 3000), ProAngler.shared.state.ToString());
				Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 600), ProAngler.shared.state.ToString());
			}
			TapText("Cancel", "Two missed in a row! Read the guide? It pays 50 coins.");
			Expect(() => !GUIGlobalDialog.bIsShowingDialog());
			Assert.Equal(2, UserStageInfo.shared.GetStageInfo(Pond).continuesMissingCount_Arcade);
			Assert.Empty(Exceptions(log));
		});
	}

	// Simulation's depth gauge (at the left, up once the water is aimed at): the pond's left side is deep, and the gauge
	// starts at its depth, the deepest; the bait dragged up to the middle mark sets the bait's depth to it, and the fight
	// there marks that depth on the tension gauge.
	[Fact]
	public void SimulationDepthGaugeSetsTheBaitsDepth()
	{
		Play(servers =>
		{
			ToStage(servers, true);
			CloseInfo();
			Game.Tap(240, 300);
			Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH
				&& Field<enGUI_WATER_DEPTH_STATE>(GUIWaterDepth.shared, "state") == enGUI_WATER_DEPTH_STATE.READY);
			Assert.Equal(2, GUIWaterDepth.shared.currentWaterDepth);
			Game.Drag(60, 440, 60, 340, 10);
			Assert.Equal(1, GUIWaterDepth.shared.currentWaterDepth);
			Game.Tap(860, 540);
			Game.Frames(30);
			Game.Tap(860, 540);
			Game.Frames(10);
			Game.Tap(860, 540);
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
			Game.Shake(new Vector3(0f, 0f, -2f));
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300));
			Assert.Equal(1, GUIWaterDepth.shared.currentWaterDepth);
			Assert.Empty(Exceptions(log));
		});
	}

	// Sytatia's steal: three catches in a row, and the next fight has Sytatia come (her roll is the first draw after the
	// bite, so the generator is seeded there to draw 40 of 100, under her 50: the servers' timing changes the draws before,
	// and the pond is cleared before a second chance); the player waits: she swims to the line and steals the fish, whose
	// jump meanwhile plays the jump's Sytatia animation (4 or 5) and ends; the tension she adds breaks the line as the
	// player reels on, and she swims off with the fish.
	[Fact]
	public void SytatiaStealsInAFightAfterThreeCatchesAndTheFightEnds()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			for (int fight = 0; fight < 3; fight++)
			{
				Hook();
				Reel();
				Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell") != null);
				Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
				Expect(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND);
			}
			FollowTreasurePointer();
			Cast();
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
			UnityEngine.Random.seed = 4;
			Game.Shake(new Vector3(0f, 0f, -2f));
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300));
			Assert.NotNull(StageSytatiaSteal.shared);
			Assert.True(Game.FramesUntil(() => StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING, 1200));
			Assert.True(Game.FramesUntil(() => SmartFish.shared.state == enSMART_FISH_ACTION_STATE.HEAD_SHAKE, 300));
			Assert.Contains(SmartFish.shared.aniJumpFish.CurrAniIdx, new[] { 4, 5 });
			Assert.True(Game.FramesUntil(() => SmartFish.shared.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE, 300));
			Reel();
			Assert.Equal(enANGLER_ACTION_STATE.MISSING, ProAngler.shared.state);
			Assert.True(Game.FramesUntil(() => StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING_SUCCESS, 300));
			Assert.True(Game.FramesUntil(() => StageSytatiaSteal.shared == null, 300));
			Assert.Empty(Exceptions(log));
		});
	}

	// The boss stage (Lake Bay, open once Lake Shore is cleared): three catches in a row bring the boss event (the boss's
	// leap, the cave's light), the next bite is the boss, caught as any fish; its result dialog offers the next stage and
	// Cancel goes back to WORLD_MAP, where the boss's cave stays closed a while. (The third catch's treasure box points at
	// the inventory, as in the stage clear.)
	[Fact]
	public void BossStageShowsTheBossEventAndItsCatchTheBossResult()
	{
		Play(servers =>
		{
			ToStage(servers, false, enASSISTANT.NONE, 301010090);
			CloseInfo();
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(i == 3, StageBossFishEvent.shared.aniLight.gameObject.activeSelf);
				Hook();
				Assert.Equal(i == 3 ? 201010440u : 201010420u, SmartFish.table.UIID);
				Reel();
				Assert.Equal(enANGLER_ACTION_STATE.SUCCESS, ProAngler.shared.state);
				Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell") != null);
				Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
				if (i < 3)
				{
					Expect(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND);
				}
				if (i == 2)
				{
					FollowTreasurePointer();
				}
			}
			TapText("Cancel", "You beat the boss! Go on to the next stage?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.True(UserStageInfo.shared.GetStageInfo(301010090).GetMinigameRemainingTime() > 0);
			Assert.Empty(Exceptions(log));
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
			Assert.Empty(Exceptions(log));
		});
	}

	// The pause menu's other scenes: Shop, Aquarium and Options leave the stage for their scene (what those scenes then
	// do is the shop's, the aquarium's and the options' jobs).
	[Theory]
	[InlineData("Shop", SCENE_LEVEL_NAME.SHOP_MAIN)]
	[InlineData("Aquarium", SCENE_LEVEL_NAME.AQUARIUM)]
	[InlineData("Options", SCENE_LEVEL_NAME.SETTING)]
	public void PauseMenuOpensItsScene(string button, string scene)
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Game.Tap(50, 50);
			TapText(button);
			Expect(() => Game.Scene == scene && PlayObjectRoot.prevShared == null);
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

	// Catches and sells fish until the Good gauge is full and the stage clear shows (the third catch brings a treasure box:
	// FollowTreasurePointer); the catches.
	static int CatchUntilClear()
	{
		int catches = 0;
		while (GUIPopupFishingStageClear.shared.panel == null)
		{
			Assert.True(catches < 8, "no stage clear after " + catches + " catches");
			Hook();
			Reel();
			Assert.Equal(enANGLER_ACTION_STATE.SUCCESS, ProAngler.shared.state);
			catches++;
			Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell") != null);
			Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
			Expect(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND || GUIPopupFishingStageClear.shared.panel != null);
			if (catches == 3)
			{
				FollowTreasurePointer();
			}
		}
		return catches;
	}

	// The third catch's treasure box: its notice read, its pointer followed to the inventory (the angler tapped), then the
	// back key.
	static void FollowTreasurePointer()
	{
		TapText("OK", "A treasure box! Open it from your inventory.");
		Expect(() => !Shows("A treasure box! Open it from your inventory."));
		Game.Tap(480, 470);
		Expect(() => GUIInventory.shared != null);
		Game.Key(KeyCode.Escape);
	}

	// Casts, hooks the bite (a jerk of the device) and waits for the fight.
	static void Hook()
	{
		Cast();
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
		Game.Shake(new Vector3(0f, 0f, -2f));
		Assert.Equal(enANGLER_ACTION_STATE.HOOKING, ProAngler.shared.state);
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300));
	}

	// The line out, in feet.
	static float LineFeet()
	{
		return CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);
	}

	// From the world map: Bluegill Pond, arcade (or simulation), no assistant (or one: Electra after rating the game), Go
	// Fishing (or another stage: the one before it cleared, saved and the game started again, as the world map lays its
	// buttons out at its start). The player has seen the mode's greeting (the stage's tutorial, not these jobs); for
	// simulation, has cleared the pond in arcade and reached level 3. Once in STAGE the random generator gets a fixed seed: the fish's timing
	// repeats.
	static void ToStage(StandInServers servers, bool simulation = false, enASSISTANT assistant = enASSISTANT.NONE, uint stage = Pond)
	{
		ToWorldMap(servers);
		BF2TableElementStage prev = BF2Table.shared.GetElement_STAGE(stage).GetPrevStageElement();
		if (prev != null)
		{
			UserStageInfo.shared.GetStageInfo(prev.UIID).clearCount = 1;
			UserStageInfo.shared.SaveToLocal();
			string save = Host.PersistentDataPath;
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			GoFishing(false);
		}
		if (simulation)
		{
			UserStageInfo.shared.GetStageInfo(Pond).SetStarRecord(enSTAGE_PLAY_MODE.ARCADE, 3);
			UserProfileInfo.shared.level = enPLAYER_LEVEL.GOLD;
			UserProfileInfo.shared.bSimulationGreeting_Done = true;
		}
		Tap(StageButton(stage));
		Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, simulation ? "textSimulation" : "textArcade"));
		Tap(assistant == enASSISTANT.NONE ? Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "sprAssistantNone")
			: Field<PlayObjectBase[]>(GUIWorldMapSelectDetail.shared, "sprAssistants")[(int)assistant]);
		if (assistant == enASSISTANT.ELECTRA)
		{
			TapText("OK", "Enjoying the game? Rate it!");
			Expect(() => !Field<bool>(GUIWorldMapSelectDetail.shared, "bWaitingReviewReward") && !GUIAchievementReward.shared.IsShow());
		}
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


	// The program from its start against the stand-in servers (RunGame), the game's log kept.
	static void Play(Action<StandInServers> test)
	{
		RunGame("stage", test, log);
	}

	// The pond played again after a clear with one star: STAGE loads its map of level 1, whose water takes the cast and
	// holds the fish (its fish group shown), and a fish bites.
	[Fact]
	public void ClearedPondPlayedAgainGetsABite()
	{
		Play(servers =>
		{
			ToWorldMap(servers);
			UserStageInfo.shared.GetStageInfo(Pond).SetStarRecord(enSTAGE_PLAY_MODE.ARCADE, 1);
			UserProfileInfo.shared.bAracdeGreeting_Done = true;
			Tap(StageButton(Pond));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
			lock (log)
			{
				log.Clear();
			}
			CloseInfo();
			Hook();
			Assert.Empty(Exceptions(log));
		});
	}

	// A stage left mid-play (a fish caught, then pause, Exit) and chosen again: Go Fishing asks whether to go on with the
	// saved play; Continue opens the stage.
	[Fact]
	public void StageLeftMidPlayContinuesFromGoFishing()
	{
		Play(servers =>
		{
			ToStage(servers);
			CloseInfo();
			Hook();
			Reel();
			Expect(() => Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell") != null);
			Tap(Field<SpritePlay>(GUIPopupFishingResult.shared, "sprBtnSell"));
			Expect(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND);
			Game.Tap(50, 50);
			TapText("Exit");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Tap(StageButton(Pond));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			TapText("Continue", "Continue your last arcade game?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
			Assert.Empty(Exceptions(log));
		});
	}
}
