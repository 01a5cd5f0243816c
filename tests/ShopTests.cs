using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BF2;
using BF2.Servers;
using ElmeMex.Game.BigFish2;
using UnityEngine;
using Xunit;
using static Player;

// Kuma's shop (SHOP_MAIN) and the inventory, each from the program's start against the stand-in servers: a new player's
// first run makes the account, the player comes back to the world map (WorldMapTests' path) and taps the shop. The
// goods are data.txt's "SHOP and INVENTORY jobs" and the aquarium's fish food (category 503) and coin packs (506).
[Collection("Game")]
public class ShopTests
{
	// The shop: a new player finds Kuma in a bad mood (no coin spent: SHOP_BAD and his grumble); the Item zone opens the
	// catalogue on its tab, its exit brings the shop back; the Aquarium zone asks, then goes to the aquarium.
	[Fact]
	public void ShopOpensInKumasMoodAndItsZonesOpenTheCatalogueAndTheAquarium()
	{
		Play(servers =>
		{
			ToShop(servers);
			Assert.IsType<ShopStateBad>(Field<ShopStateBase>(ShopMainManager.shared, "mainShopKumaState"));
			Expect(() => Shows("Hmph. You never buy anything."));

			Tap(Zone("ITEM"));
			Expect(() => MainShopCategoryUI.shared != null && Shows("Items") && EzShows("Worms") && EzShows("Coins 1,000"));
			Assert.Equal(SHOP_TAB_INDEX.ITEM, MainShopCategoryUI.shared.CategoryIndex);
			Assert.False(BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.activeSelf);
			TapEz(Field<UIButton>(MainShopCategoryUI.shared, "btnExit"));
			Expect(() => MainShopCategoryUI.shared == null && BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.activeSelf);

			Tap(Zone("AQUARIUM"));
			TapGui("OK", "Go to your aquarium?");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.AQUARIUM);
		});
	}

	// The catalogue (the servers sell the table's goods): Worms for 10 of the player's 1,000 coins (BUY_GOODS: the server
	// debits them and fills the aquarium's food box), then Shrimp for 20, a food of its own; Branden for 3,000 is refused
	// before any purchase, the shortage notice leads to the bank; back in the shop after a coin spent, Kuma's mood is normal.
	[Fact]
	public void CatalogueSellsForTheCoinsTheServerHoldsAndAShortageLeadsToTheBank()
	{
		Play(servers =>
		{
			ToShop(servers);
			Tap(Zone("ITEM"));
			Buy(SHOP_TAB_INDEX.ITEM, 0);
			TapGui("OK", "Buy Worms?");
			Expect(() => UserProfileInfo.shared.GetCoin() == 990 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Buy(SHOP_TAB_INDEX.ITEM, 1);
			TapGui("OK", "Buy Shrimp?");
			Expect(() => UserProfileInfo.shared.GetCoin() == 970 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			lock (servers.Store.Lock)
			{
				UserData user = servers.Store.FindByNickname("Angler1");
				Assert.Equal(970u, user.Coin);
				Assert.Equal(10, (int)user.AquaItems[Worms]);
				Assert.Equal(10, (int)user.AquaItems[Shrimp]);
			}

			TapEz(Field<UIRadioBtn>(MainShopCategoryUI.shared, "radioMembers"));
			Buy(SHOP_TAB_INDEX.MEMBERS, 0);
			TapGui("OK", "Buy Branden?");
			TapGui("OK", "Not enough coins. Buy more?");
			Expect(() => MainShopCategoryUI.shared.CategoryIndex == SHOP_TAB_INDEX.BANK);
			Assert.False(UserInventoryInfo.shared.GetBuyBrendan());
			lock (servers.Store.Lock)
			{
				Assert.DoesNotContain(Branden, servers.Store.FindByNickname("Angler1").Characters);
			}

			// out of the catalogue and the shop (to the map it came from), then in again
			TapEz(Field<UIButton>(MainShopCategoryUI.shared, "btnExit"));
			Tap(Board().GetAniTrackPlayObjectBaseForName("EXIT"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
			TapText("OK", "Welcome to the island! Tap a stage to go fishing.");
			Tap(Field<PlayObjectBase>(GUIWorldMapWholeViewBtns.shared, "play_Shop"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.SHOP_MAIN && ShopMainManager.shared != null && Shows("Take a look around."));
			Assert.IsType<ShopStateNormal>(Field<ShopStateBase>(ShopMainManager.shared, "mainShopKumaState"));
		});
	}

	// A coin pack in the bank goes to the store (the billing stand-in): unpaid, nothing reaches the server; paid by the
	// test, its receipt goes to Varuna (BUY_GOODS) and the coins come.
	[Fact]
	public void CoinPackIsCreditedOnlyWhenTheStoreIsPaid()
	{
		Play(servers =>
		{
			ToShop(servers);
			Purchases store = new Purchases();
			SEInAppPurchase.shared.AddHandler(store);
			Tap(Zone("BANK"));
			Buy(SHOP_TAB_INDEX.BANK, 0);
			TapGui("OK", "Buy A bag of coins?");
			Expect(() => store.Failed && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Assert.Equal(1000, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				Assert.Equal(1000u, servers.Store.FindByNickname("Angler1").Coin);
			}

			Billing.SetPaid("bf2_coins_1000");
			Buy(SHOP_TAB_INDEX.BANK, 0);
			TapGui("OK", "Buy A bag of coins?");
			TapGui("OK", "You got 1000 coins!");
			Assert.Equal(2000, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				Assert.Equal(2000u, servers.Store.FindByNickname("Angler1").Coin);
			}
		});
	}

	// The inventory from the title's single menu (GUIInventory.CreateInventory(angler).Show()): Joe's tab, the first of
	// its tabs with the rod the server holds in slot 0; the rod dragged onto the angler is equipped; the exit closes it.
	[Fact]
	public void InventoryEquipsTheRodDraggedOntoTheAngler()
	{
		Play(servers =>
		{
			ToInventory(servers, user => user.AddItem(Rod, 1));
			Assert.Equal(0, GUIInventory_Tabs.shared.GetCurrentActiveTabIndex());
			Assert.Equal(Rod, UserInventoryInfo.shared.GetInvenInfoItemTabs()[0, 0].id);
			Assert.Null(UserInventoryInfo.shared.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE));

			// slot 0 (the slots' grid from 548,152, 72 a slot) onto the angler's window
			Game.Drag(584f, 188f, 350f, 330f, 10);
			Game.Frames(5);
			Assert.Equal(Rod, UserInventoryInfo.shared.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE).id);

			Tap(Field<SpritePlay>(GUIInventory.shared, "sprExit"));
			Expect(() => GUIInventory.shared == null);
		});
	}

	// The inventory's tabs: the rod dragged from its slot onto the second tab (the server holds it unlocked, two boxes in
	// its first slots) shows that tab, and the rod goes to its first empty slot (MOVE_ITEM); a tap on the second tab shows
	// it; a tap on a locked one asks to buy one (BUY_GOODS 239) for the table's 300 coins: the server unlocks the third
	// tab and debits them.
	[Fact]
	public void InventoryTabsSwitchAndALockedTabIsBought()
	{
		Play(servers =>
		{
			ToInventory(servers, user =>
			{
				user.AddItem(Rod, 1);
				user.Inventories[1].Unlock = true;
				user.Inventories[1].Slots[0].Item = user.Inventories[1].Slots[1].Item = Box;
				user.Inventories[1].Slots[0].Qty = user.Inventories[1].Slots[1].Qty = 1;
			});
			List<InventorySpriteTab> tabs = GUIInventory_Tabs.shared.GetListSprInventoryTabs();
			SERect tab;
			tabs[1].spriteTab.GetBoundaryRect(out tab);
			Game.Drag(584f, 188f, tab.center.x, tab.center.y, 10);
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					return servers.Store.FindByNickname("Angler1").Inventories[1].Slots[2].Item == Rod && !GUIGlobalWaitingServerResponse.Shared().IsWaiting()
						&& UserInventoryInfo.shared.GetInvenInfoItemTabs()[1, 2].id == Rod;
				}
			});
			Assert.Equal(1, GUIInventory_Tabs.shared.GetCurrentActiveTabIndex());
			Tap(tabs[1].spriteTab);
			Expect(() => GUIInventory_Tabs.shared.GetCurrentActiveTabIndex() == 1 && tabs[0].GetTabState() == INVENTORY_TAB_STATE.IDX_NORMAL);

			Tap(tabs[2].spriteTab);
			TapText("OK", "Unlock a new tab for 300 coins?");
			TapText("OK", "You bought An inventory tab!");
			Assert.True(UserInventoryInfo.shared.GetBuyTab3());
			Assert.Equal(700, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				Assert.True(servers.Store.FindByNickname("Angler1").Inventories[2].Unlock);
				Assert.Equal(700u, servers.Store.FindByNickname("Angler1").Coin);
			}
		});
	}

	// An item thrown away: a slot chosen (a tap), then the sell button: GUIDialogThrowItem asks; OK empties the slot on
	// the server (SELL_ITEM_IN_INVENTORY) and in the inventory.
	[Fact]
	public void ItemChosenAndThrownAwayLeavesTheInventory()
	{
		Play(servers =>
		{
			ToInventory(servers, user => user.AddItem(Rod, 1));
			Game.Tap(584f, 188f);
			Game.Frames(5);
			Tap(Field<AnimationPlay>(GUIInventory_Tabs.shared, "sellButton"));
			Expect(() => GameObject.Find("GUIDialogThrowItem") != null);
			TapText("OK", "Throw this item away? Only members get coins for it.");
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					return servers.Store.FindByNickname("Angler1").Inventories[0].Slots[0].Item == 0 && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
				}
			});
			Game.Frames(5);
			Assert.Equal(0, UserInventoryInfo.shared.GetInvenInfoItemTabs()[0, 0].Count);
		});
	}

	// A treasure box opened: the box chosen, Use (GUIInvenTreasureOpening.Open: USE_ITEM); the server names the goods it
	// held (100 coins) and gives them; the opening shows them.
	[Fact]
	public void TreasureBoxOpenedFromTheInventoryGivesWhatItHeld()
	{
		Play(servers =>
		{
			ToInventory(servers, user => user.AddItem(Box, 1));
			Game.Tap(584f, 188f);
			Game.Frames(5);
			Tap((SpritePlay)typeof(GUIInventory_Tabs).GetField("useButton", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
			Expect(() => Shows("You opened the treasure box!") && Shows("100 coins"));
			Assert.Equal(1100, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				Assert.Equal(1100u, servers.Store.FindByNickname("Angler1").Coin);
				Assert.Equal(0u, servers.Store.FindByNickname("Angler1").Inventories[0].Slots[0].Item);
			}
		});
	}

	// The discount coupon: a player holding one who buys Worms is offered it (GUIGlobalDisCountCoupon: 20% off the 10
	// coins); OK buys (BUY_GOODS): the worms come, the coins as the server counts them.
	[Fact]
	public void CouponIsOfferedWithItsDiscountAndTheItemIsBought()
	{
		Play(servers =>
		{
			ToShop(servers, user => user.AddItem(Coupon, 1));
			Tap(Zone("ITEM"));
			Buy(SHOP_TAB_INDEX.ITEM, 0);
			TapGui("OK", "8 coins (2 off)");
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					UserData user = servers.Store.FindByNickname("Angler1");
					return user.AquaItems.ContainsKey(Worms) && UserProfileInfo.shared.GetCoin() == user.Coin && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
				}
			});
		});
	}

	// A coin pack as a gift: the bank's Gift asks the friend's nickname (the keyboard), checks it (CHECK_NICKNAME), then buys
	// in the store (paid by the test); the receipt goes to Varuna with the receiver, whose gift box gets the pack, the
	// giver's coins as they were.
	[Fact]
	public void CoinPackGiftedByNicknameReachesTheFriendsGiftBox()
	{
		Play(servers =>
		{
			ToShop(servers, user => servers.Store.Register(0, "friend", "pwd", "Angler2", 0, Branden));
			Billing.SetPaid("bf2_coins_1000");
			Tap(Zone("BANK"));
			Buy(SHOP_TAB_INDEX.BANK, 0);
			TapGui("Gift", "Buy A bag of coins?");
			TypeName("Angler2");
			TapGui("OK", "Send the gift to this angler?");
			TapGui("OK", "You sent Angler2 1000 coins!");
			Assert.Equal(1000, UserProfileInfo.shared.GetCoin());
			lock (servers.Store.Lock)
			{
				Assert.Equal(new uint[] { CoinPack }, servers.Store.FindByNickname("Angler2").Gifts.ConvertAll(g => g.Goods));
				Assert.Equal(1000u, servers.Store.FindByNickname("Angler1").Coin);
			}
		});
	}

	// The shop from the fishing stage: the pause menu's Shop opens SHOP_MAIN; its exit goes back to the stage, set up again
	// for the same pond.
	[Fact]
	public void ShopFromTheStagePauseGoesBackToTheStage()
	{
		Play(servers =>
		{
			ToWorldMap(servers);
			Tap(StageButton(Pond));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "textArcade"));
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "sprAssistantNone"));
			UserProfileInfo.shared.bAracdeGreeting_Done = true;
			Tap(Field<PlayObjectBase>(GUIWorldMapSelectDetail.shared, "aniGoFishing"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && GUIPopupFishingPlayInfo.shared != null);
			Expect(() =>
			{
				if (Time.frameCount % 30 == 0)
				{
					Game.Tap(480, 320);	// the stage's info, put away (it takes no tap in its first 2 s)
				}
				return GUIPopupFishingPlayInfo.shared.IsPlayInfoShowEnd() && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND;
			});
			Game.Frames(30);
			Game.Tap(50, 50);
			TapText("Shop");
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.SHOP_MAIN && PlayObjectRoot.prevShared == null && ShopMainManager.shared != null);
			Tap(Board().GetAniTrackPlayObjectBaseForName("EXIT"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.STAGE && PlayObjectRoot.prevShared == null && StageManager.shared != null);
			Assert.Equal(Pond, StageManager.shared.tableStage.UIID);
		});
	}

	// What the store answers a purchase.
	class Purchases : SEInAppPurchaseResultHandlerInterface
	{
		public bool Failed;

		public void OnPurchaseSuccess(PurchaseResultData purchaseResultData) { }
		public void OnPurchaseFailed(PurchaseResultData purchaseResultData) { Failed = true; }
		public void OnApprovedUseSuccess(ApproveUseData approveUseData, bool bApproveAfterPurchase) { }
		public void OnApprovedUseFailed(ApproveUseData approveUseData, bool bApproveAfterPurchase) { }
		public void OnUsableListSuccess(List<string> listIapID) { }
		public void OnUsableListFailed() { }
		public void OnItemStatusSuccess(int usableCount) { }
		public void OnItemStatusFailed() { }
	}

	const uint Pond = 301010010;
	const uint Worms = 504020010, Shrimp = 504020020, Branden = 501010010, CoinPack = 506010010, Rod = 503010010, Box = 508010010, Coupon = 508020010;

	// The buy button of the catalogue's item at index on the tab shown.
	static void Buy(SHOP_TAB_INDEX tab, int index)
	{
		string list = tab == SHOP_TAB_INDEX.ITEM ? "scrollShopEleItems" : tab == SHOP_TAB_INDEX.MEMBERS ? "scrollShopEleMembers" : "scrollShopEleBank";
		Expect(() => MainShopCategoryUI.shared != null && MainShopCategoryUI.shared.CategoryIndex == tab);
		TapEz(Field<UIScrollList>(MainShopCategoryUI.shared, list).GetItem(index).transform.FindChild("BuyBtn"));
	}

	// The player comes back (ComeBack), Single, Go Fishing, the map's shop button, once the shop stands.
	static void ToShop(StandInServers servers, Action<UserData> seed = null)
	{
		ComeBack(servers, seed);
		GoFishing(false);
		Tap(Field<PlayObjectBase>(GUIWorldMapWholeViewBtns.shared, "play_Shop"));
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.SHOP_MAIN && PlayObjectRoot.prevShared == null && ShopMainManager.shared != null);
	}

	// The player comes back (ComeBack), the inventory from the title's single menu (GUIInventory.CreateInventory(angler).Show()).
	static void ToInventory(StandInServers servers, Action<UserData> seed)
	{
		ComeBack(servers, seed);
		Tap(Field<PlayObjectBase>(GUIMainMenuTitleBtns.shared, "aniSingle"));
		Tap(Field<PlayObjectBase>(GUIMainMenuSingleBtns.shared, "aniInven"));
		Expect(() => GUIInventory.shared != null && GUIInventory.shared.GetPanel().gameObject.activeSelf);
	}

	// A new player's first run, then the player comes back (the account as the server keeps it, changed by seed first):
	// the title's review request declined.
	static void ComeBack(StandInServers servers, Action<UserData> seed)
	{
		FirstRun("Angler1");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		string save = Host.PersistentDataPath;
		Game.Stop();
		lock (servers.Store.Lock)
		{
			seed?.Invoke(servers.Store.FindByNickname("Angler1"));
		}
		Game.Start(savePath: save, glsUrl: servers.GlsUrl);
		TapText("Cancel", "Enjoying the game? Rate it!");
		Expect(() => !Shows("Enjoying the game? Rate it!"));
	}

	// A touch zone of the shop's menu (SHOP_MAIN_DEV.ANI's SHOP track: AQUARIUM, BANK, ITEM, MAP, MEMBERS).
	static PlayObjectBase Zone(string name)
	{
		return ((AnimationPlay)Board().GetAniTrackPlayObjectBaseForName("SHOP")).GetAniTrackPlayObjectBaseForName(name);
	}

	// The shop's board (the map's OBJ_ENV: Kuma, the menu, the exit).
	static AnimationPlay Board()
	{
		return PlayObjectRoot.shared.playObjectManager.FindAniPlayByContatins("SHOP_MAIN_DEV.ANI");
	}

	// The button showing text on the shop's GUI root (PlayObjectRootGUI, where the shop's popups go), once it stands: that
	// root's objects are placed from the screen's centre (InputControl hands its GUI handlers the touch so moved).
	static void TapGui(string text, string message)
	{
		SERect rect = new SERect();
		int same = 0;
		Expect(() =>
		{
			List<PlayObjectBase> found = Texts(text);
			PlayObjectBase button = found.Count == 1 && Shows(message) ? found[0] : null;
			bool standing = button != null && button.GetBoundaryRect(out rect) && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
			for (PlayObjectBase p = button; standing && p != null; p = p.parentPlayObject)
			{
				standing = !PlayObjectTransitionManager.shared.IsContain(p);
			}
			same = standing ? same + 1 : 0;
			return same >= 10;
		});
		Game.Tap(480f + rect.center.x, 320f + rect.center.y);
	}

	// An EZ GUI control tapped at its place (the UI camera: a pixel a unit, origin at the centre, y up); SEUIManager's
	// input loop hears the release a frame later.
	static void TapEz(Component control)
	{
		Expect(() => control.gameObject.activeInHierarchy && !GUIGlobalDialog.bIsShowingDialog() && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
		Vector3 p = control.transform.position;
		Game.Tap(480f + p.x, 320f - p.y);
		Game.Frames(1);
	}

	// An EZ GUI text showing text.
	static bool EzShows(string text)
	{
		return Host.Roots.Exists(root => EzShows(root.transform, text));
	}

	static bool EzShows(Transform t, string text)
	{
		if (!t.gameObject.activeSelf)
		{
			return false;
		}
		if (t.GetComponent<SETextMesh_EZ>() != null && t.GetComponent<TextMesh>().text == text)
		{
			return true;
		}
		foreach (Transform child in t)
		{
			if (EzShows(child, text))
			{
				return true;
			}
		}
		return false;
	}

	// The program from its start against the stand-in servers (RunGame).
	static void Play(Action<StandInServers> test)
	{
		RunGame("shop", test);
	}
}
