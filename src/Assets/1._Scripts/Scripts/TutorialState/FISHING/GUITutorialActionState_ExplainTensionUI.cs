/*
 * Turns off reeling, speaks a tension message with 5.0 as its second argument, and switches to
 * ExplainLineBreak once the speech is no longer on.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainTensionUI : ActionStepStateBase
{
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainTensionUI() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if (ProAssistant.IsSpeechON() == false)
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainLineBreak());
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        ProAssistant.Speech(407120160, 5.0f);
        // Reeling stays off through the line-break and control explanations until the Reeling
        // state turns it back on in its StateOn.
        GUIFishingReel.shared.SetbReelingEnable(false);
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() { }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }
}
