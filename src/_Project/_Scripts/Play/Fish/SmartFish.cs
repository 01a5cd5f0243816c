/*
 * Drives the single hooked fish during a fight, from hook-up to release. Hooking_Awakeup loads the
 * fish's table data, stamina and jump effects, then enters the AWAKEUP action. Each FixedUpdate
 * forwards to the current entry of the actions array, which SetState switches between. It also
 * recovers stamina while control is steady. The Swim helpers step the shared lure position through
 * castable cells. Stamina, grade and difficulty live on this component and are read by the action
 * objects through the static shared reference.
 */
using System;
using UnityEngine;


public class SmartFish : MonoBehaviour
{
	public enFISH_GRADE testGrade = enFISH_GRADE.MAX;
	public int testFishID = 0;
	
	protected internal enSMART_FISH_ACTION_STATE	state			= enSMART_FISH_ACTION_STATE.NONE;
	protected internal enSMART_FISH_DIRECTION		direction		= enSMART_FISH_DIRECTION.RIGHT;
	protected internal enSMART_FISH_SHAKE			fishShake		= enSMART_FISH_SHAKE.NONE;
	
	/// <summary>
	/// Static and shared by every instance; Awake clears it, so GetfMaxStamina falls back to 100
	/// until a fish is hooked.
	/// </summary>
	public static BF2TableElementFish table								= null;
	protected internal	stUserFishInfo userFishInfo						= new stUserFishInfo();
	protected internal enFISH_GRADE	grade;
	protected internal float		fLength								= 0.0f;
	protected internal float		fWeight								= 0.0f;
	protected internal enTREASURE_BOX_TYPE treasureBoxType;
	
	protected internal AnimationPlay		aniJumpFish				= null;
	protected internal AnimationPlay		aniJumpSplash			= null;
		
	protected internal enMULTI_ITEM			multiItem				= enMULTI_ITEM.NONE;
	protected internal AnimationPlay		aniMultiItem			= null;
	
	/// <summary>
	/// One slot per action state, indexed by the state enum's integer value; the six slots are
	/// filled in Initialize_Action.
	/// </summary>
	internal SmartFishActionBase[] actions	= new SmartFishActionBase[6];
	protected internal float	fActionPlayingTime					= 0.0f;
	
	protected	internal float	stamina									= 0.0f;
	
	protected	internal float	fSwimSpeed								= 0.0f;
	protected	internal float	fHighTensionHeadShakeRemainTime			= 0.0f;
	protected	internal float	fStableTensionHeadShakeRemainTime		= 0.0f;
	
	// for StaminaRecover
	protected	internal int	goodControls_For_StaminaRecover				= 0;
	/// <summary>
	/// Lure travel in feet since the good-control streak was last reset; at 5 feet the streak is
	/// dropped.
	/// </summary>
	protected	internal float	goodControls_For_StaminaRecover_MoveLength	= 0.0f;	
	/// <summary>
	/// Lure depth in feet from the previous FixedUpdate, used to measure per-tick movement.
	/// </summary>
	protected	internal float	fPrev_FishingGutFeet						= 0.0f;
	
	protected internal SETextMesh_Play textCount						= null;
	
	public bool bNeedGroggyIntoGroggyState 								= false;
	
	protected internal int knockOutCount								= 0;
	
	/// <summary>
	/// Bumped on every SetState and zeroed each FixedUpdate, so a SetState nested inside StateOff
	/// or StateOn can be detected.
	/// </summary>
	private int stateCallCount											= 0;
	
	public static SmartFish shared										= null;
	
    private void Initialize_Action()
    {
    	// The NONE state uses the plain base action, so switching to NONE just runs the base
    	// StateOff/StateOn.
    	actions[(int)enSMART_FISH_ACTION_STATE.NONE]		= new SmartFishActionBase(this);
    	actions[(int)enSMART_FISH_ACTION_STATE.AWAKEUP]		= new SmartFishActionAwakeUp(this);
    	actions[(int)enSMART_FISH_ACTION_STATE.SWIM]		= new SmartFishActionSwim(this);
    	actions[(int)enSMART_FISH_ACTION_STATE.HEAD_SHAKE]	= new SmartFishActionHeadShake(this);
    	actions[(int)enSMART_FISH_ACTION_STATE.GROGGY]		= new SmartFishActionGroggy(this);
    	actions[(int)enSMART_FISH_ACTION_STATE.TUTORIAL_SWIM]	= new SmartFishActionTutorialSwim(this);
    	
    	// Runs StateOff and StateOn on the NONE action, so the array must be fully built before
    	// this call.
    	SetState(enSMART_FISH_ACTION_STATE.NONE);
    }
    
