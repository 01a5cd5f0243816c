/*
 * Shows the world-map panel for a locked minigame stage, with one centered lock icon, the stage
 * name and an explanation chosen by minigame type. Awake builds the widgets, hides the panel and
 * registers the touch and back handlers under id 309, which OnDestroy removes. Show fills the
 * texts for WorldMapSelect.shared.tableSelectedStage and fades the panel in. Hide fades it out.
 * Input counts only once the panel is active and fully opaque. Touching the lock while the
 * previous stage is uncleared closes the panel and stores a preselect ID for the world map.
 */
using UnityEngine;

public class GUIWorldMapLockInfos_Minigame : MonoBehaviour
{
	PlayObjectPanel panel;

	SETextMesh_Play textMapName;
	SpritePlay sprLocker;

	SETextMesh_Play textLock;

	SETextMesh_Play textExplain1;

	SpritePlay sprBack;

	public static GUIWorldMapLockInfos_Minigame shared = null;
	
	void Awake()
	{
		// Singleton set here and cleared in OnDestroy.
		shared = this;
		
		// Must run after GUIWorldMapCustum.shared exists, because the panel is parented to it.
		panel = PlayObjectPanel.CreatePanel( GUIWorldMapCustum.shared );
		textMapName = SETextMesh_Play.CreateTextMeshPlay( panel );
		textMapName.SetPosition( 37.0f, 17.0f );
		// Divider at y 90 across 960 pixels, fading from opaque at the left to transparent at the
		// right.
		LinePlay.CreateLinePlay( panel, new Vector3[] { new Vector2( 0.0f, 90.0f ), new Vector2( 960.0f, 90.0f ) }, new Color[] { new Color( 1.0f, 1.0f, 1.0f, 1.0f ), new Color( 1.0f, 1.0f, 1.0f, 0.0f ) } );

		
		sprLocker = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "UI_LOCAL_CHECKING.ISP", 0 );
		// The single lock icon sits at x 480, the middle of the 960-wide line.
		sprLocker.SetPosition( 480.0f, 270.0f );
		
		// The caption is a child of the lock icon, so (0, 110) is an offset below it.
		textLock = SETextMesh_Play.CreateTextMeshPlay( sprLocker, 402040460u );
		textLock.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textLock.textMesh.SetAlignment( TextAlignment.Center );
		textLock.SetPosition( 0.0f, 110.0f );
		

		
		// Created with table value 0. Show replaces the text according to the minigame type.
		textExplain1 = SETextMesh_Play.CreateTextMeshPlay( panel, 0 );
		textExplain1.SetCenterAlignment();
		textExplain1.SetPosition( 480.0f, 500.0f );


