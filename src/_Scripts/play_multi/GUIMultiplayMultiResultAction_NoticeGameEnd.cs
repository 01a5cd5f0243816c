/*
 * Fades the game-end notice in over one second, holds it for three seconds, fades it out over
 * three more, then starts the caption step.
 */
using UnityEngine;

public class GUIMultiplayMultiResultAction_NoticeGameEnd : ActionStepStateBase
{
    private float fShowTime = 0.0f;
    private bool bFadeIn = false;

    public GUIMultiplayMultiResultAction_NoticeGameEnd()
        : base()
    {

    }
    
    
    public override void FixedUpdate()
    {
        // bFadeIn is set by the fade-in callback, so the hold timer starts only once the text is
        // fully shown.
        if(bFadeIn)
        {
            fShowTime += Time.deltaTime;

            if (fShowTime >= 3.0f)
            {
                PlayObjectTransitionColor.CreateTransitionFadeOut(GUIStageMultiResult.shared.textNoticeGameEnd, 3.0f, PlayObjectTransitionEndDelegate_Out);

                // Clearing the flag stops the timer, so only one fade-out is created.
                bFadeIn = false;
            }
        }
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        bFadeIn = true;
    }


    public void PlayObjectTransitionEndDelegate_Out(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIStageMultiResult.shared.SetActionState(new GUIMultiplayMultiResultAction_Caption());
    }


    public override void StateOn()
    {
        GUIStageMultiResult.shared.textNoticeGameEnd.gameObject.SetActive(true);
        PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.textNoticeGameEnd, 1.0f, PlayObjectTransitionEndDelegate);
    }


    public override void StateOff()
    {
    }
}
