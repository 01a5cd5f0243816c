using System;
using System.Collections.Generic;
using System.IO;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The four minigames (STAGE on a minigame stage; data.txt's "MINIGAME jobs"), each from the program's start against the
// stand-in servers: the player's account, the world map, the minigame's detail (GUIWorldMapSelectDetail_Minigame), Go
// Fishing; the minigame played to its grade popup (GUIStageMinigameGrade), whose retry plays it again for coins and
// whose other answer goes back to the map. The score reaches Varuna (PlayMiniGameResult, sent by the sync at the next
// scene change) and its ranking.
[Collection("Game")]
public class MinigameTests
{
	const int Ariel = 2;
	const uint Pond = 301010010, Casting = 301020010, LongCast = 301020030, Treasure = 301020040, Shark = 301020070;
	static readonly List<string> log = new List<string>();

	// The casting contest: each ring hit scores (a big ring 20), the time runs out, the result and the grade show; the
	// retry costs the entry coins and sends the score, which Varuna ranks; the second play, idle, scores nothing, and
	// its grade popup leads back to the map.
	[Fact]
	public void CastingContestScoresTheRingsHitAndRetriesFromItsGrade()
	{
		Play(servers =>
		{
			ToMinigame(servers, Casting);
			CloseInfo();
			while (GUIStageMinigameCasting.shared.GetPoint() < 60)
			{
				CastAtRing();
			}
			int score = GUIStageMinigameCasting.shared.GetPoint();
			Grade(enMINIGAME_GRADE.BRONZE);
			Assert.True(Shows("Your score") && Shows(score.ToString()), Game.Dump());
			int coins = UserProfileInfo.shared.GetCoin();
			Retry(servers, RANK_MODE.CASTING, score);
			Assert.Equal(coins - 100, UserProfileInfo.shared.GetCoin());

			CloseInfo();
			Grade(enMINIGAME_GRADE.NONE);
			ToWorldMapFromGrade();
			Assert.Empty(Exceptions(log));
		});
	}

	// Pause in a minigame asks before its menu leaves the minigame: Exit, the question, OK, the world map.
	[Fact]
	public void MinigamePauseAsksBeforeLeaving()
	{
		Play(servers =>
		{
			ToMinigame(servers, Casting);
			CloseInfo();
			Game.Tap(50, 50);
			TapText("Exit");
			TapText("OK", "Leave the minigame?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Assert.Empty(Exceptions(log));
		});
	}

	// The long cast, behind Bluegill Pond (cleared), with Ariel: three casts, each a tap on the casting button, the
	// countdown, and a jerk of the device at Go!; each cast's length is recorded, the best makes the grade and is sent
	// (in hundredths) when the player goes back to the map.
	[Fact]
	public void LongCastRecordsThreeCastsAndItsBestReachesTheRanking()
	{
		Play(servers =>
		{
			ToMinigame(servers, LongCast, Ariel);
			Assert.Equal(enANGLER.ARIEL, StageManager.shared.angler);
			CloseInfo();
			for (int i = 0; i < 3; i++)
			{
				Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND);
				Game.Tap(860, 540);
				Assert.Equal(enANGLER_ACTION_STATE.CASTING_PREPARE_LONGCAST, ProAngler.shared.state);
				Assert.True(Game.FramesUntil(() => Shows("Go!"), 300));
				Game.Shake(new Vector3(2f, 0f, 0f));
				Game.Shake(new Vector3(2f, 0f, 0f));
				Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.CASTING_LONGCAST, 30), ProAngler.shared.state.ToString());
				Assert.True(Game.FramesUntil(() => Field<int>(GUIStageMinigameLongCast_CastingRecord.shared, "currentTryIndex") == i + 1, 600));
			}
			float[] casts = GUIStageMinigameLongCast_CastingRecord.shared.fLength;
			Assert.All(casts, c => Assert.True(c > 0));
			float best = GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord();
			Grade(UserStageInfo.shared.GetStageInfo(LongCast).GetMinigameGrade(best));
			ToWorldMapFromGrade();
			Expect(() => Ranked(servers, RANK_MODE.SYTATIA, (int)(best * 100)));
			Assert.Empty(Exceptions(log));
		});
	}

	// The treasure hunt (arcade): a chest cast to (two taps on the casting button) is hooked and reeled in by itself, and
	// scores by its colour; the grade offers the inventory for the chests found (no), then to play again (no: the map);
	// the score reaches the ranking.
	[Fact]
	public void TreasureHuntReelsInTheChestsHitAndRanksTheirPoints()
	{
		Play(servers =>
		{
			ToMinigame(servers, Treasure);
			Assert.Equal(enSTAGE_PLAY_MODE.ARCADE, StageManager.shared.playMode);
			CloseInfo();
			List<AnimationPlay>[] chests = Field<List<AnimationPlay>[]>(StageMinigameTreasureBox.shared, "listAniTreasures");
			while (GUIStageMinigameTreasure.shared.GetPoint() == 0)
			{
				AnimationPlay chest = null;
				Assert.True(Game.FramesUntil(() => (chest = Array.Find(chests, l => l.Count > 0)?[0]) != null, 600));
				Tap(chest);
				Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
				Game.Tap(860, 540);
				Assert.True(Game.FramesUntil(() => GUICastingGauge.shared.CheckGaugePosInExpectPower(), 300));
				Game.Tap(860, 540);
				Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 900), ProAngler.shared.state.ToString());
			}
			int score = GUIStageMinigameTreasure.shared.GetPoint();
			int colour = Array.IndexOf(Field<int[]>(GUIStageMinigameTreasure_GetCount.shared, "getCount"), 1);
			Grade(UserStageInfo.shared.GetStageInfo(Treasure).GetMinigameGrade(score));
			TapGrade("You found treasure chests! Open your inventory?");
			TapText("Cancel", "You found treasure chests! Open your inventory?");
			TapText("Cancel", "Play again for 100 coins?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			Expect(() => Ranked(servers, RANK_MODE.TREASURE, score));
			lock (servers.Store.Lock)
			{
				// the chest found is the player's item (the brown, gray and white chests 508010010-30)
				Assert.Contains(servers.Store.FindByNickname("Angler1").Inventories[0].Slots, s => s.Item == 508010010u + 10u * (uint)colour && s.Qty == 1);
			}
			Assert.Empty(Exceptions(log));
		});
	}

	// The treasure hunt's white chest: cast to and reeled in, it is the player's; the grade's offer of the inventory (yes)
	// opens it, where the white treasure box shows with its icon and its count.
	[Fact]
	public void TreasureHuntsWhiteChestShowsInTheInventory()
	{
		Play(servers =>
		{
			ToMinigame(servers, Treasure);
			CloseInfo();
			List<AnimationPlay> white = Field<List<AnimationPlay>[]>(StageMinigameTreasureBox.shared, "listAniTreasures")[2];
			while (Field<int[]>(GUIStageMinigameTreasure_GetCount.shared, "getCount")[2] == 0)
			{
				Assert.True(Game.FramesUntil(() => white.Count > 0, 600));
				Tap(white[0]);
				Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
				Game.Tap(860, 540);
				Assert.True(Game.FramesUntil(() => GUICastingGauge.shared.CheckGaugePosInExpectPower(), 300));
				Game.Tap(860, 540);
				Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 900), ProAngler.shared.state.ToString());
			}
			Assert.True(Game.FramesUntil(() => GUIStageMinigameGrade.shared.enabled, 7000), Game.Dump());
			TapGrade("You found treasure chests! Open your inventory?");
			TapText("OK", "You found treasure chests! Open your inventory?");
			InventoryItemSlot slot = null;
			Expect(() => GUIInventory_Tabs.shared != null && (slot = Array.Find(Field<GUIInventory_Tab>(GUIInventory_Tabs.shared, "currentActiveTab").invenSlots,
				s => s.GetID() == 508010030u)) != null);
			Assert.True(slot.sprIcon != null && slot.sprIcon.gameObject.activeInHierarchy);
			Assert.Equal("1", slot.txtCount.GetComponent<TextMesh>().text);
			Assert.Empty(Exceptions(log));
		});
	}

	// The shark attack: the shark's talk, sped up while the player holds a finger on it; then sharks rise and the angler
	// walks where the device tilts (held flat, he stands); each shark dodged scores, the bites take his stamina, and the
	// last ends the game: the result, the grade, the map, and the score in the ranking.
	[Fact]
	public void SharkAttackScoresTheSharksDodgedUntilTheAnglerFalls()
	{
		Play(servers =>
		{
			ToMinigame(servers, Shark);
			Assert.NotNull(SharkAngler.shared);
			CloseInfo();
			Game.Drag(480, 320, 480, 320, 30);
			Expect(() => Field<PlayObjectPanel>(GUIStageMinigameSharkAttack.shared, "panel").gameObject.activeSelf);
			float x = SharkAngler.shared.animationPlay.GetPosition().x;
			Host.Acceleration = new Vector3(0.5f, 0f, -1f);		// tilted right
			Game.Frames(10);
			Host.Acceleration = new Vector3(0f, 0f, -1f);
			Assert.True(SharkAngler.shared.animationPlay.GetPosition().x > x + 50, SharkAngler.shared.animationPlay.GetPosition().x.ToString());
			Assert.True(Game.FramesUntil(() => SharkAngler.shared.fStamina <= 0f, 9000), SharkAngler.shared.fStamina.ToString());
			int score = GUIStageMinigameSharkAttack.shared.GetPoint();
			Assert.True(score > 0);
			Grade(UserStageInfo.shared.GetStageInfo(Shark).GetMinigameGrade(score));
			ToWorldMapFromGrade();
			Expect(() => Ranked(servers, RANK_MODE.SHARK, score));
			Assert.Empty(Exceptions(log));
		});
	}

	// A ring the player sees (EffectTube's, standing) aimed at and cast to.
	static void CastAtRing()
	{
		List<AnimationPlay> rings = Field<List<AnimationPlay>>(EffectTube.shared, "listTube");
		List<enEFFECT_TUBE_SIZE> sizes = Field<List<enEFFECT_TUBE_SIZE>>(EffectTube.shared, "listSize");
		int ring = -1;
		Assert.True(Game.FramesUntil(() => (ring = rings.FindIndex(r => r.gameObject.activeSelf && sizes[rings.IndexOf(r)] != enEFFECT_TUBE_SIZE.NONE)) >= 0
			&& ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 300));
		Cast(rings[ring].GetPosition());
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 600), ProAngler.shared.state.ToString());
	}

	// A cast at a point of the water (simulation): a tap there aims, three taps on the casting button (bottom right) set
	// the power and the accuracy, each once the gauge is at its mark, as a good player times them.
	static void Cast(Vector2 at)
	{
		Game.Tap(at.x, at.y);
		Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
		Game.Tap(860, 540);
		Assert.Equal(enCASTING_GAUGE_STATE.POWER, GUICastingGauge.shared.State);
		Assert.True(Game.FramesUntil(() => GUICastingGauge.shared.CheckGaugePosInExpectPower(), 300));
		Game.Tap(860, 540);
		Assert.Equal(enCASTING_GAUGE_STATE.ACC, GUICastingGauge.shared.State);
		Assert.True(Game.FramesUntil(() => GUICastingGauge.shared.CheckGaugePosInAcc1Step(), 300));
		Game.Tap(860, 540);
		Assert.Equal(enCASTING_GAUGE_STATE.COMPLETE, GUICastingGauge.shared.State);
	}

	// The minigame runs to its end (the time out: the result's steps show), then its grade popup shows the grade.
	static void Grade(enMINIGAME_GRADE grade)
	{
		Assert.True(Game.FramesUntil(() => GUIStageMinigameGrade.shared.enabled, 7000), Game.Dump());
		Assert.Equal(grade, Field<enMINIGAME_GRADE>(GUIStageMinigameGrade.shared, "grade"));
	}

	// The grade popup tapped (once its animation is over) asks to play again for the entry coins: yes. STAGE opens again,
	// and the sync on the way has sent the score to Varuna, whose ranking of the minigame holds it.
	static void Retry(StandInServers servers, RANK_MODE mode, int score)
	{
		TapGrade();
		TapText("OK", "Play again for 100 coins?");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null && GUIPopupFishingPlayInfo_Minigame.shared != null
			&& Game.Loaded.FindAll(s => s == SCENE_LEVEL_NAME.STAGE).Count == 2);
		Expect(() => Ranked(servers, mode, score));
	}

	// Varuna's ranking of the minigame holds the player's score.
	static bool Ranked(StandInServers servers, RANK_MODE mode, int score)
	{
		lock (servers.Store.Lock)
		{
			uint sn = servers.Store.FindByNickname("Angler1").SN;
			return servers.Store.Ranking(Store.GameCode, (byte)mode).Exists(e => e.SN == sn && e.Score == (uint)score);
		}
	}

	// The grade popup tapped, no to playing again: the world map.
	static void ToWorldMapFromGrade()
	{
		TapGrade();
		TapText("Cancel", "Play again for 100 coins?");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
	}

	// The grade popup tapped until it asks its question (it takes no tap before its animation is over).
	static void TapGrade(string question = "Play again for 100 coins?")
	{
		Assert.True(Until(() =>
		{
			if (Time.frameCount % 15 == 0)
			{
				Game.Tap(480, 320);
			}
			return Shows(question);
		}, 600), Game.Dump());
	}

	// A new player's first run, then Bluegill Pond cleared on Varuna (the long cast is behind it), and the player comes
	// back: the world map, the minigame's detail, its first-time notice read, the angler chosen (Joe by default), Go Fishing.
	static void ToMinigame(StandInServers servers, uint stage, int angler = 0)
	{
		FirstRun("Angler1");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		lock (servers.Store.Lock)
		{
			servers.Store.FindByNickname("Angler1").Stages[Pond] = new StageData { Map = Pond, Clear = 1 };
		}
		string save = Host.PersistentDataPath;
		Game.Stop();
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		GoFishing(false);
		Tap(StageButton(stage));
		TapText("OK", "A minigame plays free once a day.");
		Tap(Field<SpritePlay[]>(GUIWorldMapSelectDetail_Minigame.shared, "sprCharacters")[angler]);
		Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail_Minigame.shared, "aniGoFishing"));
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
		UnityEngine.Random.seed = 1;
		lock (log)
		{
			log.Clear();
		}
	}

	// The minigame's info put away, then Sytatia's explanation (each takes a tap after its first 2 s).
	static void CloseInfo()
	{
		Expect(() => GUIPopupFishingPlayInfo_Minigame.shared != null);
		Assert.True(Until(() =>
		{
			if (!GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd() && Time.frameCount % 30 == 0)
			{
				Game.Tap(480, 320);
			}
			return GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd();
		}, 900));
	}


	// The program from its start against the stand-in servers (RunGame), the game's log kept.
	static void Play(Action<StandInServers> test)
	{
		RunGame("minigame", test, log);
	}
}
