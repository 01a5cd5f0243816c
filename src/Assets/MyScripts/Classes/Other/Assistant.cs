/*
 * Defines the assistant's behaviour as one state object per enASSISTANT_ACTION_STATE, kept in
 * ProAssistant.actions. ProAssistant forwards its fixed update, animation-end, animation-event and
 * touch callbacks to the object for its current state. SetState calls StateOff on the old object
 * and StateOn on the new one. AssistantActionBase supplies do-nothing defaults. The move-in state
 * plays an entrance sequence on one stage, the move-out state destroys the assistant when its
 * animation ends, and the stand state cycles idle animations and reacts to the good, bad and
 * tension values.
 */
using UnityEngine;

public class AssistantActionBase
{
	public ProAssistant proAssistant;
	
	public AssistantActionBase(ProAssistant proAssistant_)
	{
		proAssistant = proAssistant_;
	}
	
	public virtual enASSISTANT_ACTION_STATE GetState()
	{
		return enASSISTANT_ACTION_STATE.NONE;
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public virtual void StateOn(enASSISTANT_ACTION_STATE prevState)
	{
	}
	
	public virtual void StateOff(enASSISTANT_ACTION_STATE newState)
	{
	}
	
	public virtual void PlayEnd()
	{
	}
	
	public virtual void EventOccur(AnimationEventBase eventBase)
	{
	}
	
	public virtual void AddAccelerometer(Vector3 vAcc, float fDelta)
	{
	}
	
	public virtual void FocusEnd()
	{
	}
	
	public virtual bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}
}

public class AssistantActionMoveIn : AssistantActionBase
{
	public AssistantActionMoveIn(ProAssistant proAssistant_) : base(proAssistant_)
	{
	}
	
	public override enASSISTANT_ACTION_STATE GetState()
	{
		return enASSISTANT_ACTION_STATE.MOVE_IN;
	}
	
	public override void FixedUpdate()
	{
		// Both this per-tick check and the follow-up in PlayEnd act only on the stage whose UIID
		// is 301010091.
		if( StageManager.shared.tableStage.UIID == 301010091)
		{
			// Trace: StateOn plays 18, PlayEnd switches to 0 and shows speech 407500030 for the
			// default 4 s, and once that speech is gone this branch plays 4 and adds the popup.
			// Replacing animation 0 makes the condition false on later ticks, so the popup is
			// added once each time animation 0 returns with no speech.
			if( false == ProAssistant.IsSpeechON() && proAssistant.animationPlay.CurrAniIdx == 0 )
			{
				ProAssistant.shared.animationPlay.SetAnimation(4);
				ProAssistant.shared.animationPlay.bEndAnimation = false;
				ProAssistant.shared.animationPlay.SetMaxLoopCnt(0);
				
				GUIStageCustum.shared.gameObject.AddComponent<GUIPopupFishingCredit>(); // Perfect 은화 설명창
			}
		}
	}
	
	public override void StateOn(enASSISTANT_ACTION_STATE prevState)
	{
		proAssistant.animationPlay.SetAnimation(18);
		proAssistant.animationPlay.bEndAnimation = false;
		proAssistant.animationPlay.SetMaxLoopCnt(1);
	}
	
	public override void PlayEnd()
	{
		// PlayEnd fires for any animation that ends in this state, so the check on 18 limits the
		// follow-up to the end of the entrance animation.
		if( proAssistant.animationPlay.CurrAniIdx == 18)
		{
			if( StageManager.shared.tableStage.UIID == 301010091)
			{
				proAssistant.animationPlay.SetAnimation(0);
				proAssistant.animationPlay.bEndAnimation = false;
				proAssistant.animationPlay.SetMaxLoopCnt(0);

				ProAssistant.Speech(407500030);	// 앗... 이게 뭐죠?
			}
		}
	}
	
	
	public override void StateOff(enASSISTANT_ACTION_STATE newState)
	{
	}
}

public class AssistantActionMoveOut : AssistantActionBase
{
	public AssistantActionMoveOut(ProAssistant proAssistant_) : base(proAssistant_)
	{
	}
	
	public override enASSISTANT_ACTION_STATE GetState()
	{
		return enASSISTANT_ACTION_STATE.MOVE_OUT;
	}
	
	public override void FixedUpdate()
	{
	}

	public override void StateOn(enASSISTANT_ACTION_STATE prevState)
	{
		proAssistant.animationPlay.SetAnimation(17);
		proAssistant.animationPlay.bEndAnimation = false;
		proAssistant.animationPlay.SetMaxLoopCnt(1);
	}
	
	public override void PlayEnd()
	{
		// Any animation end in this state tears the assistant down: the animation object is
		// destroyed and cleared, then the GameObject is destroyed at once, which runs
		// ProAssistant.OnDestroy.
		proAssistant.animationPlay.Destroy();
		proAssistant.animationPlay = null;
		Object.DestroyImmediate(proAssistant.gameObject);
	}
	
	
	public override void StateOff(enASSISTANT_ACTION_STATE newState)
	{
	}
}

