/*
 * Builds the world map scene when the component wakes. It loads the world map stage and gives each
 * stage of the current theme a map piece whose level comes from its best star record. It then adds
 * step effects and cave open or close animations based on which stages are cleared, and attaches
 * the opening and selection components. A static sum of piece levels survives between loads, so a
 * later load can tell whether the map grew. While a wave time set through SetWaveEffect remains,
 * each fixed tick shakes the panel in a three-step cycle.
 */
using UnityEngine;

public class WorldMapManager : PlayObjectPanel
{
	public static WorldMapManager shared;
	
	public uint theme = 301;
	public static uint preSelectStageID = 0;
	public static uint s_Theme = 301;
	
	/// <summary>
	/// Holds the level sum from the previous Awake; 0 means no earlier load, so the first load is
	/// never marked as upgraded.
	/// </summary>
	private static int worldMapUpgradeCount = 0;
	
	protected float			fWaveEffectTime = 0;
	protected float			fWaveSeqTime = 0;
	protected int			iWaveSeq = 0;
	internal protected bool bWorldMapUpgraded = false;			
	protected override void Awake()
	{
		base.Awake();
		shared = this;
		
		theme = s_Theme;
		Resources.UnloadUnusedAssets();
		BF2Stage initStage = BF2Stage.SetInitStage("Maps/WORLDMAP.BFS");
		AnimationPlay mapAni = BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.FindAniPlayByContatins("WORLDMAP_BASIC.ANI.BYTES");
		
		// True when the BlueHole opening flag is unset, stage 301010080 is uncleared and 301010070
		// is cleared; it hides 301010080's piece below and later adds WorldMap_Opening_BlueHole.
		bool bAIOutOpening = UserStageInfo.shared.theme1_CustumInfo.bBlueHoleOpening == false && 
							 UserStageInfo.shared.GetStageInfo(301010080).clearCount == 0 &&
							 UserStageInfo.shared.GetStageInfo(301010070).clearCount > 0;
		
		PlayObjectBase middlePlayObject = mapAni.GetPlayObjectBaseBackTrackForName("MapSelectLayer");
		
		int animationPlayCountTotal = 0;
		
		// Folder key is theme * 100 + 1, so theme 301 reads folder 30101.
		BF2TableFolder tableFolder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, theme * 100 + 01);
		foreach(BF2TableElementStage tableStage in tableFolder.GetElements())
		{
			UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(tableStage.UIID);
			// Best star count across the arcade and simulation modes.
			int star = Mathf.Max(userStageInfo.GetStarRecord(enSTAGE_PLAY_MODE.ARCADE), userStageInfo.GetStarRecord(enSTAGE_PLAY_MODE.SIMULATION));
		
			if(tableStage.UIID == 301010080 && star == 0)
			{
				UserStagePlayInfo info = UserStageInfo.shared.GetStageInfo(301010070);			
				if(info.clearCount == 0 || bAIOutOpening)
					continue;
			}
		
			// Star count maps to level: 0 gives 0, 1–2 give 1, 3–4 give 2, 5 or more give 3.
			int level = 0;
			if(star >= 1)
			{
				if(star <= 2)
				{
					level = 1;
				}
				else if(star <= 4)
				{
					level = 2;
				}
				else
				{
					level = 3;
				}
			}
			
			// Tries the file for the computed level, then lower levels until one loads. For
			// example, star 3 tries levels 2, 1, 0 in turn, and only the level that loads is added
			// to the total.
			for(; level >= 0; --level)
			{
				string path = BF2FilePath.WORLDMAP + "WORLDMAP_" + tableStage.UIID + "_" + level + ".ANI";
			
				AnimationPlay aniPlay = null;
				aniPlay = AnimationPlay.CreateAnimationPlay(path , 0);
				mapAni.GetPlayObjectManager().Insert(middlePlayObject.nLayerInManager + 1 , aniPlay);				
				if(aniPlay != null)
				{
					animationPlayCountTotal += level;
					break;
				}				
			}
		}
		
