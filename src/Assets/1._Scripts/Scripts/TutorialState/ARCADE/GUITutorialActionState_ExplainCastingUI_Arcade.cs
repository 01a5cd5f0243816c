/*
 * Runs the arcade tutorial step that explains the casting gauge and the casting button. StateOn
 * puts two help bubbles on screen with a fade-in and hands their panels to the stage's play-object
 * manager. After a 2.5 second wait, FixedUpdate moves to the next message each time the
 * assistant's speech ends. The first message starts a blink on the gauge background, and the
 * second turns on the button guide and stops the blink. Once the second message is up, TouchBegin
 * passes touches to the casting button, and a hit moves on to the casting gauge state. StateOff
 * destroys the bubbles, stops the blink, resets the gauge data and hides the speech.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainCastingUI_Arcade : ActionStepStateBase
{
    /// <summary>
    /// Static handle to the running instance. StateOn sets it, and StateOff and OnDestroy clear it.
    /// </summary>
    public static GUITutorialActionState_ExplainCastingUI_Arcade shared = null;
    float fShowTime = 0.0f;
    /// <summary>
    /// Created at message index 0. It is ended at index 1 and again, with true, in StateOff.
    /// </summary>
    PlayObjectBlink blink_Gauge = null;
    uint[] tableUIExplain = new uint[] { 
        407110040,		/*		빨간색 구간에 일치하도록 게이지를 조정하고 버튼을 누르면 더 멀리 캐스팅 합니다.	 */
        407110050,		/*		행동력 게이지를 확인하고, 캐스팅 버튼을 눌러 입질 애니메이션을 볼 수 있습니다.	*/
    };
    /// <summary>
    /// Starts at -1 so the first increment after the delay selects entry 0.
    /// </summary>
    int tableIndex = -1;

    GUIGlobalSpeech speech_Cursor      = new GUIGlobalSpeech();
    GUIGlobalSpeech speech_expectPower = new GUIGlobalSpeech();
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainCastingUI_Arcade() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        fShowTime += Time.deltaTime;

        // Nothing runs during the first 2.5 seconds, including the blink update and the message
        // check.
        if (fShowTime < 2.5f)
        {
            return;
        }

        if (blink_Gauge != null)
        {
            blink_Gauge.FixedUpdate();
        }

        // 대화 끝
        if (ProAssistant.IsSpeechON() == false)
        {
            tableIndex++;
            // Clamps the index to the last entry. With two entries, every later speech end keeps
            // the index at 1 and runs the index-1 branch again, which repeats the second message
            // and sets the guide again.
            if (tableIndex >= tableUIExplain.Length)
                tableIndex = tableUIExplain.Length - 1;

            // 다음 대화
            if (tableIndex < tableUIExplain.Length)
            {
                // The index-1 branch calls End on the blink created one message earlier in the
                // index-0 branch.
                if (tableIndex == 1)
                {
                    GUICastingButton.shared.SetGuideBtnActive();
                    blink_Gauge.End();
                    ProAssistant.Speech(tableUIExplain[tableIndex], 99999.0f);
                }
                else if (tableIndex == 0)
                {
                    // Blinks the gauge background toward mid-grey with the 0.5 value passed in.
                    // The first message gets 5.0 as its second argument, while the second gets
                    // 99999.0.
                    blink_Gauge = new PlayObjectBlink(GUICastingGauge.shared.aniBG, 0.5f, new Color(0.5f, 0.5f, 0.5f, 1.0f));
                    ProAssistant.Speech(tableUIExplain[tableIndex], 5.0f);
                }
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

        speech_Cursor.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT, 0.8f);
        speech_expectPower.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT, 0.3f);

        speech_Cursor.GetPanel().bApplyParentColor      = false;
        speech_expectPower.GetPanel().bApplyParentColor = false;

        speech_Cursor.TextMeshPlay.SetTable(406030020);
        speech_expectPower.TextMeshPlay.SetTable(406030030);

        speech_Cursor.GetPanel().SetPosition(475, 87);
        speech_Cursor.UpdateTRS();
        speech_Cursor.Show_FadeIn(1.5f);

        speech_expectPower.GetPanel().SetPosition(627, 106);
        speech_expectPower.UpdateTRS();
        speech_expectPower.Show_FadeIn(1.5f);

        GUIStageCustum.shared.playObjectManager.InsertToLast(speech_Cursor.GetPanel());
        GUIStageCustum.shared.playObjectManager.InsertToLast(speech_expectPower.GetPanel());
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff()
    {
        speech_Cursor.GetPanel().Destroy();
        speech_expectPower.GetPanel().Destroy();
        speech_Cursor = null;
        speech_expectPower = null;

        blink_Gauge.End(true);
        GUICastingGauge.shared.InitGaugeData();

        ProAssistant.HideSpeech();
        shared = null;
    }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Touches are only acted on after the second message has been reached. Every other touch
        // is still reported as handled.
        if (tableIndex == 1)
        {
            if (GUICastingButton.shared.TouchBegin(vLTPos, touch))
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_CastingGauge());
                return true;
            }
            else
            {
                // A touch that misses the button only turns the guide back on, and the state stays
                // the same.
                GUICastingButton.shared.SetGuideBtnActive();
                return true;
            }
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
