/*
 * Sets up and runs one fishing stage scene. On Awake it copies the static selections, settles the
 * angler, assistant and play mode from tutorial, minigame and multiplay rules, loads the map file,
 * creates the fish, angler and assistant objects, attaches the stage components and works out the
 * clear experience. Each FixedPlay applies the wave or shake offset, pulses the alert tint, then
 * plays the child objects. Static fields such as stageID, s_angler and bTournamentMode must be set
 * before the scene loads. OnDestroy saves playing data and stage info, then clears the statics.
 */
using UnityEngine;
using System;

public class StageManager : PlayObjectPanel {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no stage is live.
	/// </summary>
	public static StageManager	shared;

	public	bool					bRightHand = true;

	/// <summary>
	/// Copied into the instance fields in Awake; changing them later does not affect a running
	/// stage.
	/// </summary>
	public	static enANGLER			s_angler;
	public	static enASSISTANT		s_assistant;

	public	static bool				bReTutorial;
	public	static bool				bTournamentMode;

	protected Color					alertColor		= Color.white;
	protected float					fAlertDirection = -1f;

	public bool						bTutorialMode;

	public bool						bMinigame;
	public enMINIGAME_TYPE			minigameType;
	public enANGLER					angler;
	public enASSISTANT				assistant;

	/// <summary>
	/// Used both to look up the stage table entry and to build the map file name, so it must be set
	/// before Awake runs.
	/// </summary>
	public static uint				stageID = 301010080;

	public	string					testStageFile;
	public BF2TableElementStage		tableStage;
	public enSTAGE_PLAY_MODE		playMode;
	public static enSTAGE_PLAY_MODE	s_playMode = enSTAGE_PLAY_MODE.SIMULATION;
	public ProAngler				proAngler;
	public ProAssistant				proAssistant;
	public SmartFish				smartFish;
	/// <summary>
	/// Ends up in the range 0 to 2, taken from the cell's active level and possibly moved by one
	/// with wraparound.
	/// </summary>
	public int						activeWaterDepth;

	protected float					fShakingWaveEffectTime		= 0f;
	protected float					fShakingWaveSeqTime			= 0f;
	protected int					iShakingWaveSeq				= 0;

	protected float					fWaveEffectTime				= 0f;
	protected float					fWaveSeqTime				= 0f;
	protected int					iWaveSeq					= 0;

	/// <summary>
	/// Starts from the table value and gains the tournament scale and per-fish mastery bonuses in
	/// Awake.
	/// </summary>
	protected float					fClearExp;

	/// <summary>
	/// fAlertTime is the remaining alert duration; fAlertDelay is the pause before the next tint
	/// pulse starts.
	/// </summary>
	protected float					fAlertTime;
	protected float					fAlertDelay;
	protected bool					bFastAlert;

	private AnimationPlay			aniPlay;

	public enSTAGE_STATE			state;

