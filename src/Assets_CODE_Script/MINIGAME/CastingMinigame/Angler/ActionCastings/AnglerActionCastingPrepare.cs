using UnityEngine;

/// <summary>
/// Angler state that waits before the cast. Entering it plays the prepare animation and, outside
/// treasure mode, focuses the camera. After SetGoFishing, once timing allows casting and 0.5
/// seconds have built up, the state switches to CASTING a single time.
/// </summary>
public class AnglerActionCastingPrepare : AnglerActionBase
{
	bool	bGoFishing;
	float	fTimeDelay;
	
	public AnglerActionCastingPrepare(ProAngler proAngler_) : base(proAngler_)
	{
	}
	
	public override enANGLER_ACTION_STATE GetState()
	{
		return enANGLER_ACTION_STATE.CASTING_PREPARE;
	}
	
	public override void FixedUpdate()
	{
		if(bGoFishing == true)
		{
			if(EffectTimingEffect.shared.bNowCastingEnable == true)
			{
				fTimeDelay+=Time.deltaTime;
				if(fTimeDelay >= 0.5f)
				{
					LetsGoFishing();
				}
			}
		}
	}
	
	void LetsGoFishing()
	{
		fTimeDelay += Time.deltaTime;
		proAngler.SetState(enANGLER_ACTION_STATE.CASTING);
		bGoFishing = false;
	}
	
	public override void StateOn(enANGLER_ACTION_STATE prevState)
	{		
		proAngler.SetAnimation(enANGLER_ANI.CASTING_PREPARE);
		proAngler.GetAnimationPlay().bEndAnimation = false;
		proAngler.GetAnimationPlay().SetMaxLoopCnt(1);
		
		if(StageManager.shared.minigameType != enMINIGAME_TYPE.TREASURE)
		{
			BF2Stage.shared.GetMap(0).stageTransform.FocusRect(new SERect(0,320,480,640), -1000, 1.0f);
		}
		
		if(StageManager.shared.bTutorialMode == false)
		{
			ProAssistant.HideSpeech();
		}
	}
	
	public override void StateOff(enANGLER_ACTION_STATE nState)
	{
	}
	
	public override void PlayEnd()
	{
		// After the prepare animation, index 3, finishes, the stay animation takes over.
		if(proAngler.GetAnimationPlay().CurrAniIdx == 3)
		{
			proAngler.SetAnimation(enANGLER_ANI.CASTING_PREPARE_STAY);
			proAngler.GetAnimationPlay().bEndAnimation = false;
			proAngler.GetAnimationPlay().SetMaxLoopCnt(0);
		}
	}
	
	public void SetGoFishing()
	{
		bGoFishing = true;
		// Accessory level 0 waits the full 0.5 seconds. Any other level starts at 999, so the cast
		// fires on the first tick that casting is enabled.
		if(GUICastingGauge.shared.accSetLevel == 0)
		{
			fTimeDelay = 0;
		}
		else
		{
			fTimeDelay = 999;
		}
	}
}
