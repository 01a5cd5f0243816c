/*
 * Root GUI object for a fishing stage. It registers itself with the root play-object manager at
 * layer 100000 and creates the controller panel as a GUILeftMode, so that panel mirrors for
 * left-handed play. It then attaches GUI components chosen by minigame type, multiplayer, minigame
 * and tutorial flags. Unity runs each added component's Awake at once, and those Awake methods
 * read GUIStageCustum.shared and panelController. So both must be set first, and the order of the
 * AddComponent calls is the order the components initialise. FixedPlay updates this object's
 * matrix and then drives its child manager each tick.
 */
using System;
using UnityEngine;

public class GUIStageCustum : PlayObjectBase, IPlayObjectManager
{
	public static GUIStageCustum shared;
	
	public PlayObjectPanel panelController;
	
	protected internal AnimationPlay aniWaterDrop;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Assigned before any AddComponent call. Components such as GUIFloatCamera and the
		// minigame GUIs read it in their own Awake.
		shared = this;
        PlayObjectRoot.shared.playObjectManager.Insert(100000, this);
		
		// GUIFloatCamera builds its inset under this panel, so the panel must exist before the
		// components below are added.
		panelController = PlayObjectPanel.CreatePanel_Template<GUILeftMode>(this, "Controller");
		
		// common sub gameObject
		if (StageManager.shared.minigameType != enMINIGAME_TYPE.SHARK)
		{
			gameObject.AddComponent<GUICastingButton>();
		}
		
		if (MultiplayData.shared.MultiplayActive == true)
		{
			gameObject.AddComponent<GUIStageMultiUserInfo>();
			gameObject.AddComponent<GUIStageMultiItem>();
		}
		
		// The casting gauge is left out only for the LONGCAST and SHARK minigames. The casting
		// button above is left out only for SHARK.
		if (StageManager.shared.minigameType != enMINIGAME_TYPE.LONGCAST && StageManager.shared.minigameType != enMINIGAME_TYPE.SHARK)
		{
			gameObject.AddComponent<GUICastingGauge>();
		}

		// Regular fishing stages get the depth, float camera, reel, tension and result GUIs. The
		// stamina, good, bad and depth gauges are added only in single play.
		if (StageManager.shared.bMinigame == false)
		{
			gameObject.AddComponent<GUIWaterDepth>();
			gameObject.AddComponent<GUIFloatCamera>();
			gameObject.AddComponent<GUIFishingReel>();
		
			if (MultiplayData.shared.MultiplayActive == false)
			{
				gameObject.AddComponent<GUIFishingGaugeStamina>();
				gameObject.AddComponent<GUIFishingGaugeGood>();
				gameObject.AddComponent<GUIFishingGaugeBad>();
				gameObject.AddComponent<GUIFishingDepth>();
			}
			
			gameObject.AddComponent<GUIFishingTension>();
		
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION || SettingInfo.shared.bTwoHandPlay)
				gameObject.AddComponent<GUIFishingRodControl>();
			
			// show when fever mode
			gameObject.AddComponent<GUIFishingFeverTime>();
			gameObject.AddComponent<GUIPopupFishingResult>();

