/*
 * Builds the inventory grid UI from the shared inventory table. Each tab holds twelve slots taken
 * from one row of that table, laid out four columns by three rows at 72-unit spacing.
 * InventoryItemSlot owns an icon sprite and a count text on the shared GUIInventory panel and
 * destroys them when cleared or re-set. A tab shows or hides all its slots together, and
 * InventorySpriteTab keeps a tab button's state and uses it as the sprite frame.
 */
using UnityEngine;
					
public class GUIInventory_Tab {
	int tabIndexNumber;
	public InventoryItemSlot[] invenSlots = new InventoryItemSlot[12];
	
	public GUIInventory_Tab (int tabNumber)
	{	
		tabIndexNumber = tabNumber;
		UserInvenItem[,] itemsTab = UserInventoryInfo.shared.GetInvenInfoItemTabs();
		BF2TableElement tableElement = null;		
		
		// Slot i sits at column i%4 and row i/4. For i=5 that is column 1, row 1, so the icon goes
		// to (130, -66) and the count to (158, -84).
		for(int i=0;i<12;++i)
		{
			invenSlots[i] = new InventoryItemSlot();
			invenSlots[i].Set(itemsTab[tabNumber,i]);
			// Set has already built the icon only if this item has table info, so the same check
			// decides whether there is an icon to place.
			tableElement = BF2Table.shared.GetElement(itemsTab[tabNumber,i].id);	
			if(tableElement != null && tableElement.ItemInfo != null) 
			{
			// Position 설정 
				invenSlots[i].sprIcon.SetPosition(new Vector2(58f + ((i%4)*72f),
										-138f + ((i/4)*72f)));
				invenSlots[i].sprIcon.SetScale(GUIInventory_Tabs.IconScale,GUIInventory_Tabs.IconScale);
				invenSlots[i].txtCount = SETextMesh_Play.CreateTextMeshPlay(GUIInventory.shared.GetPanel(), 405050020u );
				invenSlots[i].txtCount.SetRightCenterAlignment();
				invenSlots[i].txtCount.SetPosition(new Vector2(
										86f + ((i%4)*72f),
										-156f + ((i/4)*72f)));
				
				// Non-spendable items keep their count text hidden.
				if(tableElement.ItemInfo.IsSpendAble == false)
				{
					invenSlots[i].txtCount.InActive();
				}
				else
				{
					invenSlots[i].txtCount.textMesh.SetText(invenSlots[i].GetCount().ToString());
				}
			}
			else
			{
				// Slots without item info still get a hidden count text, because RefreshCount and
				// Clear_NonTabSlot use txtCount without a null check.
				invenSlots[i].sprIcon = null;
				invenSlots[i].txtCount = SETextMesh_Play.CreateTextMeshPlay(GUIInventory.shared.GetPanel(), 405050020u );
				invenSlots[i].txtCount.SetRightCenterAlignment();
				invenSlots[i].txtCount.SetPosition(new Vector2(
										86f + ((i%4)*72f),
										-156f + ((i/4)*72f)));
				invenSlots[i].txtCount.InActive();
			}
		}	
	}

	public InventoryItemSlot GetInventorySlot(int slotIdx)
	{
		return invenSlots[slotIdx];
	}
	
	public void ActiveTab ()
	{
		foreach(InventoryItemSlot invenSlot in invenSlots)
		{
			// Slots left null are skipped rather than shown.
			if(invenSlot == null)
			{
				continue;	
			}
			else
			{
				invenSlot.Show();
			}
		}
	}
	
	public void InActiveTab ()
	{
		foreach(InventoryItemSlot invenSlot in invenSlots)
		{
			if(invenSlot == null)
			{
				continue;	
			}
			else
			{
				invenSlot.Hide();
			}
		}
	}
	
	public void Clear ()
	{
		foreach(InventoryItemSlot invenSlot in invenSlots)
		{
			invenSlot.Clear();
		}
	}
	
}
					
public class InventoryItemSlot {
	public UserInvenItem invenItem;
	
	public SpritePlay sprIcon;
	public SETextMesh_Play txtCount;
	
	public InventoryItemSlot()
	{
		// On a new instance this only leaves all three fields null.
		Clear();	
	}

	public InventoryItemSlot(UserInvenItem invenItem_)
	{
		Set(invenItem_);
	}
	
	public uint GetID()
	{
		if(invenItem == null) return 0;
		return invenItem.id;
	}
	
	public int GetCount()
	{
		if(invenItem == null) return 0;
		return invenItem.Count;	
	}	
	