		sprBack = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0 );
		sprBack.SetPosition( 885.0f, 50.0f );
		
		panel.gameObject.SetActive( false );
		
		// Uses id 309, so it does not clash with the 308 used by GUIWorldMapLockInfos.
		InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 309 );// WorldMapLockInfos_Minigame
		InputControl.shared.ADD_DelegateMethod_BackPressed( BackPressed, 309 );
	}
	
	
	void ShowDialog_BuyMap()
	{
		GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo( BuyMap );
		dialog.Show( 401070290u );
		dialog.text.textMesh.SetAppendFormatInTable( 0, WorldMapSelect.shared.tableSelectedStage.ItemInfo.BuyPrice );
	}
	
	bool BackPressed()
	{
		if( false == CheckInputEnable() )
			return false;
		
		BF2Sound.PlayButtonPush();
		Hide();
		WorldMapSelect.shared.UnSelect();
		return true;
	}
	
	bool CheckInputEnable()
	{
		// True only while the panel is active and its alpha is exactly 1, so fades block input.
		if( false == panel.gameObject.activeSelf )
			return false;
		
		if( panel.aniColor.a < 1.0f )
			return false;
		
		return true;
	}
	
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( false == panel.gameObject.activeSelf )
			return false;
		
		if( panel.aniColor.a < 1.0f )
			return false;

		// A result of -1 means a miss. Hitting back closes the panel and consumes the touch.
		if( -1 != sprBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BackPressed();
			return true;
		}
		

		// Acts only when a previous stage exists and its clearCount is 0.
		if( true == sprLocker.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BF2TableElementStage prevStageElement = WorldMapSelect.shared.tableSelectedStage.GetPrevStageElement();
			if( prevStageElement != null )
			{
				if( 0 == UserStageInfo.shared.GetStageInfo( prevStageElement.UIID ).clearCount )
				{
					BF2Sound.PlayButtonPush();
					
					Hide();
					WorldMapSelect.shared.UnSelect();

					// Adds the ID's last digit to itself. For example, 2045 + 5 = 2050.
					WorldMapManager.preSelectStageID = prevStageElement.UIID + prevStageElement.UIID % 10;
				}
			}
		}
		
		// Returns false even when the lock touch closed the panel.
		return false;
	}
	

	public void IAPResult_BuyMap( bool buyItem )
	{
		if( buyItem )
		{
			ShowDialog_BuyMap();
		}
	}
	
	void BuyMapResult_FromServer( enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1 )
	{
		switch( nResult )
		{
		// On success, plays the sound, fades out, deselects the stage and stores its UIID as the
		// preselect ID.
		case enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS:	BF2Sound.PlayBuyItem(); Hide(); WorldMapSelect.shared.UnSelect();	WorldMapManager.preSelectStageID = WorldMapSelect.shared.tableSelectedStage.UIID;
			break;
			
		default:
			GUIGlobalDialog.Create_Confirm().Show( 401060290u );
			break;
		}
	}

	bool BuyMap()  /// 구입
	{
		// With enough coins the server purchase runs. Otherwise the coin-charge notice opens, with
		// IAPResult_BuyMap as the callback.
		if( UserProfileInfo.shared.coin >= WorldMapSelect.shared.tableSelectedStage.ItemInfo.BuyPrice )
			PacketHandler_BuyGoods.BuyGoods( WorldMapSelect.shared.tableSelectedStage.ItemInfo.GoodsCode, false, BuyMapResult_FromServer );
		else
        {
            GUIGlobalCoinChargeNotice.DoNotice(this.IAPResult_BuyMap);
        }
		return true;
	}
	
	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Runs when the fade-out ends and deactivates the panel.
		panel.gameObject.SetActive( false );
	}
	
	public void Hide()
	{
		// Fades to alpha 0 over 0.5 and keeps the panel active until the end callback runs.
		PlayObjectTransitionColor.CreateTransition( panel, new Color( 1f, 1f, 1f, 0f ), 0.5f, 0, PlayObjectTransitionEndDelegate );
	}
	
	public void PlayObjectTransitionEndDelegate_Show( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}
	
	public void Show()
	{
		UserStagePlayInfo myStageInfo = UserStageInfo.shared.GetStageInfo( WorldMapSelect.shared.tableSelectedStage.UIID );


		// Four minigame types each map to an explanation string. Any other type keeps whatever
		// text was set before.
		if( WorldMapSelect.shared.tableSelectedStage.GetMinigameType() == enMINIGAME_TYPE.CASTING )
		{
			textExplain1.textMesh.SetTable( 402020031u );
		}
		else if( WorldMapSelect.shared.tableSelectedStage.GetMinigameType() == enMINIGAME_TYPE.LONGCAST )
		{
			textExplain1.textMesh.SetTable( 402020032u );
		}
		else if( WorldMapSelect.shared.tableSelectedStage.GetMinigameType() == enMINIGAME_TYPE.TREASURE )
		{
			textExplain1.textMesh.SetTable( 402020033u );
		}
		else if( WorldMapSelect.shared.tableSelectedStage.GetMinigameType() == enMINIGAME_TYPE.SHARK )
		{
			textExplain1.textMesh.SetTable( 402020034u );
		}
		
		// Starts fully transparent and fades to alpha 1 over 0.5. Touches are accepted only after
		// that.
		panel.SetColor( new Color( 1f, 1f, 1f, 0f ) );
		PlayObjectTransitionColor.CreateTransition( panel, new Color( 1f, 1f, 1f, 1f ), 0.5f, 0, PlayObjectTransitionEndDelegate_Show );
		panel.gameObject.SetActive( true );
		
		textMapName.SetPosition( 37.0f, 22.0f );
		BF2TableElementStage currWorld = WorldMapSelect.shared.tableSelectedStage;
		// Only the name text is set here; this panel has no star row to lay out beside it.
		textMapName.textMesh.SetTable( currWorld.GetStringName() );
		
		panel.UpdateAnimationRecursively();
	}
	
	void OnDestroy()
	{
		shared = null;
		InputControl.shared.DEL_DelegateMethod( 309 );
		InputControl.shared.DEL_DelegateMethod_BackPressed( 309 );
	}
}
