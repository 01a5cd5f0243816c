/*
 * Shows a coin-shortage prompt that can lead into the shop's bank tab. DoNotice reuses or creates
 * one shared instance and stores the exit callback. A login check runs first, and only on success
 * does a yes/no dialog appear; answering yes opens the coin shop with that callback.
 */
using UnityEngine;

public class GUIGlobalCoinChargeNotice : MonoBehaviour {

	protected	MainShopCategoryUI.DelegateExitProcess	deleResult;

	static public GUIGlobalCoinChargeNotice	shared;
	
	static public void				DoNotice( MainShopCategoryUI.DelegateExitProcess deleResult_ )
	{
		if( shared == null )
		{
			GameObject go = new GameObject( "GUIGlobalCoinChargeNotice" );
			go.AddComponent< GUIGlobalCoinChargeNotice >();
		}
		
		// AddComponent runs Awake at once, which sets shared here.
		shared.deleResult = deleResult_;
		shared.ShowNoticeDialog();
	}
	
	void					Awake()
	{
		shared = this;
	}

	bool					OpenIAPShop()
	{
		MainShopCategoryUI categoryUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption( deleResult, SHOP_CATEGORY_TAB_ID.COIN );
		categoryUI.CategoryIndex = SHOP_TAB_INDEX.BANK;
		categoryUI.gameObject.SetActive( true );
		
		return true;
	}

	void					LoginCheckResult( bool bResult ) 
	{
		if( bResult )
		{
			//	골드가 부족합니다. 상점으로 이동하시겠습니까?
			GUIGlobalDialog.Create_YesNo( OpenIAPShop, null ).Show( 401070310u );
			return;
		}
	}

	void				ShowNoticeDialog()
	{
		GUIGlobalLoginCheck.LoginCheckWithRetryDialog( LoginCheckResult );
	}
	
	void					OnDestroy()
	{
		shared = null;
	}
}
