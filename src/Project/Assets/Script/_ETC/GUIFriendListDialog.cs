/*
 * Shows a scrollable friend list as a dialog and runs its sorting, selection and the actions on
 * selected friends. Awake asks the messenger community for the friend list, and the callback
 * builds the panel tree, one FriendListContainer row per friend, the input hooks and an opening
 * scale transition. touchBegin first tests the header tabs and buttons through
 * FriendListCheckButtons and otherwise starts a drag. touchMove and touchEnd scroll the list or
 * toggle row check marks, and Update carries the scroll on with inertia, springs it back past
 * either end and snaps it to a row boundary. The row list and the selected-index list are shared
 * state, so after a row is reordered or inserted the selection is rebuilt and RefreshFriendList
 * repositions the rows. Add-friend replies arrive in ServerEventHandler, and the exit button
 * shrinks the dialog, destroys it and calls the close delegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;

/// <summary>
/// Keeps its live instance in shared and derives from BFPacketHandler, which supplies Request,
/// bWaitingResponse and OpenRetryDialog for the add-friend exchange.
/// </summary>
public class GUIFriendListDialog : BFPacketHandler
{	
	/// <summary>
	/// Root of the whole dialog: it is scaled by the open and close transitions and switched
	/// InActive while the gift shop UI is shown, and the input handlers check IsActive on it before
	/// doing anything.
	/// </summary>
	PlayObjectPanel		playObjectRootPanel;
	/// <summary>
	/// Parent of every row panel; its y position is the scroll offset, 0 with the first row at the
	/// top, down to fScrollMinY at the bottom.
	/// </summary>
	PlayObjectPanel		listRootObjectPanel;
	//--------------------------------
	SpritePlay			sprScrollMaskTop;
	SpritePlay			sprScrollMaskBottom;
	
	
	AnimationPlay		aniBackgroundDialog;
	SETextMesh_Play		txtDialogName;
	SETextMesh_Play		txtDialogNotice;
	
	SpritePlaySETextMesh_Play	sprTxtIDTab;
	SpritePlaySETextMesh_Play	sprTxtSingleScoreTab;
	SpritePlaySETextMesh_Play	sprTxtMultiRankTab;
	SpritePlaySETextMesh_Play	sprTxtAquariumPointTab;
	SpritePlaySETextMesh_Play	sprTxtOnlineTab;
	
	SpritePlay			sprAddFriend;
	SpritePlay			sprGiftCoinFriend;
	SpritePlay			sprMatchRequest;
	SpritePlay			sprAquariumVisit;
	SpritePlay			sprExitFriendList;
	
	/// <summary>
	/// Sign multiplier for the comparers, -1 or 1; it flips after every sort so a second tap on the
	/// same tab reverses the order, and goes back to -1 when another order is chosen.
	/// </summary>
	sbyte				sortOrderFlipTab = -1;
	FRIENDLIST_SORT_ORDER	sortOrderFlipType = 0;
	/// <summary>
	/// While true, BackPressed and touchBegin return false so the invitation dialog receives input;
	/// deleCloseDialog_InvitationMessage clears it.
	/// </summary>
	bool				bShowMatchRequestInvitationMessage = false;
	/// <summary>
	/// True while the nickname keyboard is open, which also makes the back key and touches pass
	/// through.
	/// </summary>
	bool				bOnKeyboardState = false;
	//--------------------------------
	List<FriendListContainer>	listFriendListContainers = new List<FriendListContainer>();
	/// <summary>
	/// Indexes into listFriendListContainers of the rows with their check mark on; they match only
	/// the current row order, so they are rebuilt after every sort or insertion.
	/// </summary>
	List<int>			listSelectedFriendLists = new List<int>();
	//--------------------------------
	CloseDialog_End		deleCloseDialog_End;
	
	/// <summary>
	/// Lowest scroll offset allowed. With 14 rows, 10 visible and a 39 px gap it is -(14-10)*39 =
	/// -156; with 8 rows Min(0, 78) gives 0, so the list cannot scroll.
	/// </summary>
	float				fScrollMinY;
	float				fScrollListContainerViewCount = 10;
	
	float				fListX = 22;
	/// <summary>
	/// The view band runs from 148 to 538 px, which is 390 px or exactly 10 rows of fYGap, matching
	/// fScrollListContainerViewCount.
	/// </summary>
	float				fViewMinY = 148;
	float				fViewMaxY = 538;
	float				fYGap = 39;
	
	/// <summary>
	/// Says which view the next two-second toggle in FixedUpdate shows: the profile picture when
	/// true, the level image when false.
	/// </summary>
	bool			bProfilePicture = false;
	float			fProfilePictureToggleTime = 2;
	string			inputNickName;
	
	//--------------------------------
	///////////////////////////////
	///	Touch Item Drag Variables	////start
	
	bool			bDrag = false;
	/// <summary>
	/// Set when a drag is released so that Update snaps the list to a row boundary once inertia and
	/// spring-back have finished.
	/// </summary>
	bool			bDragEnd = false;
	Vector2			vStartPos;
	Vector2			vDragPrev;
	/// <summary>
	/// Last per-move y delta; after release it is capped at ±10 and decays in Update to give
	/// inertia.
	/// </summary>
	float			fDragSpeed = 0;
	/// <summary>
	/// Sign, 1 or -1, of the last non-zero drag delta; it chooses the direction of the snap.
	/// </summary>
	float			fScrollDir = 0;
	/// <summary>
	/// Finger that owns the current drag; moves and ends from any other finger are ignored.
	/// </summary>
	int fingerID = -1;
	///////////////////////////////
	///	Touch Item Drag Variables	////End
	//---------------------------------
	
	public static GUIFriendListDialog shared = null;
	protected override void Awake()
	{
		base.Awake();
		// Set before the request so Show, which runs Awake through AddComponent, can use the new
		// instance on the next line.
		shared = this;

		// The UI is built only in GetFriendListResult, so playObjectRootPanel and
		// listRootObjectPanel stay null until this callback arrives.
		UserMessengerCommunity.shared.Request_GetFriendList( GetFriendListResult, true );	
	}
	
	
	/// <summary>
	/// Builds the panels, hooks up input, creates the rows, and finally grows the dialog from scale
	/// 0 to 1 over one second.
	/// </summary>
	void GetFriendListResult( bool bResult )
	{
		/////////////////////////////////
		//	임시

		playObjectRootPanel = PlayObjectPanel.CreatePanel( BF2Global.shared.GetCurrentGUICustum() );
		// The root offset cancels the main menu's world position, so the dialog is placed relative
		// to the screen centre and not to the menu.
		playObjectRootPanel.SetPosition( -GUIMainMenuCustum.shared.GetWorldPosition() + BF2Screen.center );
		
		PlayObjectPanel playObjectPanel_BackUI = PlayObjectPanel.CreatePanel( playObjectRootPanel );
		// Shifting this child back by the screen centre lets everything under it be laid out in
		// left-top screen pixels.
		playObjectPanel_BackUI.SetPosition( -BF2Screen.center );
		
		Init_UIs( playObjectPanel_BackUI );
		//	임시
		//////////////////////////////
		PlayObjectPanel scrollPanel = PlayObjectPanel.CreatePanel( playObjectPanel_BackUI, "playObjectScrollPanel" );

		// The scroll panel sits at the top-left of the view band, and rows are stacked downward
		// from it at i*fYGap.
		scrollPanel.SetPosition( fListX, fViewMinY );
		scrollPanel.UpdateAnimationRecursively();
		
		listRootObjectPanel = PlayObjectPanel.CreatePanel( scrollPanel, "listRootObjectPanel" );
		listRootObjectPanel.SetPosition( Vector2.zero );
		listRootObjectPanel.UpdateAnimationRecursively();
		
		// The touch and back handlers share key -59998 and the touch-swallowing handler uses
		// -59994; OnDestroy removes them by the same keys.
		InputControl.shared.ADD_DelegateMethod( touchBegin, touchMove, touchEnd, -59998 );
		InputControl.shared.ADD_DelegateMethod_BackPressed( BackPressed, -59998 );
		
		InputControl.shared.ADD_DelegateMethod( touchMessengerInputMax, null, null, -59994 );
		
		// Rows need listRootObjectPanel, so they can only be built after it exists.
		SetInitFriendScrollList();
		
		/////////////////////////////
		playObjectRootPanel.SetScale(0);
		// The scale must be 0 before the transition starts so the dialog grows in; when it ends,
		// TransitionEndDelegate_Open hides the stage.
		playObjectRootPanel.UpdateAnimationRecursively();
		
		PlayObjectTransitionScale.CreateTransition( playObjectRootPanel, Vector2.one, 1.0f, -1000, TransitionEndDelegate_Open );
	}
	
	//-------------------------------------------------------
	//	시작
	//	public
	bool BackPressed()
	{
		// Returning false lets other back handlers act while the dialog is hidden, the invitation
		// dialog is up or the keyboard is open.
		if( playObjectRootPanel.IsActive() == false )
			return false;
		
		if( bShowMatchRequestInvitationMessage == true )
		{
			return false;
		}
		if( bOnKeyboardState == true )
		{
			return false;
		}
		
		// While an open or close transition runs, the key is consumed without action so exit
		// cannot start twice.
		if( PlayObjectTransitionManager.shared.IsContain( playObjectRootPanel ) == true )
			return true;
		
		ProcessPush_ExitButton();
		
		return true;
	}
	//	public
	public static GUIFriendListDialog Show( CloseDialog_End deleClose )
	{
		// Reuses the live dialog: only the close delegate is replaced and the root panel is shown
		// again.
		if( shared != null )
		{
			shared.deleCloseDialog_End = deleClose;
		
			shared.playObjectRootPanel.Active();
			return shared;
		}
		//------------
		GameObject go = new GameObject("FriendListDialog");
		go.AddComponent<GUIFriendListDialog>();
		
		shared.deleCloseDialog_End = deleClose;
		
		return shared;		
	}

	/// <summary>
	/// The stage behind is hidden only once the dialog has fully opened; ProcessPush_ExitButton
	/// shows it again.
	/// </summary>
	void TransitionEndDelegate_Open( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		//	배경화면을 Disable
		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive( false );
	}
	
	//-------------------------------------------------------
	//	친구 목록들을 Init (Scroll들도 세팅)
	void InitFriendScrollListUserLevelAnimation()
	{
		// Restarts the level animation only on rows whose GameObject is currently active.
		foreach( FriendListContainer li in listFriendListContainers ) 
		{
			if( li.parentObjectPanel.gameObject.activeSelf == true )
			{
				li.aniRankLevelImage.SetResetAnimation();
			}
		}
	}
	//-------------------------------------------------------
	//	Scroll 될때마다 호출되는 부분(Active가 필요한지 체크)
	void UpdateSetActiveList( FriendListContainer container )
	{
		// Finds the row origin by applying the row's local matrix times the list root's animated
		// matrix to the zero vector.
		Vector2 pos = (container.parentObjectPanel.localMatrix * listRootObjectPanel.aniMatrix).MultiplyVector2( Vector2.zero );
		
		// A row stays active while fViewMinY - fYGap < y < fViewMaxY, so a row partly above the
		// top is still drawn under the top mask.
		if( pos.y <= fViewMinY - fYGap )
		{
			container.parentObjectPanel.gameObject.SetActive(false );
		}
		else if( pos.y >= fViewMaxY )
		{
			container.parentObjectPanel.gameObject.SetActive(false );
		}
		else
		{
			container.parentObjectPanel.gameObject.SetActive(true );
		}
	}
	//-------------------------------------------------------
	//	Table에 있는 Data로 부터 FriendList를 Build
	//	게임 시작 및 FriendList 재갱신시 사용
	public void SetInitFriendScrollList()
	{		
		// Each friend data entry becomes one row under listRootObjectPanel, placed i*fYGap down;
		// row 3, for example, sits at y 117.
		for( int i = 0; i < UserMessengerCommunity.shared.listFriendListData.Count; ++i )
		{
			//------------------------------
			FriendListContainer fc = new FriendListContainer( listRootObjectPanel, UserMessengerCommunity.shared.listFriendListData[i], false );
			listFriendListContainers.Add(fc);
			
			listFriendListContainers[i].SetZTest();
			listFriendListContainers[i].parentObjectPanel.SetPosition( 0, i * fYGap );
			listFriendListContainers[i].parentObjectPanel.UpdateAnimationRecursively();

			UpdateSetActiveList( listFriendListContainers[i] );
		}
		
		// Same bound as in RefreshFriendList; it is computed here because the rows were just
		// created.
		fScrollMinY = Mathf.Min( 0, -( listFriendListContainers.Count - fScrollListContainerViewCount ) * fYGap );
		
		//----------------------------------------------
		//	Random sort
		ResetFriendListSort( (FRIENDLIST_SORT_ORDER)UnityEngine.Random.Range( 1, 5 ) );
	}
	//-------------------------------------------------------
	//	List에 있는 FriendListContainers를 까지리 보여줄 방식을 결정하는 Method
	public void ResetFriendListSort( FRIENDLIST_SORT_ORDER order )
	{
		// Switching to another order resets the direction to -1, so the first tap on a new tab
		// always sorts the same way.
		if( sortOrderFlipType != order )
		{
			sortOrderFlipType = order;
			sortOrderFlipTab = -1;
		}
		//-----------------
		BF2Sound.PlayButtonPush();
		switch( order )
		{
		case FRIENDLIST_SORT_ORDER.USER_NAME:
			// Names are multiplied by -1*flip, so with flip -1 they sort ascending. The numeric
			// columns use flip alone, so scores 100 and 50 give -1*(1) = -1 and 100 comes first,
			// highest first. Values are parsed from the row texts on every comparison.
			listFriendListContainers.Sort( delegate(FriendListContainer x, FriendListContainer y ) { return ( -1 * sortOrderFlipTab * x.sprTxtFriendName.txt.textMesh.strText.CompareTo( y.sprTxtFriendName.txt.textMesh.strText ) ); } );
			sortOrderFlipTab *= -1;
			break;
		case FRIENDLIST_SORT_ORDER.SINGLE_SCORE:
			listFriendListContainers.Sort( delegate(FriendListContainer x, FriendListContainer y ) { return ( sortOrderFlipTab * Convert.ToInt32(x.sprTxtSingleScore.txt.textMesh.strText ).CompareTo( Convert.ToInt32(y.sprTxtSingleScore.txt.textMesh.strText ) ) ); } );
			sortOrderFlipTab *= -1;
			break;
		case FRIENDLIST_SORT_ORDER.MULTI_RANK:
			listFriendListContainers.Sort( delegate(FriendListContainer x, FriendListContainer y ) { return ( sortOrderFlipTab * Convert.ToInt32(x.sprTxtMultiRank.txt.textMesh.strText ).CompareTo( Convert.ToInt32(y.sprTxtMultiRank.txt.textMesh.strText ) ) ); } );
			sortOrderFlipTab *= -1;
			break;
		case FRIENDLIST_SORT_ORDER.AQUA_POINT:
			listFriendListContainers.Sort( delegate(FriendListContainer x, FriendListContainer y ) { return ( sortOrderFlipTab * Convert.ToInt32(x.sprTxtAquariumPoint.txt.textMesh.strText ).CompareTo( Convert.ToInt32(y.sprTxtAquariumPoint.txt.textMesh.strText ) ) ); } );
			sortOrderFlipTab *= -1;
			break;
		case FRIENDLIST_SORT_ORDER.ONLINE:
			// The online column orders rows by CompareMultiCheck, which groups rows by their
			// online sprite motion index.
			listFriendListContainers.Sort( delegate(FriendListContainer x, FriendListContainer y ) { return (  CompareMultiCheck( x, y ) ); } );
			sortOrderFlipTab *= -1;
			break;
		default:
			Debug.LogError( "ResetFriendListSort Error.." );
			break;
		}
		
		
		// Sorting moved rows to new indexes, so the selection is read again from the check marks,
		// which remain the source of truth.
		ResetSelectedFriendList();
		//-------------------------
		RefreshFriendList();
	}
	/// <summary>
	/// With flip -1 a shorter name sorts first; names of equal length then sort ascending by
	/// CompareTo; the signs reverse when flip is 1.
	/// </summary>
	public int CompareUserNameCheck( FriendListContainer x, FriendListContainer y )
	{			
		String _x = x.sprTxtFriendName.txt.textMesh.strText;
		String _y =  y.sprTxtFriendName.txt.textMesh.strText;
		if( _x.Length < _y.Length )
		{
			return ( sortOrderFlipTab );
		}
		if( _x.Length > _y.Length )
		{
			return ( sortOrderFlipTab * -1 );
		}
		return ( sortOrderFlipTab * -1 * x.sprTxtFriendName.txt.textMesh.strText.CompareTo( y.sprTxtFriendName.txt.textMesh.strText ) );
	}
	/// <summary>
	/// Rows whose online sprite motion index is 22 are placed on one side, depending on flip, and
	/// two such rows are ordered by single score. Any other pair compares equal, and because
	/// List.Sort is not stable their relative order can change between sorts.
	/// </summary>
	public int CompareMultiCheck( FriendListContainer x, FriendListContainer y )
	{
		int _x = x.sprOnlineState.GetMotionIndex();
		int _y =  y.sprOnlineState.GetMotionIndex();
		//-- 둘다 방
		if( _x == 22 && _y == 22 )
		{
			return ( sortOrderFlipTab * Convert.ToInt32(x.sprTxtSingleScore.txt.textMesh.strText ).CompareTo( Convert.ToInt32(y.sprTxtSingleScore.txt.textMesh.strText ) ) );
		}
		//-------------------
		if( _x == 22 )
		{
			return ( sortOrderFlipTab );
		}
		if( _y == 22 )
		{
			return ( sortOrderFlipTab * -1 );
		}
		return 0;
	}
	//-------------------------------------------------------
	//	선택되어진(CheckMark가 On된) List를 Refresh하는 Method
	void ResetSelectedFriendList()
	{
		// Rebuilds the selection in ascending index order from the check-mark state of each row.
		listSelectedFriendLists.Clear();
		for( int i = 0; i < listFriendListContainers.Count; i++ )
		{
			if( listFriendListContainers[i].sprCheckButtonMark.IsActive() == true )
				listSelectedFriendLists.Add( i );
		}
	}
	//------------------------------------------
	//	리스트를 갱신하는 메소드
	//	GUIListViewer에서 메모 참조..
	void RefreshFriendList()
	{
		// Call after any change to row order or count: rows are repositioned and fScrollMinY is
		// recomputed, but the scroll offset stays where it is, and Update springs it back if it is
		// now out of range.
		for( int i = 0; i < listFriendListContainers.Count; ++i )
		{		
			listFriendListContainers[i].parentObjectPanel.SetPosition(0, i * fYGap );
			listFriendListContainers[i].parentObjectPanel.UpdateAnimationRecursively();

			UpdateSetActiveList( listFriendListContainers[i] );
		}

		fScrollMinY = Mathf.Min( 0, -( listFriendListContainers.Count - fScrollListContainerViewCount ) * fYGap );

		InitFriendScrollListUserLevelAnimation();
	}
	//-------------------------------------------------------
	//	Screen 초기화(Dialog의 UI들 내용)
	void Init_UIs( PlayObjectBase parentBase )
	{
		// Lays out the background, title, the five column tabs, the four action buttons, the back
		// button and the two masks in left-top screen coordinates under parentBase.
		aniBackgroundDialog = AnimationPlay.CreateAnimationPlay( parentBase, BF2FilePath.UI + "RANKING/RANKING.ANI", 0 );
		aniBackgroundDialog.SetPosition( BF2Screen.center );
		
		//------------
		PlayObjectPanel panel = PlayObjectPanel.CreatePanel( parentBase );
		panel.SetPosition( BF2Screen.center );
		
		txtDialogName = SETextMesh_Play.CreateTextMeshPlay( panel, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_friendGift );
		txtDialogName.SetLeftCenterAlignment();
		txtDialogName.SetWorldPosition( -416, -262 );
		
		//------------------
		//	List Table UI
		sprTxtIDTab = new SpritePlaySETextMesh_Play( 
				SpritePlay.CreateSpritePlay( panel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)enSPRITE_FRIENDLISTTABLE.eID ), 
				SETextMesh_Play.CreateTextMeshPlay( panel, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_idTab )
				);
		sprTxtIDTab.spr.SetWorldPosition( -297, -192 );
		sprTxtIDTab.txt.SetWorldPosition( -297, -193 );
		
		//----------------
		sprTxtSingleScoreTab = new SpritePlaySETextMesh_Play( 
				SpritePlay.CreateSpritePlay( panel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)enSPRITE_FRIENDLISTTABLE.eMultiStep ), 
				SETextMesh_Play.CreateTextMeshPlay( panel, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_singleScoreTab)
				);
		sprTxtSingleScoreTab.spr.SetWorldPosition( -69, -192 );
		sprTxtSingleScoreTab.txt.SetWorldPosition( -69, -193 );

		//----------------
		sprTxtMultiRankTab = new SpritePlaySETextMesh_Play( 
				SpritePlay.CreateSpritePlay( panel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)enSPRITE_FRIENDLISTTABLE.eMultiStep ), 
				SETextMesh_Play.CreateTextMeshPlay( panel, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_multiStepTab)
				);
		sprTxtMultiRankTab.spr.SetWorldPosition( 94, -192 );
		sprTxtMultiRankTab.txt.SetWorldPosition( 94, -193 );
		
		sprTxtAquariumPointTab = new SpritePlaySETextMesh_Play( 
				SpritePlay.CreateSpritePlay( panel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)enSPRITE_FRIENDLISTTABLE.eMultiStep ), 
				SETextMesh_Play.CreateTextMeshPlay( panel, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_aquariumPointTab)
				);
		sprTxtAquariumPointTab.spr.SetWorldPosition( 257, -192 );
		sprTxtAquariumPointTab.txt.SetWorldPosition( 257, -193 );
		
		sprTxtOnlineTab = new SpritePlaySETextMesh_Play( 
				SpritePlay.CreateSpritePlay( panel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)enSPRITE_FRIENDLISTTABLE.eFriendState ), 
				SETextMesh_Play.CreateTextMeshPlay( panel, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_onlineTab)
				);
		sprTxtOnlineTab.spr.SetWorldPosition( 387, -192 );
		sprTxtOnlineTab.txt.SetWorldPosition( 387, -193 );		
		
		
		//------------------
		//	MenuButton
		sprAddFriend = GUIHelperClass.CreateButton( panel, enGUI_GLOBAL_DIALOG_BTN.YES, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_addFriend );
		sprAddFriend.SetPosition( -362, 266 );
		sprAddFriend.SetScale( 0.8f );
		
		sprGiftCoinFriend = GUIHelperClass.CreateButton( panel, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_giftCoin );
		sprGiftCoinFriend.SetPosition( -18, 266 );
		sprGiftCoinFriend.SetScale( 0.8f );
		
		sprMatchRequest = GUIHelperClass.CreateButton( panel, enGUI_GLOBAL_DIALOG_BTN.NO, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_matchRequest );
		sprMatchRequest.SetPosition( 168, 266 );
		sprMatchRequest.SetScale( 0.8f );
		
		sprAquariumVisit = GUIHelperClass.CreateButton( panel, enGUI_GLOBAL_DIALOG_BTN.YES, (uint)enLOCALIZING_TABLE_INDEX.lvIndex_visit );
		sprAquariumVisit.SetPosition( 356, 266 );
		sprAquariumVisit.SetScale( 0.8f );
		
		sprExitFriendList  = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", (int)enSpriteButtonStep.Normal );
		sprExitFriendList.SetPosition( 378, -264 );
		
		
		aniBackgroundDialog.UpdateAnimationRecursively();
		
		
		// The masks are 960 px wide and hide rows scrolled above fViewMinY or below fViewMaxY.
		sprScrollMaskTop = SpritePlay.CreateMask( parentBase );
		sprScrollMaskTop.SetWorldPosition( 0, 0 );
		sprScrollMaskTop.SetScalePixel( 960, fViewMinY );
		
		sprScrollMaskBottom = SpritePlay.CreateMask( parentBase );
		sprScrollMaskBottom.SetWorldPosition( 0, fViewMaxY );
		sprScrollMaskBottom.SetScalePixel( 960, 146 );
	}
	
	//-------------------------------------------------------
	//	이하의 내용은 보좌르 처리루틴
	public void DelegateMethod_AddFriendNameInputResult(	enGLOBAL_INPUT_STATE state,
															string text
														)
	{
		// Clears the keyboard flag first so touches work again, and stores the text for
		// reqeustSend_AddFriend, which Request calls with the connection state.
		bOnKeyboardState = false;
		
		inputNickName = text;
		
		//	서버에 입력한 친구에 대한 정보를 요청..
		//	코드가 중복되지만 별도 처리가 필요하여 여기서 별도 처리..
		Request( reqeustSend_AddFriend );		
	}
	//	친구 추가 요청..
	protected bool reqeustSend_AddFriend( bool bConnect )
	{	
		// When connected, it registers the wait for ADD_FRIEND_WITH_NICKNAME before sending, so
		// ServerEventHandler accepts the reply. Otherwise it opens a retry dialog that calls this
		// method again with the same inputNickName.
		if( bConnect == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME );
			BFProxyServer.shared.Server.AddFriendWithNickname( inputNickName );
			
			return true;
		}
		
		OpenRetryDialog( reqeustSend_AddFriend, null );		
		return false;
	}
	//-------------------------------------------------------
	//	친구 삭제에 대한 처리 루틴
	bool DeleteFriendListOK()
	{
		// Rows are removed from the highest index down so that each removal leaves the indexes
		// still to be removed unchanged; selections {4, 1} are sorted to {1, 4}, and row 4 goes
		// before row 1.
		listSelectedFriendLists.Sort( delegate(int x, int y ) { return ( x.CompareTo( y ) ); } );

		for( int i = listSelectedFriendLists.Count - 1; i >= 0; --i )
		{
			listFriendListContainers[listSelectedFriendLists[i]].parentObjectPanel.Destroy();
			listFriendListContainers.RemoveAt( listSelectedFriendLists[i] );
        }
		listSelectedFriendLists.Clear();
		
		RefreshFriendList();
		return true;
	}
	//-------------------------------------------------------
	//	
	void deleCloseDialog_InvitationMessage()
	{
		// Passed to GUIGlobalMultiChallengeRequest.Show; clearing the flag lets the dialog take
		// touches and the back key again.
		bShowMatchRequestInvitationMessage = false;
	}
	//	커스텀 아이템 구매창 나오기전 FriendListDialog로 돌아오게 하는 Method
	public void exitGiftCoinCategoryUI( bool buyItem )
	{
		// Passed as the exit callback of the shop category UI; it shows this dialog again after
		// the gift flow.
		playObjectRootPanel.Active();
		
		return;
	}
	
	//	Dialog.MessengerInput가 존재하여 View되고 있는 경우 후면에
	//	터치 시 처리를 막기 위한 처리 루틴입니다.
	//	예를 들어 DefaultCobinetGui가 화면에 보이는 경우
	//	Dialog 뒷면 배경을 터치하면 Cabinet이 회전하며 이동하여
	//	화면이 산만해집니다.
	//	이를 방지하기 위한 코드입니다.
	public bool touchMessengerInputMax( Vector2 vLTPos, BF2Touch touch )
	{
		return true;
	}
	//---------------------------------------------------------
	//	배경화면에 대해 처리하는 코드
	//	UI가 터치되어지고 나머지를 게임에서 처리하게 만드는 코드
	///////////////////////////////////
	///	Touch Item Drag Delegate Method	////Start
	public bool touchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Returning true consumes the touch and false passes it on. Checks run in order: the
		// dialog's state, a running transition, the buttons, a second finger, and finally the
		// scroll band.
		if( playObjectRootPanel.IsActive() == false )
			return false;
		
		//---------------
		if( bShowMatchRequestInvitationMessage == true )
		{
			return false;
		}
		//---------------
		if( bOnKeyboardState == true )
		{
			return false;
		}
		
		if( PlayObjectTransitionManager.shared.IsContain( playObjectRootPanel ) == true )
			return true;
		//---------------
		if( FriendListCheckButtons( touch ) == true )
		{
			return true;
		}
		//---------------
		//--다른 손가락으로 터치한 경우 return..
		if( ( bDrag == true ) && ( fingerID != touch.fingerId ) )
			return true;
		
		fingerID = touch.fingerId;
		//--
		
		float _y = touch.GetLTScreenPositionRate().y;
		// Only touches inside the view band start a drag; the rest fall through to handlers with
		// other keys.
		if( _y < fViewMinY || _y > fViewMaxY )
		{
			//--스크롤 감응 영역 아님. , 기타 다른 처리,  touch 안함..
			return false;
		}
		
		vStartPos = touch.GetLTScreenPositionRate();
		vDragPrev = vStartPos;
		// Zeroing the speed makes a touch stop a list that is still coasting.
		fDragSpeed = 0;
		
		bDrag = true;
		
		return true;
	}
	
	public void touchMove( Vector2 vLTPos, BF2Touch touch )
	{
		//--다른 손가락으로 터치한 경우 return..
		if( fingerID != touch.fingerId )
			return;

		//-----------------------------------------------
		if( bDrag == true )
		{
			// Scrolls by the y change since the previous sample; Scrolling adds resistance past
			// either end.
			Scrolling( ( touch.GetLTScreenPositionRate() - vDragPrev ).y );

			fDragSpeed = ( touch.GetLTScreenPositionRate() - vDragPrev ).y;
			vDragPrev = touch.GetLTScreenPositionRate();

			// Only a non-zero delta changes the direction, so a still finger keeps the last one.
			if( fDragSpeed != 0 )
				fScrollDir = fDragSpeed / Mathf.Abs( fDragSpeed );
		}
	}
	
	public void touchEnd( Vector2 vLTPos, BF2Touch touch )
	{
		//--다른 손가락으로 터치한 경우 return..
		if( fingerID != touch.fingerId )
			return;

		if( bDrag == true )
		{
			// Total travel from touch start to the last move sample; anything within ±15 px counts
			// as a tap. A start at y 300 with a last sample at 310 gives -10, a tap.
			float	float_Drag = ( vStartPos - vDragPrev ).y;
			
			//----------그냥 Touch인 경우...
			if( BF2Math.InRange( float_Drag, -Mathf.Abs(15), Mathf.Abs(15) ) == true )
			{
				// Every row whose check button contains the point toggles its mark, and its index
				// is added to or removed from the selection.
				for( int i = 0; i < listFriendListContainers.Count; ++ i )
				{
					if( listFriendListContainers[i].sprCheckButton.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
					{
						bool activeCheck = listFriendListContainers[i].sprCheckButtonMark.SwitchActive();

						if( activeCheck == true )
						{
							listSelectedFriendLists.Add( i );
						}
						else
						{
							for( int k=0; k<listSelectedFriendLists.Count; k++ )
							{
								if( listSelectedFriendLists[k] == i )
								{
									listSelectedFriendLists.RemoveAt( k );
									break;
								}
							}
						}
					}
				}
			}
			else//-----------Drag인 경우..
			{
				// Keeps whichever of the stored speed and the final delta is larger in the final
				// delta's direction, then caps it at ±10; for example -4 and -14 give -14, capped
				// to -10.
				float float_Move = ( touch.GetLTScreenPositionRate() - vDragPrev ).y;

				//--- 방향을 유지하게..
				if( float_Move < 0 )
					fDragSpeed = Mathf.Min( fDragSpeed, float_Move );
				else
					fDragSpeed = Mathf.Max( fDragSpeed, float_Move );
				//---

				//---- Max값 제재..
				if( Mathf.Abs( fDragSpeed ) > 10 )
					fDragSpeed = ( fDragSpeed / Mathf.Abs( fDragSpeed ) ) * 10;
				//----
				
				if( fDragSpeed != 0 )
					fScrollDir = fDragSpeed / Mathf.Abs( fDragSpeed );
				
			}
			
			// bDragEnd makes Update snap to a row once inertia ends.
			bDrag = false;
			bDragEnd = true;
		}
	}
	
	//--------------------------------
	///////////////////////////////////
	///	Touch Item Drag Delegate Method	////end
	
	//--------------------------------
	//
	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime gives the fixed step, so every row switches between
		// its profile picture and its level image every two seconds.
		fProfilePictureToggleTime -= Time.deltaTime;
		if( fProfilePictureToggleTime < 0 )
		{
			fProfilePictureToggleTime = 2;
			
			if( bProfilePicture == true )
			{
				//	Profile 그림을 2초간 보여줌...
				foreach( FriendListContainer list in listFriendListContainers )
				{
					list.SetViewFacebookPicture();
				}
			}
			else
			{
				//	Level을 보여줌.
				foreach( FriendListContainer list in listFriendListContainers )
				{
					list.SetViewLevelImage();
				}
			}
			//---------------
			//	Level <-> Profile Toggle Change
			bProfilePicture = !bProfilePicture;
		}
	}
	void Update()
	{
		// Nothing runs until GetFriendListResult has built the list root.
		if( listRootObjectPanel == null )
			return;
		
		//	touch 상태임.
		if( bDrag == true )
			return;
		//	관성으로..
		if( fDragSpeed > 3f )
		{
			fDragSpeed -= ( 10f ) * Time.deltaTime;
			if( Scrolling( fDragSpeed ) == true )
				fDragSpeed = 0;
		}
		else if( fDragSpeed < -3f ) 
		{
			fDragSpeed += ( 10f ) * Time.deltaTime;
			if( Scrolling( fDragSpeed ) == true )
				fDragSpeed = 0;
		}
		else if( listRootObjectPanel.GetPosition().y > 0 )
		{
			// Lerp(0, y, dt*10) takes a share of dt*10 of the overshoot each frame, about a sixth
			// at 60 fps, so the list eases back to 0.
			float movePos = Mathf.Lerp( 0, listRootObjectPanel.GetPosition().y, Time.deltaTime * 10 );
			Scrolling( -movePos );
			bDragEnd = false;
		}
		else if( listRootObjectPanel.GetPosition().y < fScrollMinY )
		{
			// The same easing is applied to the overshoot below fScrollMinY.
			float bound = listRootObjectPanel.GetPosition().y - fScrollMinY;
			float movePos = Mathf.Lerp( 0, bound, Time.deltaTime * 10 );
			Scrolling( -movePos );
			bDragEnd = false;
		}
		else if( bDragEnd == true )
		{
			// iGap is how far the list sits past the last whole row: at y -100, 100 % 39 = 22.
			// With fScrollDir 1 the list moves up toward -78; otherwise it moves toward -117.
			int iGap = (int)Mathf.Abs(listRootObjectPanel.GetPosition().y) % (int)fYGap;
			float fMoveAmount = 0f;
			if( fScrollDir == 1 )
			{
				fMoveAmount = Mathf.Lerp( 0, iGap, Time.deltaTime * 2 );
				if( fMoveAmount > iGap )
					fMoveAmount = iGap;
				
				Scrolling( fMoveAmount );
			}
			else
			{
				fMoveAmount = Mathf.Lerp( 0, (fYGap - iGap), Time.deltaTime * 2 );
				if( fMoveAmount > iGap )
					fMoveAmount = iGap;
				Scrolling( -fMoveAmount );
			}
			
			// Snapping ends once the list is within 1 px of a row boundary.
			if( iGap < 1 )
			{
				bDragEnd = false;
			}
		}
		
		// Speeds under 1 are zeroed; speeds between 1 and 3 are left alone but drive no inertia.
		if( Mathf.Abs( fDragSpeed ) < 1f )
		{
			fDragSpeed = 0;
		}
	}
	
	//--------------------------------------------------------------------
	//	UI Layout상에서 Scroll이 되어야할 부분..
	bool Scrolling( float fPos )
	{
		// Rubber band: past 0 or fScrollMinY only half the move is applied, and past 150 px beyond
		// either end only a tenth, with true returned. At y 0 a move of 20 becomes 10; at y 145 a
		// move of 10 would reach 155, so only 1 is applied and the result is 146.
		Vector2 vLTPos = listRootObjectPanel.GetPosition();
		float y = vLTPos.y + fPos;
		bool returnCode = false;
		///////////////////////////////////
		///	Normal 값보다 과도하게 처리부분 Start
		if( y > 150.0f )
		{
			y = vLTPos.y + ( fPos*0.1f );
			returnCode = true;
		}
		else
		if( y > 0 )
		{
			y = vLTPos.y + ( fPos*0.5f );
		}
		if( y < fScrollMinY - 150f )
		{
			y = vLTPos.y + ( fPos*0.1f );
			returnCode = true;
		}
		else
		if( y < fScrollMinY )
		{
			y = vLTPos.y + ( fPos*0.5f );
		}
		///	Normal 값보다 과도하게 처리부분 END
		///////////////////////////////////

		listRootObjectPanel.SetPosition( vLTPos.x, y );
		// The animated matrix must be updated before UpdateList reads it.
		listRootObjectPanel.UpdateAniMatrix();
		
		UpdateList();
		
		//------------
		if( Mathf.Abs( fPos ) >= 0.1f )
		{
			InitFriendScrollListUserLevelAnimation();
		}
		
		listRootObjectPanel.UpdateAnimationRecursively();

		return returnCode;
	}
	
	void UpdateList()
	{
		// The band edges are scaled about the screen centre by the root's x-scale term _11, so
		// visibility still matches during scale transitions; at scale 0.5 each edge moves halfway
		// toward center.y.
		float listViewMinY = BF2Screen.center.y + ( fViewMinY - BF2Screen.center.y ) * listRootObjectPanel.aniMatrix._11;
		float listViewMaxY = BF2Screen.center.y + ( fViewMaxY - BF2Screen.center.y ) * listRootObjectPanel.aniMatrix._11;

		foreach( FriendListContainer li in listFriendListContainers )
		{
			Vector2 pos = (li.parentObjectPanel.localMatrix * listRootObjectPanel.aniMatrix).MultiplyVector2( Vector2.zero );

			if( pos.y <= listViewMinY - fYGap )
			{
				li.parentObjectPanel.gameObject.SetActive(false );
			}
			else if( pos.y >= listViewMaxY )
			{
				li.parentObjectPanel.gameObject.SetActive(false );
			}
			else
			{
				li.parentObjectPanel.gameObject.SetActive(true );
			}
		}
	}
	//---------------------------------------------------
	//	Destroy되는 Dispose함수
	void DestoryFriendListDialog()
	{
		// Destroys the panels and clears both lists before the GameObject; OnDestroy then removes
		// the input hooks.
		playObjectRootPanel.Destroy();
		listFriendListContainers.Clear();
		listSelectedFriendLists.Clear();
		Destroy( this.gameObject );
	}
	//------------------------------------
	protected override void OnDestroy() 
	{
		base.OnDestroy();
		
		// Clearing shared makes the next Show create a new dialog; all three handler registrations
		// are removed by their keys.
		shared = null;
		
		InputControl.shared.DEL_DelegateMethod( -59998 );
		
		InputControl.shared.DEL_DelegateMethod_BackPressed( -59998 );
		InputControl.shared.DEL_DelegateMethod( -59994 );
	}
	//-------------------------------------------------------
	//	FriendList Check버튼들...
	bool FriendListCheckButtons( BF2Touch touch )
	{
		// Hit-tests the tabs, the exit button and the action buttons in a fixed order; the first
		// hit handles the touch and returns true. Gift and visit need exactly one selected friend,
		// and a match request needs one to three.
		if( sprTxtIDTab.spr.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			ResetFriendListSort( FRIENDLIST_SORT_ORDER.USER_NAME );
			return true;
		}
		if( sprTxtSingleScoreTab.spr.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			ResetFriendListSort( FRIENDLIST_SORT_ORDER.SINGLE_SCORE );
			return true;
		}
		if( sprTxtMultiRankTab.spr.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			ResetFriendListSort( FRIENDLIST_SORT_ORDER.MULTI_RANK );
			return true;
		}
		if( sprTxtAquariumPointTab.spr.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			ResetFriendListSort( FRIENDLIST_SORT_ORDER.AQUA_POINT );
			return true;
		}
		if( sprTxtOnlineTab.spr.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			ResetFriendListSort( FRIENDLIST_SORT_ORDER.ONLINE );
			return true;
		}
		if( sprExitFriendList.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			ProcessPush_ExitButton();
			return true;
		}
		
		//	텍스트 박스 키보드 출력
		if( sprAddFriend.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			BF2Sound.PlayButtonPush();
			
			// Opens the keyboard with the email-address type, empty starting text and a prompt
			// from the localisation table.
			GUIGlobalKeyboardInput.GetKeyboardInput().Open( TouchScreenKeyboardType.EmailAddress, string.Empty,
					BF2Table.shared.GetElement_STRING( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_enterUserNickName ).GetString() );
			// The entered text comes back through DelegateMethod_AddFriendNameInputResult.
			GUIGlobalKeyboardInput.GetKeyboardInput().delegate_stateChange = DelegateMethod_AddFriendNameInputResult;
			bOnKeyboardState = true;

			return true;
		}
		
		if( sprGiftCoinFriend.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			BF2Sound.PlayButtonPush();
			//-------------
			
			if( listSelectedFriendLists.Count <= 0 )
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_noSelectUser );
				
				return true;
			}
			
			if( listSelectedFriendLists.Count > 1 )
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_manySelectUser );

				return true;
			}
			//-----------------
			//	Category선택 UI
			MainShopCategoryUI categoryUI = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption( exitGiftCoinCategoryUI, new SHOP_CATEGORY_TAB_ID[]{SHOP_CATEGORY_TAB_ID.COIN} );
			categoryUI.CategoryIndex = SHOP_TAB_INDEX.BANK;
			
			categoryUI.SetGiftReciver( listFriendListContainers[listSelectedFriendLists[0]].sprTxtFriendName.txt.textMesh.GetText() );
			
			playObjectRootPanel.InActive();
			return true;
		}
		
		if( sprMatchRequest.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			BF2Sound.PlayButtonPush();
			//-------------
			if( listSelectedFriendLists.Count <= 0 )
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_noSelectUser );
				return true;
			}
			
			if( listSelectedFriendLists.Count > 3 )
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_limitInvitationTarget );
				return true;
			}
			//------------------------
			List<string> friendNames = new List<string>();
			List<uint> friendSns = new List<uint>();
			// Names and userSN values are gathered in selection order, the order in which the
			// check marks were turned on.
			for( int i=0; i<listSelectedFriendLists.Count; i++ )
			{
				friendNames.Add( listFriendListContainers[listSelectedFriendLists[i]].sprTxtFriendName.txt.textMesh.GetText() );
				friendSns.Add( listFriendListContainers[listSelectedFriendLists[i]].userSN );
			}
			
			GUIGlobalMultiChallengeRequest.Show( deleCloseDialog_InvitationMessage, friendNames, friendSns );
			bShowMatchRequestInvitationMessage = true;
			return true;
		}
		
		//---------
		// 수족관 방문
		if( sprAquariumVisit.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true )
		{
			BF2Sound.PlayButtonPush();
			//-------------
			if( listSelectedFriendLists.Count <= 0 )
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_noSelectUser );
				
				return true;
			}
			
			if( listSelectedFriendLists.Count > 1 )
			{
				GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_manySelectUser );

				return true;
			}
			//-------
			string nickName = listFriendListContainers[listSelectedFriendLists[0]].sprTxtFriendName.txt.textMesh.GetText();
			
			// Requests the aquarium by the displayed nickname; the reply arrives in
			// GetUserAquariumResult.
			PacketHandler_GetUserAquarium.GetUserAquarium( nickName, 0, GetUserAquariumResult );
			return true;
		}
		
		return false;
	}
	//	유저와 수족관 정보 읽어오기의 리턴 함수
	void GetUserAquariumResult( UserAquarium userAquarium, List<Byte> aquas, uint retCode )
	{
		//-----------------
		//	Aquarium Visit Code
		if( retCode == (uint)RESULT_CODE.UNKNOWN )
		{
			// UNKNOWN returns silently and any other failure shows a confirm dialog. On success,
			// visit mode is switched on, aquarium 0 is loaded from the server data, and the
			// aquarium scene is entered.
			return;
		}
		//-----------------
		//	Aquarium Visit Code
		if( retCode != (uint)RESULT_CODE.SUCCESS )
		{
			GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lv401060290 );
			return;
		}
		//-------------------------------------
		
		UserAquariumInfo.SetbVisitMode( true );
		
		UserAquariumInfo.Shared().GetAquariumData().aquariumAll[0].LoadFromServer( userAquarium.Aquarium, false );
		UserAquariumInfo.visitUserAqaurium = userAquarium;
		
		foreach( Byte enabledSettingNumber in aquas )
		{
			// Each byte in aquas is an index into aquariumAll whose entry is enabled.
			UserAquariumInfo.Shared().GetAquariumData().aquariumAll[enabledSettingNumber].enabled = true;
		}
	
		AquariumPlay.bOtherPlayerEnterAquarium = true;
		AquariumPlay.enterAquariumOtherUserName = userAquarium.Nickname;

		// The current target scene is set before GotoNextScene switches to the aquarium.
		BF2SceneLevel.shared.SetCurrentTargetScene();	
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.AQUARIUM );	
		
		
		return;
	}
	//-------------------------------------------------------
	//	Exit Button 선택되어진 경우 처리하는 부분
	void ProcessPush_ExitButton()
	{
		// The stage is shown before the shrink so it is visible while the dialog closes; the scale
		// is forced to 1 and shrinks to 0 over 0.5 seconds.
		BF2Sound.PlayButtonPush();
		//	배경화면을 Enable
		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive( true );
		
		playObjectRootPanel.SetScale(1);
		playObjectRootPanel.UpdateAnimationRecursively();
		
		PlayObjectTransitionScale.CreateTransition( playObjectRootPanel, Vector2.zero, 0.5f, -1000, TransitionEndDelegate_ExitButton );
	}

	void TransitionEndDelegate_ExitButton( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Unity defers Destroy to the end of the frame, so the close delegate still runs after it;
		// OnDestroy then clears shared.
		playObjectRootPanel.Destroy();
		playObjectRootPanel = null;
		Destroy( this.gameObject );
		
		//	Del이 들어왔으며 진행..
		if( deleCloseDialog_End != null )
		{
			deleCloseDialog_End();
		}
	}
	//----------------------------------
	//	패킷 수신
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		// Only add-friend replies arriving while bWaitingResponse is set are handled, and the flag
		// is cleared first, so a duplicate reply is ignored.
		base.ServerEventHandler(code, retCode, param1, param2);
		
		switch( code )
		{
			///////////
			//	친구 추가
		case NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME:
			if( bWaitingResponse == true )
			{
				bWaitingResponse = false;
				if( retCode != (uint)RESULT_CODE.SUCCESS )
				{
					//	에러 처리..
					GUIGlobalDialog.Create_Confirm().Show( (uint)enLOCALIZING_TABLE_INDEX.lvIndex_noFindUserForNickName );
				}
				else
				{
					//	SUCCESS..
					if( param1 != null )
					{
						FriendInfo friendInfo;
						// param1 is used as the friend's uint key in Me.FriendGroup.Friends; if
						// the key is missing, friendInfo stays null and nothing is added.
						BFProxyServer.shared.Server.Me.FriendGroup.Friends.TryGetValue( (uint)param1, out friendInfo );

						if( friendInfo != null )
						{
							UserFriendListData userInfo = new UserFriendListData( friendInfo );
							
							// The new friend is inserted at index 0, which shifts every existing
							// row down by one, so the selection is rebuilt before the rows are
							// refreshed. The scroll is then reset to the top so the new row is
							// visible.
							listFriendListContainers.Insert( 0, new FriendListContainer( listRootObjectPanel, userInfo, false ) );
							listFriendListContainers[0].SetZTest();
							
							ResetSelectedFriendList();
							RefreshFriendList();
							
							//-------------------------------------------
							bOnKeyboardState = false;
							
							listRootObjectPanel.SetPosition( Vector2.zero );
							listRootObjectPanel.UpdateAnimationRecursively();
							UpdateList();
							
							// The friend is also added to the shared community data.
							UserMessengerCommunity.shared.AddFriendListContainer( userInfo );
						}
					}
				}
			}
			break;
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect while the add-friend request is pending offers a retry; the wait flag
			// is cleared either way.
			if( bWaitingResponse == true )
				if( delegateSendPacket_Called == reqeustSend_AddFriend )
				{
					OpenRetryDialog( reqeustSend_AddFriend, null );
				}
			bWaitingResponse = false;
			break;
		}
	}
	
}
