/*
 * Runs a hooked fish's swim state on each fixed step. It sets the swim speed, then scores whether
 * the angler's pull direction opposes the fish, either as a one-off reaction window or as
 * continuous stable/unstable tension and points. It moves the fish and turns it when blocked, and
 * decides the next behaviour: rampage, head shake, shaking swim or groggy. FixedUpdate reads and
 * writes shared singletons for the reel, angler, line, stage and GUI. StateOn resets the per-entry
 * fields and rolls a direction and speed; StateOff tears down shaking and tutorial effects and
 * ends warm-up.
 */
using System;

using UnityEngine;

public class SmartFishActionSwim : SmartFishActionBase
{
    /// <summary>
    /// Passed through to smartFish.Swim both in FixedUpdate and in the movement lookahead; nothing
    /// in this class sets it.
    /// </summary>
    public bool bOnceIgnore;

    /// <summary>
    /// Stays NONE until the reaction window is judged; once SUCCESS or FAILED, no further window
    /// judging happens until StateOn or a successful turn-around resets it.
    /// </summary>
    public enSMART_FISH_ANGLER_REACTION nAnglerReaction;
    /// <summary>
    /// Copy of smartFish.fActionPlayingTime taken each step while the reel is not released, and
    /// written back while it is released.
    /// </summary>
    public float fPrevActionPlayingTime;
    public bool bHeadShakeMoving;
    public bool bRampage;

    /// <summary>
    /// Set when the angler held CENTER inside the reaction window; afterwards any non-center
    /// direction that does not oppose the fish counts as failure.
    /// </summary>
    public bool bAnglerDirectionCenter;
    /// <summary>
    /// Remaining rampage run, reduced by 1 per fixed step rather than by elapsed time.
    /// </summary>
    public float fRampageAwayLength;
    public float fRampageTime;

    /// <summary>
    /// Incremented on each successful turn-around and reset in StateOn.
    /// </summary>
    public int reSwimCount;
    /// <summary>
    /// Result of the movement lookahead. When false, reaction-window judging is replaced by
    /// continuous tension scoring, stamina recovers and the fish drifts back.
    /// </summary>
    public bool bCanMoveSwimReactionTime;

    /// <summary>
    /// Seconds spent in a row with the angler not opposing the fish; reset to 0 whenever the angler
    /// opposes.
    /// </summary>
    public float fUnstableTime = 0.0f;

	public float fShakingMovingTime = 0.0f;
	/// <summary>
	/// Any positive value means a shaking-swim episode is running; it counts down in FixedUpdate.
	/// </summary>
	public float fShakingMovingRemainTime = 0.0f;

	/// <summary>
	/// True until the first StateOff. During warm-up speed eases toward 100, no reaction is judged,
	/// and StateOn keeps the current direction.
	/// </summary>
	public bool bWarmingUp = true;


	/// <summary>
	/// Forward direction the angler must match while shaking swim runs; rolled 50/50 when an
	/// episode starts.
	/// </summary>
	public enSMART_FISH_SHAKE shakeMovingDir = enSMART_FISH_SHAKE.UP;
	/// <summary>
	/// Allows at most one shaking-swim episode per entry into this state; cleared in StateOn.
	/// </summary>
	public bool                bShakingMoving_Occur = false;

	/// <summary>
	/// Base speed for the current leg, rolled by ResetSpeed.
	/// </summary>
	float fSetSpeed;

    SmartFish_BehaviourDecision behaviourDecision = new SmartFish_BehaviourDecision();

    bool bControlGood;

    public SmartFishActionSwim(SmartFish smartFish_)
        : base(smartFish_)
    {
    }

    public override enSMART_FISH_ACTION_STATE GetState()
    {
        return enSMART_FISH_ACTION_STATE.SWIM;
    }

