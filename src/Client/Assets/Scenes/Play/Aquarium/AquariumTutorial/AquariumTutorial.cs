/*
 * Runs the aquarium tutorial as a singleton component that stays active only in tutorial mode.
 * Awake builds a transparent panel holding a speech bubble and a hidden blinking touch prompt,
 * then fades it in; the fade's callback starts the Greeting state. The current state object
 * receives every touch through the InputControl delegate registered under 401, and it also
 * receives every FixedUpdate. SetActionState swaps states by calling StateOff on the old one and
 * StateOn on the new one. DestroyTutorial clears the tutorial objects and fades the panel out
 * before destroying it, and OnDestroy clears the singleton and unregisters 401.
 */
using UnityEngine;

public class AquariumTutorial : MonoBehaviour
{
    public static AquariumTutorial shared = null;

    /// <summary>
    /// Current tutorial step; null until the fade-in finishes, so touches and updates do nothing
    /// before then.
    /// </summary>
    private GUIAquariumTutorialState_Base   actionStateBase = null;
    
    public PlayObjectPanel                  playObjectRootPanel = null;
    private AnimationPlay                   aniSytatiaImage        = null;

    public GUIGlobalSpeech                  guiSytatiaSpeech       = null;
    /// <summary>
    /// Seconds left before the speech bubble hides itself; 0 means no countdown is running.
    /// </summary>
    private float                           fSpeechShowTime     = 0.0f;
    public SETextMesh_Play                  txtTouchPlz         = null;

    public PlayObjectBlink                  blinkTouchPlz       = null;

    /// <summary>
    /// Sets the bubble to 0.8 scale, while the AquariumUI variant below restores 1.0; the animation
    /// refresh makes the new scale take effect.
    /// </summary>
    public void UpdateSytatiaSpeechAquariumEditorUI()
    {
        guiSytatiaSpeech.GetPanelScaleClip().SetScale( 0.8f );
        guiSytatiaSpeech.GetPanelScaleClip().UpdateAnimationRecursively();
    }

    public void UpdateSytatiaSpeechAquariumUI()
    {
        guiSytatiaSpeech.GetPanelScaleClip().SetScale( 1.0f );
        guiSytatiaSpeech.GetPanelScaleClip().UpdateAnimationRecursively();
    }
	
