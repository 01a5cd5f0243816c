/*
 * Builds, shows and tears down the inventory screen as a single live component reached through the
 * static shared field. CreateInventory stores the angler in a static field and adds this component
 * to a new GameObject; Unity runs Awake inside AddComponent. Awake prunes some equipment, builds
 * the panel, sprites and the three sub-units from UserInventoryInfo, and registers touch and back
 * handlers with InputControl. DestroyInventory runs the exit callback and then DestroyImmediate.
 * That triggers OnDestroy, which frees the panel and units and removes the handlers under the same
 * keys used in Awake.
 */
using UnityEngine;

public class GUIInventory : MonoBehaviour {

	public static GUIInventory shared;
	public static string InvenSprFile = "CHARACTER_INVENTORY.ISP";
	/// <summary>
	/// Static because CreateInventory must set it before AddComponent, and Awake reads it inside
	/// that call to build the character unit.
	/// </summary>
	private static enANGLER myAngler = enANGLER.NONE;
	/// <summary>
	/// Set by CreateInventory only after Awake has finished, so Awake cannot see it. Invoked at
	/// most once by DestroyInventory, which then nulls it.
	/// </summary>
	private deleExitInventory deleExit = null;

	//Category UI
	private MainShopCategoryUI CategoryUI = null;
	/// <summary>
	/// Caller's extra exit handler from OnOpenCoinShopOK, kept so OnExitCategoryUI can remove it
	/// from the category UI again.
	/// </summary>
	private MainShopCategoryUI.DelegateExitProcess deleSubExitProcess = null;

	private PlayObjectPanel panel;

	private SESoundInfo soundBtn = null;
	private SESoundInfo soundEquip = null;

	public SpritePlay SprMainFrame;

	private GUIInventory_Character		inventory_Character = null;
	private GUIInventory_Tabs			inventory_Tabs		= null;
	private GUIInventory_FishCoin		inventory_FishCoin	= null;
		
	private SpritePlay sprExit = null;

	/// <summary>
	/// Countdown in seconds that FixedUpdate winds down. It is public so other code can start it,
	/// and it stays at 0 when idle.
	/// </summary>
	public float	GoToGarbage_Ani	= 0f;
	private SpritePlay	sprGoToMainShop	= null;

	/// <summary>
	/// Used only by GoToMainShop outside a stage scene, where it becomes the scene level's target
	/// main menu level.
	/// </summary>
	protected internal enMAINMENU_LEVEL initMenuLevel;

	public delegate void deleExitInventory();
	
	/// <summary>
	/// Uses the last played angler and registers no exit callback.
	/// </summary>
	public static GUIInventory CreateInventory() {
		return CreateInventory(UserProfileInfo.shared.lastPlayedAngler, null);
	}
	
	public static GUIInventory CreateInventory(enANGLER angler) {
		return CreateInventory(angler, null);
	}
	
	/// <summary>
	/// Order matters: myAngler must be written before AddComponent, because Awake runs during that
	/// call and passes it to GUIInventory_Character.
	/// </summary>
	public static GUIInventory CreateInventory(enANGLER angler, deleExitInventory deleExit_) {
		myAngler = angler;
		GameObject goRoot = new GameObject("GUIInventory");
		GUIInventory goScript = goRoot.AddComponent<GUIInventory>();
		goScript.deleExit = deleExit_;
		return goScript;
	}

	public PlayObjectPanel GetPanel() {
		return this.panel;
	}
	
	public void PlayEquipSound() {
		// Plays only while a touch is being processed and only if this clip is not already
		// playing. Equips made outside a touch are silent, and repeated equips in one touch do not
		// stack.
		if(InputControl.shared.bTouchProcessing && !SESoundManager.shared.isPlaying(soundEquip)) {
			SESoundManager.shared.PlayClip(soundEquip);
		}
	}
	
	public void PlayButtonSound() {
		SESoundManager.shared.PlayClip(soundBtn);
	}

	/// <summary>
	/// No-op when no inventory is open. The exit callback runs while shared is still valid.
	/// DestroyImmediate runs OnDestroy synchronously, so shared is null when this returns.
	/// </summary>
	public static void DestroyInventory() {

		if(shared != null) {
			if(shared.deleExit != null) {
				shared.deleExit();
				shared.deleExit = null;
			}
			DestroyImmediate(shared.gameObject);
		}
	}

	/// <summary>
	/// Each unit is checked for null, so cleanup also works if Awake stopped before creating all
	/// three units.
	/// </summary>
	private void DestroyInventoryUnits() {

		if(inventory_Character != null) {
			inventory_Character.Clear();
		}
		inventory_Character = null;

		if(inventory_Tabs != null) {
			inventory_Tabs.Clear();
		}
		inventory_Tabs = null;

		if(inventory_FishCoin != null) {
			inventory_FishCoin.Clear();
		}
		inventory_FishCoin = null;	
	}
	
