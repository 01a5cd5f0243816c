/*
 * Opens the tutorial with greeting messages. There is a two-second delay, then the next message
 * plays each time the speech ends. Re-tutorial runs skip ahead to CastingTarget after the first
 * message. Otherwise the state moves to Dialog_Continue after the last message. The touch prompt
 * shows three seconds after each message, and a touch hides both the prompt and the speech.
 * StateOff records a greeting-done flag for the current mode and saves the profile.
 */
using UnityEngine;

public class GUITutorialActionState_Greeting : ActionStepStateBase
{
    float fDelay = 0.0f;
    float fShowTime = 0.0f;
    uint[] tableGreeting = new uint[] {
        407120010,      //1. 낚시 진행 방법과 주요 기술들을 차근차근 알려드리겠습니다.
        407120020 ,     //2. 고기가 림을 물면 입질 표시가 뜹니다.
    };
    uint[] tableGreeting_arcade = new uint[] { 
         407110010,      //1. 낚시 진행 방법과 주요 기술들을 알려드리겠습니다.
         407110020 ,     //2. 고기가 줄을 물면 입질 표시가 뜹니다.
    };
    int greetingIndex = -1;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_Greeting() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        fDelay += Time.deltaTime;

        // fShowTime starts at 0, so the prompt can also appear three seconds after the state
        // starts, before any message has been reset.
        if (fShowTime < 3.0f)
        {
            fShowTime += Time.deltaTime;
            if (fShowTime >= 3.0f)
            {
                GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(true);
            }
        }

        if (fDelay >= 2.0f && ProAssistant.IsSpeechON() == false)
        {
            greetingIndex++;
            // Traced: index 0 plays the first message. When it ends, index 1 sends a re-tutorial
            // run straight to CastingTarget, skipping the second message.
            if (StageManager.bReTutorial && greetingIndex == 1)
            {
                GUIStageTutorial.shared.SetActionState( new GUITutorialActionState_CastingTarget() );
            }
            else if (greetingIndex < tableGreeting.Length)
            {
                // 말풍선
                if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
                {
                    ProAssistant.Speech(tableGreeting_arcade[greetingIndex], 99999.0f);
                }
                else
                {
                    ProAssistant.Speech(tableGreeting[greetingIndex], 99999.0f);
                }

                // Restarts the prompt timer so the prompt shows three seconds after this message.
                fShowTime = 0.0f;
            }
            else
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_Dialog_Continue());
            }
        }
    }
    /*---------------------------------------------------------------------------------------*/
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase) { }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        fDelay = 0.0f;
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff()
    {
        // ARCADE and SIMULATION each set their own flag. Any other mode sets no flag but still
        // saves.
        if ((int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE)
        {
            UserProfileInfo.shared.bAracdeGreeting_Done = true;
        }
        else if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
        {
            UserProfileInfo.shared.bSimulationGreeting_Done = true;
        }

        UserProfileInfo.shared.SaveToLocal();
    }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (GUIStageTutorial.shared.textTouchPlz.gameObject.activeSelf)
        {
            GUIStageTutorial.shared.textTouchPlz.gameObject.SetActive(false);
            ProAssistant.HideSpeech();
        }

        return true;
    }
}
