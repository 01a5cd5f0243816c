/*
 * Builds and runs a shop screen as a Unity component. It creates backgrounds, tab radio buttons
 * and one scroll list per shop category, and fills each list from the BF2Table rows of that
 * category. The static CreateCategoryUI factories reuse or create the "MainShopCategoryUI" object,
 * make sure the shared UI camera, UI manager and root GUI exist, build the requested lists, and
 * leave the object inactive until the CategoryIndex setter shows it with a tab selected. A
 * buy-button click stores the tab, row and table element in shared fields, and a chain of dialogs
 * ends in BuyMainShopItem, which dispatches through DicProcessBuyItems to a coin purchase request
 * or, for the bank tab, to an in-app store purchase. Gifting goes through a nickname check whose
 * reply arrives in ServerEventHandler, and OnExit destroys the object and tells the exit handlers
 * whether an in-app purchase completed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ElmeMex.Game.BigFish2;

/// <summary>
/// Uses the inherited Request, OpenRetryDialog, bWaitingResponse and ServerEventHandler members for
/// the gift nickname check; the instance that last ran Awake is published in shared.
/// </summary>
public class MainShopCategoryUI : BFPacketHandler
{
	/// <summary>
	/// Each scroll list is created lazily by SetScrollItemTable the first time its category is
	/// added, so null means that category was never built; the per-tab helpers test for null before
	/// touching a list.
	/// </summary>
	private UIScrollList scrollShopEleItems = null;
	private UIScrollList scrollShopEleMaps = null;
	private UIScrollList scrollShopEleMembers = null;
	private UIScrollList scrollShopEleBank = null;
	// 엘리먼트 리스트
	private List<BF2TableElement> listEleMembers = null;
	/// <summary>
	/// These lists, with listEleMembers above, hold the table rows behind each scroll list in
	/// display order; a clicked row's container Index is used directly as an index here, so a list
	/// and its scroll list must be filled in the same order.
	/// </summary>
	private List<BF2TableElement> listEleMaps = null;
	private List<BF2TableElement> listEleItems = null;
	private List<BF2TableElement> listEleBank = null;

	/// <summary>
	/// Counts, per tab, how many rows of each equip sub type were added; SetShop_AddItemList fills
	/// it and SetItemScrollPos_TableEquipSub reads from it.
	/// </summary>
	private TableEquipSubScrollIndexGroup tableEquipSubScrollIndexGroup = new TableEquipSubScrollIndexGroup();

	// 보여주기 용
	private UIButton btnBG = null;
	private UIButton btnBlueImage = null;
	private UIButton btnYellowImage = null;

	private PlayObjectPanel txtRootObjectPanel = null;
	private SETextMesh_Play txtCategoryNamePlay = null;
	private SETextMesh_Play txtNewsPlay = null;
	private SETextMesh_Play txtNewsNoticePlay = null;
	private SETextMesh_EZ txtMyCoin = null;	
	/// <summary>
	/// Gift mode set by SetGiftReciver: while true, the next buy click opens the gift dialog
	/// addressed to strGiftReciver, and BuyMainShopItemQuestion clears both fields again.
	/// </summary>
	protected internal bool bGiftFriend_FishCoin = false;
	protected internal string strGiftReciver = string.Empty;

	/// <summary>
	/// Element behind the last clicked buy button; the buy dialogs, the nickname reply and the
	/// purchase result handler all read it.
	/// </summary>
	private BF2TableElement currentMainShopItem = null;
	/// <summary>
	/// Set by InAppPurchaseCompleteDelegate, reset by InitData, and passed to the exit handlers in
	/// OnExit.
	/// </summary>
	private bool isBuyCoin = false;
	private UserInvenItem currentCouponHighPersentInvenItem = null;
	private DelegateBuyCoinProcess buyCoinProcess = null;
	private DelegateExitProcess exitProcess = null;
	/// <summary>
	/// Price sent with the pending coin purchase, kept so the success handler can record the amount
	/// actually spent.
	/// </summary>
	private int requestBuy_BuyPrice = 0;

	/// <summary>
	/// Both maps are rebuilt by InitMainShopDictionary during Awake; DicItemTypeTabIndex turns a
	/// category id into its tab (CHARACTER to MEMBERS, EQUIP to ITEM), and indexing it with a
	/// category that has no entry throws KeyNotFoundException.
	/// </summary>
	private Dictionary<SHOP_TAB_INDEX, UIRadioBtn> DicMainShopBtns = new Dictionary<SHOP_TAB_INDEX, UIRadioBtn>();
	private Dictionary<SHOP_CATEGORY_TAB_ID, SHOP_TAB_INDEX> DicItemTypeTabIndex = new Dictionary<SHOP_CATEGORY_TAB_ID, SHOP_TAB_INDEX>();
	// 상단
	private UIRadioBtn radioAquarium = null;
	private UIRadioBtn radioBank = null;
	private UIRadioBtn radioItem = null;
	private UIRadioBtn radioMap = null;
	private UIRadioBtn radioMembers = null;
	// 하단 네브게이션 버튼
	private UIButton btnExit = null;
	
	// 배경 이미지
	private UIButton btnTopBlockImageBlue = null;
	private UIButton btnBottomBlockImageBlue = null;

	private UIButton btnTopBlockImageYellow = null;
	private UIButton btnBottomBlockImageYellow = null;

	// 공동 오브젝트
	private GameObject UIManagerGO = null;
	private GameObject UICameraGO = null;
	private GameObject PlayObjectRootGUIGO = null;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static MainShopCategoryUI shared = null;
	/// <summary>
	/// Arms gift mode for the next buy click, pre-filling the receiver's nickname.
	/// </summary>
	public void SetGiftReciver(string giftUserName)
	{
		strGiftReciver = giftUserName;
		bGiftFriend_FishCoin = true;
	}

	/// <summary>
	/// Returns 0 while no buy button has been clicked.
	/// </summary>
	public uint GetCurrentMainShopItemID()
	{
		if (currentMainShopItem == null)
			return 0;
		return currentMainShopItem.UIID;
	}
	
	public delegate void DelegateBuyCoinProcess();
	/// <summary>
	/// Null handlers are ignored; a handler added twice is invoked twice, per multicast delegate
	/// rules, and must be removed twice.
	/// </summary>
	public void AddDelegateBuyCoinProcess(DelegateBuyCoinProcess onBuyCoin)
	{
		if (null != onBuyCoin)
			buyCoinProcess += onBuyCoin;
	}
	public void DelDelegateBuyCoinProcess(DelegateBuyCoinProcess onBuyCoin)
	{
		if (null != onBuyCoin)
			buyCoinProcess -= onBuyCoin;
	}

	// 아이템 구매후 돌아가기 처리
	public delegate void DelegateExitProcess(bool buyItem);
	public void AddDelegateExitProcess(DelegateExitProcess onExit)
	{
		if (null != onExit)
			exitProcess += onExit;
	}

	public void DelDelegateExitProcess(DelegateExitProcess onExit)
	{
		if (null != onExit)
			exitProcess -= onExit;
	}

	/// <summary>
	/// These flags stay true when the object already existed in the scene and turn false when
	/// CheckUIManager_UICamera_RootGUI had to create it, so OnDestroy tears down only what this
	/// instance created.
	/// </summary>
	private bool bIsSEUIManager = true;
	private bool bIsUICamera = true;
	private bool bIsPlayObjectRootGUI = true;

	// 전역적으로 처리하는 이벤트처리
	private SHOP_TAB_INDEX currentShopTabIndex = SHOP_TAB_INDEX.NONE;
	/// <summary>
	/// Tab and row of the last clicked buy button; the tab selects the handler in
	/// DicProcessBuyItems, and both are used to mark that row sold out after a successful purchase.
	/// </summary>
	private int currentShopSlotIndex = -1;

	/// <summary>
	/// Purchase handler per tab, filled once in InitProcessBuyItems; only ITEM, MAP, MEMBERS and
	/// BANK have entries.
	/// </summary>
	private Dictionary<SHOP_TAB_INDEX, FuncBuyItems> DicProcessBuyItems = new Dictionary<SHOP_TAB_INDEX, FuncBuyItems>();
	private SHOP_TAB_INDEX categoryIndex = SHOP_TAB_INDEX.NONE;
	
	public delegate bool FuncBuyItems(BF2TableElement tableEle, bool bUseCoupon, int priceResult);

	/// <summary>
	/// Turns the stored index of an equip sub type into a 0 to 1 scroll fraction, assuming rows 154
	/// units apart and three rows visible. Example: totalCount 10 and currentIndex 4 give 616 / (7
	/// * 154) = 0.571; results above 1 are clamped to 1. Only the list of the current CategoryIndex
	/// is scrolled, and other tabs do nothing.
	/// </summary>
	public void SetItemScrollPos_TableEquipSub(enTABLE_EQUIP_SUB type)
	{
		float Gap = 154.0f;
		int currentIndex = 0;
		int totalCount = 0;

		tableEquipSubScrollIndexGroup.GetTableEquipSubScrollIndex(type, ref currentIndex, ref totalCount);

		float ScreenScrollCount = (totalCount - 3) * Gap;

		float Item_Index = (currentIndex * Gap);//비율을 위한 임시 변수
		float currentPos = Item_Index / ScreenScrollCount;//0~1사이의 스크롤 위치 값
		if(currentPos>1f)
		{
			currentPos=1f;
		}
		switch (CategoryIndex)
		{
			case SHOP_TAB_INDEX.ITEM:
				scrollShopEleItems.ScrollListTo(currentPos);
				break;
			case SHOP_TAB_INDEX.MAP:
				scrollShopEleMaps.ScrollListTo(currentPos);
				break;
			case SHOP_TAB_INDEX.MEMBERS:
				scrollShopEleMembers.ScrollListTo(currentPos);
				break;
			case SHOP_TAB_INDEX.BANK:
				scrollShopEleBank.ScrollListTo(currentPos);
				break;
		}
	}

	#region 사운드
	public void PlayMenuSound()
	{
		if (SESoundManager.shared != null)
			SESoundManager.shared.PlayClip(enSoundType.GUI, 28);
	}

	public void PlayExitSound()
	{
		if (SESoundManager.shared != null)
			SESoundManager.shared.PlayClip(enSoundType.GUI, 40);
	}
	#endregion
	#region Main Init
	/// <summary>
	/// Hides every tab button, the aquarium button included, along with any scroll list already
	/// built; callers then re-enable the tabs they want.
	/// </summary>
	public void ClearActiveElements()
	{
		ActiveElement(SHOP_TAB_INDEX.ITEM, false);
		ActiveElement(SHOP_TAB_INDEX.MAP, false);
		ActiveElement(SHOP_TAB_INDEX.MEMBERS, false);
		ActiveElement(SHOP_TAB_INDEX.AQUARIUM, false);
		ActiveElement(SHOP_TAB_INDEX.BANK, false);
	}

	/// <summary>
	/// Finds each shared object by name or creates it, from a Resources prefab or as a new
	/// GameObject, and records whether it did so. The UI manager's camera slot 0 is then bound to
	/// the main camera, and slot 1 and the ray camera to the UI camera, so its prefab must carry an
	/// SEUIManager with at least two uiCameras entries.
	/// </summary>
	public void CheckUIManager_UICamera_RootGUI()
	{
		// 카메라 체크
		UICameraGO = GameObject.Find("UICameraObject");
		if (null == UICameraGO)
		{
			UICameraGO = Instantiate(Resources.Load("Prefabs/UICameraObject", typeof(GameObject))) as GameObject;
			UICameraGO.name = "UICameraObject";
			bIsUICamera = false;
		}

		PlayObjectRootGUIGO = GameObject.Find("PlayObjectRootGUI");
		if(null == PlayObjectRootGUIGO)
		{
			PlayObjectRootGUIGO = new GameObject("PlayObjectRootGUI");
			PlayObjectRootGUI rootGUI = PlayObjectRootGUIGO.AddComponent<PlayObjectRootGUI>();
			rootGUI.enabled = true;
			bIsPlayObjectRootGUI = false;
		}
		
		UIManagerGO = GameObject.Find("SEUIManagerObject");
		if (null == UIManagerGO)
		{
			UIManagerGO = Instantiate(Resources.Load("Prefabs/SEUIManagerObject", typeof(GameObject))) as GameObject;
			UIManagerGO.name = "SEUIManagerObject";
			bIsSEUIManager = false;
		}

		UIManagerGO.GetComponent<SEUIManager>().uiCameras[0].camera = Camera.main;
		UIManagerGO.GetComponent<SEUIManager>().uiCameras[1].camera = UICameraGO.GetComponent<Camera>();
		UIManagerGO.GetComponent<SEUIManager>().rayCamera = UICameraGO.GetComponent<Camera>();
	}

	/// <summary>
	/// Same as CreateCategoryUI, but also shows the tab buttons of the given categories;
	/// CreateCategoryUI alone leaves them hidden.
	/// </summary>
	public static MainShopCategoryUI CreateCategoryUI_DefaultCategoryOption(DelegateExitProcess exit, params SHOP_CATEGORY_TAB_ID[] itemTypes)
	{
		MainShopCategoryUI mainUI = CreateCategoryUI(exit, itemTypes);
		mainUI.SetCategoryOption(itemTypes);
		return mainUI;
	}

	public static MainShopCategoryUI CreateCategoryUI(params SHOP_CATEGORY_TAB_ID[] itemTypes)
	{
		return CreateCategoryUI(null, itemTypes);
	}

	/// <summary>
	/// AddComponent on the new, active GameObject runs Awake at once, and Awake builds the UI and
	/// the dictionaries that the calls below depend on. Each listed category gets its rows filled
	/// while its tab stays hidden, and the object is then deactivated until the CategoryIndex
	/// setter shows it. A null exit handler is ignored.
	/// </summary>
	public static MainShopCategoryUI CreateCategoryUI(DelegateExitProcess exit, params SHOP_CATEGORY_TAB_ID[] itemTypes)
	{
		GameObject mainUIObj = GameObject.Find("MainShopCategoryUI");
		MainShopCategoryUI mainUI = null;

		if (null == mainUIObj)
		{
			mainUIObj = new GameObject("MainShopCategoryUI");
			mainUI = mainUIObj.AddComponent<MainShopCategoryUI>();
		}
		else
		{
			mainUI = mainUIObj.GetComponent<MainShopCategoryUI>();
		}

		mainUI.CheckUIManager_UICamera_RootGUI();
		mainUI.ClearActiveElements();

		// Each category must have an entry in DicItemTypeTabIndex, otherwise the lookup on the
		// next line throws.
		foreach (SHOP_CATEGORY_TAB_ID itemType in itemTypes)
		{
			mainUI.AddSetScrollTable(itemType);
			mainUI.ActiveElement(mainUI.DicItemTypeTabIndex[itemType], false);
		}

		mainUIObj.SetActive(false);
		mainUI.AddDelegateExitProcess(exit);
		return mainUI;
	}

	public static MainShopCategoryUI CreateCategoryUIAll()
	{
		return CreateCategoryUIAll(null);
	}

	/// <summary>
	/// Builds a list for every SHOP_CATEGORY_TAB_ID value; AddSetScrollTable skips values other
	/// than CHARACTER, MAP, EQUIP and COIN. Tabs are left hidden here as well.
	/// </summary>
	public static MainShopCategoryUI CreateCategoryUIAll(DelegateExitProcess exit)
	{
		GameObject mainUIObj = GameObject.Find("MainShopCategoryUI");
		MainShopCategoryUI mainUI = null;

		if (null == mainUIObj)
		{
			mainUIObj = new GameObject("MainShopCategoryUI");
			mainUI = mainUIObj.AddComponent<MainShopCategoryUI>();
		}
		else
		{
			mainUI = mainUIObj.GetComponent<MainShopCategoryUI>();
		}
		mainUI.CheckUIManager_UICamera_RootGUI();
		mainUI.ClearActiveElements();

		foreach (SHOP_CATEGORY_TAB_ID itemType in Enum.GetValues(typeof(SHOP_CATEGORY_TAB_ID)))
		{
			mainUI.AddSetScrollTable(itemType);
		}

		mainUIObj.SetActive(false);
		mainUI.AddDelegateExitProcess(exit);
		return mainUI;
	}

	/// <summary>
	/// Shows exactly the given tabs, hiding all others first, then repacks the visible buttons.
	/// </summary>
	public void SetCategoryOption(params SHOP_CATEGORY_TAB_ID[] itemType)
	{
		this.ClearActiveElements();
		foreach (SHOP_CATEGORY_TAB_ID item in itemType)
		{
			ActiveElement(DicItemTypeTabIndex[item], true);
		}
		AdjustRadioButtonPosition();
	}

	/// <summary>
	/// Unlike SetCategoryOption, this does not hide anything first; it turns on every category tab
	/// plus the aquarium tab and then repacks the buttons.
	/// </summary>
	public void SetCategoryOptionAll()
	{
		foreach (SHOP_CATEGORY_TAB_ID item in Enum.GetValues(typeof(SHOP_CATEGORY_TAB_ID)))
		{
			ActiveElement(DicItemTypeTabIndex[item], true);
		}
		ActiveElement(SHOP_TAB_INDEX.AQUARIUM, true);
		AdjustRadioButtonPosition();
	}
	#endregion
	#region Scroll Table
	/// <summary>
	/// Maps a category to its scroll list field, row list, object name and the name of the
	/// selection method that the list calls through reflection; categories not listed here are
	/// ignored.
	/// </summary>
	private void AddSetScrollTable(SHOP_CATEGORY_TAB_ID type)
	{
		if(type == SHOP_CATEGORY_TAB_ID.CHARACTER)
			SetScrollItemTable("ScrollShopEleMembers", "OnClickShopEleMembers", type, ref scrollShopEleMembers, ref listEleMembers, SHOP_TAB_INDEX.MEMBERS);
		else if(type == SHOP_CATEGORY_TAB_ID.MAP)
			SetScrollItemTable("ScrollShopEleMaps", "OnClickShopEleMaps", type, ref scrollShopEleMaps, ref listEleMaps, SHOP_TAB_INDEX.MAP);
		else if(type == SHOP_CATEGORY_TAB_ID.EQUIP)
			SetScrollItemTable("ScrollShopEleItems", "OnClickShopEleItems", type, ref scrollShopEleItems, ref listEleItems, SHOP_TAB_INDEX.ITEM);
		else if (type == SHOP_CATEGORY_TAB_ID.COIN)
			SetScrollItemTable("ScrollShopEleBank", "OnClickShopEleBank", type, ref scrollShopEleBank, ref listEleBank, SHOP_TAB_INDEX.BANK);
	}

	/// <summary>
	/// The scroll list is created and positioned only once, while the row list is reloaded from the
	/// table on every call. For COIN rows, the element with UIID 506020010 is moved to the front:
	/// after Insert(0) the original shifts one place, so a match at i = 3 is removed at index 4.
	/// Coin rows show store prices, and when the profile IsPaid that first row is marked sold out
	/// once the rows exist.
	/// </summary>
	private void SetScrollItemTable(string name, string method, SHOP_CATEGORY_TAB_ID type, ref UIScrollList listScroll, ref List<BF2TableElement> listEle, SHOP_TAB_INDEX shopTabIndex)
	{
		if (null == listScroll)
		{
			AddScrollShopElementObject(name, method, ref listScroll);
			listScroll.renderCamera = UICameraGO.GetComponent<Camera>();
			listScroll.transform.position = new Vector3(-80.0f, 14.0f, 0.0f);
		}

		listEle = BF2Table.shared.GetTableItemsByCategory((int)type);
		bool bInappTransactionTable = false;
		int tableIndex = -1;
		if (type == SHOP_CATEGORY_TAB_ID.COIN)
		{
			bInappTransactionTable = true;
			for (int i = 0; i < listEle.Count; i++)
			{
				if (listEle[i].UIID == 506020010u)
				{
					if (UserProfileInfo.shared.IsPaid)
					{
						tableIndex = 0;
					}
					listEle.Insert(0, listEle[i]);
					listEle.RemoveAt(i + 1);
					break;
				}
			}
		}		
		SetShop_AddItemList(listScroll, listEle, bInappTransactionTable, shopTabIndex);
		if (tableIndex > -1)
			ActiveShowSoldOut(SHOP_TAB_INDEX.BANK, tableIndex, true);
	}

	/// <summary>
	/// Setting a tab refreshes the header, the coin text and the background colour, shows only that
	/// tab's list, activates the object on its first showing (which also resets isBuyCoin), and
	/// plays the menu sound.
	/// </summary>
	public SHOP_TAB_INDEX CategoryIndex
	{
		set 
		{	
			categoryIndex = value;
			SetShopItemList();
			ActiveElementIndex(categoryIndex);

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
				InitData();
			}

			PlayMenuSound();
		}
		get 
		{	
			return categoryIndex; 
		}
	}

	/// <summary>
	/// Needs txtNewsNoticePlay, which Init_UIs_TextMeshPlay creates; Awake runs that before
	/// Init_UIs calls this method.
	/// </summary>
	public void RecvNewsNoticeString(string notice)
	{
		txtNewsNoticePlay.textMesh.SetText(notice);
	}

	private void SetBtnActiveMargin(bool blueActive, bool yellowActive)
	{
		btnTopBlockImageBlue.gameObject.SetActive(blueActive);
		btnBottomBlockImageBlue.gameObject.SetActive(blueActive);

		btnTopBlockImageYellow.gameObject.SetActive(yellowActive);
		btnBottomBlockImageYellow.gameObject.SetActive(yellowActive);
	}

	/// <summary>
	/// DestroyImmediate runs OnDestroy at once, removing the back-key and purchase handlers and the
	/// shared objects this instance created; the fields stay readable afterwards, so the exit
	/// handlers still receive isBuyCoin.
	/// </summary>
	public void OnExit()
	{
		DestroyImmediate(gameObject);
		PlayExitSound();
		if (null != exitProcess)
			exitProcess(isBuyCoin);
	}

	/// <summary>
	/// Asks for confirmation; OnAquariumOK re-enables the shop's main camera, if there is one,
	/// before loading the aquarium scene.
	/// </summary>
	void OnAquarium()
	{
		BF2Sound.PlayButtonPush();

		GUIGlobalDialog.Create_YesNo(OnAquariumOK, null).Show(405070030u);
	}

	bool OnAquariumOK()
	{
		GameObject mainCameraObj = ShopMainManager.shared.GetMainCameraObj();
		if (mainCameraObj != null)
		{
			mainCameraObj.GetComponent<Camera>().enabled = true;
		}

		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM);
		PlayMenuSound();
		return true;
	}

	/// <summary>
	/// These four tab handlers are called by name through each radio button's methodToInvoke
	/// string, so renaming them breaks the buttons silently.
	/// </summary>
	void OnItem()
	{
		CategoryIndex = SHOP_TAB_INDEX.ITEM;
		SetRadioBtnState(SHOP_TAB_INDEX.ITEM, true);
	}

	void OnMap()
	{
		CategoryIndex = SHOP_TAB_INDEX.MAP;
		SetRadioBtnState(SHOP_TAB_INDEX.MAP, true);
	}

	void OnMembers()
	{
		CategoryIndex = SHOP_TAB_INDEX.MEMBERS;
		SetRadioBtnState(SHOP_TAB_INDEX.MEMBERS, true);
	}

	void OnBank()
	{
		CategoryIndex = SHOP_TAB_INDEX.BANK;
		SetRadioBtnState(SHOP_TAB_INDEX.BANK, true);
	}

	public void PlayMoneySound()
	{
		if (SESoundManager.shared != null)
			SESoundManager.shared.PlayClip(enSoundType.GUI, 33);
	}

	/// <summary>
	/// The "n0" format adds group separators and no decimals; for example, 1234567 becomes
	/// "1,234,567" in a culture that groups with commas. The result fills slot 0 of the text's
	/// table string.
	/// </summary>
	public void SetMyCoin(int coin)
	{
		txtMyCoin.Text = txtMyCoin.GetTable().AppendFormat(0, coin.ToString("n0"));
	}

	private void SetShopItemList()
	{
		SetShopItemList(categoryIndex);
	}

	/// <summary>
	/// Only the four list tabs change the header title; any other tab keeps the previous title. On
	/// the Google market the usable purchase list is requested only when entering the bank tab,
	/// while on the App Store the payment observer is registered on every tab change.
	/// </summary>
	private void SetShopItemList(SHOP_TAB_INDEX currTab)
	{
		if (currTab == SHOP_TAB_INDEX.ITEM)
		{
			txtCategoryNamePlay.textMesh.SetText(BF2Table.shared.GetElement_STRING(405040010u).GetString());
		}
		else if (currTab == SHOP_TAB_INDEX.MAP)
		{
			txtCategoryNamePlay.textMesh.SetText(BF2Table.shared.GetElement_STRING(405040020u).GetString());
		}
		else if (currTab == SHOP_TAB_INDEX.MEMBERS)
		{
			txtCategoryNamePlay.textMesh.SetText(BF2Table.shared.GetElement_STRING(405040030u).GetString());
		}
		else if(currTab == SHOP_TAB_INDEX.BANK)
		{
			txtCategoryNamePlay.textMesh.SetText(BF2Table.shared.GetElement_STRING(405040040u).GetString());
		}

		SetMyCoin(UserProfileInfo.shared.GetCoin());

		SetMainShopOption();

		if (BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE)
		{
			if (currTab == SHOP_TAB_INDEX.BANK)
			{
				SEInAppPurchase.shared.getUsableList();
			}
		}
		else if(BF2Global.serviceMarket == enSERVICE_MARKET.APPSTORE)
		{
			SEInAppPurchaseAppStore.RegisterPaymentObserver();
		}
	}
	#endregion	
	#region Init_UIs
	/// <summary>
	/// Builds the screen under this transform. A "Base" node holds the two coloured panels and the
	/// exit button, a "RadioBtns" node holds the five tab buttons, and a full-screen tinted
	/// background sits behind them. Blue and yellow top and bottom strips share the same positions;
	/// SetMainShopOption shows one colour at a time. Every button calls back by method name through
	/// scriptWithMethodToInvoke.
	/// </summary>
	private void Init_UIs()
	{
		transform.position = new Vector3(0.0f, 18.0f, 0.0f);

		GameObject elementBackground = new GameObject("Base");
		elementBackground.transform.parent = transform;
		elementBackground.transform.localPosition = Vector3.zero;

		GameObject radioGroup = new GameObject("RadioBtns");
		radioGroup.transform.parent = transform;
		radioGroup.transform.localPosition = Vector3.zero;
		
		GameObject backgroundBG = new GameObject("BG");
		backgroundBG.transform.parent = transform;
		backgroundBG.layer = LayerMask.NameToLayer("GUI");
		btnBG = backgroundBG.AddComponent<UIButton>();
		btnBG.SetTextureByState_Fixed(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Dialog_UI_18") as Texture, new Vector2(0.4f, 0.4f), new Vector2(0.2f, 0.2f));
		btnBG.renderer.material.shader = Shader.Find("Sprite/Cutout");
		btnBG.SetSize(960, 640);
		btnBG.transform.localPosition = new Vector3(0.0f, -18.0f, 2.0f);
		btnBG.SetUVs(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
		btnBG.SetColor(new Color(0.0f, 0.73f, 0.84f, 1.0f));
		
		GameObject blueTopMargin = new GameObject("TopBlockImageBlue");
		blueTopMargin.transform.parent = transform;
		blueTopMargin.layer = LayerMask.NameToLayer("GUI");
		btnTopBlockImageBlue = blueTopMargin.AddComponent<UIButton>();
		btnTopBlockImageBlue.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/TopBlockImage_blue") as Texture);
		btnTopBlockImageBlue.SetSize(758.0f, 128.0f);
		btnTopBlockImageBlue.transform.localPosition = new Vector3(-67.0f, 278.0f, -4.0f);

		GameObject blueBottomMargin = new GameObject("BottomBlockImageBlue");
		blueBottomMargin.transform.parent = transform;
		blueBottomMargin.layer = LayerMask.NameToLayer("GUI");
		btnBottomBlockImageBlue = blueBottomMargin.AddComponent<UIButton>();
		btnBottomBlockImageBlue.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/BottomBlockImage_blue") as Texture);
		btnBottomBlockImageBlue.SetSize(758.0f, 159.0f);
		btnBottomBlockImageBlue.transform.localPosition = new Vector3(-67.0f, -302.0f, -4.0f);

		GameObject yellowTopMargin = new GameObject("TopBlockImageYellow");
		yellowTopMargin.transform.parent = transform;
		yellowTopMargin.layer = LayerMask.NameToLayer("GUI");
		btnTopBlockImageYellow = yellowTopMargin.AddComponent<UIButton>();
		btnTopBlockImageYellow.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/TopBlockImage_yellow") as Texture);
		btnTopBlockImageYellow.SetSize(758.0f, 128.0f);
		btnTopBlockImageYellow.transform.localPosition = new Vector3(-67.0f, 278.0f, -4.0f);
		
		GameObject yellowBottomMargin = new GameObject("BottomBlockImageYellow");
		yellowBottomMargin.transform.parent = transform;
		yellowBottomMargin.layer = LayerMask.NameToLayer("GUI");
		btnBottomBlockImageYellow = yellowBottomMargin.AddComponent<UIButton>();
		btnBottomBlockImageYellow.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/BottomBlockImage_yellow") as Texture);
		btnBottomBlockImageYellow.SetSize(758.0f, 159.0f);
		btnBottomBlockImageYellow.transform.localPosition = new Vector3(-67.0f, -302.0f, -4.0f);
		
		GameObject blueSquare = new GameObject("btnBlueImage");		
		blueSquare.transform.parent = elementBackground.transform;
		blueSquare.layer = LayerMask.NameToLayer("GUI");
		btnBlueImage = blueSquare.AddComponent<UIButton>();
		btnBlueImage.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/blue") as Texture);
		btnBlueImage.SetSize(758.0f, 560.0f);
		btnBlueImage.transform.localPosition = Vector3.zero;

		GameObject yellowSquare = new GameObject("btnYellowImage");		
		yellowSquare.transform.parent = elementBackground.transform;
		yellowSquare.layer = LayerMask.NameToLayer("GUI");
		btnYellowImage = yellowSquare.AddComponent<UIButton>();
		btnYellowImage.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/yellow") as Texture);
		btnYellowImage.SetSize(758.0f, 560.0f);
		btnYellowImage.transform.localPosition = Vector3.zero;

		GameObject btnExitGO = new GameObject("btnExit");
		btnExitGO.transform.parent = elementBackground.transform;
		btnExitGO.layer = LayerMask.NameToLayer("GUI");
		btnExit = btnExitGO.AddComponent<UIButton>();
		btnExit.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/back_btn") as Texture);
		btnExit.transform.localPosition = new Vector3(378.0f, -242.0f, 1.0f);
		btnExit.scriptWithMethodToInvoke = this;
		btnExit.methodToInvoke = "OnExit";
		btnExit.SetSize(115.0f, 86.0f);

		GameObject aquariumGO = new GameObject("Aquarium");
		aquariumGO.transform.parent = radioGroup.transform;
		aquariumGO.layer = LayerMask.NameToLayer("GUI");
		radioAquarium = aquariumGO.AddComponent<UIRadioBtn>();
		radioAquarium.SetTextureByState(UIRadioBtn.CONTROL_STATE.True, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/aqua_bar_on") as Texture);
		radioAquarium.SetTextureByState(UIRadioBtn.CONTROL_STATE.False, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/aqua_bar") as Texture);
		radioAquarium.transform.localPosition = new Vector3(370.0f, -52.0f, 1.0f);
		radioAquarium.scriptWithMethodToInvoke = this;
		radioAquarium.methodToInvoke = "OnAquarium";
		radioAquarium.SetSize(134.0f, 98.0f); 
		radioAquarium.UpdateCollider();
		radioAquarium.SetControlState(UIRadioBtn.CONTROL_STATE.False);

		GameObject bankGO = new GameObject("Bank");
		bankGO.transform.parent = radioGroup.transform;
		bankGO.layer = LayerMask.NameToLayer("GUI");
		radioBank = bankGO.AddComponent<UIRadioBtn>();
		radioBank.SetTextureByState(UIRadioBtn.CONTROL_STATE.True, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/gold_bar_on") as Texture);
		radioBank.SetTextureByState(UIRadioBtn.CONTROL_STATE.False, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/gold_bar") as Texture);
		radioBank.transform.localPosition = new Vector3(370.0f, -141.0f, 1.0f);
		radioBank.scriptWithMethodToInvoke = this;
		radioBank.methodToInvoke = "OnBank";
		radioBank.SetSize(134.0f, 98.0f); 
		radioBank.UpdateCollider();
		radioBank.SetControlState(UIRadioBtn.CONTROL_STATE.False);

		GameObject itemGO = new GameObject("Item");
		itemGO.transform.parent = radioGroup.transform;
		itemGO.layer = LayerMask.NameToLayer("GUI");
		radioItem = itemGO.AddComponent<UIRadioBtn>();
		radioItem.SetTextureByState(UIRadioBtn.CONTROL_STATE.True, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/item_bar_on") as Texture);
		radioItem.SetTextureByState(UIRadioBtn.CONTROL_STATE.False, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/item_bar") as Texture);
		radioItem.transform.localPosition = new Vector3(370.0f, 218.0f, 1.0f);
		radioItem.scriptWithMethodToInvoke = this;
		radioItem.methodToInvoke = "OnItem";
		radioItem.SetSize(134.0f, 98.0f); 
		radioItem.UpdateCollider();
		radioItem.SetControlState(UIRadioBtn.CONTROL_STATE.False);
		
		GameObject mapGO = new GameObject("MapGO");
		mapGO.transform.parent = radioGroup.transform;
		mapGO.layer = LayerMask.NameToLayer("GUI");
		radioMap = mapGO.AddComponent<UIRadioBtn>();
		radioMap.SetTextureByState(UIRadioBtn.CONTROL_STATE.True, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/scroll_bar_on") as Texture);
		radioMap.SetTextureByState(UIRadioBtn.CONTROL_STATE.False, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/scroll_bar") as Texture);        
		radioMap.transform.localPosition = new Vector3(370.0f, 127.0f, 1.0f);
		radioMap.scriptWithMethodToInvoke = this;
		radioMap.methodToInvoke = "OnMap";
		radioMap.SetSize(134.0f, 98.0f);
		radioMap.UpdateCollider();
		radioMap.SetControlState(UIRadioBtn.CONTROL_STATE.False);

		GameObject membersGO = new GameObject("Members");
		membersGO.transform.parent = radioGroup.transform;
		membersGO.layer = LayerMask.NameToLayer("GUI");
		radioMembers = membersGO.AddComponent<UIRadioBtn>();
		radioMembers.SetTextureByState(UIRadioBtn.CONTROL_STATE.True, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/character_bar_on") as Texture);
		radioMembers.SetTextureByState(UIRadioBtn.CONTROL_STATE.False, Resources.Load("data/EZGUI_IMAGE/SHOP_MAIN/character_bar") as Texture);
		radioMembers.transform.localPosition = new Vector3(370.0f, 38.0f, 1.0f);
		radioMembers.scriptWithMethodToInvoke = this;
		radioMembers.methodToInvoke = "OnMembers";
		radioMembers.SetSize(134.0f, 98.0f);
		radioMembers.UpdateCollider();
		radioMembers.SetControlState(UIRadioBtn.CONTROL_STATE.False);

		// The panels are shifted left by half a tab button's width: 134 gives -67, the same x as
		// the strips.
		float width = radioAquarium.width;
		float height = radioAquarium.height;
		btnBlueImage.transform.localPosition = new Vector3(-width * 0.5f, 0.0f, 0.0f);
		btnYellowImage.transform.localPosition = new Vector3(-width * 0.5f, 0.0f, 0.0f);
		
		// A right anchor and right alignment make larger amounts grow to the left from x = 436.
		txtMyCoin = SETextMesh_EZ.CreateTextMesh_EZ();
		txtMyCoin.transform.parent = transform;
		txtMyCoin.SetTable(405040070);
		txtMyCoin.gameObject.layer = LayerMask.NameToLayer("GUI");
		txtMyCoin.gameObject.name = "txtMyCoin";
		txtMyCoin.transform.localPosition = new Vector3(436.0f, -316.0f, -5.0f);
		txtMyCoin.SetAnchor(TextAnchor.MiddleRight);
		txtMyCoin.SetAlignment(TextAlignment.Right);

		BF2TableElementString elemNews = BF2Table.shared.GetElement_STRING(405020010u);
		if (elemNews != null)
		{
			RecvNewsNoticeString(elemNews.GetString());
		}
	}

	/// <summary>
	/// Attaches to PlayObjectRootGUI.shared when one exists at Awake time, otherwise to the current
	/// GUI from BF2Global. Awake runs before a factory's CheckUIManager_UICamera_RootGUI call, so a
	/// root GUI created there is not yet available here.
	/// </summary>
	private void Init_UIs_TextMeshPlay()
	{
		if (PlayObjectRootGUI.shared != null)
			txtRootObjectPanel = PlayObjectPanel.CreatePanel(PlayObjectRootGUI.shared, "txtRootObjectPanel");
		else
			txtRootObjectPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum(), "txtRootObjectPanel");

		txtCategoryNamePlay = SETextMesh_Play.CreateTextMeshPlay(txtRootObjectPanel, 405040010u);
		txtCategoryNamePlay.SetPosition(-416.0f, -280.0f);

		txtNewsPlay = SETextMesh_Play.CreateTextMeshPlay(txtRootObjectPanel, 405040080u);
		txtNewsPlay.SetPosition(-424.0f, 284.0f);

		txtNewsNoticePlay = SETextMesh_Play.CreateTextMeshPlay(txtRootObjectPanel, 405020010u);
		txtNewsNoticePlay.SetPosition(-336.0f, 290.0f);

		txtRootObjectPanel.UpdateAnimationRecursively();
	}
	#endregion
	
	/// <summary>
	/// Packs the visible tab buttons into the topmost slots while keeping the order Item, Map,
	/// Members, Aquarium, Bank. count starts at the number of visible buttons minus one and is
	/// handed out from the bottom up: with only Map and Bank visible, count is 1, so Bank takes
	/// slot 1 (y 127) and Map takes slot 0 (y 218). With none visible, nothing is assigned.
	/// </summary>
	private void AdjustRadioButtonPosition()
	{
		Vector3[] position = 
		{
			new Vector3(370.0f, 218.0f, 1.0f),	//Item
			new Vector3(370.0f, 127.0f, 1.0f),	//map
			new Vector3(370.0f, 38.0f, 1.0f),	//members
			new Vector3(370.0f, -52.0f, 1.0f),	//aquarium
			new Vector3(370.0f, -141.0f, 1.0f),	//bank
		};

		int count = -1;
		if (radioItem.gameObject.activeSelf)
			count++;
		if (radioMap.gameObject.activeSelf)
			count++;
		if (radioMembers.gameObject.activeSelf)
			count++;
		if (radioAquarium.gameObject.activeSelf)
			count++;
		if (radioBank.gameObject.activeSelf)
			count++;

		if(radioBank.gameObject.activeSelf)
			radioBank.transform.localPosition = position[count--];
		if (radioAquarium.gameObject.activeSelf)
			radioAquarium.transform.localPosition = position[count--];
		if (radioMembers.gameObject.activeSelf)
			radioMembers.transform.localPosition = position[count--];
		if (radioMap.gameObject.activeSelf)
			radioMap.transform.localPosition = position[count--];
		if (radioItem.gameObject.activeSelf)
			radioItem.transform.localPosition = position[count--];
	}
	
	/// <summary>
	/// The overlay is shown with white and hidden with fully transparent Color.clear; its
	/// GameObject stays active.
	/// </summary>
	public void ActiveShowSoldOut(UIButton btn, bool active)
	{
		Color setColor = Color.white;
		if (!active)
		{
			setColor = Color.clear;
		}

		btn.SetColor(setColor);
	}

	/// <summary>
	/// Looks up the "SoldOutImage" child of one row of a tab's list; AQUARIUM and NONE return
	/// without doing anything, and index must be a valid row of that list.
	/// </summary>
	public void ActiveShowSoldOut(SHOP_TAB_INDEX tab, int index, bool active)
	{
		Color setColor = Color.white;
		if (!active)
		{
			setColor = Color.clear;
		}

		UIScrollList currList = null;

		if (tab == SHOP_TAB_INDEX.ITEM)
		{
			currList = scrollShopEleItems;
		}
		else if (tab == SHOP_TAB_INDEX.MAP)
		{
			currList = scrollShopEleMaps;
		}
		else if (tab == SHOP_TAB_INDEX.MEMBERS)
		{
			currList = scrollShopEleMembers;
		}
		else if (tab == SHOP_TAB_INDEX.BANK)
		{
			currList = scrollShopEleBank;
		}
		else
		{
			return;
		}

		IUIListObject scrollItem = currList.GetItem(index);
		UIButton soldOutButton = scrollItem.transform.FindChild("SoldOutImage").GetComponent<UIButton>();
		soldOutButton.SetColor(setColor);
	}

	/// <summary>
	/// Same as the single-row overload, applied to every row in the tab's list.
	/// </summary>
	public void ActiveShowSoldOuts(SHOP_TAB_INDEX tab, bool active)
	{
		Color setColor = Color.white;
		if (!active)
		{
			setColor = Color.clear;
		}

		UIScrollList currList = null;
		IUIListObject scrollItem = null;
		UIButton soldOutButton = null;

		if (tab == SHOP_TAB_INDEX.ITEM)
		{
			currList = scrollShopEleItems;
		}
		else if (tab == SHOP_TAB_INDEX.MAP)
		{
			currList = scrollShopEleMaps;
		}
		else if (tab == SHOP_TAB_INDEX.MEMBERS)
		{
			currList = scrollShopEleMembers;
		}
		else if (tab == SHOP_TAB_INDEX.BANK)
		{
			currList = scrollShopEleBank;
		}
		else
		{
			return;
		}

		for (int i = 0; i < currList.Count; ++i)
		{
			scrollItem = currList.GetItem(i);
			soldOutButton = scrollItem.transform.FindChild("SoldOutImage").GetComponent<UIButton>();
			soldOutButton.SetColor(setColor);
		}
	}

	/// <summary>
	/// Turns every tab button off, then turns on the one mapped to index and plays the menu sound;
	/// index must be a key of DicMainShopBtns.
	/// </summary>
	private void SetRadioBtnState(SHOP_TAB_INDEX index, bool bTrue)
	{
		foreach (KeyValuePair<SHOP_TAB_INDEX, UIRadioBtn> item in DicMainShopBtns)
		{
			item.Value.SetControlState(UIRadioBtn.CONTROL_STATE.False);
			if (item.Value == DicMainShopBtns[index])
			{
				item.Value.SetControlState(UIRadioBtn.CONTROL_STATE.True);
				PlayMenuSound();
			}
		}
	}

	/// <summary>
	/// Must run after Init_UIs, because it stores the radio button references that Init_UIs
	/// creates; Clear lets it run again without Add throwing on duplicate keys.
	/// </summary>
	private void InitMainShopDictionary()
	{
		DicMainShopBtns.Clear();
		DicMainShopBtns.Add(SHOP_TAB_INDEX.ITEM, radioItem);
		DicMainShopBtns.Add(SHOP_TAB_INDEX.MAP, radioMap);
		DicMainShopBtns.Add(SHOP_TAB_INDEX.MEMBERS, radioMembers);
		DicMainShopBtns.Add(SHOP_TAB_INDEX.AQUARIUM, radioAquarium);
		DicMainShopBtns.Add(SHOP_TAB_INDEX.BANK, radioBank);

		DicItemTypeTabIndex.Clear();
		DicItemTypeTabIndex.Add(SHOP_CATEGORY_TAB_ID.CHARACTER, SHOP_TAB_INDEX.MEMBERS);
		DicItemTypeTabIndex.Add(SHOP_CATEGORY_TAB_ID.MAP, SHOP_TAB_INDEX.MAP);
		DicItemTypeTabIndex.Add(SHOP_CATEGORY_TAB_ID.EQUIP, SHOP_TAB_INDEX.ITEM);
		DicItemTypeTabIndex.Add(SHOP_CATEGORY_TAB_ID.COIN, SHOP_TAB_INDEX.BANK);
	}
	
	/// <summary>
	/// The bank tab uses the yellow panel and strips and every other tab uses the blue ones, so
	/// exactly one set is visible.
	/// </summary>
	private void SetMainShopOption()
	{
		if (DicMainShopBtns.ContainsKey(categoryIndex))
			DicMainShopBtns[categoryIndex].SetControlState(UIRadioBtn.CONTROL_STATE.True);

		if (categoryIndex == SHOP_TAB_INDEX.BANK)
		{
			btnBlueImage.gameObject.SetActive(false);
			btnTopBlockImageBlue.gameObject.SetActive(false);
			btnBottomBlockImageBlue.gameObject.SetActive(false);
			btnYellowImage.gameObject.SetActive(true);
			btnTopBlockImageYellow.gameObject.SetActive(true);
			btnBottomBlockImageYellow.gameObject.SetActive(true);
		}
		else
		{
			btnBlueImage.gameObject.SetActive(true);
			btnTopBlockImageBlue.gameObject.SetActive(true);
			btnBottomBlockImageBlue.gameObject.SetActive(true);
			btnYellowImage.gameObject.SetActive(false);
			btnTopBlockImageYellow.gameObject.SetActive(false);
			btnBottomBlockImageYellow.gameObject.SetActive(false);
		}
	}

	private void InActiveMainShop()
	{
		ShopMainManager.shared.SetActiveMainShop(false);
	}

	private void ActiveMainShop()
	{
		ShopMainManager.shared.SetActiveMainShop(true);
	}

	#region Unity Funcs
	/// <summary>
	/// Logs the item list's scroll position when F11 is released.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.F11))
		{
			Debug.Log(scrollShopEleItems.ScrollPosition.ToString());
		}
	}
	
	/// <summary>
	/// The order matters: the text panel comes before Init_UIs, which writes into it, and Init_UIs
	/// comes before InitMainShopDictionary, which stores its buttons. The back key is registered
	/// under 501, the same value OnDestroy passes when removing it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		shared = this;

		UserInAppPurchaseInfo.shared.AddDelegatePurchaseComplete(InAppPurchaseCompleteDelegate);

		Init_UIs_TextMeshPlay();
		Init_UIs();
		InitMainShopDictionary();
		InitProcessBuyItems();
		InitData();

		InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 501);
	}
	
	/// <summary>
	/// Makes the back key behave like the exit button.
	/// </summary>
	bool BackPressed()
	{
		OnExit();
		return true;
	}

	/// <summary>
	/// Keeps the x and y set in Init_UIs and moves the object to z = 20.
	/// </summary>
	void Start()
	{
		transform.position = new Vector3(0.0f, 18.0f, 20.0f);
	}
	
	/// <summary>
	/// A nickname-check reply is acted on only while a request is pending. With retCode 0, param1
	/// says whether the name can receive and param2 whether the receiver is master; a receivable
	/// name buys the selected item with no coupon, except that item 506020010 for a master shows a
	/// notice instead. A name that cannot receive asks whether to enter another name. Any other
	/// retCode shows an error.
	/// </summary>
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);

		switch (code)
		{
			case NOTIFY_EVENT_CODE.CHECK_NICKNAME:
				if (bWaitingResponse == false)
					break;
				bWaitingResponse = true;

				if (retCode == 0)
				{
					bool bCanChangeNickname = (bool)param1;
					bool bIsMaster = (bool)param2;

					if (bCanChangeNickname)
					{
						if (currentMainShopItem.UIID == 506020010 && bIsMaster == true)
						{
							GUIGlobalDialog.Create_Confirm(null).Show(401060330u);
						}
						else
						{
							BuyMainShopItem(false, 0);
						}

					}
					else
					{
						GUIGlobalDialog.Create_YesNo(GiftMainShopItemOK, null).Show(401060320u);
					}
				}
				else
				{
					GUIGlobalDialog.Create_Confirm(null).Show(401060290u);
				}
				break;
			// An error is shown only when the pending request was the nickname check; delegate
			// equality compares target and method, so a newly built delegate matches. The waiting
			// flag is cleared either way.
			case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
				if (bWaitingResponse == true && delegateSendPacket_Called == new DoSendPacketDelegate(requestSend_NicknameCheck))
					GUIGlobalDialog.Create_Confirm(null).Show(401060290u);
				bWaitingResponse = false;
				break;
		}
	}

	/// <summary>
	/// Undoes what Awake registered and destroys the text panel, plus only those shared objects the
	/// flags mark as created by this instance.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		InputControl.shared.DEL_DelegateMethod_BackPressed(501);

		if (null != txtRootObjectPanel)
			txtRootObjectPanel.Destroy();

		if (null != UserInAppPurchaseInfo.shared)
			UserInAppPurchaseInfo.shared.RemoveDelegatePurchaseComplete(InAppPurchaseCompleteDelegate);
		// 따로 사용하는 오브젝트 지워주기.
		if (!bIsUICamera)
			DestroyImmediate(UICameraGO);

		if (!bIsPlayObjectRootGUI)
			PlayObjectRootGUI.shared.Destroy();

		if (!bIsSEUIManager)
			DestroyImmediate(UIManagerGO);

		shared = null;
	}
	
	/// <summary>
	/// Empties every built scroll list and row list; lists never built are skipped.
	/// </summary>
	private void ClearScrollListTable()
	{
		if (null != scrollShopEleItems)
			scrollShopEleItems.ClearList(true);
		if (null != scrollShopEleMaps)
			scrollShopEleMaps.ClearList(true);
		if (null != scrollShopEleMembers)
			scrollShopEleMembers.ClearList(true);
		if (null != scrollShopEleBank)
			scrollShopEleBank.ClearList(true);
		
		if (null != listEleMembers)
			listEleMembers.Clear();
		if (null != listEleMaps)
			listEleMaps.Clear();
		if (null != listEleItems)
			listEleItems.Clear();
		if (null != listEleBank)
			listEleBank.Clear();
	}

	/// <summary>
	/// Creates a vertical, non-snapping scroll list under this object with a 740 by 436 viewable
	/// area and 24 units between rows; selecting a row invokes InvokeMethod by name on this
	/// component. The list is returned through the ref parameter.
	/// </summary>
	private void AddScrollShopElementObject(string nameGO, string InvokeMethod, ref UIScrollList list)
	{
		GameObject shopScrollList = new GameObject(nameGO);
		shopScrollList.layer = LayerMask.NameToLayer("GUI");
		shopScrollList.transform.parent = transform;
		list = shopScrollList.AddComponent<UIScrollList>();
		list.scriptWithMethodToInvoke = this;
		list.methodToInvokeOnSelect = InvokeMethod;

		list.ClearList(true);

		list.orientation = UIScrollList.ORIENTATION.VERTICAL;
		list.snap = false;
		list.activateWhenAdding = false;
		list.alignment = UIScrollList.ALIGNMENT.RIGHT_BOTTOM;
		list.itemSpacing = 24.0f;	
		list.spacingAtEnds = false;
		list.dragThreshold = 30.0f;
		list.viewableArea = new Vector2(740.0f, 436.0f);
	}
	
	/// <summary>
	/// True when the player owns the character or map with this id, or owns an item whose table row
	/// is not spendable; spendable items stay buyable, and an item with no table row or no item
	/// info counts as not owned.
	/// </summary>
	private bool GetFindForeverItemSlot(uint itemID)
	{
		if (UserInventoryInfo.shared.isHasCharacter(itemID))
			return true;
		else if (UserInventoryInfo.shared.isHasMapCheck(itemID))
			return true;
		else if (UserInventoryInfo.shared.isHasItem(itemID))
		{
			BF2TableElement tableEle = BF2Table.shared.GetElement(itemID);
			if (tableEle != null && tableEle.HasItemInfo == true)
			{
				return !tableEle.ItemInfo.IsSpendAble;
			}
		}
		return false;
	}
	
	/// <summary>
	/// For each row, the equip sub type's count for this tab is raised by one, or added with 1 on
	/// first sight, so after filling the dictionary holds per-type row counts. A row prefab is then
	/// instantiated and its children positioned; name, notice, price and icon are filled only when
	/// the element has item info. Rows are added in list order, so a container's Index matches the
	/// list index used by GetBuyItemElement.
	/// </summary>
	private void SetShop_AddItemList(UIScrollList scrollItems, List<BF2TableElement> listEleItems, bool bFishCoinState, SHOP_TAB_INDEX tableSubEquipScrollIndex_Kind)
	{
		if (null == listEleItems) return;
		// 버튼들
		UIButton buyBtn = null;
		UIButton itemBG = null;
		UIButton itemIcon = null;
		UIButton discountIcon = null;
		UIButton soldOutBtn = null;
		// 텍스트를 보여줄 버튼
		SETextMesh_EZ itemKRName = null;
		SETextMesh_EZ itemKRNotice = null;
		SETextMesh_EZ itemPrice = null;

		Texture texItemIcon = null;
		Vector2 Offset = Vector2.zero;
		Vector2 size = Vector2.zero;
		Vector2 Image = Vector2.zero;
		
		BF2TableElement tableElement = null;
		for (int i = 0; i < listEleItems.Count; i++)
		{
			tableElement = listEleItems[i];
			if(tableEquipSubScrollIndexGroup.IsContainTableSubEquipContainer(tableSubEquipScrollIndex_Kind,tableElement.GetEquipSub()))
			{
				Dictionary<enTABLE_EQUIP_SUB,int> dicInner = tableEquipSubScrollIndexGroup.GetTableEquipSubTab(tableSubEquipScrollIndex_Kind);
				dicInner[tableElement.GetEquipSub()]++;
			}
			else
			{
				Dictionary<enTABLE_EQUIP_SUB,int> dicInner = tableEquipSubScrollIndexGroup.GetTableEquipSubTab(tableSubEquipScrollIndex_Kind);
				dicInner.Add(tableElement.GetEquipSub(),1);
			}
			GameObject container = Instantiate(Resources.Load("Prefabs/MainShopAllItemObject", typeof(GameObject))) as GameObject;
			
			buyBtn = container.transform.FindChild("BuyBtn").GetComponent<UIButton>();
			buyBtn.transform.localPosition = new Vector3(286.0f, 16.0f, -2.0f);
			itemBG = container.transform.FindChild("ItemBG").GetComponent<UIButton>();
			itemBG.transform.localPosition = new Vector3(12.0f, 0.0f, -1.0f);
			itemIcon = container.transform.FindChild("ItemIcon").GetComponent<UIButton>();
			itemIcon.transform.localPosition = new Vector3(-270.0f, 0.0f, -2.0f);
			itemPrice = container.transform.FindChild("ItemPrice").GetComponent<SETextMesh_EZ>();
			discountIcon = container.transform.FindChild("ItemPriceImage").GetComponent<UIButton>();
			soldOutBtn = container.transform.FindChild("SoldOutImage").GetComponent<UIButton>();
			soldOutBtn.transform.localPosition = new Vector3(-280.0f, 0.0f, -3.0f);
			itemKRName = container.transform.FindChild("ItemName").GetComponent<SETextMesh_EZ>();
			itemKRName.transform.localPosition = new Vector3(-208.0f, 49.0f, -2.0f);
			itemKRNotice = container.transform.FindChild("ItemNotice").GetComponent<SETextMesh_EZ>();
			itemKRNotice.transform.localPosition = new Vector3(-208.0f, -12.0f, -2.0f);
			itemKRNotice.SetAnchor(TextAnchor.MiddleLeft);
			itemKRNotice.SetAlignment(TextAlignment.Left);

			if (tableElement.HasItemInfo == true)
			{
				itemKRName.SetTable(tableElement.ItemInfo.EleStrName);
				itemKRNotice.SetTable(tableElement.ItemInfo.EleStrExplain);

				CheckItemNoticeAppendFormat(tableElement, itemKRNotice);
				
				itemPrice.SetAnchor(TextAnchor.MiddleCenter);
				itemPrice.SetAlignment(TextAlignment.Center);
				itemPrice.transform.localPosition = new Vector3(284.0f, -46.0f, -2.0f);

				// Fish-coin rows show the store's price string for the UIID on a wider background;
				// other rows show the coin price with a gold icon.
				if (bFishCoinState)
				{
					itemPrice.SetTable(405040060);
					string price = UserInAppPurchaseInfo.shared.GetPrice(tableElement.UIID);
					itemPrice.SetAppendFormatInTable(0, price);
					itemBG.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/white_1") as Texture);
					itemBG.SetSize(701.0f, 125.0f);
				}
				else
				{
					itemPrice.SetTable(405040050); // 가격
					itemPrice.SetAppendFormatInTable(0, tableElement.ItemInfo.BuyPrice.ToString("n0"));
					itemBG.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/white_0") as Texture);
					itemBG.SetSize(700.0f, 125.0f);
					discountIcon.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/gold") as Texture);
					discountIcon.SetSize(21.0f, 19.0f);
					// Places the gold icon left of the centred price text; for example, a maxWidth
					// of 100 gives x = 284 - 50 - 20 = 214.
					discountIcon.transform.localPosition = new Vector3(284.0f - (itemPrice.maxWidth / 2) - 20.0f, -46.0f, -2.0f);
				}

				texItemIcon = new Texture();
				GetResourceFileTexture(ref texItemIcon, tableElement.ItemInfo.IconPath, tableElement.ItemInfo.IconIndex, ref Offset, ref size, ref Image);
				itemIcon.SetUVs(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
				itemIcon.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, texItemIcon, Offset, size);										
				itemIcon.SetSize(Image.x, Image.y);
			}
			    
			buyBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/buy_btn") as Texture);
			buyBtn.SetTextureByState(UIButton.CONTROL_STATE.DISABLED, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/buy_btn2") as Texture);
			buyBtn.SetSize(84.0f, 83.0f);
			soldOutBtn.SetTextureByState(UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/SHOP_MAIN/soldout") as Texture); 
			soldOutBtn.SetSize(149.0f, 122.0f);
			// 해당하는 슬롯에 대하여 조건 비교
			ActiveShowSoldOut(soldOutBtn, GetFindForeverItemSlot(tableElement.UIID));

			//5번쨰 로커는 구입 못하게 
			if(tableElement.UIID == 509000020u)
			{
				if(UserInventoryInfo.shared.GetCurrentTabCount()==4)
				{
					ActiveShowSoldOut(soldOutBtn, true);
				}
			}
			
			scrollItems.AddItem(container);
			
		}
	}
	
	/// <summary>
	/// Only fishing-line rows fill their notice slots, starting at slot 0, with BreakPointCount and
	/// BreakPointRecover; such rows must be BF2TableElementEquip, because the as-cast otherwise
	/// yields null.
	/// </summary>
	private void CheckItemNoticeAppendFormat(BF2TableElement tableElement ,SETextMesh_EZ notice)
	{
		enTABLE_EQUIP_SUB currType = tableElement.GetEquipSub();

		switch (currType)
		{
			case enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE:

				notice.SetAppendFormatInTable(0,(tableElement as BF2TableElementEquip).BreakPointCount,
				(tableElement as BF2TableElementEquip).BreakPointRecover);

				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Looks up the named sprite sheet in sprite set 0 and copies the sprite's UV offset and size,
	/// its original pixel size and its texture page; when the sheet is not found, every ref
	/// argument is left as it was.
	/// </summary>
	private void GetResourceFileTexture(ref Texture tex, string resName, int index, ref Vector2 offset, ref Vector2 size, ref Vector2 Image)
	{
		SPRITE_DATA.SpriteData sprData = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, resName));
		if (sprData != null)
		{
			SPRITE_DATA.SpriteInfo spriteInfo = sprData.GetSpriteInfo(index);
			offset.Set(spriteInfo.textureX_U, spriteInfo.textureY_V);
			size.Set(spriteInfo.textureWidth_U, spriteInfo.textureHeight_V);
			Image.Set(spriteInfo.originWidth, spriteInfo.originHeight);

			tex = sprData.GetTexture(spriteInfo.currentSprByTextureIdx);
		}
	}

	/// <summary>
	/// On success, the spent price is recorded and saved, and the slot is marked sold out when the
	/// item is not spendable or is a LOCAL_MAP; bank rows are left unchanged. Item 509000020 is
	/// also marked once the tab count reaches 4. Any other result shows an error dialog.
	/// </summary>
	private void BuyGoods_Result_FromServer(enPACKET_HANDLER_BUY_GOODS_RESULT result, object param1)
	{
		if (result == enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS)
		{
			UserUseCoinDataInfo.shared.SetUseCoinResult(requestBuy_BuyPrice);
			UserUseCoinDataInfo.shared.SaveToLocal();
			UserInventoryInfo.shared.CheckInventoryLastGainItemFoodUser(currentMainShopItem.UIID);
			if (CategoryIndex == SHOP_TAB_INDEX.BANK)
			{
				//soldout이 마지막에 사라지는 경우 방지
			}
			else
			{
				if (currentMainShopItem.ItemInfo.IsSpendAble == false ||
					currentMainShopItem.GetEquipSub() == enTABLE_EQUIP_SUB.LOCAL_MAP)
					ActiveShowSoldOut(currentShopTabIndex, currentShopSlotIndex, true);
			}

			//5번쨰 로커는 구입 못하게 
			if(currentMainShopItem.UIID == 509000020u)
			{
				if(UserInventoryInfo.shared.GetCurrentTabCount()==4)
				{
					ActiveShowSoldOut(currentShopTabIndex, currentShopSlotIndex, true);
				}
			}

		}
		else
		{
			GUIGlobalDialog.Create_Confirm(null).Show(401060290u);
		}
	}

	/// <summary>
	/// A positive priceResult is the coupon-discounted price from the discount dialog; 0 means the
	/// table's BuyPrice. For example, with a BuyPrice of 1000 and a coupon result of 800, the
	/// balance must be at least 800 and 800 is recorded. Too few coins brings up the offer to open
	/// the bank tab. Returning true only means the request was sent, and the outcome arrives in
	/// BuyGoods_Result_FromServer.
	/// </summary>
	private bool ProcessBuyGoods(BF2TableElement tableEle, bool bUseCoupon, int priceResult)
	{
		if (priceResult > 0)
		{
			if (UserProfileInfo.shared.GetCoin() < priceResult)
			{
				GUIGlobalDialog.Create_YesNo(BuyCoinMessageOK, null).Show(404070040u);
				return false;
			}

			requestBuy_BuyPrice = priceResult;
			PacketHandler_BuyGoods.BuyGoods(tableEle.ItemInfo.GoodsCode, bUseCoupon, BuyGoods_Result_FromServer);
		}
		else
		{
			if (!tableEle.HasItemInfo)
				return false;

			if (UserProfileInfo.shared.GetCoin() < tableEle.ItemInfo.BuyPrice)
			{
				GUIGlobalDialog.Create_YesNo(BuyCoinMessageOK, null).Show(404070040u);
				return false;
			}
			
			requestBuy_BuyPrice = tableEle.ItemInfo.BuyPrice;
			PacketHandler_BuyGoods.BuyGoods(tableEle.ItemInfo.GoodsCode, bUseCoupon, BuyGoods_Result_FromServer);
		}

		return true;
	}

	/// <summary>
	/// Bank rows go to the in-app store and the other three tabs to the coin purchase request; Add
	/// throws if this runs twice on the same instance.
	/// </summary>
	private void InitProcessBuyItems()
	{
		DicProcessBuyItems.Add(SHOP_TAB_INDEX.ITEM, ProcessBuyGoods);
		DicProcessBuyItems.Add(SHOP_TAB_INDEX.MAP, ProcessBuyGoods);
		DicProcessBuyItems.Add(SHOP_TAB_INDEX.MEMBERS, ProcessBuyGoods);
		DicProcessBuyItems.Add(SHOP_TAB_INDEX.BANK, ProcessBuyBankItem);
	}

	private void InitData()
	{
		isBuyCoin = false;
	}
	
	/// <summary>
	/// Only item 509000020 does anything here: it buys a tab directly and refreshes the coin
	/// display on success, while a full inventory or too few coins shows a dialog and returns
	/// false. Any other id returns true with no action.
	/// </summary>
	private bool ProcessETCItem(BF2TableElement tableEle)
	{
		if (tableEle.UIID == 509000020u)
		{
			BUY_ITEM_RESULT result = UserInventoryInfo.shared.BuyTab();
			if (result == BUY_ITEM_RESULT.SUCCESS)
			{
				RefreshCategoryMoney();
			}
			else if (result == BUY_ITEM_RESULT.INVEN_FULL)
			{
				GUIGlobalDialog.Create_Confirm(null).Show(401070050u);
				return false;
			}
			else if (result == BUY_ITEM_RESULT.NOT_COIN)
			{
				GUIGlobalDialog.Create_YesNo(BuyCoinMessageOK, null).Show(404070040u);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Checks the purchase without buying anything. The food slot comes from the UIID's tens digit
	/// minus one (UIID 130 gives 13 % 10 - 1 = 2), and a stack may not pass 999: holding 995 and
	/// buying 10 is refused.
	/// </summary>
	private bool ProcessBuyFoodFish(BF2TableElement tableEle)
	{
		if (UserProfileInfo.shared.GetCoin() < tableEle.ItemInfo.BuyPrice)
		{
			BuyCoinMessage();
			return false;
		}

		AquariumData aquariumData = UserAquariumInfo.MyShared().GetAquariumData();
		int itemNum = (int)(tableEle.UIID / 10) % 10 - 1;

		if (aquariumData.GetFishFoodInfoByIndex(itemNum).count + tableEle.ItemInfo.Count > 999)
		{
			GUIGlobalDialog.Create_Confirm(null).Show(404060120u);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Handles three characters; any other UIID, and any failed purchase, returns false and shows
	/// the offer to buy coins.
	/// </summary>
	private bool ProcessBuyMembersItem(BF2TableElement tableEle)
	{
		bool bBuy = false;
		
		if (tableEle.UIID == UserInventoryItemID.CHAR_ARIEL)
			bBuy = UserInventoryInfo.shared.BuyCharacter(enANGLER.ARIEL);
		else if (tableEle.UIID == UserInventoryItemID.CHAR_JOE)
			bBuy = UserInventoryInfo.shared.BuyCharacter(enANGLER.JOE);
		else if (tableEle.UIID == UserInventoryItemID.CHAR_BRENDAN)
			bBuy = UserInventoryInfo.shared.BuyCharacter(enANGLER.BRANDEN);
			
		if (bBuy)
		{
			RefreshCategoryMoney();
			if (tableEle.ItemInfo != null)
			{
				string content = BF2Table.shared.GetElement_STRING(405060040u).AppendFormat(0, tableEle.ItemInfo.EleStrName.GetString());
				GUIGlobalDialog.Create_Confirm(null).Show(405060040u, content);
			}
		}
		else
		{
			BuyCoinMessage();
		}

		return bBuy;
	}

	/// <summary>
	/// Any non-null purchased item marks this visit as having bought coins for the exit handlers.
	/// </summary>
	public void InAppPurchaseCompleteDelegate(BF2TableElementEquip tableIapItem)
	{
		if (tableIapItem != null)
		{
			isBuyCoin = true;
		}
	}

	/// <summary>
	/// Starts the store purchase for the table id converted to a store id; the coupon flag and
	/// price are ignored, and true is returned before the store answers.
	/// </summary>
	private bool ProcessBuyBankItem(BF2TableElement tableEle, bool bTemp, int priceResult)
	{
		string purchaseItem = UserInAppPurchaseInfo.ConvertTableIDToIapID(tableEle.UIID);
		SEInAppPurchase.shared.purchaseItem(purchaseItem);
		return true;
	}

	/// <summary>
	/// Confirming the dialog buys a tab and offers the coin shop if the player has too few coins.
	/// </summary>
	private void BuyTabMessage()
	{
		GUIGlobalDialog.Create_YesNo(BuyTabProcess, null).Show(401070050u);
	}

	private bool BuyTabProcess()
	{
		if (UserInventoryInfo.shared.BuyTab() == BUY_ITEM_RESULT.NOT_COIN)
			BuyCoinMessage();

		return true;
	}

	private void BuyCoinMessage()
	{
		GUIGlobalDialog.Create_YesNo(BuyCoinMessageOK, null).Show(404070040u);
	}
	
	/// <summary>
	/// Switching to the bank tab goes through the CategoryIndex setter, so the list, header and
	/// background all follow.
	/// </summary>
	private bool BuyCoinMessageOK()
	{
		CategoryIndex = SHOP_TAB_INDEX.BANK;
		return true;
	}
	#endregion

	#region Radio Buttons
	public void ActiveElementIndex()
	{
		ActiveElementIndex(categoryIndex);
	}

	/// <summary>
	/// Hides all four lists and turns off their tab buttons, then shows the chosen tab's list and
	/// turns on its button; the aquarium button is left alone, and an unbuilt list or a non-list
	/// tab leaves nothing shown.
	/// </summary>
	public void ActiveElementIndex(SHOP_TAB_INDEX tab)
	{
		UIScrollList currScroll = null;
		UIRadioBtn currRadio = null;

		if (tab == SHOP_TAB_INDEX.ITEM)
		{
			currScroll = scrollShopEleItems;
			currRadio = radioItem;
		}
		else if (tab == SHOP_TAB_INDEX.MAP)
		{
			currScroll = scrollShopEleMaps;
			currRadio = radioMap;
		}
		else if (tab == SHOP_TAB_INDEX.MEMBERS)
		{
			currScroll = scrollShopEleMembers;
			currRadio = radioMembers;
		}
		else if (tab == SHOP_TAB_INDEX.BANK)
		{
			currScroll = scrollShopEleBank;
			currRadio = radioBank;
		}

		// All InActive
		if (scrollShopEleItems != null)
			scrollShopEleItems.gameObject.SetActive(false);
		if (scrollShopEleMaps != null)
			scrollShopEleMaps.gameObject.SetActive(false);
		if (scrollShopEleMembers != null)
			scrollShopEleMembers.gameObject.SetActive(false);
		if (scrollShopEleBank != null)
			scrollShopEleBank.gameObject.SetActive(false);

		radioItem.SetControlState(UIRadioBtn.CONTROL_STATE.False);
		radioMap.SetControlState(UIRadioBtn.CONTROL_STATE.False);
		radioMembers.SetControlState(UIRadioBtn.CONTROL_STATE.False);
		radioBank.SetControlState(UIRadioBtn.CONTROL_STATE.False);
		
		if (currScroll != null)
		{
			currScroll.gameObject.SetActive(true);
			currRadio.SetControlState(UIRadioBtn.CONTROL_STATE.True);
		}
	}

	/// <summary>
	/// Toggles both the tab button and its list, if the list has been built; the aquarium tab has
	/// only a button.
	/// </summary>
	private void ActiveElement(SHOP_TAB_INDEX tab, bool active)
	{
		if(tab == SHOP_TAB_INDEX.ITEM)
		{
			ActiveElementItems(active);
		}
		else if(tab == SHOP_TAB_INDEX.MAP)
		{
			ActiveElementMaps(active);
		}
		else if(tab == SHOP_TAB_INDEX.MEMBERS)
		{
			ActiveElementMembers(active);
		}
		else if(tab == SHOP_TAB_INDEX.BANK)
		{
			ActiveElementBank(active);
		}
		else if(tab == SHOP_TAB_INDEX.AQUARIUM)
		{
			ActiveElementAquarium(active);
		}
	}
	
	private void ActiveElementItems(bool active)
	{
		if(scrollShopEleItems != null)
			scrollShopEleItems.gameObject.SetActive(active);
		radioItem.gameObject.SetActive(active);
	}

	private void ActiveElementMaps(bool active)
	{
		if(scrollShopEleMaps != null)
			scrollShopEleMaps.gameObject.SetActive(active);
		radioMap.gameObject.SetActive(active);
	}

	private void ActiveElementMembers(bool active)
	{
		if(scrollShopEleMembers != null)
			scrollShopEleMembers.gameObject.SetActive(active);
		radioMembers.gameObject.SetActive(active);
	}

	private void ActiveElementBank(bool active)
	{
		if(scrollShopEleBank != null)
			scrollShopEleBank.gameObject.SetActive(active);
		radioBank.gameObject.SetActive(active);
	}

	private void ActiveElementAquarium(bool active)
	{
		radioAquarium.gameObject.SetActive(active);
	}
	#endregion

	// 버튼 이벤트 처리
	#region 버튼 이벤트
	// 스크롤 리스트 버튼 핸들링
	private void OnClickShopEleItems()
	{
		ClickedBuyItem(scrollShopEleItems, SHOP_TAB_INDEX.ITEM);
	}

	private void OnClickShopEleMaps()
	{
		ClickedBuyItem(scrollShopEleMaps, SHOP_TAB_INDEX.MAP);
	}

	private void OnClickShopEleMembers()
	{
		ClickedBuyItem(scrollShopEleMembers, SHOP_TAB_INDEX.MEMBERS);
	}
	
	private void OnClickShopEleBank()
	{
		ClickedBuyItem(scrollShopEleBank, SHOP_TAB_INDEX.BANK);
	}

	/// <summary>
	/// The clicked control is a child of a row, and its parent's UIListItemContainer gives the row
	/// index. Only a control named "BuyBtn" starts a purchase, so clicks on other parts of the row
	/// are ignored; the prefab must keep BuyBtn as a direct child of the container.
	/// </summary>
	private void ClickedBuyItem(UIScrollList list, SHOP_TAB_INDEX tab)
	{
		IUIObject currObj = list.LastClickedControl;
		int index = currObj.transform.parent.GetComponent<UIListItemContainer>().Index;
		if (currObj.name == "BuyBtn")
		{
			BF2TableElement tableData = GetBuyItemElement(tab, index);
			currentShopTabIndex = tab;
			currentShopSlotIndex = index;
			currentMainShopItem = tableData;
			BuyMainShopItemMessage(currentShopTabIndex == SHOP_TAB_INDEX.BANK);

			PlayMenuSound();
		}
	}
	
	/// <summary>
	/// Returns null for a tab that has no list.
	/// </summary>
	private BF2TableElement GetBuyItemElement(SHOP_TAB_INDEX tab, int index)
	{
		BF2TableElement tableEle = null;
		if (tab == SHOP_TAB_INDEX.MEMBERS)
			tableEle = listEleMembers[index];
		else if (tab == SHOP_TAB_INDEX.ITEM)
			tableEle = listEleItems[index];
		else if (tab == SHOP_TAB_INDEX.MAP)
			tableEle = listEleMaps[index];
		else if (tab == SHOP_TAB_INDEX.BANK)
			tableEle = listEleBank[index];
			
		return tableEle;
	}

	/// <summary>
	/// Checks run in this order: no element or no item info does nothing; a permanent item already
	/// owned shows a notice; a usable discount coupon, for a non-bank row, opens the coupon dialog
	/// with the base price; gift mode opens the gift dialog; otherwise the plain purchase question
	/// is shown.
	/// </summary>
	private void BuyMainShopItemMessage(bool bBuyMainShopItem_FishCoin)
	{
		if (currentMainShopItem == null || currentMainShopItem.HasItemInfo == false)
			return;
			
		if (GetFindForeverItemSlot(currentMainShopItem.UIID))
		{
			GUIGlobalDialog.Create_Confirm(null).Show(405060050u);
			return;
		}

		currentCouponHighPersentInvenItem = UserInventoryInfo.shared.GetCouponHighPersentInvenItem(true);

		if (null != currentCouponHighPersentInvenItem
			&& false == bBuyMainShopItem_FishCoin
			&& null != BF2Table.shared.GetElement_EQUIP(currentCouponHighPersentInvenItem.GetID()))
		{
			GUIGlobalDisCountCoupon.Show(currentMainShopItem.ItemInfo.BuyPrice,
				BuyMainShopItemOK_UseCoupon, BuyMainShopItemOK_NoCoupon, BuyMainShopItemNO);
		}
		else if (bGiftFriend_FishCoin)
			BuyMainShop_GiftFishCoin();
		else
		{
			BuyMainShopItemQuestion(bBuyMainShopItem_FishCoin);
		}
	}
	// 피쉬코인 선물용 = 친구 정보에서 피쉬코인 구입용
	private void BuyMainShop_GiftFishCoin()
	{
		// Confirming leads to the name check dialog for the preset receiver, and the nickname
		// check follows from there.
		GUIGlobalDialog dlg = GUIGlobalDialog.Create();
		dlg.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, GiftMainShopItemAutoOK, 401010010u);
		dlg.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, BuyMainShopItemNO, 401010020u);
		string content = BF2Table.shared.GetElement_STRING(405070010u).AppendFormat(0, currentMainShopItem.ItemInfo.EleStrName.GetString());
		dlg.Show(405070010u, content);
	}

	// 아이템 구입에 대한 공통부분
	private void BuyMainShopItemQuestion(bool buyFishCoin)
	{
		// Clears gift mode so that a later purchase is not treated as a gift.
		bGiftFriend_FishCoin = false;
		strGiftReciver = string.Empty;

		GUIGlobalDialog dlg = GUIGlobalDialog.Create();
		// For item 506020010, the Yes button is offered only while the profile is not IsPaid.
		if (currentMainShopItem.UIID == 506020010u)
		{
			if (false == UserProfileInfo.shared.IsPaid)
				dlg.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, BuyMainShopItemOK_NoCoupon, 401010010u);
		}
		else
			dlg.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, BuyMainShopItemOK_NoCoupon, 401010010u);

		// The gift button is offered only on the bank tab; it asks for a receiver's nickname.
		if (buyFishCoin)
			dlg.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, GiftMainShopItemOK, 401010150u);

		dlg.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, BuyMainShopItemNO, 401010020u);
		string content = BF2Table.shared.GetElement_STRING(405070010u).AppendFormat(0, currentMainShopItem.ItemInfo.EleStrName.GetString());
		dlg.Show(405070010u, content);
	}
	
	/// <summary>
	/// Blocks item 509000020 when the tab count is already 4, then calls the handler for the
	/// current tab; that handler's result is not used here.
	/// </summary>
	private void BuyMainShopItem(bool bUseCoupon, int priceResult)
	{
		if (currentMainShopItem == null)
			return;
		
		if (currentMainShopItem.UIID == 509000020u)
		{
			if (UserInventoryInfo.shared.GetCurrentTabCount() == 4)
			{
				GUIGlobalDialog.Create_Confirm(null).Show(405060050u);
				return;
			}
		}

		if (!currentMainShopItem.HasItemInfo)
			return;

		DicProcessBuyItems[currentShopTabIndex](currentMainShopItem, bUseCoupon, priceResult);
	}
	
	private bool BuyMainShopItemOK_NoCoupon()
	{
		BuyMainShopItem(false, 0);
		return true;
	}
	
	/// <summary>
	/// The parameter is the price after the coupon discount, passed on as priceResult.
	/// </summary>
	private bool BuyMainShopItemOK_UseCoupon(int discountApplyResultPrice)
	{
		BuyMainShopItem(true, discountApplyResultPrice);
		return true;
	}
	
	private bool GiftUserNickNameQuestion()
	{
		Request(requestSend_NicknameCheck);
		return true;
	}

	/// <summary>
	/// Stores the typed nickname as the receiver before sending the check, because
	/// requestSend_NicknameCheck reads strGiftReciver.
	/// </summary>
	private void GiftUser_NickNameInput(string strNickName)
	{
		strGiftReciver = strNickName;
		Request(requestSend_NicknameCheck);
	}
	
	#region Util를 위한 것.
	/// <summary>
	/// When connected, it marks a CHECK_NICKNAME reply as pending and sends the check for
	/// strGiftReciver; otherwise it opens a retry dialog that calls this method again, and returns
	/// false.
	/// </summary>
	private bool requestSend_NicknameCheck(bool bConnect)
	{
		if (bConnect)
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.CHECK_NICKNAME);
			BFProxyServer.shared.Server.CheckNickname(strGiftReciver);
			return true;
		}
		else
		{
			OpenRetryDialog(requestSend_NicknameCheck, null);
		}
		return false;
	}
	#endregion

	/// <summary>
	/// Asks for a receiver's nickname, and the input is passed to GiftUser_NickNameInput.
	/// </summary>
	private bool GiftMainShopItemOK()
	{
		GUIGlobalNickNameInput.TryInput(GiftUser_NickNameInput, string.Empty, enNICKNAME_INPUT_TYPE.GIFT);
		return true;
	}

	private bool GiftMainShopItemAutoOK()
	{
		GUIGlobalNameCheckDialog.Create(strGiftReciver, GiftUserNickNameQuestion, null, enNICKNAME_INPUT_TYPE.GIFT);

		return true;
	}

	/// <summary>
	/// Declining does nothing beyond returning true.
	/// </summary>
	private bool BuyMainShopItemNO()
	{	
		return true;
	}
	#endregion

	#region 공통 Utility
	public void RefreshCategoryMoney()
	{
		SetMyCoin(UserProfileInfo.shared.GetCoin());
		PlayMoneySound();
	}

	/// <summary>
	/// Deducts coins through the profile, then redraws the amount and plays the money sound.
	/// </summary>
	public void UseCoinFromCategory(int usePrice)
	{
		UserProfileInfo.shared.UseCoin(usePrice);
		RefreshCategoryMoney();
	}
	#endregion
}