	protected override void Awake() {
		base.Awake();

		BF2Screen.AutoRotateOff();
		StageManager.shared = this;

		// Multiplay turns tournament off, so the map and experience use the normal path.
		if (MultiplayData.shared.MultiplayActive) { bTournamentMode = false; }

		Resources.UnloadUnusedAssets();

		angler			= s_angler;
		assistant		= s_assistant;
		playMode		= s_playMode;
		tableStage		= BF2Table.shared.GetElement_STAGE(stageID);
		minigameType	= tableStage.GetMinigameType();

		bMinigame = tableStage.isMinigameMap();

		// Tutorial mode is only considered for single-player, non-minigame stages; a re-tutorial
		// also forces a fixed angler and assistant.
		if (MultiplayData.shared.MultiplayActive == false && bMinigame == false) {
			if (bReTutorial) {
				angler			= enANGLER.BRANDEN;
				assistant		= enASSISTANT.ELECTRA;
				bTutorialMode	= true;
			}
			else if (playMode == enSTAGE_PLAY_MODE.ARCADE && UserProfileInfo.shared.bAracdeGreeting_Done == false && UserAchievement.shared.GetAchievementState(701010010) != enACHIEVEMENT_STATE.COMPLETE) {
				bTutorialMode = true;
			}
			else if (playMode == enSTAGE_PLAY_MODE.SIMULATION && UserProfileInfo.shared.bSimulationGreeting_Done == false && UserAchievement.shared.GetAchievementState(701010020) != enACHIEVEMENT_STATE.COMPLETE) {
				bTutorialMode	= true;
			}
		}

		// Tutorial overrides any earlier choice of hand and assistant, though a later check can
		// still clear the assistant.
		if (bTutorialMode) {
			bRightHand			= true;
			assistant			= enASSISTANT.AL;
		}

		// Minigames ignore the chosen mode: treasure plays arcade, every other type plays
		// simulation, and none has an assistant.
		if (bMinigame) {
			if (minigameType == enMINIGAME_TYPE.TREASURE) {
				playMode = enSTAGE_PLAY_MODE.ARCADE;
			}
			else {
				playMode = enSTAGE_PLAY_MODE.SIMULATION;
			}
			assistant = enASSISTANT.NONE;
		}

		if (tableStage.UIID == 301010091 || MultiplayData.shared.MultiplayActive) {
			assistant = enASSISTANT.NONE;
		}

		// A fresh start resets the playing record with this mode, assistant, angler and full
		// stamina, then saves it. The flag is cleared afterwards so a continue applies to this
		// load only.
		if (UserStagePlayingData.shared.bConfirmContinue == false) {
			UserStagePlayingDataByMap info = UserStagePlayingData.shared.GetPlayingData();
			info.playMode	= playMode;
			info.assistant	= assistant;
			info.angler		= angler;
			info.stamina	= AnglerInfo.shared.GetAnglerMaxStamina(angler);

			UserStagePlayingData.shared.SaveToLocal();
		}
		UserStagePlayingData.shared.bConfirmContinue = false;

		// The manager goes to the front of the new StageLeftMode panel's object list.
		PlayObjectPanel objPanel = PlayObjectPanel.CreatePanel_Template<StageLeftMode>(PlayObjectRoot.shared, "StageLeftMode");
		objPanel.playObjectManager.InsertToFront(this);

		// set StageData
		if (tableStage.isLocalMap() && MultiplayData.shared.MultiplayActive == false) {
			UserProfileInfo.shared.lastPlayedStageID = StageManager.stageID;
		}

		UserStagePlayInfo	userStagePlayInfo		= UserStageInfo.shared.GetStageInfo(tableStage.UIID);
		int					iStageCurrentStarValue	= userStagePlayInfo.GetStarRecord(playMode);
		int					iStarLevel				= 0;
		// Star records map as 0 to level 0, 1–2 to 1, 3–4 to 2 and 5 or more to 3; for example, 4
		// stars loads "STAGE_<id>_2.BFS".
		if (1 <= iStageCurrentStarValue) {
			if (iStageCurrentStarValue <= 2) { iStarLevel = 1; }
			else if (iStageCurrentStarValue <= 4) { iStarLevel = 2; }
			else { iStarLevel = 3; }
		}

		//큰 배경
		BF2Stage stage = null;

		// Minigames load "MINI_<id>.BFS", tournaments the "_10" map, and other stages the file for
		// their star level.
		if (bMinigame) {
			stage = BF2Stage.SetInitStage("Maps/" + "MINI_" + stageID + ".BFS");
		}
		else if (bTournamentMode) {
			stage = BF2Stage.SetInitStage("Maps/" + "STAGE_" + stageID + "_10.BFS");
		}
		else {
			stage = BF2Stage.SetInitStage("Maps/" + "STAGE_" + stageID + "_" + iStarLevel + ".BFS");
		}
		testStageFile = string.Empty;


		BF2Stage_GameData		gameData	= (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData);
		BF2Stage_Cell			cellInfo	= gameData.GetCell();
		// The map transform is detached and appended to this panel's play objects, so this panel's
		// list manages it.
		BF2Stage.shared.GetCurrentMap().stageTransform.Detach();
		this.playObjectManager.InsertToLast(BF2Stage.shared.GetCurrentMap().stageTransform);

		// Half the time the cell's level is kept; otherwise it steps down or up by one and wraps,
		// e.g. 2+1 becomes 0 and 0−1 becomes 2.
		if (UnityEngine.Random.Range(0, 100) < 50) {
			activeWaterDepth = cellInfo.activeLevel;
		}
		else {
			activeWaterDepth = cellInfo.activeLevel;
			if (UnityEngine.Random.Range(0, 100) < 50) {
				activeWaterDepth --;
			}
			else {
				activeWaterDepth ++;
			}
			if (3 <= activeWaterDepth) { activeWaterDepth = 0; }
			if (activeWaterDepth < 0) { activeWaterDepth = 2; }
		}

		// The shark minigame uses SharkAngler instead of SmartFish and ProAngler, so smartFish and
		// proAngler stay null there.
		if (minigameType == enMINIGAME_TYPE.SHARK) {
			GameObject objSharkAngler	= new GameObject("SharkAngler");
			objSharkAngler.AddComponent<SharkAngler>();
		}
		else {
			GameObject objSmartFish = new GameObject("SmartFish");
			smartFish = objSmartFish.AddComponent<SmartFish>();

			GameObject objProAngler = new GameObject("ProAngler");
			proAngler	= objProAngler.AddComponent<ProAngler>();
		}

		if (assistant != enASSISTANT.NONE) { CreateAssistant(); }

		// Cell touch is skipped for long cast and shark; the inventory is skipped for shark only.
		if (minigameType != enMINIGAME_TYPE.LONGCAST && minigameType != enMINIGAME_TYPE.SHARK) {
			gameObject.AddComponent<StageCellTouch>();
		}

		if (minigameType != enMINIGAME_TYPE.SHARK) {
			gameObject.AddComponent<StageInvenItem>();
		}

		if (minigameType == enMINIGAME_TYPE.SHARK) {
			gameObject.AddComponent<StageMinigameSharkTalk>();
		}

		gameObject.AddComponent<StageVibrate>();

		// Example: UIClearExp 100 in a tournament gives 130. Each caught fish with mastery 2 then
		// adds (int)(100*3*0.05)=15 from the unscaled base. Fish missing from the table or never
		// caught are skipped.
		fClearExp	= tableStage.UIClearExp;
		if (StageManager.bTournamentMode) {
			fClearExp *= 1.3f;
		}
		if (MultiplayData.shared.MultiplayActive == false) {
			foreach(BF2CellFish fishInfo in BF2Stage.shared.GetCellInfo().cellTotalFish.listFish) {
				BF2TableElementFish tableFish = BF2Table.shared.GetElement_FISH(fishInfo.fishID);
				if (tableFish == null) { continue; }
				UserFishCatchInfo catchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(fishInfo.fishID);
				if (catchInfo.catchCount <= 0) { continue; }
				fClearExp += (int)(((long)tableStage.UIClearExp) * (((int)(catchInfo.GetMastery()) + 1)) * 0.05f);
			}
		}

		gameObject.AddComponent<StageFingerZoomInOut>();

		if (MultiplayData.shared.MultiplayActive) { gameObject.AddComponent<StageMultiItem>(); }

		if (minigameType == enMINIGAME_TYPE.TREASURE) { gameObject.AddComponent<StageMinigameTreasureBox>(); }

		if (tableStage.UIID == 301010090 || tableStage.UIID == 301010091) {
			gameObject.AddComponent<StageBossFishEvent>();
		}
	}

