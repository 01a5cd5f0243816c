/*
 * Shows a modal challenge invitation with accept and decline buttons, and runs the server
 * handshake that follows an accept. Show builds the single instance and hooks TouchBegin into
 * InputControl. Accepting requests JoinLobby; a successful JOIN_LOBBY reply requests FindRoom for
 * the challenger's serial; a successful FIND_ROOM reply fades in a waiting panel with a cancel
 * button and rotating tips. ServerEventHandler then either moves to the stage scene or shows a
 * dialog and leaves the lobby. Declines, failures and cancels close through
 * ProcessChallengeEscape, and OnDestroy removes the input handlers; the bLeaveLobby,
 * bCancelPopupOpend and bEscaped flags stop leave requests, popups and the close from repeating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;

public class GUIGlobalMultiChallenge : BFPacketHandler
{
	// static public
	static public GUIGlobalMultiChallenge shared = null;
	/// <summary>
	/// Creates the dialog and registers its touch handler. The handler goes to the GUI override
	/// list when PlayObjectRootGUI exists, otherwise to the plain list; OnDestroy deletes both
	/// keys, so either path is cleaned up.
	/// </summary>
	static public GUIGlobalMultiChallenge Show( CloseDialog_End deleClose, string challengeUserName, uint challengeUserSN )
	{
		GUIGlobalMultiChallenge multiChallenge = null;
		GameObject multiChallengeGO = GameObject.Find( "multiChallengeGO" );
		// A GameObject with this name means a challenge dialog is already up, so the caller gets
		// null and no second dialog is made.
		if( multiChallengeGO != null )
		{
			return null;
		}
		
		multiChallengeGO = new GameObject( "multiChallengeGO" );
		multiChallenge = multiChallengeGO.AddComponent<GUIGlobalMultiChallenge>();
		// The close callback is stored before Init_UIs, and the serial must be set before any
		// accept, because TouchBegin and FindRoom read it.
		multiChallenge.deleClose_End = deleClose;
		multiChallenge.Init_UIs();
		multiChallenge.SetChallengeUserName( challengeUserName );
		
		multiChallenge.challengeUserName = challengeUserName;
		multiChallenge.challengeUserSN = challengeUserSN;

		
		if( PlayObjectRootGUI.shared != null )
		{
			InputControl.shared.ADD_DelegateMethod_Override_GUI( multiChallenge.TouchBegin, null, null, -8998, false );
		}
		else
		{
			InputControl.shared.ADD_DelegateMethod( multiChallenge.TouchBegin, null, null, -89994 );
		}
		
		return multiChallenge;
	}
	
	// variable
	//---------------------------------------------------------------------------------------------
	private PlayObjectPanel playObjectRootPanel;
	private PlayObjectPanel panelWaitingMode;
	
	private AnimationPlay aniMultiChallengeWindow;
	
	private SpritePlay sprGrayMask;
	private SETextMesh_Play txtChallengeContent;
	private SpritePlay sprChallengeCall;
	private SpritePlay sprChallengeEscape;
	
	private CloseDialog_End deleClose_End;

	private string challengeUserName = null;
	private uint challengeUserSN = 0;
	
	private float fTipShowTime = 0f;
	
	private SETextMesh_Play textTip;
	private SETextMesh_Play textTitle;
	private SpritePlay sprCancel;
	
	// #31562]	
	private bool	bLeaveLobby	= false;
	private bool	bAccept		= false;
	private bool	bStarted	= false;
	private bool	bCancelPopupOpend = false;
	
	private bool	bEscaped = false;

	///========================================================================================================================
	///		Init
	/// 
	///========================================================================================================================

	protected override void Awake()
	{
		// shared is set before base.Awake runs, and MultiplayActive is raised here; OnDestroy
		// lowers it again unless a game started.
		shared = this;
		base.Awake();
		
		MultiplayData.shared.MultiplayActive = true;

		// The stage is paused only when a stage and its pause GUI both exist; deleTransitionEnd
		// undoes it under the same condition.
		if( StageManager.shared != null && GUIStagePause.shared != null )
		{
			GUIStagePause.shared.SetPauseEnviroment();
		}
	}
	
	/// <summary>
	/// Builds the invitation window under a root panel placed at screen centre. The dialog is built
	/// first and the waiting panel second, so the waiting panel sits above it.
	/// </summary>
	private void Init_UIs()
	{
		playObjectRootPanel = PlayObjectPanel.CreatePanel( BF2Global.shared.GetCurrentGUICustum(), "GUIGlobalMultiChallenge" );
		playObjectRootPanel.SetWorldPosition( BF2Screen.center );

		PlayObjectPanel panelDefaultMode= PlayObjectPanel.CreatePanel( playObjectRootPanel );
		// This offset cancels the root's centre position, so children of panelDefaultMode use
		// screen coordinates.
		panelDefaultMode.SetPosition( -BF2Screen.center );
		
		sprGrayMask = SpritePlay.CreateEntireImage( panelDefaultMode );
		sprGrayMask.SetColor( new Color( 0.0f, 0.0f, 0.0f, 0.5f ) );
		sprGrayMask.SetPosition( 480, 320 );

		aniMultiChallengeWindow = AnimationPlay.CreateAnimationPlay( panelDefaultMode, BF2FilePath.MULTI + "MULTI_CHALLENGE_WINDOW.ANI", 0 );
		aniMultiChallengeWindow.SetPosition( BF2Screen.center );
		// When the opening animation ends, SetMultiChallengeDefaultWindow switches the window to
		// its next animation.
		aniMultiChallengeWindow.playEndDelegate = SetMultiChallengeDefaultWindow;
		
		PlayObjectPanel panelContent = PlayObjectPanel.CreatePanel( panelDefaultMode );
		panelContent.SetPosition( BF2Screen.center );
		
		txtChallengeContent = SETextMesh_Play.CreateTextMeshPlay( panelContent, 403070040 );
		txtChallengeContent.SetPosition( -220.0f, 0.0f - 3.0f );
		
		sprChallengeCall = GUIHelperClass.CreateButton( panelContent, enGUI_GLOBAL_DIALOG_BTN.YES, 403010270 );
		sprChallengeCall.SetPosition( -116, 116 );
		sprChallengeCall.SetScale( 0.8f );

		sprChallengeEscape = GUIHelperClass.CreateButton( panelContent, enGUI_GLOBAL_DIALOG_BTN.NO, 403010280 );
		sprChallengeEscape.SetPosition( 116, 116 );
		sprChallengeEscape.SetScale( 0.8f );
			
		PlayObjectTransitionColor.CreateTransitionFadeIn( panelContent, 0.25f, null );
		
		playObjectRootPanel.UpdateAnimationRecursively();
	
		CreateWaitingModePanel();
		
	}

	/// <summary>
	/// The waiting panel is built up front with alpha 0, so it stays invisible until SetWaitingMode
	/// fades it in.
	/// </summary>
	private void CreateWaitingModePanel()
	{
		panelWaitingMode = PlayObjectPanel.CreatePanel( playObjectRootPanel );
		panelWaitingMode.SetColor( new Color( 1, 1, 1, 0 ) );
		panelWaitingMode.SetWorldPosition( 0, 0 );

		SpritePlay globalDialogMask = SpritePlay.CreateEntireImage( panelWaitingMode );
		globalDialogMask.SetColor( new Color( 0.0f, 0.0f, 0.0f, 0.8f ) );
		
		AnimationPlay aniLoading = AnimationPlay.CreateAnimationPlay( panelWaitingMode, BF2FilePath.EFFECT + "LOADING.ANI", 0 );
		aniLoading.SetPosition( 480, 280 );
		
		textTitle = SETextMesh_Play.CreateTextMeshPlay( panelWaitingMode, 403040230 );

		textTitle.SetPosition( 480, 115 );
		textTitle.SetCenterAlignment();

		textTip = SETextMesh_Play.CreateTextMeshPlay( panelWaitingMode, 403020270 );
		textTip.SetCenterAlignment();
		textTip.SetPosition( 480, 455 );
			
		// The cancel button starts fully opaque, which TouchBegin_WaitingMode needs before it
		// accepts a tap on it.
		sprCancel = GUIHelperClass.CreateButton( panelWaitingMode, enGUI_GLOBAL_DIALOG_BTN.NO, 403010260 );
		
		sprCancel.SetPosition( 810, 580 );

		panelWaitingMode.UpdateAnimationRecursively();
	}
	
	/// <summary>
	/// Called only after a successful FIND_ROOM reply. It fades the waiting panel in and adds the
	/// waiting-mode touch handler unless that key is already registered.
	/// </summary>
	private void SetWaitingMode()
	{
		PlayObjectTransitionColor.CreateTransitionFadeIn( panelWaitingMode, 0.5f, null );
		
		if( InputControl.shared.IsContain_DelegateMethod( -89995 ) == false )
		{
			if( PlayObjectRootGUI.shared != null )
			{	
				InputControl.shared.ADD_DelegateMethod_Override_GUI( TouchBegin_WaitingMode, null, null, -8999, false );
			}
			else
			{
				InputControl.shared.ADD_DelegateMethod( TouchBegin_WaitingMode, null, null, -89995 );	
			}	
		}
	}
	
	///========================================================================================================================
	///		TouchBegin
	/// 
	///========================================================================================================================
	#region TouchBegin
	private bool		TouchBegin_WaitingMode( Vector2 vLTPos, BF2Touch touch )
	{
		if( PlayObjectTransitionManager.shared.IsContain( panelWaitingMode ) == true )
		{			
			return true;
		}
		
		// The exact alpha check turns the button off once NOTIFY_ROOM_FROZEN sets its alpha to
		// 0.99.
		if( sprCancel.GetColor().a == 1.0f && sprCancel.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			
			// bLeaveLobby stops a second leave request if cancel is tapped again, or if a leave
			// was already sent from a server event.
			if( !bLeaveLobby )
			{
				Request( requestSend_LeaveLobby );	
			}
			
			return true;			
		}
		
		return true;
	}
	
	/// <summary>
	/// Callback for Request. It leaves the lobby only when bConnect is true. Marking bLeaveLobby
	/// first keeps the server-event branches from sending another leave.
	/// </summary>
	private bool requestSend_LeaveLobby( bool bConnect )
	{
		if( bConnect )
		{
			
			bLeaveLobby = true;
			
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.LEAVE_LOBBY );
			BFProxyServer.shared.Server.LeaveLobby();
 
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Handles the invitation buttons and returns true in all cases, so touches never reach
	/// anything underneath the dialog.
	/// </summary>
	private bool		TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( sprChallengeCall.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			
			bAccept = true; // #31562
			
			// On accept, the challenger's entry is removed from the time map.
			MultiplayData.shared.dicLastValidateRequestedTime.Remove( this.challengeUserSN );
			ProcessChallengeCall();
			
			return true;
		}
		else if( sprChallengeEscape.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			
			if( bAccept == false )
			{
				// On a decline before any accept, the current time is stored for this challenger.
				// Remove comes first because Dictionary.Add throws when the key already exists.
				MultiplayData.shared.dicLastValidateRequestedTime.Remove( this.challengeUserSN );
				MultiplayData.shared.dicLastValidateRequestedTime.Add( this.challengeUserSN, System.DateTime.Now );
			}
			
			ProcessChallengeEscape();
			
			return true;	
		}
		
		return true;
	}
	#endregion
	
	private void SetChallengeUserName( string userName )
	{
		// Puts the challenger's name into slot 0 of the table text's format.
		txtChallengeContent.textMesh.SetAppendFormatInTable( 0, userName );
	}
	
	private void SetMultiChallengeDefaultWindow( PlayObjectBase obj )
	{
		this.aniMultiChallengeWindow.SetAnimation( 1 );
		this.aniMultiChallengeWindow.bEndAnimation = false;
		this.aniMultiChallengeWindow.SetMaxLoopCnt( 0 );	
	}	
	
	/// <summary>
	/// Keeps the panels placed for whichever parent holds the root. When it is the root GUI, the
	/// root sits at the origin and the waiting panel is offset by the negative centre.
	/// </summary>
	private void FixedUpdate()
	{
		
		if( playObjectRootPanel.parentPlayObject == PlayObjectRootGUI.shared )
		{
			playObjectRootPanel.SetWorldPosition( 0, 0 );	
			
			if( panelWaitingMode != null )
			{
				panelWaitingMode.SetWorldPosition( -BF2Screen.center );
			}
		}
		else
		{
			playObjectRootPanel.SetWorldPosition(  BF2Screen.center );
			if( panelWaitingMode != null )
			{
				panelWaitingMode.SetWorldPosition( 0, 0 );
			}
		}
		
		// The tip timer only runs while no transition is active on textTip. Example: about 7 s
		// visible, then a 0.25 s fade-out, a new string, and a 0.25 s fade-in.
		if( PlayObjectTransitionManager.shared.IsContain( textTip ) == false )
		{
			fTipShowTime += Time.deltaTime;
			if( fTipShowTime >= 7.0f )
			{
				fTipShowTime = 0.0f;
				PlayObjectTransitionColor.CreateTransitionFadeOut( textTip, 0.25f, new PlayObjectTransitionEndDelegate(TipFadeOut_End) );
			}
		}
	}
	
	/// <summary>
	/// Runs at the end of the tip fade-out. It swaps in a random string from the text's table and
	/// fades it back in, which lets FixedUpdate's timer start again.
	/// </summary>
	public void			TipFadeOut_End( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		textTip.textMesh.SetText( textTip.textMesh.GetTable().GetRandomString() );
		PlayObjectTransitionColor.CreateTransitionFadeIn( textTip, 0.25f, null );
	}
	
	private void			ProcessChallengeCall()
	{
		Request( requestSend_JoinLobby );
	}
	
	/// <summary>
	/// Callback for Request after an accept. With a connection it asks to join the lobby and waits
	/// for the JOIN_LOBBY reply; without one it shows a confirm dialog that closes this window.
	/// </summary>
	private bool	requestSend_JoinLobby( bool bConnect )
	{	
 
		if( bConnect )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.JOIN_LOBBY );
			BFProxyServer.shared.Server.JoinLobby();
			return true;
		}
		else
		{
			GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape ).Show( 401060410 );
		}
		
		return false;
	}
	
	private void 			PlayObjectTransitionEndDelegate_WaitingPanelHide( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		InputControl.shared.DEL_DelegateMethod( -89995 );
		InputControl.shared.DEL_DelegateMethod_Override_GUI( -8999 );
	}
	
	// BFPacketHnadler
	override protected void ServerEventHandler( NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2 )
	{
		base.ServerEventHandler( code, retCode, param1, param2 );
		
		switch( code )
		{
			// A frozen room with no opponents means the challenge failed. A frozen room with an
			// opponent means the match is about to start.
			case NOTIFY_EVENT_CODE.NOTIFY_ROOM_FROZEN:
			{
				if( BFProxyServer.shared.Server.MultiRoom.Oppos.Count == 0 )
				{

					// The popup and leave are sent once. bCancelPopupOpend is set either way so
					// later freeze or enter events don't repeat them.
					if( bCancelPopupOpend == false && bLeaveLobby == false )
					{
						GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape );
						dialog.Show( 403060200 );
						dialog.text.textMesh.SetAppendFormatInTable( 0, challengeUserName );
						GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.LEAVE_LOBBY );
						BFProxyServer.shared.Server.LeaveLobby();
						
						bLeaveLobby = true;
						
					}
					
					bCancelPopupOpend = true;
				}
				else
				{
					textTitle.textMesh.SetTable( 403040240 );
					
					SESoundManager.shared.PlayClip( enSoundType.ETC, 7 );
					
					PlayObjectTransitionColor.CreateTransitionFadeOut( sprCancel, 0.5f, null );
					// Alpha is pushed below 1 at once, so cancel taps are refused even before the
					// fade-out ends.
					sprCancel.SetColor( new Color( 1.0f, 1.0f, 1.0f, 0.99f ) );
				}
			}
			break;
			
			case NOTIFY_EVENT_CODE.NOTIFY_GAME_STARTED:
			{
				StageManager.stageID = BFProxyServer.shared.CachedMultiRoom.MapCode;
				
				StageManager.s_angler = UserProfileInfo.shared.lastPlayedAngler;
				StageManager.s_playMode = UserProfileInfo.shared.lastPlayedMode;

				BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.STAGE, true );
				
				// bStarted keeps OnDestroy from clearing MultiplayActive during the scene change.
				bStarted = true;
			}
			break;
			
			case NOTIFY_EVENT_CODE.LEAVE_LOBBY:
			{
				// Replies count only while bWaitingResponse is set. Stale or duplicate replies are
				// dropped.
				if( false == bWaitingResponse )
				{
					break;	
				}
				
				bWaitingResponse = false;
			
				if( retCode == 0 )
				{
					// A successful leave closes the dialog at once. A failed leave shows a confirm
					// dialog that closes it.
					ProcessChallengeEscape();
				}
				else
				{
					GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape ).Show( 401060410 );
				}		
			}
			break;
			
			case NOTIFY_EVENT_CODE.JOIN_LOBBY:
			{
				if( false == bWaitingResponse )
				{
					break;	
				}
				
				bWaitingResponse = false;
				
				if( retCode == 0 )
				{
					// The flag is raised again before FindRoom so that its FIND_ROOM reply passes
					// the gate below.
					bWaitingResponse = true;
					
					GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.FIND_ROOM );
					BFProxyServer.shared.Server.FindRoom( challengeUserSN, 0, 0, 0 );
					
				}
				else
				{
					GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape ).Show( 401060410 );
				}
				
			}
			break;
			
			case NOTIFY_EVENT_CODE.FIND_ROOM:
			{
				if( false == bWaitingResponse )
				{
					break;	
				}
				
				bWaitingResponse = false;
				
				if( retCode == 0 )
				{
					SetWaitingMode();
				}
				else
				{
					
					// A failed room search shows the failure dialog and leaves the lobby, unless a
					// leave was already sent.
					if( bLeaveLobby == false )
					{
						GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape );
						dialog.Show( 403060200 );
						dialog.text.textMesh.SetAppendFormatInTable( 0, challengeUserName );
						GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.LEAVE_LOBBY );
						BFProxyServer.shared.Server.LeaveLobby();

						bLeaveLobby = true;
					}
					
				}
			}
			break;
			
			case NOTIFY_EVENT_CODE.NOTIFY_OPPO_ENTERED_ROOM:
			{
				// Handled like an empty frozen room: it is treated as failed only when the room is
				// frozen and has no opponents.
				if( BFProxyServer.shared.Server.MultiRoom.IsFrozen == true && BFProxyServer.shared.Server.MultiRoom.Oppos.Count == 0 )
				{
					if( bCancelPopupOpend == false && bLeaveLobby == false )
					{
						GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape );
						dialog.Show( 403060200 );
						dialog.text.textMesh.SetAppendFormatInTable( 0, challengeUserName );

						GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.LEAVE_LOBBY );
						BFProxyServer.shared.Server.LeaveLobby();

						bLeaveLobby = true;
						
					}
					
					bCancelPopupOpend = true;
				}
			}
			break;
				
			case NOTIFY_EVENT_CODE.NOTIFY_USER_LEFT_LOBBY:
			{
				// Unlike the other failure branches, this one has no flag guard. Each notification
				// opens its own dialog, and ProcessChallengeEscape's guard keeps the close to one.
				GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape );
				dialog.Show( 403060200 );
				dialog.text.textMesh.SetAppendFormatInTable( 0, challengeUserName );
			}
			break;
				
			case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			{	
				// The error dialog appears only if a server reply was pending when the connection
				// dropped.
				if( bWaitingResponse )
				{	
					GUIGlobalDialog.Create_Confirm( ProcessChallengeEscape ).Show( 401060410 );
				}
				
				bWaitingResponse = false;
			}
			break;
			
		}
	}
	
	/// <summary>
	/// Single close path for every dialog and button. bEscaped makes repeat calls return false.
	/// Closing shrinks the root panel to zero scale, and teardown waits for that transition to end.
	/// </summary>
	private bool		ProcessChallengeEscape()
	{
		if( this.bEscaped )
		{
			return false;
		}
		
		this.bEscaped = true;
		PlayObjectTransitionScale.CreateTransition( playObjectRootPanel, Vector2.zero, 1.0f, 1000, new PlayObjectTransitionEndDelegate(deleTransitionEnd) );
		
		return true;
	}
	
	/// <summary>
	/// Runs when the shrink ends: it unpauses the stage if one was paused, destroys the GameObject,
	/// then calls the close callback.
	/// </summary>
	private void		deleTransitionEnd( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		if( StageManager.shared != null && GUIStagePause.shared != null )
		{
			GUIStagePause.shared.UnSetPauseEnviroment();
		}
		
		Destroy( gameObject );
		
		if( deleClose_End != null )
		{
			deleClose_End();
		}
	}
    
	protected override void OnDestroy()
	{
		shared = null;
		
		base.OnDestroy();
		
		if( playObjectRootPanel != null )
		{
			playObjectRootPanel.Destroy();
		}
		// MultiplayActive is lowered only when no game started, since NOTIFY_GAME_STARTED hands
		// the multiplayer session to the next scene.
		if( !bStarted && MultiplayData.shared != null )
		{
			MultiplayData.shared.MultiplayActive 	= false;
		}
		
		deleClose_End = null;
		
		// All four handler keys are removed whichever registration paths were taken, so no touch
		// callback points at a destroyed object.
		InputControl.shared.DEL_DelegateMethod( -89994 );
		InputControl.shared.DEL_DelegateMethod( -89995 );
		
		InputControl.shared.DEL_DelegateMethod_Override_GUI( -8998 );
		InputControl.shared.DEL_DelegateMethod_Override_GUI( -8999 );
	}
}
