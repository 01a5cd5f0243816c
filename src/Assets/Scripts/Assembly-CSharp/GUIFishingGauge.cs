/*
 * Drives the good gauge by turning a good value into a 0..1 fraction of the stage's clear exp and
 * blinking when that fraction first rises past 0.5 or 0.9. It then hands a remapped fill to
 * SetGauge. Awake registers the static shared instance and seeds the gauge from the saved playing
 * data.
 */
using UnityEngine;

public class GUIFishingGaugeGood : GUIFishingGaugeBase
{
	public static GUIFishingGaugeGood shared;

	private float fPrevGoodNormalize;

	protected override void Awake()
	{
		shared = this;
		strGaugeName = "GOOD GAGE";
		gaugeType = enFISHING_GAUGE_TYPE.GOOD;
		base.Awake();
		if (UserStagePlayingData.shared.GetPlayingData().good == 0f)
		{
			SetGauge(0f, true, false, false);
		}
		else
		{
			SetGaugeWithValue(UserStagePlayingData.shared.GetPlayingData().good, true, false);
		}
	}

	public void SetGaugeWithValue(float fGood, bool bImmediate, bool bProgressSound)
	{
		float fNormalize = fGood / StageManager.shared.GetClearExp();
		if (fNormalize <= 0f)
		{
			fNormalize = 0f;
		}
		if (1f <= fNormalize)
		{
			fNormalize = 1f;
		}
		// Blinks start only on upward crossings, checked against the previous unmapped fraction.
		if (fPrevGoodNormalize < fNormalize)
		{
			if (fPrevGoodNormalize < 0.5f && 0.5f <= fNormalize)
			{
				SetBlink(3, 0.5f);
			}
			if (fPrevGoodNormalize < 0.9f && 0.9f <= fNormalize)
			{
				SetBlink(5, 0.5f);
			}
		}
		if (fNormalize < 0.5f)
		{
			SetBlinkStop();
		}
		fPrevGoodNormalize = fNormalize;
		// Remaps the fraction into 0.1..1, so 0.5 becomes 0.55; fPrevGoodNormalize keeps the
		// unmapped value.
		fNormalize = 0.1f + 0.9f * fNormalize;
		SetGauge(fNormalize, bImmediate, true, bProgressSound);
		aniIcon.SetFrameZero();
		aniIcon.bEndAnimation = false;
		aniIcon.bLoopEndToFirstFrame = true;
		aniIcon.SetMaxLoopCnt(1);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
}
