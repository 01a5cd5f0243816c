/*
 * Drives the inventory window's tab strip and item slots. It builds one sprite per tab and keeps a
 * single GUIInventory_Tab for the tab on screen, then turns touch begin, move and end events into
 * selecting, dragging, using, moving, marking and selling items. The constructor sets the static
 * shared instance and registers the three touch handlers with InputControl at priority -79994, and
 * Clear removes them by that same value. The dragged item (Take_Item), the last touched slot
 * (Selected_Item), the selection marker, the equip markers, the use button and the notice text are
 * all static, so static and instance methods share them. Most refresh paths rebuild the visible
 * tab through SetActiveTab, which ends by redrawing the equip markers. Tab purchases and sales go
 * through dialogs whose OK callbacks send packet requests, and the results come back through
 * callbacks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// Character , Inventory Window 의 인벤 슬롯 탭 Control Class.
public class GUIInventory_Tabs  
{
	#region member Variable.  --------------------------
	/// <summary>
	/// Set by the constructor and nulled by Clear. Static members such as IsActiveItemUse,
	/// SetActiveItem and the touch handlers reach instance state through it, so they need a live
	/// instance.
	/// </summary>
	public static GUIInventory_Tabs shared		= null;

	// public
	// 인벤슬롯 아이템 Active시 아이템 Icon크기.
	public static float IconScale				= 0.6f;
	public static float IconTakeScale			= 0.9f;

	// instance.
	private GUIInventory_Tab currentActiveTab	= null;
	
	// static.
    static SpritePlay selectedIcon              = null;  // 인벤슬롯의 선택된 칸 아이콘.
    /// <summary>
    /// One marker per equip sub type, sized to the enum's value count. A null entry means no marker
    /// is shown. Markers are created from sprite frame 16 and are destroyed rather than hidden when
    /// removed.
    /// </summary>
    static SpritePlay[] equipIcons              = new SpritePlay[System.Enum.GetValues(typeof(enTABLE_EQUIP_SUB)).Length];// 장착된 아이템슬롯에 대한 아이콘.
	/// <summary>
	/// Fixed rectangle in left-top screen-rate coordinates. IsMoveTabArea tests the dragged item
	/// against it.
	/// </summary>
	static SERect tabsAreaRect					    ;  // 탭 영역	

	/// <summary>
	/// Destroyed and recreated each time SetActiveItem picks an item that has table info.
	/// </summary>
	static SETextMesh_Play txtItemNotice        = null; // 아이템 설명.
	/// <summary>
	/// Created once in the constructor and afterwards only cleared, never nulled here. GetID() &gt;
	/// 0 is the test used throughout for "a drag is in progress".
	/// </summary>
	public static InventoryItemSlot Take_Item   = null;  // 집은 아이템.
	/// <summary>
	/// Starts as an empty slot object. SetActiveItem then stores the touched slot object itself, so
	/// this refers to a slot of the tab that was on screen at that time.
	/// </summary>
	public static InventoryItemSlot Selected_Item = null;  // 선택된 아이템 Slot
	static SpritePlay useButton					    ;  // 인벤슬롯 아이템 사용버튼.

	/// <summary>
	/// Starts on animation 0. A drop with a dragged item plays animation 1 for exactly one loop.
	/// </summary>
	AnimationPlay sellButton                    = null; //Animation이 존재하기 때문에 Animation Play로 사용한다.
	private List<InventorySpriteTab> listSprInventoryTabs = new List<InventorySpriteTab>();
	/// <summary>
	/// Stays -1 until the constructor's SetActiveTab(0) call. It is an sbyte, so tab indices must
	/// fit in -128..127.
	/// </summary>
	private sbyte currentActiveTabIndex				= -1;  // 선택된 탭 index.
	/// <summary>
	/// Set to the lowest locked tab each time a locked tab is touched or a purchase is retried
	/// after a coin top-up.
	/// </summary>
	private sbyte currentPushingTabIndex				= -1;  // 구매하기로 터치한 탭 index.
	/// <summary>
	/// Written by both sell-OK handlers just before the request is sent, and read when the server
	/// result arrives.
	/// </summary>
	public static bool bSell_RewardCoinItem             = false;  // 아이템 판매 결과 코인 보상받았나.
	#endregion	

	#region constructor.  ---------------------------------
    /// <summary>
    /// Each first-dimension row of invenTabs becomes one tab sprite. Because buyTabs holds four
    /// flags, the row count must not exceed four.
    /// </summary>
    public GUIInventory_Tabs(UserInvenItem[,] invenTabs, bool buyTab2, bool buyTab3, bool buyTab4)
    {
		// Assigned first so that static helpers and touch handlers which go through shared reach
		// this instance.
		shared = this;
		
		// set variables.
        tabsAreaRect.SetRect(545, 104, 843, 152);

        bool[] buyTabs = { true, buyTab2, buyTab3, buyTab4 };

		// Tab i is placed at x = 52 + 74·i, y = -202. For example, tab 0 sits at 52 and tab 3 at
		// 274.
		float PosX = 52.0f;
		float PosY = -202.0f;
		float tabInterval = 74.0f;

        InventorySpriteTab spriteTab = null;
        UserInvenItem[] inventoryItems = new UserInvenItem[invenTabs.GetLength(1)];

        for (int i = 0; i < invenTabs.GetLength(0); i++)
        {
            spriteTab = new InventorySpriteTab();
            // The buy flag goes to SetInit separately. Only tab 0 starts active and every other
            // tab starts as IDX_NOT; the later SetActiveTab(0) call then settles the states.
            spriteTab.SetInit((bool)buyTabs[i], (i == 0) ? INVENTORY_TAB_STATE.IDX_ACTIVE : INVENTORY_TAB_STATE.IDX_NOT);
            spriteTab.spriteTab.SetPosition(new Vector2((i * tabInterval) + PosX, PosY));
            listSprInventoryTabs.Add(spriteTab);
        }

        // These must exist before SetActiveTab runs, because it calls Take_Item.Clear,
        // Take_Item.IsEmpty and Selected_Item.Clear.
        Selected_Item = new InventoryItemSlot();
        Take_Item = new InventoryItemSlot();

        // Created hidden. SetActiveItem shows it only when IsActiveItemUse allows the touched
        // item.
        useButton = GUIHelperClass.CreateButton(GUIInventory.shared.GetPanel(), enGUI_GLOBAL_DIALOG_BTN.YES, 401010070);
        useButton.SetScale(0.5f, 0.5f);
        useButton.SetPosition(66.0f, 202.0f);
        useButton.InActive();
		


        // Must run after useButton and the two slot objects are created. It builds tab 0 and
        // resets the drag state.
        SetActiveTab(0);

        sellButton = AnimationPlay.CreateAnimationPlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + "CHARACTER_INVENTORY.ANI", 0);
        sellButton.SetPosition(400.0f, 194.0f);

		// The priority passed here is the same value Clear passes to DEL_DelegateMethod, so both
		// must change together.
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchTabBegin),new DelegateMethod_TouchMove(TouchMove),new DelegateMethod_TouchEnd(TouchEnd), -79994);//장비 드래그앤 드롭 바닥 드랍 First touch delegate...
    }
	#endregion	
    public sbyte GetCurrentActiveTabIndex()
    {
        return currentActiveTabIndex;
    }
	public List<InventorySpriteTab> GetListSprInventoryTabs(){return listSprInventoryTabs;}

    /// <summary>
    /// The marker is created lazily from sprite frame 15. Hiding destroys it instead of
    /// deactivating it, so the next show creates a fresh sprite at its default position.
    /// </summary>
    public void ShowSelectedIcon(bool show)
    {
        if (show)
        {
            if (GUIInventory_Tabs.selectedIcon == null)
            {
                GUIInventory_Tabs.selectedIcon = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, 15);
            }
            GUIInventory_Tabs.selectedIcon.Active();
        }
        else
        {
            if (GUIInventory_Tabs.selectedIcon != null)
            {
                GUIInventory_Tabs.selectedIcon.Destroy();
                GUIInventory_Tabs.selectedIcon = null;
            }
        }
    }


	/// <summary>
	/// Removes the selection marker and the equip marker for equipType. The marker is found by the
	/// type's position in the enum's declaration order, so the third declared value maps to index
	/// 2.
	/// </summary>
	public void Clear_ActiveCursor_EquipCursor(enTABLE_EQUIP_SUB equipType, int tab, int slot)
	{
		if(GUIInventory_Tabs.selectedIcon != null)
		{
			GUIInventory_Tabs.selectedIcon.Destroy();
			GUIInventory_Tabs.selectedIcon = null;
		}

		int index = 0;
		foreach (enTABLE_EQUIP_SUB equip in System.Enum.GetValues(typeof(enTABLE_EQUIP_SUB)))
		{
			if(equipType == equip)
			{
				if(GUIInventory_Tabs.equipIcons[index] != null)
				{
					GUIInventory_Tabs.equipIcons[index].Destroy();
					GUIInventory_Tabs.equipIcons[index] = null;
				}
				break;//찾았으니까 break한다...
			}
			index++;
		}
    }

    /// <summary>
    /// Any item is usable in a stage scene outside a minigame. Everywhere else, only ids accepted
    /// by bIsOpenItemList are usable. This goes through shared, so it needs a live instance.
    /// </summary>
    static bool IsActiveItemUse(InventoryItemSlot itemSlot)
	{
        if (BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE))
        {
            if (!StageManager.shared.bMinigame)
            {
				return true;
            }
        }

		if(GUIInventory_Tabs.shared.bIsOpenItemList(itemSlot.GetID()))
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Take_Item copies the slot's inventory item even when bIsItem is false, but the icon, marker,
    /// use button, selection and notice are only updated when it is true. TouchTabBegin only calls
    /// this for slots with an id above zero.
    /// </summary>
    public static void SetActiveItem(bool bIsItem, InventoryItemSlot itemSlot,BF2Touch touch)
	{
		Take_Item.Set(itemSlot.invenItem);

        if (bIsItem)
        {
			SetTakeItemPosition(touch);
			// Scales the dragged icon to 0.54 and tints it slightly grey and translucent, so it
			// reads as a copy that follows the finger.
			Take_Item.sprIcon.SetScale (IconScale * IconTakeScale, IconScale * IconTakeScale);
			Take_Item.sprIcon.SetColor (new Color(.8f, .8f, .8f, 0.9f));
			Take_Item.sprIcon.UpdateAnimationRecursively (); 

			if(GUIInventory_Tabs.selectedIcon == null)
			{
				GUIInventory_Tabs.selectedIcon = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, 15);
			}
			GUIInventory_Tabs.selectedIcon.Active();
			// The selection marker sits over the original slot while the dragged copy follows the
			// touch.
			GUIInventory_Tabs.selectedIcon.SetPosition(itemSlot.sprIcon.GetPosition());
			GUIInventory_Tabs.selectedIcon.UpdateAnimationRecursively();

            if (IsActiveItemUse(itemSlot) == true)
            {
                useButton.Active();
            }
            else
            {
                useButton.InActive();
            }

            // Stores the touched slot object by reference. The use button and the throw dialog
            // later act on its inventory item.
            GUIInventory_Tabs.Selected_Item = itemSlot;
            // 테이블에서 Element을 읽어온다.
            BF2TableElement te = BF2Table.shared.GetElement(itemSlot.GetID());
            if (te != null && te.ItemInfo != null)
            {
                                
                // The previous notice is destroyed first, so only one description text exists at a
                // time.
                if (GUIInventory_Tabs.txtItemNotice != null)
                {
                    GUIInventory_Tabs.txtItemNotice.Destroy();
                    GUIInventory_Tabs.txtItemNotice = null;
                }

                GUIInventory_Tabs.txtItemNotice = SETextMesh_Play.CreateTextMeshPlay(GUIInventory.shared.GetPanel(), te.ItemInfo.EleStrInvenExplain);
				// This is called through shared because the current method is static.
				shared.CheckItemNoticeAppendFormat(te , GUIInventory_Tabs.txtItemNotice);
				
                GUIInventory_Tabs.txtItemNotice.SetPosition(new Vector2(18.0f, 74.0f));
                GUIInventory_Tabs.txtItemNotice.UpdateAnimationRecursively();
            }
		}
	}

	/// <summary>
	/// Only equipment of the fishing-line sub type gets extra format values: BreakPointCount and
	/// BreakPointRecover, taken from the GUI_INVENTORY text table. Every other element leaves the
	/// notice text as created.
	/// </summary>
	private void CheckItemNoticeAppendFormat(BF2TableElement table, SETextMesh_Play textMeshPlay) 
	{
		if(table.GetElementType() != TABLE_ELEMENT_TYPE.EQUIP)
		{
			return;
		}

		BF2TableElementEquip  elementEquip = table as BF2TableElementEquip;

		//실이냐
		enTABLE_EQUIP_SUB equipsub = elementEquip.GetEquipSub();
		if( equipsub == enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE)
		{
			//텍스트에 데이터를 Format한다. 
			textMeshPlay.textMesh.SetAppendFormatInTable(TextTable_Index.GUI_INVENTORY , 
			                                                     new object[]   {  elementEquip.BreakPointCount , 
								 											   elementEquip.BreakPointRecover } );
			return;
		}
		else
		{
			return;
		}
	}

    /// <summary>
    /// Unequips the character slot for equipType, removes the selection marker, then removes the
    /// equip marker found at equipType's position in enum declaration order.
    /// </summary>
    public void RemoveEquipItemZeroCount(UserInvenItem equipItem, enTABLE_EQUIP_SUB equipType)
    {
        GUIInventory_Char_Base item = GUIInventory_Character.shared.GetEquipItemTypeFromEnum(equipType);
        if (item != null)
            item.SetUnEquip();

        if (GUIInventory_Tabs.selectedIcon != null)
        {
            GUIInventory_Tabs.selectedIcon.Destroy();
            GUIInventory_Tabs.selectedIcon = null;
        }

        int index = 0;
        foreach (enTABLE_EQUIP_SUB equip in System.Enum.GetValues(typeof(enTABLE_EQUIP_SUB)))
        {
            if (equipType == equip)
				break;
            index++;
        }
        if (GUIInventory_Tabs.equipIcons[index] != null)
        {
            GUIInventory_Tabs.equipIcons[index].Destroy();
            GUIInventory_Tabs.equipIcons[index] = null;
        }
    }


    // 인벤페이지 갱신시. 개수가 0이 되어도,슬롯을 지우지 않는다. 이미지만 지운다.
    public void RefreshInventoryItemImageOnly(UserInvenItem invenItem)
    {
        // Items missing from the table are ignored. When the count has dropped to zero, the
        // character slot is unequipped and the selection marker removed. Otherwise only the slot's
        // count display is refreshed.
        BF2TableElement element = BF2Table.shared.GetElement(invenItem.id);

        if (element == null)
        {
            return;
        }

        // 개수가 0이면 Icon을 지운다.
        if (invenItem.Count == 0)
        {
            //장착되는 장비라면 언장착한다.
            GUIInventory_Char_Base item = GUIInventory_Character.shared.GetEquipItemTypeFromEnum(element.GetEquipSub());
            if (item != null)
                item.SetUnEquip();

            if (GUIInventory_Tabs.selectedIcon != null)
            {
                GUIInventory_Tabs.selectedIcon.Destroy();
                GUIInventory_Tabs.selectedIcon = null;
            }
        }
        else
        {
            // Looks the slot up by realSlot on the tab currently shown, so this relies on the item
            // living in that tab.
            currentActiveTab.GetInventorySlot(invenItem.realSlot).RefreshCount();
        }
    }

    // 장비 착용 요청, 치우기 요청에 대해 인벤 슬롯의 말깅 표시 Sprite의 표시를 갱신한다.
    public void RefreshEquipInventoryItemImage(UserInvenItem equipItem)
    {
        RefreshEquipInventoryItemImage(false, equipItem, enTABLE_EQUIP_SUB.UNKNOWN, null);
    }
    // 장비 착용 요청, 치우기 요청에 대해 인벤 슬롯의 말깅 표시 Sprite의 표시를 갱신한다.
    public void RefreshEquipInventoryItemImage(bool bAutoEquipedInventoryItem, UserInvenItem equipItem, enTABLE_EQUIP_SUB tableEquipSub, UserInvenItem releaseInvenItem)
    {
        // 치우는 경우 치우는 장비를 체크하여 이미지를 지운다.
        if (releaseInvenItem != null)
        {
            // 치우는 장비의 해당 탭 인덱스 구하기.
            int index = 0;
            // The marker index is tableEquipSub's position among the keys of GetEquipInvenItems,
            // in that collection's enumeration order.
            foreach (enTABLE_EQUIP_SUB equip in UserInventoryInfo.shared.GetEquipInvenItems().Keys)
            {
                if (equip == tableEquipSub)
                    break;
                index++;
            }


            //자동 장착일 때는 실제 장착하지 않고 시각적 장착 효과만 표시한다. 
            if (bAutoEquipedInventoryItem)
            {
                // For an automatic equip, the marker is created or reactivated and nothing is
                // unequipped on the character.
                if (GUIInventory_Tabs.equipIcons[index] == null)
                    GUIInventory_Tabs.equipIcons[index] = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, 16);
                
                GUIInventory_Tabs.equipIcons[index].Active();
            }
            else
            {
                // For a real release, the marker is removed and the character's slot for
                // tableEquipSub is unequipped.
                if (GUIInventory_Tabs.equipIcons[index] != null)
                {
                    GUIInventory_Tabs.equipIcons[index].Destroy();
                    GUIInventory_Tabs.equipIcons[index] = null;
                }

                GUIInventory_Char_Base item = GUIInventory_Character.shared.GetEquipItemTypeFromEnum(tableEquipSub);
                if (item != null)
                    item.SetUnEquip();
            }

            if (GUIInventory_Tabs.selectedIcon != null)
            {
                GUIInventory_Tabs.selectedIcon.Destroy();
                GUIInventory_Tabs.selectedIcon = null;
            }
        }
    }

	/// <summary>
	/// Does nothing unless bDeleteItemImage is true. In that case it removes the selection marker
	/// and the item's equip marker, then unequips the matching character slot.
	/// </summary>
	public void RefreshInventoryItemImage(UserInvenItem invenItem, bool bDeleteItemImage)
	{
		if(bDeleteItemImage)
		{
			if(GUIInventory_Tabs.selectedIcon != null)
			{
				GUIInventory_Tabs.selectedIcon.Destroy();
				GUIInventory_Tabs.selectedIcon = null;
			}

			int index = 0;
			BF2TableElement element = BF2Table.shared.GetElement(invenItem.id);
			if (element != null && element.ItemInfo != null)
			{
				// 아이템 테이블에서 아이템의 장비 서브 타입을 가져온다.
				foreach (enTABLE_EQUIP_SUB equip in UserInventoryInfo.shared.GetEquipInvenItems().Keys)
				{
					if(equip == element.GetEquipSub())
						break;
					index++;
				}
				
				if(GUIInventory_Tabs.equipIcons[index] != null)
				{
					GUIInventory_Tabs.equipIcons[index].Destroy();
					GUIInventory_Tabs.equipIcons[index] = null;
				}

                GUIInventory_Char_Base item = GUIInventory_Character.shared.GetEquipItemTypeFromEnum(element.GetEquipSub());
                if (item != null)
                {
                    item.SetUnEquip();
                    // The unequip is also recorded in the stage playing data, keyed by the
                    // character slot's inventory item type.
                    UserStagePlayingData.shared.SetUnEquipItem(item.GetInventoryItemType());
                }
			}
		}
	}

	/// <summary>
	/// Moves the dragged icon to the touch's screen-rate position, but only while a drag with an
	/// icon is active.
	/// </summary>
	public static void SetTakeItemPosition(BF2Touch touch)
	{
		if (Take_Item.GetID() > 0 && Take_Item.sprIcon != null)
		{		
			Vector2	vPos = touch.GetLTScreenPositionRate();
			Take_Item.sprIcon.SetWorldPosition(vPos);
		}
	}

	public static void MoveActiveItem(BF2Touch touch)
	{
		SetTakeItemPosition(touch);
	}
	
	/// <summary>
	/// True only while dragging with an icon and the touch lies inside tabsAreaRect. TouchMove and
	/// TouchEnd use this as the gate before testing the individual tabs.
	/// </summary>
	public static bool IsMoveTabArea(BF2Touch touch)
    {
		if (Take_Item.GetID() > 0 && Take_Item.sprIcon != null)
		{		
			if (tabsAreaRect.PtInRect(touch.GetLTScreenPositionRate()))
			{
				return true;
			}
		}
		
		return false;
	}
    /// <summary>
    /// Returns true when the touch is consumed. The hit tests run in a fixed order: tabs, then the
    /// use button, then the current tab's slots, then the sell button. The first hit wins.
    /// </summary>
    public bool TouchTabBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // While the stage pause window is shown, no inventory touch is taken.
        if (GUIStagePause.shared != null && GUIStagePause.shared.GetbShow())
            return false;

        SERect sprRect;
        for (int i = 0; i < listSprInventoryTabs.Count; i++)
        {
            listSprInventoryTabs[i].spriteTab.GetBoundaryRect(out sprRect);
            if (sprRect.PtInRect(touch.GetLTScreenPositionRate()))
            {
                GUIInventory.shared.PlayButtonSound();
                // Touching any locked tab offers to unlock the lowest locked tab, not necessarily
                // the one touched. For example, with tabs 2 and 3 locked, touching 3 targets 2.
                if (listSprInventoryTabs[i].GetTabState() == INVENTORY_TAB_STATE.IDX_NOT)
                {
                    this.currentPushingTabIndex = this.GetLockedMinTabIndex();
                    if (this.currentPushingTabIndex == -1)
                    {
                        GUIGlobalDialog.Create_Confirm(null).Show(401070040, "nothing tab index...");
                        return false;
                    }

                    // The unlock price is the BuyPrice of element 509000020, formatted into string
                    // 401070040. If that element has no item info, no dialog appears but the touch
                    // is still consumed.
                    BF2TableElement tableCoin = BF2Table.shared.GetElement(509000020);
                    BF2TableElementString strTable = BF2Table.shared.GetElement_STRING(401070040);

                    if (tableCoin != null && tableCoin.ItemInfo != null)
                    {
                        strTable.SetAppendFormatString(0, new object[] { tableCoin.ItemInfo.BuyPrice });

                        GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(this.BuyTabItemOK), null).Show(401070040, strTable.GetString());    //[true][t:InventoryBuyTab, m:Do you want to unlock the additional stage by using %d coin?] 
					}
                }
                else
                {
                    // An unlocked tab is simply switched to. This clears any drag because the
                    // plain SetActiveTab overload is used.
                    SetActiveTab(i);
                }
                return true;
            }
        }


        // The use button acts on Selected_Item's inventory item. A selection without an inventory
        // item falls through to the later tests.
        SERect rect;
        useButton.GetBoundaryRect(out rect);
        if (rect.PtInRect(touch.GetLTScreenPositionRate()) == true)
        {
            if (GUIInventory_Tabs.Selected_Item != null)
            {
                if (GUIInventory_Tabs.Selected_Item.invenItem != null)
                {
                    this.UseInventoryItem(GUIInventory_Tabs.Selected_Item.invenItem);
                    return true;
                }
            }
        }

        // 게임 일시정지 창. ( 취소 나가기 ) 보기 상태.아이템 사용 이외 다이얼로그에서는 리턴. ( 아이템 드래그 삭제 그외 )
        if (GUIStagePause.shared != null && GUIStagePause.shared.GetbShow())
            return false;

        // Only slots with an id and an icon are hit-tested. The first slot hit becomes the
        // selection and the start of a drag.
        for (int i = 0; i < this.currentActiveTab.invenSlots.Length; i++)
        {
            if (currentActiveTab.invenSlots[i].GetID() > 0 && currentActiveTab.invenSlots[i].sprIcon != null)
            {
                currentActiveTab.invenSlots[i].sprIcon.GetBoundaryRect(out rect);
                if (rect.PtInRect(touch.GetLTScreenPositionRate()) == true)
                {
                    GUIInventory.shared.PlayButtonSound();
                    SetActiveItem(currentActiveTab.invenSlots[i].GetID() != 0, currentActiveTab.invenSlots[i], touch);
                    UnityEngine.Debug.Log(i);
                    return true;
                }
            }
        }


        // Touches on the sell button are swallowed here. The actual sale happens when an item is
        // dropped on it in TouchEnd.
        if ( this.sellButton != null && this.sellButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) ) //판매 Animation Rect에 포인터 접근했는가.?
        {
            return true;
		}


        return false;
	}



    /// <summary>
    /// The dragged icon follows every move. While over the tab strip, a locked tab under the finger
    /// cancels the drag, and an unlocked one is opened with the drag kept alive.
    /// </summary>
    public void TouchMove(Vector2 vLTPos, BF2Touch touch)
    {
        MoveActiveItem(touch);

        if (IsMoveTabArea(touch) == true)
        {
            SERect rect;
            int j = 0;
            foreach (InventorySpriteTab spriteTab in GUIInventory_Tabs.shared.GetListSprInventoryTabs())
            {
                spriteTab.spriteTab.GetBoundaryRect(out rect);
                if (rect.PtInRect(touch.GetLTScreenPositionRate()) == true)
                {
                    if (spriteTab.GetTabState() == INVENTORY_TAB_STATE.IDX_NOT)
                    {
                        GUIInventory_Tabs.ClearActiveItem();
                    }
                    else
                    {
                        // Passing true keeps Take_Item and lifts its icon to the top of its
                        // parent's draw list, so it stays visible over the newly built tab.
                        shared.SetActiveTab(j, true);
                    }
                    return;
                }
                j++;
            }
        }
    }

    /// <summary>
    /// A drop is handled by the first match in this order: a slot in the grid, the character's
    /// equip area, the tab strip, then the sell button. Each match jumps to the shared ending.
    /// </summary>
    public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
    {
        SERect rect;
        rect = new SERect();
        bool bIsUsedItem = false;
        bool isSell = false;

        for (int i = 0; i < this.currentActiveTab.invenSlots.Length; i++)
        {
            // The grid has four columns of 72-pixel cells starting at (548, 152). For example,
            // slot 5 is column 1, row 1, so its cell starts at (620, 224).
            rect.Set(548 + (i % 4) * 72, 152 + (i / 4) * 72, 72, 72);
			
            if (rect.PtInRect(touch.GetLTScreenPositionRate()))
            {
                // Dropping back on the item's own slot counts as a tap. Unless the item is
                // equipped on the character, this toggles its active state and redraws the
                // markers.
                if (shared.IsEqualSelectedItem(i))
                {
                    if(GUIInventory_Character.shared.IsEquipItem(currentActiveTab.invenSlots[i]) == false)
                    {
                        bIsUsedItem = UserInventoryInfo.shared.SetActiveInventoryItem(currentActiveTab.invenSlots[i]);
                        shared.SetActiveImageIcons();
                       
						// The marker is replaced by a new sprite at the same position, created
						// after any equip markers that SetActiveImageIcons has just made.
						SpritePlay bckSprPlay = GUIInventory_Tabs.selectedIcon;
						if( bckSprPlay != null)
						{
							GUIInventory_Tabs.selectedIcon = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, 15);
							GUIInventory_Tabs.selectedIcon.SetPosition(bckSprPlay.GetPosition());
							GUIInventory_Tabs.selectedIcon.UpdateAnimationRecursively();
							bckSprPlay.Destroy();
							bckSprPlay = null;
						}
					}
                    GUIInventory_Tabs.ClearActiveItem();//선택 초기화 해준다.
                }
                else
                {
                    // Dropping on another slot asks UserInventoryInfo to gather the item there.
                    // GatheringItem returns false only when there is no dragged inventory item.
                    if (!shared.GatheringItem(i))
                        shared.SwapItem(i);
                    bIsUsedItem = true;
                }
                goto TouchEnd;
            }
        }
		
        // A drop onto the character is handled entirely by EquipItemProcess, and a true result
        // skips the remaining checks.
        if (GUIInventory_Character.shared.EquipItemProcess(GUIInventory_Tabs.Take_Item,touch))
            goto TouchEnd;
		
        if (IsMoveTabArea(touch) == true)
        {
            foreach (InventorySpriteTab spriteTab in GUIInventory_Tabs.shared.GetListSprInventoryTabs())
            {
                spriteTab.spriteTab.GetBoundaryRect(out rect);
                // Tabs are tested against a rectangle around the touch built with 3.0, which is
                // more forgiving than the point test used for the slots.
                if (rect.IntersectionRect(touch.GetLTScreenPositionRateRect(3.0f)))
                {
                    bIsUsedItem = true;
                    // The item goes to the first empty slot of the current tab. Trace: with no
                    // empty slot, emptySlotIndex is -1, so bIsUsedItem becomes false. With slot 4
                    // empty and gathering done, the item is counted as used.
                    int emptySlotIndex = shared.GetEmptyInventoryItemIndex();
                    if (emptySlotIndex == -1 || !shared.GatheringItem(emptySlotIndex))
                    {
                        if (emptySlotIndex > -1)
                        {
                            shared.SwapItem(emptySlotIndex);
                        }
                        else
                        {
                            bIsUsedItem = false;
                        }
                    }


                    goto TouchEnd;
                }
            }
        }

		// 아이템 판매를 처리한다. ( 관련 팝업창은 여기서 처리한다. )
        isSell = this.ProcessSellButtonDrop(touch.GetLTScreenPositionRate());
				
	// isSell is true only when a sell confirmation dialog was opened. In that case Take_Item is
	// kept so InventoryItemSellOK can read it later.
	TouchEnd:

        if (isSell == false)
        {
            GUIInventory_Tabs.ClearActiveItem();
        }

        if (bIsUsedItem)
        {
            GUIInventory.shared.PlayEquipSound();
        }
    }
	/// <summary>
	/// In a stage scene outside a minigame, this applies guide books, equips equipment and charms,
	/// or eats user food. In the world map it spends tournament tickets. Afterwards, any scene
	/// opens box-type items through GUIInvenTreasureOpening.
	/// </summary>
	private void UseInventoryItem(UserInvenItem invenItem)
	{
        if (BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE))
		{
            if (!StageManager.shared.bMinigame)
            {
                BF2TableElementEquip te = invenItem.GetTableEquip();
                if (te != null)
                {
                    if (te.GetEquipSub() == enTABLE_EQUIP_SUB.GUIDE_BOOK)
                    {
                        // The guide book must be the exact element the current stage refers to,
                        // and it can be applied only once per play.
                        if (te == StageManager.shared.tableStage.GetTableGuideBook())
                        {
                            if (UserStagePlayingData.shared.GetPlayingData().bGuideBook)
                            {
                                GUIGlobalDialog.Create_Confirm(null).Show(401060220);	//[true][t:GuideBook, m:It is already applied.]
                            }
                            else
                            {
                                // After one use has been taken, the current tab is rebuilt so the
                                // slot shows the new count before the effect is applied.
                                if (invenItem != null && invenItem.UseCount(true) == true)
                                {
                                    SetActiveTab();
                                    StageInvenItem.shared.ApplyItem(te);
                                }
                            }
                        }
                        else
                        {
                            GUIGlobalDialog.Create_Confirm(null).Show(401060260);	//[true][t:GuideBook, m:You cannot use it on this stage.]
                        }
                    }
                    else if (te.GetKind() == enTABLE_EQUIP_KIND.EQUIP || te.GetKind() == enTABLE_EQUIP_KIND.CHARM)
                    {
                        GUIInventory_Char_Base item = GUIInventory_Character.shared.GetEquipItemType(invenItem.id);
                        if (item != null)
                            item.SetEquip(invenItem);
                    }
                    else if (te.GetEquipSub() == enTABLE_EQUIP_SUB.FOOD_USER)
                    {
                        uint itemID = invenItem.id;

                        // If a food is already active, the count is taken from that active food
                        // rather than from the touched item, while the touched item's id is what
                        // gets applied.
                        BF2TableElementEquip food = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.FOOD_USER);
                        if (food != null)
                        {
                            // 음식을 성공적으로 사용하면
                            if (UserInventoryInfo.shared.UseEquipItemCount(enTABLE_EQUIP_SUB.FOOD_USER))
                            {
                                StageInvenItem.shared.ApplyItem(itemID);
                            }
                        }
                        else
                        {
                            if (UserInventoryInfo.shared.UseItemFoodUserOnly(invenItem))
                            {
                                StageInvenItem.shared.ApplyItem(itemID);
                            }
                        }
						
                        // The tab is rebuilt whether or not the food was consumed.
                        SetActiveTab();
                    }
                }
            }
        }
        // 토너먼트 입장의 티켓.
        else if(	BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.WORLD_MAP) == true)
        {
			// Only stage elements that report being tournament tickets are spent here, one use at
			// a time.
			BF2TableElement te = invenItem.GetTable();
            if (te.GetElementType() == TABLE_ELEMENT_TYPE.BF_STAGE)
            {
                if ((te as BF2TableElementStage).IsTournamentTicket())
                {
					invenItem.UseCount(true);
                }
            }
		}

		// This check runs regardless of scene. The item description is hidden while the opening
		// window is shown.
		if (invenItem != null && bIsOpenItemList(invenItem.id))
		{
            GUIInvenTreasureOpening.Open(invenItem, null);

            // 아이템 설명을 안 보이게끔 숨김처리
            if (GUIInventory_Tabs.txtItemNotice != null)
            {
                GUIInventory_Tabs.txtItemNotice.InActive();
            }
        }
	}
	/// <summary>
	/// Only these three fixed ids count as items that open through the treasure window.
	/// </summary>
	bool bIsOpenItemList(uint id)
	{
        if(id == 508010010 || id == 508010020	|| id == 508010030)
        {
            return true;
        }
		return false;
	}

    /// <summary>
    /// Returns the lowest tab index still in IDX_NOT, or -1 when every tab is unlocked.
    /// </summary>
    private sbyte GetLockedMinTabIndex()
    {
        for (sbyte i = 0; i < this.listSprInventoryTabs.Count; i++)
        {
            if (this.listSprInventoryTabs[i].GetTabState() == INVENTORY_TAB_STATE.IDX_NOT)
                return i;
        }
        return -1;
    }
	/// <summary>
	/// Destroys every equip marker and nulls its entry. SetActiveImageIcons calls this before
	/// redrawing.
	/// </summary>
	void HideEquipIcons()
	{
        for (int j = 0; j < GUIInventory_Tabs.equipIcons.Length; j++)
        {
            if (GUIInventory_Tabs.equipIcons[j] != null)
            {
                GUIInventory_Tabs.equipIcons[j].Destroy();
                GUIInventory_Tabs.equipIcons[j] = null;
            }
        }
	}

    // 판매 버튼에 Slot Item을 Drop 하였는가.
    public bool ProcessSellButtonDrop(Vector2 touchLTScreenPos)
    {
        // 선택중인 아이템이 존재하고 판매버튼에 Drop 하였는가.
        if ( (this.sellButton != null) && ( this.sellButton.checkBoundaryRectWithPoint(touchLTScreenPos) ) )
        {
            //판매 Animation 관련.
            if ( (  GUIInventory_Tabs.Take_Item != null) && ( GUIInventory_Tabs.Take_Item.GetID() > 0) )  //집은 아이템이 있는가.
            {
                // Resets the end-frame flag and limits playback to one loop, so each drop replays
                // the sell animation from its waiting frame.
                sellButton.SetAnimation(1);
                sellButton.bEndAnimation = false; //끝 프레임을 표시하고 있다면, 대기 프레임부터 표시하게끔, 하다.
                sellButton.bLoopEndToFirstFrame = true;
                sellButton.SetMaxLoopCnt(1);   //정확하게 1루프만 시전한다.
				                
				// 아이템 아이콘 미묘한 크기값을 변경하여 판매버튼에 갔다되돌아오는 값을 미묘하게 바꾸어준다.(판매버튼 Icon도 변경됨.)
				GUIInventory.shared.GoToGarbage_Ani = IconScale;
				
				// Paid and free users see different confirmation texts, but both route to the same
				// OK and NO handlers.
				if(UserProfileInfo.shared.IsPaid)
				{
                    //아이템을 판매 하시겠습니까?
                    GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(this.InventoryItemSellOK), new DelegateMethod_Dialog_Btn(this.InventoryItemSellNO)).Show(405070050);
				}
				else
				{
                    //아이템을 판매 하시겠습니까?\n프리미엄 회원만 그외 아이템을 판매 하실 수 있습니다.
                    GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(this.InventoryItemSellOK), new DelegateMethod_Dialog_Btn(this.InventoryItemSellNO)).Show(405070055);
				}
                // Returning true stops TouchEnd from clearing the dragged item while the dialog is
                // waiting for an answer.
                return true;
            }
            // With nothing dragged but a slot selected, the throw dialog is offered instead. False
            // is still returned, so TouchEnd clears the (empty) drag.
            if ((GUIInventory_Tabs.Selected_Item != null) && (GUIInventory_Tabs.Selected_Item.GetID() > 0))
            {
                GUIDialogThrowItem.Show(new DelegateMethod_Dialog_Btn(this.ClickInventoryItemSellOK), null, GUIInventory_Tabs.Selected_Item.GetID());
            }
        }
        return false;
    }
	/// <summary>
	/// Only a successful sale by a paid user of a reward-giving item shows a confirmation here. Any
	/// other result shows nothing from this handler.
	/// </summary>
	static void SellItemResult_FromServer(enPACKET_HANDLER_SELL_GOODS_RESULT result, object param)
	{
	    if (result == enPACKET_HANDLER_SELL_GOODS_RESULT.SUCCESS)
	    {
	        if (UserProfileInfo.shared.IsPaid && bSell_RewardCoinItem)
	        {
	            GUIGlobalDialog.Create_Confirm(null).Show(404060080);	//아이템을 판매하여 코인을 받았습니다.	
	        }
        }
	}
	/// <summary>
	/// Sells the whole dragged stack by sending its real tab, slot and count as bytes. Returns
	/// false without sending anything when there is no dragged item or table info.
	/// </summary>
	bool InventoryItemSellOK()
	{
        if (GUIInventory_Tabs.Take_Item == null)
        {
            return false;
        }
        if (GUIInventory_Tabs.Take_Item.invenItem == null)
        {
            return false;
        }


        BF2TableElement te = BF2Table.shared.GetElement(Take_Item.GetID());
        if (te == null || te.ItemInfo == null)
        {
            return false;
        }
        
        // A coin reward is expected only for items that are not spendable and have a sell price
        // above zero.
        bSell_RewardCoinItem = !te.ItemInfo.IsSpendAble && te.ItemInfo.SellPrice > 0;
        
        PacketHandler_SellItem.SellItem_Inventory((byte)GUIInventory_Tabs.Take_Item.invenItem.realTab, (byte)GUIInventory_Tabs.Take_Item.invenItem.realSlot, (byte)GUIInventory_Tabs.Take_Item.invenItem.Count, new System.Action<enPACKET_HANDLER_SELL_GOODS_RESULT, object>(SellItemResult_FromServer));

        // The drag is cleared as soon as the request is sent, without waiting for the server
        // result.
        GUIInventory_Tabs.ClearActiveItem();
        
        return true;
	}
    /// <summary>
    /// Same sale as InventoryItemSellOK but for Selected_Item. It leaves both the selection and the
    /// drag as they are.
    /// </summary>
    bool ClickInventoryItemSellOK()
    {

        BF2TableElement te = BF2Table.shared.GetElement(Selected_Item.GetID());
        if (te == null || te.ItemInfo == null)
        {
            return false;
        }
        
        bSell_RewardCoinItem = !te.ItemInfo.IsSpendAble && te.ItemInfo.SellPrice > 0;

		PacketHandler_SellItem.SellItem_Inventory((byte)GUIInventory_Tabs.Selected_Item.invenItem.realTab, (byte)GUIInventory_Tabs.Selected_Item.invenItem.realSlot, (byte)GUIInventory_Tabs.Selected_Item.invenItem.Count, new System.Action<enPACKET_HANDLER_SELL_GOODS_RESULT, object>(SellItemResult_FromServer));
        return true;
    }
	/// <summary>
	/// Declining the sale drops the dragged item that ProcessSellButtonDrop kept alive.
	/// </summary>
	bool InventoryItemSellNO()
	{
		ClearActiveItem();
        return true;
	}

	/// <summary>
	/// Rebuilds the equip markers from scratch, showing one over each equipped item whose real tab
	/// is the tab on screen.
	/// </summary>
	public void SetActiveImageIcons()
	{
		HideEquipIcons();
		
        int index = -1;
		// 착용되는 장비의 실제 인벤토리 탭과 슬롯을 구하여 장착중이면 장착표시 이미지를 그린다.
		foreach (var item in UserInventoryInfo.shared.GetEquipInvenItems())
		{
			if (item.Value != null)
			{
				// The index advances only for non-null equipped entries. With entries [A, null,
				// B], A uses marker 0 and B uses marker 1.
				index++;
				if (currentActiveTabIndex == item.Value.realTab && item.Value.GetID() > 0)
				{
					InventoryItemSlot slot = currentActiveTab.GetInventorySlot(item.Value.realSlot);
					if (slot != null && slot.sprIcon != null)
					{
						// A marker is shown while the slot still holds items, or when the
						// character has an equip slot for that type.
						if (slot.GetCount() > 0 || GUIInventory_Character.shared.GetEquipItemTypeFromEnum(item.Key) != null)
						{
							if (equipIcons[index] == null)
							{
								equipIcons[index] = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, 16);
							}
							
							equipIcons[index].SetPosition(slot.sprIcon.GetPosition());
							equipIcons[index].Active();
							equipIcons[index].UpdateAnimationRecursively();
						}
					}
				}
			}
		}
	}


    /// <summary>
    /// Fixed list indices 1 to 3 match the tab 2 to 4 purchase flags, so this assumes four tab
    /// sprites exist. Bought tabs are unlocked and set to normal.
    /// </summary>
    public void RefreshTabBtn()
    {
        if (UserInventoryInfo.shared.GetBuyTab2())
        {
            this.listSprInventoryTabs[1].BuyTabItem();
            this.listSprInventoryTabs[1].SetState(INVENTORY_TAB_STATE.IDX_NORMAL);            
        }
        if (UserInventoryInfo.shared.GetBuyTab3())
        {
            this.listSprInventoryTabs[2].BuyTabItem();
            this.listSprInventoryTabs[2].SetState(INVENTORY_TAB_STATE.IDX_NORMAL);            
        }
        if (UserInventoryInfo.shared.GetBuyTab4())
        {
            this.listSprInventoryTabs[3].BuyTabItem();
            this.listSprInventoryTabs[3].SetState(INVENTORY_TAB_STATE.IDX_NORMAL);          
        }
    }

    /// <summary>
    /// Rebuilds the tab already on screen and clears the drag. Item-use paths call this so new
    /// counts show.
    /// </summary>
    public void SetActiveTab()
    {
        SetActiveTab((int)this.currentActiveTabIndex, false);
    }
	public void SetActiveTab(int tabIndex)
	{
		SetActiveTab(tabIndex, false);
	}

    /// <summary>
    /// Tears down the previous tab object before building the new one. Only the previously active
    /// tab sprite drops to normal, so locked tabs stay locked. Then either the drag is reset or its
    /// icon is brought forward, and finally the equip markers are redrawn.
    /// </summary>
    public void SetActiveTab(int tabIndex, bool bTakeItemActive)
    {
        if (currentActiveTab != null)
        {
            currentActiveTab.Clear();
        }
        currentActiveTab = null;
        // The sbyte cast limits tab indices to -128..127.
        currentActiveTabIndex = (sbyte)tabIndex;

        currentActiveTab = new GUIInventory_Tab(currentActiveTabIndex);
        currentActiveTab.ActiveTab();
        GUIInventory.shared.GetPanel().UpdateAnimationRecursively();


        for (int i = 0; i < listSprInventoryTabs.Count; ++i)
        {
            if (i == currentActiveTabIndex)
            {
                listSprInventoryTabs[i].SetState(INVENTORY_TAB_STATE.IDX_ACTIVE);
            }
            else
            {
                if (listSprInventoryTabs[i].GetTabState() == INVENTORY_TAB_STATE.IDX_ACTIVE)
                {
                    listSprInventoryTabs[i].SetState(INVENTORY_TAB_STATE.IDX_NORMAL);
                }
            }
        }


        if (GUIInventory_Tabs.selectedIcon != null)
        {
            GUIInventory_Tabs.selectedIcon.Destroy();
            GUIInventory_Tabs.selectedIcon = null;
        }

        if (!bTakeItemActive)
        {
            GUIInventory_Tabs.Take_Item.Clear();
            // After clearing the drag, null is passed to InputControl's TouchProcess.
            InputControl.shared.TouchProcess(null);
        }
        else
        {				
            if (GUIInventory_Tabs.Take_Item.sprIcon != null)
            {
                PlayObjectBase parent = GUIInventory_Tabs.Take_Item.sprIcon.parentPlayObject;

                GUIInventory_Tabs.Take_Item.sprIcon.Detach();											// 현재 Detach 후 Active 해야 계층 구조 상관없이 제일 상위로 만든다.
                ( parent.playObjectManager ).InsertToLast(GUIInventory_Tabs.Take_Item.sprIcon);	// 제일 상위로 모든 오브젝트 제일 상위로 만든다.
            }
        }

        // This is always true on the clearing path. On the keep-drag path it is false while an
        // item is still held, which leaves the use button, selection and notice as they were.
        if (GUIInventory_Tabs.Take_Item.IsEmpty())
        {
            if (GUIInventory_Tabs.useButton != null)
            {
                GUIInventory_Tabs.useButton.InActive();
            }

            if (GUIInventory_Tabs.Selected_Item != null)
            {
                GUIInventory_Tabs.Selected_Item.Clear();
            }

            if (GUIInventory_Tabs.txtItemNotice != null)
            {
                GUIInventory_Tabs.txtItemNotice.InActive();
            }
        }


        SetActiveImageIcons();
    }


	/// <summary>
	/// True only when the dragged item's real tab is the tab on screen and its real slot equals the
	/// given slot index. With nothing dragged, it returns false.
	/// </summary>
	public bool IsEqualSelectedItem(int slot)
	{
		if (Take_Item == null)
		{
			return false;
		}
		
		if (Take_Item.invenItem == null)
		{
			return false;
		}
		
		return Take_Item.invenItem.realTab == currentActiveTabIndex && Take_Item.invenItem.realSlot == slot;
	}
	

	/// <summary>
	/// Empties Take_Item in place. The object itself is kept, because other code reads it without
	/// null checks.
	/// </summary>
	public static void ClearActiveItem()
	{
		Take_Item.Clear();
	}

    // 빈 슬롯 인덱스를 찾는다.
    public int GetEmptyInventoryItemIndex()
    {
        // Returns the first slot of the current tab whose id is 0, or -1 when the tab is full.
        for (int i = 0; i < this.currentActiveTab.invenSlots.Length; i++)
        {
            if (currentActiveTab.invenSlots[i].GetID() == 0)
            {
                return i;
            }
        }
        return -1;
    }

    // 선택 슬롯내에 이동 가능한 모든 슬롯을 이동한다.
    public bool GatheringItem(int destSlotIndex)
    {
        // Hands the source's real tab and slot, plus the current tab and destination index, to
        // UserInventoryInfo. It returns true whenever a dragged inventory item exists, whatever
        // the process did.
        if (Take_Item == null)
        {
            return false;
        }

        if (Take_Item.invenItem == null)
        {
            return false;
        }


        UserInventoryInfo.shared.GatheringInventoryItemProcess(Take_Item.invenItem.realTab, Take_Item.invenItem.realSlot, currentActiveTabIndex, destSlotIndex);

        return true;
    }

	public void SwapItem(int destSlotIndex)
	{
	}

    /// <summary>
    /// On success, plays the purchase sound and shows the name of element 509000020 in the
    /// confirmation. Any other result shows the failure dialog.
    /// </summary>
    private void BuyGoods_Tab(enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1)
    {
        if (enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == nResult)
		{
			BF2Sound.PlayBuyItem();
			
			BF2TableElement tableGoods = BF2Table.shared.GetElement(509000020);
   
            GUIGlobalDialog.Create_Confirm(null).Show(405060020, BF2Table.shared.GetElement_STRING(405060020).AppendFormat(0, new object[1] { tableGoods.ItemInfo.EleStrName.GetString() }));
        }
		else
        {
            GUIGlobalDialog.Create_Confirm(null).Show(401060290);	//[true][t:InventoryBuyTab, m:Purchase Failed.]구매 실패.
        }
    }
	
    /// <summary>
    /// Compares the BuyPrice of element 509000020 with the user's coins. When there are too few, it
    /// offers the coin shop; otherwise it sends the purchase request. It always returns true so the
    /// dialog closes.
    /// </summary>
    bool BuyTabItemOK()
    {
        int nBuyTabCoin = 0;
        BF2TableElement tableBuyTab = BF2Table.shared.GetElement(509000020);
        nBuyTabCoin = tableBuyTab.ItemInfo.BuyPrice;

        if (nBuyTabCoin > UserProfileInfo.shared.GetCoin())
        {
            GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(this.OnOpenCoinShopOK_BuyTab), null).Show(404070040);	//[true][t:add Slot, m:You do not have enough coin.\nDo you want to add/p more coins?]
        }
        else
        {
            PacketHandler_BuyGoods.BuyGoods(239, false, new System.Action<enPACKET_HANDLER_BUY_GOODS_RESULT, object>(this.BuyGoods_Tab));
        }
        return true;
    }

    /// <summary>
    /// Called when the coin shop closes. If coins were bought, the target tab is recomputed and the
    /// purchase retried, which repeats the coin check.
    /// </summary>
    public void BuyTabCoinChargeResult(bool buyItem)
    {
        if (buyItem == true)
        {
            currentPushingTabIndex = this.GetLockedMinTabIndex();
            this.BuyTabItemOK();
        }
    }
    /// <summary>
    /// Passes BuyTabCoinChargeResult to GUIInventory's coin shop so the tab purchase resumes after
    /// charging.
    /// </summary>
    public bool OnOpenCoinShopOK_BuyTab()
    {
        GUIInventory.shared.OnOpenCoinShopOK(BuyTabCoinChargeResult);
        return true;
    }

	/// <summary>
	/// Unregisters the touch handlers with the same priority used at construction, then clears the
	/// visible tab and every tab sprite. Finally it drops shared, after which static paths that use
	/// shared can no longer run.
	/// </summary>
	public void Clear()
	{
		InputControl.shared.DEL_DelegateMethod(-79994);
		this.currentActiveTab.Clear();
		this.currentActiveTab = null;

        foreach (var tempTab in this.listSprInventoryTabs)
        {
            tempTab.Clear();
        }
		this.listSprInventoryTabs.Clear();
		
		shared = null;

	}
	
	/// <summary>
	/// Applies one uniform scale to the dragged item's icon.
	/// </summary>
	public void SetScaleAnimation(float sellButtonScale)
	{
		if( GUIInventory_Tabs.Take_Item != null )
			GUIInventory_Tabs.Take_Item.sprIcon.SetScale(sellButtonScale);
	}

}
