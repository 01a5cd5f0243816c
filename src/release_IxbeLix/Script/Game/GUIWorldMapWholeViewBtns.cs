/*
 * Runs the world map whole-view overlay: the air balloon button (back and notice), the shop
 * button, a panel with single-play points and coins, and one top-ranker picture per stage in the
 * current theme whose ID is a multiple of ten. Awake builds these, and outside multiplay it
 * registers touch and back-key handlers under key 302, which OnDestroy removes. TouchBegin tries
 * the buttons first, then open speech bubbles, then toggles a bubble. FixedUpdate scales pictures
 * in one at a time. Show and Hide fade everything by alpha, and both input handlers treat an alpha
 * of exactly 1 as the buttons being usable.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIWorldMapWholeViewBtns : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static GUIWorldMapWholeViewBtns shared;

	protected internal PlayObjectBase play_AirBalloon;
	protected internal PlayObjectBase play_Shop;

	PlayObjectPanel panel;
	SETextMesh_Play textSinglePoint, textCoin;
	List<WorldMapTopRankerPicture> listRankerPicture = new List<WorldMapTopRankerPicture>();

	/// <summary>
	/// True after a tap opened a bubble, so the next tap first hides any visible bubble.
	/// </summary>
	bool bRankSpeechScaleUP;
	/// <summary>
	/// Seconds left before FixedUpdate may scale up the next picture.
	/// </summary>
	float fDelayScaleUP;

	void Awake()
	{
		shared = this;

		play_AirBalloon = WorldMapSelect.shared.aniWorldMapBasic.GetAniTrackPlayObjectBaseForName("AIR BALLOON");
		if( UserNoticeDataInfo.shared.IsNotOpenNoticeMessage() )
		{
			//System message.
			(play_AirBalloon as AnimationPlay).SetAnimation(32);
		}
		
		play_Shop = WorldMapSelect.shared.aniWorldMapBasic.GetAniTrackPlayObjectBaseForName("SHOP");

		panel = PlayObjectPanel.CreatePanel(GUIWorldMapCustum.shared, "WorldMapWholeView");

		// In multiplay no texts or pictures are made, so textCoin stays null and UpdateCoin does
		// nothing.
		if( !MultiplayData.shared.MultiplayActive )
		{
			textSinglePoint = SETextMesh_Play.CreateTextMeshPlay(panel, 402040530u);
			textSinglePoint.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.singlePoint.ToString("n0") );
			textSinglePoint.SetPosition(15f, 2f);

			textCoin = SETextMesh_Play.CreateTextMeshPlay(panel, 402040535u);
			UpdateCoin();
			// The coin text sits 40 units past the point text's width; a width of 100 puts it at x
			// = 140.
			textCoin.SetPosition(textSinglePoint.GetSize().x+40f, 2f);


			// The folder key is theme*100+1, so theme 3 reads folder 301.
			BF2TableFolder tableFolder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, WorldMapManager.shared.theme*100+1);
			foreach( BF2TableElementStage table_stage in tableFolder.GetElements() )
			{
				UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(table_stage.UIID);
				// Only stage IDs divisible by ten get a picture: 3010 does, 3011 is skipped.
				if( table_stage.UIID%10!=0 ) continue;

				WorldMapTopRankerPicture topRankerPicture = new WorldMapTopRankerPicture(table_stage.UIID, panel);
				listRankerPicture.Add(topRankerPicture);
			}
			
			// The same 302 key is passed to the DEL calls in OnDestroy.
			InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 302 );
			InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 302);
		}
	}
	bool BackPressed()
	{
		//SE가 로딩되지 않은 상태에서, BackKey 버튼이 실행되면, SE가 NULL이 되면서 에러 발생. 방지차원으로 예외처리.
		if( PlayObjectRoot.prevShared != null ) return true;

		// While the balloon is faded or fading, the back key is left unconsumed.
		if( play_AirBalloon.localColor.a!=1f ) return false;
		
		BackEvent();
		
		return true;
	}
	void BackEvent()
	{
		GUIStagePause.selectedMenu = enSTAGE_PAUSE_MENU.NONE;
		BF2Sound.PlayButtonPush();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);
	}
	void LoadSystemMessagePaperResult()
	{
		(play_AirBalloon as AnimationPlay).SetAnimation(33);
	}
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		//back button
		if( play_AirBalloon.localColor.a==1f )
		{
			// Hit 10 is back and 11 is the notice paper. A notice tap does not return, so the shop
			// and ranker checks still run.
			int id = play_AirBalloon.checkCollisionWithPoint(touch.GetLTScreenPositionRate());
			if( id==10 )
			{
				BackEvent();
				return true;
			}
			else if( id==11 )
			{
				GUISystemMessagePaper.Show(LoadSystemMessagePaperResult);
			}
		}
		if( play_Shop.localColor.a==1f && play_Shop.checkCollisionWithPoint(touch.GetLTScreenPositionRate())!=-1 )
		{
			BF2Sound.PlayButtonPush();
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.SHOP_MAIN);
			return true;
		}

		foreach( WorldMapTopRankerPicture rankerPicture in listRankerPicture )
		{
			if( rankerPicture.speech==null ) continue;
			if( !rankerPicture.speech.GetPanel().gameObject.activeSelf ) continue;
			if( rankerPicture.speech.GetPanel().checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) )
			{
				GUIGlobalStageRanking.Show( rankerPicture.stageID, rankerPicture.bFriend );
				return true;
			}
		}

		// Remembers the bubble just hidden, so tapping its picture closes the bubble instead of
		// reopening it.
		WorldMapTopRankerPicture ignoreSpeech = null;
		if( bRankSpeechScaleUP )
		{
			foreach( WorldMapTopRankerPicture rankerPicture in listRankerPicture )
			{
				if( rankerPicture.speech==null ) continue;
				if( rankerPicture.speech.GetPanel().gameObject.activeSelf )
				{
					rankerPicture.speech.Hide_ScaleDOWN(0.25f);
					ignoreSpeech = rankerPicture;
				}
			}

			bRankSpeechScaleUP = false;
		}

		foreach( WorldMapTopRankerPicture rankerPicture in listRankerPicture )
		{
			if( !rankerPicture.bScaleUP || rankerPicture.bFailed || rankerPicture.speech==null )
			{
				continue;
			}
			if( rankerPicture==ignoreSpeech )
			{
				continue;
			}

			if( rankerPicture.sprPicture.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate() ) )
			{
				BF2Sound.PlayButtonPush();
				rankerPicture.speech.Show_ScaleUP(0.25f);
				bRankSpeechScaleUP = true;
				break;
			}
		}
		// Opening a bubble still returns false; only buttons and bubble taps report the touch as
		// handled.
		return false;
	}
	void FixedUpdate()
	{
		fDelayScaleUP -= Time.deltaTime;

		if( fDelayScaleUP<=0f )
		{
			// The first picture that is neither scaled nor failed is tried, and break limits this
			// to one per step. The 0.1 s delay applies only when ScaleUP succeeds; otherwise it is
			// retried next step.
			foreach( WorldMapTopRankerPicture rankerPicture in listRankerPicture )
			{
				if( rankerPicture.bScaleUP || rankerPicture.bFailed )
				{
					continue;
				}
				if( rankerPicture.ScaleUP() )
				{
					fDelayScaleUP = 0.1f;
				}
				break;
			}
		}
	}
	void Update()
	{
		// Re-applied every frame, so the buttons follow the multiplay flag as it changes.
		if( MultiplayData.shared.MultiplayActive )
		{
			play_AirBalloon.gameObject.SetActive(false);
			play_Shop.gameObject.SetActive(false);
		}
		else
		{
			play_AirBalloon.gameObject.SetActive(true);
			play_Shop.gameObject.SetActive(true);
		}
	}
	public void UpdateCoin()
	{
		if( textCoin!=null )
		{
			textCoin.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.coin.ToString("n0") );
		}
	}

	public void Show()
	{
		PlayObjectTransitionColor.CreateTransition(play_AirBalloon, new Color(1f,1f,1f,1f), 0.5f);
		PlayObjectTransitionColor.CreateTransition(play_Shop, new Color(1f,1f,1f,1f), 0.5f);
		PlayObjectTransitionColor.CreateTransition(panel, new Color(1f,1f,1f,1f), 0.5f);
	}
	public void Hide()
	{
		foreach( WorldMapTopRankerPicture rankerPicture in listRankerPicture )
		{
			if( rankerPicture.speech==null ) continue;
			if( rankerPicture.speech.GetPanel().gameObject.activeSelf )
			{
				rankerPicture.speech.Hide_ScaleDOWN(0.25f);
			}
		}
		bRankSpeechScaleUP = false;

		// Pending transitions, such as a fade-in from Show, are dropped before the fade-out
		// starts.
		PlayObjectTransitionManager.shared.Remove(play_AirBalloon);
		PlayObjectTransitionManager.shared.Remove(play_Shop);
		PlayObjectTransitionManager.shared.Remove(panel);

		PlayObjectTransitionColor.CreateTransition(play_AirBalloon, new Color(1f,1f,1f,0f), 0.1f);
		PlayObjectTransitionColor.CreateTransition(play_Shop, new Color(1f,1f,1f,0f), 0.1f);
		PlayObjectTransitionColor.CreateTransition(panel, new Color(1f,1f,1f,0f), 0.1f);
	}

	void OnDestroy()
	{
		// Pending picture requests are cancelled only when both singletons still exist.
		if( FacebookManager.shared!=null && UserStageRankingInfo.shared!=null )
		{
			foreach( WorldMapTopRankerPicture rankerPicture in listRankerPicture )
			{
				FacebookManager.shared.DelWaitingProfilePicture(rankerPicture);
				UserStageRankingInfo.shared.RemoveRequest(rankerPicture);
			}
		}

		shared = null;
		
		InputControl.shared.DEL_DelegateMethod(302);
		InputControl.shared.DEL_DelegateMethod_BackPressed(302);
	}
}
