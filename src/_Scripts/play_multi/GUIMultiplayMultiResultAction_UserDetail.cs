/*
 * Slides each user-detail panel up in turn, starting the next when the previous move ends, and
 * starts the rank-animation step after the last. StateOn reads entry 0, so userDetails needs at
 * least one entry.
 */
using UnityEngine;


public class GUIMultiplayMultiResultAction_UserDetail : ActionStepStateBase
{
    /// <summary>
    /// Index of the panel now moving; each finished move advances it. With four panels, the fourth
    /// end reaches 4 and moves on.
    /// </summary>
    private int index = 0;

    public GUIMultiplayMultiResultAction_UserDetail()
        : base()
    {
       
    }
    
    
    public override void FixedUpdate()
    {
        
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        ++index;

        if (index >= GUIStageMultiResult.shared.userDetails.Length)
        {
            GUIStageMultiResult.shared.SetActionState(new GUIMultiplayMultiResultAction_RankAni());
        }
        else
        {
            GUIStageMultiResult.MoveToUp(GUIStageMultiResult.shared.userDetails[index].panel, PlayObjectTransitionEndDelegate);
        }
    }


    public override void StateOn()
    {
        GUIStageMultiResult.MoveToUp(GUIStageMultiResult.shared.userDetails[index].panel, PlayObjectTransitionEndDelegate);
    }


    public override void StateOff()
    {
    }
}
