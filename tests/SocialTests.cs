using System;
using System.Collections.Generic;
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

	[Fact]
	public void VisitOpensTheSelectedFriendsAquariumInVisitMode()
	{
		Play(servers =>
		{
			Angler(servers, "Pal", true);
			ToTitle(servers);
			OpenFriendList();
			TapText("Visit");
			TapText("OK", "Select a friend first.");

			Tap(Field<List<FriendListContainer>>(GUIFriendListDialog.shared, "listFriendListContainers")[0].sprCheckButton);
			TapText("Visit");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM);
			Assert.True(UserAquariumInfo.GetbVisitMode());
			Assert.Equal("Pal", AquariumPlay.enterAquariumOtherUserName);
		});
	}

	// The messenger shows the welcome (system) message, a friend's visit (a LEAVE_A_MARK gift) and a present (a
	// FROM_SYSTEM gift of 500 coins); a message tapped opens and is read; the present's icon receives it (RECEIVE_GIFT).
	[Fact]
	public void MessengerShowsTheMessagesReadsOneAndReceivesThePresent()
	{
		Play(servers =>
		{
			Angler(servers, "Pal", true);
			servers.Settings.Goods[609010010] = new Goods { Kind = GoodsKind.Coin, Count = 500 };
			ToTitle(servers, me =>
			{
				me.Gifts.Add(new GiftData { SN = servers.Store.NewItemSN(), Goods = 0, Sender = "Pal", Type = (byte)GIFT_TYPE.LEAVE_A_MARK });
				me.Gifts.Add(new GiftData { SN = servers.Store.NewItemSN(), Goods = 609010010, Sender = "Pal", Type = (byte)GIFT_TYPE.FROM_SYSTEM });
			}, "Pal sent you a gift!");
			Tap(Field<AnimationPlay>(GUIMainMenuUserInfo.shared, "aniMessage"));
			Expect(() => Shows("Messages") && Shows("Welcome to Big Fish 2!") && Shows("Pal visited your aquarium.") && Shows("Pal sent you a gift."));
			Assert.Equal(3, UserMessengerCommunity.shared.GetNonReadMessageCount());

			// the welcome message opens (its content), a tap closes it, read
			Tap(Message(MESSENGER_MESSAGETYPE.SYSTEM).messageTypeBase.sprMessageBalloon[2]);
			Expect(() => Reads("Catch fish, fill your aquarium"));
			Game.Tap(480, 320);
			Expect(() => !Reads("Catch fish, fill your aquarium"));
			Assert.Equal(2, UserMessengerCommunity.shared.GetNonReadMessageCount());

			// the present opens; its icon receives the coins
			Tap(Message(MESSENGER_MESSAGETYPE.PRESENT).messageTypeBase.sprMessageBalloon[2]);
			Expect(() => Reads("Pal sent you 500 coins."));
			Tap(GUIMessengerMainFrameScrollContainer.aniActivateMessageTypeIcon);
			TapText("OK", "Pal sent you 500 coins!");
			lock (servers.Store.Lock)
			{
				UserData me = servers.Store.FindByNickname("Angler1");
				Assert.Single(me.Gifts);	// the visit's mark stays
				Assert.Equal(1500u, me.Coin);
			}
		});
	}

	// A message's opened text, wrapped (a blank ends each line).
	static bool Reads(string text)
	{
		return Game.Dump().Contains(text);
	}

	static GUIMessengerMainFrameScrollContainer Message(MESSENGER_MESSAGETYPE type)
	{
		return Field<List<GUIMessengerMainFrameScrollContainer>>(GUIMessengerMainFrame.shared, "listMessengerContainers")
			.Find(m => m.messageTypeBase.messageType == type);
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

	static readonly List<string> friends = new List<string>();

	// The first run (Angler1), the store's friends made (and the store's changes to the player), then the program again on
	// that save: the title, logged in, the review request declined (and the notice of new gifts read).
	static void ToTitle(StandInServers servers, Action<UserData> store = null, string notice = null)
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
			store?.Invoke(me);
		}
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		TapText("Cancel", "Enjoying the game? Rate it!");
		if (notice != null)
		{
			TapText("OK", notice);
		}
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
