/*
 * Shows a confirm dialog with one message ID. Its Confirm callback sends the scene level to the
 * next scene, passing TUTORIAL. FixedUpdate and the touch handling do nothing.
 */
using UnityEngine;

public class GUITutorialActionState_ReTutorialEnd : ActionStepStateBase
{
    /*---------------------------------------------------------------------------------------*/
    public GUITutorialActionState_ReTutorialEnd() { }
    /*---------------------------------------------------------------------------------------*/
    public override void FixedUpdate()
    {
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOn()
    {
        GUIGlobalDialog.Create_Confirm(Confirm).Show(408060020);
    }

    /*---------------------------------------------------------------------------------------*/
    public bool Confirm()
    {
        // Runs only when the dialog's confirm callback fires. The true it returns goes back to the
        // dialog.
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.TUTORIAL);
        return true;
    }
    /*---------------------------------------------------------------------------------------*/
    public override void StateOff()
    { }
    /*---------------------------------------------------------------------------------------*/
    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }
}
