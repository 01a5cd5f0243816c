/*
 * Applies inventory items to the current stage run: on creation it applies the active pole, line,
 * float, reel and charm, and later calls apply food, the guide book or single equipment slots.
 * Equipment choices are stored as item ids in the shared playing data. FixedUpdate rebuilds one
 * merged equipment element from all six slots each physics step, and ApplyItem runs it at once so
 * GetTableEquipFeatureMerge reflects a change immediately. AutoUseEquipItemByType consumes an
 * inventory count to refill a slot that is not valid.
 */
using UnityEngine;
using System;

public class StageInvenItem : MonoBehaviour {

	public static StageInvenItem	shared;

	/// <summary>
	/// Float id seen at the last rebuild; it starts at 0, so the first rebuild reloads the float
	/// whenever a nonzero float id is set.
	/// </summary>
	private uint					prevFixedUpdate_float;
	private BF2TableElementEquip	tableEquipEffect_Merge	= new BF2TableElementEquip();

	void Awake () {
		StageInvenItem.shared = this;

		{
			BF2TableElementEquip tableEquip = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
			if (tableEquip != null) { ApplyItem(tableEquip); }
		}
		{
			BF2TableElementEquip tableEquip = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
			if (tableEquip != null) { ApplyItem(tableEquip); }
		}
		{
			BF2TableElementEquip tableEquip = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
			if (tableEquip != null) { ApplyItem(tableEquip); }
		}
		{
			BF2TableElementEquip tableEquip = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_REEL);
			if (tableEquip != null) { ApplyItem(tableEquip); }
		}
		{
			BF2TableElementEquip tableEquip = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.CHARM_WOOD);
			if (tableEquip != null) { ApplyItem(tableEquip); }
		}
	}

	private void ApplyUserFood(BF2TableElementEquip tableUserFood) {
		float	fMaxStamina			= AnglerInfo.shared.GetAnglerMaxStamina(StageManager.shared.angler);
		// RecoverStamina is a percentage of the angler's maximum: 25 with a maximum of 200 adds 50
		// stamina.
		float	fRecoverStamina		= fMaxStamina * (tableUserFood.RecoverStamina / 100.0f);
		ProAngler.shared.AddStamina(fRecoverStamina);
	}

	private void ApplyGuideBook() {
		UserStagePlayingData.shared.GetPlayingData().bGuideBook = true;
		if (EffectFishGroup.shared != null) { EffectFishGroup.shared.ShowFishGroup(); }
		GUIGlobalDialog.Create_Confirm(null).Show(401060460);
	}

	public void ApplyItem(BF2TableElementEquip tableEquip) {
		if (tableEquip == null) {
			Debug.LogError("tableEquip == null");
			return;
		}

		Debug.Log("ApplyItem - " + tableEquip.ItemInfo.EleStrName.GetString() + " - " + tableEquip.GetEquipSub());

		switch(tableEquip.GetEquipSub()) {
		case enTABLE_EQUIP_SUB.FOOD_USER:			ApplyUserFood(tableEquip); break;
		// The guide book flag is saved locally right after ApplyGuideBook sets it.
		case enTABLE_EQUIP_SUB.GUIDE_BOOK:			ApplyGuideBook(); UserStagePlayingData.shared.SaveToLocal(); break;

		case enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE:	UserStagePlayingData.shared.applyItem_FishingRod	= tableEquip.UIID; break;
		case enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE:	UserStagePlayingData.shared.applyItem_FishingGut	= tableEquip.UIID; break;
		case enTABLE_EQUIP_SUB.EQUIP_FLOAT:			UserStagePlayingData.shared.applyItem_Float			= tableEquip.UIID; break;
		case enTABLE_EQUIP_SUB.EQUIP_LURE:			UserStagePlayingData.shared.applyItem_Lure			= tableEquip.UIID; break;
		case enTABLE_EQUIP_SUB.EQUIP_REEL:			UserStagePlayingData.shared.applyItem_Reel			= tableEquip.UIID; break;
		case enTABLE_EQUIP_SUB.CHARM_WOOD:			UserStagePlayingData.shared.applyItem_Charm			= tableEquip.UIID; break;
		}

		// Runs the rebuild now rather than waiting for the next physics step.
		FixedUpdate();
	}

	public BF2TableElementEquip GetTableEquipFeatureMerge() { return tableEquipEffect_Merge; }

	void FixedUpdate() {
		if (prevFixedUpdate_float != UserStagePlayingData.shared.applyItem_Float) {
			ProAngler.shared.LoadFloat(false);
		}

		// A fresh element each time, so effects from slots that were cleared or replaced don't
		// linger in the merge.
		tableEquipEffect_Merge = new BF2TableElementEquip();
		tableEquipEffect_Merge.Merge(BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_FishingRod));
		tableEquipEffect_Merge.Merge(BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_FishingGut));
		tableEquipEffect_Merge.Merge(BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_Reel));
		tableEquipEffect_Merge.Merge(BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_Float));
		tableEquipEffect_Merge.Merge(BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_Charm));
		tableEquipEffect_Merge.Merge(BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_Lure));

		// When no slot supplies a break point count, a default of one is set, with 20 as its
		// recovery value.
		if (tableEquipEffect_Merge.BreakPointCount == 0) {
			tableEquipEffect_Merge.BreakPointCount		= 1;
			tableEquipEffect_Merge.BreakPointRecover	= 20.0f;
		}

		prevFixedUpdate_float = UserStagePlayingData.shared.applyItem_Float;
	}

	public void ApplyItem(uint itemID) {
		ApplyItem(BF2Table.shared.GetElement_EQUIP(itemID));
	}

	public bool AutoUseEquipItemByType(enTABLE_EQUIP_SUB equipType) {
		// Only in stage scenes and outside minigames.
		if (!BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE)) { return false; }
		if (StageManager.shared.bMinigame) { return false; }

		// Only when the slot isn't valid does it fetch the active item and try to consume one; it
		// returns true only when the count was used and the item applied.
		if (!UserStagePlayingData.shared.isValidateEquipByType(equipType)) {
			BF2TableElementEquip equipItem = UserInventoryInfo.shared.GetActiveEquipItemID(equipType);

			if (UserInventoryInfo.shared.UseEquipItemCount(equipType)) {
				StageInvenItem.shared.ApplyItem(equipItem);
				return true;
			}
		}

		return false;
	}

	void OnDestroy() {
		StageInvenItem.shared = null;
	}
}
