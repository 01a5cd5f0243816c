/*
 * Runs the aquarium editor screen, which has two tabs. The cart tab lets the player preview shop
 * items on the stage and queue them for purchase. The inventory tab lists items already placed,
 * which can be selected, moved, resized, re-layered or sold. Awake builds the coin texts; Start
 * finds the prefab controls, fills the per-type handler dictionaries and builds horizontal scroll
 * lists from table folders, and controls reach the handlers through method names stored as
 * strings. The cart is two lists that share row indexes: listSlotInfo_Cart and cartScrollItemList,
 * with stage objects in dicAniPlay_Cart keyed by temporary serials. activeAniPlay and
 * activeSlotInfo name the object the floating action buttons and drags act on.
 */
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
using UnityEngine;

/// <summary>
/// 아쿠아리스 편집 UI class
/// - 생성시 SEUIManager에 등록됨
/// - 파괴시            삭제됨
/// </summary>
public class AquariumEditorUI : SEUIBase
{
    /// <summary>
    /// Singleton handle, assigned in Awake and set back to null in OnDestroy, so it is null
    /// whenever no editor object exists.
    /// </summary>
    public static AquariumEditorUI shared;
    /// <summary>
    /// Source of temporary serial numbers for items not yet bought; each use takes the value and
    /// then decrements it, e.g. the first preview gets MaxValue-1000000 and the next
    /// MaxValue-1000001. Being static, the counter keeps counting down across editor instances, and
    /// BuyGoodsFromServer_Result swaps these serials for the server's.
    /// </summary>
    public static ulong virtualSN = ulong.MaxValue - 1000000;
	
	/// <summary>
	/// Padding in stage units added to every side of an item's collision rect in
	/// IsActiveObjectTouch; a value of 10 widens and heightens the hit area by 20 each.
	/// </summary>
	public int AddItemArea; 				// 아이템 터치 오프셋영역
    
    /// <summary>
    /// Panel that owns the three coin text meshes; it is deactivated while the coin shop is open
    /// and destroyed in OnDestroy.
    /// </summary>
    PlayObjectPanel txtRootPanel;

    #region UI buttons
    UIButton btnTopMenuBase;
    UIRadioBtn radioCartTab;
    UIRadioBtn radioInvenTab;
    UIButton btnCartMenuBase;                       // 장바구니 베이스

    UIButton btnBuyAll;
    UIButton btnCancel;
    UIButton btnLeftScroll;
    UIButton btnRightScroll;
    UIButton btnItemExplain;

    /// <summary>
    /// Cart button whose alpha ProcessCartIconFlag pulses to hint that the previewed item can be
    /// added.
    /// </summary>
    UIButton btnItemInCart;
    SETextMesh_Play txtTotalCoinPlay;
    SETextMesh_Play txtMyCoinPlay;

    /// <summary>
    /// Item description text; ShowItemPriceInfo places it to the right of txtItemPrice.
    /// </summary>
    SETextMesh_EZ txtItemNotice;
    SETextMesh_EZ txtItemPrice;

    /// <summary>
    /// Inventory-tab message that fades in, holds and fades out, driven by SetRollingMessage and
    /// ProcessRollingMessage.
    /// </summary>
    SETextMesh_EZ txtRollingMessage;

    #endregion

    #region Inventory UI variables
    UIButton cartBottomLayer;
    UIButton invenBottomLayer;

    /// <summary>
    /// Layer radios: radio 1 sends the selected object to BF2STAGE_LAYER.F1 and radio 2 to B2;
    /// ActiveLayerRadioButton keeps them in step with the selected object.
    /// </summary>
    UIRadioBtn radioLayer1;
    UIRadioBtn radioLayer2;
    /// <summary>
    /// Radio bounds captured in Start with z flattened to 0, so UpdateCheckLayerButton can test
    /// overlap in x and y only.
    /// </summary>
    Bounds layer1Bound;
    Bounds layer2Bound;

    // scroll list 절차에 따른 주재료
    UIPanel itemListPanel;
    /// <summary>
    /// Root category list; OnItemScrollList maps its selected row to one of the sub lists below.
    /// </summary>
    UIScrollList scrollItemList;
    /// <summary>
    /// One list per theme sub folder of folder 1401, except the sub folder whose identity is 14019;
    /// it is parallel to listEleThemes.
    /// </summary>
    UIScrollList[] scrollSubListThemes;
    UIScrollList scrollSubListActiveObject;
    UIScrollList scrollSubListBG;
    UIScrollList scrollSubListShine;
    UIScrollList scrollSubListAquaManager;

    /// <summary>
    /// The scroll list currently shown; several methods compare it by reference to decide which
    /// item type and table list a click or cart action refers to.
    /// </summary>
    UIScrollList currScrollItemListLevel;
    /// <summary>
    /// Button that returns to the root list; SetSelectActiveScrollList shows it only while a sub
    /// list is visible.
    /// </summary>
    UIButton btnRootScrollList;

    /// <summary>
    /// Table elements behind each theme list; handlers index them with the Index of the row
    /// selected in the matching scroll list.
    /// </summary>
    List<BF2TableElement>[] listEleThemes;
    List<BF2TableElement> listEleRoot = new List<BF2TableElement>();
    List<BF2TableElement> listEleActiveObject = new List<BF2TableElement>();
    List<BF2TableElement> listEleBG = new List<BF2TableElement>();
    List<BF2TableElement> listEleShine = new List<BF2TableElement>();
    List<BF2TableElement> listEleAquaManager = new List<BF2TableElement>();
    /// <summary>
    /// List that GetItemTypeTableList returns for ids in folder 14019 when no theme index is given.
    /// </summary>
    List<BF2TableElement> listEleEventTheme = new List<BF2TableElement>();

    /// <summary>
    /// Index into scrollSubListThemes of the open theme list, or -1 when the open list is not a
    /// theme list.
    /// </summary>
    int scrollSubListThemesCurrentIndex = -1;

    #endregion

    #region Cart UI variables
    /// <summary>
    /// Coin shop window opened by OnOpenCoinShopOK; kept so OnExitCategoryUI can unregister its
    /// delegates.
    /// </summary>
    MainShopCategoryUI CategoryUI;

    /// <summary>
    /// Cart rows; their order must match listSlotInfo_Cart because every cart handler uses the same
    /// row index for both.
    /// </summary>
    UIScrollList cartScrollItemList;
    UIScrollList invenScrollItemList;

    SETextMesh_Play txtInvenMyCoinPlay;
    UIButton btnSet;
    UIButton btnElectraImage;
    #endregion

    /// <summary>
    /// Object the action buttons act on. When bIsActiveCartItem is false it is an editor-owned
    /// preview and DeleteActiveItem destroys it; when true it belongs to the cart or the aquarium
    /// and is only dereferenced.
    /// </summary>
    AnimationPlay activeAniPlay;
    /// <summary>
    /// Slot data for activeAniPlay; layer, scale index and flip changes are written here as the
    /// buttons are used.
    /// </summary>
    ItemSlotInfo activeSlotInfo;
    /// <summary>
    /// Prefab instance holding the Back, Front, Flip, ZoomIn and ZoomOut buttons; it is not
    /// parented to this object, so RemoveAllControlObject destroys it separately.
    /// </summary>
    GameObject activeButtonsObj;
    /// <summary>
    /// Ownership flag for activeAniPlay, described on that field; previews set it to false,
    /// selecting a cart or inventory object sets it to true.
    /// </summary>
    bool bIsActiveCartItem;
    /// <summary>
    /// Gate for Move_ActiveObject; dragging does nothing while it is false.
    /// </summary>
    bool controlActiveObject;
    /// <summary>
    /// Running cart price in coins, raised by OnItemInCart and lowered by row removal and by each
    /// bought item; OnClickCartTab, OnClickInvenTabOK and OnClickEditorEndOK reset it to 0.
    /// </summary>
    int totalCartCoin = 0;
	
    /// <summary>
    /// Target visibility for the layer radios; UpdateShowLayerButton fades showLayerAlpha toward
    /// it.
    /// </summary>
    bool bShowLayerButton;
    float showLayerAlpha = 1.0f;
	
	/// <summary>
	/// Pulse state of the cart button: NOT stops the pulse, while SHOW and HIDE alternate in
	/// ProcessCartIconFlag.
	/// </summary>
	UI_ICON_FLAG cartIconFlag = UI_ICON_FLAG.NOT;
    float showCartIconAlpha = 1.0f;
	
	/// <summary>
	/// Child object "Sounds" whose children hold the editor's AudioSources, found by name.
	/// </summary>
	GameObject soundGOs;
	AudioSource adoCurrItemDeleteSound;
	AudioSource adoUIButtonInCart;

    /// <summary>
    /// Frames left in the current rolling message cycle, counted down in FixedUpdate.
    /// </summary>
    int rollingMessageTime;
    /// <summary>
    /// Index of the next rolling message row, wrapped by SetRollingMessage.
    /// </summary>
    int progressIndex = 0;

    /// <summary>
    /// Serial and type of the inventory item the player asked to sell, kept between the sell click
    /// and the confirmation callback OnItemSellOK.
    /// </summary>
    ulong currSellSN = 0;
    AQUA_ITEM_TYPE currSellAquaItemType = AQUA_ITEM_TYPE.NONE;	
	
	/// <summary>
	/// Cart entries in row order; object entries also have a stage object in dicAniPlay_Cart under
	/// the same sn, while BG, SHINE and AQUA_MANAGER entries have none.
	/// </summary>
	List<ItemSlotInfo> listSlotInfo_Cart = new List<ItemSlotInfo>();
    /// <summary>
    /// Stage objects for object-type cart entries, keyed by their temporary serial;
    /// BuyGoodsFromServer_Result re-keys them under server serials and moves them to the aquarium.
    /// </summary>
    Dictionary<ulong, AnimationPlay> dicAniPlay_Cart = new Dictionary<ulong, AnimationPlay>();
    ItemSlotInfo defaultItemSlotInfo = new ItemSlotInfo();
    /// <summary>
    /// Table row of the previewed object, theme or shine in its list, -1 when none; the _Backup
    /// fields keep the row that went into the cart so a cancelled re-preview can restore it.
    /// </summary>
    int activeObjTableIndex = -1;
    int activeThemeTableIndex = -1;
    int activeShineTableIndex = -1;
    int activeThemeTableIndex_Backup = -1;
    int activeShineTableIndex_Backup = -1;

    /// <summary>
    /// True while the cart tab is shown; both tab handlers use it to ignore clicks on the tab that
    /// is already open.
    /// </summary>
    bool activedCurrentCartTab = true;

    /// <summary>
    /// Row in the visible cart or inventory list whose cursor is on, -1 when none; sell results
    /// also use it to find the row to remove.
    /// </summary>
    int selectedActiveScrollListIndex = -1;	
	
	#region Aquarium Level UI
    /// <summary>
    /// Net camera levels taken by aqua-manager items still in the cart. ACT_ZoomLevel(-1) adds 1
    /// and ACT_ZoomLevel(1) subtracts 1, and each bought manager subtracts 1; when the cart is left
    /// the remainder is added back to CurrAquaCameraLevel. Adding two and buying one leaves 1, so
    /// one level is restored.
    /// </summary>
    int aquaExtendItemCount = 0;
    /// <summary>
    /// Callback fired at the end of OnInvenSet after the editor closes.
    /// </summary>
    public delegateClickButton deleClick_InventorySet;
	#endregion
	
	#region sound
	/// <summary>
	/// Looks up a child of Sounds by exact name; returns null when absent, and callers here call
	/// Play on the result directly, so the named children must exist.
	/// </summary>
	public AudioSource GetAquaEditorAudioSource(string name)
    {
        if( soundGOs.transform.FindChild(name) )
            return soundGOs.transform.FindChild(name).GetComponent<AudioSource>();
		
		return null;
    }

    /// <summary>
    /// Enables dragging of the selected object and plays the selection sound.
    /// </summary>
    public void SetControlActiveObject()
    {
        ControlActiveObject = true;

        GetAquaEditorAudioSource("UIButtonItemSelection").Play();
    }

    #endregion

    /// <summary>
    /// The setter ignores assignments; the list is fixed by Init_UIs.
    /// </summary>
    public UIScrollList CartScrollItemList
    {
        get { return cartScrollItemList; }
        set {}
    }

    public void UnSetControlActiveObject()
    {
        ControlActiveObject = false;
    }

    #region InCartPut ItemObject
    /// <summary>
    /// True while a background or lighting entry sits in the cart; OnClickRootScrollList keeps the
    /// stage preview instead of reverting it while these are set.
    /// </summary>
    bool InCartBGItem;
    bool InCartShineItem;

	/// <summary>
	/// Handlers keyed by item type, filled once in InitQueryItemMethod. Preview and to-cart
	/// handlers take a table list and row; the others take a cart or inventory row. A type with no
	/// entry throws KeyNotFoundException, and some entries are null.
	/// </summary>
	Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByTable> DicAquaQueryPreviewMethod = new Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByTable>();
    Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByTable> DicAquaQueryToCartMethod = new Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByTable>();
    Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex> DicAquaQueryCartSelectMethod = new Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex>();
    Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex> DicAquaQueryCartRemoveMethod = new Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex>();
    Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex> DicAquaQueryInvenSelectMethod = new Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex>();
    Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex> DicAquaQueryInvenSellMethod = new Dictionary<AQUA_ITEM_TYPE, Delegate_AquaItemQueryByScrollIndex>();

    #endregion
	
    /// <summary>
    /// Setting NOT restores the button to opaque white at once; SHOW or HIDE only start the pulse
    /// and keep the current alpha.
    /// </summary>
    public void SetCartIconFlag(UI_ICON_FLAG flag)
    {
        cartIconFlag = flag;
        if (cartIconFlag == UI_ICON_FLAG.NOT)
            btnItemInCart.renderer.material.color = Color.white;
    }

