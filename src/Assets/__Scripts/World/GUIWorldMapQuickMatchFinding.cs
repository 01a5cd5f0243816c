/*
 * Shows a dimmed waiting overlay during quick-match search, with a loading animation, a title,
 * rotating tips and a cancel button. Create spawns the object, and Awake builds the panel, fades
 * it in and registers TouchBegin on its own input layer. Tapping cancel sends an exit-room
 * request. A successful EXIT_ROOM reply calls Hide, which fades the panel out and destroys the
 * object. A frozen-room notice changes the title and disables cancel. FixedUpdate swaps the tip
 * text every seven seconds.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIWorldMapQuickMatchFinding : BFPacketHandler
{
	public static GUIWorldMapQuickMatchFinding shared = null;

	public static void Create()
	{
		// A visible overlay blocks a second one. An overlay that is fading out does not, and the
		// new instance's Awake takes over shared.
		if( null != shared && false == shared.bHide )
			return;

		GameObject obj = new GameObject( "GUIWorldMapQuickMatchFinding" );
		obj.AddComponent<GUIWorldMapQuickMatchFinding>();
	}
	
	private PlayObjectPanel			panel					= null;

	protected override void Awake()
	{
		base.Awake();
		shared = this;

		panel = PlayObjectPanel.CreatePanel( GUIWorldMapCustum.shared );
		panel.name = "GUIWorldMapQuickMatchFinding";

		// 검은색 바탕
		SpritePlay sprBlack = SpritePlay.CreateEntireImage( panel );
		sprBlack.SetColor( new Color( 0.0f, 0.0f, 0.0f, 0.8f ) );
		
		AnimationPlay aniLoading = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.EFFECT + "LOADING.ANI", (int)UI_LOAD_MOTION_TABLE.NORMAL );
		aniLoading.SetPosition(480, 280);

		textTitle = SETextMesh_Play.CreateTextMeshPlay( panel, 403040230);
		textTitle.SetPosition(480,115);
		textTitle.SetCenterAlignment();

		textTip = SETextMesh_Play.CreateTextMeshPlay( panel, 403020270 );
		textTip.SetCenterAlignment();
		textTip.SetPosition(480, 455);

		{
			sprCancel = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.NO, 403010260);
			sprCancel.SetPosition(810, 580);
		}

		panel.UpdateAnimationRecursively();
		PlayObjectTransitionColor.CreateTransitionFadeIn( panel, 0.5f );

		InputControl.shared.ADD_DelegateMethod( new DelegateMethod_TouchBegin( TouchBegin ), null, null, (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH_FINDING );
	}


	bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Touches are swallowed while the panel is still in a transition, such as the opening
		// fade-in.
		if( PlayObjectTransitionManager.shared.IsContain( panel ) )
			return true;

		// The exact-1.0 alpha test is what disables cancel once ROOM_FROZEN sets alpha to 0.99.
		if( sprCancel.GetColor().a == 1.0f &&
			sprCancel.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) )
		{
			Request( requestSend_QuickMatchCancel );
			return true;
		}

		// Every touch returns true, so this layer takes all input while the overlay is shown.
		return true;
	}

	private float fTipShowTime = 0.0f;
	private SETextMesh_Play		textTip					= null;
	private SETextMesh_Play		textTitle				= null;
	private SpritePlay			sprCancel				= null;

	public void TipFadeOut_End(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Picks a random entry from the tip's current string table, then fades it back in.
		textTip.textMesh.SetText( textTip.textMesh.GetTable().GetRandomString() );
		PlayObjectTransitionColor.CreateTransitionFadeIn( textTip, 0.25f );
	}

	void FixedUpdate()
	{
		// The timer only counts while the tip is not fading, so each tip stays fully shown for
		// seven seconds.
		if( false == PlayObjectTransitionManager.shared.IsContain( textTip ) )
		{
			fTipShowTime += Time.deltaTime;
			if( fTipShowTime >= 7.0f )
			{
				fTipShowTime = 0.0f;
				PlayObjectTransitionColor.CreateTransitionFadeOut( textTip, 0.25f, TipFadeOut_End );
			}
		}
	}

	public void PanelFadeOut_End(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		DestroyImmediate( gameObject );
	}

	#region BFPacketHandler
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);

		switch( code )
		{
		case NOTIFY_EVENT_CODE.NOTIFY_ROOM_FROZEN:
			textTitle.textMesh.SetTable(403040240);
			SESoundManager.shared.PlayClip( enSoundType.ETC, (int)ETC_CLIPS.UI_BOSS_APPEAR );
			PlayObjectTransitionColor.CreateTransitionFadeOut(sprCancel, 0.500f, null);
			// Setting 0.99 right away blocks cancel at once, before the fade-out ends.
			sprCancel.SetColor( new Color( 1, 1, 1, 0.99f ) );
			break;

		case NOTIFY_EVENT_CODE.EXIT_ROOM:
			// Only a zero return code hides the overlay. On failure it stays up.
			if( retCode == 0 )
			{
				Hide();
			}
			break;
		}
	}
	#endregion

	#region Send Packet

	bool requestSend_QuickMatchCancel( bool bConnect )
	{
		if( true == bConnect )
		{
			// Registers the expected EXIT_ROOM reply with the waiting dialog before sending the
			// request.
			GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.EXIT_ROOM );
			BFProxyServer.shared.Server.ExitRoom();
			return true;
		}
		// Returns false when there is no connection, so nothing is sent.
		return false;
	}
	#endregion

	bool bHide = false;
	public void Hide()
	{
		// Repeated calls do nothing, so the fade-out and deregistration run only once.
		if( true == bHide )
			return;

		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH_FINDING );
		
		bHide = true;
		// Drops any running panel transition so the fade-out is not mixed with the fade-in.
		PlayObjectTransitionManager.shared.Remove( panel );
		PlayObjectTransitionColor.CreateTransitionFadeOut( panel, 0.5f, Hide_FadeOut_End );
	}

	public void Hide_FadeOut_End(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		panel.Destroy();
		DestroyImmediate( gameObject );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		shared = null;

		// Deregisters again so the input layer is also released if the object is destroyed without
		// Hide.
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.WORLDMAP_QUICK_MATCH_FINDING );
	}
}
