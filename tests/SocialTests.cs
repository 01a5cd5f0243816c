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

	// Two players made in this test, friends: Angler1 gifts Buddy a bag of coins from the friend list (the bank's coin pack,
	// paid by the test's own call; BUY_GOODS names the receiver); Buddy comes back and gets it (GET_GIFT_BOX, RECEIVE_GIFT).
	[Fact]
	public void GiftCoinsFromTheFriendListReachTheFriend()
	{
		Play(servers =>
		{
			string buddy = Register("Buddy");
			friends.Add("Buddy");
			Game.Start(savePath: NewSave(), glsUrl: servers.GlsUrl);
			ToTitle(servers);
			OpenFriendList();
			Tap(Field<List<FriendListContainer>>(GUIFriendListDialog.shared, "listFriendListContainers")[0].sprCheckButton);
			TapText("Gift coins");
			Billing.SetPaid("bf2_coins_1000");
			Expect(() => GameObject.Find("BuyBtn") != null);
			Vector3 buy = GameObject.Find("BuyBtn").transform.position;
			Game.Tap(480f + buy.x, 320f - buy.y);
			TapOverShop("OK", "Buy A bag of coins?");
			TapOverShop("OK", "Send the gift to this angler?");
			Expect(() => { lock (servers.Store.Lock) return servers.Store.FindByNickname("Buddy").Gifts.Count == 1; });
			Game.Stop();

			// Buddy logs in: the gift box's gift from a user is received at once (its notice shows only while the gift is
			// still in the box, which the reply may already have emptied)
			Game.Start(savePath: buddy, glsUrl: servers.GlsUrl);
			Expect(() => BFProxyServer.shared.Server.IsLogin && UserProfileInfo.shared.GetCoin() == 2000);
			lock (servers.Store.Lock)
			{
				UserData friend = servers.Store.FindByNickname("Buddy");
				Assert.Empty(friend.Gifts);
				Assert.Equal(2000u, friend.Coin);
			}
		});
	}

	// Taps the button showing text over the shop's catalogue, once message shows: its dialogs stand on the EZ GUI's root
	// (PlayObjectRootGUI), whose origin is the screen's centre.
	static void TapOverShop(string text, string message)
	{
		Expect(() => Shows(message) && Texts(text).Count == 1);
		Game.Frames(30);
		SERect rect;
		Texts(text)[0].GetBoundaryRect(out rect);
		Game.Tap(480f + rect.center.x, 320f + rect.center.y);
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
	// that save: the title.
	static void ToTitle(StandInServers servers, Action<UserData> store = null, string notice = null)
	{
		string save = Register("Angler1");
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
		Title(servers, save, notice);
	}

	// A new player's first run on the started program; the program stops; the save folder it leaves.
	static string Register(string nickname)
	{
		FirstRun(nickname);
		string save = Host.PersistentDataPath;
		Game.Stop();
		return save;
	}

	// The program started on a player's save: the title, logged in, the review request declined (and the notice of new
	// gifts read).
	static void Title(StandInServers servers, string save, string notice)
	{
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

	static string NewSave()
	{
		string save = Path.Combine(Path.GetTempPath(), "bf2-social-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		return save;
	}

	static void Play(Action<StandInServers> test)
	{
		StandInServers servers = StandInServers.Start(0);
		friends.Clear();
		try
		{
			Game.Start(savePath: NewSave(), glsUrl: servers.GlsUrl);
			test(servers);
		}
		finally
		{
			Game.Stop();
			servers.Stop();
		}
	}
}