    /// <summary>
    /// Runs every FixedUpdate step. Alpha changes by 0.07 per step, so a full swing takes 15 steps
    /// (1/0.07 ≈ 14.3). SHOW climbs to 1 and flips to HIDE, HIDE falls to 0 and flips to SHOW, so
    /// the button blinks until the flag is set to NOT.
    /// </summary>
    public void ProcessCartIconFlag()
    {
        if (cartIconFlag == UI_ICON_FLAG.NOT)
            return;

        if (cartIconFlag == UI_ICON_FLAG.SHOW)
        {
            showCartIconAlpha = showCartIconAlpha + 0.07f;
            if (showCartIconAlpha >= 1.0f)
            {
                showCartIconAlpha = 1.0f;
                cartIconFlag = UI_ICON_FLAG.HIDE;
            }
        }
        else
        {
            showCartIconAlpha = showCartIconAlpha - 0.07f;
            if (showCartIconAlpha <= 0.0f)
            {
                showCartIconAlpha = 0.0f;
                cartIconFlag = UI_ICON_FLAG.SHOW;
            }
        }

        btnItemInCart.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, showCartIconAlpha);
    }

    /// <summary>
    /// True if any child of the action button object is shown; every child must carry a UIButton or
    /// GetComponent returns null and the check throws.
    /// </summary>
    public bool bIsActiveButtonsObj()
    {
        UIButton btn = null;
        Transform parent = activeButtonsObj.transform;

        for (int i = 0; i < parent.childCount; ++i)
        {
            btn = parent.GetChild(i).GetComponent<UIButton>();

            if (btn.IsHidden() == false)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Starts a new message cycle of 14 × GAME_FRAME frames. SetTable loads row progressIndex of
    /// the message table and returns the row count. The text starts fully transparent for the
    /// fade-in, and the index wraps, so with 3 rows it runs 0, 1, 2, 0.
    /// </summary>
    void SetRollingMessage()
    {
        rollingMessageTime = BF2Global.GAME_FRAME * 14;

        int max = txtRollingMessage.SetTable(404020010, progressIndex);

        Color c = txtRollingMessage.GetColor();
        txtRollingMessage.SetColor(new Color(c.r, c.g, c.b, 0.0f));

        ++progressIndex;

        if (max <= progressIndex)
            progressIndex = 0;
    }

    /// <summary>
    /// "n0" formats with group separators and no decimals, so 12345 shows as 12,345 under a culture
    /// that uses commas; either text may be absent and is then skipped.
    /// </summary>
    public void SetMyCoin(int coin)
    {
        if (txtInvenMyCoinPlay != null)
            txtInvenMyCoinPlay.textMesh.SetAppendFormatInTable(0, coin.ToString("n0"));

        if (txtMyCoinPlay != null)
            txtMyCoinPlay.textMesh.SetAppendFormatInTable(0, coin.ToString("n0"));
    }
	
	// 현재 선택한 아쿠아 아이템의 총 값
    public void SetTotalCoin(int coin)
    {
        // The cart total text exists only after Init_UIs_TextMeshPlay has run in Awake.
        if (txtTotalCoinPlay != null)
            txtTotalCoinPlay.textMesh.SetAppendFormatInTable(0, coin.ToString("n0"));
    }

    #region public method & propery

    /// <summary>
    /// The setters on these two properties discard the value; callers can only change the
    /// collections' contents.
    /// </summary>
    public List<ItemSlotInfo> ListSlotInfo_Cart
    {
        get { return listSlotInfo_Cart; }
        set {}
    }
    public Dictionary<ulong, AnimationPlay> DicCartItemObject
    {
        get { return dicAniPlay_Cart; }
        set {}
    }

    public ItemSlotInfo DefaultItemSlotInfo
    {
        get { return defaultItemSlotInfo; }
        set { defaultItemSlotInfo = value; }
    }

    public AnimationPlay ActiveAniPlay
    {
        get { return activeAniPlay; }
        set { activeAniPlay = value; }
    }

    public bool ControlActiveObject
    {
        get { return controlActiveObject; }
        set { controlActiveObject = value; }
    }

    /// <summary>
    /// Hides the action buttons and shows them again 0.2 s later; Invoke finds the method by name,
    /// so renaming OnHideActionButtons breaks it silently.
    /// </summary>
    void SetFlashActiveButtons()
    {
        HideActiveButtons(true);
        Invoke("OnHideActionButtons", 0.2f);
    }

    /// <summary>
    /// Target of the delayed Invoke; in spite of its name it shows the buttons again.
    /// </summary>
    void OnHideActionButtons()
    {
        HideActiveButtons(false);
    }

    #endregion

    #region UI hide method

    /// <summary>
    /// Covers the base frame and the cart part only; the inventory part is toggled separately by
    /// HideInventoryItem.
    /// </summary>
    public void OnEditorAllUI(bool hide)
    {
        HideBaseUI(hide);
        HideCartItem(hide);
    }
	
    /// <summary>
    /// The layer radios are part of the base frame, so they disappear along with the tab radios.
    /// </summary>
    void HideBaseUI(bool hide)
    {
        btnTopMenuBase.Hide(hide);
        radioCartTab.Hide(hide);
        radioInvenTab.Hide(hide);
        radioLayer1.Hide(hide);
        radioLayer2.Hide(hide);
        btnCartMenuBase.Hide(hide);
    }

    void HideInventoryItem(bool hide)
    {
        // The list is moved to twice the screen height rather than deactivated, so it keeps its
        // rows; x 382 and z -1 match the shown position.
        if (hide == true)
            invenScrollItemList.transform.localPosition = new Vector3(382, Screen.height * 2, -1);
        else
            invenScrollItemList.transform.localPosition = new Vector3(382, 48f, -1);

        if (txtInvenMyCoinPlay != null)
        {
            if (hide)
                txtInvenMyCoinPlay.InActive();
            else
                txtInvenMyCoinPlay.Active();
        }

        btnSet.Hide(hide);
        invenBottomLayer.Hide(hide);
        btnElectraImage.Hide(hide);
        txtRollingMessage.Hide(hide);
    }

    /// <summary>
    /// Both branches reset to the root list, so reopening the cart tab starts at the categories;
    /// the panel transition slides it back or forward.
    /// </summary>
    void HideCartItem(bool hide)
    {
        // 인벤토리 쪽이니깐 생성 필요 없음
        if (hide == true)
        {
            itemListPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInBack);
            cartScrollItemList.transform.localPosition = new Vector3(382, Screen.height * 2, -1);

            // Needs scrollSubListThemes to exist, which is why Start calls OnEditorAllUI only
            // after SetQueryItemScrollList.
            SetSelectActiveScrollList(scrollItemList);
        }
        else
        {
            itemListPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            cartScrollItemList.transform.localPosition = new Vector3(382, 104f, -1);

            SetSelectActiveScrollList(scrollItemList);
        }

        btnBuyAll.Hide(hide);
        btnCancel.Hide(hide);
        btnLeftScroll.Hide(hide);
        btnRightScroll.Hide(hide);
        btnItemExplain.Hide(hide);
        btnItemInCart.Hide(hide);

        if (txtTotalCoinPlay != null)
        {
            if (hide)
                txtTotalCoinPlay.InActive();
            else
                txtTotalCoinPlay.Active();
        }

        if (txtMyCoinPlay != null)
        {
            if (hide)
                txtMyCoinPlay.InActive();
            else
                txtMyCoinPlay.Active();
        }

        cartBottomLayer.Hide(hide);
        txtItemNotice.Hide(hide);
        txtItemPrice.Hide(hide);
    }
    #endregion

    /// <summary>
    /// Only for editor-owned previews; objects owned by the cart or the aquarium are dereferenced
    /// by the callers instead.
    /// </summary>
    public void DeleteActiveItem()
    {
        if (activeAniPlay != null) {
            activeAniPlay.Destroy();
            activeAniPlay = null;
        }
    }
	
	#region Set Aquarium Item Scroll

    // 스크롤리스트 이미지 셋팅
    void SetScrollListImage(List<BF2TableElement> eleInfos, UIScrollList scrollList)
    {
        // Builds one UIListItem per table element, with its icon cut from the sprite atlas.
        // Elements that are not BF2TableElementObjEnv or have no ItemInfo are skipped, so the list
        // can end up with fewer rows than eleInfos has entries.
        BF2TableElementObjEnv ele = null;
        UIListItem tempItem = null;

        Vector2 vImageOffset = Vector2.zero;
        Vector2 vImageSize = Vector2.zero;
        Vector2 vImageOrigin = Vector2.zero;

        for (int i = 0; i < eleInfos.Count; ++i)
        {
            ele = eleInfos[i] as BF2TableElementObjEnv;

            if (ele == null || ele.ItemInfo == null)
                continue;

            GameObject newListItem = new GameObject();

            // Add UIList script component
            tempItem = newListItem.AddComponent<UIListItem>();
            newListItem.name = ele.GetResName();
            // Local position of the new row before AddItem places it within the list.
            newListItem.transform.localPosition = new Vector3(0.0f, 12.0f, -1.0f);

            // A placeholder only; GetResourceFileTexture replaces it through the ref parameter
            // with the atlas texture.
            Texture texImage = new Texture();
            GetResourceFileTexture(ref texImage, ele.ItemInfo.IconPath, ele.ItemInfo.IconIndex, ref vImageOffset,
                                    ref vImageSize, ref vImageOrigin);

            // Row size comes from the sprite's original pixel size, not from its size within the
            // atlas.
            tempItem.width = vImageOrigin.x;
            tempItem.height = vImageOrigin.y;

            // Full UVs are set first; SetTextureByState then narrows the visible region to the
            // sprite's offset and size within the atlas.
            tempItem.SetUVs(new Rect( 0.0f, 0.0f, 1.0f, 1.0f ));
            tempItem.SetTextureByState(
                UIButton.CONTROL_STATE.NORMAL,
                texImage, vImageOffset, vImageSize
                );

            // Every row plays the selection sound on click; the child "UIButtonItemSelection" must
            // exist under Sounds.
            tempItem.soundOnClick = soundGOs.transform.FindChild("UIButtonItemSelection").GetComponent<AudioSource>();
            scrollList.AddItem( newListItem );

            texImage = null;
        }
    }
	
    #endregion

    #region Query aquarium item scrolllist method

    public void SetItemScrollList( UIScrollList[] listScroll, int folderID, List<BF2TableElement>[] tableArrList )
    {
        // Sub folders of the given folder in the OBJ_ENV table; each one becomes one theme list.
        BF2TableFolder[] folders = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.OBJ_ENV, (uint)folderID).GetSubFolders();	// 폴더테이블
        int count = folders.Length;

		// 배경이랑 라이트는 별도로 처리..
		int index = 0;
        for( int i = 0; i < count; ++i )
        {
            // Sub folder 14019 is skipped and index is not advanced, so listScroll and
            // tableArrList must hold one slot per remaining sub folder; with 5 sub folders
            // including 14019 there are 4 slots.
            if (folders[i].FolderIdentity == 14019)				// 이벤트 아이템은 특별한놈이라서 처리해야.. -_-
                continue;

            SetItemScroll(listScroll[index], (int)folders[i].FolderIdentity, out tableArrList[index]);

            ++index;
        }
    }

    /// <summary>
    /// UIScrollList에 카테고리 id에 해당하는 테이블들 등록함
    /// </summary>
    /// <param name="list"></param>
    /// <param name="categoryID"></param>
    /// <param name="tableList"></param>
    public void SetItemScroll(UIScrollList list, int categoryID, out List<BF2TableElement> tableList)
    {
        // Replaces the caller's list reference through out; the previous list object is not
        // reused.
        tableList = BF2Table.shared.GetTableItemsByCategory(categoryID);
        // 스크롤리스트 이미지 세팅
        SetScrollListImage(tableList, list);
    }

    public void SetItemTableOnly(int categoryID, List<BF2TableElement> list, bool bAddEventItem)
    {
        list = BF2Table.shared.GetTableItemsByCategory(categoryID, bAddEventItem);
    }

    /// <summary>
    /// 아쿠아리움 디테일 정보처리
    /// </summary>
    public void SetQueryItemScrollList()
    {
        // Order matters: the root button uses soundGOs, so Init_UIs must already have run; theme
        // lists are counted, created and then filled. The folder ids map as 1400 root, 1401
        // themes, 1402 BG, 1403 active object, 1405 shine, 1406 aqua manager.
        AddAquaShopRootButton();

        BF2TableFolder folder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.OBJ_ENV, (uint)1401);
        int count = folder.GetSubFolders().Length;                    // 폴더테이블

        // Counts every sub folder except identity 14019, matching the slots SetItemScrollList
        // fills.
        foreach (BF2TableFolder subFolder in folder.GetSubFolders())
        {
            if (subFolder.FolderIdentity == 14019)                 // 이벤트 아이템은 특별한놈이라서 처리해야.. -_-
                --count;
        }

        scrollSubListThemes = new UIScrollList[count];        // 배경을 담아둘 임시버퍼
        listEleThemes = new List<BF2TableElement>[count];

        for (int i = 0; i < count; ++i)
        {
            // All theme lists share one select callback, which uses
            // scrollSubListThemesCurrentIndex to know which theme list was clicked.
            AddScrollShopElementObject("scrollSubListThemes", "OnClickscrollSubListThemes", out scrollSubListThemes[i]);
            listEleThemes[i] = new List<BF2TableElement>();
        }

        AddScrollShopElementObject("scrollSubListActiveObject", "OnClickscrollSubListActiveObject", 
                                        out scrollSubListActiveObject);
        AddScrollShopElementObject("scrollSubListBG", "OnClickscrollSubListBG", out scrollSubListBG);
        AddScrollShopElementObject("scrollSubListShine", "OnClickscrollSubListShine", out scrollSubListShine);
        AddScrollShopElementObject("scrollSubListAquaManager", "OnClickscrollSubListAquaManager", 
                                        out scrollSubListAquaManager);

        SetItemScroll(scrollItemList, 1400, out listEleRoot);
        SetItemScrollList(scrollSubListThemes, 1401, listEleThemes);
        SetItemScroll(scrollSubListActiveObject, 1403, out listEleActiveObject);
        SetItemScroll(scrollSubListBG, 1402, out listEleBG);
        SetItemScroll(scrollSubListShine, 1405, out listEleShine);
        SetItemScroll(scrollSubListAquaManager, 1406, out listEleAquaManager);
        SetItemTableOnly(14019, listEleEventTheme, true);

        // Leaves the root list shown and the root button hidden.
        SetSelectActiveScrollList(scrollItemList);
    }

    // 리소스 이미지 파일을 가져옴... 캐쉬 문제 제어필요해보임
    void GetResourceFileTexture(ref Texture tex, string resName, int index, ref Vector2 offset, ref Vector2 size, ref Vector2 Image)
    {
        // Resolves the sprite by resource name, then returns through the ref parameters the
        // sprite's UV offset and size inside its atlas and its original pixel size, plus the atlas
        // texture it sits on.
        SPRITE_DATA.SpriteData idata = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, resName));
        SPRITE_DATA.SpriteInfo sprInfo = idata.GetSpriteInfo(index);

        offset.Set(sprInfo.textureX_U, sprInfo.textureY_V);
        size.Set( sprInfo.textureWidth_U, sprInfo.textureHeight_V );
        Image.Set( sprInfo.originWidth, sprInfo.originHeight );

        tex = idata.GetTexture( sprInfo.currentSprByTextureIdx );
    }

    /// <summary>
    /// Any visible list not matched by reference, the root or a theme list, counts as OBJECT; NONE
    /// only when no list has been shown yet.
    /// </summary>
    AQUA_ITEM_TYPE GetCurrScrollItemToAquaItemType()
    {
        AQUA_ITEM_TYPE type = AQUA_ITEM_TYPE.NONE;

        if (currScrollItemListLevel == scrollSubListActiveObject)
            type = AQUA_ITEM_TYPE.PATTERN_OBJECT;
        else if (currScrollItemListLevel == scrollSubListAquaManager)
            type = AQUA_ITEM_TYPE.AQUA_MANAGER;
        else if (currScrollItemListLevel == scrollSubListBG)
            type = AQUA_ITEM_TYPE.BG;
        else if (currScrollItemListLevel == scrollSubListShine)
            type = AQUA_ITEM_TYPE.SHINE;
        else if (currScrollItemListLevel != null)
            type = AQUA_ITEM_TYPE.OBJECT;
        else
            type = AQUA_ITEM_TYPE.NONE;

        return type;
    }

    /// <summary>
    /// Exactly one list stays active afterwards, and currScrollItemListLevel points to it; the root
    /// button is shown whenever the root list is not the active one.
    /// </summary>
    void SetSelectActiveScrollList(UIScrollList list)
    {
        scrollItemList.gameObject.SetActive(false);

        foreach (UIScrollList tempList in scrollSubListThemes)
            tempList.gameObject.SetActive(false);

        scrollSubListActiveObject.gameObject.SetActive(false);
        scrollSubListBG.gameObject.SetActive(false);
        scrollSubListShine.gameObject.SetActive(false);
        scrollSubListAquaManager.gameObject.SetActive(false);

        list.gameObject.SetActive(true);
        currScrollItemListLevel = list;

        if (scrollItemList.gameObject.activeSelf)
            btnRootScrollList.gameObject.SetActive(false);
        else
            btnRootScrollList.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates a child list on the GUI layer at (-32, 272) that calls back by method name on
    /// select; the name passed must match a method here exactly or selections do nothing.
    /// </summary>
    void AddScrollShopElementObject(string nameGO, string InvokeMethod, out UIScrollList list)
    {
        GameObject newGO = new GameObject(nameGO);
        newGO.layer = LayerMask.NameToLayer("GUI");
        newGO.transform.parent = transform;

        list = newGO.AddComponent<UIScrollList>();
        list.transform.localPosition = new Vector3(-32, 272, -1);

        list.scriptWithMethodToInvoke = this;
        list.methodToInvokeOnSelect = InvokeMethod;

        // Empties the new list, which has no rows yet, before its layout fields are set.
        list.ClearList(true);

        //Setup the list
        list.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
        list.snap = false;
        list.activateWhenAdding = false;
        list.alignment = UIScrollList.ALIGNMENT.CENTER;
        // Spacing and the 520-unit viewable width also feed GetItemScrollListRate's scroll step.
        list.itemSpacing = 36;
        list.spacingAtEnds = false;
        list.dragThreshold = 30.0f;
        list.viewableArea = new Vector2(520, 80);     // IPhone view port
    }

    void AddAquaShopRootButton()
    {
        Vector2 vImageOffset = Vector2.zero;
        Vector2 vImageSize = Vector2.zero;
        Vector2 vImageOrigin = Vector2.zero;

        // Root button, placed at x -360 to the left of the lists at the same height; its icon
        // comes from table element 140900010.
        GameObject newGO = new GameObject("AquaShopRootBtn");
        newGO.layer = LayerMask.NameToLayer("GUI");
        newGO.transform.parent = transform;

        btnRootScrollList = newGO.AddComponent<UIButton>();
        btnRootScrollList.transform.localPosition = new Vector3(-360, 272, -1);

        btnRootScrollList.scriptWithMethodToInvoke = this;
        btnRootScrollList.methodToInvoke = "OnClickRootScrollList";

        BF2TableElementObjEnv ele = (BF2TableElementObjEnv)BF2Table.shared.GetElement_ENV(140900010);

        Texture texImage = new Texture();
        GetResourceFileTexture(ref texImage, ele.ItemInfo.IconPath, ele.ItemInfo.IconIndex, ref vImageOffset,
                                ref vImageSize, ref vImageOrigin);

        btnRootScrollList.width = vImageOrigin.x;
        btnRootScrollList.height = vImageOrigin.y;

        btnRootScrollList.SetUVs(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
        btnRootScrollList.SetTextureByState( 
            UIButton.CONTROL_STATE.NORMAL,
            texImage, vImageOffset, vImageSize
            );
        btnRootScrollList.soundOnClick = soundGOs.transform.FindChild("UIButtonItemSelection").GetComponent<AudioSource>();

        texImage = null;
    }

    #endregion

    /// <summary>
    /// Returns to the root list and undoes every uncommitted preview. The object preview is
    /// destroyed or dereferenced by ownership, and a background or lighting preview is reverted
    /// only when no entry of that kind is in the cart. The cart button stops pulsing.
    /// </summary>
    void OnClickRootScrollList()
    {
        SetSelectActiveScrollList(scrollItemList);
        txtItemNotice.Hide(true);
        txtItemPrice.Hide(true);

        // Only the object preview; theme and shine previews are handled by the blocks below.
        if (activeObjTableIndex >= 0)
        {
            HideActiveButtons(true);
            if (bIsActiveCartItem)
                this.activeAniPlay = null;
            else
                DeleteActiveItem();

            activeObjTableIndex = -1;
            if (activeSlotInfo != null)
                activeSlotInfo.Clear();
        }

        if (activeThemeTableIndex > -1 && !InCartBGItem)
        {
            // Reloads the stage from the aquarium's saved background and then resets the draw
            // rect, because a new stage brings its own view.
            string tableIndex = AquariumPlay.shared.GetBackgroundIDToString(AquariumPlay.shared.GetAquariumInfo().backgroundID);
            AquariumLayer.shared.SetAquariumStage(tableIndex);
            BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
                AquariumPlay.shared.GetCurrentAquariumEditorRect(),
                AquariumPlay.shared.GetAquariumEditorScreenRect(),
                0, 0.0f
                );

            activeThemeTableIndex = -1;
        }

        if (activeShineTableIndex > -1 && !InCartShineItem)
        {
            // Lighting lives alone on layer B0_5: clear it, then recreate from the saved
            // lightingID; null and -1 force CreateUseAquaItem_SpecialItem to use that id.
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
            CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5, AquariumPlay.shared.GetAquariumInfo().lightingID);
            activeShineTableIndex = -1;
        }

        SetCartIconFlag(UI_ICON_FLAG.NOT);
    }

    /// <summary>
    /// Passes when the cart total plus the new price does not exceed the player's coins. With 1000
    /// coins, 800 in cart and a 300 item, 1100 &gt; 1000, so a yes/no dialog offers the coin shop
    /// and false is returned. Exactly equal passes.
    /// </summary>
    bool CheckCartInMoney_Enough(int price)
    {
        if (totalCartCoin + price > UserProfileInfo.shared.GetCoin())
        {
            GUIGlobalDialog.Create_YesNo(
                OnOpenCoinShopOK, null).Show(404070010u
                );

            return false;
        }

        return true;
    }

    /// <summary>
    /// Step for the arrow buttons. Content width is spacing plus each row's width plus spacing, and
    /// overflow is (content - viewable) / viewable; the step is 0.04 / overflow. With 10 rows 64
    /// wide and spacing 36, content is 1036, overflow (1036-520)/520 ≈ 0.992, and the step ≈ 0.040.
    /// </summary>
    public float GetItemScrollListRate( UIScrollList list )
    {
        float retItmesWidth = list.itemSpacing;
        IUIListObject item;

        try
        {
            for (int i = 0; i < list.Count; ++i)
            {
                item = list.GetItem(i) as UIListItem;
                retItmesWidth += ((UIListItem)item).width;
                retItmesWidth += list.itemSpacing;
            }

            retItmesWidth = retItmesWidth - list.viewableArea.x;
            retItmesWidth = retItmesWidth / list.viewableArea.x;
            retItmesWidth = (1.0f / retItmesWidth) * 0.04f;
            
            return retItmesWidth;
        }
        catch (Exception e)
        {
            // A row that is not a UIListItem makes the width access throw; the error is logged and
            // 0 is returned, so the arrows do not move the list.
            Debug.Log(e.ToString());
        }

        return 0;
    }

    // activeObject를 터치했는지 검사
    public bool IsActiveObjectTouch(Vector2 touchPos, ref Vector2 startPos)
    {
        // Transforms the animation's boundary rect by the object's matrix about its center, pads
        // it by AddItemArea and hit tests the touch. On a hit the object's current position goes
        // to startPos, which Move_ActiveObject later takes as aniStartPos.
        if (ActiveAniPlay == null)
            return false;

        SERect rc = ActiveAniPlay.GetAnimation().boundaryRect;
        rc.MultplyMatrix_AquariumItemCollisionAreaOnly(ActiveAniPlay.aniMatrix, rc.center);
		
		rc.top -= AddItemArea;
		rc.left -= AddItemArea;
		rc.right += AddItemArea;
		rc.bottom += AddItemArea;

        bool collision = rc.PtInRect(touchPos);

        if (collision)
        {
            startPos = ActiveAniPlay.GetPosition();
            return true;
        }

        return false;
    }

    public void SetItemInfoAni(ItemSlotInfo info, AnimationPlay ani)
    {
        // Copies the stage object's state back into slot data: batched layer, order within the
        // layer manager, position, scale as a rate index, and flip.
        info.nLayer = AquariumLayer.shared.GetBatchedLayerType(ani);
        info.sortOrder = ani.GetLayerInManager();

        info.posX = ani.GetPosition().x;
        info.posY = ani.GetPosition().y;

        // Scale 0.8 gives 80, which is matched against the values of DicObjectRateLevel; the
        // matching key becomes rateIndex, and with no match rateIndex is left as it was.
        float curRate = ani.GetScale().y * 100;

        foreach (KeyValuePair<int, int> i in AquariumPlay.shared.AquaData.DicObjectRateLevel)
        {
            if (i.Value == (int)curRate) {
                info.rateIndex = i.Key;
                break;
            }
        }

        // A negative x scale means mirrored; flip is stored as -1 or 1.
        info.flip = ani.GetScale().x < 0 ? (sbyte)-1 : (sbyte)1;
    }

    public void SetAniItemInfo(ref AnimationPlay ani, ItemSlotInfo info)
    {
        // Inverse of SetItemInfoAni: the rate index is turned back into a scale, and flip sets the
        // x sign.
        ani.SetPosition(info.posX, info.posY);

        float rate = AquariumPlay.shared.GetAquariumObjRate(info.rateIndex);
        ani.SetScale(rate * info.flip, rate);
        ani.UpdateAnimationRecursively();
    }

    /// <summary>
    /// Puts Back, Front and Flip 40 units left of the object's left edge and the zoom buttons 40
    /// right of its right edge, keeping each button's y. With a transformed width of 200 the left
    /// group goes to x -140 and the right group to 140, relative to activeButtonsObj.
    /// </summary>
    void SetActionButtonsPosition()
    {
        if (activeButtonsObj != null && activeAniPlay != null && activeAniPlay.GetAnimation() != null)
        {
            SERect srect;
            activeAniPlay.GetBoundaryRect(out srect);
            srect.MultplyMatrix(activeAniPlay.aniMatrix);
            float width = srect.width;

            GameObject obj = activeButtonsObj.transform.FindChild("Back").gameObject;
            obj.transform.localPosition = new Vector3(-width * 0.5f - 40.0f, obj.transform.localPosition.y, 0.0f);

            obj = activeButtonsObj.transform.FindChild("Front").gameObject;
            obj.transform.localPosition = new Vector3(-width * 0.5f - 40.0f, obj.transform.localPosition.y, 0.0f);

            obj = activeButtonsObj.transform.FindChild("Flip").gameObject;
            obj.transform.localPosition = new Vector3(-width * 0.5f - 40.0f, obj.transform.localPosition.y, 0.0f);

            obj = activeButtonsObj.transform.FindChild("ZoomIn").gameObject;
            obj.transform.localPosition = new Vector3(width * 0.5f + 40.0f, obj.transform.localPosition.y, 0.0f);

            obj = activeButtonsObj.transform.FindChild("ZoomOut").gameObject;
            obj.transform.localPosition = new Vector3(width * 0.5f + 40.0f, obj.transform.localPosition.y, 0.0f);
        }
    }

    /// <summary>
    /// Toggles the parent and each child button; every child must have a UIButton.
    /// </summary>
    void HideActiveButtons(bool hide)
    {
        activeButtonsObj.SetActive(!hide);

        UIButton btn = null;
        Transform parent = activeButtonsObj.transform;

        for (int i = 0; i < parent.childCount; ++i)
        {
            btn = parent.GetChild(i).GetComponent<UIButton>();
            btn.Hide(hide);
        }
    }

    // 인벤토리 리스트에 있는 모든 객체 세팅...
    void LoadSetInvenObject()
    {
        //인벤토리 위젯으로부터 오브젝트를 가져온다.
        invenScrollItemList.ClearList(true);

        // Rebuilds the inventory list. The aquarium's background and lighting rows come first and
        // carry no Data; OnInvenIconScrollList recognises them by the references stored in
        // BGInvenUIObj and ShineInvenUIObj. Then one row follows per placed slot, with Data set to
        // its sn.
        AquariumInfo aqua = AquariumPlay.shared.GetAquariumInfo();
        GameObject newGO = null;
        Texture texImage = null;

        // BG, Shine 먼저 추가
        UIButton icon = null;
        UIButton sell = null;

        Vector2 vImageOffset = Vector2.zero;
        Vector2 vImageSize = Vector2.zero;
        Vector2 vImageOrigin = Vector2.zero;

        // 뒤적거리기 과정을 줄이기 위해서...BG,Shine은 무조건 등록 시킨다.
        uint[] arrBgShine = { aqua.backgroundID, aqua.lightingID };
        // Parallel to arrBgShine; index 0 is the background id, index 1 the lighting id.
        AQUA_ITEM_TYPE[] arrBqShineType = { AQUA_ITEM_TYPE.BG, AQUA_ITEM_TYPE.SHINE };
        BF2TableElementObjEnv bgShineEnv = null;

        for (int i = 0; i < 2; ++i)
        {
            // Zero ids and the two listed ids get no row.
            if (arrBgShine[i] <= 0 || arrBgShine[i] == 140200010 || arrBgShine[i] == 140500010)
                continue;

            newGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/AquaInvenItemObject", typeof(GameObject)));

            icon = newGO.transform.FindChild("ItemIcon").GetComponent<UIButton>();
            sell = newGO.transform.FindChild("SellBtn").GetComponent<UIButton>();

            UIRadioBtn invenItemCursor = newGO.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
            invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
                                                Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor") as Texture);
            invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.False,
                                                Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor_") as Texture);
            invenItemCursor.SetSize(48, 42);
            // All cursors share radio group 10001, so turning one on turns the others off.
            invenItemCursor.radioGroup = 10001;
            invenItemCursor.SetControlState(UIRadioBtn.CONTROL_STATE.False);
            // The cursor object starts inactive; later code only changes its control state.
            invenItemCursor.gameObject.SetActive(false);

            bgShineEnv = BF2Table.shared.GetElement_ENV(arrBgShine[i]);

            texImage = new Texture();
            GetResourceFileTexture(ref texImage, bgShineEnv.ItemInfo.IconPath, bgShineEnv.ItemInfo.IconIndex, ref vImageOffset,
                                    ref vImageSize, ref vImageOrigin);

            icon.SetUVs( new Rect( 0.0f, 0.0f, 1.0f, 1.0f ) );
            icon.SetTextureByState(
                UIButton.CONTROL_STATE.NORMAL,
                texImage, vImageOffset, vImageSize
                );

            // Icons are shown at 55% of the sprite's original size, e.g. 100×80 becomes 55×44.
            icon.SetSize(vImageOrigin.x * 0.55f, vImageOrigin.y * 0.55f);			// 이미지 사이즈

            sell.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                Resources.Load("Data/EZGUI_IMAGE/Button_UI_03") as Texture);

            // Stores which row is the background or lighting row, by the id ranges the BG and
            // SHINE paths test elsewhere.
            if (arrBgShine[i] > 0 && arrBgShine[i] != 140200010 && BF2Math.InRange(arrBgShine[i], 140200000, 140201000))
                AquariumPlay.shared.BGInvenUIObj = newGO.GetComponent<UIListItemContainer>();

            else if (arrBgShine[i] > 0 && arrBgShine[i] != 140500010 && BF2Math.InRange(arrBgShine[i], 140500000, 140500100))
                AquariumPlay.shared.ShineInvenUIObj = newGO.GetComponent<UIListItemContainer>();

            invenScrollItemList.AddItem(newGO);
        }

        foreach (ItemSlotInfo info in aqua.dicItemSlotInfo.Values)
        {
            newGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/AquaInvenItemObject", typeof(GameObject)));
            UIListItemContainer scrollItemInfo = newGO.GetComponent<UIListItemContainer>();
            // The slot's serial is stored on the row so CheckSelectedActiveItem and the inventory
            // handlers can map a row back to its slot and stage object.
            scrollItemInfo.Data = info.sn;

            icon = newGO.transform.FindChild("ItemIcon").GetComponent<UIButton>();
            sell = newGO.transform.FindChild("SellBtn").GetComponent<UIButton>();

            UIRadioBtn invenItemCursor = newGO.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
            invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
                                                Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor") as Texture);
            invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.False,
                                                Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor_") as Texture);
            invenItemCursor.SetSize(48, 42);
            invenItemCursor.radioGroup = 10001;
            invenItemCursor.SetControlState(UIRadioBtn.CONTROL_STATE.False);
            invenItemCursor.gameObject.SetActive(false);

            bgShineEnv = BF2Table.shared.GetElement_ENV(info.id);

            // A slot whose table element or ItemInfo is missing gets no row added.
            if (bgShineEnv == null || bgShineEnv.ItemInfo == null)
                continue;

            texImage = new Texture();
            GetResourceFileTexture(ref texImage, bgShineEnv.ItemInfo.IconPath, bgShineEnv.ItemInfo.IconIndex, ref vImageOffset,
                                    ref vImageSize, ref vImageOrigin);

            icon.SetUVs( new Rect( 0.0f, 0.0f, 1.0f, 1.0f ) );
            icon.SetTextureByState(
                UIButton.CONTROL_STATE.NORMAL,
                texImage, vImageOffset, vImageSize
                );

            icon.SetSize(vImageOrigin.x * 0.55f, vImageOrigin.y * 0.55f);			// 이미지 사이즈

            sell.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                Resources.Load("Data/EZGUI_IMAGE/Button_UI_03") as Texture);

            invenScrollItemList.AddItem(newGO);
        }
    }

    void SaveSetInvenObject()
    {        
        // Commits the cart into the aquarium's data. BG and SHINE entries overwrite the aquarium's
        // ids and leave the list first; object entries then become virtual items, take over their
        // stage objects and move into AquariumPlay.dicAniPlay. Both cart collections are empty
        // afterwards.
        AquariumInfo aqua = AquariumPlay.shared.GetAquariumInfo();
        ItemSlotInfo info = null;

        // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
        for (int i = listSlotInfo_Cart.Count - 1; i >= 0; --i)
        {
            AQUA_ITEM_TYPE type = listSlotInfo_Cart[i].Type;

            if (type == AQUA_ITEM_TYPE.OBJECT ||            // 일반 오브젝트는 여기서 추가하지 않는다
                type == AQUA_ITEM_TYPE.PATTERN_OBJECT)
                continue;

            if (type == AQUA_ITEM_TYPE.BG)
                aqua.backgroundID = listSlotInfo_Cart[i].id;
            else if (type == AQUA_ITEM_TYPE.SHINE)
                aqua.lightingID = listSlotInfo_Cart[i].id;

            listSlotInfo_Cart.RemoveAt(i);
        }

        // Only OBJECT and PATTERN_OBJECT entries remain here, and each has a stage object under
        // its sn in dicAniPlay_Cart.
        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
			// 기존의 item object를 삭제하고 새로운 오브젝터를 삽입
            info = aqua.CreateVirtualItem(listSlotInfo_Cart[i].id, 0);
            AnimationPlay tempPlay = dicAniPlay_Cart[listSlotInfo_Cart[i].sn];

            // When no virtual item can be created, the stage object is destroyed and the entry
            // skipped.
            if (info == null)
            {
                tempPlay.Destroy();
                continue;
            }

            listSlotInfo_Cart[i].CopyTo(info);

            // Re-keys the stage object under the new item's serial so it matches AquariumPlay's
            // dictionary.
            tempPlay.custumData = info.sn;
            info.sortOrder = tempPlay.GetLayerInManager();

            AquariumItemObject tempObj = tempPlay.gameObject.GetComponent<AquariumItemObject>();
            tempObj.ItemInfo = info;
            tempObj.CartItem = false;

            AquariumPlay.shared.dicAniPlay.Add(info.sn, tempPlay);
        }

        dicAniPlay_Cart.Clear();
        ListSlotInfo_Cart.Clear();
    }

    void ReleaseCartInfo()
    {
        // Cart stage objects are owned here and destroyed; totalCartCoin is left for the callers
        // to reset.
        foreach (AnimationPlay play in dicAniPlay_Cart.Values)
            play.Destroy();

        dicAniPlay_Cart.Clear();

        cartScrollItemList.ClearList(true);
        HideActiveButtons(true);
        listSlotInfo_Cart.Clear();

        // By the ownership rule on activeAniPlay, a cart or inventory object is only dereferenced,
        // because it was destroyed above or belongs to the aquarium.
        if (bIsActiveCartItem)
            activeAniPlay = null;
        else
            DeleteActiveItem();

        if (activeSlotInfo != null)
            activeSlotInfo.Clear();

        activeObjTableIndex = -1;
    }

    // 지정된 레이어에 해당하는 라디오를 활성
    void ActiveLayerRadioButton(BF2STAGE_LAYER nLayer)
    {
        // Sets the radios to match the given layer; layers other than F1 and B2 leave them as they
        // are. The layer-C alpha blend is switched on only for B2.
        if (nLayer == BF2STAGE_LAYER.F1)
        {
            radioLayer1.SetState(0);
            radioLayer1.SetControlState(UIRadioBtn.CONTROL_STATE.True);

            radioLayer2.SetState(1);
            radioLayer2.SetControlState(UIRadioBtn.CONTROL_STATE.False);
        }
        else if (nLayer == BF2STAGE_LAYER.B2)
        {
            radioLayer1.SetState(1);
            radioLayer1.SetControlState(UIRadioBtn.CONTROL_STATE.False);

            radioLayer2.SetState(0);
            radioLayer2.SetControlState(UIRadioBtn.CONTROL_STATE.True);
        }

        bool bLayer = nLayer == BF2STAGE_LAYER.B2 ? true : false;
        AquariumLayer.shared.SetAlphaBlendLayerC(bLayer);
    }

    public void CheckSelectedActiveItem(ulong sn)
    {
        // Searches the list of the tab that is open, since the same serial can be looked for from
        // either tab.
        UIScrollList list = null;

        if (GetActiveCartTab() == true)
            list = cartScrollItemList;
        else
            list = invenScrollItemList;

        IUIListObject obj;
        int index = -1;

        for (int listIndex = 0; listIndex < list.Count; ++listIndex )
        {
            UIListItemContainer temp_obj = list.GetItem(listIndex).transform.GetComponent<UIListItemContainer>();

            // Rows with no container or no Data, such as the inventory background and lighting
            // rows, are skipped.
            if( temp_obj == null || temp_obj.Data == null )
                continue;

            if ((ulong)temp_obj.Data == sn)
            {
                index = listIndex;
                break;
            }
        }

        // An unknown serial changes nothing.
        if (index == -1)
            return;

        if (selectedActiveScrollListIndex != -1)
            SetUnSelectRadioBtn(list, selectedActiveScrollListIndex);

        obj = list.GetItem(index);

        if (obj != null)
        {
            UIRadioBtn radio = obj.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
            radio.SetControlState(UIRadioBtn.CONTROL_STATE.True);
            selectedActiveScrollListIndex = index;
        }

        // Scrolls to the row's share of the list, index / (Count - 1), clamped to 0..1; row 2 of 5
        // gives 0.5.
        float rate = (float)index / (float)(list.Count - 1);

        if (rate < 0.0f)
            rate = 0.0f;
        else if (rate > 1.0f)
            rate = 1.0f;

        list.ScrollListTo(rate);
    }

    // 활성화된 오브젝트의 메니져를 밀어냄
    public void SetActiveItem(AnimationPlay ani)
    {
        // Selects a stage object the player touched. An editor-owned preview is destroyed first,
        // together with the preview indexes. The slot data comes from the object's
        // AquariumItemObject, and the buttons move to the object's center. The object is then
        // marked as not editor-owned and can be dragged.
        if (bIsActiveCartItem == false)
        {
            DeleteActiveItem();
            ClearActiveItemIndex();
        }

        ActiveAniPlay = ani;

        AquariumItemObject tmp = ActiveAniPlay.gameObject.GetComponent<AquariumItemObject>() as AquariumItemObject;

        // Without an AquariumItemObject the previous activeSlotInfo stays in use for the lines
        // below.
        if (tmp)
        {
            activeSlotInfo = tmp.ItemInfo;
            SetActionButtonsPosition();
        }

        // Stage position in screen coordinates, then shifted by the boundary center scaled by the
        // rate, with x mirrored when flipped.
        Vector3 pos = (Vector3)BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(
                                ActiveAniPlay.GetPosition());

        float rate = AquariumPlay.shared.GetAquariumObjRate( activeSlotInfo.rateIndex );
        SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;

        int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
        pos.x += bondRect.center.x * rate * flip;
        pos.y += bondRect.center.y * rate;

        // Converts screen coordinates to the UI's centered frame, which has y up: a screen point
        // (600, 200) becomes (120, 120), and z -2 puts the buttons in front.
        pos.Set(pos.x - 480, -pos.y + 320, -2);

        activeButtonsObj.transform.localPosition = pos;

        ActiveLayerRadioButton(activeSlotInfo.nLayer);

        bIsActiveCartItem = true;
        HideActiveButtons(false);
        ControlActiveObject = true;
    }

    public bool GetActiveCartTab()
    {
        // The cart radio's state decides which list CheckSelectedActiveItem searches.
        return radioCartTab.GetActivedState();
    }

    public void SetActiveCartTab(UIRadioBtn.CONTROL_STATE state)
    {
        radioCartTab.SetControlState(state);
    }

    public void SetActiveInvenTab(UIRadioBtn.CONTROL_STATE state)
    {
        radioInvenTab.SetControlState(state);
    }

    int GetItemTypeTableListIndex(ItemSlotInfo info)
    {
        return GetItemTypeTableListIndex(info.Type, (int)info.ThemeIndex, info.id);
    }

    int GetItemTypeTableListIndex(AQUA_ITEM_TYPE type, int themeIdx, uint id)
    {
        // -1 when no list fits the item or the element is not in it; IndexOf compares by reference
        // to the element the table returns.
        List<BF2TableElement> list = GetItemTypeTableList(type, themeIdx, id);

        if (list != null)
        {
            BF2TableElement ele = BF2Table.shared.GetElement_ENV(id);
            return list.IndexOf(ele);
        }

        return -1;
    }

    List<BF2TableElement> GetItemTypeTableList(AQUA_ITEM_TYPE type, int theme_idx, uint id)
    {
        // A theme index of 0 or more wins. With -1, ids whose value / 10000 is 14019 map to the
        // event list; 140190005 / 10000 = 14019. After that the type decides, and OBJECT without a
        // theme index gives null.
        if (theme_idx >= 0)
            return listEleThemes[theme_idx];
        else if (theme_idx == -1 && (id / 10000) == 14019)                      // event table idx
            return listEleEventTheme;
        else if (type == AQUA_ITEM_TYPE.BG)
            return listEleBG;
        else if (type == AQUA_ITEM_TYPE.SHINE)
            return listEleShine;
        else if (type == AQUA_ITEM_TYPE.PATTERN_OBJECT)
            return listEleActiveObject;
        else if (type == AQUA_ITEM_TYPE.AQUA_MANAGER)
            return listEleAquaManager;

        return null;
    }

    // scroll theme object
    List<BF2TableElement> GetItemTypeTableList_ExceptionTheme(AQUA_ITEM_TYPE type)
    {
        // Same type mapping as GetItemTypeTableList without the theme and event branches.
        if (type == AQUA_ITEM_TYPE.BG)
            return listEleBG;
        else if (type == AQUA_ITEM_TYPE.SHINE)
            return listEleShine;
        else if (type == AQUA_ITEM_TYPE.PATTERN_OBJECT)
            return listEleActiveObject;
        else if (type == AQUA_ITEM_TYPE.AQUA_MANAGER)
            return listEleAquaManager;

        return null;
    }   

    void SetUnSelectRadioBtn(UIScrollList list)
    {
        // Turns off the cursor on every row; every row must have a container with an ItemCursor
        // child.
        IUIListObject obj = null;
        UIListItemContainer container = null;
        UIRadioBtn radio = null;

        for (int i = 0; i < list.Count; ++i)
        {
            obj = list.GetItem(i);
            container = obj.transform.GetComponent<UIListItemContainer>();
            radio = container.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
            radio.SetControlState(UIRadioBtn.CONTROL_STATE.False);
        }                
    }

    void SetUnSelectRadioBtn(UIScrollList list, int index)
    {
        // A missing row is ignored; otherwise only that row's cursor is turned off.
        IUIListObject obj = list.GetItem(index);
        if (obj == null)
            return;

        UIListItemContainer container = obj.transform.GetComponent<UIListItemContainer>();
        UIRadioBtn radio = container.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
        radio.SetControlState(UIRadioBtn.CONTROL_STATE.False);
    }

    void OnCartIconScrollList()
    {
        // LastClickedControl is the clicked child button; its parent container's Index is the cart
        // row, which also indexes listSlotInfo_Cart.
        IUIObject control = cartScrollItemList.LastClickedControl;
        UIListItemContainer container = control.transform.parent.GetComponent<UIListItemContainer>();
        int index = container.Index;

        AQUA_ITEM_TYPE idxType = listSlotInfo_Cart[index].Type;

        // Close removes the row: its price leaves the total first, then the type's remove handler
        // deletes the row and entry.
        if (control.name == "CloseBtn")
        {
            totalCartCoin -= listSlotInfo_Cart[index].BuyPrice;
            SetTotalCoin(totalCartCoin);
            DicAquaQueryCartRemoveMethod[idxType](index);

            adoCurrItemDeleteSound.Play();
        }
        else if (control.name == "ItemIcon")
        {
            if (selectedActiveScrollListIndex != -1)
                SetUnSelectRadioBtn(cartScrollItemList, selectedActiveScrollListIndex);

            // Only object rows show a cursor; BG, SHINE and manager rows are selected without one.
            if (idxType == AQUA_ITEM_TYPE.OBJECT || idxType == AQUA_ITEM_TYPE.PATTERN_OBJECT)
            {
                UIRadioBtn radio = container.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
                radio.SetControlState(UIRadioBtn.CONTROL_STATE.True);
            }

            selectedActiveScrollListIndex = index;
            DicAquaQueryCartSelectMethod[idxType](index);

            GetAquaEditorAudioSource("UIButtonItemSelection").Play();
        }
    }

    void OnInvenIconScrollList()
    {
		// Inventory clicks are ignored in tutorial mode.
		if(AquariumPlay.bTutorialMode) return;

        IUIObject control = invenScrollItemList.LastClickedControl;
        UIListItemContainer container = control.transform.parent.GetComponent<UIListItemContainer>();
        ulong idx = 0;

        // Background and lighting rows carry no Data, so idx stays 0 for them.
        if (container.Data != null)
            idx = (ulong)container.Data;

        AQUA_ITEM_TYPE type = AQUA_ITEM_TYPE.NONE;

        // Background and lighting rows are recognised by the references saved in
        // LoadSetInvenObject; any other row looks up its slot by serial.
        if (container == AquariumPlay.shared.BGInvenUIObj)
            type = AQUA_ITEM_TYPE.BG;
        else if (container == AquariumPlay.shared.ShineInvenUIObj)
            type = AQUA_ITEM_TYPE.SHINE;
        else
            type = AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo[idx].Type;

        if (control.name == "ItemIcon")
        {
            // Only object rows can be selected on the stage.
            if (type != AQUA_ITEM_TYPE.OBJECT && type != AQUA_ITEM_TYPE.PATTERN_OBJECT)
                return;

            if (selectedActiveScrollListIndex != -1)
                SetUnSelectRadioBtn(invenScrollItemList, selectedActiveScrollListIndex);

            UIRadioBtn radio = container.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
            radio.SetControlState(UIRadioBtn.CONTROL_STATE.True);
            selectedActiveScrollListIndex = container.Index;

            ItemSlotInfo info = AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo[idx];
            DicAquaQueryInvenSelectMethod[type](container.Index);

            GetAquaEditorAudioSource("UIButtonItemSelection").Play();
        }
        else if (control.name == "SellBtn")
        {
            // Serial, type and row are stored for OnItemSellOK and SellItemFromServer_Result; the
            // dialog text differs for paying and non-paying players.
            currSellSN = idx;
            currSellAquaItemType = type;
            selectedActiveScrollListIndex = container.Index;

            if (UserProfileInfo.shared.IsPaid == true)                  // 과금시
                GUIGlobalDialog.Create_YesNo(OnItemSellOK, null).Show(404070080u);
            else                                                        // 비과금시
                GUIGlobalDialog.Create_YesNo(OnItemSellOK, null).Show(404070085u);

            BF2Sound.PlayButtonPush();
        }
    }

    void SellItemFromServer_Result(enPACKET_HANDLER_SELL_GOODS_RESULT nResult, object param1)
    {
        // Runs on the server's answer. On success the row removal and stage cleanup happen only
        // when a row is still selected, and selectedActiveScrollListIndex then returns to -1. Any
        // other result shows an error dialog.
        if (nResult == enPACKET_HANDLER_SELL_GOODS_RESULT.SUCCESS)
        {
            BF2Sound.PlayBuyItem();
            ulong sn = (ulong)param1;

            if (selectedActiveScrollListIndex != -1)
            {
                SetUnSelectRadioBtn(invenScrollItemList, selectedActiveScrollListIndex);

                // Background and lighting go to their reset handlers; any other item loses its
                // row, slot data and stage object under the sold serial.
                if (currSellAquaItemType == AQUA_ITEM_TYPE.BG)
                    QueryInvenSellTheme(selectedActiveScrollListIndex);
                else if (currSellAquaItemType == AQUA_ITEM_TYPE.SHINE)
                    QueryInvenSellShine(selectedActiveScrollListIndex);
                else
                {
                    invenScrollItemList.RemoveItem(selectedActiveScrollListIndex, true);
                    AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo.Remove(sn);
                    AquariumPlay.shared.dicAniPlay[sn].Destroy();
                    AquariumPlay.shared.dicAniPlay.Remove(sn);
                }

                if (bIsActiveCartItem)
                    HideActiveButtons(true);

                if (UserProfileInfo.shared.IsPaid == true)
                    GUIGlobalDialog.Create_Confirm(null).Show(404060080u);

                AquariumPlay.shared.RefreshCurrentAquariumPlayTotalPoint();
            }

            selectedActiveScrollListIndex = -1;
        }
        else
            GUIGlobalDialog.Create_Confirm(null).Show(401060290u);
    }

    bool OnItemSellOK()
    {
        // Does nothing when the server aquarium box is not loaded; the method returns true in
        // every case.
        if (BFProxyServer.shared.Server.AquariumBox != null) {
            ElmeMex.Game.BigFish2.Aquarium tempAquarium = BFProxyServer.shared.Server.AquariumBox.Aquariums[(byte)AquariumPlay.shared.CurrAquariumIndex];
            AquariumInfo aqua = AquariumPlay.shared.GetAquariumInfo();

            // Background and lighting have no local serial, so the server's positioned items are
            // searched for the matching item code and a sell request goes out for each match.
            if (currSellAquaItemType == AQUA_ITEM_TYPE.BG) {
                foreach (ElmeMex.Game.BigFish2.PositionedObject obj in tempAquarium.PositionedItems.Values) {
                    if (obj.ItemCode == aqua.backgroundID) {
                        PacketHandler_SellItem.SellItem_AquaObj((byte)AquariumPlay.shared.CurrAquariumIndex, false, obj.SN, SellItemFromServer_Result);
                    }
                }
            }
            else if (currSellAquaItemType == AQUA_ITEM_TYPE.SHINE) {
                foreach (ElmeMex.Game.BigFish2.PositionedObject obj in tempAquarium.PositionedItems.Values) {
                    if (obj.ItemCode == aqua.lightingID) {
                        PacketHandler_SellItem.SellItem_AquaObj((byte)AquariumPlay.shared.CurrAquariumIndex, false, obj.SN, SellItemFromServer_Result);
                    }
                }
            } else {
                PacketHandler_SellItem.SellItem_AquaObj((byte)AquariumPlay.shared.CurrAquariumIndex, false, currSellSN, SellItemFromServer_Result);
            }
        }

        return true;
    }
    
    // 에디터 이미지 생성
    private AnimationPlay AddAquariumEditorItemImage(uint id, ItemSlotInfo info, bool bCart)
    {
        // Creates the stage animation for a table element and adds it at the end of the layer in
        // activeSlotInfo.nLayer. QueryPreviewObject passes that same slot object as info. The item
        // sits at the stage focus center, tagged with its slot and cart flag, and returns null
        // when the table has no element.
        BF2TableElementObjEnv env = BF2Table.shared.GetElement_ENV(id);

        if (env != null)
        {
            string resName = AquariumPlay.shared.GetFolderResourceName(env);

            AnimationData data = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, resName));
            AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay(data, (int)env.GetMotionIndex());

            AquariumLayer.shared.GetPlayObjectManagerByLayer(activeSlotInfo.nLayer).InsertToLast(aniPlay);

            aniPlay.SetPosition(BF2Stage.shared.GetCurrentMap().stageTransform.GetFocusCenter());

            AquariumItemObject tmp = aniPlay.gameObject.AddComponent<AquariumItemObject>();
            tmp.ItemInfo = info;
            tmp.CartItem = bCart;
            aniPlay.custumData = info.sn;

            // Pattern objects start their movement in the direction given by the slot's flip.
            if (tmp.ItemInfo.Type == AQUA_ITEM_TYPE.PATTERN_OBJECT)
                tmp.InitSpeedState(info.flip);

            // A random start frame keeps several copies of one item from animating in sync.
            aniPlay.SeekFrameRandom();

            return aniPlay;
        }
        
        return null;
    }

    void ShowItemPriceInfo(BF2TableElementObjEnv eleEnv)
    {
        // Shows the price as well as the description.
        ShowItemPriceInfo(eleEnv, true);
    }

    void ShowItemPriceInfo(BF2TableElementObjEnv eleEnv, bool bShowPrice)
    {
        // Elements without ItemInfo show nothing and leave the previous texts as they are.
        if (eleEnv != null && eleEnv.ItemInfo != null)
            ShowItemPriceInfo(eleEnv.ItemInfo.EleStrExplain, bShowPrice, eleEnv.ItemInfo.BuyPrice);
    }

    void ShowItemPriceInfo(BF2TableElementString eleNotice, bool bShowPrice, int price)
    {
        if( bShowPrice )
            ShowPrice(price);

        txtItemNotice.Hide(false);
        txtItemNotice.SetTable(eleNotice);
        // The description starts 20 units right of the price text's widest line, so with maxWidth
        // 120 it sits at x -266.
        txtItemNotice.transform.localPosition =
            new Vector3(-406.0f + txtItemPrice.maxWidth + 20.0f, 224.0f, -1.0f);
    }

    void ShowPrice( int price )
    {
        // Price uses the template in table text 404040070 with the number inserted at slot 0.
        txtItemPrice.Hide(false);
        txtItemPrice.SetTable(404040070);
        txtItemPrice.SetAppendFormatInTable(0, price.ToString());
    }

    void OnItemScrollList()
    {
        // Root row layout: with T theme lists, rows 0..T-1 open themes, then T is active objects,
        // T+1 BG, T+2 shine and T+3 aqua manager. With T = 4, row 5 opens the BG list. The root
        // table's order must follow this layout.
        scrollSubListThemesCurrentIndex = -1;
        int index = scrollItemList.SelectedItem.Index;
        int listIndex = scrollSubListThemes.Length;
        int listIndex2 = listIndex + 1;
        int listIndex3 = listIndex2 + 1;
        int listIndex4 = listIndex3 + 1;
        int listIndex5 = listIndex4 + 1;

        if (index >= 0 && index < listIndex)
        {
            SetSelectActiveScrollList(scrollSubListThemes[index]);
            scrollSubListThemesCurrentIndex = index;
        }
        else if (index >= listIndex && index < listIndex2)
            SetSelectActiveScrollList(scrollSubListActiveObject);
        else if (index >= listIndex2 && index < listIndex3)
            SetSelectActiveScrollList(scrollSubListBG);
        else if (index >= listIndex3 && index < listIndex4)
            SetSelectActiveScrollList(scrollSubListShine);
        else if (index >= listIndex4 && index < listIndex5)
            SetSelectActiveScrollList(scrollSubListAquaManager);

        // The root row's description is shown without a price.
        ShowItemPriceInfo(listEleRoot[index] as BF2TableElementObjEnv, false);
    }

    void OnClickscrollSubListThemes()
    {
        // Uses the OBJECT preview handler with the open theme's table list;
        // scrollSubListThemesCurrentIndex must have been set by OnItemScrollList.
        UIListItem item = (UIListItem)scrollSubListThemes[scrollSubListThemesCurrentIndex].SelectedItem;
        bool bResult = DicAquaQueryPreviewMethod[AQUA_ITEM_TYPE.OBJECT](
            listEleThemes[scrollSubListThemesCurrentIndex], item.Index);

        // The cart button pulses only while a preview is in place; toggling the same row off stops
        // it.
        if (bResult)
            SetCartIconFlag(UI_ICON_FLAG.SHOW);
        else
            SetCartIconFlag(UI_ICON_FLAG.NOT);

        ShowItemPriceInfo(BF2Table.shared.GetElement_ENV(listEleThemes[scrollSubListThemesCurrentIndex][item.Index].UIID));
    }

    void OnClickscrollSubListActiveObject()
    {
        UIListItem item = (UIListItem)scrollSubListActiveObject.SelectedItem;
        bool bResult = DicAquaQueryPreviewMethod[AQUA_ITEM_TYPE.PATTERN_OBJECT](listEleActiveObject, item.Index);

        if (bResult)
            SetCartIconFlag(UI_ICON_FLAG.SHOW);
        else
            SetCartIconFlag(UI_ICON_FLAG.NOT);

        ShowItemPriceInfo(BF2Table.shared.GetElement_ENV(listEleActiveObject[item.Index].UIID));
    }

    void OnClickscrollSubListBG()
    {
        UIListItem item = (UIListItem)scrollSubListBG.SelectedItem;

        // For backgrounds the info is shown only when the preview was applied; a refused or
        // toggled-off pick keeps the earlier texts.
        if (DicAquaQueryPreviewMethod[AQUA_ITEM_TYPE.BG](listEleBG, item.Index))
        {
            ShowItemPriceInfo(BF2Table.shared.GetElement_ENV(listEleBG[item.Index].UIID));
            SetCartIconFlag(UI_ICON_FLAG.SHOW);
        }
        else
            SetCartIconFlag(UI_ICON_FLAG.NOT);
    }

    void OnClickscrollSubListShine()
    {
        UIListItem item = (UIListItem)scrollSubListShine.SelectedItem;

        if (DicAquaQueryPreviewMethod[AQUA_ITEM_TYPE.SHINE](listEleShine, item.Index))
        {
            ShowItemPriceInfo(BF2Table.shared.GetElement_ENV(listEleShine[item.Index].UIID));
            SetCartIconFlag(UI_ICON_FLAG.SHOW);
        }
        else
            SetCartIconFlag(UI_ICON_FLAG.NOT);
    }

    void OnClickscrollSubListAquaManager()
    {
        UIListItem item = (UIListItem)scrollSubListAquaManager.SelectedItem;
        // The manager handler returns true in every case, so the cart button pulses after any
        // manager pick.
        bool bResult = DicAquaQueryPreviewMethod[AQUA_ITEM_TYPE.AQUA_MANAGER](listEleAquaManager, item.Index);
        
        if (bResult)
            SetCartIconFlag(UI_ICON_FLAG.SHOW);
        else
            SetCartIconFlag(UI_ICON_FLAG.NOT);

        ShowItemPriceInfo(BF2Table.shared.GetElement_ENV(listEleAquaManager[item.Index].UIID));
    }

    void OnClickLeftScroll()
    {
        // Left scrolls by the negative of the step computed for the visible list.
        currScrollItemListLevel.ScrollListTo_Auto(-GetItemScrollListRate(currScrollItemListLevel));
    }

    void OnClickRightScroll()
    {
        currScrollItemListLevel.ScrollListTo_Auto(GetItemScrollListRate(currScrollItemListLevel));
    }

    bool OnOpenCoinShopOK()
    {
        // Before opening the coin shop the text panel and the preview are put away and this editor
        // is deactivated. OnExitCategoryUI restores it, and OnBuyItem_Coin refreshes the coin text
        // after a purchase.
        if (txtRootPanel != null)
            txtRootPanel.InActive();

        HideActiveButtons(true);
        if (bIsActiveCartItem)
            this.activeAniPlay = null;
        else
            DeleteActiveItem();

        activeObjTableIndex = -1;

        if( activeSlotInfo != null )
            activeSlotInfo.Clear();

        gameObject.SetActive(false);

        CategoryUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption(null, 
            SHOP_CATEGORY_TAB_ID.COIN
            );
        CategoryUI.CategoryIndex = SHOP_TAB_INDEX.BANK;
        CategoryUI.AddDelegateExitProcess(OnExitCategoryUI);
        CategoryUI.AddDelegateBuyCoinProcess(OnBuyItem_Coin);

        return true;
    }

    // 긴급충전 관련 델리게이트
    void OnExitCategoryUI( bool buyItem )
    {
        // Undoes OnOpenCoinShopOK and unregisters both delegates, so a later shop visit does not
        // call them twice.
        if (txtRootPanel != null)
            txtRootPanel.Active();

        gameObject.SetActive(true);
        SetCartIconFlag(UI_ICON_FLAG.NOT);

        CategoryUI.DelDelegateExitProcess(OnExitCategoryUI);
        CategoryUI.DelDelegateBuyCoinProcess(OnBuyItem_Coin);
    }

    void OnBuyItem_Coin()
    {
        SetMyCoin(UserProfileInfo.shared.GetCoin());
    }

    /// <summary>
    /// 장바구니에 현재 선택된 오브젝트 담기
    /// </summary>
    void OnItemInCart()
    {
        // Adds the previewed item to the cart. A selected object wins; a theme or shine preview
        // counts only while its own list is shown. The visible list then decides the type and
        // table list. The price is checked against coins, and the type's to-cart handler does the
        // insert.
        List<BF2TableElement> list = new List<BF2TableElement>();
        AQUA_ITEM_TYPE type = AQUA_ITEM_TYPE.NONE;
        int activeTableIndex = -1;

        if (activeObjTableIndex > -1)
            activeTableIndex = activeObjTableIndex;
        else if (activeThemeTableIndex > -1 && currScrollItemListLevel == scrollSubListBG)
            activeTableIndex = activeThemeTableIndex;
        else if (activeShineTableIndex > -1 && currScrollItemListLevel == scrollSubListShine)
            activeTableIndex = activeShineTableIndex;

        // 아이템이 선택되지 않았으므로 리턴...
        if (activeTableIndex == -1)
            return;

        // put object or bg, shine item in 장바구니
        if (scrollSubListThemesCurrentIndex >= 0 && currScrollItemListLevel == scrollSubListThemes[scrollSubListThemesCurrentIndex])
        {
            type = AQUA_ITEM_TYPE.OBJECT;
            list = listEleThemes[scrollSubListThemesCurrentIndex];
        }
        else if (currScrollItemListLevel == scrollSubListActiveObject)
        {
            type = AQUA_ITEM_TYPE.PATTERN_OBJECT;
            list = listEleActiveObject;
        }
        else if (currScrollItemListLevel == scrollSubListBG)
        {
            type = AQUA_ITEM_TYPE.BG;
            list = listEleBG;
        }
        else if (currScrollItemListLevel == scrollSubListShine)
        {
            type = AQUA_ITEM_TYPE.SHINE;
            list = listEleShine;
        }
        else if (currScrollItemListLevel == scrollSubListAquaManager)
        {
            type = AQUA_ITEM_TYPE.AQUA_MANAGER;
            list = listEleAquaManager;    
        }

        BF2TableElementObjEnv env = ((BF2TableElementObjEnv)list[activeTableIndex]);
        int selectItemPrice = env.ItemInfo.BuyPrice;

        // Replacing the background or lighting already in the cart charges only the difference: a
        // 500 background replacing a 300 one adds 200.
        if (activeThemeTableIndex > -1 &&
            BF2Math.InRange(env.UIID, 140200000, 140201000))
        {
            ItemSlotInfo tempInfo = GetCartScrollBGItemIndex();
            if (tempInfo != null)
                selectItemPrice -= tempInfo.BuyPrice;
        }
        else if (activeShineTableIndex > -1 &&
            BF2Math.InRange(env.UIID, 140500000, 140500100))
        {
            ItemSlotInfo tempInfo = GetCartScrollShineItemIndex();
            if (tempInfo != null)
                selectItemPrice -= tempInfo.BuyPrice;
        }

        if (CheckCartInMoney_Enough(selectItemPrice) == false)
            return;

        // The cart button keeps pulsing when the item is table element 140600010 and stops for
        // every other item.
        if( env.UIID != 140600010 )
			SetCartIconFlag(UI_ICON_FLAG.NOT);

        bool bResult = DicAquaQueryToCartMethod[type](list, activeTableIndex);

        if (bResult == true)
        {
            totalCartCoin += selectItemPrice;
            SetTotalCoin(totalCartCoin);

            // With more than five rows the cart list is nudged along so the new row comes into
            // view.
            if( listSlotInfo_Cart.Count > 5 )
                cartScrollItemList.ScrollListTo_Auto(0.05f);

			adoUIButtonInCart.Play();
        }
    }

    void OnSetLayer1()
    {
        // Turns the layer-C blend off; a selected object moves to F1 and its tint is cleared to
        // white.
        AquariumLayer.shared.SetAlphaBlendLayerC(false);

        if (activeAniPlay != null)
        {
            activeSlotInfo.nLayer = BF2STAGE_LAYER.F1;
            AquariumLayer.shared.SetLayerObject(activeAniPlay, activeSlotInfo.nLayer, -1);
            activeAniPlay.SetColor(Color.white);
        }
    }

    // bg layer설정
    void OnSetLayer2()
    {
        // For B2 the object is tinted halfway between the fish color and white in every channel,
        // alpha included: a channel of 0.4 becomes 0.7.
        AquariumLayer.shared.SetAlphaBlendLayerC(true);

        if (activeAniPlay != null)
        {
            activeSlotInfo.nLayer = BF2STAGE_LAYER.B2;
            AquariumLayer.shared.SetLayerObject(activeAniPlay, activeSlotInfo.nLayer, -1);

            Color color = AquariumFishObjectManager.shared.fishColor;
            color.a = color.a + (1f - color.a) / 2f;
            color.r = color.r + (1f - color.r) / 2f;
            color.g = color.g + (1f - color.g) / 2f;
            color.b = color.b + (1f - color.b) / 2f;
            activeAniPlay.SetColor(color);
        }
    }

    void OnClickCartTab()
    {
		// Ignored in tutorial mode and when the cart tab is already open.
		if(AquariumPlay.bTutorialMode) return;

        if (activedCurrentCartTab == true)
            return;

        // Inventory positions are saved before the selection is dropped; the selected object
        // belongs to the aquarium, so it is only dereferenced.
        InvenSave();
        totalCartCoin = 0;
        SetTotalCoin(0);
        HideActiveButtons(true);
        activeAniPlay = null;
        activeSlotInfo = null;

        HideCartItem(false);
        HideInventoryItem(true);

        // Both tab radios share a position; the open tab gets z -1 so it draws in front.
        radioCartTab.transform.localPosition = new Vector3(382.92f, 290.74f, -1);
        radioInvenTab.transform.localPosition = new Vector3(382.92f, 290.74f, 0);
        activedCurrentCartTab = true;

        SetCartIconFlag(UI_ICON_FLAG.NOT);

        GetAquaEditorAudioSource("UIButtonEdit").Play();
        selectedActiveScrollListIndex = -1;
    }

    void OnClickInvenTab()
    {
		if(AquariumPlay.bTutorialMode) return;
		
        // Leaving the cart discards it, so the player is asked first when it has rows.
        if (cartScrollItemList.Count > 0)
            GUIGlobalDialog.Create_YesNo(OnClickInvenTabOK, null).Show(404070090u);
        else
            OnClickInvenTabOK();
    }

    public bool OnClickInvenTabOK()
    {
        // Already on the inventory tab: nothing to do.
        if (activedCurrentCartTab == false)
            return true;

        totalCartCoin = 0;
        SetTotalCoin(0);
        
        // Previews are reverted before the cart is released, while the cart entries that decide
        // the revert still exist.
        SpecialItemTabCheck();
        activeThemeTableIndex = -1;
        ReleaseCartInfo();
        LoadSetInvenObject();

        HideCartItem(true);
        HideInventoryItem(false);

        // Gives back the camera levels taken by manager items that were not bought; see
        // aquaExtendItemCount.
        if (aquaExtendItemCount > 0)
        {
            AquariumPlay aqua = AquariumPlay.shared;
            aqua.CurrAquaCameraLevel += aquaExtendItemCount;
            BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
                AquariumPlay.shared.GetCurrentAquariumEditorRect(),
                AquariumPlay.shared.GetAquariumEditorScreenRect(),
                0, 0.1f
                );

            aquaExtendItemCount = 0;
        }

        radioCartTab.transform.localPosition = new Vector3(382.92f, 290.74f, 0);
        radioInvenTab.transform.localPosition = new Vector3(382.92f, 290.74f, -1);
        activedCurrentCartTab = false;

        SetRollingMessage();
        GetAquaEditorAudioSource("UIButtonEdit").Play();
        selectedActiveScrollListIndex = -1;

        return true;
    }

    bool MoveAquariumToMainShop()
    {
        BF2SceneLevel.shared.GotoNextScene_Target();

        return true;
    }

    void BuyGoodsFromServer_Result(
        enPACKET_HANDLER_BUY_MULTIPLES_RESULT nResult, object param1)
    {
        // Each successful result is matched to cart entry 0, so results are applied in cart order.
        // The entry takes the server serial; an object with a stage object moves into the aquarium
        // and its position is sent to the server. BG, SHINE and manager entries update the
        // aquarium directly. The entry's price then leaves the total and the row is removed.
        if (nResult == enPACKET_HANDLER_BUY_MULTIPLES_RESULT.SUCCESS)
        {
            BF2Sound.PlayBuyItem();
            ulong sn = 0;

            if (param1 != null)
                sn = (ulong)param1;

            // A null param1 leaves the new serial at 0.
            ulong oldSN = listSlotInfo_Cart[0].sn;
            ItemSlotInfo info = listSlotInfo_Cart[0];
            info.sn = sn;

            // Only object entries have stage objects under their temporary serial, so this
            // separates objects from the special types.
            if (dicAniPlay_Cart.ContainsKey(oldSN) == true)
            {
                AnimationPlay tempPlay = dicAniPlay_Cart[oldSN];
                tempPlay.custumData = sn;

                dicAniPlay_Cart.Remove(oldSN);

                info.sortOrder = tempPlay.GetLayerInManager();

                AquariumItemObject tempObj = tempPlay.gameObject.GetComponent<AquariumItemObject>();
                tempObj.CartItem = false;

                AquariumPlay.shared.dicAniPlay.Add(sn, tempPlay);
                AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo.Add(sn, info);
				
				// Achievement 701040100 completes when the items placed across all aquariums reach
				// 20 or more, counted after this item was added.
				if(UserAchievement.shared.GetAchievementState(701040100) != enACHIEVEMENT_STATE.COMPLETE)
				{
					int currentItemCount = 0;
					foreach(AquariumInfo tmp in AquariumPlay.shared.AquaData.aquariumAll)
					{
						currentItemCount += tmp.dicItemSlotInfo.Count;
					}
					
					if( currentItemCount >= 20 && UserAchievement.shared.SetComplete(701040100) == true )
					{
						uint[] arrAchievementTable = UserAchievement.shared.PopRecently_AchievementCompleteList();
						foreach(uint tableID in arrAchievementTable)
						{
							GUIAchievementReward.shared.SetupReward(tableID);
							GUIAchievementReward.shared.GetPanel().SetPosition(Vector2.zero);
						}
					}
				}

                BFProxyServer.shared.Server.AquariumBox.PositionItem((byte)AquariumPlay.shared.CurrAquariumIndex, sn,
                                                                    info.ServerPosXAndFlip, info.ServerPosY,
                                                                    info.rateIndex, info.ServerLayerSeq);
            }
            else if (info.Type == AQUA_ITEM_TYPE.BG)
                AquariumPlay.shared.GetAquariumInfo().backgroundID = info.id;
            else if (info.Type == AQUA_ITEM_TYPE.SHINE)
                AquariumPlay.shared.GetAquariumInfo().lightingID = info.id;
            else if (info.Type == AQUA_ITEM_TYPE.AQUA_MANAGER)
            {
                // A negative size level is raised to 0 before the camera follows it.
                if (AquariumPlay.shared.GetAquariumInfo().sizeLevel < 0)
                    AquariumPlay.shared.GetAquariumInfo().sizeLevel = 0;

                AquariumPlay.shared.CurrAquaCameraLevel = AquariumPlay.shared.GetAquariumInfo().sizeLevel;
				
				if( AquariumPlay.shared.CurrAquaCameraLevel <= 0 && UserAchievement.shared.SetComplete(701040090) == true )
				{
					uint[] arrAchievementTable = UserAchievement.shared.PopRecently_AchievementCompleteList();
					foreach(uint tableID in arrAchievementTable)
					{
						GUIAchievementReward.shared.SetupReward(tableID);
						GUIAchievementReward.shared.GetPanel().SetPosition(Vector2.zero);
					}
				}

                // This manager's level is now bought, so it is no longer given back when the cart
                // is left.
                --aquaExtendItemCount;
            }

            totalCartCoin -= info.BuyPrice;
            SetTotalCoin(totalCartCoin);
            cartScrollItemList.RemoveItem(0, true);
            listSlotInfo_Cart.RemoveAt(0);

            // Saved after every bought item so local data matches the server even if later results
            // fail.
            UserAquariumInfo.Shared().SaveToLocal();
        }
        else
            GUIGlobalDialog.Create_Confirm(null).Show(401060290u);
    }

    void OnClickBuyAll()
    {
        // Stops when the cart costs more than the player's coins or is empty.
        if (totalCartCoin > UserProfileInfo.shared.GetCoin())
            return;

        if (listSlotInfo_Cart.Count == 0)
            return;

        HideActiveButtons(true);
        if (bIsActiveCartItem)
            activeAniPlay = null;
        else
            DeleteActiveItem();
        activeObjTableIndex = -1;
        activeSlotInfo = null;

        // With a discount coupon the player picks between coupon and no-coupon purchase; the
        // coupon dialog gets the sum of the entries' BuyPrice, not totalCartCoin.
        UserInvenItem couponItem = UserInventoryInfo.shared.GetCouponHighPersentInvenItem(true);
        if (couponItem != null)
        {
            int cartTotalPrice = 0;
            foreach (ItemSlotInfo item in listSlotInfo_Cart)
            {
                cartTotalPrice += item.BuyPrice;
            }

            GUIGlobalDisCountCoupon.Show(cartTotalPrice,
                BuyAllItemOK_UseCoupon,
                BuyAllItemOK_NoCoupon, null
                );
        }
        else
        {
            BuyAllItemOK_NoCoupon();
        }  

        // The point total is refreshed right after the request is sent, before any server result
        // arrives.
        AquariumPlay.shared.RefreshCurrentAquariumPlayTotalPoint();
    }

    void BuyAllItem( bool bUseCoupon )
    {
        // One goods code per cart entry in cart order, sent in a single request, which is the
        // order BuyGoodsFromServer_Result consumes.
        List<uint> itemCodeArray = new List<uint>();

        foreach (ItemSlotInfo item in listSlotInfo_Cart)
            itemCodeArray.Add(BF2Table.shared.GetItemInfo(item.id).GoodsCode);

        PacketHandler_BuyGoods_Multiples.BuyGoods_Multiples_AquaObj((byte)AquariumPlay.shared.CurrAquariumIndex,
                                                                    itemCodeArray.ToArray(), bUseCoupon, BuyGoodsFromServer_Result);
    }

    bool BuyAllItemOK_UseCoupon( int discountApplyResultPrice )
    {
        // The discounted price the dialog passes back is not used here.
        BuyAllItem( true );
        return true;
    }

    bool BuyAllItemOK_NoCoupon()
    {
        BuyAllItem( false );

        return true;
    }

    bool OnClickEditorEndOK()
    {
        // When the editor was opened from the shop two scenes back, the scene returns there and
        // none of the cleanup below runs.
        if (BF2SceneLevel.shared.PrevPrevScene == SCENE_LEVEL_NAME.SHOP_MAIN)
        {
            BF2SceneLevel.shared.GotoNextScene_PrevPrev();
            return true;
        }

        // Previews are reverted while the cart entries still exist, then the cart is released.
        SpecialItemCancelCheck();

        ReleaseCartInfo();
        AquariumPlay.shared.ShowAquariumMainUIs(false);
        SEUIManager.shared.RemoveAllControlObject(SEUIType.AquariumEditorUI);

        // Gives back the camera levels of unbought manager items before the view is refocused.
        if (aquaExtendItemCount > 0)
        {
            AquariumPlay.shared.CurrAquaCameraLevel += aquaExtendItemCount;
            aquaExtendItemCount = 0;
        }

        BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(
            AquariumPlay.shared.GetCurrentAquariumEditorRect(),
            0, 0
            );

        BF2Stage.shared.GetCurrentMap().stageTransform.UpdateAnimationRecursively();

        #region ModifyTextPosition tombstone
        // Each of the five tombstones that exists re-aligns its text to the restored view.
        for (int i = 0; i < 5; ++i)
            if (AquariumPlay.shared.GetLevelTombStone(i) != null)
                AquariumPlay.shared.GetLevelTombStone(i).AdjustTextPosition();
        #endregion

        HideInventoryItem(true);
        AquariumPlay.shared.ACT_SetEditorCamera(false);
        AquariumPlay.shared.ACT_AquariumShowFish(true);
        AquariumPlay.shared.adoUIBtnEditorBuyCancel.Play();
        AquariumLayer.shared.SetAlphaBlendLayerC(false);
        totalCartCoin = 0;
        SetTotalCoin(0);

        AquariumPlay.shared.RefreshCurrentAquariumPlayTotalPoint();

        return true;
    }

    void OnClickEditorEnd()
    {
        // Asks before discarding a non-empty cart.
        if (cartScrollItemList.Count > 0)
            GUIGlobalDialog.Create_YesNo(OnClickEditorEndOK, null).Show(404070020u);
        else
            OnClickEditorEndOK();
    }	
	
    void OnObjectLayerBack()
    {
        AnimationPlay play = null;
        AnimationPlay play2 = null;

        // Moves the selected object one step back within its layer manager; when two objects swap
        // places, their stored order values are swapped to match.
        AquariumLayer.shared.GetPlayObjectManagerByLayer(activeSlotInfo.nLayer)
            .MovePlayObjectIndex(activeAniPlay, -1, 0, 
            PlayObjectManager.MAX_LAYER_VALUE, 
            ref play, ref play2
            );

        if (play != null && play2 != null)
            BF2Math.Swap<int>(ref play.nLayerInManager, ref play2.nLayerInManager);
    }

    void OnObjectLayerFront()
    {
        AnimationPlay play = null;
        AnimationPlay play2 = null;

        AquariumLayer.shared.GetPlayObjectManagerByLayer(activeSlotInfo.nLayer)
            .MovePlayObjectIndex( activeAniPlay, 1, 0, 
        PlayObjectManager.MAX_LAYER_VALUE, ref play, ref play2);

        if (play != null && play2 != null)
            BF2Math.Swap<int>( ref play.nLayerInManager, ref play2.nLayerInManager );
    }

    void OnObjectFlip()
    {
        // Mirrors the object and records the new flip; the buttons move because the mirrored
        // boundary center moves.
        activeAniPlay.SetScale(activeAniPlay.GetScale().x * -1, activeAniPlay.GetScale().y);
        activeSlotInfo.flip = activeAniPlay.GetScale().x < 0 ? (sbyte)-1 : (sbyte)1;

        Vector2 pos = BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(activeAniPlay.GetPosition());

        SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;
        float rate = AquariumPlay.shared.GetAquariumObjRate( activeSlotInfo.rateIndex );
        int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
        pos.x += bondRect.center.x * rate * flip;
        pos.y += bondRect.center.y * rate;

        activeButtonsObj.transform.localPosition = new Vector3(pos.x - 480, -pos.y + 320, -2);

        AquariumItemObject tmp = ActiveAniPlay.gameObject.GetComponent<AquariumItemObject>() as AquariumItemObject;

        // Pattern objects restart their movement in the new direction.
        if (tmp != null && tmp.bIsPatternObject()) {
            tmp.InitSpeedState((sbyte)flip);
        }
	}

    void OnObjectZoomIn()
    {
        // Scale index grows by 1 up to 5; at 5 the increment is undone and nothing is rescaled.
        // QueryPreviewObject starts new items at 3.
        activeSlotInfo.rateIndex++;

        if (activeSlotInfo.rateIndex > 5)
        {
            activeSlotInfo.rateIndex = 5;
            return;
        }

        // The new scale keeps the current mirror sign; the buttons are re-spaced for the new width
        // and re-centred on the object.
        float toRate = AquariumPlay.shared.GetAquariumObjRate(activeSlotInfo.rateIndex);
        int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
        activeAniPlay.SetScale(toRate * flip, toRate);
        activeAniPlay.UpdateAnimationRecursively();
        SetActionButtonsPosition();

        Vector2 pos = BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(activeAniPlay.GetPosition());

        SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;
        pos.x += bondRect.center.x * toRate * flip;
        pos.y += bondRect.center.y * toRate;

        activeButtonsObj.transform.localPosition = new Vector3(pos.x - 480, -pos.y + 320, -2);
    }
	
    void OnObjectZoomOut()
    {
        // Scale index shrinks by 1 down to 1; below that it is restored and nothing changes, so
        // the usable range is 1 to 5.
        activeSlotInfo.rateIndex--;

        if (activeSlotInfo.rateIndex < 1)
        {
            activeSlotInfo.rateIndex = 1;
            return;
        }

        float toRate = AquariumPlay.shared.GetAquariumObjRate(activeSlotInfo.rateIndex);
        int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
        activeAniPlay.SetScale(toRate * flip, toRate);
        activeAniPlay.UpdateAnimationRecursively();
        SetActionButtonsPosition();

        Vector2 pos = BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(activeAniPlay.GetPosition());

        SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;
        pos.x += bondRect.center.x * toRate * flip;
        pos.y += bondRect.center.y * toRate;

        activeButtonsObj.transform.localPosition = new Vector3(pos.x - 480, -pos.y + 320, -2);
    }
	
	void InvenSave()
	{
        // Writes back layer, order, position, scale and flip for every stage object that has slot
        // data, then saves locally.
        AquariumPlay aqua = AquariumPlay.shared;

		foreach( KeyValuePair<ulong, AnimationPlay> info in aqua.dicAniPlay )
        {
            if( aqua.GetAquariumInfo().dicItemSlotInfo.ContainsKey(info.Key) )
                SetItemInfoAni( aqua.GetAquariumInfo().dicItemSlotInfo[info.Key], info.Value );
        }

        UserAquariumInfo.Shared().SaveToLocal();
	}

    void OnInvenSet()
    {
        // In tutorial mode the button works only once the tutorial allows it.
        if (AquariumPlay.bTutorialMode && !AquariumTutorial.shared.bIsTutorialInventoryItemSetOK())
            return;

        InvenSave();

		// Positions are saved before any scene change so the return to the shop keeps them.
		if (BF2SceneLevel.shared.PrevPrevScene == SCENE_LEVEL_NAME.SHOP_MAIN)
        {
            BF2SceneLevel.shared.GotoNextScene_PrevPrev();
            return;
        }

        BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(
        AquariumPlay.shared.GetCurrentAquariumEditorRect(),
        0, 0 );
        BF2Stage.shared.GetCurrentMap().stageTransform.UpdateAnimationRecursively();

        #region ModifyTextPosition tombstone
        for (int i = 0; i < 5; ++i)
            if (AquariumPlay.shared.GetLevelTombStone(i) != null)
                AquariumPlay.shared.GetLevelTombStone(i).AdjustTextPosition();
        #endregion
        
        AquariumPlay.shared.ShowAquariumMainUIs(false);
        SEUIManager.shared.RemoveAllControlObject(SEUIType.AquariumEditorUI);

        HideInventoryItem(true);
        AquariumPlay.shared.ACT_SetEditorCamera(false);
        AquariumPlay.shared.ACT_AquariumShowFish(true);
        AquariumLayer.shared.SetAlphaBlendLayerC(false);

        AquariumPlay.shared.adoEditorInvenSet.Play();

        // The delegate fires after the editor UI has been removed.
        if (deleClick_InventorySet != null)
            deleClick_InventorySet();
    }

    #region override method
    public override void RemoveAllControlObject()
    {
        // The action button object is not a child of this object, so it must be destroyed on its
        // own.
        Destroy(activeButtonsObj);
        Destroy(this.gameObject);
    }

    protected override void Awake()
    {
        // shared must be set before base.Awake and the text setup run.
        shared = this;
        type = SEUIType.AquariumEditorUI;

        base.Awake();

        Init_UIs_TextMeshPlay();

        // 402 identifies this back handler; OnDestroy removes it with the same id.
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 402);
    }

    protected override void OnDestroy()
    {
        shared = null;
        base.OnDestroy();

        if (txtRootPanel != null)
            txtRootPanel.Destroy();

        InputControl.shared.DEL_DelegateMethod_BackPressed(402);
    }

    #endregion

    bool BackPressed()
    {
		// Returning false leaves the back press to others: in tutorial mode and while the coin
		// shop is open.
		if(AquariumPlay.bTutorialMode) return false;
        // 긴급충전이 활성화진 경우 종료...
        if( MainShopCategoryUI.shared != null )
        {
            return false;
        }

        OnClickEditorEnd();

        return true;
    }

    void InitQueryItemMethod()
    {
        // OBJECT and PATTERN_OBJECT share handlers. Dictionary.Add throws on a duplicate key, so
        // this may run only once per instance, which Start ensures.
        DicAquaQueryPreviewMethod.Add(AQUA_ITEM_TYPE.BG, QueryPreviewTheme);
        DicAquaQueryPreviewMethod.Add(AQUA_ITEM_TYPE.SHINE, QueryPreviewShine);
        DicAquaQueryPreviewMethod.Add(AQUA_ITEM_TYPE.OBJECT, QueryPreviewObject);
        DicAquaQueryPreviewMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, QueryPreviewObject);
        DicAquaQueryPreviewMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, QueryPreviewManager);

        DicAquaQueryToCartMethod.Add(AQUA_ITEM_TYPE.BG, QueryToCartTheme);
        DicAquaQueryToCartMethod.Add(AQUA_ITEM_TYPE.SHINE, QueryToCartShine);
        DicAquaQueryToCartMethod.Add(AQUA_ITEM_TYPE.OBJECT, QueryToCartObject);
        DicAquaQueryToCartMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, QueryToCartObject);
        DicAquaQueryToCartMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, QueryToCartAquaManager);

        DicAquaQueryCartSelectMethod.Add(AQUA_ITEM_TYPE.BG, QueryCartSelectTheme);
        DicAquaQueryCartSelectMethod.Add(AQUA_ITEM_TYPE.SHINE, QueryCartSelectShine);
        DicAquaQueryCartSelectMethod.Add(AQUA_ITEM_TYPE.OBJECT, QueryCartSelectObject);
        DicAquaQueryCartSelectMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, QueryCartSelectObject);
        DicAquaQueryCartSelectMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, QueryCartSelectAquaManager);

        DicAquaQueryCartRemoveMethod.Add(AQUA_ITEM_TYPE.BG, QueryCartRemoveTheme);
        DicAquaQueryCartRemoveMethod.Add(AQUA_ITEM_TYPE.SHINE, QueryCartRemoveShine);
        DicAquaQueryCartRemoveMethod.Add(AQUA_ITEM_TYPE.OBJECT, QueryCartRemoveObject);
        DicAquaQueryCartRemoveMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, QueryCartRemoveObject);
        DicAquaQueryCartRemoveMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, QueryCartRemoveAquaManager);

        DicAquaQueryInvenSelectMethod.Add(AQUA_ITEM_TYPE.BG, QueryInvenSelectTheme);
        DicAquaQueryInvenSelectMethod.Add(AQUA_ITEM_TYPE.SHINE, QueryInvenSelectShine);
        DicAquaQueryInvenSelectMethod.Add(AQUA_ITEM_TYPE.OBJECT, QueryInvenSelectObject);
        DicAquaQueryInvenSelectMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, QueryInvenSelectObject);
        // A manager row never reaches this entry, because OnInvenIconScrollList returns early for
        // non-object types.
        DicAquaQueryInvenSelectMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, null);

        DicAquaQueryInvenSellMethod.Add(AQUA_ITEM_TYPE.BG, QueryInvenSellTheme);
        DicAquaQueryInvenSellMethod.Add(AQUA_ITEM_TYPE.SHINE, QueryInvenSellShine);
        DicAquaQueryInvenSellMethod.Add(AQUA_ITEM_TYPE.OBJECT, null);
        DicAquaQueryInvenSellMethod.Add(AQUA_ITEM_TYPE.PATTERN_OBJECT, null);
        DicAquaQueryInvenSellMethod.Add(AQUA_ITEM_TYPE.AQUA_MANAGER, null);
    }

    void Init_UIs()
    {
        // Every child is found by exact name; a missing or renamed child makes the following
        // access throw NullReferenceException.
        soundGOs = transform.FindChild("Sounds").gameObject;        
        GameObject cartBase = transform.FindChild("CartBase").gameObject;
        GameObject invenBase = transform.FindChild("InventoryBase").gameObject;
        GameObject editorTabRadio = transform.FindChild("EditorTabRadio").gameObject;
        GameObject layerSetRadio = cartBase.transform.FindChild("LayerSettingRadio").gameObject;

        btnTopMenuBase = cartBase.transform.FindChild("TopMenuBase").GetComponent<UIButton>();
		btnTopMenuBase.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                    Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_shop_UI_14") as Texture);
        btnCartMenuBase = cartBase.transform.FindChild("CartMenuBase").GetComponent<UIButton>();
		btnCartMenuBase.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                    Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_UI02__0005_body") as Texture);
        
        cartBottomLayer = cartBase.transform.FindChild("CartBottomLayer").GetComponent<UIButton>();
        cartBottomLayer.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                    Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/CartBottomLayer") as Texture);
        invenBottomLayer = invenBase.transform.FindChild("InvenBottomLayer").GetComponent<UIButton>();
        invenBottomLayer.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                    Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/InvenBottomLayer") as Texture);

        radioCartTab = editorTabRadio.transform.FindChild("CartRadio").GetComponent<UIRadioBtn>();
        radioCartTab.scriptWithMethodToInvoke = this;
        radioCartTab.methodToInvoke = "OnClickCartTab";
        radioCartTab.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_cartEnable") as Texture);


        radioInvenTab = editorTabRadio.transform.FindChild("InvenRadio").GetComponent<UIRadioBtn>();
        radioInvenTab.scriptWithMethodToInvoke = this;
        radioInvenTab.methodToInvoke = "OnClickInvenTab";
        radioInvenTab.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_invenEnable") as Texture);

        btnBuyAll = cartBase.transform.FindChild("BuyAllButton").GetComponent<UIButton>();
        btnBuyAll.scriptWithMethodToInvoke = this;
        btnBuyAll.methodToInvoke = "OnClickBuyAll";

        btnCancel = cartBase.transform.FindChild("CancelButton").GetComponent<UIButton>();
        btnCancel.scriptWithMethodToInvoke = this;
        btnCancel.methodToInvoke = "OnClickEditorEnd";

        btnLeftScroll = cartBase.transform.FindChild("LeftScrollButton").GetComponent<UIButton>();
        btnLeftScroll.scriptWithMethodToInvoke = this;
        btnLeftScroll.methodToInvoke = "OnClickLeftScroll";
        btnLeftScroll.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_shop_UI_08") as Texture);

        btnRightScroll = cartBase.transform.FindChild("RightScrollButton").GetComponent<UIButton>();
        btnRightScroll.scriptWithMethodToInvoke = this;
        btnRightScroll.methodToInvoke = "OnClickRightScroll";
        btnRightScroll.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_shop_UI_19") as Texture);

        btnItemExplain = cartBase.transform.FindChild("ItemExplainButton").GetComponent<UIButton>();

        btnItemInCart = cartBase.transform.FindChild("ItemInCartButton").GetComponent<UIButton>();
        btnItemInCart.scriptWithMethodToInvoke = this;
        btnItemInCart.methodToInvoke = "OnItemInCart";

        txtItemNotice = cartBase.transform.FindChild("ItemNotice").GetComponent<SETextMesh_EZ>();
        txtItemPrice = cartBase.transform.FindChild("ItemPrice").GetComponent<SETextMesh_EZ>();

        radioLayer1 = layerSetRadio.transform.FindChild("Layer1_Radio").GetComponent<UIRadioBtn>();
        radioLayer1.scriptWithMethodToInvoke = this;
        radioLayer1.methodToInvoke = "OnSetLayer1";

        radioLayer2 = layerSetRadio.transform.FindChild("Layer2_Radio").GetComponent<UIRadioBtn>();
        radioLayer2.scriptWithMethodToInvoke = this;
        radioLayer2.methodToInvoke = "OnSetLayer2";

        cartScrollItemList = cartBase.transform.FindChild("CartItemList").GetComponent<UIScrollList>();
        cartScrollItemList.scriptWithMethodToInvoke = this;
        cartScrollItemList.methodToInvokeOnSelect = "OnCartIconScrollList";

        itemListPanel = cartBase.transform.FindChild("ItemScrollPanel").GetComponent<UIPanel>();
        scrollItemList = itemListPanel.transform.FindChild("ItemScrollList").GetComponent<UIScrollList>();
        scrollItemList.scriptWithMethodToInvoke = this;
        scrollItemList.methodToInvokeOnSelect = "OnItemScrollList";

        invenScrollItemList = invenBase.transform.FindChild("InvenItemList").GetComponent<UIScrollList>();
        invenScrollItemList.scriptWithMethodToInvoke = this;
        invenScrollItemList.methodToInvokeOnSelect = "OnInvenIconScrollList";

        btnSet = invenBase.transform.FindChild("SetButton").GetComponent<UIButton>();
        btnSet.scriptWithMethodToInvoke = this;
        btnSet.methodToInvoke = "OnInvenSet";
        btnSet.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
            Resources.Load("Data/EZGUI_IMAGE/Button_UI_01") as Texture);

        btnElectraImage = invenBase.transform.FindChild("ElectraImage").GetComponent<UIButton>();
        btnElectraImage.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_cutscene_2") as Texture);

        txtRollingMessage = invenBase.transform.FindChild("NoticeMessage").GetComponent<SETextMesh_EZ>();

        // Created at scene root and put on the GUI layer, so SetActionButtonsPosition places it in
        // UI coordinates.
        activeButtonsObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/AquaActiveItemObject", typeof(GameObject)));

        SEUIManager.SetObjectLayer(activeButtonsObj, LayerMask.NameToLayer("GUI"));

        // All action buttons share the UIButtonEdit click sound.
        AudioSource ado = soundGOs.transform.FindChild("UIButtonEdit").GetComponent<AudioSource>();

        UIButton actionBtn = activeButtonsObj.transform.FindChild("Back").GetComponent<UIButton>();
        actionBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                                        Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_ui_b_01") as Texture);
        actionBtn.scriptWithMethodToInvoke = this;
        actionBtn.methodToInvoke = "OnObjectLayerBack";
        actionBtn.soundOnClick = ado;
        actionBtn.Hide(true);

        actionBtn = activeButtonsObj.transform.FindChild("Front").GetComponent<UIButton>();
        actionBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                                        Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_ui_b_02") as Texture);
        actionBtn.scriptWithMethodToInvoke = this;
        actionBtn.methodToInvoke = "OnObjectLayerFront";
        actionBtn.soundOnClick = ado;
        actionBtn.Hide(true);

        actionBtn = activeButtonsObj.transform.FindChild("Flip").GetComponent<UIButton>();
        actionBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                                        Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_ui_b_03") as Texture);
        actionBtn.scriptWithMethodToInvoke = this;
        actionBtn.methodToInvoke = "OnObjectFlip";
        actionBtn.soundOnClick = ado;
        actionBtn.Hide(true);

        actionBtn = activeButtonsObj.transform.FindChild("ZoomIn").GetComponent<UIButton>();
        actionBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                                        Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_ui_b_04") as Texture);
        actionBtn.scriptWithMethodToInvoke = this;
        actionBtn.methodToInvoke = "OnObjectZoomIn";
        actionBtn.soundOnClick = ado;
        actionBtn.Hide(true);

        actionBtn = activeButtonsObj.transform.FindChild("ZoomOut").GetComponent<UIButton>();
        actionBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                                        Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_ui_b_05") as Texture);
        actionBtn.scriptWithMethodToInvoke = this;
        actionBtn.methodToInvoke = "OnObjectZoomOut";
        actionBtn.soundOnClick = ado;
        actionBtn.Hide(true);

        // The button group starts hidden until an object is selected.
        activeButtonsObj.active = false;
		
		adoCurrItemDeleteSound = soundGOs.transform.FindChild("UIButtonItemDelete").GetComponent<AudioSource>();
		adoUIButtonInCart = soundGOs.transform.FindChild("UIButtonInCart").GetComponent<AudioSource>();
		
        aquaExtendItemCount = 0;
        // The coin texts were created in Awake, so they can be filled here.
        SetTotalCoin(0);
        SetMyCoin(UserProfileInfo.shared.GetCoin());
        progressIndex = 0;
    }

    void Init_UIs_TextMeshPlay()
    {
        // Runs in Awake so the text meshes exist before Init_UIs sets the coins in Start.
        txtRootPanel = PlayObjectPanel.CreatePanel( PlayObjectRootGUI.shared, "txtRootPanel" );
        txtRootPanel.SetPosition( Vector2.zero );

        #region text mesh util
        txtTotalCoinPlay = SETextMesh_Play.CreateTextMeshPlay(txtRootPanel, 404040010u);
        txtTotalCoinPlay.SetPosition(382, 106);
        txtTotalCoinPlay.SetCenterAlignment();
        
        txtMyCoinPlay = SETextMesh_Play.CreateTextMeshPlay(txtRootPanel, 404040020u);
        txtMyCoinPlay.SetPosition(382, 158);
        txtMyCoinPlay.SetCenterAlignment();
        
        txtInvenMyCoinPlay = SETextMesh_Play.CreateTextMeshPlay(txtRootPanel, 404040030u);
        txtInvenMyCoinPlay.SetPosition(382, 216);
        txtInvenMyCoinPlay.SetCenterAlignment();

        txtRootPanel.UpdateAnimationRecursively();

        #endregion
    }

    void Start()
    {
        // Order matters: controls must be found before the handler tables and scroll lists are
        // built, and the lists must exist before OnEditorAllUI selects the root list.
        Init_UIs();
        InitQueryItemMethod();
        SetQueryItemScrollList();

        OnEditorAllUI(false);
        HideInventoryItem(true);

        AquariumPlay.shared.ACT_SetEditorCamera(true);
        AquariumPlay.shared.ACT_AquariumShowFish(false);

        // Radio bounds are read once here; if the radios move later, the overlap test uses stale
        // bounds.
        layer1Bound = radioLayer1.collider.bounds;
        layer1Bound.center = new Vector3(layer1Bound.center.x, layer1Bound.center.y, 0);

        layer2Bound = radioLayer2.collider.bounds;
        layer2Bound.center = new Vector3(layer2Bound.center.x, layer2Bound.center.y, 0);

        // Layer 1 starts selected, so new previews go to F1 unless radio 2 is chosen.
        radioLayer1.SetState(0);
        radioLayer1.SetControlState(UIRadioBtn.CONTROL_STATE.True);
    }

    void ShowRadioLayer(bool show)
    {
        bShowLayerButton = show;
    }

    void UpdateCheckLayerButton()
    {
        // While the action buttons are shown, the layer radios fade out if any action button
        // overlaps either radio and fade back in when none do.
        if (activeButtonsObj.active == true)
        {
            UIButton btn = null;
            Bounds tempBound;

            for (int i = 0; i < activeButtonsObj.transform.GetChildCount(); ++i)
            {
                btn = activeButtonsObj.transform.GetChild(i).GetComponent<UIButton>();
                if (btn != null)
                {
                    tempBound = btn.collider.bounds;
                    tempBound.center = new Vector3(tempBound.center.x, tempBound.center.y, 0.0f);

                    if (tempBound.Intersects(layer1Bound) || tempBound.Intersects(layer2Bound))
                    {
                        ShowRadioLayer(false);
                        return;
                    }
                }
            }

            ShowRadioLayer(true);
        }
    }

    /// <summary>
    /// Layer1, Layer2 버튼 볼것이냐 아니냐...
    /// </summary>
    void UpdateShowLayerButton()
    {
        // Fades the radios by 0.02 per frame toward bShowLayerButton, so a full fade takes 50
        // frames; the alpha holds while the action buttons are hidden.
        if (activeButtonsObj.active == true)
        {
            if (bShowLayerButton == true)
            {
                showLayerAlpha = showLayerAlpha + 0.02f;
                
                if (showLayerAlpha >= 1.0f)
                    showLayerAlpha = 1.0f;
            }
            else
            {                
                showLayerAlpha = showLayerAlpha - 0.02f;
                if (showLayerAlpha <= 0f)
                    showLayerAlpha = 0.0f;
            }

            radioLayer1.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, showLayerAlpha);
            radioLayer2.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, showLayerAlpha);
        }
    }

    // -----------------------------------------------------------------------
    // name : Move_ActiveObject
    // Desc : Active Object 이동
    // -----------------------------------------------------------------------
	public void Move_ActiveObject(BF2Touch touch, Vector2 touchStartPos, Vector2 aniStartPos)
	{
		// 이동 금지
		if(!ControlActiveObject) return;

		// 움직여야 할 양..(자신의 스테이지에서의 한계치 좌표를 빼서 너가 얼마만큼 이동 했는지를 계산한다.)
        Vector2 curPos = BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse.MultiplyVector2(touch.GetLTScreenPositionRate());
        // Both touch points go through the inverse stage matrix, so the drag offset is in stage
        // units and is added to the object's position at drag start, not to its current one.
        Vector2 minusPos = curPos - BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse.MultiplyVector2(touchStartPos);

        activeAniPlay.SetPosition(aniStartPos + minusPos);

        // The buttons follow the object by the same center formula SetActiveItem uses.
        Vector3 pos = (Vector3)BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(
                                activeAniPlay.GetPosition());

        float rate = AquariumPlay.shared.GetAquariumObjRate( activeSlotInfo.rateIndex );
        SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;

        int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
        pos.x += bondRect.center.x * rate * flip;
        pos.y += bondRect.center.y * rate;

        pos.Set(pos.x - 480, -pos.y + 320, -2);

        activeButtonsObj.transform.localPosition = pos;
	}

    void ProcessRollingMessage()
    {
        // Nothing advances while the message is hidden, so the cycle resumes where it stopped.
        if (txtRollingMessage.IsHidden())
            return;

        --rollingMessageTime;
        Color colorRolling = txtRollingMessage.GetColor();

        // With F = GAME_FRAME the cycle starts at 14F. Above 12F alpha is (60 - (t - 12F)) × 0.02,
        // reaching 1 once t - 12F is 10 or less. Down to 2F the color holds, and in the last 2F
        // alpha is t × 0.015, e.g. 0.3 at t = 20. At 0 the next message starts.
        if (rollingMessageTime > BF2Global.GAME_FRAME * 12)
        {
            float rate = (60 - (rollingMessageTime - (BF2Global.GAME_FRAME * 12))) * 0.02f;

            if (rate > 1.0f)
                rate = 1.0f;

            txtRollingMessage.SetColor(new Color(colorRolling.r, colorRolling.g, colorRolling.b, rate));
        }
        else if (rollingMessageTime > BF2Global.GAME_FRAME * 2)
            txtRollingMessage.SetColor(colorRolling);
        else if (rollingMessageTime > 0)
        {
            float rate = (rollingMessageTime) * 0.015f;

            if (rate < 0.0f)
                rate = 0.0f;

            txtRollingMessage.SetColor(new Color(colorRolling.r, colorRolling.g, colorRolling.b, rate));
        }
        else
            SetRollingMessage();
    }

    void FixedUpdate()
    {
        // Both effects step with the fixed timestep rather than the frame rate.
        ProcessRollingMessage();
        ProcessCartIconFlag();
    }

    void Update()
    {
        // Overlap is checked before the fade so the fade uses this frame's answer.
        UpdateCheckLayerButton();
        UpdateShowLayerButton();
    }

    bool ACT_ZoomLevel(int addValue)
    {
        // The pending count and camera level change even when the new level is out of range; only
        // the redraw is skipped. The redraw happens when BF2Math.InRange accepts the level between
        // 0 and 4, into screen rect (0, 128, 768, 640).
        aquaExtendItemCount -= addValue;

        AquariumPlay aqua = AquariumPlay.shared;
        aqua.CurrAquaCameraLevel += addValue;
        int level = aqua.CurrAquaCameraLevel;

        if (BF2Math.InRange(level, 0, 4))
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(aqua.GetAquariumEditorRect(level),
                                                        new SERect(0, 128, 768, 640),
                                                        0, 1.0f);
            return true;
        }

        return false;
    }

    private void AdjustActiveItemObjectButtons(AnimationPlay aniPlay, int rateIndex)
    {
        // Places the buttons at the object's scaled, mirrored center in UI coordinates; a null
        // object leaves them where they are.
        if (aniPlay != null)
        {
            Vector2 pos = BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(aniPlay.GetPosition());

            SERect bondRect = aniPlay.GetAnimation().boundaryRect;
            float rate = AquariumPlay.shared.GetAquariumObjRate( rateIndex );

            int flip = aniPlay.GetScale().x > 0 ? 1 : -1;
            pos.x += bondRect.center.x * rate * flip;
            pos.y += bondRect.center.y * rate;

            activeButtonsObj.transform.localPosition = new Vector3(pos.x - 480, -pos.y + 320, -2);
        }
    }

    void Check_ItemIndex(ref int oldIndex, int minValue, int maxValue)
    {
        // Index of the first cart entry with an id in the range, or -1 when there is none.
        oldIndex = -1;

        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
            if (BF2Math.InRange(listSlotInfo_Cart[i].id, minValue, maxValue))
            {
                oldIndex = i;
                break;
            }
        }
    }
	
	GameObject InstantiateAquaCartItemObject(int index, BF2TableElementObjEnv env)
    {
        Vector2 vImageOffset = Vector2.zero;
        Vector2 vImageSize = Vector2.zero;
        Vector2 vImageOrigin = Vector2.zero;

        // Builds one cart row: the close button, a price text, an icon at 55% and a hidden cursor
        // in radio group 10001.
        GameObject newGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/AquaCartItemObject", typeof(GameObject)));

        UIListItem tempItem = scrollItemList.GetItem(index) as UIListItem;

        UIButton closeBtn = newGO.transform.FindChild("CloseBtn").GetComponent<UIButton>();
        SETextMesh_EZ price = newGO.transform.FindChild("Price").GetComponent<SETextMesh_EZ>();
        price.SetTable_PropertyOnly(404050020u);
        UIButton icon = newGO.transform.FindChild("ItemIcon").GetComponent<UIButton>();

        UIRadioBtn invenItemCursor = newGO.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
        invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
                                            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor") as Texture);
        invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.False,
                                            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor_") as Texture);
        invenItemCursor.SetSize(48, 42);
        invenItemCursor.radioGroup = 10001;
        invenItemCursor.SetControlState(UIRadioBtn.CONTROL_STATE.False);
        invenItemCursor.gameObject.SetActive(false);

        Texture icontex = new Texture();
        GetResourceFileTexture(ref icontex, env.ItemInfo.IconPath, env.ItemInfo.IconIndex, ref vImageOffset,
                                ref vImageSize, ref vImageOrigin);

        icon.SetUVs(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
        icon.SetTextureByState(
            UIButton.CONTROL_STATE.NORMAL,
            icontex, vImageOffset, vImageSize
            );

        icon.SetSize(vImageOrigin.x * 0.55f, vImageOrigin.y * 0.55f);			// 이미지 사이즈

        // The price text is filled only when the element has ItemInfo; the icon lines above
        // already read it.
        if (env.ItemInfo != null)
            price.SetText( env.ItemInfo.BuyPrice.ToString("n0") );

        closeBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_shop_UI_17") as Texture);

        return newGO;
    }

    void ClearActiveItemIndex()
    {
        // -1 in all three means nothing is being previewed.
        activeObjTableIndex = -1;
        activeThemeTableIndex = -1;
        activeShineTableIndex = -1;
    }

    bool UseAquaItem_SpecialItem(int tableIndex, ref int activePreviewTableIndex)
    {
        // Picking the row already previewed returns false, which the preview handlers treat as
        // toggling it off. Otherwise the object preview is put away and the new row recorded.
        if (activePreviewTableIndex == tableIndex)
        {
            Debug.Log("equal item.");
            return false;
        }

        HideActiveButtons(true);
        if (bIsActiveCartItem)
            activeAniPlay = null;
        else
            DeleteActiveItem();

        activePreviewTableIndex = tableIndex;

        return true;
    }

    bool CartInAquaItem_SpecialItem(uint itemID, AQUA_ITEM_TYPE aquaType, List<BF2TableElement> list, int tableIndex,
                                    int minValue, int maxValue, ref int activeIdx)
    {
        // The aquarium already has this item, so it is refused and the preview index cleared.
        if (itemID == list[tableIndex].UIID)
        {
            Debug.Log("equal item..");
            activeIdx = -1;
            return false;
        }

        int itemOldIndex = -1;
        // Any entry of the same kind already in the cart is found so SetCartInItem_SpecialItem can
        // replace it in place.
        Check_ItemIndex(ref itemOldIndex, minValue, maxValue);
        GameObject tempItemObj = InstantiateAquaCartItemObject(activeIdx, list[tableIndex] as BF2TableElementObjEnv);

        return SetCartInItem_SpecialItem(list[tableIndex] as BF2TableElementObjEnv, itemOldIndex, tempItemObj, aquaType);
    }

    void DelAquaItem_SpecialItem(int scrollIndex, ref int activeIdx)
    {
        cartScrollItemList.RemoveItem(scrollIndex, true);
        listSlotInfo_Cart.RemoveAt(scrollIndex);
        activeIdx = -1;
    }

    public void CreateUseAquaItem_SpecialItem(BF2TableElementObjEnv env, int activeIndex, BF2STAGE_LAYER layer)
    {
        // Passing tableID 0 makes the overload use env, and only while activeIndex is not -1.
        CreateUseAquaItem_SpecialItem(env, activeIndex, layer, 0);
    }

    public void CreateUseAquaItem_SpecialItem(BF2TableElementObjEnv env, int activeIndex, BF2STAGE_LAYER layer, uint tableID)
    {
        // A positive tableID wins over env; with neither, nothing happens. Otherwise the layer is
        // cleared and one object is placed at (480, 320).
        BF2TableElementObjEnv tempEnv = null;

        if (tableID > 0)
            tempEnv = BF2Table.shared.GetElement_ENV(tableID);
        else if (activeIndex > -1)
            tempEnv = env;

        if (tempEnv != null)
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(layer).DestroyAllObject(false);

            string resName = AquariumPlay.shared.GetFolderResourceName(tempEnv);

            AnimationData data = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, resName));
            AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay(data, (int)tempEnv.GetMotionIndex());

            AquariumLayer.shared.GetPlayObjectManagerByLayer(layer).InsertToLast(aniPlay);
            aniPlay.SetPosition(new Vector2(480f, 320f));
        }
    }

    bool SetCartInItem_SpecialItem(BF2TableElementObjEnv env, int itemOldIndex, GameObject Obj, AQUA_ITEM_TYPE type)
    {
        // Keeps at most one entry per kind. The new one is inserted at the old index, then the old
        // one, now at index + 1, is removed from both list and rows. For cart [obj, BG, obj], a
        // new BG goes in at 1 and the old BG at 2 is removed.
        if (env.ItemInfo == null)
            return false;

        ItemSlotInfo itemInfo = new ItemSlotInfo();
        itemInfo.id = env.UIID;
        // Gets a temporary serial like every other cart entry.
        itemInfo.sn = virtualSN--;

        if (itemOldIndex > -1 && listSlotInfo_Cart.Count > 0)
        {
            IUIListObject item = (IUIListObject)Obj.GetComponent(typeof(IUIListObject));
            cartScrollItemList.InsertItem(item, itemOldIndex);
            listSlotInfo_Cart.Insert(itemOldIndex, itemInfo);

            // Remove old one
            cartScrollItemList.RemoveItem(itemOldIndex + 1, true);
            listSlotInfo_Cart.RemoveAt(itemOldIndex + 1);
        }
        else
        {
            cartScrollItemList.AddItem(Obj);
            listSlotInfo_Cart.Add(itemInfo);
        }

        return true;
    }

    void QueryCartRemove_SpecialItem(int scrollIndex, ref int activeIdx)
    {
        // The row and the entry are removed at the same index, keeping both aligned.
        cartScrollItemList.RemoveItem(scrollIndex, true);

        ItemSlotInfo tmpInfo = ListSlotInfo_Cart[scrollIndex];
        ListSlotInfo_Cart.RemoveAt(scrollIndex);

        activeIdx = -1;
    }
	
    #region query aquarium method
    bool QueryPreviewTheme(List<BF2TableElement> list, int tableIndex)
    {
        // Picking the aquarium's current background is refused with a dialog, and the stage is
        // reset to it.
        if (list[tableIndex].UIID == AquariumPlay.shared.GetAquariumInfo().backgroundID)
        {
            GUIGlobalDialog.Create_Confirm(null).Show(401060250u);
            ReleaseThemeItem(AquariumPlay.shared.GetAquariumInfo().backgroundID);
            activeThemeTableIndex = -1;
            return false;
        }

        // A new row loads its stage; picking the same row again toggles it off. Toggling off shows
        // the background in the cart if there is one and restores its saved index; otherwise it
        // shows the aquarium's background and clears both indexes.
        if (UseAquaItem_SpecialItem(tableIndex, ref activeThemeTableIndex))
        {
            string tableIdx = AquariumPlay.shared.GetBackgroundIDToString(list[tableIndex].UIID);

            if (tableIdx != null)
            {
                AquariumLayer.shared.SetAquariumStage(tableIdx);
                BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
                    AquariumPlay.shared.GetCurrentAquariumEditorRect(),
                    AquariumPlay.shared.GetAquariumEditorScreenRect(),
                    0, 0.0f
                    );
                BF2Stage.shared.GetCurrentMap().stageTransform.UpdateAnimationRecursively();
            }
        }
        else
        {
            uint cartBGID = 0;

            for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
            {
                if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140200000, 140201000))
                {
                    cartBGID = listSlotInfo_Cart[i].id;
                    break;
                }
            }

            if (cartBGID > 0)
            {
                ReleaseThemeItem(cartBGID);
                activeThemeTableIndex = activeThemeTableIndex_Backup;
            }
            else
            {
                ReleaseThemeItem(AquariumPlay.shared.GetAquariumInfo().backgroundID);
                activeThemeTableIndex = activeThemeTableIndex_Backup = -1;
            }

            return false;
        }
        return true;
    }

    private void ReleaseThemeItem(uint BGID)
    {
        // Loads the stage for the given background id and resets the view for it.
        string tableIdx = AquariumPlay.shared.GetBackgroundIDToString(BGID);
        AquariumLayer.shared.SetAquariumStage(tableIdx);
        BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
            AquariumPlay.shared.GetCurrentAquariumEditorRect(),
            AquariumPlay.shared.GetAquariumEditorScreenRect(),
            0, 0.0f
            );
        BF2Stage.shared.GetCurrentMap().stageTransform.UpdateAnimationRecursively();
    }
    
    bool QueryPreviewShine(List<BF2TableElement> list, int tableIndex)
    {
        // Same flow as QueryPreviewTheme, with lighting on layer B0_5 in place of the stage.
        if (list[tableIndex].UIID == AquariumPlay.shared.GetAquariumInfo().lightingID)
        {
            GUIGlobalDialog.Create_Confirm(null).Show(401060250u);
            ReleaseShineItem(AquariumPlay.shared.GetAquariumInfo().lightingID);
            activeShineTableIndex = -1;
            return false;
        }

        if (UseAquaItem_SpecialItem(tableIndex, ref activeShineTableIndex))
            CreateUseAquaItem_SpecialItem(list[tableIndex] as BF2TableElementObjEnv, activeShineTableIndex, BF2STAGE_LAYER.B0_5);
        else
        {
            uint cartShineID = 0;

            for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
            {
                if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140500000, 140500100))
                {
                    cartShineID = listSlotInfo_Cart[i].id;
                    break;
                }
            }

            if (cartShineID > 0)
            {
                ReleaseShineItem(cartShineID);
                activeShineTableIndex = activeShineTableIndex_Backup;
            }
            else
            {
                ReleaseShineItem(AquariumPlay.shared.GetAquariumInfo().lightingID);
                activeShineTableIndex = activeShineTableIndex_Backup = -1;
            }

            return false;
        }
        return true;
    }

    private void ReleaseShineItem(uint layerID)
    {
        // Lighting is replaced wholesale: the layer is emptied and one object is created for the
        // id.
        AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
        CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
            layerID
            );
    }

    bool QueryPreviewObject(List<BF2TableElement> list, int tableIndex)
    {
        // Picking the previewed row again removes the preview and plays the delete sound.
        if (activeObjTableIndex == tableIndex)
        {
            HideActiveButtons(true);
            if (bIsActiveCartItem)
                this.activeAniPlay = null;
            else
                DeleteActiveItem();

            activeObjTableIndex = -1;
            activeSlotInfo.Clear();

            adoCurrItemDeleteSound.Play();

            return false;
        }

        activeObjTableIndex = tableIndex;

        if (activeAniPlay != null && bIsActiveCartItem == false)
            DeleteActiveItem();

        // Every new preview gets fresh slot data with a temporary serial; radio 2 sends it to B2
        // before the object is created, because AddAquariumEditorItemImage reads the layer from
        // here.
        activeSlotInfo = new ItemSlotInfo();
        activeSlotInfo.id = list[tableIndex].UIID;
        activeSlotInfo.sn = virtualSN--;

		if( radioLayer2.GetActivedState() )
            activeSlotInfo.nLayer = BF2STAGE_LAYER.B2;

        activeAniPlay = AddAquariumEditorItemImage(list[tableIndex].UIID, activeSlotInfo, true);

        if (activeAniPlay != null)
        {
            activeSlotInfo.sortOrder = activeAniPlay.GetLayerInManager();
            // New items start at scale index 3, in the middle of the 1 to 5 range the zoom buttons
            // allow.
            activeSlotInfo.rateIndex = 3; // default rate
            float rate = AquariumPlay.shared.GetAquariumObjRate(activeSlotInfo.rateIndex);
            activeAniPlay.SetScale(rate);
            activeAniPlay.UpdateAnimationRecursively();

            Vector2 pos = new Vector2(480f, 320f);
            // Buttons are placed from the screen center (480, 320) through the screen matrix,
            // where the new object appears.
            pos = BF2Stage.shared.GetCurrentMap().stageTransform.GetScreenMatrix().MultiplyVector2(pos);

            SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;
            int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
            pos.x += bondRect.center.x * rate * flip;
            pos.y += bondRect.center.y * rate;

            activeButtonsObj.transform.localPosition = new Vector3(pos.x - 480f, -pos.y + 320f, -2f);
            HideActiveButtons(false);
            SetActionButtonsPosition();
            // The preview is editor-owned until it goes into the cart.
            bIsActiveCartItem = false;

            // Re-applies the chosen layer so the tint and layer match the radios.
            if (radioLayer1.GetActivedState())
                OnSetLayer1();
            else if (radioLayer2.GetActivedState())
                OnSetLayer2();
        }

        return true;
    }

    bool QueryPreviewManager(List<BF2TableElement> list, int tableIndex)
    {
        // Any manager pick puts away the object preview. Only table element 140600010 is handled:
        // when the aquarium's size level is 0 or less a message is shown, otherwise another
        // message appears and the row is recorded for OnItemInCart.
        HideActiveButtons(true);
        if (bIsActiveCartItem)
            this.activeAniPlay = null;
        else
            DeleteActiveItem();

        activeObjTableIndex = -1;

        if (list[tableIndex].UIID == 140600010)
        {
            if (AquariumPlay.shared.GetAquariumInfo().sizeLevel <= 0)
            {
                GUIGlobalDialog.Create_Confirm(null).Show(404060040u);
            }
            else
            {
                GUIGlobalDialog.Create_Confirm(null).Show(404060020u);
                activeObjTableIndex = tableIndex;
            }
        }

        return true;
    }

    bool QueryToCartTheme(List<BF2TableElement> list, int tableIndex)
    {
        bool bResult = CartInAquaItem_SpecialItem(AquariumPlay.shared.GetAquariumInfo().backgroundID,
                                AQUA_ITEM_TYPE.BG, list, tableIndex, 140200000, 140201000, ref activeThemeTableIndex);

        // The flags and backup index change only when the background actually went into the cart.
        if (bResult == false)
            return false;

        InCartBGItem = true;
        activeThemeTableIndex_Backup = activeThemeTableIndex;

        return true;
    }

    bool QueryToCartShine(List<BF2TableElement> list, int tableIndex)
    {
        bool bResult = CartInAquaItem_SpecialItem(AquariumPlay.shared.GetAquariumInfo().lightingID,
                                AQUA_ITEM_TYPE.SHINE, list, tableIndex, 140500000, 140500100, ref activeShineTableIndex);

        if (bResult == false)
            return false;

        InCartShineItem = true;
        activeShineTableIndex_Backup = activeShineTableIndex;

        return true;
    }

    bool QueryToCartObject(List<BF2TableElement> list, int tableIndex)
    {
        if (activeAniPlay == null || activeObjTableIndex == -1)
            return false;

        // Item limit: placed items plus cart entries, minus 1 for a background preview, 1 for a
        // lighting preview and 1 per manager entry, must stay below 100. With 90 placed and 12 in
        // cart, one a manager, and a background preview, 102 - 1 - 1 = 100, so it is refused.
        int itemNum = AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo.Count;
        itemNum += listSlotInfo_Cart.Count;

        if (activeThemeTableIndex > -1)
            --itemNum;

        if (activeShineTableIndex > -1)
            --itemNum;

        foreach (ItemSlotInfo info in listSlotInfo_Cart)
        {
            if (BF2TableElementObjEnv.GetAquaItemType(info.id) == AQUA_ITEM_TYPE.AQUA_MANAGER)
                --itemNum;
        }

        if (itemNum >= 100)
        {
            GUIGlobalDialog.Create_Confirm(null).Show(404060055u);
            return false;
        }

        GameObject newGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/AquaCartItemObject", typeof(GameObject)));

        UIListItem tempItem = scrollItemList.GetItem(activeObjTableIndex) as UIListItem;

        UIButton closeBtn = newGO.transform.FindChild("CloseBtn").GetComponent<UIButton>();
        SETextMesh_EZ price = newGO.transform.FindChild("Price").GetComponent<SETextMesh_EZ>();
        price.SetTable_PropertyOnly(404050020u);
        UIButton icon = newGO.transform.FindChild("ItemIcon").GetComponent<UIButton>();

        UIRadioBtn invenItemCursor = newGO.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
        invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
                                            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor") as Texture);
        invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.False,
                                            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor_") as Texture);
        invenItemCursor.SetSize(48, 42);
        invenItemCursor.radioGroup = 10001;
        invenItemCursor.SetControlState(UIRadioBtn.CONTROL_STATE.False);
        invenItemCursor.gameObject.SetActive(false);

        BF2TableElementObjEnv env = list[tableIndex] as BF2TableElementObjEnv;

        if (env == null)
            return false;

        Texture icontex = new Texture();
        Vector2 vImageOffset = Vector2.zero;
        Vector2 vImageSize = Vector2.zero;
        Vector2 vImageOrigin = Vector2.zero;

        GetResourceFileTexture(ref icontex, env.ItemInfo.IconPath, env.ItemInfo.IconIndex, ref vImageOffset,
                                ref vImageSize, ref vImageOrigin);

        icon.SetUVs( new Rect( 0.0f, 0.0f, 1.0f, 1.0f ) );
        icon.SetTextureByState(
            UIButton.CONTROL_STATE.NORMAL,
            icontex, vImageOffset, vImageSize
            );

        icon.SetSize(vImageOrigin.x * 0.55f, vImageOrigin.y * 0.55f);			// 이미지 사이즈

        price.SetText( env.ItemInfo.BuyPrice.ToString("n0") );

        closeBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
            Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_shop_UI_17") as Texture);

        // The current layer radio and the object's position, order and flip go into the slot
        // before it is copied.
        activeSlotInfo.id = env.UIID;

        if( radioLayer1.GetActivedState() )
            activeSlotInfo.nLayer = BF2STAGE_LAYER.F1;
        else if( radioLayer2.GetActivedState() )
            activeSlotInfo.nLayer = BF2STAGE_LAYER.B2;

        activeSlotInfo.sortOrder = activeAniPlay.GetLayerInManager();
        activeSlotInfo.posX = activeAniPlay.GetPosition().x;
        activeSlotInfo.posY = activeAniPlay.GetPosition().y;
        activeSlotInfo.flip = activeAniPlay.GetScale().x < 0 ? (sbyte)-1 : (sbyte)1;

        cartScrollItemList.AddItem( newGO );

        // The cart keeps its own copy with a new temporary serial, and the stage object is tagged
        // with it and handed to dicAniPlay_Cart.
        ItemSlotInfo temp = new ItemSlotInfo();
        temp.sn = virtualSN--;

        activeSlotInfo.CopyTo(temp);

        AquariumItemObject tmp = activeAniPlay.GetComponent<AquariumItemObject>();
        tmp.ItemInfo = temp;
        activeAniPlay.custumData = temp.sn;

        listSlotInfo_Cart.Add(temp);
        dicAniPlay_Cart.Add(temp.sn, activeAniPlay);

        // The object now belongs to the cart, so the preview is dropped without destroying it, and
        // activeSlotInfo is reset with a fresh serial for the next preview.
        HideActiveButtons(true);
        activeAniPlay = null;
        activeObjTableIndex = -1;
        activeSlotInfo.Clear();
        activeSlotInfo.sn = virtualSN--;

        return true;
    }

    bool QueryToCartAquaManager(List<BF2TableElement> list, int tableIndex)
    {
        // Only table element 140600010 is handled: at camera level 0 or less it is refused,
        // otherwise the view zooms out one level before the row is added. The entry has no serial
        // and no stage object.
        if (list[tableIndex].UIID == 140600010)
        {
            int level = AquariumPlay.shared.CurrAquaCameraLevel;

            if (level <= 0)
            {
                GUIGlobalDialog.Create_Confirm(null).Show(404060040u);
                return false;
            }
            else
            {
                if( ACT_ZoomLevel(-1) )
                    activeObjTableIndex = tableIndex;
            }

            GameObject newGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/AquaCartItemObject", typeof(GameObject)));

            UIListItem tempItem = scrollItemList.GetItem(activeObjTableIndex) as UIListItem;

            UIButton closeBtn = newGO.transform.FindChild("CloseBtn").GetComponent<UIButton>();
            SETextMesh_EZ price = newGO.transform.FindChild("Price").GetComponent<SETextMesh_EZ>();
            price.SetTable_PropertyOnly(404050020u);
            UIButton icon = newGO.transform.FindChild("ItemIcon").GetComponent<UIButton>();

            UIRadioBtn invenItemCursor = newGO.transform.FindChild("ItemCursor").GetComponent<UIRadioBtn>();
            invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.True,
                                                Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor") as Texture);
            invenItemCursor.SetTextureByState(UIRadioBtn.CONTROL_STATE.False,
                                                Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/ActivateItemCursor_") as Texture);
            invenItemCursor.SetSize(48, 42);
            invenItemCursor.radioGroup = 10001;
            invenItemCursor.SetControlState(UIRadioBtn.CONTROL_STATE.False);
            invenItemCursor.gameObject.SetActive(false);

            BF2TableElementObjEnv env = list[tableIndex] as BF2TableElementObjEnv;

            if (env.ItemInfo != null)
            {
                Texture icontex = new Texture();
                Vector2 vImageOffset = Vector2.zero;
                Vector2 vImageSize = Vector2.zero;
                Vector2 vImageOrigin = Vector2.zero;

                GetResourceFileTexture(ref icontex, env.ItemInfo.IconPath, env.ItemInfo.IconIndex, ref vImageOffset,
                                        ref vImageSize, ref vImageOrigin);

                icon.SetUVs( new Rect( 0.0f, 0.0f, 1.0f, 1.0f ) );
                icon.SetTextureByState(
                    UIButton.CONTROL_STATE.NORMAL,
                    icontex, vImageOffset, vImageSize
                    );

                icon.SetSize(vImageOrigin.x * 0.55f, vImageOrigin.y * 0.55f);			// 이미지 사이즈

                price.SetText( env.ItemInfo.BuyPrice.ToString("n0") );

                closeBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL,
                    Resources.Load("Data/EZGUI_IMAGE/AquariumEditor/aqua_shop_UI_17") as Texture);

                cartScrollItemList.AddItem(newGO);

                ItemSlotInfo temp = new ItemSlotInfo();
                temp.id = env.UIID;
                listSlotInfo_Cart.Add(temp);
            }
        }

        return true;
    }

    bool QueryCartSelectTheme(int scrollIndex)
    {
        // Background and lighting rows have no stage object, so selecting one only puts away the
        // current object.
        HideActiveButtons(true);
        if (bIsActiveCartItem == false)
            DeleteActiveItem();
        else
            this.activeAniPlay = null;

        return true;
    }

    bool QueryCartSelectShine(int scrollIndex)
    {
        HideActiveButtons(true);
        if (bIsActiveCartItem == false)
            DeleteActiveItem();
        else
            this.activeAniPlay = null;

        return true;
    }

    bool QueryCartSelectObject(int scrollIndex)
    {        
        // Selects the cart's stage object for editing. An editor-owned preview is destroyed first,
        // and the layer radios are synced. The object is marked as not editor-owned so a later
        // selection does not destroy it.
        HideActiveButtons(false);

        if (bIsActiveCartItem == false)
            DeleteActiveItem();
        activeObjTableIndex = -1;

        activeSlotInfo = listSlotInfo_Cart[scrollIndex];
        ActiveAniPlay = dicAniPlay_Cart[activeSlotInfo.sn];
        SetActionButtonsPosition();
        ActiveLayerRadioButton(activeSlotInfo.nLayer);
        Vector2 aniPos = BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(activeAniPlay.GetPosition());

        // 터치가 밀리지 않게...
        SERect bondRect = activeAniPlay.GetAnimation().boundaryRect;
        float rate = AquariumPlay.shared.GetAquariumObjRate( activeSlotInfo.rateIndex );
        int flip = activeAniPlay.GetScale().x > 0 ? 1 : -1;
        aniPos.x += bondRect.center.x * rate * flip;
        aniPos.y += bondRect.center.y * rate;

        activeButtonsObj.transform.localPosition = new Vector3(aniPos.x - 480, -aniPos.y + 320, -2);

        bIsActiveCartItem = true;

        return true;
    }

    bool QueryCartSelectAquaManager(int scrollIndex)
    {
        HideActiveButtons(true);
        if (bIsActiveCartItem == false)
            DeleteActiveItem();
        else
            this.activeAniPlay = null;

        return true;
    }

    bool QueryCartRemoveTheme(int scrollIndex)
    {
        // Removes the row, forgets the inventory background row and reloads the aquarium's saved
        // background.
        QueryCartRemove_SpecialItem(scrollIndex, ref activeThemeTableIndex);
        AquariumPlay.shared.BGInvenUIObj = null;

        string tableIndex = AquariumPlay.shared.GetBackgroundIDToString(AquariumPlay.shared.GetAquariumInfo().backgroundID);
        AquariumLayer.shared.SetAquariumStage(tableIndex);
        BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
            AquariumPlay.shared.GetCurrentAquariumEditorRect(),
            AquariumPlay.shared.GetAquariumEditorScreenRect(),
            0, 0.0f
            );
        BF2Stage.shared.GetCurrentMap().stageTransform.UpdateAnimationRecursively();
        InCartBGItem = false;

        return true;
    }

    bool QueryCartRemoveShine(int scrollIndex)
    {
        // Removes the row and, when the saved lighting id has a table element, restores that
        // lighting on B0_5; InCartShineItem is cleared only in that case.
        QueryCartRemove_SpecialItem(scrollIndex, ref activeShineTableIndex);
        AquariumPlay.shared.ShineInvenUIObj = null;

        if (bIsActiveCartItem)
            HideActiveButtons(true);

        BF2TableElementObjEnv env = (BF2TableElementObjEnv)BF2Table.shared.GetElement_ENV(AquariumPlay.shared.GetAquariumInfo().lightingID);

        if (env != null)
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);

            string resName = AquariumPlay.shared.GetFolderResourceName(env);

            AnimationData data = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, resName));
            AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay(data, (int)env.GetMotionIndex());

            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).InsertToLast(aniPlay);
            aniPlay.SetPosition(new Vector2(480f, 320f));            
            InCartShineItem = false;
        }

        return true;
    }

    bool QueryCartRemoveObject(int scrollIndex)
    {
        // When the selected object is the one being removed, the buttons are hidden and the
        // reference dropped first.
        if (ActiveAniPlay == dicAniPlay_Cart[listSlotInfo_Cart[scrollIndex].sn] && bIsActiveCartItem)
        {
            HideActiveButtons(true);
            ActiveAniPlay = null;
        }

        cartScrollItemList.RemoveItem(scrollIndex, true);
        // The stage object is destroyed and its key removed while the entry is still in the list,
        // because the key is read from it.
        dicAniPlay_Cart[listSlotInfo_Cart[scrollIndex].sn].Destroy();
        dicAniPlay_Cart.Remove(listSlotInfo_Cart[scrollIndex].sn);
        listSlotInfo_Cart.RemoveAt(scrollIndex);

        return true;
    }

    bool QueryCartRemoveAquaManager(int scrollIndex)
    {
        cartScrollItemList.RemoveItem(scrollIndex, true);
        ListSlotInfo_Cart.RemoveAt(scrollIndex);
        // Gives back the camera level this manager took when it was added.
        ACT_ZoomLevel(1);

        return true;
    }

    bool QueryInvenSelectTheme(int scrollIndex)
    {
        // Background and lighting rows have nothing on the stage to select, so the current object
        // is put away.
        HideActiveButtons(true);
        if (bIsActiveCartItem)
            activeAniPlay = null;
        else
            DeleteActiveItem();

        return true;
    }

    bool QueryInvenSelectShine(int scrollIndex)
    {
        HideActiveButtons(true);
        if (bIsActiveCartItem)
            activeAniPlay = null;
        else
            DeleteActiveItem();

        return true;
    }

    bool QueryInvenSelectObject(int scrollIndex)
    {
        // The row's Data serial finds both the stage object and its slot; the object belongs to
        // the aquarium and is marked as not editor-owned.
        HideActiveButtons(false);
        ulong idx = (ulong)invenScrollItemList.GetItem(scrollIndex).gameObject.GetComponent<UIListItemContainer>().Data;
        activeAniPlay = AquariumPlay.shared.dicAniPlay[idx];
        activeSlotInfo = AquariumPlay.shared.GetAquariumInfo().dicItemSlotInfo[idx];

        SetActionButtonsPosition();
        ActiveLayerRadioButton(activeSlotInfo.nLayer);

        AdjustActiveItemObjectButtons(activeAniPlay, activeSlotInfo.rateIndex);

        bIsActiveCartItem = true;

        return true;
    }

    bool QueryInvenSellTheme(int scrollIndex)
    {
        // After the sale the background id becomes 140200010 and the stage is reloaded for it.
        invenScrollItemList.RemoveItem(scrollIndex, true);
        AquariumPlay.shared.GetAquariumInfo().backgroundID = 140200010;
        AquariumPlay.shared.BGInvenUIObj = null;

        if (bIsActiveCartItem)
            HideActiveButtons(true);

        string tableIndex = AquariumPlay.shared.GetBackgroundIDToString(AquariumPlay.shared.GetAquariumInfo().backgroundID);
        AquariumLayer.shared.SetAquariumStage(tableIndex);
        BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
            AquariumPlay.shared.GetCurrentAquariumEditorRect(),
            AquariumPlay.shared.GetAquariumEditorScreenRect(),
            0, 0.0f
            );
        BF2Stage.shared.GetCurrentMap().stageTransform.UpdateAnimationRecursively();

        return true;
    }

    bool QueryInvenSellShine(int scrollIndex)
    {
        invenScrollItemList.RemoveItem(scrollIndex, true);
        // After the sale the lighting id becomes 140500010 and that lighting is recreated on B0_5.
        AquariumPlay.shared.GetAquariumInfo().lightingID = 140500010;
        AquariumPlay.shared.ShineInvenUIObj = null;

        if (bIsActiveCartItem)
            HideActiveButtons(true);

        BF2TableElementObjEnv env = (BF2TableElementObjEnv)BF2Table.shared.GetElement_ENV(AquariumPlay.shared.GetAquariumInfo().lightingID);

        if (env != null)
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);

            string resName = AquariumPlay.shared.GetFolderResourceName(env);

            AnimationData data = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, resName));
            AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay(data, (int)env.GetMotionIndex());

            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).InsertToLast(aniPlay);
            aniPlay.SetPosition(new Vector2(480f, 320f));
        }

        return true;
    }
    #endregion

    private void SpecialItemTabCheck()
    {
        // Undoes cart and preview changes on the stage before the cart is discarded. Background or
        // lighting entries in the cart revert to the aquarium's saved ids. Active previews without
        // a cart entry revert too, and their indexes are cleared.
        bool bBgCheck = false;
        bool bShineCheck = false;

        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
            if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140200000, 140201000))
            {
                AquariumPlay aqua = AquariumPlay.shared;

                string tableIndex = aqua.GetBackgroundIDToString(aqua.GetAquariumInfo().backgroundID);
                AquariumLayer.shared.SetAquariumStage(tableIndex);
                BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
                    aqua.GetCurrentAquariumEditorRect(),
                    aqua.GetAquariumEditorScreenRect(),
                    0, 0.0f
                    );

                bBgCheck = true;
            }
            else if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140500000, 140500100))
            {
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
                CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
                    AquariumPlay.shared.GetAquariumInfo().lightingID
                    );

                BF2Stage.shared.GetCurrentMap().stageTransform.SetDrawRect(
                    AquariumPlay.shared.GetCurrentAquariumEditorRect(),
                    AquariumPlay.shared.GetAquariumEditorScreenRect(),
                    0, 0.0f
                    );

                bShineCheck = true;
            }
        }

        if (bBgCheck == false && activeThemeTableIndex > -1)
        {
            AquariumPlay aqua = AquariumPlay.shared;

            string tableIndex = aqua.GetBackgroundIDToString(aqua.GetAquariumInfo().backgroundID);
            AquariumLayer.shared.SetAquariumStage(tableIndex);
            activeThemeTableIndex = -1;
        }

        if (bShineCheck == false && activeShineTableIndex > -1)
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
            CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
            AquariumPlay.shared.GetAquariumInfo().lightingID
            );
            activeShineTableIndex = -1;
        }
    }

    private void SpecialItemBuyCheck()
    {
        // Applies cart background and lighting entries to the aquarium. A paying player whose
        // current id is not the reset id gets its sell price back in coins and a notice. The
        // aquarium then takes the cart id and the stage is rebuilt. Previews without a cart entry
        // are reverted.
        bool bBgCheck = false;
        bool bShineCheck = false;
        AquariumPlay aqua = AquariumPlay.shared;

        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
            if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140200000, 140201000))
            {
                if (aqua.GetAquariumInfo().backgroundID != 140200010)
                {
                    if (UserProfileInfo.shared.IsPaid)          // 과금시
                    {
                        BF2TableElementObjEnv env =
                            (BF2TableElementObjEnv)BF2Table.shared.GetElement_ENV(aqua.GetAquariumInfo().backgroundID);

                        if (env != null && env.ItemInfo != null)
                            UserProfileInfo.shared.IncCoin(env.ItemInfo.SellPrice);

                        GUIGlobalDialog.Create_Confirm(null).Show(404060130u);
                    }

                    aqua.GetAquariumInfo().backgroundID = 140200010;
                }

                aqua.AquaData.SetAquaInfoBackground(aqua.CurrAquariumIndex, listSlotInfo_Cart[i].id);                
                string tableIndex = aqua.GetBackgroundIDToString(aqua.GetAquariumInfo().backgroundID);
                AquariumLayer.shared.SetAquariumStage(tableIndex);

                bBgCheck = true;
            }
            else if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140500000, 140500100))
            {
                if (aqua.GetAquariumInfo().lightingID != 140500010)
                {
                    if (UserProfileInfo.shared.IsPaid)          // 과금시
                    {
                        BF2TableElementObjEnv env =
                            (BF2TableElementObjEnv)BF2Table.shared.GetElement_ENV(aqua.GetAquariumInfo().lightingID);

                        if (env != null && env.ItemInfo != null)
                            UserProfileInfo.shared.IncCoin(env.ItemInfo.SellPrice);

                        GUIGlobalDialog.Create_Confirm(null).Show(404060140u);
                    }

                    aqua.GetAquariumInfo().lightingID = 140500010;
                }

                aqua.AquaData.SetAquaInfoLighting(aqua.CurrAquariumIndex, listSlotInfo_Cart[i].id);

                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
                CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
                    aqua.GetAquariumInfo().lightingID
                    );

                bShineCheck = true;
            }
        }

        if (bBgCheck == false && activeThemeTableIndex > -1)
        {
            string tableIndex = aqua.GetBackgroundIDToString(aqua.GetAquariumInfo().backgroundID);
            AquariumLayer.shared.SetAquariumStage(tableIndex);
            activeThemeTableIndex = -1;
        }

        if (bShineCheck == false && activeShineTableIndex > -1)
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
            CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
            aqua.GetAquariumInfo().lightingID
            );
            activeShineTableIndex = -1;
        }
    }

    private ItemSlotInfo GetCartScrollBGItemIndex()
    {
        // First cart entry in the background id range, or null; OnItemInCart subtracts its price
        // when a new background replaces it.
        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
            if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140200000, 140201000))
                return listSlotInfo_Cart[i];
        }

        return null;
    }

    private ItemSlotInfo GetCartScrollShineItemIndex()
    {
        // First cart entry in the lighting id range, or null.
        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
            if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140500000, 140500100))
                return listSlotInfo_Cart[i];
        }

        return null;
    }

    private void SpecialItemCancelCheck()
    {
        // 기존에 테마 또는 버블을 가지고 있었을 경우 초기화를 시켜주어야 함
        bool bBgCheck = false;
        bool bShineCheck = false;

        // Same revert as SpecialItemTabCheck, without resetting the draw rect.
        for (int i = 0; i < listSlotInfo_Cart.Count; ++i)
        {
            if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140200000, 140201000))
            {
                AquariumPlay aqua = AquariumPlay.shared;

                string tableIndex = aqua.GetBackgroundIDToString(aqua.GetAquariumInfo().backgroundID);
                AquariumLayer.shared.SetAquariumStage(tableIndex);
                bBgCheck = true;
            }

            if (BF2Math.InRange(listSlotInfo_Cart[i].id, 140500000, 140500100))
            {
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
                CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
                    AquariumPlay.shared.GetAquariumInfo().lightingID
                    );

                bShineCheck = true;
            }
        }

        if (bBgCheck == false && activeThemeTableIndex > -1)
        {
            AquariumPlay aqua = AquariumPlay.shared;

            string tableIndex = aqua.GetBackgroundIDToString(aqua.GetAquariumInfo().backgroundID);
            AquariumLayer.shared.SetAquariumStage(tableIndex);
            activeThemeTableIndex = -1;
        }

        if (bShineCheck == false && activeShineTableIndex > -1)
        {
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B0_5).DestroyAllObject(false);
            CreateUseAquaItem_SpecialItem(null, -1, BF2STAGE_LAYER.B0_5,
            AquariumPlay.shared.GetAquariumInfo().lightingID
            );
            activeShineTableIndex = -1;
        }
    }

    /// <summary>
    /// Preview and to-cart handlers get a table list and row; cart and inventory handlers get the
    /// row index.
    /// </summary>
    private delegate bool Delegate_AquaItemQueryByTable(List<BF2TableElement> list, int index);
    private delegate bool Delegate_AquaItemQueryByScrollIndex(int scrollIndex);
}