	public void Set(UserInvenItem invenItem_)
	{
		// Clear destroys any earlier sprite and count text first, so txtCount is gone after Set
		// and the caller must create it again, as the tab constructor does.
		Clear();
		
		invenItem = invenItem_;
		
		if(invenItem_ == null) return ;
		
		BF2TableElement item =  invenItem.GetTable();
		
		if(item != null && item.HasItemInfo)
		{
			sprIcon = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(),item.ItemInfo.IconPath,item.ItemInfo.IconIndex);
		}
	}

	public void RefreshCount()
	{
		txtCount.textMesh.SetText(GetCount().ToString());
		txtCount.UpdateAnimationRecursively();
	}

	public bool IsEmpty()
	{
		// A slot with no item, or with item id 0, counts as empty.
		if(invenItem == null) return true;
		
		return (invenItem.id == 0);
	}
	
	public void Show()
	{
		if(sprIcon != null)
		{
			sprIcon.Active();
		}
		
		// Shows the count only when it is above zero.
		if(txtCount != null && GetCount() > 0)
		{
			txtCount.Active();
		}
	}
	
	public void Hide()
	{
		if(sprIcon != null)
		{
			sprIcon.InActive();
		}

		if(txtCount != null)
		{
			txtCount.InActive();
		}
	}
	
	public void Clear()
	{
		if(sprIcon != null) {
			sprIcon.Destroy();
			sprIcon = null;
		}
		
		if(txtCount != null) {
			txtCount.Destroy();
			txtCount = null;
		}

		invenItem = null;
	}


	/// <summary>
	/// Destroys only the icon. The item and count text stay, and the count is written but left
	/// hidden.
	/// </summary>
	public void Clear_NonTabSlot()
	{
		Vector2 xy = (sprIcon != null) ? sprIcon.GetPosition() : Vector2.zero;
		if(sprIcon != null) {
			sprIcon.Destroy();
			sprIcon = null;
		}

		txtCount.textMesh.SetText(GetCount().ToString());
		txtCount.InActive();
		txtCount.UpdateAnimationRecursively();
	}
	
	public void SetSlotAdjustImagePosition()
	{
		// Id 0 never swaps the icon and only moves it.
		SetSlotAdjustImagePosition(0);
	}
	
	/// <summary>
	/// If the id is nonzero and differs from the held item's id, the icon is rebuilt from that id's
	/// table entry. The icon is then moved to the cell for invenItem.realSlot: realSlot 6 gives
	/// column 2, row 1, at (202, -66).
	/// </summary>
	public void SetSlotAdjustImagePosition(uint id)
	{
		BF2TableElement item =  BF2Table.shared.GetElement(id);
		if(sprIcon != null) {
			if(GetID() != id && id > 0)
			{
				sprIcon.Destroy();
				if(item!=null) sprIcon = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(),item.ItemInfo.IconPath, item.ItemInfo.IconIndex);
			}
			
			sprIcon.SetPosition(new Vector2(58f + ((invenItem.realSlot%4)*72f),
										-138f + ((invenItem.realSlot/4)*72f)));
		}
		
		if(txtCount != null)
		{
			txtCount.textMesh.SetText(GetCount().ToString());
		if(GetCount() > 0)
				txtCount.SetPosition(new Vector2(
										86f + ((invenItem.realSlot%4)*72f),
										-156f + ((invenItem.realSlot/4)*72f)));
			else
			txtCount.InActive();
		}
		
		if(GetID() > 0)
		{ 
			sprIcon.SetScale(GUIInventory_Tabs.IconScale,GUIInventory_Tabs.IconScale);
		}
	}
	

	
	public bool IsEqual(InventoryItemSlot itemSlot)
	{
		// Compares by reference, so two slots match only when they hold the same UserInvenItem
		// object.
		return invenItem == itemSlot.invenItem;
	}
	
}
					
public class InventorySpriteTab {
	public SpritePlay spriteTab;
	INVENTORY_TAB_STATE tabState;
	
	public InventorySpriteTab ()
	{
		
	}	
	
	public INVENTORY_TAB_STATE GetTabState()
	{
		return tabState;
	}
	
	public void SetInit(bool buyItem, INVENTORY_TAB_STATE state)
	{
		tabState = state;
		// A bought item lifts IDX_NOT to IDX_NORMAL. The state's integer value is the sprite frame
		// index.
		if(buyItem)
		{
			if(tabState == INVENTORY_TAB_STATE.IDX_NOT){
				tabState = INVENTORY_TAB_STATE.IDX_NORMAL;
			}
		}
		spriteTab = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, (int)tabState);	
	}
	
	public void SetState()
	{
		SetState(tabState);
	}
	
	public void SetState(INVENTORY_TAB_STATE state)
	{
		// An IDX_NOT tab ignores state changes. Only BuyTabItem moves it out of that state.
		if(tabState == INVENTORY_TAB_STATE.IDX_NOT) return;
		
		tabState = state;
		spriteTab.SetMotion((int)state);
	}
	
	public void BuyTabItem()
	{
		// Changes only the stored state. The sprite keeps its frame until SetState is called.
		tabState = INVENTORY_TAB_STATE.IDX_ACTIVE;
	}
	
	public void Clear()
	{
		if(spriteTab != null) {
			spriteTab.Destroy();
			spriteTab = null;
		}
	}
}
