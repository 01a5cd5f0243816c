/*
 * Keeps one waiting overlay: a fullscreen block sprite, a loading animation and a message, faded
 * in together and torn down by a fade-out whose end callback destroys them. Create makes the host
 * GameObject on first use, and Awake stores it in shared. Each Create re-parents the three objects
 * to the end of the chosen parent's list and re-registers TouchBegin under key -2147483646. The
 * input registration uses the GUI override path when the block ended up under PlayObjectRootGUI.
 * Hide only fades out and destroys the objects; the GameObject and the shared instance stay.
 */
using UnityEngine;

public class GUIGlobalWaiting : MonoBehaviour
{
	static GUIGlobalWaiting shared = null ;

	private SpritePlay sprEntireBlock = null ;
	private AnimationPlay aniLoading ;
  	private SETextMesh_Play text;

  	PlayObjectBase parent;

  	private uint tableMsgID ;

	/// <summary>
	/// Does nothing when no instance exists yet.
	/// </summary>
	public static void Hide()
	{
		if ( shared != null )
		{
			shared.DestroyUI();
		}
	}

	/// <summary>
	/// AddComponent runs Awake at once, which sets shared, so shared is non-null on the following
	/// lines. Calling Create again while the overlay is up reuses the objects and only swaps the
	/// parent and message.
	/// </summary>
	public static GUIGlobalWaiting Create( uint tableMsgID_, PlayObjectBase parent_ )
	{
		if ( shared == null )
		{
			GameObject goComponent = new GameObject ("GUIGlobalWaiting");
			goComponent.AddComponent<GUIGlobalWaiting> ();
		}

		shared.parent = parent_ ;
		shared.tableMsgID = tableMsgID_;

		shared.CreateUI();

		return shared;
	}

  	private void CreateUI()
  	{
  		if ( sprEntireBlock == null )
  		{
  			sprEntireBlock = SpritePlay.CreateEntireImage();
			aniLoading = AnimationPlay.CreateAnimationPlay( BF2FilePath.EFFECT+"LOADING.ANI", 0 );
			text = SETextMesh_Play.CreateTextMeshPlay(401020090);
  		}
  		else
  		{
  			// The objects already exist, so any transition still queued on them is removed, such
  			// as a fade-out from DestroyUI. New fade-ins are then started below.
  			PlayObjectTransitionManager.shared.Remove( sprEntireBlock );
  			PlayObjectTransitionManager.shared.Remove( aniLoading );
  			PlayObjectTransitionManager.shared.Remove( text );
  		}

  		// Detaching before InsertToLast moves existing objects to the end of the parent's list, so
  		// they sit after siblings added since the last call.
  		sprEntireBlock.Detach( );
  		aniLoading.Detach( );
  		text.Detach();

  		// Parent choice order: the caller's parent, else the GUI root, else the plain root.
  		if ( parent != null )
  		{
			parent.playObjectManager.InsertToLast( sprEntireBlock );
			parent.playObjectManager.InsertToLast( aniLoading );
			parent.playObjectManager.InsertToLast( text );
		}
		else if ( PlayObjectRootGUI.shared != null )
		{
			PlayObjectRootGUI.shared.playObjectManager.InsertToLast( sprEntireBlock );
			PlayObjectRootGUI.shared.playObjectManager.InsertToLast( aniLoading );
			PlayObjectRootGUI.shared.playObjectManager.InsertToLast( text );
		}
		else
		{
			PlayObjectRoot.shared.playObjectManager.InsertToLast( sprEntireBlock );
			PlayObjectRoot.shared.playObjectManager.InsertToLast( aniLoading );
			PlayObjectRoot.shared.playObjectManager.InsertToLast( text );
		}
		// The old registration is deleted first, so a repeated Create leaves one handler under
		// this key and not two.
		if(sprEntireBlock.parentPlayObject == PlayObjectRootGUI.shared)
		{							
			InputControl.shared.DEL_DelegateMethod_Override_GUI( -2147483646 );
			InputControl.shared.ADD_DelegateMethod_Override_GUI( TouchBegin,null,null, -2147483646 );
		}
		else
		{
			InputControl.shared.DEL_DelegateMethod( -2147483646 );
			InputControl.shared.ADD_DelegateMethod( TouchBegin,null,null, -2147483646 );
		}
		float fOffset = 0;
		float fMoveY =0;
		// In the aquarium scene both items shift by (-480,-320), which puts the loading animation
		// at (0,0) and the text at (0,160).
		if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.AQUARIUM))
		{
			fOffset = -480;
			fMoveY = -320;
		}
		sprEntireBlock.SetColor( new Color(0,0,0,0) );
		sprEntireBlock.UpdateAnimationRecursively();
		aniLoading.SetWorldPosition( 480+fOffset,320+fMoveY );
		aniLoading.SetColor( new Color(1,1,1,0) );
		aniLoading.UpdateAnimationRecursively();
		text.SetCenterAlignment();
		text.SetWorldPosition( 480+fOffset,480+fMoveY );
		text.SetColor( new Color(1,1,1,0) );
		text.UpdateAnimationRecursively();

		text.textMesh.SetTable( tableMsgID );

		// Alpha was just reset to 0 above, so this gives a 0.5 second fade-in, with the block
		// going to half-black and the others to opaque.
		float time = 0.5f - sprEntireBlock.GetColor().a;
		PlayObjectTransitionColor.CreateTransition( sprEntireBlock , new Color(0,0,0,0.5f), time);
		PlayObjectTransitionColor.CreateTransition( aniLoading, new Color(1,1,1,1), time);
		PlayObjectTransitionColor.CreateTransition( text, new Color(1,1,1,1), time);
  	}

  	public void DestroyUI()
  	{
		if ( sprEntireBlock != null )
		{
			PlayObjectTransitionManager.shared.Remove( sprEntireBlock );
			PlayObjectTransitionManager.shared.Remove( aniLoading );
			PlayObjectTransitionManager.shared.Remove( text );

			// The fade-out takes as long as the block's current alpha, e.g. 0.5 seconds after a
			// full fade-in. Only the block's transition carries the end callback that destroys all
			// three objects.
			PlayObjectTransitionColor.CreateTransition( sprEntireBlock , new Color(0,0,0,0), sprEntireBlock.GetColor().a, 0, PlayObjectTransitionEndDelegate_Hide);
			PlayObjectTransitionColor.CreateTransition( aniLoading, new Color(1,1,1,0), sprEntireBlock.GetColor().a );
			PlayObjectTransitionColor.CreateTransition( text, new Color(1,1,1,0), sprEntireBlock.GetColor().a );
		}
	}

  	public void PlayObjectTransitionEndDelegate_Hide( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
  	{
		sprEntireBlock.Destroy();	sprEntireBlock = null;
		text.Destroy();				text = null;
		aniLoading.Destroy();		aniLoading = null;

		// Both registration kinds are removed because which one CreateUI used is not stored.
		InputControl.shared.DEL_DelegateMethod_Override_GUI( -2147483646 );
		InputControl.shared.DEL_DelegateMethod( -2147483646 );
	}

	void Awake()
	{
		shared = this;
	}
	
	/// <summary>
	/// Returns true while the overlay objects exist and false once the fade-out callback has
	/// cleared them.
	/// </summary>
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if ( sprEntireBlock != null )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	void OnDestroy()
	{
		shared = null;
	}


}
