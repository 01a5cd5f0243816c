/*
 * Asks whether to carry on, using a yes/no dialog whose text includes the coin value of the mode's
 * tutorial achievement. Yes moves to the casting target step. No opens a second yes/no dialog,
 * which either leaves for the tutorial scene's guide for this mode or ends tutorial mode here and
 * swaps the tutorial component for the play info popup. Nothing happens per frame; all progress
 * comes from the dialog callbacks.
 */
using UnityEngine;

public class GUITutorialActionState_Dialog_Continue : ActionStepStateBase
{
	public GUITutorialActionState_Dialog_Continue()
	{
		
	}

	public override void FixedUpdate()
	{
		
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

    private bool DelegateMethod_Dialog_Yes()
    {
        ////네 입니다.
        GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_CastingTarget());

        return true;
    }

    /// <summary>
    /// Turns tutorial mode off before destroying the tutorial component, then adds the play info
    /// popup in its place.
    /// </summary>
    private bool DelegateMethod_Dialog_EasyGuide_No()
    {
        StageManager.shared.bTutorialMode = false;

        GameObject.DestroyImmediate(GUIStageCustum.shared.gameObject.GetComponent<GUIStageTutorial>());

        GUIStageCustum.shared.gameObject.AddComponent<GUIPopupFishingPlayInfo>();

        return true;
    }

    private bool DelegateMethod_Dialog_No()
    {
        // This second dialog's message takes its coin value from a different achievement:
        // 701010021 in arcade and 701010022 otherwise.
        GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(
                GotoEasyGuide, DelegateMethod_Dialog_EasyGuide_No);

        string strMessage = null;

        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            strMessage = 
                BF2Table.shared.GetElement_STRING(406070070).AppendFormat(0, 
                    BF2Table.shared.GetElement_ACHIEVEMENT(701010021).coin);
        }
        else
        {
            strMessage =
                BF2Table.shared.GetElement_STRING(406070070).AppendFormat(0,
                    BF2Table.shared.GetElement_ACHIEVEMENT(701010022).coin);
        }
        dialog.Show(406070070, strMessage);

        return true;
    }

    private bool GotoEasyGuide()
    {
        // The mode's flag is set on GUITutorialMain before the switch to the tutorial scene.
        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            GUITutorialMain.bGuideToArcade = true;
        }
        else
        {
            GUITutorialMain.bGuideToSimulation = true;
        }
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.TUTORIAL);
        return true;
    }

	public override void StateOn()
	{
        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
        {
            ////NO를 하면 튜토리얼을 더이상 진행하지 않고 초기 강좌 선택 화면으로 나간다.
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(
                DelegateMethod_Dialog_Yes, DelegateMethod_Dialog_No);

            string strMessage =
                BF2Table.shared.GetElement_STRING(406070010).AppendFormat(0,
                    BF2Table.shared.GetElement_ACHIEVEMENT(701010020).coin );
            dialog.Show(406070010, strMessage);
        }
        else
        {
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(
                DelegateMethod_Dialog_Yes, DelegateMethod_Dialog_No);

            string strMessage =
                BF2Table.shared.GetElement_STRING(406070020).AppendFormat(0,
                    BF2Table.shared.GetElement_ACHIEVEMENT(701010010).coin);
            dialog.Show(406070020, strMessage);
        }
	}

	public override void StateOff()
	{
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return true;
	}
}
