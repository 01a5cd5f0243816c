/*
 * Counts the max-combo points down by a quarter point per fixed update, updating the combo number
 * and lowering the bad gauge to match, then starts the bonus-points apply step. When there are
 * points, it first waits one second and then plays the count sound, which StateOff stops.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_ComboPointsApply : ActionStepStateBase
{
    private float comboControlPoint_Progress;
    private float comboControlPoint;

    private float fDelay = 0.0f;

    public GUIFishingStageClearActionState_ComboPointsApply()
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

        // At 0.25 per step, 10 points take 40 fixed updates; the clamp lands on exactly zero so
        // the end check below fires.
        comboControlPoint_Progress -= 0.25f;
        if (comboControlPoint_Progress <= 0.0f)
        {
            comboControlPoint_Progress = 0.0f;
        }

        float cachedBad = UserStagePlayingData.shared.GetPlayingData().bad;

        // Only the combo points drained so far are subtracted. For example, bad 50 and combo 10
        // with 4 drained fills the gauge at 0.46.
        float remainBad = cachedBad - (comboControlPoint - comboControlPoint_Progress);


        float bad = remainBad / 100.0f;
        if (bad <= 0.0f)
        {
            bad = 0.0f;
        }
        GUIPopupFishingStageClear.shared.SetGauge(GUIPopupFishingStageClear.shared.sprBadGauge, GUIPopupFishingStageClear.shared.sprBadGaugeCap, bad);


        GUIPopupFishingStageClear.shared.textMaxCombo_No.textMesh.SetAppendFormatInTable(0, comboControlPoint_Progress);

        if (comboControlPoint_Progress <= 0.0f)
        {
            GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_BonusPointsApply());
        }
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }


    public override void StateOn()
    {
        comboControlPoint_Progress = comboControlPoint = ProAngler.shared.GetMaxComboPoint();

        // Zero points skip the delay and the sound, so the state ends on its first FixedUpdate.
        if(comboControlPoint > 0.0f)
        {
            fDelay = 1.0f;
        }
    }


    public override void StateOff()
    {
        SESoundManager.shared.StopClip(enSoundType.OBJECT, (int)SESoundManager.enClipOBJECT_ID.COUNT);
    }
}
