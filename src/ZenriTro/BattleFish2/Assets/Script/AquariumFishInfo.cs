/*
 * Shows a dialog for one caught aquarium fish, with its name, points, weight and length, a star
 * level, a coin gauge and a mood icon, plus buttons to move the fish to another aquarium or sell
 * it. Start builds the dialog in a fixed order: Init_Window lays out a nine-piece frame,
 * Init_SetUIs binds the child controls and reads the dialog data from the static SEUIDialogOption,
 * and Init_SetUIs_TextMeshPlay creates the play-side texts. Only after that is
 * SEUIDialogOption.catchedFishInfo cleared. The end of the BringInForward transition sets
 * bStartOK, and the end of the BringInBack transition destroys the object. Move and sell send
 * packets, and their server callbacks update AquariumPlay and close the dialog. Update re-places
 * the fish image and stars every frame, and FixedUpdate refreshes the gauge and mood icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class AquariumFishInfo : SEUIBase {
	
	/// <summary>
	/// Assigned in Awake and set back to null in OnDestroy, so it refers to the most recently
	/// awakened dialog.
	/// </summary>
	public static AquariumFishInfo shared = null;
	
	/// <summary>
	/// Becomes true only in AquariumFishInfoStartEnd, when the BringInForward transition finishes.
	/// CheckReleaseFishInfo will not dismiss the dialog before then, so a touch during the fade-in
	/// cannot close it.
	/// </summary>
	bool							bStartOK  = false;
	public bool bIsBringInForwardEnd() {
		return ( bStartOK );
	}		
	

	/// <summary>
	/// Parent of the three SETextMesh_Play texts. It is created under PlayObjectRootGUI, then
	/// re-parented to this object, and destroyed explicitly in OnDestroy.
	/// </summary>
	PlayObjectPanel						txtRootPanel;
	
	UIPanel								panelFishInfo;
	public UIPanel PanelFishInfo {
		set{ panelFishInfo = value; }
		get{ return ( panelFishInfo ); }
	}

	UIButton							btnAquariumBase;
	UIButton							btnAquarium1;
	UIButton							btnAquarium2;
	UIButton							btnAquarium3;
	
	UIButton							btnFishInfoCoinNumber;
	SETextMesh_Play						txtFishInfoCoinNumber;
	UIButton							btnFishInfoState;
	UIButton							btnFishInfoAquariumMove;
	UIButton							btnFishInfoSell;
	
	SETextMesh_EZ						txtFishInfoNotice;
	SETextMesh_Play						txtFishInfoNamePlay;
	SETextMesh_Play						txtFishInfoPointPlay;
	SETextMesh_EZ						txtFishInfoWeightLength;
	SETextMesh_EZ						txtFishCreateCoinLaterHour;
	
	UISlider							sdrFishInfoCoinGauge;
	
	/// <summary>
	/// Taken from SEUIDialogOption.catchedFishInfo in Init_SetUIs, before Start clears that static.
	/// Move, sell, rename and FixedUpdate all read it afterwards.
	/// </summary>
	CatchedFishInfo						catchedFishInfo;
	public CatchedFishInfo _CatchedFishInfo_ {
		set{ catchedFishInfo = value; }
		get{ return ( catchedFishInfo ); }
	}
	/// <summary>
	/// The fish image and the stars are created under PlayObjectRootGUI rather than under this
	/// object. That is why Update positions them by hand and OnDestroy destroys them.
	/// </summary>
	AnimationPlay						fishInfoImage = null;
	List<AnimationPlay>					aniLevelStars = new List<AnimationPlay>();
	
	/// <summary>
	/// Copied in Start from AquariumPlay.bOtherPlayerEnterAquarium. When true, it shifts the
	/// layout, hides move and sell, and changes the image and star offsets in Update.
	/// </summary>
	bool								bOtherPlayerFishObject;
	
	/// <summary>
	/// The nine frame pieces plus a dimmed full-screen backdrop, all placed by AdjustMessageWindow.
	/// </summary>
	UIButton							Top;
	UIButton							TopLeft;
	UIButton							TopRight;
	UIButton							Bottom;
	UIButton							BottomLeft;
	UIButton							BottomRight;
	UIButton							Left;
	UIButton							Right;
	UIButton							Center;
	UIButton							BackgroundAlpha;

	/// <summary>
	/// Looks up the price in ENV element 140600020. If the user has fewer coins than BuyPrice, a
	/// yes/no dialog offers the coin shop; otherwise the nickname input opens directly. When the
	/// element is missing nothing happens, and the method returns true in every case.
	/// </summary>
	public bool SetFishNameEditOK() {
		BF2TableElementObjEnv				vTableElementObjEnv;
		vTableElementObjEnv = BF2Table.shared.GetElement_ENV( 140600020 );
		if ( vTableElementObjEnv != null ) {
			if ( UserProfileInfo.shared.GetCoin() < vTableElementObjEnv.ItemInfo.BuyPrice ) {
				GUIGlobalDialog.Create_YesNo( OnOpenCoinShopOK_AquariumFishInfo ).Show( 404070040u );
			}
			else {
				GUIGlobalNickNameInput.TryInput( EditFishNickName, string.Empty, enNICKNAME_INPUT_TYPE.EDIT_FISH_NAME );	
			}
		}
		return ( true );
	}
	/// <summary>
	/// Callback of the BuyGoods call made in deleExitProcess. The name input reopens only on
	/// SUCCESS; any other result is ignored silently.
	/// </summary>
	void ChangeFishNameResult( enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1 ) {
		if ( nResult == enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS ) {
			GUIGlobalNickNameInput.TryInput( EditFishNickName, string.Empty, enNICKNAME_INPUT_TYPE.EDIT_FISH_NAME );
		}
	}
	/// <summary>
	/// Writes the new nickname onto the shared CatchedFishInfo object and the name text. No packet
	/// is sent from here.
	/// </summary>
	public void EditFishNickName( string actionResult ) {
		catchedFishInfo.strFishNickName = actionResult;
		txtFishInfoNamePlay.textMesh.SetText( actionResult );
	}
	
	MainShopCategoryUI					categoryUI_CoinShop;
	/// <summary>
	/// Opens the coin shop on its BANK tab and registers deleExitProcess as the shop's exit
	/// callback. Always returns true.
	/// </summary>
	public bool OnOpenCoinShopOK_AquariumFishInfo() {
		categoryUI_CoinShop = MainShopCategoryUI.CreateCategoryUI_DefaultCategoryOption( deleExitProcess, SHOP_CATEGORY_TAB_ID.COIN );
		categoryUI_CoinShop.CategoryIndex = SHOP_TAB_INDEX.BANK;	
		return ( true );
	}
	/// <summary>
	/// Unregisters itself and destroys the shop before anything else, then nulls the field so a
	/// repeated call skips the teardown. If something was bought, it buys the ENV element's goods
	/// code, and the flow continues in ChangeFishNameResult.
	/// </summary>
	void deleExitProcess( bool buyItem ) {
		if ( categoryUI_CoinShop != null ) {
			categoryUI_CoinShop.DelDelegateExitProcess( deleExitProcess );
			
			UnityEngine.Object.Destroy( categoryUI_CoinShop.gameObject );
			categoryUI_CoinShop = null;
		}		
		
		if ( buyItem ) {
			BF2TableElementObjEnv				vTableElementObjEnv;
			vTableElementObjEnv = BF2Table.shared.GetElement_ENV( 140600020 );
			if ( vTableElementObjEnv != null ) {
				PacketHandler_BuyGoods.BuyGoods( vTableElementObjEnv.ItemInfo.GoodsCode, false, ChangeFishNameResult );
			}
		}
	}
	
	
	
	/// <summary>
	/// Toggles only the nine frame pieces; BackgroundAlpha keeps its state.
	/// </summary>
	public void HideWindow( bool hide ) {
		Top.Hide( hide );
		TopLeft.Hide( hide );
		TopRight.Hide( hide );
		Bottom.Hide( hide );
		BottomLeft.Hide( hide );
		BottomRight.Hide( hide );
		Left.Hide( hide );
		Right.Hide( hide );
		Center.Hide( hide );
	}
	
	/// <summary>
	/// With other true (another player's fish), the move and sell buttons and the point text are
	/// left as they are. The SETextMesh_Play texts use Active or InActive and are null-checked,
	/// because Init_SetUIs calls this through ShowFishInfo before Init_SetUIs_TextMeshPlay has
	/// created them.
	/// </summary>
	public void Hide( bool hide, bool other ) {
										btnFishInfoCoinNumber.Hide( hide );
		if ( txtFishInfoCoinNumber != null ) {
			if ( hide == true ) 		txtFishInfoCoinNumber.InActive();
			else						txtFishInfoCoinNumber.Active();
		}
										btnFishInfoState.Hide( hide );
		if ( other == false ) {
										btnFishInfoAquariumMove.Hide( hide );
										btnFishInfoSell.Hide( hide );
			if ( txtFishInfoPointPlay != null ) {
				if ( hide == true ) 	txtFishInfoPointPlay.InActive();
				else					txtFishInfoPointPlay.Active();
			}
		}
		
		txtFishInfoNotice.Hide( hide );
		if ( txtFishInfoNamePlay != null ) {
			if ( hide == true ) 		txtFishInfoNamePlay.InActive();
			else						txtFishInfoNamePlay.Active();
		}
										txtFishCreateCoinLaterHour.Hide( hide );
		txtFishInfoWeightLength.Hide( hide );

		sdrFishInfoCoinGauge.Hide( hide );
	}
	
	/// <summary>
	/// Unhides the controls before starting BringInForward; the end of that transition sets
	/// bStartOK.
	/// </summary>
	public void ShowFishInfo( bool other ) {
		Hide( false, other );
		panelFishInfo.StartTransition( UIPanelManager.SHOW_MODE.BringInForward );
	}
	/// <summary>
	/// Starts BringInBack, whose end delegate, DestroyDelegate, destroys the whole object.
	/// </summary>
	public void CloseFishInfo( bool other ) {
		panelFishInfo.StartTransition( UIPanelManager.SHOW_MODE.BringInBack );
	}	
	
	// 마우스의 입력([0,0] ~ [864,1280])이 아쿠아리움을 조정하는 박스안에 들어왔는지를 체크한다.
	// true이면 다른 입력 박스(Control의 StartPos(), UpdatePos() 등)에 영향을 주지 않는다.
	public bool IsCollisionAquariums( Vector2 pos ) {
		// While the aquarium picker is hidden, its area does not capture touches.
		if ( bShowAquariums() == false ) {
			return ( false );
		}
		
		// Only the button's width and height are used. The rectangle is centred at the fixed point
		// (756, 320), not at the button's transform.
		Rect						rect = new Rect( 0, 0, btnAquariumBase.width, btnAquariumBase.height );
		rect.center					= new Vector2( 378*2, 320 );		// 756, 320		
		return ( BF2Math.PtInRect( pos, rect ) );
	}	
	// 마우스의 입력([0,0] ~ [864,1280])이 지금 FishInfo 패널안에 들어왔는지를 체크한다.
	// true이면 다른 입력 박스(Control의 StartPos(), UpdatePos() 등)에 영향을 주지 않는다.
	public bool IsCollisionPanel( Vector2 pos ) {
		// A 864x320 rectangle centred at (480, 160), so it spans x 48 to 912 and y 0 to 320.
		Rect						rect = new Rect( 0, 0, 864, 320 );
		rect.center					= new Vector2( rect.width*0.5f + 48, rect.height*0.5f );
		return ( BF2Math.PtInRect( pos, rect ) );
	}	

	
	
	// FishInfo를 사라지는 지점인가를 체크한다.
	public void CheckReleaseFishInfo( Vector2 pos ) {
		// Dismisses the dialog only when all four hold: no global dialog is open, the touch is
		// outside both the panel and the picker, and the fade-in has finished.
		if ( (GUIGlobalDialog.bIsShowingDialog()) == false 
			&& IsCollisionPanel( pos ) == false 					// FishInfo 패널에 touch 입력시 사라지지 말아야할 지점.
			&& IsCollisionAquariums( pos ) == false 				// aquariums 선택에서 touch 입력시 사라지지 말아야할 지점.
			&& bIsBringInForwardEnd() == true ) {
			
			SEUIManager.shared.RemoveAllControlObject( SEUIType.FishInfoDialog );
			AquariumPlay.shared.ShowAquariumMainUIs( false );

			// FishInfo가 떠있는 yState 상태일때 일정시간후 AquariumPlayUI가 보이는것을 막기 위해.
			AquariumPlay.shared.AquaMenuHideTime = 0;
		}
	}
	
	
	
	/// <summary>
	/// Lays out a nine-piece frame around pos. Width and height are raised to at least 40, so the
	/// edge lengths (size minus 32) never drop below 8. Edges are 16 thick and centred 8 inside the
	/// border. For example, at width 400, height 200 and pos (0,0), Center is 368x168, Top sits at
	/// y 92, Left at x -192, and the corners at (±192, ±92).
	/// </summary>
	void AdjustMessageWindow( Vector2 pos, int width, int height ) {
		if ( width < 40 )  width = 40;
		if ( height < 40 ) height = 40;
		
		int			space = 32;

		float		bgZ = -1;
		float		z = -2;
		
		Center.transform.localPosition	= new Vector3( pos.x, pos.y, z );						
		Center.SetSize( width - space, height - space );
		
		Bottom.transform.localPosition	= new Vector3( 0 + pos.x, -(height*0.5f) + 8 + pos.y, z );
		Bottom.SetSize( width - space, 16 );
		
		Top.transform.localPosition	= new Vector3( 0 + pos.x, (height*0.5f) - 8 + pos.y, z );
		Top.SetSize( width - space, 16 );
		
		Left.transform.localPosition	= new Vector3( -(width*0.5f) + 8 + pos.x, 0 + pos.y, z );
		Left.SetSize( 16, height - space );
		
		Right.transform.localPosition	= new Vector3( (width*0.5f) - 8 + pos.x, 0 + pos.y, z );
		Right.SetSize( 16, height - space );
		
		TopLeft.transform.localPosition	= new Vector3( -(width*0.5f) + 8 + pos.x, (height*0.5f) - 8 + pos.y, z );
		TopLeft.SetSize( 16, 16 );
		
		TopRight.transform.localPosition	= new Vector3( (width*0.5f) - 8 + pos.x, (height*0.5f) - 8 + pos.y, z );
		TopRight.SetSize( 16, 16 );
		
		BottomLeft.transform.localPosition	= new Vector3( -(width*0.5f) + 8 + pos.x, -(height*0.5f) + 8 + pos.y, z );
		BottomLeft.SetSize( 16, 16 );
		
		BottomRight.transform.localPosition	= new Vector3( (width*0.5f) - 8 + pos.x, -(height*0.5f) + 8 + pos.y, z );
		BottomRight.SetSize( 16, 16 );
		
		// The backdrop sits at z -1, behind the frame at z -2. It is 960x1280 and shifted down by
		// BF2Screen.center.y.
		BackgroundAlpha.transform.localPosition	= new Vector3( 0, -BF2Screen.center.y, bgZ );
		BackgroundAlpha.SetSize( 480 * 2, 640 * 2 );
	}

	/// <summary>
	/// Finds the pieces under DialogBase/ImageBase and gives each one a sub-rectangle of the
	/// Dialog_UI_18 texture. Corners use 0.4 squares at 0 or 0.6, edges use the 0.2 strips between
	/// them, and the centre uses the middle 0.2 square. The frame is then laid out at the origin
	/// with SEUIDialogOption.Size.
	/// </summary>
	private void Init_Window() {
        Transform                   dialogBase = transform.FindChild( "DialogBase" );
        Transform                   imageBase = dialogBase.FindChild( "ImageBase" );
        Top = imageBase.FindChild( "Top" ).GetComponent<UIButton>();
        TopLeft = imageBase.FindChild( "TopLeft" ).GetComponent<UIButton>();
        TopRight = imageBase.FindChild( "TopRight" ).GetComponent<UIButton>();
        Bottom = imageBase.FindChild( "Bottom" ).GetComponent<UIButton>();
        BottomLeft = imageBase.FindChild( "BottomLeft" ).GetComponent<UIButton>();
        BottomRight = imageBase.FindChild( "BottomRight" ).GetComponent<UIButton>();
        Left = imageBase.FindChild( "Left" ).GetComponent<UIButton>();
        Right = imageBase.FindChild( "Right" ).GetComponent<UIButton>();
        Center = imageBase.FindChild( "Center" ).GetComponent<UIButton>();
        BackgroundAlpha = imageBase.FindChild( "BG" ).GetComponent<UIButton>();
		
		
        Texture							texture = new Texture();
		texture							= Resources.Load( "Data/EZGUI_IMAGE/Dialog_UI_18" ) as Texture;
		
        Top.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.4f, 0.6f), new Vector2(0.2f, 0.4f) );
        Top.SetUVs( new Rect(0,0,1, 1) );
        TopLeft.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0, 0.6f), new Vector2(0.4f, 0.4f) );
        TopLeft.SetUVs( new Rect(0,0,1,1) );
        TopRight.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.6f, 0.6f), new Vector2(0.4f, 0.4f) );
        TopRight.SetUVs( new Rect(0,0,1,1) );

        Bottom.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.4f, 0), new Vector2(0.2f, 0.4f) );
        Bottom.SetUVs( new Rect(0,0,1,1) );
        BottomLeft.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0, 0), new Vector2(0.4f, 0.4f) );
        BottomLeft.SetUVs( new Rect(0,0,1,1) );
        BottomRight.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.6f, 0), new Vector2(0.4f, 0.4f) );
        BottomRight.SetUVs( new Rect(0,0,1,1) );
		
        Left.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0, 0.4f), new Vector2(0.4f, 0.2f) );
        Left.SetUVs( new Rect(0,0,1,1) );
        Right.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.6f, 0.4f), new Vector2(0.4f, 0.2f) );
        Right.SetUVs( new Rect(0,0,1,1) );
		
        Center.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.4f, 0.4f), new Vector2(0.2f, 0.2f) );
        Center.SetUVs( new Rect(0,0,1,1) );
				
        // The backdrop reuses the centre tile, tinted black at 40 percent alpha.
        BackgroundAlpha.SetTextureByState_Fixed( UIButton.CONTROL_STATE.NORMAL, texture, new Vector2(0.4f, 0.4f), new Vector2(0.2f, 0.2f) );
        BackgroundAlpha.SetUVs( new Rect(0,0,1,1) );
        BackgroundAlpha.SetColor( new Color( 0, 0, 0, 0.4f ) );


        AdjustMessageWindow( new Vector2( 0, 0 ), (int)SEUIDialogOption.Size.x, (int)SEUIDialogOption.Size.y );
	}	
	
	
	/// <summary>
	/// The three buttons map to aquarium indices 0, 1 and 2. The picker is hidden afterwards
	/// whatever MoveAquariumFish decides.
	/// </summary>
	void OnBtnAquarium1() {
		MoveAquariumFish( 0 );
		ShowAquariumButtons( false );
	}
	void OnBtnAquarium2() {
		MoveAquariumFish( 1 );
		ShowAquariumButtons( false );
	}
	void OnBtnAquarium3() {
		MoveAquariumFish( 2 );
		ShowAquariumButtons( false );
	}
	
	/// <summary>
	/// On success it applies the move in AquariumPlay, confirms, closes this dialog, rechecks the
	/// full-aquarium achievement and refreshes the fish count. Any other result shows a single
	/// error message.
	/// </summary>
	void MoveFish_Result_FromServer( enPACKET_HANDLER_MOVE_FISH_RESULT nResult, byte fromAqua, byte toAqua, ulong sn ) {
		if ( nResult == enPACKET_HANDLER_MOVE_FISH_RESULT.SUCCESS ) {
			if ( AquariumPlay.shared != null ) {
				AquariumPlay.shared.MoveFishResultApply( fromAqua, toAqua, sn );
			}
			GUIGlobalDialog.Create_Confirm().Show( 404060100u );
			
			SEUIManager.shared.RemoveAllControlObject( SEUIType.FishInfoDialog );
			UserAquariumInfo.Shared().CheckAquariumFishFullStateAchievement( false );
			
			AquariumPlay.shared.RefreshCurrentAquariumPlayTotalFishCount();
		}
		else {
			GUIGlobalDialog.Create_Confirm().Show( 401060290u );
		}
	}
	
	/// <summary>
	/// Checks run in order. A move to the current aquarium is ignored. The third slot falls back to
	/// the second if the second is locked. A capacity check comes next, and a locked target opens
	/// the add-aquarium message. Only then is a packet sent. For example, from aquarium 0 with
	/// aquarium 1 locked, pressing the third button sets index to 1, passes the capacity check, and
	/// ends at AddAquariumMessage.
	/// </summary>
	void MoveAquariumFish( int index ) {
		if ( AquariumPlay.shared.CurrAquariumIndex == index ) {
			return;
		}			

		// 2번째 수족관을 구입하지 않았다면 3번째 대신 2번째로 보낸다
		if ( index == 2 && AquariumPlay.shared.GetAquariumInfo( 1 ).enabled == false ) {
			index = 1;
		}
		
		if ( AquariumFishObjectManager.shared.Check_FishMoveOK( AquariumPlay.shared.GetAquariumInfo( index ) ) == false ) {
			GUIGlobalDialog.Create_Confirm().Show( 404060050u );
			return;
		}
				
		if ( AquariumPlay.shared.GetAquariumInfo( index ).enabled == false ) {
			// Start has already cleared this static, so the fish is put back for the add-aquarium
			// flow to read.
			SEUIDialogOption.catchedFishInfo = catchedFishInfo;
			AquariumPlay.shared.AddAquariumMessage();
			return;
		}
		
		PacketHandler_MoveFish.MoveFish( (byte)AquariumPlay.shared.CurrAquariumIndex, (byte)index, catchedFishInfo.sn, MoveFish_Result_FromServer );		
		
		
	}
	
	/// <summary>
	/// Registers both transition-end delegates before ShowFishInfo runs below, so the forward
	/// transition's end is always caught. Buttons call their handlers by the string in
	/// methodToInvoke, so renaming OnBtnAquarium1 to 3, OnFishAquariumMove or OnFishSell breaks the
	/// binding. The aquarium 2 and 3 textures depend on whether each aquarium is enabled.
	/// </summary>
	private void Init_SetUIs() {
		panelFishInfo												= GetComponent<UIPanel>();
		panelFishInfo.GetTransition( UIPanelManager.SHOW_MODE.BringInForward )
			.AddTransitionEndDelegate( AquariumFishInfoStartEnd );
		panelFishInfo.GetTransition( UIPanelManager.SHOW_MODE.BringInBack )
			.AddTransitionEndDelegate( DestroyDelegate );
		

        Transform					aquariumBase = transform.FindChild( "AquariumBase" );
		btnAquariumBase 											= aquariumBase.GetComponent<UIButton>();
		btnAquariumBase.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_10") as Texture );

		btnAquarium1 												= (aquariumBase.FindChild( "Aquarium1" )).GetComponent<UIButton>();
		btnAquarium1.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_05") as Texture );
		btnAquarium1.scriptWithMethodToInvoke						= this;
		btnAquarium1.methodToInvoke									= "OnBtnAquarium1";

		btnAquarium2 												= (aquariumBase.FindChild( "Aquarium2" )).GetComponent<UIButton>();
		if ( AquariumPlay.shared.GetAquariumInfo( 1 ).enabled == true ) {
			btnAquarium2.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_07") as Texture );
		}
		else {
			btnAquarium2.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_06") as Texture );
		}
		btnAquarium2.scriptWithMethodToInvoke						= this;
		btnAquarium2.methodToInvoke									= "OnBtnAquarium2";

		btnAquarium3 												= aquariumBase.FindChild( "Aquarium3" ).GetComponent<UIButton>();
		if ( AquariumPlay.shared.GetAquariumInfo( 2 ).enabled == true ) {
			btnAquarium3.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_09") as Texture );
		}
		else {
			btnAquarium3.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_08") as Texture );
		}
		btnAquarium3.scriptWithMethodToInvoke						= this;
		btnAquarium3.methodToInvoke									= "OnBtnAquarium3";

		
		btnFishInfoState											= transform.FindChild( "FishInfoState" ).GetComponent<UIButton>();
		// Values[0] picks the first mood icon: 0 gives aqua_ui02_03, 1 gives 02, and anything else
		// gives 01. These are the textures FixedUpdate picks for HAPPY, NORMAL and other states,
		// so this icon lasts only until the first FixedUpdate. With controlIsEnabled false, the
		// icon is display-only.
		if ( SEUIDialogOption.Values[0] == 0 ) {
			btnFishInfoState.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_03") as Texture );
		}
		else if ( SEUIDialogOption.Values[0] == 1 ){
			btnFishInfoState.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_02") as Texture );
		}
		else {
			btnFishInfoState.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_01") as Texture );
		}
		btnFishInfoState.controlIsEnabled							= false;
		btnFishInfoState.SetColor( Color.white );

		
		
		btnFishInfoCoinNumber 										= transform.FindChild( "FishInfoCoinNumber" ).GetComponent<UIButton>();
		btnFishInfoCoinNumber.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_11") as Texture );

		
		btnFishInfoAquariumMove 									= transform.FindChild( "FishInfoAquariumMove" ).GetComponent<UIButton>();
		// The move button shows the icon of the current aquarium. For an index outside 0 to 2 it
		// keeps its prefab texture.
		if ( AquariumPlay.shared.CurrAquariumIndex == 0 ) {
			btnFishInfoAquariumMove.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_05") as Texture );
		}
		else if ( AquariumPlay.shared.CurrAquariumIndex == 1 ) {
			btnFishInfoAquariumMove.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_07") as Texture );
		}
		else if ( AquariumPlay.shared.CurrAquariumIndex == 2 ) {
			btnFishInfoAquariumMove.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_09") as Texture );
		}
		btnFishInfoAquariumMove.scriptWithMethodToInvoke	 		= this;
		btnFishInfoAquariumMove.methodToInvoke						= "OnFishAquariumMove";
		
		btnFishInfoSell 											= transform.FindChild( "FishInfoSell" ).GetComponent<UIButton>();
		btnFishInfoSell.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_04") as Texture );
		btnFishInfoSell.scriptWithMethodToInvoke 					= this;
		btnFishInfoSell.methodToInvoke 								= "OnFishSell";

		

		// TextInfos is indexed by fixed slots shared with Init_SetUIs_TextMeshPlay: 0 notice, 1
		// star level, 2 name, 3 points, 4 weight and length, 5 coin timer. Each position is an
		// offset from this object in world space, at z -5 or -6.
		txtFishInfoNotice 											= (transform.FindChild( "FishInfoNotice" )).GetComponent<SETextMesh_EZ>();
		txtFishInfoNotice.SetTable( SEUIDialogOption.TextInfos[0].eleStringForProperty );
		txtFishInfoNotice.transform.position	= new Vector3( base.transform.position.x + SEUIDialogOption.TextInfos[0].pos.x, base.transform.position.y + SEUIDialogOption.TextInfos[0].pos.y, -5 );
		
		txtFishInfoWeightLength										= transform.FindChild( "FishInfoWeightLength" ).GetComponent<SETextMesh_EZ>();
		txtFishInfoWeightLength.SetTable_PropertyOnly( SEUIDialogOption.TextInfos[4].eleStringForProperty );
		txtFishInfoWeightLength.Text								= SEUIDialogOption.TextInfos[4].Message;
		txtFishInfoWeightLength.transform.position					= new Vector3( base.transform.position.x + SEUIDialogOption.TextInfos[4].pos.x, base.transform.position.y + SEUIDialogOption.TextInfos[4].pos.y, -5 );
		
		txtFishCreateCoinLaterHour									= transform.FindChild( "FishCreateCoinLaterHour" ).GetComponent<SETextMesh_EZ>();
		txtFishCreateCoinLaterHour.SetTable_PropertyOnly( SEUIDialogOption.TextInfos[5].eleStringForProperty );
		txtFishCreateCoinLaterHour.Text								= SEUIDialogOption.TextInfos[5].Message;
		txtFishCreateCoinLaterHour.transform.position				= new Vector3( base.transform.position.x + SEUIDialogOption.TextInfos[5].pos.x, base.transform.position.y + SEUIDialogOption.TextInfos[5].pos.y, -6 );
		txtFishCreateCoinLaterHour.SetAnchor( TextAnchor.MiddleCenter );
		txtFishCreateCoinLaterHour.SetAlignment( TextAlignment.Center );
		// Starts inactive; later Hide calls still toggle its hidden state.
		txtFishCreateCoinLaterHour.gameObject.SetActive( false );
		
		sdrFishInfoCoinGauge										= transform.FindChild( "FishInfoCoinGauge" ).GetComponent<UISlider>();

		
		
		// Must run before Start clears SEUIDialogOption.catchedFishInfo.
		catchedFishInfo = SEUIDialogOption.catchedFishInfo;
		ShowFishInfo( false );
		ShowAquariumButtons( false );
		
		sdrFishInfoCoinGauge.controlIsEnabled						= false;
		sdrFishInfoCoinGauge.SetColor( Color.white );
		
		// The gauge's full time comes from DATA 603000060, indexed by the fish grade. FixedUpdate
		// repeats this same computation.
		BF2TableElementData		vTableElementData;
		vTableElementData = BF2Table.shared.GetElement_DATA( 603000060 );
		if ( vTableElementData != null ) {
				SetCoinGauge( catchedFishInfo.happyTime, ((vTableElementData.datas[( int )catchedFishInfo.userFishInfo.grade]) as TableElementDataInt).iValue ); 
		}
		
		// Destroys any fish image or stars left over from an earlier setup before creating new
		// ones.
		if ( fishInfoImage != null ) {
			fishInfoImage.Destroy();
		}		
		for ( int gg = 0; gg < aniLevelStars.Count; gg++ ) {
			if ( aniLevelStars[gg] != null ) {
				aniLevelStars[gg].Destroy();
			}
		}		
		
		
		BF2TableElementFish 			elementFish = BF2Table.shared.GetElement_FISH( SEUIDialogOption.catchedFishInfo.userFishInfo.fishID );
		if ( elementFish != null ) {
			fishInfoImage = AnimationPlay.CreateAnimationPlay( PlayObjectRootGUI.shared, BF2FilePath.FISH + elementFish.GetResName(), 0 );
			fishInfoImage.SetScalePixelByWidth( 160 );
		}
		
		// The star count is the level text plus one, capped at 5. "2" gives 3 stars and "7" gives
		// 5. Convert.ToInt32 throws on non-numeric text.
		int						starCount = System.Convert.ToInt32( SEUIDialogOption.TextInfos[1].Message ) + 1;
		if ( starCount > 5 ) {
			starCount = 5;
		}
		
		// Golden fish get red stars and others yellow; the star type is passed as the animation
		// index.
		enSTAR_TYPE				starType = ( elementFish != null && elementFish.IsGoldenFish() ) ? enSTAR_TYPE.RED : enSTAR_TYPE.YELLOW;
		for ( int gg=0; gg<starCount; gg++ ) {
			aniLevelStars.Add( AnimationPlay.CreateAnimationPlay( PlayObjectRootGUI.shared, "Data/08_EFFECT/UI_STAR.ANI", (int)starType ) );
			aniLevelStars[gg].SetScalePixelByWidth( 32 );
			
		}
	}
	
	/// <summary>
	/// Creates the text panel and the name, points and coin texts at fixed panel coordinates. The
	/// coin text exists only while SEUIDialogOption.catchedFishInfo is set, which Start guarantees
	/// by clearing it only after this call. Its value is DATA 603000070 for the fish grade,
	/// formatted into string 404040060.
	/// </summary>
	private void Init_SetUIs_TextMeshPlay() {
		txtRootPanel	= PlayObjectPanel.CreatePanel( PlayObjectRootGUI.shared, "txtRootPanel" );
        txtRootPanel.transform.parent   = base.gameObject.transform;
		
		txtFishInfoNamePlay = SETextMesh_Play.CreateTextMeshPlay( txtRootPanel, SEUIDialogOption.TextInfos[2].eleStringForProperty );
		txtFishInfoNamePlay.textMesh.SetText( SEUIDialogOption.TextInfos[2].Message );
		txtFishInfoNamePlay.SetPosition( -64*2, -213*2 );
		txtFishInfoNamePlay.SetCenterAlignment();

		
		txtFishInfoPointPlay = SETextMesh_Play.CreateTextMeshPlay( txtRootPanel, SEUIDialogOption.TextInfos[3].eleStringForProperty );
		txtFishInfoPointPlay.textMesh.SetText( SEUIDialogOption.TextInfos[3].Message );
		txtFishInfoPointPlay.SetPosition( -364, -340 );
		txtFishInfoPointPlay.SetLeftCenterAlignment();
		
		
		if ( SEUIDialogOption.catchedFishInfo != null ) {
			BF2TableElementData				vTableElementData;
			vTableElementData = BF2Table.shared.GetElement_DATA( 603000070 );
			int								vCreateCoinUnit;
			vCreateCoinUnit = 	( ( vTableElementData.datas[( int )SEUIDialogOption.catchedFishInfo.userFishInfo.grade] ) as TableElementDataInt ).iValue;
			txtFishInfoCoinNumber = SETextMesh_Play.CreateTextMeshPlay( txtRootPanel, 404040060u );
			txtFishInfoCoinNumber.textMesh.SetAppendFormatInTable( 0, vCreateCoinUnit );
			txtFishInfoCoinNumber.SetPosition( 60, -418 );
			txtFishInfoCoinNumber.SetLeftCenterAlignment();
		}
		
		// Refreshes the panel hierarchy once, after all texts are placed.
		txtRootPanel.UpdateAnimationRecursively();
	}
	
	/// <summary>
	/// Layout for another player's fish: it removes the picker, move and sell, and shifts the
	/// remaining controls to fixed positions.
	/// </summary>
	void SetUIsOtherFish()	{
		transform.FindChild("AquariumBase").gameObject.SetActive(false);
		btnFishInfoAquariumMove.gameObject.SetActive(false);
		btnFishInfoSell.gameObject.SetActive(false);
		
		btnFishInfoState.transform.localPosition		= new Vector3(158*2, -37*2, -5);
		btnFishInfoCoinNumber.transform.localPosition	= new Vector3(50*2, -28*2, -5);
		sdrFishInfoCoinGauge.transform.localPosition	= new Vector3(74*2, -55*2, -5);
		txtFishCreateCoinLaterHour.transform.localPosition	= new Vector3(73*2, -55*2, -6);
		txtFishInfoWeightLength.transform.localPosition	= new Vector3(-36*2, -69*2, -5);
		
		txtFishInfoNamePlay.SetPosition( -37*2, -213*2 );
		txtFishInfoPointPlay.SetPosition( -364, -340 );
		txtFishInfoCoinNumber.SetPosition( 71*2, -418 );
	}
	
	
	/// <summary>
	/// Maps happyTime/CreateCoinTime linearly into 0.1 to 0.94. For example, 30 of 60 gives
	/// 0.5*0.84+0.1 = 0.52. The division is done in float, so a CreateCoinTime of 0 does not throw.
	/// </summary>
	void SetCoinGauge( int happyTime, int CreateCoinTime ) {
		sdrFishInfoCoinGauge.Value						= ( ( ( float )happyTime ) / ( ( float )CreateCoinTime ) * 0.84f ) + 0.1f;		
	}	
	
	/// <summary>
	/// The picker counts as shown when its base button is not hidden; IsCollisionAquariums relies
	/// on this.
	/// </summary>
	public bool bShowAquariums() {
		return ( btnAquariumBase.IsHidden() == false );	
	}
	/// <summary>
	/// The picker buttons and the move button are always in opposite visibility states.
	/// </summary>
	private void ShowAquariumButtons( bool bShow ) {
		btnAquariumBase.Hide( !bShow );
		btnAquarium1.Hide( !bShow );
		btnAquarium2.Hide( !bShow );
		btnAquarium3.Hide( !bShow );
		
		btnFishInfoAquariumMove.Hide( bShow );
	}
	/// <summary>
	/// Opens the picker and clears SEUIDialogOption, since this dialog has already read everything
	/// it needs from it.
	/// </summary>
	private void OnFishAquariumMove() {
		ShowAquariumButtons( true );
		SEUIDialogOption.Clear();
	}
	/// <summary>
	/// Yes-callback of the sell dialog. It sends the sell with the current aquarium and the fish
	/// serial, and always returns true.
	/// </summary>
	private bool OnFishCellOK() {
		PacketHandler_SellItem.SellItem_AquaObj( ( byte )AquariumPlay.shared.CurrAquariumIndex, true, catchedFishInfo.sn, ItemSellFishResult_FromServer );
		return ( true );
	}
	private void OnFishCellNO() {
	}
	/// <summary>
	/// param1 is unboxed as the ulong serial. On success the fish is removed through
	/// MoveFishResultApply with 255 as the destination, the dialog closes, and the aquarium point
	/// and fish-count totals are refreshed.
	/// </summary>
	private void ItemSellFishResult_FromServer( enPACKET_HANDLER_SELL_GOODS_RESULT nResult, object param1 ) {
		if ( nResult == enPACKET_HANDLER_SELL_GOODS_RESULT.SUCCESS ) {
			AquariumPlay.shared.MoveFishResultApply( (byte)AquariumPlay.shared.CurrAquariumIndex, 255, (ulong)param1 );
			
			SEUIManager.shared.RemoveAllControlObject( SEUIType.FishInfoDialog );
			BF2Sound.PlayBuyItem();
			
			AquariumPlay.shared.RefreshCurrentAquariumPlayTotalPoint();
			AquariumPlay.shared.RefreshCurrentAquariumPlayTotalFishCount();
		}
		else {
			GUIGlobalDialog.Create_Confirm().Show( 401060290u );
		}
	}
	private void OnFishSell() {
		// Looks up the fish by serial in the current aquarium's dictionary, which throws
		// KeyNotFoundException if the serial is absent. The price depends on grade and is
		// formatted into string 404070060 for the yes/no prompt.
		BF2TableElementFish	elementFish = AquariumPlay.shared.GetAquariumInfo( AquariumPlay.shared.CurrAquariumIndex ).dicCatchedFishInfo[catchedFishInfo.sn].userFishInfo.GetTable();
		int 				cost = elementFish.GetSellCoin( catchedFishInfo.userFishInfo.grade );

		string				strTemp = BF2Table.shared.GetElement_STRING( 404070060u ).AppendFormat( 0, cost );
		GUIGlobalDialog.Create_YesNo( OnFishCellOK ).Show( 404070060u, strTemp );		
		
		BF2Sound.PlayButtonPush();
	}
	
	/// <summary>
	/// Delegate for the end of BringInForward; it allows CheckReleaseFishInfo to dismiss the
	/// dialog.
	/// </summary>
	private void AquariumFishInfoStartEnd( EZTransition transition ) {
		bStartOK						 = true;
	}
	/// <summary>
	/// Delegate for the end of BringInBack; destroying the object triggers the cleanup in
	/// OnDestroy.
	/// </summary>
	public void DestroyDelegate( EZTransition transition ) {
		
		UnityEngine.Object.Destroy( gameObject );
	}
	/// <summary>
	/// Closing goes through the BringInBack transition, so the object is destroyed only when that
	/// transition finishes.
	/// </summary>
	public override void RemoveAllControlObject() {
		PanelFishInfo.StartTransition( UIPanelManager.SHOW_MODE.BringInBack );
	}
	
	
	/// <summary>
	/// shared and type are assigned before base.Awake runs.
	/// </summary>
	protected override void Awake() {
		shared											= this;
		type											= SEUIType.FishInfoDialog;
        base.Awake();
	
	}
	
	
	/// <summary>
	/// Converts this object's position into animation space every frame. The fish image goes at
	/// +142 (+24 for another player's fish) and -248. The stars are centred on 354 (408 for another
	/// player's fish), 36 apart. With 3 own-fish stars, the start is 354-36 = 318, giving x offsets
	/// 318, 354 and 390.
	/// </summary>
	private void Update() {
		Vector2								pos = new Vector2( base.transform.position.x, base.transform.position.y );
		BF2Screen.UIAniPosToAniPos( ref pos );
		if ( fishInfoImage != null ) {
			float				xOffset = bOtherPlayerFishObject? 24 : 0;
			fishInfoImage.SetPosition(pos.x + 142 + xOffset, pos.y - 248);
			fishInfoImage.UpdateAnimationRecursively();
		}
		
		float yOffset = bOtherPlayerFishObject? 408 : 354;
		yOffset -= (aniLevelStars.Count-1)*18;
		for ( int gg=0; gg<(int)aniLevelStars.Count; gg++ ) {
			if ( aniLevelStars[gg] != null ) {
				aniLevelStars[gg].SetPosition(pos.x + yOffset + gg*36, pos.y - 231 + 8);
				aniLevelStars[gg].UpdateAnimationRecursively();
			}
		}
	}
	/// <summary>
	/// Recomputes the coin gauge on every physics step and swaps the mood icon according to
	/// GetFishState.
	/// </summary>
	private void FixedUpdate() {
		BF2TableElementData					vTableElementData;
		vTableElementData = BF2Table.shared.GetElement_DATA( 603000060 );
		if ( vTableElementData != null ) {
				SetCoinGauge( catchedFishInfo.happyTime, ((vTableElementData.datas[( int )catchedFishInfo.userFishInfo.grade]) as TableElementDataInt).iValue ); 
		}

		FISH_STATE				fishState = catchedFishInfo.GetFishState();
		if ( fishState == FISH_STATE.HAPPY ) {
			btnFishInfoState.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_03") as Texture );
		}
		else if ( fishState == FISH_STATE.NORMAL ) {
			btnFishInfoState.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_02") as Texture );
		}
		else {
			btnFishInfoState.SetTextureByState( UIButton.CONTROL_STATE.NORMAL, Resources.Load("Data/EZGUI_IMAGE/Aquarium/aqua_ui02_01") as Texture );
		}
		
	}
	

    /// <summary>
    /// Registered in Start with ADD_DelegateMethod_Override_GUI in slot 1 and removed in OnDestroy
    /// with the same 1; it always returns false.
    /// </summary>
    public bool touchBegin( Vector2 vLTPos, BF2Touch touch ) {
		return ( false );
	}
	
	/// <summary>
	/// The three inits must run in this order and before the static fish is cleared: the text init
	/// reads SEUIDialogOption.catchedFishInfo, and SetUIsOtherFish needs every control they bind.
	/// Time.timeScale stays near zero during setup and returns to 1 at the end.
	/// </summary>
	private void Start () {
        Time.timeScale = 0.000001f;
        
        Init_Window();
		Init_SetUIs();
		Init_SetUIs_TextMeshPlay();
		
        SEUIDialogOption.catchedFishInfo = null;
		bOtherPlayerFishObject = AquariumPlay.bOtherPlayerEnterAquarium;
		if ( bOtherPlayerFishObject ) {
			SetUIsOtherFish();
			AquariumPlay.shared.AquariumUIShared.ShowGiveCoolButton(false);
		}
		
		InputControl.shared.ADD_DelegateMethod_Override_GUI( touchBegin, null, null, 1, false );
		
        Time.timeScale = 1f;
	}

	/// <summary>
	/// Destroys the objects that are not children of this one (fish image, stars, text panel),
	/// restores the give-cool button hidden in Start, unregisters input slot 1, and clears shared.
	/// </summary>
	protected override void OnDestroy() {
		if (fishInfoImage != null) {
			fishInfoImage.Destroy();
		}
		
		for ( int gg = 0; gg < aniLevelStars.Count; gg++ ) {
			if ( aniLevelStars[gg]!=null ) {		// 이렇게 체크하는 이유는 0 para로 load에 실패해도 아직 기본 star가지고있어서 표시됨.
				aniLevelStars[gg].Destroy();
			}
		}
		
		if ( txtRootPanel != null ) {
			txtRootPanel.Destroy();
		}
		
		if ( bOtherPlayerFishObject && AquariumPlay.shared != null ) {
			AquariumPlay.shared.AquariumUIShared.ShowGiveCoolButton( true );
		}
		
		InputControl.shared.DEL_DelegateMethod_Override_GUI( 1 );
        base.OnDestroy();
		shared					 = null;
	}
}
