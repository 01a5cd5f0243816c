/*
 * Runs the main menu title sequence and the account and notice flow that follows it. Awake
 * switches the title animation to lighter variants on low devices, builds three title text
 * animations and a water-drop effect, and blocks match requests. PlayEndDelegate chains the
 * animations UP, DOWN, then Stay, and a custom event in DOWN starts the water drop. When DOWN
 * ends, it shows the menu and picks one route by account state: a pending login check, account
 * creation, Facebook re-login, or the first-entry login check. A successful login check leads to
 * TryMainTitleNoticeDialog, whose dialogs call back into it one after another until none remain
 * and matching is unblocked.
 */
using ElmeMex.Game.BigFish2; 
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StageCustumMainMenuTitle : BFPacketHandler
{
	public static StageCustumMainMenuTitle shared;
	
	/// <summary>
	/// Static, so it survives reloads of this scene; it is cleared once the account type is neither
	/// NONE nor UNKNOWN.
	/// </summary>
	public static bool bFirstEnterMainTitle = true;
	
	private AnimationPlay titleUP;
	private AnimationPlay titleDOWN;
	private AnimationPlay titleStay;
	private AnimationPlay titleWaterDrop;
	
	public bool bTitleAniEnd;
	
	/// <summary>
	/// Each prompt is shown at most once: these flags are cleared when their dialog opens. The GLS
	/// message flag is static, so that message shows once per run rather than once per title visit.
	/// </summary>
	private bool bNeedCheckReviewAchievement = true;
	private static bool bNeedCheckGLSMessage = true;
	private bool bNeedCheckGLS_GameVersion = true;
	private bool bNeedCheckSystemMessage = true;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Match requests stay blocked until the notice chain ends or the title is entered again
		// after the first time.
		MultiplayData.shared.SetBlockingRequestMatching( true);
		
		shared = this;
		
		AnimationPlay aniTitle = BF2Stage.shared.GetCurrentMap().stageTransform.GetPlayObjectManager().FindAniPlayByContatins("TITLE.ANI");
			
		// Maps current animation index 0 or 1 to 4 or 5 on the lowest tier and to 2 or 3 on low
		// devices; other indices are left alone.
		if( BF2Global.isLowDevice())
		{
			if( BF2Global.isLowLowDevice())
			{
				if( aniTitle.CurrAniIdx == 0)
					aniTitle.SetAnimation( 4);
				else if( aniTitle.CurrAniIdx == 1)
					aniTitle.SetAnimation( 5);
			}
			else
			{
				if( aniTitle.CurrAniIdx == 0)
					aniTitle.SetAnimation( 2);
				else if( aniTitle.CurrAniIdx == 1)
					aniTitle.SetAnimation( 3);	
			}
			
			PlayObjectBase objBase;
			SpritePlay spritePlay;
			
			// The SKY and SEA tracks get a different sprite shader on low devices, and only when
			// the track is a SpritePlay.
			objBase = aniTitle.GetAniTrackPlayObjectBaseForName( "SKY");				
			if( objBase != null)
			{
				spritePlay = objBase as SpritePlay;
				if( spritePlay != null)
				{
					spritePlay.renderer.material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DNone;
				}
			}
			
			objBase = aniTitle.GetAniTrackPlayObjectBaseForName( "SEA");				
			if( objBase != null)
			{
				spritePlay = objBase as SpritePlay;
				if( spritePlay != null)
				{
					spritePlay.renderer.material.shader = BF2Global.shared.shader_ElmeMex_Sprite2DNone;
				}
			}
		}
		
		PlayObjectBase islandObj = aniTitle.GetAniTrackPlayObjectBaseForName( "ISLAND");
		
		titleUP = AnimationPlay.CreateAnimationPlay( BF2FilePath.UI+"TITLE_FONT_01.ANI", 0);
		titleUP.linkTrackIndex = -1;
		titleUP.playEndDelegate = PlayEndDelegate;
		// The UP title is placed in the manager at the position right after the ISLAND object's
		// layer.
		aniTitle.GetPlayObjectManager().Insert( islandObj.nLayerInManager + 1, titleUP);

		// DOWN and Stay start hidden; PlayEndDelegate turns each one on in turn.
		titleDOWN = AnimationPlay.CreateAnimationPlay( aniTitle, BF2FilePath.UI+"TITLE_FONT_02.ANI", 0);
		titleDOWN.gameObject.SetActive( false);	
		titleDOWN.linkTrackIndex = -1;
		titleDOWN.playEndDelegate = PlayEndDelegate;
		titleDOWN.eventOccurDelegate = EventOccurDelegate;
		
		titleStay = AnimationPlay.CreateAnimationPlay( aniTitle, BF2FilePath.UI+"TITLE_FONT_03.ANI", 0);
		titleStay.linkTrackIndex = -1;
		titleStay.gameObject.SetActive( false);
		
		// The third argument is drawn from 2 to 4, because Random.Range excludes the upper bound
		// for integers.
		titleWaterDrop = AnimationPlay.CreateAnimationPlay( BF2Stage.shared.GetCurrentMap().GetStageMapLayer( BF2STAGE_LAYER.F2).stageTransform, BF2FilePath.EFFECT+"EFFECT_WATER_DROP.ANI", UnityEngine.Random.Range( 2, 5));
		titleWaterDrop.gameObject.SetActive( false);
		titleWaterDrop.SetPosition( 480.0f, 320.0f);
	}
	
	private void EventOccurDelegate( PlayObjectBase obj, AnimationEventBase eventBase)
	{
		if( obj == titleDOWN)
		{
			// A custom event in DOWN restarts the water drop by activating it and clearing
			// bEndAnimation; its end delegate is attached here so it hides itself when finished.
			if( eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM)
			{
				titleWaterDrop.gameObject.SetActive( true);
				titleWaterDrop.bEndAnimation = false;
				titleWaterDrop.playEndDelegate = PlayEndDelegate;
			}
		}
	}
	
	/// <summary>
	/// Returns whether a login was sent. When connected, it registers a waiting LOGIN response and
	/// sends the login, and the reply arrives in ServerEventHandler; otherwise a confirm dialog
	/// leads to character select.
	/// </summary>
	private bool requestSend_Login( bool bConnect)
	{
		if( bConnect)
		{
			User user = AccountInfo.shared.MakeUserForLogin();
			
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.LOGIN);
			
			BFProxyServer.shared.Server.Login( user, BF2TableElementString.LocaleCode);
			return true;
		}
		else
		{
			GUIGlobalDialog.Create_Confirm( GotoCharacterSelect).Show( 401060120);
			
			return false;
		}
	}
	
	protected override void ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);
		

		switch( code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LOGIN:
			// A LOGIN reply is handled only while a response is awaited. A nonzero retCode logs
			// out locally and reopens account creation.
			if( !bWaitingResponse)
				break;
			
			bWaitingResponse = false;
			
			if( retCode != 0)
			{
				AccountInfo.shared.Logout( false);
				
				GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);
			}
			
			break;
		
		
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
		
			// A disconnect during a pending request is treated as a failed login.
			if ( bWaitingResponse)
			{
				AccountInfo.shared.Logout( false);
				
				GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);
			}
			
			bWaitingResponse = false;
		
			break;
		}
	}

	private void LoginCheckResult_FacebookReLogin( bool bResult)
	{
		if( !bResult)
		{
			// A failed Facebook re-login drops the account back to NONE before account creation
			// reopens.
			AccountInfo.shared.SetAccount( enACCOUNT_TYPE.NONE, string.Empty);
				
			GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);			
		}
	}
	
	public void PlayEndDelegate( PlayObjectBase obj)
	{
		// Animation end handler for UP, DOWN and the water drop. The end of DOWN does the menu and
		// account routing.
		if( obj == titleWaterDrop)
		{
			titleWaterDrop.gameObject.SetActive( false);
		}
		else if( obj == titleUP)
		{
			titleUP.gameObject.SetActive( false);
			titleDOWN.gameObject.SetActive( true);
		}
		else if( obj == titleDOWN)
		{
			titleDOWN.gameObject.SetActive( false);
			titleStay.gameObject.SetActive( true);
			
			GUIMainMenuTitleBtns.shared.Show();
			GUIMainMenuUserInfo.shared.Show();
			
			// Only the first matching branch runs, in this order: pending login check, no account,
			// empty user name, first entry, then any later visit.
			if( GUIGlobalLoginCheck.bProgressLoginCheck)
			{
				GUIGlobalLoginCheck.actionLoginCheck = LoginCheckResult_Silent;
				
				GUIGlobalWaitingServerResponse.Shared().PushResponse( enCUSTUM_RESPONSE_ID.LOGIN_CHECK);
			}
			else if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
			{
				GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);
			}
			else if( UserProfileInfo.shared.GetUserName().Length == 0)
			{
				if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK)
				{
					GUIGlobalLoginCheck.LoginCheckWithRetryDialog( LoginCheckResult_FacebookReLogin);		
				}
				else
				{
					AccountInfo.shared.SetAccount( enACCOUNT_TYPE.NONE, string.Empty);
					
					GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);
				}
			}
			else if( bFirstEnterMainTitle)
			{
				if( !GUIGlobalLoginCheck.bLastResult)
				{
					GUIGlobalLoginCheck.LoginCheck( LoginCheckResult, false);
				}
				else
				{
					LoginCheckResult( true);
				}
			}
			else
			{
				UserMessengerCommunity.shared.UpdateGifts();
				
				MultiplayData.shared.SetBlockingRequestMatching( false);
			}
			
			// Example: a GUEST account with a user name takes the first-entry branch once; later
			// title visits go straight to gifts and unblocking.
			if( AccountInfo.shared.AccountType != enACCOUNT_TYPE.NONE && AccountInfo.shared.AccountType != enACCOUNT_TYPE.UNKNOWN)
			{
				bFirstEnterMainTitle = false;
			}
			
			bTitleAniEnd = true;
		}
	}
	
	private void LoginCheckResult_Silent( bool bResult)
	{
		// Pops the waiting response pushed for LOGIN_CHECK. A failed silent check falls back to
		// LoginCheck.
		GUIGlobalWaitingServerResponse.Shared().PopResponse( enCUSTUM_RESPONSE_ID.LOGIN_CHECK);
		
		if( !bResult)
		{
			GUIGlobalLoginCheck.LoginCheck( LoginCheckResult, false);
		}
		else
		{
			LoginCheckResult( true);
		}
	}
	
	private void TryMainTitleNoticeDialog_Void()
	{
		TryMainTitleNoticeDialog();
	}
	
	/// <summary>
	/// Shows at most one prompt per call, by priority: review request, GLS message, system notice,
	/// app update. Each prompt's close calls this method again, so they appear one after another.
	/// When none is left, the gift box notice can take over with the same callback, and only when
	/// it declines are match requests unblocked. The result is always true.
	/// </summary>
	private bool TryMainTitleNoticeDialog()
	{
		if( UserAchievement.shared.GetAchievementState(701010040) != enACHIEVEMENT_STATE.COMPLETE && bNeedCheckReviewAchievement)
		{
			GUIGlobalDialog.Create_YesNo( TryReviewAchievement, TryMainTitleNoticeDialog).Show( 402070020);
			bNeedCheckReviewAchievement = false;
			
			return true;
		}
		else if( bNeedCheckGLSMessage && UserMessengerCommunity.shared.IsNotOpenGLSMessage())
		{
			GUIGLSMessagePaper.Show( TryMainTitleNoticeDialog_Void);
			bNeedCheckGLSMessage = false;
			
			return true;
		}
		else if( UserNoticeDataInfo.shared.IsNotOpenNoticeMessage() && bNeedCheckSystemMessage)
		{
			GUISystemMessagePaper.Show( TryMainTitleNoticeDialog_Void);
			bNeedCheckSystemMessage = false;
			
			return true;
		}
		else if( bNeedCheckGLS_GameVersion  && GLSLoader.shared != null && GLSLoader.shared.bResult && GLSLoader.shared.isNeedUpdate())
		{
			GUIGlobalDialog.Create_YesNo( DoAppUpdate, TryMainTitleNoticeDialog).Show( 401060455);
			bNeedCheckGLS_GameVersion = false;
			
			return true;
		}
		else
		{
			if( UserGiftBoxInfo.shared.CheckNewGiftAndNotice( TryMainTitleNoticeDialog))
			{
				return true;
			}
			
			MultiplayData.shared.SetBlockingRequestMatching( false);
		}
		
		return true;
	}
	
	private void LoginCheckResult( bool bResult)
	{
		if( bResult)
		{
			TryMainTitleNoticeDialog();
			
			UserMessengerCommunity.shared.UpdateGifts();
		}
	}
	
	private bool DoAppUpdate()
	{
		BF2Global.shared.OpenAppUpdate();
		TryMainTitleNoticeDialog();
		
		return true;
 	}
	
	private bool TryReviewAchievement()
	{
		// With no network, a confirm dialog returns to the notice chain instead of opening the
		// review page.
		if( Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIGlobalDialog.Create_Confirm( TryMainTitleNoticeDialog).Show( 401060190);
			
			return true;
		}
		else
		{
			Application.OpenURL( BF2Global.shared.GetReviewURL());
		
			// The achievement is marked complete and input is disabled; the coroutine grants the
			// reward and re-enables input 1 second later.
			UserAchievement.shared.SetComplete( 701010040);
			
			InputControl.shared.InputDisable();
			StartCoroutine( MyCoroutine());
		}
		
		TryMainTitleNoticeDialog();
		return true;
	}
	
	IEnumerator MyCoroutine()
	{
	    yield return new WaitForSeconds( 1.0f);
	    
		GUIAchievementReward.shared.SetupReward( 701010040);
		InputControl.shared.InputEnable();
	}
	
	private bool Try_Facebook_GameServer_Success()
	{
		AccountInfo.shared.SetbValidate( true);
		GotoCharacterSelect();
		
		return true;
	}
	
	private bool OfflinePlay()
	{
		GotoCharacterSelect();
		
		return true;
	}
	
	private bool TryOfflinePlay()
	{
		// A NONE account becomes UNKNOWN so that offline play has an account, left unvalidated.
		if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
		{
			AccountInfo.shared.SetAccount( enACCOUNT_TYPE.UNKNOWN, "Unknown");
		}
		AccountInfo.shared.SetbValidate( false);
	
		OfflinePlay();
		
		return true;
	}
	

	
	private bool Try_Guest_Gameserver_Success()
	{
		AccountInfo.shared.SetAccount( enACCOUNT_TYPE.GUEST, "GuestID");
		AccountInfo.shared.SetbValidate( true);
		
		GotoCharacterSelect();
		
		return true;
	}
	
	/// <summary>
	/// A created Facebook or Guest account is stored unvalidated and goes to offline play. Any
	/// other type reopens creation, and a cancel shows a confirm dialog that also reopens it, so
	/// declining loops back to the creation UI.
	/// </summary>
	private void actionCreateAccountResult( bool bCreated, enACCOUNT_TYPE accountType)
	{
		if( bCreated)
		{
			if( accountType == enACCOUNT_TYPE.FACEBOOK)
			{
				AccountInfo.shared.SetAccount( enACCOUNT_TYPE.FACEBOOK, BF2FacebookJoin.strAccountID);
				AccountInfo.shared.SetbValidate( false);
				
				TryOfflinePlay();
			}
			else if( accountType == enACCOUNT_TYPE.GUEST)
			{
				AccountInfo.shared.SetAccount( enACCOUNT_TYPE.GUEST, GUIGlobalCreateAccount.guestID);
				AccountInfo.shared.SetbValidate( false);
				
				TryOfflinePlay();
			}
			else
			{
				GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);			
			}
		}
		else
		{
			GUIGlobalDialog.Create_Confirm( OpenCreateAccount).Show( 401060130);	
			
		}
	}
	
	private bool OpenCreateAccount()
	{
		GUIGlobalCreateAccount.CreateAccount( actionCreateAccountResult);			
		
		return true;
	}
	
	private void actionFacebookValidateCheck( bool bValidate)
	{
		if( !bValidate)
		{
			OpenCreateAccount();	
		}
		else
		{
			RequestNotLogin( requestSend_Login);
		}
	}

	private bool GotoCharacterSelect()
	{
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.CHARACTER_SELECT);

		return true;
	}
	
	/// <summary>
	/// Deactivates the object only when it finished fully transparent, which is the case after
	/// Hide's fade and not after Show's.
	/// </summary>
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		if( playObjectBase.GetColor().a == 0)
			playObjectBase.gameObject.SetActive( false);
	}	
	
	/// <summary>
	/// Hides both moving titles and runs the end-of-DOWN handling at once, including the account
	/// routing.
	/// </summary>
	public void SkipTitleUpDown()
	{
		titleUP.gameObject.SetActive( false);
		titleDOWN.gameObject.SetActive( false);
		
		PlayEndDelegate( titleDOWN);
	}
	
	public void Show()
	{
		// Starts titleStay fully transparent and fades it in to opaque over 1.0.
		titleStay.SetColor( new Color( 1.0f, 1.0f, 1.0f, 0.0f));			
		titleStay.gameObject.SetActive( true);
		
		PlayObjectTransitionColor.CreateTransition( titleStay, new Color( 1.0f, 1.0f, 1.0f, 1.0f), 1.0f, -1000);	
	}
	
	public void Hide()
	{
		PlayObjectTransitionColor.CreateTransition( titleStay, new Color( 1.0f, 1.0f, 1.0f, 0.0f), 0.5f, -1000, PlayObjectTransitionEndDelegate);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		shared = null;
	}
}
