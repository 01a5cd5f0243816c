/*
 * Activates the result text and fades it in over a quarter second while sliding the caption panel
 * up. When that slide ends, it starts the user-detail step. FixedUpdate and StateOff do nothing.
 */
using UnityEngine;


public class GUIMultiplayMultiResultAction_Caption : ActionStepStateBase
{
    public GUIMultiplayMultiResultAction_Caption()
        : base()
    {

    }
    
    
    public override void FixedUpdate()
    {
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIStageMultiResult.shared.SetActionState(new GUIMultiplayMultiResultAction_UserDetail());
    }


    public override void StateOn()
    {
        GUIStageMultiResult.shared.textResult.gameObject.SetActive(true);
        PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.textResult, 0.25f);

        GUIStageMultiResult.MoveToUp(GUIStageMultiResult.shared.panel_Caption, PlayObjectTransitionEndDelegate);
    }


    public override void StateOff()
    {
    }
}
