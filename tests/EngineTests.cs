using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BF2;
using UnityEngine;
using Xunit;

// The 2D engine's jobs, run as the screens run them: the game started as the host starts it (Game.Start: INTRO and
// its boot objects), then a jump to a scene holding only a PlayObjectRoot ("Test" in its name keeps the root running,
// as the game does for its test scenes), the host's frame loop and its touches. The data is the DATA/TEST rows of
// tools/DataMaker/data.txt: TEST.ANI (tracks BACK and FRONT, keys at frames 0 and 10, a custom event 7,8 at frame 4)
// showing TEST.ISP (a 100x40 sprite, collision box of type 3), and string 499990010 "{0} of {1} caught".
[Collection("Game")]
public class EngineTests : IDisposable
{
	const string Scene = "EngineTest";
	const string TestAni = "DATA/TEST/TEST.ANI";
	const uint TestString = 499990010;

	readonly string save = Path.Combine(Path.GetTempPath(), "bf2-engine-" + Guid.NewGuid().ToString("N"));

	public EngineTests()
	{
		Host.LogToConsole = false;
		Game.Out = TextWriter.Null;
		Game.Start(null, save);
		// one frame of the intro: the boot objects start (some keep themselves across scenes from Start on); touches
		// wait while a server request is out, and the intro's login check has had its answer (no GLS is up)
		Game.Frames(1);
		Assert.False(GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		Func<string, bool> scenes = Host.SceneLoader;
		Host.SceneLoader = name => name == Scene ? Inspector.Add<PlayObjectRootCreate>("PlayObjectRoot") != null : scenes(name);
		Assert.True(Host.LoadLevel(Scene));
		Assert.True(PlayObjectRoot.shared.enabled);
	}

	public void Dispose()
	{
		Game.Stop();
		Host.Reset();
		Host.LogToConsole = true;
		Game.Out = Console.Out;
		Directory.Delete(save, true);
	}

	[Fact]
	public void AnAnimationPlaysItsKeysToItsEndFiringItsEvents()
	{
		AnimationPlay ani = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, TestAni, 0);
		ani.SetMaxLoopCnt(1);
		List<string> seen = new List<string>();
		int tick = 0;
		ani.eventOccurDelegate = (obj, e) =>
		{
			AnimationEventCustum custom = (AnimationEventCustum)e;
			seen.Add("event " + custom.custumData1 + "," + custom.custumData2 + " at tick " + tick + (obj == ani ? "" : " from another object"));
		};
		ani.playEndDelegate = obj => seen.Add("end at tick " + tick + (obj == ani ? "" : " of another object"));

		for (tick = 1; tick <= 30; tick++)
			Game.Frames(1);

		// tick n plays frame n-1: the event of frame 4 fires at tick 5; the last key (frame 10) plays at tick 11, which
		// queues the end delegate for the root's next tick; one loop only, so it ends once
		Assert.Equal(new[] { "event 7,8 at tick 5", "end at tick 12" }, seen);
	}

	[Fact]
	public void ATrackFoundByNameIsHitInsideItsCollisionBoxOnly()
	{
		AnimationPlay ani = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, TestAni, 0);
		ani.SetPosition(300f, 200f);
		Game.Frames(1);

		Assert.Equal(1, ani.GetAniTrackIndexForName("FRONT"));
		PlayObjectBase front = ani.GetAniTrackPlayObjectBaseForName("FRONT");
		Assert.Equal("FRONT", front.name);
		Assert.Equal(-1, ani.GetAniTrackIndexForName("NONE"));
		Assert.Null(ani.GetAniTrackPlayObjectBaseForName("NONE"));

