/*
 * Runs the final catch step. StateOn speaks a message for the current mode, drains the fish's
 * stamina, puts the fish in the groggy state, and turns on the reeling guide and reeling.
 * FixedUpdate hides the guide once the fish silhouette object is inactive. FishingResultClosed,
 * reached through the static handle, picks the next state from a per-mode achievement:
 * ReTutorialEnd if it is complete, otherwise Complete. Touches return false, unlike the other
 * tutorial steps here.
 */
using UnityEngine;

public class GUITutorialActionState_Groggy : ActionStepStateBase
{
    /// <summary>
    /// Static handle that lets code outside this state call FishingResultClosed. StateOn sets it
    /// and StateOff clears it.
    /// </summary>
    public static GUITutorialActionState_Groggy shared = null;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_Groggy() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if(FishingSilhouetteAni.shared.gameObject.activeSelf == false)
        {
            GUIStageTutorial.shared.aniReelingGuide.gameObject.SetActive(false);
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void FishingResultClosed()
    {
        bool bRetutorial = false;
        // Arcade mode checks one achievement ID and every other mode checks another. COMPLETE
        // means the tutorial was already done, so the re-tutorial ending is used.
        if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
        {
            bRetutorial = (UserAchievement.shared.GetAchievementState(701010010) == enACHIEVEMENT_STATE.COMPLETE);
        }
        else
        {
            bRetutorial = (UserAchievement.shared.GetAchievementState(701010020) == enACHIEVEMENT_STATE.COMPLETE);
        }

        if (bRetutorial)
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ReTutorialEnd());
        }
        else
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_Complete());
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        shared = this;

        if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
        {
            ProAssistant.Speech(407110250);
        }
        else
        {
            ProAssistant.Speech(407120271);
        }
        // Adds a large negative amount to the fish's stamina before forcing the groggy state.
        SmartFish.shared.AddStamina(-100000.0f);
        SmartFish.shared.SetState(enSMART_FISH_ACTION_STATE.GROGGY);
        GUIStageTutorial.shared.aniReelingGuide.gameObject.SetActive(true);
        GUIFishingReel.shared.SetbReelingEnable(true);
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() 
    {
        shared = null;
        GUIStageTutorial.shared.aniReelingGuide.gameObject.SetActive(false);
    }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Reports the touch as not handled, unlike the earlier steps, which all return true.
        return false;
    }
}
