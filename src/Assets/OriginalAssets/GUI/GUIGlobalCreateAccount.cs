/*
 * Shows a modal account dialog that offers Facebook sign-in and, when no built-in Facebook ID is
 * present, a guest option, then runs the server requests behind the chosen option and reports the
 * outcome through one static callback. CreateAccount creates a GameObject carrying this component,
 * and Awake registers it as the shared instance. PrivateShow builds the buttons, and TouchBegin
 * sends each tap down the Facebook path or the guest path. On the Facebook path a successful join
 * checks the user ID, an existing ID then logs in, and a successful login leads to a sync prompt
 * or the title scene. On the guest path the returned guest ID is stored in guestID before
 * reporting and hiding. Hide releases the shared slot, while Hide_End and OnDestroy destroy the
 * panel and the GameObject.
 */
using UnityEngine;


public class GUIGlobalCreateAccount : BFPacketHandler
{
	/// <summary>
	/// Holds the ID from the last successful GET_GUEST_ID response and stays "Unknown" until one
	/// arrives.
	/// </summary>
	public static string				guestID = "Unknown";
	GUIGlobalDialog					dialog = null;
	
	PlayObjectPanel					panel = null;
	
	SpritePlay							btnFaceBook = null;
	SpritePlay							btnGuest = null;
	
	/// <summary>
	/// Called with true when a guest ID arrives, when a guest retry is cancelled, or when the
	/// Facebook ID is not on the server yet, and with false when a Facebook join, check or login
	/// fails.
	/// </summary>
	protected static System.Action<bool, enACCOUNT_TYPE>			actionCreateAccount = null;

	/// <summary>
	/// Non-null while a dialog exists, so CreateAccount ignores further calls until Hide or
	/// OnDestroy clears it.
	/// </summary>
	protected static GUIGlobalCreateAccount shared = null;
	
	protected		override void		Awake()
	{
		base.Awake();
		
		shared = this;
	}
	
