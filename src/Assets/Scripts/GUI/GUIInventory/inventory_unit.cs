/*
 * Per-slot equipment views for the inventory screen, plus the character animation.
 * GUIInventory_Char_Base keeps an InventoryItemSlot for the equipped item and a backup slot that
 * exists only while an equip is in progress. Each subclass sets inventoryType in its constructor
 * before calling GUIInventory_Set_Char_Base. Equipping goes SetEquip, which stages the item in the
 * backup slot, then SetEquipOK, which commits it to the slot and UserInventoryInfo and refreshes
 * the active tab. For pole, line, charm and float, SetEquipOK also resets the stage's applied item
 * and reapplies it inside a non-minigame stage. Every class reaches GUIInventory.shared, so an
 * inventory must exist while they are used.
 */
using UnityEngine;
using System;

#region GUIInventory_Unit
public class GUIInventory_Char_Base {
	/// <summary>
	/// Created eagerly so subclasses can compare and set it right away. Clear sets it to null.
	/// </summary>
	protected InventoryItemSlot invenSlot  = new InventoryItemSlot();
	/// <summary>
	/// Non-null only between SetEquip staging an item and SetEquipOK, which clears and nulls it.
	/// </summary>
	protected InventoryItemSlot invenSlot_Backup = null;
	
	protected int tabIndex;
	protected int slotIndex;
	protected enTABLE_EQUIP_SUB inventoryType;

	public InventoryItemSlot GetInventoryItemSlot() {
		return invenSlot;
	}
	
	public InventoryItemSlot GetInventoryItemSlot_Backup() {
		return invenSlot_Backup;
	}

	public virtual enTABLE_EQUIP_SUB GetInventoryItemType() {
		return inventoryType;
	}

	/// <summary>
	/// Sets the equip.
	/// </summary>
	/// <param name="invenItem">Inven item.</param>
	public virtual void SetEquip(UserInvenItem invenItem) {
		// Subclasses in this file ignore bEquipDirect.
		SetEquip(invenItem, false);
		return;
	}

	/// <summary>
	/// Sets the equip.
	/// </summary>
	/// <param name="invenItem">Inven item.</param>
	public virtual void SetEquip(UserInvenItem invenItem, bool bEquipDirect) {
		return;
	}
	
	/// <summary>
	/// Sets the un equip.
	/// </summary>
	public virtual void SetUnEquip() {
		// Only empties the slot view and plays the sound; subclasses also unequip in
		// UserInventoryInfo.
		invenSlot.Clear();
		GUIInventory.shared.PlayEquipSound();
		return;
	}

	public bool IsEquipedItem(InventoryItemSlot itemSlot) {
		// Compares item references, so two empty slots count as equal.
		return (invenSlot.invenItem == itemSlot.invenItem);
	}
	
	/**
	 * 
	 * @param equipItem (서버)
	 */
	protected void GUIInventory_Set_Char_Base(UserInvenItem equipItem) {
		// A null server item leaves the slot empty here, unlike SetRefresh, which would fall back
		// to the active item.
		if(equipItem == null) {
			return;
		}
			
		SetRefresh(equipItem);
		return;
	}

	/**
	 * Refresh
	 */
	public void SetRefresh(UserInvenItem equipItem) {
		// 새로 구입한 아이템쨰로 장착
		if(equipItem == null) {
			// 기본 정보 사용
			equipItem = UserInventoryInfo.shared.GetActiveEquipItemInfo(this.inventoryType);
		}
		
		if(equipItem == null) {
			// 해제
			SetUnEquip();
		} else {
			BF2TableElementEquip tableEquip = equipItem.GetTableEquip();
			if(tableEquip != null && tableEquip.ItemInfo != null) {
				invenSlot.Set(equipItem);
				SetEquipImage(this.inventoryType);	// 장착되었다는 표시
			}
		}
		return;
	}
	
