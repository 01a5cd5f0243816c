/*
 * Drives the reel slot of the character equipment panel. SetEquip stages a dropped item in a
 * hidden backup slot and then calls SetEquipOK. SetEquipOK copies the staged item into the visible
 * slot, records it as the equipped reel in UserInventoryInfo, redraws the icon, discards the
 * backup, plays the equip sound and resets the stage's reel value. In a stage scene outside a
 * minigame, it then applies the equipped reel to the stage. SetUnEquip undoes both the inventory
 * record and the stage value.
 */
using UnityEngine;

public class GUIInventory_Char_Reel : GUIInventory_Char_Base
{
    public GUIInventory_Char_Reel( UserInvenItem item) : base() 
    {        
        this.inventoryType = enTABLE_EQUIP_SUB.EQUIP_REEL;
        this.GUIInventory_Set_Char_Base(item);
    }
        
    public override enTABLE_EQUIP_SUB GetInventoryItemType()
    {
        return inventoryType;
    }
    public override void SetEquip(UserInvenItem invenItem, bool bEquipDirect)
    {
        if (invenItem != null)
        {
            // Dropping the item that is already equipped changes nothing; if that item's count is
            // zero, a confirm dialog is shown instead.
            if (invenSlot.invenItem != null && invenSlot.invenItem == invenItem)
            {
                if (invenSlot.invenItem.Count == 0)
                {                    
                    GUIGlobalDialog.Create_Confirm(null).Show(405060100);
                }
                return;
            }

            // A fresh, hidden backup slot holds the new item until SetEquipOK copies it into the
            // visible slot.
            this.invenSlot_Backup = new InventoryItemSlot();
            this.invenSlot_Backup.Set(invenItem);
            this.invenSlot_Backup.Hide();
            this.SetEquipOK(false);
        }
    }
    
    protected override void SetEquipImage(enTABLE_EQUIP_SUB equipType)
    {
        if (this.invenSlot != null)
        {

            this.invenSlot.sprIcon.SetPosition(-58.0f, -173.0f);        // 낚시대 - 릴대 위치 설정
            base.SetEquipImage(enTABLE_EQUIP_SUB.EQUIP_REEL);           // 릴대 아이콘 이미지 설정
        }
    }

    public bool SetEquipOK()
    {
        return this.SetEquipOK(false);
    }
    
    /// <summary>
    /// Requires invenSlot_Backup to have been filled by SetEquip, because it is read here and then
    /// set to null. When bSpendAble is true and the backup count is 0 or less, this returns false
    /// and nothing changes.
    /// </summary>
    public bool SetEquipOK( bool bSpendAble )
    {
        if ( bSpendAble )
        {
            int nCount = invenSlot_Backup.GetCount();
            if ( nCount <= 0 )
                return false;
        }
            
        this.invenSlot.Set( this.invenSlot_Backup.invenItem);
        UserInventoryInfo.shared.SetEquipedInventoryItem(inventoryType, invenSlot.invenItem);
		this.SetEquipImage(this.inventoryType);        
        this.invenSlot_Backup.Clear();
        this.invenSlot_Backup = null;

        GUIInventory.shared.PlayEquipSound();
        // The reel stage value is zeroed first, so the branch below starts from a clean state when
        // it re-applies the item.
        this.UnApplyToStage();

        // The active equip element is read before zero-count reel entries are removed. Without
        // bSpendAble it is applied unconditionally; with it, it is applied only when
        // UseEquipItemCount succeeds.
        if ( BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.STAGE) && false == StageManager.shared.bMinigame )
        {
            BF2TableElementEquip eleEquip                 = UserInventoryInfo.shared.GetActiveEquipItemID( enTABLE_EQUIP_SUB.EQUIP_REEL);
            UserInventoryInfo.shared.RemoveEquipItemZeroCount( enTABLE_EQUIP_SUB.EQUIP_REEL );

            //  소비형 아이템#일부러 분리 시킴.
            if (bSpendAble == false)
                StageInvenItem.shared.ApplyItem( eleEquip );
            else if (UserInventoryInfo.shared.UseEquipItemCount( enTABLE_EQUIP_SUB.EQUIP_REEL )) 
                StageInvenItem.shared.ApplyItem(eleEquip);
        }
        
        GUIInventory_Tabs.shared.SetActiveTab();
        return true;
    }

    private void UnApplyToStage()
    {
        UserStagePlayingData.shared.applyItem_Reel  = 0;    
    }

    /// <summary>
    /// The base slot is cleared first, then the inventory's equipped record, then the stage value.
    /// </summary>
    public override void SetUnEquip()
    {
        base.SetUnEquip();
        UserInventoryInfo.shared.SetUnEquipedInventoryItem(inventoryType);
        this.UnApplyToStage();
    }
}
