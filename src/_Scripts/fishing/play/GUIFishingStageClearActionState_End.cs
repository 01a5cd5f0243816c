/*
 * Finishes the stage-clear popup. If the final star score earns a grade, it ends on the first
 * fixed update and shows the grade screen with exp and coin rewards. With no grade, it waits seven
 * seconds (or accepts a touch after three), then hides the popup and sets up the level-up popup.
 */
using UnityEngine;


public class GUIFishingStageClearActionState_End : ActionStepStateBase
{
    private float fEndTime = 0.0f;

    public GUIFishingStageClearActionState_End()
        : base()
    {
        
    }
    
    
    public override void FixedUpdate()
    {
        fEndTime += Time.deltaTime;

        int cachedScore = GUIPopupFishingStageClear.shared.GetFinalStarScore();
        enSTAGE_GRADE grade = UserStagePlayInfo.GetStageGrade(cachedScore);

        if (grade != enSTAGE_GRADE.NONE)
        {
            // fEndTime was just raised from zero, so this holds on the first call.
            if(fEndTime >= 0.0f)
            {
                End();
            }
        }
        else
        {
            if (fEndTime >= 7.0f)
            {
                End();
            }
        }
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        
    }


    public override void StateOn()
    {
        fEndTime = 0.0f;
    }


    public override void StateOff()
    {
    }


    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if(fEndTime >= 3.0f)
        {
            End();
        }

        return false;
    }


    private void End()
    {
        int cachedScore = GUIPopupFishingStageClear.shared.GetFinalStarScore();
        enSTAGE_GRADE grade = UserStagePlayInfo.GetStageGrade(cachedScore);

        if (grade != enSTAGE_GRADE.NONE)
        {
            BF2TableElementData tableEle = BF2Table.shared.GetElement_DATA(602000010);

            // The thousands and higher digits are dropped and the rest divided by ten. For
            // example, UIID 1234 gives 234, then 23, so exp is the first table value times 22.
            int level = (int)(StageManager.shared.tableStage.UIID % 1000 / 10);
            int exp = (tableEle.datas[0] as TableElementDataInt).iValue * (level - 1);

            int coin = 0;
            // Scores 3 to 6 pick table entries 1 to 4; any other score falls back to entry 1.
            if(cachedScore == 3)
            {
                coin = (tableEle.datas[1] as TableElementDataInt).iValue;
            }
            else if (cachedScore == 4)
            {
                coin = (tableEle.datas[2] as TableElementDataInt).iValue;
            }
            else if (cachedScore == 5)
            {
                coin = (tableEle.datas[3] as TableElementDataInt).iValue;
            }
            else if (cachedScore == 6)
            {
                coin = (tableEle.datas[4] as TableElementDataInt).iValue;
            }
            else
            {
                coin = (tableEle.datas[1] as TableElementDataInt).iValue;
            }

            GUIFishingGrade.shared.Show(grade, exp, coin, 3.0f);
        }
        else
        {
            GUIPopupFishingStageClear.shared.Hide();

            GUIPopupFishingLevelUp.shared.SetupLevelUp();
        }

        // Leaves the popup in a plain base state, ending this chain of steps.
        GUIPopupFishingStageClear.shared.SetActionState(new ActionStepStateBase());
    }
}