	/// <summary>
	/// Subclasses set the icon position first, then call this for the shared scale and animation
	/// update.
	/// </summary>
	protected virtual void SetEquipImage(enTABLE_EQUIP_SUB equipType) {
		if(invenSlot != null) {
			invenSlot.sprIcon.SetScale(GUIInventory_Tabs.IconScale);
			
			invenSlot.sprIcon.UpdateAnimationRecursively();
		}
		return;
	}
	
	/// <summary>
	/// True only for an equip table entry that exists and whose ItemInfo is not spendable; an
	/// unknown id gives false.
	/// </summary>
	protected bool GetForeverEquipItem(uint id) {
		
		BF2TableElementEquip equipItem = BF2Table.shared.GetElement_EQUIP(id);  
		if(equipItem != null && equipItem.ItemInfo != null) {
			if(equipItem.ItemInfo.IsSpendAble == false) {
				return true;
			}			
		}
		return false;
	}

	public bool IsClickedEquipItem(BF2Touch touch) {
		
		// Returns false when the slot has no icon.
		if(invenSlot.sprIcon != null) {
			SERect rect;
			invenSlot.sprIcon.GetBoundaryRect(out rect);
			if(rect.PtInRect(touch.GetLTScreenPositionRate())) {
				return true;
			}
		}		
		return false;
	}

	public void Clear(){
		if(invenSlot != null) {
			invenSlot.Clear();
			invenSlot = null;
		}
		
		if(invenSlot_Backup != null) {
			invenSlot_Backup.Clear();
			invenSlot_Backup = null;
		}
	}
}
#endregion GUIInventory_Unit

#region GUIInventory_Char_Image
public class GUIInventory_Char_Image {
	
	private AnimationPlay aniIcon;
	
	#region cosntructor
	/// <summary>
	/// Maps each of three angler values to its action animation. Any other value creates no
	/// animation and registers no touch handlers.
	/// </summary>
	public GUIInventory_Char_Image(enANGLER angler) {

		if (angler==enANGLER.BRANDEN){
			SetGUIInventoryCharImage(INVEN_CHARACTER_IDX.BRENDAN_ACTION);
		}else if(angler==enANGLER.JOE){
			SetGUIInventoryCharImage(INVEN_CHARACTER_IDX.JOE_ACTION);
		} else if (angler==enANGLER.ARIEL) {
			SetGUIInventoryCharImage(INVEN_CHARACTER_IDX.ARIEL_ACTION);
		}
	}
	
	public GUIInventory_Char_Image(INVEN_CHARACTER_IDX charIdx) {
		SetGUIInventoryCharImage(charIdx);
	}
	#endregion constructor

	/// <summary>
	/// Each call creates a new animation on the inventory panel at (-178, 0) with scale 0.9, and
	/// registers touch handlers under the key that Clear removes.
	/// </summary>
	public void SetGUIInventoryCharImage(INVEN_CHARACTER_IDX charIdx) {
		
		// ini load
		aniIcon	= AnimationPlay.CreateAnimationPlay(GUIInventory.shared.GetPanel(), BF2FilePath.UI+"UI_SELECT_CHR.ANI", (int)charIdx);
		
		aniIcon.SetScale(0.9f, 0.9f);
		aniIcon.SetPosition(new Vector2(-178,0));
		
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchBegin), new DelegateMethod_TouchMove(TouchMove), new DelegateMethod_TouchEnd(TouchEnd), -79998);
	}


	#region TOUCH
	/// <summary>
	/// Returns false, so it never claims a touch.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {
		
		return false;
	}
	
	public void TouchMove(Vector2 vLTPos, BF2Touch touch) {

	}

	public void TouchEnd(Vector2 vLTPos, BF2Touch touch) {

	}
	#endregion TOUCH
	
	/// <summary>
	/// Does nothing if no animation was created.
	/// </summary>
	public void SetMotionImage(INVEN_CHARACTER_IDX invenCharIdx) {

		if(aniIcon != null){
			aniIcon.SetAnimation((int)invenCharIdx);
		}
	}

	public void Clear() {
		if(aniIcon != null) {
			aniIcon.Destroy();
			aniIcon = null;
		}
	
		InputControl.shared.DEL_DelegateMethod(-79998);
	}
}
#endregion GUIInventory_Char_Image

