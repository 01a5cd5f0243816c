/*
 * Builds and runs the stage-clear result popup for a fishing stage. SetupStageClear may wait until
 * an on-screen font finishes. It then updates the stage's clear count, star record and
 * achievements, tears down the play scene, builds the result panel hidden and starts the fade-out
 * action state. Alongside that it chains a login check, a score update in Waiting_LoginCheck, a
 * sync in UserStagePlayingData_SyncResult and, on success, a ranking request answered through
 * Result. FixedUpdate advances the current action state only after that chain sets the
 * sync-complete flag, and touches reach the same state through TouchBegin. Hide fades the panel
 * out, and TransitionColorEnd_Hide then destroys the panel and drops the touch handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElmeMex.Game.BigFish2;

/// <summary>
/// Implements StageRanking_RequestInterface so that the ranking request made in
/// UserStagePlayingData_SyncResult can report back through Result.
/// </summary>
public class GUIPopupFishingStageClear : MonoBehaviour, StageRanking_RequestInterface
{
	protected internal PlayObjectPanel panel;

	protected internal PlayObjectPanel[] panelFishStar;

	protected internal SETextMesh_Play textStageClear;

	protected internal AnimationPlay aniGoodIcon;

	protected internal SpritePlay sprGoodGaugeBase;

	protected internal SpritePlay sprGoodGauge;

	protected internal SpritePlay sprGoodGaugeCap;

	protected internal AnimationPlay aniBadIcon;

	protected internal SpritePlay sprBadGaugeBase;

	protected internal SETextMesh_Play textBadGauge;

	protected internal SpritePlay sprBadGauge;

	protected internal SpritePlay sprBadGaugeCap;

	// 싱글 포인트 텍스트
	protected internal SETextMesh_Play textSinglePoints;
	// 합계 포인트
	protected internal SETextMesh_Play textTotalSingle;
	// 합계포인트
	protected internal SETextMesh_Play textTotalSingle_No;
	// 이번에 얻은 점수
	protected internal SETextMesh_Play textSingle;
	// 이번에 얻은 점수 숫자
	protected internal SETextMesh_Play textSingle_No;
	// 별 등급에 따른 보너스 점수
	protected internal SETextMesh_Play textStarSingleBonus;
	protected internal SETextMesh_Play textBonusPoints;
	protected internal SETextMesh_Play textPerfectMovement;
	protected internal SETextMesh_Play textPerfectMovement_No;
	protected internal SETextMesh_Play textMaxCombo;
	protected internal SETextMesh_Play textMaxCombo_No;

	protected internal AnimationPlay aniRecord;

	protected internal SETextMesh_Play textRecord;

	protected internal AnimationPlay[] aniRecordStars;

	protected internal SETextMesh_Play textBestFishes;

	protected internal AnimationPlay[] aniFishes;

	protected internal AnimationPlay[] aniFishNewRecord;

	protected internal AnimationPlay aniFontEffect;

	protected internal AnimationPlay aniHurrah;

	protected internal AnimationPlay aniBG;

	/// <summary>
	/// Current step of the result sequence. It is replaced only through SetActionState and is
	/// driven by FixedUpdate and TouchBegin.
	/// </summary>
	private ActionStepStateBase actionState;

	/// <summary>
	/// Set in SetupStageClear when this run's star score beats the stored star record for the
	/// current play mode, and read through isNewRecord.
	/// </summary>
	private bool bNewRecord;

	/// <summary>
	/// Profile single-point total captured before this stage's points are added, and shown in
	/// textTotalSingle_No.
	/// </summary>
	protected internal int oldTotalSinglePoint;

	/// <summary>
	/// Static, so every instance shares it. Awake resets it to false, and SetupStageClear tests it
	/// to decide whether to register the touch handler and wait for the font.
	/// </summary>
	protected internal static bool bSetupStageClearCalled;

	protected internal bool bNewSinglePoint_Record;

	/// <summary>
	/// Stage single points after the star bonus is added but before the bad penalty, set in
	/// Waiting_LoginCheck.
	/// </summary>
	public int finalSinglePoint;

	protected internal StageRankingData stageRankingData;

	/// <summary>
	/// Gate for FixedUpdate. It becomes true when the sync fails or when the ranking request
	/// answers through Result.
	/// </summary>
	private bool bUserStagePlayingData_SyncResult_Complete;

	protected internal bool bPlaySingleResultSync_Success;

	public static GUIPopupFishingStageClear shared;

	private void Awake()
	{
		GUIPopupFishingStageClear.shared = this;
		// Kept disabled until SetupStageClear finishes, so FixedUpdate does not run before the
		// panel exists.
		base.enabled = false;
		GUIPopupFishingStageClear.bSetupStageClearCalled = false;
	}

	private void DelegateMethod_FishingFontEnd()
	{
		this.SetupStageClear();
	}

	public void SetupStageClear()
	{
		if (!GUIPopupFishingStageClear.bSetupStageClearCalled)
		{
			// The touch handler is registered under key 208, the same key removed in
			// TransitionColorEnd_Hide and OnDestroy. If the fishing font is still showing, setup
			// is postponed, and the font's end callback calls SetupStageClear again.
			InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(this.TouchBegin), null, null, 208);
			if (GUIFishingFont.shared.IsShowFont())
			{
				GUIFishingFont.shared.fishingFontEnd = new DelegateMethod_FishingFontEnd(this.DelegateMethod_FishingFontEnd);
				return;
			}
		}
		// Rounds bad up to a whole number, e.g. 12.3 becomes 13, so the gauge text, gauge fill and
		// later penalties use the same value.
		UserStagePlayingData.shared.GetPlayingData().bad = (float)Mathf.CeilToInt(UserStagePlayingData.shared.GetPlayingData().bad);
		GUIStageSystemBtn.shared.Hide();
		UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		stageInfo.clearCount++;
		// This star score is computed from the good value left over from play, before good is
		// overwritten further down.
		this.bNewRecord = (stageInfo.GetStarRecord(StageManager.shared.playMode) < this.GetFinalStarScore());
		if (this.bNewRecord)
		{
			stageInfo.SetStarRecord(StageManager.shared.playMode, this.GetFinalStarScore());
		}
		
		// Play-count achievements: 20 or more plays completes one, and 50 or more also completes a
		// second.
		if (UserStageInfo.shared.GetTotalPlayCount() >= 20)
		{
			UserAchievement.shared.SetComplete(701020080u);
			if (UserStageInfo.shared.GetTotalPlayCount() >= 50)
			{
				UserAchievement.shared.SetComplete(701020090u);
			}
		}
		// At a score of 5 or 6, the stage's own achievement is completed, but only when its UIID
		// is one of the listed cases.
		if (this.GetFinalStarScore() >= 5)
		{
			uint uIID = StageManager.shared.tableStage.UIID;
			switch (uIID)
			{
			case 301010010u:
				UserAchievement.shared.SetComplete(701020030u);
				break;
			case 301010020u:
				UserAchievement.shared.SetComplete(701020040u);
				break;
			case 301010030u:
				UserAchievement.shared.SetComplete(701020050u);
				break;
			case 301010040u:
				UserAchievement.shared.SetComplete(701020060u);
				break;
			case 301010050u:
				UserAchievement.shared.SetComplete(701020070u);
				break;
			case 301010060u:
				UserAchievement.shared.SetComplete(701030020u);
				break;
			case 301010070u:
				UserAchievement.shared.SetComplete(701030030u);
				break;
			case 301010080u:
				UserAchievement.shared.SetComplete(701040010u);
				break;
			}


			// Checks every stage in folder 30101 except UIIDs ending in 0. Any such stage with no
			// star record in both arcade and simulation mode clears bMaster and ends the loop.
			BF2TableFolder folder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101u);
			bool bMaster = true;
			foreach (BF2TableElementStage stage in folder.GetElements())
			{
				if (stage.UIID % 10u == 0u)
				{
					continue;
				}
				UserStagePlayInfo stageInfo2 = UserStageInfo.shared.GetStageInfo(stage.UIID);
				if (stageInfo2.GetStarRecord(enSTAGE_PLAY_MODE.ARCADE) == 0 && stageInfo2.GetStarRecord(enSTAGE_PLAY_MODE.SIMULATION) == 0)
				{
					bMaster = false;
					break;
				}
			}
			if (bMaster)
			{
				UserAchievement.shared.SetComplete(701040040u);
			}
		}
		// Saved only after the clear count, star record and achievements have all been updated.
		UserStageInfo.shared.SaveToLocal();
		if (ProAssistant.shared != null)
		{
			// Tears down the play scene: speech and lighting are dropped, all play objects are
			// destroyed and unused assets are unloaded before the result visuals load.
			ProAssistant.shared.speech = null;
		}
		ProAngler.shared.animationLightingPlay = null;
		BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.DestroyAllObject(false);
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
		// The background uses track 4 of the clear animation for a treasure run and track 0
		// otherwise. It starts fully transparent at 480,320.
		if (UserStagePlayingData.shared.GetPlayingData().bTreasure)
		{
			this.aniBG = AnimationPlay.CreateAnimationPlay(BF2Stage.shared.GetCurrentMap().stageTransform, BF2FilePath.UI + "UI_STAGE_CLEAR.ANI", 4);
		}
		else
		{
			this.aniBG = AnimationPlay.CreateAnimationPlay(BF2Stage.shared.GetCurrentMap().stageTransform, BF2FilePath.UI + "UI_STAGE_CLEAR.ANI", 0);
		}
		this.aniBG.SetColor(new Color(1f, 1f, 1f, 0f));
		this.aniBG.SetPosition(480f, 320f);
		AnimationPlay animationPlay;
		// Angler figure track: Branden uses 1, Ariel uses 2, and any other angler uses 3.
		if (StageManager.shared.angler == enANGLER.BRANDEN)
		{
			animationPlay = AnimationPlay.CreateAnimationPlay(this.aniBG, BF2FilePath.UI + "UI_STAGE_CLEAR.ANI", 1);
		}
		else if (StageManager.shared.angler == enANGLER.ARIEL)
		{
			animationPlay = AnimationPlay.CreateAnimationPlay(this.aniBG, BF2FilePath.UI + "UI_STAGE_CLEAR.ANI", 2);
		}
		else
		{
			animationPlay = AnimationPlay.CreateAnimationPlay(this.aniBG, BF2FilePath.UI + "UI_STAGE_CLEAR.ANI", 3);
		}
		animationPlay.linkTrackIndex = -1;
		PlayObjectPanel playObjectPanel = PlayObjectPanel.CreatePanel(this.aniBG);
		playObjectPanel.linkTrackIndex = -1;
		ICollection bestFishes = UserStagePlayingData.shared.GetPlayingData().GetBestFishes();
		CaughtFish bestOfBestFishes = UserStagePlayingData.shared.GetBestOfBestFishes();
		// The best-of-best fish uses track 5 on its own panel and is shifted so that the centre of
		// collision box 102 sits at the panel origin.
		AnimationPlay animationPlay2 = AnimationPlay.CreateAnimationPlay(playObjectPanel, BF2FilePath.FISH + bestOfBestFishes.userFishInfo.GetTable().GetResName(), 5);
		animationPlay2.linkTrackIndex = -1;
		animationPlay2.bEndAnimation = false;
		Vector2 center = animationPlay2.getCollisionBoxWithID(102).GetCenter();
		animationPlay2.SetPosition(-center);
		// Scale grows with grade and the fish's size ratio, e.g. grade 2 with SizeRatio 100 gives
		// (0.6+0.2)×1×1.2 = 0.96. The panel is then rotated -90 and placed on the centre of the
		// LINE track's box 100.
		float num = (0.6f + (float)bestOfBestFishes.userFishInfo.grade * 0.1f) * ((float)SmartFish.table.SizeRatio / 100f) * 1.2f;
		playObjectPanel.SetTRS(Vector2.zero, -90f, new Vector2(num, num));
		playObjectPanel.SetPosition(this.aniBG.GetAniTrackPlayObjectBaseForName("LINE").getCollisionBoxWithID(100).GetCenter());
		// All playing sounds fade out over one second, except the clip matching ETC sound 2, which
		// is taken off the fade-out list so it keeps playing.
		SESoundManager.shared.SetCurrentPlayingSound_FadeOutStop(1f);
		int playIndex = SESoundManager.shared.FindPlayIndexThisClip(SESoundTable.shared.GetSoundInfo(enSoundType.ETC, 2).audioClip);
		SESoundManager.shared.RemoveIndexInFadeOutStop(playIndex);
		// Root of all result widgets, parented to GUIStageCustum and centred horizontally.
		this.panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		this.panel.name = "GUIPopupFishingStageClear";
		this.panel.SetPosition(BF2Screen.center.x, 0f);
		this.textStageClear = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040240u);
		this.textStageClear.SetPosition(0f, 65f);
		this.textStageClear.SetCenterAlignment();
		this.sprGoodGaugeBase = SpritePlay.CreateSpritePlay(this.panel, BF2FilePath.HUD + "UI_STAGE_RESULT.ISP", 0);
		this.sprGoodGaugeBase.SetPosition(28f, 125f);
		this.sprGoodGauge = SpritePlay.CreateSpritePlay(this.sprGoodGaugeBase, BF2FilePath.HUD + "UI_STAGE_RESULT.ISP", 1);
		this.sprGoodGauge.SetPosition(1f, 1f);
		this.sprGoodGaugeCap = SpritePlay.CreateSpritePlay(this.sprGoodGaugeBase, BF2FilePath.HUD + "UI_STAGE_RESULT.ISP", 1);
		this.sprGoodGaugeCap.SetPosition(1f, 1f);
		// Good is set to the clear exp, so fGauge is 1 and the good gauge is drawn full. Every
		// later GetFinalStarScore call also sees a ratio of 1, so its score becomes 100 minus the
		// penalty.
		UserStagePlayingData.shared.GetPlayingData().good = StageManager.shared.GetClearExp();
		float fGauge = UserStagePlayingData.shared.GetPlayingData().good / StageManager.shared.GetClearExp();
		this.SetGauge(this.sprGoodGauge, this.sprGoodGaugeCap, fGauge);
		this.aniGoodIcon = AnimationPlay.CreateAnimationPlay(this.sprGoodGaugeBase, BF2FilePath.HUD + "UI_INGAME_FISH.ANI", 1);
		this.aniGoodIcon.bEndAnimation = true;
		this.aniGoodIcon.SetPosition(-221f, -8f);
		this.sprBadGaugeBase = SpritePlay.CreateSpritePlay(this.panel, BF2FilePath.HUD + "UI_STAGE_RESULT.ISP", 0);
		this.sprBadGaugeBase.SetPosition(28f, 170f);
		this.sprBadGauge = SpritePlay.CreateSpritePlay(this.sprBadGaugeBase, BF2FilePath.HUD + "UI_STAGE_RESULT.ISP", 2);
		this.sprBadGauge.SetPosition(1f, 1f);
		this.sprBadGaugeCap = SpritePlay.CreateSpritePlay(this.sprBadGaugeBase, BF2FilePath.HUD + "UI_STAGE_RESULT.ISP", 2);
		this.sprBadGaugeCap.SetPosition(1f, 1f);
		this.textBadGauge = SETextMesh_Play.CreateTextMeshPlay(this.sprBadGaugeBase, 402040640u);
		this.textBadGauge.SetCenterAlignment();
		this.textBadGauge.SetPosition(0f, 3f);
		this.textBadGauge.textMesh.SetAppendFormatInTable(0, new object[]
		{
			(int)UserStagePlayingData.shared.GetPlayingData().bad
		});
		// Bad is read as a percentage, e.g. bad 37 fills 0.37 of the bad gauge.
		float fGauge2 = UserStagePlayingData.shared.GetPlayingData().bad / 100f;
		this.SetGauge(this.sprBadGauge, this.sprBadGaugeCap, fGauge2);
		this.aniBadIcon = AnimationPlay.CreateAnimationPlay(this.sprBadGaugeBase, BF2FilePath.HUD + "UI_INGAME_FISH.ANI", 2);
		this.aniBadIcon.bEndAnimation = true;
		this.aniBadIcon.SetPosition(-223f, 0f);
		
		// Bonus section: the perfect-movement and max-combo rows sit 40 and 80 below its label,
		// with their right-aligned numbers 400 to the right.
		this.textBonusPoints = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040250u);
		this.textBonusPoints.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textBonusPoints.SetPosition(-168f, 230f);
		this.textPerfectMovement = SETextMesh_Play.CreateTextMeshPlay(this.textBonusPoints, 402040260u);
		this.textPerfectMovement.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textPerfectMovement.SetPosition(0f, 40f);
		this.textPerfectMovement_No = SETextMesh_Play.CreateTextMeshPlay(this.textPerfectMovement, 402040270u);
		this.textPerfectMovement_No.textMesh.SetAnchor(TextAnchor.MiddleRight);
		this.textPerfectMovement_No.textMesh.SetAlignment(TextAlignment.Right);
		this.textPerfectMovement_No.textMesh.SetAppendFormatInTable(0, new object[]
		{
			ProAngler.shared.GetPerfectControlPoint()
		});
		this.textPerfectMovement_No.SetPosition(400f, 0f);
		this.textMaxCombo = SETextMesh_Play.CreateTextMeshPlay(this.textBonusPoints, 402040280u);
		this.textMaxCombo.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textMaxCombo.SetPosition(0f, 80f);
		this.textMaxCombo_No = SETextMesh_Play.CreateTextMeshPlay(this.textMaxCombo, 402040290u);
		this.textMaxCombo_No.textMesh.SetAnchor(TextAnchor.MiddleRight);
		this.textMaxCombo_No.textMesh.SetAlignment(TextAlignment.Right);
		this.textMaxCombo_No.textMesh.SetAppendFormatInTable(0, new object[]
		{
			(int)ProAngler.shared.GetMaxComboPoint()
		});
		this.textMaxCombo_No.SetPosition(400f, 0f);
		// The single-point section takes the same spot as the bonus section but starts inactive
		// and transparent.
		this.textSinglePoints = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040590u);
		this.textSinglePoints.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textSinglePoints.SetPosition(-168f, 230f);
		this.textSinglePoints.SetColor(new Color(1f, 1f, 1f, 0f));
		this.textSinglePoints.gameObject.SetActive(false);
		this.textTotalSingle = SETextMesh_Play.CreateTextMeshPlay(this.textSinglePoints, 402040600u);
		this.textTotalSingle.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textTotalSingle.SetPosition(0f, 40f);
		this.textTotalSingle_No = SETextMesh_Play.CreateTextMeshPlay(this.textTotalSingle, 402040620u);
		this.textTotalSingle_No.textMesh.SetAnchor(TextAnchor.MiddleRight);
		this.textTotalSingle_No.textMesh.SetAlignment(TextAlignment.Right);
		this.oldTotalSinglePoint = (int)UserProfileInfo.shared.singlePoint;
		this.textTotalSingle_No.textMesh.SetAppendFormatInTable(0, new object[]
		{
			this.oldTotalSinglePoint
		});
		this.textTotalSingle_No.SetPosition(400f, 0f);
		this.textSingle = SETextMesh_Play.CreateTextMeshPlay(this.textSinglePoints, 402040610u);
		this.textSingle.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textSingle.SetPosition(0f, 80f);
		this.textSingle_No = SETextMesh_Play.CreateTextMeshPlay(this.textSingle, 402040620u);
		this.textSingle_No.textMesh.SetAnchor(TextAnchor.MiddleRight);
		this.textSingle_No.textMesh.SetAlignment(TextAlignment.Right);
		// Shows the stage single points as they are now, before Waiting_LoginCheck adds the star
		// bonus and applies the bad penalty.
		this.textSingle_No.textMesh.SetAppendFormatInTable(0, new object[]
		{
			UserStagePlayingData.shared.GetPlayingData().singlePoint
		});
		this.textSingle_No.SetPosition(400f, 0f);
		// Record banner: track 0 of the font-images animation with its text for a new record, and
		// track 1 with different text otherwise. Either way it plays once.
		if (this.isNewRecord())
		{
			this.aniRecord = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.EFFECT + "UI_FONT_IMAGES.ANI", 0);
			this.aniRecord.SetPosition(0f, 365f);
			this.aniRecord.bEndAnimation = false;
			this.aniRecord.SetMaxLoopCnt(1);
			this.textRecord = SETextMesh_Play.CreateTextMeshPlay(this.aniRecord, 402040370u);
			this.textRecord.SetCenterAlignment();
		}
		else
		{
			this.aniRecord = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.EFFECT + "UI_FONT_IMAGES.ANI", 1);
			this.aniRecord.SetPosition(0f, 365f);
			this.aniRecord.bEndAnimation = false;
			this.aniRecord.SetMaxLoopCnt(1);
			this.textRecord = SETextMesh_Play.CreateTextMeshPlay(this.aniRecord, 402040360u);
			this.textRecord.SetCenterAlignment();
		}
		int finalStarScore = this.GetFinalStarScore();
		bool flag = false;
		// A score of 6 is drawn as five stars using star track 4 instead of track 3.
		if (finalStarScore == 6)
		{
			flag = true;
			finalStarScore = 5;
		}
		this.aniRecordStars = new AnimationPlay[finalStarScore];
		float num2 = 55f;
		// Stars are spaced 55 apart and centred on x 0, e.g. three stars give num3 = 55 and
		// positions -55, 0, 55.
		float num3 = (float)(finalStarScore - 1) * num2 / 2f;
		for (int i = 0; i < finalStarScore; i++)
		{
			if (flag)
			{
				this.aniRecordStars[i] = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.EFFECT + "UI_STAR.ANI", 4);
			}
			else
			{
				this.aniRecordStars[i] = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.EFFECT + "UI_STAR.ANI", 3);
			}
			this.aniRecordStars[i].bEndAnimation = true;
			this.aniRecordStars[i].SetMaxLoopCnt(1);
			this.aniRecordStars[i].SetPosition(new Vector2(-num3 + num2 * (float)i, 410f));
		}
		this.textStarSingleBonus = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040630u);
		// GetFinalStarScore never returns below 1, so the star array always has a last entry for
		// the bonus text to sit 30 to the right of. The bonus shows score×100, e.g. 600 for a
		// score of 6 even though five stars are drawn.
		this.textStarSingleBonus.SetPosition(this.aniRecordStars[this.aniRecordStars.Length - 1].GetPosition() + new Vector2(30f, 0f));
		this.textStarSingleBonus.textMesh.SetAnchor(TextAnchor.MiddleLeft);
		this.textStarSingleBonus.textMesh.SetAlignment(TextAlignment.Left);
		this.textStarSingleBonus.textMesh.SetAppendFormatInTable(0, new object[]
		{
			this.GetFinalStarScore() * 100
		});
		this.textStarSingleBonus.gameObject.SetActive(false);
		this.textBestFishes = SETextMesh_Play.CreateTextMeshPlay(this.panel, 402040300u);
		this.textBestFishes.SetCenterAlignment();
		this.textBestFishes.SetPosition(0f, 470f);
		float num4 = 155f;
		// Best fishes are spaced 155 apart around x 0, e.g. three fish at -155, 0 and 155. The
		// arrays are sized by the collection count, but only fish found in the table fill a slot,
		// so skipped fish leave trailing null entries.
		float num5 = (float)(bestFishes.Count - 1) * num4 / 2f;
		this.aniFishes = new AnimationPlay[bestFishes.Count];
		this.aniFishNewRecord = new AnimationPlay[bestFishes.Count];
		this.panelFishStar = new PlayObjectPanel[bestFishes.Count];
		int num6 = 0;
		IEnumerator enumerator = UserStagePlayingData.shared.GetPlayingData().GetBestFishes().GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				CaughtFish caughtFish = (CaughtFish)enumerator.Current;
				BF2TableElementFish element_FISH = BF2Table.shared.GetElement_FISH(caughtFish.userFishInfo.fishID);
				if (element_FISH != null)
				{
					this.aniFishes[num6] = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.FISH + element_FISH.GetResName(), 0);
					this.aniFishes[num6].SetPosition(-num5 + num4 * (float)num6, 525f);
					this.aniFishes[num6].SetScalePixelByWidth(120f);
					float num7 = 18f;
					// Each fish gets grade+1 small stars, 18 apart and centred 45 below it. For
					// example, grade 2 gives three stars at -18, 0 and 18 relative to the fish.
					int num8 = (int)(caughtFish.userFishInfo.grade + 1);
					float num9 = (float)(-(float)(num8 - 1)) * num7 / 2f;
					PlayObjectPanel playObjectPanel2 = this.panelFishStar[num6] = PlayObjectPanel.CreatePanel(this.panel);
					playObjectPanel2.name = "panelFishStar" + num6;
					playObjectPanel2.SetPosition(0f, 0f);
					for (int i = 0; i < num8; i++)
					{
						AnimationPlay animationPlay3 = AnimationPlay.CreateAnimationPlay(playObjectPanel2, BF2FilePath.EFFECT + "UI_STAR.ANI", 1);
						Vector2 position = this.aniFishes[num6].GetPosition();
						position.x += num9 + (float)i * num7;
						position.y += 45f;
						animationPlay3.SetPosition(position);
						animationPlay3.SetScalePixelByWidth(16f);
					}
					// A fish with a new record gets a 0.4-scale record label at y 600. Otherwise
					// its slot is set to null.
					if (caughtFish.bNewRecord)
					{
						this.aniFishNewRecord[num6] = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.EFFECT + "UI_FONT_IMAGES.ANI", 0);
						this.aniFishNewRecord[num6].SetPosition(-num5 + num4 * (float)num6, 600f);
						this.aniFishNewRecord[num6].SetScale(0.4f, 0.4f);
						this.aniFishNewRecord[num6].SetMaxLoopCnt(1);
						this.aniFishNewRecord[num6].bEndAnimation = false;
						SETextMesh_Play sETextMesh = SETextMesh_Play.CreateTextMeshPlay(this.aniFishNewRecord[num6], 402040370u);
						sETextMesh.SetCenterAlignment();
					}
					else
					{
						this.aniFishNewRecord[num6] = null;
					}
					num6++;
				}
			}
		}
		this.aniFontEffect = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI", 0);
		this.aniFontEffect.SetPosition(0f, 320f);
		this.aniFontEffect.gameObject.SetActive(false);
		this.aniHurrah = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.MINIGAME + "MINI_GOOD.ANI", 0);
		this.aniHurrah.SetPosition(0f, 320f);
		this.aniHurrah.gameObject.SetActive(false);
		// Animations are updated once, the whole panel tree is deactivated, and then only the
		// panel root is reactivated, which leaves every child hidden.
		this.panel.UpdateAnimationRecursively();
		this.panel.SetActiveRecursively(false);
		this.panel.gameObject.SetActive(true);
		// Enabling the component lets FixedUpdate run, but the state only advances after the sync
		// chain started below sets the completion flag.
		this.SetActionState(new GUIFishingStageClearActionState_FadeOut());
		base.enabled = true;
		BGMScript.shared.audio.clip = (Resources.Load("Sound/BGM/STAGE_CLEAR02") as AudioClip);
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(1f);
		GUIGlobalLoginCheck.LoginCheckForSync(new Action(this.Waiting_LoginCheck));
	}

	private void Waiting_LoginCheck()
	{
		// Example: 1000 points with score 4 becomes 1400, which is stored as finalSinglePoint. Bad
		// 30 then scales it by 1−30/200 = 0.85, giving 1190.
		UserStagePlayingData.shared.GetPlayingData().singlePoint += this.GetFinalStarScore() * 100;
		this.finalSinglePoint = UserStagePlayingData.shared.GetPlayingData().singlePoint;
		UserStagePlayingData.shared.GetPlayingData().singlePoint = (int)((float)UserStagePlayingData.shared.GetPlayingData().singlePoint * (1f - UserStagePlayingData.shared.GetPlayingData().bad / 100f / 2f));
		// bNewSinglePoint_Record is set only when the server stage box exists and contains this
		// stage. Otherwise it keeps its earlier value.
		if (BFProxyServer.shared.Server.StageBox != null)
		{
			Stage stage;
			if (BFProxyServer.shared.Server.StageBox.Stages.TryGetValue(StageManager.shared.tableStage.UIID, out stage))
			{
				this.bNewSinglePoint_Record = ((long)UserStagePlayingData.shared.GetPlayingData().singlePoint > (long)((ulong)stage.MapPoint));
			}
		}
		UserStagePlayingData.shared.MakeHistory(StageManager.shared.tableStage.UIID, StageManager.bTournamentMode, true, false);
		// The sync result arrives in UserStagePlayingData_SyncResult.
		GUIGlobalLoginCheck.LoginCheck(new Action<bool>(this.UserStagePlayingData_SyncResult), true);
	}

	public void Result(bool bFromServer, StageRankingData stageRankingData_)
	{
		// For locally built ranking data, the from-ranks are set equal to the current ranks, so no
		// rank change is recorded.
		if (!bFromServer)
		{
			stageRankingData_.fromRank = stageRankingData_.myInfo.m_ranking;
			stageRankingData_.fromFriendRank = stageRankingData_.friendMyInfo.m_ranking;
		}
		this.bUserStagePlayingData_SyncResult_Complete = true;
		this.stageRankingData = stageRankingData_;
	}

	private void UserStagePlayingData_SyncResult(bool bSyncd)
	{
		// Ranking data is cleared first, so after a failed sync it is still null when FixedUpdate
		// is released.
		this.stageRankingData = null;
		this.bPlaySingleResultSync_Success = bSyncd;
		if (bSyncd)
		{
			// On success the completion flag is set later by Result, which this request calls back
			// through the interface.
			UserStageRankingInfo.shared.RequestStageRankingData(StageManager.shared.tableStage.UIID, true, 50, this, true);
			return;
		}
		this.bUserStagePlayingData_SyncResult_Complete = true;
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (this.actionState != null)
		{
			this.actionState.TouchBegin(vLTPos, touch);
		}
		// Returns true whether or not a state is present.
		return true;
	}

	private void FixedUpdate()
	{
		// Both a state and a finished sync or ranking chain are required before the sequence
		// advances.
		if (this.actionState != null && this.bUserStagePlayingData_SyncResult_Complete)
		{
			this.actionState.FixedUpdate();
		}
	}

	/// <summary>
	/// Nothing follows the fade-in.
	/// </summary>
	public void TransitionColorEnd_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public void TransitionColorEnd_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Runs when Hide's fade-out finishes: the panel tree is destroyed, references are dropped,
		// the touch key is unregistered and unused assets are unloaded.
		this.panel.Destroy();
		this.panel = null;
		this.panelFishStar = null;
		this.textStageClear = null;
		this.aniGoodIcon = null;
		this.sprGoodGaugeBase = null;
		this.sprGoodGauge = null;
		this.sprGoodGaugeCap = null;
		this.aniBadIcon = null;
		this.sprBadGaugeBase = null;
		this.sprBadGauge = null;
		this.sprBadGaugeCap = null;
		this.textBonusPoints = null;
		this.textPerfectMovement = null;
		this.textPerfectMovement_No = null;
		this.aniRecord = null;
		this.textRecord = null;
		this.aniRecordStars = null;
		this.textBestFishes = null;
		this.aniFishes = null;
		this.aniFishNewRecord = null;
		InputControl.shared.DEL_DelegateMethod(208);
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
	}

	public bool isNewRecord()
	{
		return this.bNewRecord;
	}

	public int GetFinalStarScore()
	{
		// Penalty is bad minus perfect-control and max-combo points, floored at 0. Example: bad
		// 25, perfect 10, combo 5 gives penalty 10. With a full good ratio the score is 100−10 =
		// 90, which is 5 stars.
		float num = UserStagePlayingData.shared.GetPlayingData().bad - (float)ProAngler.shared.GetPerfectControlPoint() - (float)ProAngler.shared.GetMaxComboPoint();
		if (num <= 0f)
		{
			num = 0f;
		}
		float num2 = UserStagePlayingData.shared.GetPlayingData().good / StageManager.shared.GetClearExp() * 100f - num;
		if (num2 < 30f)
		{
			return 1;
		}
		if (num2 < 50f)
		{
			return 2;
		}
		if (num2 < 70f)
		{
			return 3;
		}
		if (num2 < 90f)
		{
			return 4;
		}
		// 6 requires a score of exactly 100 and no failed fishing. A score of 90 or more that
		// misses this returns 5.
		if (num2 == 100f && UserStagePlayingData.shared.GetPlayingData().fishingFailCount == 0)
		{
			return 6;
		}
		return 5;
	}

	public void Show()
	{
		// Fades the panel to opaque white over 1.
		PlayObjectTransitionColor.CreateTransition(this.panel, Color.white, 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_Show));
	}

	public void Hide()
	{
		// Disabled first so FixedUpdate stops stepping the state during the fade.
		base.enabled = false;
		PlayObjectTransitionColor.CreateTransition(this.panel, new Color(1f, 1f, 1f, 0f), 1f, 0, new PlayObjectTransitionEndDelegate(this.TransitionColorEnd_Hide));
	}

	private void OnDestroy()
	{
		GUIPopupFishingStageClear.shared = null;
		// Removes the touch handler even if TransitionColorEnd_Hide never ran.
		InputControl.shared.DEL_DelegateMethod(208);
	}

	public void SetActionState(ActionStepStateBase actionState_)
	{
		// The old state gets StateOff before the new one gets StateOn.
		if (this.actionState != null)
		{
			this.actionState.StateOff();
		}
		this.actionState = actionState_;
		this.actionState.StateOn();
	}

	public void SetGauge(SpritePlay sprGauge, SpritePlay sprGaugeCap, float fGauge)
	{
		// The fill width comes from the width of collision box 100, shifted by half the sprite's
		// width and height. Example: width 200 with fGauge 0.37 keeps 74 pixels of the gauge and
		// moves the cap 126 left, so the cap's clipped right part follows the fill's end.
		SERect boundaryRect = sprGauge.getCollisionBoxWithID(100, false).GetBoundaryRect();
		boundaryRect.Translate(sprGauge.GetCurrSprWidth() / 2f, sprGauge.GetCurrSprHeight() / 2f);
		float num = boundaryRect.width * fGauge;
		float num2 = boundaryRect.width * (1f - fGauge);
		sprGauge.ClipRectPixel(0f, boundaryRect.left + num, 0f, sprGauge.GetCurrSprHeight());
		Vector2 position = sprGauge.GetPosition();
		position.x -= num2;
		sprGaugeCap.SetPosition(position);
		sprGaugeCap.ClipRectPixel(boundaryRect.right, sprGaugeCap.GetCurrSprWidth(), 0f, sprGauge.GetCurrSprHeight());
	}

	public static PlayObjectTransitionPosition MoveToUp(PlayObjectBase pob, PlayObjectTransitionEndDelegate delegate_)
	{
		// Moves the object to y 700, shows it and returns a transition back to its start. The
		// duration is distance/2000, e.g. from y 300 the distance is 400 and the duration is 0.2.
		Vector2 position = pob.GetPosition();
		Vector2 end = position;
		end.y = 700f;
		float num = Vector2.Distance(position, end);
		pob.SetPosition(end);
		pob.SetActiveRecursively(true);
		pob.UpdateAnimationRecursively();
		return PlayObjectTransitionPosition.CreateTransition(pob, position, num / 2000f, 1000, delegate_);
	}
}
