/*
 * Shows the in-stage pause button, which starts hidden and fully transparent until Show fades it
 * in. Touches reach it through the input layer registered in Awake and removed in OnDestroy. A tap
 * opens a yes/no dialog to leave the lobby when multiplayer is active, and opens the pause screen
 * otherwise. The app being backgrounded also opens the pause screen unless the button is hidden,
 * the fishing result popup is showing or multiplayer is active.
 */
using UnityEngine;

public class GUIStageSystemBtn : MonoBehaviour
{
	// Static
	//---------------------------------------
	public static GUIStageSystemBtn shared = null;
	
	// Variable
	//---------------------------------------
	private bool bHide = false;
	/// <summary>
	/// Once set, this makes Show do nothing, so the button can no longer reappear.
	/// </summary>
	private bool bHideForever = false;

	private SpritePlay sprPause;
	
	// MonoBehaviour
	//---------------------------------------
	void Awake ()
	{
		shared = this;
		
		sprPause = SpritePlay.CreateSpritePlay(GUIStageCustum.shared.panelController, BF2FilePath.BUTTON + "UI_PAUSE_BUTTON.ISP", 0);
		sprPause.SetPosition(50.0f, 50.0f);
		
		InputControl.shared.ADD_DelegateMethod(this.TouchBegin, null, null, (int)enINPUT_LAYER.INGAME_SYSTEM_BTN);

		bHide = true;
		sprPause.SetColor(new Color(1f, 1f, 1f, 0f));
	}
	
	/// <summary>
	/// Yes-callback for the leave dialog: it leaves the lobby and moves to the title scene.
	/// </summary>
	private bool LeaveMultiplay()
	{
		BFProxyServer.shared.Server.LeaveLobby();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);
		return true;
	}
	
	public bool TouchBegin (Vector2 vLTPos, BF2Touch touch)
	{
		if (bHide)
		{
			return false;
		}
		
		// A result of -1 means the touch missed the button. Returning true marks the touch as
		// handled.
		int iResult = sprPause.checkCollisionWithPoint(touch.GetLTScreenPositionRate());
		
		if (iResult != -1)
		{
			if (MultiplayData.shared.MultiplayActive)
			{
				GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(LeaveMultiplay, null);
				dialog.Show(403070030);
			}
			else
			{
				GUIStagePause.shared.Show();
			}
			return true;
		}
		
		return false;
	}


	public void Show ()
	{
		if (bHideForever)
		{
			return;
		}
		
		bHide = false;
		PlayObjectTransitionColor.CreateTransitionFadeIn(sprPause, 1.0f, null);
	}

	public void HideForever ()
	{
		bHideForever = true;
		Hide();
	}
	
	public void Hide ()
	{
		bHide = true;
		PlayObjectTransitionColor.CreateTransitionFadeOut(sprPause, 1.0f, null);
	}
	
	void FixedUpdate ()
	{
	}
	
	/// <summary>
	/// Only the pause event opens the pause screen. Resuming does nothing here.
	/// </summary>
	void OnApplicationPause (bool bPause)
	{
		if (bHide)
		{
			return;
		}
		
		if (GUIPopupFishingResult.shared != null && GUIPopupFishingResult.shared.IsShow())
		{
			return;
		}
		
		if (MultiplayData.shared.MultiplayActive)
		{
			return;
		}
		//알림 UI를 누르지 않고 다른 dialog UI를 켜면 앱 Paused로 보는 느낌이 있다...
		//apk에서는 현상 발견 못함.
		
		if (bPause)
		{
			GUIStagePause.shared.Show();
		}
	}
	
	void OnDestroy ()
	{
		shared = null;
		
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.INGAME_SYSTEM_BTN);
	}
}
