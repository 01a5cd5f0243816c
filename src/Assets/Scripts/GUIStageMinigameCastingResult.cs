/*
 * Runs the casting minigame's result screen as a chain of action states: Title, YourScore, Reward,
 * YourBestScore, NewRecord, then End. Each state's transition-end callback creates the next one.
 * The first four slide one text of GUIStageMinigameCastingResult.shared into place with MoveToUp
 * after a 0.5 delay, and NewRecord fades its text in instead. End waits for a timeout or a touch,
 * turns the minigame point total into a grade and shows it.
 */
using UnityEngine;

public class GUIMinigameCastingResultAction_End : ActionStepStateBase
{
	/// <summary>
	/// Seconds spent in the End state. StateOn resets it and FixedUpdate advances it each fixed
	/// step.
	/// </summary>
	private float fEndTime;

	public override void FixedUpdate()
	{
		//---------------------------------------------------
		// Count
		//---------------------------------------------------
		fEndTime += Time.deltaTime;
		
		// Inside FixedUpdate, Unity's Time.deltaTime gives the fixed step, so the screen closes by
		// itself about 3 seconds after End starts.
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
		// Touches in the first second are ignored. After that, any touch closes the screen early.
		if(fEndTime >= 1f)
		{
			End();
		}
		
		return false;
	}
	
	private void End()
	{
		// The grade comes from the current stage's saved info, applied to the point total held by
		// GUIStageMinigameCasting.shared.
		enMINIGAME_GRADE grade = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID).GetMinigameGrade(GUIStageMinigameCasting.shared.GetPoint());
	
		GUIStageMinigameGrade.shared.Show(grade);
		
		
		// Swapping in a plain ActionStepStateBase takes this state out of the host, so its timer
		// and touch check stop calling End.
		GUIStageMinigameCastingResult.shared.SetActionState(new ActionStepStateBase());
	}
}

public class GUIMinigameCastingResultAction_NewRecord : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameCastingResult.shared.SetActionState(new GUIMinigameCastingResultAction_End());
	}
	
	public override void StateOn()
	{
		// The text is activated before the fade so it can be seen. The fade runs for 2 after a 0.5
		// delay, and when it finishes the callback moves on to End.
		GUIStageMinigameCastingResult.shared.textNewRecord.gameObject.SetActive(true);
		PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMinigameCastingResult.shared.textNewRecord, 2f, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameCastingResultAction_YourBestScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameCastingResult.shared.SetActionState(new GUIMinigameCastingResultAction_NewRecord());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameCastingResult.MoveToUp(GUIStageMinigameCastingResult.shared.textYourBestScore, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameCastingResultAction_Reward : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameCastingResult.shared.SetActionState(new GUIMinigameCastingResultAction_YourBestScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameCastingResult.MoveToUp(GUIStageMinigameCastingResult.shared.textReward, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameCastingResultAction_YourScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameCastingResult.shared.SetActionState(new GUIMinigameCastingResultAction_Reward());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameCastingResult.MoveToUp(GUIStageMinigameCastingResult.shared.textYourScore, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameCastingResultAction_Title : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameCastingResult.shared.SetActionState(new GUIMinigameCastingResultAction_YourScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameCastingResult.MoveToUp(GUIStageMinigameCastingResult.shared.textTitle, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
		// Leaving the title state starts the stage-clear music: the clip is loaded, pitch is set
		// back to 1, and it plays with a 0.5 fade-in.
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/STAGE_CLEAR02") as AudioClip;
		BGMScript.shared.audio.pitch = 1f;
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(0.5f);
	}
}
