/*
 * Waits two seconds, then speaks one assistant message and starts a blink on the parent object of
 * the fish stamina gauge sprite. Once the speech is no longer on, it ends the blink every frame
 * and moves to the Groggy state on the first frame the blink reports its original colour.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainFishStamina : ActionStepStateBase
{
    float fDelay = 0.0f;
    /// <summary>
    /// Stays null until the delay crosses 2.0 in the else branch. The first branch only runs after
    /// that point.
    /// </summary>
    PlayObjectBlink blink = null;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainFishStamina() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if (fDelay >= 2.0f)
        {
            // Runs every frame after the delay, so the blink keeps animating while the message is
            // shown.
            blink.FixedUpdate();

            // 대화 끝
            if (ProAssistant.IsSpeechON() == false)
            {
                blink.End();
                // End is called on each frame with no speech. The state only changes once
                // bOriginColor is true, so the switch can lag a few frames behind the end of the
                // speech.
                if (blink.bOriginColor)
                {
                    GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_Groggy());
                }
            }
        }
        else
        {
            fDelay += Time.deltaTime;
            // This check inside the counting branch makes the message and the blink start only
            // once, on the frame the delay reaches 2.0.
            if (fDelay >= 2.0f)
            {
                ProAssistant.Speech(407120270);
                blink = new PlayObjectBlink(FishingStaminaSpr.shared.sprGauge.parentPlayObject, 0.5f, new Color(0.5f, 0.5f, 0.5f, 0.5f));
            }
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() { }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }
}
