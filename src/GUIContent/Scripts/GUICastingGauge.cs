/*
 * Runs the casting gauge on the HUD, where a cursor fraction sweeps across a pixel rectangle taken
 * from the background animation and the player sets power and then accuracy. Show resets the
 * values, picks the sweep time and enters SHOW. The background's end callback moves the gauge to
 * READY. Each Tap then advances READY to POWER, POWER through SetPower, and ACC through SetAcc,
 * which grades the stop point and calls SetComplete. FixedUpdate moves fGaugePos every physics
 * step, turns it back at fMaxPower, and fails or grades it when it reaches zero. Positions are
 * stored as 0..1 fractions of the gauge width and turned into pixels where they are used.
 */
using UnityEngine;

public class GUICastingGauge : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other code reaches the gauge through this reference.
	/// </summary>
	public static GUICastingGauge			shared				= null;	
	public enCASTING_GAUGE_STATE State
	{ get { return state; } }
	/// <summary>
	/// Offset at the start of the gauge that carries no power. UpdateMaxPower and the
	/// expected-power rate map 0..1 values above it, and GetfCastingPower removes it again.
	/// </summary>
	public float fGaugePowerStart = 0.05f;
	enCASTING_GAUGE_STATE state;
	
	protected internal AnimationPlay			aniBG;
	protected internal SpritePlay				sprGauge;
	protected internal SpritePlay				sprAcc1nd;
	SpritePlay				sprAcc2nd;
	SpritePlay				sprPowerRevision;
	protected internal AnimationPlay			aniGaugeCap;
	AnimationPlay			aniMaxPowerCursor;
	protected internal AnimationPlay			aniGaugeExpectPower;
	AnimationPlay			aniGaugeExpectAcc;
	SpritePlay				sprTitle;
	PlayObjectBlink			blinkAcc;
	AnimationPlay			aniPerfectTimingEff;
	
	//캐스팅 값 셋팅
	float					fAccSet				= -1f;
	public float			fPowerSet			= 0.0f;
	float					fExpectPowerRate;
	/// <summary>
	/// Position from the previous FixedUpdate step; the tutorial crossing checks compare it with
	/// fGaugePos to see which way a mark was passed.
	/// </summary>
	float					fPrevGaugePos		= -1f;
	float					fGaugePos			= -1f;
	/// <summary>
	/// Seconds for one full-width sweep, since each step adds deltaTime divided by this value. Show
	/// replaces it on every cast.
	/// </summary>
	float fGaugeTime = 3.0f;
	float fMaxPower	= 1.0f;
	/// <summary>
	/// +1 while filling toward fMaxPower, -1 while running back toward zero.
	/// </summary>
	protected internal float fGaugeMovingDirection = 1.0f;
	
	/// <summary>
	/// Pixel widths of the accuracy bands: a step-1 band sits between two step-2 bands, covering
	/// [0,s2), [s2,s2+s1] and (s2+s1,2*s2+s1].
	/// </summary>
	float fAccStep1_Size;
	float fAccStep2_Size;
	public int accSetLevel;
	/// <summary>
	/// Pixel rectangle of the gauge; every fraction is multiplied by its width.
	/// </summary>
	SERect			rcEntireGauge;
	
	void Awake()
	{
		shared = this;
		
		// Multiplayer uses background animations 2 and 3 for show and hide, and single play uses 0
		// and 1. Show and Hide must keep the same pairing.
		if(MultiplayData.shared.MultiplayActive)
		{
			if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
			{
				aniBG	= AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.HUD + "UI_INGAME_SIMUL_CASTING_GAGE.ANI", 2);
			}
			else
			{
				aniBG	= AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.HUD + "UI_INGAME_ARCADE_CASTING_GAGE.ANI", 2);
			}
		}
		else
		{	
			if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
			{
				aniBG	= AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.HUD + "UI_INGAME_SIMUL_CASTING_GAGE.ANI", 0);
			}
			else
			{
				aniBG	= AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.HUD + "UI_INGAME_ARCADE_CASTING_GAGE.ANI", 0);
			}
		}
		
		// The state changes from SHOW to READY and from HIDE to NONE happen only when this
		// animation ends, in PlayEndDelegate.
		aniBG.playEndDelegate	= PlayEndDelegate;
		aniBG.bEndAnimation = true;
		aniBG.bAlwaysChildPlay = true;
		aniBG.gameObject.SetActive(false);
		// Collision box 101 of the background defines the gauge area; its bottom is widened by one
		// pixel.
		OrientedRect rcLocal = aniBG.getCollisionBoxWithID(101, false);
		rcEntireGauge = rcLocal.GetBoundaryRect();
		rcEntireGauge.bottom += 1;
		
		
		sprGauge = SpritePlay.CreateSpritePlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CAST_POWER.ISP", 0);
		sprAcc2nd = SpritePlay.CreateSpritePlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CAST_PRECISE_2.ISP", 0);
		sprAcc1nd = SpritePlay.CreateSpritePlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CAST_PRECISE_1.ISP", 0);
		blinkAcc = new PlayObjectBlink(sprAcc1nd, 0.15f, new Color(1, 1, 1, 0.2f));
		sprPowerRevision = SpritePlay.CreateSpritePlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CAST_PRECISE_3.ISP", 0);
		sprPowerRevision.SetColor(new Color(1,1,1,0.8f));
		sprGauge.SetPosition(new Vector2(rcEntireGauge.xMin, rcEntireGauge.yMin));	//캡슐의 y 와 동일한 y값을 가지는 것에 주의.
		// The fill starts at zero size; FixedUpdate sets its pixel width on every step.
		sprGauge.SetScale(new Vector2(0, 0));
		
		aniGaugeCap	= AnimationPlay.CreateAnimationPlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CASTING_GAGE_OBJ.ANI", 0);
		aniGaugeCap.gameObject.SetActive(false);
		aniMaxPowerCursor = AnimationPlay.CreateAnimationPlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CASTING_GAGE_OBJ.ANI", 4);
		aniMaxPowerCursor.bEndAnimation = true;
		// Only the y position comes from collision box 100 here; UpdateMaxPower sets x on every
		// step.
		aniMaxPowerCursor.SetPosition(0,
		                              aniBG.getCollisionBoxWithID(100,false).GetBoundaryRect().center.y);		//캡슐의 y 와 동일한 y값을 가지는 것에 주의.
		aniMaxPowerCursor.gameObject.SetActive(false);
		
		aniGaugeExpectPower	= AnimationPlay.CreateAnimationPlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CASTING_GAGE_OBJ.ANI", 3);
		aniGaugeExpectPower.bEndAnimation = true;
		aniGaugeExpectPower.gameObject.SetActive(false);
		aniGaugeExpectAcc = AnimationPlay.CreateAnimationPlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CASTING_GAGE_OBJ.ANI", 7);
		aniGaugeExpectAcc.SetMaxLoopCnt(0);
		aniGaugeExpectAcc.gameObject.SetActive(false);
		
		sprTitle = SpritePlay.CreateSpritePlay(aniBG, BF2FilePath.HUD + "UI_INGAME_CAST.ISP", 3);
		sprTitle.SetPosition(-235,-20);
		
		
		aniPerfectTimingEff = AnimationPlay.CreateAnimationPlay(aniBG, BF2FilePath.EFFECT + "UI_CASTING_PERFECT_TIMING.ANI", 0);
		aniPerfectTimingEff.gameObject.SetActive(false);
		// The perfect-timing effect shares PlayEndDelegate with the background, so it hides itself
		// when it ends.
		aniPerfectTimingEff.SetPosition(new Vector2(rcEntireGauge.xMin + 30, rcEntireGauge.yMax + 30));
		aniPerfectTimingEff.playEndDelegate = PlayEndDelegate;
	}
	
	/// <summary>
	/// Serves both the background and the perfect-timing effect. The state checks run for either
	/// caller, so an end in SHOW or HIDE advances the state whichever animation finished.
	/// </summary>
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		if(obj == aniPerfectTimingEff)
		{
			aniPerfectTimingEff.gameObject.SetActive(false);
		}
		if(state == enCASTING_GAUGE_STATE.SHOW)
			state = enCASTING_GAUGE_STATE.READY;
		if(state == enCASTING_GAUGE_STATE.HIDE)
		{
			state = enCASTING_GAUGE_STATE.NONE;
			aniBG.gameObject.SetActive(false);
		}		
	}
	
	//게이지에 관련 된 데이터 초기화
	public void InitGaugeData()
	{
		bCheckedTutorial_ExpectPower = false;	//튜토리얼 진행중에서 예상치를 체크했는 지 여부. 만약 진행중이 아니라면 항상 false.
		bCheckedTutorial_Acc = false;
		fAccSet		= -1;
		fPowerSet		= 0;
		fPrevGaugePos = fGaugePos = 0f;
	}
	
	public bool bCheckedTutorial_Acc = false;
	public bool bCheckedTutorial_ExpectPower = false;
	
	public void Show()
	{
		// A repeated Show while the gauge is showing or ready is ignored; from any other state it
		// restarts the gauge.
		if(state == enCASTING_GAUGE_STATE.SHOW || state == enCASTING_GAUGE_STATE.READY)
			return;
		aniBG.gameObject.SetActive(true);
		if(MultiplayData.shared.MultiplayActive)
		{
			aniBG.SetAnimation(2);
		}
		else
		{
			aniBG.SetAnimation(0);
		}
		aniBG.bEndAnimation	= false;
		aniBG.SetMaxLoopCnt(1);
		
		if(StageManager.shared.bTutorialMode)
		{		
			fAccSet		= -1;
			fPowerSet		= (0.5f);
			fPrevGaugePos = fGaugePos = 0.5f;
			
			aniGaugeCap.gameObject.SetActive(true);
		}else
		{
			InitGaugeData();
			aniGaugeCap.gameObject.SetActive(false);
		}
		
		if(StageManager.shared.bTutorialMode)
		{
			fGaugeTime = 4.0f;
		}
		else if( StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING )
		{
			//캐스팅 난이도에 따른 게이지스피드 속도 추가 
			BF2TableElementData data = BF2Table.shared.GetElement_DATA(601000010);
			// nIndex counts the leading ranges whose iMin the minigame point has reached, stopping
			// at the first it has not. With minimums 0, 100 and 200 and 150 points, nIndex is 2,
			// so a small tube gives 2.5*(1-0.2) = 2.0 seconds.
			int nIndex = 0;
			
			foreach( TableElementDataRangeInt rnage in data.datas)
			{
				int nMin = rnage.iMin;
				
				if( GUIStageMinigameCasting.shared.GetPoint() < nMin)
				{
					break;
				}
				
				++nIndex;
			}
			
			if( StageCellTouch.shared.aimTubeSize == enEFFECT_TUBE_SIZE.SMALL )
			{
				fGaugeTime = 2.5f *(1- (nIndex * 0.1f));
			}
			else
			{
				fGaugeTime = 3f *(1- (nIndex * 0.1f));
			}
		}else
		{
			fGaugeTime = StageManager.shared.proAngler.anglerData.GageProgressTime;
		}
		fGaugeMovingDirection = 1.0f;
		accSetLevel = 0;
		aniGaugeExpectAcc.gameObject.SetActive(false);
		blinkAcc.End();
		sprPowerRevision.SetScalePixel(new Vector2(0,0));
		aniPerfectTimingEff.gameObject.SetActive(false);
		
		aniGaugeExpectPower.SetAnimation(6);
		aniGaugeExpectPower.bEndAnimation	= true;
		aniGaugeExpectPower.SetMaxLoopCnt(0);
		
		// Both also run on every FixedUpdate, so equipment or angler changes take effect while the
		// gauge moves.
		UpdateMaxPower();
		UpdateAccStepSize();
		state = enCASTING_GAUGE_STATE.SHOW;
	}
	
	void UpdateMaxPower()
	{
		// Maps the angler's max distance (read as a percentage) above the start offset. With 0.05
		// and a distance of 60: 0.05 + 0.95*0.6 = 0.62, where the cursor turns back.
		fMaxPower		= fGaugePowerStart + (1.0f - fGaugePowerStart) * (StageManager.shared.proAngler.GetfMaxDistance() / 100);
		aniMaxPowerCursor.SetPosition(new Vector2(rcEntireGauge.xMin + rcEntireGauge.width * fMaxPower, aniMaxPowerCursor.GetPosition().y));
		aniMaxPowerCursor.gameObject.SetActive(true);
		aniMaxPowerCursor.UpdateAnimationRecursively();
	}
	
	void UpdateAccStepSize()
	{
		if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
		{
			// Arcade has no accuracy bands, which also drops SetPower's minimum-power threshold to
			// zero.
			fAccStep1_Size = 0; fAccStep2_Size= 0;
		}
		else
		{
			fAccStep1_Size = StageManager.shared.proAngler.GetAccuracy_Step1();
			fAccStep2_Size = StageManager.shared.proAngler.GetAccuracy_Step2();
			
			fAccStep1_Size += StageInvenItem.shared.GetTableEquipFeatureMerge().ExpandAcc1Step;
			fAccStep2_Size += StageInvenItem.shared.GetTableEquipFeatureMerge().ExpandAcc2Step;
			
			// Each band is at least 5 pixels wide after equipment bonuses are added.
			if(fAccStep1_Size < 5 )			fAccStep1_Size = 5;
			if(fAccStep2_Size < 5 )			fAccStep2_Size = 5;
		}
		
		// sprAcc2nd spans the full 2*s2+s1 from the gauge start, and sprAcc1nd covers its middle.
		// With s1=20 and s2=10, step 2 covers 0..40 and step 1 covers 10..30.
		sprAcc1nd.SetPosition(new Vector2(rcEntireGauge.xMin + fAccStep2_Size, rcEntireGauge.yMin));
		sprAcc1nd.SetScalePixel(new Vector2(fAccStep1_Size, rcEntireGauge.height));
		sprAcc2nd.SetPosition(new Vector2(rcEntireGauge.xMin, rcEntireGauge.yMin));
		sprAcc2nd.SetScalePixel(new Vector2(fAccStep1_Size + fAccStep2_Size * 2, rcEntireGauge.height));
		// The accuracy hint sits over the centre of the step-1 band.
		aniGaugeExpectAcc.SetPosition(new Vector2(rcEntireGauge.xMin + fAccStep2_Size + fAccStep1_Size / 2, rcEntireGauge.yMax -7));
	}
	
	public void Hide()
	{
		// PlayEndDelegate finishes the hide by setting NONE and deactivating the background when
		// the hide animation ends.
		state = enCASTING_GAUGE_STATE.HIDE;
		if(MultiplayData.shared.MultiplayActive)
		{
			aniBG.SetAnimation(3);
		}
		else
		{
			aniBG.SetAnimation(1);
		}
		aniBG.bEndAnimation	= false;
		aniGaugeExpectAcc.gameObject.SetActive(false);
		blinkAcc.End();
	}
	
	/// <summary>
	/// Returns true when the press was used by the gauge, and false in states where a tap does
	/// nothing.
	/// </summary>
	public bool Tap()
	{
		// A press also dismisses the result popup's inventory tutorial pointer if it is still
		// showing.
		if( GUIPopupFishingResult.shared != null && GUIPopupFishingResult.shared.blinkInvenTut_Character != null )
		{
			GUIPopupFishingResult.shared.blinkInvenTut_Character.End(true);
			GUIPopupFishingResult.shared.blinkInvenTut_Character = null;
			GUIPopupFishingResult.shared.aniInvenTut_Arrow.Destroy();
			GUIPopupFishingResult.shared.aniInvenTut_Arrow = null;
			
			ProAssistant.HideSpeech();
		}
		
		switch(state)
		{
		case enCASTING_GAUGE_STATE.READY:
			aniGaugeExpectAcc.gameObject.SetActive(false);
			blinkAcc.End();
			
			aniGaugeExpectPower.SetAnimation(6);
			aniGaugeExpectPower.bEndAnimation = false;
			EffectCastingTarget.shared.CastingTargetArrowOff();
			
			// Entering POWER lets FixedUpdate start moving the cursor.
			state = enCASTING_GAUGE_STATE.POWER;
			aniGaugeCap.gameObject.SetActive(true);
			aniGaugeCap.SetPosition(new Vector2(rcEntireGauge.xMin, rcEntireGauge.yMin));
			
			ProAngler.shared.SetState(enANGLER_ACTION_STATE.CASTING_PREPARE);
			return true;
		case enCASTING_GAUGE_STATE.POWER:
			SetPower();
			
			return true;
		case enCASTING_GAUGE_STATE.ACC:
			SetAcc();
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Grades the stop point against the bands and pulls it inside the band it falls in by
	/// minMarginSize, about half the cap sprite width, so the cap stays inside. With s2=10, s1=20
	/// and margin 4, a stop at 2 px gives level 1 moved to 4 px, and 25 px gives level 0 unchanged.
	/// A stop at 0 px, as when FixedUpdate calls this at zero, matches no band and becomes level 2.
	/// </summary>
	void SetAcc()
	{
		state = enCASTING_GAUGE_STATE.COMPLETE;
		float fCurrPos = fGaugePos * rcEntireGauge.width;
		float minMarginSize = aniGaugeCap.GetAniTrackSpritePlay(1).GetCurrSprWidth() / 2 - 1;
		
		//현재 위치에 따라 적당한 단계 재조정.
		if(0 < fCurrPos && fCurrPos < fAccStep2_Size)	//2단계에 포함 되는 경우
		{
			if( fCurrPos < minMarginSize)
			{
				fCurrPos = minMarginSize;
			}
			else if( (fAccStep2_Size - minMarginSize) < fCurrPos)
			{
				fCurrPos = (fAccStep2_Size - minMarginSize);
			}
			accSetLevel = 1;
		}
		else if(CheckGaugePosInAcc1Step())	//1단계에 포함 되는 경우
		{
			if( fCurrPos < fAccStep2_Size + minMarginSize)
			{
				fCurrPos = fAccStep2_Size + minMarginSize;
			}
			else if( (fAccStep2_Size + fAccStep1_Size - minMarginSize) < fCurrPos)
			{
				fCurrPos = (fAccStep2_Size + fAccStep1_Size - minMarginSize);
			}
			accSetLevel = 0;
		}
		else if(fAccStep2_Size + fAccStep1_Size < fCurrPos && fCurrPos <= fAccStep2_Size*2 + fAccStep1_Size)	//2단계에 포함 되는 경우
		{
			if( (fAccStep2_Size + fAccStep1_Size + minMarginSize) > fCurrPos)
			{
				fCurrPos = (fAccStep2_Size + fAccStep1_Size + minMarginSize);
			}
			else if( (fAccStep2_Size*2 + fAccStep1_Size - minMarginSize) < fCurrPos)
			{
				fCurrPos = (fAccStep2_Size*2 + fAccStep1_Size - minMarginSize);
			}
			accSetLevel = 1;
		}
		else
		{
			accSetLevel = 2;
		}
		
		aniGaugeExpectAcc.gameObject.SetActive(false);
		blinkAcc.End();
		// Every stored position is moved to the adjusted point, so the cap stays there after
		// completion.
		fPrevGaugePos = fGaugePos = fAccSet = fCurrPos / rcEntireGauge.width;
		SetComplete();
	}
	
	public bool IsExpectPower()
	{
		// Exact float equality. It is true when SetPower copied fExpectPowerRate and FixedUpdate
		// has since computed the same rate.
		return (fPowerSet == fExpectPowerRate);
	}
	
	void SetComplete()
	{
		state = enCASTING_GAUGE_STATE.COMPLETE;
		
		
		// The perfect-timing effect needs both a step-1 accuracy hit and a power that was snapped
		// to the expected rate.
		if(accSetLevel == 0 && IsExpectPower())
		{
			aniPerfectTimingEff.SetAnimation(0);
			aniPerfectTimingEff.gameObject.SetActive(true);
			aniPerfectTimingEff.bEndAnimation = false;
			aniPerfectTimingEff.SetMaxLoopCnt(1);
		}
		
		AnglerActionCastingPrepare panel = ProAngler.shared.actions[(int)enANGLER_ACTION_STATE.CASTING_PREPARE] as AnglerActionCastingPrepare;
		
		panel.SetGoFishing();
		EffectTimingEffect.shared.ShowTiming(accSetLevel);
		GUICastingButton.shared.SetState(enCASTING_BUTTON_STATE.CAST_OUT);
		if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION && GUIWaterDepth.shared != null)
		{
			GUIWaterDepth.shared.Hide();
		}
	}
	
	bool bGuideBtnActivate;
	public bool CheckGaugePosInAcc1Step()
	{
		return CheckGaugePosInAcc1Step(false);
	}
	
	/// <summary>
	/// The tutorial form fires once, when the cursor crosses the step-1 centre going down (previous
	/// above, current at or below). It then snaps fGaugePos to the centre and sets the flag. The
	/// plain form is an inclusive pixel range test.
	/// </summary>
	public bool CheckGaugePosInAcc1Step(bool bTutorial)
	{
		float fCurrPos = fGaugePos * rcEntireGauge.width;
		
		if(StageManager.shared.bTutorialMode && bTutorial)
		{
			if(bCheckedTutorial_Acc == false)
			{
				
				float prevPos = fPrevGaugePos * rcEntireGauge.width;
				float fCenter = fAccStep2_Size + fAccStep1_Size / 2;		//중앙값.
				if(prevPos > fCenter && fCurrPos <= fCenter)
				{
					bCheckedTutorial_Acc = true;
					fGaugePos = fCenter / rcEntireGauge.width;
					return true;
				}
			}
			return false;
		}
		else
		{
			return (fAccStep2_Size <= fCurrPos && fCurrPos <= fAccStep2_Size + fAccStep1_Size);
		}
	}
	
	public bool CheckGaugePosInExpectPower()
	{
		return CheckGaugePosInExpectPower(false);
	}
	
	/// <summary>
	/// The tutorial form fires once, when the cursor crosses the expected rate in its current
	/// direction, and snaps onto it. The plain form is true when the pixel distance is strictly
	/// less than the angler's revision size.
	/// </summary>
	public bool CheckGaugePosInExpectPower(bool bTutorial)
	{
		
		if(StageManager.shared.bTutorialMode && bTutorial)
		{
			if(bCheckedTutorial_ExpectPower == false)
			{
				
				if(fGaugeMovingDirection == -1)
				{
					if( fPrevGaugePos > fExpectPowerRate &&
					   fGaugePos <= fExpectPowerRate)
					{
						fGaugePos = fExpectPowerRate;
						bCheckedTutorial_ExpectPower = true;
						return true;
					}
				}
				else
				{
					if( fPrevGaugePos < fExpectPowerRate &&
					   fGaugePos >= fExpectPowerRate)
					{
						fGaugePos = fExpectPowerRate;
						bCheckedTutorial_ExpectPower = true;
						return true;
					}
				}
			}
			return false;
		}
		else
		{
			return Mathf.Abs((fGaugePos * rcEntireGauge.width) -  (fExpectPowerRate * rcEntireGauge.width))
				< ProAngler.shared.GetRevisionPowerSize();
		}
	}
	
	void SetPower()
	{
		// A stop inside the revision window snaps power to the expected rate; otherwise the raw
		// cursor value is used and a sound plays.
		if(CheckGaugePosInExpectPower())
		{
			fPowerSet = fExpectPowerRate;
			
			aniGaugeExpectPower.SetAnimation(3);
			aniGaugeExpectPower.bEndAnimation	= false;
			aniGaugeExpectPower.SetMaxLoopCnt(1);
		}
		else
		{
			aniGaugeExpectPower.SetAnimation(3);
			aniGaugeExpectPower.bEndAnimation	= true;
			SESoundManager.shared.PlayClip(enSoundType.GUI, 5);
			
			fPowerSet = fGaugePos;
		}
		
		// Power below the end of the accuracy bands is refused. Power resets to 0, the state stays
		// POWER and the cursor keeps moving. With s2=10, s1=20 and width 400, the limit is 40/400
		// = 0.1.
		if(fPowerSet < (fAccStep2_Size * 2 + fAccStep1_Size) / rcEntireGauge.width)
		{
			fPowerSet = 0;
			return;
		}
		
		state = enCASTING_GAUGE_STATE.ACC;
		
		// The accuracy pass runs the cursor back down toward the bands at the gauge start.
		if(fGaugeMovingDirection == 1)
		{
			fGaugeMovingDirection = -1;
		}
		
		// Arcade skips the accuracy pass: the cap stays at the power point and the cast completes
		// at level 0.
		if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
		{
			fGaugePos = fPowerSet;
			aniGaugeCap.SetPosition(new Vector2(rcEntireGauge.xMin + rcEntireGauge.width * fGaugePos, rcEntireGauge.yMin));
			accSetLevel = 0;
			SetComplete();
		}
		else
		{
			aniGaugeExpectAcc.gameObject.SetActive(true);
			blinkAcc.Start();
			
			aniGaugeExpectAcc.bEndAnimation	= false;
			aniGaugeExpectAcc.SetMaxLoopCnt(0);
			aniGaugeExpectAcc.UpdateAnimationRecursively();
		}
	}
	
	/// <summary>
	/// Reached when the cursor returns to zero during POWER outside the tutorial; it hides the
	/// gauge and returns the angler to standing.
	/// </summary>
	void SetFail()
	{
		Hide();
		
		if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION && GUIWaterDepth.shared != null)
		{
			GUIWaterDepth.shared.Hide();
		}
		
		GUICastingButton.shared.SetState(enCASTING_BUTTON_STATE.CAST_OUT);
		
		ProAngler.shared.SetState(enANGLER_ACTION_STATE.STAND);
		EffectCastingTarget.shared.CastingTargetOff();
	}
	
	
	public void FixedUpdate()
	{
		blinkAcc.FixedUpdate();
		
		//게이지에 따른 위치값들을 갱신시켜준다.
		UpdateMaxPower();
		UpdateAccStepSize();
		
		
		
		
		
		
		//현 시뮬레이션모드 예상 파워 영역표시.
		Vector2 vTargetInfo = StageCellTouch.shared.vCastingPoint;
		Vector2 vPowerInfo = CELL_CASTING_POWER.GetCastingPower(vTargetInfo);
		// Expected power from the touched casting point, using the same start-offset mapping as
		// fMaxPower.
		fExpectPowerRate = fGaugePowerStart + (vPowerInfo.x + vPowerInfo.y) * (1.0f - fGaugePowerStart);
		
		float fPos = 0.0f;
		
		// While either casting-UI explanation is shown, the marker is fixed at 0.7 instead of the
		// computed rate.
		if(GUITutorialActionState_ExplainCastingUI.shared != null  )
		{
			fPos = 0.7f;
		}
		else if( GUITutorialActionState_ExplainCastingUI_Arcade.shared != null )
		{
			fPos = 0.7f;
		}
		else
		{
			fPos = fExpectPowerRate;
		}
		
		// Keeps the marker at or before the gauge end.
		if( fPos >= 1.0f)
		{
			fPos = 1.0f;
		}
		
		//게이지 파워 바를 계산함.
		aniGaugeExpectPower.SetPosition(new Vector2(rcEntireGauge.xMin + rcEntireGauge.width * fPos, rcEntireGauge.yMax - 7));
		aniGaugeExpectPower.gameObject.SetActive(true);
		
		float fRevisionPowerSize = ProAngler.shared.GetRevisionPowerSize();
		// The revision sprite is centred on the marker and is 2×revision size wide, matching the
		// window that CheckGaugePosInExpectPower tests.
		sprPowerRevision.SetPosition(new Vector2(rcEntireGauge.xMin + rcEntireGauge.width * fPos- fRevisionPowerSize, rcEntireGauge.yMin));
		sprPowerRevision.SetScalePixel(new Vector2(fRevisionPowerSize * 2, rcEntireGauge.height));
		
		if(aniGaugeExpectPower.bEndAnimation)
		{
			aniGaugeExpectPower.UpdateAnimationRecursively();
		}
		
		
		
		
		if(state == enCASTING_GAUGE_STATE.POWER || state == enCASTING_GAUGE_STATE.ACC)
		{
			float modifyDeltaTime = 1.0f;
			if(ProAngler.shared.isLowStamina())
			{
				// A percentage speed-up; a value of 50 makes the cursor 1.5 times faster.
				modifyDeltaTime = 1.0f + (FishDifficultInfo.shared.lowStamina_CursorSpeedUP / 100.0f);
			}
			
			
			//회피미션 일 경우 이미션이 진행중일 경우 캐스팅 게이지가 움직이지 않도록 한다.
			bool bSpeechOn = true;
			// In the tutorial the cursor stands still while the assistant's speech is shown.
			if( StageManager.shared.bTutorialMode )
			{
				if( ProAssistant.IsSpeechON() )
				{
					bSpeechOn = false;
				}
			}
			
			// Equipment casting speed is added to the sweep time, with a floor of 1 second. For
			// example, 3 + (-0.5) gives 2.5 s, so a 0.02 s step moves 0.008.
			float fGaugeControlTime = fGaugeTime;
			fGaugeControlTime+=StageInvenItem.shared.GetTableEquipFeatureMerge().CastingSpeed;
			if( fGaugeControlTime <= 1.0f)
			{
				fGaugeControlTime = 1.0f;
			}
			
			if( bSpeechOn == true )
			{
				fPrevGaugePos = fGaugePos;
				fGaugePos += Time.deltaTime / fGaugeControlTime * fGaugeMovingDirection * modifyDeltaTime;
				
				// In the tutorial the cursor snaps onto the step-1 centre or the expected power as
				// it passes them.
				if(StageManager.shared.bTutorialMode)
				{
					if(bCheckedTutorial_Acc == false && state == enCASTING_GAUGE_STATE.ACC)
					{
						if(CheckGaugePosInAcc1Step(true))
						{
							float fCenter = fAccStep2_Size + fAccStep1_Size / 2;		//중앙값.
							fGaugePos = fCenter / rcEntireGauge.width;
							bCheckedTutorial_Acc = false;
						}
					}
					else if(bCheckedTutorial_ExpectPower== false && state == enCASTING_GAUGE_STATE.POWER)
					{
						if(CheckGaugePosInExpectPower(true))
						{
							fGaugePos = fExpectPowerRate;
							bCheckedTutorial_ExpectPower = false;
						}
					}
					
				}
				else if(state == enCASTING_GAUGE_STATE.ACC && CheckGaugePosInAcc1Step(true) ||
				        state == enCASTING_GAUGE_STATE.POWER && CheckGaugePosInExpectPower(true))
				{
					if(bGuideBtnActivate == false)
					{
						GUICastingButton.shared.SetGuideBtnActive_Once();
					}
					bGuideBtnActivate = true;
				}
				else
				{
					bGuideBtnActivate = false;
				}
			}
			
			
			
			// Reflects at max power and clears the tutorial power flag, so the return pass can
			// snap again.
			if(fGaugePos >= fMaxPower)
			{
				fGaugePos = fMaxPower;
				fGaugeMovingDirection = -1;
				aniMaxPowerCursor.bEndAnimation = false;
				aniMaxPowerCursor.bLoopEndToFirstFrame = true;
				aniMaxPowerCursor.SetMaxLoopCnt(1);
				
				bCheckedTutorial_ExpectPower = false;
			}
			
			// Outside the tutorial, reaching zero fails a POWER pass and grades an ACC pass at 0.
			// The tutorial case is handled below.
			if(fGaugePos < 0)
			{
				fGaugePos = 0;
				if(StageManager.shared.bTutorialMode == false)
				{
					if(state == enCASTING_GAUGE_STATE.POWER)
					{
						SetFail();
					}
					else if(state == enCASTING_GAUGE_STATE.ACC)
					{
						SetAcc();
					}
				}
			}
		}
		
		// Before completion the fill follows the cursor. Afterwards it shows the chosen power,
		// while the cap shows the accuracy point.
		if (state < enCASTING_GAUGE_STATE.COMPLETE)
		{
			sprGauge.SetScalePixel(new Vector2(rcEntireGauge.width * fGaugePos, rcEntireGauge.height));
		}
		else
		{
			
			sprGauge.SetScalePixel(new Vector2(rcEntireGauge.width * fPowerSet, rcEntireGauge.height));
		}
		aniGaugeCap.SetPosition(new Vector2(rcEntireGauge.xMin + rcEntireGauge.width * fGaugePos, rcEntireGauge.yMin));
		
		
		// The tutorial never fails. When the cursor returns to zero, the gauge is reset, set to
		// READY and tapped straight back into POWER, and the assistant speaks again.
		if(StageManager.shared.bTutorialMode && fGaugeMovingDirection == -1  && fGaugePos == 0)
		{
			InitGaugeData();
			fGaugeMovingDirection = 1;
			state = enCASTING_GAUGE_STATE.READY;
			Tap();
			
			if(StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
				ProAssistant.Speech(407110080u);
			else
				ProAssistant.Speech(407120060u);
		}
	}
	
	/// <summary>
	/// True in any state except NONE, SHOW and READY, meaning a cast has been started.
	/// </summary>
	public bool isCastingProgress()
	{
		return state != enCASTING_GAUGE_STATE.NONE &&
				state != enCASTING_GAUGE_STATE.SHOW &&
				state != enCASTING_GAUGE_STATE.READY;
	}
	
	public float GetfCastingPower()
	{
		// Removes the start offset and has a floor of 0.01. A setting of 0.525 gives
		// (0.525-0.05)/0.95 = 0.5, and a refused setting of 0 gives 0.01.
		float fCasting = ((fPowerSet - fGaugePowerStart)/(1.0f - fGaugePowerStart));
		
		if(fCasting <= 0.01f)
		{
			fCasting = 0.01f;
		}
		return fCasting;
	}
	
	void OnDestroy()
	{
		// Clears the shared reference so nothing reaches the destroyed gauge through it.
		shared = null;
	}

}
