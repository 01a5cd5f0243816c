/*
 * Explains the bad-state gauge: a long assistant speech starts, the gauge blinks, and a help
 * bubble appears beside it. After three seconds a touch prompt appears, and a touch then hides
 * both the speech and the prompt. Once the speech is gone and the blink reports its original
 * colour, the step moves on to waiting for a bite.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainBadUI : ActionStepStateBase
{
    private float fShowTime;
    private PlayObjectBlink blink;
    public static GUIGlobalSpeech speech;

	public GUITutorialActionState_ExplainBadUI()
	{
		
	}

	public override void FixedUpdate()
	{
        fShowTime += Time.deltaTime;

        if (fShowTime > 3.0f)
        {
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(true);
        }

        blink.FixedUpdate();

        if (!ProAssistant.IsSpeechON())
        {
            blink.End();

            // The step only switches once the blink's bOriginColor flag is set, not while the
            // blink is away from the original colour.
            if (blink.bOriginColor)
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_WaitingBite());
            }
        }
    }
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        ProAssistant.Speech(407120112, 99999.0f);

        blink = new PlayObjectBlink(GUIFishingGaugeBad.shared.sprGauge.parentPlayObject,
            0.5f, new Color(0.5f, 0.5f, 0.5f, 1.0f));

        speech = new GUIGlobalSpeech();
        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            speech.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT, 0.5f);
            speech.SetPosition(new Vector2(705.0f, 76.0f));
        }
        else
        {
            speech.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT, 0.5f);
            speech.SetPosition(new Vector2(555.0f, 76.0f));
        }
        speech.TextMeshPlay.SetTable(406030070);
        speech.TextMeshPlay.SetAlignment(TextAlignment.Center);

        speech.UpdateTRS();
        GUIStageCustum.shared.playObjectManager.InsertToLast(speech.GetPanel());

        speech.Show_ScaleUP(1.0f);
	}

	public override void StateOff()
	{
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
        if (GUIStageTutorial.shared.textTouchPlz.gameObject.activeSelf
            && ProAssistant.IsSpeechON())
        {
            ProAssistant.HideSpeech();

            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(false);
            // A large negative time keeps the three-second check from showing the prompt again in
            // this step.
            fShowTime = -99999;
        }

        return true;
	}
}
