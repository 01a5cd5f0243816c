using UnityEngine;
using System.Text;
using ElmeMex.Game.BigFish2;

public class GUIMainMenuUserInfo : BFPacketHandler
{
	private PlayObjectPanel				panel;
	private AnimationPlay				aniLevel;
	private SETextMesh_Play				textInfo;
	private SETextMesh_Play				txtNonReadMessageCount;
	private AnimationPlay				aniMessage;
	private AnimationPlay				aniFriendList;

	private SpritePlay                  sprFacebook;

	public static  GUIMainMenuUserInfo shared = null;
	protected override void Awake ()
	{
		handleOrder = 99999;
		base.Awake();

		shared = this;

		panel = PlayObjectPanel.CreatePanel (GUIMainMenuCustum.shared, "GUIMainMenuUserInfo");

		aniLevel = AnimationPlay.CreateAnimationPlay (panel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", 7);
		aniLevel.SetPosition (60, 80);

		aniMessage = AnimationPlay.CreateAnimationPlay (panel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", 9);
		aniMessage.SetPosition (806, 70);
		if ( UserMessengerCommunity.shared.IsNotOpenSystemMessage() == true )
		{
			aniMessage.SetAnimation(8);
		}

		txtNonReadMessageCount = SETextMesh_Play.CreateTextMeshPlay (panel, 411050040);
		txtNonReadMessageCount.SetRightCenterAlignment ();
		txtNonReadMessageCount.SetPosition (842, 94);
		RefreshNonReadMessageCount ();

		aniFriendList = AnimationPlay.CreateAnimationPlay (panel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", 11);
		aniFriendList.SetPosition (901, 70);

		textInfo = SETextMesh_Play.CreateTextMeshPlay (panel, 0);
		textInfo.SetLeftCenterAlignment ();
		textInfo.SetPosition (100, 10);
		panel.UpdateAnimationRecursively ();

		panel.SetColor (new Color (1, 1, 1, 0));

		UpdateInfo ();

		UpdateMessage ();
		UpdateFriendList ();

		InputControl.shared.ADD_DelegateMethod (TouchBegin, null, null, 111);
	}

	private void LoginCheckResult(bool bResult)
	{
		BF2SceneLevel.shared.GotoNextScene (SCENE_LEVEL_NAME.USERINFO);
	}

	public  void RefreshNonReadMessageCount ()
	{
		int nCount = UserMessengerCommunity.shared.GetNonReadMessageCount ();

		if (nCount <= 0) {
			txtNonReadMessageCount.InActive ();
			aniMessage.SetAnimation (9);
		} else {
			txtNonReadMessageCount.Active ();
			txtNonReadMessageCount.textMesh.SetText (nCount.ToString ());

			aniMessage.SetAnimation (8);
		}
	}

	public bool TouchBegin (Vector2 vLTPos, BF2Touch touch)
	{
		if (panel.gameObject.activeSelf == false)
			return false;

		if (panel.GetColor ().a != 1)
			return false;

		if (aniMessage.GetColor ().a == 1 && aniMessage.checkBoundaryRectWithPoint (touch.GetLTScreenPositionRate ()) == true) {
			BF2Sound.PlayButtonPush ();

			GUIMessengerMainFrame.Show (MESSENGER_TYPE.MESSAGE, deleCloseBeforeMessengerMainFrame, null);

			return true;
		} else if (aniFriendList.GetColor ().a == 1 && aniFriendList.checkBoundaryRectWithPoint (touch.GetLTScreenPositionRate ()) == true) {
			GUIFriendListDialog.Show (null);
		}

		bool bResult = false;

		// 명예 텍스트 터치
		if (textInfo.checkBoundaryRectWithPoint (touch.GetLTScreenPositionRate ()) == true) {
			bResult = true;
		}

		if (sprFacebook != null && sprFacebook.gameObject.activeSelf == true) {
			if( sprFacebook.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
		    {
				bResult = true;
		    }
		} else {
			// 레벨 에니메이션 터치
			if (aniLevel.checkBoundaryRectWithPoint (touch.GetLTScreenPositionRate ()) == true) {
				bResult = true;
			}
		}

		if (bResult == true) {
			BF2Sound.PlayButtonPush ();
			GUIGlobalLoginCheck.LoginCheck (LoginCheckResult, false);
			return true;
		}

		return false;
	}

	
	private void deleCloseBeforeMessengerMainFrame ()
	{
		RefreshNonReadMessageCount ();
	}

	public void UpdateMessage ()
	{
		PlayObjectTransitionColor.CreateTransitionFadeIn (aniMessage, 0.5f, null);
	}

	public void UpdateFriendList ()
	{
		PlayObjectTransitionColor.CreateTransitionFadeIn (aniFriendList, 0.5f, null);
	}

	// 계정 타입에 따라 다른 레벨 아이콘 인덱스 반환
	public static int GetLevelIconIndexWithAccountState()
	{
		if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK)
		{
			return (int)UserProfileInfo.shared.level;
		}
		else if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST)
		{
			return 6;
		}

		// 시리얼 계정일 경우
		return 7;
	}
	
	public void UpdateInfo ()
	{
		// 계정 정보가 없음
		if ( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE )
		 {
			panel.gameObject.SetActive(false);
			return;
		}
		else
		{
			panel.gameObject.SetActive(true);
		}

		if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK) {
			textInfo.textMesh.SetTable (401040170);
			textInfo.textMesh.SetAppendFormatInTable (0, UserProfileInfo.shared.GetUserNameForFont (), UserProfileInfo.shared.GetLevelNameString ().GetString ());
		} else if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST) {
			textInfo.textMesh.SetTable (402040560);
			textInfo.textMesh.SetAppendFormatInTable (0, UserProfileInfo.shared.GetUserNameForFont ());
		} else {
			textInfo.textMesh.SetTable (401040190);
			textInfo.textMesh.SetAppendFormatInTable (0, UserProfileInfo.shared.GetUserNameForFont ());
		}

		aniLevel.SetAnimation ( GetLevelIconIndexWithAccountState() );

		SERect rectBoundary;
		aniLevel.GetBoundaryRect (out rectBoundary);
		
		Vector2 vDiff = aniLevel.GetWorldPosition () - rectBoundary.leftTop;
		aniLevel.SetPosition (vDiff.x + 30, vDiff.y + 30);
		aniLevel.UpdateAnimationRecursively ();

		aniLevel.GetBoundaryRect (out rectBoundary);
		textInfo.SetWorldPosition (rectBoundary.right + 10, rectBoundary.center.y);
		textInfo.UpdateAnimationRecursively ();

		if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST) {
			aniLevel.gameObject.SetActive(false);

			sprFacebook = SpritePlay.CreateSpritePlay (panel, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 2);
			sprFacebook.SetPosition (aniLevel.GetPosition ());
			sprFacebook.UpdateAnimationRecursively ();
		} else {
			if (sprFacebook != null) {
				sprFacebook.gameObject.SetActive (false);
			}

			aniLevel.gameObject.SetActive (true);
		}
	}

	public void Show ()
	{
		PlayObjectTransitionColor.CreateTransitionFadeIn (panel, 0.5f, null);
	}

	public void Hide ()
	{
		PlayObjectTransitionColor.CreateTransitionFadeOut (panel, 0.5f, null);
	}

	protected override void ServerEventHandler (NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);

		switch (code) {
		case NOTIFY_EVENT_CODE.CONVERT_USER:
			if ( retCode == 0 ) {
				UpdateInfo ();
			}
			break;
		case NOTIFY_EVENT_CODE.LOGIN:
			if ( retCode == 0 ) {
				UpdateInfo ();
			}
			break;
		}
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		shared = null;

		InputControl.shared.DEL_DelegateMethod (111);
	}
}