	private void	PrivateShow()
	{
		// Layout happens at scale 1 so GetBoundaryRect measures the full-size panel, and the scale
		// drops to 0 only at the end.
		dialog = GUIGlobalDialog.Create();
		
		dialog.Show( 401070070u, 560f, 220f );
			
		panel = PlayObjectPanel.CreatePanel( dialog.panel );
		
		dialog.deleBeginMethod_Intercept = TouchBegin;
		dialog.deleHide_End = Hide_End;
		
		dialog.panel.SetScale( 1f );
		dialog.panel.UpdateAnimationRecursively();

		// The guest button exists only without a built-in Facebook ID, and then the two buttons
		// sit at x -120 and 120. Otherwise the Facebook button is centred at x 0.
		bool			bisFBClickConfirm = false;
		if( ! BF2Global.shared.isFacebookID_BuiltIn() ) bisFBClickConfirm = true;
		
		btnFaceBook = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON + "UI_POPUP_BUTTON.ISP", 3 );
		if( bisFBClickConfirm )
		{
			btnGuest = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON + "UI_POPUP_BUTTON.ISP", 2 );
			btnGuest.SetPosition( 120f, 80f );
			btnGuest.CreateText( 401010090u );
			btnFaceBook.SetPosition( -120f, 80f );
		}
		else
		{
			btnFaceBook.SetPosition( 0f, 80f );
		}
		panel.UpdateAnimationRecursively();
		
		SERect rect;
		dialog.panel.GetBoundaryRect( out rect );
		
		// Places the dialog text 20 units above the panel's top-centre.
		dialog.text.SetWorldPosition( rect.centerUp + new Vector2( 0, 20f ) );
		dialog.text.SetCenterUpAlignment();
		
		// A full-screen black image fades from alpha 0 to 0.5 over 0.5 seconds.
		SpritePlay trancition = SpritePlay.CreateEntireImage();
		trancition.SetColor( new Color( 0f, 0f, 0f, 0f ) );
		PlayObjectTransitionColor.CreateTransition( trancition, new Color( 0f, 0f, 0f, 0.5f ), 0.5f );
		dialog.panel.playObjectManager.InsertToFront( trancition );
		
		dialog.panel.SetScale( 0f );
		dialog.panel.UpdateAnimationRecursively();
	}
	
	static public void				CreateAccount( System.Action<bool, enACCOUNT_TYPE> actionCreateAccount_ )
	{
		if( shared != null )
			return;
		
		// AddComponent runs Awake at once, which sets shared, so a second call made before
		// PrivateShow returns is still ignored.
		actionCreateAccount = actionCreateAccount_;
		
		GameObject go = new GameObject( "GUIGlobalCreateAccount" );
		GUIGlobalCreateAccount	checker = go.AddComponent<GUIGlobalCreateAccount>();
		
		checker.PrivateShow();
	}
	
	void							Hide()
	{
		// Clearing shared first lets a new CreateAccount run, and the GameObject is destroyed
		// later in Hide_End.
		shared = null;
		
		dialog.Hide();
		dialog.deleBeginMethod_Intercept = null;
		dialog = null;
	}

	/// <summary>
	/// Each requestSend_ method sends its packet and returns true when bConnect is set. Otherwise
	/// it opens a retry dialog that pairs the method with its cancel handler and returns false.
	/// </summary>
	bool					requestSend_CheckFacebookID( bool bConnect )
	{
		if( bConnect )
		{
			//페이스북 회원 정보를 가져오는 중입니다.		
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.CHECK_USER_ID );

			BFProxyServer.shared.Server.CheckUserID( ElmeMex.Game.BigFish2.USER_TYPE_CODE.FACEBOOK, BF2FacebookJoin.strAccountID );
			return true;
		}
		OpenRetryDialogNotLogin( requestSend_CheckFacebookID, FacebookCheckUserID_Failed );
		
		return false;
	}
	void					FacebookJoinResult( bool bCreate )
	{
		Debug.Log("FacebookJoinResult/FacebookJoinResult/FacebookJoinResult");
		// A failed join reports false but leaves the dialog open.
		if( bCreate )
		{
			RequestNotLogin( requestSend_CheckFacebookID );
			return;
		}
		actionCreateAccount( false, enACCOUNT_TYPE.FACEBOOK );
	}

	bool					FacebookCheckUserID_Failed()
	{
		actionCreateAccount( false, enACCOUNT_TYPE.FACEBOOK );
		return true;
	}


	bool					requestSend_FacebookLogin( bool bConnect )
	{
		if( bConnect )
		{
			//GameServer에 로그인 하는 중입니다.		
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LOGIN );
			
			ElmeMex.Game.BigFish2.User user = new ElmeMex.Game.BigFish2.User();
			user.TypeCode	= ElmeMex.Game.BigFish2.USER_TYPE_CODE.FACEBOOK;
			user.UserID		= BF2FacebookJoin.strAccountID;
			// The password is derived from the same account ID that is sent as UserID.
			user.Pwd		= AccountInfo.GetMakingPassword( BF2FacebookJoin.strAccountID );
			
			BFProxyServer.shared.Server.Login( user, BF2TableElementString.LocaleCode );
			return true;
		}
		OpenRetryDialogNotLogin( requestSend_FacebookLogin, FacebookCheckUserID_Failed );
		return false;
	}
	bool					requestSend_GetGuestID( bool bConnect )
	{
		if( bConnect )
		{
			//게스트 ID를 가져오는 중입니다.		
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_GUEST_ID );

			BFProxyServer.shared.Server.GetGuestID();
			return true;
		}
		OpenRetryDialogNotLogin( requestSend_GetGuestID, GetGuestID_Cancel );
		return false;
	}
	
	public bool		TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Both buttons are tested on their own against the touch as a screen-position rate, and
		// the method returns true on every path.
		if( btnFaceBook.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			Debug.Log("GUIGlobalCreateAccount - TouchBegin");
			//페이스북 로그인을 시도합니다.
			BF2Sound.PlayButtonPush();

			BF2FacebookJoin.TryJoin( FacebookJoinResult );
		}
		if( btnGuest != null && btnGuest.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BF2Sound.PlayButtonPush();
			RequestNotLogin( requestSend_GetGuestID );
		}
		
		return true;
	}
	
	/// <summary>
	/// Reports guest success without a new ID, so guestID keeps its earlier value.
	/// </summary>
	bool		GetGuestID_Cancel()
	{

		actionCreateAccount( true, enACCOUNT_TYPE.GUEST );
		
		Hide();

		return true;
	}
	
	bool		Sync_Ignore()
	{
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.MAIN_TITLE, true );
		
		return true;
	}
	
	bool		Sync_Want()
	{
		//동기화 하는 경우 로컬 상태 초기화
		AccountInfo.shared.Logout( true );

		return true;
	}

	protected override void			ServerEventHandler( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler( code, retCode, param1, param2);
		switch( code )
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LOGIN:
			{
				// Clearing the flag on each response stops a later disconnect from reopening a
				// retry dialog.
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					AccountInfo.shared.SetAccount( enACCOUNT_TYPE.FACEBOOK, BF2FacebookJoin.strAccountID );
					AccountInfo.shared.SetbValidate( true );
					
					// When IsSync is false the user chooses between keeping the server account and
					// going to the title, or logging out locally.
					if( BFProxyServer.shared.Server.Me.IsSync == false )
					{
						//기기에 H20이 있지만 기존 계정 상태와 기기에 저장된 게스트 상태가 서로 다름(기기 역동기화 요청)
						GUIGlobalDialog.Create_YesNo( Sync_Ignore, Sync_Want ).Show( 401070360u );
					}
					else
					{
						Sync_Ignore();
						return;
					}
				}
				else if( retCode == 120121042 )
				{
					//바스켓 XP 및 경험치가 서버에 없어서 사용자 생성이 안됨
					GUIGlobalDialog.Create_Confirm( FacebookCheckUserID_Failed ).Show( 401060440u );
				}
				else
				{
					// Any other nonzero code offers a retry of the login, and cancelling it
					// reports failure.
					OpenRetryDialogNotLogin( requestSend_FacebookLogin, FacebookCheckUserID_Failed );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.CHECK_USER_ID:
			{
				bWaitingResponse = false;
				if(retCode == 0)
				{
					// For this event param1 carries a bool that says whether the Facebook ID
					// already exists.
					bool bExist = (bool)param1;
					
					if( bExist == false )
					{
						// An unknown ID hands account creation to the caller without hiding this
						// dialog.
						actionCreateAccount( true, enACCOUNT_TYPE.FACEBOOK );
						return;
					}
					
					RequestNotLogin( requestSend_FacebookLogin );
				}
				else
				{
					OpenRetryDialogNotLogin( requestSend_CheckFacebookID, FacebookCheckUserID_Failed );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_GUEST_ID:
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					guestID = (string)param1;
					actionCreateAccount( true, enACCOUNT_TYPE.GUEST );
					Hide();
				}
				else
				{
					OpenRetryDialogNotLogin( requestSend_GetGuestID, GetGuestID_Cancel );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// delegateSendPacket_Called shows which request was in flight, so the matching retry
			// dialog can reopen.
			if(bWaitingResponse == true)
			{
				if( delegateSendPacket_Called == requestSend_GetGuestID )
				{
					OpenRetryDialogNotLogin( requestSend_GetGuestID, GetGuestID_Cancel );
				}
				else if( delegateSendPacket_Called == requestSend_CheckFacebookID )
				{
					OpenRetryDialogNotLogin( requestSend_CheckFacebookID, FacebookCheckUserID_Failed );
				}
				else if( delegateSendPacket_Called == requestSend_FacebookLogin )
				{
					OpenRetryDialogNotLogin( requestSend_FacebookLogin, FacebookCheckUserID_Failed );
				}
			}
			bWaitingResponse = false;
			break;
		}
	}

	/// <summary>
	/// Registered as the dialog's hide-end delegate, this runs after Hide and destroys the panel
	/// and GameObject, which triggers OnDestroy.
	/// </summary>
	void		Hide_End()
	{
		if( panel != null )
		{
			panel.Destroy();
		}
		panel = null;
		
		DestroyImmediate( gameObject );
	}
	
	protected override void		OnDestroy()
	{
		base.OnDestroy();

		// Covers destruction without Hide. After Hide, dialog is null, so the dialog is not hidden
		// twice.
		if( dialog != null )
		{
			dialog.Hide();
			dialog.deleBeginMethod_Intercept = null;
			dialog = null;
		}

		if( panel != null )
		{
			panel.Destroy();
			panel = null;
		}
		
		shared = null;
	}
}
