/*
 * Holds the client's inventory state. That state is a 4×12 grid of UserInvenItem cells, the cell
 * equipped for each equip sub-type, and flags for owned characters, unlocked tabs and owned maps.
 * Awake resets everything and then fills it from the encrypted local file. Buy, equip and use
 * methods only set a dirty flag, and FixedUpdate writes the file on its next step. Server events
 * either set flags, which FixedUpdate consumes once the waiting overlay is hidden, or rebuild the
 * grid through LoadInvenFromServer, which also replays locally changed equips back to the server.
 * Use counts queued on cells are flushed by SyncToServer, whose callback reports the outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ElmeMex.Game.BigFish2;


public enum USE_ITEM_RESULT
{
	SUCCESS,
	WAITING,
	NOT_USE_ITEM,
	ERROR
}
/// <summary>
/// Snapshot of one equip sub-type, taken by InitInventoryInfo when its sync flag is false, for
/// LoadInvenFromServer to compare with the server's equips afterwards. An id of 0 means the
/// sub-type was unequipped locally, and tab and slot then stay 0.
/// </summary>
public class LocalEquipInfoForSync
{
	public enTABLE_EQUIP_SUB	nEquipSubType;
	public uint			id;
	public int			tab;
	public int			slot;
}

public enum enEQUIP_INFO {
	NONE,
	EQUIP_FISHING_POLE,
	EQUIP_REEL,
	EQUIP_LURE,
	EQUIP_FISHING_LINE,
	FOOD_USER,
	MEMBERS,
_END,
};
/// <summary>
/// _END is 4, the tab count and first dimension of invenItemTabs; tab 0 is always usable, tabs 1 to
/// 3 open through buyTab2, buyTab3 and buyTab4.
/// </summary>
public enum INVENTORY_TAB {
	TAB_0,
	TAB_1,
	TAB_2,
	TAB_3,
_END,
};

/// <summary>
/// _END is 12 slots per tab; a flat index is tab*12+slot, so index 27 is tab 2, slot 3.
/// </summary>
public enum INVENTORY_SLOT {
	SLOT_0,
	SLOT_1,
	SLOT_2,
	SLOT_3,
	SLOT_4,
	SLOT_5,
	SLOT_6,
	SLOT_7,
	SLOT_8,
	SLOT_9,
	SLOT_10,
	SLOT_11,
_END,
}
/*
	[CLIENT SCRIPT]
	UserInventoryInfo
*/
//-------------------------------------------------------------------
// *EquipList
// : 장착(Activate)된 아이템의 정보.
// *InvenItem
// : 인벤토리 아이템 정보.
/*
	Tabs[0].Slots[0].Code
	Tabs[0].Slots[0].Count

	Tabs[0].Slots[1].Code
	Tabs[0].Slots[1].Count
	...
	Tabs[0].Slots[11].Code
	Tabs[0].Slots[11].Count

	Tabs[1].Slots[0].Code
	Tabs[1].Slots[0].Count
	...
	Tabs[1].Slots[11].Code
	Tabs[1].Slots[11].Count

	Tabs[2].Slots[0].Code
	Tabs[2].Slots[0].Count

	Tabs[2].Slots[1].Code
	Tabs[2].Slots[1].Count
	...
	Tabs[2].Slots[11].Code
	Tabs[2].Slots[11].Count
 */
public class UserInventoryInfo : BFPacketHandler 
{
	//---------------------------------------------------------------
	//
	//
	private bool NOTIFY_STAGE_UPDATED = false;
	/// <summary>
	/// Set by server events and consumed in FixedUpdate only while the waiting-response overlay is
	/// hidden, so the grid is rebuilt from the server after pending replies.
	/// </summary>
	private bool NOTIFY_INVENTORY_UPDATED = false;
	/// <summary>
	/// True once the grid was rebuilt from the server; it is saved to the file, and a failed local
	/// load forces it false. On LOGIN the server rebuild runs only when this is false or every cell
	/// is empty.
	/// </summary>
	private bool bLoadInvenFromServer = false;
	//
	Dictionary<enTABLE_EQUIP_SUB, bool> 	dicEquipInvenItemSyncInfo = new Dictionary<enTABLE_EQUIP_SUB, bool>();
	/// <summary>
	/// Every enTABLE_EQUIP_SUB key exists after InitInventoryInfo, with null meaning unequipped,
	/// which is why many methods index it without ContainsKey. Values are the grid cell objects
	/// themselves, so count changes on a cell show through here. The parallel
	/// dicEquipInvenItemSyncInfo flag is false while an equip choice was made locally and not yet
	/// reloaded from the server.
	/// </summary>
	Dictionary<enTABLE_EQUIP_SUB, UserInvenItem>	dicEquipInvenItem = new Dictionary<enTABLE_EQUIP_SUB, UserInvenItem>();
	/// <summary>
	/// Grid [tab, slot] of 48 cells. InitInventoryInfo puts an object in every cell, and empty
	/// slots have id 0, so loops read cells without null checks.
	/// </summary>
	UserInvenItem[, ] 		invenItemTabs = new UserInvenItem[(int)INVENTORY_TAB._END, (int)INVENTORY_SLOT._END];
	//
	private bool buyCharBrendan = false;
	/// <summary>
	/// Owned-character flags, set by purchase, by the offline grant or from the server's
	/// ChrCodePlayers list, and saved to the file.
	/// </summary>
	private bool buyCharJoe = false;
	private bool buyCharAriel = false;

	//
	private bool buyTab2 = false;
	/// <summary>
	/// Unlock flags for tabs 1, 2 and 3; most scans only cover the first GetCurrentTabCount tabs.
	/// </summary>
	private bool buyTab3 = false;
	private bool buyTab4 = false;
	
	//
	List<LocalEquipInfoForSync>		listEquipInfoForSync = new List<LocalEquipInfoForSync>();
	/// <summary>
	/// Codes of FOOD_USER items gained while the unlocked tabs held no FOOD_USER item.
	/// LoadInvenFromServer turns the matching slots into equip requests in listEquipInfoForSync and
	/// then clears this list.
	/// </summary>
	public List<uint> listLastGainFoodItem = new List<uint>();

	/// <summary>
	/// Only exposed through ActivateEquipHumanFood and saved or loaded with the file.
	/// </summary>
	bool activateEquipHumanFood = false;

	/// <summary>
	/// Source and destination of the move request, kept as bytes for MoveItem and compared with
	/// equipped cells when MOVE_ITEM succeeds; a new move before the reply overwrites them.
	/// </summary>
	byte request_moveItem_srcTab;
	byte request_moveItem_srcSlot;
	byte request_moveItem_destTab;
	byte request_moveItem_destSlot;

	/// <summary>
	/// Map id to owned flag. isHasMap adds false for an unknown id, so ids that were only queried
	/// also end up in the saved file.
	/// </summary>
	Dictionary<uint, bool> dicLocalMaps = new Dictionary<uint, bool>();

	/// <summary>
	/// Dirty flag set by SaveToLocal; FixedUpdate performs at most one write per step, so a burst
	/// of changes costs a single write.
	/// </summary>
	bool bNeedSaveToLocal = false;

	/// <summary>
	/// Flat index of the first empty cell in the unlocked tabs, or -1; recomputed after tab unlocks
	/// and when a stack reaches zero.
	/// </summary>
	int emptyMinIndex = -1;


	/// <summary>
	/// Passed to AccountInfo both when saving and when loading; Load rejects the file if the check
	/// made with it fails.
	/// </summary>
	int encryptSeed = 11719;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static UserInventoryInfo shared = null;
	
	/// <summary>
	/// Returns the live dictionary, not a copy; changes made through it skip the sync flags and
	/// SaveToLocal.
	/// </summary>
	public Dictionary<enTABLE_EQUIP_SUB, UserInvenItem>  GetEquipInvenItems()
	{
		return dicEquipInvenItem;
	}
	/// <summary>
	/// Null both for a missing key and for an unequipped sub-type.
	/// </summary>
	public UserInvenItem GetEquipInvenItem(enTABLE_EQUIP_SUB equipType)
	{
		if(dicEquipInvenItem.ContainsKey(equipType) == false)
		{
			return null;
		}
		return dicEquipInvenItem[equipType];
	}
	public bool ActivateEquipHumanFood
	{
		get { return activateEquipHumanFood; }
		set { activateEquipHumanFood = value;}
	}

	//-----------------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake ();
		
		shared = this;

		//
		InitInventoryInfo();
		// InitInventoryInfo must run first: Load writes into the existing grid cells and checks
		// equip keys, and a file rejected by Load's header checks leaves that reset state in
		// place.
		LoadFromLocal(); // Load

		//
		emptyMinIndex = GetInventoryEmptyMinIndex();

