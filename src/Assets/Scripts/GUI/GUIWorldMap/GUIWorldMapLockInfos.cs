/*
 * Shows the world-map panel for a locked stage, with a lock icon, a map icon and the stage name
 * followed by five star animations. Awake builds every widget once, hides the panel and registers
 * the touch and back handlers under id 308. Show fills the texts for
 * WorldMapSelect.shared.tableSelectedStage and fades the panel in. Hide fades it out. Touches are
 * ignored until the fade-in has finished. Touching the map icon leads to a coin check, a server
 * purchase and, on success, closing the panel.
 */
using UnityEngine;

public class GUIWorldMapLockInfos : MonoBehaviour
{
	PlayObjectPanel panel;

	SETextMesh_Play textMapName;
	SpritePlay sprLocker;
	SpritePlay sprMap;
	SpritePlay sprCheck;

	SETextMesh_Play textExplain1;
	SETextMesh_Play textExplain2;

	SpritePlay sprBack;

	SETextMesh_Play textLock;
	SETextMesh_Play textMap;
	/// <summary>
	/// Five star animations that Show places in a row to the right of the stage name.
	/// </summary>
	AnimationPlay[] aniStageStars						= new AnimationPlay[5];

	/// <summary>
	/// Singleton set in Awake and cleared in OnDestroy.
	/// </summary>
	public static GUIWorldMapLockInfos shared = null;

	void Awake()
	{
		shared = this;

		// The panel is parented to GUIWorldMapCustum.shared, so that object must exist before this
		// Awake runs.
		panel = PlayObjectPanel.CreatePanel( GUIWorldMapCustum.shared );
		textMapName = SETextMesh_Play.CreateTextMeshPlay( panel );
		textMapName.SetPosition( 37.0f, 17.0f );
		// Horizontal divider at y 90 across the 960-wide panel, with alpha going from 1 at the
		// left end to 0 at the right.
		LinePlay.CreateLinePlay( panel, new Vector3[] { new Vector2( 0.0f, 90.0f ), new Vector2( 960.0f, 90.0f ) }, new Color[] { new Color( 1.0f, 1.0f, 1.0f, 1.0f ), new Color( 1.0f, 1.0f, 1.0f, 0.0f ) } );

		{
			for( int i = 0 ; i < aniStageStars.Length ; ++i )
			{
				aniStageStars[i] = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.EFFECT + "UI_STAR.ANI", 0 );
				// At 45 pixels wide and the 52-pixel spacing used in Show, each pair of stars has
				// a 7-pixel gap.
				aniStageStars[i].SetScalePixelByWidth( 45.0f );
			}
		}

