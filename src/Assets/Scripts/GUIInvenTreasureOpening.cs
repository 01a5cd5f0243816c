/*
 * Runs the open-treasure-box flow for an inventory item: it checks login, sends a use-item request
 * and waits for the reply, then shows a dialog with a box animation and one line per reward. Open
 * builds a host component and starts TryUseItem, and LoginCheckResult either sends the request or
 * cancels. ServerEventHandler accepts a USE_ITEM reply only while the inherited bWaitingResponse
 * flag is set, and on success calls Setup. Setup builds the reward dialog and enables the
 * component so FixedUpdate counts fShowTime. A touch after three seconds reports true and destroys
 * the host, while failures end in Cancel, which reports false, or in a retry dialog whose cancel
 * choice is Cancel.
 */
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
using UnityEngine;

public class GUIInvenTreasureOpening : BFPacketHandler
{
    List<uint>      gainItemID      = new List<uint>();
    List<int>       gainItemCount   = new List<int>();
    
    /// <summary>
    /// Stays null until a successful server reply reaches Setup.
    /// </summary>
    GUIGlobalDialog dialog          = null;
    AnimationPlay   aniTreasureBox  = null;

    /// <summary>
    /// Called with false from Cancel and with true when the player dismisses the reward dialog; it
    /// may be null.
    /// </summary>
    Action< bool >  actionTreasureResult;
    
    UserInvenItem   invenItem;
    uint            requested_boxID;
    /// <summary>
    /// Gates the time counter in FixedUpdate so it starts only once the reward dialog exists.
    /// </summary>
    bool            bSetupComplete  = false;
    /// <summary>
    /// Seconds accumulated since Setup finished; TouchBegin ignores dismissal until this reaches 3.
    /// </summary>
    float           fShowTime       = 0.0f;
    
    //---------------------------------------------------------------------------------------------------------------------

    public static void Open(UserInvenItem invenItem, Action< bool > actionTreasureResult)
    {
        GameObject objHost = new GameObject("GUIInvenTreasureOpening");
        GUIInvenTreasureOpening invenTreasure = objHost.AddComponent<GUIInvenTreasureOpening>();
        invenTreasure.invenItem = invenItem;
        invenTreasure.actionTreasureResult = actionTreasureResult;
        
        // Both fields are set before TryUseItem, because the login and request callbacks read
        // them.
        invenTreasure.TryUseItem();
    }

    //---------------------------------------------------------------------------------------------------------------------

    protected override void Awake()
    {
        // Set before base.Awake so the value is in place when the base class initialises.
        this.handleOrder                        = -99999;
        base.Awake();

        // A disabled behaviour gets no FixedUpdate calls, so fShowTime cannot advance before Setup
        // enables it.
        base.enabled          = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    //---------------------------------------------------------------------------------------------------------------------
    // Check Login Status

    void LoginCheckResult(bool bResult)
    {
        if(bResult == true)
        {
            // requestSend_UseItem is passed as the sender, and its bool argument tells it whether
            // a connection is available.
            Request(requestSend_UseItem);
        }
        else
        {
            Cancel();
        }
    }

    //---------------------------------------------------------------------------------------------------------------------

    bool requestSend_UseItem(bool bConnect)
    {
        if(bConnect == true)
        {
            requested_boxID = invenItem.id;
            
            // Shows the waiting indicator for the USE_ITEM reply before the request goes out.
            GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.USE_ITEM);
    
            // Tab and slot are narrowed to byte for the request.
            BFProxyServer.shared.Server.UseItem((byte)invenItem.realTab, (byte)invenItem.realSlot, 1);

            return true;
        }
        else
        {
            // When there is no connection, the retry dialog re-enters this method or cancels, and
            // the method returns false.
            OpenRetryDialog(requestSend_UseItem, Cancel);
            return false;
        }
    }

    //---------------------------------------------------------------------------------------------------------------------

    bool Cancel()
    {
        // The callback runs before the host is destroyed, so the caller hears false first.
        if (actionTreasureResult != null)
        {
            actionTreasureResult(false);
        }

        DestroyImmediate(base.gameObject);

        return true;
    }