public class AssistantActionStand : AssistantActionBase
{
	/// <summary>
	/// These are the previous tick's values, used to detect upward threshold crossings. Good and
	/// bad start at 100, so nothing fires until a value has been below a threshold on an earlier
	/// tick. Tension starts at 0, so a first reading of 0.8 or more counts as a crossing.
	/// </summary>
	float fPrevGood = 100;
	float fPrevBad = 100;
	float fPrevTension = 0;
	
	bool bReservedGoodAni;
	bool bReservedBadAni;
	int standAniPlayCount;
	
	public AssistantActionStand(ProAssistant proAssistant_) : base(proAssistant_)
	{
	}
	
	public override enASSISTANT_ACTION_STATE GetState()
	{
		return enASSISTANT_ACTION_STATE.STAND;
	}
	
	
	/// <summary>
	/// Plays at most one reserved reaction per call and returns whether it did. The good reaction
	/// wins, and a pending bad reaction stays reserved for a later call.
	/// </summary>
	bool PlayGoodBadAni()
	{
		if(bReservedGoodAni)
		{
			bReservedGoodAni = false;
			
			proAssistant.animationPlay.SetAnimation(6);
			proAssistant.animationPlay.bEndAnimation = false;
			proAssistant.animationPlay.SetMaxLoopCntByTime(4);
			return true;
		}
		else if(bReservedBadAni)
		{
			bReservedBadAni = false;
			
			proAssistant.animationPlay.SetAnimation(7);
			proAssistant.animationPlay.bEndAnimation = false;
			proAssistant.animationPlay.SetMaxLoopCntByTime(4);
			return true;
		}
		return false;
	}
	
	public override void FixedUpdate()
	{
		// 우호도
		float now_good = UserStagePlayingData.shared.GetPlayingData().good / StageManager.shared.GetClearExp() * 100;
		
		// 공포도
		float now_bad = UserStagePlayingData.shared.GetPlayingData().bad;
		
		// 텐션
		float now_tension = GUIFishingTension.shared.fToTension;
		
		// Each of 50, 80 and 90 triggers only when it is crossed upward between two ticks.
		// Example: previous 75 and now 92 crosses both 80 and 90, but still reserves one reaction,
		// since the flag is a single bool.
		if(fPrevGood < 50 && now_good >= 50 ||
		   fPrevGood < 80 && now_good >= 80 ||
		   fPrevGood < 90 && now_good >= 90)
		{
			bReservedGoodAni = true;
		}
		
		if(fPrevBad < 50 && now_bad >= 50 ||
		   fPrevBad < 80 && now_bad >= 80 ||
		   fPrevBad < 90 && now_bad >= 90)
		{
			bReservedBadAni = true;
		}
		
		// The miss and success states override everything else each tick. The CurrAniIdx checks
		// keep the chosen animation from restarting on every tick.
		if(ProAngler.shared.state == enANGLER_ACTION_STATE.MISSING) // 바늘.좌표 이탈
		{
			if(UserStagePlayingData.shared.GetPlayingData().bad == 100f)
			{
				if( proAssistant.animationPlay.CurrAniIdx != 7)
				{
					proAssistant.animationPlay.SetAnimation(7);
					proAssistant.animationPlay.bEndAnimation = false;
					proAssistant.animationPlay.SetMaxLoopCntByTime(0.0f);
				}
			} else
			{
				if( proAssistant.animationPlay.CurrAniIdx != 5)
				{
					proAssistant.animationPlay.SetAnimation(5);
					proAssistant.animationPlay.bEndAnimation = false;
					proAssistant.animationPlay.SetMaxLoopCntByTime(0.0f);
				}
			}
		}
		else if(ProAngler.shared.state == enANGLER_ACTION_STATE.SUCCESS) // 낚시 성공
		{
			if(UserStagePlayingData.shared.GetPlayingData().good >= StageManager.shared.GetClearExp())
			{
				if( proAssistant.animationPlay.CurrAniIdx != 6)
				{
					proAssistant.animationPlay.SetAnimation(6);
					proAssistant.animationPlay.bEndAnimation = false;
					proAssistant.animationPlay.SetMaxLoopCntByTime(0.0f);
				}
			} else
			{
				if( proAssistant.animationPlay.CurrAniIdx != 4)
				{
					proAssistant.animationPlay.SetAnimation(4);
					proAssistant.animationPlay.bEndAnimation = false;
					proAssistant.animationPlay.SetMaxLoopCntByTime(0.0f);
				}
			}
		} else
		{
			// Fires only on an upward crossing of 0.8, outside tutorial mode and from an idle
			// animation. Animation 16 is not in the idle set, so the good or bad reaction reserved
			// below waits until it finishes.
			if( fPrevTension < 0.8f && now_tension >= 0.8f && !StageManager.shared.bTutorialMode && isStandAni())
			{
				proAssistant.animationPlay.SetAnimation(16);
				proAssistant.animationPlay.bEndAnimation = false;
				proAssistant.animationPlay.SetMaxLoopCnt(1);
			}
			
			// 스탠드상 icon과
			if(isStandAni() == true)
				PlayGoodBadAni();
		}
		
		fPrevGood = now_good;
		fPrevBad = now_bad;
		fPrevTension = now_tension;
	}
	
