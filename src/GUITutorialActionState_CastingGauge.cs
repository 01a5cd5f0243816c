/*
 * Coaches the first cast. While the casting gauge is in its power phase or in its first
 * acceleration step, the assistant speaks, the casting guide button lights up, and a two-second
 * window opens in which touches are passed to the casting button. Pressing during an acceleration
 * window adds one more line of speech.
 */
using UnityEngine;

public class GUITutorialActionState_CastingGauge : ActionStepStateBase
{
	/// <summary>
	/// Holds the direction and gauge state at the last prompt; an acceleration prompt fires again
	/// only after one of them changes, so a gauge that stays in the window moving the same way is
	/// prompted once.
	/// </summary>
	private float fCheckGaugeDirection;
    /// <summary>
    /// Seconds left in the press window; while above zero, touches reach the casting button.
    /// </summary>
    private float fRightNowTime;
    private enCASTING_GAUGE_STATE checkState;

	public GUITutorialActionState_CastingGauge()
	{
		
	}

	public override void FixedUpdate()
	{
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
			// This check runs every frame, so while the gauge stays in range the window is reset
			// to 2 seconds on each frame and only counts down after the gauge leaves.
			if (GUICastingGauge.shared.CheckGaugePosInExpectPower(true))
			{
				fCheckGaugeDirection = GUICastingGauge.shared.fGaugeMovingDirection;
                checkState = GUICastingGauge.shared.State;
                ProAssistant.Speech(407120075, 2.0f);
                fRightNowTime = 2.0f;

                GUICastingButton.shared.SetGuideBtnActive();
			}
		}
		else if (GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.ACC)
		{
			if (GUICastingGauge.shared.CheckGaugePosInAcc1Step(true))
			{
				if (fCheckGaugeDirection != GUICastingGauge.shared.fGaugeMovingDirection || checkState != GUICastingGauge.shared.State)
				{
					fCheckGaugeDirection = GUICastingGauge.shared.fGaugeMovingDirection;
                    checkState = GUICastingGauge.shared.State;

                    ProAssistant.Speech(407120075, 2.0f);
                    fRightNowTime = 2.0f;

                    GUICastingButton.shared.SetGuideBtnActive();
				}
			}
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        ////게이지 UI에 대한 설명.
        ProAssistant.Speech(407120070);
	}

	public override void StateOff()
	{
	}


	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (fRightNowTime > 0.0f)
        {
            if (GUICastingButton.shared.TouchBegin(vLTPos, touch))
            {
                fRightNowTime = 0.0f;

                ////게이지 버튼을 누르고 후에 대사, 게이지가 퍼펙트에 있으면 퍼펙트설명, 팍  강하려면 게이지를 가운데로 이 글자가 출력되고 액션이 끝난다.
                if (GUICastingGauge.shared.State == enCASTING_GAUGE_STATE.ACC)
                {
                    ProAssistant.Speech(407120080);
                }
            }
        }

        return true;
	}
}
