/*
 * Final tutorial step. After a two-second pause it plays two closing lines in turn, then marks the
 * current mode's tutorial achievement complete and queues a reward for each newly completed
 * achievement. When the reward popup ends, tutorial mode is switched off. Then either the
 * re-tutorial ending step starts or this tutorial component is replaced by the play info popup.
 */
using UnityEngine;

public class GUITutorialActionState_Complete : ActionStepStateBase
{	
	private uint[] tableGreeting = new uint[2]
	{
		407120280,              //그 정도면 낚시 걱정은 안해도 되겠어!
		407120310,              //이제 진짜 5단지로 떠나 볼까?
	};

    private uint[] tableGreeting_Arcade = new uint[2]
	{
		407110260,              //그 정도면 낚시 걱정은 안해도 되겠어!
		407110290,              //이제 진짜 5단지로 떠나 볼까?
	};

	/// <summary>
	/// Starts at -1, so the first idle frame after the pause speaks entry 0; the next step after 1
	/// reaches 2, which calls TutorialEnd.
	/// </summary>
	private int greetingIndex = -1;
    private float fDelay;

    private bool bWaitingRewardPopupEnd;

	public GUITutorialActionState_Complete()
	{
	}

	public override void FixedUpdate()
	{
        if (bWaitingRewardPopupEnd)
            return;

        // fDelay is only reset in StateOn, so the two-second pause only comes before the first
        // line.
        fDelay += Time.deltaTime;

        if (fDelay >= 2.0f)
        {
            if (!ProAssistant.IsSpeechON())
            {
                greetingIndex++;
                if (greetingIndex < tableGreeting.Length)
                {
                    if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
                    {
                        ProAssistant.Speech(tableGreeting_Arcade[greetingIndex]);
                    }
                    else
                    {
                        ProAssistant.Speech(tableGreeting[greetingIndex]);
                    }
                }
                else
                {
                    TutorialEnd();
                }
            }
        }
	}
	
    private void TutorialEnd()
    {
        //// 튜토리얼 낚시를 완료했을 때 어떤 일이 일어나는가.

        //// 1. 완료 보너스 타입에 대한 업적 완료에 대한 세팅을 해준다.
        uint achievementType = 0;

        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
            achievementType = 701010010;
        else
            achievementType = 701010020;

        UserAchievement.shared.SetComplete(achievementType);

        uint[] compeleteTypeTable = UserAchievement.shared.PopRecently_AchievementCompleteList();
        foreach (uint completType in compeleteTypeTable)
        {
            GUIAchievementReward.shared.SetupReward(completType);
        }

        //// 4. 완료돼서 팝업이 뜨면 나는 튜토리얼 모드가 false된다.

        bWaitingRewardPopupEnd = true;
        // With the flag just set, FixedUpdate no longer calls TutorialEnd again while the popup is
        // open, and TouchBegin returns false.
        GUIAchievementReward.shared.delegate_rewardEnd = RewardPopup_End;
    }

    private void RewardPopup_End()
    {
        StageManager.shared.bTutorialMode = false;

        if (StageManager.bReTutorial)
        {
            GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ReTutorialEnd());
        }
        else
        {
            // DestroyImmediate runs GUIStageTutorial.OnDestroy at once, which calls this step's
            // OnDestroy and removes the tutorial touch delegate.
            GameObject.DestroyImmediate(GUIStageCustum.shared.gameObject.GetComponent<GUIStageTutorial>());

            GUIStageCustum.shared.gameObject.AddComponent<GUIPopupFishingPlayInfo>();
        }
    }

	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        fDelay = 0.0f;
    }

	public override void StateOff()
	{
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
        if (bWaitingRewardPopupEnd)
            return false;

        return true;
	}
}
