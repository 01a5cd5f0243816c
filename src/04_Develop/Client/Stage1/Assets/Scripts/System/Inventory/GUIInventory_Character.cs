/*
 * Runs the character equipment panel of the inventory. The constructor builds six equipment slot
 * objects, the character image and three character tabs, fills DicEquipItemType, and registers
 * touch handlers. An item dropped inside charWindowRect is routed by its table equip sub-type to
 * the matching slot's SetEquip. Touching an equipped slot picks the item up into the static
 * Take_Item_Equip, which follows the finger. Releasing it inside slotWindowRect unequips it;
 * releasing it elsewhere drops it. Clear unregisters input, clears every slot and tab, and resets
 * shared.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIInventory_Character
{
    /// <summary>
    /// Set by the constructor and reset to null by Clear, so it points at the most recently built
    /// panel until that panel is cleared.
    /// </summary>
    public static GUIInventory_Character shared = null;
    private GUIInventory_Char_Charm         invenCharCharm;
    private GUIInventory_Char_FishingLine   invenCharFishingLine;
    private GUIInventory_Char_FishingLoad   invenCharFishingLoad;
    private GUIInventory_Char_Image         invenCharImage;
    private GUIInventory_Char_Lure          invenCharLure;
    private GUIInventory_Char_Reel          invenCharReel;
    private GUIInventory_Char_Float         invenCharFloat;
    private GUIInventory_Char_Tab_Ariel     invenCharTabAriel;
    private GUIInventory_Char_Tab_Brendan   invenCharTabBrendan;
    private GUIInventory_Char_Tab_Joe       invenCharTabJoe;
    

    private SERect charWindowRect;
    private SERect slotWindowRect;

    //인벤토리 아이템 종류 (장착할 수 있는 12종류의 아이템타입)
    private Dictionary<enTABLE_EQUIP_SUB, GUIInventory_Char_Base> DicEquipItemType = new Dictionary<enTABLE_EQUIP_SUB, GUIInventory_Char_Base>();

    //TakeItem (장패창에서 장패슬롯 이동 때문)
    public static InventoryItemSlot Take_Item_Equip = new InventoryItemSlot();

    public Dictionary<enTABLE_EQUIP_SUB, GUIInventory_Char_Base> GetEquipItemDictionary()
    {
        return DicEquipItemType;
    }

    /// <summary>
    /// Returns false for IDs missing from the equip table; otherwise returns whether the item's
    /// sub-type has a slot here.
    /// </summary>
    public bool IsEquipItem( InventoryItemSlot itemSlot )
    {
        BF2TableElementEquip eleEquip = BF2Table.shared.GetElement_EQUIP( itemSlot.GetID() );
        if ( null == eleEquip )
            return false;

        return DicEquipItemType.ContainsKey( eleEquip.GetEquipSub() );
    }
	
	/// <summary>
	/// With bIncludeVitamin, any FOOD_USER item counts. Without it, FOOD_USER counts except for
	/// item ID 504010040.
	/// </summary>
	public bool isContainHumanFood(InventoryItemSlot itemSlot, bool bIncludeVitamin)
    {
        BF2TableElementEquip eleEquip = BF2Table.shared.GetElement_EQUIP(itemSlot.GetID());
        if ( null != eleEquip && (enTABLE_EQUIP_SUB.FOOD_USER == eleEquip.GetEquipSub()) && (true == bIncludeVitamin) )
            return true;
        else if (eleEquip != null  &&  enTABLE_EQUIP_SUB.FOOD_USER == eleEquip.GetEquipSub()  &&  504010040 != itemSlot.GetID())
            return true;
 
        return false;
    }

    public GUIInventory_Character( bool buyBrendan, bool buyAriel, bool buyJoe, UserInvenItem fishingLoad, UserInvenItem lure, UserInvenItem fishingLine, UserInvenItem charm, UserInvenItem reel, UserInvenItem Float, UserInvenItem humanFood, bool bActive, enANGLER angler )
    {
        GUIInventory_Character.shared   = this;

        this.invenCharCharm = new GUIInventory_Char_Charm( charm );
        this.invenCharFishingLine = new GUIInventory_Char_FishingLine(fishingLine);
        this.invenCharFishingLoad = new GUIInventory_Char_FishingLoad(fishingLoad);
        this.invenCharLure = new GUIInventory_Char_Lure(lure);
        this.invenCharReel = new GUIInventory_Char_Reel(reel);
        this.invenCharFloat = new GUIInventory_Char_Float(Float);
        this.invenCharImage = new GUIInventory_Char_Image(angler);
        // The currently active angler is always treated as bought and starts with the ACTIVE
        // frame; the others use their bought flag and the NORMAL frame.
        this.invenCharTabAriel = new GUIInventory_Char_Tab_Ariel(angler == enANGLER.ARIEL ? true : buyAriel, (ARIEL_IDX)(angler == enANGLER.ARIEL ? ARIEL_IDX.ACTIVE : ARIEL_IDX.NORMAL));
        this.invenCharTabBrendan = new GUIInventory_Char_Tab_Brendan(angler == enANGLER.BRANDEN ? true : buyBrendan, (BRENDAN_IDX)(angler == enANGLER.BRANDEN ? BRENDAN_IDX.ACTIVE : BRENDAN_IDX.NORMAL));
        this.invenCharTabJoe = new GUIInventory_Char_Tab_Joe(angler == enANGLER.JOE ? true : buyJoe, (JOE_IDX)(angler == enANGLER.JOE ? JOE_IDX.ACTIVE : JOE_IDX.NORMAL));
        // Must run after the slot objects exist, because the dictionary stores references to them.
        this.InitCharacter();
        UserInventoryInfo.shared.CheckEquipHumanFoodAuto();
        
        
        InputControl.shared.ADD_DelegateMethod(this.TouchBeginEquipItem, this.TouchMoveEquipItem, this.TouchEndEquipItem, (int)enINPUT_LAYER.INVENTORY_CHARACTER);
    }
    
    /// <summary>
    /// Both rectangles are in left-top screen coordinates, matching GetLTScreenPositionRate.
    /// Dictionary.Add throws on a duplicate key, so this may run only once per instance.
    /// </summary>
    private void InitCharacter()
    {
        //장패창 UI 
        charWindowRect.SetRect( 189.0f, 124.0f, 519.0f, 532.0f);
        
        //슬롯창 UI 
        slotWindowRect.SetRect(519.0f, 153.0f, 854.0f, 392.0f);
        DicEquipItemType.Add( enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE, invenCharFishingLoad);     // 낚시대
        DicEquipItemType.Add( enTABLE_EQUIP_SUB.EQUIP_LURE, invenCharLure);                    // 미끼
        DicEquipItemType.Add( enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE, invenCharFishingLine);     // 낚시줄
        DicEquipItemType.Add( enTABLE_EQUIP_SUB.CHARM_WOOD, invenCharCharm );                   // 부적
        DicEquipItemType.Add( enTABLE_EQUIP_SUB.EQUIP_REEL, invenCharReel);                    // 릴대
        DicEquipItemType.Add( enTABLE_EQUIP_SUB.EQUIP_FLOAT, invenCharFloat);                   // 봉돌
    }

    /// <summary>
    /// Returns null when the ID has no equip table entry or its sub-type has no slot.
    /// </summary>
    public GUIInventory_Char_Base GetEquipItemType( uint id )
    {
        BF2TableElementEquip eleEquip = BF2Table.shared.GetElement_EQUIP(id);
        if (null == eleEquip)
            return null;

        if (DicEquipItemType.ContainsKey(eleEquip.GetEquipSub()))
        {
            return DicEquipItemType[eleEquip.GetEquipSub()];
        }
        return null;
    }

    public GUIInventory_Char_Base GetEquipItemTypeFromEnum(enTABLE_EQUIP_SUB tableSub)
    {
        if ( DicEquipItemType.ContainsKey(tableSub) )
        {
            return DicEquipItemType[tableSub];
        }
        return null;
    }

    //Change the Char Swap
    public void SetActiveCharControlState(enANGLER angler)
    {
        //Default state
        invenCharTabAriel.SetControlState( ARIEL_IDX.NORMAL );
        invenCharTabBrendan.SetControlState(BRENDAN_IDX.NORMAL);
        invenCharTabJoe.SetControlState(JOE_IDX.NORMAL);

        //Active state
        switch(angler)
        {
            // All three tabs were reset to NORMAL above, so only the chosen angler ends up ACTIVE.
            // An unlisted angler leaves every tab NORMAL and the image unchanged.
            case enANGLER.JOE:
                invenCharTabJoe.SetControlState(JOE_IDX.ACTIVE);
                invenCharImage.SetMotionImage( INVEN_CHARACTER_IDX.JOE_ACTION );
                break;
            case enANGLER.ARIEL:
                invenCharTabAriel.SetControlState(ARIEL_IDX.ACTIVE);
                invenCharImage.SetMotionImage(INVEN_CHARACTER_IDX.ARIEL_ACTION);
                break;
            case enANGLER.BRANDEN:
                invenCharTabBrendan.SetControlState(BRENDAN_IDX.ACTIVE);
                invenCharImage.SetMotionImage(INVEN_CHARACTER_IDX.BRENDAN_ACTION);
                break;
        }
    }

    /// <summary>
    /// Returns false for a null slot or item, a drop outside the character window, or an unmapped
    /// sub-type. Returns true once SetEquip has been called.
    /// </summary>
    public bool EquipItemProcess( InventoryItemSlot itemSlot, BF2Touch touch )
    {

        if (itemSlot == null)
            return false;

        if (itemSlot.invenItem == null) {
            return false;
        }

        //inven character windows touch
        if (charWindowRect.PtInRect(touch.GetLTScreenPositionRate()))
        {
            GUIInventory_Char_Base compCharType = this.GetEquipItemType(itemSlot.invenItem.id);
            if (compCharType != null)
            {                
                compCharType.SetEquip(itemSlot.invenItem);
                return true;
            }
        }
        return false;
    }

    // 낚시장패슬롯 TakeItem setPosition
    public void SetTakeItemPosition(  BF2Touch touch  )
    {
        // Only moves an icon while a real item (ID > 0) with a sprite is held. Shifting by (540,
        // 320) means a touch at (600, 400) puts the icon at (60, 80).
        if ( Take_Item_Equip.GetID() > 0 && Take_Item_Equip.sprIcon != null )
        {
            Vector2 screenPos = touch.GetLTScreenPositionRate();
            screenPos.x -= 540.0f;
            screenPos.y -= 320.0f;
            Take_Item_Equip.sprIcon.SetPosition( screenPos );
        }
    }

    //해당 item active
    private void ActiveEquipItem( InventoryItemSlot itemSlot, BF2Touch touch )
    {
        // Set must create the sprite before it is positioned, scaled and tinted below. The scale
        // is the product of the two tab scale factors.
        Take_Item_Equip.Set(itemSlot.invenItem);
        this.SetTakeItemPosition( touch );
        Take_Item_Equip.sprIcon.SetScale(GUIInventory_Tabs.IconScale * GUIInventory_Tabs.IconTakeScale, GUIInventory_Tabs.IconScale * GUIInventory_Tabs.IconTakeScale);
        Take_Item_Equip.sprIcon.SetColor(new Color(0.8f, 0.8f, 0.8f, 0.9f)); //반투명
        Take_Item_Equip.sprIcon.UpdateAnimationRecursively();

        GUIInventory.shared.PlayButtonSound();
    }

    //해당 item Active Clear
    private void ClearActiveEquipItem()
    {
        Take_Item_Equip.Clear();
    }

    /// <summary>
    /// Unlike DicEquipItemType, this maps FOOD_USER to the float slot and has no EQUIP_FLOAT case,
    /// so EQUIP_FLOAT yields null here.
    /// </summary>
    private GUIInventory_Char_Base GetInvenCharBase( enTABLE_EQUIP_SUB type )
    {
        if (type == enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE)         // 낚시대
        {
            return this.invenCharFishingLoad;
        }
        else if (type == enTABLE_EQUIP_SUB.EQUIP_REEL)              // 릴대
        {
            return this.invenCharReel;
        }
        else if (type == enTABLE_EQUIP_SUB.FOOD_USER)
        {
            return this.invenCharFloat;
        }
        else if (type == enTABLE_EQUIP_SUB.EQUIP_LURE)             // 미끼
        {
            return this.invenCharLure;
        }
        else if (type == enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE)     // 낚시줄   
        {
            return this.invenCharFishingLine;
        }        
        else if (type == enTABLE_EQUIP_SUB.CHARM_WOOD)             // 부적  
        {
            return this.invenCharCharm;
        }
        return null;
    }

    //현재 장착중인 아이템ID 
    public uint GetActivateEquipItemID_(enTABLE_EQUIP_SUB type)
    {
        // Returns 0 when the type has no slot here.
        GUIInventory_Char_Base compBase = this.GetInvenCharBase(type);
        if ( null != compBase )
            return compBase.GetInventoryItemSlot().GetID();
        

        return 0;
    }
    
    //TouchBegin EquipPart
    public bool TouchBeginEquipItem(Vector2 vLTPos, BF2Touch touch)
    {
        // 낚시대,릴대,미끼,낚시줄,부적,봉돌 ActiveSkill 
        if (GUIStagePause.shared != null  &&  GUIStagePause.shared.GetbShow()) {
            return false;
        }

        // Slots are tested in a fixed order, and the first slot containing the touch is picked up.
        if (this.invenCharFishingLoad.IsClickedEquipItem(touch))
        {
            this.ActiveEquipItem(this.invenCharFishingLoad.GetInventoryItemSlot(), touch);
            return true;
        }

        if (this.invenCharLure.IsClickedEquipItem(touch))
        {
            this.ActiveEquipItem(this.invenCharLure.GetInventoryItemSlot(), touch);
            return true;
        }

        if (this.invenCharFishingLine.IsClickedEquipItem(touch))
        {
            this.ActiveEquipItem(this.invenCharFishingLine.GetInventoryItemSlot(), touch);
            return true;
        }

        if (this.invenCharCharm.IsClickedEquipItem(touch))
        {
            this.ActiveEquipItem(this.invenCharCharm.GetInventoryItemSlot(), touch);
            return true;
        }

        if (this.invenCharReel.IsClickedEquipItem(touch))
        {
            this.ActiveEquipItem(this.invenCharReel.GetInventoryItemSlot(), touch);
            return true;
        }

        if (this.invenCharFloat.IsClickedEquipItem(touch))
        {
            this.ActiveEquipItem(this.invenCharFloat.GetInventoryItemSlot(), touch);
            return true;
        }
        
        return false;
    }

    //TouchMove
    public void TouchMoveEquipItem(Vector2 vLTPos, BF2Touch touch)
    {
        // Keeps the held icon under the finger during a drag.
        if ( Take_Item_Equip != null && Take_Item_Equip.sprIcon != null )
        {
            this.SetTakeItemPosition( touch );
        }
    }
    
    //TouchEnd
    public void TouchEndEquipItem(Vector2 vLTPos, BF2Touch touch)
    {
        // A release inside the slot window unequips the held item if it has table item info; a
        // release anywhere else just drops the held item.
        if (slotWindowRect.PtInRect(touch.GetLTScreenPositionRate()))
        {            
            BF2TableElementEquip eleEquip = BF2Table.shared.GetElement_EQUIP(Take_Item_Equip.GetID());
            if (eleEquip != null && eleEquip.ItemInfo != null)
            {
                this.TouchUnEquipOK();
            }

        }
        else
        {            
            ClearActiveEquipItem();
        }       
    }
    
     private bool TouchUnEquipOK()
    {
        // Zero-count entries are removed from the equipped records before the slot is unequipped.
        // The held item's realTab is read before ClearActiveEquipItem empties it, so this order
        // must stay.
        GUIInventory_Char_Base compCharType = this.GetEquipItemType(Take_Item_Equip.GetID());
        if (compCharType != null)
        {
            if (Take_Item_Equip.GetCount() <= 0)
                UserInventoryInfo.shared.RemoveEquipItemZeroCount(compCharType.GetInventoryItemType());

            compCharType.SetUnEquip();
            UserStagePlayingData.shared.SetUnEquipItem(compCharType.GetInventoryItemType());
            
            GUIInventory_Tabs.shared.SetActiveTab( Take_Item_Equip.invenItem.realTab );
            GUIInventory_Tabs.shared.SetActiveImageIcons();
            this.ClearActiveEquipItem();
        }
        return true;
    }

    /// <summary>
    /// Drops the held item without unequipping anything.
    /// </summary>
    private bool TouchUnEquipNO()
    {

        this.ClearActiveEquipItem();
        return true;
    }




    /// <summary>
    /// Unregisters the panel's own input layer along with the tabs' layers through their Clear
    /// calls. Nulling shared last means later callers see no active panel.
    /// </summary>
    public void Clear()
    {
        this.DicEquipItemType.Clear();
        Take_Item_Equip.Clear();
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.INVENTORY_CHARACTER);

        this.invenCharCharm.Clear();
        this.invenCharFishingLine.Clear();
        this.invenCharFishingLoad.Clear();
        this.invenCharImage.Clear();
        this.invenCharLure.Clear();
        this.invenCharReel.Clear();
        this.invenCharFloat.Clear();

        this.invenCharTabAriel.Clear();
        this.invenCharTabBrendan.Clear();
        this.invenCharTabJoe.Clear();

        shared = null;
    }

    /// <summary>
    /// Only the six equipment slots are refreshed; the character image and tabs are left as they
    /// are.
    /// </summary>
    public void RefreshAll()
    {
        this.invenCharCharm.SetRefresh(null);
        this.invenCharFishingLine.SetRefresh(null);
        this.invenCharFishingLoad.SetRefresh(null);
        this.invenCharLure.SetRefresh(null);        
        this.invenCharReel.SetRefresh(null);
        this.invenCharFloat.SetRefresh(null);
    }


}
