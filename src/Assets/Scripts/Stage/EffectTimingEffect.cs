/*
 * Shows the casting-timing animation at the angler. ShowTiming clears bNowCastingEnable, and a
 * custom animation event with custumData1 == 1 sets it again, so other code can tell when the
 * animation has reached that point. The play-end delegate hides the animation.
 */
using UnityEngine;

public class EffectTimingEffect : MonoBehaviour
{
	public static EffectTimingEffect shared = null;
	
	public AnimationPlay aniEff;
	public bool bNowCastingEnable;
	
	void Awake()
	{
		shared = this;
		
		aniEff = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "UI_CASTING_TIMING.ANI");
		aniEff.gameObject.SetActive(false);
		aniEff.playEndDelegate = PlayEndDelegate;
		aniEff.eventOccurDelegate = EventOccurDelegate;
	}
	
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		aniEff.gameObject.SetActive(false);
	}
	
	public void EventOccurDelegate(PlayObjectBase obj, AnimationEventBase eventBase)
	{
		if(eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM)
		{
			if((eventBase as AnimationEventCustum).custumData1 == 1)
			{
				bNowCastingEnable = true;
			}
		}
	}
	
	public void ShowTiming(int accLevel)
	{
		aniEff.SetPosition(ProAngler.shared.GetAnimationPlay().getCollisionBoxWithID(200).GetBoundaryRect().center);
	
		// Levels 0 and 1 select their own animations; any other value, including a negative one,
		// selects animation 2.
		if(accLevel == 0)
		{
			aniEff.SetAnimation(0);
		}
		else if(accLevel == 1)
		{
			aniEff.SetAnimation(1);
		}
		else
		{
			aniEff.SetAnimation(2);
		}

		bNowCastingEnable = false;	
		aniEff.gameObject.SetActive(true);
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
