/*
 * Runs the intro popup for a minigame stage: a stage info panel with title, mission and best
 * scores, then optionally a speech animation explaining the minigame, and finally starts the
 * minigame's own UI. Awake builds both visuals, with the panel fully transparent and the animation
 * inactive, and registers a touch handler under slot 204. FixedUpdate advances the shared timer
 * fShowTime through the phases, and taps after two seconds skip ahead. Each fade's end callback
 * starts the next phase: HideInfo leads to TransitionColorEnd_HideInfo, then HideMinigameExplain
 * leads to TransitionColorEnd_MinigameExplain, which tears everything down.
 */
using System;
using UnityEngine;

public class GUIPopupFishingPlayInfo_Minigame : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once this popup is gone.
	/// </summary>
	public static GUIPopupFishingPlayInfo_Minigame shared;

	protected PlayObjectPanel panel;

	private SETextMesh_Play textTitle;

	private SETextMesh_Play textMission;

	private SETextMesh_Play textDescription;

	private SETextMesh_Play textWorldMap_YourBestScore;

	private SETextMesh_Play textWorldMap_BestScore;

	private SETextMesh_Play textYourBestScore;

	private SETextMesh_Play textBestScore;

	protected AnimationPlay aniMinigameExplain;

	private bool bIntroMapInfo;

	protected bool bExplainMinigame;

	/// <summary>
	/// Phase timer. Starting at -1 delays the panel fade-in by about one second of frames. It is
	/// reset to 0 when the explanation phase begins.
	/// </summary>
	protected float fShowTime = -1f;

	protected virtual void Awake()
	{
		GUIPopupFishingPlayInfo_Minigame.shared = this;
		// The animation is built now but kept inactive until TransitionColorEnd_HideInfo decides
		// whether to show it.
		this.aniMinigameExplain = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.MINIGAME + "MINI_SYTATIA_SPEECH.ANI", 0);
		this.aniMinigameExplain.SetPosition(500f, 320f);
		this.aniMinigameExplain.SetMaxLoopCnt(1);
		// Minigame types not listed below leave the id at 0.
		uint num = 0u;
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST)
		{
			num = 409030010u;
		}
		else if (StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING)
		{
			num = 409030005u;
		}
		else if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
		{
			num = 409030030u;
		}
		else if (StageManager.shared.minigameType == enMINIGAME_TYPE.SHARK)
		{
			num = 409030040u;
		}
		else if (StageManager.shared.minigameType == enMINIGAME_TYPE.VSMODE)
		{
			num = 409030050u;
		}
		SETextMesh_Play sETextMesh_Play = SETextMesh_Play.CreateTextMeshPlay(this.aniMinigameExplain.GetAniTrackPlayObjectBaseForName("WORD"), num);
		sETextMesh_Play.SetLeftUpAlignment();
		sETextMesh_Play.SetPosition(-340f, -45f);
		this.aniMinigameExplain.gameObject.SetActive(false);
		this.panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		this.panel.name = "GUIPopupFishingPlayInfo_Minigame";
		this.panel.SetPosition(BF2Screen.center);
		// Alpha 0 keeps the panel invisible until Show fades it to white.
		this.panel.SetColor(new Color(1f, 1f, 1f, 0f));
		UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		this.textTitle = SETextMesh_Play.CreateTextMeshPlay(this.panel, StageManager.shared.tableStage.GetStringNameInGame());
		this.textTitle.SetPosition(0f, -205f);
		this.textTitle.SetCenterAlignment();
		this.textMission = SETextMesh_Play.CreateTextMeshPlay(this.panel, 409040010u);
		this.textMission.SetCenterAlignment();
		this.textMission.SetPosition(0f, -100f);
		// The description is parented to the mission text, so its position of (0, 15) is relative
		// to that text.
		this.textDescription = SETextMesh_Play.CreateTextMeshPlay(this.textMission, StageManager.shared.tableStage.GetElementStringExplain());
		this.textDescription.textMesh.SetAlignment(TextAlignment.Center);
		this.textDescription.textMesh.SetAnchor(TextAnchor.UpperCenter);
		this.textDescription.SetPosition(0f, 15f);
		this.textWorldMap_YourBestScore = SETextMesh_Play.CreateTextMeshPlay(this.panel, 409040030u);
		this.textWorldMap_YourBestScore.SetCenterAlignment();
		this.textWorldMap_YourBestScore.SetPosition(0f, 43f);
		// For LONGCAST the world record is shown as a localized length. Other types show it as a
		// truncated integer.
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST)
		{
			this.textWorldMap_BestScore = SETextMesh_Play.CreateTextMeshPlay(this.textWorldMap_YourBestScore, 409040220u);
			this.textWorldMap_BestScore.textMesh.SetAppendFormatInTable(0, new object[]
			{
				NickName.MakeUserNameForFont(stageInfo.minigame_world_bestUser),
				BF2Math.LocalizeLengthForFeet(stageInfo.minigame_world_bestScore)
			});
		}
		else
		{
			this.textWorldMap_BestScore = SETextMesh_Play.CreateTextMeshPlay(this.textWorldMap_YourBestScore, 409040040u);
			this.textWorldMap_BestScore.textMesh.SetAppendFormatInTable(0, new object[]
			{
				NickName.MakeUserNameForFont(stageInfo.minigame_world_bestUser),
				(int)stageInfo.minigame_world_bestScore
			});
		}
		this.textWorldMap_BestScore.SetCenterAlignment();
		this.textWorldMap_BestScore.SetPosition(0f, 35f);
		this.textYourBestScore = SETextMesh_Play.CreateTextMeshPlay(this.panel, 409040050u);
		this.textYourBestScore.SetCenterAlignment();
		this.textYourBestScore.SetPosition(0f, 185f);
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST)
		{
			this.textBestScore = SETextMesh_Play.CreateTextMeshPlay(this.textYourBestScore, 409040200u);
			this.textBestScore.textMesh.SetAppendFormatInTable(0, new object[]
			{
				BF2Math.LocalizeLengthForFeet(stageInfo.minigame_bestScore)
			});
		}
		else
		{
			this.textBestScore = SETextMesh_Play.CreateTextMeshPlay(this.textYourBestScore, 409040060u);
			this.textBestScore.textMesh.SetAppendFormatInTable(0, new object[]
			{
				(int)stageInfo.minigame_bestScore
			});
		}
		this.textBestScore.SetCenterAlignment();
		this.textBestScore.SetPosition(0f, 35f);
		// This slot is removed in TransitionColorEnd_MinigameExplain and again in OnDestroy.
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(this.TouchBegin), null, null, 204);
		this.bIntroMapInfo = true;
	}

	/// <summary>
	/// Taps are ignored until the current phase has been visible for at least 2 seconds. It always
	/// returns true.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (this.bIntroMapInfo)
		{
			if (this.fShowTime >= 2f)
			{
				if (base.enabled)
				{
					this.HideInfo();
				}
			}
		}
		else if (this.bExplainMinigame && this.fShowTime >= 2f && base.enabled)
		{
			this.HideMinigameExplain();
		}
		return true;
	}

	/// <summary>
	/// Nothing advances while a LoadingManager exists. Example: the timer goes from -1 to 0 and
	/// Show starts the fade-in, then keeps counting to 5 and HideInfo runs, so the panel stays up
	/// about 5 seconds. During the explanation phase the timer runs from 0 to 10 before it closes
	/// on its own.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (LoadingManager.shared != null)
		{
			return;
		}
		if (this.bIntroMapInfo)
		{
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
					this.HideInfo();
				}
			}
		}
		else if (this.bExplainMinigame)
		{
			this.fShowTime += Time.deltaTime;
			if (this.fShowTime >= 10f)
			{
				this.HideMinigameExplain();
			}
		}
	}

	/// <summary>
	/// Intentionally empty; the callback only satisfies the transition's end delegate.
	/// </summary>
	public void TransitionColorEnd_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	/// <summary>
	/// Final step. It removes the explanation animation, which makes IsPlayInfoShowEnd return true,
	/// and stops touch input. It then shows the controls for the current minigame type and records
	/// the play time in local save data.
	/// </summary>
	public void TransitionColorEnd_MinigameExplain(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		this.aniMinigameExplain.Destroy();
		this.aniMinigameExplain = null;
		InputControl.shared.DEL_DelegateMethod(204);
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
		if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST)
		{
			GUICastingButton.shared.SetState(enCASTING_BUTTON_STATE.CAST_IN);
			GUIStageMinigameLongCast_CastingLength.shared.FadeIn();
			GUIStageMinigameLongCast_CastingRecord.shared.FadeIn();
		}
		else if (StageManager.shared.minigameType == enMINIGAME_TYPE.SHARK)
		{
			StageMinigameSharkTalk.shared.Show();
		}
		GUIStageSystemBtn.shared.Show();
		UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		stageInfo.timeLastPlay = DateTime.UtcNow;
		UserStageInfo.shared.SaveToLocal();
	}

	/// <summary>
	/// The text fields are dropped because the destroyed panel owned them.
	/// </summary>
	public void TransitionColorEnd_HideInfo(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		this.panel.Destroy();
		this.panel = null;
		this.textTitle = null;
		this.textYourBestScore = null;
		this.textBestScore = null;
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
		UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		// Stages cleared fewer than 3 times get the explanation animation. Otherwise the flow
		// jumps straight to the final step.
		if (stageInfo.clearCount < 3)
		{
			this.bExplainMinigame = true;
			this.aniMinigameExplain.gameObject.SetActive(true);
			PlayObjectTransitionColor.CreateTransitionFadeIn(this.aniMinigameExplain, 1f, null);
			this.fShowTime = 0f;
		}
		else
		{
			// Called directly with a null object and COLOR as the type. Both flags stay false, so
			// FixedUpdate does nothing further.
			this.TransitionColorEnd_MinigameExplain(enPLAYOBJECT_TRANSITION.COLOR, null);
		}
	}

	public void Show()
	{
		PlayObjectTransitionColor.CreateTransition(this.panel, Color.white, 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_Show));
	}

	protected virtual void HideMinigameExplain()
	{
		// Disabling the component stops FixedUpdate, and the enabled check in TouchBegin blocks a
		// second call while the fade-out runs.
		base.enabled = false;
		this.bExplainMinigame = false;
		PlayObjectTransitionColor.CreateTransition(this.aniMinigameExplain, new Color(1f, 1f, 1f, 0f), 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_MinigameExplain));
	}

	private void HideInfo()
	{
		// Clearing the flag first keeps FixedUpdate and TouchBegin from starting a second
		// fade-out.
		this.bIntroMapInfo = false;
		PlayObjectTransitionColor.CreateTransition(this.panel, new Color(1f, 1f, 1f, 0f), 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_HideInfo));
	}

	/// <summary>
	/// True once TransitionColorEnd_MinigameExplain has destroyed the animation.
	/// </summary>
	public bool IsPlayInfoShowEnd()
	{
		return this.aniMinigameExplain == null;
	}

	protected virtual void OnDestroy()
	{
		GUIPopupFishingPlayInfo_Minigame.shared = null;
		InputControl.shared.DEL_DelegateMethod(204);
	}
}