    void Awake()
    {
		// Assigned before the tutorial-mode check, so AquariumTutorial.shared points at this
		// instance even when it disables itself.
		AquariumTutorial.shared = this;
		
        // bTutorialMode 가 true 일 경우에만 Awake 수행
        if( AquariumPlay.bTutorialMode == false )
		{
            enabled = false;
            return;
        }

    // reward popup use
        gameObject.AddComponent<GUIAchievementReward>();

		Init_UIs();
			
		InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 401 );		
    }

	// action state setting
	// 새 액션 스테이트 설정
	public void		SetActionState(GUIAquariumTutorialState_Base actionStateBase_)
	{
		if(actionStateBase != null)
			actionStateBase.StateOff();
		actionStateBase = actionStateBase_;
		actionStateBase.StateOn();
	}
    public bool bIsTutorialInventoryItemSetOK()
    {
        // The static state type set by each StateOn is checked before the cast, so the item-edit
        // flags are read only in that state; both the begin and end touch flags must be set.
        if( GUIAquariumTutorialState_Base.enStateType == TUTORIAL_STATE_TYPE.ITEMOBJECT_EDIT )
        {
            GUIAquariumTutorialState_ItemObjectEdit cItemObjectEdit = actionStateBase as GUIAquariumTutorialState_ItemObjectEdit;
            if( cItemObjectEdit.bTouchItemObjectBegin == true && cItemObjectEdit.bTouchItemObjectEnd == true )
                return true;
        }

        return false;
    }

    void Init_UIs()
    {
        playObjectRootPanel             = PlayObjectPanel.CreatePanel( PlayObjectRootGUI.shared );
        playObjectRootPanel.name        = "AquariumTutorial";
        // Alpha 0 so the fade-in starts from fully transparent.
        playObjectRootPanel.SetColor( new Color( 1.0f, 1.0f, 1.0f, 0.0f ) );
        aniSytatiaImage                    = AnimationPlay.CreateAnimationPlay( playObjectRootPanel, BF2FilePath.MINIGAME + "MINI_SYTATIA_SPEECH.ANI", 1 );

        txtTouchPlz         = SETextMesh_Play.CreateTextMeshPlay( playObjectRootPanel, 406020030 );
        txtTouchPlz.SetCenterAlignment();
        txtTouchPlz.SetColor( new Color( 0.8f, 0.8f, 0.8f, 1.0f ) );
        // Hidden until a tutorial state turns it on; FixedUpdate blinks it only while it is
        // active.
        txtTouchPlz.gameObject.SetActive( false );
        blinkTouchPlz       = new PlayObjectBlink( txtTouchPlz, 0.5f, new Color( 1.0f, 1.0f, 1.0f, 1.0f ) );

        // left speech
        guiSytatiaSpeech = new GUIGlobalSpeech( 560.0f, 120.0f );
        guiSytatiaSpeech.Set( enGUI_GLOBAL_SPEECH_TYPE.NORMAL, enGUI_GLOBAL_SPEECH_POINT.LEFT_UP, 0.5f );
        guiSytatiaSpeech.TextMeshPlay.SetAnchor( TextAnchor.UpperLeft );
		guiSytatiaSpeech.SetPosition( new Vector2( -316.0f, 212.0f ) );
        playObjectRootPanel.playObjectManager.InsertToLastBefore( guiSytatiaSpeech.GetPanel() );


        // fading in and execute Opening Speech
        PlayObjectTransitionColor.CreateTransitionFadeIn( playObjectRootPanel, 1.0f, deleAquariumTutorialStart );
    }

    private void deleAquariumTutorialStart( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
		// greeting 시작.
		SetActionState(new GUIAquariumTutorialState_Greeting());
    }
    

    // default time
    public void ShowSytatiaSpeech( uint tableID )
    {
        // 99999 seconds keeps the bubble up until HideSytatiaSpeech runs or another call replaces
        // the time.
        ShowSytatiaSpeech( tableID, 99999.0f );
    }

    // add showing time
    public void ShowSytatiaSpeech( uint tableID, float fShowTime )
    {
		if(guiSytatiaSpeech==null)
			return;

        // set time 
        fSpeechShowTime = fShowTime;

        // The time is stored before this early return, so repeating a message that is already
        // showing only restarts the countdown and does not replay the scale-up.
        if( guiSytatiaSpeech.TextMeshPlay.GetTable() != null )
        {
            if( guiSytatiaSpeech.TextMeshPlay.GetTable().UIID == tableID &&
                guiSytatiaSpeech.GetPanel().gameObject.activeSelf == true )
                return;
        }

		guiSytatiaSpeech.TextMeshPlay.SetTable( tableID );
        // Resetting the scale matrix lets Show_ScaleUP start from a fixed transform even if a hide
        // animation left the bubble scaled down.
        guiSytatiaSpeech.GetPanelScaleClip().aniMatrix.SetIdentity();
		guiSytatiaSpeech.UpdateTRS();
        guiSytatiaSpeech.GetPanel().gameObject.SetActive( true );

        guiSytatiaSpeech.Show_ScaleUP( 0.5f );
	}

	public bool		bIsSytatiaSpeech()
	{
        return guiSytatiaSpeech.bIsON();
	}
    
    public void HideSytatiaSpeech()
    {
		if(guiSytatiaSpeech==null)
			return;
		// An inactive panel is already hidden, so there is nothing to animate.
		if(!guiSytatiaSpeech.GetPanel().gameObject.activeSelf)
			return;

        // disable time
        fSpeechShowTime = 0.0f;

		guiSytatiaSpeech.Hide_ScaleDOWN( 0.5f );
    }

    private void UpdateSytatiaSpeech()
    {
		if(guiSytatiaSpeech==null)
			return;

        if( guiSytatiaSpeech.GetPanel().gameObject.activeSelf == true && fSpeechShowTime > 0.0f )
        {
            // Example: ShowSytatiaSpeech(id, 3.0f) hides the bubble after about 3 s of fixed
            // steps; inside FixedUpdate, Time.deltaTime gives the fixed step length.
            fSpeechShowTime -= Time.deltaTime;
            if( fSpeechShowTime <= 0.0f )
            {
                HideSytatiaSpeech();
            }
        }
    }

	bool    TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// The state's answer goes back to InputControl; before any state exists the answer is
		// false.
		if(actionStateBase!=null)
			return actionStateBase.TouchBegin(vLTPos, touch);
		return false;
	}

    void FixedUpdate()
    {
		if(actionStateBase!=null)
			actionStateBase.FixedUpdate();
        UpdateSytatiaSpeech();
        // DestroyTutorial sets txtTouchPlz to null, which is why this check is needed.
        if( txtTouchPlz != null )
        {
            if( txtTouchPlz.gameObject.activeSelf == true )
                blinkTouchPlz.FixedUpdate();
        }
    }

    // 아쿠아리움으로 설정되어있는 모든 툴팁들이 아쿠아리움의 튜토리얼 object값들, 튜토리얼이 끝나기전 튜토리얼 값을 지워준다.
    public void DestroyTutorial()
    {
        BF2Stage_Map_Layer cMapLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer( BF2STAGE_LAYER.MINIGAME );
        // Destroys every object on the minigame layer, not only the tutorial's own objects.
        cMapLayer.stageTransform.playObjectManager.DestroyAllObject( false );

        // With the bubble nulled, Show, Hide and UpdateSytatiaSpeech return early from now on.
        guiSytatiaSpeech = null;

        // 터치 플리즈 삭제.
        txtTouchPlz.Destroy();
        txtTouchPlz = null;

        // The panel is destroyed in deleAquariumTutorialEnd after the 1 s fade-out, not here.
        PlayObjectTransitionColor.CreateTransitionFadeOut( playObjectRootPanel, 1.0f, deleAquariumTutorialEnd );

        // 아쿠아리움 전체 활성화.
        AquariumPlay.shared.SetAquariumItemAllActivate( true );

        // 상태 버튼을 활성화... btnWeather 느낌표를 숨기기도 한다.
        AquariumPlay.shared.AquariumUIShared.SetActiveAquariumUIPushStateButtons();

	// 온도계 임시버튼 삭제.
		AquariumPlay.shared.TempItemRemove();
    }

    private void deleAquariumTutorialEnd( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
        playObjectRootPanel.Destroy();
    }

    void OnDestroy()
    {
    	// Also runs when the tutorial states call DestroyImmediate on this component.
    	AquariumTutorial.shared = null;
    		
        InputControl.shared.DEL_DelegateMethod( 401 );
    }
}
