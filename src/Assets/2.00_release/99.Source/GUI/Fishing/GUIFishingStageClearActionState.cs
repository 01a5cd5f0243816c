/*
 * Runs the stage-clear popup as a chain of states. Each state starts its animations in StateOn and
 * passes control on by calling GUIPopupFishingStageClear.shared.SetActionState with a new
 * instance. It does this either from a transition or animation end callback, or when FixedUpdate
 * sees a timer run out or a dialog close. The visible order is FadeOut, FadeIn, StageClearText,
 * GoodGauge and then BadGauge. Record stars, record text, fish and grade follow, then
 * End_SinglePoint, End_ShowRankChanged, AchievementComplete and End_LevelUp. All states share data
 * through GUIPopupFishingStageClear.shared and UserStagePlayingData.shared, and OBJECT sound 9
 * plays during the point count-ups.
 */
using UnityEngine;

/// <summary>
/// Final reward step: it builds the stage-clear reward, adds any newly completed achievements to
/// the achievement reward popup, and leaves only after that popup is no longer shown.
/// </summary>
public class GUIFishingStageClearActionState_AchievementComplete : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_AchievementComplete()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
		// Polls the reward popup every tick and moves to End_LevelUp on the first tick it reports
		// not shown, so the level check runs only after the rewards are gone.
		if ( !GUIAchievementReward.shared.IsShow() )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_End_LevelUp() );
		}
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}

	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Clamps the score to 1..6 because it later indexes the point table directly (datas[star])
		// and picks the coin row; a score of 8 becomes 6 and a score of 0 becomes 1.
		int star = GUIPopupFishingStageClear.shared.GetFinalStarScore ();
	    if ( star >= 6 )
		{
			star = 6;
		}
		
		if ( star <= 1 )
		{
			star = 1;
		}

		// Both run once on entering the state, before any reward values are computed or shown.
		UserInventoryInfo.shared.RemoveEquipItemZeroCountAll();
		UserStagePlayingData.shared.SaveToLocal();

		enSTAGE_GRADE stageGrade = UserStagePlayInfo.GetStageGrade( star );
		BF2TableElementData tableBaseData_GainCoin = BF2Table.shared.GetElement_DATA(602000010);
		BF2TableElementData tableBaseData_GainPoint = BF2Table.shared.GetElement_DATA(602000015);

		// Takes the last three digits of the stage UIID and drops the units digit by integer
		// division; for example, UIID % 1000 = 235 gives tierStep 23.
		int tierStep = (int)(StageManager.shared.tableStage.UIID % 1000) / 10;
		// Per-stage part of the coin reward: datas[0] times (tierStep - 1), so tierStep 1 adds
		// nothing; with datas[0] = 10 and tierStep 23 it is 220.
		int coinPerStage = ((TableElementDataInt)tableBaseData_GainCoin.datas[0]).iValue * (tierStep-1);

		// Coin stays 0 for a score of 1 or 2, without even the per-stage part.
		int coin = 0;
		// Scores 3, 4, 5 and 6 add datas[1], datas[2], datas[3] and datas[4] as the base, so the
		// coin entry needs at least five values.
		if ( star == 3 )
		{
			coin = coinPerStage + ((TableElementDataInt)tableBaseData_GainCoin.datas[1]).iValue;
		}
		else if ( star == 4 )
		{
			coin = coinPerStage + ((TableElementDataInt)tableBaseData_GainCoin.datas[2]).iValue;
		}
		else if ( star == 5 )
		{
			coin = coinPerStage + ((TableElementDataInt)tableBaseData_GainCoin.datas[3]).iValue;
		}
		else if ( star >= 6 )
		{
			coin = coinPerStage + ((TableElementDataInt)tableBaseData_GainCoin.datas[4]).iValue;
		}

		// Points are given for every score 1..6 through datas[star], so the point entry needs
		// indices up to 6; with datas[0] = 5 and tierStep 3, a score of 4 gives 10 + datas[4].
		int pointPerStage = ((TableElementDataInt)tableBaseData_GainPoint.datas[0]).iValue * (tierStep-1);
		int point = pointPerStage + ((TableElementDataInt)tableBaseData_GainPoint.datas[star]).iValue;

        // Builds an achievement record in memory instead of reading one from the table, so the
        // stage reward goes through the same SetupReward path as real achievements; it gets an
        // empty explain string array, no reward items and only the computed point and coin.
        BF2TableElementAchievement ach = new BF2TableElementAchievement();
        ach.UIID = 701010010;
        ach.EleStrExplain = new BF2TableElementString();
        ach.EleStrExplain.Strings = new string[0];

        ach.EleStrExplain_Complete = BF2Table.shared.GetElement_STRING(402040520);
        ach.EleStrName = BF2Table.shared.GetElement_STRING(402040510);
        ach.rewardItems = new stRewardItem[0];
        ach.point = (ulong)point;
        ach.coin = coin;

        // The stage reward is handed to the popup first, before any of the achievement IDs below.
        GUIAchievementReward.shared.SetupReward( ach );

		uint[] vAchievementID = UserAchievement.shared.PopRecently_AchievementCompleteList();
		
		// Each ID from the popped list goes to the ID overload of SetupReward, in list order.
		foreach( uint id in vAchievementID )
		{
			GUIAchievementReward.shared.SetupReward( id );
		}
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_End_LevelUp : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_End_LevelUp()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// End of the chain: either the level-up popup opens or the scene changes to the world map;
		// FixedUpdate here is empty, so this state never switches to another state itself.
		if ( UserProfileInfo.shared.checkLevelAchievementComplete() )
		{
			GUIPopupFishingLevelUp.shared.SetupLevelUp();
		}
		else
		{
			BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.WORLD_MAP );
		}
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_ShowGrade : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_ShowGrade()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
		// Waits for the grade display started in StateOn and moves to End_SinglePoint on the first
		// tick it is hidden.
		if ( !GUIFishingGrade.shared.isShow() )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_End_SinglePoint() );
		}
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Same 1..6 clamp as AchievementComplete, so the grade shown here and the reward granted
		// later come from the same clamped score.
		int star = GUIPopupFishingStageClear.shared.GetFinalStarScore();
		if ( star >= 6 )
		{
			star = 6;
		}
		
		if ( star <= 1 )
		{
			star = 1;
		}
		
		enSTAGE_GRADE stageGrade = UserStagePlayInfo.GetStageGrade( star );
		
		GUIFishingGrade.shared.Show( stageGrade,0,0, 3.0f );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_End_ShowRankChanged : ActionStepStateBase
{
	/// <summary>
	/// Set when either the friend rank or the global rank improved; decides whether the
	/// rank-changed dialog and hurrah animation appear.
	/// </summary>
	bool bRankUp = false;
	/// <summary>
	/// Tells the rank dialog which board to show; the global check runs second, so when both ranks
	/// improved this ends up false.
	/// </summary>
	bool bFriendRank = false;
	/// <summary>
	/// Gate for the total-point count-up in FixedUpdate; only RankingDialog_End sets it.
	/// </summary>
	bool bToTotalPoint = false;
	/// <summary>
	/// Count-up progress from 0 to 1, driven by frame time.
	/// </summary>
	float fToTotalPoint_T = 0;
	
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_End_ShowRankChanged()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
		// Nothing happens until RankingDialog_End has run, through whichever path StateOn took.
		if ( bToTotalPoint )
		{
			// Progress grows by frame time and is capped at 1, so the transfer takes about one
			// second.
			fToTotalPoint_T += Time.deltaTime;
			if ( fToTotalPoint_T >= 1.0f )
			{
				fToTotalPoint_T  = 1.0f;
			}
			
			// Moves the stage's single points into the total: with oldTotalSinglePoint 1000,
			// singlePoint 200 and t = 0.5, the total shows 1100.
			int addSingle = GUIPopupFishingStageClear.shared.oldTotalSinglePoint + (int)( UserStagePlayingData.shared.GetPlayingData().singlePoint * fToTotalPoint_T );
			GUIPopupFishingStageClear.shared.textTotalSingle_No.textMesh.SetAppendFormatInTable( 0, addSingle );
			
			// The stage value counts down from singlePoint to 0 at the same rate (100 at t = 0.5
			// in that example), so apart from int truncation both labels together always show
			// oldTotal + singlePoint.
			addSingle = (int)( UserStagePlayingData.shared.GetPlayingData().singlePoint * (1.0f - fToTotalPoint_T) );
			GUIPopupFishingStageClear.shared.textSingle_No.textMesh.SetAppendFormatInTable( 0, addSingle );
			
			// At t = 1 it stops the sound that RankingDialog_End started and moves on to
			// AchievementComplete.
			if ( fToTotalPoint_T >= 1.0f )
			{
				SESoundManager.shared.StopClip( enSoundType.OBJECT, 9 );
				GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_AchievementComplete() );
			}
		}
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// With no ranking data, it skips the new-record effect and rank dialog and goes straight
		// to the count-up.
		if ( GUIPopupFishingStageClear.shared.stageRankingData == null )
		{
			RankingDialog_End();
			return;
		}

		// A missing entry or a rank of 0 on both boards counts as unranked, so there is nothing to
		// celebrate and the count-up starts at once.
		if ( ( GUIPopupFishingStageClear.shared.stageRankingData.myInfo == null || GUIPopupFishingStageClear.shared.stageRankingData.myInfo.m_ranking == 0 ) &&
		     ( GUIPopupFishingStageClear.shared.stageRankingData.friendMyInfo == null || GUIPopupFishingStageClear.shared.stageRankingData.friendMyInfo.m_ranking == 0 ) )
		{
			RankingDialog_End();
			return;
		}
		
		// A friend rank counts as improved when its number is lower than before (12 down to 8) or
		// when the previous rank was 0, which matches treating 0 as unranked above.
		if ( GUIPopupFishingStageClear.shared.stageRankingData.friendMyInfo != null )
		{
			if ( GUIPopupFishingStageClear.shared.stageRankingData.friendMyInfo.m_ranking < GUIPopupFishingStageClear.shared.stageRankingData.fromFriendRank ||
			    GUIPopupFishingStageClear.shared.stageRankingData.fromFriendRank == 0 )
			{
				bRankUp = true;
				bFriendRank = true;
			}
		}
		
		// The global check runs after the friend check and clears bFriendRank, so a global
		// improvement takes precedence in the dialog.
		if ( GUIPopupFishingStageClear.shared.stageRankingData.myInfo != null )
		{
			if ( GUIPopupFishingStageClear.shared.stageRankingData.myInfo.m_ranking < GUIPopupFishingStageClear.shared.stageRankingData.fromRank ||
			    GUIPopupFishingStageClear.shared.stageRankingData.fromRank == 0 )
			{
				bRankUp = true;
				bFriendRank = false;
			}
		}
		
		
		// On a new single-point record, font effect animation 35 plays once and the rank step
		// waits for its end callback; otherwise the same step is called directly with a null
		// object.
		if ( GUIPopupFishingStageClear.shared.bNewSinglePoint_Record == true )
		{
			GUIPopupFishingStageClear.shared.aniFontEffect.SetAnimation( 35 );
			GUIPopupFishingStageClear.shared.aniFontEffect.SetMaxLoopCnt( 1 );
			GUIPopupFishingStageClear.shared.aniFontEffect.bEndAnimation = false;
			GUIPopupFishingStageClear.shared.aniFontEffect.gameObject.SetActive( true );
			GUIPopupFishingStageClear.shared.aniFontEffect.playEndDelegate = PlayEndDelegate_NewRecordEffect;
		}
		else
		{
			PlayEndDelegate_NewRecordEffect( null );
		}
	}
	
	/// <summary>
	/// Rank step shared by both paths. On a rank-up it opens the rank-changed dialog, whose hide
	/// callback starts the count-up, and plays the hurrah animation once, which deactivates itself
	/// at its end. Without a rank-up the count-up starts at once.
	/// </summary>
	public void PlayEndDelegate_NewRecordEffect( PlayObjectBase obj )
	{
		if ( bRankUp )
		{
			GUIGlobalStageRanking_RankChanged dlgRankChanged = GUIGlobalStageRanking_RankChanged.Show(  StageManager.shared.tableStage.UIID, bFriendRank );
			dlgRankChanged.dialog.deleHide_End = RankingDialog_End;
			GUIPopupFishingStageClear.shared.aniHurrah.SetAnimation( 0 );
			GUIPopupFishingStageClear.shared.aniHurrah.SetMaxLoopCnt( 1 );
			GUIPopupFishingStageClear.shared.aniHurrah.bEndAnimation = false;
			GUIPopupFishingStageClear.shared.aniHurrah.gameObject.SetActive( true );
			GUIPopupFishingStageClear.shared.aniHurrah.SetPlayEnd_InActivate();
		}
		else
		{
			RankingDialog_End();
		}
	}
	
	/// <summary>
	/// Arms FixedUpdate's count-up and starts OBJECT sound 9, which FixedUpdate stops when progress
	/// reaches 1.
	/// </summary>
	void RankingDialog_End ()
	{
		bToTotalPoint = true;
		SESoundManager.shared.PlayClip( enSoundType.OBJECT, 9 );
	}
	
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}
}

