/*
 * Brief transition state for the fish. StateOn zeroes the timer and sets the fishing line to SWIM.
 * FixedUpdate hands the fish to SWIM, or to TUTORIAL_SWIM in tutorial mode, once half a second has
 * passed.
 */
using UnityEngine;

public class	SmartFishActionAwakeUp : SmartFishActionBase
{
	private float	fWakeUpIdle;
	private	SmartFish_BehaviourDecision behaviourDecision = new SmartFish_BehaviourDecision();

	public	SmartFishActionAwakeUp(SmartFish smartFish_) : base(smartFish_) {}
	public	override	enSMART_FISH_ACTION_STATE	GetState()	{ return(enSMART_FISH_ACTION_STATE.AWAKEUP);	}

	public	override	void	FixedUpdate()
	{
		// The timer accumulates from zero, so at a 0.02 s step the switch comes after about 25
		// steps. ControlFocusRect still runs on that step.
		fWakeUpIdle += Time.deltaTime;
		if(fWakeUpIdle >= 0.5f)
		{
			if(StageManager.shared.bTutorialMode == false)
				smartFish.SetState(enSMART_FISH_ACTION_STATE.SWIM);
			else
				smartFish.SetState(enSMART_FISH_ACTION_STATE.TUTORIAL_SWIM);
		}
		smartFish.ControlFocusRect();
	}

	public	override	void	StateOn(enSMART_FISH_ACTION_STATE prevState)
	{
		fWakeUpIdle = 0.0f;

		WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.SWIM);
	}
	public	override	void	StateOff(enSMART_FISH_ACTION_STATE newState)
	{
	}
	public	override	void	PlayEnd(PlayObjectBase obj)
	{
	}
	public	override	void	EventOccur(AnimationEventBase eventBase)
	{
	}

	public	override	void	FishingGutStateChange(enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState)
	{
	}

    public	override	void	AddAccelerometer(Vector3 vAcc, float fDelta)
    {
    }
}
