/*
 * Shows one stage's ranking in a dialog as a list scrolled through a window three rows tall, with
 * the player's own row fixed below it. Show creates a GameObject and adds this component, so Awake
 * builds the widgets before SetRankingMode sets the texts and requests data. Result is the
 * callback that rebuilds the rows. The dialog forwards touches to TouchBegin, TouchMove and
 * TouchEnd, which drag panelScroll through Scrolling. Update then carries the leftover speed,
 * pulls the list back inside its bounds and snaps it to a row edge, and Scrolling calls UpdateList
 * after each move so only rows near the window stay active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CyleDor.Ranking.Prilevik.Comm2Prilevik;

public class GUIGlobalStageRanking : MonoBehaviour,StageRanking_RequestInterface
{
	GUIGlobalDialog		dialog					= null;
	PlayObjectPanel		panel					= null;
	List<GUIGlobalStageRanking_User>		listRank		= new List<GUIGlobalStageRanking_User>();
	SETextMesh_Play		textTitle				= null;
	SETextMesh_Play		textExplain				= null;
	GUIGlobalStageRanking_User	detailUserMyRanking = null;
	SpritePlay			sprMaskTop				= null;
	SpritePlay			sprMaskBottom			= null;
	PlayObjectPanel		panelScroll				= null;
	float				fListX					= 20;
	/// <summary>
	/// Top and bottom of the visible list window in world y; fViewMaxY lies three rows plus one
	/// unit below fViewMinY (3 × 39 + 1 = 118).
	/// </summary>
	float				fViewMinY;
	float				fViewMaxY;
	/// <summary>
	/// Lowest y panelScroll may rest at without being pulled back; 0 is the upper bound.
	/// </summary>
	float				fScrollMinY;
	float				fYGap					= 39;
	
	uint				stageID				= 0;
	bool				bFriendRanking		= false;
	
	SpritePlay			sprBtnClose			= null;
	
	AnimationPlay		aniBtnWorld			= null;
	AnimationPlay		aniBtnFriend		= null;
	
	
	/// <summary>
	/// bDrag holds while a finger drags inside the window; bDragEnd asks Update to snap to a row
	/// edge after release.
	/// </summary>
	bool				bDrag				= false;
	bool				bDragEnd			= false;
	Vector2				vDragPrev;
	/// <summary>
	/// Last per-event y movement, reused as inertia after release; fScrollDir keeps only its sign,
	/// +1 or -1.
	/// </summary>
	float				fDragSpeed			= 0;
	float				fScrollDir;
	
	/// <summary>
	/// Finger that owns the current drag; events from other fingers are ignored.
	/// </summary>
	int					fingerID			= 0;
	void Awake()
	{
		dialog = GUIGlobalDialog.Create();
		dialog.Show( 0,	572,340 );
		
		panel = PlayObjectPanel.CreatePanel( dialog.panel );
		
		// Touches and the back key reach this component through the dialog's intercept delegates;
		// deleHide_End is set to Hide_End, which destroys the panel and this GameObject.
		dialog.deleBeginMethod_Intercept		= this.TouchBegin;
		dialog.deleMoveMethod_Intercept			= this.TouchMove;
		dialog.deleEndMethod_Intercept			= this.TouchEnd;
		dialog.deleBackPressedMethod_Intercept	= this.BackPressed;
		dialog.deleHide_End						= this.Hide_End;
		
		// Scale is forced to 1 while widgets are placed so world positions are computed at full
		// size, and set back to 0 at the end of Awake.
		dialog.panel.SetScale( 1 );
		dialog.panel.UpdateAnimationRecursively();
		
		sprBtnClose = GUIHelperClass.CreateButton( dialog.panel, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 401010010 );
		sprBtnClose.SetWorldPosition( dialog.boundaryRect.middleBottom + new Vector2(  0, -50  )  );
		
		
		panel = PlayObjectPanel.CreatePanel( dialog.panel, "GUIRankingDetailPage" );
		panel.UpdateAniMatrix();

		textTitle = SETextMesh_Play.CreateTextMeshPlay( panel, 0 );
		textTitle.SetWorldPosition( dialog.boundaryRect.leftTop + new Vector2( 30,43 ) );
		textTitle.SetLeftCenterAlignment();
		
		textExplain = SETextMesh_Play.CreateTextMeshPlay( panel, 0 );
		textExplain.SetWorldPosition( dialog.boundaryRect.leftTop + new Vector2( 30,93 )  );
		textExplain.SetLeftCenterAlignment();

		fViewMinY = dialog.boundaryRect.top + 115;
		fViewMaxY = fViewMinY + fYGap*3 + 1;
		fListX		= dialog.boundaryRect.left + 30;
		
		// Two 960-wide masks cover the areas above fViewMinY and below fViewMaxY, leaving only the
		// list window open between them.
		sprMaskTop = SpritePlay.CreateMask( panel );
		sprMaskTop.SetWorldPosition( 0, -100 );
		sprMaskTop.SetScalePixel( 960, fViewMinY+100 );
		
		sprMaskBottom = SpritePlay.CreateMask( panel );
		sprMaskBottom.SetWorldPosition( 0, fViewMaxY );
		sprMaskBottom.SetScalePixel( 960, 960 - fViewMaxY +100);
		
		// panelPosition pins the list origin to the window top; panelScroll inside it is what
		// moves, and its local y is the scroll offset, 0 with the first row at the top.
		PlayObjectPanel panelPosition	= PlayObjectPanel.CreatePanel( panel,"ScrollPosition" );
		panelPosition.SetWorldPosition( new Vector2( fListX,fViewMinY ) );
		panelScroll	= PlayObjectPanel.CreatePanel( panelPosition,"Scroll" );
		panelScroll.SetPosition(0,0);
		
		aniBtnWorld = AnimationPlay.CreateAnimationPlay( panel,  BF2FilePath.BUTTON + "UI_RANK_BUTTON.ANI",  1);
		aniBtnWorld.SetWorldPosition( dialog.boundaryRect.rightTop + new Vector2(-110,40) );
		
		aniBtnFriend = AnimationPlay.CreateAnimationPlay( panel,  BF2FilePath.BUTTON + "UI_RANK_BUTTON.ANI",  3 );
		aniBtnFriend.SetWorldPosition( dialog.boundaryRect.rightTop + new Vector2( -50,40 ) );
		
		dialog.panel.SetScale( 0 );
		dialog.panel.UpdateAnimationRecursively();
	}
	/// <summary>
	/// Rows are stacked fYGap apart from the top. myPos is the index whose entry equals the
	/// player's entry by ==, and it stays 0 when there is no match.
	/// </summary>
	public void Result( bool bFromServer,StageRankingData stageRankingData )
	{
		UserRankingInfo[]	rankInfo;
		UserRankingInfo		myInfo;
		
		// Does nothing once the dialog has been closed, because closing clears dialog.
		if( dialog == null || panel == null ) return;
		

		
		if( bFriendRanking ){
			rankInfo	= stageRankingData.friendRankInfo;
			myInfo		= stageRankingData.friendMyInfo;
		}
		else{
			rankInfo	= stageRankingData.rankInfo;
			myInfo		= stageRankingData.myInfo;
		}
			
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel , 0.25f);

		
		// Old rows are dropped before rebuilding, so a mode switch does not stack two lists.
		listRank.Clear();
		panelScroll.GetPlayObjectManager().DestroyAllObject();
		
		int			myPos = 0;
		for( int i=0;i<rankInfo.Length;i++ ){
			if( myInfo == rankInfo[i] ){
				myPos = i;
			}
			
			GUIGlobalStageRanking_User user = new GUIGlobalStageRanking_User( panelScroll , rankInfo[i] );
			listRank.Add( user );
			
			user.SetZTest();
			user.panel.SetPosition( 0, i * fYGap );
		}
			
		// With no own entry, a placeholder row with rank and score 0 is shown; param1 holds the
		// account ID for Facebook accounts and "0" otherwise.
		if( myInfo == null ){
			
			myInfo = new UserRankingInfo();
			myInfo.m_nickname	= UserProfileInfo.shared.GetUserName();
			myInfo.m_ranking	= 0;
			myInfo.m_score		= 0;

			if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK  )
				myInfo.m_param1	= AccountInfo.shared.GetAccountID();
			else
				myInfo.m_param1 = "0";
		}

		// Scale is set to 1 while positions are set and restored afterwards, so any current open
		// animation keeps its scale.
		float	fScale		= dialog.panel.GetScale().x;
		dialog.panel.SetScale( 1 );
		dialog.panel.UpdateAnimationRecursively();

		// The previous own row is destroyed so that each Result leaves a single one.
		if( detailUserMyRanking != null ){
			detailUserMyRanking.panel.Destroy();
			detailUserMyRanking = null;
		}
		
		detailUserMyRanking = new GUIGlobalStageRanking_User( panel, myInfo  );
		detailUserMyRanking.panel.UpdateAniMatrix();
		detailUserMyRanking.panel.SetWorldPosition(  fListX , fViewMaxY + 10 );
		
		
		// With 10 rows fScrollMinY is -(10-3) × 39 = -273, which shows rows 7 to 9; with 3 or
		// fewer rows it is 0.
		fScrollMinY = -Mathf.Max( listRank.Count-3, 0 ) * fYGap;

		// Where possible the player's row goes in the middle slot: of 10 rows, myPos 5 gives
		// -(5-1) × 39 = -156, so rows 4 to 6 show; the last row, 9, gives -(9-2) × 39 = -273,
		// which puts it in the bottom slot.
		if( myPos == 0 || listRank.Count <= 3 ) panelScroll.SetPosition(  0, 0 );
		else if( myPos == listRank.Count - 1 ) panelScroll.SetPosition(  0, -(myPos-2) * fYGap );
		else panelScroll.SetPosition(  0, -(myPos-1) * fYGap );
		
		dialog.panel.SetScale( fScale );
		dialog.panel.UpdateAnimationRecursively();
	}
	/// <summary>
	/// Sets the button frames and texts for the chosen mode, then requests the stage's ranking with
	/// this object as the callback that receives Result.
	/// </summary>
	void SetRankingMode( uint stageID_, bool bFriendRanking_ )
	{
		if( bFriendRanking_ ){
			aniBtnWorld.SetAnimation(1);
			aniBtnFriend.SetAnimation(2);
		}
		else{
			aniBtnWorld.SetAnimation(0);
			aniBtnFriend.SetAnimation(3);
		}
		
		stageID				= stageID_;
		bFriendRanking		= bFriendRanking_;
		
		if( bFriendRanking ){
			textTitle.textMesh.SetTable( 401040400 );
			textExplain.textMesh.SetTable( 401020140 );
		}
		else{
			textTitle.textMesh.SetTable( 401040390 );
			textExplain.textMesh.SetTable( 401020130 );
		}
		UserStageRankingInfo.shared.RequestStageRankingData( stageID, false, 50 , this, true );
	}
	public static void Show( uint stageID_, bool bFriendRanking_ )
	{
		GameObject gameObject = new GameObject( "GUIGlobalStageRanking" );
		GUIGlobalStageRanking me = gameObject.AddComponent<GUIGlobalStageRanking>();
		// Awake has already run inside AddComponent, so SetRankingMode can use the text widgets.
		me.SetRankingMode( stageID_ ,bFriendRanking_);
	}
	
	/// <summary>
	/// Clears dialog so that later Result calls return early.
	/// </summary>
	bool BackPressed()
	{
		BF2Sound.PlayButtonPush();
		dialog.Hide();
		
		dialog.deleBeginMethod_Intercept = null;
		dialog.deleBackPressedMethod_Intercept = null;
		dialog = null;
		
		return true;
	}
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Input is ignored while the panel is hidden or in a transition, such as the fade-in
		// started by Result.
		if( panel.gameObject.activeSelf == false ) return true;
		
		if( PlayObjectTransitionManager.shared.IsContain( panel ) ) return true;
	
		// A second finger cannot take over an active drag.
		if( bDrag && fingerID != touch.fingerId ) return true;
			
		fingerID = touch.fingerId;
		
		float	fPressPosY	= touch.GetLTScreenPositionRate().y;
		
		// A press inside the list window starts a drag and returns before any button is checked;
		// the speed is reset so no old inertia remains.
		if( fViewMinY <= fPressPosY && fPressPosY <= fViewMaxY ){
			vDragPrev = touch.GetLTScreenPositionRate();
			fDragSpeed	= 0;
			bDrag = true;
		
			return true;
		}
		
		
		
		if( sprBtnClose.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BF2Sound.PlayButtonPush();
			dialog.Hide();
			
			dialog.deleBeginMethod_Intercept = null;
			dialog.deleEndMethod_Intercept = null;
			dialog.deleMoveMethod_Intercept = null;
			dialog = null;
		}
		
		if( aniBtnWorld.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BF2Sound.PlayButtonPush();
			// Each mode button switches only when it is not already the current mode; switching
			// requests the data again and rebuilds the list.
			if( bFriendRanking ) SetRankingMode( stageID, false );
		}
		
		if( aniBtnFriend.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BF2Sound.PlayButtonPush();
			if( bFriendRanking == false ) SetRankingMode( stageID, true );
		}
		
		return true;
	}
	public void TouchMove( Vector2 vLTPos, BF2Touch touch )
	{
		if( fingerID != touch.fingerId ) return;
		
		if( bDrag )
		{
			// Moves the list by this event's y delta, and keeps that delta as the drag speed and
			// its sign for snapping.
			Scrolling( (touch.GetLTScreenPositionRate()-vDragPrev).y );
			fDragSpeed	=  (touch.GetLTScreenPositionRate()-vDragPrev).y;
			vDragPrev = touch.GetLTScreenPositionRate();
			
			if( fDragSpeed != 0 )fScrollDir = fDragSpeed / Mathf.Abs( fDragSpeed );
		}
	}
	public void TouchEnd( Vector2 vLTPos, BF2Touch touch )
	{
		if( fingerID != touch.fingerId ) return;
		
		if( bDrag ){
			// The release speed is the larger of the last move delta and the final delta in that
			// direction, capped at 10. For example, speed -4 with a final distance of -12 becomes
			// -12, then -10.
			float fDistance	=  (touch.GetLTScreenPositionRate()-vDragPrev).y;
			if( fDistance < 0 ) fDragSpeed		= Mathf.Min( fDragSpeed, fDistance );
			else				fDragSpeed		= Mathf.Max( fDragSpeed, fDistance );
			
			if( Mathf.Abs( fDragSpeed ) > 10 ) fDragSpeed = fDragSpeed / Mathf.Abs(fDragSpeed) * 10 ;
			
			if( fDragSpeed != 0 )fScrollDir = fDragSpeed / Mathf.Abs( fDragSpeed );
			
			bDrag = false;
			bDragEnd	= true;
		}
	}
	
	/// <summary>
	/// Runs only while no drag is active.
	/// </summary>
	void Update()
	{
		if( bDrag )	return;

		// Inertia: a speed of 8 loses 10 × deltaTime each frame until it falls to 3 or below, and
		// stops at once when Scrolling reports more than 150 of overshoot.
		if( fDragSpeed > 3 )
		{
			fDragSpeed	 += -10 * Time.deltaTime;
			if( Scrolling( fDragSpeed ) ) fDragSpeed = 0;
		}
		else if( fDragSpeed < -3 )
		{
			fDragSpeed	 += 10 * Time.deltaTime;
			if( Scrolling( fDragSpeed ) ) fDragSpeed = 0;
		}
		else if( panelScroll.GetPosition().y > 0 )
		{
			// Pulls back from past the top by deltaTime × 10 of the overshoot, which Scrolling
			// halves. At 60 fps an overshoot of 20 gives 3.3, so the list moves about 1.7. This
			// also cancels snapping.
			float fLerpDist = Mathf.Lerp( 0, panelScroll.GetPosition().y, Time.deltaTime * 10 );
			Scrolling( -fLerpDist );
			bDragEnd = false;
		} else if( panelScroll.GetPosition().y < fScrollMinY )
		{
			// The same pull-back applies below fScrollMinY, using the distance past it.
			float fDist = panelScroll.GetPosition().y - fScrollMinY;
			float fLerpDist = Mathf.Lerp( 0, fDist , Time.deltaTime * 10 );
			Scrolling( -fLerpDist );
			bDragEnd = false;
		}
		else if( bDragEnd ){
			// iLocalPos is how far the offset lies past a row edge; for example, y = -100 gives
			// 100 % 39 = 22.
			int iLocalPos = Mathf.Abs((int)panelScroll.GetPosition().y) % (int)fYGap;
			
			float fLerpDist = 0;
			
			// After a move toward positive y, the list rises toward the edge at -78 by part of the
			// 22. Otherwise it sinks toward -117, with each step capped at iLocalPos.
			if( fScrollDir == 1 )
			{
				fLerpDist = Mathf.Lerp( 0, iLocalPos, Time.deltaTime *2 );
				if( fLerpDist > iLocalPos ) fLerpDist = iLocalPos;
				Scrolling( fLerpDist );
			}
			else
			{
				fLerpDist = Mathf.Lerp( 0, fYGap - iLocalPos ,Time.deltaTime *2 );
				if( fLerpDist > iLocalPos ) fLerpDist = iLocalPos;
				Scrolling( -fLerpDist );
			}
			// Snapping ends when the list is within one unit of an edge.
			if(  iLocalPos < 1  ){
				bDragEnd = false;
			}
		}
		
		if( Mathf.Abs( fDragSpeed ) < 1 )fDragSpeed = 0;
	}
	/// <summary>
	/// Adds fPos to the scroll offset with resistance. Past 0 or fScrollMinY the step is halved,
	/// and past 150 beyond either bound it is cut to a tenth and true is returned. For example, at
	/// y = 100 a step of 20 gives 120, which is above 0, so y becomes 110.
	/// </summary>
	bool Scrolling( float fPos )
	{
		Vector2 vPos = panelScroll.GetPosition();
		
		float fCur = vPos.y + fPos;
		
		bool bOut = false;
		
		if( fCur > 150 )
		{
			fCur = vPos.y + fPos*0.1f;
			bOut = true;
		}
		else if( fCur > 0 )
		{
			fCur = vPos.y + fPos*0.5f; 
		}
		
		if( fCur < fScrollMinY -150 )
		{
			fCur = vPos.y + fPos*0.1f;
			bOut = true;
		}
		else if( fCur < fScrollMinY )
		{
			fCur = vPos.y + fPos*0.5f;
		}
		
		
		panelScroll.SetPosition( vPos.x, fCur  );
		
		// The matrix is refreshed before UpdateList reads panelScroll.aniMatrix.
		panelScroll.UpdateAniMatrix();
		
		UpdateList();
		
		panelScroll.UpdateAnimationRecursively();
		
		return bOut;
	}
	/// <summary>
	/// Window bounds are scaled about the screen centre by the scroll panel's matrix element _11,
	/// so they follow the dialog's scale. A row is deactivated when its origin is a full row above
	/// the window top, or at or below the bottom; partly visible rows stay active.
	/// </summary>
	void UpdateList()
	{
		float fMinY = BF2Screen.center.y + ( fViewMinY - BF2Screen.center.y ) * panelScroll.aniMatrix._11;
		float fMaxY = BF2Screen.center.y + ( fViewMaxY - BF2Screen.center.y ) * panelScroll.aniMatrix._11;
		
		foreach( GUIGlobalStageRanking_User user in listRank ){
			Vector2 vVisualPos = ( user.panel.localMatrix * panelScroll.aniMatrix ).MultiplyVector2(Vector2.zero);
			
			if( vVisualPos.y <=  fMinY - fYGap )
			{
				if( user.panel.gameObject.activeSelf )
					user.panel.gameObject.SetActive( false );
			}else if( vVisualPos.y >= fMaxY )
			{
				if( user.panel.gameObject.activeSelf ) user.panel.gameObject.SetActive( false );
			}
			else{
				if( user.panel.gameObject.activeSelf == false ) user.panel.gameObject.SetActive( true );
			}
		}
	}
	/// <summary>
	/// panel is nulled after it is destroyed, so OnDestroy does not destroy it again.
	/// </summary>
	void Hide_End()
	{
		if(panel != null){
			panel.Destroy();
		}
		panel = null;
		Destroy( gameObject );
	}
	/// <summary>
	/// Covers destruction that does not go through Hide_End.
	/// </summary>
	void OnDestroy()
	{
		if(panel != null){
			panel.Destroy();
		}
		panel = null;
	}
}