		//
		listLastGainFoodItem.Clear();
	}
	//-----------------------------------------------------------------
	public bool GetBuyBrendan()
	{
		return buyCharBrendan;
	}
	public bool GetBuyAriel()
	{
		return buyCharAriel;
	}
	public bool GetBuyJoe()
	{
		return buyCharJoe;
	}
	//
	public bool GetBuyTab2()
	{
		return buyTab2;
	}
	public bool GetBuyTab3()
	{
		return buyTab3;
	}
	public bool GetBuyTab4()
	{
		return buyTab4;
	}
	//
	public UserInvenItem[ , ] GetInvenInfoItemTabs()
	{
		return invenItemTabs;
	}
	/// <summary>
	/// Scans all four tabs, locked ones included, unlike isHasItem; the first cell in tab-major
	/// order with that id and a positive count is returned.
	/// </summary>
	public UserInvenItem GetInvenInfoItemByID(uint ID)
	{
		for(int i=0; i<(int)INVENTORY_TAB._END; ++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(invenItemTabs[i, n].id == ID && invenItemTabs[i, n].Count > 0)
				{
					return invenItemTabs[i, n];
				}
			}
		}
		return null;
	}
	public UserInvenItem GetInvenInfoItem(int tab, int slot)
	{
		return invenItemTabs[tab, slot];
	}

	// added. return all slots.
	public int GetInvenInfoItemCount()
	{
		// Always 4*12 = 48, locked tabs included.
		return invenItemTabs.GetLength(0) * invenItemTabs.GetLength(1);
	}
	
	// added.
	public UserInvenItem GetInvenInfoItem(int index)
	{
		// Flat index to grid position: index 30 gives tab 30/12 = 2 and slot 30%12 = 6.
		int tab = index/(int)(INVENTORY_SLOT._END);
		int slot = index%(int)(INVENTORY_SLOT._END);
		return invenItemTabs[tab, slot];
	}

	/// <summary>
	/// SetEquipedInventoryItem already sets the dirty flag, so the SaveToLocal call after it only
	/// sets the same flag again.
	/// </summary>
	public void SaveEquipHumanFood(int tab, int slot)
	{
		SetEquipedInventoryItem(enTABLE_EQUIP_SUB.FOOD_USER, invenItemTabs[tab, slot]);
		SaveToLocal();
	}

	//-----------------------------------------------------------------
	bool IsInventoryEmptyFoodUser()
	{
		// Only unlocked tabs are scanned, and cells whose id has no EQUIP table row are skipped.
		int currentTab = (int)GetCurrentTabCount();
		for(int t=0; t<currentTab; ++t)
		{
			for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
			{
				BF2TableElementEquip localTabledata = BF2Table.shared.GetElement_EQUIP(invenItemTabs[t,s].GetID());

				if(localTabledata == null)
				{
					continue;
				}

				if(localTabledata.GetEquipSub() == enTABLE_EQUIP_SUB.FOOD_USER)
				{
					return false;
				}
			}
		}
		return true;
	}
	//-----------------------------------------------------------------
	public void CheckInventoryLastGainItemFoodUser(List<BF2GoodsInfo> goodsInfos)
	{
		// Codes are recorded only while no FOOD_USER item is held, and the list is cleared first,
		// so it keeps only the latest batch.
		if(IsInventoryEmptyFoodUser())
		{
			listLastGainFoodItem.Clear();
			
			foreach(BF2GoodsInfo goodsInfo in goodsInfos)
			{
				BF2TableElementEquip localTabledata = BF2Table.shared.GetElement_EQUIP(goodsInfo.ItemCode);
				if(localTabledata == null)
				{
					continue;
				}
				if(localTabledata.GetEquipSub() == enTABLE_EQUIP_SUB.FOOD_USER)
				{
					listLastGainFoodItem.Add(goodsInfo.ItemCode);
				}
			}
		}
	}
	/// <summary>
	/// Same rule for a single code: the list is cleared and then holds that code or nothing.
	/// </summary>
	public void CheckInventoryLastGainItemFoodUser(uint itemCode)
	{
		if(IsInventoryEmptyFoodUser())
		{
			listLastGainFoodItem.Clear();
			BF2TableElementEquip localTabledata = BF2Table.shared.GetElement_EQUIP(itemCode);
			if(localTabledata == null)
			{
				return;
			}
			if(localTabledata.GetEquipSub() == enTABLE_EQUIP_SUB.FOOD_USER)
			{
				listLastGainFoodItem.Add(itemCode);
			}
		}
	}
	//-----------------------------------------------------------------
	// 소지하고 있는 코인 쿠폰 중에서 퍼센테이지가 가장 높은 코인 쿠폰 ID 반환.
	public UserInvenItem GetCouponHighPersentInvenItem(bool bOnlyHaveCheck)
	{
		// A matching id is one whose integer quotient by 10000 equals 50802; for example 508020030
		// / 10000 = 50802. Among matching cells the highest id wins, and the count is not checked.
		// With bOnlyHaveCheck the first match in tab-major order is returned at once.
		UserInvenItem highPercentCoupon = null;

		int tab = GetCurrentTabCount();
		for(int i=0; i<tab; ++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(invenItemTabs[i, n].id/10000 == 50802)
				{
					if(highPercentCoupon == null)
					{
						highPercentCoupon = invenItemTabs[i, n];
						if(bOnlyHaveCheck)
						{
							return highPercentCoupon;
						}
					}
					else
					{
						if(highPercentCoupon.GetID() < invenItemTabs[i, n].GetID())
						{
							highPercentCoupon = invenItemTabs[i, n];
						}
					}
				}
			}
		}
		return highPercentCoupon;
	}
	// added. 코인 쿠폰을 소지하고 있다면 리스트에 추가한다.
	public List<uint> GetHaveCouponList()
	{
		// Collects distinct matching ids from unlocked tabs in scan order; the Contains check
		// keeps one entry per id even when several cells hold it.
		List<uint> result = new List<uint>();

		int tab = GetCurrentTabCount();
		for(int i=0; i<tab; ++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(invenItemTabs[i, n].id/10000 == 50802)
				{
					if(!result.Contains(invenItemTabs[i, n].id))
					{
						result.Add(invenItemTabs[i, n].id);
					}
				}
			}
		}
		return result;
	}

	public bool IsInvenFull()
	{
		// Only unlocked tabs count, so with no tabs bought, 12 filled cells already make the
		// inventory full.
		return GetEmptySlotCount(false) == 0;
	}
	// added.
	public int GetEmptySlotCount(bool tabAll)
	{
		int result = 0;

		int tab = GetCurrentTabCount();
		if(tabAll)
		{
			// With tabAll, locked tabs are counted too, so the result is out of 48 rather than out
			// of 12 per unlocked tab.
			tab = (int)INVENTORY_TAB._END;
		}

		for(int t=0; t<tab; ++t)
		{
			for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
			{
				// id is unsigned, so <= 0 means exactly 0, the empty-cell marker.
				if(invenItemTabs[t, s].id <= 0)
				{
					result += 1;
				}
			}
		}
		return result;
	}
	//-----------------------------------------------------------------
	public void SwapInvenItem(int srcTab, int srcSlot, int destTab, int destSlot)
	{
		// A drop onto the same cell sends nothing.
		if(srcTab == destTab && srcSlot == destSlot)
			return;

		// Kept in fields because RequestIfLogin later calls requestSend_MoveItem with only a
		// connection flag, and the MOVE_ITEM handler reads them again.
		request_moveItem_srcTab = (byte)srcTab;
		request_moveItem_srcSlot = (byte)srcSlot;
		request_moveItem_destTab = (byte)destTab;
		request_moveItem_destSlot = (byte)destSlot;

		RequestIfLogin(requestSend_MoveItem);
	}
	//-----------------------------------------------------------------
	public void SetUnEquipedInventoryItem(enTABLE_EQUIP_SUB equipType)
	{
		// The key stays with a null value so index reads elsewhere keep working. The false flag
		// makes the next InitInventoryInfo snapshot this sub-type as id 0, and LoadInvenFromServer
		// then sends an unequip.
		dicEquipInvenItem[equipType] = null;
		dicEquipInvenItemSyncInfo[equipType] = false;
		
		SaveToLocal();
	}
	public bool SetActiveInventoryItem(InventoryItemSlot itemSlot)
	{
		BF2TableElementEquip elem = BF2Table.shared.GetElement_EQUIP(itemSlot.GetID());
		if(elem == null)
		{
			return false;
		}
		
		enTABLE_EQUIP_SUB equipType = elem.GetEquipSub();
		// Only FOOD_USER items can be toggled here, and item 504010040 is refused.
		if(equipType != enTABLE_EQUIP_SUB.FOOD_USER || itemSlot.GetID() == 504010040) 
		{
			return false; // only food user
		}
		
		// Toggle
		if(dicEquipInvenItem[equipType] == itemSlot.invenItem)
		{
			// The clicked cell is the same object already equipped, so this click unequips it; any
			// other FOOD_USER cell replaces the equip in the else branch.
			SetUnEquipedInventoryItem(equipType);
		}
		else
		{
			SetEquipedInventoryItem(equipType, itemSlot.invenItem); // Action!
		}
		return true;
	}
	public void SetEquipedInventoryItem(enTABLE_EQUIP_SUB equipType, UserInvenItem invenItem)
	{
		// Stores the cell reference. The flag stays false until LoadInvenFromServer marks every
		// sub-type synced.
		dicEquipInvenItem[equipType] = invenItem;
		dicEquipInvenItemSyncInfo[equipType] = false;

		SaveToLocal();
	}

	//-----------------------------------------------------------------
	public UserInvenItem GetActiveEquipItemInfo(enTABLE_EQUIP_SUB enInfo)
	{
		if(dicEquipInvenItem.ContainsKey(enInfo) == false)
		{
			return null;	
		}

		// 장착하지 않았고 일정 레벨만큼 달성했다면, 파워 낚싯대 5종 완성하기(도전과제) 에서 보상으로 획득한 아이템 장착.
		if(dicEquipInvenItem[enInfo] == null)
		{
			// With nothing equipped, five sub-types fall back to an id from UserStagePlayingData.
			// That id is wrapped in a new UserInvenItem with count 0, not a grid cell, so changes
			// to the returned object do not reach the inventory. An id of 0, or any other
			// sub-type, gives null.
			uint id = 0;
			if(enInfo == enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE)
			{
				id = UserStagePlayingData.shared.applyItem_FishingGut;
			}
			else if(enInfo == enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE)
			{
				id = UserStagePlayingData.shared.applyItem_FishingRod;
			}
			else if(enInfo == enTABLE_EQUIP_SUB.EQUIP_REEL)
			{
				id = UserStagePlayingData.shared.applyItem_Reel;
			}
			else if(enInfo == enTABLE_EQUIP_SUB.CHARM_WOOD)
			{
				id = UserStagePlayingData.shared.applyItem_Charm;
			}
			else if(enInfo == enTABLE_EQUIP_SUB.EQUIP_FLOAT)
			{
				id = UserStagePlayingData.shared.applyItem_Float;
			}

			if(id != 0)
			{
				return new UserInvenItem(id, 0);
			}
			return null;
		}
		return dicEquipInvenItem[enInfo];
	}
	//-----------------------------------------------------------------
	public BF2TableElementEquip GetActiveEquipItemID(enTABLE_EQUIP_SUB equipType)
	{
		// Returns the equipped item's EQUIP table row, or null when the key is missing or nothing
		// is equipped.
		if(dicEquipInvenItem.ContainsKey(equipType) == false)
		{
			return null;
		}
		if(dicEquipInvenItem[equipType] == null)
		{
			return null;
		}
		return BF2Table.shared.GetElement_EQUIP(dicEquipInvenItem[equipType].GetID());
	}

	public UserInvenItem[] GetTabInvenInfo(INVENTORY_TAB enInfo)
	{
		// An out-of-range tab gives null. The array is new, but its elements are the live grid
		// cells.
		int inum = (int)enInfo;
		if(inum < 0 || inum >= (int)INVENTORY_TAB._END)
		{
			return null;
		}

		UserInvenItem[] info = new UserInvenItem[(int)INVENTORY_SLOT._END];
		for(int i = 0; i < (int)INVENTORY_SLOT._END; ++i)
		{
			info[i] = invenItemTabs[inum, i];
		}
		return info;
	}

	void InitInventoryInfo()
	{
		Debug.Log("UserInventoryInfo - InitInventoryInfo");

		// Before wiping, each sub-type whose sync flag is false is snapshotted with its cell's
		// realTab and realSlot, or with id 0 if unequipped, so LoadInvenFromServer can replay it.
		// On the first call from Awake the dictionary is empty and nothing is captured.
		listEquipInfoForSync.Clear();
		foreach(KeyValuePair<enTABLE_EQUIP_SUB, UserInvenItem> equipItem in dicEquipInvenItem)
		{
			if(dicEquipInvenItemSyncInfo[equipItem.Key] == true)
			{
				continue;
			}
	
			LocalEquipInfoForSync localInfo = new LocalEquipInfoForSync();
			
			if(equipItem.Value == null)
			{
				localInfo.nEquipSubType = equipItem.Key;
				localInfo.id = 0;
			}
			else
			{
				localInfo.nEquipSubType = equipItem.Key;
				localInfo.id = equipItem.Value.id;
				localInfo.tab = equipItem.Value.realTab;
				localInfo.slot = equipItem.Value.realSlot;
			}
			listEquipInfoForSync.Add(localInfo);
		}

		// Both dictionaries are rebuilt with a key for every enum value, null and false, which is
		// what lets other methods index them directly.
		dicEquipInvenItem.Clear();
		dicEquipInvenItemSyncInfo.Clear();

		// Clear
		foreach(var equipType in System.Enum.GetValues(typeof(enTABLE_EQUIP_SUB)))
		{
			dicEquipInvenItemSyncInfo.Add((enTABLE_EQUIP_SUB)equipType, false);
			dicEquipInvenItem.Add((enTABLE_EQUIP_SUB)equipType, null);
		}
		for(int i=0; i<(int)INVENTORY_TAB._END; ++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				// New objects replace the old cells, so UserInvenItem references taken before the
				// reset no longer point into the grid.
				invenItemTabs[i, n] = new UserInvenItem(0, 0);
			}
		}
		dicLocalMaps.Clear();

		//
		buyTab2 = false;
		buyTab3 = false;
		buyTab4 = false;
	}

	public void SetInventoryEmptySlotMinimumIndex()
	{
		emptyMinIndex = GetInventoryEmptyMinIndex();
	}

	/// <summary>
	/// Finds the first empty cell in tab-major order over the unlocked tabs and returns its flat
	/// index. Tab 1, slot 4 gives 1*12+4 = 16, and the result is -1 when every unlocked cell holds
	/// an item.
	/// </summary>
	int GetInventoryEmptyMinIndex()
	{
		int currentTab = GetCurrentTabCount();
		for(int i=0; i<currentTab;++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(invenItemTabs[i,n].id <= 0)
				{
					return (i * (int)INVENTORY_SLOT._END) + n;
				}
			}
		}
		return -1;
	}
	public int GetCurrentTabCount()
	{
		// Counts the flags rather than their positions, giving 1 to 4, so buyTab3 set alone also
		// yields 2.
		int result = 1;
		if(buyTab2)
			++result;
		if(buyTab3)
			++result;
		if(buyTab4)
			++result;

		return result;
	}

	/// <summary>
	/// True when count exceeds what the unlocked tabs hold: 12 without buyTab2, 24 without buyTab3,
	/// 36 without buyTab4, and 48 in any case. Each tier checks only its own flag, so buyTab3 set
	/// without buyTab2 still caps at 12.
	/// </summary>
	public bool IsOverItemCheck(int count)
	{
		//
		if(buyTab2 == false && count > ((int)INVENTORY_SLOT._END * 1))
		{
			return true;
		}
		if(buyTab3 == false && count > ((int)INVENTORY_SLOT._END * 2))
		{
			return true;
		}
		if(buyTab4 == false && count > ((int)INVENTORY_SLOT._END * 3))
		{
			return true;
		}
		if(count > ((int)INVENTORY_SLOT._END * 4))
		{
			return true;
		}
		return false;
	}
	//-----------------------------------------------------------------
	bool requestSend_MoveItem(bool bConnect)
	{
		// bConnect is the connection outcome passed in by RequestIfLogin. The waiting overlay is
		// pushed before sending so that the reply can close it, and the whole source stack count
		// is sent, cast to a byte.
		if(bConnect == true)
		{
			// Waiting
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.MOVE_ITEM );
			//
			BFProxyServer.shared.Server.Me.MoveItem(
													request_moveItem_srcTab, 
			                                      	request_moveItem_srcSlot,
			                                      	(byte)invenItemTabs[request_moveItem_srcTab, request_moveItem_srcSlot].Count,
			                                      	request_moveItem_destTab, 
			                                      	request_moveItem_destSlot );
			return true;
		}
		
		// Error
		GUIGlobalDialog.Create_Confirm(null).Show(401060290);
		return false;
	}
	void PrepareMoveItem(bool bPrepare)
	{
		// Callback for SyncToServer: when queued uses were flushed successfully, the stored move
		// is sent; on false nothing is sent.
		if(bPrepare == true)
		{
			RequestIfLogin(requestSend_MoveItem);
		}
	}
	//-----------------------------------------------------------------
	public bool GatheringInventoryItemProcess(int srcTab, int srcSlot, int destTab, int destSlot)
	{
		// Unlike SwapInvenItem, this has no same-cell check, and the move is sent only after
		// SyncToServer reports success. The true result does not reflect that outcome.
		request_moveItem_srcTab = (byte)srcTab;
		request_moveItem_srcSlot = (byte)srcSlot;
		request_moveItem_destTab = (byte)destTab;
		request_moveItem_destSlot = (byte)destSlot;

		SyncToServer(PrepareMoveItem);
		return true;
	}
	//-----------------------------------------------------------------
	public void AddCharacter(enANGLER angler)
	{
		// Any other enANGLER value changes no flag, but the dirty flag is still set.
		if(angler == enANGLER.ARIEL)
		{
			buyCharAriel = true;
		}
		else if(angler == enANGLER.JOE)
		{
			buyCharJoe = true;
		}
		else if(angler == enANGLER.BRANDEN)
		{
			buyCharBrendan = true;
		}

		SaveToLocal();
	}
	public bool BuyCharacter(enANGLER angler)
	{
		// The array is indexed by the enum's integer value, so the order Joe, Brendan, Ariel must
		// follow enANGLER's order, as tableIDs in GetTableEquipCharacter does. An owned character
		// returns true without charging.
		bool[] buyCharacters = { buyCharJoe, buyCharBrendan, buyCharAriel };
		if(buyCharacters[(int)angler] == true)
		{
			return true;
		}

		BF2TableElementEquip tableData = GetTableEquipCharacter(angler);
		if(tableData == null || tableData.ItemInfo == null)
		{
			Debug.Log("Character Table ID is Not Found...");
			return false;
		}
		
		// A failed table lookup or too few coins return false without changes. Otherwise the
		// character is granted first and the price is charged after.
		if(UserProfileInfo.shared.GetCoin() < tableData.ItemInfo.BuyPrice)
		{
			return false;
		}
		
		AddCharacter(angler);
		// Buy
		UserProfileInfo.shared.UseCoin(tableData.ItemInfo.BuyPrice);

		return true;
	}
	//-----------------------------------------------------------------
	public BF2TableElementEquip GetTableEquipCharacter(enANGLER angler)
	{
		// The same enANGLER order as in BuyCharacter picks the table id.
		uint[] tableIDs = { UserInventoryItemID.CHAR_JOE, UserInventoryItemID.CHAR_BRENDAN, UserInventoryItemID.CHAR_ARIEL };

		return BF2Table.shared.GetElement_EQUIP(tableIDs[(int)angler]);
	}
	//-----------------------------------------------------------------
	public bool BuyMap(uint id)
	{
		// isHasMap also records an unknown id as not owned before the purchase continues.
		if(isHasMap(id) == true)
		{
			return true;
		}

		BF2TableElementStage tableData = BF2Table.shared.GetElement_STAGE(id);

		if(tableData == null || tableData.ItemInfo == null)
		{
			Debug.Log("map table ID is not found");
			return false;
		}

		if(UserProfileInfo.shared.GetCoin() < tableData.ItemInfo.BuyPrice)
		{
			return false;
		}

		// Ownership is set before coins are deducted, then the dirty flag is raised.
		dicLocalMaps[id] = true;
		// Buy
		UserProfileInfo.shared.UseCoin(tableData.ItemInfo.BuyPrice);

		SaveToLocal();

		return true;
	}
	
	//-----------------------------------------------------------------
	public BUY_ITEM_RESULT BuyTab()
	{
		// With four tabs unlocked the result is INVEN_FULL, and the price comes from EQUIP row
		// 509000020. The current count is the next tab index: with one tab bought the count is 2,
		// so AddTab(2) sets buyTab3.
		int tabCount = GetCurrentTabCount();
		if(tabCount == (int)INVENTORY_TAB._END)
		{
			return BUY_ITEM_RESULT.INVEN_FULL;
		}
		
		BF2TableElementEquip tableData = BF2Table.shared.GetElement_EQUIP(509000020);
		if(tableData == null || tableData.ItemInfo == null)
		{
			return BUY_ITEM_RESULT.ERROR;
		}
		
		if(UserProfileInfo.shared.GetCoin() < tableData.ItemInfo.BuyPrice)
		{
			return BUY_ITEM_RESULT.NOT_COIN;
		}

		AddTab(tabCount);
		// Buy
		UserProfileInfo.shared.UseCoin(tableData.ItemInfo.BuyPrice);

		SaveToLocal();
		
		return BUY_ITEM_RESULT.SUCCESS;
	}

	public void AddTab(int tabIndex)
	{
		// Index 0 or above 3 sets no flag, but emptyMinIndex is still recomputed, so it can now
		// point into a newly unlocked tab.
		if(tabIndex == 1)
		{
			buyTab2 = true;
		}
		else if(tabIndex == 2)
		{
			buyTab3 = true;
		}
		else if(tabIndex == 3)
		{
			buyTab4 = true;
		}
		emptyMinIndex = GetInventoryEmptyMinIndex();
	}
	
	//-----------------------------------------------------------------
	public bool isHasCharacter(uint id)
	{
		if(id == UserInventoryItemID.CHAR_JOE)
		{
			if(buyCharJoe == true)
			{
				return true;
			}
		}
		else if(id == UserInventoryItemID.CHAR_ARIEL)
		{
			if(buyCharAriel == true)
			{
				return true;
			}
		}
		else if(id == UserInventoryItemID.CHAR_BRENDAN)
		{
			if(buyCharBrendan == true)
			{
				return true;
			}
		}
		return false;
	}
	public bool isHasMap(uint id)
	{
		// Unlike isHasMapCheck, an unknown id is stored as false, so it is written with the next
		// save.
		if(dicLocalMaps.ContainsKey(id))
		{
			return dicLocalMaps[id];
		}
		dicLocalMaps.Add(id, false);
		return false;
	}
	public bool isHasItem(uint id)
	{
		// Only unlocked tabs, and only cells with a positive count, count as held.
		int currentTab = GetCurrentTabCount();
		for(int i=0; i<currentTab;++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(id == invenItemTabs[i, n].id && invenItemTabs[i, n].Count > 0)
				{
					return true;
				}
			}
		}

		return false;
	}
	public bool isHasItem(uint id, out UserInvenItem invenItem)
	{
		// Same scan as isHasItem; the first matching cell is handed out, and null otherwise.
		int currentTab = GetCurrentTabCount();
		for(int i=0; i<currentTab;++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(id == invenItemTabs[i, n].id && invenItemTabs[i, n].Count > 0)
				{
					invenItem = invenItemTabs[i, n];
					return true;
				}
			}
		}
		invenItem = null;
		return false;
	}
	public bool isHasMapCheck(uint id)
	{
		if(dicLocalMaps.ContainsKey(id))
		{
			return dicLocalMaps[id];
		}
		return false;
	}

	//-----------------------------------------------------------------
	//
	// added.

	public int GetItemTotalCount(uint id) // 소지하고 있는 특정 아이템의 갯수 반환.(슬롯 전체 검사)
	{
		// Sums the counts of every matching cell in the unlocked tabs: stacks of 100 and 35 give
		// 135.
		int totalCount = 0;

		int currentTab = GetCurrentTabCount();
		for(int i=0; i<currentTab; ++i)
		{
			for(int n=0; n<(int)INVENTORY_SLOT._END; ++n)
			{
				if(id == invenItemTabs[i, n].id)
				{
					totalCount += invenItemTabs[i, n].Count;
				}
			}
		}
		return totalCount;
	}

	/// <summary>
	/// Tells whether count units fit into existing stacks of id, each capped at 100, without
	/// changing anything. A stack with room returns true; otherwise count becomes the overflow and
	/// the next stack is tried. Stacks of 90 and 95 with 20 to add: 110 leaves 10, then 105 leaves
	/// 5, and no stack remains, so the result is false. Empty cells are not considered.
	/// </summary>
	public bool AddHasItemCheck(uint id, int count) // 동일한 아이템 합산.
	{
		int currentTab = GetCurrentTabCount();
		for(int i=0; i<currentTab; ++i)
		{
			for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
			{
				if(id == invenItemTabs[i,s].id)
				{
					if(invenItemTabs[i,s].Count + count > 100)
					{
						count = invenItemTabs[i,s].Count + count - 100;
					}
					else
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	//-----------------------------------------------------------------
	int UseItemCount(UserInvenItem invenItem, enTABLE_EQUIP_SUB tableEquipSubType)
	{
		// Calls UseCount with server sync requested. It returns the remaining Count on success and
		// -1 when UseCount returns false.
		bool syncServer = true;
		if(invenItem.UseCount(syncServer))
		{
			return invenItem.Count;			
		}
		
		return -1;
	}

	public void CheckEquipHumanFoodAuto()
	{
		// Acts only when FOOD_USER still refers to a cell whose id is 0, and does nothing when it
		// is null. It then equips the FOOD_USER item with the lowest UIID, provided one exists.
		if(dicEquipInvenItem[enTABLE_EQUIP_SUB.FOOD_USER] != null)
		{
			if(dicEquipInvenItem[enTABLE_EQUIP_SUB.FOOD_USER].GetID() <= 0)
			{
				if(isContainEqualTableEquipSubItem(enTABLE_EQUIP_SUB.FOOD_USER))
				{
					EqualTableEquipSubItem_Equip_MinimumID(enTABLE_EQUIP_SUB.FOOD_USER);
				}
			}
		}
	}
	public bool isContainEqualTableEquipSubItem(enTABLE_EQUIP_SUB equipType)
	{
		// Matches by table sub-type alone, so a cell with count 0 but a matching id also counts.
		BF2TableElementEquip localTabledata = null;

		int currentTab = GetCurrentTabCount();
		for(int t=0; t<currentTab; ++t)
		{
			for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
			{
				localTabledata = BF2Table.shared.GetElement_EQUIP(invenItemTabs[t,s].id);
				if(localTabledata == null)
				{
					continue;
				}
				if(equipType == localTabledata.GetEquipSub())
				{
					return true;
				}
			}
		}
		return false;
	}

	public void EqualTableEquipSubItem_Equip(enTABLE_EQUIP_SUB equipType)
	{
		BF2TableElementEquip localTabledata = null;

		// Equips the first matching cell in tab-major order and refreshes the inventory UI if it
		// exists.
		int currentTab = GetCurrentTabCount();
		for(int t=0; t<currentTab; ++t)
		{
			for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
			{
				localTabledata = BF2Table.shared.GetElement_EQUIP(invenItemTabs[t,s].id);
				if(localTabledata == null)
				{
					continue;
				}
				
				if(equipType == localTabledata.GetEquipSub())
				{
					SetEquipedInventoryItem(equipType, invenItemTabs[t,s]);
					
					//
					if(GUIInventory_Tabs.shared != null)
					{
						GUIInventory_Tabs.shared.RefreshEquipInventoryItemImage(dicEquipInvenItem[equipType]);
					}
					return;
				}
			}
		}

	}

	public void EqualTableEquipSubItem_Equip_MinimumID(enTABLE_EQUIP_SUB equipType)
	{
		// Picks the matching cell with the smallest UIID. The caller must make sure a match
		// exists, as CheckEquipHumanFoodAuto does, because otherwise t_info and s_info stay 0 and
		// cell [0,0] is equipped.
		BF2TableElementEquip localTabledata = null;

		int currentTab = GetCurrentTabCount();
		uint min = uint.MaxValue;
		int t_info = 0; int s_info = 0;
		for(int t=0; t<currentTab; ++t)
		{
			for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
			{
				localTabledata = BF2Table.shared.GetElement_EQUIP(invenItemTabs[t,s].id);
				if(localTabledata == null)
				{
					continue;
				}
				
				if(equipType == localTabledata.GetEquipSub())
				{
					if(localTabledata.UIID < min)
					{
						min = localTabledata.UIID;
						t_info = t;
						s_info = s;
					}
				}
			}
		}

		SetEquipedInventoryItem(equipType, invenItemTabs[t_info,s_info]);
		
		//
		if(GUIInventory_Tabs.shared != null)
		{
			GUIInventory_Tabs.shared.RefreshEquipInventoryItemImage(dicEquipInvenItem[equipType]);
		}
	}

	public void RemoveEquipItemZeroCountAll()
	{
		// FOOD_USER is left out of this list; UseEquipItemCount re-equips it when a stack runs
		// out.
		RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
		RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_REEL);
		RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_LURE);
		RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
		RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
		RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.CHARM_WOOD);
	}

	public void InventoryItemSell(UserInvenItem invenItem)
	{
		
	}
	//-----------------------------------------------------------------

	public void RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB equipType)
	{
		if(dicEquipInvenItem.ContainsKey(equipType) == false)
		{
			return;
		}
		if(dicEquipInvenItem[equipType] == null)
		{
			return;
		}
		
		// Only a spendable item whose count is 0 or less gets through these checks.
		BF2TableElementEquip localTabledata = BF2Table.shared.GetElement_EQUIP(dicEquipInvenItem[equipType].GetID());
		if(localTabledata == null || localTabledata.ItemInfo == null)
		{
			return;
		}
		if(localTabledata.ItemInfo.IsSpendAble == false)
		{
			return;
		}
		
		if(dicEquipInvenItem[equipType].Count > 0)
		{
			return;
		}
		// The dictionary holds the grid cell itself, so this reset changes the cell in the grid as
		// well. The UI is told before the sub-type is unequipped and flagged unsynced.
		dicEquipInvenItem[equipType].Clear_ID_Count();

		if(GUIInventory_Tabs.shared != null)
		{
			GUIInventory_Tabs.shared.RemoveEquipItemZeroCount(dicEquipInvenItem[equipType], equipType);
		}
		SetUnEquipedInventoryItem(equipType);
	}
	
	public bool UseItemFoodUserOnly(UserInvenItem invenItem)
	{
		// UseCount's result is ignored and true is always returned; an emptied stack only
		// refreshes emptyMinIndex.
		invenItem.UseCount(true);

		if(invenItem.Count == 0)
		{
			emptyMinIndex = GetInventoryEmptyMinIndex();
		}
		return true;
	}

	public bool UseEquipItemCount(enTABLE_EQUIP_SUB equipType)
	{
		if(dicEquipInvenItem.ContainsKey(equipType) == false)
		{
			return false;
		}
		if(dicEquipInvenItem[equipType] == null)
		{
			return false;
		}
	
		BF2TableElementEquip localTabledata = BF2Table.shared.GetElement_EQUIP(dicEquipInvenItem[equipType].GetID());
		if(localTabledata == null || localTabledata.ItemInfo == null)
		{
			return false;
		}
		// Non-spendable equipment is never consumed but still counts as a successful use.
		if(localTabledata.ItemInfo.IsSpendAble == false)
		{
			return true;
		}

		// Holds the remaining count, or -1 when UseCount refused.
		int result = UseItemCount(dicEquipInvenItem[equipType], equipType);
		// 휴먼! 밥이 없을 시 자동 장착!
		if(result == 0 && equipType == enTABLE_EQUIP_SUB.FOOD_USER)
		{
			// The FOOD_USER stack just ran out, so it is unequipped and the first FOOD_USER cell
			// with stock in the unlocked tabs is equipped. The UI gets both the new and the old
			// cell. False means no food is left.
			UserInvenItem beforeEquipInvenItem = dicEquipInvenItem[equipType];
			SetUnEquipedInventoryItem(equipType);

			BF2TableElementEquip den = null;
			int currentTab = GetCurrentTabCount();
			for(int t=0; t<currentTab; ++t)
			{
				for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
				{
					den = BF2Table.shared.GetElement_EQUIP(invenItemTabs[t,s].id);
					if(den == null)
					{
						continue;
					}
					if(equipType == den.GetEquipSub())
					{
						if(invenItemTabs[t,s].Count > 0)
						{
							SetEquipedInventoryItem(equipType, invenItemTabs[t,s]);
							//
							if(GUIInventory_Tabs.shared != null)
							{
								GUIInventory_Tabs.shared.RefreshEquipInventoryItemImage(true, dicEquipInvenItem[equipType], equipType, beforeEquipInvenItem);
							}
							return true;
						}
					}
				}
			}
			// 밥 없음!
			return false;
		}
		
		if(result == -1)
		{
			return false;
		}
		
		//
		if(GUIInventory_Tabs.shared != null)
		{
			GUIInventory_Tabs.shared.RefreshEquipInventoryItemImage(dicEquipInvenItem[equipType]);
		}
		// A non-food stack that reached 0 stays equipped here; only emptyMinIndex is refreshed.
		if(result == 0)
		{
			emptyMinIndex = GetInventoryEmptyMinIndex();
		}
		return true;
	}
	//-----------------------------------------------------------------
	public void UnEquipedInventoryItems()
	{
		// Unequips every equipped spendable item and marks it unsynced. The loop walks a copied
		// list of pairs so the dictionary can be assigned while iterating.
		BF2TableElement localTabledata = null;

		// Unequip
		foreach(KeyValuePair<enTABLE_EQUIP_SUB, UserInvenItem> equipItem in new List<KeyValuePair<enTABLE_EQUIP_SUB, UserInvenItem>>(dicEquipInvenItem))
		{
			UserInvenItem invenitem = equipItem.Value;
			if(invenitem == null)
			{
				continue;
			}
			localTabledata = invenitem.GetTable();
			if(localTabledata != null)
			{
				if(localTabledata.ItemInfo != null)
				{
					if(localTabledata.ItemInfo.IsSpendAble == true)
					{
						dicEquipInvenItem[equipItem.Key] = null;
						dicEquipInvenItemSyncInfo[equipItem.Key] = false;
					}
				}
			}
		}
		SaveToLocal();
	}

	//-----------------------------------------------------------------
	//
	// Local Data Save & Load
	//
	//-----------------------------------------------------------------
	public bool Save(BinaryWriter binaryWriter)
	{
		// Write order: version 101, modified time, account check, Joe, Ariel and Brendan flags,
		// equip count with per-entry key, presence flag, realTab and realSlot, and sync flag, then
		// the three tab flags, activateEquipHumanFood, the slot total with each cell's data and
		// sync info, the map pairs, and bLoadInvenFromServer. Load reads the same order, so any
		// change has to be mirrored there.
		int data_version_number = 101;
		binaryWriter.Write(data_version_number);

		// Time File.
		BF2FilePath.SaveModifiedTime(binaryWriter);
		AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);

		binaryWriter.Write(buyCharJoe);
		binaryWriter.Write(buyCharAriel);
		binaryWriter.Write(buyCharBrendan);

		// After InitInventoryInfo this equals the number of enTABLE_EQUIP_SUB values, because
		// every key is present.
		int equipCount = dicEquipInvenItem.Count;
		binaryWriter.Write(equipCount);
		foreach(KeyValuePair<enTABLE_EQUIP_SUB, UserInvenItem> equipItem in dicEquipInvenItem)
		{
			binaryWriter.Write((int)equipItem.Key);
			bool bWriteData = equipItem.Value != null ? true : false;
			binaryWriter.Write(bWriteData);
			// Equipped items are stored by grid position, not by id; Load links them to whatever
			// cell sits at that position.
			if(bWriteData)
			{
				binaryWriter.Write(equipItem.Value.realTab);
				binaryWriter.Write(equipItem.Value.realSlot);
			}
			//
			binaryWriter.Write(dicEquipInvenItemSyncInfo[equipItem.Key]);
		}

		//
		binaryWriter.Write(buyTab2);
		binaryWriter.Write(buyTab3);
		binaryWriter.Write(buyTab4);

		binaryWriter.Write(activateEquipHumanFood);

		int totalSlot = (int)INVENTORY_TAB._END * (int)INVENTORY_SLOT._END;
		binaryWriter.Write(totalSlot);
		// foreach over a 2D array walks row by row: tab 0 slots 0 to 11 first, which matches
		// Load's nested loops.
		foreach(UserInvenItem invenItem in invenItemTabs)
		{
			invenItem.Save(binaryWriter);
			invenItem.SaveSyncInfo(binaryWriter);
		}

		//
		int localMapCount = dicLocalMaps.Count;
		binaryWriter.Write(localMapCount);
		foreach(KeyValuePair<uint, bool> map in dicLocalMaps)
		{
			binaryWriter.Write(map.Key);
			binaryWriter.Write(map.Value);
		}
		//
		binaryWriter.Write(bLoadInvenFromServer);
		
		return true;
	}
	//-----------------------------------------------------------------
	public bool Load(SEBinaryReader binaryReader)
	{
		int data_version_number = binaryReader.ReadInt32();
		// Files below version 101 are rejected; higher numbers are read with this same layout.
		if(data_version_number < 101)
		{
			return false;
		}

		// Time File.
		if( BF2FilePath.LoadModifiedTime(binaryReader) == false)
		{
			return false;
		}

		//-------------------------------------------------
		if( AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader) == false)
		{
			return false; // Quite
		}
		//

		buyCharJoe = binaryReader.ReadBoolean();
		buyCharAriel = binaryReader.ReadBoolean();
		buyCharBrendan = binaryReader.ReadBoolean();

		int equipCount = binaryReader.ReadInt32();
		for(int i=0; i<equipCount; ++i)
		{
			enTABLE_EQUIP_SUB tableEquipSubType = (enTABLE_EQUIP_SUB)binaryReader.ReadInt32();
			bool bCheck = binaryReader.ReadBoolean();

			if(bCheck)
			{
				int tab = (int)binaryReader.ReadInt32();
				int slot = (int)binaryReader.ReadInt32();

				// Equips are linked to cells before those cells' data is read below. This works
				// because the cell objects stay the same and only their contents are loaded.
				if(dicEquipInvenItem.ContainsKey(tableEquipSubType))
				{
					dicEquipInvenItem[tableEquipSubType] = invenItemTabs[tab, slot];
				}
			}
			// Assigned through the indexer, so a key read from the file is added if it is missing
			// rather than throwing.
			dicEquipInvenItemSyncInfo[tableEquipSubType] = binaryReader.ReadBoolean();
		}

		//
		buyTab2 = binaryReader.ReadBoolean();
		buyTab3 = binaryReader.ReadBoolean();
		buyTab4 = binaryReader.ReadBoolean();

		activateEquipHumanFood = binaryReader.ReadBoolean();

		int totalSlot = (int)binaryReader.ReadInt32();
		// The tab count comes from the stored total: 48 / 12 = 4.
		int tabCount = totalSlot/(int)INVENTORY_SLOT._END;
		int slotCount = (int)INVENTORY_SLOT._END;
		for(int t=0; t<tabCount; ++t)
		{
			for(int s=0; s<slotCount; ++s)
			{
				invenItemTabs[t,s].Load(binaryReader);
				invenItemTabs[t,s].LoadSyncInfo(binaryReader);
				// realTab and realSlot are taken from the loop position after the cell's own Load.
				invenItemTabs[t,s].realTab = t;
				invenItemTabs[t,s].realSlot = s;
			}
		}
		//
		int localMapCount = (int)binaryReader.ReadInt32();
		uint id = 0;
		bool buy = false;
		for(int i=0; i<localMapCount; ++i)
		{
			id = binaryReader.ReadUInt32();
			buy = binaryReader.ReadBoolean();
			// Add throws on an id already present, so Load expects dicLocalMaps to be empty, as
			// InitInventoryInfo leaves it.
			dicLocalMaps.Add(id, buy);
		}
		bLoadInvenFromServer = binaryReader.ReadBoolean();

		return true;
	}
	public void SaveToLocal()
	{
		// Only marks the data dirty; FixedUpdate performs the write through SaveToLocal_Real.
		bNeedSaveToLocal = true;
	}

	public void SaveToLocal_Real()
	{
		// With no account type, nothing is written and the flag stays set, so FixedUpdate tries
		// again every step until an account exists.
		if(AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
		{
			return;
		}

		// Cleared before writing, so a failed write is logged and not retried until the next
		// change.
		bNeedSaveToLocal = false;
		if(Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserInventoryInfoPath(AccountInfo.shared.GetAccountFileID())))
		{
			Debug.Log("UserInventoryInfo Write Scuccess");
		}
		else
		{
			Debug.LogError("UserInventoryInfo Write Failed!");
		}
	}
	//-----------------------------------------------------------------
	public bool LoadFromLocal()
	{
		bool result = false;
		
		string fullpath = BF2FilePath.GetUserInventoryInfoPath(AccountInfo.shared.GetAccountFileID());
		if(File.Exists(fullpath))
		{
			SEBinaryReader binaryReader;
			if(Cryptography.DecryptFile(out binaryReader, fullpath))
			{
				if(Load(binaryReader))
				{
					Debug.Log("UserInventoryInfo LoadFromLocal Success");
					//
					result = true;
				}
				// The reader is closed only when decryption succeeded, whether or not Load
				// accepted the data.
				binaryReader.Close();	
			}
			else
			{
				Debug.LogError("UserInventoryInfo LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not UserInventoryInfo");
		}

		// Any failure, a missing file included, makes the next successful LOGIN rebuild from the
		// server.
		if(result == false)
		{
			bLoadInvenFromServer = false;
		}
		return result;
	}
	//-----------------------------------------------------------------
	//
	// Utility
	//
	//-----------------------------------------------------------------
	//
	void FixedUpdate()
	{
		// Server-driven reloads wait while the waiting-response overlay is showing; the save check
		// below runs every step regardless.
		if(GUIGlobalWaitingServerResponse.Shared().IsHide() == true)
		{
			if(NOTIFY_INVENTORY_UPDATED == true)
			{
				NOTIFY_INVENTORY_UPDATED = false;
				LoadInvenFromServer();

				// A tournament purchase flagged by the world-map panel is entered only after the
				// inventory reload.
				if(GUIWorldMapSelectDetail.shared != null && GUIWorldMapSelectDetail.shared.bBuyedTournament)
				{
					GUIWorldMapSelectDetail.shared.bBuyedTournament = false;
					GUIWorldMapSelectDetail.shared.EnterTournament();
				}
			}
			if(NOTIFY_STAGE_UPDATED == true)
			{
				NOTIFY_STAGE_UPDATED = false;
				LoadMapFromServer();
			}
		}

		if(bNeedSaveToLocal == true)
		{
			SaveToLocal_Real();
		}
	}
	// 로컬에 저장된 유저 정보의 동기화 및 저장하기.
	//-----------------------------------------------------------------
	void LoadCharacterFromServer()
	{
		Debug.Log("UserInventoryInfo - LoadCharacterFromServer");

		// warehouse
		if(BFProxyServer.shared.Server.Me == null)
		{
			return;
		}

		// All three flags are cleared and rebuilt from ChrCodePlayers, so a character the server
		// does not list is dropped locally.
		buyCharJoe = false;
		buyCharAriel = false;
		buyCharBrendan = false;

		foreach(uint angler in BFProxyServer.shared.Server.Me.ChrCodePlayers)
		{
			if(angler == UserInventoryItemID.CHAR_JOE)
			{
				buyCharJoe = true;
			}
			else if(angler == UserInventoryItemID.CHAR_ARIEL)
			{
				buyCharAriel = true;
			}
			else if(angler == UserInventoryItemID.CHAR_BRENDAN)
			{
				buyCharBrendan = true;
			}
		}

		SaveToLocal();
		
		//
		if(GUIWorldMapSelectDetail.shared != null)
		{
			GUIWorldMapSelectDetail.shared.UpdateCharacters();
		}
		if(GUIWorldMapQuickMatch.shared != null)
		{
			GUIWorldMapQuickMatch.shared.UpdateCharacters();
		}
	}
	//-----------------------------------------------------------------
	void LoadMapFromServer()
	{
		Debug.Log("UserInventoryInfo - LoadMapFromServer");
		if(BFProxyServer.shared.Server.StageBox == null)
		{
			return;
		}
		
		//
		dicLocalMaps.Clear();
		
		foreach(Stage box in BFProxyServer.shared.Server.StageBox.Stages.Values)
		{
			//현재 아이템 박스에 있다면 구매한 맵. 즉 true;
			if(dicLocalMaps.ContainsKey(box.MapCode) == false)
			{
				dicLocalMaps.Add(box.MapCode, true);
			}
		}
		
		SaveToLocal();
	}

	//-----------------------------------------------------------------
	public static bool ConvertEquipSubTypeToServerItemSlotType(enTABLE_EQUIP_SUB nEquipSubType, out ITEM_SLOT_ID itemSlotID)
	{
		// Unlisted sub-types return false with STAMINA in the out value, and callers in this class
		// skip the request when false comes back.
		if(nEquipSubType == enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE)
		{
			itemSlotID = ITEM_SLOT_ID.ROD;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.EQUIP_FLOAT)
		{
			itemSlotID = ITEM_SLOT_ID.FLOAT;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.EQUIP_REEL)
		{
			itemSlotID = ITEM_SLOT_ID.REEL;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.EQUIP_LURE)
		{
			itemSlotID = ITEM_SLOT_ID.BAIT;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE)
		{
			itemSlotID = ITEM_SLOT_ID.LINE;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.FOOD_USER)
		{
			itemSlotID = ITEM_SLOT_ID.STAMINA;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.MEMBERS)
		{
			itemSlotID = ITEM_SLOT_ID.CHARACTER;
			return true;
		}
		if(nEquipSubType == enTABLE_EQUIP_SUB.CHARM_WOOD)
		{
			itemSlotID = ITEM_SLOT_ID.CHARM;
			return true;
		}
		itemSlotID = ITEM_SLOT_ID.STAMINA;
		return false;
	}
	//-----------------------------------------------------------------
	// 네트워크의 유저 정보에 따른 인벤토리 동기화.
	void LoadInvenFromServer()
	{
		Debug.Log("UserInventoryInfo - LoadInvenFromServer");
		if(BFProxyServer.shared.Server.Me == null)
		{
			return;
		}

		//
		int currentTab = 1;
		if(buyTab2)
			++currentTab;
		if(buyTab3)
			++currentTab;
		if(buyTab4)
			++currentTab;

		// currentTab is the unlocked tab count from before the reset, used later to switch the UI
		// to a new tab. InitInventoryInfo also snapshots locally changed equips into
		// listEquipInfoForSync before wiping them.
		InitInventoryInfo();
		
		//
		//
		foreach(KeyValuePair<byte, Inventory> tab in BFProxyServer.shared.Server.Me.Inventories)
		{
			byte tabIndex = tab.Key;
			// Tab or slot keys beyond the 4×12 grid are ignored.
			if(tabIndex >= (int)INVENTORY_TAB._END)
			{
				continue;
			}

			Inventory tabInfo = tab.Value;

			// Tab 0 has no flag, since it is always usable.
			if(tabIndex == 1)
			{
				buyTab2 = tabInfo.IsUnlock;
			}
			else if(tabIndex == 2)
			{
				buyTab3 = tabInfo.IsUnlock;
			}
			else if(tabIndex == 3)
			{
				buyTab4 = tabInfo.IsUnlock;
			}
    		
			foreach(KeyValuePair<byte, InventorySlot> slot in tabInfo.Slots)
			{
				byte slotIndex = slot.Key;
				if(slotIndex >= (int)INVENTORY_SLOT._END)
				{
					continue;
				}
			
				InventorySlot invenSlot = slot.Value;
				// 인벤토리 슬롯 정보를 저장.
				invenItemTabs[tabIndex, slotIndex].Set(invenSlot.ItemCode, invenSlot.Quantity, tabIndex, slotIndex);
				invenItemTabs[tabIndex, slotIndex].InitSyncInfo(tabIndex, slotIndex);

				// 장착 정보도 바로 저장.
				if(invenSlot.IsActivated || invenSlot.IsEquipped)
				{
					// Cells that the server reports as activated or equipped become local equips;
					// the sync flags this clears are all set true after the loop.
					BF2TableElementEquip localTabledata = BF2Table.shared.GetElement_EQUIP(invenSlot.ItemCode);
					if(localTabledata != null)
					{
						SetEquipedInventoryItem(localTabledata.GetEquipSub(), invenItemTabs[tabIndex, slotIndex]);
					}
				}
				//
				if(listLastGainFoodItem.Count <= 0)
				{
					continue;
				}
				
				// A gained food code found in a server slot is queued as an equip request for that
				// slot, and break keeps one entry per slot.
				foreach(uint itemCode in listLastGainFoodItem)
				{
					if(itemCode == invenSlot.ItemCode)
					{
						LocalEquipInfoForSync localInfo = new LocalEquipInfoForSync();
						localInfo.nEquipSubType = enTABLE_EQUIP_SUB.FOOD_USER;
						localInfo.id = invenSlot.ItemCode;
						localInfo.tab = tabIndex;
						localInfo.slot = slotIndex;
						listEquipInfoForSync.Add(localInfo);
						break;
					}
				}
			}
		}
		listLastGainFoodItem.Clear();

		//
		if(GUIInventory_Tabs.shared != null)
		{
			// tab
			GUIInventory_Tabs.shared.RefreshTabBtn();

			int maxTab = 1;
			if(buyTab2)
				++maxTab;
			if(buyTab3)
				++maxTab;
			if(buyTab4)
				++maxTab;

			// If the reload unlocked more tabs than before, for example 1 to 2, the UI jumps to
			// the last one, index 1; otherwise SetActiveTab runs without an index.
			if(currentTab < maxTab)
			{
				GUIInventory_Tabs.shared.SetActiveTab(maxTab-1);
			}
			else
			{
				GUIInventory_Tabs.shared.SetActiveTab();
			}
		}

		//
		if(GUIInventory_Character.shared != null)
		{
			GUIInventory_Character.shared.RefreshAll();
		}

		// Sync OK
		foreach(enTABLE_EQUIP_SUB enEquipSubType in dicEquipInvenItem.Keys)
		{
			// The equips now come from the server, so every sub-type is marked synced; this must
			// follow the loop, whose SetEquipedInventoryItem calls cleared the flags.
			dicEquipInvenItemSyncInfo[enEquipSubType] = true;
		}

		LoadCharacterFromServer();
		LoadMapFromServer();
		bLoadInvenFromServer = true;

		SaveToLocal();

		// Each EQUIP_ITEM reply decrements this counter.
		requestSend_Equip_Count = 0;

		// 장착정보에 대한 데이터 동기화 필요 경우가 있는데 이경우 장착정보를 동기화.
		if(BFProxyServer.shared.Server.IsLogin == true) // 로그인 중이면 
		{
			foreach(LocalEquipInfoForSync syncInfo in listEquipInfoForSync)
			{
				// 비 장착 중인 경우
				if(syncInfo.id == 0)
				{
					// [장비 -> 로컬 장비 없음]
					if(dicEquipInvenItem[syncInfo.nEquipSubType] != null)
					{
						// The snapshot says unequipped but the server has an equip, so an unequip
						// is sent for the server-side cell.
						UserInvenItem beforeEquipInvenItem = dicEquipInvenItem[syncInfo.nEquipSubType];

						ITEM_SLOT_ID itemSlotID;
						if(ConvertEquipSubTypeToServerItemSlotType(BF2TableElement.GetEquipSub(beforeEquipInvenItem.id), out itemSlotID) == true)
						{
							GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.EQUIP_ITEM);
							BFProxyServer.shared.Server.EquipItem(false, itemSlotID, (byte)beforeEquipInvenItem.realTab, (byte)beforeEquipInvenItem.realSlot);
							requestSend_Equip_Count = requestSend_Equip_Count + 1;

							Debug.Log("UnEquipped : Tab = "+beforeEquipInvenItem.realTab+" , Slot = "+beforeEquipInvenItem.realSlot);
						}
					}
				}
				else // 장착 중인 경우
				{
					if(dicEquipInvenItem[syncInfo.nEquipSubType] == null) // 로컬 정보가 없는 경우, 장비 -> 로컬
					{
						ITEM_SLOT_ID itemSlotID;
						// The snapshot has an equip but the server has none. The saved cell is
						// re-equipped only if it still holds the same id after the reload.
						if(invenItemTabs[syncInfo.tab, syncInfo.slot].id == syncInfo.id) // 저장된 정보를 바탕으로 진행하기에 예외 처리.
						{
							if(ConvertEquipSubTypeToServerItemSlotType(BF2TableElement.GetEquipSub(syncInfo.id), out itemSlotID) == true)
							{
								GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.EQUIP_ITEM);
								BFProxyServer.shared.Server.EquipItem(true, itemSlotID, (byte)syncInfo.tab, (byte)syncInfo.slot);
								requestSend_Equip_Count = requestSend_Equip_Count + 1;
								
								Debug.Log("Equipped : Tab = "+syncInfo.tab+" , Slot = "+syncInfo.slot);
							}
						}
					}
					else if(syncInfo.tab != dicEquipInvenItem[syncInfo.nEquipSubType].realTab || syncInfo.slot != dicEquipInvenItem[syncInfo.nEquipSubType].realSlot) // 장착 정보가 다른 경우, 서버와 교환.
					{
						// Both sides have an equip, at different cells: the server's cell is
						// unequipped, then the snapshot's cell is equipped. dicEquipInvenItem
						// itself is not changed here.
						UserInvenItem beforeEquipInvenItem = dicEquipInvenItem[syncInfo.nEquipSubType];
						uint id = beforeEquipInvenItem.id;

						ITEM_SLOT_ID itemSlotID;
						if(ConvertEquipSubTypeToServerItemSlotType(BF2TableElement.GetEquipSub(id), out itemSlotID) == true)
						{
							// EquipItem을 호출하면 기존 장착정보를 장착 해제하고 새로운 장착 정보를 갱신한다.
							GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.EQUIP_ITEM);
							BFProxyServer.shared.Server.EquipItem(false, itemSlotID, (byte)beforeEquipInvenItem.realTab, (byte)beforeEquipInvenItem.realSlot);
							requestSend_Equip_Count = requestSend_Equip_Count + 1;
							
							Debug.Log("UnEquipped : Tab = "+beforeEquipInvenItem.realTab+" , Slot = "+beforeEquipInvenItem.realSlot);
						}
						
						id = syncInfo.id;
						if(ConvertEquipSubTypeToServerItemSlotType(BF2TableElement.GetEquipSub(id), out itemSlotID) == true)
						{
							
							GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.EQUIP_ITEM);
							//
							BFProxyServer.shared.Server.EquipItem(true, itemSlotID, (byte)syncInfo.tab, (byte)syncInfo.slot);
							
							requestSend_Equip_Count = requestSend_Equip_Count + 1;
							
							Debug.Log("Equipped : Tab = "+syncInfo.tab+" , Slot = "+syncInfo.slot);
						}
					}
				}
			}

		} // IsLogin.
	}
	//-----------------------------------------------------------------
	//
	int requestSend_Equip_Count;
	//
	System.Action<bool>			actionResult;
	int requestSend_UseItem_Count;
	//
	public void SyncToServer(System.Action<bool> actionResult_)
	{
		// Stored in a field, so a second call before replies arrive replaces the earlier callback.
		actionResult = actionResult_;
		RequestIfLogin(requestSend_ItemUse);
	}
	//-----------------------------------------------------------------
	bool requestSend_ItemUse(bool bConnect)
	{
		// Every cell in all four tabs with a pending usedCountForSync sends one UseItem, cast to a
		// byte, and is zeroed right away, before any reply arrives.
		requestSend_UseItem_Count = 0;
		
		if(bConnect == true)
		{
			for(int t=0; t<(int)INVENTORY_TAB._END; ++t)
			{
				for(int s=0; s<(int)INVENTORY_SLOT._END; ++s)
				{
					if(invenItemTabs[t, s].usedCountForSync > 0)
					{
						++requestSend_UseItem_Count;
						GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.USE_ITEM);
						BFProxyServer.shared.Server.UseItem((byte)t, (byte)s, (byte)invenItemTabs[t, s].usedCountForSync);
						invenItemTabs[t, s].usedCountForSync = 0;
					}
				}
			}
			SaveToLocal();

			// With nothing to send, the inventory is reloaded at once and success is reported.
			// Otherwise true is returned and the callback fires when the last USE_ITEM reply comes
			// in.
			if(requestSend_UseItem_Count == 0)
			{
				// 서버로 보낼 정보가 없음, 인벤 동기화!
				LoadInvenFromServer();
				if(actionResult != null)
				{
					actionResult(true);
				}
			}
			else
			{				
				return true;
			}
		}
		else
		{
			// No connection: the callback gets false and the pending counts stay queued.
			if(actionResult != null)
			{
				actionResult(false);
			}
		}
		return false;
	}

	public void ProvideItemForRegisterUser_OfflineMode()
	{
		BF2TableElementData tableElement = null;

		// The reward row is chosen by store and paid flag. Any other store leaves tableElement
		// null, and only the three saves run.
		if(BF2Global.serviceMarket == enSERVICE_MARKET.CAFEBAZAAR)
		{
			if(BF2Global.shared.isPaidVersion())
			{
				tableElement = BF2Table.shared.GetElement_DATA(603011010);
			}
			else
			{
				tableElement = BF2Table.shared.GetElement_DATA(603011020);
			}
		}
		else if(BF2Global.serviceMarket == enSERVICE_MARKET.APPSTORE)
		{
			if(BF2Global.shared.isPaidVersion())
			{
				tableElement = BF2Table.shared.GetElement_DATA(603012010);
			}
			else
			{
				tableElement = BF2Table.shared.GetElement_DATA(603012020);
			}
		}
		else if(BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE)
		{
			if(BF2Global.shared.isPaidVersion())
			{
				tableElement = BF2Table.shared.GetElement_DATA(603013010);
			}
			else
			{
				tableElement = BF2Table.shared.GetElement_DATA(603013020);
			}
		}

		if(tableElement!=null)
		{
			List<TableElementDataItemGain> itemGains = new List<TableElementDataItemGain>();
			foreach(TableElementDataItemGain item_gain in tableElement.datas)
			{
				if(item_gain==null)
					continue;
				
				itemGains.Add(item_gain);
			}
			// Sorting by item code fixes the order in which items land in tab 0.
			itemGains.Sort(TableElementDataItemGain.SortItemCode);

			int slotIndex = 0;
			foreach(TableElementDataItemGain item_gain in itemGains)
			{
				// Only the first id and count pair of each entry is used.
				if(item_gain.itemID[0] > 0 && item_gain.count[0] > 0) // 아이템 획득 처리.
				{
					if(item_gain.itemID[0] == 1000000) // coin
					{
						UserProfileInfo.shared.coin += item_gain.count[0];
					}
					else if(BF2Table.shared.GetElement(item_gain.itemID[0]) == null)
					{
						continue;
					}
					else
					{
						// The tab item and ASSISTANT items are skipped, and maps and characters
						// only set ownership flags.
						if(item_gain.itemID[0] == 509000020) // tab
						{
							continue;
						}
						else if(BF2TableElement.GetEquipSub(item_gain.itemID[0]) == enTABLE_EQUIP_SUB.ASSISTANT)
						{
							continue;
						}
						else if(BF2TableElement.GetEquipSub(item_gain.itemID[0]) == enTABLE_EQUIP_SUB.LOCAL_MAP)
						{
							if(dicLocalMaps.ContainsKey(item_gain.itemID[0]) == false)
							{
								dicLocalMaps.Add(item_gain.itemID[0], true);
							}

							dicLocalMaps[item_gain.itemID[0]] = true;
						}
						else if(BF2TableElement.GetEquipSub(item_gain.itemID[0]) == enTABLE_EQUIP_SUB.MEMBERS)
						{
							if(item_gain.itemID[0] == UserInventoryItemID.CHAR_JOE)
							{
								buyCharJoe = true;
							}
							else if(item_gain.itemID[0] == UserInventoryItemID.CHAR_ARIEL)
							{
								buyCharAriel = true;
							}
							else if(item_gain.itemID[0] == UserInventoryItemID.CHAR_BRENDAN)
							{
								buyCharBrendan = true;
							}						
						}
						else if(BF2TableElement.GetEquipSub(item_gain.itemID[0]) == enTABLE_EQUIP_SUB.FOOD_FISH)
						{
							// Fish food is merged into the aquarium's list by id, with a new entry
							// added when the id is absent.
							AquariumData aquariumData = UserAquariumInfo.Shared().GetAquariumData();
							bool notExist = true;
							for(int i=0;i<aquariumData.listFishFood.Count;i++)
							{
								if(aquariumData.listFishFood[i].id==item_gain.itemID[0])
								{
									notExist = false;
									aquariumData.listFishFood[i].count += item_gain.count[0];
									break;
								}
							}
							if(notExist)
							{
								FishFoodInfo aquariumFoodInfo = new FishFoodInfo();
								aquariumFoodInfo.id = item_gain.itemID[0];
								aquariumFoodInfo.count = item_gain.count[0];
								aquariumData.listFishFood.Add(aquariumFoodInfo);
							}
						}
						else if(BF2Table.shared.GetElement_EQUIP(item_gain.itemID[0]) != null)
						{
							// Item
							invenItemTabs[0, slotIndex].Set(item_gain.itemID[0], item_gain.count[0], 0, slotIndex);
							// Other equipment fills tab 0 from slot 0 upward, one cell per entry,
							// overwriting the cell and not merging duplicates.
							++slotIndex;
						}
					}
				}
			}
		}
		
		UserProfileInfo.shared.SaveToLocal();
		UserAquariumInfo.Shared().SaveToLocal();
		SaveToLocal();
	}
	bool IsInvenAllEmpty()
	{
		// Checks all 48 cells, locked tabs included.
		foreach(UserInvenItem item in invenItemTabs)
		{
			if(item.id != 0)
				return false;
		}
		return true;
	}
	//-----------------------------------------------------------------
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, System.Object param1, System.Object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);
		
		switch(code)
		{
		case NOTIFY_EVENT_CODE.LOGIN:
			if(retCode==(uint)ERR_CODE.ERR_SUCCESS)
			{
				// 로그인 성공에 따른 인벤토리 갱신.
				if(bLoadInvenFromServer == false || IsInvenAllEmpty())
				{
					// After login, the grid is rebuilt only when the local data was not itself
					// built from the server, or holds nothing at all.
					LoadInvenFromServer();
				}
			}
			break;

		case NOTIFY_EVENT_CODE.MOVE_ITEM:
			//
			if(bWaitingResponse == false)
			{
				break;
			}
			
			// bWaitingResponse comes from BFPacketHandler; replies that arrive while it is false
			// are ignored.
			bWaitingResponse = false;//STOP
			if(retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				bool isEquipSrc = false;
				enTABLE_EQUIP_SUB equipTypeSrc = enTABLE_EQUIP_SUB.ASSISTANT;
				bool isEquipDest = false;
				enTABLE_EQUIP_SUB equipTypeDest = enTABLE_EQUIP_SUB.ASSISTANT;

				// Finds which equip sub-types point at the source and destination cells of the
				// move.
				foreach(KeyValuePair<enTABLE_EQUIP_SUB, UserInvenItem> equipItem in dicEquipInvenItem)
				{
					if(equipItem.Value == null)
					{
						continue;
					}
					
					// Src Slot
					if(equipItem.Value.realSlot == request_moveItem_srcSlot && equipItem.Value.realTab == request_moveItem_srcTab)
					{
						isEquipSrc = true;
						equipTypeSrc = equipItem.Key;
					}
					// Dest Slot
					if(equipItem.Value.realSlot == request_moveItem_destSlot && equipItem.Value.realTab == request_moveItem_destTab)
					{
						isEquipDest = true;
						equipTypeDest = equipItem.Key;
					}
				}
				//
				if(isEquipSrc == true || isEquipDest == true)
				{
					// Only the ids are swapped, and counts stay put. Equip entries follow their
					// item: a rod equipped at [0,2] moved to [1,5] swaps ids, and its entry then
					// refers to cell [1,5].
					UserInvenItem srcInfo = invenItemTabs[(int)request_moveItem_srcTab, (int)request_moveItem_srcSlot];
					UserInvenItem destInfo = invenItemTabs[(int)request_moveItem_destTab, (int)request_moveItem_destSlot];

					// 실제 ID만 Swap
					BF2Math.Swap<uint>(ref srcInfo.id, ref destInfo.id);
					
					if(isEquipSrc == true)
					{
						dicEquipInvenItem[equipTypeSrc] = destInfo;
					}
					if(isEquipDest == true)
					{
						dicEquipInvenItem[equipTypeDest] = srcInfo;
					}
				}


			}
			break;

		case NOTIFY_EVENT_CODE.EQUIP_ITEM:
			// Decremented for every reply, whatever its retCode.
			--requestSend_Equip_Count;
			break;

		case NOTIFY_EVENT_CODE.USE_ITEM:
			//
			if(bWaitingResponse == false)
			{
				break;
			}
			//

			requestSend_UseItem_Count = requestSend_UseItem_Count - 1;
			// Only the last outstanding reply ends the wait, schedules a reload through
			// FixedUpdate and reports true; retCode is not checked.
			if(requestSend_UseItem_Count <= 0)
			{
				bWaitingResponse = false;//STOP
				NOTIFY_INVENTORY_UPDATED = true;
				if(actionResult != null)
				{
					actionResult(true);
				}
			}
			break;

		case NOTIFY_EVENT_CODE.NOTIFY_INVENTORY_SLOT_UPDATED:
			if(retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				NOTIFY_INVENTORY_UPDATED = true;
			}
			break;
			
		case NOTIFY_EVENT_CODE.NOTIFY_INVENTORY_UPDATED:
			if(retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				NOTIFY_INVENTORY_UPDATED = true;
			}
			break;
			
		case NOTIFY_EVENT_CODE.NOTIFY_CHARACTER_UPDATED:
			if(retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				LoadCharacterFromServer();
			}
			break;

		case NOTIFY_EVENT_CODE.NOTIFY_STAGE_UPDATED:
			if(retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				// Reloads maps at once, while GET_STAGE_INFO defers the reload to FixedUpdate.
				LoadMapFromServer();
			}
			break;

		case NOTIFY_EVENT_CODE.GET_STAGE_INFO:
			if(retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				NOTIFY_STAGE_UPDATED = true;
			}
			break;

		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			//
			if(bWaitingResponse == true && requestSend_UseItem_Count > 0)
			{
				// A disconnect during a flush reports false, though each usedCountForSync was
				// zeroed when its request was sent.
				requestSend_UseItem_Count = 0;
				if(actionResult != null)
				{
					actionResult(false);
				}
			}
			
			bWaitingResponse = false;//STOP
			break;
			
		}//switch.
		
	}//event.
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the static reference so code does not reach a destroyed instance.
		shared = null;
	}
}
