/*
 * Slides the bad-gauge base sprite up using the popup's MoveToUp helper. When that move ends, the
 * callback swaps in the bonus-points step. FixedUpdate and StateOff do nothing.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_BadGauge : ActionStepStateBase
{
    public GUIFishingStageClearActionState_BadGauge()
        : base()
    {
        
    }
    
    
    public override void FixedUpdate()
    {
        
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_BonusPoints());
    }


    public override void StateOn()
    {
        GUIPopupFishingStageClear.MoveToUp(GUIPopupFishingStageClear.shared.sprBadGaugeBase, PlayObjectTransitionEndDelegate);
    }


    public override void StateOff()
    {
    }
}
