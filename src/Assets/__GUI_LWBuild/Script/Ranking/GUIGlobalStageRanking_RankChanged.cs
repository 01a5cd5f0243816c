/*
 * Shows a stage ranking dialog that animates the player's row into its place, without scrolling or
 * mode buttons. Result lays out every other entry with the player's entry left out and the gap
 * closed, and it puts the player's row in panelMyRankingScale below the window. When the fade-in
 * started by Result ends, PlayObjectTransitionEndDelegate_RankingFadeIn slides the rows from myPos
 * down one slot and flies the own row most of the way there while enlarging it. Step1 then drops
 * the row into the slot at normal size with a sound, and Step2 plays the text effect. Touch input
 * only handles the close button, and both ways of closing are refused while the panel is in a
 * transition.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CyleDor.Ranking.Prilevik.Comm2Prilevik;

public class GUIGlobalStageRanking_RankChanged : MonoBehaviour,StageRanking_RequestInterface
{
	protected internal GUIGlobalDialog	dialog			= null;
	PlayObjectPanel		panel					= null;
	List<GUIGlobalStageRanking_User>		listRank		= new List<GUIGlobalStageRanking_User>();
	SETextMesh_Play		textTitle				= null;
	SETextMesh_Play		textExplain				= null;
	GUIGlobalStageRanking_User	detailUserMyRanking = null;
	AnimationPlay		aniFireworks			= null;
	PlayObjectPanel		panelMyRankingScale		= null;
	
	AnimationPlay		aniFontEffect				= null;
	
	SpritePlay			sprMaskTop				= null;
	SpritePlay			sprMaskBottom			= null;
	PlayObjectPanel		panelScroll				= null;
	float				fListX					= 20;
	float				fViewMinY;
	float				fViewMaxY;
	float				fScrollMinY;
	float				fYGap					= 39;
	
	uint				stageID				= 0;
	bool				bFriendRanking		= false;
	
	SpritePlay			sprBtnClose			= null;
	
	/// <summary>
	/// EffectStep and EffectTime record the animation stage and the time since it began;
	/// FixedUpdate advances EffectTime.
	/// </summary>
	int					EffectStep		= 0;
	float				EffectTime		= 0;
	Vector2				vToPos			= Vector2.zero;
	/// <summary>
	/// Index of the player's entry in the received array, or -1 when it is absent; rows from this
	/// index on in listRank came after the player.
	/// </summary>
	int					myPos			=0;
	
	void Awake()
	{
		// Looks up the same sound entry that Step1 plays.
		SESoundTable.shared.GetSoundInfo( enSoundType.ETC, 17 );

		dialog = GUIGlobalDialog.Create();
		dialog.Show( 0,	572,340 );
		
		panel = PlayObjectPanel.CreatePanel( dialog.panel );
		
		dialog.deleBeginMethod_Intercept		= this.TouchBegin;
		dialog.deleMoveMethod_Intercept			= this.TouchMove;
		dialog.deleEndMethod_Intercept			= this.TouchEnd;
		dialog.deleBackPressedMethod_Intercept	= this.BackPressed;
		dialog.deleHide_End						= this.Hide_End;
		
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
		
		sprMaskTop = SpritePlay.CreateMask( panel );
		sprMaskTop.SetWorldPosition( 0, -100 );
		sprMaskTop.SetScalePixel( 960, fViewMinY+100 );
		
		sprMaskBottom = SpritePlay.CreateMask( panel );
		sprMaskBottom.SetWorldPosition( 0, fViewMaxY );
		sprMaskBottom.SetScalePixel( 960, 960 - fViewMaxY +100);
		
		PlayObjectPanel panelPosition	= PlayObjectPanel.CreatePanel( panel,"ScrollPosition" );
		panelPosition.SetWorldPosition( new Vector2( fListX,fViewMinY ) );
		panelScroll	= PlayObjectPanel.CreatePanel( panelPosition,"Scroll" );
		panelScroll.SetPosition(0,0);
		
		// The fireworks and text effect start inactive; Result and Step2 switch them on.
		aniFireworks = AnimationPlay.CreateAnimationPlay( dialog.panel, BF2FilePath.EFFECT + "EFFECT_FIREWORKS.ANI", 1 );
		aniFireworks.gameObject.SetActive( false );
		
		aniFontEffect = AnimationPlay.CreateAnimationPlay( dialog.panel, BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI", 36 );
		aniFontEffect.gameObject.SetActive( false );
		
		dialog.panel.SetScale( 0 );
		dialog.panel.UpdateAnimationRecursively();
	}
	
	public void PlayObjectTransitionEndDelegate_RankingFadeIn( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// No animation runs when the player's entry was not in the list.
		if( myPos == -1 ) return;
			
		// World positions are read at scale 1, and the scale is restored afterwards.
		float	fScale			= dialog.panel.GetScale().x;
		dialog.panel.SetScale( 1 );
		dialog.panel.UpdateAnimationRecursively();
		
		// The target slot is chosen in order. An empty list uses the scroll origin. If the player
		// was last, the target is one gap below the last row. If the player was second to last and
		// there are at least three rows, it is the row above. Otherwise it is the row now at
		// myPos, which the rows below will vacate.
		if( listRank.Count == 0 ){
			vToPos = panelScroll.GetWorldPosition();
		}else if( myPos >=  listRank.Count ) vToPos = listRank[ listRank.Count -1 ].panel.GetWorldPosition() + new Vector2( 0,fYGap );
		else if( myPos >=  listRank.Count -1 && listRank.Count >= 3  )vToPos = listRank[ myPos-1 ].panel.GetWorldPosition();
		else vToPos = listRank[ myPos ].panel.GetWorldPosition();
		
		// The own row sits inside panelMyRankingScale at minus half its size, so that offset is
		// removed to get the holder's target.
		vToPos -= detailUserMyRanking.panel.GetPosition();
		
		// The first stop is 80% of the way: moving from y 300 toward 200 gives 200 + 100 × 0.2 =
		// 220.
		Vector2 vCenter =  vToPos + ( panelMyRankingScale.GetWorldPosition() - vToPos )*0.2f;
		
		// After a 0.25 delay the holder moves there and grows to 1.3 over 0.5; the move's end
		// calls Step1.
		PlayObjectTransitionWorldPosition transWorld = PlayObjectTransitionWorldPosition.CreateTransition( panelMyRankingScale , vCenter, 0.5f, 1000 , PlayObjectTransitionEndDelegate_Step1);
		transWorld.fDelay = 0.25f;
		
		PlayObjectTransitionScale transScale = PlayObjectTransitionScale.CreateTransition( panelMyRankingScale, new Vector2( 1.3f,1.3f ), 0.5f , 1000 );
		transScale.fDelay = 0.25f;
		
		dialog.panel.SetScale( fScale );
		dialog.panel.UpdateAnimationRecursively();
		
		// Rows from myPos down slide one slot to open the gap the own row drops into.
		for( int i=myPos; i<listRank.Count; i++ ){
			PlayObjectTransitionPosition.CreateTransition( listRank[i].panel, listRank[i].panel.GetPosition() + new Vector2( 0, fYGap ) , 0.5f, -1000 );
		}
		
		
	}
	
	
	/// <summary>
	/// The holder reaches vToPos and returns to scale 1 over 0.1, and the sound plays; reaching
	/// vToPos calls Step2.
	/// </summary>
	public void PlayObjectTransitionEndDelegate_Step1( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase ){
		EffectStep		= 1;
		EffectTime		= 0;
		
		PlayObjectTransitionWorldPosition transWorld = PlayObjectTransitionWorldPosition.CreateTransition( panelMyRankingScale, vToPos, 0.1f, -1000,  PlayObjectTransitionEndDelegate_Step2);
		
		PlayObjectTransitionScale transScale = PlayObjectTransitionScale.CreateTransition( panelMyRankingScale, new Vector2( 1,1 ), 0.1f , -1000 );
		
		SESoundManager.shared.PlayClip( enSoundType.ETC, 17 );
	}
	
	public void PlayObjectTransitionEndDelegate_Step2( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// The text effect is activated with a loop count of 1.
		aniFontEffect.SetMaxLoopCnt(1);
		aniFontEffect.bEndAnimation = false;
		aniFontEffect.gameObject.SetActive( true );
		aniFontEffect.SetPlayEnd_InActivate();
	}
	
	/// <summary>
	/// Shifts rows above myPos by +10 in y and rows from myPos on by -15 over 0.1. Step4 is chained
	/// to the last transition created, or called at once when there are no rows.
	/// </summary>
	public void PlayObjectTransitionEndDelegate_Step3( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase ){
		EffectStep		= 3;
		EffectTime	= 0;
		
		PlayObjectTransitionPosition trans = null;
		
		for( int i=myPos-1; i>=0; i-- ){			
			trans = PlayObjectTransitionPosition.CreateTransition( listRank[i].panel, listRank[i].panel.GetPosition() + new Vector2( 0, 10 ) , 0.1f, -1000 );
		}
		
		for( int i=myPos; i<listRank.Count; i++ ){
			trans = PlayObjectTransitionPosition.CreateTransition( listRank[i].panel, listRank[i].panel.GetPosition() + new Vector2( 0, -15 ) , 0.1f, -1000 );
		}
		
		if( trans != null )
			trans.delegateEnd = PlayObjectTransitionEndDelegate_Step4;
		else
			PlayObjectTransitionEndDelegate_Step4( enPLAYOBJECT_TRANSITION.POSITION, null );
			
	}
	
	public void PlayObjectTransitionEndDelegate_Step4( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase ){
		EffectStep		= 4;
		EffectTime	= 0;
		
	}
	
	/// <summary>
	/// Builds listRank without the player's entry: entries before it sit at i × fYGap, later ones
	/// at (i-1) × fYGap. With 5 entries and the player at 2, entries 3 and 4 take slots 2 and 3,
	/// and listRank[2] is entry 3.
	/// </summary>
	public void Result( bool bFromServer,StageRankingData stageRankingData )
	{
		UserRankingInfo[]	rankInfo;
		UserRankingInfo		myInfo;
		
		if( dialog == null || panel == null ) return;


		
		if( bFriendRanking ){
			rankInfo	= stageRankingData.friendRankInfo;
			myInfo		= stageRankingData.friendMyInfo;
		}
		else{
			rankInfo	= stageRankingData.rankInfo;
			myInfo		= stageRankingData.myInfo;
		}
			
		
		// The fade-in's end starts the rank change animation.
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel , 0.25f, PlayObjectTransitionEndDelegate_RankingFadeIn);

		listRank.Clear();
		panelScroll.GetPlayObjectManager().DestroyAllObject();

		myPos = -1;
		
		for( int i=0;i<rankInfo.Length;i++ ){
			if( myInfo == rankInfo[i] ){
				myPos = i;
			}else{
				GUIGlobalStageRanking_User user = new GUIGlobalStageRanking_User( panelScroll , rankInfo[i] );
				listRank.Add( user );
				
				user.SetZTest();
				if( myPos != -1 )
					user.panel.SetPosition( 0, (i-1) * fYGap );
				else
					user.panel.SetPosition( 0,i * fYGap );
				
			}
			
		}
		
		// With no own entry, a placeholder with rank and score 0 is shown; param1 holds the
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

		float fScale = dialog.panel.GetScale().x;
		dialog.panel.SetScale( 1 );
		dialog.panel.UpdateAnimationRecursively();
		
		panelMyRankingScale = PlayObjectPanel.CreatePanel( panel );

		if( detailUserMyRanking != null ){
			
			detailUserMyRanking.Set( myInfo  );
		}
		else{
			// On first use the row is created in the holder and offset by minus half its size.
			// This centres it on the holder's origin, so the 1.3 scale grows about its middle.
			detailUserMyRanking = new GUIGlobalStageRanking_User( panelMyRankingScale, myInfo  );
			detailUserMyRanking.panel.UpdateAnimationRecursively();
			Vector2 vUISize = detailUserMyRanking.panel.GetSize();
			detailUserMyRanking.panel.SetPosition( -vUISize /2  );
		}
		
		
		panelMyRankingScale.UpdateAniMatrix();
		// The holder is placed so the row's corner lands at fListX, fViewMaxY + 10, just below the
		// window.
		panelMyRankingScale.SetWorldPosition( new Vector2(  fListX , fViewMaxY + 10 ) - detailUserMyRanking.panel.GetPosition() );
		
		
		// With 9 rows this is -(9-3) × 39 = -234.
		fScrollMinY = -(listRank.Count-3) * fYGap;

		// When the player was last (myPos equals the row count) and there are at least 3 rows, the
		// view shows the last two rows and the empty slot below them; 9 rows give -(9-2) × 39 =
		// -273.
		if( listRank.Count >= 3 && listRank.Count == myPos  )
			panelScroll.SetPosition(  0, -(listRank.Count-2) * fYGap );
		else if( myPos == 0 || listRank.Count <= 3 ) panelScroll.SetPosition(  0, 0 );
		else if( myPos == listRank.Count - 1 ) panelScroll.SetPosition(  0, -(myPos-2) * fYGap );
		else panelScroll.SetPosition(  0, -(myPos-1) * fYGap );
		
		dialog.panel.SetScale( fScale );
		dialog.panel.UpdateAnimationRecursively();
		
		
		// The fireworks play once, after a 0.1 delay, and only when the player's entry was found.
		if( myPos != -1 ){
			aniFireworks.SetMaxLoopCnt(1);
			aniFireworks.bEndAnimation = false;
			aniFireworks.SetActiavteWithDelay(0.1f);
		}

	}
	/// <summary>
	/// Sets the texts for the mode and requests data with this object as the callback for Result.
	/// </summary>
	void SetRankingMode( uint stageID_, bool bFriendRanking_ )
	{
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
	
	
	/// <summary>
	/// Returns the new component; Awake has already run inside AddComponent.
	/// </summary>
	public static GUIGlobalStageRanking_RankChanged Show( uint stageID_, bool bFriendRanking_ )
	{
		GameObject gameObject = new GameObject( "GUIGlobalStageRanking_RankChanged" );
		GUIGlobalStageRanking_RankChanged me = gameObject.AddComponent<GUIGlobalStageRanking_RankChanged>();
		me.SetRankingMode( stageID_ ,bFriendRanking_);
		return me;
	}
	
	bool BackPressed()
	{
		// Refused while PlayObjectTransitionManager reports a transition on panel.
		if( PlayObjectTransitionManager.shared.IsContain( panel ) ) return true;
		
		dialog.Hide();
		
		dialog.deleBeginMethod_Intercept = null;
		dialog.deleBackPressedMethod_Intercept = null;
		dialog = null;
		
		return true;
	}
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( panel.gameObject.activeSelf == false ) return true;
		
		if( PlayObjectTransitionManager.shared.IsContain( panel ) ) return true;
		
		// Only the close button reacts here; TouchMove and TouchEnd are empty, so there is no
		// dragging.
		if( sprBtnClose.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			dialog.Hide();
			
			dialog.deleBeginMethod_Intercept = null;
			dialog.deleEndMethod_Intercept = null;
			dialog.deleMoveMethod_Intercept = null;
			dialog = null;
		}
		
		return true;
	}
	public void TouchMove( Vector2 vLTPos, BF2Touch touch )
	{
	}
	public void TouchEnd( Vector2 vLTPos, BF2Touch touch )
	{
	}
	
	void FixedUpdate()
	{
		// Inside FixedUpdate Time.deltaTime returns the fixed step, so EffectTime grows by that
		// step per call.
		EffectTime += Time.deltaTime;
	}
	
	void Hide_End()
	{
		// panel is nulled after it is destroyed, so OnDestroy does not destroy it again.
		if(panel != null){
			panel.Destroy();
		}
		panel = null;
		Destroy( gameObject );
	}
	void OnDestroy()
	{
		// Covers destruction that does not go through Hide_End.
		if(panel != null){
			panel.Destroy();
		}
		panel = null;
	}
}
