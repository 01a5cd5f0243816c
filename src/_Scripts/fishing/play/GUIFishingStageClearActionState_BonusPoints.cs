/*
 * Slides the bonus-points text up. When that move ends, it starts the combo-points apply step, the
 * first of the three gauge drains. FixedUpdate and StateOff do nothing.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_BonusPoints : ActionStepStateBase
{
    public GUIFishingStageClearActionState_BonusPoints()
        : base()
    {
        
    }
    
    
    public override void FixedUpdate()
    {
        
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_ComboPointsApply());
    }


    public override void StateOn()
    {
        GUIPopupFishingStageClear.MoveToUp(GUIPopupFishingStageClear.shared.textBonusPoints, PlayObjectTransitionEndDelegate);
    }


    public override void StateOff()
    {
    }
}
