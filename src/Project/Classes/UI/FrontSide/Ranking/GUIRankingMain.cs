/*
 * Runs the ranking screen and owns its three sub-pages, which it creates on the same GameObject.
 * Awake sets the static shared instance and builds the root panel before adding the sub-pages,
 * whose setup uses that panel. It then plays a scale-and-fade intro and requests the reset
 * ranking. The first entry of that answer is stored in resetRank and pushed to the type-select and
 * detail pages. The back button and back key step back from the detail page to the world record or
 * type list. From the type list they close the screen, and the hide end delegate destroys the
 * GameObject.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;
using CyleDor.Ranking.Prilevik.Comm2Prilevik;
using NOTIFY_EVENT_CODE = ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE;

/* 
 * 랭킹 UI 매인.
 */
public class GUIRankingMain : BFPacketHandler
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Sub-pages reach the root panel and resetRank through
	/// it.
	/// </summary>
	public static GUIRankingMain shared;
	SpritePlay sprBack;
	
	AnimationPlay aniBG;
	
	//리붓 랭킹.
	protected internal UserRankingInfo resetRank = null;
	
	#region 멤버
	#region UI
	
	protected internal PlayObjectPanel panel;
	
	protected internal GUIRankingTypeSelect guiTypeSelect;
	protected internal GUIRankingDetailPage guiDetailPage;
	protected internal GUIRankingWorldRecord guiWorldRecord;
	
	#endregion
	#endregion
	
	protected override void Awake()
	{
		base.Awake();
		
		// Must be set, and panel created, before the AddComponent calls below. Those run each
		// sub-page's Awake, which uses shared.panel.
		shared = this;
		
		panel = PlayObjectPanel.CreatePanel(GUIMainMenuCustum.shared);
		panel.SetPosition(-GUIMainMenuCustum.shared.GetWorldPosition() + BF2Screen.center);
		PlayObjectPanel panelCenter = PlayObjectPanel.CreatePanel(panel);
		panelCenter.SetPosition(-BF2Screen.center);
		
		aniBG = AnimationPlay.CreateAnimationPlay(panelCenter, BF2FilePath.UI + "COMMUNITY&RANK/UI_RANK.ANI");
		aniBG.SetPosition(BF2Screen.center);
		
		//뒤로가기
		sprBack = SpritePlay.CreateSpritePlay(panelCenter, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP");	
		sprBack.SetPosition(885.0f, 50.0f);
		
		guiTypeSelect = gameObject.AddComponent<GUIRankingTypeSelect>();
		guiDetailPage = gameObject.AddComponent<GUIRankingDetailPage>();
		guiWorldRecord = gameObject.AddComponent<GUIRankingWorldRecord>();
		
		guiTypeSelect.Show();
		
		//팝업 연출용 소
		panel.SetScale(0.0f, 0.0f);
		panel.UpdateAnimationRecursively();
		// Scales from 0 to full size over one second. Touch input is only registered when the
		// fade-in ends.
		PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1.0f, 1.0f), 1.0f);
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 1.0f, PlayObjectTransitionEndDelegate_Show);
		
		Request(requestSend_ResetRanking);
		
		//백버튼 처리
		InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, (int)enINPUT_LAYER.RANKING_MAIN);
	}
	
	#region 네트워크
	
	bool requestSend_ResetRanking(bool bConnect)
	{
		if (bConnect)
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_RESET_RANKING);
			BFProxyServer.shared.Server.GetResetRanking(1);
			return true;
		}
		
		return false;
	}
	
	#endregion
	
	#region 이벤트 처리
	protected override void ServerEventHandler (NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		switch (code)
		{
		case NOTIFY_EVENT_CODE.GET_RESET_RANKING :
			{
				// A response with an error code, no data, or an empty array leaves resetRank null,
				// so neither page shows the reset text.
				if (bWaitingResponse == false)
					break;

				bWaitingResponse = false;
				
				if (retCode != 0) 
					break;
				
				if (param1 == null) 
					break;
				
				UserRankingInfo[] rankingInfos = param1 as UserRankingInfo[];			
				
				if (rankingInfos.Length > 0)
				{
					resetRank = rankingInfos[0];
					
					guiTypeSelect.UpdateResetRank();
					guiDetailPage.UpdateResetRank();
				}					
			}
			break;
			
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_PRILEVIK :
			{
				if (bWaitingResponse)
					GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.GET_RESET_RANKING);
				bWaitingResponse = false;
			}
			break;
		}
	}	
	#endregion
	
	
	#region 백버튼
	
	/// <summary>
	/// Always returns true. While any panel is still transitioning, the back press is taken in but
	/// does nothing.
	/// </summary>
	bool BackPressed()
	{
		if (PlayObjectTransitionManager.shared.IsContain(panel))
		{
			return true;
		}
		if (PlayObjectTransitionManager.shared.IsContain(guiDetailPage.panel))
		{
			return true;
		}
		if (PlayObjectTransitionManager.shared.IsContain(guiTypeSelect.panel))
		{
			return true;
		}
		if (PlayObjectTransitionManager.shared.IsContain(guiWorldRecord.panel))
		{
			return true;
		}
		
		BackEvent();
		
		return true;
	}
	
	void BackEvent()
	{
		BF2Sound.PlayButtonPush();
		
		// A visible fish detail page goes back to the world record list. Otherwise, if the type
		// list is hidden, it returns to it. If the type list is already shown, the whole screen
		// closes.
		if (guiDetailPage.kind == enRANKING_KIND.FISH && guiDetailPage.bShow == true)
		{
			guiDetailPage.Hide();
			guiWorldRecord.Show();
		}
		else if (guiTypeSelect.bShow == false)
		{
			guiTypeSelect.Show();
			guiDetailPage.Hide();
			guiWorldRecord.Hide();
		}
		else
		{
			// Shows the stage again and removes both input layers right away, so nothing reacts
			// while the closing animation plays.
			PlayObjectTransitionScale.CreateTransition(panel, new Vector2(0.0f, 0.0f), 1.0f);
			PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 1.0f, PlayObjectTransitionEndDelegate_Hide);
			
			BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(true);
			
			InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.RANKING_MAIN);
			InputControl.shared.DEL_DelegateMethod_BackPressed((int)enINPUT_LAYER.RANKING_MAIN);
		}
	}
	#endregion
	
	#region 입력처리
	
	/// <summary>
	/// Always returns true, and only the back sprite reacts. It is ignored while the root panel is
	/// transitioning.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (PlayObjectTransitionManager.shared.IsContain(panel) == true)
			return true;
		
		// 뒤로가기
		if (sprBack.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BackEvent();
			return true;
		}
		
		return true;
	}
	#endregion
	
	#region PlayObjectTransition EndDelegate

	void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(false);
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchBegin), null, null, (int)enINPUT_LAYER.RANKING_MAIN);
	}
	
	/// <summary>
	/// Destroys the whole GameObject, including the sub-page components, and that runs OnDestroy.
	/// </summary>
	void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		panel.Destroy();
		panel = null;
		
		DestroyImmediate(gameObject);
	}
	#endregion
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		shared = null;
		
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.RANKING_MAIN);
		InputControl.shared.DEL_DelegateMethod_BackPressed((int)enINPUT_LAYER.RANKING_MAIN);
	}
}
