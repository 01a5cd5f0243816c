/*
 * Drives the fishing float through its throw, landing, waiting, nibble and bite phases, and
 * decides which fish bites and whether a treasure box comes with it. Awake publishes the instance
 * as a singleton for the other game objects. Callers run SetThrow, then SetCastingDrop. The end of
 * the landing animation moves the float to WAITING, after which FixedPlay ticks a three-step loop:
 * waiting rolls for a nibble, nibble rolls for a bite or a return to waiting, and bite counts down
 * to a miss. OccurHooking ends the loop either by playing a treasure animation whose events steer
 * the lure or by handing the angler back to fishing mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class FishingFloatAni : AnimationPlay {
	/// <summary>
	/// Phase of lure movement while the treasure animation plays. Custom animation events in
	/// TreasureEvent_EventOccurDelegate set it, and FixedPlay reads it.
	/// </summary>
	private enum enTREASURE_HUNTER_FLOAT : int {
		NONE		= 0,
		FOLLOWING	= 1,
		RETURN		= 2,
	}
	
	public AnimationPlay aniFloatDropEff;
	/// <summary>
	/// Sway offset in degrees applied while throw animation 11 plays. UpdateTRS adds 10 per call
	/// and reverses direction once the magnitude passes 30, so the offset swings between -40 and
	/// 40.
	/// </summary>
	public float thorwWaveAngle;
	/// <summary>
	/// Seconds accumulated in the waiting step. It resets to 0 when a nibble roll fires.
	/// </summary>
	public float fWaitingNibble;
	/// <summary>
	/// Seconds accumulated in the nibble step. It resets when the step-change roll fires or when
	/// OccurHooking rolls in NIBBLE.
	/// </summary>
	public float fWaitingStepChange;
	public float fStep3Time;
	/// <summary>
	/// Number of failed nibble rolls. Any nonzero value forces the next roll to succeed, so at most
	/// one miss happens in a row.
	/// </summary>
	public int Step1FailedCount;
	/// <summary>
	/// When true, the nibble step skips both its period wait and the step-change roll and goes
	/// straight to a bite.
	/// </summary>
	public bool bDirect3Step;
	public enFISHING_FLOAT_STATE state;
	public BF2TableElementFish tableBiteFish;
	public enTREASURE_BOX_TYPE treasureBoxType;
	public AnimationPlay aniTreasure;
	public enFISH_GRADE gradeFish;
	public float fFishLength;
	public float fFishWeight;
	public BF2Stage_Cell_Info cellInfoNibble;
	/// <summary>
	/// True when the lure lies in a fish-group area. It shortens the nibble period by 2 and adds 30
	/// to the nibble chance.
	/// </summary>
	public bool bFishGroupNibble;
	/// <summary>
	/// Set by SetThrow and cleared in the drop-effect end callback, so the casting bonus is paid at
	/// most once per throw.
	/// </summary>
	public bool bNeedBonusGoodPoint;
	private FishingFloatAni.enTREASURE_HUNTER_FLOAT nTreasureHunterFloat;
	/// <summary>
	/// Either 1 or -1. It flips each time the sway passes its limit.
	/// </summary>
	public float throwWaveDir = 1f;
	public FishingFloatAni() {
	}
	public static FishingFloatAni shared = null;
	protected override void Awake() {
		FishingFloatAni.shared = this;
		base.Awake();
		this.bAlwaysChildPlay = true;
		// The float and its drop effect share one end callback, which tells them apart by the
		// object passed in.
		this.playEndDelegate = new PlayEndDelegate(this.PlayEndDelegate);
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST) {
			this.aniFloatDropEff = AnimationPlay.CreateAnimationPlay(this, BF2FilePath.MINIGAME + "MINI_SYTATIA.ANI", 28);
		}
		else {
			this.aniFloatDropEff = AnimationPlay.CreateAnimationPlay(this, BF2FilePath.EFFECT + "UI_INGAME_FLOAT_DROP.ANI", 0);
		}
		// The treasure animation is created unparented, inserted into the stage map layer, and
		// kept hidden until a hook with a treasure box.
		this.aniTreasure = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINI_BONUS.ANI", 0);
		this.aniTreasure.gameObject.SetActive(false);
		this.aniTreasure.SetScale(3f);
		BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.C, this.aniTreasure);
		this.aniFloatDropEff.SetScale(2f, 2f);
		this.aniFloatDropEff.gameObject.SetActive(false);
		this.aniFloatDropEff.playEndDelegate = new PlayEndDelegate(this.PlayEndDelegate);
	}
	/// <summary>
	/// Ignored while the float is inactive, so a hidden float never reacts to a late animation end.
	/// </summary>
	private void PlayEndDelegate(PlayObjectBase obj) {
		if (base.gameObject.activeSelf.Equals(false)) {
			return;
		}
		if (obj == this.aniFloatDropEff) {
			this.aniFloatDropEff.gameObject.SetActive(false);
			// In the casting and treasure minigames the drop effect only hides. SetBite also
			// replays the drop effect, and the BITE check keeps that replay from paying the
			// casting bonus again.
			if (!StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.CASTING) && !StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.TREASURE)) {
				if (this.state.Equals(enFISHING_FLOAT_STATE.BITE).Equals(false)) {
					this.bEndAnimation = false;
					if (this.bNeedBonusGoodPoint) {
						this.bNeedBonusGoodPoint = false;
						GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD_LONG, 401020100u, false);
						// The bonus is paid only when IsExpectPower holds. In simulation the
						// amount follows accSetLevel: 0 uses level 1 and 1 uses level 2, while any
						// other level pays nothing. Every other play mode uses the arcade amount.
						if (GUICastingGauge.shared.IsExpectPower()) {
							if (StageManager.shared.playMode.Equals(enSTAGE_PLAY_MODE.SIMULATION)) {
								if (GUICastingGauge.shared.accSetLevel.Equals(0)) {
									ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.castingAdd_Level1), true);
								}
								else if (GUICastingGauge.shared.accSetLevel.Equals(1)) {
									ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.castingAdd_Level2), true);
								}
							}
							else {
								ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.castingAdd_Level1_For_Arcade), true);
							}
						}
						EffectCastingTarget.shared.CastingTargetOff();
					}
				}
				GUIFloatCamera.shared.Show();
			}
		}
		else if (obj == this) {
			if (StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.LONGCAST)) {
				// Long cast: when drop animation 30 ends, the float switches to animation 29 with
				// max loop count 0, the setting the waiting and nibble animations also use.
				if (this.CurrAniIdx.Equals(30)) {
					base.SetAnimation(29);
					this.bEndAnimation = false;
					base.SetMaxLoopCnt(0);
				}
			}
			else if (this.CurrAniIdx.Equals(10)) {
				this.Step1FailedCount = 0;
				this.fWaitingNibble = 0f;
				this.fWaitingStepChange = 0f;
				this.fStep3Time = 0f;
				base.SetAnimation(6);
				this.bEndAnimation = false;
				base.SetMaxLoopCnt(0);
				this.state = enFISHING_FLOAT_STATE.WAITING;
			}
			else if (this.CurrAniIdx.Equals(9) || this.CurrAniIdx.Equals(8)) {
				base.SetAnimation(10);
				this.bEndAnimation = true;
			}
		}
	}
	public void SetThrow() {
		this.bNeedBonusGoodPoint = true;
		if (StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.LONGCAST)) {
			base.SetAnimation(28);
		}
		else {
			base.SetAnimation(11);
		}
		base.gameObject.SetActive(true);
		// Animation 11 is already set, so this call applies the first sway step.
		this.UpdateTRS(true);
		base.SetColor(new Color(1f, 1f, 1f, 1f));
		this.thorwWaveAngle = 0f;
		this.throwWaveDir = 1f;
		this.state = enFISHING_FLOAT_STATE.THROW;
	}
	public void SetCastingDrop() {
		// Unlike other modes, long cast always replays the float's drop animation. In the casting
		// minigame the float keeps its current animation and only the drop effect plays.
		if (StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.LONGCAST)) {
			this.UpdateTRS(false);
			base.SetAnimation(30);
			PlayObjectRoot.dicPlayEndDelegate.Remove(this);
			this.bEndAnimation = false;
			base.SetMaxLoopCnt(1);
			base.UpdateAnimationRecursively();
		}
		else {
			if (!StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.CASTING)) {
				this.UpdateTRS(false);
				base.SetAnimation(10);
				PlayObjectRoot.dicPlayEndDelegate.Remove(this);
				this.bEndAnimation = true;
				base.SetMaxLoopCnt(1);
				base.UpdateAnimationRecursively();
			}
			this.aniFloatDropEff.gameObject.SetActive(true);
			this.aniFloatDropEff.SetAnimation(0);
			this.aniFloatDropEff.bEndAnimation = false;
			this.aniFloatDropEff.SetMaxLoopCnt(1);
		}
	}
	public void Hide() {
		base.gameObject.SetActive(false);
	}
	/// <summary>
	/// Scale shrinks as the casting power's y grows: scale = (1 - y * 1.75) * 0.5. For example, y =
	/// 0.2 gives 0.325, and long cast's 0.8 factor gives 0.52. With rotation on, the float is
	/// turned by -90 minus the line angle; with rotation off it stays at 0.
	/// </summary>
	private void UpdateTRS(bool bNeedRotate) {
		Vector2 castingPower = CELL_CASTING_POWER.GetCastingPower(WellMadeFishingGut.shared.vLure);
		float scale = (1f - castingPower.y * 1.75f) * 0.5f;
		if (StageManager.shared.minigameType.Equals(enMINIGAME_TYPE.LONGCAST)) {
			scale = (1f - castingPower.y * 1.75f) * 0.8f;
		}
		if (bNeedRotate.Equals(true)) {
			if (this.CurrAniIdx.Equals(11)) {
				this.SetTRS(WellMadeFishingGut.shared.vLure, -90f - WellMadeFishingGut.shared.fAngle + this.thorwWaveAngle, new Vector2(scale, scale));
				this.thorwWaveAngle += 10f * this.throwWaveDir;
				if (Mathf.Abs(this.thorwWaveAngle) > 30f) {
					this.throwWaveDir *= -1f;
				}
			}
			else {
				this.SetTRS(WellMadeFishingGut.shared.vLure, -90f - WellMadeFishingGut.shared.fAngle, new Vector2(scale, scale));
			}
		}
		else {
			this.SetTRS(WellMadeFishingGut.shared.vLure, 0f, new Vector2(scale, scale));
		}
	}
	/// <summary>
	/// On two specific stages, three or more consecutive successful catches force a fixed fish.
	/// Otherwise the fish comes from the lure cell at random. It is replaced by the id + 10000
	/// variant when a 0–100 roll falls at or under the golden probability and the table holds that
	/// id.
	/// </summary>
	public void SetNibble() {
		BF2Stage_Cell cell = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
		this.cellInfoNibble = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(WellMadeFishingGut.shared.vLure));
		bool bWaterDepth = false;
		if (GUIWaterDepth.shared != null && GUIWaterDepth.shared.currentWaterDepth == StageManager.shared.activeWaterDepth) {
			bWaterDepth = true;
		}
		uint fishId = 0u;
		if (StageManager.shared.tableStage.UIID.Equals(301010090u) && UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount >= 3) {
			fishId = 201010440u;
		}
		else if (StageManager.shared.tableStage.UIID.Equals(301010091u) && UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount >= 3) {
			fishId = 201010430u;
		}
		else {
			fishId = this.cellInfoNibble.GetBiteFishRandom(bWaterDepth);
			if (ProAngler.shared.GetGoldenFishProbability() >= UnityEngine.Random.Range(0f, 100f) && BF2Table.shared.GetElement_FISH(fishId + 10000u) != null) {
				fishId += 10000u;
			}
		}
		BF2TableElementFish biteFish = BF2Table.shared.GetElement_FISH(fishId);
		// If the table has no such fish, nothing changes: the state stays WAITING and FixedPlay
		// keeps rolling.
		if (biteFish != null) {
			base.SetAnimation(7);
			this.bEndAnimation = false;
			base.SetMaxLoopCnt(0);
			GUIFloatCamera.shared.aniFloat.SetAnimation(1);
			GUIFloatCamera.shared.aniFloat.bEndAnimation = false;
			GUIFloatCamera.shared.aniFloat.SetMaxLoopCnt(0);
			this.tableBiteFish = biteFish;
			UserFishCatchInfo fishCatchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(this.tableBiteFish.UIID);
			enFISH_MASTERY mastery = fishCatchInfo.GetMastery();
			// Multiplayer replaces mastery by league: AMA gives ADEPT, PRO gives EXPERT, and any
			// other league gives MASTER. Tournament mode raises mastery one level, capped at 3.
			if (MultiplayData.shared.MultiplayActive) {
				if (UserProfileInfo.shared.lastPlayedLeague.Equals(enMULTI_LEAGUE.AMA)) {
					mastery = enFISH_MASTERY.ADEPT;
				}
				else if (UserProfileInfo.shared.lastPlayedLeague.Equals(enMULTI_LEAGUE.PRO)) {
					mastery = enFISH_MASTERY.EXPERT;
				}
				else {
					mastery = enFISH_MASTERY.MASTER;
				}
			}
			else if (StageManager.bTournamentMode) {
				int masteryLevel = (int)mastery + 1;
				if (masteryLevel >= 4) {
					masteryLevel = 3;
				}
				mastery = (enFISH_MASTERY)masteryLevel;
			}
			FishProByGrade fishNibbleProbability = FishProbabiltyInfo.shared.GetFishNibbleProbability(StageManager.shared.playMode, mastery);
			this.gradeFish = fishNibbleProbability.GetRandomGrade();
			// The bonus gains 1 when the upgrade probability is at least 40 and 1 more with the
			// big-fish item active. The final grade is capped at 4, so a rolled 3 plus a bonus of
			// 2 becomes 4.
			int upgradeProbability = (int)ProAngler.shared.GetUpgradeFishProbability();
			int gradeBonus = 0;
			if (upgradeProbability >= 40) {
				gradeBonus = 1;
			}
			if (MultiplayData.shared.MultiplayActive && StageMultiItem.shared.isHasItemTime(enMULTI_ITEM.HELP_BIGFISH)) {
				gradeBonus++;
			}
			if (gradeBonus >= 3) {
				gradeBonus = 3;
			}
			int grade = (int)this.gradeFish + gradeBonus;
			if (grade >= 4) {
				grade = 4;
			}
			this.gradeFish = (enFISH_GRADE)grade;
			// Until that stage has been cleared at least once, grades of 2 and above fold to
			// MEDIUM and lower grades to SMALL.
			if (UserStageInfo.shared.GetStageInfo(301010010u).clearCount.Equals(0)) {
				if ((int)this.gradeFish >= 2) {
					this.gradeFish = enFISH_GRADE.MEDIUM;
				}
				else {
					this.gradeFish = enFISH_GRADE.SMALL;
				}
			}
			// Weight and length are drawn from the grade's range, passing in how many times this
			// fish has been caught.
			this.fFishWeight = biteFish.GetWeight((int)this.gradeFish).GetfRandom(this.gradeFish, fishCatchInfo.catchCount);
			this.fFishLength = biteFish.GetLength((int)this.gradeFish).GetfRandom(this.gradeFish, fishCatchInfo.catchCount);
			base.SetAnimation(7);
			base.SetMaxLoopCnt(0);
			ProAngler.shared.SetState(enANGLER_ACTION_STATE.NIBBLE);
			this.state = enFISHING_FLOAT_STATE.NIBBLE;
			// Key fish always bite directly. The equipment's ImmediateBite percentage, capped at
			// 100, can also force a direct bite.
			this.bDirect3Step = this.tableBiteFish.bKeyFish;
			float immediateBiteChance = 0f;
			immediateBiteChance += StageInvenItem.shared.GetTableEquipFeatureMerge().ImmediateBite;
			if (immediateBiteChance >= 100f) {
				immediateBiteChance = 100f;
			}
			if (immediateBiteChance > 0f && immediateBiteChance > UnityEngine.Random.Range(0f, 100f)) {
				this.bDirect3Step = true;
			}
			// Treasure rolls happen only outside multiplayer and tutorial. The player's total
			// catch count being exactly 2 forces BROWN. Otherwise a 0–99 roll under data[0] plus
			// the equipment bonus grants a box, whose colour a second roll splits: below data[1]
			// gives BROWN, the next data[2] values give GRAY, and the rest give WHITE. With 50 and
			// 30, a roll of 65 becomes 15 and gives GRAY.
			this.treasureBoxType = enTREASURE_BOX_TYPE.NONE;
			if (MultiplayData.shared.MultiplayActive.Equals(false) && StageManager.shared.bTutorialMode.Equals(false)) {
				BF2TableElementData treasureData = BF2Table.shared.GetElement_DATA(603000030u);
				int treasureChance = (int)(treasureData.datas[0] as TableElementDataInt).iValue;
				treasureChance += (int)StageInvenItem.shared.GetTableEquipFeatureMerge().Treasure;
				if (UserFishRecord.shared.FishRecord.GetCatchTotalCount() == 2) {
					this.treasureBoxType = enTREASURE_BOX_TYPE.BROWN;
				}
				else if (UnityEngine.Random.Range(0, 100) < treasureChance) {
					int roll = UnityEngine.Random.Range(0, 100);
					if (roll < (treasureData.datas[1] as TableElementDataInt).iValue) {
						this.treasureBoxType = enTREASURE_BOX_TYPE.BROWN;
					}
					else {
						roll -= (treasureData.datas[1] as TableElementDataInt).iValue;
						if (roll < (treasureData.datas[2] as TableElementDataInt).iValue) {
							this.treasureBoxType = enTREASURE_BOX_TYPE.GRAY;
						}
						else {
							this.treasureBoxType = enTREASURE_BOX_TYPE.WHITE;
						}
					}
				}
				// The box is placed at the lure with the same scale formula as UpdateTRS and no
				// rotation. It stays hidden until OccurHooking shows it.
				if (this.treasureBoxType.Equals(enTREASURE_BOX_TYPE.NONE).Equals(false)) {
					Vector2 castingPower = CELL_CASTING_POWER.GetCastingPower(WellMadeFishingGut.shared.vLure);
					float scale = (1f - castingPower.y * 1.75f) * 0.5f;
					this.aniTreasure.SetTRS(WellMadeFishingGut.shared.vLure, 0f, new Vector2(scale, scale));
				}
			}
		}
	}
	public void SetBite() {
		// Big-fish grades get their own float-camera, water and float animations.
		if (FishGrade.isBigFish(this.gradeFish)) {
			GUIFloatCamera.shared.aniFloat.SetAnimation(3);
			GUIFloatCamera.shared.aniWater.SetAnimation(1);
			GUIFloatCamera.shared.aniWater.gameObject.SetActive(true);
			GUIFloatCamera.shared.aniWater.bEndAnimation = false;
			GUIFloatCamera.shared.aniWater.SetMaxLoopCnt(1);
			base.SetAnimation(9);
		}
		else {
			GUIFloatCamera.shared.aniFloat.SetAnimation(2);
			GUIFloatCamera.shared.aniWater.SetAnimation(0);
			GUIFloatCamera.shared.aniWater.gameObject.SetActive(true);
			GUIFloatCamera.shared.aniWater.bEndAnimation = false;
			GUIFloatCamera.shared.aniWater.SetMaxLoopCnt(1);
			base.SetAnimation(8);
		}
		GUIFloatCamera.shared.aniFloat.bEndAnimation = false;
		GUIFloatCamera.shared.aniFloat.SetMaxLoopCnt(1);
		this.bEndAnimation = false;
		base.SetMaxLoopCnt(1);
		// Replaying the drop effect here triggers the shared end callback, which then sees BITE
		// and skips the casting bonus.
		this.aniFloatDropEff.gameObject.SetActive(true);
		this.aniFloatDropEff.SetAnimation(0);
		this.aniFloatDropEff.bEndAnimation = false;
		this.aniFloatDropEff.SetMaxLoopCnt(1);
		this.state = enFISHING_FLOAT_STATE.BITE;
		WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.BITE);
		ProAngler.shared.SetState(enANGLER_ACTION_STATE.BITE);
		GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.HOOK_IT, false);
	}
	private void FixedPlay_1Step() {
		BF2Stage_Cell cell = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
		// The cell's fish-group centre or null overwrites cellInfoNibble each tick. SetNibble
		// later replaces it with the lure's own cell.
		this.cellInfoNibble = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(WellMadeFishingGut.shared.vLure)).GetFishGroupAreaCenterCell(true);
		this.fWaitingNibble += Time.deltaTime;
		float nibblePeriod = FishProbabiltyInfo.shared.nibblePeriod;
		// The stage number is (UIID % 10000) / 10. For example, a remainder of 52 gives 5, so the
		// period is 4 seconds.
		int stageNumber = (int)(StageManager.shared.tableStage.UIID % 10000u) / 10;
		if (stageNumber.Equals(1) || stageNumber.Equals(2) || stageNumber.Equals(3)) {
			nibblePeriod = 2f;
		}
		else if (stageNumber.Equals(4) || stageNumber.Equals(5) || stageNumber.Equals(6)) {
			nibblePeriod = 4f;
		}
		this.bFishGroupNibble = !(this.cellInfoNibble == null);
		if (this.bFishGroupNibble) {
			// Each reduction is applied in turn and the result floored at 1. For example, 4 - 2
			// (group) - 2 (water depth) = 0 becomes 1. Ground bait or fever then forces 0, so a
			// roll happens every tick.
			nibblePeriod -= 2f;
		}
		nibblePeriod -= StageInvenItem.shared.GetTableEquipFeatureMerge().NibbleTime;
		if (GUIWaterDepth.shared != null && GUIWaterDepth.shared.currentWaterDepth == StageManager.shared.activeWaterDepth) {
			nibblePeriod -= 2f;
		}
		if (nibblePeriod <= 1f) {
			nibblePeriod = 1f;
		}
		if (MultiplayData.shared.MultiplayActive && StageMultiItem.shared.isHasItemTime(enMULTI_ITEM.HELP_GROUNDBAIT)) {
			nibblePeriod = 0f;
		}
		if (ProAngler.shared.IsFeverTime()) {
			nibblePeriod = 0f;
		}
		if (this.fWaitingNibble >= nibblePeriod) {
			this.fWaitingNibble = 0f;
			// The chance is the cell's nibble value for the play mode, plus 30 in a fish group and
			// 30 more during fever.
			float baseNibble = cell.nibble[(int)StageManager.shared.playMode];
			float bonusNibble = 0f;
			if (this.bFishGroupNibble) {
				bonusNibble += 30f;
			}
			if (ProAngler.shared.IsFeverTime()) {
				bonusNibble += 30f;
			}
			float nibbleChance = baseNibble + bonusNibble;
			if (UnityEngine.Random.Range(0f, 100f) < nibbleChance || this.Step1FailedCount > 0) {
				this.Step1FailedCount = 0;
				this.SetNibble();
			}
			else {
				this.Step1FailedCount++;
			}
		}
	}
	/// <summary>
	/// Returns to waiting without clearing fWaitingNibble, so leftover waiting time still counts
	/// toward the next roll.
	/// </summary>
	public void _2To1Step() {
		GUIFloatCamera.shared.aniFloat.SetAnimation(0);
		GUIFloatCamera.shared.aniFloat.bEndAnimation = false;
		GUIFloatCamera.shared.aniFloat.SetMaxLoopCnt(0);
		this.Step1FailedCount = 0;
		base.SetAnimation(6);
		base.SetMaxLoopCnt(0);
		ProAngler.shared.SetState(enANGLER_ACTION_STATE.WAITING_BITE);
		this.state = enFISHING_FLOAT_STATE.WAITING;
	}
	private void FixedPlay_2Step() {
		this.fWaitingStepChange += Time.deltaTime;
		float stepChangePeriod = FishProbabiltyInfo.shared.stepChangePeriod;
		// After each period a step-change roll of -1 sends the float back to waiting, and any
		// other result bites. bDirect3Step bypasses both the wait and the roll.
		if (this.fWaitingStepChange >= stepChangePeriod || this.bDirect3Step) {
			this.fWaitingStepChange = 0f;
			if (FishProbabiltyInfo.shared.GetRandomStepChange(StageManager.shared.playMode, this.gradeFish).Equals(-1) && !this.bDirect3Step) {
				this._2To1Step();
			}
			else {
				this.SetBite();
			}
		}
	}
	/// <summary>
	/// Once the grade-dependent time passes, the float plays the miss animation and sets the angler
	/// to MISSING. The state stays BITE and the timer restarts.
	/// </summary>
	private void FixedPlay_3Step() {
		if (!this.state.Equals(enFISHING_FLOAT_STATE.BITE)) {
			return;
		}
		this.fStep3Time += Time.deltaTime;
		float step3Time = FishProbabiltyInfo.shared.GetStep3Time(StageManager.shared.playMode, this.gradeFish);
		if (this.fStep3Time >= step3Time) {
			this.fStep3Time = 0f;
			this.bEndAnimation = false;
			GUIFloatCamera.shared.aniFloat.SetAnimation(4);
			GUIFloatCamera.shared.aniFloat.gameObject.SetActive(true);
			GUIFloatCamera.shared.aniFloat.bEndAnimation = false;
			GUIFloatCamera.shared.aniFloat.SetMaxLoopCnt(1);
			ProAngler.shared.SetState(enANGLER_ACTION_STATE.MISSING);
		}
	}
	public override void FixedPlay() {
		// While the treasure plays, FOLLOWING pins the lure to the centre of collision box 100,
		// mapped back through the inverse stage matrix. RETURN moves the lure toward the casting
		// point by up to 3 units per axis each tick.
		if (this.aniTreasure.gameObject.activeSelf.Equals(true)) {
			if (this.nTreasureHunterFloat.Equals(FishingFloatAni.enTREASURE_HUNTER_FLOAT.FOLLOWING)) {
				OrientedRect collisionBox = this.aniTreasure.getCollisionBoxWithID(100);
				if (collisionBox != null) {
					WellMadeFishingGut.shared.vLure = BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse.MultiplyVector2(this.aniTreasure.getCollisionBoxWithID(100).GetCenter());
				}
			}
			else if (this.nTreasureHunterFloat.Equals(FishingFloatAni.enTREASURE_HUNTER_FLOAT.RETURN)) {
				WellMadeFishingGut.shared.vLure.x = Mathf.MoveTowards(WellMadeFishingGut.shared.vLure.x, WellMadeFishingGut.shared.vCastingPoint.x, 3f);
				WellMadeFishingGut.shared.vLure.y = Mathf.MoveTowards(WellMadeFishingGut.shared.vLure.y, WellMadeFishingGut.shared.vCastingPoint.y, 3f);
			}
		}
		// The phase steps are paused while the angler is hooking and are skipped entirely in
		// tutorial mode.
		if (ProAngler.shared.state.Equals(enANGLER_ACTION_STATE.HOOKING).Equals(false) && StageManager.shared.bTutorialMode.Equals(false)) {
			if (this.state.Equals(enFISHING_FLOAT_STATE.WAITING)) {
				this.FixedPlay_1Step();
			}
			else if (this.state.Equals(enFISHING_FLOAT_STATE.NIBBLE)) {
				this.FixedPlay_2Step();
			}
			else if (this.state.Equals(enFISHING_FLOAT_STATE.BITE)) {
				this.FixedPlay_3Step();
			}
		}
		// The transform is refreshed only while the line is moving, which is also when the throw
		// sway advances.
		if (WellMadeFishingGut.shared.isMoving()) {
			this.UpdateTRS(true);
		}
		base.FixedPlay();
	}
	private void SetFishingMode() {
		this.Hide();
		ProAngler.shared.SetState(enANGLER_ACTION_STATE.FISHING);
	}
	private void TreasureEvent_PlayEndDelegate(PlayObjectBase obj) {
		this.aniTreasure.gameObject.SetActive(false);
		this.SetFishingMode();
	}
	/// <summary>
	/// Custom event data 1 starts lure following and 2 starts the return. Data 3 restarts the
	/// current exclamation animation once on the angler and, if present, the assistant.
	/// </summary>
	private void TreasureEvent_EventOccurDelegate(PlayObjectBase obj, AnimationEventBase eventBase) {
		if (!eventBase.GetEventType().Equals(enANI_EVENT_TYPE.CUSTUM)) {
			return;
		}
		if ((eventBase as AnimationEventCustum).custumData1.Equals(1)) {
			this.nTreasureHunterFloat = FishingFloatAni.enTREASURE_HUNTER_FLOAT.FOLLOWING;
		}
		else if ((eventBase as AnimationEventCustum).custumData1.Equals(2)) {
			this.nTreasureHunterFloat = FishingFloatAni.enTREASURE_HUNTER_FLOAT.RETURN;
		}
		else if ((eventBase as AnimationEventCustum).custumData1.Equals(3)) {
			ProAngler.shared.aniExclamation.gameObject.SetActive(true);
			ProAngler.shared.aniExclamation.bEndAnimation = false;
			ProAngler.shared.aniExclamation.SetAnimation(ProAngler.shared.aniExclamation.CurrAniIdx);
			ProAngler.shared.aniExclamation.SetMaxLoopCnt(1);
			if (ProAssistant.shared != null) {
				ProAssistant.shared.aniExclamation.gameObject.SetActive(true);
				ProAssistant.shared.aniExclamation.bEndAnimation = false;
				ProAssistant.shared.aniExclamation.SetAnimation(ProAssistant.shared.aniExclamation.CurrAniIdx);
				ProAssistant.shared.aniExclamation.SetMaxLoopCnt(1);
			}
		}
	}
	/// <summary>
	/// In NIBBLE the hook succeeds on a roll and the step-change timer resets either way. In BITE
	/// the hook always succeeds, and in any other state it fails. A success hides the float camera,
	/// uses up one fish-group activation, and pays the hooking bonus. If a box was rolled, the
	/// treasure animation plays and its end callback reaches SetFishingMode; otherwise
	/// SetFishingMode runs at once.
	/// </summary>
	public bool OccurHooking() {
		bool bHooked = false;
		if (this.state.Equals(enFISHING_FLOAT_STATE.NIBBLE)) {
			bHooked = FishProbabiltyInfo.shared.GetbRandom2StepHooking(StageManager.shared.playMode, this.gradeFish);
			this.fWaitingStepChange = 0f;
		}
		else if (this.state.Equals(enFISHING_FLOAT_STATE.BITE)) {
			bHooked = true;
		}
		if (bHooked) {
			GUIFloatCamera.shared.Hide();
			if (this.cellInfoNibble != null) {
				this.cellInfoNibble.DecreaseFishGroupActivationCount();
			}
			ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(FishGaugeInfo.shared.hookingAdd_good), true);
			this.bEndAnimation = true;
			if (StageManager.shared.bTutorialMode.Equals(false) && MultiplayData.shared.MultiplayActive.Equals(false)) {
				if (this.treasureBoxType.Equals(enTREASURE_BOX_TYPE.NONE).Equals(false)) {
					if (this.treasureBoxType.Equals(enTREASURE_BOX_TYPE.BROWN)) {
						this.aniTreasure.SetAnimation(2);
					}
					else if (this.treasureBoxType.Equals(enTREASURE_BOX_TYPE.GRAY)) {
						this.aniTreasure.SetAnimation(1);
					}
					else {
						this.aniTreasure.SetAnimation(0);
					}
					this.aniTreasure.gameObject.SetActive(true);
					this.aniTreasure.bEndAnimation = false;
					this.aniTreasure.SetMaxLoopCnt(1);
					this.aniTreasure.playEndDelegate = new PlayEndDelegate(this.TreasureEvent_PlayEndDelegate);
					this.aniTreasure.eventOccurDelegate = new EventOccurDelegate(this.TreasureEvent_EventOccurDelegate);
					this.nTreasureHunterFloat = FishingFloatAni.enTREASURE_HUNTER_FLOAT.NONE;
				}
				else {
					this.SetFishingMode();
				}
			}
			else {
				this.SetFishingMode();
			}
			return true;
		}
		return false;
	}
	protected override void OnDestroy() {
		// Clearing the singleton stops other objects from reaching a destroyed float.
		FishingFloatAni.shared = null;
		base.OnDestroy();
	}
}
