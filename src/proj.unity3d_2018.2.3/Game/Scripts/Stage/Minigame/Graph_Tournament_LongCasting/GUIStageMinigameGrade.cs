/*
 * Shows the minigame's grade and then leads the player to a retry or an exit. Show picks an intro
 * animation by grade, sets PlayEndDelegate to swap in the follow-up grade animation plus
 * fireworks, and registers TouchBegin under key 210. A touch ends the screen once that swap has
 * cleared playEndDelegate or, with no grade, after one second. GradeShowEnd then completes
 * achievements for casting or long-cast results and waits in FixedUpdate while any reward popup is
 * shown. It ends by offering the inventory for treasure loot or the paid retry dialog.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

// 케스팅 미니게임 결과
public class GUIStageMinigameGrade : MonoBehaviour 
{
	public	static GUIStageMinigameGrade	shared		= null;

	private	AnimationPlay			aniGrade;
	private	AnimationPlay			aniFireworks;
	private	enMINIGAME_GRADE		grade;
	private	float					fShowTime;
	private	bool					bAchievementCompleteShow;

	void Awake() {
		shared	= this;
		aniGrade			= AnimationPlay.CreateAnimationPlay( BF2FilePath.MINIGAME + "MINI_GRADE_MOVE.ANI", 0 );
		aniGrade.SetPosition( BF2Screen.center );
		aniGrade.gameObject.SetActive( false );

		aniFireworks		= AnimationPlay.CreateAnimationPlay( BF2FilePath.EFFECT  + "EFFECT_FIREWORKS.ANI", 1 );
		aniFireworks.gameObject.SetActive( false );
		aniFireworks.SetPosition( BF2Screen.center );

		this.enabled			= false;
	}

	public void PlayEndDelegate( PlayObjectBase obj ) {
		switch ( grade ) {
		// Maps the grade to the follow-up animation (gold 3, silver 4, bronze or anything else 5)
		// and to fireworks 0, 1 or 2.
		case enMINIGAME_GRADE.BRONZE	:	aniGrade.SetAnimation(5);	aniFireworks.SetAnimation(0);	break;
		case enMINIGAME_GRADE.SILVER	:	aniGrade.SetAnimation(4);	aniFireworks.SetAnimation(1);	break;
		case enMINIGAME_GRADE.GOLD		:	aniGrade.SetAnimation(3);	aniFireworks.SetAnimation(2);	break;
		default							:	aniGrade.SetAnimation(5);	aniFireworks.SetAnimation(0);	break;
		}
		aniFireworks.gameObject.SetActive( true );
		aniFireworks.bEndAnimation	= false;
		aniFireworks.SetMaxLoopCnt(1);
		aniFireworks.SetPlayEnd_InActivate();

		aniGrade.bEndAnimation	= false;
		aniGrade.SetMaxLoopCnt(0);
		// Clearing the delegate is the signal TouchBegin checks before it lets the player leave
		// the screen.
		aniGrade.playEndDelegate	= null;
	}

	private	bool	PurchaseConfirm() {
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.STAGE, true );
		return true;
	}

	private	bool	GotoPurchase() {
		// Adds 1000 coins straight to the profile; the confirm then calls PurchaseConfirm, which
		// loads the stage scene without calling UseCoin again.
		UserProfileInfo.shared.coin	+= 1000;

		GUIGlobalDialog.Create_Confirm( PurchaseConfirm ).Show( 409070050u, "+1000Coin Purchase Complete\n- Development Code -" );
		return true;
	}

	private	bool	TryAgain() {
		// 돈이 부족함
		if ( !UserProfileInfo.shared.UseCoin(StageManager.shared.tableStage.GetMinigameNeedCoin()) ) {
			GUIGlobalDialog.Create_YesNo( GotoPurchase, GotoWorldMap ).Show( 409070050u );
		}
		else {
			BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.STAGE, true );
		}
		return true;
	}

	private	bool	GotoWorldMap() {
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.WORLD_MAP );
		return true;
	}

	private	void	GradeShowEnd() {
		// The flag is reset first so that with no queued achievement the dialog path runs at once.
		// If rewards are set up, FixedUpdate calls back in here when GUIAchievementReward stops
		// showing, and this repeats until the popped list comes back empty.
		bAchievementCompleteShow	= false;
		if ( StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING ) {
			if ( GUIStageMinigameCasting.shared.GetPoint() >= 600 ) {
				UserAchievement.shared.SetComplete( 701020100u );
			}
		}
		else if ( StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST ) {
			if ( BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL ) {
				// Korean-language players are judged on the best record against 260, others on
				// that record converted to meters against 80.
				if ( GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord() >= 260 ) {
					UserAchievement.shared.SetComplete( 701020110u );
				}
			}
			else {
				float fMeter	= GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord() * CELL_SIZE.FEET_TO_METER;
				if ( fMeter >= 80 ) {
					UserAchievement.shared.SetComplete( 701020110u );
				}
			}
		}

		uint[]	tableIDList	= UserAchievement.shared.PopRecently_AchievementCompleteList();
		foreach ( uint tableID in tableIDList ) {
			GUIAchievementReward.shared.SetupReward( tableID );
			bAchievementCompleteShow	= true;
		}

		if ( !bAchievementCompleteShow ) {
			// 인벤에 아이템이 있다면, 팝업 한번 띄워주고 인벤으로 보내줌
			if ( StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE ) {
				bool	bItemExist	= false;
				// Any of the three treasure counts above zero sets the flag; the loop does not
				// stop early.
				for ( int i=0; i<3; ++i ) {
					if ( GUIStageMinigameTreasure_GetCount.shared.getCount[i] > 0 ) {
						bItemExist	= true;
					}
				}

				if ( bItemExist ) {
					GUIGlobalDialog.Create_YesNo( OpenInventory, ShowDialog_TryAgain ).Show( 409070010u );
					return;
				}
			}

			ShowDialog_TryAgain();
		}
	}

	// 인벤토리 보고 확인 눌르면
	private	void	ExitInventory() {
		ShowDialog_TryAgain();
	}

	// 로그인 확인해보고, 그 결과에 따라 실행됨
	private void LoginCheckResult( bool bResult )
	{
		// 로그인 확인 결과 OK!
		if ( bResult ) {
			GUIInventory.CreateInventory( UserProfileInfo.shared.lastPlayedAngler, ExitInventory ).Show();
		}
		else {
			GUIGlobalDialog.Create_Confirm(	ShowDialog_TryAgain ).Show( 401060210u );
		}
	}

	// 인벤토리 열리기 전에 로그인이 되어있는지 확인해볼것
	private	bool	OpenInventory() {
		// The inventory opens only when LoginCheckResult gets a success. On failure, a confirm
		// dialog returns to the retry dialog, and closing the inventory does the same through
		// ExitInventory.
		GUIGlobalLoginCheck.LoginCheckWithRetryDialog( LoginCheckResult );
		return true;
	}

	private	bool	ShowDialog_TryAgain() {
		BF2TableElementString	tableElement	= BF2Table.shared.GetElement_STRING( 409070030u );
		GUIGlobalDialog.Create_YesNo( TryAgain, GotoWorldMap ).Show( tableElement.UIID, tableElement.AppendFormat(0, StageManager.shared.tableStage.GetMinigameNeedCoin()) );
		return true;
	}

	public	bool	TouchBegin( Vector2 vLTPos, BF2Touch touch ) {
		// While achievement rewards are showing, touches are refused here and FixedUpdate drives
		// the next step instead.
		if ( bAchievementCompleteShow ) {
			return false;
		}

		if ( grade == enMINIGAME_GRADE.NONE ) {
			// 결과보여준지 1초가 됬으면... 끝냄
			if ( fShowTime >= 1 )
				GradeShowEnd();
		}
		else {
			// Animation이 끝났으면... 종료함
			if ( aniGrade.playEndDelegate == null ) {
				GradeShowEnd();
			}
		}
		return true;
	}

	public	void	Show( enMINIGAME_GRADE grade_ ) {
		grade	= grade_;
		fShowTime	= 0;
		if ( grade != enMINIGAME_GRADE.NONE ) {
			switch ( grade ) {
			case enMINIGAME_GRADE.BRONZE	:	aniGrade.SetAnimation(2);	break;
			case enMINIGAME_GRADE.SILVER	:	aniGrade.SetAnimation(1);	break;
			case enMINIGAME_GRADE.GOLD		:	aniGrade.SetAnimation(0);
				GUIStageMinigameGoodEffect.shared.Show();
				break;
			}
			aniGrade.gameObject.SetActive( true );
			aniGrade.bEndAnimation	= false;
			aniGrade.SetMaxLoopCnt(1);
			aniGrade.playEndDelegate	= PlayEndDelegate;

			GUIStageCustum.shared.playObjectManager.InsertToLast( aniGrade );
			GUIStageCustum.shared.playObjectManager.InsertToLast( aniFireworks );
		}
		else {
			aniGrade.gameObject.SetActive( false );
		}

		InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 210 );

		this.enabled	= true;
	}

	void	FixedUpdate() {
		if ( bAchievementCompleteShow ) {
			if ( !GUIAchievementReward.shared.IsShow() ) {
				GradeShowEnd();
			}
		}
		else {
			// fShowTime grows only while no achievement is shown; it gates the one-second wait for
			// ungraded results.
			fShowTime	+= Time.deltaTime;
		}
	}

	void	OnDestroy() {
		shared	= null;

		// Removes the touch handler registered under key 210 in Show.
		InputControl.shared.DEL_DelegateMethod( 210 );
	}
}
