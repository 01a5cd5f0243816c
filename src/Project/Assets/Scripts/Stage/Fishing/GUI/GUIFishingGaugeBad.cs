/*
 * Shows the bad value as a fishing gauge. Awake registers the static instance, runs the base
 * setup, then empties the bar or restores the stored playing-data value. SetGaugeWithValue turns a
 * 0–100 value into a fraction, starts or stops blinking on threshold crossings, restarts the icon
 * animation and passes the fraction to SetGauge with the scale effect.
 */
using UnityEngine;

public class GUIFishingGaugeBad : GUIFishingGaugeBase
{
    public static GUIFishingGaugeBad shared;
    private float fPrevBadNormalize;

    protected override void Awake()
    {
        shared = this;
        strGaugeName = "BAD GAGE";
        gaugeType = enFISHING_GAUGE_TYPE.BAD;
        base.Awake();

        // A zero value sets the raw fraction 0, which is below the 0.1 floor that
        // SetGaugeWithValue applies.
        if (UserStagePlayingData.shared.GetPlayingData().bad == 0.0f)
        {
            // 0に初期化
            SetGauge(0, true, false, false);
        }
        else
        {
            // リトライ時の値で初期化
            SetGaugeWithValue(UserStagePlayingData.shared.GetPlayingData().bad, true);
        }
    }

    public void SetGaugeWithValue(float fBad, bool bImmediate)
    {
        float badNormal = fBad / 100.0f;
        // Blinking starts only on upward crossings. Going from 40 to 55 crosses half and blinks
        // three times. A later 95 crosses 0.9 and starts a blink that repeats until a value under
        // 50 calls SetBlinkStop.
        if (badNormal > fPrevBadNormalize) 
        {
            if (fPrevBadNormalize < 0.5f && badNormal >= 0.5f)
            {
                SetBlink(3, 0.5f);
            }
            if (fPrevBadNormalize < 0.9f && badNormal >= 0.9f)
            {
                SetBlink(0, 0.8f);
            }
        }
        
        if (badNormal < 0.5f)
        {
            SetBlinkStop ();
        }
        fPrevBadNormalize = badNormal;

        if (badNormal <= 0.0f)
        {
            badNormal = 0.0f;
        }

        if (badNormal >= 1.0f)
        {
            badNormal = 1.0f;
        }
        
        // The clamped value is mapped onto 0.1..1, so 50 becomes 0.5 and then 0.55.
        badNormal  = 0.1f + 0.9f*badNormal;

        aniIcon.SetFrameZero();
        aniIcon.bEndAnimation = false;
        aniIcon.bLoopEndToFirstFrame = true;
        aniIcon.SetMaxLoopCnt(1);
        SetGauge(badNormal, bImmediate, true, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        shared = null;
    }
}
