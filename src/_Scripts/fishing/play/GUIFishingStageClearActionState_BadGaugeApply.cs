/*
 * Drains the net bad points out of the bad gauge one point per fixed update, shrinking the good
 * gauge by the same amount, then moves to a record step. StateOn fixes the total once. FixedUpdate
 * first waits one second, then plays the count sound before draining. StateOff stops that sound
 * however the state is left.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_BadGaugeApply : ActionStepStateBase
{
    private float bad_Progress;
    private float bad;

    private float fDelay = 0.0f;

    public GUIFishingStageClearActionState_BadGaugeApply()
        : base()
    {
        
    }


    public override void FixedUpdate()
    {
        if(fDelay > 0.0f)
        {
            fDelay -= Time.deltaTime;
            if(fDelay <= 0.0f)
            {
                SESoundManager.shared.PlayClip(enSoundType.OBJECT, (int)SESoundManager.enClipOBJECT_ID.COUNT);
            }
            else
            {
                return;
            }
        }

        if(bad_Progress < 0.0f)
        {
            return;
        }

        bad_Progress -= 1.0f;

        float userGood = UserStagePlayingData.shared.GetPlayingData().good;
        float tableGood = StageManager.shared.GetClearExp();
        // Good points as a percentage of the stage's clear exp; for example, 60 good out of 80
        // gives 75.
        float gauge = userGood / tableGood * 100.0f;

        // bad minus bad_Progress is the amount drained so far. With gauge 75, bad 20 and progress
        // 15, the good gauge is drawn at 70, that is 0.70.
        float remainBad = gauge - (bad - bad_Progress);

        float badGaugeRate = remainBad / 100.0f;

        if (badGaugeRate <= 0.0f)
        {
            badGaugeRate = 0.0f;
        }

        if (bad_Progress <= 0.0f)
        {
            bad_Progress = 0.0f;
        }


        GUIPopupFishingStageClear.shared.SetGauge(GUIPopupFishingStageClear.shared.sprGoodGauge, GUIPopupFishingStageClear.shared.sprGoodGaugeCap, badGaugeRate);
        GUIPopupFishingStageClear.shared.SetGauge(GUIPopupFishingStageClear.shared.sprBadGauge, GUIPopupFishingStageClear.shared.sprBadGaugeCap, bad_Progress / 100.0f);


        // Once fully drained, a new record goes to the record-star step and anything else goes to
        // the record-text step.
        if (bad_Progress <= 0.0f)
        {
            if (GUIPopupFishingStageClear.shared.isNewRecord())
            {
                GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_RecordStar());
            }
            else
            {
                GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_RecordText());
            }
        }
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }


    public override void StateOn()
    {
        fDelay = 1.0f;

        // Net bad points after subtracting the perfect-control and max-combo points, which the two
        // earlier apply steps already took off the bad gauge; the check below turns a non-positive
        // result into zero.
        bad_Progress = bad = UserStagePlayingData.shared.GetPlayingData().bad - ProAngler.shared.GetPerfectControlPoint() - ProAngler.shared.GetMaxComboPoint();

        if(bad <= 0.0f)
        {
            bad_Progress = bad = 0.0f;
        }
    }


    public override void StateOff()
    {
        SESoundManager.shared.StopClip(enSoundType.OBJECT, (int)SESoundManager.enClipOBJECT_ID.COUNT);
    }
}
