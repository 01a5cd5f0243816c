/*
 * Shows the player's multiplayer record on the right of the main menu. Awake builds a per-language
 * title sprite and a text panel of right-aligned rows (total plays, wins, losses, winning rate,
 * multi point, ranking) and leaves them hidden. The rows are filled from UserProfileInfo. Show
 * slides the sprite and each row in from OutPosX with staggered delays. Hide fades them to
 * transparent, and the sprite's fade-end callback deactivates both sprite and panel.
 */
using UnityEngine;


public class GUIMainMenuMultiInfos : MonoBehaviour
{
	#region public properties
	public static GUIMainMenuMultiInfos shared;
	/// <summary>
	/// Running slide-in delay. Show resets it to 0 and adds 0.05 after each element.
	/// </summary>
	public static float fMoveToInDelay = 0;
	#endregion
	
	#region private properties
	
	SpritePlay sprMulti;
	PlayObjectPanel panelText;
	
	SETextMesh_Play textTotalPlayCount;
	SETextMesh_Play textWin;
	SETextMesh_Play textLose;
	SETextMesh_Play textDrew;
	SETextMesh_Play textMultiPoint;
	SETextMesh_Play textWinningRate;
	SETextMesh_Play textRanking;
		
	#endregion

	#region public properties
	
	/// <summary>
	/// InPosX is the on-screen x where the rows end up; OutPosX is the start x they slide in from.
	/// </summary>
	public static float InPosX = 1382;
	public static float OutPosX = 2400;	
	
	#endregion
	
	#region MonoBehaviour methods
	
	private void Awake()
	{
		shared = this;
		
		// Each language takes its own frame of UI_SINGLE_MULTI.ISP, with frame 3 as the default.
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
		{
			sprMulti = SpritePlay.CreateSpritePlay( GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 10 );
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
		{
			sprMulti = SpritePlay.CreateSpritePlay( GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 15 );
		}
		else if(BF2TableElementString.CurrentLanguage== STRING_LANGUAGE.CHINESE)
		{
			sprMulti = SpritePlay.CreateSpritePlay( GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 19 );
		}
		else if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
		{
			sprMulti = SpritePlay.CreateSpritePlay( GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 23 );
		}
		else
		{
			sprMulti = SpritePlay.CreateSpritePlay( GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SINGLE_MULTI.ISP", 3 );
		}
		sprMulti.SetPosition( InPosX, 75 );		
		
		
		panelText = PlayObjectPanel.CreatePanel(GUIMainMenuCustum.shared, "MultiInfos");
		
		// Rows stack downward under the sprite at y 136, 196, 256, 316, 377 and 436, all aligned
		// to InPosX.
		textTotalPlayCount = SETextMesh_Play.CreateTextMeshPlay(panelText, GAME_STRING.STRID_MAIN_TOTAL_PLAY_COUNT);
		textTotalPlayCount.SetRightUpAlignment();
		textTotalPlayCount.SetPosition(InPosX, 136);
		
		
		textWin = SETextMesh_Play.CreateTextMeshPlay(panelText, 403040020u);
		textWin.SetRightUpAlignment();
		textWin.SetPosition(InPosX, 196);
		
		textLose = SETextMesh_Play.CreateTextMeshPlay(panelText, 403040030u);
		textLose.SetRightUpAlignment();
		textLose.SetPosition(InPosX, 256);
		
		textWinningRate = SETextMesh_Play.CreateTextMeshPlay(panelText, GAME_STRING.STRID_MULTI_WINNING_RATE3);
		textWinningRate.SetRightUpAlignment();
		textWinningRate.SetPosition(InPosX, 316);
		
		textMultiPoint = SETextMesh_Play.CreateTextMeshPlay(panelText, GAME_STRING.STRID_MULTI_ESPERA_POINT);
		// Multi point is filled only here, because UpdateMultiInfos does not refresh it.
		textMultiPoint.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiPoint);
		textMultiPoint.SetRightUpAlignment();
		textMultiPoint.SetPosition(InPosX, 377);
		
		// Runs before textRanking exists because it never touches that row. UpdateRank must run
		// only after textRanking is created.
		UpdateMultiInfos();		
		
		textRanking = SETextMesh_Play.CreateTextMeshPlay(panelText, GAME_STRING.STRID_MAIN_RANKING3);
		textRanking.SetRightUpAlignment();
		textRanking.SetPosition(InPosX, 436);
		
		UpdateRank();
		
		// Built hidden; Show turns them on.
		panelText.gameObject.SetActive(false);
		sprMulti.gameObject.SetActive(false);
	}
	
	# endregion
	
	# region public method
	
	/// <summary>
	/// A rank of 0 shows the no-record string. Otherwise the ranking table string is set again
	/// first, since an earlier no-record call may have replaced it, and then the rank and total
	/// user count are appended.
	/// </summary>
	public void UpdateRank()
	{
		if(UserProfileInfo.shared.multiRank == 0)
		{
			textRanking.textMesh.SetTable(GAME_STRING.STRID_MULTI_NO_RECORD);
		}
		else
		{	
			textRanking.textMesh.SetTable(GAME_STRING.STRID_MAIN_RANKING3); 
			textRanking.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiRank, UserProfileInfo.shared.totalMultiUser);
		}	
	}
	
