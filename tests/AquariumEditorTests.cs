using System;
using System.Linq;
using BF2;
using BF2.Servers;
using UnityEngine;
using Xunit;
using static Player;

// The aquarium editor (AquariumEditorUI, the main UI's editor button), each job from the program's start against the
// stand-in servers: a new player's first run, the server's store given what the player keeps, then the program started
// again and the title's Aquarium button (AquariumTests' path). The rows are data.txt's "AQUARIUM EDITOR jobs" and the
// editor's lists (the Round rock, 100 coins, of the Rocks theme).
[Collection("Game")]
public class AquariumEditorTests
{
	const uint RoundRock = 140110010, Coupon = 508020010;

	// The cart: Rocks, then the Round rock, shown in the middle, dragged aside and put in the cart; Buy all buys it
	// (BUY_MULTIPLE_GOODS: 100 coins taken) and tells the server where it stands (POSITION_ITEM). Back in the aquarium after
	// the program starts again, the rock stands where it was put.
	[Fact]
	public void CartBuysTheItemWhichStandsWhereItWasPut()
	{
		AquariumTests.Play(servers =>
		{
			ToEditor(servers);
			AnimationPlay rock = Preview(0, 0);
			Drag(rock, -200f, 50f);
			Vector2 at = rock.GetPosition();
			Assert.NotEqual(new Vector2(240f, 320f), at);
			AquariumTests.Tap(AquariumTests.Control<UIButton>("ItemInCartButton"));
			Assert.Equal(1, AquariumTests.Control<UIScrollList>("CartItemList").Count);
			UIScrollList rocks = Field<UIScrollList[]>(AquariumEditorUI.shared, "scrollSubListThemes")[0];
			AquariumTests.Tap((Component)rocks.GetItem(0));		// the rock again, shown, not put in the cart
			Expect(() => AquariumEditorUI.shared.ActiveAniPlay != rock);
			AnimationPlay shown = AquariumEditorUI.shared.ActiveAniPlay;
			AquariumTests.Tap(AquariumTests.Control<UIButton>("BuyAllButton"));
			ulong sn = 0;
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					AquaObjectData obj = servers.Store.FindByNickname("Angler1").Aquariums[0].Objects.SingleOrDefault();
					sn = obj?.SN ?? 0;
					return obj != null && obj.Item == RoundRock && Stands(obj, at);
				}
			});
			Assert.Equal(900, UserProfileInfo.shared.GetCoin());
			Assert.Equal(0, AquariumTests.Control<UIScrollList>("CartItemList").Count);
			Assert.Same(rock, AquariumPlay.shared.dicAniPlay[sn]);
			lock (servers.Store.Lock)
			{
				Assert.Equal(900u, servers.Store.FindByNickname("Angler1").Coin);
			}
			Expect(() => shown == null);		// Buy all took the rock shown away; the same rock tapped again is shown anew
			AquariumTests.Tap((Component)rocks.GetItem(0));
			Expect(() => AquariumEditorUI.shared.ActiveAniPlay != null);

