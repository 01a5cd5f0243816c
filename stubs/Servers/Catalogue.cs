// Part of the stand-in servers (not the real ones): the goods they sell and what a treasure box gives, read from the
// game's table (Resources/TABLE/TABLE.HTB) with the game's own reader, BF2Table, as the real servers held the game's goods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BF2.Servers
{
	public static class Catalogue
	{
		// an item's price in the table (BuyPrice is what the game shows the player: half of it to a paid one)
		private static readonly FieldInfo BuyPrice = typeof(BF2TableElementItemInfo).GetField("buyPrice", BindingFlags.NonPublic | BindingFlags.Instance);

		// Adds what settings do not hold yet: each item row with a goods code, at its price (the bank's, category 506, only
		// with the store's receipt, as the game buys them), giving what the table lists under that goods code
		// (BF2Table.GetGoodsInfo: a food's count) or else the row itself (a coin pack its coins, as UserInAppPurchaseInfo
		// counts them); each goods code the table lists alone (a present's or a box's coins); each treasure box (508010010,
		// ...) the goods of the item gain in its row of the data kind (608010010, ...). The reader fills the game's statics
		// (BF2Table's), which Game.Start sets anew.
		public static void Fill(Settings settings)
		{
			Host.ResourcesPath = settings.Resources;
			BF2Table.shared = new BF2Table();
			BF2Table.shared.Load();
			foreach (Hashtable rows in BF2Table.hashTableElement)
			{
				foreach (BF2TableElement row in rows == null ? new ArrayList() : rows.Values)
				{
					if (row.HasItemInfo && row.ItemInfo.GoodsCode != 0)
					{
						List<BF2GoodsInfo> gives = BF2Table.shared.GetGoodsInfo(row.ItemInfo.GoodsCode);
						uint item = gives != null ? gives[0].ItemCode : row.UIID;
						uint count = gives != null ? gives[0].Count : Kind(item) == GoodsKind.Coin ? (uint)UserInAppPurchaseInfo.GetChargeCoinValueByTableID(item) : 1;
						bool store = Array.IndexOf(BF2Table.shared.GetItemsByCategory((int)SHOP_CATEGORY_TAB_ID.COIN), row.UIID) >= 0;
						settings.Goods.TryAdd(row.ItemInfo.GoodsCode, new Goods { Kind = Kind(item), Price = (uint)(int)BuyPrice.GetValue(row.ItemInfo), ItemCode = item, Count = count, Store = store });
					}
					if (row is BF2TableElementData && BF2TableElement.GetEquipSub(row.UIID - 100000000) == enTABLE_EQUIP_SUB.EVENT_GOLDBOX)
					{
						foreach (TableElementDataBase gain in ((BF2TableElementData)row).datas)
						{
							if (gain is TableElementDataItemGain)
								settings.Treasures.TryAdd(row.UIID - 100000000, (uint)((TableElementDataItemGain)gain).goodsCode);
						}
					}
				}
			}
			foreach (KeyValuePair<uint, List<BF2GoodsInfo>> g in BF2Table.dicGoodsInfo)
			{
				if (g.Key != 0)
					settings.Goods.TryAdd(g.Key, new Goods { Kind = Kind(g.Value[0].ItemCode), ItemCode = g.Value[0].ItemCode, Count = g.Value[0].Count });
			}
		}

		// What goods of an item code are, by its kind (the code's first digits, as the game reads them).
		private static GoodsKind Kind(uint item)
		{
			switch (BF2TableElement.GetEquipSub(item))
			{
			case enTABLE_EQUIP_SUB.MEMBERS:
				return GoodsKind.Character;
			case enTABLE_EQUIP_SUB.LOCAL_MAP:
				return GoodsKind.Map;
			case enTABLE_EQUIP_SUB.FOOD_FISH:
				return GoodsKind.AquaItem;
			}
			if (item == 1000000 || item / 10000 == 50601)	// coins (a gain's item 1000000), the bank's coin packs
				return GoodsKind.Coin;
			if (item / 10000 == 50602)	// the full game
				return GoodsKind.Paid;
			if (item == 509000020)		// an inventory tab, as UserInventoryInfo names it
				return GoodsKind.InventoryTab;
			if (item == 140700010)		// an aquarium, as AquariumPlay names it
				return GoodsKind.Aquarium;
			return item / 1000000 == 140 ? GoodsKind.AquaObject : GoodsKind.Item;	// the aquarium's objects, else the inventory's
		}
	}
}
