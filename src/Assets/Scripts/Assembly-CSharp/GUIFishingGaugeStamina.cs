/*
 * Drives the stamina gauge by dividing stamina by the angler's maximum stamina, blinking on
 * downward crossings of 0.5 and 0.1, and remapping the fill into 0.2..1 before SetGauge.
 * FixedUpdate pulses the panel scale between 1 and 1.05 while ProAngler reports low stamina.
 * Otherwise it shrinks the scale back to 1.
 */
using UnityEngine;

public class GUIFishingGaugeStamina : GUIFishingGaugeBase
{
	public static GUIFishingGaugeStamina shared;

	/// <summary>
	/// Starts at 100 so the first call counts as a drop from far above 0.5, and a low starting
	/// stamina such as 0.3 blinks at once.
	/// </summary>
	private float fPrevStaminaNormalize = 100f;

	private int iScaleDirection = 1;

	protected override void Awake()
	{
		shared = this;
		strGaugeName = "STAMINA GAGE";
		gaugeType = enFISHING_GAUGE_TYPE.STAMINA;
		base.Awake();
		SetGaugeWithValue(UserStagePlayingData.shared.GetPlayingData().stamina, true);
	}

	public void SetGaugeWithValue(float fStamina, bool bImmediate)
	{
		float fNormalize = fStamina / ProAngler.shared.anglerData.stamina;
		if (fNormalize < fPrevStaminaNormalize)
		{
			if (0.5f < fPrevStaminaNormalize && fNormalize <= 0.5f)
			{
				SetBlink(3, 0.5f);
			}
			if (0.1f < fPrevStaminaNormalize && fNormalize <= 0.1f)
			{
				SetBlink(0, 1f);
			}
		}
		if (fPrevStaminaNormalize < fNormalize)
		{
			aniIcon.SetFrameZero();
			aniIcon.bEndAnimation = false;
			aniIcon.SetMaxLoopCnt(1);
		}
		fPrevStaminaNormalize = fNormalize;
		if (0.5f < fNormalize)
		{
			SetBlinkStop();
		}
		if (1f <= fNormalize)
		{
			fNormalize = 1f;
		}
		fNormalize = 0.2f + 0.8f * fNormalize;
		SetGauge(fNormalize, bImmediate, false, false);
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (ProAngler.shared.isLowStamina())
		{
			float fScale = panel.GetScale().x;
			// Scale moves 1/6 per second in iScaleDirection, so one sweep from 1 to 1.05 takes
			// about 0.3 seconds.
			fScale += Time.deltaTime / 6f * (float)iScaleDirection;
			if (iScaleDirection == 1)
			{
				if (1.05f < fScale)
				{
					iScaleDirection = -1;
					fScale = 1.05f;
				}
				panel.SetScale(fScale);
			}
			else
			{
				if (fScale < 1f)
				{
					iScaleDirection = 1;
					fScale = 1f;
				}
				panel.SetScale(fScale);
			}
		}
		else
		{
			iScaleDirection = 1;
			float fScale = panel.GetScale().x;
			fScale -= Time.deltaTime / 2f;
			if (fScale < 1f)
			{
				fScale = 1f;
			}
			panel.SetScale(fScale);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
}
