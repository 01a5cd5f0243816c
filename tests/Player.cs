using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BF2.Servers;
using System.Threading;
using BF2;
using UnityEngine;
using Xunit;

// What the tests do as the player does, from the program's start: waits that let the servers' replies come in (they
// come in real time, on the client's own threads), taps on what stands on screen, and a new player's first run.
public static class Player
{
	// Runs frames until done, sleeping 2 ms a frame.
	public static bool Until(Func<bool> done, int frames = 5000)
	{
		return Game.FramesUntil(() =>
		{
			Thread.Sleep(2);
			return done();
		}, frames);
	}

	// Waits until done, else fails with what is on screen.
	public static void Expect(Func<bool> done)
	{
		Assert.True(Until(done), "not so; on screen:\n" + Game.Dump());
	}

	// The text nodes on screen showing text.
	public static List<PlayObjectBase> Texts(string text)
	{
		List<PlayObjectBase> found = new List<PlayObjectBase>();
		foreach (GameObject root in Host.Roots)
		{
			Find(root.transform, text, found);
		}
		return found;
	}

	static void Find(Transform t, string text, List<PlayObjectBase> found)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		TextMesh mesh = t.GetComponent<TextMesh>();
		if (mesh != null && mesh.text == text && t.GetComponent<PlayObjectBase>() != null)
		{
			found.Add(t.GetComponent<PlayObjectBase>());
		}
		foreach (Transform child in t)
		{
			Find(child, text, found);
		}
	}

	public static bool Shows(string text)
	{
		return Texts(text).Count > 0;
	}

	// Whether the object lies wholly on the 960×640 screen.
	public static bool OnScreen(PlayObjectBase obj)
	{
		SERect rect;
		return obj.GetBoundaryRect(out rect) && rect.left >= 0f && rect.top >= 0f && rect.right <= 960f && rect.bottom <= 640f;
	}

	// Taps a button once the player could: it stands (no panel it is on moves, scales or fades: popups take no touch until
	// then) and has kept its place for 10 frames, and no reply is awaited (the waiting screen takes the touches).
	public static void Tap(PlayObjectBase button)
	{
		Tap(() => button, button.name);
	}

	// Taps the button that shows text, the only one on screen (when message is given, once it shows).
	public static void TapText(string text, string message = null)
	{
		Tap(() =>
		{
			List<PlayObjectBase> found = Texts(text);
			return found.Count == 1 && (message == null || Shows(message)) ? found[0] : null;
		}, "\"" + text + "\"");
	}

	static void Tap(Func<PlayObjectBase> find, string what)
	{
		Vector2 at = Vector2.zero;
		int same = 0;
		Assert.True(Until(() =>
		{
			PlayObjectBase button = find();
			SERect rect = new SERect();
			bool standing = button != null && button.gameObject.activeInHierarchy && button.GetBoundaryRect(out rect);
			for (PlayObjectBase p = standing ? button.parentPlayObject : null; standing && p != null; p = p.parentPlayObject)
			{
				standing = !PlayObjectTransitionManager.shared.IsContain(p);
			}
			same = standing && rect.center == at ? same + 1 : 0;
			at = rect.center;
			return same >= 10 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
		}), "no single " + what + " standing on screen:\n" + Game.Dump());
		Game.Tap(at.x, at.y);
	}

	// The nickname into the on-screen keyboard, once it is open.
	public static void TypeName(string name)
	{
		Expect(() => TouchScreenKeyboard.lastOpened != null && TouchScreenKeyboard.lastOpened.active && !TouchScreenKeyboard.lastOpened.done);
		Game.Type(name);
	}

	// A new player's first run from the title's create-account dialog: Guest (GET_GUEST_ID), Joe (in the board's middle),
	// Next, OK, the nickname, OK (REGISTER_USER, LOGIN and the sync); done when the game heads for the world map.
	public static void FirstRun(string nickname)
	{
		TapText("Guest");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.CHARACTER_SELECT && PlayObjectRoot.prevShared == null);
		Game.Tap(480, 320);
		TapText("Next");
		TapText("OK");
		TypeName(nickname);
		TapText("OK", "Is this name right?");
		Expect(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.WORLD_MAP);
	}

	// A new player's first run (the account, then the map), and the player comes back: the title logs in, Single (or
	// Multi: the lobby), Go Fishing.
	public static void ToWorldMap(StandInServers servers, bool multi = false)
	{
		FirstRun("Angler1");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		string save = Host.PersistentDataPath;
		Game.Stop();

		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		GoFishing(multi);
	}

	// From the title: its notices read (a review request declined, once the title has asked: the login's answer comes in
	// real time), Single (or Multi), Go Fishing; the map's welcome read.
	public static void GoFishing(bool multi)
	{
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null && BFProxyServer.shared.Server.IsLogin
			&& StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		if (Until(() => !Field<bool>(StageCustumMainMenuTitle.shared, "bNeedCheckReviewAchievement"), 1000) && Shows("Enjoying the game? Rate it!"))
		{
			TapText("Cancel");
			Expect(() => !GUIGlobalDialog.bIsShowingDialog());
		}
		Tap(Field<PlayObjectBase>(GUIMainMenuTitleBtns.shared, multi ? "aniMulti" : "aniSingle"));
		Tap(multi ? Field<PlayObjectBase>(GUIMainMenuMultiBtns.shared, "aniGoFishing") : Field<PlayObjectBase>(GUIMainMenuSingleBtns.shared, "aniGoFishing"));
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		if (!multi && UserStageInfo.shared.GetStageInfo(301010010).clearCount == 0)		// (a new player's: the first stage not played)
		{
			TapText("OK", "Welcome to the island! Tap a stage to go fishing.");
		}
	}

	// A stage's button on the map.
	public static PlayObjectBase StageButton(uint stage)
	{
		return Field<Dictionary<BF2TableElementStage, AnimationPlay>>(WorldMapSelect.shared, "dicStageFloat")[BF2Table.shared.GetElement_STAGE(stage)];
	}

	// A field of the game's object, as the tests find a button (its place is the game's) or a popup's state.
	public static T Field<T>(object owner, string name)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null)
			{
				return (T)f.GetValue(owner);
			}
		}
		throw new MissingFieldException(owner.GetType().Name, name);
	}

	// The fight as a player wins it: the reel held a third of a second, then let go for the tension to ease, until the
	// fight ends.
	public static void Reel()
	{
		for (int i = 0; i < 100 && ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING; i++)
		{
			Game.Drag(480, 320, 480, 320, 10);
			Game.Frames(40);
		}
	}

	// The stand-in servers, a save folder (bf2-NAME-...) and the program started; then the test; the program and the
	// servers stop (the folder stays, as Game.Start's own do: the next start's clean-up may still log into it). When log
	// is given, it holds the game's log ("TYPE: message") from the start on.
	public static void RunGame(string name, Action<StandInServers> test, List<string> log = null)
	{
		StandInServers servers = StandInServers.Start(0);
		log?.Clear();
		Action<LogType, string> logged = (type, message) => { lock (log) { log.Add(type + ": " + message); } };
		if (log != null)
		{
			Host.Logged += logged;
		}
		string save = Path.Combine(Path.GetTempPath(), "bf2-" + name + "-" + Guid.NewGuid().ToString("N"));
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

	// The exceptions in a log that RunGame kept.
	public static List<string> Exceptions(List<string> log)
	{
		lock (log)
		{
			return log.FindAll(l => l.StartsWith("Exception"));
		}
	}
}
