/*
 * Tutorial step shown when a fish bites: it keeps the assistant's line and the arrow animation up
 * until the angler reaches the fishing state, then hands over to the tension explanation step.
 */
using UnityEngine;

public class GUITutorialActionState_Bite : ActionStepStateBase
{
    public GUITutorialActionState_Bite()
    {
    }

    public override void FixedUpdate()
    {
        if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING)
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainTensionUI());
        }
    }

    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }

    /// <summary>
    /// The very long speech duration keeps the line up until StateOff hides it.
    /// </summary>
    public override void StateOn()
    {
        ////붙었을 때 인사
        ProAssistant.Speech(407120150, 99999.0f);

        FishingFloatAni.shared.SetBite();

        GUIStageTutorial.shared.aniTutorial.gameObject.SetActive(true);
        GUIStageTutorial.shared.aniTutorial.SetAnimation(0);
        GUIStageTutorial.shared.aniTutorial.bEndAnimation = false;
        GUIStageTutorial.shared.aniTutorial.SetMaxLoopCnt(0);
    }

    public override void StateOff()
    {
        GUIStageTutorial.shared.aniTutorial.gameObject.SetActive(false);
        ProAssistant.HideSpeech();
    }

    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return false;
    }
}
