/*
 * Runs the angler's fish-fighting state. AddAccelerometer turns device tilt into a left, right or
 * center direction. In one-hand arcade play during a head shake, it also sets forward or back.
 * SetFishingAnimation combines direction, forward/back and the reeling flag into one looping
 * animation. FixedUpdate drains angler stamina on a timed period and ends reeling 0.5 s after the
 * last renewal. StateOn resets counters, may start a steal event, wakes the fish from the float's
 * bite data, picks the fight music and shows the fishing GUIs. StateOff hides effects and
 * tutorials and clears the maximum combo count.
 */
using UnityEngine;


public class AnglerActionFishing : AnglerActionBase
{
	/// <summary>
	/// Both fight clips are loaded once at construction; StateOn picks one of them.
	/// </summary>
	public AnglerActionFishing(ProAngler proAngler_):base(proAngler_)
	{
		clipBGM_big = Resources.Load( "Sound/BGM/FISHFIGHTING_BIG" ) as AudioClip;
		clipBGM_small = Resources.Load( "Sound/BGM/FISHFIGHTING_SMALL" ) as AudioClip;
		
	}
	
	public override enANGLER_ACTION_STATE GetState() { return enANGLER_ACTION_STATE.FISHING; }

	/// <summary>
	/// fishingDirection stores the value after confusion and hand mirroring are applied in
	/// SetFishingDirection.
	/// </summary>
	public enANGLER_FISHING_DIRECTION fishingDirection;
	public enANGLER_FISHING_FORWARD fishingForward;
	
	/// <summary>
	/// bReeling stays true until fReelingEndTime, counted down in FixedUpdate, reaches 0. Each
	/// SetbReeling(true) call renews the window to 0.5 s.
	/// </summary>
	public bool				bReeling;
	public float			fReelingEndTime;
	
	/// <summary>
	/// Time accumulated toward the next stamina loss; StateOn resets it to 0.
	/// </summary>
	public float			fStaminaFishingTime;
	
	public float			vibrationTime = 1f;
	
	/// <summary>
	/// These are angles in degrees around a 180 center, used by AddAccelerometer. More than 6 away
	/// means left or right, less than 3 means center, and anything between keeps the current
	/// direction. A side tilt under 15 must be held for 0.1 s.
	/// </summary>
	float	BITE_DIRECTION_CENTER_DEGREE		=  180f;
	float	BITE_DIRECTION_CHANGE_DEGREE_FAST	=  15f;
	float	BITE_DIRECTION_CHANGE_DEGREE		=  6f;
	float	BITE_DIRECTION_NONE_DEGREE		=  3f;
	
	AudioClip clipBGM_big;
	AudioClip clipBGM_small;	
	
	/// <summary>
	/// While this is positive, forward or back input does not count as a failed control.
	/// SetFishingForward sets it to 1 or 3 seconds.
	/// </summary>
	float	fRodControlBadIgnoreTime;
	//
	float fDirectionTryingTime;
	public enANGLER_FISHING_DIRECTION fishingTryingDirection;
			