    public override void FixedUpdate()
    {
        // Selects the fast-swim silhouette near the end of the step.
        bool bFastSwim = false;

        if (GUIStageLightTutorial.shared != null)
        {
            GUIStageLightTutorial.shared.ShowTutorial_FishMove(this.smartFish.direction, enSMART_FISH_SHAKE.NONE);
        }


        float fMoveSpeed;
        // The modifiers multiply. Example: fSetSpeed 100 while reeling against the fish gives 100
        // * 1.4 * 0.6 = 84, and an active shaking episode doubles that to 168.
        fMoveSpeed = fSetSpeed;

        if (GUIFishingReel.shared.bReeling == true)
        {
            fMoveSpeed *= 1.4f;
        }

        AnglerActionFishing animAction = ProAngler.shared.actions[(int)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;

        // Directions are compared as ints, so "opposing" means the angler's fishing direction
        // equals the fish direction negated.
        if ((int)animAction.fishingDirection == (int)smartFish.direction * -1)
        {
            fMoveSpeed *= 0.6f;
            bFastSwim = true;
        }

		if( fShakingMovingRemainTime > 0.0f )
		{
			fMoveSpeed *= 2.0f;

			StageManager.shared.SetShakingWaveEffect(0.1f);
		}

        if (this.bWarmingUp == true)
        {
            // Lerp by 0.1 closes a tenth of the gap each step. The 0.5 below halves it: from 60
            // toward 84 gives 72.
            smartFish.fSwimSpeed = Mathf.Lerp(smartFish.fSwimSpeed, 100.0f, 0.1f);
            bFastSwim = false;
        }
        else
        {
            smartFish.fSwimSpeed = Mathf.Lerp(smartFish.fSwimSpeed, fMoveSpeed, 0.5f);

            // The one-off window is judged only while the fish can keep moving, no result is set
            // yet, and the fish is not being dragged after a head shake.
            if (this.bCanMoveSwimReactionTime == true && this.nAnglerReaction == enSMART_FISH_ANGLER_REACTION.NONE && this.bHeadShakeMoving == false)
            {
                // Uses the previous step's playing time, so a result is only decided while the
                // window was still open at the last step.
                if (this.fPrevActionPlayingTime < FishDifficultInfo.shared.GetSwimReactionTime(smartFish.GetDifficultRampage()))
                {
                    if ((int)animAction.fishingDirection == (int)smartFish.direction * -1)
                    {
                        // Opposing the fish inside the window is a success: tension is adjusted by
                        // the success amount and the angler is told of control success.
                        nAnglerReaction = enSMART_FISH_ANGLER_REACTION.SUCCESS;

                        WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetSwimReactionSuccess(smartFish.GetDifficultRampage()));

                        ProAngler.shared.ControlSuccess(false, false);
                    }
                    else if (smartFish.fActionPlayingTime >= FishDifficultInfo.shared.GetSwimReactionTime(smartFish.GetDifficultRampage()) || (animAction.fishingDirection != enANGLER_FISHING_DIRECTION.CENTER && (this.bAnglerDirectionCenter == true || this.fPrevActionPlayingTime >= FishDifficultInfo.shared.GetSwimReactionTime(smartFish.GetDifficultRampage()))))
                    {
                        // Failure when the window has elapsed, or when the angler leans non-center
                        // after having held center or after the window.
                        nAnglerReaction = enSMART_FISH_ANGLER_REACTION.FAILED;
                        ProAngler.shared.ControlFailed();
                        WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetSwimReactionFailed(smartFish.GetDifficultRampage()));

                    }
                    else if (animAction.fishingDirection == enANGLER_FISHING_DIRECTION.CENTER)
                    {
                        this.bAnglerDirectionCenter = true;
                    }
                }
            }
			else
			{
				// Continuous scoring. Opposing counts as stable, and during shaking the angler's
				// forward direction must also match shakeMovingDir.
				if ((int)animAction.fishingDirection == (int)smartFish.direction * -1 && ( fShakingMovingRemainTime <= 0.0f || (int)animAction.fishingForward == (int)shakeMovingDir )  )
				{
					if( this.bHeadShakeMoving == true )
					{
						//쇼크해서 끌려가는건 항상 안정
						WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetShakeReactionStable(smartFish.GetDifficultRampage()) * Time.deltaTime);
					}
					else
					{	
						if(fShakingMovingRemainTime > 0.0f)
						{
							EffectSpecial.shared.ShowConverging(0.2f);
						}

						// During shaking, active reeling (touch idle under 0.05 s) uses the
						// separate shaking-reeling stable rate.
						if ( fShakingMovingRemainTime > 0.0f && GUIFishingReel.shared.GetbReeling() == true 
							&& GUIFishingReel.shared.GetfTouchIdleTime() < 0.05f)
						{
							//흔들림동안 + 감기는 속도 보다 빠르게 끌려가는 경우 
							WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetShakingSwimReelingStable(smartFish.GetDifficultRampage()) * Time.deltaTime);
						}
						else
						{
							//일반 
							WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetSwimReactionStable(smartFish.GetDifficultRampage()) * Time.deltaTime);
						}

						

						if(GUIStageSinglePoint.shared != null)
						{
							// Scaled by deltaTime / 0.1, so the bonus is per 0.1 s: a 0.02 s step
							// adds 0.2 of it.
							GUIStageSinglePoint.shared.AddSinglePoint((PlaySinglePointInfo.shared.swimControl_Bonus) * (Time.deltaTime / 0.1f), true);
						}
					}