		// the 100x40 box around (300, 200), in the touches' top-left space
		Assert.Equal(3, front.checkCollisionWithPoint(new Vector2(345f, 215f)));
		Assert.Equal(-1, front.checkCollisionWithPoint(new Vector2(300f, 225f)));
		Assert.Equal(-1, front.checkCollisionWithPoint(new Vector2(355f, 200f)));
	}

	[Fact]
	public void ATextShowsItsStringFromTheTable()
	{
		SETextMesh_Play text = SETextMesh_Play.CreateTextMeshPlay(PlayObjectRoot.shared, TestString);
		TextMesh shown = text.GetComponent<TextMesh>();
		Assert.Equal("{0} of {1} caught", shown.text);

		text.textMesh.SetAppendFormatInTable(0, 3, 5);
		Assert.Equal("3 of 5 caught", shown.text);

		// an id the table lacks leaves the text empty
		Assert.Equal("", SETextMesh_Play.CreateTextMeshPlay(PlayObjectRoot.shared, TestString + 1).GetComponent<TextMesh>().text);
	}

	[Fact]
	public void ATouchGoesToTheHighestPriorityDelegateFirstAndStopsWhereItIsTaken()
	{
		List<string> calls = new List<string>();
		bool frontTakes = true;
		// the back one registered first: the order is the layers' (the lower index first), not the registration's
		InputControl.shared.ADD_DelegateMethod((p, t) => Call(calls, "back began", p, true), null, (p, t) => Call(calls, "back ended", p, true), 200);
		InputControl.shared.ADD_DelegateMethod((p, t) => Call(calls, "front began", p, frontTakes), null, (p, t) => Call(calls, "front ended", p, true), 100);

		Game.Tap(300f, 200f);
		Assert.Equal(new[] { "front began 300,200", "front ended 300,200" }, calls);

		calls.Clear();
		frontTakes = false;
		Game.Tap(300f, 200f);
		Assert.Equal(new[] { "front began 300,200", "back began 300,200", "back ended 300,200" }, calls);
	}

	static bool Call(List<string> calls, string what, Vector2 p, bool taken)
	{
		calls.Add(what + " " + p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture));
		return taken;
	}

	// The readers on a file of the other kind, then on a Resources folder that lacks the files or holds them cut short:
	// -1 and null, never an exception.
	[Fact]
	public void TheReadersGiveMinusOneOrNullForAMissingOrShortFile()
	{
		// an animation asked for as a sprite (BF2Stage's maps try every file as a sprite first)
		Assert.Equal(-1, SprMotManager.GetSpriteDataIdx(0, TestAni));

		string resources = Host.ResourcesPath;
		string dir = Path.Combine(Path.GetTempPath(), "bf2-short-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "DATA", "TEST"));
		byte[] ani = File.ReadAllBytes(Path.Combine(resources, "DATA", "TEST", "TEST.ANI.bytes"));
		byte[] isp = File.ReadAllBytes(Path.Combine(resources, "DATA", "TEST", "TEST.ISP.bytes"));
		File.WriteAllBytes(Path.Combine(dir, "DATA", "TEST", "SHORT.ANI.bytes"), ani[..(ani.Length / 2)]);
		File.WriteAllBytes(Path.Combine(dir, "DATA", "TEST", "SHORT.ISP.bytes"), isp[..(isp.Length / 2)]);
		File.WriteAllBytes(Path.Combine(dir, "DATA", "TEST", "TINY.ANI.bytes"), ani[..2]);
		Host.ResourcesPath = dir;
		try
		{
			Assert.Equal(-1, SprMotManager.GetAniDataIdx(0, "DATA/TEST/MISSING.ANI"));
			Assert.Equal(-1, SprMotManager.GetSpriteDataIdx(0, "DATA/TEST/MISSING.ISP"));
			Assert.Null(SprMotManager.GetAniDataPtr(0, -1));
			Assert.Null(SprMotManager.GetSprPtr(0, -1));
			Assert.Null(AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, "DATA/TEST/MISSING.ANI", 0));

			Assert.Equal(-1, SprMotManager.GetAniDataIdx(0, "DATA/TEST/SHORT.ANI"));
			Assert.Equal(-1, SprMotManager.GetSpriteDataIdx(0, "DATA/TEST/SHORT.ISP"));
			Assert.Equal(-1, SprMotManager.GetAniDataIdx(0, "DATA/TEST/TINY.ANI"));

			// the table missing (as on a language change, LoadingManager): BF2Table.Load keeps the one loaded
			Assert.Null(SEBinaryReader.GetBinaryReaderFromResources("Table/TABLE.HTB"));
			BF2Table.shared.Load();
			Assert.NotNull(BF2Table.shared.GetElement_STRING(TestString));
		}
		finally
		{
			Host.ResourcesPath = resources;
			Directory.Delete(dir, true);
		}
	}
}
