/*
 * Tutorial step after a cast: it says either a praise line or a plain completion line, waits until
 * the assistant stops speaking, then moves to the stamina explanation step.
 */
using UnityEngine;

public class GUITutorialActionState_CastingSuccess : ActionStepStateBase
{
	public GUITutorialActionState_CastingSuccess()
	{
		
	}

	public override void FixedUpdate()
	{
		if (!ProAssistant.IsSpeechON())
		{
			GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainStaminaUI());
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        // The praise line needs both the expected power and an acceleration level of 0.
        if (GUICastingGauge.shared.IsExpectPower() && GUICastingGauge.shared.accSetLevel == 0)
        {
            ////완벽!!!!!라고 어쩌고
            ProAssistant.Speech(407120090);
        }
        else
        {
            //// 무난하게 완료
            ProAssistant.Speech(407120100);
        }
	}

	public override void StateOff()
	{
	}


	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return true;
	}
}
