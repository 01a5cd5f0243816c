/*
 * Tutorial step that asks with a yes/no dialog whether to continue. Yes moves to the
 * ExplainButtons step. No turns tutorial mode off, calls ShowAquariumMainUIs, tears the tutorial
 * down and destroys its component.
 */
using UnityEngine;

public class GUIAquariumTutorialState_Dialog_Continue : GUIAquariumTutorialState_Base 
{
	public	override void FixedUpdate() 
	{
	}
	
	public	override void StateOn() 
	{
		GUIAquariumTutorialState_Base.enStateType = TUTORIAL_STATE_TYPE.DIALOG_CONTINUE;
		
		// 툴팁을 치우고, 튜토리얼을 끝낼건지? 말건지? 물어보는 다이얼로그 생성.
		GUIGlobalDialog d = GUIGlobalDialog.Create_YesNo(StartAquariumTutorial, EndAquariumTutorial);
		d.Show(404070130);
	}

	bool StartAquariumTutorial()
	{
		AquariumTutorial.shared.SetActionState(new GUIAquariumTutorialState_ExplainButtons());

        return true;
	}

	bool EndAquariumTutorial()
	{		
		AquariumPlay.bTutorialMode = false;		

        AquariumPlay.shared.ShowAquariumMainUIs( false );

        AquariumTutorial.shared.DestroyTutorial();
        Object.DestroyImmediate( AquariumTutorial.shared );

        return true;
	}

	public override void StateOff() 
	{
	}
	
	public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Touches return false while this step waits on the dialog.
		return false;
	}
}
