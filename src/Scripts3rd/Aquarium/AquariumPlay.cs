/*
 * Runs the aquarium scene as a Unity component. Awake loads the shared aquarium data, registers
 * touch and back-key handlers per input layer, and builds the stage background, tombstones, fish
 * and decoration items. For the player's own aquarium it also requests coins for fish whose happy
 * time has reached their grade's threshold. FixedUpdate opens the main menu once the screen fade
 * finishes and auto-hides it after idle time, while a 60-second repeating check clears old
 * tombstone fish. Switching or buying aquariums, moving fish and editor drags update the static
 * current index and shared data and rebuild scene objects. OnDestroy stamps the exit time,
 * unregisters input and saves locally.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AquariumPlay : MonoBehaviour
{
    /// <summary>
    /// Aquarium slot selector whose values 0 to 2 are used as indices into aquariumAll; Awake casts
    /// _1 to open a visit at index 0, and _NONE is -1, outside that index range.
    /// </summary>
    public enum AQUA_CHANGE_NUM
    {

        _NONE = -1,
        _1 = 0,
        _2 = 1,
        _3 = 2,
    }

    /// <summary>
    /// Static Property List
    /// </summary>
    public static AquariumPlay shared = null;

    /// <summary>
    /// Display name of the visited user; Awake formats it into the name label only when
    /// bOtherPlayerEnterAquarium is set.
    /// </summary>
    public static string enterAquariumOtherUserName = string.Empty;

    /// <summary>
    /// True while showing someone else's aquarium: Awake then opens index 0, and the purchase
    /// offer, item editing, tombstone touches, the tutorial, coin requests and the stomach timer
    /// are all skipped.
    /// </summary>
    public static bool bOtherPlayerEnterAquarium = false;

    public static string strPrevSceneName;
    
    /// <summary>
    /// Static, so it keeps its value across scene loads; set when the tutorial component is added
    /// and checked by the menu and touch handlers to block normal input.
    /// </summary>
    public static bool bTutorialMode = false;
    public static bool bReTutorial = false;

    /// <summary>
    /// Static five-entry table of fish counts per size level, kept separate from the instance table
    /// cameraLevelMaxFish.
    /// </summary>
    public static int[] aquariumShowMaxFish = new int[] { 25, 18, 14, 10, 7 };

    /// <summary>
    /// Static Value..
    /// </summary>
    protected static int currAquariumIndex = 0;
    /// <summary>
    /// Static flag behind EditorState; being static it is shared by every instance, and
    /// InitAquariumPlay resets it to false in Awake.
    /// </summary>
    private static bool editorState = false;

    /// <summary>
    /// Property List
    /// </summary>
    public SETextMesh_Play txtAquariumUserName;

    public float fAdjustFishSpeed = 0.7f; // 어항에서 물고기 속도 조절 상수

    /// <summary>
    /// Touch position, in screen-rate coordinates, where the current editor drag began; reset to
    /// zero when the touch ends.
    /// </summary>
    Vector2 touchPosItemObject = Vector2.zero;
    /// <summary>
    /// Filled by reference from the hit test with the touched object's starting position, then
    /// passed with touchPosItemObject to Move_ActiveObject on each move.
    /// </summary>
    Vector2 touchAniStartPos = Vector2.zero;
    /// <summary>
    /// One tombstone per fish grade, indexed by grade 0 to 4; entries are created by
    /// SetTombStoneImage and must exist before SetInitFish or any grade lookup runs.
    /// </summary>
    TombStone[] arrTombStone = new TombStone[5]; // [5]
    /// <summary>
    /// Fish food animations currently on screen; DeleteFishFoods destroys them all when the
    /// aquarium changes.
    /// </summary>
    List<AnimationPlay> listFishFoodObject = new List<AnimationPlay>();

    /// <summary>
    /// Single bubble effect reused for every fish-area tap; FixedUpdate deactivates it once its
    /// animation reaches the last frame.
    /// </summary>
    AnimationPlay aniTouchBubbleBubble;

    /// <summary>
    /// Optional callbacks that the touch handlers fire only when the touched or released item has
    /// the id compared there.
    /// </summary>
    public delegateClickButton deleClick_TouchBeginItemObject;
    public delegateClickButton deleClick_TouchEndItemObject;

    /// <summary>
    /// Decoration animations of the current aquarium keyed by item serial number, which is also
    /// stored in each animation's custumData so touch code can map an object back to its entry.
    /// </summary>
    public Dictionary<ulong, AnimationPlay> dicAniPlay = new Dictionary<ulong, AnimationPlay>();

    /// <summary>
    /// Grade index of the tombstone pressed on touch begin, or -1; touch end only acts when it is
    /// non-negative.
    /// </summary>
    int currTombStoneIndex = -1;

    GUIPopupFishingPlayInfo_Minigame guiPopupSytatia;

    /// <summary>
    /// Aquarium data set being shown, taken from UserAquariumInfo in Awake.
    /// </summary>
    protected AquariumData aquaData;

    /// <summary>
    /// Size level of the current aquarium, used to index the five editor rects; -1 until Awake
    /// reads sizeLevel.
    /// </summary>
    protected int currAquaCameraLevel = -1;
    /// <summary>
    /// Counts FixedUpdate calls since the last menu interaction; CheckAquaMainMenu_Close hides the
    /// menu when it reaches BF2Global.GAME_FRAME * 7.
    /// </summary>
    protected int aquaMenuHideTime = 0; // Second * timeBaseRate..

    public AquariumUI AquariumUIShared = null;

    public IUIObject BGInvenUIObj;
    public IUIObject ShineInvenUIObj;

    /// <summary>
    /// Camera rect per size level, filled in Awake; higher levels get smaller rects.
    /// </summary>
    protected SERect[] AquariumEditorRect = new SERect[5];
    /// <summary>
    /// Fixed screen area matching the literal rect that Check_InitAquariumMenu passes to
    /// SetDrawRect.
    /// </summary>
    SERect AquariumEditorScreenRect = new SERect(0.0f, 128.0f, 768.0f, 640.0f);

    /// <summary>
    /// Max fish per size level read by GetMaxFishCount; sizeLevel must be 0 to 4 to stay in range.
    /// </summary>
    int[] cameraLevelMaxFish = new int[] { 30, 25, 20, 15, 10 };

    /// <summary>
    /// Stored by SetCurrentTombStoneFishLevel for callers to read back; starts at -1.
    /// </summary>
    int currTombstoneFishLevel = -1;

    public void SetCurrentTombStoneFishLevel(int fishLv)
    {
        currTombstoneFishLevel = fishLv;
    }

    public int GetCurrentTombStoneFishLevel() { return currTombstoneFishLevel; }

    /// <summary>
    /// Seconds away since the last exit, as computed in Awake by SetAquariumTimeSecond.
    /// </summary>
    public int GetElapsedSecond() { return elapsedTickForTotalSecond; }

    public bool GetbIsInitMenu() { return bInitMenu; }

    public SETextMesh_Play GetAquariumUserName() { return txtAquariumUserName; }

    /// <summary>
    /// Resets per-scene flags; Awake calls it before registering input handlers, so they start with
    /// the menu not initialised and editor mode off.
    /// </summary>
    protected void InitAquariumPlay()
    {
        bInitMenu = false;
        editorState = false;
    }

    public void SetAquariumUIActive()
    {
        AquariumUIShared.ShowUIs();
    }

    /// <summary>
    /// Throws while currAquaCameraLevel is still -1 or above 4, so it is only valid after Awake has
    /// read sizeLevel.
    /// </summary>
    public SERect GetCurrentAquariumEditorRect() { return AquariumEditorRect[currAquaCameraLevel]; }
    public SERect GetAquariumEditorRect(int idx) { return AquariumEditorRect[idx]; }
    public SERect GetAquariumEditorScreenRect() { return AquariumEditorScreenRect; }

    /// <summary>
    /// Chooses the data folder by the first matching substring in the resource name, tested in the
    /// order below. For example, 'AQUARIUM_FISH_X' contains both 'FISH_' and 'AQUARIUM_' and maps
    /// to 'data/04_FISH/AQUARIUM_FISH_X' because FISH_ is tested first. Names matching none of them
    /// go to the UI folder.
    /// </summary>
    public string GetFolderResourceName(BF2TableResElement element)
    {
        string path = null;

        if (element.GetResName().IndexOf("WORLDMAP") > -1)
        {
            path = "data/01_worldmap/";
        }
        else if (element.GetResName().IndexOf("LOCAL_") > -1)
        {
            path = "data/02_localmap/";
        }
        else if (element.GetResName().IndexOf("CHARACTER") > -1)
        {
            path = "data/03_characters/";
        }
        else if (element.GetResName().IndexOf("FISH_") > -1)
        {
            path = "data/04_FISH/";
        }
        else if (element.GetResName().IndexOf("AQUARIUM_") > -1)
        {
            path = "data/05_AQUARIUM/";
        }
        else
        {
            path = "data/07_UI/";
        }

        return (path + element.GetResName());
    }

    /// <summary>
    /// Indexes by the stored sizeLevel of the current aquarium rather than by currAquaCameraLevel.
    /// </summary>
    public int GetMaxFishCount() { return cameraLevelMaxFish[(int)GetAquariumInfo().sizeLevel]; }

    public List<AnimationPlay> GetListFishFoodObject() { return listFishFoodObject; }

    public int AquaMenuHideTime { get { return aquaMenuHideTime; } set { aquaMenuHideTime = value; } }

    /// <summary>
    /// The setter both moves the camera level and persists it as the aquarium's size level in
    /// AquaData, so the two stay equal.
    /// </summary>
    public int CurrAquaCameraLevel
    {
        get { return currAquaCameraLevel; }
        set 
        {
            currAquaCameraLevel = value;
            AquaData.SetAquaInfoSizeLevel(currAquariumIndex, (byte)value);

        }
    }

    public void AddListFishFoodObject(AnimationPlay aniFishFood) { listFishFoodObject.Add(aniFishFood); }

    /// <summary>
    /// Removes the entry before destroying it so the list never holds a destroyed animation.
    /// </summary>
    public void DeleteFishFoodObject(AnimationPlay aniFishFood)
    {
        listFishFoodObject.Remove(aniFishFood);
        aniFishFood.Destroy();
    }

    /// <summary>
    /// Both overloads index aquaData.aquariumAll directly and throw for an index outside the array.
    /// </summary>
    public AquariumInfo GetAquariumInfo() { return aquaData.aquariumAll[currAquariumIndex]; }
    public AquariumInfo GetAquariumInfo(int idx) { return aquaData.aquariumAll[idx]; }

    public TombStone GetLevelTombStone(int level) { return arrTombStone[level]; }

    public bool EditorState
    {
        get { return editorState; }
        set { editorState = value; }
    }

    public int CurrAquariumIndex { get { return currAquariumIndex; } set { currAquariumIndex = value; } }

    /// <summary>
    /// The setter discards its value, so aquaData is only assigned in Awake.
    /// </summary>
    public AquariumData AquaData { get { return aquaData; } set { } }

    /// <summary>
    /// Converts the percent stored for a rate level into a scale factor; for example, a stored 80
    /// gives 0.8. An unknown level falls back to the entry for key 3, which must exist or the
    /// lookup throws.
    /// </summary>
    public float GetAquariumObjRate(int level)
    {
        if (aquaData.DicObjectRateLevel.ContainsKey(level) == false)
        {
            return aquaData.DicObjectRateLevel[3] * 0.01f;
        }
        return aquaData.DicObjectRateLevel[level] * 0.01f;
    }

    /// <summary>
    /// FishFood 관련 함수들
    /// </summary>
    public int CompareFF(FishFoodInfo first, FishFoodInfo sec) { return first.id.CompareTo(sec.id); }

    /// <summary>
    /// Action 계열 함수들
    /// </summary>
    public void ACT_AquariumShowFish(bool enabled)
    {
        // True rebuilds fish and tombstones through SetInitFish; false only empties the B1 and F2
        // play layers and leaves the data untouched.
        if (enabled)
        {
            SetInitFish();
        }
        else
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B1).DestroyAllObject(false);
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.F2).DestroyAllObject(false);
        }
    }

    /// <summary>
    /// Shows the UI panel, then either snaps or animates the point and fish-count displays; these
    /// displays are null until InitAquariumMenu creates them, hence the checks.
    /// </summary>
    public void ShowAquariumMainUIs(bool bImmediate)
    {
        AquariumUIShared.ShowUIs();

        if (bImmediate)
        {
            if (aquariumTotalPoint != null) { aquariumTotalPoint.ShowAquariumTotalPointImmediate(); }
            if (aquariumTotalFishCount != null) { aquariumTotalFishCount.ShowAquariumTotalFishCountImmediate(); }
        }
        else
        {
            if (aquariumTotalPoint != null) { aquariumTotalPoint.ShowAquariumTotalPoint(); }
            if (aquariumTotalFishCount != null) { aquariumTotalFishCount.ShowAquariumTotalFishCount(); }
        }
    }

    /// <summary>
    /// Mirrors ShowAquariumMainUIs, but also applies the immediate flag to the UI panel itself.
    /// </summary>
    public void HideAquariumMainUIs(bool bImmediate)
    {
        if (bImmediate)
        {
            AquariumUIShared.HideUIsImmediate();
            if (aquariumTotalPoint != null) { aquariumTotalPoint.HideAquariumTotalPointImmediate(); }
            if (aquariumTotalFishCount != null) { aquariumTotalFishCount.HideAquariumTotalFishCountImmediate(); }
        }
        else
        {
            AquariumUIShared.HideUIs();
            if (aquariumTotalPoint != null) { aquariumTotalPoint.HideAquariumTotalPoint(); }
            if (aquariumTotalFishCount != null) { aquariumTotalFishCount.HideAquariumTotalFishCount(); }
        }
    }

    /// <summary>
    /// Activates or deactivates the object and sets enabled on every Behaviour attached directly to
    /// it; components on child objects are not touched.
    /// </summary>
    public void EnabledGameObjectAllComponent(GameObject go, bool enabled)
    {
        go.SetActive(enabled);
        Behaviour[] comps = go.GetComponents<Behaviour>();
        foreach (Behaviour comp in comps)
        {
            comp.enabled = enabled;
        }
    }

    /// <summary>
    /// Only flips the static editor flag, which the touch handlers check first.
    /// </summary>
    public void ACT_SetEditorCamera(bool enabled)
    {
        EditorState = enabled;
    }

    /// <summary>
    /// Maps a background theme id to its stage file name, rebuilding the map on each call. An
    /// unregistered id logs an error and returns null, which ChangedAquarium and Awake then pass on
    /// to SetAquariumStage.
    /// </summary>
    public string GetBackgroundIDToString(uint id)
    {
        Dictionary<uint, string> IDToStr = new Dictionary<uint, string>();

        IDToStr.Add(140200010, "AQUARIUM_01.BFS");
        IDToStr.Add(140200050, "AQUARIUM_02.BFS");
        IDToStr.Add(140200080, "AQUARIUM_03.BFS");
        IDToStr.Add(140200110, "AQUARIUM_04.BFS");
        IDToStr.Add(140200140, "AQUARIUM_05.BFS");

        if (IDToStr.ContainsKey(id) == false)
        {
            Debug.LogError("theme id is not registration..");
            return null;
        }

        return IDToStr[id];
    }

    /// <summary>
    /// Confirm handler for the not-enough-coins dialog. It closes any open fish info dialog, opens
    /// the shop on its coin tab and hides the main UI at once; OnExitCategoryUI restores the UI
    /// when the shop closes. Returns true.
    /// </summary>
    public bool OnOpenCoinShopOK()
    {
        if (SEUIManager.shared.GetSEUIBase(SEUIType.FishInfoDialog) != null)
        {
            SEUIManager.shared.RemoveSEUIBase(SEUIType.FishInfoDialog);
            if (AquariumFishInfo.shared != null)
                AquariumFishInfo.shared.DestroyDelegate(null);
        }

        CategoryUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption(exitFunc, new SHOP_CATEGORY_TAB_ID[] { SHOP_CATEGORY_TAB_ID.COIN });
        CategoryUI.CategoryIndex = SHOP_TAB_INDEX.BANK; // 저자의뢰로 코인을 부르므로.
        CategoryUI.AddDelegateExitProcess(OnExitCategoryUI);

        HideAquariumMainUIs(true);

        return true;
    }

    /// <summary>
    /// Applies a confirmed fish move to local data. If the fish leaves the aquarium on screen, its
    /// tombstone entry or live fish object is removed first, while info is still at hand. It is
    /// then removed from the source and added to the target unless toAqua is 0xff. Dictionary.Add
    /// throws if the target already has this serial number.
    /// </summary>
    public void MoveFishResultApply(byte fromAqua, byte toAqua, ulong sn)
    {
        // Throws KeyNotFoundException when sn is not in the source aquarium.
        CatchedFishInfo info = UserAquariumInfo.Shared().GetAquariumData().aquariumAll[fromAqua].dicCatchedFishInfo[sn];

        if (fromAqua == CurrAquariumIndex)
        {
            if (arrTombStone[(int)info.userFishInfo.grade].ContainFishBySN(info.sn))
            {
                arrTombStone[(int)info.userFishInfo.grade].DelTombStoneFishBySN(info.sn);
            }
            else
            {
                AquariumFishObjectManager.shared.DeleteBySN(info.sn);
            }
        }

        // From..
        UserAquariumInfo.Shared().GetAquariumData().aquariumAll[fromAqua].dicCatchedFishInfo.Remove(info.sn);

        // To..
        if (toAqua != 0xff)
        {
            UserAquariumInfo.Shared().GetAquariumData().aquariumAll[toAqua].dicCatchedFishInfo.Add(info.sn, info);
        }

        // 옮긴 어항이 타겟 어항인가..
        if (toAqua == (byte)CurrAquariumIndex)
        {
            // A fish moved into the aquarium being viewed is spawned at once; toAqua 0xff never
            // matches a normal index such as 2.
            AquariumFishObjectManager.shared.StandbyFishActiveStart(info);
        }

        // Saving and alarm recalculation run after both dictionaries are updated, so the saved
        // state and warnings reflect the move.
        UserAquariumInfo.Shared().SaveToLocal();

        UserAquariumInfo.Shared().CalculateFishWarningLocalAlarmData();
    }

    /// <summary>
    /// Callback for the fish move sent after an aquarium purchase. On success it applies the move,
    /// closes the fish info dialog and refreshes the counter; otherwise it shows an error dialog.
    /// </summary>
    void MoveFish_AfterAquaBuy_Result_FromServer(enPACKET_HANDLER_MOVE_FISH_RESULT nResult, byte fromAqua, byte toAqua, ulong sn)
    {
        if (nResult == enPACKET_HANDLER_MOVE_FISH_RESULT.SUCCESS)
        {
            MoveFishResultApply(fromAqua, toAqua, sn);
            
            SEUIManager.shared.RemoveAllControlObject(SEUIType.FishInfoDialog);

            RefreshCurrentAquariumPlayTotalFishCount();
        }
        else
        {
            GUIGlobalDialog.Create_Confirm().Show(401060290);
        }
    }

    /// <summary>
    /// On a successful purchase, unlocks the next aquarium and switches to it: index 2 if index 1
    /// is already enabled, else index 1. oldAquaNum is captured before the switch, so a fish
    /// selected in the dialog moves from the previously viewed aquarium into the new one.
    /// </summary>
    void BuyAquaResult_FromServer(enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1)
    {
        if (nResult == enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS)
        {
            byte oldAquaNum = (byte)currAquariumIndex;

            // For example, owning aquariums 0 and 1 makes this purchase enable 2, while owning
            // only 0 enables 1.
            if (aquaData.aquariumAll[1].enabled == true)
            {
                aquaData.SetAquaInfoEnabled(2, true);
                AquaData.activeAquariumIndex = 2;
                if (AquariumUIShared != null)
                {
                    AquariumUIShared.GetBtnAquaChange3().SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                        Resources.Load("Data/EZGUI_IMAGE/Aquarium/AQUA_UI_02") as Texture);
                }
                
                currAquariumIndex = 2;

                // 업적트리 거
                if (UserAchievement.shared.GetAchievementState(701030090) != enACHIEVEMENT_STATE.COMPLETE)
                {
                    // A reward panel is set up for each achievement returned by the pop after this
                    // completion.
                    if (UserAchievement.shared.SetComplete(701030090))
                    {
                        uint[] rewardAchievements = UserAchievement.shared.PopRecently_AchievementCompleteList();
                        foreach (uint achieveID in rewardAchievements)
                        {
                            GUIAchievementReward.shared.SetupReward(achieveID);
                            GUIAchievementReward.shared.GetPanel().SetPosition(Vector2.zero);
                        }
                    }
                }
            }
            else
            {
                AquaData.SetAquaInfoEnabled(1, true);
                AquaData.activeAquariumIndex = 1;
                if (AquariumUIShared != null)
                {
                    AquariumUIShared.GetBtnAquaChange2().SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                        Resources.Load("Data/EZGUI_IMAGE/Aquarium/AQUA_UI_03") as Texture);
                }
                
                currAquariumIndex = 1;
            }

            // A fish carried in the dialog option is moved only after the purchase is confirmed.
            if (SEUIDialogOption.catchedFishInfo != null)
            {
                PacketHandler_MoveFish.MoveFish(oldAquaNum, (byte)currAquariumIndex, SEUIDialogOption.catchedFishInfo.sn, MoveFish_AfterAquaBuy_Result_FromServer);
            }

            // Drives the UI change handler for the new index; index 0 is never reached here
            // because a purchase always sets 1 or 2.
            if (currAquariumIndex == 1)
            {
                AquariumUIShared.OnAquaChange2();
            }
            else if (currAquariumIndex == 2)
            {
                AquariumUIShared.OnAquaChange3();
            }

            AquariumUIShared.OnAquariumChangeWindow(true);

            RefreshCurrentAquariumPlayTotalFishCount();
        }
        else
        {
            GUIGlobalDialog.Create_Confirm().Show(401060290);
        }
    }

    /// <summary>
    /// Coupon path: compares coins against the discounted price passed by the coupon dialog, and
    /// short coins open the coin-shop prompt instead of buying. Both paths return true.
    /// </summary>
    bool OnAquaBuyOK_UseCoupon(int discountApplyResultPrice)
    {
        BF2TableElementObjEnv tableAqua = BF2Table.shared.GetElement_ENV(140700010);

        if (UserProfileInfo.shared.GetCoin() < discountApplyResultPrice)
        {
            GUIGlobalDialog.Create_YesNo(OnOpenCoinShopOK).Show(404070040);
            return true;
        }

        PacketHandler_BuyGoods.BuyGoods_AquaObj((byte)CurrAquariumIndex, tableAqua.ItemInfo.GoodsCode, false, BuyAquaResult_FromServer);

        return true;
    }

    /// <summary>
    /// Full-price path; BuyPrice is unboxed to int, so it must hold a boxed int or the cast throws.
    /// </summary>
    bool OnAquaBuyOK()
    {
        BF2TableElementObjEnv tableAqua = BF2Table.shared.GetElement_ENV(140700010);

        object priceA = tableAqua.ItemInfo.BuyPrice;

        int sellCost = (int)priceA;
        if (UserProfileInfo.shared.GetCoin() < sellCost)
        {
            GUIGlobalDialog.Create_YesNo(OnOpenCoinShopOK).Show(404070040);
            return true;
        }
        PacketHandler_BuyGoods.BuyGoods_AquaObj((byte)CurrAquariumIndex, tableAqua.ItemInfo.GoodsCode, false, BuyAquaResult_FromServer);

        return true;
    }

    /// <summary>
    /// Offers the next aquarium for 5000, or 2500 for paid users. With a coupon item, the discount
    /// dialog gets both buy callbacks; otherwise a yes/no dialog shows the price in format slot 0.
    /// </summary>
    public void AddAquariumMessage()
    {
        int AquaPrice = 5000;
        if (UserProfileInfo.shared.IsPaid)
            AquaPrice = 2500;

        UserInvenItem invenItem = UserInventoryInfo.shared.GetCouponHighPersentInvenItem(true);
        
        if (invenItem != null)
        {
            GUIGlobalDisCountCoupon.Show(AquaPrice, OnAquaBuyOK_UseCoupon, OnAquaBuyOK, null);
        }
        else
        {
            GUIGlobalDialog.Create_YesNo(OnAquaBuyOK).Show(404070030).text.textMesh.SetAppendFormatInTable(0, AquaPrice);
        }
    }

    /// <summary>
    /// Switches the displayed aquarium. A locked index offers a purchase (not while visiting) and
    /// returns false with nothing changed. Otherwise it clears fish food, sets the index and camera
    /// level, and reloads the full stage or only background and shine. It then refocuses the
    /// camera, rebuilds fish, tombstones and items, and returns true.
    /// </summary>
    public bool ChangedAquarium(int index, bool OnlyBG)
    {
        if (!aquaData.aquariumAll[index].enabled)
        {
            if (bOtherPlayerEnterAquarium)
                return false;
            
            AddAquariumMessage();
            return false;
        }

        // Food belongs to the old aquarium, so it is destroyed before the index changes.
        DeleteFishFoods();

        currAquariumIndex = index;
        currAquaCameraLevel = GetAquariumInfo().sizeLevel;
        string id = GetBackgroundIDToString(GetAquariumInfo().backgroundID);

        // Fish objects of the old aquarium are removed before the stage is replaced and
        // SetInitFish rebuilds them.
        AquariumFishObjectManager.shared.RemoveComponentFishObjects();

        if (OnlyBG)
        {
            AquariumLayer.shared.SetAquariumStage_OnlyBGShine(id);
        }
        else
        {
            AquariumLayer.shared.SetAquariumStage(id);
        }

        if (AquariumUIShared != null)
        {
            AquariumUIShared.OnAquariumChangeWindow(true);
        }

        SetInitAquariumEditorRect();

        SetInitFish();
        SetInitItem();

        RefreshCurrentAquariumPlayTotalFishCount();

        return true;
    }

    /// <summary>
    /// Destroys every food animation and nulls its slot, then empties the list.
    /// </summary>
    public void DeleteFishFoods()
    {
        for (int i = 0; i < listFishFoodObject.Count; ++i)
        {
            listFishFoodObject[i].Destroy();
            listFishFoodObject[i] = null;
        }
        listFishFoodObject.Clear();
    }

    /// <summary>
    /// Looks up named children of the 'Sounds' object; GameObject.Find returns null when that
    /// object is absent, so a missing one throws here. The BGM object is optional and, when
    /// present, gets the aquarium clip assigned.
    /// </summary>
    public void InitAquariumSounds()
    {
        adoFishTouch = GameObject.Find("Sounds").transform.FindChild("FishTouch").GetComponent<AudioSource>();
        adoUIBtnEditorBuyAll = GameObject.Find("Sounds").transform.FindChild("UIButtonEditorBuyAll").GetComponent<AudioSource>();
        adoUIBtnEditorBuyCancel = GameObject.Find("Sounds").transform.FindChild("UIButtonEditorBuyCancel").GetComponent<AudioSource>();
        adoUIBtnTombStone = GameObject.Find("Sounds").transform.FindChild("UIButtonTombStone").GetComponent<AudioSource>();
        adoCleanTombStone = GameObject.Find("Sounds").transform.FindChild("UIButtonCleanTombStone").GetComponent<AudioSource>();
        adoRevivalTombStone = GameObject.Find("Sounds").transform.FindChild("UIButtonRevivalTombStone").GetComponent<AudioSource>();
        adoEditorInvenSet = GameObject.Find("Sounds").transform.FindChild("UIButtonInvenSet").GetComponent<AudioSource>();
        adoMainMenuPop = GameObject.Find("Sounds").transform.FindChild("UIButtonMainMenuPop").GetComponent<AudioSource>();

        bgmGO = GameObject.Find("BGM");

        if (bgmGO != null)
        {
            bgmGO.GetComponent<AudioSource>().clip = Resources.Load("Sound/BGM/BGM_AQUARIUM") as AudioClip;
        }
    }

    /// <summary>
    /// Registers one handler set per input layer; ClearInputDelegate removes the same layers and
    /// OnDestroy calls it, so each registration here needs a matching removal there.
    /// </summary>
    public void InitInputDelegate()
    {
        InputControl.shared.ADD_DelegateMethod(TouchBegin_AquaMainMenu, null, null, (int)enINPUT_LAYER.AQUA_MAINMENU);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed_AquaMainMenu, (int)enINPUT_LAYER.AQUA_MAINMENU);

        InputControl.shared.ADD_DelegateMethod(TouchBegin_AquaFishFood, null, null, (int)enINPUT_LAYER.AQUA_FISHFOOD);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed_AquaFishFood, (int)enINPUT_LAYER.AQUA_FISHFOOD);

        InputControl.shared.ADD_DelegateMethod(TouchBegin_AquaActive, TouchMove_AquaActive, TouchEnd_AquaActive, (int)enINPUT_LAYER.AQUA_ACTIVE);

        InputControl.shared.ADD_DelegateMethod(TouchBegin_FishObj, null, null, (int)enINPUT_LAYER.AQUA_FISH);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed_FishObj, (int)enINPUT_LAYER.AQUA_FISH);
        InputControl.shared.ADD_DelegateMethod(TouchBegin_ItemObj, TouchMove_ItemObj, TouchEnd_ItemObj, (int)enINPUT_LAYER.AQUA_ITEM);
        InputControl.shared.ADD_DelegateMethod(TouchBegin_TombStoneObj, null, TouchEnd_TombStoneObj, (int)enINPUT_LAYER.AQUA_TOMBSTONE);
    }

    public void ClearInputDelegate()
    {
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.AQUA_MAINMENU);
        InputControl.shared.DEL_DelegateMethod_BackPressed((int)enINPUT_LAYER.AQUA_MAINMENU);

        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.AQUA_FISHFOOD);
        InputControl.shared.DEL_DelegateMethod_BackPressed((int)enINPUT_LAYER.AQUA_FISHFOOD);

        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.AQUA_ACTIVE);
        
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.AQUA_FISH);
        InputControl.shared.DEL_DelegateMethod_BackPressed((int)enINPUT_LAYER.AQUA_FISH);
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.AQUA_ITEM);
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.AQUA_TOMBSTONE);
    }

    #region LRU 테스트코드
    /// <summary>
    /// Creates an item at the camera focus centre through the OBJECT init method and remembers the
    /// dictionary position it returns, for TempItemRemove.
    /// </summary>
    public void TempItemCreate()
    {
        ItemSlotInfo item = new ItemSlotInfo();
        item.id = 140190090;
        item.nLayer = BF2STAGE_LAYER.F1;

        Vector2 vStagePos = BF2Stage.shared.GetCurrentMap().stageTransform.GetFocusCenter();

        item.posX = vStagePos.x;
        item.posY = vStagePos.y;

        aquariumTutorialTempItemDictionaryIndex = DicAquaItemInitMethod[AQUA_ITEM_TYPE.OBJECT](item, 1);
    }

    /// <summary>
    /// Removes the item recorded by TempItemCreate. It walks dicAniPlay, counting entries until it
    /// reaches the stored position, then destroys that animation and removes the entry. The loop
    /// breaks right after Remove, because changing a dictionary while enumerating it would throw on
    /// the next step.
    /// </summary>
    public void TempItemRemove()
    {
        if (BF2Math.InRange(aquariumTutorialTempItemDictionaryIndex, 0, dicAniPlay.Count - 1) == true)
        {
            int count = 0;
            foreach (KeyValuePair<ulong, AnimationPlay> pair in dicAniPlay)
            {
                if (count == aquariumTutorialTempItemDictionaryIndex)
                {
                    aquariumTutorialTempItemDictionaryIndex = -1;
                    pair.Value.Destroy();
                    dicAniPlay.Remove(pair.Key);
                    break;
                }
                count++;
            }
        }
    }
    #endregion LRU 테스트코드

    /// <summary>
    /// Shows or hides every decoration of the current aquarium without changing the data.
    /// </summary>
    public void SetAquariumItemAllActivate(bool bActive)
    {
        foreach (AnimationPlay play in dicAniPlay.Values)
        {
            play.gameObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Creates scene objects for the current aquarium's item slots. Slots with id 0 or less, or
    /// type NONE, are skipped; BG and SHINE map to null methods and create nothing but still
    /// advance count. A type missing from the dictionary throws, so SetItemInitMethod must run
    /// first.
    /// </summary>
    public void SetInitItem()
    {
        AQUA_ITEM_TYPE nItemType = AQUA_ITEM_TYPE.NONE;
        int count = 0;
        foreach (ItemSlotInfo item in aquaData.aquariumAll[CurrAquariumIndex].dicItemSlotInfo.Values)
        {
            if (item.id > 0)
            {
                nItemType = item.Type;

                if (nItemType != AQUA_ITEM_TYPE.NONE)
                {
                    if (DicAquaItemInitMethod[nItemType] != null)
                        DicAquaItemInitMethod[nItemType](item, count);
                    count++;
                }
            }
        }
    }

    /// <summary>
    /// Signature shared by the item init methods: each creates the item and returns its position in
    /// dicAniPlay, or -1 when nothing was created.
    /// </summary>
    delegate int AquaItemMethod(ItemSlotInfo item, int count);

    Dictionary<AQUA_ITEM_TYPE, AquaItemMethod> DicAquaItemInitMethod = new Dictionary<AQUA_ITEM_TYPE, AquaItemMethod>();

    /// <summary>
    /// Builds a decoration from its table element. It loads the animation, inserts it into the
    /// item's layer at its sort order and attaches AquariumItemObject. It registers it in
    /// dicAniPlay by serial number before applying position, scale and flip. A missing table entry
    /// returns -1 without creating anything.
    /// </summary>
    int AquaItemInitObject(ItemSlotInfo item, int count)
    {
        BF2TableElementObjEnv tableElement = BF2Table.shared.GetElement_ENV(item.id);
        if (tableElement != null)
        {
            string resStr = shared.GetFolderResourceName(tableElement);

            AnimationData aniData = SprMotManager.GetAniDataPtr((int)0, SprMotManager.GetAniDataIdx(0, resStr));
            AnimationPlay playSprite = AnimationPlay.CreateAnimationPlay(aniData, (int)tableElement.GetMotionIndex());

            PlayObjectManager playManager = AquariumLayer.shared.GetPlayObjectManagerByLayer(item.nLayer);

            // Items on the B2 layer get the fish colour moved halfway toward white and opaque; for
            // example, r 0.2 becomes 0.6 and alpha 0.5 becomes 0.75.
            if (item.nLayer == BF2STAGE_LAYER.B2)
            {
                Color grayColor = AquariumFishObjectManager.shared.fishColor;
                grayColor.a += (1.0f - grayColor.a) / 2.0f;
                grayColor.r += (1.0f - grayColor.r) / 2.0f;
                grayColor.g += (1.0f - grayColor.g) / 2.0f;
                grayColor.b += (1.0f - grayColor.b) / 2.0f;

                playSprite.SetColor(grayColor);
            }

            playManager.Insert(item.sortOrder, playSprite);

            AquariumItemObject itemObj = playSprite.gameObject.AddComponent<AquariumItemObject>();
            itemObj.ItemInfo = item;
            itemObj.CartItem = false;
            itemObj.InitSpeedState(item.flip);

            playSprite.custumData = item.sn; // 현재 primary key로 사용.
            // Dictionary.Add throws if another item already uses this serial number.
            dicAniPlay.Add(item.sn, playSprite);

            // Logs layer * 10000 + sort order; for example, a layer value of 2 with order 7 prints
            // 20007.
            Debug.Log(((int)(item.nLayer) * 10000 + item.sortOrder).ToString());

            SetAniItemInfo(ref playSprite, item);

            // Starts at a random frame, so copies of the same item animate out of step.
            playSprite.SeekFrameRandom();

            // Returns the new entry's count-based position, which TempItemRemove later uses to
            // find it.
            return dicAniPlay.Count - 1;
        }
        return -1;
    }

    int AquaItemInitPatternObject(ItemSlotInfo item, int count)
    {
        return AquaItemInitObject(item, count);
    }

    /// <summary>
    /// Aquarium manager items create no object and report -1.
    /// </summary>
    int AquaItemInitAquaMgr(ItemSlotInfo item, int count)
    {
        return -1;
    }

    /// <summary>
    /// Copies an edited animation back into its slot: layer, sort order and position. It also picks
    /// the rate level whose stored percent equals the y scale times 100, truncated; for example,
    /// scale 0.8 gives 80. If no level matches, rateIndex keeps its old value. A negative x scale
    /// stores flip -1.
    /// </summary>
    public void SetItemInfoAni(ref ItemSlotInfo info, AnimationPlay ani)
    {
        info.nLayer = AquariumLayer.shared.GetBatchedLayerType(ani);
        info.sortOrder = ani.GetLayerInManager();

        info.posX = ani.GetPosition().x;
        info.posY = ani.GetPosition().y;

        float rate = ani.GetScale().y * 100.0f;

        foreach (KeyValuePair<int, int> pair in shared.AquaData.DicObjectRateLevel)
        {
            if (pair.Value == (int)rate)
            {
                info.rateIndex = pair.Key;
                break;
            }
        }

        info.flip = ((ani.GetScale().x < 0) ? (sbyte)-1 : (sbyte)1);
    }

    /// <summary>
    /// Applies a slot to its animation. Scale is the level rate with x multiplied by flip, so flip
    /// -1 mirrors it; for example, rate 0.8 and flip -1 give scale (-0.8, 0.8).
    /// </summary>
    public void SetAniItemInfo(ref AnimationPlay ani, ItemSlotInfo info)
    {
        // 저장된 좌표가 -1000 이면 초기값으로 처리
        if (info.ServerPosXAndFlip == -1000 &&
           info.ServerPosY == -1000)
        {
            // A never-placed item starts at the camera focus centre, and these values are written
            // back into the slot.
            Vector2 vStagePos = BF2Stage.shared.GetCurrentMap().stageTransform.GetFocusCenter();

            info.posX = vStagePos.x;
            info.posY = vStagePos.y;
        }

        ani.SetPosition(new Vector2(info.posX, info.posY));
        ani.SetLayerInManager(info.sortOrder);
        float rate = shared.GetAquariumObjRate(info.rateIndex);
        ani.SetScale(rate * info.flip, rate);
    }

    /// <summary>
    /// Set once Check_InitAquariumMenu has opened the menu; the idle auto-hide and fish touches
    /// work only after that.
    /// </summary>
    protected bool bInitMenu;

    /// <summary>
    /// Seconds since the aquarium scene was last left, set in Awake by SetAquariumTimeSecond.
    /// </summary>
    int elapsedTickForTotalSecond = 0;

    /// <summary>
    /// Rebuilds the current aquarium's fish and tombstones. Each tombstone is emptied and its
    /// animation destroyed. Every fish with a resource-type table entry is then spawned live or, if
    /// dead, added to the tombstone of its grade; the first dead fish of a grade also creates that
    /// tombstone's animation. Finally counts are refreshed, the fish list is sorted and each
    /// tombstone list is sorted by weight, lightest first.
    /// </summary>
    public void SetInitFish()
    {
        AquariumFishObjectManager.shared.InitSetAquaFish();

        foreach (TombStone tomb in arrTombStone)
        {
            if (tomb.TombStoneAniPlay != null)
            {                
                tomb.TombStoneAniPlay.Destroy();
                tomb.TombStoneAniPlay = null;
            }
            tomb.Clear();
        }

        BF2TableElementFish fishElement = null;
        string resStr = null;

        // 물고기 개수
        int loop = 0;

        int tombStoneLevel = 0;

        int nowGrade = -1;

        AnimationPlay tombStoneAni = null;
        AnimationData aniData = null;

        // Tracks which grades already received a tombstone animation during this rebuild.
        bool[] isAlreadyTombStone = new bool[6];

        foreach (CatchedFishInfo catchedFishInfo in aquaData.aquariumAll[currAquariumIndex].dicCatchedFishInfo.Values)
        {
            fishElement = BF2Table.shared.GetElement_FISH(catchedFishInfo.userFishInfo.fishID);
            if (fishElement == null)
                continue;

            if (fishElement.IsResType() == false)
                continue;

            if (catchedFishInfo.GetFishState() == FISH_STATE.DEAD)
            {
                // lifeTime이 0이면 -1로(묘지에 있지만, lifeTime이 0인 경우(푸드가 땅에 닿은 채로 시간이 흐르지 않아 프로그램을 다시 실행하지 않았을 때 묘비에서의 시간 90000까지 잘못 가므로 바로 Clear() 시키기 위함
                if (catchedFishInfo.lifeTime == 0)
                    catchedFishInfo.lifeTime = -1;

                tombStoneLevel = (int)catchedFishInfo.userFishInfo.grade;

                arrTombStone[tombStoneLevel].ListFishInfo.Add(catchedFishInfo);
                arrTombStone[tombStoneLevel].SetTextCount();

                if (isAlreadyTombStone[tombStoneLevel] == false)
                {
                    int adjust = 0;

                    adjust = 4;

                    resStr = "data/05_AQUARIUM/AQUARIUM_ETC.ANI";
                    // Animation index is grade + 1; for example, grade 0 uses motion 1 of
                    // AQUARIUM_ETC.ANI.
                    nowGrade = tombStoneLevel + 1;
                    aniData = SprMotManager.GetAniDataPtr((int)0, SprMotManager.GetAniDataIdx(0, resStr));
                    tombStoneAni = AnimationPlay.CreateAnimationPlay(aniData, nowGrade, "TombStone" + tombStoneLevel.ToString());

                    float posX = 320.0f;

                    float posY = GetCurrentAquariumEditorRect().bottom - 10.0f;

                    // Tombstones step 55 units left per grade, and odd grades get a y value 10
                    // smaller. For example, grade 0 sits at x 324, y bottom - 10, and grade 1 at x
                    // 269, y bottom - 20.
                    tombStoneAni.SetPosition(new Vector2(posX - (tombStoneLevel * 55.0f) + adjust, posY - (tombStoneLevel % 2) * 10.0f));

                    AquariumTombStoneObject tombStone = tombStoneAni.gameObject.AddComponent<AquariumTombStoneObject>();
                    tombStone.LevelTombStone = tombStoneLevel;
                    tombStone.ObjTombStoneAniPlay = tombStoneAni;

                    arrTombStone[tombStoneLevel].TombStoneAniPlay = tombStoneAni;

                    int layer = tombStoneLevel;

                    // Inserted into layer F1_5 at the sort position equal to the grade.
                    AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.F1_5).Insert(layer, tombStoneAni);

                    isAlreadyTombStone[tombStoneLevel] = true;
                }
            }
            else
            {
                AquariumFishObjectManager.shared.StandbyFishActiveStart(catchedFishInfo);
            }

            ++loop;
        }

        // Counts are refreshed for every tombstone, including grades with no dead fish, so emptied
        // ones update too.
        foreach (TombStone tomb in arrTombStone)
        {
            tomb.SetTextCount();
        }

        AquariumFishObjectManager.shared.SortFishObjectList();

        for (int i = 0; i < 5; ++i)
        {
            // Ascending weight; for example, weights 3.2 and 1.5 are ordered 1.5 then 3.2.
            arrTombStone[i].ListFishInfo.Sort((infoA, infoB) => { return (infoA.userFishInfo.fWeight.CompareTo(infoB.userFishInfo.fWeight)); });
        }
    }

    /// <summary>
    /// Allocates the five TombStone holders; Awake calls this before SetInitFish, which
    /// dereferences every entry.
    /// </summary>
    protected void SetTombStoneImage()
    {
        for (int i = 0; i < 5; ++i)
        {
            arrTombStone[i] = new TombStone();
        }
    }

    /// <summary>
    /// 입력이벤트 함수들
    /// </summary>
    public bool TouchBegin_AquaMainMenu(Vector2 vLTPos, BF2Touch touch)
    {
        // Taps are ignored while the shop or the aquarium-of-the-week window is open; in every
        // case the handler returns false.
        if (MainShopCategoryUI.shared != null)
        {
            return false;
        }

        if (GUIAquariumOfTheWeek.IsValidShared())
        {
            return false;
        }

        CheckAquaMainMenu_On(vLTPos);

        return false;
    }

    /// <summary>
    /// Back key exits the aquarium through the UI and returns true, except during the tutorial or
    /// with the shop open, where it returns false.
    /// </summary>
    bool BackPressed_AquaMainMenu()
    {
        if (bTutorialMode)
        {
            return false;
        }

        if (MainShopCategoryUI.shared != null)
        {
            return false;
        }

        if (AquariumUIShared != null)
        {
            AquariumUIShared.OnClickExit();
        }
        return true;
    }

    /// <summary>
    /// Passes the raw touch position, not the screen-rate position, to the food drop; returns true
    /// only when food was given.
    /// </summary>
    public bool TouchBegin_AquaFishFood(Vector2 vLTPos, BF2Touch touch)
    {
        if (AquariumUIShared != null && AquariumUIShared.GiveFishFood(touch.position))
        {
            return true;
        }
        return false;
    }

    bool BackPressed_AquaFishFood()
    {
        if (AquariumUIShared.CloseFishFoodCheck())
            return true;

        return false;
    }

    /// <summary>
    /// In editor mode, begins dragging the active object if the touch hits it, recording the touch
    /// point and filling touchAniStartPos by reference for later moves.
    /// </summary>
    public bool TouchBegin_AquaActive(Vector2 vLTPos, BF2Touch touch)
    {
        if (EditorState == false)
            return false;

        if (AquariumEditorUI.shared.IsActiveObjectTouch(touch.GetLTScreenPositionRate(), ref touchAniStartPos))
        {
            AquariumEditorUI.shared.SetControlActiveObject();

            touchPosItemObject = touch.GetLTScreenPositionRate();

            // The begin callback fires only for the item id compared below.
            if (deleClick_TouchBeginItemObject != null)
            {
                AquariumItemObject itemObj = AquariumEditorUI.shared.ActiveAniPlay.GetComponent<AquariumItemObject>();

                if (itemObj != null)
                {
                    if (itemObj.ItemInfo.id == 140190090)
                    {
                        deleClick_TouchBeginItemObject();
                    }
                }
            }

            return true;
        }

        return false;
    }

    public void TouchMove_AquaActive(Vector2 vLTPos, BF2Touch touch)
    {
        if (EditorState == false)
            return;

        AquariumEditorUI.shared.Move_ActiveObject(touch, touchPosItemObject, touchAniStartPos);
    }

    /// <summary>
    /// Releases the active object and clears both drag positions, even when the editor is off.
    /// </summary>
    public void TouchEnd_AquaActive(Vector2 vLTPos, BF2Touch touch)
    {
        AquariumEditorUI.shared.UnSetControlActiveObject();

        touchPosItemObject = Vector2.zero;
        touchAniStartPos = Vector2.zero;

        if (deleClick_TouchEndItemObject != null)
        {
            AquariumItemObject itemObj = AquariumEditorUI.shared.ActiveAniPlay.GetComponent<AquariumItemObject>();

            if (itemObj != null)
            {
                if (itemObj.ItemInfo.id == 140190090)
                {
                    deleClick_TouchEndItemObject();
                }
            }
        }
    }

    /// <summary>
    /// Outside the editor, after menu init, and with no tutorial, weekly window or dialog open,
    /// walks the fish list from last to first. The first fish hit shows its info and sets
    /// OnceBlocking. Every other fish whose area contains the touch escapes, including fish hit
    /// later. A bubble plays at the touch point either way, and the handler returns false.
    /// </summary>
    public bool TouchBegin_FishObj(Vector2 vLTPos, BF2Touch touch)
    {
        if (EditorState == true)
            return false;

        if (GetbIsInitMenu() == false)
            return false;

        if (bTutorialMode == true)
            return false;

        if (GUIAquariumOfTheWeek.IsValidShared())
            return false;

        if (GUIGlobalDialog.bIsShowingDialog() || SEUIManager.shared.GetSEUIBase(SEUIType.FishInfoDialog) != null)
        {
            return false;
        }

        AquariumFishObject fishObj = null;

        List<AnimationPlay> list = AquariumFishObjectManager.shared.ListFishObject;

        bool bFish = false;

        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i] != null)
            {
                fishObj = list[i].gameObject.GetComponent<AquariumFishObject>();

                if (fishObj != null)
                {
                    if (bFish == false && fishObj.IsTouchFish(touch.GetLTScreenPositionRate()))
                    {
                        adoFishTouch.Play();

                        fishObj.ACT_ShowFishInfo();

                        SEUIManager.shared.OnceBlocking = true;

                        bFish = true;
                    }
                    else if (fishObj.IsTouchFishArea(touch.GetLTScreenPositionRate()))
                    {
                        fishObj.ACT_EscapeFish();
                    }
                }
            }
        }

        // The bubble restarts from the touch point on every tap that passes the guards.
        aniTouchBubbleBubble.SetPosition(touch.GetLTScreenPositionRate());
        aniTouchBubbleBubble.SetAnimation((int)EditorAquarium.AquariumObject.eAction.BUBBLE);
        aniTouchBubbleBubble.UpdateAnimationRecursively();
        aniTouchBubbleBubble.Active();

        return false;
    }

    /// <summary>
    /// With the fish info dialog open, back is always consumed; the dialog closes and the menu
    /// returns only once its bring-in animation has finished.
    /// </summary>
    private bool BackPressed_FishObj()
    {
        if (SEUIManager.shared.GetSEUIBase(SEUIType.FishInfoDialog) != null && AquariumFishInfo.shared != null)
        {
            if (AquariumFishInfo.shared.bIsBringInForwardEnd() == false)
                return true;

            SEUIManager.shared.RemoveAllControlObject(SEUIType.FishInfoDialog);

            ShowAquariumMainUIs(false);
            // Resets the idle counter so the restored menu gets a full delay before auto-hiding.
            AquaMenuHideTime = 0;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Selects an editor item under the touch, scanning B2 then F1 play objects from the end of the
    /// list, skipping hidden ones. Candidates depend on the tab. On the cart tab with cart items,
    /// only cart entries count. On the cart tab with an empty cart list, any item counts and
    /// selection switches to the inventory tab. Otherwise only items in dicAniPlay count.
    /// </summary>
    public bool TouchBegin_ItemObj(Vector2 vLTPos, BF2Touch touch)
    {
        if (EditorState == false)
            return false;

        if (bOtherPlayerEnterAquarium)
        {
            return false;
        }

        List<IPlayObjectManager> list = new List<IPlayObjectManager>();
        list.AddRange(BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.B2).stageTransform.playObjectManager.listPlayObjectManager.ToArray());
        list.AddRange(BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.F1).stageTransform.playObjectManager.listPlayObjectManager.ToArray());

        AquariumItemObject itemObj = null;

        Vector2 vLTPosStart = Vector2.zero;

        bool bTabCart = AquariumEditorUI.shared.GetActiveCartTab();

        // 카트에서 분홍 궁전을 제일 먼저 선택했을 때 버그 수정
        bool bOneItemIsStart = false;
        AquariumItemObject findStartItemObj = null;
        ulong tSN = 0;

        AquariumInfo info = GetAquariumInfo();

        for (int i = list.Count - 1; i >= 0; --i)
        {
            AquariumItemObject tempItemObj = list[i].GetGameObject().GetComponent<AquariumItemObject>();

            if (tempItemObj == null)
                continue;

            if (tempItemObj.gameObject.activeSelf == false)
            {
                continue;
            }

            // The serial number is read from custumData, set when the item was created.
            ulong sn = (ulong)tempItemObj.AniPlay.custumData;

            if (bTabCart)
            {
                if (AquariumEditorUI.shared.CartScrollItemList.Count > 0)
                {
                    if (AquariumEditorUI.shared.DicCartItemObject.ContainsKey(sn) == false)
                    {
                        continue;
                    }
                }
                else
                {
                    // Once set, every later candidate in this scan also takes the deferred path.
                    bOneItemIsStart = true;
                }
            }
            else
            {
                if (dicAniPlay.ContainsKey(sn) == false)
                {
                    continue;
                }
            }

            if (tempItemObj.IsTouchItem(touch.GetLTScreenPositionRate(), ref touchAniStartPos))
            {
                // The deferred path keeps scanning, so the last hit found, the one nearest the
                // start of the list, wins.
                if (bOneItemIsStart)
                {
                    findStartItemObj = tempItemObj;
                    tSN = sn;
                }
                else
                {
                    if (AquariumEditorUI.shared.GetActiveCartTab())
                    {
                        AquariumEditorUI.shared.SetCartIconFlag(UI_ICON_FLAG.NOT);
                    }

                    // The immediate path selects the first hit and returns, so the begin callback
                    // below is reached only on the deferred path.
                    AquariumEditorUI.shared.SetActiveItem(tempItemObj.AniPlay);
                    AquariumEditorUI.shared.CheckSelectedActiveItem(sn);
                    AquariumEditorUI.shared.GetAquaEditorAudioSource("UIButtonItemSelection").Play();

                    touchPosItemObject = touch.GetLTScreenPositionRate();
                    return true;
                }

                if (deleClick_TouchBeginItemObject != null)
                {
                    if (tempItemObj.ItemInfo.id == 140190090)
                    {
                        deleClick_TouchBeginItemObject();
                    }
                }
            }
        }

        // Switches to the inventory tab, then selects the saved item 0.1 s later through Invoke by
        // method name; the two fields carry the target until then.
        if (findStartItemObj != null)
        {
            AquariumEditorUI.shared.OnClickInvenTabOK();

            AquariumEditorUI.shared.SetActiveCartTab(UIRadioBtn.CONTROL_STATE.False);
            AquariumEditorUI.shared.SetActiveInvenTab(UIRadioBtn.CONTROL_STATE.True);

            touchPosItemObject = touch.GetLTScreenPositionRate();

            MoveInventoryTabSN = tSN;
            MoveInventoryTabAni = findStartItemObj.AniPlay;
            Invoke("DelayedMoveInventoryTab", .1f);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Target of the delayed Invoke; clears the carried fields after selecting.
    /// </summary>
    void DelayedMoveInventoryTab()
    {
        AquariumEditorUI.shared.SetActiveItem(MoveInventoryTabAni);
        AquariumEditorUI.shared.CheckSelectedActiveItem(MoveInventoryTabSN);
        AquariumEditorUI.shared.GetAquaEditorAudioSource("UIButtonItemSelection").Play();

        MoveInventoryTabAni = null;
        MoveInventoryTabSN = 0;
    }

    ulong MoveInventoryTabSN = 0;
    AnimationPlay MoveInventoryTabAni = null;

    public void TouchMove_ItemObj(Vector2 vLTPos, BF2Touch touch)
    {
        AquariumEditorUI.shared.Move_ActiveObject(touch, touchPosItemObject, touchAniStartPos);
    }

    /// <summary>
    /// Only releases a drag that was actually started, as flagged by ControlActiveObject.
    /// </summary>
    public void TouchEnd_ItemObj(Vector2 vLTPos, BF2Touch touch)
    {
        if (AquariumEditorUI.shared.ControlActiveObject == true)
        {
            AquariumEditorUI.shared.ControlActiveObject = false;

            touchPosItemObject = Vector2.zero;
            touchAniStartPos = Vector2.zero;

            if (deleClick_TouchEndItemObject != null)
            {
                AquariumItemObject itemObj = AquariumEditorUI.shared.ActiveAniPlay.GetComponent<AquariumItemObject>();

                if (itemObj != null)
                {
                    if (itemObj.ItemInfo.id == 140190090)
                    {
                        deleClick_TouchEndItemObject();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Outside the editor, tutorial and visits, records which tombstone is pressed, checked in
    /// grade order; returns true on a hit, otherwise resets the index to -1.
    /// </summary>
    public bool TouchBegin_TombStoneObj(Vector2 vLTPos, BF2Touch touch)
    {
        if (EditorState == true)
            return false;

        if (GUIGlobalDialog.bIsShowingDialog())
        {
            return false;
        }

        if (bOtherPlayerEnterAquarium)
        {
            return false;
        }

        if (bTutorialMode)
        {
            return false;
        }

        AquariumTombStoneObject itemObj = null;

        for (int i = 0; i < 5; ++i)
        {
            if (arrTombStone[i].TombStoneAniPlay == null)
                continue;

            itemObj = arrTombStone[i].TombStoneAniPlay.gameObject.GetComponent<AquariumTombStoneObject>();

            if (itemObj != null && itemObj.IsTouchTombStone(touch.GetLTScreenPositionRate()))
            {
                currTombStoneIndex = i;
                return true;
            }
        }

        currTombStoneIndex = -1;

        return false;
    }

    /// <summary>
    /// Opens the tombstone message only when the release is still over the same tombstone pressed
    /// at begin, showing the fish returned by GetLastFishInfo for that grade.
    /// </summary>
    public void TouchEnd_TombStoneObj(Vector2 vLTPos, BF2Touch touch)
    {
        if (EditorState == true)
            return;

        if (currTombStoneIndex < 0)
            return;

        AquariumTombStoneObject itemObj = null;

        itemObj = arrTombStone[currTombStoneIndex].TombStoneAniPlay.gameObject.GetComponent<AquariumTombStoneObject>();

        if (itemObj == null || itemObj.IsTouchTombStone(touch.GetLTScreenPositionRate()) == false)
            return;

        CatchedFishInfo fishInfo = GetLevelTombStone(currTombStoneIndex).GetLastFishInfo();

        BF2TableElementFish tableElement = BF2Table.shared.GetElement_FISH(fishInfo.userFishInfo.fishID);

        AquariumTombStoneMessage.CreateAquariumTombStoneMessage(fishInfo);
    }

    /// <summary>
    /// Null until InitAquariumMenu creates them; OnDestroy clears them again.
    /// </summary>
    public AquariumTotalPoint aquariumTotalPoint;
    public AquariumTotalFishCount aquariumTotalFishCount;

    // 묘비
    public AudioSource adoFishTouch;
    public AudioSource adoUIBtnEditorBuyAll;
    public AudioSource adoUIBtnEditorBuyCancel;
    public AudioSource adoUIBtnTombStone;
    public AudioSource adoCleanTombStone;
    public AudioSource adoRevivalTombStone;
    public AudioSource adoEditorInvenSet;
    public AudioSource adoMainMenuPop;

    private GameObject bgmGO;

    /// <summary>
    /// Toggles the main menu on a tap. While fish food is active, a tap only resets the idle
    /// counter, and taps inside an open fish info panel are ignored. Otherwise, outside the editor
    /// with no dialog and no panel transition, an open menu hides and a closed one opens with a
    /// sound.
    /// </summary>
    protected virtual void CheckAquaMainMenu_On(Vector2 pos)
    {
        if (bTutorialMode)
        {
            return;
        }

        if (AquariumUIShared != null && AquariumUIShared.IsCurrentFishFood() == true)
        {
            aquaMenuHideTime = 0;
        }
        else if (SEUIManager.shared.GetSEUIBase(SEUIType.FishInfoDialog) == null || AquariumFishInfo.shared.IsCollisionPanel(pos) == false)
        {
            if (EditorState == false && GUIGlobalDialog.bIsShowingDialog() == false && AquariumUIShared.Panel.IsTransitioning == false)
            {
                // 튜토리얼을걸쳐오면 UIs가 열리지 않는다. 둘다 TRUE 인 경우가 있으므로
                if (AquariumUIShared.IsActiveUIs() == true)
                {
                    HideAquariumMainUIs(false);
                }
                else
                {
                    adoMainMenuPop.Play();
                    aquaMenuHideTime = 0;
                    ShowAquariumMainUIs(false);
                }
            }
        }
    }

    /// <summary>
    /// Idle auto-hide, called each FixedUpdate after init. While the menu is open with nothing
    /// selected, it increments the counter and hides the menu on reaching GAME_FRAME * 7; for
    /// example, 210 calls if GAME_FRAME were 30.
    /// </summary>
    protected void CheckAquaMainMenu_Close()
    {
        if (bTutorialMode)
        {
            return;
        }

        if (EditorState == false &&
           SEUIManager.shared != null && GUIGlobalDialog.bIsShowingDialog() == false && AquariumUIShared != null &&
           AquariumUIShared.IsActiveUIs() == true && AquariumUIShared.IsSelectedFishFood() == false
            && AquariumUIShared.IsSelectedChangeAquarium() == false && AquariumUIShared.IsSelectedFishFoodWindow() == false
            && AquariumUIShared.IsSelectedChangeAquarium() == false)
        {
            if (aquaMenuHideTime >= BF2Global.GAME_FRAME * 7)
            {
                HideAquariumMainUIs(false);
                aquaMenuHideTime = 0;
            }
            else
            {
                aquaMenuHideTime++;
            }
        }
    }

    /// <summary>
    /// Registers one init method per item type; Add throws on a repeat, so this runs once, from
    /// Awake.
    /// </summary>
    protected void SetItemInitMethod()
    {
        DicAquaItemInitMethod.Add(AQUA_ITEM_TYPE.BG, null);
        DicAquaItemInitMethod.Add(AQUA_ITEM_TYPE.SHINE, null);
        DicAquaItemInitMethod.Add(AQUA_ITEM_TYPE.OBJECT, AquaItemInitObject);
        DicAquaItemInitMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, AquaItemInitPatternObject);
        DicAquaItemInitMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, AquaItemInitAquaMgr);
    }

    /// <summary>
    /// Reads the size level into currAquaCameraLevel and focuses the stage camera on that level's
    /// rect.
    /// </summary>
    protected void SetInitAquariumEditorRect()
    {
        currAquaCameraLevel = GetAquariumInfo().sizeLevel;
        BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(AquariumEditorRect[currAquaCameraLevel], 0, 0.0f);
    }

    /// <summary>
    /// Position returned by TempItemCreate, or -1 when there is no such item.
    /// </summary>
    int aquariumTutorialTempItemDictionaryIndex = -1;

    /// <summary>
    /// Runs each FixedUpdate until bInitMenu is set, and only when the fade method is IN. Coming
    /// from anywhere but the shop, it waits for the fade object to go inactive, then opens the
    /// menu. Coming back from the shop, it enters the editor directly, removes fish objects and
    /// F2/B1 layer objects, and sets the draw rect.
    /// </summary>
    protected virtual void Check_InitAquariumMenu()
    {
        if (bInitMenu == false && SEEntireFade.Shared().GetFadeMethod() == enENTIRE_FADE_METHOD.IN)
        {
            if (BF2SceneLevel.shared.PrevPrevScene != SCENE_LEVEL_NAME.SHOP_MAIN)
            {
                if (SEEntireFade.Shared().gameObject.activeSelf == false)
                {
                    InitAquariumMenu();
                    bInitMenu = true;
                }
            }
            else
            {
                EditorState = true;
                HideAquariumMainUIs(false);

                SEUIManager.shared.GetUI(SEUIType.AquariumEditorUI);
                AquariumFishObjectManager.shared.RemoveComponentFishObjects();

                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.F2).DestroyAllObject(false);
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B1).DestroyAllObject(false);

                BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(shared.GetCurrentAquariumEditorRect(), new SERect(0.0f, 128.0f, 768.0f, 640.0f));

                bInitMenu = true;
            }
        }
    }

    /// <summary>
    /// Creates and fills the point and fish-count displays, then starts the tutorial or normal
    /// play. The tutorial runs only in the player's own aquarium outside the photo studio, when the
    /// achievement checked below is not complete and AddAquariumJoinCount returns 0.
    /// </summary>
    private void InitAquariumMenu()
    {
        aquariumTotalPoint = new AquariumTotalPoint();
        aquariumTotalFishCount = new AquariumTotalFishCount();

        RefreshCurrentAquariumPlayTotalPoint();
        RefreshCurrentAquariumPlayTotalFishCount();

        // photo studio에서는 튜토리얼이 필요없음.
        if (PhotoStudioMakeSnapshot.shared == null && bOtherPlayerEnterAquarium == false)
        {
            if (UserAchievement.shared.GetAchievementState(701010130) == enACHIEVEMENT_STATE.COMPLETE)
            {
                PlayAquariumStart();
            }
            else
            {
                int nCount = UserAquariumInfo.Shared().AddAquariumJoinCount();

                if (0 == nCount)
                {
                    bTutorialMode = true;

                    // The tutorial is added as a component and the menu hidden at once, while
                    // bTutorialMode blocks normal input.
                    gameObject.AddComponent<AquariumTutorial>();

                    HideAquariumMainUIs(true);
                }
                else
                {
                    PlayAquariumStart();
                }
            }
        }
        else
        {
            PlayAquariumStart();
        }
    }

    /// <summary>
    /// Plays the menu sound, drops the popup reference and shows the menu with animation.
    /// </summary>
    public void PlayAquariumStart()
    {
        adoMainMenuPop.Play();

        if (guiPopupSytatia != null)
            guiPopupSytatia = null;

        ShowAquariumMainUIs(false);
    }

    /// <summary>
    /// Does nothing until InitAquariumMenu has created the display.
    /// </summary>
    public void RefreshCurrentAquariumPlayTotalPoint()
    {
        if (aquariumTotalPoint != null)
        {
            if (bOtherPlayerEnterAquarium)
            {
                aquariumTotalPoint.SetAquariumTotalPoint(UserAquariumInfo.Shared().GetTotalAquariumPoint());
            }
            else
            {
                aquariumTotalPoint.SetAquariumTotalPoint(UserAquariumInfo.Shared().GetTotalAquariumPoint());
            }
        }
    }

    /// <summary>
    /// The count includes dead fish, since tombstoned fish stay in dicCatchedFishInfo; the maximum
    /// comes from the size level.
    /// </summary>
    public void RefreshCurrentAquariumPlayTotalFishCount()
    {
        int fishCnt = GetAquariumInfo().dicCatchedFishInfo.Count;
        int fishMax = AquariumFishObjectManager.GetAquaFishMax(GetAquariumInfo().sizeLevel);

        if (aquariumTotalFishCount != null)
        {
            aquariumTotalFishCount.SetAquariumTotalFishCount(fishMax, fishCnt);
        }
    }

    /// <summary>
    /// Works out the seconds since the scene was last left. Both stamps are UTC DateTime.ToBinary
    /// values whose matching kind bits cancel on subtraction, leaving a tick difference; for
    /// example, 900,000,000 ticks / 10,000,000 per second gives 90. A stored 0 means no stamp and
    /// yields 0.
    /// </summary>
    protected void SetAquariumTimeSecond()
    {
        if (aquaData.aquariumElapsedTicks == 0)
        {
            elapsedTickForTotalSecond = 0;
            return;
        }

        long currentTicks = System.DateTime.UtcNow.ToBinary();
        elapsedTickForTotalSecond = (int)((currentTicks - aquaData.aquariumElapsedTicks) / System.TimeSpan.TicksPerSecond);
    }

    /// <summary>
    /// Runs every 60 s from InvokeRepeating, after updating life times. In every aquarium, fish
    /// found in arrTombStone with lifeTime at or below minus seven days (-604800 s) are
    /// auto-cleared unless a tombstone message is open. Other fish with negative lifeTime are
    /// clamped to 0. Cleared fish are removed after the scan, since removing during foreach would
    /// throw.
    /// </summary>
    private void CheckStomachTime()
    {
        UserAquariumInfo.Shared().UpdateFishLifeTime();

        List<CatchedFishInfo> delFishList;

        BF2TableElementData stomachTime;

        for (int i = 0; i < aquaData.aquariumAll.Length; i++)
        {
            delFishList = new List<CatchedFishInfo>();

            foreach (CatchedFishInfo fish in aquaData.aquariumAll[i].dicCatchedFishInfo.Values)
            {
                // If this table entry is missing, every fish is skipped and life times are left
                // untouched.
                stomachTime = BF2Table.shared.GetElement_DATA(603000060);
                if (stomachTime == null)
                    continue;

                if (arrTombStone[(int)fish.userFishInfo.grade].ContainFishBySN(fish.sn))
                {
                    if (AquariumTombStoneMessage.sharedDialog == null && fish.lifeTime <= (-60 * 60 * 24 * 7)) // 7일이 지나면
                    {
                        if (ProcessFishTombStoneAutoClear(fish))
                            delFishList.Add(fish);
                    }
                }
                else
                {
                    if (fish.lifeTime < 0)
                        fish.lifeTime = 0;
                }
            }

            // 리스트에서 삭제
            foreach (CatchedFishInfo del in delFishList)
            {
                aquaData.aquariumAll[i].dicCatchedFishInfo.Remove(del.sn);
            }
        }

        // tombstone 돈 루틴에서는 DB에 저장할 필요가 없다.
        UserAquariumInfo.Shared().SaveToLocal();
    }

    /// <summary>
    /// Removes the fish from its grade's tombstone, records its serial number in the auto-cleared
    /// list and refreshes the counter; returns false only when that grade has no tombstone object.
    /// </summary>
    private bool ProcessFishTombStoneAutoClear(CatchedFishInfo fish)
    {
        if (arrTombStone[(int)fish.userFishInfo.grade] != null)
        {
            int gradeArrIdx = (int)fish.userFishInfo.grade;
            arrTombStone[gradeArrIdx].DelTombStoneFishBySN(fish.sn);

            UserAquariumInfo.Shared().GetAquariumData().listTomstoneAutoClearedSN.Add(fish.sn);

            RefreshCurrentAquariumPlayTotalFishCount();

            return true;
        }
        return false;
    }

    MainShopCategoryUI CategoryUI = null;

    /// <summary>
    /// Restores the menu after the shop closes and unregisters itself, so it runs once per shop
    /// opening.
    /// </summary>
    void OnExitCategoryUI(bool buyItem)
    {
        ShowAquariumMainUIs(false);

        CategoryUI.DelDelegateExitProcess(OnExitCategoryUI);
    }

    /// <summary>
    /// Deducts coins and refreshes the editor's coin display when the editor is open.
    /// </summary>
    public void UseCoinFromAquarium(int useCoin)
    {
        UserProfileInfo.shared.UseCoin(useCoin);

        if (AquariumEditorUI.shared != null)
        {
            AquariumEditorUI.shared.SetMyCoin(UserProfileInfo.shared.GetCoin());
        }
    }

    /// <summary>
    /// Sets up the scene in dependency order. The shared instance and data come first, then either
    /// visitor setup at index 0 with the visited user's name, or the player's own active index.
    /// Next come flag resets, input, sounds, editor rects, tombstones, stage and lighting, item
    /// init methods and camera focus. For the player's own aquarium it starts the stomach timer and
    /// requests coins. Fish and items come last, since they need tombstones, rects and init
    /// methods.
    /// </summary>
    protected virtual void Awake()
    {
        shared = this;

        aquaData = UserAquariumInfo.Shared().GetAquariumData();

        if (bOtherPlayerEnterAquarium)
        {
            currAquariumIndex = (int)AQUA_CHANGE_NUM._1;

            txtAquariumUserName = SETextMesh_Play.CreateTextMeshPlay(PlayObjectRoot.shared, 404040080);
            txtAquariumUserName.textMesh.SetAppendFormatInTable(0, enterAquariumOtherUserName);
            txtAquariumUserName.SetLeftCenterAlignment();
            txtAquariumUserName.SetWorldPosition(85.0f, 45.0f);

            GUIGlobalProfilePicture.Create(UserAquariumInfo.visitUserAqaurium.UserID, txtAquariumUserName, true, 60.0f).SetPosition(-40.0f, 0.0f);

            txtAquariumUserName.UpdateAnimationRecursively();

            // The visitor uses their own fish food list while in someone else's aquarium.
            aquaData.SetFishFoodList(UserAquariumInfo.MyShared().GetAquariumData().listFishFood);
        }
        else
        {
            currAquariumIndex = aquaData.activeAquariumIndex;
            txtAquariumUserName = null;
        }

        // 나의 업적 북 정보 업데이트
        gameObject.AddComponent<GUIAchievementReward>();

        // Aquariuminfo 받았는지 체크..
        if (aquaData == null)
        {
            Debug.LogError("Error..Not aquaData");
            return;
        }

        SetAquariumTimeSecond();

        // 변수 초기화..
        InitAquariumPlay();

        // Input Delegate..
        InitInputDelegate();

        // Sounds Init..
        InitAquariumSounds();

        // Init AquariumEditorRect
        currAquaCameraLevel = GetAquariumInfo().sizeLevel;
        // From level 0 to 4 the second value grows by 40, while the third and fourth shrink by 120
        // and 40; for example, level 1 is (0, 40, 840, 600).
        AquariumEditorRect[0] = new SERect(0.0f, 000.0f, 960.0f, 640.0f);
        AquariumEditorRect[1] = new SERect(0.0f, 040.0f, 840.0f, 600.0f);
        AquariumEditorRect[2] = new SERect(0.0f, 080.0f, 720.0f, 560.0f);
        AquariumEditorRect[3] = new SERect(0.0f, 120.0f, 600.0f, 520.0f);
        AquariumEditorRect[4] = new SERect(0.0f, 160.0f, 480.0f, 480.0f);

        // Tombstone Image..
        SetTombStoneImage();

        // Create Stage rule BG
        if (AquariumLayer.shared != null)
        {
            string id = GetBackgroundIDToString(GetAquariumInfo().backgroundID);

            AquariumLayer.shared.SetAquariumStage(id);

            BF2TableElementObjEnv table_lighting = BF2Table.shared.GetElement_ENV(GetAquariumInfo().lightingID);
            if (table_lighting != null)
            {
                // The lighting layer is emptied first, so a single lighting animation remains,
                // placed at (480, 320).
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);

                string resStr = shared.GetFolderResourceName(table_lighting);

                AnimationData aniData = SprMotManager.GetAniDataPtr((int)0, SprMotManager.GetAniDataIdx(0, resStr));
                AnimationPlay playSprite = AnimationPlay.CreateAnimationPlay(aniData, (int)table_lighting.GetMotionIndex());
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).InsertToLast(playSprite);

                playSprite.SetPosition(new Vector2(480.0f, 320.0f));
            }
        }

        SetItemInitMethod();

        SetInitAquariumEditorRect();

        if (bOtherPlayerEnterAquarium == false)
        {
            BF2TableElementData stomachTime;

            // 60 초 마다
            InvokeRepeating("CheckStomachTime", 60.0f, 60.0f);
            UserAquariumInfo.Shared().UpdateFishLifeTime();

            // Collects every living fish, across all aquariums, whose happyTime is at least its
            // grade's threshold in the table element, and sends them in one request;
            // CreateFishCreateCoinResult handles the reply.
            List<FishCreateCoinData> listCreate = new List<FishCreateCoinData>();
            stomachTime = BF2Table.shared.GetElement_DATA(603000060);

            for (int i = 0; i < aquaData.aquariumAll.Length; i++)
            {
                foreach (CatchedFishInfo fish in aquaData.aquariumAll[i].dicCatchedFishInfo.Values)
                {
                    if (fish.GetFishState() != FISH_STATE.DEAD)
                    {
                        if (((TableElementDataInt)stomachTime.datas[(int)fish.userFishInfo.grade]).iValue <= fish.happyTime)
                        {
                            FishCreateCoinData createCoinData = new FishCreateCoinData();
                            createCoinData.aquaNum = (byte)i;
                            createCoinData.grade = fish.userFishInfo.grade;
                            createCoinData.sn = fish.sn;
                            createCoinData.happyTime = (uint)fish.happyTime;

                            listCreate.Add(createCoinData);
                        }
                    }
                }
            }
            PacketHandler_FishCreateCoin.FishesCreateCoin(listCreate.ToArray(), CreateFishCreateCoinResult);

            // Skipped once the coin reply has already run the hungry check.
            if (bCheckedFishHungryMessage == false)
            {
                // 배고픈 물고기 체크
                CheckFishHungryMessage();
            }
        }

        SetInitFish();
        SetInitItem();

        // 3dpopup ui는 전부 몰아넣자..
        DialogBase.ActivePopupCamera(false);

        SEUIManager.shared.GetUI(SEUIType.AquariumMainUI);

        // The bubble effect is created inactive and shown only by fish-area taps.
        aniTouchBubbleBubble = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.AQUARIUM + "AQUARIUM_OBJECT_01.ANI", (int)EditorAquarium.AquariumObject.eAction.BUBBLE);
        aniTouchBubbleBubble.InActive();
    }

    /// <summary>
    /// When coins were gained, shows the amount and runs the hungry check from the dialog's
    /// confirm, setting the flag so Awake does not run it again. happyTime is updated from the
    /// reply only for fish in the aquarium on screen.
    /// </summary>
    protected void CreateFishCreateCoinResult(enPACKET_HANDLER_FISH_CREATE_COIN_RESULT nResult, uint totalGainCoin, FishCreateCoinData[] datas)
    {
        if (totalGainCoin > 0)
        {
            // 어항 수치 갱신 필요
            string strMessage = BF2Table.shared.GetElement_STRING(404060070).AppendFormat(0, totalGainCoin);
            GUIGlobalDialog.Create_Confirm(CheckFishHungryMessage).Show(404060070, strMessage);

            bCheckedFishHungryMessage = true; // CheckFishHungryMessage를 2번 호출 하지 않게 하기위해

            foreach (FishCreateCoinData data in datas)
            {
                // 어항 수치 갱신
                if (GetAquariumInfo().dicCatchedFishInfo.ContainsKey(data.sn) == true)
                {
                    GetAquariumInfo().dicCatchedFishInfo[data.sn].happyTime = (int)data.happyTime;
                }
            }
        }
    }

    bool bCheckedFishHungryMessage = false;

    /// <summary>
    /// Scans aquariums in order and stops at the first disabled one, so later ones are not checked.
    /// The first hungry fish with a positive id triggers a single warning. Always returns true,
    /// matching the dialog callback signature.
    /// </summary>
    private bool CheckFishHungryMessage()
    {
        // 어항에 * 위험 어항별로 수치 체크
        foreach (AquariumInfo aqua in aquaData.aquariumAll)
        {
            if (aqua.enabled == false)
                break;

            foreach (CatchedFishInfo fish in aqua.dicCatchedFishInfo.Values)
            {
                if (fish.userFishInfo.fishID > 0)
                {
                    if (fish.bIsHungry())
                    {
                        // ##404060090##
                        AquariumFishDyingMessage();
                        return true;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Retries once per second via Invoke until the GUI root exists, then shows the warning.
    /// </summary>
    private void AquariumFishDyingMessage()
    {
        // 임시로 해주는 처방
        if (PlayObjectRootGUI.shared != null)
        {
            GUIGlobalDialog.Create_Confirm().Show(404060090);
        }
        else
        {
            Invoke("AquariumFishDyingMessage", (float)1);
        }
    }

    /// <summary>
    /// Exit callback for the coin shop; it only logs whether coins were bought.
    /// </summary>
    public void exitFunc(bool buyItem)
    {
        if (buyItem)
        {
            Debug.Log("Charged coin..");
        }
        else
        {
            Debug.Log("None..");
        }
    }

    /// <summary>
    /// Each fixed step, opens the menu once the GUI root exists and runs the idle auto-hide after
    /// init; on the test level it starts the tutorial directly. It also deactivates the bubble once
    /// its last frame is reached and polls multiplayer matching.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (PlayObjectRootGUI.shared != null)
        {
            Check_InitAquariumMenu();
        }

        if (bInitMenu)
            CheckAquaMainMenu_Close();
        else if (Application.loadedLevelName == "AQUARIUM_Test")
        {
            // 만약에 Aquarium만 테스트하는 레벨정보라면 바로 초기화 시켜준다.
            bInitMenu = true;

            bTutorialMode = true;
            gameObject.AddComponent<AquariumTutorial>();
        }

        // 말풍선 처리하기..
        if (aniTouchBubbleBubble.IsActive() == true && aniTouchBubbleBubble.IsLastAnimation() == true)
        {
            aniTouchBubbleBubble.InActive();
        }

        MultiplayData.shared.CheckRequestMatchingAndShow();
    }

    /// <summary>
    /// Saves state on leaving. It clears the static instance, stamps the exit time for
    /// SetAquariumTimeSecond, unregisters input, adjusts item sort orders and saves locally.
    /// </summary>
    protected virtual void OnDestroy()
    {
        shared = null;

        aquariumTotalPoint = null;
        aquariumTotalFishCount = null;

        aquaData.aquariumElapsedTicks = System.DateTime.UtcNow.ToBinary();

        ClearInputDelegate();

        if (UserAquariumInfo.Shared() != null)
        {
            UserAquariumInfo.Shared().ItemSlotInfo_AdjustSortOrder();
            UserAquariumInfo.Shared().SaveToLocal();
        }

        AquariumUIShared = null;
    }
}
