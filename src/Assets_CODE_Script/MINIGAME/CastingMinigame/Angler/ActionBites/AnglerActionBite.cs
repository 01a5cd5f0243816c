/*
 * Angler state for when a fish has taken the bait. Entering it plays the big or small bite
 * animation according to the fish grade, may show a speech line, and shows the hooking tutorial,
 * which is hidden again on exit. A strong enough device shake moves the angler to HOOKING.
 */
using UnityEngine;

public class AnglerActionBite : AnglerActionBase
{
	public AnglerActionBite(ProAngler proAngler_) : base(proAngler_)
	{
	}
	
	public override enANGLER_ACTION_STATE GetState()
	{
		return enANGLER_ACTION_STATE.BITE;
	}
	
	public override void FixedUpdate()
	{
	}
	
	public override void PlayEnd()
	{
	}
	
	public override void AddAccelerometer (Vector3 vAcc, float fDelta)
	{
		float fAcc = vAcc.magnitude;
		
		// Example: a reading of (1, 1, 0) has a magnitude of about 1.41 and is ignored, while (1,
		// 1, 1) gives about 1.73 and starts hooking.
		if(fAcc >= 1.5f)
		{
			proAngler.SetState(enANGLER_ACTION_STATE.HOOKING);		
		}
	}
	
	public override void StateOn(enANGLER_ACTION_STATE prevState)
	{
		if(FishGrade.isBigFish(FishingFloatAni.shared.gradeFish))
		{
			proAngler.SetAnimation(enANGLER_ANI.FISHING_BIG_EAT_BAIT);
		}
		else
		{
			proAngler.SetAnimation(enANGLER_ANI.FISHING_SMALL_EAT_BAIT);
		}
		proAngler.GetAnimationPlay().bEndAnimation = false;
		proAngler.GetAnimationPlay().SetMaxLoopCnt(0);
		
		if(StageManager.shared.GetbEnable_SpecialSpeech(enPLAYER_LEVEL_STEP.STEP_1) == true)
		{
			ProAssistant.Speech(407310090);			
		}
		
		if(null != GUIStageLightTutorial.shared)
		{
			GUIStageLightTutorial.shared.ShowTutorial_Hooking();
		}
	}
	
	public override void StateOff(enANGLER_ACTION_STATE newState)
	{
		if(null != GUIStageLightTutorial.shared)
		{
			GUIStageLightTutorial.shared.OffTutorial();
		}
	}
}
