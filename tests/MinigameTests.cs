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
	const uint Casting = 301020010, LongCast = 301020030, Treasure = 301020040, Shark = 301020070;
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
			Assert.Empty(Exceptions());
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
		Assert.True(Game.FramesUntil(() => GUIStageMinigameGrade.shared.enabled, 6000), Game.Dump());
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
		Expect(() =>
		{
			lock (servers.Store.Lock)
			{
				uint sn = servers.Store.FindByNickname("Angler1").SN;
				return servers.Store.Ranking(Store.GameCode, (byte)mode).Exists(e => e.SN == sn && e.Score == (uint)score);
			}
		});
	}

	// The grade popup tapped, no to playing again: the world map.
	static void ToWorldMapFromGrade()
	{
		TapGrade();
		TapText("Cancel", "Play again for 100 coins?");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
	}

	static void TapGrade()
	{
		Assert.True(Until(() =>
		{
			if (Time.frameCount % 15 == 0)
			{
				Game.Tap(480, 320);
			}
			return Shows("Play again for 100 coins?");
		}, 600), Game.Dump());
	}

	// From the world map: the minigame's detail, its first-time notice read, Go Fishing.
	static void ToMinigame(StandInServers servers, uint stage)
	{
		ToWorldMap(servers);
		Tap(StageButton(stage));
		TapText("OK", "A minigame plays free once a day.");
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

	// The exceptions logged since the minigame opened.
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
		string save = Path.Combine(Path.GetTempPath(), "bf2-minigame-" + Guid.NewGuid().ToString("N"));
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
