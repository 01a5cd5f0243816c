/*
 * Four Unity components: three option-screen toggles (hand side, two-hand play, vibration) and the
 * in-stage casting button. Each toggle creates its animations in Awake, registers a touch handler
 * with InputControl under a fixed id, flips and saves a flag in SettingInfo.shared on a hit, then
 * redraws, and OnDestroy removes the handler by the same id. GUICastingButton is a singleton state
 * machine. SetState swaps animations, and animation-end callbacks advance the state. Its touch
 * handler (id 225) is registered only in the touch states, and FixedUpdate runs only while the
 * component is enabled.
 */
using UnityEngine;

public class GUISettingRightHand : MonoBehaviour{
	
	/// <summary>
	/// Hand icon. SetbRightHand shows animation 6 for right hand and 7 for left.
	/// </summary>
	AnimationPlay aniIcon;
	
	SpritePlay sprBack;
	SpritePlay sprSpeech;
	
	/// <summary>
	/// Language-specific hint image. It is created with animation 20, then SetbRightHand picks the
	/// real one.
	/// </summary>
	AnimationPlay aniIm;
	
	void Awake(){
		aniIcon = AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared,BF2FilePath.UI+"OPTION_SETTING_OBJ.ANI",6);
		aniIcon.SetPosition(BF2Screen.center);
		
		//back button
		sprBack = SpritePlay.CreateSpritePlay(GUISettingCustum.shared,BF2FilePath.BUTTON+"UI_BACK_BUTTON.ISP",0);
		sprBack.SetPosition(905,45);
		
		aniIm = AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared,BF2FilePath.UI+"OPTION_SETTING_OBJ.ANI",20);
		aniIm.SetPosition(BF2Screen.center);
		
		// TouchBegin is registered as the touch-began handler under id 604. OnDestroy removes it
		// by that id, so the two numbers must match.
		InputControl.shared.ADD_DelegateMethod(this.TouchBegin,null,null,604);
		
		InputControl.shared.ADD_DelegateMethod_BackPressed(this.BackPressed,604);
		
		// Must run after both animations exist, because SetbRightHand changes them. The screen
		// starts out showing the saved hand setting.
		SetbRightHand(SettingInfo.shared.bRightHand);
		aniIm.bEndAnimation=false;
	}
	
	/// <summary>
	/// Returns true even when BackEvent returns early without navigating.
	/// </summary>
	bool BackPressed(){
		BackEvent();
		return true;		
	}
	
	void BackEvent(){
		// While PlayObjectRoot.prevShared is set, back does nothing, not even the click sound.
		if(PlayObjectRoot.prevShared != null)
			return;
		
		SESoundInfo sePtr = SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
		SESoundManager.shared.PlayClip(sePtr);
		
		// When opened from the stage pause menu, the pause selection is cleared. It then goes to
		// the world map if bExitFromMinigame is set, otherwise it reloads the stage. Any other
		// opening returns to the main title with initMenuLevel set to OPTION before the scene
		// change.
		if(GUIStagePause.selectedMenu==enSTAGE_PAUSE_MENU.OPTION){
			GUIStagePause.selectedMenu=enSTAGE_PAUSE_MENU.NONE;
			
			if(GUIStagePause.bExitFromMinigame)
				BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
			else{
				// The stage environment for the current StageManager.stageID is set before the
				// stage scene is requested.
				UserStagePlayingData.shared.SetStageManagerEnviroment(StageManager.stageID);
            	BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);
			}
		}else{
			MainMenuManager.initMenuLevel=enMAINMENU_LEVEL.OPTION;
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);
		}
	}
	
	
	
	public bool TouchBegin(Vector2 vLTPos,BF2Touch touch)
	{
		// The hit test runs on the shared aniOptionSetting, not on this component's own
		// animations, and only region 104 counts. It is checked before the back button, so a touch
		// hitting both toggles the hand only.
		if(GUISettingCustum.shared.aniOptionSetting.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 104)
		{
			SESoundInfo sePtr = SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
			SESoundManager.shared.PlayClip(sePtr);
			
			//changle hand
			SettingInfo.shared.bRightHand = !SettingInfo.shared.bRightHand;
			// Saved before redrawing, so the stored value and the icon agree.
			SettingInfo.shared.SaveToLocal();
			
			SetbRightHand(SettingInfo.shared.bRightHand);
			
			return true;
		}
		
		// Any region other than -1 on the back sprite counts as a back press.
		if(sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate())!=-1)
		{
			BackEvent();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Right hand uses icon 6 and images 17/18/19, left hand uses icon 7 and images 20/21/22.
	/// English and Chinese share an image. A language outside these cases keeps the previous image.
	/// </summary>
	void SetbRightHand(bool bRightHand){
		
		if(bRightHand){ 
			aniIcon.SetAnimation(6);
			
			switch(SettingInfo.shared.nLanguage){
				case STRING_LANGUAGE.ENGLISH:
				case STRING_LANGUAGE.CHINESE: aniIm.SetAnimation(17); break;
				case STRING_LANGUAGE.HANGUL: aniIm.SetAnimation(18); break;
				case STRING_LANGUAGE.JAPANESE: aniIm.SetAnimation(19); break;
			}
			
		}else{
			aniIcon.SetAnimation(7);
		
			switch(SettingInfo.shared.nLanguage){
				case STRING_LANGUAGE.ENGLISH:
				case STRING_LANGUAGE.CHINESE: aniIm.SetAnimation(20); break;
				case STRING_LANGUAGE.HANGUL: aniIm.SetAnimation(21); break;
				case STRING_LANGUAGE.JAPANESE: aniIm.SetAnimation(22); break;
			}
		}
		
		// Both animations restart with a loop count of 0. Only aniIm is also told to return to its
		// first frame at the end.
		aniIm.bEndAnimation=false;
		aniIm.bLoopEndToFirstFrame=true;
		aniIm.SetMaxLoopCnt(0);
	
		aniIcon.bEndAnimation=false;
		aniIcon.SetMaxLoopCnt(0);

	}
	
	/// <summary>
	/// Both handlers were added under 604 in Awake, so both are removed here.
	/// </summary>
	void OnDestroy(){
		InputControl.shared.DEL_DelegateMethod(604);
		InputControl.shared.DEL_DelegateMethod_BackPressed(604);
	}
}

