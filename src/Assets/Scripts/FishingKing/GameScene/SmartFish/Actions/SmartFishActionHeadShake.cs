/*
 * Drives a hooked fish's jump, or head shake, and judges how the angler reacts to it. StateOn
 * picks a random side and an up or down shake, and checks that the fish can swim that way for the
 * length of the jump animation. It then puts the jump animation at the lure and points the camera
 * at it. Each FixedUpdate keeps the camera focused and moves the fish, and during the reaction
 * window it marks the angler's input as SUCCESS or FAILED. StateOff applies tension, stamina and
 * control results, and PlayEnd plays the landing splash when the jump ends and picks the next
 * state. nAnglerReaction and continuesJump carry state between these calls.
 */
using UnityEngine;

public class SmartFishActionHeadShake : SmartFishActionBase {
	/// <summary>
	/// Reset to NONE in StateOn, set at most once by FixedUpdate, and settled in StateOff. Once it
	/// is not NONE, FixedUpdate stops checking input.
	/// </summary>
	public enSMART_FISH_ANGLER_REACTION nAnglerReaction = enSMART_FISH_ANGLER_REACTION.NONE;
	
	private float fPrevActionPlayingTime;
	private bool bPerfect;
	/// <summary>
	/// Scales the difficulty swim speed to 66% during the shake, both in FixedUpdate and in the
	/// look-ahead swim in StateOn.
	/// </summary>
	private float fSpeedRate = 0.66f;
	/// <summary>
	/// Counts back-to-back head shakes, and PlayEnd uses it to lower the chance of chaining another
	/// one.
	/// </summary>
	private int continuesJump;
	
	public bool bControlSuccess = false;
	
	public SmartFishActionHeadShake(SmartFish smartFish_) : base(smartFish_)
	{
		
	}
	
	public override enSMART_FISH_ACTION_STATE GetState() {
		return enSMART_FISH_ACTION_STATE.HEAD_SHAKE;
	}
	
	/// <summary>
	/// Builds a rect centred on collision box 100 of the jump animation, mapped back through the
	/// inverse stage matrix, with half-sizes of 70% of the control focus rect. It then slides the
	/// rect into 960x640 without resizing it. For example, centre y 20 and half-height 100 give top
	/// -80 and bottom 120, which shift to 0 and 200.
	/// </summary>
	void FocusRect() {
		SERect focusRect = smartFish.ControlFocusRect();
		Vector2 vCent = BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse.MultiplyVector2(SmartFish.shared.aniJumpFish.getCollisionBoxWithID(100).GetCenter());
		float rectWidth = focusRect.width/2f*0.7f;
		float rectHeight = focusRect.height/2f*0.7f;
		
		SERect temp_rect = new SERect(vCent.x-rectWidth,vCent.y-rectHeight,vCent.x+rectWidth,vCent.y+rectHeight);

		if(temp_rect.top < 0) {
			temp_rect.bottom = temp_rect.bottom - temp_rect.top;
			temp_rect.top = 0;
		}
		if(temp_rect.bottom > 640f) {
			temp_rect.top = temp_rect.top - (temp_rect.bottom - 640f);
			temp_rect.bottom = 640f;
		}
		
		if(temp_rect.left < 0) {
			temp_rect.right = temp_rect.right - temp_rect.left;
			temp_rect.left = 0;
		}
		if(temp_rect.right > 960f) {
			temp_rect.left = temp_rect.left - (temp_rect.right - 960f);
			temp_rect.right = 960f;
		}
		
		BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(temp_rect, -1000, 0.3f);
		
	}
	
	public override void FixedUpdate () {
		FocusRect();
		
		smartFish.Swim(Time.deltaTime, FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficult()] * fSpeedRate);
		// Anchors the jump animation back onto the lure after the fish has swum.
		smartFish.aniJumpFish.SetPosition(WellMadeFishingGut.shared.vLure);
		// Snapshot of the action's playing time, compared with the shake reaction time just below.
		fPrevActionPlayingTime = smartFish.fActionPlayingTime;
		
