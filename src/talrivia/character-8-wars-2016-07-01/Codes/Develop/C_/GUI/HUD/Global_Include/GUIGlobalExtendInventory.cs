/*
 * Keeps one instance that prompts for an inventory-tab purchase. DoNotice creates the instance if
 * needed, stores the delegate and starts a login check. A successful check opens a Yes/No dialog
 * priced from equip element 509000020, and YES calls BuyTab. A failed buy opens the coin-charge
 * notice, and a completed charge restarts the prompt.
 */
using UnityEngine;



public class GUIGlobalExtendInventory : MonoBehaviour
{
	public static GUIGlobalExtendInventory shared;



	protected MainShopCategoryUI.DelegateExitProcess deleResult;


	public static void	DoNotice(MainShopCategoryUI.DelegateExitProcess	deleResult_)
	{
		// Awake sets shared inside AddComponent, so shared is non-null by the next line.
		if ( shared == null )
		{
			GameObject goClass = new GameObject("GUIGlobalExtendInventory");
			goClass.AddComponent<GUIGlobalExtendInventory>();
		}

		shared.deleResult = deleResult_;
		shared.ShowNoticeDialog();
	}

	void Awake()
	{
		shared = this;
	}

	void	IAPResult(bool	bBuy)
	{
		if ( bBuy )
		{
			ShowNoticeDialog();
		}
	}


	bool TryExtendInventory()
	{
		BUY_ITEM_RESULT buyResult = UserInventoryInfo.shared.BuyTab();


		if(buyResult != BUY_ITEM_RESULT.SUCCESS)
		{
			GUIGlobalCoinChargeNotice.DoNotice(IAPResult);
			return true;
		}

		return true;
	}



	void LoginCheckResult(bool bResult)
	{
		if(bResult)
		{
			GUIGlobalDialog	gui = GUIGlobalDialog.Create_YesNo( TryExtendInventory, null );
			gui.Show(401070340);

			BF2TableElementEquip kElement = BF2Table.shared.GetElement_EQUIP(509000020);
			gui.text.textMesh.SetAppendFormatInTable(0,kElement.ItemInfo.BuyPrice);
		}
	}



	void ShowNoticeDialog()
	{
		GUIGlobalLoginCheck.LoginCheckWithRetryDialog(LoginCheckResult);
	}



	void OnDestroy()
	{
		shared = null;
	}
};