	public bool isStandAni()
	{
		// 스탠드 상태 체크
		if( proAssistant.animationPlay.CurrAniIdx == 0 ||
		   proAssistant.animationPlay.CurrAniIdx == 1 ||
		   proAssistant.animationPlay.CurrAniIdx == 2 ||
		   proAssistant.animationPlay.CurrAniIdx == 12 ||
		   proAssistant.animationPlay.CurrAniIdx == 13 ||
		   proAssistant.animationPlay.CurrAniIdx == 14 ||
		   proAssistant.animationPlay.CurrAniIdx == 15)
			return true;
		return false;
	}
	
	public void PlaySpecial()
	{
		bReservedGoodAni = false;
		bReservedBadAni = false;
		
		proAssistant.animationPlay.SetAnimation(3);
		proAssistant.animationPlay.bEndAnimation = false;
		proAssistant.animationPlay.SetMaxLoopCnt(1);
	}
	
	// 평상시 재생
	void RandomPlay()
	{
		// The first four calls after a reset play animation 0. The fifth resets the counter and
		// picks one of six alternatives with equal chance, since the int Random.Range excludes the
		// upper bound of 6.
		standAniPlayCount++;
		
		if(standAniPlayCount < 5)
		{
			proAssistant.animationPlay.SetAnimation(0);
		} else
		{
			standAniPlayCount = 0;
			
			int random_num = Random.Range(0, 6);
			if(random_num == 0)
			{
				proAssistant.animationPlay.SetAnimation(1);
			}
			else if(random_num == 1)
			{
				proAssistant.animationPlay.SetAnimation(2);
			}
			else if(random_num == 2)
			{
				proAssistant.animationPlay.SetAnimation(12);
			}
			else if(random_num == 3)
			{
				proAssistant.animationPlay.SetAnimation(13);
			}
			else if(random_num == 4)
			{
				proAssistant.animationPlay.SetAnimation(14);
			}
			else
			{
				proAssistant.animationPlay.SetAnimation(15);
			}
		}
		
		proAssistant.animationPlay.bEndAnimation = false;
		proAssistant.animationPlay.SetMaxLoopCnt(1);
	}
	
	public override void StateOn(enASSISTANT_ACTION_STATE prevState)
	{
		bReservedGoodAni = false;
		bReservedBadAni = false;
		
		proAssistant.animationPlay.SetAnimation(0);
		proAssistant.animationPlay.bEndAnimation = false;
		proAssistant.animationPlay.SetMaxLoopCnt(1);
	}
	
	public override void StateOff(enASSISTANT_ACTION_STATE newState)
	{
	}
	
	public override void PlayEnd()
	{
		// Only an end that IsWillAnimationEnd reports advances the idle cycle, and pending
		// reactions play before the next idle pick.
		if(proAssistant.animationPlay.IsWillAnimationEnd())
		{
			if(PlayGoodBadAni() == false)
			{
				RandomPlay();
			}
		}
	}

	public override void EventOccur(AnimationEventBase eventBase)
	{
	}
	
	public override void AddAccelerometer(Vector3 vAcc, float fDelta)
	{
	}
	
	public override void FocusEnd()
	{
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		SERect rectBound;
		// Tests the touch, in left-top screen-rate coordinates, against this animation's own
		// bounds. A hit during an idle animation starts animation 19, and the method returns false
		// in every case.
		proAssistant.animationPlay.GetBoundaryRectThisOnly(out rectBound);
		
		if(rectBound.PtInRect(touch.GetLTScreenPositionRate()))
		{
			if( proAssistant.animationPlay.CurrAniIdx == 0 ||
			   proAssistant.animationPlay.CurrAniIdx == 1 ||
			   proAssistant.animationPlay.CurrAniIdx == 2 ||
			   proAssistant.animationPlay.CurrAniIdx == 12 ||
			   proAssistant.animationPlay.CurrAniIdx == 13 ||
			   proAssistant.animationPlay.CurrAniIdx == 14 ||
			   proAssistant.animationPlay.CurrAniIdx == 15)
			{
				proAssistant.animationPlay.SetAnimation(19);
			}
		}
		return false;
	}
}
