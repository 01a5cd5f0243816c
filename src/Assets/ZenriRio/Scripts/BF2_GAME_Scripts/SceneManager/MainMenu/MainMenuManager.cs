/*
 * Drives the main menu as a camera-focus state machine over one title map. Each FocusTo method
 * pans the stage and the GUI overlay to a rectangle, records the current level as previous, sets
 * the level to SWITCH and the target as next, then hides the previous menu's widgets. When the
 * stage transform finishes focusing it calls FocusEndDelegate, registered in Awake, which adopts
 * the next level and shows that level's widgets or, for AQUA, moves to the aquarium scene.
 * FixedUpdate polls each physics step for a pending fish-life popup or match request, and mutes
 * the title animation's sound while in OPTION.
 */
using UnityEngine;


public class MainMenuManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no menu manager is alive.
	/// </summary>
	public static MainMenuManager shared = null;
	
	public static enMAINMENU_LEVEL	initMenuLevel;
	
	/// <summary>
	/// While a focus move runs, mainMenuLevel is SWITCH; prev holds the level being left and next
	/// the level FocusEndDelegate will adopt when the move ends.
	/// </summary>
	public	enMAINMENU_LEVEL	mainMenuPrevLevel;
	public	enMAINMENU_LEVEL	mainMenuLevel;
	public	enMAINMENU_LEVEL	mainMenuNextLevel;
	
	/// <summary>
	/// Static, so it outlives scene reloads and keeps the shortcut request to at most once per run.
	/// </summary>
	public static bool	bCreateShortCut;
	
	void Awake()
	{
		shared = this;
		
		// Frees assets left over from the previous scene before the title map loads.
		Resources.UnloadUnusedAssets();
			
		BF2Stage bb = null;
		// Paid builds or paid profiles get the full title map; all others get the free one.
		if ( BF2Global.shared.isPaidVersion() == true || UserProfileInfo.shared.IsPaid == true )
		    bb = BF2Stage.SetInitStage ("Maps/MAIN_TITLE.BFS");
		else
		    bb = BF2Stage.SetInitStage ("Maps/MAIN_TITLE_FREE.BFS");
		
		// Must be subscribed before any FocusTo call; without it the level would stay at SWITCH,
		// the guarded FocusTo methods would refuse every later move and no menu would appear.
		BF2Stage.shared.GetCurrentMap().stageTransform.focusEndDelegate += FocusEndDelegate;
		
		MultiplayData.shared.MultiplayActive = false;
		
		// Only on first launch or after a version change asks the Android plugin's singleton to
		// create a shortcut.
		if ( BF2AndroidSupport.shared.bFirstExecute || BF2AndroidSupport.shared.bNewVersion )
		{
	    		if ( bCreateShortCut == false )
	    		{
	        		using( AndroidJavaClass jc = new AndroidJavaClass("com.elmemex.support.UnitySupportPlugin") )
		        	{
		        	    	if ( jc == null)
		        	    	{
		        	        	Debug.Log("com.elmemex.support.UnitySupportPlugin is null");
		        	    	}
		        	    	else
		        	    	{
		        	        	Debug.Log("try get com.elmemex.support.UnitySupportPlugin");
						AndroidJavaObject	jo = jc.CallStatic<AndroidJavaObject>("instance");
				
						jo.Call( "CreateShortCut" );
					}
				}
				
				// Set even when the plugin class came back null, so the attempt is not repeated
				// this run.
				bCreateShortCut = true;
			}
		}
		// Runs on every Awake, whether or not the shortcut branch ran.
		BF2AndroidSupport.shared.SaveToLocal();
	}
	
	/// <summary>
	/// Adopts mainMenuNextLevel as the current level and shows its widgets; for example after
	/// FocusToMulti, next is MULTI, so the multiplayer buttons and infos appear. SWITCH or any
	/// unlisted level shows nothing.
	/// </summary>
	public	void	FocusEndDelegate( PlayObjectBase playObjectBase )
	{
		mainMenuLevel = mainMenuNextLevel;
		
		if ( mainMenuLevel == enMAINMENU_LEVEL.SINGLE )
		{
			GUIMainMenuSingleInfos.shared.Show();
			GUIMainMenuSingleBtns.shared.Show();
		}
		else if ( mainMenuLevel == enMAINMENU_LEVEL.TITLE )
		{
			GUIMainMenuTitleBtns.shared.Show();
			GUIMainMenuUserInfo.shared.Show();
			StageCustumMainMenuTitle.shared.Show();
		}
		else if ( mainMenuLevel == enMAINMENU_LEVEL.MULTI )
		{
  			GUIMainMenuMultiBtns.shared.Show();
  			GUIMainMenuMultiInfos.shared.Show();
		}
		else if ( mainMenuLevel == enMAINMENU_LEVEL.OPTION )
		{
  			GUIMainMenuOption.shared.Show();
		}
		else if ( mainMenuLevel == enMAINMENU_LEVEL.AQUA )//# 시작화면 수족관으로 가는 포커싱...
		{
  			// Instead of showing widgets, AQUA hands off to the aquarium scene.
  			BF2SceneLevel.shared.SetCurrentTargetScene();
  			BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.AQUARIUM );
		}
	}
	
	/// <summary>
	/// Not guarded against SWITCH: called mid-move, it records SWITCH as the previous level, so
	/// HidePrevMenu hides nothing.
	/// </summary>
	public	void	FocusToAquarium()
	{
		// A 960 by 640 area, the same size as the title's, offset 800 along y.
		SERect area = new SERect( 0.0f, 800.0f, 960.0f, 1440.0f );
		
		BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.6f );
		GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.2f );
		
		mainMenuPrevLevel	= mainMenuLevel;
		mainMenuLevel		= enMAINMENU_LEVEL.SWITCH;
		mainMenuNextLevel	= enMAINMENU_LEVEL.AQUA;
		
		HidePrevMenu();
	}
	
	/// <summary>
	/// The fish-life popup waits until the title intro has ended, the menu is at TITLE, and no
	/// dialog, server wait or fade is showing; its flag is cleared first so the popup appears once.
	/// Match requests are only checked while no fish-life event is pending.
	/// </summary>
	void	FixedUpdate()
	{
		if ( SENotificationManager.shared.bFishLifeEventOn )
		{
			// fish life for popup
			//# 생명만큼 증정 팝업 표시
			if ( StageCustumMainMenuTitle.shared.bTitleAniEnd == true 
			    && mainMenuLevel == enMAINMENU_LEVEL.TITLE
			    && GUIGlobalDialog.bIsShowingDialog() == false
			    && GUIGlobalWaitingServerResponse.Shared().IsWaiting() == false
			    && SEEntireFade.Shared().gameObject.activeSelf == false )
			{
				SENotificationManager.shared.bFishLifeEventOn = false;
				GUIGlobalDialog	dialog = GUIGlobalDialog.Create_Confirm (null);
				dialog.Show( 404020040 );
				// Replaces the dialog text with a random string from its own text table.
				dialog.text.textMesh.SetText( dialog.text.textMesh.GetTable().GetRandomString() );
			}
		}
		else
			MultiplayData.shared.CheckRequestMatchingAndShow();
		
		// In OPTION the title animation tree is muted, then the AL animation's parent subtree is
		// unmuted; the unmute must follow the mute to take effect if AL lies inside the title
		// tree.
		if ( mainMenuLevel == enMAINMENU_LEVEL.OPTION )
		{
			AnimationPlay	aniPlay;	
		
			aniPlay = BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.FindAniPlayByContatins("TITLE.ANI");

			if ( aniPlay != null )
			{
				aniPlay.SetSoundDisableRecursively( true );
				
				AnimationPlay	alAni = BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.FindAniPlayByContatins("AL");
				
				if ( alAni != null )
				{
					alAni.parentPlayObject.SetSoundDisableRecursively( false );
				}
			}
		}
		else
		{
			// Any other level, SWITCH included, unmutes the title animation, so leaving OPTION
			// restores its sound on the next step.
			AnimationPlay	aniPlay;	
		
			aniPlay = BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.FindAniPlayByContatins("TITLE.ANI");

			if ( aniPlay != null )
			{
				aniPlay.SetSoundDisableRecursively( false );
			}
		}
	}
	
	/// <summary>
	/// bImmediate snaps stage and overlay with zero duration; otherwise they pan over 0.6 and 0.2.
	/// Like FocusToAquarium, it is not guarded against SWITCH.
	/// </summary>
	public	void	FocusToOption(bool bImmediate)
	{
		// 전체 집중 화면....
		SERect area = new SERect( 0.0f, -799.0f, 960.0f, -159.0f );
				
		if ( bImmediate == true )
		{
			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.0f );
			GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.0f );
		}
		else
		{
			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.6f );
			GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.2f );
		}
		
		mainMenuPrevLevel	= mainMenuLevel;
		mainMenuLevel		= enMAINMENU_LEVEL.SWITCH;
		mainMenuNextLevel	= enMAINMENU_LEVEL.OPTION;
		
		HidePrevMenu();
	}
	
	
	/// <summary>
	/// Ignored while a move is running; both stage and overlay always pan over 0.2.
	/// </summary>
	public	void	FocusToTitle()
	{
		if ( mainMenuLevel == enMAINMENU_LEVEL.SWITCH )
			return;
		
		// 전체 집중 화면....
		SERect area = new SERect( 0.0f, 0.0f, 960.0f, 640.0f );
		
		BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.2f );
		GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.2f );
		
		mainMenuPrevLevel	= mainMenuLevel;
		mainMenuLevel		= enMAINMENU_LEVEL.SWITCH;
		mainMenuNextLevel	= enMAINMENU_LEVEL.TITLE;
		
		HidePrevMenu();
	}
	
	/// <summary>
	/// Single and multi areas are the title area shifted half a screen: title x 0 to 960, single x
	/// -480 to 480, multi x 480 to 1440.
	/// </summary>
	public	void	FocusToSingle(bool bImmediate)
	{
		if ( mainMenuLevel == enMAINMENU_LEVEL.SWITCH )
			return;
			
		// 전체 집중 화면....
		SERect area = new SERect( -480, 0.0f, 480.0f, 640.0f );
		
		if ( bImmediate == true )
		{
			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.0f );
			GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.0f );
		}
		else
		{
			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.2f );
			GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.2f );
		}
		mainMenuPrevLevel	= mainMenuLevel;
		mainMenuLevel		= enMAINMENU_LEVEL.SWITCH;
		mainMenuNextLevel	= enMAINMENU_LEVEL.SINGLE;
		
		HidePrevMenu();
	}
	
	public	void	FocusToMulti(bool bImmediate)
	{
		if ( mainMenuLevel == enMAINMENU_LEVEL.SWITCH )
			return;
			
		// 전체 집중 화면....
		SERect area = new SERect( 480.0f, 0.0f, 1440.0f, 640.0f );
		
		if ( bImmediate == true )
		{
			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.0f );
			GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.0f );
		}
		else
		{
			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( area, -1000, 0.2f );
			GUIMainMenuCustum.shared.FocusRect( area, -1000, 0.2f );
		}
		mainMenuPrevLevel	= mainMenuLevel;
		mainMenuLevel		= enMAINMENU_LEVEL.SWITCH;
		mainMenuNextLevel	= enMAINMENU_LEVEL.MULTI;
		
		HidePrevMenu();
	}
	
	/// <summary>
	/// Only leaving TITLE hides anything here, the title stage object and user info; every other
	/// previous level falls through with no action.
	/// </summary>
	void	HidePrevMenu()
	{
		if ( mainMenuPrevLevel == enMAINMENU_LEVEL.SINGLE )
		{
		}
		else	if ( mainMenuPrevLevel == enMAINMENU_LEVEL.TITLE )
		{
			StageCustumMainMenuTitle.shared.Hide();
			GUIMainMenuUserInfo.shared.Hide();
		}
		else	if ( mainMenuPrevLevel == enMAINMENU_LEVEL.MULTI )
		{
		}
	}
	
	void	OnDestroy()
	{
		shared = null;
	}
}
