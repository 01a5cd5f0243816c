/*
 * Demonstrates a line break by driving the line tension up until it breaks, then asks the player
 * to touch before the tutorial continues. StateOn speaks a message, blinks the tension indicator
 * and scales up a help bubble. FixedUpdate raises tension until it reaches 1.0, then waits: the
 * touch prompt appears two seconds later. A touch clears the tension, the blink, the prompt and
 * four help bubbles: this state's own and the static bubbles of the stamina, good and bad UI
 * states. After three seconds of waiting, with the speech off and this bubble inactive, the state
 * moves to ExplainFishingControl. StateOff destroys all four bubbles.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainLineBreak : ActionStepStateBase
{
    /// <summary>
    /// Static handle to the running instance. StateOn sets it, and StateOff and OnDestroy clear it.
    /// </summary>
    public static GUITutorialActionState_ExplainLineBreak shared = null;

    float fTension = 0.0f;
    bool bMissedIt = false;
    float fMissedItTime = 0.0f;
    PlayObjectBlink blink;
    GUIGlobalSpeech speech;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainLineBreak() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        // The blink is created in StateOn, so StateOn must run before the first FixedUpdate.
        blink.FixedUpdate();

        if (bMissedIt)
        {
            // During the first two seconds after the break, only the timer moves, and the prompt
            // turns on as it crosses 2.0.
            if (fMissedItTime < 2.0f)
            {
                fMissedItTime += Time.deltaTime;
                if (fMissedItTime >= 2.0f)
                {
                    GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(true);
                }
            }
            else
            {
                fMissedItTime += Time.deltaTime;
                // The state changes only when three things hold together: at least 3 seconds since
                // the break, no speech, and this bubble's panel inactive, which a touch starts by
                // scaling it down.
                if (fMissedItTime >= 3.0f && ProAssistant.IsSpeechON() == false && speech.GetPanel().gameObject.activeSelf == false)
                {
                    GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainFishingControl());
                }
            }
        }
        else
        {
            // Tension rises by half of the elapsed time. At 0.02 seconds per frame that is 0.01
            // per frame, so it reaches 1.0 after 100 frames, or about two seconds.
            fTension += (Time.deltaTime / 2.0f);
            WellMadeFishingGut.shared.SetTension(fTension);

            if (fTension >= 1.0f)
            {
                bMissedIt = true;
            }
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        shared = this;

        // 말풍선
        ProAssistant.Speech(407120170, 99999.0f);
        blink = new PlayObjectBlink(GUIFishingTension.shared.aniIndicator.parentPlayObject,
                                    0.5f,
                                    new Color(0.5f, 0.5f, 0.5f, 1.0f));
        speech = new GUIGlobalSpeech();
        speech.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT, 0.9f);
        speech.SetPosition(new Vector2(877, 177));
        speech.TextMeshPlay.SetTable(406030050);
        speech.TextMeshPlay.SetAlignment(TextAlignment.Center);
        speech.UpdateTRS();
        GUIStageCustum.shared.playObjectManager.InsertToLast(speech.GetPanel());
        speech.Show_ScaleUP(1.0f);
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() 
    {
        shared = null;

        speech.GetPanel().Destroy();
        speech = null;

        // The three other states leave these static bubbles alive for this state to destroy. Each
        // must still be non-null here, because each is dereferenced without a check.
        GUITutorialActionState_ExplainStaminaUI.speech.GetPanel().Destroy();
        GUITutorialActionState_ExplainStaminaUI.speech = null;

        GUITutorialActionState_ExplainGoodUI.speech.GetPanel().Destroy();
        GUITutorialActionState_ExplainGoodUI.speech = null;

        GUITutorialActionState_ExplainBadUI.speech.GetPanel().Destroy();
        GUITutorialActionState_ExplainBadUI.speech = null;
    }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Acts only while the prompt is visible. Earlier touches are reported as handled with no
        // effect.
        if (GUIStageTutorial.shared.textTouchPlz.gameObject.activeSelf)
        {
            ProAssistant.HideSpeech();
            // Resets the displayed tension to zero after the break demonstration.
            WellMadeFishingGut.shared.SetTension(0.0f);
            blink.End();
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(false);
            speech.Hide_ScaleDOWN(1.0f);
            GUITutorialActionState_ExplainStaminaUI.speech.Hide_ScaleDOWN(1.0f);
            GUITutorialActionState_ExplainGoodUI.speech.Hide_ScaleDOWN(1.0f);
            GUITutorialActionState_ExplainBadUI.speech.Hide_ScaleDOWN(1.0f);
        }
        return true;
    }
    /*---------------------------------------------------------------------------------------*/
    public override void OnDestroy()
    {
        base.OnDestroy();
        shared = null;
    }
}
