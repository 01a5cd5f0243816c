/*
 * Builds and runs the treasure minigame's result screen and counts treasure boxes during play.
 * GUIStageMinigameTreasure_GetCount tallies each box type in getCount while the game runs and
 * shows the live counts. GUIStageMinigameTreasureResult.Show then reads those counts to compute
 * the total score, reward, personal and world best, and a history entry. It saves them and starts
 * the Title, YourScore, Reward, YourBestScore, NewRecord, End state chain. The chain is driven
 * from its FixedUpdate and touch handler.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIMinigameTreasureResultAction_End : ActionStepStateBase
{
	/// <summary>
	/// Time spent in End, zeroed by StateOn.
	/// </summary>
	private float fEndTime;

	public override void FixedUpdate()
	{
		//---------------------------------------------------
		// Count
		//---------------------------------------------------
		fEndTime += Time.deltaTime;
		
		// Ends the screen automatically after about 3 seconds.
		if(fEndTime >= 3f)
		{
			End();
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}
	
	public override void StateOn()
	{
		fEndTime = 0f;
	}
	
	public override void StateOff()
	{
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// A touch closes the screen early only after the first second.
		if(fEndTime >= 1f)
		{
			End();
		}
		
		return false;
	}
	
	private void End()
	{
		// Grades the point total from GUIStageMinigameTreasure.shared against the current stage's
		// saved info.
		enMINIGAME_GRADE grade = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID).GetMinigameGrade(GUIStageMinigameTreasure.shared.GetPoint());
	
		GUIStageMinigameGrade.shared.Show(grade);
		
		// Replacing End with a plain base state removes it from the host's FixedUpdate and
		// TouchBegin, so End runs once.
		GUIStageMinigameTreasureResult.shared.SetActionState(new ActionStepStateBase());
	}
}

public class GUIMinigameTreasureResultAction_NewRecord : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameTreasureResult.shared.SetActionState(new GUIMinigameTreasureResultAction_End());
	}
	
	public override void StateOn()
	{
		// The record text starts inactive because Show hides the whole panel, so it is switched on
		// here before its 2-long fade-in.
		GUIStageMinigameTreasureResult.shared.textNewRecord.gameObject.SetActive(true);
		PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMinigameTreasureResult.shared.textNewRecord, 2f, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameTreasureResultAction_YourBestScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameTreasureResult.shared.SetActionState(new GUIMinigameTreasureResultAction_NewRecord());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameTreasureResult.MoveToUp(GUIStageMinigameTreasureResult.shared.textYourBestScore, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameTreasureResultAction_Reward : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameTreasureResult.shared.SetActionState(new GUIMinigameTreasureResultAction_YourBestScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameTreasureResult.MoveToUp(GUIStageMinigameTreasureResult.shared.textReward, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameTreasureResultAction_YourScore : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameTreasureResult.shared.SetActionState(new GUIMinigameTreasureResultAction_Reward());
	}
	
	public override void StateOn()
	{
		// The score label rises first, and the whole score panel follows at delay 1. Only the
		// panel's transition advances to Reward.
		GUIStageMinigameTreasureResult.MoveToUp(GUIStageMinigameTreasureResult.shared.textYourScore, null).fDelay = 0.5f;
		GUIStageMinigameTreasureResult.MoveToUp(GUIStageMinigameTreasureResult.shared.panel_Score, PlayObjectTransitionEndDelegate).fDelay = 1f;
	}
	
	public override void StateOff()
	{
	}
}

public class GUIMinigameTreasureResultAction_Title : ActionStepStateBase
{
	public override void FixedUpdate()
	{
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GUIStageMinigameTreasureResult.shared.SetActionState(new GUIMinigameTreasureResultAction_YourScore());
	}
	
	public override void StateOn()
	{
		GUIStageMinigameTreasureResult.MoveToUp(GUIStageMinigameTreasureResult.shared.textTitle, PlayObjectTransitionEndDelegate).fDelay = 0.5f;
	}
	
	public override void StateOff()
	{
		// Switching away from the title starts the stage-clear BGM at pitch 1, fading in over 0.5.
		// This follows the 1-long fade-out Show began.
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/STAGE_CLEAR02") as AudioClip;
		BGMScript.shared.audio.pitch = 1f;
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(0.5f);
	}
}

public class GUIStageMinigameTreasureResult : MonoBehaviour
{
	/// <summary>
	/// Singleton used by the state classes to reach the texts and SetActionState. OnDestroy clears
	/// it.
	/// </summary>
	public static GUIStageMinigameTreasureResult shared = null;
	private PlayObjectPanel panel;
	
	protected internal SETextMesh_Play textTitle;
	protected internal SETextMesh_Play textYourScore;
	protected internal PlayObjectPanel panel_Score;
	/// <summary>
	/// Index i holds the box type whose count is getCount[i] in GUIStageMinigameTreasure_GetCount.
	/// </summary>
	protected internal SETextMesh_Play[] textBoxNames = new SETextMesh_Play[3];
	protected internal SETextMesh_Play[] textScores = new SETextMesh_Play[3];
	protected internal SETextMesh_Play textTotalScore;
	protected internal SETextMesh_Play textReward;
	
	protected internal SETextMesh_Play textYourBestScore;
	protected internal SETextMesh_Play textBestScore;
	protected internal SETextMesh_Play textNewRecord;
	
	/// <summary>
	/// Number of reward ranges passed over before one was chosen in Show. It equals the range count
	/// when none matched.
	/// </summary>
	protected internal int resultDataIndex;
	
	void Awake()
	{
		shared = this;
		
		// Disabled so FixedUpdate does not drive any state until Show has built the screen.
		enabled = false;
	}
	
	private ActionStepStateBase actionState;
	
	#region TOUCH
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if(actionState != null)
			actionState.TouchBegin(vLTPos, touch);
			
		// Always reports the touch as handled, whatever the current state does with it.
		return true;
	}
	#endregion
	
	void FixedUpdate()
	{
		//---------------------------------------------------
		// 액션
		//---------------------------------------------------
		if(actionState != null)
			actionState.FixedUpdate();
	}
	
	public void Show()
	{
		// Reset here too, so states reach this instance even if Awake set another one.
		shared = this;
		
		//-----------------------------------------------------------------
		// 인터페이스 만들기
		//-----------------------------------------------------------------
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.name = "GUIStageMinigameTreasureResult";

		panel.SetPosition(480f, 0f);

		textTitle			= SETextMesh_Play.CreateTextMeshPlay(panel, StageManager.shared.tableStage.GetStringName());
		textTitle.SetCenterAlignment();
		textTitle.SetPosition(0f, 100f);
		
		textYourScore		= SETextMesh_Play.CreateTextMeshPlay(panel, 409040110);
		textYourScore.SetCenterAlignment();
		textYourScore.SetPosition(0f, 190f);
		
		panel_Score			= PlayObjectPanel.CreatePanel(panel, "panel_score");
		panel_Score.SetPosition(0f, 230f);
		
		// The box labels are children of panel_Score, and each score text is a child of its label.
		textBoxNames[2]		= SETextMesh_Play.CreateTextMeshPlay(panel_Score, 409040260);
		textBoxNames[1]		= SETextMesh_Play.CreateTextMeshPlay(panel_Score, 409040250);
		textBoxNames[0]		= SETextMesh_Play.CreateTextMeshPlay(panel_Score, 409040240);

		textScores[2]		= SETextMesh_Play.CreateTextMeshPlay(textBoxNames[2], 409040295);
		textScores[1]		= SETextMesh_Play.CreateTextMeshPlay(textBoxNames[1], 409040290);
		textScores[0]		= SETextMesh_Play.CreateTextMeshPlay(textBoxNames[0], 409040280);

		BF2TableElementData elementScores = BF2Table.shared.GetElement_DATA(601000050);
		int nTotalScore = 0;

		for(int i = 0; i < 3; ++i)
		{
			textBoxNames[i].SetCenterAlignment();
			// Rows stack upward by index: i=0 at y 80, i=1 at 40, i=2 at 0.
			textBoxNames[i].SetPosition(0f, (2 - i) * 40f);

			// Box score is count times the per-box value in table 601000050. For example, 3 boxes
			// worth 100 each give 300.
			int nScore = GUIStageMinigameTreasure_GetCount.shared.getCount[i] * ((TableElementDataInt)elementScores.datas[i]).iValue;
			// The row shows the box name followed by the score text's table format, filled with
			// the count and the per-box value.
			textBoxNames[i].textMesh.SetText(textBoxNames[i].textMesh.GetTable().GetString()
			 + " " 
			 + textScores[i].textMesh.GetTable().AppendFormat(0, GUIStageMinigameTreasure_GetCount.shared.getCount[i] , 
			                                                 ((TableElementDataInt)elementScores.datas[i]).iValue));
			                                                 
			                                                 
			nTotalScore += nScore;
			
			// The score texts are made fully transparent, so only the combined line on the box
			// label shows.
			textScores[i].SetColor(new Color(0,0,0,0));
		}
		
		textTotalScore		= SETextMesh_Play.CreateTextMeshPlay(panel_Score, 409040300);
		textTotalScore.textMesh.SetAppendFormatInTable(0, nTotalScore);
		textTotalScore.SetCenterAlignment();
		textTotalScore.SetPosition(0f, 120f);

		//-----------------------------------------------------------------
		// 등급
		//-----------------------------------------------------------------
		int nReward = -1;
		UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		// Counted on every Show, before any record check.
		stageInfo.clearCount++;
		
		BF2TableElementData elementRewards = BF2Table.shared.GetElement_DATA(601000060);
		
		resultDataIndex = 0;
		
		// Walks the ranges in table order. The first range whose iMin is above the total gives the
		// reward from its iMax. For example, with iMin 0, 100 and 300 and a total of 150, the
		// third range is chosen and resultDataIndex ends at 2.
		foreach(TableElementDataRangeInt rangeData in elementRewards.datas)
		{
			int nMin = rangeData.iMin;
		
			if(nTotalScore < nMin)
			{
				nReward = rangeData.iMax;
				break;
			}
			
			++resultDataIndex;
		}
		
		BGMScript.shared.SetFadeOut(1f); 

		// If no range's minimum exceeds the total, the last range's iMax is used. This needs at
		// least one range in the table.
		if(nReward == -1)
			nReward = ((TableElementDataRangeInt)(elementRewards.datas[elementRewards.datas.Length-1])).iMax;

		textReward			= SETextMesh_Play.CreateTextMeshPlay(panel, 409040150);
		textReward.SetCenterAlignment();
		textReward.textMesh.SetAppendFormatInTable(0, nReward);
		textReward.SetPosition(0f, 405f);

		//-----------------------------------------------------------------
		// 신기록
		//-----------------------------------------------------------------
		textYourBestScore	= SETextMesh_Play.CreateTextMeshPlay(panel, 409040050);
		textYourBestScore.SetCenterAlignment();
		textYourBestScore.SetPosition(0f, 475f);
			
		textBestScore		= SETextMesh_Play.CreateTextMeshPlay(textYourBestScore, 409040060);
		textBestScore.SetCenterAlignment();
		
		bool bRecord = false;
		// Only a strictly higher total replaces the personal best. A tie is not a record.
		if(nTotalScore > stageInfo.minigame_bestScore)
		{
			bRecord = true;
		
			stageInfo.minigame_bestScore = (uint)nTotalScore;
		}
		
		MinigameResultHistroy history = new MinigameResultHistroy();
		history.minigameID = stageInfo.stageID;
		history.score = (uint)nTotalScore;
		history.playedTimeTicksUTC = Converter.GetUlong(stageInfo.timeLastPlay);
		// Copies the per-type box counts into the history entry by index.
		for(int i = 0; i < history.treasureBox.Length; ++i)
		{
			history.treasureBox[i] = GUIStageMinigameTreasure_GetCount.shared.getCount[i];
		}
		UserStageInfo.shared.AddMinigameResultHistory(history);
		
		// Shows the best after the update, so a new record displays the score just made.
		textBestScore.textMesh.SetAppendFormatInTable(0, (int)stageInfo.minigame_bestScore);
		textBestScore.SetPosition(0f, 35f);
		
		bool bWorldRecord = false;
		// A new world best also stores this player's name as the record holder.
		if(nTotalScore > stageInfo.minigame_world_bestScore)
		{
			bWorldRecord = true;
		
			stageInfo.minigame_world_bestScore = (uint)nTotalScore;
			stageInfo.minigame_world_bestUser = UserProfileInfo.shared.GetUserName();
		}
		
		
		uint nRecordStringID = 0;
		
		// A world record takes priority over a personal record when choosing the record text.
		if(bWorldRecord)
		{
			nRecordStringID = 409040130;
		}
		else if(bRecord)
		{
			nRecordStringID = 409040140;
		}
		else
		{
			nRecordStringID = 0;
		}

		textNewRecord		= SETextMesh_Play.CreateTextMeshPlay(panel, nRecordStringID);
		textNewRecord.SetCenterAlignment();
		textNewRecord.SetPosition(0f, 570f);
		
		//-----------------------------------------------------------------
		
		panel.UpdateAnimationRecursively();
		// Animation state is updated, then every child is hidden. The root stays active so
		// MoveToUp can reveal children one at a time.
		panel.SetActiveRecursively(false);
		
		panel.gameObject.SetActive(true);
		
		// Saves the clear count, bests and history added above.
		UserStageInfo.shared.SaveToLocal();
		
		// Registers TouchBegin under id 211. OnDestroy removes the same id.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 211);
		
		// The first state is set before enabling FixedUpdate, so the first fixed step already has
		// a state to drive.
		SetActionState(new GUIMinigameTreasureResultAction_Title());
		
		enabled = true;
	}
	
	public void SetActionState(ActionStepStateBase actionState_)
	{
		// The old state's StateOff runs before the new state's StateOn. This is how the title's
		// music starts as YourScore begins.
		if(actionState != null)
			actionState.StateOff();
			
		actionState = actionState_;
		actionState.StateOn();
	}
	
	/// <summary>
	/// Puts the object at y 700 and animates it back to where it was, so it appears to slide into
	/// place. The third argument is distance / 2000: textReward at y 405 gives 295 / 2000 = 0.1475.
	/// The returned transition lets callers set fDelay.
	/// </summary>
	public static PlayObjectTransitionPosition MoveToUp(PlayObjectBase pob, PlayObjectTransitionEndDelegate delegate_)
	{
		Vector2 posSrc = pob.GetPosition();
		Vector2 posDst = posSrc; posDst.y = 700f;
		float distance = Vector2.Distance(posSrc, posDst);
		
		pob.SetPosition(posDst);
		pob.SetActiveRecursively(true);
		pob.UpdateAnimationRecursively();
		return PlayObjectTransitionPosition.CreateTransition(pob, posSrc, distance / (float)2000f, 1000, delegate_);
	}
	
	void OnDestroy()
	{
		shared = null;
		
		InputControl.shared.DEL_DelegateMethod(211);
	}
}

public class GUIStageMinigameTreasure_GetCount : MonoBehaviour
{
	public static GUIStageMinigameTreasure_GetCount shared = null;
	
	/// <summary>
	/// Boxes collected per type, indexed by enTREASURE_BOX_TYPE. The result screen reads indexes 0
	/// to 2.
	/// </summary>
	protected internal int[] getCount = new int[(int)enTREASURE_BOX_TYPE.MAX];
	private SETextMesh_Play[] textType = new SETextMesh_Play[(int)enTREASURE_BOX_TYPE.MAX];
	private SETextMesh_Play[] textCount = new SETextMesh_Play[(int)enTREASURE_BOX_TYPE.MAX];
	
	private PlayObjectPanel panel;
	
	/// <summary>
	/// Set by Hide so FixedUpdate stops reopening the panel. Show clears it.
	/// </summary>
	private bool bFadeOut;
	
	void Awake()
	{
		shared = this;
		
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.name = "GUIStageMinigameTreasure_GetCount";

		textType[(int)enTREASURE_BOX_TYPE.BROWN]			= SETextMesh_Play.CreateTextMeshPlay(panel, 409040240);
		textType[(int)enTREASURE_BOX_TYPE.GRAY]		= SETextMesh_Play.CreateTextMeshPlay(panel, 409040250);
		textType[(int)enTREASURE_BOX_TYPE.WHITE]	= SETextMesh_Play.CreateTextMeshPlay(panel, 409040260);

		for(int i = 0; i < textType.Length; ++i)
		{
			// Each label is 75 lower than the previous one, at y 250, 325 and 400, with its count
			// 35 below it.
			textType[i].SetPosition(110f, 250f + i * 75f);
			textType[i].SetCenterAlignment();
			
			textCount[i]			= SETextMesh_Play.CreateTextMeshPlay(textType[i], 409040270);
			textCount[i].SetPosition(0f, 35f);
			textCount[i].SetCenterAlignment();
			textCount[i].textMesh.SetAppendFormatInTable(0, 0);
		}
		
		// Starts hidden. FixedUpdate reveals it once play can proceed.
		panel.gameObject.SetActive(false);
	}
	
	public void AddBox(enTREASURE_BOX_TYPE type)
	{
		getCount[(int)type]++;
		// Refreshes the on-screen count right away with the new total for that type.
		textCount[(int)type].textMesh.SetAppendFormatInTable(0, getCount[(int)type]);
	}
	
	public void Show()
	{
		// Already visible, so there is no new fade-in. This keeps the repeated calls from
		// FixedUpdate harmless.
		if(panel.gameObject.activeSelf)
			return;
		
		bFadeOut = false;
		
		panel.gameObject.SetActive(true);
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, null);
	}
	
	public void Hide()
	{
		bFadeOut = true;
		
		// The panel is only deactivated when the 0.5 fade-out finishes.
		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, PlayObjectTransitionEndDelegate_Hide);
	}
	
	void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		panel.gameObject.SetActive(false);
	}
	
	void FixedUpdate()
	{
		// While the map is paused or the play-info popup is still showing, the counter is not
		// shown.
		if(BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0)
			return;
		
		if(!GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd())
			return;
			
		if(bFadeOut)
			return;
		
		// Called every fixed step, but after the first call Show returns early because the panel
		// is already active.
		Show();
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
