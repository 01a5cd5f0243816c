/*
 * Shows a one-shot speech animation with table text that fades in over one second and stays up
 * until a touch arrives after at least two seconds of display. That touch starts a one-second fade
 * to transparent, and the end of the fade runs the caller's callback and destroys the animation
 * and the host GameObject. The touch handler is registered under key -90000 when shown and removed
 * under the same key in OnDestroy.
 */
using UnityEngine;

public class GUIGlobalSytatiaExplain : MonoBehaviour
{
	protected float fShowTime = 0.0f;

	AnimationPlay aniMinigameExplain;

	/// <summary>
	/// Each call makes its own GameObject, so two calls give two overlays that both register under
	/// key -90000.
	/// </summary>
	public static void CreateExplain( uint tableID, System.Action actionEnd )
	{
		GameObject go = new GameObject("GUIGlobalSytatiaExplain");
		GUIGlobalSytatiaExplain comp = go.AddComponent<GUIGlobalSytatiaExplain>();
		comp.Show(tableID, actionEnd);
	}
	
	void Awake()
	{

	}
	
	protected System.Action actionEnd ;

	void Show( uint tableID, System.Action actionEnd_ )
	{
		actionEnd = actionEnd_;
		aniMinigameExplain = AnimationPlay.CreateAnimationPlay( BF2Global.shared.GetCurrentGUICustum (), BF2FilePath.MINIGAME+"MINI_SYTATIA_SPEECH.ANI", 0 );
		aniMinigameExplain.SetPosition( 500,320 );
		aniMinigameExplain.SetMaxLoopCnt( 1 );
		SETextMesh_Play textMsg = SETextMesh_Play.CreateTextMeshPlay(aniMinigameExplain.GetAniTrackPlayObjectBaseForName("WORD"), tableID);
		textMsg.SetLeftUpAlignment();
		textMsg.SetPosition(-340,-45);
		PlayObjectTransitionColor.CreateTransitionFadeIn(aniMinigameExplain, 1.0f); 


		InputControl.shared.ADD_DelegateMethod( TouchBegin,null,null, -90000 );

	}

	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// fShowTime is summed in FixedUpdate, so touches in the first two seconds are ignored and
		// the text cannot be dismissed by accident.
		if ( fShowTime >= 2.0f )
		{
			// Hide sets enabled to false, so this check stops a second touch from starting another
			// fade-out.
			if ( this.enabled == true )
			{
				Hide();
			}
		}

		// Returns true on every touch, whether or not it hides the overlay.
		return true ;
	}

	void FixedUpdate()
	{
		fShowTime += Time.deltaTime ;
	}

	void TransitionColorEnd_Hide( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		if ( actionEnd != null )
		{
			actionEnd();
		}
		aniMinigameExplain.Destroy();
		DestroyImmediate( this.gameObject );
	}

	void Hide()
	{
		// Disabling the component also stops FixedUpdate, so fShowTime freezes during the fade.
		this.enabled = false;
		PlayObjectTransitionColor.CreateTransition( aniMinigameExplain, new Color(1,1,1,0), 1.0f, 0, TransitionColorEnd_Hide );
	}

	void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod( -90000 );
	}


}
