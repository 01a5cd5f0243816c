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

// The aquarium's fish info (rename, move), the aquarium of the week and the visit of another player's aquarium, and the
// main buttons' photo and exit, each from the program's start against the stand-in servers (AquariumTests' start: a new
// player's first run, then the title's Aquarium button). Other anglers are the store's own users. The data is data.txt's
// "AQUARIUM FISH INFO AND VISIT".
[Collection("Game")]
public class AquariumVisitTests
{
	// The fish info's name button: the name typed (GUIGlobalNickNameInput, then its check dialog) is the fish's, shown in the
	// window and kept in the aquarium's save; an empty name is refused with the nickname's rule.
	[Fact]
	public void FishIsRenamedAndAnEmptyNameRefused()
	{
		AquariumTests.Play(servers =>
		{
			ulong sn = AquariumTests.Keep(servers, 0, 2);
			AquariumTests.ToAquarium(servers);
			AquariumTests.OpenFishInfo();
			AquariumTests.Tap(AquariumTests.Control("FishInfoName"));
			TypeName("");
			AquariumTests.TapGui("OK", "Nicknames are 3 to 10 letters.");
			TypeName("Goldie");
			AquariumTests.TapGui("OK", "Goldie");
			CatchedFishInfo fish = AquariumPlay.shared.GetAquariumInfo().dicCatchedFishInfo[sn];
			Expect(() => fish.strFishNickName == "Goldie");
			Assert.True(Shows("Goldie"));

			// out to the title (the loading's sync), the program started again: the fish keeps its name
			Game.Tap(480, 600);
			Expect(() => AquariumFishInfo.shared == null);
			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			AquariumTests.ToAquarium(servers);
			Assert.Equal("Goldie", AquariumPlay.shared.GetAquariumInfo().dicCatchedFishInfo[sn].strFishNickName);
		});
	}

	// The fish info's move button, then the second aquarium: the server moves the fish's record (MOVE_FISH), the fish leaves
	// this aquarium for the second.
	[Fact]
	public void FishMovesToTheSecondAquarium()
	{
		AquariumTests.Play(servers =>
		{
			ulong sn = AquariumTests.Keep(servers, 0, 2);
			AquariumTests.ToAquarium(servers);
			AquariumTests.OpenFishInfo();
			AquariumTests.Tap(AquariumTests.Control("FishInfoAquariumMove"));
			AquariumTests.Tap(AquariumTests.Control("Aquarium2"));
			AquariumTests.TapGui("OK", "The fish moved to the other aquarium.");
			Assert.Empty(AquariumPlay.shared.GetAquariumInfo(0).dicCatchedFishInfo);
			Assert.True(AquariumPlay.shared.GetAquariumInfo(1).dicCatchedFishInfo.ContainsKey(sn));
			lock (servers.Store.Lock)
			{
				UserData u = servers.Store.FindByNickname("Angler1");
				Assert.Empty(u.Aquariums[0].Fishes);
				Assert.Equal(sn, u.Aquariums[1].Fishes.Single().SN);
			}
		});
	}

