/*
 * Builds and runs the shark-attack result screen. Awake only records the instance and disables the
 * component, so nothing runs until Show. Show creates the panel, reads score, time and coin from
 * GUIStageMinigameSharkAttack.shared, updates the stage's stored records and saves them, then
 * enables the component. After that, touches (key 212) and FixedUpdate go to the current
 * ActionStepStateBase, starting with GUIMinigameSharkResultAction_Title. The texts are left
 * inactive; the static MoveToUp helper activates an object and slides it back into place.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIStageMinigameSharkResult : MonoBehaviour
{
	public static GUIStageMinigameSharkResult shared = null;

	PlayObjectPanel	panel = null;
	
	/// <summary>
	/// Created in Show rather than Awake, so these are null until Show runs.
	/// </summary>
	protected internal SETextMesh_Play	textTitle = null;
	protected internal SETextMesh_Play	textYourScore = null;
	protected internal SETextMesh_Play	textYourTime = null;
	protected internal SETextMesh_Play 	textYourCoin = null;
	protected internal SETextMesh_Play 	textYourBestScore = null;
	protected internal SETextMesh_Play 	textWorldBestScore = null;
	protected internal int		resultDataIndex = 0;

	/// <summary>
	/// The current step of the result sequence. It is null until Show sets the first one, which is
	/// why TouchBegin and FixedUpdate check it.
	/// </summary>
	ActionStepStateBase		actionState;

	#region MonoBehaviour Methods
	// Use this for initialization
	void Awake ()
	{
		shared = this;
		// Stops FixedUpdate from running before Show; Show turns it back on as its last step.
		this.enabled = false;
	}
	
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch)
	{
		// Returns true whether or not a state is set.
		if( actionState != null)
		{
			actionState.TouchBegin(vLTPos, touch);
		}
		return true;
	}
	
	void FixedUpdate ()
	{
		if(actionState != null)
		{
			actionState.FixedUpdate();
		}
	}
	#endregion

	public void Show()
	{
		shared = this;
		
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.name = "GUIStageMinigameCastingResult";
		
		// Children use x 0 with center alignment, so every text is centered on the panel's x of
		// 480.
		panel.SetPosition(480f, 0f);
		// 타이틀
		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, StageManager.shared.tableStage.GetStringName());
		textTitle.SetCenterAlignment();
		textTitle.SetPosition(0f, 100f);
		
		// 당신의 점수
		textYourScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040480);
		textYourScore.SetCenterAlignment();
		textYourScore.SetPosition(0f, 205f);
		// Score, time and coin all come from the attack HUD, so that instance must still exist
		// when Show runs; the time is truncated to whole seconds.
		textYourScore.textMesh.SetAppendFormatInTable(0, GUIStageMinigameSharkAttack.shared.GetPoint());

		textYourTime = SETextMesh_Play.CreateTextMeshPlay(panel, 409040500);
		textYourTime.SetCenterAlignment();
		textYourTime.SetPosition(0f, 260f);
		textYourTime.textMesh.SetAppendFormatInTable(0, (int)GUIStageMinigameSharkAttack.shared.fTime);

		textYourCoin = SETextMesh_Play.CreateTextMeshPlay(panel, 409040490);
		textYourCoin.SetCenterAlignment();
		textYourCoin.SetPosition(0f, 315f);
		textYourCoin.textMesh.SetAppendFormatInTable(0, GUIStageMinigameSharkAttack.shared.coin);

		BGMScript.shared.SetFadeOut(1f);

		// 당신의 최고 기록
		textYourBestScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040520);
		textYourBestScore.SetCenterAlignment();
		textYourBestScore.SetPosition(0f, 445f);

		{
			// 기존 스테이지 검색
			UserStagePlayInfo	userStagePlayInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
			
			// Each Show counts as one clear, whatever the score.
			userStagePlayInfo.clearCount++;
			
			bool bNewRecord = false;
			// The test is strictly greater, so tying the stored best does not replace it.
			if( GUIStageMinigameSharkAttack.shared.GetPoint() > userStagePlayInfo.minigame_bestScore)
			{
				bNewRecord = true;	
				userStagePlayInfo.minigame_bestScore = GUIStageMinigameSharkAttack.shared.GetPoint();
			}
			
			
			// Each Show adds one history entry; its time comes from timeLastPlay as stored in the
			// stage record.
			MinigameResultHistroy	resultHistory = new MinigameResultHistroy();
			resultHistory.minigameID		= userStagePlayInfo.stageID;
			resultHistory.score				= (uint)GUIStageMinigameSharkAttack.shared.GetPoint();
			resultHistory.coin				= (uint)GUIStageMinigameSharkAttack.shared.coin;
			resultHistory.playedTimeTicksUTC	= Converter.GetUlong(userStagePlayInfo.timeLastPlay);
			UserStageInfo.shared.AddMinigameResultHistory( resultHistory);
			

			textYourBestScore.textMesh.SetAppendFormatInTable(0, (int)userStagePlayInfo.minigame_bestScore);
			
			bool bNewWorldRecord = false;
			// The world best lives in the same local record. Beating it stores this score with
			// this user's name; for example, 120 against a stored 100 writes 120 and the name.
			if( GUIStageMinigameSharkAttack.shared.GetPoint() > userStagePlayInfo.minigame_world_bestScore)
			{
				// 전세계 점수 갱신
				bNewWorldRecord = true;
				
				userStagePlayInfo.minigame_world_bestScore = GUIStageMinigameSharkAttack.shared.GetPoint();
				userStagePlayInfo.minigame_world_bestUser = UserProfileInfo.shared.GetUserName();
			}
			// 전세계 최고 기록
			textWorldBestScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040510);
			textWorldBestScore.SetCenterAlignment();
			textWorldBestScore.SetPosition(0f, 550f);
			textWorldBestScore.textMesh.SetAppendFormatInTable(0, userStagePlayInfo.minigame_world_bestUser, userStagePlayInfo.minigame_world_bestScore);
		
			panel.UpdateAnimationRecursively();
			
			// Deactivates all children and then turns on only the panel itself, so the texts stay
			// hidden until something such as MoveToUp reveals them.
			panel.SetActiveRecursively(false);
			panel.gameObject.SetActive(true);
			
			// Saved only after every record change above.
			UserStageInfo.shared.SaveToLocal();
		}
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 212);
		SetActionState( new GUIMinigameSharkResultAction_Title());
		
		this.enabled = true;
	}

	/// <summary>
	/// The old state gets StateOff before the new one gets StateOn. The argument must not be null,
	/// because StateOn is called on it.
	/// </summary>
	public void SetActionState( ActionStepStateBase actionState_)
	{
		if( actionState != null)
		{
			actionState.StateOff();
		}
		actionState = actionState_;
		actionState.StateOn();
	}

	/// <summary>
	/// Moves the object to y 700 at once, activates it, and returns a transition back to its old
	/// position. The duration argument is distance / 2000; for example, y 445 gives 255 / 2000 =
	/// 0.1275.
	/// </summary>
	static public PlayObjectTransitionPosition MoveToUp( PlayObjectBase pob, PlayObjectTransitionEndDelegate delegate_)
	{
		Vector2	vOldPos = pob.GetPosition();
		Vector2 vTargetPos = vOldPos;
		vTargetPos.y = 700f;
		float	fNewDistance = Vector2.Distance( vOldPos, vTargetPos);
				
		pob.SetPosition(vTargetPos);
		pob.SetActiveRecursively(true);
		pob.UpdateAnimationRecursively();
			
		return PlayObjectTransitionPosition.CreateTransition( pob, vOldPos, fNewDistance/2000f, 1000, delegate_);
	}
	
	void OnDestroy()
	{
		shared = null;
		InputControl.shared.DEL_DelegateMethod(212);
	}
}
