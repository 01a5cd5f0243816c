/*
 * Builds the casting minigame result screen when the minigame ends and updates the stage record.
 * Show creates the result texts in a hidden panel. It works out the reward from the score table,
 * updates the clear count, the personal best and the stored world best, adds a history entry and
 * saves locally. It then registers a touch handler and starts the title action state. After that,
 * FixedUpdate and TouchBegin pass every tick and touch to the current action state. Action states
 * swap through SetActionState, and MoveToUp is shared by them to slide texts into place.
 */
using System;
using UnityEngine;

public class GUIStageMinigameCastingResult : MonoBehaviour
{
	public static GUIStageMinigameCastingResult shared = null;
	
	private PlayObjectPanel panel;

	protected internal SETextMesh_Play textTitle;
	protected internal SETextMesh_Play textYourScore;
	protected internal SETextMesh_Play textScore;
	protected internal SETextMesh_Play textReward;
	protected internal SETextMesh_Play textYourBestScore;
	protected internal SETextMesh_Play textBestScore;
	protected internal SETextMesh_Play textNewRecord;
	
	/// <summary>
	/// The number of reward-table ranges whose minimum the score reached. Show sets it.
	/// </summary>
	protected internal int resultDataIndex;
	
	private ActionStepStateBase actionState = null;
	
	void Awake()
	{
		shared = this;
		
		// Kept disabled until Show, so FixedUpdate does nothing before the result screen exists.
		enabled = false;
	}
	
	/// <summary>
	/// Registered with input id 211 in Show. It always returns true and forwards the touch to the
	/// current action state, if there is one.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (actionState != null)
		{
			actionState.TouchBegin(vLTPos, touch);
		}

