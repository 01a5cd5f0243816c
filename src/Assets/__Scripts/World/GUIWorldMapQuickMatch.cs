/*
 * Runs the quick-match lobby screen, where the player picks a character, a league and a play mode
 * before automatic matching. Awake builds the panel tree and restores the last choices from the
 * user profile. It then registers the touch and back handlers on the quick-match input layer.
 * Touches go to SetCharacter, SetLeague and SetPlayMode, which save each accepted choice locally;
 * tapping a locked character leads to a buy dialog and a goods purchase that reselects it on
 * success. Back and auto-match go through Request with send callbacks, and ServerEventHandler acts
 * on the server replies by opening the finding screen, returning to the title or starting the
 * stage.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIWorldMapQuickMatch : BFPacketHandler
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no quick-match screen exists.
	/// </summary>
	public static GUIWorldMapQuickMatch shared = null;

	// MAIN SELECT

	private PlayObjectPanel panel			= null;
	/// <summary>
	/// Child of panel shifted 60 on x, so everything created on it moves as one group.
	/// </summary>
	private PlayObjectPanel panel_Controls	= null;

	private SETextMesh_Play				textTitle			= null;
	/// <summary>
	/// A slot's index must equal the integer value of the angler it shows, because TouchBegin and
	/// SetCharacter convert between them by cast; UpdateCharacters assumes ARIEL at 2, BRANDEN at 1
	/// and JOE at 0.
	/// </summary>
	private SpritePlay[]				sprCharacters		= new SpritePlay[3];
	/// <summary>
	/// Indexed by the integer value of enMULTI_LEAGUE; motion n*2 is the plain icon and n*2+1 the
	/// highlighted one.
	/// </summary>
	private SpritePlay[]				sprLeague			= new SpritePlay[3];

	// CHARACTER SELECT
	private SETextMesh_Play				textCharacterSelect	= null;
	private AnimationPlay				aniSelectCharacter	= null;

	/// <summary>
	/// Confirmed angler handed to StageManager when the game starts; the angler being bought is
	/// kept separately in trySelectAngler.
	/// </summary>
	private enANGLER					angler				= enANGLER.ARIEL; 

	// PLAY MODE SELECT
	private SETextMesh_Play				textPlayMode		= null;

	// LEAGUE SELECT
	private SETextMesh_Play				textLeague		= null;
	private SETextMesh_Play				textLeagueExplain		= null;

	private SETextMesh_Play				textStage			= null;
	private SETextMesh_Play				textUserNo			= null;

	// STAGE SELECT

	private enSTAGE_PLAY_MODE			playMode			= enSTAGE_PLAY_MODE.ARCADE;

	private	SETextMesh_Play				textArcade			= null;
	private	SETextMesh_Play				textSimulation		= null;
	private AnimationPlay				aniModeCursor		= null;

	private SpritePlay					sprAutoMatching		= null;
	private float						fStageSelectTime	= 0.0f;

	private AnimationPlay				aniInven			= null;
	private SpritePlay					sprBack				= null;

	private enMULTI_LEAGUE				league				= enMULTI_LEAGUE.AMA;

	private bool				bDisconnected			= false;

	protected override void Awake()
	{
		shared = this;
		base.Awake();

		panel = PlayObjectPanel.CreatePanel( GUIWorldMapCustum.shared );
		panel_Controls = PlayObjectPanel.CreatePanel( panel );
		panel_Controls.SetPosition( 60, 0 );

		// MAIN SELECT
		{
			textTitle = SETextMesh_Play.CreateTextMeshPlay( panel, 403040115 );
			textTitle.SetCenterAlignment();
			textTitle.SetPosition( 480, 70 );

			// CHARACTER SELECT
			{
				textCharacterSelect = SETextMesh_Play.CreateTextMeshPlay( panel_Controls, 403040120 );
				textCharacterSelect.SetCenterAlignment();
				textCharacterSelect.SetPosition( 200, 420 );

				sprCharacters[2] = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON+"UI_LOCALMAP_INFO.ISP", (int)LOCAL_MAP_ANGLER_BUTTON.TOP_LOCK_OFF );
				sprCharacters[1] = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON+"UI_LOCALMAP_INFO.ISP", (int)LOCAL_MAP_ANGLER_BUTTON.MID_LOCK_OFF );
				sprCharacters[0] = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON+"UI_LOCALMAP_INFO.ISP", (int)LOCAL_MAP_ANGLER_BUTTON.BOT_LOCK_OFF );
				// Runs before positioning, so each sprite shows its locked or unlocked motion from
				// the start.
				UpdateCharacters();

				sprCharacters[2].SetPosition( 457, 420 );
				sprCharacters[1].SetPosition( 566, 420 );
				sprCharacters[0].SetPosition( 675, 420 );

				for( int nClan = 0; nClan < 3; ++nClan )
				{
					sprLeague[nClan] = SpritePlay.CreateSpritePlay( panel, BF2FilePath.MULTI +"MULTI_LEAGUE_ICON.ISP", nClan * 2 );
					// Gives x = 457, 566, 675 for clans 0, 1, 2, the same columns as the three
					// character sprites.
					sprLeague[nClan].SetPosition( 465 + 109 * nClan - 8, 203 );
				}

				textLeagueExplain = SETextMesh_Play.CreateTextMeshPlay( panel, 403020340 );
				textLeagueExplain.SetCenterAlignment();
				textLeagueExplain.SetPosition( sprLeague[1].GetPosition().x, 250 );

				aniSelectCharacter = AnimationPlay.CreateAnimationPlay( panel_Controls, BF2FilePath.BUTTON+"UI_LOCALMAP_INFO.ANI", (int)LOCAL_MAP_ANGLER_BUTTON.CURSOR );
			}

			// PLAY MODE SELECT
			{
				textPlayMode = SETextMesh_Play.CreateTextMeshPlay(panel_Controls, 403040140);
				textPlayMode.SetCenterAlignment();
				textPlayMode.SetPosition(200, 320);

				textLeague = SETextMesh_Play.CreateTextMeshPlay(panel_Controls, 403040141);
				textLeague.SetCenterAlignment();
				textLeague.SetPosition(200, 200);

				// Children of textPlayMode, so these positions are relative to it.
				textArcade = SETextMesh_Play.CreateTextMeshPlay( textPlayMode, 402040080 );
				textArcade.SetLeftCenterAlignment();
				textArcade.SetPosition( 155, 0 );

				textSimulation = SETextMesh_Play.CreateTextMeshPlay( textPlayMode, 402040100 );
				textSimulation.SetLeftCenterAlignment();
				textSimulation.SetPosition( 350, 0 );

				aniModeCursor = AnimationPlay.CreateAnimationPlay( panel_Controls, BF2FilePath.BUTTON+"UI_LOCALMAP_INFO.ANI", (int)MODE_SELECT_CURSOR.ICON );
			}

			aniInven = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.BUTTON+"UI_SHOP_BOTTON.ANI", 0 );
			aniInven.SetPosition(70, 570);
			aniInven.SetScale(1.3f);			

			sprBack = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON+"UI_BACK_BUTTON.ISP", 0 );
			sprBack.SetPosition(885, 50);

			{
				sprAutoMatching = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 403010130);
				sprAutoMatching.SetPosition(810, 580);
			}
		}

		// The start angler always passes SetCharacter's ownership check, so this fallback always
		// sets a character.
		if( false == SetCharacter( UserProfileInfo.shared.lastPlayedAngler ) )
			SetCharacter( UserProfileInfo.shared.startAngler );
		SetPlayMode( UserProfileInfo.shared.lastPlayedMode );

		// OnDestroy removes both handlers by this same layer id.
		InputControl.shared.ADD_DelegateMethod( new DelegateMethod_TouchBegin( TouchBegin ), null, null, (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH);
		InputControl.shared.ADD_DelegateMethod_BackPressed(new DelegateMethod_BackPressed(BackPressed), (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH );
		
		panel.UpdateAnimationRecursively();

		// If the saved league now fails its clear check, the notice dialog shows and league stays
		// at its field default AMA.
		SetLeague( UserProfileInfo.shared.lastPlayedLeague );
	}

	/// <summary>
	/// On a failed check the previous league, icons and saved value stay unchanged.
	/// </summary>
	void SetLeague( enMULTI_LEAGUE league_ )
	{
		// 조인 시점에서 서버에서 에러가 나기전에 선택 단계에서 미리 걸러준다.
		if( league_ == enMULTI_LEAGUE.PRO )
		{
			if( 0 == UserStageInfo.shared.GetStageInfo( 301010040 ).clearCount )
			{
				GUIGlobalDialog.Create_Confirm( null ).Show( 403020320 );
				return;
			}
		}
		else if( league_ == enMULTI_LEAGUE.STAR )
		{
			if( 0 == UserStageInfo.shared.GetStageInfo( 301010070 ).clearCount )
			{
				GUIGlobalDialog.Create_Confirm( null ).Show( 403020330 );
				return;
			}
		}

		league = league_;

		// Resets every icon to its plain motion, then highlights the chosen one; for league value
		// 2 the icons get motions 0, 2 and 5.
		for( int nClan = 0; nClan < 3; ++nClan )
		{
			sprLeague[nClan].SetMotion( nClan * 2 );
		}
		sprLeague[(int)league].SetMotion( (int)league * 2 + 1 );

		if( league == enMULTI_LEAGUE.AMA )
		{
			textLeagueExplain.textMesh.SetTable(403020340);
		}
		else if( league == enMULTI_LEAGUE.PRO )
		{
			textLeagueExplain.textMesh.SetTable(403020350);
		}
		else if( league == enMULTI_LEAGUE.STAR )
		{
			textLeagueExplain.textMesh.SetTable(403020360);
		}

		UserProfileInfo.shared.lastPlayedLeague = league;
		UserProfileInfo.shared.SaveToLocal();
	}

	/// <summary>
	/// An angler counts as unlocked if owned or if it is the start angler, the same test
	/// SetCharacter uses, so the lock icons match what can be selected.
	/// </summary>
	public void UpdateCharacters()
	{
		if( UserInventoryInfo.shared.isHasCharacter( UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.ARIEL) ) || 
			UserProfileInfo.shared.startAngler == enANGLER.ARIEL )
			sprCharacters[2].SetMotion( (int)LOCAL_MAP_ANGLER_BUTTON.TOP_LOCK_OFF );
		else
			sprCharacters[2].SetMotion( (int)LOCAL_MAP_ANGLER_BUTTON.TOP_LOCK_ON );
		
		if( UserInventoryInfo.shared.isHasCharacter( UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.BRANDEN) ) || 
			UserProfileInfo.shared.startAngler == enANGLER.BRANDEN )
			sprCharacters[1].SetMotion( (int)LOCAL_MAP_ANGLER_BUTTON.MID_LOCK_OFF );
		else
			sprCharacters[1].SetMotion( (int)LOCAL_MAP_ANGLER_BUTTON.MID_LOCK_ON );
		
		if( UserInventoryInfo.shared.isHasCharacter( UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.JOE) ) ||
			enANGLER.JOE == UserProfileInfo.shared.startAngler )
			sprCharacters[0].SetMotion( (int)LOCAL_MAP_ANGLER_BUTTON.BOT_LOCK_OFF );
		else
			sprCharacters[0].SetMotion( (int)LOCAL_MAP_ANGLER_BUTTON.BOT_LOCK_ON );
	}

	/// <summary>
	/// Callback of the coin-charge notice; when it reports true, the buy dialog opens again for the
	/// same trySelectAngler.
	/// </summary>
	private void IAPResult_ForBuyCharacter( bool buyItem )
	{
		if( buyItem == true )
			ShowDialog_BuyCharacter();
	}

	/// <summary>
	/// Only SUCCESS refreshes the lock icons and selects the bought angler; any other result leaves
	/// the selection as it was.
	/// </summary>
	private void BuyGoodsCharacter_Result( enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1 )
	{
		if( enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == nResult )
		{
			UpdateCharacters();
			SetCharacter( trySelectAngler );
		}
	}

	/// <summary>
	/// YES callback of the buy dialog, returning true on every path. A missing table element or
	/// item info does nothing, and a price above the coin balance opens the coin-charge notice
	/// instead of sending a purchase.
	/// </summary>
	bool BuyCharacter()
	{
		BF2TableElement element = BF2Table.shared.GetElement(UserInventoryItemID.GetCharacterTableIDByAnglerType(trySelectAngler));
		if(element == null)
			return true;
		if(element.ItemInfo == null)
			return true;

		if( element.ItemInfo.BuyPrice > UserProfileInfo.shared.coin )
		{
			GUIGlobalCoinChargeNotice.DoNotice( new MainShopCategoryUI.DelegateExitProcess( IAPResult_ForBuyCharacter ) );
			return true;
		}

		PacketHandler_BuyGoods.BuyGoods_Character(element.ItemInfo.GoodsCode, false, BuyGoodsCharacter_Result);
		return true;
	}

	private void ShowDialog_BuyCharacter()
	{
		BF2TableElementEquip element_Equip = BF2Table.shared.GetElement_EQUIP( UserInventoryItemID.GetCharacterTableIDByAnglerType( trySelectAngler ) );
		GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo( BuyCharacter );
		dialog.Show( 401070030 );
		// Inserts the price into format slot 0 of the dialog text after it is shown.
		dialog.text.textMesh.SetAppendFormatInTable( 0, element_Equip.ItemInfo.BuyPrice );
	}

	/// <summary>
	/// Returns false while the finding screen exists, so back does nothing here during matching;
	/// otherwise the scene change waits for the LEAVE_LOBBY reply.
	/// </summary>
	bool BackPressed()
	{
		if( GUIWorldMapQuickMatchFinding.shared != null )
			return false;

		BF2Sound.PlayButtonPush();
		Request( requestSend_LeaveLobby );
		
		return true;
	}

	/// <summary>
	/// Holds the locked angler the player tapped, read later by the dialog and purchase callbacks
	/// that run after TouchBegin has returned.
	/// </summary>
	enANGLER	trySelectAngler = enANGLER.ARIEL;
	/// <summary>
	/// Hit-tests in a fixed order and the first hit wins. It returns false only while the finding
	/// screen is open and true otherwise, even when nothing was hit.
	/// </summary>
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( GUIWorldMapQuickMatchFinding.shared != null )
			return false;

		for( int nAngler = 0; nAngler < sprCharacters.Length; ++nAngler )
		{
			if( sprCharacters[nAngler].checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 )
			{
				BF2Sound.PlayButtonPush();
				if( false == SetCharacter( (enANGLER)nAngler ) )
				{
					trySelectAngler = (enANGLER)nAngler;
					ShowDialog_BuyCharacter();
				}
				return true;
			}
		}

		if( textArcade.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 )
		{
			BF2Sound.PlayButtonPush();
			SetPlayMode( enSTAGE_PLAY_MODE.ARCADE );
			return true;
		}

		if( textSimulation.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 )
		{
			BF2Sound.PlayButtonPush();

			// Switching to simulation needs at least one arcade star on stage 301010010; tapping
			// it while already in simulation skips the check.
			if( playMode != enSTAGE_PLAY_MODE.SIMULATION &&
				UserStageInfo.shared.GetStageInfo( 301010010 ).GetStarRecord( enSTAGE_PLAY_MODE.ARCADE ) == 0 )
			{
				GUIGlobalDialog.Create_Confirm( null ).Show( 402060050 );
			}
			else
			{
				SetPlayMode( enSTAGE_PLAY_MODE.SIMULATION );
			}

			return true;
		}

		if( sprBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 )
		{
			// The back button reuses BackPressed, and its return value is ignored.
			BackPressed();
			return true;
		}

		if( sprAutoMatching.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 )
		{
			BF2Sound.PlayButtonPush();

			Request( requestSend_FindRoom );

			return true;
		}

		if( aniInven.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			// Uses lastPlayedAngler, which SetCharacter keeps equal to angler.
			GUIInventory.CreateInventory( UserProfileInfo.shared.lastPlayedAngler ).Show();
			BF2Sound.PlayButtonPush();
			return true;
		}

		for( int nClan = 0; nClan < 3; ++nClan )
		{
			if( sprLeague[nClan].checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
			{
				SetLeague( (enMULTI_LEAGUE)nClan );
				return true;
			}
		}

		return true;
	}

#region Send Packet

	/// <summary>
	/// Send callback given to Request; only when bConnect is true does it register the LEAVE_LOBBY
	/// wait marker and send, otherwise it returns false without sending.
	/// </summary>
	bool requestSend_LeaveLobby( bool bConnect )
	{
		if( true == bConnect )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.LEAVE_LOBBY );
			BFProxyServer.shared.Server.LeaveLobby();
			return true;
		}

		return false;
	}

	bool requestSend_FindRoom( bool bConnect )
	{
		if( true == bConnect )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.FIND_ROOM );
			// The chosen league is sent as a byte; the FIND_ROOM reply is handled in
			// ServerEventHandler.
			BFProxyServer.shared.Server.FindRoom( 0, (byte)league, 0, 4 );
			return true;
		}
		return false;
	}

#endregion
	
	/// <summary>
	/// Returns false and changes nothing for an angler that is neither owned nor the start angler.
	/// </summary>
	bool SetCharacter( enANGLER angler_ )
	{
		// Character Check
		if( angler_ != UserProfileInfo.shared.startAngler &&
			false == UserInventoryInfo.shared.isHasCharacter( UserInventoryItemID.GetCharacterTableIDByAnglerType( angler_ ) ) )
			return false;

		// One cursor animation is shared by all sprites, so it is detached before being attached
		// under the chosen sprite.
		aniSelectCharacter.Detach();
		sprCharacters[(int)angler_].playObjectManager.InsertToLast( aniSelectCharacter );

		UserProfileInfo.shared.lastPlayedAngler = angler = angler_;
		UserProfileInfo.shared.SaveToLocal();

		return true;
	}

	void SetPlayMode( enSTAGE_PLAY_MODE mode )
	{
		panel_Controls.UpdateAnimationRecursively();
		if( mode == enSTAGE_PLAY_MODE.ARCADE )
		{
			// Both labels swap their strings: arcade selected uses 402040080 and 402040110,
			// simulation selected uses 402040090 and 402040100.
			textArcade.textMesh.SetTable( 402040080 );
			textSimulation.textMesh.SetTable( 402040110 );

			SERect rcText;
			textArcade.GetBoundaryRect( out rcText );
			// Cursor sits at offset (-20, -2) from the left-center of the selected label.
			aniModeCursor.SetWorldPosition( rcText.leftCenter + new Vector2( -20, -2 ) );
		}
		else if( mode == enSTAGE_PLAY_MODE.SIMULATION )
		{
			textArcade.textMesh.SetTable( 402040090 );
			textSimulation.textMesh.SetTable( 402040100 );

			SERect rcText;
			textSimulation.GetBoundaryRect( out rcText );
			aniModeCursor.SetWorldPosition( rcText.leftCenter + new Vector2( -20, -2 ) );
		}

		// A mode matching neither branch still shows the cursor where it was and is saved.
		aniModeCursor.gameObject.SetActive( true );
		UserProfileInfo.shared.lastPlayedMode = playMode = mode;
		UserProfileInfo.shared.SaveToLocal();
	}

#region Game Flow

	void FixedUpdate()
	{

	}

	/// <summary>
	/// Turns multiplay off and returns to the main title, the same steps as the LEAVE_LOBBY reply.
	/// </summary>
	bool DisconnectFromServerOK()
	{
		MultiplayData.shared.MultiplayActive = false;
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.MAIN_TITLE );

		return true;
	}
	
#endregion
	
#region BFPacketHandler

	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		// The base handler runs first, before this screen reacts.
		base.ServerEventHandler(code, retCode, param1, param2);

		switch( code )
		{
		case NOTIFY_EVENT_CODE.NOTIFY_GAME_STARTED:
			// The room's map code, angler and play mode are copied into StageManager before the
			// scene change so the stage scene can read them.
			StageManager.stageID = BFProxyServer.shared.CachedMultiRoom.MapCode;
			StageManager.s_angler = angler;
			StageManager.s_playMode = playMode;
			BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.STAGE );
			break;

		case NOTIFY_EVENT_CODE.FIND_ROOM:
			// A nonzero retCode opens nothing here; once the finding screen exists, TouchBegin and
			// BackPressed on this screen stop responding.
			if( retCode == 0 )
			{
				GUIWorldMapQuickMatchFinding.Create();
			}
			break;

		case NOTIFY_EVENT_CODE.LEAVE_LOBBY:
			MultiplayData.shared.MultiplayActive = false;
			BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.MAIN_TITLE );
			break;
		}
	}

#endregion

	protected override void OnDestroy()
	{
		// Input handlers are removed after the base cleanup, so this screen stops receiving touch
		// and back calls.
		shared = null;
		base.OnDestroy();

		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH );
		InputControl.shared.DEL_DelegateMethod_BackPressed( (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH );
	}
}