#region GUIInventory_Char_FishingLoad
/// <summary>
/// Pole slot. Its icon sits at (-284, -173); the lure, line, float and charm icons sit on the y =
/// 168 row at x = -284, -209, -134 and -59, 75 units apart.
/// </summary>
public class GUIInventory_Char_FishingLoad : GUIInventory_Char_Base {
	public GUIInventory_Char_FishingLoad(UserInvenItem item) {
		this.inventoryType = enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE;
		
		GUIInventory_Set_Char_Base(item);
	}

	public override enTABLE_EQUIP_SUB GetInventoryItemType() {
		return this.inventoryType;
	}
	
	/// <summary>
	/// Re-picking the equipped item only shows a confirm dialog when its count is 0, and otherwise
	/// does nothing. A different item is staged in a hidden backup slot and committed at once
	/// without a count check. A null item is ignored.
	/// </summary>
	public override void SetEquip(UserInvenItem invenItem, bool bEquipDirect) {
		if(invenItem != null) {
			// 같으면..
			if(invenSlot.invenItem != null && invenSlot.invenItem == invenItem) {
				if(invenSlot.invenItem.Count == 0) {
					GUIGlobalDialog.Create_Confirm(null).Show(405060100u);
				}
				return;
			}
			invenSlot_Backup = new InventoryItemSlot();
			invenSlot_Backup.Set(invenItem);
			invenSlot_Backup.Hide();
			
			SetEquipOK(false);
		}
		return;
	}
	
	protected override void SetEquipImage(enTABLE_EQUIP_SUB equipType) {
		if(invenSlot != null)
		{
			invenSlot.sprIcon.SetPosition(-284.0f, -173.0f);
			base.SetEquipImage(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
		}
		return;
	}
	
	public bool SetEquipOK() {
		return SetEquipOK(false);
	}
		
	/// <summary>
	/// With bSpendAble false the count check is skipped. The stage field is zeroed first, so
	/// outside a stage it stays 0. Inside a non-minigame stage the active element is captured
	/// before zero-count pruning, so it is still applied if the item was pruned. With bSpendAble it
	/// is applied only if UseEquipItemCount succeeds; otherwise it is always applied.
	/// </summary>
	public bool SetEquipOK(bool bSpendAble) {
		if(bSpendAble && invenSlot_Backup.GetCount() <= 0) {
			return false;
		}
		invenSlot.Set(invenSlot_Backup.invenItem);	// 소모품인 경우, 하나 감소된 수량이 설정됨.
		UserInventoryInfo.shared.SetEquipedInventoryItem(this.inventoryType, invenSlot.invenItem);
		SetEquipImage(this.inventoryType);
		
		invenSlot_Backup.Clear();
		invenSlot_Backup = null;

		GUIInventory.shared.PlayEquipSound();

		// 인게임인 경우 장착동시 적용.
		UnApplyToStage();

		if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE) && !StageManager.shared.bMinigame){
			BF2TableElementEquip backup = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
			if(bSpendAble) {
				if(UserInventoryInfo.shared.UseEquipItemCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE)) {
					StageInvenItem.shared.ApplyItem(backup);
				}
			} else {
				StageInvenItem.shared.ApplyItem(backup);	
			}		
		}
		
		GUIInventory_Tabs.shared.SetActiveTab();
		return true;
	}

	private void UnApplyToStage() {
		UserStagePlayingData.shared.applyItem_FishingRod = 0;
		return;		
	}
		
	/// <summary>
	/// Base clears the slot and plays the sound, then the data is unequipped and the stage's
	/// applied rod is zeroed.
	/// </summary>
	public override void SetUnEquip() {
		base.SetUnEquip();
		UserInventoryInfo.shared.SetUnEquipedInventoryItem(this.inventoryType);

		UnApplyToStage();
		return;
	}	
}
#endregion GUIInventory_Char_FishingLoad

