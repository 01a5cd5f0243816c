/*
 * Drives an on-screen fishing reel that turns touch drags, or angles generated each frame, into
 * gear and handle rotation and reels the line in through WellMadeFishingGut. Show starts the
 * appear animation, and PlayEndDelegate registers the touch handlers under id 226 when that
 * animation ends. The touch handlers and Update feed angles into Reeling, which rotates the
 * sprites and pulls line. FixedUpdate works the other way: it lets line out and adds tension when
 * the player stops reeling, fades the reel, switches its tension animation and drives the tutorial
 * hints. Hide and OnDestroy unregister input and stop sounds; bReeling and activateFingerId tie
 * the touch path to the per-frame paths.
 */
using UnityEngine;

public class GUIFishingReel : MonoBehaviour
{
	public static GUIFishingReel shared;

	/// <summary>
	/// Grows by the frame time in each FixedUpdate and goes back to 0 whenever reeling has moved
	/// the line by a foot; other code reads and sets it through the accessors.
	/// </summary>
	private float fReelingStopTime;

	/// <summary>
	/// Starts at minus reelingActiveTime and counts up in FixedUpdate while bReeling is set. Once
	/// it passes 0 the line slips out, and it is pushed back to minus reelingActiveTime each time a
	/// foot of line is reeled.
	/// </summary>
	private float fReelingIdleTime;

	/// <summary>
	/// Countdown before the reeling click sound is stopped; Reeling sets it to 0 after a full foot
	/// of line and to 0.05 otherwise.
	/// </summary>
	private float fMinimumReelingPlayTime = 0.2f;

	private AnimationPlay aniReel;

	private float fGearAngle;

	private float fHandleAngle;

	/// <summary>
	/// Show sets it to 9999 and it only grows from there, so the reel fades toward half alpha
	/// whenever it is not being actively reeled.
	/// </summary>
	private float fIdleTime;

	private float fTouchTime;

	private float fTouchIdleTime;

	/// <summary>
	/// Sum of the reel-in cycles applied since the last FixedUpdate, which clears it at the start
	/// of every fixed step.
	/// </summary>
	private float fCurrentReelingRate;

	private float fReleaseTime;

	private AnimationPlay aniGear;

	private AnimationPlay aniHandle;

	private enFISHING_REEL_STATE state;

	public bool bReeling;

	/// <summary>
	/// Vector2.zero means there is no previous sample, so the next drag sample produces no cycle.
	/// </summary>
	private Vector2 vPrevReelDir = Vector2.zero;

	/// <summary>
	/// Net change in lure distance since the last reset; once its size reaches one foot in either
	/// direction, Reeling resets the idle timers.
	/// </summary>
	private float fReleaseLengthVariation;

	/// <summary>
	/// Feet per reel cycle passed to ReelingWithCycle; it also divides the automatic angles
	/// computed in Update.
	/// </summary>
	private float fDefaultCycleToFeet = 3f;

	/// <summary>
	/// Half widths of collision boxes 101 and 100, used by isTouchReel as the inner and outer
	/// radius of the ring a first touch must land on.
	/// </summary>
	private float fInnerWidth;

	private float fOuterWidth;

	private SERect boundaryRect;

	private Vector2 vPrevTouchPosition;

	private bool bReleaseReel;

	private bool bReelingEnable = true;

	/// <summary>
	/// Goes more negative as the player reels in; FixedUpdate hides the tutorial at -3 in arcade
	/// mode or -2 otherwise, and resets it to 0 whenever the tutorial is shown.
	/// </summary>
	private float fReelingCycleForTutorialOff;

	private string defaultReelPath = BF2FilePath.HUD + "UI_REEL.ANI";

	/// <summary>
	/// Id of the finger that owns the reel, or -1 when no finger owns it; touches from other
	/// fingers are ignored while it is set.
	/// </summary>
	private int activateFingerId = -1;

