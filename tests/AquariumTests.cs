using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The AQUARIUM scene's jobs, each from the program's start against the stand-in servers: a new player's first run, the
// server's store given what the player keeps (a fish, food), then the program started again and the title's Aquarium
// button. The player has been to the aquarium before (its tutorial, not these jobs). The data is data.txt's "AQUARIUM".
[Collection("Game")]
public class AquariumTests
{
	const uint Bluegill = 201010010, Worms = 504020010;

	// A fish kept a day while the player was away (the aquarium's music on): it made coins, which the server adds
	// (CREATE_COIN); it swims, and eats the food dropped before it; on the way out the server learns of the food used and
	// the fish's state.
	[Fact]
	public void KeptFishSwimsMakesCoinsAndEatsTheFoodGiven()
	{
		Play(servers =>
		{
			ulong sn = Keep(servers, 0, 2);
			lock (servers.Store.Lock)
			{
				servers.Store.FindByNickname("Angler1").AquaItems[Worms] = 5;
			}
			ToAquarium(servers, () => UserAquariumInfo.Shared().GetAquariumData().lastFishLifeCheckDateTime = DateTime.UtcNow.AddDays(-1));
			Assert.Equal("BGM_AQUARIUM", BGMScript.shared.audio.clip.name);
			TapGui("OK", "Your fish made 20 coins!");
			AquariumUI ui = AquariumPlay.shared.AquariumUIShared;
			Tap(Control("FishFoodButton"));
			Tap(Field<UIButton[]>(ui, "btnArrFF")[0]);
			Expect(() => AquariumFishObjectManager.shared.ListFishObject.Count == 1);
			AquariumFishObject fish = AquariumFishObjectManager.shared.ListFishObject[0].GetComponent<AquariumFishObject>();
			CatchedFishInfo kept = AquariumPlay.shared.GetAquariumInfo().dicCatchedFishInfo[sn];
			Expect(() => fish._ObjAniPlay_.GetPosition().x > 200f && fish._ObjAniPlay_.GetPosition().x < 760f);
			Vector2 at = fish._ObjAniPlay_.GetPosition();
			Game.Tap(at.x + fish.Dir * 100f + 40f, at.y - 40f);
			Assert.True(Game.FramesUntil(() => kept.eatFoodCount == 2, 600));
			Assert.Equal(FISH_STATE.HAPPY, kept.GetFishState());	// a day gone made it merely content; the worm's hour of life

			// out of the aquarium: a touch on the buttons puts the food in hand away, then Exit goes back to the title, whose
			// loading sends the food used and the fish's state
			Tap(Control("ExitButton"));
			Assert.False(ui.IsSelectedFishFood());
			Tap(Control("ExitButton"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			lock (servers.Store.Lock)
			{
				UserData u = servers.Store.FindByNickname("Angler1");
				Assert.Equal(1020u, u.Coin);
				Assert.Equal(4, u.AquaItems[Worms]);
				FishData f = u.Aquariums[0].Fishes.Single();
				Assert.Equal(2, f.Eaten);
				Assert.Equal((uint)kept.ServerLifeTime, f.Life);
			}
			Assert.Equal(1020, UserProfileInfo.shared.GetCoin());
		});
	}

	// The chooser (the aquarium button, bottom right) shows the second aquarium and its fish; the third, not yet the
	// player's, is offered for 5000 coins and bought (BUY_GOODS, then the server's NOTIFY_AQUARIUM_UPDATED): it is shown.
	[Fact]
	public void ChooserShowsTheSecondAquariumAndBuysTheThird()
	{
		Play(servers =>
		{
			Keep(servers, 1, 1);
			lock (servers.Store.Lock)
			{
				servers.Store.FindByNickname("Angler1").Coin = 6000;
			}
			ToAquarium(servers);
			Assert.Empty(AquariumPlay.shared.GetAquariumInfo().dicCatchedFishInfo);
			Tap(Control("AquaChange"));
			Tap(Control("AquaChange2"));
			Assert.Equal(1, AquariumPlay.shared.CurrAquariumIndex);
			Expect(() => AquariumFishObjectManager.shared.ListFishObject.Count == 1);
			Assert.True(Shows("Fish 1/10"));

			Tap(Control("AquaChange"));
			Tap(Control("AquaChange3"));
			TapGui("OK", "Buy another aquarium for 5000 coins?");
			Expect(() => AquariumPlay.shared.GetAquariumInfo(2).enabled && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Assert.Equal(2, AquariumPlay.shared.CurrAquariumIndex);
			Assert.Equal(1000, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				Assert.Equal(3, servers.Store.FindByNickname("Angler1").Aquariums.Count);
			}
		});
	}

	// A fish that died while the player was away lies under a tombstone; tapped, it offers revival for the grade's coins:
	// the server revives it (RESURRECT_FISH, charging 200 coins) and it swims again.
	[Fact]
	public void TombstoneRevivesTheDeadFishForCoins()
	{
		Play(servers =>
		{
			ulong sn = Keep(servers, 0, 2);
			lock (servers.Store.Lock)
			{
				servers.Store.FindByNickname("Angler1").Aquariums[0].Fishes[0].Life = 7 * 24 * 3600 - 3600;	// dead an hour
			}
			ToAquarium(servers);
			CatchedFishInfo dead = AquariumPlay.shared.GetAquariumInfo().dicCatchedFishInfo[sn];
			Assert.Equal(FISH_STATE.DEAD, dead.GetFishState());
			Assert.Empty(AquariumFishObjectManager.shared.ListFishObject);
			SERect tomb;
			Assert.True(AquariumPlay.shared.GetLevelTombStone(1).TombStoneAniPlay.GetBoundaryRect(out tomb));
			Game.Tap(tomb.center.x, tomb.center.y);
			TapGui("Revive (200)", "It missed you.");
			Expect(() => AquariumFishObjectManager.shared.ListFishObject.Count == 1 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Assert.InRange(dead.lifeTime, 432000 - 60, 432000);	// 5 days to live again
			Assert.Equal(800, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				UserData u = servers.Store.FindByNickname("Angler1");
				Assert.Equal(servers.Settings.FishLifeSeconds, u.Aquariums[0].Fishes[0].Life);
				Assert.Equal(800u, u.Coin);
			}
		});
	}

	// A fish tapped shows its info window (FishInfoDialog, AquariumFishInfo); its sell button, once confirmed, sells it
	// (SELL_ITEM_IN_AQUARIUM): it leaves the aquarium and the server's store.
	[Fact]
	public void FishInfoSellsTheFish()
	{
		Play(servers =>
		{
			Keep(servers, 0, 2);
			ToAquarium(servers);
			OpenFishInfo();
			Tap(Control("FishInfoSell"));
			TapGui("OK", "Sell this fish for 10 coins?");	// the Bluegill's table price (coin=10,30) for its grade
			Expect(() => AquariumPlay.shared.GetAquariumInfo().dicCatchedFishInfo.Count == 0 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Assert.Empty(AquariumFishObjectManager.shared.ListFishObject);
			lock (servers.Store.Lock)
			{
				Assert.Empty(servers.Store.FindByNickname("Angler1").Aquariums[0].Fishes);
			}
		});
	}

	// Taps the text's button of a popup on the aquarium's GUI root (PlayObjectRootGUI: its origin the screen's centre, where
	// InputControl hands the GUI's handlers the touch), the only one on screen, once it stands (as Player.TapText).
	internal static void TapGui(string text, string message = null)
	{
		Vector2 at = Vector2.zero;
		int same = 0;
		Assert.True(Until(() =>
		{
			List<PlayObjectBase> found = Texts(text);
			SERect rect = new SERect();
			bool standing = found.Count == 1 && (message == null || Shows(message)) && found[0].GetBoundaryRect(out rect);
			for (PlayObjectBase p = standing ? found[0].parentPlayObject : null; standing && p != null; p = p.parentPlayObject)
			{
				standing = !PlayObjectTransitionManager.shared.IsContain(p);
			}
			same = standing && rect.center == at ? same + 1 : 0;
			at = rect.center;
			return same >= 10 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
		}), "no single \"" + text + "\" standing on screen:\n" + Game.Dump());
		Game.Tap(480f + at.x, 320f + at.y);
	}

	// Whether a panel the control is on is coming in or going out (it takes no touch then).
	internal static bool Moving(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null && panel.IsTransitioning)
			{
				return true;
			}
		}
		return false;
	}

	internal static UIButton Control(string name)
	{
		return Control<UIButton>(name);
	}

	internal static T Control<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	// The first fish's info window (the fish tapped once it swims in view).
	internal static void OpenFishInfo()
	{
		Expect(() => AquariumFishObjectManager.shared.ListFishObject.Count == 1);
		AquariumFishObject fish = AquariumFishObjectManager.shared.ListFishObject[0].GetComponent<AquariumFishObject>();
		Expect(() => fish._ObjAniPlay_.GetPosition().x > 200f && fish._ObjAniPlay_.GetPosition().x < 760f);
		SERect rect;
		Assert.True(fish._ObjAniPlay_.GetBoundaryRect(out rect));
		Game.Tap(rect.center.x, rect.center.y);
		Expect(() => AquariumFishInfo.shared != null && AquariumFishInfo.shared.bIsBringInForwardEnd());
	}

	// A tap at an EZ control's place on the screen (the UI camera: a pixel a unit, origin at the centre, y up), and the
	// frame in which SEUIManager's input loop hears the release.
	internal static void Tap(Component control)
	{
		Expect(() => !GUIGlobalDialog.bIsShowingDialog() && !GUIGlobalWaitingServerResponse.Shared().IsWaiting() && control.gameObject.activeInHierarchy
			&& !((control as EZControl)?.IsHidden() ?? false) && !Moving(control.transform));
		Vector3 p = control.transform.position;
		Game.Tap(480f + p.x, 320f - p.y);
		Game.Frames(1);
	}

	// A fish of the stage's Bluegill kept in the player's aquarium aqua (the server's record: a fish fed once, so not new),
	// of the grade given (the server's: 1 the smallest).
	internal static ulong Keep(StandInServers servers, byte aqua, byte grade)
	{
		lock (servers.Store.Lock)
		{
			UserData u = servers.Store.FindByNickname("Angler1");
			FishData fish = new FishData { SN = servers.Store.NewItemSN(), Code = Bluegill, Grade = grade, Weight = 300, Length = 2000, Life = servers.Settings.FishLifeSeconds, Eaten = 1 };
			u.Aquariums[aqua].Fishes.Add(fish);
			return fish.SN;
		}
	}

	// The program started again after the first run: the title logs in (its review request declined), then its Aquarium
	// button (before it, what the player comes back to is set); done once the loading's fade is over and the aquarium's
	// buttons stand.
	internal static void ToAquarium(StandInServers servers, Action before = null)
	{
		string save = Host.PersistentDataPath;
		Game.Stop();
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		TapText("Cancel", "Enjoying the game? Rate it!");
		Expect(() => BFProxyServer.shared.Server.IsLogin && StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
			&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		Game.Frames(30);
		UserAquariumInfo.Shared().GetAquariumData().aquaJoinCount = 1;
		before?.Invoke();
		Game.Tap(630, 540);
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM && PlayObjectRoot.prevShared == null && AquariumPlay.shared.GetbIsInitMenu()
			&& !AquariumPlay.shared.AquariumUIShared.Panel.IsTransitioning);
	}

	// The stand-in servers, a save folder, the program started and a new player's first run; then the test; the program
	// and the servers stop.
	internal static void Play(Action<StandInServers> test)
	{
		RunGame("aquarium", servers =>
		{
			FirstRun("Angler1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			test(servers);
		});
	}
}
