/*
 * Drives the multiplayer side of the main menu: inventory, ranking, go-fishing and back buttons.
 * Awake creates all four animations hidden under the menu root. Show fades them in and registers
 * TouchBegin on the MAINMENU_MULTI_BTNS input layer. The back button's SELECT animation ends in
 * PlayEndDelegate, which only then adds the hardware back handler. Go fishing runs a login check,
 * then requests the lobby through the packet handler base; the JOIN_LOBBY reply in
 * ServerEventHandler moves to the world map or shows an error. Hide fades everything out, removes
 * both input handlers, and the end of the go-fishing fade returns focus to the title.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIMainMenuMultiBtns : BFPacketHandler
{
	#region public properties
	
	public static GUIMainMenuMultiBtns shared = null;
	
	#endregion

	#region private properties
	
	private AnimationPlay aniGoFishing;
	private AnimationPlay aniSytatiaBack;
	private AnimationPlay aniRanking;
	private AnimationPlay aniInven;
	
	#endregion

	#region MonoBehaviour overrides
	
	protected override void Awake()
	{
		base.Awake();
		shared = this;		
		
		// sytatia
		aniSytatiaBack = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_MAIN_BACK.ANI", COMMON_ANIMATION_IDX.SELECT);
		// The end callback lets the back animation's own SELECT and HIDE states drive when input
		// is accepted and when the object is turned off.
		aniSytatiaBack.playEndDelegate = this.PlayEndDelegate;
		aniSytatiaBack.gameObject.SetActive(false);
		
		// go~! fishing
		aniGoFishing = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", (int)UI_MAIN_GOFISHING_ANIMATION_IDX.ENGLISH);
		aniGoFishing.bEndAnimation = true;
		aniGoFishing.gameObject.SetActive(false);
		
		// ranking
		aniRanking = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SHOP_BOTTON.ANI",1);
		aniRanking.gameObject.SetActive(false);
		
		// inventory
		aniInven = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SHOP_BOTTON.ANI",0);
		aniInven.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Only reacts to the back animation. When SELECT ends it switches to the SELECT_STAND loop and
	/// registers BackPressed, so a hardware back press is not taken while the button is still
	/// animating in. When HIDE ends it deactivates the object.
	/// </summary>
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		if(aniSytatiaBack == obj)
		{
			if(aniSytatiaBack.CurrAniIdx == COMMON_ANIMATION_IDX.SELECT)
			{
				aniSytatiaBack.SetAnimation(COMMON_ANIMATION_IDX.SELECT_STAND);
				InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, (int)enINPUT_LAYER.MAINMENU_MULTI_BTNS);
			}
			else if(aniSytatiaBack.CurrAniIdx == COMMON_ANIMATION_IDX.HIDE)
			{
				aniSytatiaBack.gameObject.SetActive ( false );	
			}
		}
	}
	#region event method
	/// <summary>
	/// Callback from the login check; when the connection failed nothing happens here.
	/// </summary>
	private void GoMultiPlay(bool bConnect)
	{
		if ( bConnect )
		{
			Request(requestSend_EnterLobby );			
		}
	}
	/// <summary>
	/// Passed to the base Request. When connected it first pushes a waiting entry for JOIN_LOBBY
	/// and then asks the server to join, returning true. Otherwise it shows the multiplayer error
	/// dialog and returns false.
	/// </summary>
	bool requestSend_EnterLobby(bool bConnect)
	{
		if (bConnect)
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.JOIN_LOBBY);
			BFProxyServer.shared.Server.JoinLobby();							
		}
		else
		{
			GUIGlobalDialog.Create_Confirm(null).Show(GAME_STRING.STRID_MULTI_ERROR_INFO);
			return false;
		}
		return true;
	}
	#endregion
	
	/// <summary>
	/// The base handler runs first. A JOIN_LOBBY reply is ignored unless bWaitingResponse is set. A
	/// retCode of 0 marks multiplay active, resets stage playing data and loads the world map; any
	/// other code shows the error dialog. A disconnect shows the error only while a reply was
	/// awaited, then clears the flag.
	/// </summary>
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);
		
		switch(code)
		{
			case  NOTIFY_EVENT_CODE.JOIN_LOBBY:
				{
					if(false == bWaitingResponse)	break;
					bWaitingResponse = true;
					if ( retCode == 0 )
					{
						MultiplayData.shared.MultiplayActive = true;
						UserStagePlayingData.shared.Init(0, false, false, false);
						BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
					}
					else
					{
						GUIGlobalDialog.Create_Confirm(null).Show(GAME_STRING.STRID_MULTI_ERROR_INFO);
					}
				}
				break;
			case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			{
				if(true == bWaitingResponse)
				{
					GUIGlobalDialog.Create_Confirm(null).Show(GAME_STRING.STRID_MULTI_ERROR_INFO);
				}
				bWaitingResponse = false;
			}break;
		}		
	}
	
	// back button pressed
	private bool BackPressed()
	{
		SytatiaBackEvent();
		
		return true;
	}
	
	/// <summary>
	/// Hides the info panel and these buttons together. Returning to the title happens later, when
	/// the go-fishing fade-out ends.
	/// </summary>
	private void SytatiaBackEvent()
	{
		BF2Sound.PlayButtonPush();
		GUIMainMenuMultiInfos.shared.Hide();
		Hide();
	}
	
	// 화면 터치 했을 때 이벤트 키 2011.08.26

	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Hit tests run in a fixed order: inventory, ranking, go fishing, then back, each on the
		// touch position as a left-top screen rate. Inventory and ranking use rectangle tests,
		// while go fishing and back use a collision index where -1 means no hit. The first hit
		// handles the touch and returns true. A back hit still returns false.
		if ( aniInven.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			GUIInventory inventory = GUIInventory.CreateInventory(UserProfileInfo.shared.lastPlayedAngler);
			inventory.initMenuLevel = enMAINMENU_LEVEL.MULTI;
			inventory.Show();			
			BF2Sound.PlayButtonPush();
			return true ;
		}
		
		if ( aniRanking.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			// A ranking screen is created only when none exists. The two lines after it rely on
			// the new component's Awake, which runs inside the GameObject constructor, having set
			// GUIRankingMain.shared.
			if(null == GUIRankingMain.shared)
			{
				new GameObject( typeof(GUIRankingMain).Name, typeof(GUIRankingMain) );
				GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.MUTLI);
				GUIRankingMain.shared.guiTypeSelect.Hide();			
			}
			BF2Sound.PlayButtonPush();
			return true;
		}

		if ( -1 != aniGoFishing.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			// Lets the go-fishing animation play through once as feedback before the login check
			// starts.
			aniGoFishing.bEndAnimation = false ;
			aniGoFishing.SetMaxLoopCnt(1);
			BF2Sound.PlayButtonPush();
			GUIGlobalLoginCheck.LoginCheckWithRetryDialog(GoMultiPlay);
			return true ;
		}
		
		if ( aniSytatiaBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 )
		{
			SytatiaBackEvent();
		}
		return false ;
	}
	
	/// <summary>
	/// Only the go-fishing fade in Hide passes this callback. Reaching alpha 0 means the fade-out
	/// finished, so the title gets focus once.
	/// </summary>
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		if ( playObjectBase.GetColor().a == 0 )
		{
			playObjectBase.gameObject.SetActive (false);
			MainMenuManager.shared.FocusToTitle();
		}
	}
	
	public void Show()
	{
		// Language picks the go-fishing variant and its x position: 815 for Korean, 785 for
		// Japanese and both Chinese variants, and 765 otherwise, always at y 560.
		GUIMainMenuCustum.shared.UpdateAnimationRecursively();
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
		{
			aniGoFishing.SetAnimation((int)UI_MAIN_GOFISHING_ANIMATION_IDX.KOREAN);
			aniGoFishing.SetWorldPosition(new Vector2(815,560));
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
		{
			aniGoFishing.SetAnimation((int)UI_MAIN_GOFISHING_ANIMATION_IDX.JAPANESE);
			aniGoFishing.SetWorldPosition(new Vector2(785,560));
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
		{
			aniGoFishing.SetAnimation((int)UI_MAIN_GOFISHING_ANIMATION_IDX.CHINESE);
			aniGoFishing.SetWorldPosition(new Vector2(785,560));
		}		
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
		{
			aniGoFishing.SetAnimation((int)UI_MAIN_GOFISHING_ANIMATION_IDX.ZHTW);
			aniGoFishing.SetWorldPosition(new Vector2(785,560));
		}				
		else
		{
			aniGoFishing.SetAnimation((int)UI_MAIN_GOFISHING_ANIMATION_IDX.ENGLISH);
			aniGoFishing.SetWorldPosition(new Vector2(765,560));
		}
		
		aniRanking.SetWorldPosition(new Vector2(160,70));
		// Ranking, inventory and go fishing each start fully transparent, are activated, and then
		// get a color transition toward opaque.
		aniRanking.SetColor(new Color(1,1,1,0));
		aniRanking.gameObject.SetActive (true);		
		PlayObjectTransitionColor.CreateTransition(aniRanking, new Color(1,1,1,1), 1, -1000);
		
		aniInven.SetWorldPosition(new Vector2(70,70));
		aniInven.SetColor(new Color(1,1,1,0));
		aniInven.gameObject.SetActive (true);		
		PlayObjectTransitionColor.CreateTransition(aniInven, new Color(1,1,1,1), 1, -1000);
		
		aniGoFishing.bEndAnimation = true ;
		aniGoFishing.SetColor(new Color(1,1,1,0));
		aniGoFishing.gameObject.SetActive (true);		
		PlayObjectTransitionColor.CreateTransition(aniGoFishing, new Color(1,1,1,1), 1, -1000);
		
		// Restarting at SELECT makes PlayEndDelegate register the back handler again when this
		// animation ends.
		aniSytatiaBack.SetAnimation(COMMON_ANIMATION_IDX.SELECT);
		aniSytatiaBack.gameObject.SetActive ( true );
		aniSytatiaBack.SetWorldPosition(new Vector2(85,600));
		
		// Hide and OnDestroy remove this touch handler and the back handler from the same layer.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, (int)enINPUT_LAYER.MAINMENU_MULTI_BTNS);
	}
	
	public void Hide()
	{
		PlayObjectTransitionColor.CreateTransition(aniGoFishing, new Color(1,1,1,0), 0.5f, -1000, PlayObjectTransitionEndDelegate);
		
		// Any running transition on ranking and inventory, such as an unfinished fade-in, is
		// removed before their fade-out starts.
		PlayObjectTransitionManager.shared.Remove(aniRanking);
		PlayObjectTransitionManager.shared.Remove(aniInven);
		
		PlayObjectTransitionColor.CreateTransition(aniRanking, new Color(1,1,1,0), 0.5f, -1000, null);
		PlayObjectTransitionColor.CreateTransition(aniInven, new Color(1,1,1,0), 0.5f, -1000, null);
		
		// When HIDE ends, PlayEndDelegate deactivates the back button. Input is removed at once,
		// so touches and back presses are ignored during the fade.
		aniSytatiaBack.SetAnimation(COMMON_ANIMATION_IDX.HIDE);
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.MAINMENU_MULTI_BTNS ) ;
		InputControl.shared.DEL_DelegateMethod_BackPressed( (int)enINPUT_LAYER.MAINMENU_MULTI_BTNS ) ;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
		// Removes both handlers again in case the object is destroyed while the buttons are shown.
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.MAINMENU_MULTI_BTNS ) ;
		InputControl.shared.DEL_DelegateMethod_BackPressed( (int)enINPUT_LAYER.MAINMENU_MULTI_BTNS ) ;
	}
	# endregion	
}
