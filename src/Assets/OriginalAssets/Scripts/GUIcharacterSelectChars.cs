/*
 * Runs character selection and first registration. Awake builds three character animations with
 * their graphs, names and descriptions, a backdrop dialog and a confirm button, then hooks
 * TouchBegin into input. Tapping a character highlights it; confirming opens nickname input, whose
 * completion saves the choice locally and starts the server chain: a guest ID if needed, then
 * registration, login and data sync before the world map. Server failures or disconnects offer a
 * retry or offline play.
 */
using UnityEngine;

public class GUICharacterSelectChars : BFPacketHandler {

	PlayObjectPanel				panel;

	GUIGlobalDialog				dialog;
	
	LinePlay					line;
	
	SpritePlay					btnConfirm; 

	SETextMesh_Play				textTitle; 

	/// <summary>
	/// Stays NONE until a character is tapped, then holds the tapped index cast to enANGLER, so
	/// array index i matches enANGLER value i.
	/// </summary>
	enANGLER					selectChar = enANGLER.NONE;
	/// <summary>
	/// All four arrays are walked together by loops over aniCharacters.Length, so they must keep
	/// the same length.
	/// </summary>
	AnimationPlay[] aniCharacters = new AnimationPlay[ 3 ];

	AnimationPlay[] aniPentaGraph = new AnimationPlay[ 3 ];

	SETextMesh_Play[] textCharName = new SETextMesh_Play[ 3 ];

	SETextMesh_Play[] textExplain = new SETextMesh_Play[ 3 ];
	/// <summary>
	/// Holds the last entered nickname and is passed to the nickname input each time it opens.
	/// </summary>
	string				strFianlName = string.Empty;
	protected override void		Awake()
	{
		base.Awake();
		
		panel	= PlayObjectPanel.CreatePanel( GUICharacterSelectCustum.shared );
		panel.SetPosition( 480f, 320f );
			aniCharacters[ 0 ] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_SELECT.ANI", 6 );
			aniPentaGraph[ 0 ] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_SELECT.ANI", 8 );
			
			aniCharacters[ 1 ] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_SELECT.ANI", 2 );
			aniPentaGraph[ 1 ] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_SELECT.ANI", 4 );
			
			aniCharacters[ 2 ] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_SELECT.ANI", 10 );
			aniPentaGraph[ 2 ] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_SELECT.ANI", 12 );
		
		// The dialog is only a translucent backdrop strip with its input disabled; its bounds
		// later place the name and description texts.
		dialog = GUIGlobalDialog.Create();
		
		dialog.Show( 0u, 750f, 40f );
		dialog.panel.SetColor( new Color( 1f, 1f, 1f, 0.8f ) );
		dialog.SetPosition( 480f, 125f );
		dialog.panel.SetScale( 1f );
		dialog.panel.UpdateAnimationRecursively();
		
		dialog.DisableInputControl();
		
		btnConfirm = GUIHelperClass.CreateButton( GUICharacterSelectCustum.shared, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 401010080u );
		btnConfirm.SetPosition( 840f, 580f );
		
		textTitle = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 401040160u );
		textTitle.SetCenterAlignment();
		textTitle.SetPosition( 480f, 47f );


