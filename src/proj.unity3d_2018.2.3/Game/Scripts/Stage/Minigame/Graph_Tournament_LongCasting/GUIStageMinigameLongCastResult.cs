/*
 * Builds and drives the long-cast result screen. Show lays out a panel of texts from the three
 * recorded tries, looks up the reward row for the best try and increments the stage clear count.
 * It also updates the personal and stored world best, appends a history entry and saves locally.
 * Then it deactivates the panel's children and sets GUIMinigameLongCastResultAction_Title as the
 * first action step. Touches under key 211 and FixedUpdate are forwarded to the current step. The
 * text fields are protected internal so code outside this class can reach them.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

// 멀리 캐스팅 결과

public class GUIStageMinigameLongCastResult : MonoBehaviour {
	public	static GUIStageMinigameLongCastResult	shared	= null;

	private	PlayObjectPanel				panel;
	protected internal	SETextMesh_Play	textTitle;
	protected internal	SETextMesh_Play	textYourScore;
	protected internal	SETextMesh_Play	textScore1;
	protected internal	SETextMesh_Play	textScore2;
	protected internal	SETextMesh_Play	textScore3;
	protected internal	SETextMesh_Play	textReward;
	protected internal	SETextMesh_Play	textYourBestScore;
	protected internal	SETextMesh_Play	textBestScore;
	protected internal	SETextMesh_Play	textNewRecord;
	protected internal	int				resultDataIndex;

	private		ActionStepStateBase		actionState;


	void Awake() {
		shared	= this;

		enabled	= false;
	}


	public	void	SetActionState( ActionStepStateBase actionState_ ) {
		// The previous step is turned off before the new one is turned on; actionState_ must not
		// be null because StateOn is called on it.
		if ( actionState != null ) {
			actionState.StateOff();
		}
		actionState	= actionState_;
		actionState.StateOn();
	}


	public	bool	TouchBegin( Vector2 vLTPos, BF2Touch touch ) {
		if ( actionState != null ) {
			actionState.TouchBegin( vLTPos, touch );
		}

		return true;
	}

	void	FixedUpdate() {
		if ( actionState != null ) {
			actionState.FixedUpdate();
		}
	}

	public	void	Show() {
		shared	= this;

		panel	= PlayObjectPanel.CreatePanel( GUIStageCustum.shared );
		panel.name	= "GUIStageMinigameLongCastResult";
		panel.SetPosition( 480, 0 );
		
		textTitle	= SETextMesh_Play.CreateTextMeshPlay( panel, StageManager.shared.tableStage.GetStringName() );
		textTitle.SetCenterAlignment();
		textTitle.SetPosition( 0, 100 );
		
		textYourScore	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040110u );
		textYourScore.SetCenterAlignment();
		textYourScore.SetPosition( 0, 220 );
		
		// Each score text is created under the text before it rather than under the panel,
		// chaining the three lines below the heading.
		textScore1	= SETextMesh_Play.CreateTextMeshPlay( textYourScore, 409040160u );
		textScore1.SetCenterAlignment();
		textScore1.textMesh.SetAppendFormatInTable( 0, BF2Math.LocalizeLengthForFeet(GUIStageMinigameLongCast_CastingRecord.shared.fLength[0]) );
		textScore1.SetPosition( 0, 35 );
		
		textScore2	= SETextMesh_Play.CreateTextMeshPlay( textScore1, 409040170u );
		textScore2.SetCenterAlignment();
		textScore2.textMesh.SetAppendFormatInTable( 0, BF2Math.LocalizeLengthForFeet(GUIStageMinigameLongCast_CastingRecord.shared.fLength[1]) );
		textScore2.SetPosition( 0, 30 );
		
		textScore3	= SETextMesh_Play.CreateTextMeshPlay( textScore2, 409040180u );
		textScore3.SetCenterAlignment();
		textScore3.textMesh.SetAppendFormatInTable( 0, BF2Math.LocalizeLengthForFeet(GUIStageMinigameLongCast_CastingRecord.shared.fLength[2]) );
		textScore3.SetPosition( 0, 30 );
		
		// 이번에 얻은 현금
		int	iFeet	= -1;
		
		UserStagePlayInfo	info	= UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
		
		// The stored stage info is changed in place, and clearCount goes up on every Show call.
		info.clearCount++;
		
		BF2TableElementData	tableElementData	= BF2Table.shared.GetElement_DATA( 601000020u );
		resultDataIndex	= 0;
		// Walks the rows in order and stops at the first whose iMin exceeds the best record,
		// taking its iMax as the reward. Example: rows starting at 100, 200 and 300 with a best of
		// 250 pick the third row, and resultDataIndex ends at 2.
		foreach ( TableElementDataRangeInt data in tableElementData.datas ) {
			int	min	= data.iMin;
			if ( GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord() < min ) {
				iFeet	= data.iMax;
				break;
			}
			resultDataIndex++;
		}
		BGMScript.shared.SetFadeOut( 1 );
		
		// 최고 기록이 1위보다 높으면 못받음
		if ( iFeet == -1 ) {
			// When no row's iMin exceeds the best record, the last row's iMax is used and
			// resultDataIndex equals the row count.
			iFeet	= (tableElementData.datas[tableElementData.datas.Length-1] as TableElementDataRangeInt).iMax;
		}
		textReward	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040150u );
		textReward.SetCenterAlignment();
		textReward.textMesh.SetAppendFormatInTable( 0, iFeet );
		textReward.SetPosition( 0, 395 );
		
		textYourBestScore	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040050u );
		textYourBestScore.SetCenterAlignment();
		textYourBestScore.SetPosition( 0, 495 );
		
		textBestScore	= SETextMesh_Play.CreateTextMeshPlay( textYourBestScore, 409040200u );
		textBestScore.SetCenterAlignment();
		
		bool	bMinigameBestScore	= false;
		// 이번에 얻은 기록과 최고기록 갱신
		if ( GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord() > info.minigame_bestScore ) {
			bMinigameBestScore	= true;
			info.minigame_bestScore	= GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord();
		}
		
		// 기록 저장
		MinigameResultHistroy result	= new MinigameResultHistroy();
		result.minigameID				= info.stageID;
		// Stored in hundredths and truncated by the cast: 123.456 becomes 12345.
		result.score					= (uint)(GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord()*100);	// 소숫점 2째 자리 까지만 날림
		result.playedTimeTicksUTC		= Converter.GetUlong( info.timeLastPlay );
		UserStageInfo.shared.AddMinigameResultHistory( result );
		
		textBestScore.textMesh.SetAppendFormatInTable( 0, BF2Math.LocalizeLengthForFeet(info.minigame_bestScore) );
		textBestScore.SetPosition( 0, 35 );
		
		// 최고기록 갱신
		bool	bWorldRecord	= false;
		// The world best is only the value kept in this stage info; when beaten, the value and the
		// current user's name are overwritten before SaveToLocal.
		if ( GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord() > info.minigame_world_bestScore ) {
			bWorldRecord						= true;
			info.minigame_world_bestScore		= GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord();
			info.minigame_world_bestUser		= UserProfileInfo.shared.GetUserName();
		}
		
		// 최고기록 갱신
		uint	tableID	= 0;
		// World record takes priority over personal best; with neither, the new-record text is
		// still created with tableID 0.
		if ( bWorldRecord ) {
			tableID	= 409040130u;
		}
		else if ( bMinigameBestScore ) {
			tableID	= 409040140u;
		}
		else {
			tableID	= 0;
		}
		
		textNewRecord	= SETextMesh_Play.CreateTextMeshPlay( panel, tableID );
		textNewRecord.SetCenterAlignment();
		textNewRecord.SetPosition( 0, 585 );
		
		// All children are deactivated and only the panel root is re-enabled, so the action steps
		// decide when each element appears, for example through MoveToUp.
		panel.UpdateAnimationRecursively();
		panel.SetActiveRecursively( false );
		panel.gameObject.SetActive( true );
		
		UserStageInfo.shared.SaveToLocal();
		
		
		InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 211 );
		SetActionState( new GUIMinigameLongCastResultAction_Title() );

		enabled	= true;
	}


	public	static	PlayObjectTransitionPosition	MoveToUp( PlayObjectBase pob, PlayObjectTransitionEndDelegate delegate_ ) {
		Vector2	vPos	= pob.GetPosition();
		Vector2	vUp		= vPos;
		vUp.y	= 700;	// 하드코딩.. ㅅㅂ 
		float	fDistance	= Vector2.Distance( vPos, vUp );

		// The element jumps to y 700, is activated, and is moved back to its laid-out position.
		// distance/2000 goes to CreateTransition, so an element at y 220 passes 480/2000 = 0.24.
		pob.SetPosition( vUp );
		pob.SetActiveRecursively( true );
		pob.UpdateAnimationRecursively();

		return	PlayObjectTransitionPosition.CreateTransition( pob, vPos, fDistance/2000, 1000, delegate_ );
	}

	void	OnDestroy() {
		shared	= null;

		// Removes the touch handler registered under key 211 in Show.
		InputControl.shared.DEL_DelegateMethod( 211 );
	}
}