/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_End_SinglePoint : ActionStepStateBase
{
	/// <summary>
	/// Remaining bad units. It drops by 1 per tick down to 0, then by frame time below 0 as a hold
	/// of about one second before the state advances.
	/// </summary>
	float bad_Progress = 0;
	/// <summary>
	/// Starting bad count, used as the divisor in the score interpolation; that division runs only
	/// while bad_Progress &gt; 0, which means bad &gt; 0.
	/// </summary>
	float bad = 0;
	
	/// <summary>
	/// Pause in seconds between arming the countdown and its first step.
	/// </summary>
	float fDelay = 0;
	
	/// <summary>
	/// Set only by the star-bonus fade-out callback when the playing data has a nonzero bad count.
	/// </summary>
	bool bDoApplyBad = false;
	
	
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_End_SinglePoint()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
		// Stays idle while the label animation chain from StateOn is still running.
		if ( !bDoApplyBad )
		{
			return;
		}
		
		// When the delay runs out, the sound starts and the countdown begins in the same tick.
		if ( fDelay > 0 )
		{
			fDelay -= Time.deltaTime;
			if ( fDelay <= 0 )
			{
				SESoundManager.shared.PlayClip( enSoundType.OBJECT, 9 );
			}
			else
			{
				return;
			}
		}

		// Hold phase: after reaching 0, bad_Progress sinks by frame time, and once it passes -1
		// (about a second later) the state moves to End_ShowRankChanged; a bad count clamped to 0
		// comes straight here.
		if ( bad_Progress <= 0 )
		{
			bad_Progress -= Time.deltaTime;
			if ( bad_Progress < -1 )
			{
				GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_End_ShowRankChanged() );
			}
			return;
		}
		
		// One bad unit per tick rather than per second, so the countdown speed depends on how
		// often FixedUpdate is called.
		bad_Progress -= 1;
		
		// Interpolates from finalSinglePoint toward singlePoint as bad_Progress falls; with
		// singlePoint 100, finalSinglePoint 150 and bad 5, the ticks show 140, 130, 120, 110 and
		// 100.
		int addSingle = (int)( UserStagePlayingData.shared.GetPlayingData().singlePoint + (GUIPopupFishingStageClear.shared.finalSinglePoint - UserStagePlayingData.shared.GetPlayingData().singlePoint) * (bad_Progress / bad ) );
		GUIPopupFishingStageClear.shared.textBadGauge.textMesh.SetAppendFormatInTable( 0, (int)bad_Progress );
		GUIPopupFishingStageClear.shared.textSingle_No.textMesh.SetAppendFormatInTable( 0, addSingle );
		
		// The sound stops right after the last unit is applied; the state switch still waits for
		// the hold above.
		if ( bad_Progress <= 0 )
		{
			SESoundManager.shared.StopClip( enSoundType.OBJECT, 9 );
		}
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// When this flag is false, the whole point animation and the ranking step are skipped and
		// the chain jumps to AchievementComplete.
		if ( !GUIPopupFishingStageClear.shared.bPlaySingleResultSync_Success )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_AchievementComplete() );
			return;
		}

		// Slides the bonus points label to x = -960 while keeping its y, over 0.4 seconds, and
		// hides it when the slide ends.
		Vector2 vMove = GUIPopupFishingStageClear.shared.textBonusPoints.GetPosition();
		vMove.x = -960;
		
		PlayObjectTransitionPosition.CreateTransition( GUIPopupFishingStageClear.shared.textBonusPoints, vMove, 0.4f, 1000, PlayObjectTransitionEndDelegate_BonusPointsOut );
		
		GUIPopupFishingStageClear.shared.textSinglePoints.SetActiveRecursively( true );
		// Fades in the single points label over 0.3 seconds after a 0.3 second delay. Its end
		// callback starts the chain: bonus fade-in, then move, then fade-out, then the bad
		// countdown.
		PlayObjectTransitionColor.CreateTransitionFadeIn( GUIPopupFishingStageClear.shared.textSinglePoints, 0.3f, PlayObjectTransitionEndDelegate_SinglePointsFadeIn ).fDelay = 0.3f;
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate_BonusPointsOut( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		GUIPopupFishingStageClear.shared.textBonusPoints.gameObject.SetActive( false );
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate_SinglePointsFadeIn( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// The star bonus label appears and fades in over 0.1 seconds.
		GUIPopupFishingStageClear.shared.textStarSingleBonus.gameObject.SetActive( true );
		PlayObjectTransitionColor.CreateTransitionFadeIn( GUIPopupFishingStageClear.shared.textStarSingleBonus, 0.1f, PlayObjectTransitionEndDelegate_StarSingleBonusFadeIn );
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate_StarSingleBonusFadeIn( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Flies the star bonus label to 20 units right of the single points value, in world space,
		// over 0.5 seconds.
		PlayObjectTransitionWorldPosition.CreateTransition( GUIPopupFishingStageClear.shared.textStarSingleBonus, GUIPopupFishingStageClear.shared.textSingle_No.GetWorldPosition() + new Vector2( 20, 0 ), 0.5f, -1000, PlayObjectTransitionEndDelegate_StarSingleBonusMoveEnd );
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate_StarSingleBonusMoveEnd( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Fades the star bonus label out over 0.2 seconds; the end of that fade decides whether
		// the bad countdown runs.
		PlayObjectTransitionColor.CreateTransitionFadeOut( GUIPopupFishingStageClear.shared.textStarSingleBonus, 0.2f, PlayObjectTransitionEndDelegate_StarSingleBonusFadeOut );
		
		//최종 싱글 포인트는 여기 압력함. 왜냐 모종의 이유로 스타별 포인트와 칸 수를 조정하더라도, 보너스 포인트는 실제 획득포인트가 압력되어야 하기 때문.
		GUIPopupFishingStageClear.shared.textSingle_No.textMesh.SetAppendFormatInTable( 0, GUIPopupFishingStageClear.shared.finalSinglePoint);
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate_StarSingleBonusFadeOut( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// With no bad units, the countdown is skipped and the rank step starts; otherwise
		// FixedUpdate is armed with a one second delay.
		if ( UserStagePlayingData.shared.GetPlayingData().bad == 0 )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_End_ShowRankChanged() );
		}
		else
		{
			bDoApplyBad = true;
			fDelay = 1.0f;
			bad_Progress = bad = UserStagePlayingData.shared.GetPlayingData().bad;
			// A negative bad count is clamped to 0, so FixedUpdate goes straight to the hold phase
			// and never divides by bad.
			if ( bad <= 0 )
			{
				bad_Progress = bad = 0;
			}
		}
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
		// Stops sound 9, the clip FixedUpdate starts when its delay runs out.
		SESoundManager.shared.StopClip( enSoundType.OBJECT, 9 );
	}
	
	// ----------------------------------------------------------------------------
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_FadeIn : ActionStepStateBase
{
	/// <summary>
	/// Seconds spent in this state, counted in FixedUpdate.
	/// </summary>
	float fDelayTime = 0;
	
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_FadeIn()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
		// Moves on after 0.2 seconds, without waiting for the one second white fade started in
		// StateOn.
		fDelayTime += Time.deltaTime;
		if ( fDelayTime >= 0.2f )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_StageClearText() );
		}
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Hides the angler animation, and the assistant animation when an assistant exists, since
		// ProAssistant.shared may be null.
		ProAngler.shared.GetAnimationPlay().gameObject.SetActive( false );
		
		if (ProAssistant.shared != null)
		{
			ProAssistant.shared.animationPlay.gameObject.SetActive(false);
		}

		// Resets the popup background and the stage map to opaque white before the scene fades
		// back from dark.
		GUIPopupFishingStageClear.shared.aniBG.SetColor( new Color( 1, 1, 1, 1 ) );
		BF2Stage.shared.GetCurrentMap().stageTransform.SetColor( new Color( 1, 1, 1, 1 ) );
		
		// The white fade has no end callback; FixedUpdate's timer decides when to advance.
		PlayObjectTransitionColor.CreateTransitionFadeWhite( PlayObjectRoot.shared, 1.0f, null );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_FadeOut : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_FadeOut()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Called when the dark fade ends; it hands over to FadeIn, which brings the scene back.
		GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_FadeIn() );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Fades the whole play object root to dark over one second, with this class's end
		// callback.
		PlayObjectTransitionColor.CreateTransitionFadeDark( PlayObjectRoot.shared, 1.0f, PlayObjectTransitionEndDelegate );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_GoodGauge : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_GoodGauge()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}

	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// When the good gauge has moved up, the popup moves on to the BadGauge state.
		GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_BadGauge() );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Uses the same MoveToUp helper as StageClearText, with this class's end callback.
		GUIPopupFishingStageClear.MoveToUp( GUIPopupFishingStageClear.shared.sprGoodGaugeBase, PlayObjectTransitionEndDelegate );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_RecordStar : ActionStepStateBase
{
	/// <summary>
	/// Number of record star animations whose end callback has not arrived yet.
	/// </summary>
	int waitingPlayEndCount;

	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_RecordStar()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}

	// ----------------------------------------------------------------------------
	public void PlayEndDelegate( PlayObjectBase obj )
	{
		// Each star's end callback lowers the count, and the state switches only when it reaches
		// exactly zero.
		--waitingPlayEndCount;
		if ( waitingPlayEndCount == 0 )
		{
			// With a new record the next state is RecordText, and RecordText's callback then goes
			// to CaughtFishesText, so the two states do not cycle while isNewRecord() keeps its
			// value.
			if ( GUIPopupFishingStageClear.shared.isNewRecord() )
			{
				GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_RecordText() );
			}
			else
			{
				GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_CaughtFishesText() );
			}
		}
	}

	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// The count is set before any animation starts, and the stars are staggered by 0.1 seconds
		// per index. With an empty array no callback arrives and the state never switches by
		// itself.
		waitingPlayEndCount = GUIPopupFishingStageClear.shared.aniRecordStars.Length;
		for ( int i=0; i < GUIPopupFishingStageClear.shared.aniRecordStars.Length; i++ )
		{
			GUIPopupFishingStageClear.shared.aniRecordStars[i].SetActiveRecursively( true );
			GUIPopupFishingStageClear.shared.aniRecordStars[i].SetbAnimtionEndFalseWithDelay( i * 0.1f );
			GUIPopupFishingStageClear.shared.aniRecordStars[i].playEndDelegate = PlayEndDelegate;
		}
	}

	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_RecordText : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_RecordText()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}
	
	// ----------------------------------------------------------------------------
	public void PlayEndDelegate( PlayObjectBase obj )
	{
		// Mirrors RecordStar's check in reverse: with a new record it goes to CaughtFishesText,
		// otherwise back to RecordStar.
		if ( GUIPopupFishingStageClear.shared.isNewRecord() )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_CaughtFishesText() );
		}
		else
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_RecordStar() );
		}
	}

	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Activates the record animation and plays it once, with this class's end callback.
		GUIPopupFishingStageClear.shared.aniRecord.SetActiveRecursively( true );
		GUIPopupFishingStageClear.shared.aniRecord.bEndAnimation = false;
		GUIPopupFishingStageClear.shared.aniRecord.playEndDelegate = PlayEndDelegate;
		GUIPopupFishingStageClear.shared.aniRecord.SetMaxLoopCnt( 1 );
	}

	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_ShowFishes : ActionStepStateBase
{
	/// <summary>
	/// Countdown of pending fade callbacks before ShowGrade starts.
	/// </summary>
	int waitingShowCount;
	
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_ShowFishes()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Both fades of each fish, the star panel and the fish animation, share this callback, and
		// the switch happens when the count reaches exactly zero.
		--waitingShowCount;
		if ( waitingShowCount == 0 )
		{
			GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_ShowGrade() );
		}
	}

	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// The count starts at the number of fish animations; panelFishStar and aniFishNewRecord
		// are indexed with the same i, so they need at least as many entries.
		waitingShowCount = GUIPopupFishingStageClear.shared.aniFishes.Length;
		for ( int i=0; i < GUIPopupFishingStageClear.shared.aniFishes.Length; i++ )
		{
			GUIPopupFishingStageClear.shared.panelFishStar[i].SetActiveRecursively( true );
			GUIPopupFishingStageClear.shared.panelFishStar[i].SetColor( new Color( 1, 1, 1, 0 ) );
			// Each panel starts fully transparent and fades to opaque over one second, with a 0.1
			// second delay per index so the fish appear one after another.
			PlayObjectTransitionColor.CreateTransition( GUIPopupFishingStageClear.shared.panelFishStar[i], new Color( 1, 1, 1, 1 ), 1.0f, 0, PlayObjectTransitionEndDelegate ).fDelay = i * 0.1f;

			GUIPopupFishingStageClear.shared.aniFishes[i].SetActiveRecursively( true );
			GUIPopupFishingStageClear.shared.aniFishes[i].SetColor( new Color( 1, 1, 1, 0 ) );
			PlayObjectTransitionColor.CreateTransition( GUIPopupFishingStageClear.shared.aniFishes[i], new Color( 1, 1, 1, 1 ), 1.0f, 0, PlayObjectTransitionEndDelegate ).fDelay = i * 0.1f;
			
			AnimationPlay ap = GUIPopupFishingStageClear.shared.aniFishNewRecord[i];
			// Entries without a new-record animation are null and are skipped; the others start
			// with the same per-index delay.
			if ( ap != null )
			{
				GUIPopupFishingStageClear.shared.aniFishNewRecord[i].SetActiveRecursively( true );
				GUIPopupFishingStageClear.shared.aniFishNewRecord[i].SetbAnimtionEndFalseWithDelay( i * 0.1f );
			}
		}
	}

	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}


/// <summary>
/// ////////////////////////////////////////////////////////////////////////////////
/// </summary>
public class GUIFishingStageClearActionState_StageClearText : ActionStepStateBase
{
	// ----------------------------------------------------------------------------
	public GUIFishingStageClearActionState_StageClearText()
	{
	}
	
	// ----------------------------------------------------------------------------
	public override void FixedUpdate()
	{
	}
	
	// ----------------------------------------------------------------------------
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// When the stage-clear text has moved up, the popup moves on to the good gauge step.
		GUIPopupFishingStageClear.shared.SetActionState( new GUIFishingStageClearActionState_GoodGauge() );
	}

	// ----------------------------------------------------------------------------
	public override void StateOn()
	{
		// Moves the stage clear text up with the shared MoveToUp helper, whose end callback
		// advances to GoodGauge.
		GUIPopupFishingStageClear.MoveToUp( GUIPopupFishingStageClear.shared.textStageClear, PlayObjectTransitionEndDelegate );
	}
	
	// ----------------------------------------------------------------------------
	public override void StateOff()
	{
	}
}
