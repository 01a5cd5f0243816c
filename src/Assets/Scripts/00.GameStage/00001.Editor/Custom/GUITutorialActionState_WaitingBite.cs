/*
 * Plays one assistant speech and moves to the nibble step on the first fixed tick after the speech
 * ends. Every touch returns true meanwhile.
 */
using UnityEngine;

public class GUITutorialActionState_WaitingBite : ActionStepStateBase
{
    public override void FixedUpdate()
    {
        if (!ProAssistant.shared.IsSpeechOn())
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_Nibble());
        }
    }

    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }

    public override void StateOn()
    {
        ProAssistant.Speech(407120130u);
    }

    public override void StateOff()
    {
    }

    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }
}