/// <summary>
/// Toggles SettingInfo.shared.bTwoHandPlay through a single language-specific icon that also serves
/// as its own hit area.
/// </summary>
public class GUISettingTwoHandPlay : MonoBehaviour{
	
	AnimationPlay aniIcon;
	
	void Awake(){
		aniIcon = AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared,BF2FilePath.UI+"OPTION_SETTING_OBJ.ANI",27);
		aniIcon.SetPosition(BF2Screen.center);
		
		// Registered under id 606. OnDestroy removes it with the same id.
		InputControl.shared.ADD_DelegateMethod(this.TouchBegin,null,null,606);
		
		SetTwoHandPlay(SettingInfo.shared.bTwoHandPlay);
	}
	
	public bool TouchBegin(Vector2 vLTPos,BF2Touch touch)
	{
		// Only hit region 100 of the icon toggles the setting.
		if(aniIcon.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 100)
		{
			SESoundInfo sePtr = SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
			SESoundManager.shared.PlayClip(sePtr);
			
			//changle hand
			SettingInfo.shared.bTwoHandPlay = !SettingInfo.shared.bTwoHandPlay;
			SettingInfo.shared.SaveToLocal();
			
			SetTwoHandPlay(SettingInfo.shared.bTwoHandPlay);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// On shows animation 27/28/29 by language, off shows 30/31/32. Awake also calls this, so the
	/// confirm dialog appears whenever the screen opens with the setting off, not only when it is
	/// switched off.
	/// </summary>
	void SetTwoHandPlay(bool bTwoHandPlay){
	
		if(bTwoHandPlay){ 
			switch(SettingInfo.shared.nLanguage){
				case STRING_LANGUAGE.ENGLISH:
				case STRING_LANGUAGE.CHINESE: aniIcon.SetAnimation(27); break;
				case STRING_LANGUAGE.HANGUL: aniIcon.SetAnimation(28); break;
				case STRING_LANGUAGE.JAPANESE: aniIcon.SetAnimation(29); break;
			}
		}else{
			switch(SettingInfo.shared.nLanguage){
				case STRING_LANGUAGE.ENGLISH:
				case STRING_LANGUAGE.CHINESE: aniIcon.SetAnimation(30); break;
				case STRING_LANGUAGE.HANGUL: aniIcon.SetAnimation(31); break;
				case STRING_LANGUAGE.JAPANESE: aniIcon.SetAnimation(32); break;
			}
		
			// The confirm dialog has no callback. Its text is message id 408060030.
			GUIGlobalDialog.Create_Confirm(null).Show(408060030u);		//alert
		}
	}
	
	void OnDestroy(){
		InputControl.shared.DEL_DelegateMethod(606);
	}
}

public class GUISettingVibration : MonoBehaviour{
	
	AnimationPlay aniIcon;
	
	void Awake(){
		// This icon both shows the state and is tested for hit region 100.
		aniIcon = AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared,BF2FilePath.UI+"OPTION_SETTING_OBJ.ANI",4);
		aniIcon.SetPosition(BF2Screen.center);
		
		// Registered under id 603. OnDestroy removes it with the same id.
		InputControl.shared.ADD_DelegateMethod(this.TouchBegin,null,null,603);
		
		SetbVibration(SettingInfo.shared.bVibration);
	}
	
	public bool TouchBegin(Vector2 vLTPos,BF2Touch touch)
	{
		if(aniIcon.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 100)
		{
			SESoundInfo sePtr = SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
			SESoundManager.shared.PlayClip(sePtr);
			
			SettingInfo.shared.bVibration = !SettingInfo.shared.bVibration;
			SettingInfo.shared.SaveToLocal();
			
			SetbVibration(SettingInfo.shared.bVibration);
			
			// The device vibrates once only when the setting has just been turned on, as feedback.
			if(SettingInfo.shared.bVibration)
				Handheld.Vibrate();
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The on state is drawn by letting the animation run. Off stops it by marking it ended.
	/// </summary>
	void SetbVibration(bool bOn){
		aniIcon.bEndAnimation = !bOn;
	}
	void OnDestroy(){
		InputControl.shared.DEL_DelegateMethod(603);
	}
}

public class GUICastingButton : MonoBehaviour
{
    /// <summary>
    /// Main button. Animations 0–3 are fade-in, in, touch and out, as chosen in SetState.
    /// </summary>
    protected internal AnimationPlay aniCastBtn;
    /// <summary>
    /// Novice hint, placed over layer 0 of the main button when CAST_TOUCH is entered.
    /// </summary>
    AnimationPlay aniCastBtn_Guide;
    /// <summary>
    /// Pre-cast button. Animations 0–2 are in, touch and fade-out.
    /// </summary>
    AnimationPlay aniReadyToCastBtn;

    /// <summary>
    /// Track 0 child of aniCastBtn. It is set on entering CAST_TOUCH, cleared when a touch state is
    /// left, and stepped in FixedUpdate while set.
    /// </summary>
    protected internal AnimationPlay aniCastBtn_Layer0;

    public enCASTING_BUTTON_STATE state = enCASTING_BUTTON_STATE.NONE;
    
    /// <summary>
    /// Pending transitions requested while the in or out animation is still playing.
    /// PlayEndDelegate applies them once that animation ends.
    /// </summary>
    bool bReserveCastIn;
    bool bReserveCastOut;
    
    #region static

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Other code reaches the button through this.
    /// </summary>
    public static GUICastingButton shared = null;

    /// <summary>
    /// Seconds since the last touch or since CAST_TOUCH was entered, counted in FixedUpdate for
    /// novices only. At 3 the guide appears.
    /// </summary>
    float fBtnIdleTime;

    #endregion

    #region Mono

    void Awake()
    {
        shared = this;

        aniCastBtn = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_CASTING_BOTTON_MOVING.ANI", 0);
        aniCastBtn.bEndAnimation = true;
        aniCastBtn.gameObject.SetActive(false);
        // Both moving animations report their end to PlayEndDelegate, which drives the next state.
        aniCastBtn.playEndDelegate = PlayEndDelegate;

        aniCastBtn_Guide = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_CASTING_BOTTON.ANI", 4);
        aniCastBtn_Guide.gameObject.SetActive(false);

        aniReadyToCastBtn = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_READY_CASTING_BOTTON_MOVING.ANI", 0);
        aniReadyToCastBtn.bEndAnimation = true;
        aniReadyToCastBtn.gameObject.SetActive(false);

        aniReadyToCastBtn.playEndDelegate = PlayEndDelegate;

        bReserveCastIn = false;

        // FixedUpdate stays off until CAST_TOUCH enables it.
        enabled = false;

        return;
    }

    #endregion

    #region input

    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Touches are ignored while the angler's lighting animation is showing.
        if (ProAngler.shared.animationLightingPlay.gameObject.activeSelf)
			return false;
        
		bool bConnect = false;

        // The ready button takes priority. A hit there only returns true and does not change state
        // here.
        if (aniReadyToCastBtn.gameObject.activeSelf)
        {
            bConnect = (aniReadyToCastBtn.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1);
        }
        else if (aniCastBtn.gameObject.activeSelf || aniCastBtn_Guide.gameObject.activeSelf)
        {
            // Any touch while the button or guide is visible resets the idle timer and swaps the
            // guide back to the button, even when it misses.
            fBtnIdleTime = 0;

            aniCastBtn_Guide.gameObject.SetActive(false);
            aniCastBtn.gameObject.SetActive(true);

            bConnect = (aniCastBtn.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1);

            if (bConnect)
            {
                // In the long-cast minigame a hit starts long-cast preparation and plays the
                // button out. Otherwise the hit counts only if the gauge accepts the tap.
                if(StageManager.shared.minigameType==enMINIGAME_TYPE.LONGCAST){
                    ProAngler.shared.SetState(enANGLER_ACTION_STATE.CASTING_PREPARE_LONGCAST);
                    shared.SetState(enCASTING_BUTTON_STATE.CAST_OUT);
                }else{
                    bConnect = GUICastingGauge.shared.Tap();
                    if (bConnect)
                    {
                        aniCastBtn.bEndAnimation = false;
                        // The button animation plays a single loop and then resets.
                        aniCastBtn.bLoopEndToResetAnimation = true;
                        aniCastBtn.SetMaxLoopCnt(1);

                        return true;
                    }
                }
            }
        }

        return bConnect;
    }

    #endregion

    public void SetGuideBtnInActive()
    {
        aniCastBtn_Guide.gameObject.SetActive(false);
        aniCastBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Novices only. It returns early if the guide is already visible, so its run is not restarted.
    /// It plays once, and the end callback swaps back to the main button.
    /// </summary>
    public void SetGuideBtnActive_Once()
    {
        if (UserProfileInfo.shared.level <= enPLAYER_LEVEL.NOVICE)
        {
            if (aniCastBtn_Guide.gameObject.activeSelf) return;
            aniCastBtn_Guide.SetFrameZero();
            aniCastBtn_Guide.bEndAnimation = false;
            aniCastBtn_Guide.playEndDelegate = PlayEndDelegate_GuideOnce;
            aniCastBtn_Guide.SetMaxLoopCnt(1);
            aniCastBtn_Guide.gameObject.SetActive(true);
            aniCastBtn.gameObject.SetActive(false);
        }
    }
	
	public void PlayEndDelegate_GuideOnce(PlayObjectBase obj)
	{
		SetGuideBtnInActive();
	}

    /// <summary>
    /// Shown for novices or in tutorial mode. With no end callback and a loop count of 0, it stays
    /// until something hides it.
    /// </summary>
    public void SetGuideBtnActive()
    {
        if (UserProfileInfo.shared.level <= enPLAYER_LEVEL.NOVICE || StageManager.shared.bTutorialMode)
        {
            aniCastBtn_Guide.bEndAnimation = false;
            aniCastBtn_Guide.playEndDelegate = null;
            aniCastBtn_Guide.SetMaxLoopCnt(0);
            aniCastBtn_Guide.gameObject.SetActive(true);
            aniCastBtn.gameObject.SetActive(false);
        }
    }

    #region update

    void FixedUpdate()
    {
        // While paused or during the lighting animation, the guide is hidden and the idle count
        // and layer stepping are skipped.
        if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 ||
                ProAngler.shared.animationLightingPlay.gameObject.activeSelf)
        {
            if (aniCastBtn_Guide.gameObject.activeSelf)
                SetGuideBtnInActive();
            return;
        }

        if (UserProfileInfo.shared.level <= enPLAYER_LEVEL.NOVICE)
        {
            // Time is not counted in tutorial mode. Inside FixedUpdate Time.deltaTime is the fixed
            // step, so at 0.02 s the 3 s threshold is reached after 150 steps.
            if(!StageManager.shared.bTutorialMode)
                fBtnIdleTime += Time.deltaTime;

            // The guide needs a non-null gauge in READY state and a visible main button. Once the
            // time passes 3, this re-runs every step until a touch resets the timer.
            if (fBtnIdleTime >= 3 && GUICastingGauge.shared != null && aniCastBtn.gameObject.activeSelf && GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.READY)
            {
                SetGuideBtnActive();
            }
        }

        if (aniCastBtn_Layer0 != null)
        {
            // 애니메이션 TMP Node 업데이트. fixed update마다 업데이트 한 것으로 판명.
            aniCastBtn_Layer0.bEndAnimation = true;
            // For one FixedPlay the layer's own animation is held as ended while its children are
            // forced to play. Afterwards both flags are set back to false.
            aniCastBtn_Layer0.bAlwaysChildPlay = true;
            aniCastBtn_Layer0.FixedPlay();
            aniCastBtn_Layer0.bEndAnimation = false;
            aniCastBtn_Layer0.bAlwaysChildPlay = false;
        }
    }

    #endregion

    #region state

    /// <summary>
    /// READYTOCAST_IN goes to READYTOCAST_TOUCH, and READYTOCAST_FADEOUT goes to CAST_FADEIN and
    /// then CAST_TOUCH. CAST_IN and CAST_OUT settle into CAST_TOUCH and NONE, then apply any
    /// pending opposite request. Other states ignore the callback.
    /// </summary>
    void PlayEndDelegate(PlayObjectBase obj)
    {
        switch (state)
        {
            case enCASTING_BUTTON_STATE.READYTOCAST_IN:
                SetState(enCASTING_BUTTON_STATE.READYTOCAST_TOUCH);
                break;
            case enCASTING_BUTTON_STATE.READYTOCAST_FADEOUT:
                SetState(enCASTING_BUTTON_STATE.CAST_FADEIN);
                break;
            case enCASTING_BUTTON_STATE.CAST_FADEIN:
                SetState(enCASTING_BUTTON_STATE.CAST_TOUCH);
                break;

            case enCASTING_BUTTON_STATE.CAST_IN:
                SetState(enCASTING_BUTTON_STATE.CAST_TOUCH);
                // The pending out is applied only after CAST_TOUCH is reached, because entering
                // CAST_OUT is accepted only from CAST_TOUCH.
                if (bReserveCastOut)
                {
                    SetState(enCASTING_BUTTON_STATE.CAST_OUT);
                    bReserveCastOut = false;
                }
                break;

            case enCASTING_BUTTON_STATE.CAST_OUT:
                SetState(enCASTING_BUTTON_STATE.NONE);
                if (bReserveCastIn)
                {
                    SetState(enCASTING_BUTTON_STATE.CAST_IN);
                    bReserveCastIn = false;
                }
                break;
        }
    }

    /// <summary>
    /// Runs in two phases: first the exit handling of the current state, which may ignore or defer
    /// the request, then the entry setup of the new state. state is assigned only if neither phase
    /// returned early.
    /// </summary>
    public void SetState(enCASTING_BUTTON_STATE newState)
    {
        switch (state)
        {
            case enCASTING_BUTTON_STATE.READYTOCAST_TOUCH:
            case enCASTING_BUTTON_STATE.CAST_TOUCH:
                // A touch state ignores CAST_IN. Leaving it unregisters id 225, stops FixedUpdate
                // and drops the layer reference.
                if (newState == enCASTING_BUTTON_STATE.CAST_IN)
                    return;
                aniCastBtn_Layer0 = null;
                InputControl.shared.DEL_DelegateMethod(225);
                enabled = false;
                break;
            case enCASTING_BUTTON_STATE.READYTOCAST_FADEOUT:
                aniReadyToCastBtn.gameObject.SetActive(false);
                break;

            case enCASTING_BUTTON_STATE.CAST_IN:
                // During CAST_IN, an out request is deferred, and a repeated in request cancels a
                // pending out.
                if (newState == enCASTING_BUTTON_STATE.CAST_OUT)
                {
                    bReserveCastOut = true;
                    return;
                }
                else if (newState == enCASTING_BUTTON_STATE.CAST_IN)
                {
                    if (bReserveCastOut)
                    {
                        bReserveCastOut = false;
                    }
                    return;
                }
                break;
            case enCASTING_BUTTON_STATE.CAST_OUT:
                // During CAST_OUT, NONE hides the button. An in request re-shows it and is
                // deferred while state stays CAST_OUT, and a repeated out request cancels that
                // pending in.
                if (newState == enCASTING_BUTTON_STATE.NONE)
                {
                    aniCastBtn.gameObject.SetActive(false);
                }
                else if (newState == enCASTING_BUTTON_STATE.CAST_IN)
                {
                    aniCastBtn.gameObject.SetActive(true);
                    bReserveCastIn = true;
                    return;
                }
                else if (newState == enCASTING_BUTTON_STATE.CAST_OUT)
                {
                    if (bReserveCastIn)
                    {
                        bReserveCastIn = false;
                    }
                    return;
                }
                break;
        }

        switch (newState)
        {
            case enCASTING_BUTTON_STATE.READYTOCAST_IN:
                aniReadyToCastBtn.gameObject.SetActive(true);

                aniReadyToCastBtn.SetAnimation(0);
                aniReadyToCastBtn.bEndAnimation = false;
                break;
            case enCASTING_BUTTON_STATE.READYTOCAST_TOUCH:
                // The ready-touch state uses the same handler id 225 as CAST_TOUCH but leaves
                // FixedUpdate disabled.
                InputControl.shared.ADD_DelegateMethod(this.TouchBegin, null, null, 225);
                aniReadyToCastBtn.SetAnimation(1);
                aniReadyToCastBtn.bEndAnimation = true;
                break;
            case enCASTING_BUTTON_STATE.READYTOCAST_FADEOUT:
                aniReadyToCastBtn.SetAnimation(2);
                aniReadyToCastBtn.bEndAnimation = false;
                break;

            case enCASTING_BUTTON_STATE.CAST_FADEIN:
                aniCastBtn.SetAnimation(0);
                aniCastBtn.gameObject.SetActive(true);

                aniCastBtn.bEndAnimation = false;
                break;
            case enCASTING_BUTTON_STATE.CAST_IN:
                aniCastBtn.SetAnimation(1);
                aniCastBtn.gameObject.SetActive(true);

                aniCastBtn.bEndAnimation = false;
                break;
            case enCASTING_BUTTON_STATE.CAST_TOUCH:
                aniCastBtn.SetAnimation(2);
                // The layer is fetched after switching to animation 2. The guide is moved to that
                // layer's world position after the recursive update has run.
                aniCastBtn_Layer0 = aniCastBtn.GetAniTrackAnimationPlay(0);
				
                aniCastBtn.UpdateAnimationRecursively();
                aniCastBtn.bEndAnimation = true;
                
                aniCastBtn_Guide.SetWorldPosition(aniCastBtn_Layer0.GetWorldPosition());

                InputControl.shared.ADD_DelegateMethod(this.TouchBegin, null, null, 225);
                fBtnIdleTime = 0;
                // This is what enables FixedUpdate, and with it the idle timer and layer stepping.
                enabled = true;
                break;
            case enCASTING_BUTTON_STATE.CAST_OUT:
                // From any state other than CAST_TOUCH the request is dropped. Example: from
                // CAST_TOUCH, the exit phase removes handler 225 and disables updates, then this
                // hides the guide and plays animation 3.
                if (state != enCASTING_BUTTON_STATE.CAST_TOUCH)
                    return;
                aniCastBtn_Guide.gameObject.SetActive(false);
                aniCastBtn.SetAnimation(3);
                aniCastBtn.bEndAnimation = false;
                break;
        }

        state = newState;
    }

    #endregion

    #region dtor

    /// <summary>
    /// Clears the singleton and removes handler 225 in case the object is destroyed while in a
    /// touch state.
    /// </summary>
    void OnDestroy()
    {
        shared = null;
        InputControl.shared.DEL_DelegateMethod(225);
    }

    #endregion
}
