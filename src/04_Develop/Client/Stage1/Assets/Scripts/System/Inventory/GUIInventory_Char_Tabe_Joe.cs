/*
 * Shows Joe's character tab and handles touches on it. The constructor creates the icon and
 * registers touch handlers on Joe's input layer. A touch on a bought tab makes Joe the active
 * character. On an unbought tab, a touch opens a yes/no purchase dialog showing the price.
 * BuyCharacterOK either sends the purchase request or, if coins are short, offers the coin shop,
 * whose callback retries the purchase. A successful purchase marks the tab bought and activates
 * Joe. Clear removes the sprite and the input layer.
 */
using UnityEngine;

public class GUIInventory_Char_Tab_Joe : GUIInventory_Char_Tab_Base
{
    public GUIInventory_Char_Tab_Joe( bool buyChar_, JOE_IDX joeIdx ) : base()
    {        
        this.buyChar = buyChar_;
        // An unbought character always uses the NOT frame, whatever index was passed.
        if (false == buyChar)
        {
            joeIdx = JOE_IDX.NOT;
        }            
        this.sprIcon = SpritePlay.CreateSpritePlay(GUIInventory.shared.GetPanel(), BF2FilePath.INVENTORY + GUIInventory.InvenSprFile, (int)joeIdx);        
        this.sprIcon.SetPosition(new Vector2(-401.0f, -172.0f));

        InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, (int)enINPUT_LAYER.INVENTORY_CHAR_TAB_JOE);
    }

    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // While the pause dialog is visible, the touch is not handled here.
        if (GUIStagePause.shared != null  &&  GUIStagePause.shared.GetbShow()) {
            return false;
        }
        SERect sRect;
        sprIcon.GetBoundaryRect(out sRect);
        if (sRect.PtInRect(touch.GetLTScreenPositionRate()))
        {            
            GUIInventory.shared.PlayButtonSound();
            if (buyChar)
                GUIInventory_Character.shared.SetActiveCharControlState(enANGLER.JOE);
            else
            {
                BF2TableElementEquip eleEquip = BF2Table.shared.GetElement_EQUIP(UserInventoryItemID.CHAR_JOE);
                BF2TableElementString eleString = BF2Table.shared.GetElement_STRING(401070030);
                // The dialog appears only when the equip entry has item info and the string
                // exists; the touch still returns true if it does not.
                if (eleEquip != null && eleEquip.HasItemInfo && null != eleString)
                {
                    eleString.SetAppendFormatString(0, eleEquip.ItemInfo.BuyPrice);
                    GUIGlobalDialog.Create_YesNo(this.BuyCharacterOK).Show(401070030, eleString.GetString());
                }
            }

            return true;
        }
        return false;
    }
    public void TouchMove(Vector2 vLTPos, BF2Touch touch) {}
    public void TouchEnd(Vector2 vLTPos, BF2Touch touch) {}
    
    //Change Image
    public void SetControlState(JOE_IDX joeIdx)
    {
        // Keeps the NOT frame while unbought, so state changes cannot reveal a locked character.
        if (buyChar)
            sprIcon.SetMotion((int)joeIdx);
        else
            sprIcon.SetMotion((int)JOE_IDX.NOT);
    }

    private void BuyResult( enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1 )
    {
        // Only SUCCESS is handled. Setting buyChar makes later touches switch the character
        // instead of offering a purchase.
        if ( enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == nResult)
        {
            BF2Sound.PlayBuyItem();
            BF2TableElementEquip eleEquip = UserInventoryInfo.shared.GetTableEquipCharacter(enANGLER.JOE);
            GUIGlobalDialog.Create_Confirm(null).Show(405060040, BF2Table.shared.GetElement_STRING(405060040).AppendFormat(0, eleEquip.ItemInfo.EleStrName.GetString()));
            buyChar = true;
            GUIInventory_Character.shared.SetActiveCharControlState(enANGLER.JOE);
        }
    }

    public bool BuyCharacterOK()
    {
        BF2TableElementEquip eleEquip = UserInventoryInfo.shared.GetTableEquipCharacter(enANGLER.JOE);

        // For example, 900 coins against a price of 1000 opens the coin-shop prompt instead of
        // sending the request.
        if (UserProfileInfo.shared.GetCoin() < eleEquip.ItemInfo.BuyPrice)
            GUIGlobalDialog.Create_YesNo(this.OnOpenCoinShopOK_BuyChar).Show(404070040);
        else
            PacketHandler_BuyGoods.BuyGoods( eleEquip.ItemInfo.GoodsCode, false, BuyResult);

        return true;
    }

    public bool OnOpenCoinShopOK_BuyChar()
    {
        GUIInventory.shared.OnOpenCoinShopOK( CoinChargeResult);
        return true;
    }

    //BuyCharacter
    public void CoinChargeResult(bool buyItem)
    {                
        // After a successful charge the purchase is retried; BuyCharacterOK checks the balance
        // again, so a still-short balance prompts once more.
        if (buyItem == true)
        {
            this.BuyCharacterOK();
            return;
        }        
    }

    /// <summary>
    /// Destroys the icon through the base, then unregisters Joe's touch layer so the handlers stop
    /// receiving input.
    /// </summary>
    public void Clear()
    {
        base.Clear();
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.INVENTORY_CHAR_TAB_JOE);
    }
}