	// The week top button lists the server's aquarium ranking (Prilevik); Pal's row checked, Visit opens Pal's aquarium in
	// visit mode, where Pal's fish swims.
	[Fact]
	public void AquariumOfTheWeekVisitsTheRankedPlayersAquarium()
	{
		AquariumTests.Play(servers =>
		{
			Pal(servers);
			AquariumTests.ToAquarium(servers);
			List<GUIAquariumOfTheWeekScrollContainer> rows = WeekTop().listContainer;
			Assert.Equal(new[] { "Pal", "Angler1" }, rows.Select(r => r.sprTxtUserName.txt.textMesh.GetText()));
			Assert.Equal(new[] { "500", "0" }, rows.Select(r => r.sprTxtAquariumPoint.txt.textMesh.GetText()));
			VisitPal();
			Assert.True(UserAquariumInfo.GetbVisitMode());
			Assert.Equal("Pal", AquariumPlay.enterAquariumOtherUserName);
			Expect(() => AquariumFishObjectManager.shared.ListFishObject.Count == 1);

			// Exit leaves the visit for the scene the player's own aquarium came from, the title
			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null);
			Assert.False(AquariumPlay.bOtherPlayerEnterAquarium);
		});
	}

	// In Pal's aquarium: the cool button gives Pal's aquarium a charm point (DO_ACTION), which its ranking counts.
	[Fact]
	public void GiveCoolInTheVisitReachesTheServer()
	{
		AquariumTests.Play(servers =>
		{
			Pal(servers);
			AquariumTests.ToAquarium(servers);
			VisitPal();
			AnimationPlay cool = Field<AnimationPlay>(AquariumPlay.shared.AquariumUIShared, "aniGiveCoolButton");
			SERect rect;
			Assert.True(cool.GetBoundaryRect(out rect));
			Game.Tap(480f + rect.center.x, 320f + rect.center.y);
			Expect(() => Field<AnimationPlay>(AquariumPlay.shared.AquariumUIShared, "aniGiveCoolButton") == null);	// faded out, the answer come
			lock (servers.Store.Lock)
			{
				UserData pal = servers.Store.FindByNickname("Pal");
				Assert.Equal(1u, pal.Popularity);
				Assert.Equal(1u, servers.Store.Ranking(Store.ResetRankingAqua, 0).Single(e => e.SN == pal.SN).Param);
			}
		});
	}

	// In Pal's aquarium: the add friend button, confirmed, makes Pal a friend (ADD_FRIEND_WITH_NICKNAME).
	[Fact]
	public void AddFriendFromTheVisit()
	{
		AquariumTests.Play(servers =>
		{
			Pal(servers);
			AquariumTests.ToAquarium(servers);
			VisitPal();
			AquariumTests.Tap(AquariumTests.Control("AddFriend"));
			AquariumTests.TapGui("OK", "Add Pal as a friend?");
			Expect(() => { lock (servers.Store.Lock) return servers.Store.FindByNickname("Angler1").Friends.Contains(servers.Store.FindByNickname("Pal").SN); });
		});
	}

	// The picture button, the post to Facebook declined: the album is offered, and Yes saves the aquarium's picture there.
	[Fact]
	public void PictureNotPostedIsSavedToTheAlbum()
	{
		AquariumTests.Play(servers =>
		{
			AquariumTests.ToAquarium(servers);
			AquariumTests.Tap(AquariumTests.Control("PictureButton"));
			AquariumTests.TapGui("Cancel", "Angler1's aquarium! Post the picture on Facebook?");
			AquariumTests.TapGui("OK", "Save the picture to the album?");
			string album = Path.Combine(Album.Folder, "BigFish2_Aquarium");
			Expect(() => Directory.Exists(album) && Directory.GetFiles(album).Length == 1);
		});
	}

	// The aquarium from the fishing stage's pause: Exit goes back to the stage, set up again for the same pond.
	[Fact]
	public void ExitGoesBackToTheStageItCameFrom()
	{
		AquariumTests.Play(servers =>
		{
			string save = Host.PersistentDataPath;
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			GoFishing(false);
			UserAquariumInfo.Shared().GetAquariumData().aquaJoinCount = 1;
			Tap(StageButton(Pond));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textArcade"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "sprAssistantNone"));
			UserProfileInfo.shared.bAracdeGreeting_Done = true;
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && GUIPopupFishingPlayInfo.shared != null);
			Expect(() =>
			{
				if (Time.frameCount % 30 == 0)
				{
					Game.Tap(480, 320);
				}
				return GUIPopupFishingPlayInfo.shared.IsPlayInfoShowEnd() && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND;
			});
			Game.Frames(30);
			Game.Tap(50, 50);
			TapText("Aquarium");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM && PlayObjectRoot.prevShared == null && AquariumPlay.shared.GetbIsInitMenu()
				&& !AquariumPlay.shared.AquariumUIShared.Panel.IsTransitioning);
			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && PlayObjectRoot.prevShared == null && StageManager.shared != null);
			Assert.Equal(Pond, StageManager.shared.tableStage.UIID);
		});
	}

	const uint Pond = 301010010;

	// Pal, another angler in the store, with a Bluegill in the first aquarium and 500 aquarium points, ranked.
	static void Pal(StandInServers servers)
	{
		lock (servers.Store.Lock)
		{
			UserData pal = servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-Pal", "pwd", "Pal", 0, UserInventoryItemID.CHAR_JOE);
			pal.Aquariums[0].Fishes.Add(new FishData { SN = servers.Store.NewItemSN(), Code = 201010010, Grade = 2, Weight = 300, Length = 2000, Life = servers.Settings.FishLifeSeconds, Eaten = 1 });
			pal.PointAqua = 500;
			servers.Store.SetScore(Store.ResetRankingAqua, 0, pal.SN, pal.PointAqua, 0, false);
		}
	}

	// The week top button: the aquarium of the week's list, once it shows.
	static GUIScroll<GUIAquariumOfTheWeekScrollContainer> WeekTop()
	{
		if (!GUIAquariumOfTheWeek.IsValidShared())
		{
			AquariumTests.Tap(AquariumTests.Control("WeekTopButton"));
		}
		Expect(() => GUIAquariumOfTheWeek.IsValidShared() && Shows("Pal"));
		return Field<GUIScroll<GUIAquariumOfTheWeekScrollContainer>>(Week(), "listAquariumUserInfoScroll");
	}

	static GUIAquariumOfTheWeek Week()
	{
		return GameObject.Find("aquaWorldGO").GetComponent<GUIAquariumOfTheWeek>();
	}

	// The aquarium of the week (the week top button), Pal's row checked, Visit: Pal's aquarium.
	static void VisitPal()
	{
		Tap(WeekTop().listContainer.Find(c => c.sprTxtUserName.txt.textMesh.GetText() == "Pal").sprCheckButton);
		Tap(Field<PlayObjectBase>(Week(), "sprAquariumVisitButton"));
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM && PlayObjectRoot.prevShared == null && AquariumPlay.shared.GetbIsInitMenu()
			&& UserAquariumInfo.GetbVisitMode() && !AquariumPlay.shared.AquariumUIShared.Panel.IsTransitioning);
	}
}
