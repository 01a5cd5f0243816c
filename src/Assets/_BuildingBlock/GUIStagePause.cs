/*
 * Runs the in-stage pause menu as one shared MonoBehaviour. Awake builds a hidden panel of seven
 * text items parked at x = -9999. Show slides either the two tutorial items or the five stage
 * items in from alternating sides to x = 480. It also dims the root, registers touch and back
 * handlers under key 214 and pauses the stage. A touched item goes through SelectMenu, which may
 * ask for confirmation, and then DoMenuFunction, which changes scene. Hide slides the items out
 * and fades the root back to white, and only when that fade ends are the handlers removed, the
 * panel deactivated and the component disabled.
 */
using UnityEngine;
public class GUIStagePause : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static GUIStagePause shared = null;
    
    PlayObjectPanel panel;
	
    SETextMesh_Play textShop, textAquarium, textOption, textExit, textReturn, textTutorialContinue, textTutorialExit;
	
	/// <summary>
	/// x positions the items slide between: left of the screen, centre and right of the screen.
	/// </summary>
	float fLeftSide = -200f;
	float fCenter = 480f;
	float fRightSide = 1160f;

    /// <summary>
    /// Static so Confirm, which runs later from a dialog callback, can act on the last choice.
    /// </summary>
    public static enSTAGE_PAUSE_MENU selectedMenu;
    /// <summary>
    /// Copied from StageManager.bMinigame each time DoMenuFunction runs.
    /// </summary>
    public static bool bExitFromMinigame;
    /// <summary>
    /// True while closed or closing; it turns true at the start of Hide, before the slide-out ends,
    /// and guards Show, BackPressed and TouchBegin.
    /// </summary>
    bool bHide;

    public bool GetbShow()
    {
        // False during the hide fade, since bHide is already true while enabled stays true until
        // the fade's end callback.
        return (bHide == false) && (enabled == true);
    }

    #region LifeCycle
    void Awake()
    {
        shared = this;

        panel = PlayObjectPanel.CreatePanel(PlayObjectRoot.shared);
        panel.gameObject.SetActive(false);

        textShop = SETextMesh_Play.CreateTextMeshPlay(panel, 401040090);
        textShop.SetCenterAlignment();
        // Each item starts at x = -9999 and reaches the screen only through a ListUp call; the
        // tutorial items reuse the y values of the option and exit items (290, 360).
        textShop.SetPosition(-9999.0f, 150.0f);

        textAquarium = SETextMesh_Play.CreateTextMeshPlay(panel, 401040095);
        textAquarium.SetCenterAlignment();
        textAquarium.SetPosition(-9999.0f, 220.0f);

        textOption = SETextMesh_Play.CreateTextMeshPlay(panel, 401040100);
        textOption.SetCenterAlignment();
        textOption.SetPosition(-9999.0f, 290.0f);

        textExit = SETextMesh_Play.CreateTextMeshPlay(panel, 401040110);
        textExit.SetCenterAlignment();
        textExit.SetPosition(-9999.0f, 360.0f);

        textReturn = SETextMesh_Play.CreateTextMeshPlay(panel, 401040120);
        textReturn.SetCenterAlignment();
        textReturn.SetPosition(-9999.0f, 430.0f);

        textTutorialContinue = SETextMesh_Play.CreateTextMeshPlay(panel, 401040122);
        textTutorialContinue.SetCenterAlignment();
        textTutorialContinue.SetPosition(-9999.0f, 290.0f);

        textTutorialExit = SETextMesh_Play.CreateTextMeshPlay(panel, 401040121);
        textTutorialExit.SetCenterAlignment();
        textTutorialExit.SetPosition(-9999.0f, 360.0f);

        selectedMenu = enSTAGE_PAUSE_MENU.NONE;

        bHide = true;
        // Disabled until Show, so FixedUpdate does not drive the root animation while the menu is
        // closed.
        enabled = false;
    }
    #endregion

    #region Private
    /// <summary>
    /// Dialog callback that acts on the stored selectedMenu, not on an argument.
    /// </summary>
    bool Confirm()
    {
        DoMenuFunction(selectedMenu);
        return true;
    }

    void SelectMenu(enSTAGE_PAUSE_MENU menu)
    {
        selectedMenu = menu;

        // For these two stage UIIDs, and otherwise in a minigame, the choice waits for yes on a
        // yes/no dialog, each with its own message id; other stages act at once.
        if (StageManager.shared.tableStage.UIID == 301010090 || StageManager.shared.tableStage.UIID == 301010091)
        {
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(Confirm));
            dialog.Show(409070070);
            dialog.panel.bApplyParentColor = false;
        }
        else
        {
            if (StageManager.shared.bMinigame == true)
            {
                GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(Confirm));
                dialog.Show(401070010);
                dialog.panel.bApplyParentColor = false;
            }
            else
            {
                DoMenuFunction(menu);
            }
        }
    }

    void DoMenuFunction(enSTAGE_PAUSE_MENU menu)
    {
        if (StageManager.shared.tableStage.UIID == 301010090 || StageManager.shared.tableStage.UIID == 301010091)
        {
            // selectedMenu is reset for these stages, but the switch below still uses the menu
            // argument, so this call's action is unchanged.
            selectedMenu = enSTAGE_PAUSE_MENU.NONE;
        }

        bExitFromMinigame = StageManager.shared.bMinigame;

		switch(menu)
		{
			case enSTAGE_PAUSE_MENU.SHOP:
				BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.SHOP_MAIN);
				break;
			case enSTAGE_PAUSE_MENU.AQUARIUM:
                // The current scene is recorded before leaving for the aquarium; the other targets
                // skip this step.
                BF2SceneLevel.shared.SetCurrentTargetScene();
                BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM);
				break;
			case enSTAGE_PAUSE_MENU.EXIT:								
                // In tournament mode, leaving for the world map needs one more yes/no; exitBtn
                // does the scene change.
                if (StageManager.bTournamentMode == true)
                {
                    GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(exitBtn));
                    dialog.panel.bApplyParentColor = false;
                    dialog.Show(402070060);
                }
                else
                {
                    BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
                }
				break;
			case enSTAGE_PAUSE_MENU.OPTION:
                BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.SETTING);
				break;
		}
    }
    
    bool exitBtn()
    {
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
        return true;
    }

	#endregion

	#region Input
    bool BackPressed()
	{
		// Returns false while hidden and true after starting Hide.
		if(bHide == true)	return false;
        
        BF2Sound.PlayButtonPush();
        Hide();

        return true;
	}
	
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// While hidden, every touch returns true without testing items. Items are tested in this
		// order and only the first hit acts; Return and tutorial Continue go through BackPressed,
		// which plays the button sound itself.
		if(bHide == true)	return true;
        else if (textShop.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BF2Sound.PlayButtonPush();
            SelectMenu(enSTAGE_PAUSE_MENU.SHOP);
        }
        else if (textAquarium.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BF2Sound.PlayButtonPush();
            SelectMenu(enSTAGE_PAUSE_MENU.AQUARIUM);
        }
        else if (textOption.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BF2Sound.PlayButtonPush();
            SelectMenu(enSTAGE_PAUSE_MENU.OPTION);
        }
        else if (textExit.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BF2Sound.PlayButtonPush();
            SelectMenu(enSTAGE_PAUSE_MENU.EXIT);
        }
        else if (textReturn.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BackPressed();
        }
        else if (textTutorialContinue.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BackPressed();
        }
        else if (textTutorialExit.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            BF2Sound.PlayButtonPush();

            // bPass skips the confirmation once the achievement checked for this play mode (ARCADE
            // or any other) is complete.
            bool bPass = false;

            // 토비와 최초 플레이 튜토리얼의 경우 예외처리
            if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
            {
                if(UserAchievement.shared.GetAchievementState(701010010) == enACHIEVEMENT_STATE.COMPLETE)
                {
                    bPass = true;
                }
            }
            else
            {
                if (UserAchievement.shared.GetAchievementState(701010020) == enACHIEVEMENT_STATE.COMPLETE)
                {
                    bPass = true;
                }
            }

            if (bPass == false)
            {
                // TutorialCancel is passed as the first button delegate and TutorialContinue as
                // the second.
                GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(TutorialCancel), new DelegateMethod_Dialog_Btn(TutorialContinue));
                dialog.Show(401070420);
                dialog.panel.bApplyParentColor = false;
            }
            else
            {
                TutorialCancel();
            }
        }
		return true;
	}

    bool TutorialCancel()
    {
        // Resets and saves the playing data for the current stage, with the current tournament
        // flag and two false options, before the scene change.
        UserStagePlayingData.shared.Init(StageManager.shared.tableStage.UIID, StageManager.bTournamentMode, false, false);
        UserStagePlayingData.shared.SaveToLocal();

        if (StageManager.bReTutorial)
        {
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.TUTORIAL);
        }
        else
        {
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE, true);
        }

        return true;
    }

    bool TutorialContinue()
    {        
        // Closes the menu and leaves the stage where it was.
        Hide();
        return true;
    }
	#endregion

    /// <summary>
    /// UnSetPauseEnviroment only unpauses the stage transform; the float camera sound flag is
    /// restored in Hide, and the other steps here are not undone.
    /// </summary>
    public void SetPauseEnviroment()
    {
        StageVibrate.shared.VibrateCancel();
        BF2Stage.shared.GetCurrentMap().stageTransform.Pause();

        GUIInventory.DestroyInventory();

        SESoundManager.shared.AllStop();

        // 일시정지 사운드
        if (GUIFloatCamera.shared != null)
        {
            GUIFloatCamera.shared.aniFloat.bSoundDisable = true;
        }
    }

    public void UnSetPauseEnviroment()
    {
        BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
    }

	#region Transition
	public void Show()
	{
		// A second Show while open is ignored; Hide has no such guard.
		if(bHide == false)	return;

        bHide = false;
		enabled = true;

        GUIStageSystemBtn.shared.Hide();

        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 214);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 214);
               
        panel.gameObject.SetActive(true);
        panel.bApplyParentColor = false;

        // Dims the whole root to half grey over 1 second.
        PlayObjectTransitionColor.CreateTransition(PlayObjectRoot.shared, new Color(0.5f, 0.5f, 0.5f, 1f), 1f);

        if (StageManager.shared.bTutorialMode == true)
        {
            ListUp_TutorialPlay();           
        }        
        else
        {
            ListUp_StagePlay();
        }

        panel.UpdateAnimationRecursively();

        // Runs before the clip below, because its SESoundManager.AllStop would otherwise stop that
        // clip.
        SetPauseEnviroment();

        SESoundManager.shared.PlayClip(enSoundType.GUI, 34);
	}

    /// <summary>
    /// Example: Continue starts at x = -200 and Exit at 1160, and both move to 480 over 0.5 s while
    /// keeping their y.
    /// </summary>
    void ListUp_TutorialPlay()
    {
        textTutorialContinue.SetPosition(fLeftSide, textTutorialContinue.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textTutorialContinue, new Vector2(fCenter, textTutorialContinue.GetPosition().y), 0.5f, 1000);

        textTutorialExit.SetPosition(fRightSide, textTutorialExit.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textTutorialExit, new Vector2(fCenter, textTutorialExit.GetPosition().y), 0.5f, 1000);
    }

    void ListUp_StagePlay()
    {
        textShop.SetPosition(fLeftSide, textShop.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textShop, new Vector2(fCenter, textShop.GetPosition().y), 0.5f, 1000);

        textAquarium.SetPosition(fRightSide, textAquarium.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textAquarium, new Vector2(fCenter, textAquarium.GetPosition().y), 0.5f, 1000);

        textOption.SetPosition(fLeftSide, textOption.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textOption, new Vector2(fCenter, textOption.GetPosition().y), 0.5f, 1000);

        textExit.SetPosition(fRightSide, textExit.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textExit, new Vector2(fCenter, textExit.GetPosition().y), 0.5f, 1000);

        textReturn.SetPosition(fLeftSide, textReturn.GetPosition().y);
        PlayObjectTransitionPosition.CreateTransition(textReturn, new Vector2(fCenter, textReturn.GetPosition().y), 0.5f, 1000);
    }

    /// <summary>
    /// End callback of the root fade started in Hide; handlers stay registered until here, but they
    /// ignore input because bHide is already true.
    /// </summary>
    public void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        UnSetPauseEnviroment();

        GUIStageSystemBtn.shared.Show();

        InputControl.shared.DEL_DelegateMethod(214);
        InputControl.shared.DEL_DelegateMethod_BackPressed(214);

        panel.gameObject.SetActive(false);
        enabled = false;
    }

	public void Hide()
	{
        // Set first so touches and back presses during the slide-out are ignored.
        bHide = true;

        if (GUIFloatCamera.shared != null)
        {
            GUIFloatCamera.shared.aniFloat.bSoundDisable = false;
        }

        // Restores the root color over 1 second; its end callback finishes the closing.
        PlayObjectTransitionColor.CreateTransition(PlayObjectRoot.shared, Color.white, 1f, 0, PlayObjectTransitionEndDelegate_Hide);

        if (StageManager.shared.bTutorialMode == true)
        {
            ListOut_TutorialPlay();
        }        
        else
        {
            ListOut_StagePlay();
        }
	}

    /// <summary>
    /// Each item slides back to the side it came from, keeping its y.
    /// </summary>
    void ListOut_TutorialPlay()
    {
        PlayObjectTransitionPosition.CreateTransition(textTutorialContinue, new Vector2(fLeftSide, textTutorialContinue.GetPosition().y), 0.5f, 1000);
        PlayObjectTransitionPosition.CreateTransition(textTutorialExit, new Vector2(fRightSide, textTutorialExit.GetPosition().y), 0.5f, 1000);
    }

    void ListOut_StagePlay()
    {
        PlayObjectTransitionPosition.CreateTransition(textShop, new Vector2(fLeftSide, textShop.GetPosition().y), 0.5f, 1000);
        PlayObjectTransitionPosition.CreateTransition(textAquarium, new Vector2(fRightSide, textAquarium.GetPosition().y), 0.5f, 1000);

        PlayObjectTransitionPosition.CreateTransition(textOption, new Vector2(fLeftSide, textOption.GetPosition().y), 0.5f, 1000);
        PlayObjectTransitionPosition.CreateTransition(textExit, new Vector2(fRightSide, textExit.GetPosition().y), 0.5f, 1000);

        PlayObjectTransitionPosition.CreateTransition(textReturn, new Vector2(fLeftSide, textReturn.GetPosition().y), 0.5f, 1000);
    }
	#endregion

    void FixedUpdate()
    {
        // Runs only while enabled, from Show until the hide fade's end callback, and updates the
        // whole root tree every fixed step.
        PlayObjectRoot.shared.UpdateAnimationRecursively();
    }

    void OnDestroy()
    {
        shared = null;
        // Removes the key-214 handlers in case the menu is destroyed while still open.
        InputControl.shared.DEL_DelegateMethod(214);
        InputControl.shared.DEL_DelegateMethod_BackPressed(214);
    }
}
