using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;

// A first run as the player makes it, from the program's start against the stand-in servers: the title's create-account
// dialog, Guest (GET_GUEST_ID), an angler and a nickname at CHARACTER_SELECT (REGISTER_USER, refused once for a
// nickname another player has), then LOGIN and the sync; the account is in the servers' store and the User* components
// hold what the server sent back.
[Collection("Game")]
public class PlayerAccountTests
{
	[Fact]
	public void FirstRunMakesAGuestThatRegistersLogsInAndSyncs()
	{
		StandInServers servers = StandInServers.Start(0);
		try
		{
			uint joe = UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.JOE);
			UserData other;
			lock (servers.Store.Lock)
			{
				other = servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-other", "pwd", "Angler", 0, joe);
			}
			Game.Start(glsUrl: servers.GlsUrl);

			// INTRO's silent login check finds no account; at the title the create-account dialog offers Guest
			TapText("Guest");
			Assert.True(Until(() => Game.Scene == SCENE_LEVEL_NAME.CHARACTER_SELECT && PlayObjectRoot.prevShared == null));
			Assert.Equal(enACCOUNT_TYPE.GUEST, AccountInfo.shared.AccountType);
			string guestId = AccountInfo.shared.GetAccountID();
			Assert.StartsWith("guest", guestId);
			string ip;
			int port;
			Assert.True(GLSLoader.shared.GetServerAddress("server1", out ip, out port));	// BFProxyServer's Varuna, from the GLS
			Assert.Equal(servers.VarunaPort, port);

			// an angler (the placeholder art stacks the three on the board's middle: Joe, the first, takes the tap), Next, OK,
			// then a nickname another player has
			Game.Tap(480, 320);
			Assert.True(Shows("Joe"));
			TapText("Next");
			TapText("OK");
			TypeName("Angler");
			TapText("OK");
			Assert.True(Until(() => Shows("That nickname is taken. Choose another.")));
			lock (servers.Store.Lock)
			{
				Assert.Null(servers.Store.FindUser(guestId));
			}

			// asked again: a free nickname registers, logs in and syncs, then the game goes on to the world map
			TapText("OK");
			TypeName("Angler1");
			TapText("OK");
			Assert.True(Until(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.WORLD_MAP));

			UserData user;
			lock (servers.Store.Lock)
			{
				user = servers.Store.FindUser(guestId);
				Assert.NotNull(user);
				Assert.Equal((byte)USER_TYPE_CODE.GUEST, user.Type);
				Assert.Equal("Angler1", user.Nickname);
				Assert.Equal(new[] { joe }, user.Characters);
				Assert.NotEqual(0ul, user.AquaLastChecked);		// SET_USER_DATA, from the sync
			}
			Assert.True(BFProxyServer.shared.Server.IsLogin);
			Assert.Equal(user.SN, AccountInfo.shared.userSN);
			Assert.NotEqual(other.SN, user.SN);
			Assert.Equal("Angler1", UserProfileInfo.shared.GetUserName());
			Assert.Equal((int)servers.Settings.StartCoin, UserProfileInfo.shared.GetCoin());
			Assert.Equal(enANGLER.JOE, UserProfileInfo.shared.startAngler);
			Assert.True(UserInventoryInfo.shared.isHasCharacter(joe));
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}

	// Runs frames until done, sleeping 2 ms a frame: the client's replies come on its own threads, in real time.
	static bool Until(Func<bool> done, int frames = 5000)
	{
		return Game.FramesUntil(() =>
		{
			Thread.Sleep(2);
			return done();
		}, frames);
	}

	static MatchCollection Texts(string text)
	{
		return Regex.Matches(Game.Dump(), "@(-?[0-9.]+),(-?[0-9.]+) \"" + Regex.Escape(text) + "\"");
	}

	static bool Shows(string text)
	{
		return Texts(text).Count > 0;
	}

	// Taps the button that shows text once the player could: it is the only one on screen (a closing dialog may still
	// show its own), has kept its place for 10 frames (dialogs open scaling, and take no touch until they stand) and no
	// reply is awaited (the waiting screen takes the touches).
	static void TapText(string text)
	{
		string last = null;
		int same = 0;
		Assert.True(Until(() =>
		{
			MatchCollection found = Texts(text);
			string at = found.Count == 1 ? found[0].Value : null;
			same = at != null && at == last ? same + 1 : 0;
			last = at;
			return same >= 10 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
		}), "no single \"" + text + "\" standing on screen:\n" + Game.Dump());
		Match m = Texts(text)[0];
		Game.Tap(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
	}

	static void TypeName(string name)
	{
		Assert.True(Until(() => TouchScreenKeyboard.lastOpened != null && TouchScreenKeyboard.lastOpened.active && !TouchScreenKeyboard.lastOpened.done));
		Game.Type(name);
		Assert.True(Until(() => Shows("Is this name right?")));
	}
}