    /// <summary>
    /// Creates the HUD fight silhouette, stamina gauge and counter text once per scene, each hidden
    /// until a fight shows it. In multiplayer it also creates the star effect used for item drops.
    /// </summary>
    private void LoadResources()
    {
    	// fish silhouette and text
    	FishingSilhouetteAni		silhouette = AnimationPlay.CreateAnimationPlay<FishingSilhouetteAni>(BF2FilePath.EFFECT + "FISH_FIGHTING.ANI", 1); 
    	silhouette.gameObject.name = "FishingSilhouetteAni";
    	silhouette.gameObject.SetActive(false);
    	
    	FishingStaminaSpr stamina = SpritePlay.CreateSpritePlay<FishingStaminaSpr>(BF2FilePath.HUD + "UI_INGAME_FISH_STAMINA.ISP", 0);
    	stamina.gameObject.name = "FishingStaminaSpr";
    	stamina.gameObject.SetActive(false);
    	
    	textCount			= SETextMesh_Play.CreateTextMeshPlay(401040370u);
    	textCount.SetCenterAlignment();
    	textCount.gameObject.SetActive(false);
    	
    	BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B2, silhouette);
    	BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.F2, stamina);
    	BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.F2, textCount);
    	
    	// multi item
    	if( MultiplayData.shared.MultiplayActive ) {
    		aniMultiItem = AnimationPlay.CreateAnimationPlay("Data/08_EFFECT/UI_STAR.ANI", 1);
	    	aniMultiItem.gameObject.SetActive(false);

	    	BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.F2, aniMultiItem);
    	}
    }
    
	void Awake()
	{
		// Publishes this instance before anything else, because the resources and actions created
		// below may reach it through shared.
		shared	= this;
		
		gameObject.SetActive(false);
		
		LoadResources();
		Initialize_Action();
		
		// Clears the static table so stamina falls back to 100 until Hooking_Awakeup assigns a
		// row.
		table = null;
	}
	
	public void Hooking_Awakeup(BF2TableElementFish table_, 
								enFISH_GRADE		grade_, 
								float fLength_, float fWeight_, 
								enTREASURE_BOX_TYPE boxType_)
	{
		bNeedGroggyIntoGroggyState			= false;
		
		userFishInfo						= new stUserFishInfo();
		userFishInfo.fishID					= table_.UIID;
		userFishInfo.grade					= grade_;
		userFishInfo.fWeight				= fWeight_;
		userFishInfo.fLength				= fLength_;
		
		treasureBoxType						= boxType_;
		
		table								= table_;
		grade 								= grade_;
		fLength 							= fLength_;
		fWeight 							= fWeight_;
		
		stamina								= GetfMaxStamina();
		
		// Grades 0 and 1 start with one knockout already counted; higher grades start at zero.
		if( (int)grade <= 1 )
			knockOutCount					= 1;
		else
			knockOutCount					= 0;
		
		FishingStaminaSpr.shared.SetGauge(1.0f, true);
		
		// State is set directly, with no StateOff call, so that whatever action was active last
		// time is not ended again before AWAKEUP starts. Warm-up is re-armed on the swim action
		// for the new fish.
		state								= enSMART_FISH_ACTION_STATE.NONE;
		(actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim).bWarmingUp	= true;
		
	
		SetState(enSMART_FISH_ACTION_STATE.AWAKEUP);
		
		gameObject.SetActive(true);
	
		// Both effects load the same file picked by silhouette kind minus one (kind 3 gives
		// FISH_JUMP_2.ANI) and differ only in the animation index. They are created per hook and
		// freed in FishResourceUnLoad.
		aniJumpFish			= AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_JUMP_" + (table.silhouetteKind - 1) + ".ANI", 0);
		aniJumpSplash		= AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_JUMP_" + (table.silhouetteKind - 1) + ".ANI", 2);
    	
    	BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B0_5, aniJumpFish);
    	BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B0_5, aniJumpSplash);
    	
    	aniJumpFish.gameObject.SetActive(false);
    	aniJumpSplash.gameObject.SetActive(false);
    	
    	fSwimSpeed							= 200.0f;
    	SetupHeadShakeRemainTime();
    	
    	goodControls_For_StaminaRecover				= 0;
    	goodControls_For_StaminaRecover_MoveLength	= 0.0f;
    	
    	// tutorial save
		if( StageManager.shared.tableStage.UIID == 301010090u && table.UIID == 201010440u ) {
			UserStageInfo.shared.theme1_CustumInfo.bAL_Opening			= false;
			UserStagePlayInfo stagePlayInfo								= UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
			stagePlayInfo.timeLastPlay									= DateTime.UtcNow;
			UserStageInfo.shared.SaveToLocal();
		}
		
		multiItem							= enMULTI_ITEM.NONE;
		// Range(0, 100) yields 0 to 99, so values 0 to 29 give a 30% chance of an item drop in
		// multiplayer.
		if( MultiplayData.shared.MultiplayActive && UnityEngine.Random.Range(0, 100) < 30 )
		{
			do {
				// Rerolls HELP_GUARD while the player already holds one; every other result is
				// kept at once.
				multiItem = MultiItemDropInfo.shared.GetRandom();
			} while( multiItem == enMULTI_ITEM.HELP_GUARD && GUIStageMultiItem.shared.HasItem(enMULTI_ITEM.HELP_GUARD) );
			
			if( multiItem == enMULTI_ITEM.HELP_BIGFISH || multiItem == enMULTI_ITEM.HELP_FISHES || multiItem == enMULTI_ITEM.HELP_GROUNDBAIT || multiItem == enMULTI_ITEM.HELP_GUARD )
				aniMultiItem.SetAnimation(1);
			else
				aniMultiItem.SetAnimation(2);

			// A fish carrying an item skips the normal fight and goes straight to GROGGY,
			// overriding the AWAKEUP set above.
			shared.SetState(enSMART_FISH_ACTION_STATE.GROGGY);
		}
		
		if( multiItem == enMULTI_ITEM.NONE && GUIStageMultiUserInfo.shared != null ) {
			GUIStageMultiUser myinfo	= GUIStageMultiUserInfo.shared.GetGUIMultiUser(MultiplayData.shared.GetMyUser().serverUserInfo.Nickname);
			// Shows the catch as a percentage of the stage's clear experience, e.g. 5 kg against
			// 50 exp displays 10.
			myinfo.SetFishWeight(fWeight_ * 100.0f / StageManager.shared.GetClearExp());
			myinfo.SetFishBonus(0.0f);
		}
	}
	
	public void GoodBye()
	{
		if( GUIStageLightTutorial.shared != null )
			GUIStageLightTutorial.shared.OffTutorial();

		// State is reset without SetState, so the current action gets no StateOff call.
		state	= enSMART_FISH_ACTION_STATE.NONE;
		this.gameObject.SetActive(false);
		textCount.gameObject.SetActive(false);
	}
	
	public void FishResourceUnLoad()
	{
		if( aniJumpFish != null ) {	// For Exception.
			aniJumpFish.Destroy();
		}
		
		aniJumpFish		= null;
		
		if( aniJumpSplash != null ) { // For Exception.
			aniJumpSplash.Destroy();
		}
		
		aniJumpSplash	= null;

		BF2SceneLevel.shared.UnLoadUnUsedAssets("SmartFish-FishResourceUnLoad");
	}
		
	/// <summary>
	/// Runs StateOff on the old action, then StateOn on the new one with the previous state as
	/// argument. If either callback calls SetState itself, the counter moves on and this outer call
	/// leaves state as the inner call set it.
	/// </summary>
	public void SetState(enSMART_FISH_ACTION_STATE newState)
	{
		fActionPlayingTime			= 0.0f;
		
		
		stateCallCount++;
		int saveStatCallCount = stateCallCount;
		actions[(int)state].StateOff(newState);
		actions[(int)newState].StateOn(state);
		
		if( saveStatCallCount == stateCallCount )
			state 					= newState;
	}
	
	void FixedUpdate()
	{
		// Reset each physics tick so the counter only compares calls within one SetState chain.
		stateCallCount				= 0;
		
		// Time stops for the fish while the stage is paused or the lighting animation plays, so
		// fActionPlayingTime does not advance.
		if( BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 )
			return;
		
		if( ProAngler.shared.animationLightingPlay.gameObject.activeSelf )
			return;
			
		fActionPlayingTime			+= Time.deltaTime;
		
		actions[(int)state].FixedUpdate();
		
		float fFeetLength	= CELL_SIZE.GetFeetLengthFromLB(WellMadeFishingGut.shared.vLure);

		if( IsRampageAway() == false && state != enSMART_FISH_ACTION_STATE.GROGGY )
		{
			// Movement is summed in absolute feet, so reeling back and forth also breaks the
			// streak.
			goodControls_For_StaminaRecover_MoveLength	+= Mathf.Abs(fPrev_FishingGutFeet - fFeetLength);
			if( goodControls_For_StaminaRecover_MoveLength >= 5.0f )
				UnSet_GoodControls_For_StaminaRecover();
		}
		fPrev_FishingGutFeet			= fFeetLength;
		
		if( goodControls_For_StaminaRecover >= 5 )
		{
			FishingStaminaSpr.shared.ShowRecoverEffect();
			
			// Recovers a percentage of max stamina per second; max 100 with a setting of 10 gives
			// 10 per second, or 0.2 on a 0.02 s tick.
			AddStamina(GetfMaxStamina() * (FishDifficultInfo.shared.groggyAdd_ContinuesGoodBySec / 100.0f) * Time.deltaTime);
			if( GUIStageSinglePoint.shared != null )
				GUIStageSinglePoint.shared.AddSinglePoint(PlaySinglePointInfo.shared.recoverFish_Deduct * (Time.deltaTime/0.1f), true); 

		}	
	}
	
	public void UnSet_GoodControls_For_StaminaRecover()
	{
		goodControls_For_StaminaRecover					= 0;
		goodControls_For_StaminaRecover_MoveLength 		= 0.0f;
		
		FishingStaminaSpr.shared.HideRecoverEffect();
	}
	
	void LateUpdate()
	{
	}
	
	public void ShowWaterSplash(Vector2 vPos)
	{
		aniJumpSplash.gameObject.SetActive(true);
		aniJumpSplash.SetAnimation(2);
		// Routes the end callback through PlayEndDelegate so the current action hears about it
		// before the splash is hidden.
		aniJumpSplash.playEndDelegate 	= PlayEndDelegate;
		aniJumpSplash.bEndAnimation 	= false;
		// One loop only, so the splash ends by itself and fires the end delegate.
		aniJumpSplash.SetMaxLoopCnt(1);
		aniJumpSplash.SetPosition(vPos);
	}
	
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		// The current action is told about every finished effect, not only the splash.
		actions[(int)state].PlayEnd(obj);
		
		if( obj == aniJumpSplash )
			aniJumpSplash.gameObject.SetActive(false);
	}
	
	private void EventOccurDelegate(PlayObjectBase obj, AnimationEventBase eventBase)
	{
		actions[(int)state].EventOccur(eventBase);
	}
	
	/// <summary>
	/// Rampage adds 2 on top of GetDifficult, e.g. 6 becomes 8.
	/// </summary>
	public int GetDifficultRampage()
	{
		int difficult = GetDifficult();
		
		if( IsRampage() == true )
			return difficult + 2;
		else
			return difficult;
	}
	
	public int GetDifficult()
	{
	    int tmpUpperValue = 0;
        if (FishingFloatAni.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE) // treasure box fishing: difficulty +1
            tmpUpperValue = 1;
        if (StageSytatiaSteal.shared != null
            && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING) // thief stealing the catch: difficulty +2
            tmpUpperValue += 2;

		// Example: table bonus 2, grade 3 and a treasure box give 2 + 3 + 1 = 6; adding an active
		// steal makes it 8.
		int nDifficult = table.plusDifficult + (int)grade + tmpUpperValue;
		
		return nDifficult;
	}
	
    /// <summary>
    /// Builds a focus rectangle around the lure and asks the stage camera to show it. The lure
    /// point is first widened to a 3:2 ratio, then the rect is clamped so its right edge stays
    /// within 480–960 and its top within 0–320.
    /// </summary>
    public SERect ControlFocusRect()
    {
    	Vector2 vCastingLB 			= BF2Screen.FlipY(WellMadeFishingGut.shared.vLure);	
    	
    	// Pushes the shorter axis out to a 3:2 ratio; e.g. (300, 400) has 300/3 = 100 < 400/2 =
    	// 200, so x becomes 600.
    	if( vCastingLB.x / 3.0f < vCastingLB.y / 2.0f )
    		vCastingLB.x	= vCastingLB.y / 2.0f * 3.0f;
    	else
    		vCastingLB.y	= vCastingLB.x / 3.0f * 2.0f;
    		
    	vCastingLB					= BF2Screen.FlipY(vCastingLB);
    	
    	float fExtraWidth			= 140.0f;
    	// Keeps the extra margin at the same 3:2 ratio: 140 wide by about 93.3 tall.
    	float fExtraHeight			= fExtraWidth / 3.0f * 2.0f;
    	
    	SERect s					= new SERect(0.0f, vCastingLB.y - fExtraHeight,
    											 vCastingLB.x + fExtraWidth, 640.0f); // LB
    	
    	if( s.right < 480.0f )		s.right = 480.0f;
    	if( s.top > 320.0f )		s.top	= 320.0f;
    	if( s.top < 0.0f )			s.top	= 0.0f;
    	if( s.right > 960.0f )		s.right = 960.0f;
    	
    	float	fTransformPosSpeed 		= Vector2.Distance(BF2Stage.shared.GetCurrentMap().stageTransform.vFromPosition, BF2Stage.shared.GetCurrentMap().stageTransform.vFocusToPosition);
    	float	fTransformScaSpeed 		= Vector2.Distance(BF2Stage.shared.GetCurrentMap().stageTransform.vFromScale, 	   BF2Stage.shared.GetCurrentMap().stageTransform.vFocusToScale);
    	float	fTransformPlusTime;
    	fTransformPosSpeed 				*= 0.001f; // 1000pixel / 1s;
		// Distances can be NaN when the stage transform's vectors are invalid; those become 0.
		if( float.IsNaN(fTransformPosSpeed) == true )	fTransformPosSpeed = 0.0f;
    	fTransformScaSpeed 				*= 10.0f;  // 0.1f / 1s;
		if( float.IsNaN(fTransformScaSpeed) == true )	fTransformScaSpeed = 0.0f;
    	fTransformPlusTime				= Mathf.Max(fTransformScaSpeed, fTransformPosSpeed);
    	if( fTransformPlusTime < 0.1f)	fTransformPlusTime = 0.0f;
    	
    	BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(s, -1000, 0.3f);
    	
    	return s;
    }
	
	public bool SwimToBack(float fSwimSpeed)
	{
		WellMadeFishingGut.shared.SwimToBackWithFeet(fSwimSpeed);
		
		return true;
	}
	
	public bool Swim(float fDeltaTime, float fSwimSpeed)
	{
		return Swim(fDeltaTime, fSwimSpeed, false);
	}
	
	/// <summary>
	/// Moves the lure down. The distance is inversely tied to fSwimSpeed and halved; speed 200 over
	/// 0.02 s gives 0.01. It walks in steps of at most 10, checking each point for a castable cell.
	/// If any step lands outside, it returns false and leaves the lure where it was.
	/// </summary>
	public bool SwimToDown(float fDeltaTime, float fSwimSpeed)
	{
		float fFeet						= 1.0f / fSwimSpeed * 200.0f * fDeltaTime;
		
		fFeet							/= 2.0f;
		
		if( fFeet <= 0.0f )
			return false;
		
		Vector2 v						= WellMadeFishingGut.shared.vLure;
		while( fFeet > 0.0f )
		{
			float f						= 0.0f;
			if( fFeet < 10.0f )
				f 						= fFeet;
			else
				f						= 10.0f;
				
			v.y							+= f;

			BF2Stage_Cell	c2			= ((BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell() as BF2Stage_Cell);
			BF2Stage_Cell_Info info		= c2.GetCellInfoFromScreenPos(BF2Screen.FlipY(v));
			
			fFeet						-= f;
			
			if( info == null || info.bCastingEnable == false )
				return false;
		}
		
		WellMadeFishingGut.shared.vLure	= v;

		return true;
	}
	
	/// <summary>
	/// Same stepping as SwimToDown but horizontal and not halved; speed 200 over 0.02 s moves 0.02.
	/// </summary>
	public bool SwimToRight(float fDeltaTime, float fSwimSpeed)
	{
		float fFeet			= 1.0f / fSwimSpeed * 200.0f * fDeltaTime;
		if( fFeet <= 0.0f )
			return false;
		
		Vector2 v						= WellMadeFishingGut.shared.vLure;
		while( fFeet > 0.0f )
		{
			float f						= 0.0f;
			if( fFeet < 10.0f )
				f 						= fFeet;
			else
				f						= 10.0f;
				
			v.x							+= f;

			BF2Stage_Cell	c2			= ((BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell() as BF2Stage_Cell);
			BF2Stage_Cell_Info info		= c2.GetCellInfoFromScreenPos(BF2Screen.FlipY(v));
			
			fFeet						-= f;
			
			if( info == null || info.bCastingEnable == false )
				return false;
		}
		
		WellMadeFishingGut.shared.vLure	= v;

		return true;
	}
	
	/// <summary>
	/// Mirror of SwimToRight, moving toward smaller x with the same per-step castable check.
	/// </summary>
	public bool SwimToLeft(float fDeltaTime, float fSwimSpeed)
	{
		float fFeet			= 1.0f / fSwimSpeed * 200.0f * fDeltaTime;
		if( fFeet <= 0.0f )
			return false;
		
		Vector2 v						= WellMadeFishingGut.shared.vLure;
		while( fFeet > 0.0f )
		{
			float f						= 0.0f;
			if( fFeet < 10.0f )
				f 						= fFeet;
			else
				f						= 10.0f;
				
			v.x							-= f;

			BF2Stage_Cell	c2			= ((BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell() as BF2Stage_Cell);
			BF2Stage_Cell_Info info		= c2.GetCellInfoFromScreenPos(BF2Screen.FlipY(v));
			
			fFeet						-= f;
			
			if( info == null || info.bCastingEnable == false )
				return false;
		}
		
		WellMadeFishingGut.shared.vLure	= v;

		return true;
	}
	
	/// <summary>
	/// Rotates the lure's casting-power vector and converts it back to a screen point. Weak power
	/// (at or below 0.1, clamped to 0.1) raises the effective fSwimSpeed divisor less, so the turn
	/// grows. At power 0.5 and speed 200, 0.02 s turns 0.009 degrees. Unless bIgnoreDistrict is
	/// set, each step of at most 1 degree must land on a castable cell or the lure stays put.
	/// </summary>
	public bool Swim(float fDeltaTime, float fSwimSpeed, bool bIgnoreDistrict)
	{
		Vector2 vPower					= CELL_CASTING_POWER.GetCastingPower(WellMadeFishingGut.shared.vLure);
		
		float	fPower 					= vPower.y;
		if( fPower <= 0.1f )
			fPower						= 0.1f;
			
		fSwimSpeed						*= fPower / 0.5f;

		float fDegree			= 90.0f / fSwimSpeed * fDeltaTime;
		
		Vector2  vCasting 		= Vector2.zero;
		if( fDegree <= 0.0f )
			return false;
		
		while( fDegree > 0.0f )
		{
			float f					= 0.0f;
			if( fDegree < 1.0f )
				f 					= fDegree;
			else
				f					= 1.0f;
			
			// The step angle is multiplied by the integer value of direction, so direction sets
			// the turn's sign and scale.
			BF2Math.v2Rotate(ref vPower, f * (int)shared.direction);
				
			vCasting				= CELL_CASTING_POWER.GetCastingPowerToCastingPoint(vPower);
			
			BF2Stage_Cell	c2			= ((BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell() as BF2Stage_Cell);
			BF2Stage_Cell_Info info		= c2.GetCellInfoFromScreenPos(BF2Screen.FlipY(vCasting));
			
			fDegree					-= f;
			
			if( bIgnoreDistrict == false ) {
				if( info == null || info.bCastingEnable == false )
					return false;
			}
		}
		WellMadeFishingGut.shared.vLure		= vCasting;
		
		return true;
	}
	
	public bool IsbCanMoveSwimReactionTime()
	{
		return (actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim).bCanMoveSwimReactionTime;
	}
	
	public bool IsRampageAway()
	{
		if( IsRampage() == false )
			return false;
		
		return (actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim).fRampageAwayLength > 0.0f;
	}
	
	public bool IsRampage()
	{
		return (actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim).bRampage;
	}
	
	public bool IsWarmingUp()
	{
		return (actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim).bWarmingUp;
	}
	
	/// <summary>
	/// An absolute threshold of 10 points, not a fraction of max stamina.
	/// </summary>
	public bool IsLowStamina()
	{
		return stamina < 10.0f;
	}
	
	public float GetfMaxStamina()
	{
		if( table == null )
			return 100.0f;
			
		if( table.maxStamina == 0.0f )
			return 100.0f;
			
		float fStamina = table.maxStamina;
		if( MultiplayData.shared.MultiplayActive ) {
			// Multiplayer fish are weaker, e.g. 200 becomes 120.
			fStamina *= 0.6f;
		}
			
		return fStamina;
	}
	
	public void AddStamina(float fValue)
	{
		// 다시 이전 상태로 되돌아 올 수 없게 한다. 
		if( bNeedGroggyIntoGroggyState == true )
			return;
			
		// Remembers whether stamina was above zero, so only the drop from positive to zero
		// triggers groggy and counts a knockout.
		bool bSave 		= stamina > 0.0f;
		
		stamina			+= fValue;
		if( stamina <= 0.0f )
			stamina		= 0.0f;
			
		if( stamina == 0.0f && bSave == true ) {
			bNeedGroggyIntoGroggyState	= true;
			knockOutCount++;
		}
		
		// Clamped after the groggy check, so gains above max are discarded.
		if( stamina >= GetfMaxStamina() )
			stamina 	= GetfMaxStamina();
			
		FishingStaminaSpr.shared.SetGauge(stamina / GetfMaxStamina(), false);
	}
	
	/// <summary>
	/// Same as SetupHeadShakeRemainTime but seeded from the minimum shake time instead of a random
	/// one.
	/// </summary>
	public void SetupHeadShakeRemainTime_MinimumTime()
	{
		fHighTensionHeadShakeRemainTime 	= FishDifficultInfo.shared.GetShakeMinimumTime(StageManager.shared.playMode, GetDifficultRampage());
		// The angler's head-shake event percentage shortens the wait, e.g. 10 s with 20 becomes 8
		// s. The stable-tension timer is then 1.5 times that, or 12 s.
		fHighTensionHeadShakeRemainTime 	-= fHighTensionHeadShakeRemainTime * (ProAngler.shared.anglerData.headShakeEvent / 100.0f);		
		fStableTensionHeadShakeRemainTime 	= fHighTensionHeadShakeRemainTime * 1.5f;
	}
	
	public void SetupHeadShakeRemainTime()
	{
		fHighTensionHeadShakeRemainTime 	= FishDifficultInfo.shared.GetShakeRandomTime(StageManager.shared.playMode, GetDifficultRampage());
		fHighTensionHeadShakeRemainTime 	-= fHighTensionHeadShakeRemainTime * (ProAngler.shared.anglerData.headShakeEvent / 100.0f);		
		fStableTensionHeadShakeRemainTime 	= fHighTensionHeadShakeRemainTime * 1.5f;
	}

	void OnDestroy()
	{
		shared	= null;
	}
}
