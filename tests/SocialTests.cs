using System;
using System.IO;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The social jobs, each from the program's start against the stand-in servers: a new player's first run makes the
// account (Angler1), the player comes back to the title, whose user HUD opens the friend list (friends icon) and the
// messenger (messages icon). Other anglers are the store's own users, made friends in the store where a test needs it.
[Collection("Game")]
public class SocialTests
{
	[Fact]
	public void FriendListShowsTheFriendsAndAddsOneByNickname()
	{
		Play(servers =>
		{
			Angler(servers, "Pal", true);
			Angler(servers, "Buddy", false);
			ToTitle(servers);
			OpenFriendList();
			Expect(() => Shows("Pal"));

			// an unknown nickname is refused; a known one is added to the list and made a friend on both sides
			TapText("Add friend");
			TypeName("Nobody");
			TapText("OK", "No angler has that nickname.");
			TapText("Add friend");
			TypeName("Buddy");
			Expect(() => Shows("Buddy") && Shows("Pal"));
			lock (servers.Store.Lock)
			{
				UserData me = servers.Store.FindByNickname("Angler1"), buddy = servers.Store.FindByNickname("Buddy");
				Assert.Contains(buddy.SN, me.Friends);
				Assert.Contains(me.SN, buddy.Friends);
			}
		});
	}

	// Another angler in the store, a friend of Angler1 (once Angler1 is registered) when friend.
	static void Angler(StandInServers servers, string nickname, bool friend)
	{
		lock (servers.Store.Lock)
		{
			servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-" + nickname, "pwd", nickname, 0, UserInventoryItemID.CHAR_JOE);
		}
		if (friend)
		{
			friends.Add(nickname);
		}
	}

	static readonly System.Collections.Generic.List<string> friends = new System.Collections.Generic.List<string>();

	// The first run (Angler1), the store's friends made, then the program again on that save: the title, logged in, the
	// review request declined.
	static void ToTitle(StandInServers servers)
	{
		FirstRun("Angler1");
		string save = Host.PersistentDataPath;
		Game.Stop();
		lock (servers.Store.Lock)
		{
			UserData me = servers.Store.FindByNickname("Angler1");
			foreach (string nickname in friends)
			{
				UserData f = servers.Store.FindByNickname(nickname);
				me.Friends.Add(f.SN);
				f.Friends.Add(me.SN);
			}
		}
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		TapText("Cancel", "Enjoying the game? Rate it!");
		Expect(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog() && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
	}

	static void OpenFriendList()
	{
		Tap(Field<AnimationPlay>(GUIMainMenuUserInfo.shared, "aniFriendList"));
		Expect(() => Shows("Friends") && Shows("Add friend"));
	}

	static void Play(Action<StandInServers> test)
	{
		StandInServers servers = StandInServers.Start(0);
		string save = Path.Combine(Path.GetTempPath(), "bf2-social-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		friends.Clear();
		try
		{
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			test(servers);
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}
}
