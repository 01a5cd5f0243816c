/*
 * Runs the shark minigame's result screen with a shorter state chain: Title, then YourScore, then
 * End. YourScore slides five result texts up together with staggered delays instead of one state
 * per text. End grades the point total from GUIStageMinigameSharkAttack.shared and shows the
 * grade.
 */
using UnityEngine;

public class GUIMinigameSharkResultAction_End : ActionStepStateBase
{
	/// <summary>
	/// Elapsed time in End, reset by StateOn.
	/// </summary>
	private float fEndTime;

	public override void FixedUpdate()
	{
		//---------------------------------------------------
		// Count
		//---------------------------------------------------
		fEndTime += Time.deltaTime;
		
		// The screen closes without input after about 3 seconds.
		if(fEndTime >= 3f)
		{
			End();
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}
	
	public override void StateOn()
	{
		fEndTime = 0f;
	}
	
	public override void StateOff()
	{
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Touches only close the screen once 1 second has passed in End.
		if(fEndTime >= 1f)
		{
			End();
		}
		
		return false;
	}
	
	private void End()
	{
		enMINIGAME_GRADE grade = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID).GetMinigameGrade(GUIStageMinigameSharkAttack.shared.GetPoint());
	
		GUIStageMinigameGrade.shared.Show(grade);
		
		
		// Putting a plain ActionStepStateBase in place of End stops this state's timer and touch
		// check.
		GUIStageMinigameSharkResult.shared.SetActionState(new ActionStepStateBase());
	}
}

public class GUIMinigameSharkResultAction_YourScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameSharkResult.shared.SetActionState(new GUIMinigameSharkResultAction_End());
	}
	
	public override void StateOn()
	{
		// Delays step by 0.1, from 0.5 to 0.9, so the texts rise one after another. Score and time
		// pass null and never advance the state. Coin, best score and world best score each pass
		// the callback that switches to End.
		GUIStageMinigameSharkResult.MoveToUp(GUIStageMinigameSharkResult.shared.textYourScore, null).fDelay = 0.5f;
		GUIStageMinigameSharkResult.MoveToUp(GUIStageMinigameSharkResult.shared.textYourTime, null).fDelay = 0.6f;
		GUIStageMinigameSharkResult.MoveToUp(GUIStageMinigameSharkResult.shared.textYourCoin, PlayObjectTransitionEndDelegate).fDelay = 0.7f;
		GUIStageMinigameSharkResult.MoveToUp(GUIStageMinigameSharkResult.shared.textYourBestScore, PlayObjectTransitionEndDelegate).fDelay = 0.8f;
		GUIStageMinigameSharkResult.MoveToUp(GUIStageMinigameSharkResult.shared.textWorldBestScore, PlayObjectTransitionEndDelegate).fDelay = 0.9f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameSharkResultAction_Title : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameSharkResult.shared.SetActionState(new GUIMinigameSharkResultAction_YourScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameSharkResult.MoveToUp(GUIStageMinigameSharkResult.shared.textTitle, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
		// Leaving the title starts the stage-clear BGM at pitch 1 with a 0.5 fade-in.
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/STAGE_CLEAR02") as AudioClip;
		BGMScript.shared.audio.pitch = 1f;
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(0.5f);
	}
}