	public void UpdateMultiInfos()
	{
		// 정보 갱신 ( 멀티 )
		textTotalPlayCount.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiTotalPlayingCount);
		
		textWin.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiWinCount);
		textLose.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiLoseCount);
		
		// Zero total plays shows 0. Otherwise the rate is wins over wins plus losses, times 100,
		// truncated: 1 win and 2 losses give 0.3333 × 100 = 33.
		if(UserProfileInfo.shared.multiTotalPlayingCount == 0)
		{
			textWinningRate.textMesh.SetAppendFormatInTable(0, 0 );
		}
		else
		{
			textWinningRate.textMesh.SetAppendFormatInTable(0, (int)((float)UserProfileInfo.shared.multiWinCount/(float)(UserProfileInfo.shared.multiWinCount+UserProfileInfo.shared.multiLoseCount)*100));
		}
	}
	#endregion
	#region private method 
	/// <summary>
	/// Only the sprite's fade passes this callback. At alpha 0 it turns off both the sprite and the
	/// whole text panel.
	/// </summary>
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		if ( playObjectBase.GetColor().a == 0 )
		{
			playObjectBase.gameObject.SetActive (false);
			panelText.gameObject.SetActive (false);
		}
	}
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic" )]
	public void Show()
	{
		fMoveToInDelay = 0;
		
		panelText.gameObject.SetActive (true);
		
		// tranition in
		sprMulti.SetColor(Color.white);
		// The sprite is reset to opaque, moved to OutPosX on its current y, and then slides to
		// InPosX.
		sprMulti.SetPosition(OutPosX, sprMulti.GetPosition().y);
		var ptp = PlayObjectTransitionPosition.CreateTransition(sprMulti, new Vector2(InPosX, sprMulti.GetPosition().y), 0.5f, -1000);
		ptp.fDelay = fMoveToInDelay; fMoveToInDelay += 0.05f;
		sprMulti.gameObject.SetActive (true);
		
		// Each panel child repeats the same slide with a delay 0.05 later than the one before:
		// sprite 0, first row 0.05, second row 0.10.
		foreach ( PlayObjectBase val in panelText.playObjectManager.listPlayObjectManager)
		{
			val.SetColor(Color.white);
			val.SetPosition(OutPosX, val.GetPosition().y);
			ptp = PlayObjectTransitionPosition.CreateTransition(val, new Vector2(InPosX, val.GetPosition().y), 0.5f, -1000);
			ptp.fDelay = fMoveToInDelay; fMoveToInDelay += 0.05f;
			val.gameObject.SetActive (true);
		}
	}
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic" )]
	public void Hide()
	{
		// tranition out
		PlayObjectTransitionColor.CreateTransition(sprMulti, new Color(1,1,1,0), 1, -1000, PlayObjectTransitionEndDelegate);
		
		foreach ( PlayObjectBase val in panelText.playObjectManager.listPlayObjectManager)
		{
			PlayObjectTransitionColor.CreateTransition(val, new Color(1,1,1,0), 1, -1000, null);
		}
	}
	#endregion
	
	#region MonoBehaviour
	private void OnDestroy()
	{
		shared = null;
	}
	# endregion
}