    //---------------------------------------------------------------------------------------------------------------------
    // Server Response

    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch(code)
        {
        case NOTIFY_EVENT_CODE.USE_ITEM:
            {
                // Clearing the flag means a duplicate USE_ITEM reply is ignored.
                if(bWaitingResponse == false)
                {
                    break;
                }
                bWaitingResponse = false;

                // Only a retCode of 0 counts as success, and any other value cancels.
                if(retCode == 0)
                {
                    // param1 is cast to the item code that selects the reward goods in the table.
                    uint uiItemCode = (uint)param1;
                    List< BF2GoodsInfo > listTreasureGoodsInfo = BF2Table.shared.GetGoodsInfo( uiItemCode);

                    UserInventoryInfo.shared.CheckInventoryLastGainItemFoodUser(listTreasureGoodsInfo);

                    if(listTreasureGoodsInfo != null)
                    {
                        Setup(listTreasureGoodsInfo);
                    }
                    else
                    {
                        Cancel();
                    }
                }
                else
                {
                    Cancel();
                }
            }
            break;

        case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
            {
                // A retry is offered only if a request was in flight, and the flag is cleared in
                // either case.
                if(bWaitingResponse == true)
                {
                    OpenRetryDialog(requestSend_UseItem, Cancel);
                }
                bWaitingResponse = false;
            }
            break;
        }
    }
    
    //---------------------------------------------------------------------------------------------------------------------

    void TryUseItem()
    {
        GUIGlobalLoginCheck.LoginCheckWithRetryDialog(LoginCheckResult);
    }
    
    //---------------------------------------------------------------------------------------------------------------------
    
    void Setup(List<BF2GoodsInfo> listGoodsInfo)
    {
        dialog = GUIGlobalDialog.Create();
        dialog.deleBeginMethod_Intercept = TouchBegin;
        dialog.Show(0, 600, 400);

        aniTreasureBox = AnimationPlay.CreateAnimationPlay(dialog.panel, BF2FilePath.MINIGAME + "MINIGAME_TREASURE.ANI", 6);
        aniTreasureBox.bEndAnimation = false;
        // The box animation plays a single loop.
        aniTreasureBox.SetMaxLoopCnt(1);
        aniTreasureBox.SetPosition(0, 0);

        SETextMesh_Play textInfo = SETextMesh_Play.CreateTextMeshPlay(dialog.panel, 401040130, 0);
        textInfo.SetCenterAlignment();
        textInfo.SetPosition(0, -165);
        
        float posY = 70;
        for (int i = 0; i < listGoodsInfo.Count; i++)
        {
            BF2TableElementItemInfo itemElement = BF2Table.shared.GetItemInfo(listGoodsInfo[i].ItemCode);
            // Goods without an item-info entry are skipped and take no vertical space.
            if (itemElement == null)
                continue;

            SETextMesh_Play   text = null;
            
            // Item code 1000000 uses a count-only text format, and every other item uses a format
            // with its name and count.
            if (listGoodsInfo[i].ItemCode == 1000000)
            {
                text = SETextMesh_Play.CreateTextMeshPlay(dialog.panel, 401040140);
                text.textMesh.SetAppendFormatInTable(0, listGoodsInfo[i].Count);
            }
            else
            {
                text = SETextMesh_Play.CreateTextMeshPlay(dialog.panel, 401040150);
                text.textMesh.SetAppendFormatInTable(0, itemElement.EleStrName.GetString(), listGoodsInfo[i].Count);
            }
            
            text.SetCenterUpAlignment();
            text.SetPosition(0, posY);
    
            posY += (text.textMesh.GetSize().y + 10);
        }

        bSetupComplete = true;

        // Enabling the component starts FixedUpdate.
        enabled = true;
    }

    //---------------------------------------------------------------------------------------------------------------------
    
    bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Earlier touches do nothing but still return true, so the reward stays on screen for at
        // least three seconds.
        if (fShowTime >= 3.0f)
        {
            if(actionTreasureResult != null)
            {
                actionTreasureResult(true);
            }
            
            dialog.Hide();

            DestroyImmediate(this.gameObject);
        }

        return true;
    }
    
    //---------------------------------------------------------------------------------------------------------------------

    void FixedUpdate()
    {
        if(bSetupComplete == true)
        {
            // Time accumulates only after Setup has completed.
            fShowTime += Time.deltaTime;
        }
    }

    //---------------------------------------------------------------------------------------------------------------------
}