		AnglerActionFishing fishingAction = ProAngler.shared.actions[(byte)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;
		// Input is judged only while no reaction has been recorded, outside tutorial mode, and
		// inside the difficulty's reaction window.
		if(nAnglerReaction == enSMART_FISH_ANGLER_REACTION.NONE && !StageManager.shared.bTutorialMode && fPrevActionPlayingTime < FishDifficultInfo.shared.GetShakeReactionTime(StageManager.shared.playMode, smartFish.GetDifficult())) {
			// A correct answer pulls against the fish: fishingDirection equals the negated fish
			// direction, and fishingForward matches the shake.
			if((int)fishingAction.fishingDirection == (int)smartFish.direction*-1 && 
			(int)fishingAction.fishingForward == (int)smartFish.fishShake) {
				// During long-touch idle time a correct input is not counted, and the reaction
				// stays NONE, so a later frame can still count it.
				if(!GUIFishingReel.shared.IsLongTouchIdleTime()) {
					bControlSuccess = true;
					// A success within the play mode's perfect time is perfect, and gets the
					// bigger converging effect and bonus.
					if(smartFish.fActionPlayingTime <= FishDifficultInfo.shared.GetShakePerfectTime(StageManager.shared.playMode)) {
						bPerfect = true;
						ProAngler.shared.ControlSuccess(true, true);
						EffectSpecial.shared.ShowConverging(1);
						
						if(GUIStageSinglePoint.shared != null) GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.perfectControl_Bonus, new Vector2(480,400));
					} else {
						bPerfect = false;
						ProAngler.shared.ControlSuccess(true, false);
						EffectSpecial.shared.ShowConverging(0.2f);
						
						if(GUIStageSinglePoint.shared != null) GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.jumpingControl_Bonus, new Vector2(480,400));
					}
					// Both perfect and normal successes add the difficulty's success tension.
					WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetShakeReactionSuccess(smartFish.GetDifficult()));
					nAnglerReaction = enSMART_FISH_ANGLER_REACTION.SUCCESS;
				} else {
					bPerfect = false;
				}

			} else if((int)fishingAction.fishingForward != (int)enSMART_FISH_SHAKE.NONE && (int)fishingAction.fishingDirection != (int)enSMART_FISH_DIRECTION.NONE) {
				bPerfect = false;
				nAnglerReaction = enSMART_FISH_ANGLER_REACTION.FAILED;
			}
		}
	}
	
	public override void StateOn(enSMART_FISH_ACTION_STATE prevState) {
		StageVibrate.shared.VibrateScratch(2);
		
		// The counter grows only when this state is entered from itself, as PlayEnd does when it
		// chains shakes. Any other entry resets it.
		if(prevState == enSMART_FISH_ACTION_STATE.HEAD_SHAKE) {
			continuesJump++;
		} else {
			continuesJump = 0;
		}
		
		smartFish.SetupHeadShakeRemainTime();

		bPerfect = false;
		bControlSuccess = false;
		fPrevActionPlayingTime = 0;
		
		nAnglerReaction = enSMART_FISH_ANGLER_REACTION.NONE;
		
		if(!StageManager.shared.bTutorialMode) {
			if(UnityEngine.Random.Range(0,100) < 50) smartFish.direction = enSMART_FISH_DIRECTION.RIGHT;
			else smartFish.direction = enSMART_FISH_DIRECTION.LEFT;
		
			// The jump animation's length as frames divided by BF2Global.GAME_FRAME, used as the
			// look-ahead swim time.
			float fNotFocusTime = (float)smartFish.aniJumpFish.TotalFrame/(float)BF2Global.GAME_FRAME;
		
			Vector2 vPrevLure = WellMadeFishingGut.shared.vLure;
			// A trial swim tests the chosen side. If it fails, the opposite side is tried, and if
			// both fail the original side comes back. vLure is restored afterwards, so only the
			// direction is kept.
			if(!smartFish.Swim(fNotFocusTime, FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficult()] * fSpeedRate)) {
				smartFish.direction = ((enSMART_FISH_DIRECTION)(-(int)SmartFish.shared.direction));
				if(!smartFish.Swim(fNotFocusTime, FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficult()] * fSpeedRate)) {
					smartFish.direction = ((enSMART_FISH_DIRECTION)(-(int)SmartFish.shared.direction));
				}
			}
			WellMadeFishingGut.shared.vLure = vPrevLure;
		}
		
		// A negative x scale mirrors the jump animation so it faces the fish's direction.
		if(smartFish.direction == enSMART_FISH_DIRECTION.RIGHT) {
			smartFish.aniJumpFish.SetScale(Mathf.Abs(FishingSilhouetteAni.shared.GetScale().x));
		} else {
			smartFish.aniJumpFish.SetScale(-Mathf.Abs(FishingSilhouetteAni.shared.GetScale().x), Mathf.Abs(FishingSilhouetteAni.shared.GetScale().y));
		}

		WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.HEAD_SHAKE);
		smartFish.aniJumpFish.gameObject.SetActive(true);
		smartFish.aniJumpFish.playEndDelegate = smartFish.PlayEndDelegate;
		smartFish.aniJumpFish.bEndAnimation = false;
		smartFish.aniJumpFish.SetMaxLoopCnt(1);
		smartFish.aniJumpFish.SetPosition(WellMadeFishingGut.shared.vLure);
		
		smartFish.ShowWaterSplash(WellMadeFishingGut.shared.vLure);
		
		// In tutorial mode, direction and shake are kept as already set on the fish.
		if(!StageManager.shared.bTutorialMode) {
			if(UnityEngine.Random.Range(0,100) < 50) smartFish.fishShake = enSMART_FISH_SHAKE.UP;
			else smartFish.fishShake = enSMART_FISH_SHAKE.DOWN;
		}
	
		// While the steal stage is STEALING, its own jump animations play, with a 40% chance of
		// the NPC jump sound.
		if(StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING) {
			if(smartFish.fishShake == enSMART_FISH_SHAKE.UP) smartFish.aniJumpFish.SetAnimation((int)enSMART_FISH_JUMP_ANI.SYTATIA_UP);
			else smartFish.aniJumpFish.SetAnimation((int)enSMART_FISH_JUMP_ANI.SYTATIA_DOWN);
			
			if(UnityEngine.Random.Range(0,100) < 40) {
				SESoundManager.shared.PlayClip(enSoundType.NPC, (int)SoundClip_NPC.TOBYSTEAL_GIGAROACH_JUMP);
			}
		} else {
			if(smartFish.fishShake == enSMART_FISH_SHAKE.UP) smartFish.aniJumpFish.SetAnimation((int)enSMART_FISH_JUMP_ANI.UP);
			else smartFish.aniJumpFish.SetAnimation((int)enSMART_FISH_JUMP_ANI.DOWN);
		}

		FishingSilhouetteAni.shared.Hide();
		smartFish.aniJumpSplash.SetScale(smartFish.aniJumpFish.GetScale());
		
		
		FocusRect();
		
		// Each shake drains shakeReduce_Stamina percent of max stamina, for example 10 takes 10%
		// of max. This is skipped during long-touch idle.
		if(!GUIFishingReel.shared.IsLongTouchIdleTime()) smartFish.AddStamina(-smartFish.GetfMaxStamina()*(FishDifficultInfo.shared.shakeReduce_Stamina / 100f));
		if(null != GUIStageLightTutorial.shared)
		{
			GUIStageLightTutorial.shared.ShowTutorial_FishMove(smartFish.direction, smartFish.fishShake);
		}
		if(null != ProAngler.shared)
		{
			GUIStageCustum.shared.aniWaterDrop.gameObject.SetActive(true);
			GUIStageCustum.shared.aniWaterDrop.bEndAnimation = false;
			GUIStageCustum.shared.aniWaterDrop.SetMaxLoopCnt(1);
			// Random.Range with ints excludes the upper bound, so big fish get water-drop
			// animations 0 or 1 and others get 2 to 4.
			if(FishGrade.isBigFish(SmartFish.shared.grade))
				GUIStageCustum.shared.aniWaterDrop.SetAnimation(UnityEngine.Random.Range(0, 2));
			else
				GUIStageCustum.shared.aniWaterDrop.SetAnimation(UnityEngine.Random.Range(2, 5));
		}
	}
	
	public override void StateOff(enSMART_FISH_ACTION_STATE newState) {
		GUIFishingReel.shared.SetfReelingStopTime(0);
		if(!StageManager.shared.bTutorialMode) {
			// With no reaction by the end, matching either the direction or the forward input
			// still earns a good and counts as success.
			if(nAnglerReaction == enSMART_FISH_ANGLER_REACTION.NONE) {
				AnglerActionFishing fishingAction = ProAngler.shared.actions[(byte)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;
				if((int)fishingAction.fishingDirection == (int)smartFish.direction*-1 || (int)fishingAction.fishingForward == (int)smartFish.fishShake) {
					ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.controlAdd_good), true);
					nAnglerReaction = enSMART_FISH_ANGLER_REACTION.SUCCESS;
				}
			}
			
			// A failure, or no matching input at all, adds failure tension and reports a failed
			// control unless the angler is already MISSING.
			if(nAnglerReaction == enSMART_FISH_ANGLER_REACTION.FAILED || nAnglerReaction == enSMART_FISH_ANGLER_REACTION.NONE) {
				WellMadeFishingGut.shared.AddTension(FishDifficultInfo.shared.GetShakeReactionFailed(smartFish.GetDifficult()));
				if(ProAngler.shared.state != enANGLER_ACTION_STATE.MISSING)	{
					ProAngler.shared.ControlFailed();
				}
			} else if(bPerfect) {		// Perfect
				smartFish.AddStamina(-smartFish.GetfMaxStamina()*(FishDifficultInfo.shared.perfectReduce_Stamina / 100f));
			}
		}
		
		// Clears the animation end callbacks so that later playbacks do not call back into this
		// action.
		if(smartFish.aniJumpFish != null) smartFish.aniJumpFish.playEndDelegate = null;
		if(smartFish.aniJumpSplash != null) smartFish.aniJumpSplash.playEndDelegate = null;
		
		// Shows the silhouette and stamina views and returns the line to BITE, unless the angler
		// is MISSING.
		if(ProAngler.shared.state != enANGLER_ACTION_STATE.MISSING) {
			FishingSilhouetteAni.shared.gameObject.SetActive(true);
			FishingStaminaSpr.shared.gameObject.SetActive(true);
			WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.BITE);
		}
		
		if(null != GUIStageLightTutorial.shared)
		{
			GUIStageLightTutorial.shared.OffTutorial();
		}
	}
	
	public override void PlayEnd(PlayObjectBase obj) {
		// Only the end of the jump animation matters here, and it hands off to the landing splash.
		if(obj == smartFish.aniJumpFish) {
			smartFish.aniJumpFish.gameObject.SetActive(false);
			smartFish.aniJumpSplash.SetPosition(WellMadeFishingGut.shared.vLure);
			smartFish.aniJumpSplash.SetAnimation((int)enSMART_FISH_JUMP_ANI.SPLASH_LAND);
			smartFish.aniJumpSplash.bEndAnimation = false;
			smartFish.aniJumpSplash.SetMaxLoopCnt(1);
			smartFish.aniJumpSplash.SetActiavteWithDelay(0.001f);
			
			if(StageManager.shared.bTutorialMode) {
				smartFish.SetState(enSMART_FISH_ACTION_STATE.TUTORIAL_SWIM);
			}else {
				// A big fish chains another shake with a 25 - 5*continuesJump percent chance: 25%
				// after the first shake, then 20, 15 and so on, and 0% once five have been
				// chained.
				if(FishGrade.isBigFish(smartFish.grade) && UnityEngine.Random.Range(0,100) < (25 - continuesJump*5)) {
					smartFish.SetState(enSMART_FISH_ACTION_STATE.HEAD_SHAKE);
				} else {
					smartFish.SetState(enSMART_FISH_ACTION_STATE.SWIM);
				}
			}
		}
	}
	
	/// <summary>
	/// This action ignores animation events, line state changes and accelerometer input.
	/// </summary>
	public override void EventOccur(AnimationEventBase eventBase) { }
	
	public override void FishingGutStateChange (enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState) {}
	
	public override void AddAccelerometer (Vector3 vAcc, float fDelta) { }
}
