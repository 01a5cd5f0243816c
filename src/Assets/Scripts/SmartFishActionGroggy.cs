/*
 * Groggy state of the fish. On entry it picks how long the fish stays groggy: a random time, a
 * difficulty-based knock-out time, or an effectively endless time for a drained fish, the
 * tutorial, or a multi item. It also updates the UI, the steal event and the assistant. Each step
 * the fish swims slowly, counts down, regains stamina and shows a knock-out countdown, returning
 * to SWIM when time runs out. Leaving after a knock-out restores 30% stamina.
 */
using UnityEngine;

public class	SmartFishActionGroggy : SmartFishActionBase
{
	private float	fGroggyTime = 0.0f;
    public bool bKnockOut;
    public SmartFishActionGroggy(SmartFish smartFish_) : base(smartFish_) {}
	public	override	enSMART_FISH_ACTION_STATE	GetState()	{ return(enSMART_FISH_ACTION_STATE.GROGGY);	}

	public	override	void	FixedUpdate()
	{
        // While the fish is drained but has fewer than two knock-outs, the single-point score
        // changes each step by minus the reeling rate times the groggy reeling bonus.
        if (smartFish.stamina == 0 && smartFish.knockOutCount < 2)
        {
	        if(GUIStageSinglePoint.shared != null)
		        GUIStageSinglePoint.shared.AddSinglePoint(-GUIFishingReel.shared.GetfCurrentReelingRate() * PlaySinglePointInfo.shared.groggyReeling_Bonus, true);
        }

        smartFish.ControlFocusRect();
		fGroggyTime -= Time.deltaTime;

		// When Swim returns false at speed 35, the direction is reversed by negating the shared
		// fish's direction value.
		if(smartFish.Swim(Time.deltaTime, (float)35, false) == false)
			smartFish.direction = (enSMART_FISH_DIRECTION)((int)SmartFish.shared.direction * -1);

		if (fGroggyTime <= 0)
			smartFish.SetState(enSMART_FISH_ACTION_STATE.SWIM);

        // Stamina Regeneration
        if (smartFish.stamina > 0)
            smartFish.AddStamina(smartFish.GetfMaxStamina() * (FishDifficultInfo.shared.groggyAdd_StaminaBySec / 100) * Time.deltaTime);

		// Shows whole seconds left plus one, so 2.3 s shows 3 and 0.4 s shows 1. The under-100
		// test keeps the endless 99999 timer hidden.
		if(bKnockOut == true && SmartFish.shared.multiItem == enMULTI_ITEM.NONE && fGroggyTime < 100.0f)
		{
			smartFish.textCount.textMesh.SetText("" + (((int)fGroggyTime) + 1));
			smartFish.textCount.SetPosition(FishingStaminaSpr.shared.GetPosition() + new Vector2(0.0f, -15.0f));
			smartFish.textCount.gameObject.SetActive(true);
		}
	}

	public	override	void	StateOn(enSMART_FISH_ACTION_STATE prevState)
	{
		smartFish.bNeedGroggyIntoGroggyState = false;
		FishingSilhouetteAni.shared.SetNormal();
		StageVibrate.shared.VibrateCancel();
		(smartFish.actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim).bRampage = false;

		// This random time is the default, and the branches below may overwrite it.
		fGroggyTime = FishDifficultInfo.shared.groggyTime.GetfRandom();
		
		float depth = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);		
		
        // Because && binds tighter than ||, this reads as: drained with more than one knock-out,
        // or tutorial, or multi item. In that case the timer is set so high that time alone never
        // ends the state, and any steal in progress fails or ends.
        if (smartFish.stamina == 0 && smartFish.knockOutCount > 1 
        || (StageManager.shared.bTutorialMode || smartFish.multiItem != enMULTI_ITEM.NONE))
        {
			if(smartFish.multiItem == enMULTI_ITEM.NONE &&
				StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.SWIM)
			{
				StageSytatiaSteal.shared.SetState(enSYTATIA_STEAL_STATE.OUT);
			}

			fGroggyTime = 99999.0f; // Endless

            // Fish Gone -> Show Last Shot Len
            if(smartFish.stamina == 0 && smartFish.knockOutCount > 1)
            {
                FishingSilhouetteAni.shared.SetKnockOut();
            }
            // Sytatia Steal State Check
            if(StageSytatiaSteal.shared != null)
            {
				if(StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING)
					StageSytatiaSteal.shared.SetState(enSYTATIA_STEAL_STATE.STEALING_FAIL);
				else
					StageSytatiaSteal.shared.SetState(enSYTATIA_STEAL_STATE.OUT);
            }
        }
        else if (smartFish.stamina == 0)
        {
			// A first drain starts a knock-out instead. bKnockOut turns on the countdown text and
			// the stamina refund in StateOff.
			bKnockOut = true;
			fGroggyTime = FishDifficultInfo.shared.GetKnockOutTime(SmartFish.shared.GetDifficult());
        }

		if(smartFish.multiItem == enMULTI_ITEM.NONE)
		{
			GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.GROGGY , true);
			if(GUIFishingTension.shared != null)
			{
				if (smartFish.stamina == 0 && smartFish.knockOutCount > 1)
				{
					GUIFishingTension.shared.ShowFishState_Drained();
				}
				else
				{
					GUIFishingTension.shared.ShowFishState_Groggy();
				}
			}
		}
		
		if(ProAssistant.shared != null)
			((ProAssistant.shared.actions[(int)enASSISTANT_ACTION_STATE.STAND]) as AssistantActionStand).PlaySpecial();

		// The recover effect is skipped only for a drained fish that did not enter a knock-out.
		if(bKnockOut == true || smartFish.stamina > 0)
			FishingStaminaSpr.shared.ShowRecoverEffect();

        if (GUIStageSinglePoint.shared != null)
        {
            GUIStageSinglePoint.shared.AddSinglePoint(1.0f, true);
        }
	}
	public	override	void	StateOff(enSMART_FISH_ACTION_STATE newState)
	{
		if(GUIFishingTension.shared != null)
			GUIFishingTension.shared.HideFishState();

		if(FishingStaminaSpr.shared != null)
			FishingStaminaSpr.shared.HideRecoverEffect();

		if(bKnockOut == true)
		{
            // Example: a fish with a maximum stamina of 200 regains 60 on leaving a knock-out.
            smartFish.AddStamina(smartFish.GetfMaxStamina() * 0.3f);
		}


		GUIFishingReel.shared.SetfReelingStopTime(0.0f);
		smartFish.textCount.gameObject.SetActive(false);

		// Cleared last, so the next entry starts without a knock-out unless StateOn sets it again.
		bKnockOut = false;
    }
    public	override	void	PlayEnd(PlayObjectBase obj)	
    {}
    public	override	void	EventOccur(AnimationEventBase eventBase){}
	public	override	void	FishingGutStateChange(enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState)
    {}
    public	override	void	AddAccelerometer(Vector3 vAcc, float fDelta)	{}
};