	public override void FixedUpdate()
	{
		fRodControlBadIgnoreTime		-= Time.deltaTime;
		// While a steal is in progress, stamina time accumulates 1.5 times faster.
		if( StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING ) {
			fStaminaFishingTime			+= Time.deltaTime*1.5f;
		} else {
			fStaminaFishingTime			+= Time.deltaTime;
		}
		//
		if( FishGaugeInfo.shared.staminaReducePeriod[ (int)SmartFish.shared.GetDifficult() ] > 0 ) {
			//
			float fCalcStaminaReducePeriod = StageInvenItem.shared.GetTableEquipFeatureMerge().StaminaReducePeriodTime + FishGaugeInfo.shared.staminaReducePeriod[(int)SmartFish.shared.GetDifficult()];
			if( fStaminaFishingTime >= fCalcStaminaReducePeriod ) {
				fStaminaFishingTime -= fCalcStaminaReducePeriod;
				//
				proAngler.AddStamina( -1 );
			}
		}

		//
		fReelingEndTime	-= Time.deltaTime;
		// Once the timer has expired, this calls SetbReeling(false) every frame.
		// SetFishingAnimation only restarts the animation when its index changes.
		if( fReelingEndTime <= 0 ) {
			fReelingEndTime = 0;
			SetbReeling( false );
		}
		//
		if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE) {
			//
			if( SettingInfo.shared.bTwoHandPlay == false ) {
				// In one-hand arcade play, forward or back only lasts through a head shake;
				// AddAccelerometer sets it again.
				if( SmartFish.shared.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE && fishingForward != enANGLER_FISHING_FORWARD.NONE ) {
					SetFishingForward( enANGLER_FISHING_FORWARD.NONE );
				}
			}
		}
	}
	
	public override void LateUpdate()
	{
	}
	
	public override void PlayEnd()
	{
	}
	
	public override void AddAccelerometer( Vector3 vAcc, float fDelta )
	{
		// vSrc keeps the raw reading for the sign checks and the dominant-axis test.
		Vector3	vSrc	= vAcc;										
		//
		if( vAcc.x != 0 ) {
			// Dead zone: each axis moves 0.06 toward zero and becomes zero if that flips its sign.
			// So x = 0.04 becomes 0, and x = -0.5 becomes -0.44.
			vAcc.x		-= 0.06f*(Mathf.Abs(vAcc.x)/vAcc.x);
			if( vSrc.x > 0 && vAcc.x < 0 || vSrc.x < 0 && vAcc.x > 0 ) {
				vAcc.x	= 0;
			}
		}
		if( vAcc.y != 0 ) {
			vAcc.y		-= 0.06f*(Mathf.Abs(vAcc.y)/vAcc.y);
			if( vSrc.y > 0 && vAcc.y < 0 || vSrc.y < 0 && vAcc.y > 0 ) {
				vAcc.y	= 0;
			}
		}		
		if( vAcc.z != 0 ) {
			vAcc.z		-= 0.06f*(Mathf.Abs(vAcc.z)/vAcc.z);
			if( vSrc.z > 0 && vAcc.z < 0 || vSrc.z < 0 && vAcc.z > 0 ) {
				vAcc.z	= 0;
			}
		}
		//
		if( vAcc.z > 0 ) {//뒤집었을때는 대략 z축 방향으로만 앞뒤를 판단	
			vAcc.z = -vAcc.z;
		}
		//
		float fVDegree = 0;
		// Uses the x/y angle when y dominates the raw reading, otherwise the x/z angle. It
		// converts to degrees and wraps the result into 0 to 360.
		if( Mathf.Abs( vSrc.y ) > Mathf.Abs( vSrc.z ) && Mathf.Abs( vSrc.y ) > Mathf.Abs( vSrc.x ) ) {
			fVDegree	= Mathf.Atan2( vAcc.x, vAcc.y ) * 57.29578f;
		} else {
			fVDegree	= Mathf.Atan2( vAcc.x, vAcc.z ) * 57.29578f;
		}
		if( fVDegree < 0 ) {
			fVDegree += 360;
		}
		
		//
		float fVisualCheckDegree = fVDegree - BITE_DIRECTION_CENTER_DEGREE;
		if( Mathf.Abs( fVisualCheckDegree ) > BITE_DIRECTION_CHANGE_DEGREE ) {
			//
			if( fVisualCheckDegree < 0 ) {
				if( fishingTryingDirection != enANGLER_FISHING_DIRECTION.RIGHT ) {
					fDirectionTryingTime = 0;
					fishingTryingDirection	= enANGLER_FISHING_DIRECTION.RIGHT;
				}
				
				if( Mathf.Abs( fVisualCheckDegree ) < BITE_DIRECTION_CHANGE_DEGREE_FAST && fDirectionTryingTime < 0.1f ) {
					fDirectionTryingTime += Time.deltaTime;
				} else {
					SetFishingDirection( enANGLER_FISHING_DIRECTION.RIGHT );
				}
			} else {
				if( fishingTryingDirection != enANGLER_FISHING_DIRECTION.LEFT ) {
					fDirectionTryingTime = 0;
					fishingTryingDirection	= enANGLER_FISHING_DIRECTION.LEFT;
				}
				if( Mathf.Abs( fVisualCheckDegree ) < BITE_DIRECTION_CHANGE_DEGREE_FAST && fDirectionTryingTime < 0.1f ) {
					fDirectionTryingTime += Time.deltaTime;
				} else {
					SetFishingDirection( enANGLER_FISHING_DIRECTION.LEFT );
				}
			}
		}else if( Mathf.Abs( fVisualCheckDegree ) < BITE_DIRECTION_NONE_DEGREE ) {
			// Center always needs the 0.1 s hold, however close the tilt is to 180.
			if( fishingTryingDirection != enANGLER_FISHING_DIRECTION.CENTER ) {
				fDirectionTryingTime = 0;
				fishingTryingDirection	= enANGLER_FISHING_DIRECTION.CENTER;
			}
			if( fDirectionTryingTime < 0.1f ) {
				fDirectionTryingTime += Time.deltaTime;
			} else {
				SetFishingDirection( enANGLER_FISHING_DIRECTION.CENTER );
			}
		}
		//
		if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE) {		
			//
			if( SettingInfo.shared.bTwoHandPlay == false ) {
				// Uses the magnitude after the dead zone and the z fold. If it reaches 1.8 during
				// a head shake, an UP shake sets FORWARD and any other shake sets BACK.
				float	vSrcMagnitude = vAcc.magnitude;
				if( vSrcMagnitude >= 1.8f && SmartFish.shared.state == enSMART_FISH_ACTION_STATE.HEAD_SHAKE ) {
					//
						if( SmartFish.shared.fishShake == enSMART_FISH_SHAKE.UP ) {
							SetFishingForward( enANGLER_FISHING_FORWARD.FORWARD );
						}else{
							SetFishingForward( enANGLER_FISHING_FORWARD.BACK );
						}
				}
			}
		}
	}

	void SetFishingAnimation()
	{
		// CENTER is the fallback when no case below matches. Reeling picks the REEL set, with F
		// and B variants for forward and back; without reeling, the plain F, B or neutral set is
		// used.
		enANGLER_ANI eNewAni = enANGLER_ANI.FISHING_CENTER;
		if( bReeling ) {
			if( fishingForward == enANGLER_FISHING_FORWARD.FORWARD ) {
				switch( fishingDirection ) {
					case enANGLER_FISHING_DIRECTION.CENTER:		eNewAni = enANGLER_ANI.FISHING_F_REEL_CENTER;				break;
					case enANGLER_FISHING_DIRECTION.RIGHT:		eNewAni = enANGLER_ANI.FISHING_F_REEL_RIGHT;				break;
					case enANGLER_FISHING_DIRECTION.LEFT:		eNewAni = enANGLER_ANI.FISHING_F_REEL_LEFT;					break;
				}
			} else if( fishingForward == enANGLER_FISHING_FORWARD.BACK ) {
				switch( fishingDirection ) {
					case enANGLER_FISHING_DIRECTION.CENTER:		eNewAni = enANGLER_ANI.FISHING_B_REEL_CENTER;				break;
					case enANGLER_FISHING_DIRECTION.RIGHT:		eNewAni = enANGLER_ANI.FISHING_B_REEL_RIGHT;				break;
					case enANGLER_FISHING_DIRECTION.LEFT:		eNewAni = enANGLER_ANI.FISHING_B_REEL_LEFT;					break;
				}
			} else {
				switch( fishingDirection ) {
					case enANGLER_FISHING_DIRECTION.CENTER:		eNewAni = enANGLER_ANI.FISHING_REEL_CENTER;					break;
					case enANGLER_FISHING_DIRECTION.RIGHT:		eNewAni = enANGLER_ANI.FISHING_REEL_RIGHT;					break;
					case enANGLER_FISHING_DIRECTION.LEFT:		eNewAni = enANGLER_ANI.FISHING_REEL_LEFT;					break;
				}
			}
		} else if( fishingForward == enANGLER_FISHING_FORWARD.FORWARD ) {
			switch( fishingDirection ) {
				case enANGLER_FISHING_DIRECTION.CENTER:		eNewAni = enANGLER_ANI.FISHING_F_CENTER;					break;
				case enANGLER_FISHING_DIRECTION.RIGHT:		eNewAni = enANGLER_ANI.FISHING_F_RIGHT;						break;
				case enANGLER_FISHING_DIRECTION.LEFT:		eNewAni = enANGLER_ANI.FISHING_F_LEFT;						break;
			}
		} else if( fishingForward == enANGLER_FISHING_FORWARD.BACK ) {
			switch( fishingDirection ) {
				case enANGLER_FISHING_DIRECTION.CENTER:		eNewAni = enANGLER_ANI.FISHING_B_CENTER;					break;
				case enANGLER_FISHING_DIRECTION.RIGHT:		eNewAni = enANGLER_ANI.FISHING_B_RIGHT;						break;
				case enANGLER_FISHING_DIRECTION.LEFT:		eNewAni = enANGLER_ANI.FISHING_B_LEFT;						break;
			}
		} else {
			switch( fishingDirection ) {
				case enANGLER_FISHING_DIRECTION.CENTER:		eNewAni = enANGLER_ANI.FISHING_CENTER;						break;
				case enANGLER_FISHING_DIRECTION.RIGHT:		eNewAni = enANGLER_ANI.FISHING_RIGHT;						break;
				case enANGLER_FISHING_DIRECTION.LEFT:		eNewAni = enANGLER_ANI.FISHING_LEFT;						break;
			}
		}

		if(SmartFish.shared.stamina == 0 && SmartFish.shared.knockOutCount > 1){//단시간에 2번이상 knockout시 릴감기를 고속으로 바꿔준다.
			eNewAni = enANGLER_ANI.FISHING_FAST_REELING;
		}
		
		if( MultiplayData.shared.MultiplayActive && SmartFish.shared.multiItem != enMULTI_ITEM.NONE )
		{
			eNewAni = enANGLER_ANI.FISHING_FAST_REELING;
		}
		
		
		// Setting the animation only when its index changes keeps repeated per-frame calls from
		// restarting the loop.
		if( proAngler.GetAnimationPlay().CurrAniIdx != (int)eNewAni ) {
			proAngler.SetAnimation( eNewAni );
			proAngler.GetAnimationPlay().bEndAnimation = false;
			proAngler.GetAnimationPlay().SetMaxLoopCnt( 0 );
		}
	}
	
	public void SetFishingForward( enANGLER_FISHING_FORWARD fishingForward_ )
	{
		// Input is dropped while the angler's animationLightingPlay object is active.
		if(ProAngler.shared.animationLightingPlay.gameObject.activeSelf) {
			return;
		}
		
		// When confused in simulation mode, FORWARD becomes BACK and every other value, NONE
		// included, becomes FORWARD.
		if( StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION && proAngler.IsConfuse() ) {
			//
			if( fishingForward_ == enANGLER_FISHING_FORWARD.FORWARD ) {
				fishingForward_ = enANGLER_FISHING_FORWARD.BACK;
			} else {
				fishingForward_ = enANGLER_FISHING_FORWARD.FORWARD;
			}
		}
		//
		SmartFishActionSwim a = SmartFish.shared.actions[ (int)enSMART_FISH_ACTION_STATE.SWIM ] as SmartFishActionSwim;
		if( SmartFish.shared.state == enSMART_FISH_ACTION_STATE.SWIM &&	a.fShakingMovingRemainTime > 0 ) {
			fRodControlBadIgnoreTime = 1;
		}

		if(SmartFish.shared.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE &&
		   SmartFish.shared.state != enSMART_FISH_ACTION_STATE.GROGGY){
			if( SmartFish.shared.state != enSMART_FISH_ACTION_STATE.SWIM ||	a.fShakingMovingRemainTime <= 0 ) {
				if( fishingForward_ != enANGLER_FISHING_FORWARD.NONE && fRodControlBadIgnoreTime <= 0
				   && StageManager.shared.bTutorialMode == false) {
					//
					fRodControlBadIgnoreTime = 3;
					ProAngler.shared.ControlFailed();
					float fControlFailedPenalty = FishDifficultInfo.shared.GetSwimReactionFailed( SmartFish.shared.GetDifficultRampage() );
					WellMadeFishingGut.shared.AddTension( fControlFailedPenalty );
					
				}
			}						
		}
			
		// The input is stored and animated even when it was penalized.
		this.fishingForward	= fishingForward_;
		SetFishingAnimation();
	}
	
	public void SetFishingDirection( enANGLER_FISHING_DIRECTION fishingDirection_ )
	{
		if(ProAngler.shared.animationLightingPlay.gameObject.activeSelf) {
			return;
		}
		
		
		// A direct set clears the debounce, so AddAccelerometer starts fresh from this direction.
		fDirectionTryingTime	= 0;
		fishingTryingDirection 	= fishingDirection_;
		
		//
		this.fishingDirection	= fishingDirection_;
		// Confusion and left-hand play each negate the enum's integer value, so when both apply
		// they cancel out.
		if( proAngler.IsConfuse() ) {
			this.fishingDirection = (enANGLER_FISHING_DIRECTION)( (int)( this.fishingDirection ) * -1 );
		}
		
		if( StageManager.shared.bRightHand == false ) {
			this.fishingDirection = (enANGLER_FISHING_DIRECTION)( (int)( this.fishingDirection ) * -1 );
		}
		
		SetFishingAnimation();
	}
	
	public void SetbReeling( bool bReeling_ )
	{
		if( bReeling_ ) fReelingEndTime = 0.5f;
		this.bReeling		= bReeling_;
		SetFishingAnimation();
	}
		
	public override void StateOn(enANGLER_ACTION_STATE prevState)
	{
		// In multiplay, an active ATTACK_SYTATIA item time starts a steal. In single play outside
		// tutorials, three or more consecutive successes give a 50% chance of a steal; when it
		// happens, the counter is reset and saved.
		if( MultiplayData.shared.MultiplayActive ) {
			//
			if( StageMultiItem.shared.isHasItemTime( enMULTI_ITEM.ATTACK_SYTATIA ) ) {
				StageSytatiaSteal.Create();
			}
		} else {
			//
			if( StageManager.shared.bTutorialMode == false ) {
				if( UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCountBySytatia >= 3 && Random.Range(0,100) < 50 ) {
					//
					UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCountBySytatia = 0;
					//
					StageSytatiaSteal.Create();
					//
					UserStagePlayingData.shared.SaveToLocal();
				}
			}
		}
		// Per-fight counters start from zero so no combo or control counts carry over from the
		// previous fish.
		fStaminaFishingTime = 0;
		
		proAngler.bNeedCheckComboRampage		= false;
		proAngler.comboCount		= 0;
		proAngler.controlCount	= 0;
		proAngler.shakeControlCount = 0;
		//
		proAngler.currentFish_badCount = 0;
		
		// Each fight starts centered, neutral and not reeling.
		fishingDirection = enANGLER_FISHING_DIRECTION.CENTER;
		fishingForward = enANGLER_FISHING_FORWARD.NONE;
		bReeling = false;
		SetFishingAnimation();		
		
		if( GUIFishingFeverTime.shared != null ) {
			GUIFishingFeverTime.shared.MoveToLeft();
		}
		GUIFishingGaugeBase.Show_Tension();
		if(GUIFishingRodControl.shared != null) {
			GUIFishingRodControl.shared.Show();
		}
		if(GUIFishingStickControl.shared != null) {
			GUIFishingStickControl.shared.Show();
		}
		if( GUIFishingReel.shared != null ) {
			GUIFishingReel.shared.Show();
		}
		// The fish takes its table, grade, length, weight and treasure type from what bit the
		// float.
		SmartFish.shared.Hooking_Awakeup( FishingFloatAni.shared.tableBiteFish, FishingFloatAni.shared.gradeFish, FishingFloatAni.shared.fFishLength, FishingFloatAni.shared.fFishWeight, FishingFloatAni.shared.treasureBoxType );
		
		if(FishingSilhouetteAni.shared != null) {
			FishingSilhouetteAni.shared.Show();
		}
		
		// The big-fight music plays for big grades and for the same two UIIDs that also schedule
		// BossFishNotice below.
		if( (FishGrade.isBigFish(FishingFloatAni.shared.gradeFish) == true) || SmartFish.table.UIID == 201010430 || SmartFish.table.UIID == 201010440 ) {
			BGMScript.shared.audio.clip = clipBGM_big;
		} else {
			BGMScript.shared.audio.clip = clipBGM_small;
		}
		BGMScript.shared.audio.Play();
		
		//
		StageVibrate.shared.VibrateScratch( 2 );
		
		if( (SmartFish.table.UIID == 201010430 || SmartFish.table.UIID == 201010440) 
		) {
			proAngler.Invoke( "BossFishNotice", 0.1f );
		}
		
		//
		if( StageManager.shared.bTutorialMode == false ) {
			//
			if( FishGrade.isBigFish(SmartFish.shared.grade) == true ) {
				ProAssistant.Speech( 407310140 );
			} else {
				ProAssistant.HideSpeech();
			}
		}
		//
		if( MultiplayData.shared.MultiplayActive ) {
			//
			GUIStageMultiUser guiMultiUser = GUIStageMultiUserInfo.shared.GetGUIMultiUser( MultiplayData.shared.GetMyUser().serverUserInfo.Nickname );
			if( guiMultiUser != null ) {
				guiMultiUser.SetIndicator( enMULTI_USER_INDICATOR.FISHING );
			}
		}

		//
		if( SmartFish.shared.multiItem == enMULTI_ITEM.NONE && SmartFish.shared.grade == enFISH_GRADE.MONSTER ) {
			EffectSpecial.shared.ShowBurning();
		}
	}
		
	public override void StateOff(enANGLER_ACTION_STATE newState)
	{
		//
		EffectBonusFishGroup.shared.HideAllFishGroup();
		//
		StageManager.shared.SetfAlertTime( 0, false );
		//
		if( GUIFishingFont.shared != null ) {
			GUIFishingFont.shared.aniFontShaking.gameObject.SetActive( false );
		}
		//
		if( GUIStageLightTutorial.shared != null ) {
			//
			if( StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE ) {
				GUIStageLightTutorial.shared.OffTutorial_ReelingArcade();
			} else {	
				GUIStageLightTutorial.shared.OffTutorial_ReelingSimulation();
			}
		}
		if( GUIStageShakingTutorial.shared != null ) {
			//
			GUIStageShakingTutorial.shared.OffTutorial();
		}
		
		// The maximum combo count for this fight is reset when leaving the state.
		UserStagePlayingData.shared.GetPlayingData().comboMaxCount = 0;
		
	}	
	
}
