/*
 * Explains the jump-control technique as a run of assistant messages, then moves to a training
 * state. The play mode picks both the message table and the next state: the arcade table and
 * arcade training in ARCADE mode, and the regular table and regular training in any other mode.
 * Each time speech ends, the index advances and fShowTime resets. Three seconds after a message
 * starts, a touch prompt is shown. Touching while the prompt is up hides the speech and the
 * prompt. StateOff hides the prompt.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainJumpControl : ActionStepStateBase
{
    float fShowTime = 0.0f;
    uint[] tableGreeting = new uint[] { 
        407120221,      // 추가로, '어라운드링' 기술에 대해서 배워 보겠습니다.
        407120222,      // 이 기술을 사용하면, 낚시 바늘이 빠져나가는 것을 방지할 수 있는데요.
        407120223,      // 고기가 '바늘 털기'를 통해 바늘을 털어버리려고 할 때,
        407120224,      // 릴링을 멈추고 '때어내기' 버튼을 누르면,
        407120225,      // 고기는 입질로 착각하여 한번 '뛰어오르게 됩니다'.
    };
    uint[] tableGreeting_Aracde = new uint[] { 
                 407110221,      /* 고기가 뛰어 오르는 것은 바늘을 털기 위해서 인데요.	 */
                 407110222,      /* 이때 릴링을 멈추고 낚시대를 당기는 '떼어내기' 기술을 사용하면	 */
                 407110223,      /* 고기가 입질로 착각하여 한번 뛰어오르게 됩니다.	 */
    };
    /// <summary>
    /// One index serves both tables. The arcade table has three entries and the other has five, so
    /// the point of change depends on the mode.
    /// </summary>
    int greetingIndex = -1;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainJumpControl() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if (ProAssistant.IsSpeechON() == false)
        {
            // Restarts the prompt timer for each new message, or for the frame that triggers the
            // state change.
            fShowTime = 0.0f;

            greetingIndex++;
            // The mode is read again on every advance, so a mode change mid-step would switch
            // tables while keeping the same index.
            if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
            {
                // 말풍선
                if (greetingIndex < tableGreeting_Aracde.Length)
                {
                    ProAssistant.Speech(tableGreeting_Aracde[greetingIndex], 99999.0f);
                }
                else
                {
                    GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_TrainingJumpControl_Arcade());
                }
            }
            else
            {

                // 말풍선
                if (greetingIndex < tableGreeting.Length)
                {
                    ProAssistant.Speech(tableGreeting[greetingIndex], 99999.0f);
                }
                else
                {
                    GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_TrainingJumpControl());
                }
            }
        }

        // Runs every frame, including the frame that requested the state change.
        fShowTime += Time.deltaTime;

        if (fShowTime >= 3.0f)
        {
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(true);
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {

    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff()
    {
        GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(false);
    }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (GUIStageTutorial.shared.textTouchPlz.gameObject.activeSelf)
        {
            ProAssistant.HideSpeech();
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(false);
            fShowTime = -99999.0f;
        }
        return true;
    }
}