	public void Show() {
		panel.gameObject.SetActive(true);
		return;
	}
	
	public void Hide() {
		panel.gameObject.SetActive(false);
		return;	
	}
	
	public void CoinRefresh() {
		inventory_FishCoin.SetRefreshCoin();
		return;
	}

	/// <summary>
	/// Opens a category UI limited to the coin tab, starting at the bank index. OnExitCategoryUI is
	/// its first exit handler and the caller's delegate is added as a second; both are removed in
	/// OnExitCategoryUI.
	/// </summary>
	public void OnOpenCoinShopOK(MainShopCategoryUI.DelegateExitProcess addExitProcess) {

		CategoryUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption(
			new MainShopCategoryUI.DelegateExitProcess(OnExitCategoryUI)
			, new SHOP_CATEGORY_TAB_ID[]{SHOP_CATEGORY_TAB_ID.COIN});

		CategoryUI.CategoryIndex = SHOP_TAB_INDEX.BANK;

		this.deleSubExitProcess = addExitProcess;
		CategoryUI.AddDelegateExitProcess(this.deleSubExitProcess);

		return;
	}
	
	#region TOUCH DELEGATE
	/// <summary>
	/// Returns true to consume the touch. Nothing is handled while the stage pause menu is showing.
	/// The exit sprite is tested before the shop button; hitting it closes the inventory at once.
	/// The shop button only opens a yes/no dialog whose yes handler is GoToMainShop. Hits are
	/// tested with the touch's left-top screen position rate against each sprite's boundary rect.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {

		if(GUIStagePause.shared != null && GUIStagePause.shared.GetbShow()) {
			return false;
		}

		SERect rect;
		sprExit.GetBoundaryRect(out rect);
		if(rect.PtInRect(touch.GetLTScreenPositionRate())) {
			PlayButtonSound();
			DestroyInventory();
			return true;
		}
		
		sprGoToMainShop.GetBoundaryRect(out rect);
		if(rect.PtInRect(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			// yes,no dialog;
			GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(GoToMainShop), null).Show(405070060u);
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Claims every touch that reaches it unless the pause menu is showing.
	/// </summary>
	public bool TouchInvenMax(Vector2 vLTPos, BF2Touch touch) {

		// menu pause
		if(GUIStagePause.shared != null && GUIStagePause.shared.GetbShow()) {
			return false;
		}
		
		return true;
	}

	//check movement point (coinshop)
	public bool GoToMainShop(){
		if(BF2SceneLevel.shared.CurrentScene == SCENE_LEVEL_NAME.STAGE){
			
			GUIStagePause.selectedMenu = enSTAGE_PAUSE_MENU.SHOP;
			GUIStagePause.bExitFromMinigame = false;
		}else{
			BF2SceneLevel.shared.targetMainMenuLevel = initMenuLevel;
			BF2SceneLevel.shared.TargetScene = BF2SceneLevel.shared.CurrentScene;
		}		
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.SHOP_MAIN);
		return true;
	}

	#endregion TOUCH DELEGATE

	private void Awake() {
		// Must come first: later steps read shared.SprMainFrame and shared.GetPanel(), and the
		// units built below call GUIInventory.shared.
		shared = this;

		//equip item  
		if( !UserStagePlayingData.shared.isValidateEquipByType(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE)){
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
		}

		//equip item
		if( !UserStagePlayingData.shared.isValidateEquipByType(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE)){
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
		}

		//equip item
		if( !UserStagePlayingData.shared.isValidateEquipByType(enTABLE_EQUIP_SUB.EQUIP_FLOAT)){
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
		}

		//equip item
		if( !UserStagePlayingData.shared.isValidateEquipByType(enTABLE_EQUIP_SUB.EQUIP_REEL)){
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.EQUIP_REEL);
		}
	
		//equip item
		if( !UserStagePlayingData.shared.isValidateEquipByType(enTABLE_EQUIP_SUB.CHARM_WOOD)){
			UserInventoryInfo.shared.RemoveEquipItemZeroCount(enTABLE_EQUIP_SUB.CHARM_WOOD);
		}

