/*
 * Shows a loading overlay for as long as any tracked request is pending. Requests are kept in four
 * ID lists: custom, server notify, Facebook and IAP. Each PushResponse adds an ID and calls
 * CreateUI, and each PopResponse removes one and calls DestroyUI, which fades out only once
 * IsWaiting turns false. At first only the loading animation fades in over a transparent block.
 * FixedUpdate darkens the block and shows the text once fWaitingTime reaches three seconds, and
 * while no overlay exists it counts fWaitingTime down and retries CreateUI. A server disconnect
 * clears the notify list and pops LOGIN_CHECK.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;
using System.Collections.Generic;

public class GUIGlobalWaitingServerResponse : BFPacketHandler
{
	static GUIGlobalWaitingServerResponse shared = null ;

	float fWaitingTime = 0.0f;

	private SpritePlay sprEntireBlock = null ;
	private AnimationPlay aniLoading ;
  	private SETextMesh_Play text;

  	List<enCUSTUM_RESPONSE_ID> listCustumResponseID = new List<enCUSTUM_RESPONSE_ID>();
  	List<NOTIFY_EVENT_CODE> listServerResponseID = new List<NOTIFY_EVENT_CODE>();
  	List<enFACEBOOK_REPONSE_ID> listFacebookResponseID= new List<enFACEBOOK_REPONSE_ID>();
  	List<enIAP_RESPONSE_ID> listIAPResponseID = new List<enIAP_RESPONSE_ID>();

  	/// <summary>
  	/// AddComponent runs Awake at once, and Awake sets shared, so the first call returns the new
  	/// instance.
  	/// </summary>
  	public static GUIGlobalWaitingServerResponse Shared()
  	{
  		if ( shared == null )
  		{
			GameObject goComponent = new GameObject ("GUIGlobalWaitingServerResponse");
			goComponent.AddComponent<GUIGlobalWaitingServerResponse> ();
		}

		return shared;
  	}

  	public void PushResponse( enCUSTUM_RESPONSE_ID eventCode )
  	{
  		listCustumResponseID.Add( eventCode );
  		Debug.Log("PushResponse "+eventCode);

		CreateUI();
  	}

  	public void PopResponse( enCUSTUM_RESPONSE_ID eventCode )
  	{
  		// List.Remove drops only the first matching ID, so an ID pushed twice needs two pops
  		// before the overlay can hide.
  		listCustumResponseID.Remove( eventCode );
  		Debug.Log("PopResponse "+eventCode);

  		DestroyUI();
  	}

  	public void PushResponse( NOTIFY_EVENT_CODE eventCode )
  	{
  		listServerResponseID.Add( eventCode );
  		Debug.Log("PushResponse "+eventCode);

		CreateUI();
  	}

  	public void PopResponse( NOTIFY_EVENT_CODE eventCode )
  	{
  		listServerResponseID.Remove( eventCode );
  		Debug.Log("PopResponse "+eventCode);

  		DestroyUI();
  	}

  	void PopAllNotifyEventCodeResponse()
  	{
  		Debug.Log("PopAllNotifyEventCodeResponse");

  		listServerResponseID.Clear();

		DestroyUI();
  	}

	public void PushResponse( enFACEBOOK_REPONSE_ID messageID )
  	{
  		listFacebookResponseID.Add( messageID );
		// Starting fWaitingTime at the three-second threshold makes the next FixedUpdate darken
		// the block and show the text at once, without the usual delay.
		fWaitingTime = 3.0f;

		CreateUI();
  	}

  	public void PopResponse( enFACEBOOK_REPONSE_ID messageID )
  	{
  		listFacebookResponseID.Remove( messageID );

  		DestroyUI();
  	}

  	public void PushResponse( enIAP_RESPONSE_ID messageID )
  	{
  		listIAPResponseID.Add( messageID );
		fWaitingTime = 3.0f;

		CreateUI();
  	}

  	public void PopResponse( enIAP_RESPONSE_ID messageID )
  	{
  		listIAPResponseID.Remove( messageID );

  		DestroyUI();
  	}



  	/// <summary>
  	/// Order of checks: no waiting during the intro, none while loading straight after the intro,
  	/// and otherwise waiting while any of the four lists has an entry.
  	/// </summary>
  	public bool IsWaiting()
  	{
  		if ( IntroManager.shared != null )
		{
			return false;
		}

  		if ( LoadingManager.shared != null && BF2SceneLevel.shared.PrevScene.Equals( SCENE_LEVEL_NAME.INTRO ) )
		{
			return false;
		}

  		if ( listFacebookResponseID.Count > 0 || listServerResponseID.Count > 0 || listIAPResponseID.Count > 0 || listCustumResponseID.Count > 0 )
		{
			return true;
		}

		return false;
  	}


  	private void CreateUI()
  	{
  		if ( IsWaiting() == false )
		{
			return;
		}

		// No overlay is built while a LoadingManager exists. FixedUpdate's countdown keeps calling
		// CreateUI, so the overlay can appear once the manager is gone.
		if ( LoadingManager.shared != null )
		{
			return;
		}

  		if ( sprEntireBlock == null )
  		{
  			if ( PlayObjectRootGUI.shared != null )
  			{
	  			sprEntireBlock = SpritePlay.CreateEntireImage(PlayObjectRootGUI.shared);
	  		}
	  		else
	  		{
	  			sprEntireBlock = SpritePlay.CreateEntireImage(PlayObjectRoot.shared);
	  		}
  			// The block starts transparent and only gets dark through FixedUpdate after the delay.
  			sprEntireBlock.SetColor( new Color(0,0,0,0) );
  			sprEntireBlock.UpdateAnimationRecursively();

  			if ( PlayObjectRootGUI.shared != null )
  			{
	  			aniLoading = AnimationPlay.CreateAnimationPlay( PlayObjectRootGUI.shared, BF2FilePath.EFFECT+"LOADING.ANI", 0 );
  			}
  			else 
  			{
	  			aniLoading = AnimationPlay.CreateAnimationPlay( PlayObjectRoot.shared, BF2FilePath.EFFECT+"LOADING.ANI", 0 );
  			}
  			aniLoading.SetWorldPosition( 480,320 );
  			aniLoading.SetColor( new Color(1,1,1,0) );
  			aniLoading.UpdateAnimationRecursively();

  			if ( PlayObjectRootGUI.shared != null )
  			{
	  			text = SETextMesh_Play.CreateTextMeshPlay(PlayObjectRootGUI.shared, 401020090);
  			}
  			else 
  			{
	  			text = SETextMesh_Play.CreateTextMeshPlay(PlayObjectRoot.shared, 401020090);
  			}
			text.SetCenterAlignment();
			text.SetWorldPosition(480,480);
			text.SetColor( new Color(1,1,1,0) );
			text.UpdateAnimationRecursively();
		}
		else
		{
			// With the overlay already built, only the loading animation's pending transition is
			// cancelled before it is faded in again.
			PlayObjectTransitionManager.shared.Remove( aniLoading );
		}

		// Under the GUI root the animation and text are moved to the origin instead of keeping the
		// positions set when they were built.
		if (sprEntireBlock.parentPlayObject == PlayObjectRootGUI.shared)
		{
			aniLoading.SetWorldPosition( Vector2.zero );
			text.SetWorldPosition( Vector2.zero );
		}

		// The fade time shrinks with the current alpha: 0.5 seconds from 0, or 0.2 seconds if a
		// fade-out had left it at 0.3.
		float time = 0.5f - aniLoading.GetColor().a;
  		PlayObjectTransitionColor.CreateTransition( aniLoading, new Color(1,1,1,1), time);
  	}

  	private void DestroyUI()
  	{
  		// While any request is still pending, pops leave the overlay up, so it hides only after
  		// the last pending ID is removed.
  		if ( IsWaiting() )
		{
			return;
		}

		if ( sprEntireBlock != null )
		{
			PlayObjectTransitionManager.shared.Remove( sprEntireBlock );
			PlayObjectTransitionManager.shared.Remove( aniLoading );
			PlayObjectTransitionManager.shared.Remove( text );

			// The fade-out takes as long as the block's alpha, e.g. 0.5 seconds after darkening,
			// or 0 seconds if the block never darkened. Only the block's transition carries the
			// destroy callback.
			PlayObjectTransitionColor.CreateTransition( sprEntireBlock , new Color(0,0,0,0), sprEntireBlock.GetColor().a, 0, PlayObjectTransitionEndDelegate_Hide );
			PlayObjectTransitionColor.CreateTransition( aniLoading, new Color(1,1,1,0), sprEntireBlock.GetColor().a );
			PlayObjectTransitionColor.CreateTransition( text, new Color(1,1,1,0), sprEntireBlock.GetColor().a );
		}
	}

  	public void PlayObjectTransitionEndDelegate_Hide( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
  	{
		sprEntireBlock.Destroy();	sprEntireBlock = null;
		text.Destroy();				text = null;
		aniLoading.Destroy();		aniLoading = null;
	}

	protected override void Awake()
	{
		base.Awake();

		shared = this;
	}

	void FixedUpdate()
	{
		if ( sprEntireBlock != null )
		{
			{
				// fWaitingTime counts up to three seconds while the overlay is shown and then
				// stops.
				if ( fWaitingTime < 3.0f )
				{
					fWaitingTime += Time.deltaTime;
				}

				// IsContain stops a new darken transition from being started while one is still
				// running on the block.
				if ( fWaitingTime >= 3.0f && IsWaiting() && PlayObjectTransitionManager.shared.IsContain(sprEntireBlock) == false )
				{
					if (sprEntireBlock.GetColor().a != 1.0f)
					{
						float time = 0.5f - sprEntireBlock.GetColor().a;
						PlayObjectTransitionColor.CreateTransition( sprEntireBlock , new Color(0,0,0,0.5f), time);
						PlayObjectTransitionColor.CreateTransition( text, new Color(1,1,1,1), time);
					}
				}
			}

		}
		else
		{
			// With no overlay, fWaitingTime counts down; for example, after a 3.0 value it reaches
			// zero three seconds later. From then on it is clamped to 0 and CreateUI is called
			// every step, which returns early unless IsWaiting holds.
			fWaitingTime -= Time.deltaTime;
			if ( fWaitingTime <= 0.0f )
			{
				fWaitingTime = 0;
				
				CreateUI();
			}
		}
	}
	
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if ( IsWaiting() )
		{
			return true;
		}

		return false;
	}

	protected override void ServerEventHandler( NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2 )
	{
		// The base handler runs first; this class then only reacts to a server disconnect.
		base.ServerEventHandler( code, retCode, param1,param2 );
		switch ( code )
		{
		    // 연결 끊김
		    case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			{
				// A disconnect means the pending server replies and the login check will not come,
				// so they are dropped. Facebook and IAP waits stay pending.
				PopAllNotifyEventCodeResponse();
				PopResponse( enCUSTUM_RESPONSE_ID.LOGIN_CHECK );
			}
			break;
		}
	}








	public bool IsHide()
	{
		// True once the fade-out callback has destroyed the overlay, or before one was ever built.
		return ( sprEntireBlock == null );
	}






	protected override void OnDestroy()
	{
		base.OnDestroy();

		shared = null;
    }
}
