using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using BF2;
using BF2.Servers;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// The multiplayer jobs, each from the program's start against the stand-in servers: the player's first run makes the
// account (Angler1), a rival angler (Rival, a friend) is in the store, the program starts again and the player plays
// against the rival. The rival is another program: a raw client of Varuna (its friend notices) and Makara (the lobby),
// driven from the test. The screens' data is data.txt's "MULTIPLAYER jobs".
[Collection("Game")]
public class MultiplayerTests
{
	// One full game from the friend list's Match: the challenge request makes a room (JOIN_LOBBY, MAKE_ROOM) and asks
	// the friend (REQUEST_MATCHING); the rival, told by Varuna, finds the room and gets ready, as the game does when the
	// room freezes; STAGE opens on the room's map; both signal (the count down), the player catches a fish (PLAY_MULTI_START,
	// PLAY_MULTI_END), the rival ends with a smaller one; the server closes the game: the result ranks the two scores,
	// Exit leaves the lobby for the title.
	[Fact]
	public void ChallengeRequestPlaysAGameWhoseResultRanksTheScores()
	{
		Play((servers, rival) =>
		{
			servers.Settings.MultiGameSeconds = 8;		// GAME_STARTED .. GAME_CLOSED, in real time
			servers.Settings.MultiShowTimeSeconds = 2;
			ToStage(servers, rival);
			Assert.Contains(StageManager.stageID, servers.Settings.MultiMaps);
			Assert.Equal(new[] { "Angler1", "Rival" }, Field<List<GUIStageMultiWaitingUser>>(GUIStageCustum.shared.GetComponent<GUIStageMultiWaiting>(), "listWaitingUsers")
				.Select(u => u.multiUser.serverUserInfo.Nickname).OrderBy(n => n));
			Start(rival);
			Catch(1);
			ISmartStream end = rival.Take(119);		// the player's end, as the rival sees it
			Assert.Equal(Me(servers).SN, end.Decode4());
			uint score = end.Decode4();
			Assert.True(score > 50, "the player's score " + score);
			rival.Send(118, o => { o.Encode1(0); o.Encode4(Bluegill); o.Encode1(1); o.Encode4(50); o.Encode4(20); o.Encode4(0); o.Encode4(0); });

			Expect(() => GUIMultiplayMultiResultAction_ShowButton.shared != null && Shows("1st place"));
			Assert.Equal(new[] { "Angler1 " + score, "Rival 50" }, GUIStageMultiResult.shared.userDetails.Select(d => Text(d.textNickName) + " " + Text(d.textMultiPoint)));
			lock (servers.Store.Lock)
			{
				Assert.Equal(1u, Me(servers).Record.Win);
				Assert.Equal(1u, rival.User.Record.Lose);
				Assert.Equal(score, Me(servers).PointMulti);
			}
			ISmartStream closed = rival.Take(122);
			Assert.Equal(2, closed.Decode1());		// the rival lost
			// a regame asked and the rival never answers: when the wait runs out, Exit stands again
			Tap(GUIStageMultiResult.shared.btnRestart);
			Expect(() => Shows("Angler1 wants a rematch."));		// (the server's echo of the ask, in real time)
			Game.Frames(17 * 30);
			Tap(GUIStageMultiResult.shared.btnExit);
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null);
			Expect(() => !BFProxyServer.shared.Server.IsJoinedLobby);		// (LEAVE_LOBBY answered in real time)
			Assert.False(MultiplayData.shared.MultiplayActive);
		});
	}

	// The rival challenges the player on the world map: it makes a room and asks the player (REQUEST_MATCHING); the map
	// shows the challenge (MultiplayData.CheckRequestMatchingAndShow); Accept joins the lobby and finds the rival's room
	// (FIND_ROOM by the rival's SN); it freezes, both are ready, STAGE opens.
	[Fact]
	public void IncomingChallengeFindsTheRivalsRoomAndOpensTheStage()
	{
		Play((servers, rival) =>
		{
			GoFishing(false);
			rival.Join();
			rival.MakeRoom(Pond, 2);
			rival.Take(105);
			rival.RequestMatching(Me(servers).SN);
			Expect(() => GUIGlobalMultiChallenge.shared != null && Shows("Rival challenges you to a match!"));
			TapText("Accept");
			Expect(() => Shows("Anglers found!"));
			rival.Ready();
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
			Assert.Equal(Pond, StageManager.stageID);
			Assert.True(MultiplayData.shared.MultiplayActive);
			Assert.Equal(rival.User.SN, BFProxyServer.shared.CachedMultiRoom.Oppos.Single().UserSN);
		});
	}

	// Items: a fish caught with a guard (the seed decides the item) holds it (ACQUIRE_MULTI_ITEM): the rival's flash
	// (PLAY_MULTI_ITEM) is stopped by it; a fish caught with an attack puts its icon on the item bar; tapped, it is played
	// on the rival (PLAY_MULTI_ITEM); the rival's next flash reaches the player (its icon on the player's bar).
	[Fact]
	public void ItemsArePlayedOnTheRivalAndTheRivalsReachThePlayer()
	{
		Play((servers, rival) =>
		{
			ToStage(servers, rival);
			Start(rival);
			int seed = 1;
			FishFor(ref seed, i => i == enMULTI_ITEM.HELP_GUARD);
			Expect(() => Logged("NC=ACQUIRE_MULTI_ITEM, EC=0"));
			GUIStageMultiUser mine = GUIStageMultiUserInfo.shared.GetGUIMultiUser("Angler1");
			rival.Send(120, o => o.Encode1((byte)enMULTI_ITEM.ATTACK_FLASH));
			Expect(() => !Items().Contains(enMULTI_ITEM.HELP_GUARD) && Shows("Your guard stopped an attack!"));
			Assert.DoesNotContain(enMULTI_ITEM.ATTACK_FLASH, mine.items);

			int at = FishFor(ref seed, i => i == enMULTI_ITEM.ATTACK_FLASH || i == enMULTI_ITEM.ATTACK_LIGHTING || i == enMULTI_ITEM.ATTACK_CONFUSE);
			enMULTI_ITEM attack = Items()[at];
			int count = Items().Count;
			Tap(Field<List<AnimationPlay>>(GUIStageMultiItem.shared, "listAniItemIcons")[at]);
			Assert.Equal(new uint[] { Me(servers).SN, (uint)attack, 0 }, Item(rival.Take(121)));
			Expect(() => Items().Count == count - 1);

			rival.Send(120, o => o.Encode1((byte)enMULTI_ITEM.ATTACK_FLASH));
			Expect(() => mine.sprItems[0].gameObject.activeSelf && mine.items[0] == enMULTI_ITEM.ATTACK_FLASH);
		});
	}

	// The player leaves a room once before the start: the challenge request waits for the friend; Cancel leaves the
	// lobby (LEAVE_LOBBY) and the room with it: the popup goes, the rival finds no room of the player's.
	[Fact]
	public void ChallengeCancelledBeforeTheStartLeavesTheRoom()
	{
		Play((servers, rival) =>
		{
			Request();
			Expect(() => rival.Has(63) && Shows("Waiting for Rival..."));
			Tap(Field<SpritePlay>(GameObject.Find("multiChallengeRequestGO").GetComponent<GUIGlobalMultiChallengeRequest>(), "sprChallengeOK"));
			Expect(() => GameObject.Find("multiChallengeRequestGO") == null);
			Assert.False(MultiplayData.shared.MultiplayActive);
			rival.Join();
			rival.FindRoom(Me(servers).SN, (uint)VARUNA_SERVER_ERROR.ERR_DATA_NOT_EXIST);
		});
	}

	// The system button in a multiplayer game asks, then leaves the lobby for the title; the rival sees the player go.
	[Fact]
	public void SystemButtonLeavesTheGameForTheTitle()
	{
		Play((servers, rival) =>
		{
			ToStage(servers, rival);
			Start(rival);
			Tap(Field<SpritePlay>(GUIStageSystemBtn.shared, "sprPause"));
			TapText("OK", "Leave the match?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null);
			Expect(() => !BFProxyServer.shared.Server.IsJoinedLobby);		// (LEAVE_LOBBY answered in real time)
			rival.Take(106);		// the player in the room, then gone from it
			ISmartStream left = rival.Take(106);
			Assert.Equal(0, left.Decode1());
			Assert.Equal(Me(servers).SN, left.Decode4());
		});
	}

	// The rival leaves in the middle of the game (its connection closed): the player, alone in the room, is told the others
	// left; OK leaves the lobby for the title.
	[Fact]
	public void RivalLeavingTheGameSendsThePlayerToTheTitle()
	{
		Play((servers, rival) =>
		{
			ToStage(servers, rival);
			Start(rival);
			rival.Dispose();
			TapText("OK", "The other anglers left.");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null);
			Expect(() => !BFProxyServer.shared.Server.IsJoinedLobby);		// (LEAVE_LOBBY answered in real time)
		});
	}

	// The multi menu's Go Fishing joins the lobby (JOIN_LOBBY with the Varuna session); a session the lobby does not know
	// is refused: the error shows and the player stays on the title, out of multiplayer.
	[Fact]
	public void MultiMenuRefusedByTheLobbyStaysOnTheTitle()
	{
		Play((servers, rival) =>
		{
			lock (servers.Store.Lock)
			{
				Me(servers).Session = servers.Store.NewSession();
			}
			Tap(Field<PlayObjectBase>(GUIMainMenuTitleBtns.shared, "aniMulti"));
			Tap(Field<PlayObjectBase>(GUIMainMenuMultiBtns.shared, "aniGoFishing"));
			TapText("OK", "Could not join the lobby. Try again later.");
			Assert.Equal(SCENE_LEVEL_NAME.MAIN_TITLE, Game.Scene);
			Assert.False(MultiplayData.shared.MultiplayActive);
			Assert.DoesNotContain(SCENE_LEVEL_NAME.WORLD_MAP, Game.Loaded);
		});
	}

	const uint Pond = 301010010, Bluegill = 201010010;

	// The title's friend list, the rival checked, Match, then OK on the challenge request.
	static void Request()
	{
		Tap(Field<AnimationPlay>(GUIMainMenuUserInfo.shared, "aniFriendList"));
		Expect(() => Shows("Rival"));
		Tap(Field<List<FriendListContainer>>(GUIFriendListDialog.shared, "listFriendListContainers")[0].sprCheckButton);
		TapText("Match");
		Expect(() => Shows("Challenge your friends to a match. Pick a league."));
		Tap(Field<SpritePlay>(GameObject.Find("multiChallengeRequestGO").GetComponent<GUIGlobalMultiChallengeRequest>(), "sprChallengeOK"));
	}

	// The challenge request answered: the rival finds the player's room and is ready; STAGE opens.
	static void ToStage(StandInServers servers, Rival rival)
	{
		Request();
		rival.Take(63);
		rival.Join();
		rival.FindRoom(Me(servers).SN);
		rival.Ready();
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && StageManager.shared != null);
	}

	// The rival signals; the player's stage signals after its first seconds, counts down and the game is on.
	static void Start(Rival rival)
	{
		rival.Signal();
		Expect(() => GUIStageCustum.shared.GetComponent<GUIStageMultiWaiting>() == null);
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 300));
	}

	// A cast at the water, the bite hooked with the random generator seeded (the seed decides the fish's item), the fish
	// reeled in and landed.
	static void Catch(int seed)
	{
		Game.Tap(600, 300);
		Expect(() => GUICastingButton.shared.state == enCASTING_BUTTON_STATE.CAST_TOUCH && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY);
		Game.Tap(860, 540);
		Game.Frames(10);
		Game.Tap(860, 540);
		UnityEngine.Random.seed = seed;
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.BITE, 3000), ProAngler.shared.state.ToString());
		Game.Shake(new Vector3(0f, 0f, -2f));
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING, 300), ProAngler.shared.state.ToString());
		Reel();
		Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.SUCCESS, 3000), ProAngler.shared.state.ToString());
	}

	// The player fishes (a cast a seed of the random generator, from seed on) until the item bar holds an item wanted;
	// its place on the bar.
	static int FishFor(ref int seed, Func<enMULTI_ITEM, bool> wanted)
	{
		while (!Items().Exists(i => wanted(i)))
		{
			Assert.True(seed < 100, "no such item: " + string.Join(",", Items()));
			Catch(seed++);
			Assert.True(Game.FramesUntil(() => ProAngler.shared.state == enANGLER_ACTION_STATE.STAND, 3000));
			Game.Frames(30);
		}
		return Items().FindIndex(i => wanted(i));
	}

	static readonly List<string> log = new List<string>();

	// The game logged a line holding text.
	static bool Logged(string text)
	{
		lock (log)
		{
			return log.Exists(l => l.Contains(text));
		}
	}

	static List<enMULTI_ITEM> Items()
	{
		return Field<List<enMULTI_ITEM>>(GUIStageMultiItem.shared, "listItems");
	}

	// An OPPO_PLAYED_ITEM's second item (user, type, target); the first is none.
	static uint[] Item(ISmartStream q)
	{
		Assert.Equal(0u, q.Decode4());
		Assert.Equal((byte)enMULTI_ITEM.NONE, q.Decode1());
		q.Decode4();
		q.Decode4();
		return new uint[] { q.Decode4(), q.Decode1(), q.Decode4() };
	}

	static string Text(SETextMesh_Play text)
	{
		return text.GetComponent<TextMesh>().text;
	}

	static UserData Me(StandInServers servers)
	{
		lock (servers.Store.Lock)
		{
			return servers.Store.FindByNickname("Angler1");
		}
	}

	// The other player: a client of Varuna (logged in, so that a challenge reaches it) and of Makara, reading what the
	// servers send on a thread of its own.
	class Rival : IDisposable
	{
		public readonly UserData User;
		readonly Conn varuna, makara;
		readonly TcpClient varunaClient, makaraClient;
		readonly List<KeyValuePair<ushort, byte[]>> got = new List<KeyValuePair<ushort, byte[]>>();
		readonly Store store;
		ushort tv, tm;

		public Rival(StandInServers servers, UserData user)
		{
			User = user;
			store = servers.Store;
			varunaClient = new TcpClient("127.0.0.1", servers.VarunaPort);
			varuna = new Conn(varunaClient);
			makaraClient = new TcpClient("127.0.0.1", servers.MakaraPort);
			makara = new Conn(makaraClient);
			Listen(varuna);
			Listen(makara);
			varuna.Send(8, o => { o.Encode1(user.Type); o.EncodeStringToAnsi(user.Id); o.EncodeStringToAnsi(user.Pwd); o.Encode1(0); o.Encode1(0); o.Encode2(0); });
			Assert.True(Until(() => Has(8)));
		}

		void Listen(Conn c)
		{
			Thread t = new Thread(() =>
			{
				ushort code;
				byte[] payload;
				try
				{
					while (c.Read(out code, out payload))
					{
						lock (got)
						{
							got.Add(new KeyValuePair<ushort, byte[]>(code, payload));
						}
					}
				}
				catch (IOException)
				{
				}
			});
			t.IsBackground = true;
			t.Start();
		}

		public bool Has(ushort code)
		{
			lock (got)
			{
				return got.Exists(p => p.Key == code);
			}
		}

		// The first frame of code that came (taken), its reader past the transNum.
		public ISmartStream Take(ushort code)
		{
			Assert.True(Until(() => Has(code)), "the rival got no " + code);
			byte[] payload;
			lock (got)
			{
				int i = got.FindIndex(p => p.Key == code);
				payload = got[i].Value;
				got.RemoveAt(i);
			}
			ISmartStream q = new ISmartStream();
			uint read = 0;
			q.SetBuffer(payload, ref read);
			q.Decode2();
			return q;
		}

		public void Join()
		{
			ulong session;
			lock (store.Lock)
			{
				session = User.Session;
			}
			makara.Send(101, o => { o.Encode2(++tm); o.Encode8(session); o.Encode4(User.SN); o.Encode1(0); o.Encode2(0); });
			Assert.Equal(0u, Take(101).Decode4());
		}

		public void FindRoom(uint friend, uint result = 0)
		{
			makara.Send(104, o => { o.Encode2(++tm); o.Encode4(friend); o.Encode1(0); o.Encode4(0); o.Encode1(0); });
			Assert.Equal(result, Take(104).Decode4());
		}

		public void MakeRoom(uint map, byte size)
		{
			makara.Send(103, o => { o.Encode2(++tm); o.Encode1(0); o.Encode4(map); o.Encode1(size); o.Encode4(User.SN); });
			Assert.Equal(0u, Take(103).Decode4());
		}

		public void RequestMatching(uint sn)
		{
			varuna.Send(62, o => { o.Encode2(++tv); o.Encode1(1); o.Encode4(sn); });
			Assert.Equal(0u, Take(62).Decode4());
		}

		public void Ready()
		{
			makara.Send(110, o => { o.Encode2(++tm); o.Encode1(1); });
			Assert.Equal(0u, Take(110).Decode4());
		}

		public void Signal()
		{
			makara.Send(113, o => { o.Encode2(++tm); });
			Take(113);
		}

		public void Send(ushort code, Action<OSmartStream> body)
		{
			makara.Send(code, o => { o.Encode2(++tm); body(o); });
		}

		public void Dispose()
		{
			varunaClient.Close();
			makaraClient.Close();
		}
	}

	// The stand-in servers, a save folder; the player's first run (Angler1), the rival (a friend of the player); the
	// program started again (it logs in), the review request answered No, the title standing; then the test.
	static void Play(Action<StandInServers, Rival> test)
	{
		RunGame("multi", servers =>
		{
			FirstRun("Angler1");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			string save = Host.PersistentDataPath;
			Game.Stop();
			UserData other;
			lock (servers.Store.Lock)
			{
				UserData me = servers.Store.FindByNickname("Angler1");
				other = servers.Store.Register((byte)USER_TYPE_CODE.GUEST, "guest-rival", "pwd", "Rival", 0, UserInventoryItemID.CHAR_JOE);
				me.Friends.Add(other.SN);
				other.Friends.Add(me.SN);
			}
			Game.Start(savePath: save, glsUrl: servers.GlsUrl);
			TapText("Cancel", "Enjoying the game? Rate it!");
			Assert.True(Until(() => StageCustumMainMenuTitle.shared.bTitleAniEnd && !GUIGlobalDialog.bIsShowingDialog()
				&& !GUIGlobalWaitingServerResponse.Shared().IsWaiting()));
			Game.Frames(30);
			Rival rival = new Rival(servers, other);
			try
			{
				test(servers, rival);
			}
			finally
			{
				rival.Dispose();
			}
		}, log);
	}
}
