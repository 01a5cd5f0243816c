/*
 * Fades the best-fishes caption in, then starts the show-fishes step.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_CaughtFishesText : ActionStepStateBase
{
    public GUIFishingStageClearActionState_CaughtFishesText()
        : base()
    {
        
    }
    
    
    public override void FixedUpdate()
    {
        
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIPopupFishingStageClear.shared.SetActionState(new GUIFishingStageClearActionState_ShowFishes());
    }


    public override void StateOn()
    {
        GUIPopupFishingStageClear.shared.textBestFishes.SetActiveRecursively(true);
        // Zeroing alpha right after activation makes the text start fully transparent, so the
        // one-second color transition to opaque white is a fade-in; the end of that transition
        // advances the state.
        GUIPopupFishingStageClear.shared.textBestFishes.SetColor(new Color(1,1,1,0));

        PlayObjectTransitionColor.CreateTransition(GUIPopupFishingStageClear.shared.textBestFishes, new Color(1, 1, 1, 1), 1.0f, 0, PlayObjectTransitionEndDelegate);
    }


    public override void StateOff()
    {
    }
}
