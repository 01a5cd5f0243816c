/*
 * Clears the result screen before the game-end notice. It disables the result object's other
 * scripts, clears running transitions, and fades out every play object except the left-mode object
 * and the result panel, then starts the notice step.
 */
using UnityEngine;


public class GUIMultiplayMultiResultAction_HideAllGUI : ActionStepStateBase
{
    public GUIMultiplayMultiResultAction_HideAllGUI()
        : base()
    {

    }
    
    
    public override void FixedUpdate()
    {
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        GUIStageMultiResult.shared.SetActionState(new GUIMultiplayMultiResultAction_NoticeGameEnd());
    }


    public override void StateOn()
    {
        SESoundManager.shared.StopClip(enSoundType.OBJECT, 9);


        MonoBehaviour[] components = GUIStageMultiResult.shared.gameObject.GetComponents<MonoBehaviour>();

        foreach (MonoBehaviour component in components)
        {
            // Every other MonoBehaviour on the result object is disabled; the result script itself
            // stays enabled.
            if(component == GUIStageMultiResult.shared)
            {
                continue;
            }

            component.enabled = false;
        }

        // Existing transitions are cleared before the new fades are created.
        PlayObjectTransitionManager.shared.ClearAll();

        bool once = true;

        foreach (PlayObjectBase playObject in PlayObjectRoot.shared.GetPlayObjectManager().listPlayObjectManager)
        {
            if(playObject == StageLeftMode.shared)
            {
                continue;
            }

            if(playObject == GUIStageMultiResult.shared.panel)
            {
                continue;
            }

            // Only the first faded object carries the callback, so the notice step is set once;
            // all fades last 0.5 seconds. If every object is skipped, no callback is set and the
            // step does not advance.
            if (once)
            {
                PlayObjectTransitionColor.CreateTransitionFadeOut(playObject, 0.5f, PlayObjectTransitionEndDelegate);

                once = false;
            }
            else
            {
                PlayObjectTransitionColor.CreateTransitionFadeOut(playObject, 0.5f);
            }
        }
    }


    public override void StateOff()
    {
    }
}