		soundBtn = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 28);
		soundEquip = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 35);
		
		PlayObjectBase ParentGUICustum = BF2Global.shared.GetCurrentGUICustum();
		this.panel = PlayObjectPanel.CreatePanel(ParentGUICustum);
		panel.name = "GUIInventory_BasePanel";
				
		SpritePlay.CreateEntireImage(panel);

		shared.SprMainFrame = SpritePlay.CreateSpritePlay(panel, BF2FilePath.INVENTORY+InvenSprFile, 0);
				
		Vector2 vCenter	= BF2Screen.center;
		// Centres the panel vertically and shifts it right by 57 - 18 = 39 units.
		panel.SetWorldPosition(vCenter.x+57.0f-18.0f, vCenter.y);

		// Panel starts hidden; Show must be called to display it.
		panel.gameObject.SetActive(false);		
		
		UserInventoryInfo userInfo = UserInventoryInfo.shared;

		inventory_Character = new GUIInventory_Character(
			userInfo.GetBuyBrendan(),
			userInfo.GetBuyAriel(),
			userInfo.GetBuyJoe(),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_LURE),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.CHARM_WOOD),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_REEL),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.EQUIP_FLOAT),
			userInfo.GetActiveEquipItemInfo(enTABLE_EQUIP_SUB.FOOD_USER),						
			userInfo.ActivateEquipHumanFood, myAngler);

		inventory_Tabs = new GUIInventory_Tabs(
			userInfo.GetInvenInfoItemTabs(),
			userInfo.GetBuyTab2(),
			userInfo.GetBuyTab3(),
			userInfo.GetBuyTab4());
		
		inventory_FishCoin = new GUIInventory_FishCoin();

		sprExit = SpritePlay.CreateSpritePlay(shared.GetPanel(), BF2FilePath.INVENTORY+InvenSprFile, 1);
		sprExit.SetPosition(new Vector2(348.0f, -230.0f));

		sprGoToMainShop = SpritePlay.CreateSpritePlay(shared.GetPanel(), BF2FilePath.INVENTORY+InvenSprFile, 19);
		sprGoToMainShop.SetPosition(new Vector2(-401.0f, 172.0f));
		
		// These keys are the handles OnDestroy uses to remove the same registrations, so a key
		// changed here must also be changed there.
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchBegin), null, null, -80000);
		InputControl.shared.ADD_DelegateMethod_BackPressed(new DelegateMethod_BackPressed(BackPressed), -80000);
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchInvenMax), null, null, -60000);

		panel.UpdateAnimationRecursively();
	}

	private bool BackPressed() {
		DestroyInventory();
		return true;
	}

	/// <summary>
	/// Deducts from the profile first, then redraws the coin display so it shows the new balance.
	/// </summary>
	public void UseCoinFromInventory(int useCoin) {
		
		//프로파일 코인 사용.
		UserProfileInfo.shared.UseCoin(useCoin);

		//인벤토리 코인 사용
		this.inventory_FishCoin.SetRefreshCoin();
		
		return;
	}

	public void SetRefreshInventoryCoin(){
		this.inventory_FishCoin.SetRefreshCoin();
	}

	/// <summary>
	/// Coins are redrawn only when something was bought. Both exit delegates are removed before the
	/// UI object is destroyed. CategoryUI is nulled, so a second call only does the coin refresh.
	/// </summary>
	public void OnExitCategoryUI(bool buyItem) {

		if(buyItem) {
			this.inventory_FishCoin.SetRefreshCoin();
		}

		#region shopcategoryui
		if(CategoryUI != null) {
			CategoryUI.DelDelegateExitProcess(this.OnExitCategoryUI);
			CategoryUI.DelDelegateExitProcess(this.deleSubExitProcess);
			Destroy(CategoryUI.gameObject);
			CategoryUI = null;
		}
		#endregion
		return;
	}

	void FixedUpdate() 
	{
		// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step. For example, 0.5 with
		// a 0.02 step takes 25 ticks. The clamp makes the last value passed to the tabs exactly 0.
		if(this.GoToGarbage_Ani > 0.0f){
			this.GoToGarbage_Ani -= Time.deltaTime;
			
			if(this.GoToGarbage_Ani <= 0.0f){
				this.GoToGarbage_Ani = 0.0f;
			}
			GUIInventory_Tabs.shared.SetScaleAnimation(this.GoToGarbage_Ani);
		}
	}


	/// <summary>
	/// The handler keys removed here match those registered in Awake. shared is cleared last, so
	/// DestroyInventoryUnits still runs while it is set.
	/// </summary>
	private void OnDestroy() {
	
		if(panel != null) {
			panel.Destroy();
			panel = null;
		}

		deleExit = null;

		DestroyInventoryUnits();
		InputControl.shared.DEL_DelegateMethod(-80000);
		InputControl.shared.DEL_DelegateMethod_BackPressed(-80000);
		InputControl.shared.DEL_DelegateMethod(-60000);

		shared = null;
	}
}