		// True only when a previous sum exists, the new sum is larger and the scene two back was
		// STAGE. For example, previous 4, now 5, coming from STAGE gives true.
		bWorldMapUpgraded = (worldMapUpgradeCount != 0 && worldMapUpgradeCount < animationPlayCountTotal && BF2SceneLevel.shared.PrevPrevScene == SCENE_LEVEL_NAME.STAGE);
		worldMapUpgradeCount = animationPlayCountTotal;
		// ============================ 3단계 이펙트 생성 ============================
		if(UserStageInfo.shared.GetStageInfo(301010070).clearCount > 0)
		{
			// Uses animation index 1 when 301010080 was the last played stage, is cleared and
			// 301010090 is still uncleared; otherwise index 0.
			AnimationPlay aniPlay;
			if(UserProfileInfo.shared.lastPlayedStageID == 301010080 &&
				UserStageInfo.shared.GetStageInfo(301010080).clearCount > 0 &&
				UserStageInfo.shared.GetStageInfo(301010090).clearCount == 0)
			{
				// 모래 섬 애니
				aniPlay = AnimationPlay.CreateAnimationPlay
				(
					BF2FilePath.WORLDMAP + "WORLDMAP_3STEP.ANI" 
				,	 1
				);
			}
			else
			{
				aniPlay = AnimationPlay.CreateAnimationPlay
				(
					BF2FilePath.WORLDMAP + "WORLDMAP_3STEP.ANI" 
				,	 0
				);
			}
			mapAni.GetPlayObjectManager().Insert(middlePlayObject.nLayerInManager + 1 , aniPlay);
		}
		// ============================ 2단계 이펙트 생성 ============================
		if(UserStageInfo.shared.GetStageInfo(301010030).clearCount > 0)
		{
			AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay
			(
				BF2FilePath.WORLDMAP + "WORLDMAP_2STEP.ANI" 
			,	0
			);
			mapAni.GetPlayObjectManager().Insert(middlePlayObject.nLayerInManager + 1 , aniPlay);
		}
		// ============================ 1단계 이펙트 생성 ============================
		if(UserStageInfo.shared.GetStageInfo(301010010).clearCount > 0)
		{
			AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay
			(
				BF2FilePath.WORLDMAP + "WORLDMAP_1STEP.ANI" 
			,	0
			);
			mapAni.GetPlayObjectManager().Insert(middlePlayObject.nLayerInManager + 1 , aniPlay);
		}
		
		// Registers this panel at the end of the root manager, then detaches the map's
		// stageTransform and re-inserts it under this panel's own manager.
		PlayObjectRoot.shared.playObjectManager.InsertToLast(this);
		BF2Stage.shared.GetCurrentMap().stageTransform.Detach();
		playObjectManager.InsertToLast(BF2Stage.shared.GetCurrentMap().stageTransform);
		
		PlayObjectBase island = mapAni.GetPlayObjectBaseFrontTrackForName("Island");
		AnimationPlay aniAL = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_CAVE_OPEN.ANI", 2);
		aniAL.bEndAnimation = true;
		// Stored statically so WorldMap_Opening_AL can reach the cave animation.
		WorldMap_Opening_AL.aniAL = aniAL;
		// Placed one layer below the Island object.
		mapAni.playObjectManager.Insert(island.nLayerInManager - 1, aniAL);
		
