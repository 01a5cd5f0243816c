/*
 * Ends a repeated tutorial: StateOn clears AquariumPlay.bReTutorial and opens a confirm dialog
 * whose callback is Confirm.
 */
using UnityEngine;

public class GUIAquariumTutorialState_ReTutorialEnd : GUIAquariumTutorialState_Base
{
	public GUIAquariumTutorialState_ReTutorialEnd()
	{

	}
	public override void StateOn()
	{
		enStateType = TUTORIAL_STATE_TYPE.RETUTORIAL_END;
		AquariumPlay.bReTutorial = false;
		GUIGlobalDialog.Create_Confirm( Confirm ).Show( 408060020 );
	}
	public bool Confirm()
	{
			// Tears down the tutorial and destroys its component before changing scene, then
			// returns true.
			AquariumTutorial.shared.DestroyTutorial();
			Object.DestroyImmediate( AquariumTutorial.shared );
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.TUTORIAL);
			return true;
	}
	public override void FixedUpdate()
	{
	}
	public override void StateOff()
	{
	}
	public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		return false;
	}
}