#region GUIInventory_Char_Lure
/// <summary>
/// Lure slot. Unlike the other equipment slots it has no stage field, so equipping never applies
/// anything to a running stage.
/// </summary>
public class GUIInventory_Char_Lure : GUIInventory_Char_Base {
	public GUIInventory_Char_Lure(UserInvenItem item) {
		this.inventoryType = enTABLE_EQUIP_SUB.EQUIP_LURE;
		
		GUIInventory_Set_Char_Base(item);
	}

	public override enTABLE_EQUIP_SUB GetInventoryItemType() {
		return this.inventoryType;
	}

	public override void SetEquip(UserInvenItem invenItem, bool bEquipDirect) {
		if(invenItem != null) {
			if(invenSlot.invenItem != null && invenSlot.invenItem == invenItem) {
				if(invenSlot.invenItem.Count == 0) {
					GUIGlobalDialog.Create_Confirm(null).Show(405060100u);
				}
				return;
			}
			invenSlot_Backup = new InventoryItemSlot();
			invenSlot_Backup.Set(invenItem);
			invenSlot_Backup.Hide();
			
			SetEquipOK(false);
		}
		return;
	}

	protected override void SetEquipImage(enTABLE_EQUIP_SUB equipType) {
		if(invenSlot != null)
		{
			invenSlot.sprIcon.SetPosition(-284.0f, 168.0f);
			base.SetEquipImage(enTABLE_EQUIP_SUB.EQUIP_LURE);
		}
		return;
	}
	
	public bool SetEquipOK() {
		return SetEquipOK(false);
	}
		
	/// <summary>
	/// Same commit as the other slots, minus the stage reset and reapply.
	/// </summary>
	public bool SetEquipOK(bool bSpendAble) {
		if(bSpendAble && invenSlot_Backup.GetCount() <= 0) {
			return false;
		}
		invenSlot.Set(invenSlot_Backup.invenItem);	// 소모품인 경우, 하나 감소된 수량이 설정됨.
		UserInventoryInfo.shared.SetEquipedInventoryItem(this.inventoryType, invenSlot.invenItem);
		SetEquipImage(this.inventoryType);
		
		invenSlot_Backup.Clear();
		invenSlot_Backup = null;

		GUIInventory.shared.PlayEquipSound();
		GUIInventory_Tabs.shared.SetActiveTab();
		return true;
	}
	
	public override void SetUnEquip() {
		base.SetUnEquip();
		UserInventoryInfo.shared.SetUnEquipedInventoryItem(this.inventoryType);
		return;
	}	
}
#endregion GUIInventory_Char_Lure

#region GUIInventory_Char_FishingLine
/// <summary>
/// Line slot. It follows the pole flow but resets and reapplies applyItem_FishingGut.
/// </summary>
public class GUIInventory_Char_FishingLine : GUIInventory_Char_Base {
	public GUIInventory_Char_FishingLine(UserInvenItem item) {
		this.inventoryType = enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE;
		
		GUIInventory_Set_Char_Base(item);
	}

	public override enTABLE_EQUIP_SUB GetInventoryItemType() {
		return this.inventoryType;
	}

	public override void SetEquip(UserInvenItem invenItem, bool bEquipDirect) {
		if(invenItem != null) {
			if(invenSlot.invenItem != null && invenSlot.invenItem == invenItem) {
				if(invenSlot.invenItem.Count == 0) {
					GUIGlobalDialog.Create_Confirm(null).Show(405060100u);
				}
				return;
			}
			invenSlot_Backup = new InventoryItemSlot();
			invenSlot_Backup.Set(invenItem);
			invenSlot_Backup.Hide();
			
			SetEquipOK(false);
		}
		return;
	}