		return true;
	}
	
	void FixedUpdate()
	{
		if (actionState != null)
		{
			actionState.FixedUpdate();
		}
		
	}
	
	public void Show()
	{
		shared = this;
		
		// resource
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.name = "GUIStageMinigameCastingResult";
		
		panel.SetPosition(480,0);
		
		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, StageManager.shared.tableStage.GetStringName());
		textTitle.SetCenterAlignment();
		textTitle.SetPosition(0, 100);

		textYourScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040110);
		textYourScore.SetCenterAlignment();
		textYourScore.SetPosition(0, 210);
		
		textScore = SETextMesh_Play.CreateTextMeshPlay(textYourScore, 409040120);
		textScore.SetCenterAlignment();
		textScore.textMesh.SetAppendFormatInTable(0, GUIStageMinigameCasting.shared.GetPoint());
		textScore.SetPosition(0, 35);
		
		int rewardCnt = -1;
		
		UserStagePlayInfo stagePlayInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		
		// Each time the result is shown it counts as one clear of this stage.
		stagePlayInfo.clearCount += 1;
		
		BF2TableElementData elementData = BF2Table.shared.GetElement_DATA(601000010);
		
		resultDataIndex = 0;
		
		// Scans the table's ranges in order and stops at the first whose minimum exceeds the
		// score, taking that range's iMax as the reward. For example, with minimums 0, 100 and 200
		// and a score of 150, the scan stops at the third range: the reward is its iMax and
		// resultDataIndex is 2.
		foreach(TableElementDataRangeInt element in elementData.datas)
		{
			int min = element.iMin;
			if (GUIStageMinigameCasting.shared.GetPoint() < min)
			{
				rewardCnt = element.iMax;
				break;
			}
			
			++resultDataIndex;
		}
		
		BGMScript.shared.SetFadeOut(1);
		
		// A score that reaches every minimum uses the last range's iMax. resultDataIndex then
		// equals the range count.
		if (rewardCnt == -1)
		{
			rewardCnt = (elementData.datas[elementData.datas.Length - 1] as TableElementDataRangeInt).iMax;
		}
		
		textReward = SETextMesh_Play.CreateTextMeshPlay(panel, 409040150);
		textReward.SetCenterAlignment();
		textReward.textMesh.SetAppendFormatInTable(0, rewardCnt);
		textReward.SetPosition(0, 345);
		
		textYourBestScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040050);
		textYourBestScore.SetCenterAlignment();
		textYourBestScore.SetPosition(0, 465);
		
		textBestScore = SETextMesh_Play.CreateTextMeshPlay(textYourBestScore, 409040060);
		textBestScore.SetCenterAlignment();
		
		bool bNewRecord = false;
		
		// A tie with the stored best does not count as a new record.
		if (GUIStageMinigameCasting.shared.GetPoint() > stagePlayInfo.minigame_bestScore)
		{
			bNewRecord = true;
			stagePlayInfo.minigame_bestScore = GUIStageMinigameCasting.shared.GetPoint();
		}
		

		MinigameResultHistroy history = new MinigameResultHistroy();
		
		history.minigameID = stagePlayInfo.stageID;
		history.score = (uint)GUIStageMinigameCasting.shared.GetPoint();
		history.playedTimeTicksUTC = ElmeMex.Game.BigFish2.Converter.GetUlong(stagePlayInfo.timeLastPlay);
		UserStageInfo.shared.AddMinigameResultHistory(history);
		
		
		textBestScore.textMesh.SetAppendFormatInTable(0, (int)(stagePlayInfo.minigame_bestScore));
		textBestScore.SetPosition(0,35);
		
		
		bool bNewRecordWorld = false;
		
		// The world best stored in the stage info is replaced locally, together with the user's
		// name, when this score beats it.
		if (GUIStageMinigameCasting.shared.GetPoint() > stagePlayInfo.minigame_world_bestScore)
		{
			bNewRecordWorld = true;
			stagePlayInfo.minigame_world_bestScore = GUIStageMinigameCasting.shared.GetPoint();
			stagePlayInfo.minigame_world_bestUser = UserProfileInfo.shared.GetUserName();
		}
		
		uint textID_Record;
		
		// A new world record takes the world-record text over the personal one. Text id 0 is used
		// when neither record was beaten.
		if (bNewRecordWorld == true)
		{
			textID_Record = 409040130;
		}
		else if (bNewRecord == true)
		{
			textID_Record = 409040140;
		}
		else
		{
			textID_Record = 0;
		}
		
		textNewRecord = SETextMesh_Play.CreateTextMeshPlay(panel, textID_Record);
		textNewRecord.SetCenterAlignment();
		textNewRecord.SetPosition(0, 575);
	
		panel.UpdateAnimationRecursively();
		// Every element is hidden, then the panel itself is reactivated. The child texts stay
		// hidden until the action states reveal them, for example through MoveToUp.
		panel.SetActiveRecursively(false);
		
		panel.gameObject.SetActive(true);
		
		UserStageInfo.shared.SaveToLocal();
		
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 211);
		
		SetActionState(new GUIMinigameCastingResultAction_Title());
		
		enabled = true;
	}
	
	/// <summary>
	/// The old state gets StateOff before the new one gets StateOn. The argument must not be null,
	/// because StateOn is called on it.
	/// </summary>
	public void SetActionState(ActionStepStateBase actionState_)
	{
		if (actionState != null)
			actionState.StateOff();
		
		actionState = actionState_;
		
		actionState.StateOn();
	}
	
	/// <summary>
	/// Places the object at y 700 right away, activates it, and animates it back to its original
	/// position. The duration is the distance divided by 2000. For example, a text at y 210 travels
	/// 490 units in 0.245. The created transition is returned to the caller.
	/// </summary>
	public static PlayObjectTransitionPosition MoveToUp(PlayObjectBase pob, PlayObjectTransitionEndDelegate delegate_)
	{
		Vector2 srcPos = pob.GetPosition();
		Vector2 destPos = srcPos;
		destPos.y = 700;
		
		float pos = Vector2.Distance(srcPos, destPos);

		pob.SetPosition(destPos);
		pob.SetActiveRecursively(true);
		pob.UpdateAnimationRecursively();
		
		return PlayObjectTransitionPosition.CreateTransition(pob, srcPos, pos/2000, 1000, delegate_);
	}
	
	void OnDestroy()
	{
		shared = null;
		
		// Removes the touch handler registered under id 211 in Show.
		InputControl.shared.DEL_DelegateMethod(211);
	}
}