	public void CreateAssistant() {
		GameObject objProAssistant = new GameObject("ProAssistant");
		proAssistant = objProAssistant.AddComponent<ProAssistant>();
	}

	/// <summary>
	/// Returns a percentage of the clear experience; 50 with fClearExp 130 gives 65.
	/// </summary>
	public float GetfExpValueBy100Per(float f100Per) {
		return fClearExp * (f100Per / 100f);
	}

	public float GetClearExp() { return fClearExp; }

	#region ==[ Effect ]==
	public void SetShakingWaveEffect(float fShakingWaveEffectTime_) { fShakingWaveEffectTime = fShakingWaveEffectTime_; }

	public void SetWaveEffect(float fWaveEffectTime_) { fWaveEffectTime = fWaveEffectTime_; }
	#endregion

	public override void FixedPlay() {
		// The shake timer keeps counting down even while the wave effect has priority.
		if (0 < fShakingWaveEffectTime) { fShakingWaveEffectTime -= Time.deltaTime; }

		#region ==[ Wave ]==
		// Each 0.01 seconds the sequence steps 0→1→2→0 and sets one of three offsets 15 units out.
		// Shaking uses the same cycle with 2 units, and with neither timer running the panel
		// returns to the origin.
		if (fWaveEffectTime > 0) {
			fWaveEffectTime -= Time.deltaTime;
			fWaveSeqTime += Time.deltaTime;
			if (0.01f <= fWaveSeqTime) {
				fWaveSeqTime = 0;
				iWaveSeq ++;
				if (iWaveSeq >= 3) { iWaveSeq = 0; }
				if (iWaveSeq <= 0) { iWaveSeq = 0; }
			}
			if (iWaveSeq == 0) {
				SetPosition(new Vector2(0.0f, 0f - 15.00f));
			}
			else if (iWaveSeq == 1) {
				SetPosition(new Vector2(0.0f - 15.00f, 15.00f));
			}
			else if (iWaveSeq == 2) {
				SetPosition(new Vector2(15.00f, 15.00f));
			}
		}
		else if (fShakingWaveEffectTime > 0) {
			fShakingWaveSeqTime += Time.deltaTime;
			if (0.01f <= fShakingWaveSeqTime) {
				fShakingWaveSeqTime = 0;
				iShakingWaveSeq ++;
				if (iShakingWaveSeq >= 3) { iShakingWaveSeq = 0; }
				if (iShakingWaveSeq <= 0) { iShakingWaveSeq = 0; }
			}
			if (iShakingWaveSeq == 0) {
				SetPosition(new Vector2(0.0f, 0f - 2.00f));
			}
			else if (iShakingWaveSeq == 1) {
				SetPosition(new Vector2(0.0f - 2.00f, 2.00f));
			}
			else if (iShakingWaveSeq == 2) {
				SetPosition(new Vector2(2.00f, 2.00f));
			}
		}
		else {
			SetPosition(new Vector2(0, 0));
		}
		UpdateAniMatrix();
		#endregion

		// This keeps running after the time ends until green is back at 1, so the tint always
		// returns to white. Green and blue fall from 1 to 0.6 at 1/0.7 per second (about 0.57 s),
		// then rise again.
		if ((fAlertTime > 0f) || (alertColor.g < 1f)) {
			fAlertTime -= Time.deltaTime;
			fAlertDelay -= Time.deltaTime;
			if (fAlertDelay <= 0f) {
				float	fValue = alertColor.g;
				fValue += (fAlertDirection * (Time.deltaTime / 0.7f));
				if (fAlertDirection < 0.6f) {
					if (fValue < 0.6f) {
						fValue = 0.6f;
						fAlertDirection *= -1f;
					}
				}
				else if (fAlertDirection > 0.0f) {
					// At the top of a pulse, an expired alert clamps fAlertTime to 0 and stops; an
					// active one waits 0.4 seconds before the next pulse.
					if (fValue > 1f) {
						fValue = 1f;
						fAlertDirection *= -1f;

						if (fAlertTime < 0f) {
							fAlertTime = 0f;
						}
						else {
							fAlertDelay = 0.4f;
						}
					}
				}
				alertColor.g = alertColor.b = fValue;

				// Red stays at 1 while green and blue drop, so the panel is tinted toward red.
				aniColor = aniColor * alertColor;
			}
		}

		// The child objects play after this panel's offset and tint are set.
		this.playObjectManager.FixedPlay();
	}

