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

// The platform services' jobs, each from the program's start against the stand-in servers: the push registration (the
// GCM plugin's device token and the logged-in user to the PMS, the GLS stand-in), the local alarms the game schedules
// (stubs/Notification), and Facebook through the Facebook plugin's stand-in (stubs/Facebook).
[Collection("Game")]
public class PlatformTests
{
	const uint Bluegill = 201010010, Pond = 301010010;

	// The device's token (given by the GCM plugin as the program starts) and the user key of the login reach the PMS.
	[Fact]
	public void PushRegistrationReachesThePms()
	{
		Play(servers =>
		{
			uint sn = BFProxyServer.shared.Server.Me.UserSN;
			Assert.True(Until(() =>
			{
				lock (servers.Store.Lock)
				{
					return servers.Store.PushDevices.ContainsKey(sn);
				}
			}), "no registration for " + sn);
			lock (servers.Store.Lock)
			{
				Assert.Equal(Notification.Gcm.Token, servers.Store.PushDevices[sn]);
			}
		});
	}

	// A kept fish: the login's aquarium sync (UserAquariumInfo) schedules its life warning as a local alarm.
	[Fact]
	public void KeptFishSchedulesItsLifeWarning()
	{
		Play(servers =>
		{
			lock (servers.Store.Lock)
			{
				UserData u = servers.Store.FindByNickname("Angler1");
				u.Aquariums[0].Fishes.Add(new FishData { SN = servers.Store.NewItemSN(), Code = Bluegill, Grade = 2, Weight = 300, Length = 2000, Life = servers.Settings.FishLifeSeconds, Eaten = 1 });
			}
			string save = Host.PersistentDataPath;
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			Expect(() => Notification.Local.Alarms.Count > 0);
			LocalNotificationPlugin.Alarm alarm = Notification.Local.Alarms.Single();
			Assert.Equal((int)enLOCAL_NOTIFICATION_TYPE.FISH_LIFE, alarm.Type);
			Assert.Equal(BF2Table.shared.GetElement_STRING(404020030).GetString(), alarm.Title);
		});
	}

	// The stage detail shows its best angler, a Facebook player, with the profile picture fetched from the Graph API's
	// picture URL (a setting: the GLS stand-in's blank 50x50 picture), not the placeholder.
	[Fact]
	public void StageDetailShowsTheBestAnglersProfilePicture()
	{
		Play(servers =>
		{
			lock (servers.Store.Lock)
			{
				UserData pike = servers.Store.Register((byte)USER_TYPE_CODE.FACEBOOK, "100000000000777", "pwd", "Pike", 0, UserInventoryItemID.CHAR_JOE);
				servers.Store.SetScore((Pond << 16) + servers.Settings.RankCode, 0, pike.SN, 300, 0, false);
				servers.Store.FindByNickname("Angler1").Stages[Pond] = new StageData { Map = Pond, RankCode = servers.Settings.RankCode };
			}
			Restart(servers);
			GoFishing(false);
			Tap(StageButton(Pond));
			Expect(() => Shows("Best 300"));
			GUIGlobalProfilePicture picture = Field<GUIGlobalProfilePicture>(GUIWorldMapSelectDetail.shared, "picBest");
			Expect(() => picture.bLoaded);
			Assert.Equal(50, picture.sprPicture.renderer.material.mainTexture.width);
			Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "100000000000777.jpg")));
		});
	}

	// The aquarium's picture button: Yes posts the picture on Facebook (BF2FacebookHandler.publishPicture), whose result
	// the aquarium shows, then offers the album.
	[Fact]
	public void AquariumPicturePostsOnFacebook()
	{
		Play(servers =>
		{
			Restart(servers);
			TapText("Cancel", "Enjoying the game? Rate it!");
			Expect(() => BFProxyServer.shared.Server.IsLogin && StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
				&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Game.Frames(30);
			UserAquariumInfo.Shared().GetAquariumData().aquaJoinCount = 1;
			Game.Tap(630, 540);
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM && PlayObjectRoot.prevShared == null && AquariumPlay.shared.AquariumUIShared != null);
			Game.Frames(10);
			Vector3 p = GameObject.Find("PictureButton").transform.position;
			Game.Tap(480f + p.x, 320f - p.y);
			TapGui("OK", "Angler1's aquarium! Post the picture on Facebook?");
			TapGui("OK", "Your picture is on Facebook.");
			Expect(() => Shows("Save the picture to the album?"));
		});
	}

	// The program started again after the first run.
	static void Restart(StandInServers servers)
	{
		string save = Host.PersistentDataPath;
		Game.Stop();
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
	}

	// Taps the text's button of a popup on the aquarium's GUI root (its origin the screen's centre), once it stands.
	static void TapGui(string text, string message)
	{
		Vector2 at = Vector2.zero;
		int same = 0;
		Assert.True(Until(() =>
		{
			List<PlayObjectBase> found = Texts(text);
			SERect rect = new SERect();
			bool standing = found.Count == 1 && Shows(message) && found[0].GetBoundaryRect(out rect);
			for (PlayObjectBase p = standing ? found[0].parentPlayObject : null; standing && p != null; p = p.parentPlayObject)
			{
				standing = !PlayObjectTransitionManager.shared.IsContain(p);
			}
			same = standing && rect.center == at ? same + 1 : 0;
			at = rect.center;
			return same >= 10;
		}), "no single \"" + text + "\" standing on screen:\n" + Game.Dump());
		Game.Tap(480f + at.x, 320f + at.y);
	}

	// The stand-in servers, a save folder, the program started and a new player's first run; then the test; the program
	// and the servers stop.
	static void Play(Action<StandInServers> test)
	{
		RunGame("platform", servers =>
		{
			FirstRun("Angler1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			test(servers);
		});
	}
}