	protected override void SetEquipImage(enTABLE_EQUIP_SUB equipType) {
		if(invenSlot != null)
		{
			invenSlot.sprIcon.SetPosition(-209f, 168.0f);
			base.SetEquipImage(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
		}
		return;
	}
	
	public bool SetEquipOK() {
		return SetEquipOK(false);
	}
		
	/// <summary>
	/// With bSpendAble true, a staged count of 0 or less rejects the equip and leaves the backup
	/// slot in place.
	/// </summary>
	public bool SetEquipOK(bool bSpendAble) {
		if(bSpendAble && invenSlot_Backup.GetCount() <= 0) {
			return false;
		}
		invenSlot.Set(invenSlot_Backup.invenItem);	// 소모품인 경우, 하나 감소된 수량이 설정됨.
		UserInventoryInfo.shared.SetEquipedInventoryItem(this.inventoryType, invenSlot.invenItem);
		SetEquipImage(this.inventoryType);
		
		invenSlot_Backup.Clear();
		invenSlot_Backup = null;

		GUIInventory.shared.PlayEquipSound();

		// 인게임인 경우 장착동시 적용.
		UnApplyToStage();
		
		if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE) && !StageManager.shared.bMinigame){
			BF2TableElementEquip backup = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
			if(bSpendAble) {
				if(UserInventoryInfo.shared.UseEquipItemCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE)) {
					StageInvenItem.shared.ApplyItem(backup);
				}
			} else {
				StageInvenItem.shared.ApplyItem(backup);	
			}		
		}
		
		GUIInventory_Tabs.shared.SetActiveTab();
		return true;
	}

	private void UnApplyToStage() {
		UserStagePlayingData.shared.applyItem_FishingGut = 0;
		return;
	}
		
	public override void SetUnEquip() {
		base.SetUnEquip();
		UserInventoryInfo.shared.SetUnEquipedInventoryItem(this.inventoryType);

		UnApplyToStage();
		return;
	}	
}
#endregion GUIInventory_Char_FishingLine

#region GUIInventory_Char_Charm
/// <summary>
/// Charm slot. It follows the pole flow with applyItem_Charm and the CHARM_WOOD type.
/// </summary>
public class GUIInventory_Char_Charm : GUIInventory_Char_Base {
	public GUIInventory_Char_Charm(UserInvenItem item) {
		this.inventoryType = enTABLE_EQUIP_SUB.CHARM_WOOD;

		GUIInventory_Set_Char_Base(item);
	}
	
	public override void SetEquip(UserInvenItem invenItem, bool bEquipDirect) {
		if(invenItem != null) {
			if(invenSlot.invenItem != null && invenSlot.invenItem == invenItem) {
				if(invenSlot.invenItem.Count == 0) {
					GUIGlobalDialog.Create_Confirm(null).Show(405060100u);
				}
				return;
			}
			invenSlot_Backup = new InventoryItemSlot();
			invenSlot_Backup.Set(invenItem);
			invenSlot_Backup.Hide();
			
			SetEquipOK(false);
		}
		return;
	}

	protected override void SetEquipImage(enTABLE_EQUIP_SUB equipType) {
		if(invenSlot != null)
		{
			invenSlot.sprIcon.SetPosition(-59f, 168.0f);
			base.SetEquipImage(enTABLE_EQUIP_SUB.CHARM_WOOD);
		}
		return;
	}
	
	public bool SetEquipOK() {
		return SetEquipOK(false);
	}
		
	/// <summary>
	/// Inside a non-minigame stage, the charm is applied from the element captured before
	/// zero-count pruning.
	/// </summary>
	public bool SetEquipOK(bool bSpendAble) {
		if(bSpendAble && invenSlot_Backup.GetCount() <= 0) {
			return false;
		}
		invenSlot.Set(invenSlot_Backup.invenItem);	// 소모품인 경우, 하나 감소된 수량이 설정됨.
		UserInventoryInfo.shared.SetEquipedInventoryItem(this.inventoryType, invenSlot.invenItem);
		SetEquipImage(this.inventoryType);
		
		invenSlot_Backup.Clear();
		invenSlot_Backup = null;

		GUIInventory.shared.PlayEquipSound();

		// 인게임인 경우 장착동시 적용.
		UnApplyToStage();
		
		if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE) && !StageManager.shared.bMinigame){
			BF2TableElementEquip backup = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.CHARM_WOOD);
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.CHARM_WOOD);
			if(bSpendAble) {
				if(UserInventoryInfo.shared.UseEquipItemCount(enTABLE_EQUIP_SUB.CHARM_WOOD)) {
					StageInvenItem.shared.ApplyItem(backup);
				}
			} else {
				StageInvenItem.shared.ApplyItem(backup);	
			}		
		}
		
		GUIInventory_Tabs.shared.SetActiveTab();
		return true;
	}

	private void UnApplyToStage() {
		UserStagePlayingData.shared.applyItem_Charm = 0;
		return;		
	}
		
	public override void SetUnEquip() {
		base.SetUnEquip();
		UserInventoryInfo.shared.SetUnEquipedInventoryItem(this.inventoryType);

		UnApplyToStage();
		return;
	}	
}
#endregion GUIInventory_Char_Charm

