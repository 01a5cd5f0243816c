/*
 * Credits popup that runs as soon as the component wakes. A panel grows from zero scale while
 * fading in, the credit text fades in separately over 15 seconds, and stage BGM starts with a
 * fade. Every Update scrolls the text upward at a fixed speed, clamped to its range. A touch opens
 * a Yes/No dialog, and Yes goes to the world map. OnDestroy unregisters the touch handler and
 * destroys the panel.
 */
using UnityEngine;

public class  GUIPopupFishingCredit : MonoBehaviour
{
	public static GUIPopupFishingCredit		shared = null;
	
	private		PlayObjectPanel			panel;
	
	private		SETextMesh_Play			textCredit;
	
	
	void Awake ()
	{
		shared = this;
		
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.SetPosition( BF2Screen.center );
		panel.name = "GUIPopupFishingCredit";
		
		textCredit = SETextMesh_Play.CreateTextMeshPlay(panel, 408040150); 
		textCredit.linkTrackIndex = -1;
		textCredit.textMesh.SetAnchor( TextAnchor.UpperCenter );
		textCredit.textMesh.SetAlignment( TextAlignment.Center );
		textCredit.SetPosition(0, 300f);
		textCredit.SetColor(new Color(1,1,1,1));
		
		// Registered on layer INGAME_START+1. OnDestroy removes the same layer.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, (int)enINPUT_LAYER.INGAME_START +1 );
		
		// Starting at zero scale lets the scale transition grow the panel to full size over 1
		// second.
		panel.SetScale(0,0);
		panel.UpdateAnimationRecursively();
		
		PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1,1), 1.0f);
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 1.0f, this.PlayObjectTransitionEndDelegate_Show);
			
		// The text gets its own 15-second fade, much slower than the panel's 1-second fade.
		PlayObjectTransitionColor.CreateTransitionFadeIn(textCredit, 15.0f, null);
		
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/STAGE01") as AudioClip;
		BGMScript.shared.audio.Play();
		BGMScript.shared.SetFadeIn(0.5f);
	}
	
	void	PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}
	
	void	PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Destroying the component runs OnDestroy, which releases input and the panel.
		Destroy(this);
	}
	
	bool	Exit()
	{
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
		return	true;
	}
	
	public	bool	TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		GUIGlobalDialog.Create_YesNo(Exit, null).Show(409070080);
		
		return	true;
	}
	
	/// <summary>
	/// Moves the text by fPos and clamps y between 300 at the top and 640 minus the text height at
	/// the bottom. For example, with a text height of 2000 the lowest y is -1360.
	/// </summary>
	bool	Scrolling( float		fPos	)
	{
		Vector2		posCredit = textCredit.GetPosition();

			float			fPosY = posCredit.y + fPos;
		
		if( fPosY > 300 )
		{
			fPosY = 300;
		}
		else if( fPosY < -textCredit.textMesh.GetSize().y + 640 )
		{
			fPosY = -textCredit.textMesh.GetSize().y + 640;
		}
		
		textCredit.SetPosition(posCredit.x, fPosY);
		textCredit.UpdateAnimationRecursively();

		return true;
	}
	
	void	Update()
	{
		// 45 units per second regardless of frame rate, e.g. about 0.75 units per frame at 60 fps.
		Scrolling(-45*Time.deltaTime);
	}
	
	void OnDestroy()
	{
		shared = null;

		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.INGAME_START +1 );
		panel.Destroy();
	}
}
