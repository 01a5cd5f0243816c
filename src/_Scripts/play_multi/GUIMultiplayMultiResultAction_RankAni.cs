/*
 * Plays the rank animation. When it ends, this step fades in the congratulation and rank texts and
 * starts the show-button step once the rank text's fade finishes.
 */
using UnityEngine;


public class GUIMultiplayMultiResultAction_RankAni : ActionStepStateBase
{
    public GUIMultiplayMultiResultAction_RankAni()
        : base()
    {

    }
    
    
    public override void FixedUpdate()
    {
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIStageMultiResult.shared.SetActionState(new GUIMultiplayMultiResultAction_ShowButton());
    }


    private void PlayEndDelegate(PlayObjectBase obj)
    {
        GUIStageMultiResult.shared.textCongraMsg.gameObject.SetActive(true);
        GUIStageMultiResult.shared.textRank.gameObject.SetActive(true);

        PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.textCongraMsg, 0.25f);
        // Only the rank text's fade, which has fDelay set to 0.1, carries the callback, so the
        // button step follows that fade rather than the message's.
        PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.textRank, 0.25f, PlayObjectTransitionEndDelegate).fDelay = 0.1f;
    }


    public override void StateOn()
    {
        GUIStageMultiResult.shared.aniRank.SetActiveRecursively(true);

        GUIStageMultiResult.shared.aniRank.playEndDelegate = PlayEndDelegate;

        GUIStageMultiResult.shared.aniRank.SetMaxLoopCnt(1);
    }


    public override void StateOff()
    {
    }
}
