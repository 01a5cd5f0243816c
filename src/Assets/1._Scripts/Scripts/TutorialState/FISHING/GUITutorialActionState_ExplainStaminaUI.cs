/*
 * Explains the stamina UI. It speaks a message, blinks the parent object of the stamina gauge
 * sprite, and shows a help bubble held in a static field so later states can reach it. The touch
 * prompt appears after three seconds. A touch while the prompt and the speech are both on hides
 * them and stops the prompt from coming back. Once the speech is off, the blink is ended every
 * frame and the state moves to ExplainGoodUI on the first frame the blink is back to its original
 * colour. The bubble is left on screen. ExplainLineBreak later hides and destroys it.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainStaminaUI : ActionStepStateBase
{
    float fShowTime = 0.0f;
    PlayObjectBlink blink;
    /// <summary>
    /// Shared with ExplainLineBreak, which scales this bubble down and destroys it. StateOff here
    /// does not touch it.
    /// </summary>
    public static GUIGlobalSpeech speech = null;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainStaminaUI() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        fShowTime += Time.deltaTime;
        
        // Runs on every frame past three seconds, setting the prompt active again until a touch
        // pushes the timer negative.
        if(fShowTime > 3.0f)
        {
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(true);
        }

        blink.FixedUpdate();

        if (ProAssistant.IsSpeechON() == false)
        {
            blink.End();
            if (blink.bOriginColor)
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainGoodUI());
            }
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        ProAssistant.Speech(407120110, 99999.0f);
        blink = new PlayObjectBlink(GUIFishingGaugeStamina.shared.sprGauge.parentPlayObject,
                                    0.5f,
                                    new Color(0.5f, 0.5f, 0.5f, 1.0f));
        speech = new GUIGlobalSpeech();

        // Both branches use the same position. Only the bubble scale differs: 0.5 in arcade mode
        // and 0.6 otherwise.
        if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
        {
            speech.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT, 0.5f);
            speech.SetPosition(new Vector2(190, 76));
        }
        else
        {
            speech.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT, 0.6f);
            speech.SetPosition(new Vector2(190, 76));        
        }

        speech.TextMeshPlay.SetTable(406030080);
        speech.TextMeshPlay.SetAlignment(TextAlignment.Center);
        speech.UpdateTRS();
        GUIStageCustum.shared.playObjectManager.InsertToLast(speech.GetPanel());
        speech.Show_ScaleUP(1.0f);
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff() { }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Touches need both the prompt and the speech to be on. Any touch is still reported as
        // handled.
        if (GUIStageTutorial.shared.textTouchPlz.gameObject.activeSelf && ProAssistant.IsSpeechON())
        {
            ProAssistant.HideSpeech();
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(false);
            fShowTime = -99999.0f;
        }
        return true;
    }
}