		sprLocker = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "UI_LOCAL_CHECKING.ISP", 0 );
		sprLocker.SetPosition( 275.0f, 270.0f );

		// The text is a child of sprLocker, so its (0, 110) position is an offset from the lock
		// icon.
		textLock = SETextMesh_Play.CreateTextMeshPlay( sprLocker, 402040460u );
		textLock.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textLock.textMesh.SetAlignment( TextAlignment.Center );
		textLock.SetPosition( 0.0f, 110.0f );
		
		sprMap = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "UI_LOCAL_CHECKING.ISP", 1 );
		sprMap.SetPosition( 685, 270.0f );
		
		textMap = SETextMesh_Play.CreateTextMeshPlay( sprMap, 402040480u );
		textMap.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textMap.textMesh.SetAlignment( TextAlignment.Center );
		textMap.SetPosition( 0.0f, 110.0f );
		
		sprCheck = SpritePlay.CreateSpritePlay( panel, BF2FilePath.UI + "UI_LOCAL_CHECKING.ISP", 2 );
		// Starts hidden; Show decides whether it sits over the map icon or the lock icon, and
		// whether it is visible.
		sprCheck.gameObject.SetActive( false );
		
		textExplain1 = SETextMesh_Play.CreateTextMeshPlay( panel, 402020020 );
		textExplain1.SetLeftUpAlignment();
		textExplain1.SetPosition( 50.0f, 442.0f );

		textExplain2 = SETextMesh_Play.CreateTextMeshPlay( panel, 402020030 );
		textExplain2.SetLeftUpAlignment();
		// Stacks below textExplain1 (its top y plus its height plus 15), using the text it was
		// created with.
		textExplain2.SetPosition( 50.0f, textExplain1.GetPosition().y + textExplain1.GetSize().y + 15.0f );

		sprBack = SpritePlay.CreateSpritePlay( panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0 );
		sprBack.SetPosition( 885.0f, 50.0f );

		// The panel stays hidden until Show is called.
		panel.gameObject.SetActive( false );
		
		// Both handlers use id 308, and OnDestroy removes them by the same id.
		InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 308 ); //WorldMapLockInfos
		InputControl.shared.ADD_DelegateMethod_BackPressed( BackPressed, 308 ); //WorldMapLockInfos
	}


	void ShowDialog_BuyMap()
	{
		// Choosing yes runs BuyMap. The stage price fills format slot 0 of the dialog text.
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

	/// <summary>
	/// True only while the panel is active and its alpha is 1. That excludes the whole fade-in from
	/// Show and the fade-out from Hide.
	/// </summary>
	bool CheckInputEnable()
	{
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

		// A result of -1 means the back button was missed. A hit closes the panel and consumes the
		// touch.
		if( -1 != sprBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			BackPressed();
			return true;
		}
	
		// This check and the lock check are separate ifs, so one touch can trigger both. The buy
		// dialog opens only when the map item is not owned yet.
		if( true == sprMap.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			if( false == WorldMapSelect.shared.tableSelectedStage.hasMapItem() )
			{
				BF2Sound.PlayButtonPush();
				ShowDialog_BuyMap();
			}
		}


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

					// Adds the ID's last digit to itself before storing it. For example, 1023 +
					// 1023 % 10 = 1026.
					WorldMapManager.preSelectStageID = prevStageElement.UIID + prevStageElement.UIID % 10;
				}
			}
		}

		// Returns false even when the map or lock touch acted on it.
		return false;
	}


    public void IAPResult_BuyMap(bool buyItem)
    {
        // After a coin charge succeeds, the buy dialog reopens so the player can confirm the
        // purchase again.
        if( buyItem )
        {
            ShowDialog_BuyMap();
        }
    }

    void BuyMapResult_FromServer( enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1 )
	{
		switch( nResult )
		{
		// On success, plays the purchase sound, fades out, deselects the stage and stores the
		// selected stage's UIID in preSelectStageID.
		case enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS:	BF2Sound.PlayBuyItem(); Hide(); WorldMapSelect.shared.UnSelect();	WorldMapManager.preSelectStageID = WorldMapSelect.shared.tableSelectedStage.UIID;
			break;

		default:
			// Any result other than SUCCESS shows a confirm dialog.
			GUIGlobalDialog.Create_Confirm().Show( 401060290u );
			break;
		}
	}

	bool BuyMap()  /// 구입
	{
        // Coins are checked on the client first. With enough coins the server purchase runs, and
        // its result goes to BuyMapResult_FromServer. Otherwise the coin-charge notice opens, with
        // IAPResult_BuyMap as its callback.
        if (UserProfileInfo.shared.coin >= WorldMapSelect.shared.tableSelectedStage.ItemInfo.BuyPrice)
        {
            PacketHandler_BuyGoods.BuyGoods(WorldMapSelect.shared.tableSelectedStage.ItemInfo.GoodsCode, false, BuyMapResult_FromServer);
        }
        else
        {
            GUIGlobalCoinChargeNotice.DoNotice(this.IAPResult_BuyMap);
        }

		return true;
	}

	public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Deactivates the panel once the fade-out ends, so later input is ignored.
		panel.gameObject.SetActive( false );
	}

	public void Hide()
	{
		// Fades to alpha 0 over 0.5. The panel stays active until the transition's end callback
		// runs.
		PlayObjectTransitionColor.CreateTransition( panel, new Color( 1f, 1f, 1f, 0f ), 0.5f, 0, PlayObjectTransitionEndDelegate );
	}

	public void PlayObjectTransitionEndDelegate_Show( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
	}

	public void Show()
	{
		UserStagePlayInfo myStageInfo = UserStageInfo.shared.GetStageInfo( WorldMapSelect.shared.tableSelectedStage.UIID );

		// If the map is owned, the check mark covers the map icon. If not, it covers the lock icon
		// and shows only when the previous stage has been cleared at least once.
		if( true == WorldMapSelect.shared.tableSelectedStage.hasMapItem() )
		{
			sprCheck.SetPosition( sprMap.GetPosition() );
			sprCheck.gameObject.SetActive( true );
			textMap.textMesh.SetTable( 402040485u );
			
		}
		else
		{
			textMap.textMesh.SetTable( 402040480u );
			
			sprCheck.SetPosition( sprLocker.GetPosition() );
			sprCheck.gameObject.SetActive( false );
			BF2TableElementStage prevStageElement = WorldMapSelect.shared.tableSelectedStage.GetPrevStageElement();
			if( prevStageElement != null )
			{
				if( 0 != UserStageInfo.shared.GetStageInfo( prevStageElement.UIID ).clearCount )
				{
					sprCheck.gameObject.SetActive( true );
				}
			}
		}


		textExplain1.textMesh.SetAppendFormatInTable( 0, WorldMapSelect.shared.tableSelectedStage.GetPrevStageElement().GetStringName().GetString() );

		// Picks one of two lock captions depending on IsCanPlay(false).
		if( true == WorldMapSelect.shared.tableSelectedStage.IsCanPlay( false ) )
		{
			textLock.textMesh.SetTable( 402040470u );
		}
		else
		{
			textLock.textMesh.SetTable( 402040460u );
		}
		// Alpha is forced to 0 and then faded to 1 over 0.5. Touch input starts working only when
		// alpha reaches 1.
		panel.SetColor( new Color( 1f, 1f, 1f, 0f ) );
		PlayObjectTransitionColor.CreateTransition( panel, new Color( 1f, 1f, 1f, 1f ), 0.5f, 0, PlayObjectTransitionEndDelegate_Show );
		panel.gameObject.SetActive( true );

		textMapName.SetPosition( 37.0f, 22.0f );
		BF2TableElementStage currWorld = WorldMapSelect.shared.tableSelectedStage;
		textMapName.textMesh.SetTable( currWorld.GetStringName() );
		// The matrix is refreshed before the boundary is read, so the rectangle matches the new
		// name text.
		textMapName.UpdateAniMatrix();
		SERect rectBoundary;
		textMapName.GetBoundaryRect( out rectBoundary );
		for( int i = 0 ; i < aniStageStars.Length ; ++i )
		{
			// Stars start 56 pixels right of the name's right edge and are 52 apart, at y 44. For
			// example, i = 0 gives right + 56 and i = 4 gives right + 264.
			aniStageStars[i].SetPosition( rectBoundary.right + 56.0f + i * 52.0f, 44.0f );
		}
		panel.UpdateAnimationRecursively();
	}

	void OnDestroy()
	{
		shared = null;
		InputControl.shared.DEL_DelegateMethod( 308 );
		InputControl.shared.DEL_DelegateMethod_BackPressed( 308 );
	}
}
