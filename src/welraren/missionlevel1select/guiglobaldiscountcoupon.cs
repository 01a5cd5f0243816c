/*
 * Shows a modal coupon-picking dialog on top of the current GUI and reports the chosen outcome
 * through callbacks. Show finds or builds one GameObject with this component; building it lays out
 * a dimmed backdrop, a dialog window, one animated slot per owned coupon, three buttons and a
 * price text, and registers touchBegin as a GUI input override at priority 10. Tapping a slot
 * moves the selection and recomputes the discounted price. The use, not-use and cancel buttons
 * call their stored callbacks and destroy the object, and OnDestroy removes the panels and the
 * input override.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class CouponSlotInfo
{
	public uint id;

	public AnimationPlay ani;

	public CouponSlotInfo(uint id_, AnimationPlay ani_)
	{
		id = id_;
		ani = ani_;
	}
}
public class GUIGlobalDisCountCoupon : MonoBehaviour
{
	private List<CouponSlotInfo> listGetCoupons = new List<CouponSlotInfo>();

	/// <summary>
	/// Index into listGetCoupons of the selected slot; -1 means nothing is selected, and Init_UIs
	/// starts it at 0.
	/// </summary>
	private int getCouponIndex = -1;

	private PlayObjectPanel playObjectRootPanel;

	private SpritePlay sprBackground;

	private GUIGlobalDialogWindow sharedDialog;

	private int originalPrice;

	/// <summary>
	/// Price after the selected coupon's discount; stays 0 until SetCouponDisCountPrice succeeds,
	/// and the use button does nothing while it is 0 or less.
	/// </summary>
	private int currentCouponDiscountTotalPrice;

	private SETextMesh_Play txtCouponDisCountPrice;

	private SpritePlay sprUseCouponButton;

	private SpritePlay sprNotUseCouponButton;

	private SpritePlay sprCancelButton;

	private DelegateMethod_Dialog_UseCoupon deleUseCoupon;

	private DelegateMethod_Dialog_Btn deleNotUseCoupon;

	private DelegateMethod_Dialog_Btn deleCouponCancel;

	/// <summary>
	/// When the dialog object already exists, only the price and callbacks are replaced; the slots
	/// are not rebuilt and the shown price and currentCouponDiscountTotalPrice are not recomputed.
	/// </summary>
	public static GUIGlobalDisCountCoupon Show(int originPrice, DelegateMethod_Dialog_UseCoupon deleUseCoupon_, DelegateMethod_Dialog_Btn deleNotUseCoupon_, DelegateMethod_Dialog_Btn deleCancelButton_)
	{
		GUIGlobalDisCountCoupon gUIGlobalDisCountCoupon = null;
		GameObject gameObject = GameObject.Find("GUIDialogDisCountCoupon");
		if (gameObject != null)
		{
			gUIGlobalDisCountCoupon = gameObject.GetComponent<GUIGlobalDisCountCoupon>();
			gUIGlobalDisCountCoupon.originalPrice = originPrice;
			gUIGlobalDisCountCoupon.deleUseCoupon = deleUseCoupon_;
			gUIGlobalDisCountCoupon.deleNotUseCoupon = deleNotUseCoupon_;
			gUIGlobalDisCountCoupon.deleCouponCancel = deleCancelButton_;
			return gUIGlobalDisCountCoupon;
		}
		gameObject = new GameObject("GUIDialogDisCountCoupon");
		gUIGlobalDisCountCoupon = gameObject.AddComponent<GUIGlobalDisCountCoupon>();
		gUIGlobalDisCountCoupon.playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());
		gUIGlobalDisCountCoupon.originalPrice = originPrice;
		gUIGlobalDisCountCoupon.Init_UIs(gUIGlobalDisCountCoupon.playObjectRootPanel);
		gUIGlobalDisCountCoupon.deleUseCoupon = deleUseCoupon_;
		gUIGlobalDisCountCoupon.deleNotUseCoupon = deleNotUseCoupon_;
		gUIGlobalDisCountCoupon.deleCouponCancel = deleCancelButton_;
		// Priority 10 is the same key that OnDestroy passes when removing this override.
		InputControl.shared.ADD_DelegateMethod_Override_GUI(gUIGlobalDisCountCoupon.touchBegin, null, null, 10, false);
		return gUIGlobalDisCountCoupon;
	}

	private void Init_UIs(PlayObjectBase parentBase)
	{
		sprBackground = SpritePlay.CreateEntireImage(parentBase);
		sprBackground.SetColor(new Color(0f, 0f, 0f, 0.5f));
		sprBackground.SetPosition(480f, 320f);
		sharedDialog = GUIGlobalDialogWindow.Create(parentBase);
		sharedDialog.OverrideShow(405080010u, BF2Table.shared.GetElement_STRING(405080010u).GetString(), 740f, 364f);
		sharedDialog.text.SetCenterUpAlignment();
		sharedDialog.text.SetPosition(0f, -174f);
		sharedDialog.panel.SetScale(1f);
		sharedDialog.panel.UpdateAnimationRecursively();
		PlayObjectPanel playObjectPanel = PlayObjectPanel.CreatePanel(sharedDialog.panel);
		playObjectPanel.SetPosition(0f, -10f);
		List<uint> haveCouponList = UserInventoryInfo.shared.GetHaveCouponList();
		// Ascending id order fixes the left-to-right order of the slots.
		haveCouponList.Sort((uint x, uint y) => x.CompareTo(y));
		for (int i = 0; i < haveCouponList.Count; i++)
		{
			// The frame comes from the id's tens digit, and each coupon kind uses two frames:
			// unselected at the even index, selected at the index plus 1. For example, id 1234
			// gives 123 % 10 = 3, so (3 - 1) * 2 = 4.
			uint num = (haveCouponList[i] / 10 % 10 - 1) * 2;
			BF2TableElementEquip element_EQUIP = BF2Table.shared.GetElement_EQUIP(haveCouponList[i]);
			if (element_EQUIP != null && element_EQUIP.ItemInfo != null)
			{
				CouponSlotInfo item = new CouponSlotInfo(haveCouponList[i], AnimationPlay.CreateAnimationPlay(playObjectPanel, BF2FilePath.SHOP + "EVENT_COUPON.ANI", (int)num));
				listGetCoupons.Add(item);
			}
		}
		AdjustCouponImageList();
		sprUseCouponButton = GUIHelperClass.CreateButton(sharedDialog.panel, enGUI_GLOBAL_DIALOG_BTN.YES, 401010010u);
		sprUseCouponButton.SetPosition(-234f, 134f);
		sprNotUseCouponButton = GUIHelperClass.CreateButton(sharedDialog.panel, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 405010010u);
		sprNotUseCouponButton.SetPosition(0f, 134f);
		sprCancelButton = GUIHelperClass.CreateButton(sharedDialog.panel, enGUI_GLOBAL_DIALOG_BTN.NO, 401010020u);
		sprCancelButton.SetPosition(234f, 134f);
		txtCouponDisCountPrice = SETextMesh_Play.CreateTextMeshPlay(sharedDialog.panel, 405020020u);
		txtCouponDisCountPrice.SetCenterAlignment();
		txtCouponDisCountPrice.SetPosition(0f, 70f);
		getCouponIndex = 0;
		SetCouponDisCountPrice();
		// Selects the first slot by moving it to its selected frame.
		listGetCoupons[getCouponIndex].ani.SetAnimation(listGetCoupons[getCouponIndex].ani.CurrAniIdx + 1);
		// Layout is done at scale 1 and the panel is then left at scale 0.
		sharedDialog.panel.SetScale(0f);
		sharedDialog.panel.UpdateAnimationRecursively();
		playObjectRootPanel.UpdateAnimationRecursively();
	}

	private void AdjustCouponImageList()
	{
		SERect rect;
		listGetCoupons[0].ani.GetBoundaryRect(out rect);
		// Slots sit two widths apart and are centred on 0. With 3 slots of width 50, the positions
		// are -100, 0 and 100.
		float num = (float)(listGetCoupons.Count - 1) * (0f - rect.width);
		for (int i = 0; i < listGetCoupons.Count; i++)
		{
			listGetCoupons[i].ani.SetPosition(num + rect.width * (float)i * 2f, 0f);
		}
	}

	private void SetCouponDisCountPrice()
	{
		if (!BF2Math.InRange(getCouponIndex, 0, listGetCoupons.Count - 1))
		{
			return;
		}
		if (originalPrice <= 0)
		{
			Debug.LogWarning("originalPrice is zero..");
			return;
		}
		BF2TableElementEquip element_EQUIP = BF2Table.shared.GetElement_EQUIP(listGetCoupons[getCouponIndex].id);
		if (element_EQUIP != null && element_EQUIP.ItemInfo != null)
		{
			string input = element_EQUIP.ItemInfo.EleStrName.GetString();
			// The discount percent is read from the digits in the coupon's name. With
			// originalPrice 1000 and "15" in the name, num is 150 and the total is 850.
			string s = Regex.Replace(input, "\\D", string.Empty);
			float num = originalPrice * float.Parse(s) * 0.01f;
			// The cast truncates the discount toward zero before it is subtracted.
			currentCouponDiscountTotalPrice = originalPrice - (int)num;
			txtCouponDisCountPrice.textMesh.SetAppendFormatInTable(0, currentCouponDiscountTotalPrice, num);
		}
	}

	private bool TouchListGetCouponsSetting(Vector2 vecTouchLTScreenPositionRate)
	{
		for (int i = 0; i < listGetCoupons.Count; i++)
		{
			// On a hit, the old selection is stepped back one frame and the hit slot forward one
			// frame. Tapping the selected slot again leaves it selected.
			if (listGetCoupons[i].ani.checkBoundaryRectWithPoint(vecTouchLTScreenPositionRate))
			{
				if (BF2Math.InRange(getCouponIndex, 0, listGetCoupons.Count - 1))
				{
					listGetCoupons[getCouponIndex].ani.SetAnimation(listGetCoupons[getCouponIndex].ani.CurrAniIdx - 1);
					getCouponIndex = -1;
				}
				listGetCoupons[i].ani.SetAnimation(listGetCoupons[i].ani.CurrAniIdx + 1);
				getCouponIndex = i;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each button is hit-tested on its own, and the method always returns true, so the touch is
	/// consumed even when it misses every control.
	/// </summary>
	private bool touchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (TouchListGetCouponsSetting(touch.GetLTScreenPositionRate()))
		{
			SetCouponDisCountPrice();
		}
		if (sprUseCouponButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			// With no use callback set, the dialog just closes. With one set, a total of 0 or less
			// keeps the dialog open.
			if (deleUseCoupon != null)
			{
				if (currentCouponDiscountTotalPrice <= 0)
				{
					return true;
				}
				deleUseCoupon(currentCouponDiscountTotalPrice);
			}
			Object.Destroy(gameObject);
		}
		if (sprNotUseCouponButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			if (deleNotUseCoupon != null)
			{
				deleNotUseCoupon();
			}
			Object.Destroy(gameObject);
		}
		if (sprCancelButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			// Only the cancel button plays the push sound.
			BF2Sound.PlayButtonPush();
			if (deleCouponCancel != null)
			{
				deleCouponCancel();
			}
			Object.Destroy(gameObject);
		}
		return true;
	}

	private void OnDestroy()
	{
		// Destroying the root panel and the dialog window together with the override keeps no
		// input hook pointing at a dead component.
		playObjectRootPanel.Destroy();
		playObjectRootPanel = null;
		Object.Destroy(sharedDialog.gameObject);
		InputControl.shared.DEL_DelegateMethod_Override_GUI(10);
	}
}
