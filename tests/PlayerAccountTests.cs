using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// A first run as the player makes it, from the program's start against the stand-in servers: the title's create-account
// dialog, Guest (GET_GUEST_ID) or Facebook, an angler and a nickname at CHARACTER_SELECT (REGISTER_USER, refused once
// for a nickname another player has), then LOGIN and the sync; the account is in the servers' store and the User*
// components hold what the server sent back.
[Collection("Game")]
public class PlayerAccountTests
{
	[Fact]
	public void FirstRunMakesAGuestThatRegistersLogsInAndSyncs()
	{
		StandInServers servers = StandInServers.Start(0);
		try
		{
			uint joe = UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.JOE), ariel = UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.ARIEL);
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

			// an angler (Ariel, on the board's right: her name shows on the screen), Next, OK, then a nickname another player has
			Game.Tap(760, 320);
			Assert.True(OnScreen(Texts("Ariel").Single()));
			TapText("Next");
			TapText("OK");
			TypeName("Angler");
			TapText("OK", "Is this name right?");
			Assert.True(Until(() => Shows("That nickname is taken. Choose another.")));
			lock (servers.Store.Lock)
			{
				Assert.Null(servers.Store.FindUser(guestId));
			}

			// asked again: a free nickname registers, logs in and syncs, then the game goes on to the world map
			TapText("OK");
			TypeName("Angler1");
			TapText("OK", "Is this name right?");
			Assert.True(Until(() => BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.WORLD_MAP));

			UserData user;
			lock (servers.Store.Lock)
			{
				user = servers.Store.FindUser(guestId);
				Assert.NotNull(user);
				Assert.Equal((byte)USER_TYPE_CODE.GUEST, user.Type);
				Assert.Equal("Angler1", user.Nickname);
				Assert.Equal(new[] { ariel }, user.Characters);
				Assert.NotEqual(0ul, user.AquaLastChecked);		// SET_USER_DATA, from the sync
			}
			Assert.True(BFProxyServer.shared.Server.IsLogin);
			Assert.Equal(user.SN, AccountInfo.shared.userSN);
			Assert.NotEqual(other.SN, user.SN);
			Assert.Equal("Angler1", UserProfileInfo.shared.GetUserName());
			Assert.Equal((int)servers.Settings.StartCoin, UserProfileInfo.shared.GetCoin());
			Assert.Equal(enANGLER.ARIEL, UserProfileInfo.shared.startAngler);
			Assert.True(UserInventoryInfo.shared.isHasCharacter(ariel));
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}

	// The create-account dialog's Facebook: the plugin (its stand-in) signs the device's user in, who has no account yet
	// (CHECK_USER_ID), so an angler and a nickname register a Facebook account, which logs in and syncs; the game goes on
	// to the world map, and a later start logs the account in.
	[Fact]
	public void FirstRunWithFacebookMakesAFacebookAccount()
	{
		List<string> log = new List<string>();
		RunGame("facebook", servers =>
		{
			Expect(() => Shows("Welcome! Make an account to keep your catches."));
			Game.Frames(60);
			Game.Tap(360, 400);		// Facebook, left of Guest
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.CHARACTER_SELECT && PlayObjectRoot.prevShared == null);
			Assert.Equal(enACCOUNT_TYPE.FACEBOOK, AccountInfo.shared.AccountType);
			Assert.Equal(Facebook.Plugin.UserID, AccountInfo.shared.GetAccountID());
			Game.Tap(480, 320);
			TapText("Next");
			TapText("OK");
			TypeName("Angler1");
			TapText("OK", "Is this name right?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			lock (servers.Store.Lock)
			{
				UserData user = servers.Store.FindUser(Facebook.Plugin.UserID);
				Assert.Equal((byte)USER_TYPE_CODE.FACEBOOK, user.Type);
				Assert.Equal("Angler1", user.Nickname);
			}

			string save = Host.PersistentDataPath;
			Game.Stop();
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			GoFishing(false);
			Assert.Equal(enACCOUNT_TYPE.FACEBOOK, AccountInfo.shared.AccountType);
			Assert.True(GUIGlobalLoginCheck.bFacebookValidateDone);
			Assert.Empty(Exceptions(log));
		}, log);
	}
}