		textExplain[ 0 ] = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 402020040u );
		textExplain[ 1 ] = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 402020060u );
		textExplain[ 2 ] = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 402020050u );

		textCharName[ 0 ] = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 402020045u );
		textCharName[ 1 ] = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 402020065u );
		textCharName[ 2 ] = SETextMesh_Play.CreateTextMeshPlay( GUICharacterSelectCustum.shared, 402020055u );
		
		SERect rect;
		dialog.panel.GetBoundaryRect( out rect );
		
		// Every character starts dimmed to 0.3 gray with its graph and texts hidden, so nothing
		// looks selected before the first tap.
		for ( int i = 0; i < aniCharacters.Length; ++i)
		{
			aniCharacters[ i ].SetColor( new Color( 0.3f, 0.3f, 0.3f, 1f ) );
			aniCharacters[ i ].bEndAnimation = true;
			aniPentaGraph[ i ].gameObject.SetActive( false );

			textCharName[ i ].SetCenterAlignment();
			// Names are center aligned, so adding half the width puts the left edge 20 inside the
			// dialog; e.g. left 105 and width 100 give center 175, spanning 125 to 225.
			textCharName[ i ].SetPosition( rect.left + textCharName[ i ].textMesh.GetSize().x / 2f + 20f, rect.center.y );
			textCharName[ i ].UpdateAnimationRecursively();

			textExplain[ i ].SetLeftUpAlignment();
			// Descriptions start the full name width plus 40 past the left edge, leaving a 20 gap
			// after the name; with the numbers above they start at 245.
			textExplain[ i ].SetPosition( rect.left + textCharName[ i ].textMesh.GetSize().x + 40f, 90f );
			textExplain[ i ].UpdateAnimationRecursively();


			textCharName[ i ].gameObject.SetActive( false );
			textExplain[ i ].gameObject.SetActive( false ); 
		}
		// Registered under id 901; OnDestroy removes it with the same id, so the two must match.
		InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 901 );
	}
	bool		InputNickName()
	{
		GUIGlobalNickNameInput.TryInput( NameInputComplete, strFianlName, enNICKNAME_INPUT_TYPE.MY_NAME );
		return true;
	}
	/// <summary>
	/// The confirm button is tested before the characters; returns true when the touch lands on
	/// either, false otherwise.
	/// </summary>
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( btnConfirm.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BF2Sound.PlayButtonPush();

			if( selectChar == enANGLER.NONE )
			{
				//캐릭터를 선택해 주세요.
				GUIGlobalDialog.Create_Confirm( null ).Show( 401060050u );
				return true;
			}
				
			GUIGlobalDialog.Create_Confirm( InputNickName ).Show( 401060040u );
			
			return true;
		}

		for ( int i = 0; i < aniCharacters.Length; ++i)
		{
			if( aniCharacters[ i ].checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
			{
				BF2Sound.PlayButtonPush();

				// Tapping the already selected character only plays the click sound.
				if( (int)selectChar == i )
				{
					return true;
				}

				selectChar = (enANGLER)i;
				// The chosen character is removed from the transition manager before its fade to
				// white is created below.
				PlayObjectTransitionManager.shared.Remove( aniCharacters[ i ] );
				// Every other character fades back to 0.3 gray over 0.5 and loses its graph and
				// texts.
				for ( int j = 0; j < aniCharacters.Length; ++j )
				{
					if( i == j )
						continue;
					aniCharacters[ j ].bEndAnimation = true;
					PlayObjectTransitionColor.CreateTransition( aniCharacters[ j ], new Color( 0.3f, 0.3f, 0.3f, 1f ), 0.5f );
					aniPentaGraph[ j ].gameObject.SetActive( false );

					textExplain[ j ].gameObject.SetActive( false );
					textCharName[ j ].gameObject.SetActive( false );
				}
				aniCharacters[ i ].bEndAnimation = false;
				aniPentaGraph[ i ].gameObject.SetActive( true );
				// The graph restarts from frame zero and plays one loop each time its character is
				// chosen.
				aniPentaGraph[ i ].SetFrameZero();
				aniPentaGraph[ i ].bEndAnimation = false;
				aniPentaGraph[ i ].SetMaxLoopCnt( 1 );

				textExplain[ i ].gameObject.SetActive( true );
				textCharName[ i ].gameObject.SetActive( true );

				PlayObjectTransitionColor.CreateTransition( aniCharacters[ i ], new Color( 1f, 1f, 1f, 1f ), 0.5f );

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// When connected, the wait for GET_GUEST_ID is registered before the request is sent;
	/// otherwise the retry dialog points back at this method, with offline play as the alternative.
	/// </summary>
	bool requestSend_GetGuestID( bool bConnected )
	{
		if( bConnected )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_GUEST_ID );
			BFProxyServer.shared.Server.GetGuestID();
			return true;
		}
		OpenRetryDialogNotLogin( requestSend_GetGuestID, OfflinePlay );
		return false;
	}
	bool requestSend_Register( bool bConnected )
	{
		if( bConnected )
		{
			ElmeMex.Game.BigFish2.User user = AccountInfo.shared.MakeUserForLogin();
			user.Nickname = UserProfileInfo.shared.GetUserName();
			string localeCode = SettingInfo.shared.languageCode;
			
			// The flag comes from the first matching substring of the language code, defaulting to
			// GLOBAL; e.g. ZH-HANT gives TAIWAN, ZH-HANS gives CHINA, and EN-CA stays GLOBAL since
			// no English region branch matches. The enum value is sent as a ushort country code.
			enNATIONAL_FLAG nationalFlag = enNATIONAL_FLAG.GLOBAL;
			if( localeCode.Contains( "ZH" ) )
			{
				if( localeCode.Contains( "TW" ) || localeCode.Contains( "HANT" ) )
				{
					nationalFlag = enNATIONAL_FLAG.TAIWAN;
				}
				else
				{
					nationalFlag = enNATIONAL_FLAG.CHINA;
				}
			}
			else if( localeCode.Contains( "JA" ) )
			{
				nationalFlag = enNATIONAL_FLAG.JAPAN;
			}
			else if( localeCode.Contains( "KO" ) )
			{
				nationalFlag = enNATIONAL_FLAG.KOREA;
			}
			else if( localeCode.Contains( "EN" ) )
			{
				if( localeCode.Contains( "US" ) )
				{
					nationalFlag = enNATIONAL_FLAG.USA;
				}
				else if( localeCode.Contains( "AU" ) )
				{
					nationalFlag = enNATIONAL_FLAG.AUSTRALIA;
				}
				else if( localeCode.Contains( "GB" ) )
				{
					nationalFlag = enNATIONAL_FLAG.ENGLAND;
				}
			}
			else if( localeCode.Contains( "DA" ) )
			{
				nationalFlag = enNATIONAL_FLAG.DENMARK;
			}
			else if( localeCode.Contains( "DE" ) )
			{
				nationalFlag = enNATIONAL_FLAG.GERMANY;
			}
			else if( localeCode.Contains( "ES" ) )
			{
				nationalFlag = enNATIONAL_FLAG.SPAIN;
			}
			else if( localeCode.Contains( "FI" ) )
			{
				nationalFlag = enNATIONAL_FLAG.FINLAND;
			}
			else if( localeCode.Contains( "FR" ) )
			{
				nationalFlag = enNATIONAL_FLAG.FRANCE;
			}
			else if( localeCode.Contains( "IS" ) )
			{
				nationalFlag = enNATIONAL_FLAG.ICELAND;
			}
			else if( localeCode.Contains( "IT" ) )
			{
				nationalFlag = enNATIONAL_FLAG.ITALY;
			}
			else if( localeCode.Contains( "PL" ) )
			{
				nationalFlag = enNATIONAL_FLAG.POLAND;
			}
			else if( localeCode.Contains( "RU" ) )
			{
				nationalFlag = enNATIONAL_FLAG.RUSSIA;
			}
			else if( localeCode.Contains( "TR" ) )
			{
				nationalFlag = enNATIONAL_FLAG.TURKEY;
			}
			
			user.CountryCode = (ushort)nationalFlag;
			
			GUIGlobalWaitingServerResponse.Shared().PushResponse( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.REGISTER_USER );
			
			// startAngler was set in NameInputComplete, so registration sends the chosen
			// character's table ID.
			BFProxyServer.shared.Server.RegisterUser( user, UserInventoryItemID.GetCharacterTableIDByAnglerType( UserProfileInfo.shared.startAngler ) );
			
			return true;
		}
		OpenRetryDialogNotLogin( requestSend_Register, OfflinePlay );
		return false;
	}
	bool GotoMainTitle()
	{
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.WORLD_MAP );
		return true;
	}
	/// <summary>
	/// Marks the account as a guest with ID Unknown, grants the offline-mode register items and
	/// moves to the world map after a notice; the Unknown ID makes a later NameInputComplete
	/// request a guest ID first.
	/// </summary>
	bool OfflinePlay()
	{
		AccountInfo.shared.SetAccount( enACCOUNT_TYPE.GUEST, "Unknown" );
		UserInventoryInfo.shared.ProvideItemForRegisterUser_OfflineMode();
		GUIGlobalDialog.Create_Confirm( GotoMainTitle ).Show( 401060140u );
		return true;
	}
	protected override void ServerEventHandler( ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler( code, retCode, param1, param2);
		
		switch( code )
		{
		// Login follows successful registration; the sync result is ignored and the world map
		// loads either way.
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LOGIN:
			{
				BFAllDataSyncToServer.TrySync( SyncToServerResult );
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_GUEST_ID:
			{
				// Responses that arrive while no request is pending are ignored.
				if(bWaitingResponse == false)
					break;
				
				bWaitingResponse = false;
				
				if( retCode == 0 )
				{
					// A zero return code carries the new guest ID in param1; it becomes the
					// account before registration is requested.
					AccountInfo.shared.SetAccount( enACCOUNT_TYPE.GUEST, param1 as string );
					RequestNotLogin( requestSend_Register );
				}
				else
				{
					OpenRetryDialogNotLogin( requestSend_GetGuestID, OfflinePlay );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.REGISTER_USER:
			{
				if(bWaitingResponse == false)
					break;
				
				bWaitingResponse = false;
				
				if( retCode == 0 )
				{
					// On success the account is marked valid and logged in, and welcome messages
					// are added; the LOGIN case continues from there.
					AccountInfo.shared.SetbValidate( true );
					
					BFProxyServer.shared.Server.Login( AccountInfo.shared.MakeUserForLogin(), BF2TableElementString.LocaleCode );
					
					UserMessengerCommunity.shared.AddWelComeBigFish2Message();
					UserNoticeDataInfo.shared.AddWelComeBigFish2Message();
				}
				else if( retCode == 120110012 )
				{
					// Return code 120110012 sends the player back to nickname input after a notice
					// instead of the retry dialog.
					GUIGlobalDialog.Create_Confirm( InputNickName ).Show( 401060200u );
				}
				else
				{
					OpenRetryDialogNotLogin( requestSend_Register, OfflinePlay );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect while waiting retries whichever request delegateSendPacket_Called
			// records; the waiting flag is cleared in every case.
			if(bWaitingResponse == true)
			{
				if( delegateSendPacket_Called == requestSend_Register )
				{
					OpenRetryDialogNotLogin( requestSend_Register, OfflinePlay );
				}
				else if( delegateSendPacket_Called == requestSend_GetGuestID )
				{
					OpenRetryDialogNotLogin( requestSend_GetGuestID, OfflinePlay );
				}
			}
			bWaitingResponse = false;
			break;
		}
	}
	void					SyncToServerResult( bool bResult )
	{
		GotoMainTitle();
	}
	public void						NameInputComplete( string strNickName )
	{
		strFianlName = strNickName;

		// Character, name and start angler are saved locally before any server request, so they
		// are already stored if the flow falls back to offline play.
		UserInventoryInfo.shared.AddCharacter( selectChar );
		UserProfileInfo.shared.lastPlayedAngler = UserProfileInfo.shared.startAngler = selectChar;
		UserProfileInfo.shared.SetUserName( strFianlName );
		UserProfileInfo.shared.SaveToLocal();

		// Unknown is the ID OfflinePlay assigns, so such an account gets a guest ID before
		// registering; any other ID registers directly.
		if( AccountInfo.shared.GetAccountID().Equals( "Unknown" ) )
		{
			RequestNotLogin( requestSend_GetGuestID );
		}
		else
		{
			RequestNotLogin( requestSend_Register );
		}
	}

	/// <summary>
	/// Cancelling reopens the nickname input rather than leaving it closed.
	/// </summary>
	public bool						NameCancel()
	{
		InputNickName();
		
		return true;

	}
	
	protected override void		OnDestroy()
	{
		base.OnDestroy();

		InputControl.shared.DEL_DelegateMethod( 901 );
	}
}
