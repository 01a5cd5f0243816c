/*
 * Draws a small inset view of the float and the water splash inside the controller panel while a
 * cast is out. Show places the inset on the side of the screen away from the cast point, fades it
 * in and plays float animation 4 once. The shared end delegate then switches the float to
 * animation 0. Hide fades the inset out, and the transition end delegate deactivates it once the
 * state is HIDE. EffectFadeOut and EffectFadeIn change only the inset's alpha and keep the
 * bEffectFadeOut flag, which Show reads. The component stays disabled, so FixedUpdate does not
 * run, except between Show and Hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIFloatCamera : MonoBehaviour
{
	public static GUIFloatCamera shared = null;
	
	/// <summary>
	/// SHOW or HIDE. Show and Hide set it, and the transition end delegate reads it to decide
	/// whether to deactivate the inset.
	/// </summary>
	private enFLOAT_CAMERA_STATE state;
	private AnimationPlay aniCamera = null;
	public AnimationPlay aniFloat;
	public AnimationPlay aniWater;
	
	/// <summary>
	/// Set by EffectFadeOut and cleared by EffectFadeIn. While it is set, Show leaves the inset at
	/// alpha 0 instead of fading it in.
	/// </summary>
	private bool bEffectFadeOut;
	
	void Awake()
	{
		shared = this;

		// Needs GUIStageCustum.shared and its panelController to exist already. GUIStageCustum
		// creates the panel before it adds this component, so the order there matters.
		aniCamera =  AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, "Data/09_FLOATS/UI_INGAME_CAMERA.ANI");
		aniCamera.gameObject.SetActive(false);
		aniCamera.SetPosition(100,200);
		
		// The Mask track is made a mask. The float and water animations are then created as
		// children of the BG track's sprite.
		aniCamera.GetAniTrackSpritePlay(aniCamera.GetAniTrackIndexForName("Mask")).SetMask();
		SpritePlay spBG = aniCamera.GetAniTrackSpritePlay(aniCamera.GetAniTrackIndexForName("BG"));
		
		aniFloat = AnimationPlay.CreateAnimationPlay(spBG, "Data/09_FLOATS/UI_INGAME_DEFAULT_FLOAT.ANI");
		aniFloat.playEndDelegate = PlayEndDelegate_Float;
		aniFloat.eventOccurDelegate = FloatEventOccurDelegate;
		
		aniWater = AnimationPlay.CreateAnimationPlay(spBG, "Data/09_FLOATS/UI_INGAME_CAMERA_WATER.ANI");
		aniWater.playEndDelegate = PlayEndDelegate_Float;
		
        // Disabled until Show, so FixedUpdate does not poll the angler state or apply the z-test
        // beforehand.
        enabled = false;
	}
	
	/// <summary>
	/// Handles custom animation events from the float. An event whose custumData1 is 1 asks
	/// StageVibrate to vibrate, passing custumData2 through. Nothing happens while the float's
	/// bSoundDisable flag is set.
	/// </summary>
	public void FloatEventOccurDelegate(PlayObjectBase obj, AnimationEventBase eventBase)
	{
		if (aniFloat.bSoundDisable == true)
			return;
		
		if (eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM)
		{
			AnimationEventCustum custumEvent = eventBase as AnimationEventCustum;
			
			if (custumEvent.custumData1 == 1)
			{
				StageVibrate.shared.Vibrate(custumEvent.custumData2);
				Debug.Log("vib event");
			}
		}
	}
	
	/// <summary>
	/// Serves both aniFloat and aniWater, so it checks which object finished. The water simply
	/// hides. For the float, the entry animation 4 started by Show hands over to animation 0 with
	/// the end flag cleared. Animations 2 and 3 hide the float. Any other index is left as it is.
	/// </summary>
	public void PlayEndDelegate_Float(PlayObjectBase obj)
	{
		if (obj == aniWater)
		{
			aniWater.gameObject.SetActive(false);
		}
		else
		{
			if (aniFloat.CurrAniIdx == 4)
			{
				aniFloat.SetAnimation(0);
				aniFloat.UpdateAnimationRecursively();
				aniFloat.bEndAnimation = false;
				aniFloat.SetMaxLoopCnt(0);
			}
			else if (aniFloat.CurrAniIdx == 3 || aniFloat.CurrAniIdx == 2)
			{
				aniFloat.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Called when the fade started by Show or Hide completes. Only a completed fade-out
	/// deactivates the inset. If Show runs again before the fade-out finishes, the state is SHOW
	/// and the inset stays active.
	/// </summary>
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		if (state == enFLOAT_CAMERA_STATE.SHOW)
		{
		}
		else if (state == enFLOAT_CAMERA_STATE.HIDE)
		{
			aniCamera.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Picks the inset's side from the cast point's fraction across the map rectangle. For example,
	/// with left 0 and width 1000, a cast at x 300 gives 0.3, and the inset goes to (760, 250). A
	/// cast at x 700 gives 0.7 and places it at (200, 250).
	/// </summary>
	private void SetPosition()
	{
		SERect rc = BF2Stage.shared.GetCurrentMap().stageTransform.rcTo;
		float ratioPos = (WellMadeFishingGut.shared.vCastingPoint.x - rc.left) / rc.width;
		
		float xPos = 200;
		float yPos = 250;
		
		if (ratioPos < 0.5f)
		{
			aniCamera.SetPosition(960-xPos,yPos);
		}
		else
		{
			aniCamera.SetPosition(xPos,yPos);
		}
		
		aniCamera.UpdateAnimationRecursively();
	}
	
	public void Show()
	{
		if (state == enFLOAT_CAMERA_STATE.SHOW)
			return;
		
		SpritePlay spBG = aniCamera.GetAniTrackSpritePlay(aniCamera.GetAniTrackIndexForName("BG"));

		// Rebuilds the float under the BG track whenever FishingFloatAni now holds different
		// animation data. The new instance gets only the play-end delegate.
		if (aniFloat.GetAnimationData() != FishingFloatAni.shared.GetAnimationData())
		{
			aniFloat.Destroy();
			aniFloat = null;
			
			aniFloat = AnimationPlay.CreateAnimationPlay(spBG, FishingFloatAni.shared.GetAnimationData());
			aniFloat.playEndDelegate = PlayEndDelegate_Float;
		}
		
		state = enFLOAT_CAMERA_STATE.SHOW;
		aniCamera.gameObject.SetActive(true);
		aniWater.gameObject.SetActive(false);
		
		// Starts fully transparent. The colour transition below then raises alpha to 1, unless an
		// effect fade-out is active.
		aniCamera.localColor = new Color(1,1,1,0);
		SetPosition();

		if (bEffectFadeOut == false)
		{
			PlayObjectTransitionColor.CreateTransition(aniCamera, new Color(1,1,1,1), 1, -1000, PlayObjectTransitionEndDelegate);
		}
		
		aniFloat.gameObject.SetActive(true);
		// Animation 4 is played once. When it ends, PlayEndDelegate_Float moves the float on to
		// animation 0.
		aniFloat.SetAnimation(4);
		aniFloat.bEndAnimation = false;
		aniFloat.SetMaxLoopCnt(1);

		enabled = true;
	}
	
	public void Hide()
	{
		// Drops any fade still running on the inset, so the new fade-out is the only one driving
		// its colour.
		PlayObjectTransitionManager.shared.Remove(aniCamera);
		
		state = enFLOAT_CAMERA_STATE.HIDE;
		PlayObjectTransitionColor.CreateTransition(aniCamera, new Color(1,1,1,0), 1, 1000, PlayObjectTransitionEndDelegate);

		// Hide has no state guard, so it can run while already hidden. It starts a new fade each
		// time.
		enabled = false;
	}
	
	/// <summary>
	/// Runs only once per fade-out: a second call is ignored until EffectFadeIn clears the flag.
	/// The inset is animated only while it is shown. The null end delegate keeps it active at alpha
	/// 0.
	/// </summary>
	public void EffectFadeOut() // float illust and water effect
	{
		if (bEffectFadeOut == true)
			return;
		
		bEffectFadeOut = true;
		
		if (enabled == true)
		{
			if (state == enFLOAT_CAMERA_STATE.SHOW)
			{
				PlayObjectTransitionManager.shared.Remove(aniCamera);
				PlayObjectTransitionColor.CreateTransition(aniCamera, new Color(1,1,1,0), 0.5f, 1000, null);
			}
			else if (state == enFLOAT_CAMERA_STATE.HIDE)
			{
			}
		}
	}
	
	/// <summary>
	/// Mirrors EffectFadeOut. It clears the flag and, if the inset is shown, fades alpha back to 1
	/// over half the time Show uses.
	/// </summary>
	public void EffectFadeIn()
	{
		if (bEffectFadeOut == false)
			return;
		
		bEffectFadeOut = false;
		
		if (enabled == true)
		{
			if (state == enFLOAT_CAMERA_STATE.SHOW)
			{
				PlayObjectTransitionManager.shared.Remove(aniCamera);
				PlayObjectTransitionColor.CreateTransition(aniCamera, new Color(1,1,1,1), 0.5f, 1000, null);
			}
			else if (state == enFLOAT_CAMERA_STATE.HIDE)
			{
			}
		}
	}
	
    void FixedUpdate()
    {
		// Applied every fixed tick while the component is enabled.
		aniFloat.SetZTest(); // float illust ztest
		
		if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING)
		{
			// Once the angler reaches FISHING, Hide disables this component, so this check stops
			// running.
			GUIFloatCamera.shared.Hide();
		}
    }
	
	void OnDestroy()
	{
		shared = null;
	}
}