	public void SetfAlertTime(float fAlertTime_, bool bFastAlert_) {
		// The delay is reset only when no alert is running, so a new alert pulses at once; calling
		// again mid-alert just replaces the time.
		if (fAlertTime == 0f) {
			fAlertDelay = 0f;
		}
		fAlertTime	= fAlertTime_;
		bFastAlert	= bFastAlert_;
	}

	public void SetState(enSTAGE_STATE newState) {
	}

	public void SetToDefaultState() {
	}

	/// <summary>
	/// Special speech is never allowed in tutorial and otherwise only when the user's level step
	/// equals the given one.
	/// </summary>
	public bool GetbEnable_SpecialSpeech(enPLAYER_LEVEL_STEP step) {
		if (bTutorialMode) { return false; }

		if (UserProfileInfo.shared.UserLevelStep == step) {
			return true;
		}

		return false;
	}

	void OnApplicationPause(bool bPause) {
		// Writes the playing data when the app pauses.
		if (bPause && UserStagePlayingData.shared != null) {
			UserStagePlayingData.shared.SaveToLocal_Real();
		}
	}

	protected override void OnDestroy() {
		// A tournament heading back to the world map reinitialises the playing data before it is
		// saved below.
		if (StageManager.bTournamentMode && BF2SceneLevel.shared.NextScene.Equals(SCENE_LEVEL_NAME.WORLD_MAP)) {
			UserStagePlayingData.shared.Init(0, true, false, false);
		}

		if (UserStagePlayingData.shared != null) { UserStagePlayingData.shared.SaveToLocal_Real(); }

		// Minigame maps, stage 301010091, and stage 301010090 when the fish table is 201010440
		// record a UTC last-play time and save. The last two also clear bAL_Opening.
		if (tableStage != null && UserStageInfo.shared != null) {
			if (tableStage.isMinigameMap()) {
				UserStagePlayInfo uInfo = UserStageInfo.shared.GetStageInfo(tableStage.UIID);

				uInfo.timeLastPlay = DateTime.UtcNow;

				UserStageInfo.shared.SaveToLocal();
			}

			bool bBossClear = false;
			if (tableStage.UIID == 301010090 && SmartFish.table != null && SmartFish.table.UIID == 201010440) {
				bBossClear = true;
			}

			if (tableStage.UIID == 301010091 || bBossClear == true) {
				UserStageInfo.shared.theme1_CustumInfo.bAL_Opening = false;

				UserStagePlayInfo uInfo = UserStageInfo.shared.GetStageInfo(tableStage.UIID);

				uInfo.timeLastPlay = DateTime.UtcNow;

				UserStageInfo.shared.SaveToLocal();
			}
		}

		// Clearing the statics makes a re-tutorial one-shot and keeps shared from pointing at a
		// destroyed object.
		StageManager.bReTutorial = false;
		StageManager.shared = null;

		base.OnDestroy();
	}
}
