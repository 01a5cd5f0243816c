/*
 * Counts down a fish's decision period and reports a behaviour each tick. Init sets the period:
 * 0.01 s for an immediate decision, 1 s while warming up, otherwise a random value by play mode
 * and difficulty. FixedUpdate returns SWIM once when the period runs out. Before then it may
 * return GROGGY after poor angler control, otherwise NONE. After expiry it returns NONE until Init
 * runs again.
 */
using UnityEngine;

/* 물고기 행동 결정 객체 */
public class SmartFish_BehaviourDecision
{
	SmartFish smartFish;
	float fRemainPeriod;
	float fPrevLength;

	public void Init(SmartFish smartFish_)
	{
		Init( smartFish_, false );
	}

	public void Init( SmartFish smartFish_, bool bImmediateDecision )
	{
		smartFish = smartFish_;
		if( bImmediateDecision ) {
			fRemainPeriod = 0.01f;
		}
		else if( smartFish.IsWarmingUp() ) {
			fRemainPeriod = 1f;
		}
		else {
			fRemainPeriod = FishDifficultInfo.shared.GetActionPeriod_Random( StageManager.shared.playMode, smartFish.GetDifficult() );	
		}
	}

	public enSMART_FISH_BEHAVIOUR FixedUpdate( enSMART_FISH_BEHAVIOUR exceptBehaviour )
	{
		if( fRemainPeriod > 0 ) {
			fRemainPeriod -= Time.deltaTime;
			if( fRemainPeriod <= 0 ) {
				return enSMART_FISH_BEHAVIOUR.SWIM;
			}
			else {
				if( smartFish.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE ) {

					if( ProAngler.shared.controlCount <= -FishDifficultInfo.shared.groggyCheckByBad
						&& exceptBehaviour != enSMART_FISH_BEHAVIOUR.GROGGY ) {

						// Adding the threshold back spends one roll per threshold: threshold 3 and
						// count -4 leave -1.
						ProAngler.shared.controlCount += FishDifficultInfo.shared.groggyCheckByBad;

						float fGroggy = ProAngler.shared.anglerData.groggy;
						
						//장비장착효과( SELECTANGLER 에서 장비+/장비- )
						fGroggy += StageInvenItem.shared.GetTableEquipFeatureMerge().Groggy;

						// fGroggy acts as a percent against 0 to 99, so 100 or more always gives
						// GROGGY.
						if( fGroggy >= Random.Range( 0, 100 ) ) {
							return enSMART_FISH_BEHAVIOUR.GROGGY;
						}
					}
				}
			}
		}

		return enSMART_FISH_BEHAVIOUR.NONE;
	}
}