			if (MultiplayData.shared.MultiplayActive == true)
			{
				gameObject.AddComponent<GUIStageMultiResult>();
			}
		}

		gameObject.AddComponent<GUIStageSystemBtn>();

		gameObject.AddComponent<GUIFishingFont>();

		// show popup after system button
		if (StageManager.shared.bMinigame == true)
		{
			gameObject.AddComponent<GUIPopupFishingPlayInfo_Minigame>();
			gameObject.AddComponent<GUIStageMinigameGrade>();
			gameObject.AddComponent<GUIStageMinigameGoodEffect>();

			gameObject.AddComponent<GUIAchievementReward>();
		}
		else
		{
			
			// Single-play stages outside the tutorial get the play-info popup. Multiplayer stages
			// get a waiting screen instead of the stage-clear popup.
			if (StageManager.shared.bTutorialMode == false && MultiplayData.shared.MultiplayActive == false)
				gameObject.AddComponent<GUIPopupFishingPlayInfo>();
			
			if (MultiplayData.shared.MultiplayActive == false)
				gameObject.AddComponent<GUIStageSinglePoint>();
			
			if (MultiplayData.shared.MultiplayActive == false)
				gameObject.AddComponent<GUIPopupFishingStageClear>();
			else
				gameObject.AddComponent<GUIStageMultiWaiting>();
			
			gameObject.AddComponent<GUIPopupFishingEnding>();
			gameObject.AddComponent<GUIPopupFishingLevelUp>();

			gameObject.AddComponent<GUIAchievementReward>();
			
			gameObject.AddComponent<GUIFishingStaminaFont>();
			
			if (MultiplayData.shared.MultiplayActive == false)
				gameObject.AddComponent<GUIFishingComboBase>();
			
			gameObject.AddComponent<GUIFishingGrade>();
		}		
		
		// minigame
		switch(StageManager.shared.minigameType)
		{
			case enMINIGAME_TYPE.CASTING:
				gameObject.AddComponent<GUIStageMinigameCasting>();
				gameObject.AddComponent<GUIStageMinigameCastingResult>();
				break;

			case enMINIGAME_TYPE.LONGCAST:
				gameObject.AddComponent<GUIStageMinigameLongCast_CountDown>();
				gameObject.AddComponent<GUIStageMinigameLongCast_CastingLength>();
				gameObject.AddComponent<GUIStageMinigameLongCast_CastingRecord>();
				gameObject.AddComponent<GUIStageMinigameLongCastResult>();
				break;

			case enMINIGAME_TYPE.TREASURE:
				gameObject.AddComponent<GUIStageMinigameTreasure>();
				gameObject.AddComponent<GUIStageMinigameTreasure_GetCount>();
				gameObject.AddComponent<GUIFishingReel>();
				gameObject.AddComponent<GUIStageMinigameTreasureResult>();
				break;
				
			case enMINIGAME_TYPE.SHARK:
				gameObject.AddComponent<GUIStageMinigameSharkAttack>();
				gameObject.AddComponent<GUIStageMinigameSharkStamina>();
				gameObject.AddComponent<GUIStageMinigameSharkResult>();
				break;
		}

		if (StageManager.shared.bTutorialMode == true)
		{
			gameObject.AddComponent<GUIStageTutorial>();
		}
		
		gameObject.AddComponent<GUIStagePause>();

		gameObject.AddComponent<EffectSpecial>();
		
		// UnityEngine.Random.Range with integer arguments excludes the upper bound, so the third
		// argument is 2, 3 or 4.
		aniWaterDrop = AnimationPlay.CreateAnimationPlay(this, BF2FilePath.EFFECT + "EFFECT_WATER_DROP.ANI", UnityEngine.Random.Range(2, 5));
		aniWaterDrop.gameObject.SetActive(false);
		aniWaterDrop.SetPosition(BF2Screen.center);
		// The drop effect starts hidden and hides itself again whenever it finishes playing.
		aniWaterDrop.playEndDelegate = PlayEndDelegate_WaterDrop;
	}
	
	private void PlayEndDelegate_WaterDrop(PlayObjectBase obj)
	{
		aniWaterDrop.gameObject.SetActive(false);
	}
	
	void FixedUpdate()
	{
		// In single play, multiplayer matching requests are checked every fixed tick.
		if (MultiplayData.shared.MultiplayActive == false)
		{
			MultiplayData.shared.CheckRequestMatchingAndShow();
		}
	}

	/// <summary>
	/// Updates this object's own matrix before its children play, so they use the current parent
	/// transform.
	/// </summary>
	public void FixedPlay()
	{
		UpdateAniMatrix();
		playObjectManager.FixedPlay();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
	
	/// <summary>
	/// These members satisfy IPlayObjectManager by exposing this object's GameObject, child manager
	/// and layer slot.
	/// </summary>
	public GameObject GetGameObject()
	{
		return gameObject;
	}
	public PlayObjectManager GetPlayObjectManager()
	{
		return playObjectManager;
	}
	public void SetLayerInManager(int nLayer)
	{
		nLayerInManager = nLayer;
	}
	public int GetLayerInManager()
	{
		return nLayerInManager;
	}
	public override enPlayObjectType GetPlayObjectType()
	{
		return enPlayObjectType.GUI_CUSTUM;
	}
	public void Destroy()
	{
	}
}