#region GUIInventory_Char_Float
/// <summary>
/// Float slot. It follows the pole flow with applyItem_Float and the EQUIP_FLOAT type.
/// </summary>
public class GUIInventory_Char_Float : GUIInventory_Char_Base {
	public GUIInventory_Char_Float(UserInvenItem item) {
		this.inventoryType = enTABLE_EQUIP_SUB.EQUIP_FLOAT;

		GUIInventory_Set_Char_Base(item);
	}
	
	public override void SetEquip(UserInvenItem invenItem, bool bEquipDirect) {
		if(invenItem != null) {
			if(invenSlot.invenItem != null && invenSlot.invenItem == invenItem) {
				if(invenSlot.invenItem.Count == 0) {
					GUIGlobalDialog.Create_Confirm(null).Show(405060100u);
				}
				return;
			}
			invenSlot_Backup = new InventoryItemSlot();
			invenSlot_Backup.Set(invenItem);
			invenSlot_Backup.Hide();
			
			SetEquipOK(false);
		}
		return;
	}

	protected override void SetEquipImage(enTABLE_EQUIP_SUB equipType) {
		if(invenSlot != null)
		{
			invenSlot.sprIcon.SetPosition(-134f, 168.0f);
			base.SetEquipImage(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
		}
		return;
	}
	
	public bool SetEquipOK() {
		return SetEquipOK(false);
	}
		
	/// <summary>
	/// The active tab is refreshed on every successful commit, whether or not a stage is running.
	/// </summary>
	public bool SetEquipOK(bool bSpendAble) {
		if(bSpendAble && invenSlot_Backup.GetCount() <= 0) {
			return false;
		}
		invenSlot.Set(invenSlot_Backup.invenItem);	// 소모품인 경우, 하나 감소된 수량이 설정됨.
		UserInventoryInfo.shared.SetEquipedInventoryItem(this.inventoryType, invenSlot.invenItem);
		SetEquipImage(this.inventoryType);
		
		invenSlot_Backup.Clear();
		invenSlot_Backup = null;

		GUIInventory.shared.PlayEquipSound();

		// 인게임인 경우 장착동시 적용.
		UnApplyToStage();
		
		if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE) && !StageManager.shared.bMinigame){
			BF2TableElementEquip backup = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
			if(bSpendAble) {
				if(UserInventoryInfo.shared.UseEquipItemCount(enTABLE_EQUIP_SUB.EQUIP_FLOAT)) {
					StageInvenItem.shared.ApplyItem(backup);
				}
			} else {
				StageInvenItem.shared.ApplyItem(backup);	
			}		
		}
		
		GUIInventory_Tabs.shared.SetActiveTab();
		return true;
	}

	private void UnApplyToStage() {
		UserStagePlayingData.shared.applyItem_Float = 0;
		return;		
	}
		
	/// <summary>
	/// After base clears the slot, the data is unequipped and the stage's applied float is zeroed.
	/// </summary>
	public override void SetUnEquip() {
		base.SetUnEquip();
		UserInventoryInfo.shared.SetUnEquipedInventoryItem(this.inventoryType);

		UnApplyToStage();
		return;
	}	
}
#endregion GUIInventory_Char_Float
