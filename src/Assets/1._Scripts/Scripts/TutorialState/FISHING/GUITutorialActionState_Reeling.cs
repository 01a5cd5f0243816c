/*
 * Teaches reeling by turning reeling on, showing the reeling guide, and measuring how far the lure
 * has come in since the state started. When the distance shrinks by more than 15, it speaks a
 * completion message, hides the guide and turns reeling off. Once that speech ends, it switches to
 * TrainingSwimControl.
 */
using UnityEngine;

public class GUITutorialActionState_Reeling : ActionStepStateBase
{
    /// <summary>
    /// The lure's length in feet, taken once in StateOn and used as the base for progress.
    /// </summary>
    float fStartFeetLength = 0.0f;
    /// <summary>
    /// Makes the completion step run only once. Later frames only wait for the speech to end.
    /// </summary>
    bool bReelingComplete = false;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_Reeling() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if (bReelingComplete == false)
        {
            float fCurrentFeetLength = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);
            // Traced: starting at 40 feet, a current reading of 24.9 gives 15.1, which passes the
            // check, while exactly 25 gives 15 and does not.
            if (fStartFeetLength - fCurrentFeetLength > 15.0f)
            {
                bReelingComplete = true;
                ProAssistant.Speech(407120202, 5.0f);
                GUIStageTutorial.shared.aniReelingGuide.gameObject.SetActive(false);
				GUIFishingReel.shared.SetbReelingEnable(false);
            }
        }
        else
        {
            if (ProAssistant.IsSpeechON() == false)
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_TrainingSwimControl());
            }
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        GUIFishingReel.shared.SetbReelingEnable(true);
        // Measured after reeling is turned on and before any reeling has happened, so the first
        // frames see a difference of about zero.
        fStartFeetLength = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);

        if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
        {
            ProAssistant.Speech(407110201, 99999.0f);
        }
        else
        {
            ProAssistant.Speech(407120201, 99999.0f);
        }

        GUIStageTutorial.shared.aniReelingGuide.gameObject.SetActive(true);
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() { }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }
}
