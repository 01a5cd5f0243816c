/*
 * Drives the player's angler in a fishing stage as a singleton component. Awake publishes the
 * instance in shared, loads the angler, lighting, emotion-effect and float animations into map
 * layer C, and builds a table of per-state action objects indexed by enANGLER_ACTION_STATE. Touch,
 * FixedUpdate, accelerometer, animation-end and animation-event callbacks are forwarded to the
 * action for the current state, and SetState switches actions. It also updates the stage gauges in
 * UserStagePlayingData (good, bad, stamina), combo and streak counters, and the fever, confusion,
 * low-stamina and lighting timers that FixedUpdate counts down. Further methods derive casting
 * distance, accuracy, tension zone and upgrade or golden fish percentages from angler data,
 * equipment and stage mode.
 */
using UnityEngine;
using System;

// ----------------------------------------------------------------------------
public class ProAngler : MonoBehaviour
{
	protected internal int currentFish_badCount;	// 현재 물고기와 싸우는 중에 발생한 Bad 의 횟수 (Bad 핸들 delegate 용.) 
	/// <summary>
	/// Positive values count consecutive successes; ControlFailed resets a positive value to zero
	/// and then decrements, so negative values count consecutive failures.
	/// </summary>
	protected internal int controlCount;			// 연속 콘트롤 성공의 갯수
	/// <summary>
	/// Counts consecutive perfect shakes from 0 up to 5 and then wraps to 0 in ControlSuccess; a
	/// plain head shake or a failed control drives it below zero instead.
	/// </summary>
	protected internal int shakeControlCount;		// 연속 풀기 성공의 갯수

	protected internal AnglerInfoData anglerData;
	protected internal enANGLER angler;
	/// <summary>
	/// Slots for MINIGAME_END, the LONGCAST states and FISHING_TREASURE are filled only in matching
	/// stage modes; other unfilled slots stay null.
	/// </summary>
	internal AnglerActionBase[] actions = new AnglerActionBase[15];
	/// <summary>
	/// Path of the float that is currently loaded; LoadFloat recreates the float only when the new
	/// path differs from this one.
	/// </summary>
	string lastFloatPath = string.Empty;
	protected internal AnimationPlay aniExhaust;
	protected internal AnimationPlay aniConfuse;
	protected internal AnimationPlay aniExclamation;
	protected AnimationPlay	animationPlay;
	/// <summary>
	/// The lighting animation is shown in place of animationPlay while fLightingTime runs;
	/// fishingGut is created in LoadResources and inserted under animationPlay's own object
	/// manager.
	/// </summary>
	protected internal AnimationPlay animationLightingPlay;	protected internal WellMadeFishingGut fishingGut;
	/// <summary>
	/// Seconds of confusion left; FixedUpdate counts it down and hides aniConfuse at zero, and
	/// IsConfuse is true while it is positive.
	/// </summary>
	float	fConfuseTime = 0f;
	/// <summary>
	/// Consecutive successful controls in single play; ControlFailed resets it, and so does
	/// reaching the current max-combo target.
	/// </summary>
	public	int comboCount;
	/// <summary>
	/// Set by ControlSuccess when the combo hits 10 or the current max-combo target; nothing in
	/// this class clears it.
	/// </summary>
	public	bool	bNeedCheckComboRampage = false;
	/// <summary>
	/// Seconds of fever left, set by SetFeverTime; IsFeverTime is true while it is positive.
	/// </summary>
	public	float	fFeverTime;
	/// <summary>
	/// Lighting duration requested while SetLighting could not apply it; FixedUpdate retries the
	/// request on every unpaused step.
	/// </summary>
	public	float	fReserveLightingTime;
	public	float	fLightingTime;
	/// <summary>
	/// Seconds of the exhaustion effect left; in multiplayer isLowStamina depends on this timer
	/// alone.
	/// </summary>
	public	float	fLowStaminaTime;
	public	enANGLER_ACTION_STATE state;
	/// <summary>
	/// Layer index recorded when the float is first inserted, so later reloads put the new float at
	/// the same position in the layer.
	/// </summary>
	int	floatLayerInManager = 0;

	FishingFloatAni		fishingFloatAni;
	float		fAccelTime;
	Vector3		vAccel;
	float		fLateUpdateTime;
	protected internal Vector3		vCurrentAcc;
	
