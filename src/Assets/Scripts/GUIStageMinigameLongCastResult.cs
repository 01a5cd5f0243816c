/*
 * Runs the long-cast minigame's result screen as a chain of action states, in the same order as
 * the other result screens: Title, YourScore, Reward, YourBestScore, NewRecord, End. Every state
 * except End moves forward when its slide or fade transition reports completion. The states reach
 * GUIStageMinigameLongCastResult.shared for both the texts and the state switch. This screen
 * grades the best cast record rather than a point total.
 */
using UnityEngine;

public class GUIMinigameLongCastResultAction_End : ActionStepStateBase
{
	/// <summary>
	/// Time spent in End, counted from zero each time StateOn runs.
	/// </summary>
	private float fEndTime;

	public override void FixedUpdate()
	{
		//---------------------------------------------------
		// Count
		//---------------------------------------------------
		fEndTime += Time.deltaTime;
		
		// This is the automatic exit, about 3 seconds of fixed steps after End begins.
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
		// A touch closes the screen only once at least 1 second has passed. Touches before that do
		// nothing.
		if(fEndTime >= 1f)
		{
			End();
		}
		
		return false;
	}
	
	private void End()
	{
		// The grade uses the best record from GUIStageMinigameLongCast_CastingRecord.shared,
		// checked against the current stage's saved info.
		enMINIGAME_GRADE grade = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID).GetMinigameGrade(GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord());
	
		GUIStageMinigameGrade.shared.Show(grade);
		
		// Installing a bare ActionStepStateBase replaces End in the host, so neither the timer nor
		// a later touch reaches End again.
		GUIStageMinigameLongCastResult.shared.SetActionState(new ActionStepStateBase());
	}
}

public class GUIMinigameLongCastResultAction_NewRecord : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameLongCastResult.shared.SetActionState(new GUIMinigameLongCastResultAction_End());
	}
	
	public override void StateOn()
	{
		// The record text is switched on, then faded in over 2 after a 0.5 delay. The end callback
		// then hands control to End.
		GUIStageMinigameLongCastResult.shared.textNewRecord.gameObject.SetActive(true);
		PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMinigameLongCastResult.shared.textNewRecord, 2f, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameLongCastResultAction_YourBestScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameLongCastResult.shared.SetActionState(new GUIMinigameLongCastResultAction_NewRecord());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameLongCastResult.MoveToUp(GUIStageMinigameLongCastResult.shared.textYourBestScore, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameLongCastResultAction_Reward : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameLongCastResult.shared.SetActionState(new GUIMinigameLongCastResultAction_YourBestScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameLongCastResult.MoveToUp(GUIStageMinigameLongCastResult.shared.textReward, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameLongCastResultAction_YourScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameLongCastResult.shared.SetActionState(new GUIMinigameLongCastResultAction_Reward());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameLongCastResult.MoveToUp(GUIStageMinigameLongCastResult.shared.textYourScore, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameLongCastResultAction_Title : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameLongCastResult.shared.SetActionState(new GUIMinigameLongCastResultAction_YourScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameLongCastResult.MoveToUp(GUIStageMinigameLongCastResult.shared.textTitle, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
		// When the title state is switched off, the stage-clear clip replaces the current BGM.
		// Pitch is forced to 1 and the clip fades in over 0.5.
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/STAGE_CLEAR02") as AudioClip;
		BGMScript.shared.audio.pitch = 1f;
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(0.5f);
		
	}
}