	private void Awake()
	{
		shared = this;
		aniReel = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, defaultReelPath, 0);
		aniReel.gameObject.SetActive(false);
		aniReel.bEndAnimation = true;
		aniReel.playEndDelegate = PlayEndDelegate;
		aniGear = AnimationPlay.CreateAnimationPlay(aniReel, defaultReelPath, 2);
		aniHandle = AnimationPlay.CreateAnimationPlay(aniReel, defaultReelPath, 3);
		fInnerWidth = aniHandle.getCollisionBoxWithID(101).GetBoundaryRect().width / 2f;
		fOuterWidth = aniHandle.getCollisionBoxWithID(100).GetBoundaryRect().width / 2f;
		// Disabled until Show, so Update and FixedUpdate do not run while the reel is unused.
		base.enabled = false;
	}

	public void SetbReelingEnable(bool bEnable)
	{
		bReeling = false;
		bReelingEnable = bEnable;
		SoundOff();
	}

	private void Reeling(Vector2 vPosition)
	{
		Reeling(vPosition, 0f);
	}

	/// <summary>
	/// An fAutoReelingAngle of 0 means manual mode, where the angle comes from the touch position
	/// around the handle centre. Any other value is applied as the rotation step directly.
	/// </summary>
	private void Reeling(Vector2 vPosition, float fAutoReelingAngle)
	{
		float feetLengthFromLB = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);
		float fDeltaAngle = 0f;
		float fPrevAngle = 0f;
		float fCurrAngle = 0f;
		float fCycle = 0f;
		Vector2 vReelDir = Vector2.zero;
		if (fAutoReelingAngle == 0f)
		{
			Vector2 center = aniHandle.getCollisionBoxWithID(100).GetBoundaryRect().center;
			vReelDir = (vPosition - center).normalized;
			// Touches within 10 units of the centre give an unstable direction and are dropped
			// before any state changes.
			if ((vPosition - center).magnitude < 10f)
			{
				return;
			}
			fPrevAngle = BF2Math.GetAngle(vPrevReelDir);
			fCurrAngle = BF2Math.GetAngle(vReelDir);
			// Unwraps the 0/360 seam, so a step from 10 to 350 degrees becomes 370 to 350, a delta
			// of -20 rather than +340.
			if (fPrevAngle < 90f && 270f < fCurrAngle)
			{
				fPrevAngle += 360f;
			}
			if (270f < fPrevAngle && fCurrAngle < 90f)
			{
				fCurrAngle += 360f;
			}
			fDeltaAngle = fCurrAngle - fPrevAngle;
			fCycle = 0f;
			// Steps over 150 degrees, and the first sample, are treated as jumps and move no line.
			if (150f < Mathf.Abs(fDeltaAngle) || vPrevReelDir == Vector2.zero)
			{
				fCycle = 0f;
			}
			else
			{
				fCycle = fDeltaAngle / 360f;
			}
			fHandleAngle = 0f - fCurrAngle;
		}
		else
		{
			fDeltaAngle = fAutoReelingAngle;
			fHandleAngle -= fAutoReelingAngle;
		}
		// Left-handed play mirrors the rotation, so after the flip a negative delta always means
		// reeling in.
		if (!StageManager.shared.bRightHand)
		{
			fDeltaAngle = 0f - fDeltaAngle;
		}
		if (fDeltaAngle < 0f)
		{
			fGearAngle += fDeltaAngle;
			// In manual mode a jump keeps fCycle at 0; otherwise it is recomputed from the flipped
			// delta, for example -20 degrees gives -0.0556 cycles.
			if (fAutoReelingAngle != 0f || fCycle != 0f)
			{
				fCycle = fDeltaAngle / 360f;
			}
			if (!StageManager.shared.bRightHand)
			{
				aniGear.GetAniTrackSpritePlay(0).SetRotate(0f - fGearAngle);
			}
			else
			{
				aniGear.GetAniTrackSpritePlay(0).SetRotate(fGearAngle);
			}
		}
		if (!StageManager.shared.bRightHand)
		{
			aniHandle.GetAniTrackSpritePlay(0).SetRotate(0f - fHandleAngle);
		}
		else
		{
			aniHandle.GetAniTrackSpritePlay(0).SetRotate(fHandleAngle);
		}
		// Any nonzero cycle marks the angler's active fishing action as reeling; treasure mode
		// uses action slot 14 and other modes use slot 8.
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
		{
			AnglerActionFishing_Treasure anglerActionFishing_Treasure = ProAngler.shared.actions[14] as AnglerActionFishing_Treasure;
			if (fCycle != 0f)
			{
				anglerActionFishing_Treasure.SetbReeling(true);
			}
		}
		else
		{
			AnglerActionFishing anglerActionFishing = ProAngler.shared.actions[8] as AnglerActionFishing;
			if (fCycle != 0f)
			{
				anglerActionFishing.SetbReeling(true);
			}
		}
		// Auto mode stores Vector2.zero here, so the next manual sample after an automatic step
		// counts as a first sample.
		vPrevReelDir = vReelDir;
		aniReel.UpdateAnimationRecursively();
		// Only reel-in steps of at least 0.1 degrees go on to move the line; forward-winding steps
		// only rotate the handle.
		if (-0.1f < fDeltaAngle)
		{
			return;
		}
		if (Vector2.Distance(vPrevTouchPosition, vPosition) < 2f && fDeltaAngle == 0f)
		{
			return;
		}
		vPrevTouchPosition = vPosition;
		// Line only moves when IsControlAble allows it. Speed multipliers are applied after the
		// rate counters are updated, so those counters hold the raw cycles. For example, -0.05
		// cycles in treasure mode are passed on as -0.3.
		if (IsControlAble())
		{
			fCurrentReelingRate += fCycle;
			fReelingCycleForTutorialOff += fCycle;
			if (StageManager.shared.bTutorialMode)
			{
				if (SmartFish.shared.state == enSMART_FISH_ACTION_STATE.GROGGY)
				{
					fCycle *= 4f;
				}
			}
			else if (SmartFish.shared.multiItem != enMULTI_ITEM.NONE)
			{
				fCycle *= 6f;
			}
			else if (SmartFish.shared.stamina == 0f && SmartFish.shared.knockOutCount > 1)
			{
				fCycle *= 6f;
			}
			else if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
			{
				fCycle *= 6f;
			}
			WellMadeFishingGut.shared.ReelingWithCycle(fCycle, fDefaultCycleToFeet);
		}
		// Compares the lure distance before and after reeling. One foot of net change resets the
		// slip timer and the stop timer.
		float feetLengthFromLB2 = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);
		fReleaseLengthVariation += feetLengthFromLB2 - feetLengthFromLB;
		if (1f <= Mathf.Abs(fReleaseLengthVariation))
		{
			if (state != enFISHING_REEL_STATE.HIDE)
			{
				SESoundInfo soundInfo = SESoundTable.shared.GetSoundInfo(enSoundType.CHARACTER, 10);
				SESoundManager.shared.PlayClip(soundInfo.audioClip, true, false);
			}
			fMinimumReelingPlayTime = 0f;
			fReelingIdleTime = 0f - FishDifficultInfo.shared.reelingActiveTime;
			fReelingStopTime = 0f;
			fReleaseLengthVariation = 0f;
		}
		else
		{
			if (state != enFISHING_REEL_STATE.HIDE)
			{
				SESoundInfo soundInfo2 = SESoundTable.shared.GetSoundInfo(enSoundType.CHARACTER, 10);
				SESoundManager.shared.PlayClip(soundInfo2.audioClip, true, false);
			}
			fMinimumReelingPlayTime = 0.05f;
		}
	}

	/// <summary>
	/// True only when the touch lies on the ring between the inner and outer radius, both edges
	/// included.
	/// </summary>
	private bool isTouchReel(Vector2 vPosition)
	{
		Vector2 center = aniHandle.getCollisionBoxWithID(100).GetBoundaryRect().center;
		float fDistance = Vector2.Distance(center, vPosition);
		return fInnerWidth <= fDistance && fDistance <= fOuterWidth;
	}

	/// <summary>
	/// Treats a touch start like a move and always returns true.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		TouchMove(vLTPos, touch);
		return true;
	}

	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if (activateFingerId != -1 && activateFingerId != touch.fingerId)
		{
			return;
		}
		if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 || ProAngler.shared.animationLightingPlay.gameObject.activeSelf)
		{
			return;
		}
		if (!bReelingEnable)
		{
			return;
		}
		// Outside minigames, a fish with no stamina that has been knocked out more than once is
		// reeled automatically by Update, so touches are ignored; the same holds while a multi
		// item is active.
		if (!StageManager.shared.bMinigame && SmartFish.shared.stamina == 0f && SmartFish.shared.knockOutCount > 1)
		{
			return;
		}
		if (SmartFish.shared.multiItem != enMULTI_ITEM.NONE)
		{
			return;
		}
		// The first accepted touch must land on the ring in simulation or treasure mode. With
		// two-hand play in other modes, it must be on the right half of the screen.
		if (!bReeling)
		{
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION || StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
			{
				if (!isTouchReel(touch.GetLTScreenPositionRate()))
				{
					return;
				}
			}
			else if (SettingInfo.shared.bTwoHandPlay && touch.GetLTScreenPositionRate().x < BF2Screen.center.x)
			{
				return;
			}
			// Starting a reel restarts the slip delay and the fade timer. In arcade mode no angle
			// is taken from the touch, because Update turns the reel at arcadeReelSpeed while
			// bReeling is set.
			fReelingIdleTime = 0f - FishDifficultInfo.shared.reelingActiveTime;
			fIdleTime = 0f;
			bReeling = true;
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION || StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
			{
				Reeling(touch.GetLTScreenPositionRate());
			}
			if (activateFingerId == -1)
			{
				activateFingerId = touch.fingerId;
			}
		}
		else if (state != enFISHING_REEL_STATE.HIDE)
		{
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION || StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
			{
				Reeling(touch.GetLTScreenPositionRate());
			}
			if (activateFingerId == -1)
			{
				activateFingerId = touch.fingerId;
			}
		}
	}

	/// <summary>
	/// Clears finger ownership so touches from any finger are accepted after the app resumes.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		activateFingerId = -1;
	}

	/// <summary>
	/// Applies the last drag sample, then stops the click sound and restarts the missing-release
	/// clock used by GetbReelingMissingRelease.
	/// </summary>
	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if (activateFingerId != -1 && activateFingerId != touch.fingerId)
		{
			return;
		}
		if (activateFingerId == touch.fingerId)
		{
			activateFingerId = -1;
		}
		if (bReeling && state != enFISHING_REEL_STATE.HIDE)
		{
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION || StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
			{
				Reeling(touch.GetLTScreenPositionRate());
			}
			SESoundManager.shared.StopClip(enSoundType.CHARACTER, 10);
			fReleaseTime = 0f;
			bReeling = false;
		}
	}

	/// <summary>
	/// The end of animation 0 caches the reel rectangle used for fading and registers the input
	/// handlers. The end of animation 1 while hidden deactivates the reel. The end of animation 4,
	/// when it is flagged as ending, returns to animation 1.
	/// </summary>
	private void PlayEndDelegate(PlayObjectBase obj)
	{
		if (aniReel.CurrAniIdx == 0)
		{
			boundaryRect = aniReel.getCollisionBoxWithID(100).GetBoundaryRect();
			InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, 226, false, true);
		}
		else if (aniReel.CurrAniIdx == 1 && state == enFISHING_REEL_STATE.HIDE)
		{
			aniReel.gameObject.SetActive(false);
			SoundOff();
		}
		else if (aniReel.CurrAniIdx == 4 && aniReel.bEndAnimation)
		{
			aniReel.SetAnimation(1);
			aniReel.bEndAnimation = true;
		}
	}

	/// <summary>
	/// The line may only be moved while the fish is not head-shaking or running away on a rampage,
	/// the angler is fishing, the stage is not paused and the lighting animation is not playing.
	/// </summary>
	private bool IsControlAble()
	{
		return SmartFish.shared.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE && !SmartFish.shared.IsRampageAway() && (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING || ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING_TREASURE) && BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() == 0 && !ProAngler.shared.animationLightingPlay.gameObject.activeSelf;
	}

	/// <summary>
	/// Feeds automatic angles into Reeling, checked in priority order. For example, a multi item at
	/// dt 0.016 gives -360*0.016/3*20 = -38.4 degrees, which is -0.107 cycles and becomes -0.64
	/// after the x6 multiplier in Reeling.
	/// </summary>
	private void Update()
	{
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
		{
			if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING_TREASURE)
			{
				Reeling(Vector2.zero, -360f * Time.deltaTime / fDefaultCycleToFeet * 10f);
			}
		}
		else if (SmartFish.shared.multiItem != enMULTI_ITEM.NONE)
		{
			Reeling(Vector2.zero, -360f * Time.deltaTime / fDefaultCycleToFeet * 20f);
		}
		else if (SmartFish.shared.stamina == 0f && SmartFish.shared.knockOutCount > 1)
		{
			Reeling(Vector2.zero, -360f * Time.deltaTime / fDefaultCycleToFeet * 10f);
		}
		else if (bReeling && StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE && StageManager.shared.minigameType != enMINIGAME_TYPE.TREASURE)
		{
			Reeling(Vector2.zero, -360f * Time.deltaTime / fDefaultCycleToFeet * FishDifficultInfo.shared.arcadeReelSpeed);
		}
	}

	/// <summary>
	/// Line only slips out when the player is not reeling. This stops after 10 accumulated seconds
	/// of slipping, and in tutorial mode it happens only under high tension.
	/// </summary>
	private bool GetbReelingMissingRelease()
	{
		if (10f <= fReleaseTime)
		{
			return false;
		}
		if (WellMadeFishingGut.shared.IsHighTension())
		{
			return true;
		}
		if (!StageManager.shared.bTutorialMode)
		{
			return true;
		}
		return false;
	}

	public bool GetbReleaseReel()
	{
		return bReleaseReel;
	}

	public bool GetbReeling()
	{
		return bReeling;
	}

	private void FixedUpdate()
	{
		fCurrentReelingRate = 0f;
		if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 || ProAngler.shared.animationLightingPlay.gameObject.activeSelf)
		{
			return;
		}
		fReelingStopTime += Time.deltaTime;
		// The alpha moves by the frame time, so going from 0.5 to 1 takes half a second. The reel
		// becomes opaque while reeling with the lure outside its rectangle, and fades to 0.5
		// otherwise.
		Color color = aniReel.GetColor();
		Vector2 vLureOnScreen = BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix.MultiplyVector2(WellMadeFishingGut.shared.vLure);
		if (bReeling && !boundaryRect.PtInRect(vLureOnScreen))
		{
			color.a += Time.deltaTime;
			if (color.a > 1f)
			{
				color.a = 1f;
			}
		}
		else
		{
			fIdleTime += Time.deltaTime;
			if (fIdleTime >= 0f)
			{
				color.a -= Time.deltaTime;
				if (color.a < 0.5f)
				{
					color.a = 0.5f;
				}
			}
			else
			{
				color.a += Time.deltaTime;
				if (color.a > 1f)
				{
					color.a = 1f;
				}
			}
		}
		aniReel.SetColor(color);
		// Once the slip timer is more than 0.2 seconds past its reset value, the click sound is
		// stopped when the minimum play countdown runs out.
		if (fReelingIdleTime > 0f - FishDifficultInfo.shared.reelingActiveTime + 0.2f)
		{
			fMinimumReelingPlayTime -= Time.deltaTime;
			if (fMinimumReelingPlayTime < 0f)
			{
				fMinimumReelingPlayTime = 0f;
				SESoundInfo soundInfo = SESoundTable.shared.GetSoundInfo(enSoundType.CHARACTER, 10);
				SESoundManager.shared.StopClip(soundInfo.audioClip);
			}
		}
		bReleaseReel = false;
		// After the show animation has ended, this picks animation 4, looping with no count, for
		// high tension or rampage unless the fish is groggy; otherwise it picks animation 1 with
		// one loop.
		if (aniReel.CurrAniIdx != 0 || (aniReel.CurrAniIdx == 0 && aniReel.bEndAnimation))
		{
			if (state != enFISHING_REEL_STATE.HIDE)
			{
				if ((WellMadeFishingGut.shared.IsHighTension() || SmartFish.shared.IsRampage()) && SmartFish.shared.state != enSMART_FISH_ACTION_STATE.GROGGY)
				{
					if (aniReel.CurrAniIdx != 4)
					{
						aniReel.SetAnimation(4);
						aniReel.bEndAnimation = false;
						aniReel.SetMaxLoopCnt(0);
					}
				}
				else if (aniReel.CurrAniIdx != 1)
				{
					aniReel.SetAnimation(1);
					aniReel.bEndAnimation = true;
					aniReel.SetMaxLoopCnt(1);
				}
			}
		}
		if (aniReel.CurrAniIdx == 4 || aniReel.bEndAnimation)
		{
			if (SmartFish.shared.state != enSMART_FISH_ACTION_STATE.GROGGY)
			{
				if (SmartFish.shared.IsRampageAway())
				{
					// Per step, the gear spins backwards by 5 + 5 × difficulty degrees, for
					// example 10 degrees at difficulty 1.
					fGearAngle += 5f + 5f * SmartFish.shared.GetDifficult();
					fHandleAngle -= 5f + 5f * SmartFish.shared.GetDifficult();
					aniGear.GetAniTrackSpritePlay(0).SetRotate(fGearAngle);
					aniHandle.GetAniTrackSpritePlay(0).SetRotate(fHandleAngle);
					bReleaseReel = true;
					float fRampageTension = FishDifficultInfo.shared.GetReelingMissingTension(SmartFish.shared.GetDifficult()) * Time.deltaTime;
					if (!bReeling)
					{
						WellMadeFishingGut.shared.AddTension(fRampageTension);
					}
				}
				else if (!bReeling)
				{
					// When the player is not reeling, line slips out and tension rises in
					// proportion to the frame time. The gear still spins when control is blocked,
					// and fReleaseTime counts the slip.
					if (GetbReelingMissingRelease() && SmartFish.shared.IsbCanMoveSwimReactionTime())
					{
						float fMissingReleaseLength = FishDifficultInfo.shared.GetReelingMissingReleaseLength(SmartFish.shared.GetDifficult()) * Time.deltaTime;
						float fMissingTension = FishDifficultInfo.shared.GetReelingMissingTension(SmartFish.shared.GetDifficult()) * Time.deltaTime;
						if (IsControlAble())
						{
							WellMadeFishingGut.shared.SwimToBackWithFeet(fMissingReleaseLength);
							WellMadeFishingGut.shared.AddTension(fMissingTension);
						}
						fGearAngle += 5f + 5f * SmartFish.shared.GetDifficult();
						fHandleAngle -= 5f + 5f * SmartFish.shared.GetDifficult();
						aniGear.GetAniTrackSpritePlay(0).SetRotate(fGearAngle);
						aniHandle.GetAniTrackSpritePlay(0).SetRotate(fHandleAngle);
						bReleaseReel = true;
						fReleaseTime += Time.deltaTime;
					}
				}
				else
				{
					// While holding without gaining line, the slip timer cycles through three
					// phases. It slips for reelingStopReleaseTime, waits until
					// reelingStopReleaseTime + reelingStopStayTime, then restarts at 0.
					fReelingIdleTime += Time.deltaTime;
					if (fReelingIdleTime >= 0f)
					{
						if (fReelingIdleTime <= FishDifficultInfo.shared.reelingStopReleaseTime && SmartFish.shared.IsbCanMoveSwimReactionTime())
						{
							float fStopReleaseLength = FishDifficultInfo.shared.GetReelingStopReleaseLength(SmartFish.shared.GetDifficult()) * Time.deltaTime;
							if (IsControlAble())
							{
								WellMadeFishingGut.shared.SwimToBackWithFeet(fStopReleaseLength);
							}
							fGearAngle += 5f + 5f * SmartFish.shared.GetDifficult();
							aniGear.GetAniTrackSpritePlay(0).SetRotate(fGearAngle);
							bReleaseReel = true;
						}
						else if (fReelingIdleTime >= FishDifficultInfo.shared.reelingStopReleaseTime + FishDifficultInfo.shared.reelingStopStayTime)
						{
							fReelingIdleTime = 0f;
						}
					}
				}
			}
		}
		// The GUI release sound follows bReleaseReel, which is cleared at the start of every fixed
		// step.
		if (state != enFISHING_REEL_STATE.HIDE)
		{
			if (bReleaseReel)
			{
				SESoundInfo soundInfo2 = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 31);
				SESoundManager.shared.PlayClip(soundInfo2.audioClip, true, false);
			}
			else
			{
				SESoundInfo soundInfo3 = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 31);
				SESoundManager.shared.StopClip(soundInfo3.audioClip);
			}
		}
		if (activateFingerId == -1)
		{
			fTouchIdleTime += Time.deltaTime;
			fTouchTime = 0f;
		}
		else
		{
			fTouchTime += Time.deltaTime;
			fTouchIdleTime = 0f;
		}
		// After 3 seconds with no owning finger, the reeling hint for the current mode is shown
		// and the cycle counter is cleared. Enough reel-in cycles hide the hint again.
		if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING && GUIStageLightTutorial.shared != null)
		{
			if (GetfTouchIdleTime() >= 3f)
			{
				if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
				{
					GUIStageLightTutorial.shared.ShowTutorial_ReelingArcade();
				}
				else
				{
					GUIStageLightTutorial.shared.ShowTutorial_ReelingSimulation();
				}
				fReelingCycleForTutorialOff = 0f;
			}
			else if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
			{
				if (fReelingCycleForTutorialOff <= -3f)
				{
					GUIStageLightTutorial.shared.OffTutorial_ReelingArcade();
				}
			}
			else if (fReelingCycleForTutorialOff <= -2f)
			{
				GUIStageLightTutorial.shared.OffTutorial_ReelingSimulation();
			}
		}
	}

	public void SetfReelingStopTime(float fReelingStopTime_)
	{
		fReelingStopTime = fReelingStopTime_;
	}

	public float GetfCurrentReelingRate()
	{
		return fCurrentReelingRate;
	}

	public float GetfReelingStopTime()
	{
		return fReelingStopTime;
	}

	public float GetfTouchIdleTime()
	{
		return fTouchIdleTime;
	}

	/// <summary>
	/// True after 5 seconds without a finger owning the reel.
	/// </summary>
	public bool IsLongTouchIdleTime()
	{
		return 5f <= fTouchIdleTime;
	}

	/// <summary>
	/// Uses the sprite of the equipped reel, or the default reel sprite when there is none. The old
	/// sprite data is released and the new one retained, so the swap keeps their reference counts
	/// in step.
	/// </summary>
	public void Show()
	{
		BF2TableElementEquip equipElement = BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_Reel);
		SPRITE_DATA.SpriteData spriteData = null;
		if (equipElement != null)
		{
			spriteData = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, BF2FilePath.HUD + equipElement.GetResName()));
		}
		if (spriteData == null)
		{
			spriteData = SprMotManager.GetSprPtr(0, SprMotManager.GetSpriteDataIdx(0, defaultReelPath));
		}
		AniLib aniLib = aniReel.GetAnimationData().aniLib;
		if (spriteData != null && (object)spriteData != (object)aniLib.libSprMot[0].sprData)
		{
			aniLib.libSprMot[0].sprData.Release();
			aniLib.libSprMot[0].sprData = spriteData;
			aniLib.libSprMot[0].sprData.Retain();
		}
		aniGear.SetAnimation(2);
		aniHandle.SetAnimation(3);
		state = enFISHING_REEL_STATE.SHOW;
		aniReel.gameObject.SetActive(true);
		aniReel.SetAnimation(0);
		aniReel.bEndAnimation = false;
		aniReel.SetMaxLoopCnt(1);
		bReeling = false;
		fReelingIdleTime = 0f - FishDifficultInfo.shared.reelingActiveTime;
		// Then resets the reeling state and enables the per-frame updates; the large fIdleTime
		// starts the reel fading toward half alpha.
		fIdleTime = 9999f;
		fReleaseLengthVariation = 0f;
		base.enabled = true;
		fTouchIdleTime = 0f;
		fReleaseTime = 0f;
	}

	/// <summary>
	/// Stops both reel sounds; it does nothing when the sound table is gone, as can happen during
	/// teardown.
	/// </summary>
	private void SoundOff()
	{
		if (SESoundTable.shared != null)
		{
			SESoundInfo soundInfo = SESoundTable.shared.GetSoundInfo(enSoundType.CHARACTER, 10);
			SESoundManager.shared.StopClip(soundInfo.audioClip);
			soundInfo = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 31);
			SESoundManager.shared.StopClip(soundInfo.audioClip);
		}
	}

	/// <summary>
	/// Unregisters input at once and plays animation 1; PlayEndDelegate deactivates the object when
	/// that animation ends.
	/// </summary>
	public void Hide()
	{
		InputControl.shared.DEL_DelegateMethod(226);
		state = enFISHING_REEL_STATE.HIDE;
		aniReel.SetAnimation(1);
		aniReel.bEndAnimation = false;
		aniReel.SetMaxLoopCnt(1);
		base.enabled = false;
		SoundOff();
	}

	private void OnDestroy()
	{
		shared = null;
		InputControl.shared.DEL_DelegateMethod(226);
		SoundOff();
	}
}
