/*
 * Runs the in-stage fishing tutorial as a chain of ActionStepStateBase steps. Awake builds the
 * shared guide animations and the blinking touch prompt. Only in tutorial mode does it hook touch
 * input and start the greeting step. Each step gets every FixedUpdate and touch from this
 * component, and moves the chain on by calling SetActionState on the static shared instance. The
 * guide animations and prompt are exposed so that steps can show, hide and replay them, and the
 * play mode (simulation or arcade) picks some of the animation indexes.
 */
using UnityEngine;

public class GUIStageTutorial : MonoBehaviour
{
    #region SINGLETON
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; every tutorial step reaches this component through
    /// it, so steps only work while it exists.
    /// </summary>
    public static GUIStageTutorial shared;
	#endregion

    /// <summary>
    /// Current step; null until Awake starts the greeting step, and it stays null when tutorial
    /// mode is off.
    /// </summary>
    private ActionStepStateBase actionState;

    protected internal AnimationPlay aniTutorial;
    protected internal AnimationPlay aniReelingGuide;
    protected internal AnimationPlay aniJumpGuide;

    protected internal SETextMesh_Play textTouchPlz;
    protected internal PlayObjectBlink blinkTouchPlz;

    #region Unity
    private void Awake()
    {
		shared = this;

        //튜토리얼 화살표
        aniTutorial = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 0);
        aniTutorial.SetPosition(BF2Screen.center.x, 250.0f);
        aniTutorial.gameObject.SetActive(false);

        //낚시대 팝업에 대한 설명
        aniJumpGuide = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 0);
        aniJumpGuide.SetPosition(BF2Screen.center.x, 150.0f);
        aniJumpGuide.gameObject.SetActive(false);

        //캐스팅 UI의 릴감기 애니
        if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
            aniReelingGuide = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 15);
        else
            aniReelingGuide = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 18);

        // The reeling guide above uses animation 15 in simulation and 18 in any other mode; both
        // use this same position.
        aniReelingGuide.SetPosition(825.0f, 510.0f);
        aniReelingGuide.gameObject.SetActive(false);

        // touch plz!
        textTouchPlz = SETextMesh_Play.CreateTextMeshPlay(GUIStageCustum.shared, 406020030);
        textTouchPlz.SetCenterAlignment();
        textTouchPlz.SetPosition(BF2Screen.center.x, 580.0f);
        textTouchPlz.SetColor(new Color(0.8f, 0.8f, 0.8f, 1.0f));
        textTouchPlz.gameObject.SetActive(false);

        // The blink is only advanced in FixedUpdate, and only while the prompt is active.
        blinkTouchPlz = new PlayObjectBlink(textTouchPlz, 0.5f, new Color(1.0f, 1.0f, 1.0f, 1.0f));

        // Outside tutorial mode the hidden guides are still built, but the component is disabled
        // so Unity stops calling FixedUpdate, and no input delegate or step is set, so TouchBegin
        // is never reached with a null step.
        if (!StageManager.shared.bTutorialMode)
        {
            enabled = false;
            return;
        }        

        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 0xd8);

        SetActionState(new GUITutorialActionState_Greeting());
    }

    /// <summary>
    /// The old step is left before the new one is entered, so the old step's cleanup (hiding
    /// speech, destroying its objects) cannot undo what the new step shows in StateOn. Steps call
    /// this from inside their own FixedUpdate or TouchBegin, so the calling step's StateOff runs
    /// before this call returns.
    /// </summary>
    public void SetActionState(ActionStepStateBase actionState_)
    {
        if (actionState != null)
            actionState.StateOff();
        actionState = actionState_;
        actionState.StateOn();
    }

    private bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // The step's result is what goes back to the input delegate registered in Awake.
        return actionState.TouchBegin(vLTPos, touch);
    }

    private void FixedUpdate()
    {
        if (actionState != null)
            actionState.FixedUpdate();

        if (textTouchPlz.gameObject.activeSelf)
        {
            blinkTouchPlz.FixedUpdate();
        }
    }

    private void OnDestroy()
    {
        shared = null;

		// Lets the active step release what it holds, then removes the touch delegate that Awake
		// added.
		if (actionState != null)
			actionState.OnDestroy();

		InputControl.shared.DEL_DelegateMethod(0xd8);
    }
    #endregion

    public void OffTutorial()
    {
        aniTutorial.gameObject.SetActive(false);
    }

    public void ShowTutorial_Hooking()
    {
        aniTutorial.gameObject.SetActive(true);
        aniTutorial.SetAnimation(0);
        aniTutorial.bEndAnimation = false;
        aniTutorial.SetMaxLoopCnt(0);
    }

    /// <summary>
    /// Picks the arrow animation from the shake and the direction. No shake gives 1 for right or 2
    /// for left, and any shake in arcade gives 3 or 4. In other modes UP gives 5 or 7 and DOWN
    /// gives 6 or 8; for example, simulation with UP and LEFT plays 7. A direction other than RIGHT
    /// or LEFT leaves the current animation in place, but it is still restarted below.
    /// </summary>
    public void ShowTutorial_FishMove(enSMART_FISH_DIRECTION fishDirection, enSMART_FISH_SHAKE fishShake)
    {
        if (fishShake == enSMART_FISH_SHAKE.NONE)
        {
            if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                aniTutorial.SetAnimation(1);
            else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                aniTutorial.SetAnimation(2);
        }
        else if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                aniTutorial.SetAnimation(3);
            else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                aniTutorial.SetAnimation(4);
        }
        else if (fishShake == enSMART_FISH_SHAKE.UP)
        {
            if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                aniTutorial.SetAnimation(5);
            else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                aniTutorial.SetAnimation(7);
        }
        else if (fishShake == enSMART_FISH_SHAKE.DOWN)
        {
            if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                aniTutorial.SetAnimation(6);
            else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                aniTutorial.SetAnimation(8);
        }

        // ShowTutorial_Hooking passes 0 here; this passes a maximum loop count of 1.
        aniTutorial.bEndAnimation = false;
        aniTutorial.SetMaxLoopCnt(1);
        aniTutorial.gameObject.SetActive(true);
    }
}
