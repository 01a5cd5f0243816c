/*
 * Counts the perfect-control points down by a quarter point per fixed update, showing the
 * truncated count and lowering the bad gauge to match, then starts the bad-gauge apply step. The
 * one-second delay and the count sound happen only when there are points to count. StateOff stops
 * the sound.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_BonusPointsApply : ActionStepStateBase
{
    private float perfectControlPoint_Progress;
    private float perfectControlPoint;

    private float fDelay = 0.0f;

    public GUIFishingStageClearActionState_BonusPointsApply()
        : base()
    {

    }

    public override void FixedUpdate()
    {
        if (fDelay > 0.0f)
        {
            fDelay -= Time.deltaTime;
            if (fDelay <= 0.0f)
            {
                SESoundManager.shared.PlayClip(enSoundType.OBJECT, (int)SESoundManager.enClipOBJECT_ID.COUNT);
            }
            else
            {
                return;
            }
        }

        perfectControlPoint_Progress -= 0.25f;
        if (perfectControlPoint_Progress <= 0.0f)
        {
            perfectControlPoint_Progress = 0.0f;
        }


        float cachedBad = UserStagePlayingData.shared.GetPlayingData().bad;
        
        // The max-combo points are subtracted in full because the combo step before this one
        // already drained them, so the gauge carries on from where that step left it.
        float remainBad = cachedBad - (perfectControlPoint - perfectControlPoint_Progress) - ProAngler.shared.GetMaxComboPoint();


        // Gauge fill is remaining bad over 100, floored at zero. For example, bad 50, combo 10 and
        // perfect 8 with 6 drained gives 50 - 6 - 10 = 34, drawn at 0.34.
        float bad = remainBad / 100.0f;
        if (bad <= 0.0f)
        {
            bad = 0.0f;
        }
        GUIPopupFishingStageClear.shared.SetGauge(GUIPopupFishingStageClear.shared.sprBadGauge, GUIPopupFishingStageClear.shared.sprBadGaugeCap, bad);


        GUIPopupFishingStageClear.shared.textPerfectMovement_No.textMesh.SetAppendFormatInTable(0, (int)perfectControlPoint_Progress);

        if (perfectControlPoint_Progress <= 0.0f)
        {
            GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_BadGaugeApply());
        }
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }


    public override void StateOn()
    {
        perfectControlPoint_Progress = perfectControlPoint = ProAngler.shared.GetPerfectControlPoint();

        // With zero points there is no delay, so the first FixedUpdate clamps progress to zero and
        // moves on at once.
        if(perfectControlPoint > 0.0f)
        {
            fDelay = 1.0f;
        }
    }


    public override void StateOff()
    {
        SESoundManager.shared.StopClip(enSoundType.OBJECT, (int)SESoundManager.enClipOBJECT_ID.COUNT);

    }
}