	public static ProAngler shared = null;
	/// <summary>
	/// Must run after LoadResources, because it hooks delegates on animationPlay. SetState(STAND)
	/// runs while state still holds its default value, so the initial StateOff call goes to
	/// actions[0].
	/// </summary>
	void Initialize_Action()
	{
		actions[(int)enANGLER_ACTION_STATE.NONE]			= new AnglerActionBase(this);
		actions[(int)enANGLER_ACTION_STATE.STAND]			= new AnglerActionStand(this);
		actions[(int)enANGLER_ACTION_STATE.CASTING_PREPARE] = new AnglerActionCastingPrepare(this);
		actions[(int)enANGLER_ACTION_STATE.CASTING]			= new AnglerActionCasting(this);
		actions[(int)enANGLER_ACTION_STATE.WAITING_BITE]	= new AnglerActionWaitingBite(this);
		actions[(int)enANGLER_ACTION_STATE.NIBBLE]			= new AnglerActionNibble(this);
		actions[(int)enANGLER_ACTION_STATE.BITE]			= new AnglerActionBite(this);
		actions[(int)enANGLER_ACTION_STATE.HOOKING]			= new AnglerActionHooking(this);
		actions[(int)enANGLER_ACTION_STATE.FISHING]			= new AnglerActionFishing(this);
		actions[(int)enANGLER_ACTION_STATE.SUCCESS]			= new AnglerActionSuccess(this);
		actions[(int)enANGLER_ACTION_STATE.MISSING]			= new AnglerActionMissing(this);
		
		// The minigame end action exists only in minigame stages.
		if (StageManager.shared.bMinigame) {
			actions[(int)enANGLER_ACTION_STATE.MINIGAME_END] = new AnglerActionMinigameEnd(this);
		}
		
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST) {
			actions[(int)enANGLER_ACTION_STATE.CASTING_PREPARE_LONGCAST] = new AnglerActionCastingPrepare_LongCast(this);
			actions[(int)enANGLER_ACTION_STATE.CASTING_LONGCAST] = new AnglerActionCasting_LongCast(this);
		}
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE) {
			actions[(int)enANGLER_ACTION_STATE.FISHING_TREASURE] = new AnglerActionFishing_Treasure(this);
		}

		SetState(enANGLER_ACTION_STATE.STAND);
		
		// Routes play-end and animation events of the main angler animation to the action for the
		// current state.
		animationPlay.playEndDelegate = new PlayEndDelegate( PlayEndDelegate );
		animationPlay.eventOccurDelegate = new EventOccurDelegate( EventOccurDelegate );
		animationPlay.bAlwaysChildPlay = true;
	}
	
	/// <summary>
	/// Both the main and the lighting animation come from the same character file, with different
	/// start frames. Both are appended to map layer C, the main one first.
	/// </summary>
	void LoadResources() {
		string filePath = BF2FilePath.CHARACTER +  anglerData.ResourceFile + ".ANI";
		
		animationPlay = AnimationPlay.CreateAnimationPlay(filePath, 0);
		animationPlay.SetPosition(anglerData.Position);
		animationPlay.gameObject.name = "ProAngler";

		// Starts hidden; SetLighting and FixedUpdate swap it with animationPlay.
		animationLightingPlay = AnimationPlay.CreateAnimationPlay(filePath, 31);
		animationLightingPlay.gameObject.SetActive(false);
		animationLightingPlay.gameObject.name = "ProAngler-Lighting";
		animationLightingPlay.SetPosition(anglerData.Position);
		
		BF2Stage_Map_Layer mapLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C);
		mapLayer.stageTransform.playObjectManager.InsertToLast(animationPlay);
		mapLayer.stageTransform.playObjectManager.InsertToLast(animationLightingPlay);

		//////////////////////////////////////////
		// 주변 낚시 상태 이펙트 로딩.
		//////////////////////////////////////////		
		aniExclamation = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_EMOTION.ANI", 0);
		aniExclamation.gameObject.SetActive(false);
		aniExclamation.SetPlayEnd_InActivate();
		// Each of these three anglers gets its own vertical offset above the angler position; any
		// other angler gets no SetPosition call here.
		if (angler == enANGLER.BRANDEN) {
			aniExclamation.SetPosition(anglerData.Position + new Vector2(0,   -80));
		} else if (angler == enANGLER.JOE) {
			aniExclamation.SetPosition(anglerData.Position + new Vector2(0,	  -100));
		} else if (angler == enANGLER.ARIEL) {
			aniExclamation.SetPosition(anglerData.Position + new Vector2(0,   -100));
		}
		mapLayer.stageTransform.playObjectManager.InsertToLast(aniExclamation);
	  
		//////////////////////////////////////////
		if (MultiplayData.shared.MultiplayActive == true) 
		{
			aniConfuse = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_EMOTION.ANI", 1);
			aniConfuse.gameObject.SetActive(false);
			aniExhaust = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_EMOTION.ANI", 2);
			aniExhaust.gameObject.SetActive(false);
			
			if (angler == enANGLER.BRANDEN) {
				aniConfuse.SetPosition(anglerData.Position + new Vector2(0,   -135));
				aniExhaust.SetPosition(anglerData.Position + new Vector2(0,   -100));
			} else if (angler == enANGLER.JOE) {
				aniConfuse.SetPosition(anglerData.Position + new Vector2(0,	  -145));
				aniExhaust.SetPosition(anglerData.Position + new Vector2(0,   -120));
			} else if (angler == enANGLER.ARIEL) {
				aniConfuse.SetPosition(anglerData.Position + new Vector2(0,   -145));
				aniExhaust.SetPosition(anglerData.Position + new Vector2(0,   -120));
			}

			mapLayer.stageTransform.playObjectManager.InsertToLast(aniExhaust);
			mapLayer.stageTransform.playObjectManager.InsertToLast(aniConfuse);
		}

		// The line is a fresh GameObject that is linked back to this angler and managed under the
		// angler animation's object manager.
		fishingGut = new GameObject("WellMadeFishingGut").AddComponent<WellMadeFishingGut>();
		fishingGut.proAngler = this;
		animationPlay.GetPlayObjectManager().InsertToLast(fishingGut);
		
		// The true argument makes LoadFloat append the float and record its layer index.
		LoadFloat(true);
	}

	//////////////////////////////////////////
	// 상점에 들어갔다 나올 경우 낚시대 diff 만 로딩.
	//////////////////////////////////////////		
	public void LoadFloat(bool bFirstLoad) {
		int	StartFrame = 0;
		//////////////////////////////////////////
		// 찌 로딩.
		//////////////////////////////////////////
		string path;
		BF2TableElementEquip tableEquip = BF2Table.shared.GetElement_EQUIP(UserStagePlayingData.shared.applyItem_Float);
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST) {
			path = BF2FilePath.MINIGAME + "MINI_SYTATIA.ANI";
			StartFrame = 28;
		} else {
			if (tableEquip == null) {
				path = "Data/09_FLOATS/UI_INGAME_DEFAULT_FLOAT.ANI";
				StartFrame = 11;
			} else {
				path = "Data/09_FLOATS/" + tableEquip.GetResName();
				StartFrame = 11;
			}
		}
		
		// If the path is the same as before, the existing float is kept as it is.
		if (path.Equals(lastFloatPath) == false) {
			if (fishingFloatAni != null) {
				// The old float is destroyed before its replacement is created, so only one float
				// exists at a time.
				fishingFloatAni.Destroy();
			}
			fishingFloatAni = AnimationPlay.CreateAnimationPlay<FishingFloatAni>(path, StartFrame);
			fishingFloatAni.gameObject.SetActive(false);
			if (bFirstLoad) {
				BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.C, fishingFloatAni);
				floatLayerInManager = fishingFloatAni.nLayerInManager;
			} else {
				// A reload inserts at the index recorded on the first load, so the new float keeps
				// the old float's draw order among the other layer objects.
				int _nLayerInManager = floatLayerInManager;
				BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C).stageTransform.playObjectManager.Insert(_nLayerInManager, fishingFloatAni);
			}
		}

		lastFloatPath = path;
	}
	
	/// <summary>
	/// The order matters: shared is set first, and resources load before the actions that hook
	/// animationPlay's delegates. The input delegates are registered under id 218, which OnDestroy
	/// uses to remove them.
	/// </summary>
	void Awake()
	{
		shared = this;
		angler = StageManager.shared.angler;
		anglerData = AnglerInfo.shared.GetAnglerInfo(StageManager.shared.angler);
		
		LoadResources();
		Initialize_Action();

		// 입력 처리기 추가.
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin(TouchBegin),
			new DelegateMethod_TouchMove(TouchMove),
			new DelegateMethod_TouchEnd(TouchEnd), 218);
	}
	
	/// <summary>
	/// The current state's action decides whether it handles the touch, and its return value is
	/// passed back to the input system.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {
		return actions[(int)state].TouchBegin(vLTPos, touch);
	}
	
	/// <summary>
	/// Move and end events are received but ignored; only TouchBegin reaches the actions.
	/// </summary>
	public void TouchMove(Vector2 vLTPos, BF2Touch touch) {
	}
	
	public void TouchEnd(Vector2 vLTPos, BF2Touch touch) {
	}
	
	/// <summary>
	/// The state field is updated only after both calls, so it still holds the old state during
	/// StateOff and StateOn. Passing the current state calls StateOff and StateOn on the same
	/// action.
	/// </summary>
	public void SetState(enANGLER_ACTION_STATE newState) {
		actions[(int)state].StateOff(newState);	// OFF 을 먼저 함, ON 보다 먼저 불려야 됨.
		actions[(int)newState].StateOn(state); // 전 상태를 인수로 넘김.

		state = newState;
	}
	
	/// <summary>
	/// Nothing runs while the stage is paused. The timers are counted down in this order: low
	/// stamina, confusion, fever (single play only), lighting. While the lighting animation is
	/// active, any reserved lighting and the action's FixedUpdate are skipped.
	/// </summary>
	void FixedUpdate()
	{
		if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0) {
			return ;
		}
		
		if (fLowStaminaTime > 0f) {
			fLowStaminaTime -= Time.deltaTime;
			if (fLowStaminaTime <= 0f) {
				aniExhaust.bMotionChangeOccur = true;
				aniExhaust.gameObject.SetActive(false);
			}
		}
		
		if (fConfuseTime > 0f) {
			fConfuseTime -= Time.deltaTime;
			if (fConfuseTime <= 0f) {
				aniConfuse.bMotionChangeOccur = true;
				aniConfuse.gameObject.SetActive(false);
			}
		}
		
		if (MultiplayData.shared.MultiplayActive == false) {
			// In multiplayer fFeverTime is not counted down here. In single play it is clamped at
			// zero, so IsFeverTime turns false.
			fFeverTime -= Time.deltaTime;
			if (fFeverTime < 0f) {
				fFeverTime = 0f;
			}
		}

		if (animationLightingPlay != null && animationLightingPlay.gameObject.activeSelf) {
			fLightingTime -= Time.deltaTime;
			if (fLightingTime <= 0f) {
				fLightingTime = 0f;
				animationLightingPlay.bMotionChangeOccur = true;
				animationLightingPlay.gameObject.SetActive(false);
				animationPlay.gameObject.SetActive(true);
				// If lighting ends during FISHING, the line, silhouette and stamina objects hidden
				// by SetLighting are shown again, and the angler switches to MISSING.
				if (state == enANGLER_ACTION_STATE.FISHING) {
					WellMadeFishingGut.shared.gameObject.SetActive(true);
					FishingSilhouetteAni.shared.gameObject.SetActive(true);
					FishingStaminaSpr.shared.gameObject.SetActive(true);
					SetState(enANGLER_ACTION_STATE.MISSING);
				}
			}
			return ;
		}
		
		// Retries the deferred request; SetLighting clears fReserveLightingTime once it accepts
		// it.
		if (fReserveLightingTime > 0f) {
			SetLighting(fReserveLightingTime);
		}

		actions[(int)state].FixedUpdate();
	}
	
	/// <summary>
	/// Feeds the device acceleration to the current action every frame. Any exception thrown by the
	/// action is caught and ignored here.
	/// </summary>
	void Update()
	{
		try {
			actions[(int)this.state].AddAccelerometer(Input.acceleration, 0);
		} catch {
		}
	}
	
	void PlayEndDelegate( PlayObjectBase obj ) {
		actions[(int)state].PlayEnd();
	}

	void EventOccurDelegate(PlayObjectBase	obj, AnimationEventBase eventBase) {
		actions[(int)state].EventOccur(eventBase);
	}
	
	/// <summary>
	/// Returns 10 while the angler has low stamina and 15 otherwise.
	/// </summary>
	public float GetRevisionPowerSize() {
		if (isLowStamina()) {
			return 10f;
		}
		return 15f;
	}
	
	/// <summary>
	/// The CASTING minigame uses a fixed 20. Otherwise the angler's low-stamina or normal step-1
	/// accuracy is used; step 2 below follows the same pattern.
	/// </summary>
	public int GetAccuracy_Step1() {
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING) {
			return 20;
		} else if (isLowStamina()) {
			return anglerData.accuracy_NoStamina_Step1;
		} else {
			return anglerData.accuracy_Step1;
		}
	}
	
	public int GetAccuracy_Step2() {
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING) {
			return 20;
		} else if (isLowStamina()) {
			return anglerData.accuracy_NoStamina_Step2;
		} else {
			return anglerData.accuracy_Step2;
		}
	}
	
	/// <summary>
	/// In multiplayer only the exhaustion timer counts. In single play fever prevents low stamina;
	/// otherwise the stamina gauge must be at or below zero, so a stamina of 0 outside fever
	/// returns true.
	/// </summary>
	public bool isLowStamina() {
		if (MultiplayData.shared.MultiplayActive == true) {
			if (fLowStaminaTime > 0f) {
				return true;
			} else {
				return false;
			}
		}
		if (IsFeverTime() == true) {
			return false;
		}
		return UserStagePlayingData.shared.GetPlayingData().stamina <= 0;
	}
	
	/// <summary>
	/// Removes the input delegates registered in Awake under the same id.
	/// </summary>
	void OnDestroy()
	{               
		shared = null;

		InputControl.shared.DEL_DelegateMethod(218);
	}
	
	public void FocusEndDelegate( PlayObjectBase playObjectBase ) {
		actions[(int)state].FocusEnd();
	}

	void SetStaticImageModeComplete() {
		animationPlay.SetAnimation(19); // Static Image Mode
		animationPlay.bEndAnimation = false;
		animationPlay.SetMaxLoopCnt(0);

		if (GUIPopupFishingResult.shared != null) {
			GUIPopupFishingResult.shared.Show();
		}
	}

	//게이지 Bad 증가
	public void AddBad(float fValue)
	{
		currentFish_badCount++;

		if (MultiplayData.shared.MultiplayActive == false) {
			UserStagePlayingData.shared.GetPlayingData().bad += fValue;
			
			if (UserStagePlayingData.shared.GetPlayingData().bad <= 0) {
				UserStagePlayingData.shared.GetPlayingData().bad = 0;
			}

			if (UserStagePlayingData.shared.GetPlayingData().bad >= 100f) {
				UserStagePlayingData.shared.GetPlayingData().bad = 100f;
			}

			if (GUIFishingGaugeBad.shared != null) {
				GUIFishingGaugeBad.shared.SetGaugeWithValue(UserStagePlayingData.shared.GetPlayingData().bad, false);
			}
		}
	}
	
	//게이지 Good Exp 증가
	public bool AddGood(float fValue, bool bControlGood)
	{
		return AddGood(fValue, bControlGood, false);
	}	

	/// <summary>
	/// fValue is truncated toward zero to two decimals, for example 1.239 becomes 1.23 and -0.005
	/// becomes 0. The font is shown for any non-negative value, zero included. The good gauge is
	/// clamped to 0..GetClearExp(). The method returns true in every case.
	/// </summary>
	public bool AddGood(float fValue, bool bControlGood, bool bProgressSound)
	{
		int ValueBy100 = (int)(fValue * 100);
		fValue = ValueBy100 / 100.0f;

		UserStagePlayingData.shared.GetPlayingData().good += fValue;
		
		if (fValue >= 0) 
		{
			if (StageManager.shared.bMinigame) {
				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.GOOD);
			}
			else {
				// Outside minigames, WOW is shown only when the fish is head-shaking and its
				// head-shake action reports bControlSuccess; every other case shows GOOD.
				if (SmartFish.shared.state == enSMART_FISH_ACTION_STATE.HEAD_SHAKE) 
				{
					if (((SmartFishActionHeadShake)SmartFish.shared.actions[(int)enSMART_FISH_ACTION_STATE.HEAD_SHAKE]).bControlSuccess) {
						GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.WOW);
					}
					else {
						GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.GOOD);
					}
				}
				else {
					GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.GOOD);
				}
			}
		}

		if (bControlGood && GUIStageMultiUserInfo.shared != null) {
			// The control point is kept in hundredths: a value of 1.5 adds 150. The bonus shown is
			// the accumulated points divided by the clear exp, so 150 against a clear exp of 300
			// gives 0.5.
			MultiplayData.shared.fishing_controlPoint += (uint)(fValue*100);
			GUIStageMultiUser gui_multiUser = GUIStageMultiUserInfo.shared.GetGUIMultiUser(MultiplayData.shared.GetMyUser().serverUserInfo.Nickname);
			gui_multiUser.SetFishBonus((float)MultiplayData.shared.fishing_controlPoint / StageManager.shared.GetClearExp());
		}

		if (UserStagePlayingData.shared.GetPlayingData().good <= 0)
			UserStagePlayingData.shared.GetPlayingData().good = 0;

		if (UserStagePlayingData.shared.GetPlayingData().good >= StageManager.shared.GetClearExp()) {
			UserStagePlayingData.shared.GetPlayingData().good = StageManager.shared.GetClearExp();
		}
		
		if (GUIFishingGaugeGood.shared != null) {
			GUIFishingGaugeGood.shared.SetGaugeWithValue( UserStagePlayingData.shared.GetPlayingData().good, false, bProgressSound );
		}

		return true;
	}
	
	/// <summary>
	/// Does nothing in minigames and in multiplayer. Stamina is clamped to 0..anglerData.stamina,
	/// while the font shows the requested change even if clamping cut it.
	/// </summary>
	public void AddStamina(float fValue)
	{
		if (StageManager.shared.bMinigame)
			return ;
		
		if (MultiplayData.shared.MultiplayActive) {
			return ;
		}
		
		UserStagePlayingData.shared.GetPlayingData().stamina += fValue;
		
		if (UserStagePlayingData.shared.GetPlayingData().stamina <= 0) {
			UserStagePlayingData.shared.GetPlayingData().stamina = 0;	
		}

		if (UserStagePlayingData.shared.GetPlayingData().stamina >= anglerData.stamina) {
			UserStagePlayingData.shared.GetPlayingData().stamina = anglerData.stamina;
		}
		
		if (GUIFishingGaugeStamina.shared != null) {
			GUIFishingGaugeStamina.shared.SetGaugeWithValue(UserStagePlayingData.shared.GetPlayingData().stamina, false);
		}
		
		if (GUIFishingStaminaFont.shared != null) {
			GUIFishingStaminaFont.shared.ShowFont(fValue);
		}
	}
	
	/// <summary>
	/// Max-combo target for the current tier: tier 0 needs 10, tier 1 needs 15, and higher tiers
	/// need 20.
	/// </summary>
	public int GetCurrentMaxComboConditionCount() {
		if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount == 0) {
			return 10;
		} else if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount == 1) {
			return 15;
		} else {
			return 20;
		}
	}
	
	public void ControlSuccess(bool bHeadShake, bool bShakePerfect)
	{
		if (StageManager.shared.bTutorialMode == false)
			SmartFish.shared.goodControls_For_StaminaRecover++;

		float fExtraValue_ComboBonus = 0f;
		// The combo only grows in single play, outside the tutorial and for non-perfect-shake
		// controls. It stops growing once comboMaxCount reaches the length of comboBonusForMax.
		if (MultiplayData.shared.MultiplayActive == false 
			&& StageManager.shared.bTutorialMode == false 
			&& bShakePerfect == false)
		{
			if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount < FishGaugeInfo.shared.comboBonusForMax.Length) {
				// The combo grows while the fish still has stamina, or once it has already reached
				// 5.
				if (SmartFish.shared.stamina > 0 || comboCount >= 5)
				{
					if (comboCount < 0) {
						comboCount = 0;
					}

					comboCount++;

					// The rampage check is flagged at combo 10 or at the tier's target, for
					// example 15 in tier 1. The count must be a bonus count and the fish must not
					// be low on stamina.
					if (FishGaugeInfo.shared.isComboBounsCount(shared.comboCount) && SmartFish.shared.IsLowStamina() == false) {
						if (shared.comboCount == 10) {
							bNeedCheckComboRampage = true;
						} else if (shared.comboCount == GetCurrentMaxComboConditionCount()) {
							bNeedCheckComboRampage = true;
						}
					}

					if (comboCount >= 5 && GUIFishingComboBase.shared != null) {
						GUIFishingComboBase.shared.Show();
						GUIFishingComboBase.shared.SetGauge(comboCount);
					}

					// The per-count bonus is replaced by the tier's max bonus on the exact target
					// hit. For example, in tier 0 the tenth combo uses comboBonusForMax[0].
					fExtraValue_ComboBonus = FishGaugeInfo.shared.GetComboBonus(comboCount);
					if (comboCount == GetCurrentMaxComboConditionCount()) {
						fExtraValue_ComboBonus = FishGaugeInfo.shared.comboBonusForMax[UserStagePlayingData.shared.GetPlayingData().comboMaxCount];
					}
				}
			}
		}

		if (controlCount < 0) {
			controlCount = 0;
		}

		controlCount++;

		// 연속 풀기 성공 팝업
		if (bShakePerfect)
		{                      
			if (shakeControlCount < 0) {
				shakeControlCount = 0;
			}
			
			if (shakeControlCount < 5) {
				GUIFishingFont.shared.ShowFont((enGUI_FISHING_FONT_ANI)shakeControlCount, true);
			} else {
				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.GODLIKE, true);
			}

			// The tally moves from the previous level to the new one, so each streak is counted
			// once at its highest level. For example, a third perfect in a row does [1]-- and
			// [2]++.
			if (shakeControlCount > 0) {
				UserStagePlayingData.shared.GetPlayingData().perfectMovements[shakeControlCount-1]--;
				UserProfileInfo.shared.perfectMovements[shakeControlCount-1]--;
			}
			UserStagePlayingData.shared.GetPlayingData().perfectMovements[shakeControlCount]++;
			UserProfileInfo.shared.perfectMovements[shakeControlCount]++;

			shakeControlCount++;
			
			// Bonus fish groups by streak length: 5 fish for the first perfect, 15 for the second
			// to fourth, and 30 for the fifth. After the fifth the streak wraps to 0.
			if (shakeControlCount == 1) {
				EffectBonusFishGroup.shared.ShowFishGroup(5, enBONUS_FISH_GROUP_TYPE.RANDOM);
			} else if (shakeControlCount == 2) {
				EffectBonusFishGroup.shared.ShowFishGroup(15, enBONUS_FISH_GROUP_TYPE.RANDOM);
				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.SHOW_TIME, false);
			} else if (shakeControlCount == 3) {
				EffectBonusFishGroup.shared.ShowFishGroup(15, enBONUS_FISH_GROUP_TYPE.RANDOM);
			} else if (shakeControlCount == 4) {
				EffectBonusFishGroup.shared.ShowFishGroup(15, enBONUS_FISH_GROUP_TYPE.RANDOM);
			} else if (shakeControlCount == 5) {
				EffectBonusFishGroup.shared.ShowFishGroup(30, enBONUS_FISH_GROUP_TYPE.RANDOM);
				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.SHOW_TIME, false);
			}
			
			if (shakeControlCount >= 5)
				shakeControlCount = 0;
			
			// Only the rewarded path increments fishing_bonus. Stamina is added on both paths.
			if (SmartFish.shared.stamina <= 0 && comboCount < 5) {
				// 체력이 없는 상태라면 Good 보너스는 반영하지 않음.
				AddGood(0, true);
			} else {
				MultiplayData.shared.fishing_bonus++;
				AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.GoodGaugeAdd_perfect + fExtraValue_ComboBonus), true);
			}

			AddStamina(FishGaugeInfo.shared.staminaAdd_perfect);
		}
		else	// 일반 연타 완료
		{
			// A plain head shake ends any perfect streak and extends the negative count instead.
			if (bHeadShake) {
				if (shakeControlCount > 0) {
					shakeControlCount = 0;
				}
				
				shakeControlCount--;
			}

			// When the tier's target is reached, it shows the reward effects for that tier at the
			// max marker. This path reads GUIFishingComboBase.shared directly, so that object must
			// exist. Vibration happens only while fNoneVibTime is not positive.
			if (comboCount == GetCurrentMaxComboConditionCount()) {
				Vector2 pos = GUIFishingComboBase.shared.aniMax.GetWorldPosition();
				pos.y += 20;
				
				if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount == 0) {
					EffectBonusFishGroup.shared.ShowFishGroup(5, enBONUS_FISH_GROUP_TYPE.RANDOM);
					GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.COMBO_20_1, true);
					if (GUIStageSinglePoint.shared != null) {
						GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.comboStep1_Bonus, pos);
					}
				} else if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount == 1) {
					EffectBonusFishGroup.shared.ShowFishGroup(7, enBONUS_FISH_GROUP_TYPE.RANDOM);
					GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.COMBO_20_2, true);
					if (GUIStageSinglePoint.shared != null) {
						GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.comboStep2_Bonus, pos);
					}
				} else if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount == 2) {
					EffectBonusFishGroup.shared.ShowFishGroup(20, enBONUS_FISH_GROUP_TYPE.RANDOM);
					GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.COMBO_20_3, true);
					GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.SHOW_TIME, false);
					if (GUIStageSinglePoint.shared != null) {
						GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.comboStep3_Bonus, pos);
					}
				}

				if (StageVibrate.shared.fNoneVibTime <= 0)
					StageVibrate.shared.VibrateScratch(0.5f);
			}

			if (SmartFish.shared.stamina <= 0 && comboCount < 5) {
				// 체력이 없는 상태라면 Good 보너스는 반영하지 않음.
				AddGood(0, true);
			} else {
				AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.controlAdd_good + fExtraValue_ComboBonus), true);
			}
		}
		
		// Records the tier that was reached, moves to the next tier and restarts the combo. For
		// example, in tier 0 with combo 10, maxComboCount[0] goes up and the next target is 15.
		if  ( MultiplayData.shared.MultiplayActive == false 
			&& comboCount >= GetCurrentMaxComboConditionCount()) {
			
			UserStagePlayingData.shared.GetPlayingData().maxComboCount[UserStagePlayingData.shared.GetPlayingData().comboMaxCount]++;
			UserStagePlayingData.shared.GetPlayingData().comboMaxCount++;
			comboCount = 0;
		}
	}

	public void ControlFailed()
	{
		ControlFailed(true);
	}

	/// <summary>
	/// In single play the combo always resets, and the tier resets to 0 unless every tier is
	/// already used. With bAddBad false the streak counters and the bad gauge stay untouched.
	/// </summary>
	public void ControlFailed(bool bAddBad)
	{
		if (MultiplayData.shared.MultiplayActive == false)
		{
			comboCount=0;
			if (UserStagePlayingData.shared.GetPlayingData().comboMaxCount < FishGaugeInfo.shared.comboBonusForMax.Length) {
				UserStagePlayingData.shared.GetPlayingData().comboMaxCount = 0;
			}
		}
		
		if (GUIFishingComboBase.shared != null) {
			GUIFishingComboBase.shared.SetGauge(comboCount);
			GUIFishingComboBase.shared.Hide();
		}
		
		if (bAddBad)
		{
			// Both streaks switch to failure counting: 4 becomes -1, and -2 becomes -3.
			if (controlCount > 0) {
				controlCount = 0;
			}

			controlCount--;

			if (shakeControlCount > 0) {
				shakeControlCount = 0;
			}

			shakeControlCount--;
			SmartFish.shared.UnSet_GoodControls_For_StaminaRecover();
			AddBad(FishGaugeInfo.shared.BadGaugeAdd_badControl);
			
			GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.BAD, 
					  FishGaugeInfo.shared.BadGaugeAdd_badControl);
		}
	}
	
	/// <summary>
	/// Sums each tier's max bonus times the number of times that tier was reached, for example
	/// counts [2,1,0] give 2*b0 + b1. comboBonusForMax must be at least as long as maxComboCount.
	/// </summary>
	public float GetMaxComboPoint() {
		float point = 0;
		for (int i = 0; i < UserStagePlayingData.shared.GetPlayingData().maxComboCount.Length; i++) {
			point += FishGaugeInfo.shared.comboBonusForMax[i] * UserStagePlayingData.shared.GetPlayingData().maxComboCount[i];
		}
		return point;
	}
	
	/// <summary>
	/// Weights the tallies for streak levels 0 to 4 by the integer part of each level's gauge
	/// value, then clamps the total to 0..100. For example, tallies [3,1,0,0,0] give 3*Great +
	/// 1*Perfect.
	/// </summary>
	public int GetPerfectControlPoint() {
		int point = 0;
		for (int i = 0; i < 5; i++) {
			if (i == 0) {
				point += UserStagePlayingData.shared.GetPlayingData().perfectMovements[i] * (int)FishGaugeInfo.shared.BadGaugeReduce_Great;
			} else if (i == 1) {
				point += UserStagePlayingData.shared.GetPlayingData().perfectMovements[i] * (int)FishGaugeInfo.shared.BadGaugeReduce_Perfect;
			} else if (i == 2) {
				point += UserStagePlayingData.shared.GetPlayingData().perfectMovements[i] * (int)FishGaugeInfo.shared.BadGaugeReduce_Excellent;
			} else if (i == 3) {
				point += UserStagePlayingData.shared.GetPlayingData().perfectMovements[i] * (int)FishGaugeInfo.shared.BadGaugeReduce_Fantastic;
			} else if (i == 4) {
				point += UserStagePlayingData.shared.GetPlayingData().perfectMovements[i] * (int)FishGaugeInfo.shared.BadGaugeReduce_GodLike;
			}
		}
		if (point <= 0)
			point = 0;
		if (point >= 100)
			point = 100;
		return point;
	}
	
	public bool IsFeverTime() {
		return fFeverTime > 0f;
	}
	
	/// <summary>
	/// feverTime is taken as minutes, so 0.5 gives 30 seconds. The fever gauge is shown in every
	/// mode, but the font and the burning effect appear only in single play.
	/// </summary>
	public void SetFeverTime() {
		fFeverTime = FishDifficultInfo.shared.feverTime * 60f;
		
		if (GUIFishingFeverTime.shared != null) {
			GUIFishingFeverTime.shared.Show();
		}
		
		if (MultiplayData.shared.MultiplayActive == false) {
			if (GUIFishingFont.shared != null) {
				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.FEVERTIME, true);
			}
		
			EffectSpecial.shared.ShowBurning();
		}
	}
	
	/// <summary>
	/// The CASTING minigame always gives 100. Otherwise the angler's base distance plus the
	/// equipment's range is clamped to 40..100. The low-stamina cut comes after the clamp, so 70
	/// with a 20 percent cut gives 56, and the result can drop below 40.
	/// </summary>
	public float GetfMaxDistance() {
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING) {
			return 100f;
		}
		
		float fCastingDistance = anglerData.maxDistance + StageInvenItem.shared.GetTableEquipFeatureMerge().CastingRange;
		if (fCastingDistance <= 40) {
			fCastingDistance = 40;
		}
		
		if (fCastingDistance >= 100) {
			fCastingDistance = 100;
		}
		
		if (isLowStamina()) {
			// 스테미너가 고갈되어 있으면 비거리 감소.
			fCastingDistance = fCastingDistance * ((100f - FishDifficultInfo.shared.lowStamina_ReduceCastingPower) / 100f);
		}

		return fCastingDistance;
	}
	
	/// <summary>
	/// Only the upper bound of 90 is applied; there is no lower clamp.
	/// </summary>
	public float GetfHightensionBar() {
		float fZone = anglerData.highTensionBar + StageInvenItem.shared.GetTableEquipFeatureMerge().HighTensionZone;
		if (fZone >= 90)
			fZone = 90f;
		return fZone;
	}
	
	/// <summary>
	/// Restarts the effect from frame zero and shows it; FixedUpdate hides it again after fTime
	/// seconds.
	/// </summary>
	public void SetConfuse(float fTime) {
		fConfuseTime = fTime;
		aniConfuse.bEndAnimation = false;
		aniConfuse.SetFrameZero();
		aniConfuse.SetMaxLoopCnt(0);
		
		aniConfuse.gameObject.SetActive(true);
	}
	
	public bool IsConfuse() {
		return fConfuseTime > 0f;
	}
	
	public void SetLowStaminaTime(float fTime) {
		fLowStaminaTime = fTime;
		aniExhaust.bEndAnimation = false;
		aniExhaust.SetFrameZero();
		aniExhaust.SetMaxLoopCnt(0);
		
		aniExhaust.gameObject.SetActive(true);
		
		// Only a standing angler has its animation refreshed here; other states are left alone.
		if (state == enANGLER_ACTION_STATE.STAND) {
			((AnglerActionStand)actions[(int)enANGLER_ACTION_STATE.STAND]).SetStandAnimation();
		}
	}
	
	public AnimationPlay GetAnimationPlay()
	{
		return this.animationPlay;
	}
	
	public void SetAnimation(enANGLER_ANI ani) {
		animationPlay.SetAnimation((int)ani);
	}
	
	/// <summary>
	/// Lighting is applied at once only in STAND, or in FISHING when the fish is in SWIM or GROGGY
	/// and its action has run for at least one second. Any other case stores fTime for FixedUpdate
	/// to retry. If lighting is already running, only the timer is replaced, not added to.
	/// </summary>
	public void SetLighting(float fTime)
	{
		// 낚시 중이면 Hit 일때만 적용 가능. 대기중이면 모두 불가.
		if (state == enANGLER_ACTION_STATE.FISHING) {
			if (SmartFish.shared.fActionPlayingTime < 1.0f) {
				fReserveLightingTime = fTime;
				return ;
			} else {
				if (SmartFish.shared.state != enSMART_FISH_ACTION_STATE.SWIM &&
					SmartFish.shared.state != enSMART_FISH_ACTION_STATE.GROGGY) {
					fReserveLightingTime = fTime;
					return ;	
				}
			}
		} else if (state != enANGLER_ACTION_STATE.STAND) {
			fReserveLightingTime = fTime;
			return ;
		}
		
		fReserveLightingTime = 0f;
		
		if (fLightingTime <= 0) {
			animationPlay.gameObject.SetActive(false);
			
			if (state == enANGLER_ACTION_STATE.FISHING) {
				WellMadeFishingGut.shared.gameObject.SetActive(false);
				FishingSilhouetteAni.shared.gameObject.SetActive(false);
				FishingStaminaSpr.shared.gameObject.SetActive(false);
			}
			
			animationLightingPlay.SetFrameZero();
			animationLightingPlay.SetMaxLoopCnt(0);
			animationLightingPlay.gameObject.SetActive(true);
		}
		
		fLightingTime = fTime;
	}
	
	/// <summary>
	/// Sums percentage points with no upper clamp: +5 at the active water depth,
	/// GetFeetLengthFromLB/15*0.5 (30 gives 1.0), aquaPoint/5000 capped at 2 (7500 gives 1.5), the
	/// angler's upgradeGrade, +10 for a PERFECT cast or +2 for GOOD, +10 more for a PERFECT cast
	/// with a fish-group cell, +20 in fever, the equipment's UpgradeMastery and +10 in tournament
	/// mode.
	/// </summary>
	public float GetUpgradeFishProbability()
	{
		float	fTotalPercent	= 0;

		float BossFishIncreaseRate = 0;
		if (GUIWaterDepth.shared != null && GUIWaterDepth.shared.currentWaterDepth == StageManager.shared.activeWaterDepth) {
			BossFishIncreaseRate = 5;
		}
		fTotalPercent += BossFishIncreaseRate;
		
		// 루어 무게에 대한 가중치 (15g 당 +0.5%)
		float fLureLength = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);
		float LureGramIncreaseRate = fLureLength / 15f * 0.5f;
		fTotalPercent += LureGramIncreaseRate;
		
		float fNewFishIncreaseRate = (float)(UserProfileInfo.shared.aquaPoint / 5000.0d);
		if (fNewFishIncreaseRate >= 2f) {
			fNewFishIncreaseRate = 2f;
		}
		fTotalPercent += fNewFishIncreaseRate;
		
		// 낚시꾼의 업그레이드 확률은 오직 낚시꾼에 의해서만 영향을 받음. (알림: 성공 연속 횟수는 낚시꾼의 확률에 영향을 주지 않음).
		float fAnglerIncreaseRate = anglerData.upgradeGrade;
		fTotalPercent += fAnglerIncreaseRate;

		// 혜택 업그레이드 물고기
		float ControlAddRate = 0;
		bool IsBenefitGoldenFish = false;
		if (GUICastingGauge.shared.IsExpectPower()) {
			if (GUICastingGauge.shared.accSetLevel == CastingPowerAccuracyLevel.PERFECT) {
				ControlAddRate += 10;
				IsBenefitGoldenFish = true;
			} else if (GUICastingGauge.shared.accSetLevel == CastingPowerAccuracyLevel.GOOD) {
				ControlAddRate += 2;
			}
		}
		fTotalPercent += ControlAddRate;
		
		// 금색 물고기 지역 미적중 시에 제외.
		float fGoldenFishIncreaseRate = 0;
		
		BF2Stage_Cell	cell	= ((BF2Stage_GameData)BF2Stage.shared.GetCurrentMap().GetGameData()).GetCell();
		BF2Stage_Cell_Info	curInfo	= cell.GetCellInfoFromScreenPos(
								BF2Screen.FlipY(WellMadeFishingGut.shared.vLure)).GetFishGroupAreaCenterCell(true);
		// The area bonus needs both a fish-group centre cell at the lure and a PERFECT cast.
		if (curInfo != null && IsBenefitGoldenFish) {
			fGoldenFishIncreaseRate = 10;
		}
		fTotalPercent += fGoldenFishIncreaseRate;
		
		if (IsFeverTime()) {
			fTotalPercent += 20;
		}
		
		// 임팩트 상시
		float MasteryIncreaseRate = StageInvenItem.shared.GetTableEquipFeatureMerge().UpgradeMastery;
		fTotalPercent += MasteryIncreaseRate;

		// 보스레이드 모드 업그레이드 물고기 10%
		float BossRaidIncreaseRate = 0;
		if (StageManager.bTournamentMode) {
			BossRaidIncreaseRate = 10;
		}
		fTotalPercent += BossRaidIncreaseRate;
		return fTotalPercent;		
	}

	/// <summary>
	/// Base of 10 in tournament mode, else 0.5, plus GetFeetLengthFromLB/15*0.1 (30 gives 0.2), +1
	/// in fever and +1 for a PERFECT cast. A PERFECT cast over a fish-group cell adds 1, or 6 when
	/// that cell has bGoldenFish. The equipment's FishGroupAddCount is added last.
	/// </summary>
	public float GetGoldenFishProbability()
	{
		float fTotalPercent = 0;
		
		// 기본 0.5% (보스레이드 일때 10%)
		float BaseIncreaseRate = 0;
		if(StageManager.bTournamentMode){
			BaseIncreaseRate = 10;
		}
		else{
			BaseIncreaseRate = 0.5f;
		}
		fTotalPercent += BaseIncreaseRate;
		
		// 루어의 무게는 황금 물고기 확율에 영향을 준다. (each 15g = 추가적 주는 0.1%)
		float fLureLength = CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);
		float LureGramIncreaseRate = fLureLength / 15f * 0.1f;
		fTotalPercent += LureGramIncreaseRate;
		
		// 피버상태
		float FeverAddRate = 0;
		if (IsFeverTime()) {
			FeverAddRate = 1;
		}
		fTotalPercent += FeverAddRate;
		
		// 황금물고기 (혜택을 받았을 시에만)
		float ControlAddRate = 0;
		bool IsBenefitGoldenFish = false;
		if (GUICastingGauge.shared.IsExpectPower()) {
			if ( GUICastingGauge.shared.accSetLevel == CastingPowerAccuracyLevel.PERFECT) {
				ControlAddRate += 1;
				IsBenefitGoldenFish = true;
			}
		}
		fTotalPercent+=ControlAddRate;
		
		// 황금물고기 지역
		float fGoldenFishIncreaseRate = 0;
		BF2Stage_Cell			cell	= ((BF2Stage_GameData)BF2Stage.shared.GetCurrentMap().GetGameData()).GetCell();
		BF2Stage_Cell_Info	cellInfo	= cell.GetCellInfoFromScreenPos(
									BF2Screen.FlipY(WellMadeFishingGut.shared.vLure)).GetFishGroupAreaCenterCell(true);
		if (cellInfo != null && IsBenefitGoldenFish) {
			fGoldenFishIncreaseRate = 1;
			if (cellInfo.bGoldenFish) {
				fGoldenFishIncreaseRate += 5;
			}
		}
		fTotalPercent += fGoldenFishIncreaseRate;

		// 임팩트 상시
		float HHHIncreaseRate = StageInvenItem.shared.GetTableEquipFeatureMerge().FishGroupAddCount;
		fTotalPercent += HHHIncreaseRate;
		
		return fTotalPercent;
	}
	
	void BossFishNotice() {
		GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD, 409020030, true);
	}
}
