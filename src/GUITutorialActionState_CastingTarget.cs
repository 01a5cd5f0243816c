/*
 * The player picks a casting spot in this step. Three fish-group animations appear at fixed map
 * cells, and any touch becomes a cast at the nearest group through a synthetic touch fed to the
 * stage's cell touch handler. After that touch the step hands over to the casting explanation step
 * for the current mode, and SetActionState's call to StateOff destroys the three animations.
 */
using UnityEngine;

public class GUITutorialActionState_CastingTarget : ActionStepStateBase
{
    private AnimationPlay[] aniFishGroup;

	public GUITutorialActionState_CastingTarget()
	{
		
	}

	public override void FixedUpdate()
	{
		
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        GUIStageSystemBtn.shared.Show();

        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            ProAssistant.Speech(407110030, 99999.0f);
        }

        // Each group starts hidden and is activated after 0.2 seconds times its index, so the
        // groups appear at 0, 0.2 and 0.4 seconds.
        aniFishGroup = new AnimationPlay[3];
        for (int i = 0; i < 3; i++)
        {
            aniFishGroup[i] = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_GROUP.ANI", 0);
            BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B1, aniFishGroup[i]);

            aniFishGroup[i].gameObject.SetActive(false);
            aniFishGroup[i].SetActiavteWithDelay(0.2f * (float)i);
        }

        BF2Stage_Cell stageCell = (BF2Stage.shared.GetMap(0).GetGameData() as BF2Stage_GameData).GetCell();

        aniFishGroup[0].SetPosition(stageCell.GetCellInfo(13, 15).CellCenterPosition());
        aniFishGroup[1].SetPosition(stageCell.GetCellInfo(18, 8).CellCenterPosition());
        aniFishGroup[2].SetPosition(stageCell.GetCellInfo(22, 5).CellCenterPosition());
	}

	public override void StateOff()
	{
        for (int i = 0; i < aniFishGroup.Length; i++)
            aniFishGroup[i].Destroy();
        aniFishGroup = null;

        ProAssistant.HideSpeech();
	}


	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
        // 여기서 캐스팅을 실행시킨다.
        Vector2 fishGroupPos = touch.GetLTScreenPositionRate();

        float cDistance = 999999.0f;
        Vector2 checkPos = Vector2.zero;

        // Keeps the closest group; with three groups present, one is always chosen, because any
        // real distance beats the 999999 start value.
        for(int i = 0; i < aniFishGroup.Length; i++)
        {
            float distance = Vector2.Distance(fishGroupPos, aniFishGroup[i].GetPosition());
            if (cDistance > distance)
            {
                cDistance = distance;
                checkPos = aniFishGroup[i].GetPosition();
            }
        }

        BF2Touch touchNow = new BF2Touch();
        touchNow.position = BF2Touch.GetLTScreenToTouchPos(checkPos);

        // A begin followed by an end on the same synthetic touch, placed on the chosen group, is
        // what starts the cast.
        StageCellTouch.shared.TouchBegin(Vector2.zero, touchNow);
        StageCellTouch.shared.TouchEnd(Vector2.zero, touchNow);

        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            ////게이지에대한 설명으로 넘어간다.
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainCastingUI_Arcade());
        }
        else
        {
            ////게이지에대한 설명으로 넘어간다.
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainCastingUI());
        }


		return true;
	}
}
