using System;
using System.Collections.Generic;
using System.IO;
using BF2;
using BF2.Servers;
using UnityEngine;
using Xunit;
using static Player;

// The photo studio's jobs (PHOTO_STUDIO, the preview scenes, PHOTO_TAKE_SHOT), each from the program's start against the
// stand-in servers: a new player's first run, the player comes back to the world map and opens the Photo Studio. The
// studio's backdrops are data.txt's "Photo studio" strings; the local stages are the world map's (Bluegill Pond cleared
// here, as the stage's clear popup leaves it).
[Collection("Game")]
public class PhotoTests
{
	const uint Pond = 301010010, Studio = 301020100;

	// Each kind of backdrop: the preview scene it loads (the world map itself, the aquarium's, a cleared stage's, the
	// special frame's) is snapped, with no fault, and PHOTO_TAKE_SHOT shows the snapshot; its Exit leads back to the
	// studio. A stage not cleared tells how to open it, and Go stays.
	[Fact]
	public void EachBackdropIsSnappedForTheShot()
	{
		Play(servers =>
		{
			UserStagePlayInfo pond = UserStageInfo.shared.GetStageInfo(Pond);
			pond.clearCount = 1;
			pond.SetStarRecord(enSTAGE_PLAY_MODE.ARCADE, 2);
			ToStudio();
			TapText("Lake Shore");
			Expect(() => Shows("Clear Lake Shore to take a picture at Lake Shore."));
			TapText("Go");
			Game.Frames(30);
			Assert.Equal(SCENE_LEVEL_NAME.PHOTO_STUDIO, Game.Scene);

			List<string> exceptions = new List<string>();
			Action<LogType, string> logged = (type, message) => { if (type == LogType.Exception) { lock (exceptions) { exceptions.Add(message); } } };
			Host.Logged += logged;
			try
			{
				foreach ((string backdrop, string scene) in new[] { ("World map", SCENE_LEVEL_NAME.WORLD_MAP), ("Aquarium", SCENE_LEVEL_NAME.AQUARIUM_PREVIEW),
					("Bluegill Pond", SCENE_LEVEL_NAME.STAGE_PREVIEW), ("Special frame", SCENE_LEVEL_NAME.PHOTO_PREVIEW) })
				{
					Game.Loaded.Clear();
					TapText(backdrop);
					TapText("Go");
					Expect(() => Game.Scene == SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT && PhotoStudioMakeSnapshot.shared == null && PlayObjectRoot.prevShared == null);
					Assert.Equal((scene, SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT), (Game.Loaded[1], Game.Loaded[^1]));
					Texture2D snapshot = Field<Texture2D>(GUIPhotoTakeShotPreview.shared, "textureSnapshot");
					Assert.Equal((960, 640), (snapshot.width, snapshot.height));
					Assert.Equal(1f, Time.timeScale);
					Assert.Equal(1f, SettingInfo.shared.fBGMVolume);
					TapText("Exit");
					Expect(() => Game.Scene == SCENE_LEVEL_NAME.PHOTO_STUDIO && PlayObjectRoot.prevShared == null);
					Assert.Empty(exceptions);
				}
			}
			finally
			{
				Host.Logged -= logged;
			}
			Assert.Equal(Pond, StagePreviewManager.stagePreview);
		});
	}

	// The webcam over the snapshot: the front camera first, the toggle switches to the back one (mirrored), Go takes
	// the shot; Save to album keeps it as a JPG in the album's folder.
	[Fact]
	public void ShotWithEitherCameraIsSavedToTheAlbum()
	{
		Play(servers =>
		{
			ToShot();
			WebCamStreamTexture cam = WebCamStreamTexture.shared;
			Assert.True(cam.isFront() && cam.isPlaying());
			SpritePlay view = Field<SpritePlay>(cam, "spr");
			Assert.False(view.bXFlip);
			Tap(Field<PlayObjectBase>(GUIPhotoTakeShotBtns.shared, "sprToggle"));
			Expect(() => !cam.isFront() && cam.isPlaying() && view.bXFlip);

			Shoot();
			Assert.False(cam.isPlaying());
			TapText("Save to album");
			Expect(() => Shows("Your picture is saved in the album."));
			string[] files = Directory.GetFiles(Path.Combine(Album.Folder, "BigFish2_Studio"), "*.jpg");
			Assert.Single(files);
			byte[] jpg = File.ReadAllBytes(files[0]);
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg[..2]);
		});
	}

	// Post to Facebook (the Facebook plugin's stand-in, stubs/Facebook): the post is confirmed and the first one earns the
	// photographer's achievement, which the next scene's sync sends (ACHIEVE_MISSION); back leads to the studio and its
	// Exit to the world map.
	[Fact]
	public void ShotPostedToFacebookEarnsTheAchievementAndBackLeadsToTheWorldMap()
	{
		Play(servers =>
		{
			ToShot();
			Shoot();
			TapText("Post to Facebook");
			TapText("OK", "Your picture is on Facebook.");
			Expect(() => GUIAchievementReward.shared.IsShow() && Shows("Photographer"));
			Assert.Equal(enACHIEVEMENT_STATE.COMPLETE, UserAchievement.shared.GetAchievementState(701010100));
			Expect(() => !GUIAchievementReward.shared.IsShow());

			Tap(Field<PlayObjectBase>(GUIPhotoTakeShotPrint.shared, "sprBack"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.PHOTO_STUDIO && PlayObjectRoot.prevShared == null && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			lock (servers.Store.Lock)
			{
				Assert.Contains(701010100u, servers.Store.FindUser(AccountInfo.shared.GetAccountID()).Missions.Keys);
			}
			TapText("Exit");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		});
	}

	// The world map's Photo Studio, Go.
	static void ToStudio()
	{
		Tap(StageButton(Studio));
		TapText("Go");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.PHOTO_STUDIO && PlayObjectRoot.prevShared == null);
	}

	// The studio's first backdrop (the world map), Go: PHOTO_TAKE_SHOT.
	static void ToShot()
	{
		ToStudio();
		TapText("Go");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT && PhotoStudioMakeSnapshot.shared == null && PlayObjectRoot.prevShared == null);
	}

	// Go takes the picture: the print shows, ready once it is printed.
	static void Shoot()
	{
		TapText("Go");
		Expect(() => Field<AnimationPlay>(GUIPhotoTakeShotPrint.shared, "aniPrint").bEndAnimation && Shows("Your picture"));
	}

	// The stand-in servers and a new player's first run; the player comes back to the world map; then the test; the
	// program and the servers stop.
	static void Play(Action<StandInServers> test)
	{
		StandInServers servers = StandInServers.Start(0);
		try
		{
			Game.Start(glsUrl: servers.GlsUrl);
			FirstRun("Snapper1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			string save = Host.PersistentDataPath;
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			GoFishing(false);
			test(servers);
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}
}