		// Becomes false only when 301010090 is playable, the AL opening flag is unset, and the
		// stage was never played or its minigame time has run out. The close animation appears
		// while time remains.
		bool bAICloseEffect = true;
		if(BF2Table.shared.GetElement_STAGE(301010090).IsCanPlay() && !UserStageInfo.shared.theme1_CustumInfo.bAL_Opening)
		{
			UserStagePlayInfo userInfo = UserStageInfo.shared.GetStageInfo(301010090);
			if(userInfo.timeLastPlay.Ticks == 0 || userInfo.GetMinigameRemainingTime() <= 0)
			{
				bAICloseEffect = false;
			}
			else
			{
				AnimationPlay aniClose = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_CAVE_CLOSE.ANI", 0);
				aniClose.bEndAnimation = true;
				mapAni.playObjectManager.Insert(island.nLayerInManager, aniClose);
				bAICloseEffect = true;
			}
		}
		
		bool bAlSelectOpenAni = false;
		// The BlueHole opening takes precedence. Without the close effect, a cleared 301010070
		// plus at least 2 stars on 301010080 adds the AL opening; otherwise the cave animation
		// jumps to index 3.
		if(bAIOutOpening)
		{
			gameObject.AddComponent<WorldMap_Opening_BlueHole>();
		}
		else if(!bAICloseEffect)
		{
			if(UserStageInfo.shared.GetStageInfo(301010070).clearCount > 0)
			{
				int starRecord = Mathf.Max(UserStageInfo.shared.GetStageInfo(301010080).GetStarRecord(enSTAGE_PLAY_MODE.ARCADE), UserStageInfo.shared.GetStageInfo(301010080).GetStarRecord(enSTAGE_PLAY_MODE.SIMULATION));
				if ( starRecord >= 2 )
				{
					gameObject.AddComponent<WorldMap_Opening_AL>();
					bAlSelectOpenAni = true;
				}
				else
				{
					aniAL.SetAnimation(3);
					aniAL.bEndAnimation = true;
				}
			}
		}
		else
		{
			if(BF2Table.shared.GetElement_STAGE(301010090).IsCanPlay())
			{
				bAlSelectOpenAni = true;
				aniAL.SetAnimation(3);
			}
		}
		
		if(bAlSelectOpenAni)
		{
			// A second player on the map's stageTransform reuses the cave animation data and is
			// not set to end.
			AnimationPlay aniAL2 = AnimationPlay.CreateAnimationPlay((PlayObjectBase)initStage.GetCurrentMap().stageTransform, aniAL.GetAnimationData(), 0);
			aniAL2.bEndAnimation = false;
			aniAL2.SetMaxLoopCnt(0);			
		}
	
		gameObject.AddComponent<WorldMapSelect>();
	}
	
	public void SetWaveEffect(float fWaveEffectTime_)
	{
		fWaveEffectTime = fWaveEffectTime_;
	}
	
	public override void FixedPlay()
	{
		// Every 0.01 s the sequence cycles 0, 1, 2, giving offsets (0,-1), (-1,1), (1,1); when the
		// time is spent, the position returns to (0,0).
		if( fWaveEffectTime > 0 )
		{
			fWaveEffectTime -= Time.deltaTime;
			
			fWaveSeqTime += Time.deltaTime;
			
			if( fWaveSeqTime >= 0.01f)
			{
				fWaveSeqTime = 0;
				++iWaveSeq;
				if( iWaveSeq >= 3 )
				{
					iWaveSeq = 0;
				}
				
				if( iWaveSeq <= 0 )
				{
					iWaveSeq = 0;
				}
			}
			
			if( iWaveSeq == 0 )
			{
				SetPosition(0 , -1);
			}
			else if( iWaveSeq == 1 )
			{
				SetPosition(-1 , 1);
			}
			else if( iWaveSeq == 2 )
			{
				SetPosition(1 , 1);
			}
			
		}
		else
		{
			SetPosition(0 , 0);
		}
				
		base.FixedPlay();
		
		// Runs after the base play on every fixed tick.
		MultiplayData.shared.CheckRequestMatchingAndShow();
	}
	
	protected override void OnDestroy()
	{
		// Clears the static reference so it does not point at a destroyed panel.
		shared = null;
		base.OnDestroy();
	}
}
