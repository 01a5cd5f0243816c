/*
 * Speaks one message with 5.0 as its second argument, starts the float's nibble animation, and
 * switches to the Bite state once the speech is no longer on.
 */
using UnityEngine;

public class GUITutorialActionState_Nibble : ActionStepStateBase
{
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_Nibble() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if (ProAssistant.IsSpeechON() == false)
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_Bite()); 
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        ProAssistant.Speech(407120140, 5.0f);
        // Starts the nibble animation in the same call as the message, so both begin together.
        FishingFloatAni.shared.SetNibble();
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() { }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }
}
