/*
 * Shows a popup at the start of a fishing stage with the stage name, play mode, star record, best
 * single score and advantage text. Awake builds the panel fully transparent and registers a touch
 * handler. FixedUpdate then uses fShowTime as a timer: it fades the panel in once loading ends and
 * fades it out after a delay, and a touch can hide it sooner. When the fade-out ends,
 * TransitionColorEnd_Hide destroys the panel and returns control to the stage, possibly through an
 * assistant speech first, then adds tutorials, auto-equips gear and offers a guide book.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GUIPopupFishingPlayInfo : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null once the component is gone.
	/// </summary>
	public static GUIPopupFishingPlayInfo shared;

	private PlayObjectPanel panel;

	private SETextMesh_Play textTitle;

	private SETextMesh_Play textPlayMode;

	private SETextMesh_Play textYourBestScore;

	private SETextMesh_Play textBestSingleScore;

	private SETextMesh_Play textAdvantage;

	private SETextMesh_Play textAdvantageDescription;

	private AnimationPlay[] aniStar;

	/// <summary>
	/// Last phase of the assistant sequence: FixedUpdate waits until ProAssistant.shared becomes
	/// null before showing the stage buttons.
	/// </summary>
	private bool bWaitingAssistantMoveOut;

	/// <summary>
	/// First phase of the assistant sequence, set by TransitionColorEnd_Hide; FixedUpdate polls the
	/// speech until it ends.
	/// </summary>
	private bool bWaitingSpeechEnd;

	/// <summary>
	/// Starts at -1, so the panel fades in after one second of accumulated time. It auto-hides when
	/// the value reaches 5, which is four seconds after fade-in starts.
	/// </summary>
	private float fShowTime = -1f;

	private void Awake()
	{
		GUIPopupFishingPlayInfo.shared = this;
		this.panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		this.panel.name = "GUIPopupFishingPlayInfo";
		this.panel.SetPosition(BF2Screen.center);
		// Alpha starts at zero so that Show can fade the panel in to white.
		this.panel.SetColor(new Color(1f, 1f, 1f, 0f));
		this.textTitle = SETextMesh_Play.CreateTextMeshPlay(this.panel, StageManager.shared.tableStage.GetStringNameInGame());
		this.textTitle.SetPosition(0f, -205f);
		this.textTitle.SetCenterAlignment();
		if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
		{
			this.textPlayMode = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040200u);
		}
		else
		{
			this.textPlayMode = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040210u);
		}
		this.textPlayMode.SetPosition(0f, -150f);
		this.textPlayMode.SetCenterAlignment();
		this.textYourBestScore = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040220u);
		this.textYourBestScore.SetCenterAlignment();
		this.textYourBestScore.SetPosition(0f, -70f);
		this.textBestSingleScore = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040550u);
		StageRankingData stageRankingDataFromCache = UserStageRankingInfo.shared.GetStageRankingDataFromCache(StageManager.shared.tableStage.UIID);
		// With no own entry in the cached ranking, the best single score is shown as 0.
		if (stageRankingDataFromCache.myInfo == null)
		{
			this.textBestSingleScore.textMesh.SetAppendFormatInTable(0, new object[]
			{
				0
			});
		}
		else
		{
			this.textBestSingleScore.textMesh.SetAppendFormatInTable(0, new object[]
			{
				stageRankingDataFromCache.myInfo.m_score
			});
		}
		this.textBestSingleScore.SetCenterAlignment();
		this.textBestSingleScore.SetPosition(0f, 55f);
		this.textAdvantage = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040230u);
		this.textAdvantage.SetCenterAlignment();
		this.textAdvantage.SetPosition(0f, 125f);
		UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		int starRecord = stageInfo.GetStarRecord(StageManager.shared.playMode);
		bool bAllStars = false;
		// A record of 6 means every star was earned. It is drawn as 5 stars using animation
		// variant 2 instead of 1.
		if (starRecord == 6)
		{
			bAllStars = true;
			starRecord = 5;
		}
		this.aniStar = new AnimationPlay[starRecord];
		float fStarGap = 55f;
		// The stars are centred on the label; for example, 3 stars give a half-width of 55, so x =
		// -55, 0 and 55.
		float fStarsHalfWidth = (starRecord - 1) * fStarGap / 2f;
		for (int i = 0; i < starRecord; i++)
		{
			if (bAllStars)
			{
				this.aniStar[i] = AnimationPlay.CreateAnimationPlay(this.textYourBestScore, BF2FilePath.EFFECT + "UI_STAR.ANI", 2);
			}
			else
			{
				this.aniStar[i] = AnimationPlay.CreateAnimationPlay(this.textYourBestScore, BF2FilePath.EFFECT + "UI_STAR.ANI", 1);
			}
			this.aniStar[i].bEndAnimation = true;
			this.aniStar[i].SetMaxLoopCnt(1);
			this.aniStar[i].SetPosition(new Vector2(-fStarsHalfWidth + fStarGap * i, 50f));
		}
		// With no stars, a text line takes the place of the star row at the same height.
		if (starRecord == 0)
		{
			SETextMesh_Play sETextMesh_Play = SETextMesh_Play.CreateTextMeshPlay(this.textYourBestScore, 402040225u);
			sETextMesh_Play.SetCenterAlignment();
			sETextMesh_Play.SetPosition(0f, 50f);
		}
		this.textAdvantageDescription = SETextMesh_Play.CreateTextMeshPlay(this.textAdvantage, 402040310u, 999999);
		// Places the description just below the advantage header by using half of that header's
		// height plus 5.
		this.textAdvantageDescription.SetPosition(0f, this.textAdvantage.textMesh.GetSize().y / 2f + 5f);
		this.textAdvantageDescription.textMesh.SetAnchor(TextAnchor.UpperCenter);
		this.textAdvantageDescription.textMesh.SetAlignment(TextAlignment.Center);
		this.textAdvantageDescription.textMesh.SetLineSpacing(1.4f);
		this.SetAdvantageDescription();
		this.panel.UpdateAnimationRecursively();
		// Key 203 is the same key that later calls remove, whether after hiding, after the
		// assistant sequence or in OnDestroy.
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(this.TouchBegin), null, null, 203);
		// For this stage, only the title and best single score stay visible; the timer still shows
		// and hides the panel.
		if (StageManager.shared.tableStage.UIID == 301010091u)
		{
			this.textYourBestScore.gameObject.SetActive(false);
			this.textAdvantage.gameObject.SetActive(false);
			this.textPlayMode.gameObject.SetActive(false);
		}
		else if (BF2SceneLevel.shared != null && BF2SceneLevel.shared.PrevPrevScene != null && !BF2SceneLevel.shared.PrevPrevScene.Equals(SCENE_LEVEL_NAME.WORLD_MAP) && !BF2SceneLevel.shared.PrevPrevScene.Equals(string.Empty))
		{
			// When the scene two steps back is neither the world map nor empty, the popup is
			// skipped. The component is disabled and the end-of-hide work runs at once, with no
			// fade.
			base.enabled = false;
			this.TransitionColorEnd_Hide(enPLAYOBJECT_TRANSITION.CANCEL, null);
		}
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Touch only closes the popup two seconds after fade-in starts, and only while the
		// component is still enabled, so a hide already under way is not started twice.
		if (this.fShowTime >= 2f)
		{
			if (base.enabled)
			{
				if (this.panel != null)
				{
					this.Hide();
				}
			}
		}
		// Returns true in every case, whether or not the popup was hidden.
		return true;
	}

	private void SetAdvantageDescription()
	{
		StringBuilder stringBuilder = new StringBuilder();
		List<string> list = new List<string>();
		if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
		{
			list.Add(BF2Table.shared.GetElement_STRING(402040310u).GetString());
		}
		else
		{
			list.Add(BF2Table.shared.GetElement_STRING(402040320u).GetString());
		}
		// Anglers other than these three add no line to the description.
		if (StageManager.shared.angler == enANGLER.ARIEL)
		{
			list.Add(BF2Table.shared.GetElement_STRING(402040340u).GetString());
		}
		else if (StageManager.shared.angler == enANGLER.BRANDEN)
		{
			list.Add(BF2Table.shared.GetElement_STRING(402040350u).GetString());
		}
		else if (StageManager.shared.angler == enANGLER.JOE)
		{
			list.Add(BF2Table.shared.GetElement_STRING(402040330u).GetString());
		}
		for (int i = 0; i < list.Count; i++)
		{
			stringBuilder.AppendLine(list[i]);
		}
		this.textAdvantageDescription.textMesh.SetText(stringBuilder.ToString());
	}

	private void FixedUpdate()
	{
		// The assistant phases take priority and return early, so the show/hide timer never runs
		// after the panel has been destroyed.
		if (this.bWaitingAssistantMoveOut)
		{
			if (ProAssistant.shared == null)
			{
				base.enabled = false;
				InputControl.shared.DEL_DelegateMethod(203);
				GUIStageSystemBtn.shared.Show();
				if (GUIStageSinglePoint.shared != null)
				{
					GUIStageSinglePoint.shared.Show();
				}
			}
			return;
		}
		if (this.bWaitingSpeechEnd)
		{
			if (!ProAssistant.IsSpeechON())
			{
				this.bWaitingSpeechEnd = false;
				if (StageManager.shared.tableStage.UIID == 301010090u)
				{
					this.bWaitingAssistantMoveOut = true;
					ProAssistant.shared.SetState(enASSISTANT_ACTION_STATE.MOVE_OUT);
				}
				else
				{
					base.enabled = false;
					InputControl.shared.DEL_DelegateMethod(203);
					GUIStageSystemBtn.shared.Show();
					if (GUIStageSinglePoint.shared != null)
					{
						GUIStageSinglePoint.shared.Show();
					}
				}
			}
			return;
		}
		// The timer is paused while a loading manager exists, so the popup waits for loading to
		// finish.
		if (LoadingManager.shared != null)
		{
			return;
		}
		// For example, fShowTime goes from -1 to 0 and Show runs; it keeps counting until it
		// reaches 5, and then Hide runs.
		if (this.fShowTime < 0f)
		{
			this.fShowTime += Time.deltaTime;
			if (this.fShowTime >= 0f)
			{
				this.Show();
			}
		}
		else if (this.fShowTime < 5f)
		{
			this.fShowTime += Time.deltaTime;
			if (this.fShowTime >= 5f)
			{
				this.Hide();
			}
		}
	}

	public void TransitionColorEnd_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public void TransitionColorEnd_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bool bOfferGuideBook = true;
		// Called once the fade-out ends, or directly from Awake. The panel and all child
		// references are dropped, so IsPlayInfoShowEnd becomes true.
		this.panel.Destroy();
		this.panel = null;
		this.textTitle = null;
		this.textPlayMode = null;
		this.textYourBestScore = null;
		this.textAdvantage = null;
		this.textAdvantageDescription = null;
		this.aniStar = null;
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
		// For stage 301010090, when an assistant is present, the component is re-enabled so
		// FixedUpdate can track the speech. In that case the stage buttons wait and no guide book
		// is offered.
		if (ProAssistant.shared != null && StageManager.shared.tableStage.UIID == 301010090u)
		{
			base.enabled = true;
			ProAssistant.Speech(407500020u);
			this.bWaitingSpeechEnd = true;
			bOfferGuideBook = false;
		}
		else
		{
			InputControl.shared.DEL_DelegateMethod(203);
			GUIStageSystemBtn.shared.Show();
			if (GUIStageSinglePoint.shared != null)
			{
				GUIStageSinglePoint.shared.Show();
			}
		}
		// Light tutorials only run for novice, bronze and silver players.
		bool bLowLevel = UserProfileInfo.shared.level == enPLAYER_LEVEL.NOVICE || UserProfileInfo.shared.level == enPLAYER_LEVEL.BRONZE || UserProfileInfo.shared.level == enPLAYER_LEVEL.SILVER;
		if (bLowLevel)
		{
			// In simulation mode, the tutorial runs if simulation has not been played yet, or on
			// stage 301010010. In other modes, it runs only on that stage.
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
			{
				if (!UserStageInfo.shared.checkSimulationModePlay())
				{
					GUIStageCustum.shared.gameObject.AddComponent<GUIStageLightTutorial>();
				}
				else if (StageManager.shared.tableStage.UIID == 301010010u)
				{
					GUIStageCustum.shared.gameObject.AddComponent<GUIStageLightTutorial>();
				}
			}
			else if (StageManager.shared.tableStage.UIID == 301010010u)
			{
				GUIStageCustum.shared.gameObject.AddComponent<GUIStageLightTutorial>();
			}
		}
		// The shaking tutorial is added while fewer than 10 shaking successes are recorded for the
		// current mode.
		if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
		{
			if (UserProfileInfo.shared.iShakingSuccess_Aracde_Count < 10)
			{
				GUIStageCustum.shared.gameObject.AddComponent<GUIStageShakingTutorial>();
			}
		}
		else if (UserProfileInfo.shared.iShakingSuccess_Simulation_Count < 10)
		{
			GUIStageCustum.shared.gameObject.AddComponent<GUIStageShakingTutorial>();
		}
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_REEL);
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.CHARM_WOOD);
		// If playing data already marks the guide book as used, it is applied with no question.
		// Otherwise, owning at least one opens a yes/no dialog that calls UseGuideBook.
		if (bOfferGuideBook)
		{
			BF2TableElementEquip tableGuideBook = StageManager.shared.tableStage.GetTableGuideBook();
			if (UserStagePlayingData.shared.GetPlayingData().bGuideBook)
			{
				StageInvenItem.shared.ApplyItem(tableGuideBook.UIID);
			}
			else if (tableGuideBook != null && UserInventoryInfo.shared.GetItemTotalCount(tableGuideBook.UIID) > 0)
			{
				GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(this.UseGuideBook), null).Show(401070330u);
			}
		}
	}

	/// <summary>
	/// Takes one use from the owned guide book, saves the inventory locally, then applies it.
	/// Nothing happens if the item is missing or the use fails.
	/// </summary>
	private bool UseGuideBook()
	{
		BF2TableElementEquip tableGuideBook = StageManager.shared.tableStage.GetTableGuideBook();
		if (tableGuideBook != null)
		{
			UserInvenItem userInvenItem;
			UserInventoryInfo.shared.isHasItem(tableGuideBook.UIID, out userInvenItem);
			if (userInvenItem != null && userInvenItem.UseCount(true))
			{
				UserInventoryInfo.shared.SaveToLocal();
				StageInvenItem.shared.ApplyItem(tableGuideBook.UIID);
			}
		}
		return true;
	}

	public void Show()
	{
		PlayObjectTransitionColor.CreateTransition(this.panel, Color.white, 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_Show));
	}

	private void Hide()
	{
		// Disabling first stops FixedUpdate and blocks TouchBegin, so the fade-out is not started
		// again.
		base.enabled = false;
		PlayObjectTransitionColor.CreateTransition(this.panel, new Color(1f, 1f, 1f, 0f), 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_Hide));
	}

	public bool IsPlayInfoShowEnd()
	{
		// Becomes true once TransitionColorEnd_Hide has destroyed the panel.
		return this.panel == null;
	}

	private void OnDestroy()
	{
		GUIPopupFishingPlayInfo.shared = null;
		// Removes the touch handler even if the popup is destroyed before hiding.
		InputControl.shared.DEL_DelegateMethod(203);
	}
}