					fUnstableTime = 0.0f;
				}
				else
				{
					float fPrevUnstableTime = fUnstableTime;
					
					fUnstableTime += Time.deltaTime;
					
					// Detects crossing a whole second. Example: from 0.98 to 1.00, ceil(0.98) = 1
					// and the mark is crossed. From exactly 0, ceil gives 0 and nothing fires.
					int nPrevFillSecond = (int)(Mathf.CeilToInt(fPrevUnstableTime) );
					
					if ( fPrevUnstableTime < nPrevFillSecond && fUnstableTime >= nPrevFillSecond )
					{
						GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.UNSTABLE_BAD, false);
						
						// Control failure is reported only on crossing the 2-second mark; the font
						// shows at every whole second.
						if( nPrevFillSecond == 2 )
						{
							ProAngler.shared.ControlFailed(false);
						}
					}
					
					float add_temp = 0.0f;
					
					
					if (this.bHeadShakeMoving == true)
					{
						add_temp = FishDifficultInfo.shared.GetShakeReactionUnstable(smartFish.GetDifficultRampage()) * Time.deltaTime;
					}
					else
					{
						add_temp = FishDifficultInfo.shared.GetSwimReactionUnstable(smartFish.GetDifficultRampage()) * Time.deltaTime;
					}
					
					if( fShakingMovingRemainTime > 0.0f )
					{
						// During shaking the unstable tension is scaled by a difficulty ratio, and
						// the converging effect shown while stable is hidden.
						add_temp *= FishDifficultInfo.shared.shakingSwim_UnstableAddTensionRatio;
						
						EffectSpecial.shared.HideConverging();
					}
					
					WellMadeFishingGut.shared.AddTension(add_temp);
					
				}
			}
        }

        // A false result means the fish is blocked. It reverses, rerolls speed, and checks whether
        // it can move for the window plus 0.5 s.
        if (smartFish.Swim(Time.deltaTime, smartFish.fSwimSpeed, this.bOnceIgnore) == false)
        {
            // Negates SmartFish.shared's direction and assigns it to smartFish.
            smartFish.direction = (enSMART_FISH_DIRECTION)((int)SmartFish.shared.direction * -1);
            this.bCanMoveSwimReactionTime = this.CanMoveDuringSwimReactionTime();

            this.ResetSpeed();

            // If the turned direction is free for neither the full lookahead nor 0.3 s, it turns
            // back and tries down, then sideways opposite its direction; those results are not
            // checked.
            if (this.bCanMoveSwimReactionTime == false && this.CanMoveDuringSwimReactionTime(0.3f) == false)
            {
                this.ResetSpeed();

                smartFish.direction = (enSMART_FISH_DIRECTION)((int)SmartFish.shared.direction * -1);

                this.bCanMoveSwimReactionTime = this.CanMoveDuringSwimReactionTime();

                if (smartFish.SwimToDown(Time.deltaTime, smartFish.fSwimSpeed) == false)
                {
                    if (smartFish.direction == enSMART_FISH_DIRECTION.RIGHT)
                    {
                        if (smartFish.SwimToLeft(Time.deltaTime, smartFish.fSwimSpeed) == false)
                        {

                        }
                    }
                    else
                    {
                        if (smartFish.SwimToRight(Time.deltaTime, smartFish.fSwimSpeed) == false)
                        {
                        }
                    }
                }
            }
            else
            {
                // A usable turn starts a new leg: reaction state, timers and the behaviour
                // decision are reset so the window is judged again.
                this.bAnglerDirectionCenter = false;

                this.reSwimCount++;
                this.bHeadShakeMoving = false;
                this.fPrevActionPlayingTime = 0.0f;
                smartFish.fActionPlayingTime = 0.0f;
                nAnglerReaction = enSMART_FISH_ANGLER_REACTION.NONE;
				fUnstableTime = 0.0f;

                this.behaviourDecision.Init(smartFish);
            }
        }
        
        if (bRampage == true)
        {
            // fRampageTime is decremented here but nothing in this class reads it.
            fRampageTime -= Time.deltaTime;

            float fSpeed = 1.0f;

            // Ends on the step after the away length reaches 0: state cleared, reel stop time
            // zeroed and the fish-state display hidden. Example: a length of 30 lasts about 30
            // steps.
            if (fRampageAwayLength <= 0.0f)
            {
                fRampageAwayLength = 0.0f;
                fRampageTime = 0.0f;
                bRampage = false;

                GUIFishingReel.shared.SetfReelingStopTime(0.0f);

                if (GUIFishingTension.shared != null)
                {
                    GUIFishingTension.shared.HideFishState();
                }
            }
            else
            {
                // The fish only runs back when the lookahead found room.
                if (bCanMoveSwimReactionTime)
                {
                    smartFish.SwimToBack(fSpeed);
                }
            }
            

            fRampageAwayLength -= fSpeed;



            if ( fRampageAwayLength > 0.0f )
            {
                // Stamina drains at rampageReduce_StaminaBySec percent of max per second while
                // running, and half that once the length is used up.
                smartFish.AddStamina(-smartFish.GetfMaxStamina() * (FishDifficultInfo.shared.rampageReduce_StaminaBySec / 100.0f) * Time.deltaTime);
            }
            else
            {
                smartFish.AddStamina(-smartFish.GetfMaxStamina() * (FishDifficultInfo.shared.rampageReduce_StaminaBySec / 200.0f) * Time.deltaTime);
            }

            if (smartFish.stamina == 0.0f)
            {
                // Empty stamina zeroes the length so the rampage ends next step.
                fRampageAwayLength = 0.0f;
            }
        }

        if (bCanMoveSwimReactionTime == false)
        {
            // When the fish cannot move it regains districtOutAdd_StaminaBySec percent of max
            // stamina per second and drifts back by 0.2.
            smartFish.AddStamina((smartFish.GetfMaxStamina() * FishDifficultInfo.shared.districtOutAdd_StaminaBySec / 100.0f) * Time.deltaTime);

            FishingStaminaSpr.shared.ShowRecoverEffect();
        }
        else
        {
            FishingStaminaSpr.shared.HideRecoverEffect();
        }

        if (bCanMoveSwimReactionTime == false)
        {
            smartFish.SwimToBack((-0.2f));
        }
        else
        {
            FishingStaminaSpr.shared.HideRecoverEffect();
        }
        
        if (smartFish.state == enSMART_FISH_ACTION_STATE.GROGGY)
        {
            // A fish that went groggy skips focus, behaviour and silhouette handling for this
            // step.
            return;
        }

		if( fShakingMovingRemainTime > 0.0f )
		{
			FocusRect_ShakingMoving();
		}
		else
		{
			smartFish.ControlFocusRect();
		}

        bool bEventHeadShake = false;
        enSMART_FISH_BEHAVIOUR behaviourState = enSMART_FISH_BEHAVIOUR.NONE;

		if( fShakingMovingRemainTime > 0.0f )
		{
			fShakingMovingTime += Time.deltaTime;
			float fPrev = fShakingMovingRemainTime;
			fShakingMovingRemainTime -= Time.deltaTime;
			
			// In multiplayer a fish group is shown each time the remaining time crosses a multiple
			// of 2 s while stable. Example: 4.01 to 3.99 gives int 2 versus 1.
			if( MultiplayData.shared.MultiplayActive == true && (int)(fShakingMovingRemainTime / 2.0f) < (int)(fPrev / 2.0f)
				&& fUnstableTime < 0.1f )
			{
				EffectBonusFishGroup.shared.ShowFishGroup(1, enBONUS_FISH_GROUP_TYPE.RANDOM);
			}

			// Each 0.5 s boundary crossed while stable shows the font and pays a bonus at the fish
			// silhouette's centre.
			if( (int)(fShakingMovingRemainTime / 0.5f) < (int)(fPrev / 0.5f)
				&& fUnstableTime < 0.1f)
			{
				SERect kCurSilRT;
				FishingSilhouetteAni.shared.aniNormalSilhouette.GetBoundaryRectThisOnly(out kCurSilRT);

				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.GOOD_FAST, 0.0f, false);
				if( GUIStageSinglePoint.shared != null )
				{
					// Active reeling (touch idle under 0.2 s) earns the reeling bonus instead of
					// the plain one.
					if ( GUIFishingReel.shared.GetbReeling() == true
						&& GUIFishingReel.shared.GetfTouchIdleTime() < 0.2f )
					{
						GUIStageSinglePoint.shared.CreateBigBonusEffect( PlaySinglePointInfo.shared.shakingReelingControl_Bonus
							, kCurSilRT.center );
					}
					else
					{
						GUIStageSinglePoint.shared.CreateBigBonusEffect( PlaySinglePointInfo.shared.shakingControl_Bonus
							, kCurSilRT.center );
					}
				}
				else
				{
					// Without the single-point GUI and in multiplayer, the angler gets experience
					// instead: 0.1 when reeling, 0.2 otherwise.
					if(MultiplayData.shared.MultiplayActive == true)
					{
						if ( GUIFishingReel.shared.GetbReeling() == true
						    && GUIFishingReel.shared.GetfTouchIdleTime() < 0.2f )
						{
							ProAngler.shared.AddGood( StageManager.shared.GetfExpValueBy100Per(0.1f), true );
						}
						else
						{
							ProAngler.shared.AddGood( StageManager.shared.GetfExpValueBy100Per(0.2f), true );
						}
					}
				}

			}

			bool isFirst = false;
			
			//첫요청 튜토리얼 인지 판단
			if( (int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE )
			{
				// A shaking success count of zero for the current play mode marks this as the
				// first, tutorial shaking.
				isFirst = UserProfileInfo.shared.iShakingSuccess_Aracde_Count == 0;
			}
			else
			{
				isFirst = UserProfileInfo.shared.iShakingSuccess_Simulation_Count == 0;
			}

			// After 0.5 s of the first episode outside multiplayer, both counters are bumped so
			// this fires once. Progress is saved, an explanation is shown with ShakingToturialEnd
			// as its callback, and vibration stops while the stage is paused.
			if( fShakingMovingTime >= 0.5f && isFirst == true 
				&& MultiplayData.shared.MultiplayActive == false )
			{
				UserProfileInfo.shared.iShakingSuccess_Aracde_Count ++;
				UserProfileInfo.shared.iShakingSuccess_Simulation_Count ++;
				UserProfileInfo.shared.SaveToLocal();
				
				GUIGlobalSytatiaExplain.CreateExplain(402030090u, ShakingToturialEnd);
				
				StageVibrate.shared.VibrateCancel();			
				
				BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
			}

			if( fShakingMovingRemainTime <= 0.0f )
			{
				// When shaking ends, both head-shake timers restart at 2 s.
				GUIFishingFont.shared.aniFontShaking.gameObject.SetActive(false);

	            SmartFish.shared.fHighTensionHeadShakeRemainTime = 2.0f;
                SmartFish.shared.fStableTensionHeadShakeRemainTime = 2.0f;

				if( GUIStageShakingTutorial.shared != null )
				{
					GUIStageShakingTutorial.shared.OffTutorial();
				}

				//튜토리얼때 튜토리얼 카운트 증가(깜빡임 효과 끄기 용도)
				if( fUnstableTime < 0.1f )
				{
					// The success counter for the mode is bumped only if the episode ended stable.
					if( (int)StageManager.shared.playMode == (int)enSTAGE_PLAY_MODE.ARCADE )
					{
						UserProfileInfo.shared.iShakingSuccess_Aracde_Count ++;
					}
					else
					{
						UserProfileInfo.shared.iShakingSuccess_Simulation_Count ++;
					}
					
					UserProfileInfo.shared.SaveToLocal();
				}
			}

		}
		else
		{
		    // Lure distance in feet, compared with the implicit rampage area below.
		    float routeLength = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);

		    // Priority: an active rampage or warm-up uses the normal decision, then implicit
		    // rampage near the lure, then a combo rampage, then the decision.
		    if (bRampage)
		    {
		        behaviourState = behaviourDecision.FixedUpdate(enSMART_FISH_BEHAVIOUR.NONE);
		    }
		    else if (this.bWarmingUp == true)
		    {
		        behaviourState = behaviourDecision.FixedUpdate(enSMART_FISH_BEHAVIOUR.NONE);
		    }
		    else if (!smartFish.IsLowStamina() && routeLength < FishDifficultInfo.shared.implicitRampageArea)
		    {
		        behaviourState = enSMART_FISH_BEHAVIOUR.RAMPAGE;
		    }
		    else if (ProAngler.shared.bNeedCheckComboRampage)
		    {
		        // A combo rampage waits until the stage is not paused; until then behaviourState
		        // stays NONE.
		        if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() == 0)
		        {
		            behaviourState = enSMART_FISH_BEHAVIOUR.RAMPAGE;
		        }
		    }
		    else
		    {
		        behaviourState = behaviourDecision.FixedUpdate(enSMART_FISH_BEHAVIOUR.NONE);
		    }

			// A long touch idle caps both head-shake timers at 1 s so a head shake comes sooner.
			if( GUIFishingReel.shared != null && GUIFishingReel.shared.IsLongTouchIdleTime() == true )
			{
				if( SmartFish.shared.fHighTensionHeadShakeRemainTime > 1.0f )
				{
					SmartFish.shared.fHighTensionHeadShakeRemainTime = 1.0f;
				}

				if( SmartFish.shared.fStableTensionHeadShakeRemainTime > 1.0f )
				{
					SmartFish.shared.fStableTensionHeadShakeRemainTime = 1.0f;
				}
			}

            SmartFish.shared.fHighTensionHeadShakeRemainTime -= Time.deltaTime;
            SmartFish.shared.fStableTensionHeadShakeRemainTime -= Time.deltaTime;

		    // A head shake event needs the reel not released; high tension and stable tension each
		    // use their own timer.
		    if (!GUIFishingReel.shared.GetbReleaseReel())
		    {
		        if (WellMadeFishingGut.shared.IsHighTension())
		        {
		            if (SmartFish.shared.fHighTensionHeadShakeRemainTime <= 0.0f)
		            {
		                bEventHeadShake = true;
		            }
		        }
		        else
		        {
		            if (SmartFish.shared.fStableTensionHeadShakeRemainTime <= 0.0f)
		            {
		                bEventHeadShake = true;
		            }
		        }
		    }
		}

		if( GUIStageSinglePoint.shared != null )
		{
			//런중엔 무시 
			if(bRampage == false && GUIFishingReel.shared.GetfTouchIdleTime() >= 0.5f)
			{
				if( GUIFishingReel.shared.GetfTouchIdleTime() >= 2.0f)
				{
					GUIStageSinglePoint.shared.AddSinglePoint(PlaySinglePointInfo.shared.longNoTouch_Deduct * Time.deltaTime, true);	
				}
				else
				{
					GUIStageSinglePoint.shared.AddSinglePoint(PlaySinglePointInfo.shared.noTouch_Deduct * Time.deltaTime, true);
				}
			}


			// A reeling stop of 2 s or more deducts points per second.
			if(bRampage == false && GUIFishingReel.shared.GetfReelingStopTime() >= 2.0f)
			{
				//릴링무반응은 단순 2초 넘어가면 오류 
				GUIStageSinglePoint.shared.AddSinglePoint(PlaySinglePointInfo.shared.noReeling_Deduct * Time.deltaTime, true);
			}
		}


		
		// A head shake event wins unless rampaging; empty stamina otherwise forces groggy.
		if (bEventHeadShake && !bRampage)
		{
			behaviourState = enSMART_FISH_BEHAVIOUR.HEAD_SHAKE;
		}
		else if (smartFish.stamina == 0.0f)
		{
			behaviourState = enSMART_FISH_BEHAVIOUR.GROGGY;
		}

		if (behaviourState == enSMART_FISH_BEHAVIOUR.HEAD_SHAKE)
		{
			// Becomes a shaking swim instead of a head shake only when world stage is 4 or more,
			// the grade is GIANT or above, the percent roll passes, and no episode has run since
			// entry.
			if (StageManager.shared.tableStage.GetCurrentWorldStage() >= 4 && smartFish.userFishInfo.grade >= enFISH_GRADE.GIANT
				&& UnityEngine.Random.Range(0, 100) < FishDifficultInfo.shared.shakingSwim_EventRatio
				&& bShakingMoving_Occur == false)
			{
				bShakingMoving_Occur = true;
				fShakingMovingTime = 0.0f;
				// Duration is rolled between the difficulty's min and max, and vibration runs for
				// that time.
				fShakingMovingRemainTime = UnityEngine.Random.Range( FishDifficultInfo.shared.shakingSwim_Time.Min, FishDifficultInfo.shared.shakingSwim_Time.Max );

				StageVibrate.shared.VibrateScratch(fShakingMovingRemainTime);
				GUIFishingFont.shared.aniFontShaking.gameObject.SetActive(true);

				if( UnityEngine.Random.Range(0, 100) < 50 )
				{
					shakeMovingDir = enSMART_FISH_SHAKE.UP;
				}
				else
				{
					shakeMovingDir = enSMART_FISH_SHAKE.DOWN;
				}

				if( GUIStageShakingTutorial.shared != null )
				{
					GUIStageShakingTutorial.shared.ShowTutorial(this.smartFish.direction
					                                            , shakeMovingDir);
				}
			}
			else
			{
				smartFish.SetState(enSMART_FISH_ACTION_STATE.HEAD_SHAKE);	
			}
			
		}
		else if (behaviourState == enSMART_FISH_BEHAVIOUR.SWIM)
		{
			smartFish.SetState(enSMART_FISH_ACTION_STATE.SWIM);
		}
		else if (behaviourState == enSMART_FISH_BEHAVIOUR.GROGGY)
		{
			smartFish.SetState(enSMART_FISH_ACTION_STATE.GROGGY);
		}
		else if (behaviourState == enSMART_FISH_BEHAVIOUR.RAMPAGE)
		{
			(smartFish.actions[2] as SmartFishActionSwim).SetRampage();
			// Re-entering SWIM from SWIM keeps any running shaking episode, because StateOn clears
			// it only when coming from another state.
			smartFish.SetState(enSMART_FISH_ACTION_STATE.SWIM);
		}

        // Silhouette priority: shaking, then rampage, then fast swim, then normal.
        if (smartFish.state == enSMART_FISH_ACTION_STATE.SWIM)
        {
			if ( fShakingMovingRemainTime > 0.0f )
			{
				if (FishingSilhouetteAni.shared != null)
				{
					FishingSilhouetteAni.shared.SetShaking( shakeMovingDir );
				}
			}
			else if (bRampage)
            {
                if (FishingSilhouetteAni.shared != null)
                {
                    FishingSilhouetteAni.shared.SetRampage();
                }
            }
            else if (bFastSwim)
            {
                if (FishingSilhouetteAni.shared != null)
                {
                    FishingSilhouetteAni.shared.SetFastSwim();
                }
            }
            else
            {
                if (FishingSilhouetteAni.shared != null)
                {
                    FishingSilhouetteAni.shared.SetNormal();
                }
            }
        }

        // While the reel is released the fish's playing time is restored each step, freezing the
        // reaction clock.
        if (GUIFishingReel.shared.GetbReleaseReel() == true)
        {
            smartFish.fActionPlayingTime = this.fPrevActionPlayingTime;
        }
        else
        {
            this.fPrevActionPlayingTime = smartFish.fActionPlayingTime;
        }


    }


    public override void StateOn(enSMART_FISH_ACTION_STATE prevState)
    {
		// Entry while the angler is MISSING skips all resets.
		if( ProAngler.shared.state == enANGLER_ACTION_STATE.MISSING )
		{
			return;
		}

		if( prevState != enSMART_FISH_ACTION_STATE.SWIM )
		{
			//아예 풀고 다른 처리로 넘어간다.
			this.fShakingMovingRemainTime = 0f;
		}

		bShakingMoving_Occur = false;
        enSMART_FISH_DIRECTION prevDirection = SmartFish.shared.direction;

        this.bAnglerDirectionCenter = false;
        reSwimCount = 0;
        // Coming from a head shake marks the fish as dragged, which switches to head-shake tension
        // rates and disables window judging.
        this.bHeadShakeMoving = (prevState == enSMART_FISH_ACTION_STATE.HEAD_SHAKE);
        this.fPrevActionPlayingTime = 0.0f;
        nAnglerReaction = enSMART_FISH_ANGLER_REACTION.NONE;
        this.fUnstableTime = 0.0f;
        this.behaviourDecision.Init(smartFish);


        if (prevState != enSMART_FISH_ACTION_STATE.HEAD_SHAKE && bWarmingUp == false)
        {
            // The direction is rolled 50/50 unless coming from a head shake or still warming up.
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                SmartFish.shared.direction = enSMART_FISH_DIRECTION.RIGHT;
            }
            else
            {
                SmartFish.shared.direction = enSMART_FISH_DIRECTION.LEFT;
            }
        }

        // If the direction did not change, the leg is marked SUCCESS without tension or a success
        // call, so no window is judged.
        if (prevDirection == SmartFish.shared.direction)
        {
            nAnglerReaction = enSMART_FISH_ANGLER_REACTION.SUCCESS;
        }

        
        
        // Assumes the fish can move until a blocked swim runs the lookahead.
        this.bCanMoveSwimReactionTime = true;

        WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.SWIM);


        ResetSpeed();
    }

    void ResetSpeed()
    {
        float fOver = FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficultRampage()] * 0.2f;

        // Rolls within plus or minus 20% of the difficulty speed: a base of 50 gives 40 to 60.
        fSetSpeed = UnityEngine.Random.Range(FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficultRampage()] - fOver, FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficultRampage()] + fOver);
    }

    public bool CanMoveDuringSwimReactionTime()
    {
        // Looks ahead by the reaction time plus 0.5 s.
        return CanMoveDuringSwimReactionTime(FishDifficultInfo.shared.GetSwimReactionTime(smartFish.GetDifficultRampage()) + 0.5f);
    }

    /// <summary>
    /// Simulates the swim in deltaTime steps and restores the lure position afterwards. Example:
    /// 1.0 s at 0.02 s runs 50 steps. A non-positive time returns true at once.
    /// </summary>
    bool CanMoveDuringSwimReactionTime(float fSimulTime)
    {
        Vector2 vRealLure = WellMadeFishingGut.shared.vLure;

        while (fSimulTime > 0.0f)
        {
            fSimulTime -= Time.deltaTime;

            if (smartFish.Swim(Time.deltaTime, smartFish.fSwimSpeed, this.bOnceIgnore) == false)
            {
                WellMadeFishingGut.shared.vLure = vRealLure;

                return false;
            }
        }

        WellMadeFishingGut.shared.vLure = vRealLure;

        return true;
    }

    public override void StateOff(enSMART_FISH_ACTION_STATE newState)
    {
		// Leaving swim during a shaking episode stops its vibration and font; the shaking tutorial
		// is turned off on every exit.
		if( newState != enSMART_FISH_ACTION_STATE.SWIM 
			&& fShakingMovingRemainTime > 0.0f )
		{
			StageVibrate.shared.VibrateCancel();
			
			GUIFishingFont.shared.aniFontShaking.gameObject.SetActive(false);
		}

		if( newState != enSMART_FISH_ACTION_STATE.SWIM )
		{
			if( GUIStageLightTutorial.shared != null )
			{
				GUIStageLightTutorial.shared.OffTutorial();
			}
		}
		
		if( GUIStageShakingTutorial.shared != null )
		{
			GUIStageShakingTutorial.shared.OffTutorial();
		}

        // Warm-up ends at the first exit from this state.
        this.bWarmingUp = false;
    }

    public void SetRampage()
    {
        // Clears the combo flag so FixedUpdate does not immediately request another rampage.
        ProAngler.shared.bNeedCheckComboRampage = false;

        bRampage = true;
        // The away length is rolled from the difficulty range and is then used up one unit per
        // step in FixedUpdate.
        fRampageAwayLength = FishDifficultInfo.shared.rampageReleaseLength.GetfRandom();

        fRampageTime = FishDifficultInfo.shared.rampageTime;

        GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.RAMPAGE, false);

        if (GUIFishingTension.shared != null)
        {
            GUIFishingTension.shared.ShowFishState_Rampage();
        }

        StageVibrate.shared.VibrateScratch(2.0f);

        smartFish.UnSet_GoodControls_For_StaminaRecover();
    }

    public override void PlayEnd(PlayObjectBase obj)
    {

    }


    public override void EventOccur(AnimationEventBase eventBase)
    {
    }


    public override void FishingGutStateChange(enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState)
    {
    }

    public override void AddAccelerometer(Vector3 vAcc, float fDelta)
    {
    }


	/// <summary>
	/// Tutorial-end callback: resumes vibration for the remaining shaking time and unpauses the
	/// stage paused at its start.
	/// </summary>
	void ShakingToturialEnd()
	{
		StageVibrate.shared.VibrateScratch(fShakingMovingRemainTime);
		
		BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
	}
	
	/// <summary>
	/// Focuses the camera on a rectangle centred on the lure, sized to 70% of the fish focus rect,
	/// shifted to stay inside 960x640 without changing size. Example: lure x 20 with half-width 50
	/// gives -30..70, shifted to 0..100.
	/// </summary>
	void FocusRect_ShakingMoving()
	{
		SERect kFishRT = smartFish.ControlFocusRect();

		Vector2 currLure = WellMadeFishingGut.shared.vLure;

		float fKeepWidth = kFishRT.width / 2.0f * 0.7f;
		float fKeepHeight = kFishRT.height / 2.0f * 0.7f;

		SERect newFishRT = new SERect( currLure.x - fKeepWidth
		                              , currLure.y - fKeepHeight
		                              , currLure.x + fKeepWidth
		                              , currLure.y + fKeepHeight);

		if( newFishRT.top < 0)
		{
			newFishRT.bottom = newFishRT.bottom - newFishRT.top;
			newFishRT.top = 0.0f;
		}

		if( newFishRT.bottom > 640.0f )
		{
			newFishRT.top = newFishRT.top - (newFishRT.bottom - 640.0f);
			newFishRT.bottom = 640.0f;
		}

		if( newFishRT.left < 0)
		{
			newFishRT.right = newFishRT.right - newFishRT.left;
			newFishRT.left = 0.0f;
		}

		if( newFishRT.right > 960.0f )
		{
			newFishRT.left = newFishRT.left - (newFishRT.right - 960.0f);
			newFishRT.right = 960.0f;
		}

		BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( newFishRT, -1000, 0.3f);		
	}
}