			AquariumTests.Tap(AquariumTests.Control<UIButton>("CancelButton"));
			Expect(() => !AquariumPlay.shared.EditorState);
			AquariumTests.ToAquarium(servers);
			Assert.True(Vector2.Distance(at, AquariumPlay.shared.dicAniPlay[sn].GetPosition()) < 0.02f);
		});
	}

	// A kept item, never placed, stands in the middle; with the inventory tab open it is dragged aside, made a size bigger
	// (ZoomIn: the third of five sizes to the fourth) and Set. Its place is kept on the device, and the next sync with the
	// server (the title's loading, on the way out) sends it (POSITION_ITEM): the server holds it, and after the program
	// starts again the item stands there.
	[Fact]
	public void KeptItemMovedAndSetStandsThereAndTheServerKnowsIt()
	{
		AquariumTests.Play(servers =>
		{
			ulong sn = KeepRock(servers);
			ToEditor(servers);
			ToInventory();
			AnimationPlay rock = AquariumPlay.shared.dicAniPlay[sn];
			Vector2 middle = rock.GetPosition();
			Drag(rock, -200f, 50f);
			Vector2 at = rock.GetPosition();
			Assert.True(at.x < middle.x - 100f);
			AquariumTests.Tap(AquariumTests.Control<UIButton>("ZoomIn"));
			AquariumTests.Tap(AquariumTests.Control<UIButton>("SetButton"));
			Expect(() => !AquariumPlay.shared.EditorState);

			// out to the title, whose loading syncs with the server; then the program again, and the aquarium
			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					AquaObjectData obj = servers.Store.FindByNickname("Angler1").Aquariums[0].Objects.Single();
					return Stands(obj, at) && obj.Scale == 4;
				}
			});
			AquariumTests.ToAquarium(servers);
			Assert.True(Vector2.Distance(at, AquariumPlay.shared.dicAniPlay[sn].GetPosition()) < 0.02f);
		});
	}

	// A kept item's sell button in the inventory, once confirmed, sells it (SELL_ITEM_IN_AQUARIUM): it leaves the list, the
	// aquarium and the server's store.
	[Fact]
	public void SoldItemLeavesTheAquariumAndTheServer()
	{
		AquariumTests.Play(servers =>
		{
			ulong sn = KeepRock(servers);
			ToEditor(servers);
			ToInventory();
			UIScrollList items = AquariumTests.Control<UIScrollList>("InvenItemList");
			Assert.Equal(1, items.Count);
			AquariumTests.Tap(items.GetItem(0).transform.FindChild("SellBtn"));
			AquariumTests.TapGui("OK", "Sell this item? It gives no coins back.");
			Expect(() => !AquariumPlay.shared.dicAniPlay.ContainsKey(sn) && !GUIGlobalWaitingServerResponse.Shared().IsWaiting());
			Assert.Equal(0, items.Count);
			Assert.Empty(AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo);
			lock (servers.Store.Lock)
			{
				Assert.Empty(servers.Store.FindByNickname("Angler1").Aquariums[0].Objects);
			}
		});
	}

	// Two kept rocks, one over the other: the top one tapped, its Back button puts it behind the other; Set keeps the
	// order, which the next sync sends the server (POSITION_ITEM: the layer and the place in it).
	[Fact]
	public void BackButtonPutsTheItemBehindTheOtherAndTheServerKeepsTheOrder()
	{
		AquariumTests.Play(servers =>
		{
			ulong first = KeepRock(servers), second = KeepRock(servers);
			ToEditor(servers);
			ToInventory();
			AnimationPlay top = AquariumPlay.shared.dicAniPlay[second], under = AquariumPlay.shared.dicAniPlay[first];
			Assert.True(top.GetLayerInManager() > under.GetLayerInManager());
			SERect r;
			Assert.True(top.GetBoundaryRect(out r));
			Game.Tap(r.center.x, r.center.y);
			Expect(() => AquariumEditorUI.shared.ActiveAniPlay == top);
			AquariumTests.Tap(AquariumTests.Control<UIButton>("Back"));
			Assert.True(top.GetLayerInManager() < under.GetLayerInManager());
			AquariumTests.Tap(AquariumTests.Control<UIButton>("SetButton"));
			Expect(() => !AquariumPlay.shared.EditorState);

			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					AquaObjectData[] objs = servers.Store.FindByNickname("Angler1").Aquariums[0].Objects.ToArray();
					return objs[1].Layer != 0 && objs[1].Layer < objs[0].Layer;
				}
			});
		});
	}

	// The discount coupon: a player holding one is offered it on Buy all (GUIGlobalDisCountCoupon: 20% off the cart's 100
	// coins); OK buys the cart. (The client sends the purchase without the coupon: PacketHandler_BuyGoods_Multiples clears
	// bUseCoupon before sending.)
	[Fact]
	public void CouponIsOfferedForTheCartAndTheCartIsBought()
	{
		AquariumTests.Play(servers =>
		{
			lock (servers.Store.Lock)
			{
				servers.Store.FindByNickname("Angler1").AddItem(Coupon, 1);
			}
			ToEditor(servers);
			Preview(0, 0);
			AquariumTests.Tap(AquariumTests.Control<UIButton>("ItemInCartButton"));
			AquariumTests.Tap(AquariumTests.Control<UIButton>("BuyAllButton"));
			AquariumTests.TapGui("OK", "80 coins (20 off)");
			Expect(() =>
			{
				lock (servers.Store.Lock)
				{
					UserData user = servers.Store.FindByNickname("Angler1");
					return user.Aquariums[0].Objects.Count == 1 && UserProfileInfo.shared.GetCoin() == user.Coin && !GUIGlobalWaitingServerResponse.Shared().IsWaiting();
				}
			});
			Assert.Equal(0, AquariumTests.Control<UIScrollList>("CartItemList").Count);
		});
	}

	// A player whose coins are short of the item's price is asked to the coin shop instead; the cart stays empty.
	[Fact]
	public void CartRefusesAnItemBeyondThePlayersCoins()
	{
		AquariumTests.Play(servers =>
		{
			lock (servers.Store.Lock)
			{
				servers.Store.FindByNickname("Angler1").Coin = 50;
			}
			ToEditor(servers);
			Preview(0, 0);
			AquariumTests.Tap(AquariumTests.Control<UIButton>("ItemInCartButton"));
			AquariumTests.TapGui("Cancel", "Not enough coins. Go to the coin shop?");
			Expect(() => !GUIGlobalDialog.bIsShowingDialog());
			Assert.Equal(0, AquariumTests.Control<UIScrollList>("CartItemList").Count);
		});
	}

	// The editor opened from the aquarium's main UI (the servers sell the Round rock, goods of its own code, as the table).
	static void ToEditor(StandInServers servers)
	{
		AquariumTests.ToAquarium(servers);
		AquariumTests.Tap(AquariumTests.Control("AquaEditorButton"));
		Expect(() => AquariumEditorUI.shared != null && AquariumPlay.shared.EditorState && !AquariumTests.Moving(AquariumTests.Control<UIScrollList>("ItemScrollList").transform));
	}

	// A Round rock the player keeps in the first aquarium, not yet placed (the server's -1000, -1000).
	static ulong KeepRock(StandInServers servers)
	{
		lock (servers.Store.Lock)
		{
			AquaObjectData obj = new AquaObjectData { SN = servers.Store.NewItemSN(), Item = RoundRock, X = unchecked((uint)-1000), Y = unchecked((uint)-1000), Scale = 3 };
			servers.Store.FindByNickname("Angler1").Aquariums[0].Objects.Add(obj);
			return obj.SN;
		}
	}

	// The bar's category, then its item: the item shown in the aquarium, to be placed.
	static AnimationPlay Preview(int category, int item)
	{
		AquariumTests.Tap((Component)AquariumTests.Control<UIScrollList>("ItemScrollList").GetItem(category));
		UIScrollList list = Field<UIScrollList[]>(AquariumEditorUI.shared, "scrollSubListThemes")[category];
		Expect(() => list.gameObject.activeInHierarchy);
		AquariumTests.Tap((Component)list.GetItem(item));
		Expect(() => AquariumEditorUI.shared.ActiveAniPlay != null);
		return AquariumEditorUI.shared.ActiveAniPlay;
	}

	// The inventory tab (right of the cart's, at the same point).
	static void ToInventory()
	{
		Vector3 p = AquariumTests.Control<UIRadioBtn>("InvenRadio").transform.position;
		Game.Tap(480f + p.x + 48f, 320f - p.y);
		Expect(() => AquariumTests.Control<UIButton>("SetButton") != null && !AquariumTests.Control<UIButton>("SetButton").IsHidden());
	}

	// A drag of the item by dx, dy on the screen.
	static void Drag(AnimationPlay item, float dx, float dy)
	{
		SERect r;
		Assert.True(item.GetBoundaryRect(out r));
		Game.Drag(r.center.x, r.center.y, r.center.x + dx, r.center.y + dy, 20);
		Game.Frames(2);
	}

	// Whether the server holds the object at the place (its hundredths, x past 2000 and signed by the flip).
	static bool Stands(AquaObjectData obj, Vector2 at)
	{
		return Math.Abs(Math.Abs((int)obj.X) - 2000 - at.x * 100f) <= 1f && Math.Abs((int)obj.Y - at.y * 100f) <= 1f;
	}
}
