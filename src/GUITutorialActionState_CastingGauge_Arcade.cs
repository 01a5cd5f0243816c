/*
 * Arcade version of the casting gauge coaching step: it opens the same two-second press window
 * while the gauge is in the expected power range, but has no acceleration prompt and no extra
 * speech after a press.
 */
using UnityEngine;

public class GUITutorialActionState_CastingGauge_Arcade : ActionStepStateBase
{
	private float fCheckGaugeDirection;
    private float fRightNowTime;
    private enCASTING_GAUGE_STATE checkState;

	public GUITutorialActionState_CastingGauge_Arcade()
	{
		
	}

	public override void FixedUpdate()
	{
        // The guide button is turned off only here, on the frame the window runs out.
        if (fRightNowTime > 0.0f)
        {
            fRightNowTime -= Time.deltaTime;
            if (fRightNowTime <= 0.0f)
            {
				GUICastingButton.shared.SetGuideBtnInActive();
            }
        }

		if (GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.POWER)
		{
			if (GUICastingGauge.shared.CheckGaugePosInExpectPower(true))
			{
				fCheckGaugeDirection = GUICastingGauge.shared.fGaugeMovingDirection;
                checkState = GUICastingGauge.shared.State;
                ProAssistant.Speech(407120075, 2.0f);
                fRightNowTime = 2.0f;

                GUICastingButton.shared.SetGuideBtnActive();
			}
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        ////게이지 UI에 대한 설명.
        ProAssistant.Speech(407110070);
	}

	public override void StateOff()
	{
	}


	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (fRightNowTime > 0.0f)
        {
            // A press accepted by the casting button closes the window at once.
            if (GUICastingButton.shared.TouchBegin(vLTPos, touch))
            {
                fRightNowTime = 0.0f;
            }
        }

        return true;
	}
}
