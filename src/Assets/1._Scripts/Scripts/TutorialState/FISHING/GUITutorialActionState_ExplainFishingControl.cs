/*
 * Plays three assistant messages in order, starting each one on the first frame the previous
 * speech is no longer on. After the last one it switches to the Reeling state. Touches are all
 * reported as handled and change nothing.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainFishingControl : ActionStepStateBase
{
    uint[] tableGreeting = new uint[] { 
        407120180,      // 이제 고기의 상태를 살펴보도록 할게요.
        407120190,      // 높은 텐션은 파이팅과 강하겐팅의 위험이 있고, 낮은 텐션은 릴링이 더 힘들어집니다.
        407120200,      // 그리고 게이지를 일정 기준 이상으로 유지하지 못하면 바늘이 빠져나갑니다.
    };
    /// <summary>
    /// Starts at -1 so the first frame with no speech plays entry 0.
    /// </summary>
    int greetingIndex = -1;
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ExplainFishingControl() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
        if (ProAssistant.IsSpeechON() == false)
        {
            greetingIndex++;
            // Traced: speech ends push the index to 0, 1 and 2, and each plays its entry. The
            // fourth end gives 3, which equals the length of 3, so the else branch changes state.
            if (greetingIndex < tableGreeting.Length)
            {
                ProAssistant.Speech(tableGreeting[greetingIndex]);
            }
            else
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_Reeling());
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
