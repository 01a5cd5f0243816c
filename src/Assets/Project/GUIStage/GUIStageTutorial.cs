/*
 * Two Unity components drive on-screen tutorial hints during a fishing stage. Each stores itself
 * in a static `shared` field in Awake and clears it in OnDestroy. Each builds its hint animations
 * from one tutorial animation file and attaches blink effects to the up and down buttons of
 * GUIFishingRodControl, so that control's `shared` instance must exist before Awake for the blinks
 * to be created. GUIStageLightTutorial shows hooking text, fish-movement hints and reeling finger
 * hints. GUIStageShakingTutorial only blinks the button to press and places a finger animation
 * over it. Both forward every FixedUpdate tick to their blink objects.
 */
using UnityEngine;

public class GUIStageLightTutorial : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened instance and is set back to null in OnDestroy.
    /// </summary>
    public static GUIStageLightTutorial shared;

    protected internal AnimationPlay aniTutorial;
    protected internal PlayObjectBlink blinkTouchUp;
    protected internal PlayObjectBlink blinkTouchDown;

    protected internal AnimationPlay aniFinger;
    protected internal AnimationPlay aniReelFinger;

    protected internal SETextMesh_Play textHookingExplain;

    /// <summary>
    /// Last arguments given to ShowTutorial_FishMove, so a repeated call with the same values
    /// returns early while aniTutorial is visible.
    /// </summary>
    enSMART_FISH_DIRECTION prevFishDirection;
    enSMART_FISH_SHAKE prevFishShake;

    #region MONO

    void Awake()
    {
        shared = this;

        // Index 0 is the hooking animation used by ShowTutorial_Hooking, and ShowTutorial_FishMove
        // later switches this object to indexes 1 to 8.
        aniTutorial = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 0);
        aniTutorial.SetPosition(BF2Screen.center.x, 250);
        aniTutorial.gameObject.SetActive(false);

        // The explanation text is created against aniTutorial, and it is shown and hidden together
        // with it in ShowTutorial_Hooking and OffTutorial.
        textHookingExplain = SETextMesh_Play.CreateTextMeshPlay(aniTutorial, 406020050);
        textHookingExplain.SetCenterAlignment();
        textHookingExplain.linkTrackIndex = -1;
        textHookingExplain.SetPosition(0, 330);
        textHookingExplain.gameObject.SetActive(false);

        // A blink stays null when the rod control or its button is missing, and the null checks in
        // FixedUpdate and OffTutorial then skip it.
        if (GUIFishingRodControl.shared != null && GUIFishingRodControl.shared.aniUP != null)
        {
            blinkTouchUp = new PlayObjectBlink(GUIFishingRodControl.shared.aniUP, 0.5f, new Color(0.5f, 0.5f, 0.5f, 1));
        }

        if (GUIFishingRodControl.shared != null && GUIFishingRodControl.shared.aniDOWN != null)
        {
            blinkTouchDown = new PlayObjectBlink(GUIFishingRodControl.shared.aniDOWN, 0.5f, new Color(0.5f, 0.5f, 0.5f, 1));
        }

		// Index 22 is the finger animation that ShowTutorial_FishMove moves onto the button to
		// press.
		aniFinger = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 22);
		aniFinger.SetPosition(0.0f, 0.0f);
		aniFinger.gameObject.SetActive(false);
        aniFinger.UpdateAnimationRecursively();


        // One object serves three reeling hints: index 18 for arcade, 15 for simulation and 19 for
        // reel-out, all at the fixed position (837, 517).
        aniReelFinger = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 18);
        aniReelFinger.SetPosition(837, 517);
        aniReelFinger.gameObject.SetActive(false);
        aniReelFinger.UpdateAnimationRecursively();
    }

    void FixedUpdate()
    {
        if (blinkTouchUp != null)
        {
            blinkTouchUp.FixedUpdate();
        }

        if (blinkTouchDown != null)
        {
            blinkTouchDown.FixedUpdate();
        }
    }

    /// <summary>
    /// Hides the finger only when it is showing the arcade hint (18), so a simulation or reel-out
    /// hint that is on screen stays visible.
    /// </summary>
    public void OffTutorial_ReelingArcade()
    {
        if (aniReelFinger.CurrAniIdx == 18)
        {
            aniReelFinger.gameObject.SetActive(false);
        }
    }

    public void OffTutorial_ReelingSimulation()
    {
        if (aniReelFinger.CurrAniIdx == 15)
        {
            aniReelFinger.gameObject.SetActive(false);
        }
    }

    public void OffTutorial_ReelingFinger()
    {
        aniReelFinger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns early if the reel-out hint is already visible so it is not restarted; otherwise it
    /// plays index 19 from frame zero with a loop count of 1 and SetPlayEnd_InActivate.
    /// </summary>
    public void ShowTutorial_ReelingOut()
    {
        if (aniReelFinger.gameObject.activeSelf)
        {
            if (aniReelFinger.CurrAniIdx == 19)
            {
                return;
            }
        }

        aniReelFinger.SetAnimation(19);

        aniReelFinger.SetFrameZero();
        aniReelFinger.bEndAnimation = false;
        aniReelFinger.SetPlayEnd_InActivate();

        aniReelFinger.SetMaxLoopCnt(1);

        aniReelFinger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike reel-out, this clears playEndDelegate and uses a loop count of 0, so no handler left
    /// by an earlier play of this shared object fires.
    /// </summary>
    public void ShowTutorial_ReelingSimulation()
    {
        if (aniReelFinger.gameObject.activeSelf)
        {
            if (aniReelFinger.CurrAniIdx == 15)
            {
                return;
            }
        }

        aniReelFinger.SetAnimation(15);

        aniReelFinger.SetFrameZero();
        aniReelFinger.bEndAnimation = false;
        aniReelFinger.playEndDelegate = null;

        aniReelFinger.SetMaxLoopCnt(0);

        aniReelFinger.gameObject.SetActive(true);
    }


    public void ShowTutorial_ReelingArcade()
    {
        if (aniReelFinger.gameObject.activeSelf)
        {
            if (aniReelFinger.CurrAniIdx == 18)
            {
                return;
            }
        }

        aniReelFinger.SetAnimation(18);

        aniReelFinger.SetFrameZero();
        aniReelFinger.bEndAnimation = false;
        aniReelFinger.playEndDelegate = null;

        aniReelFinger.SetMaxLoopCnt(0);

        aniReelFinger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the hooking and fish-move hints; aniReelFinger is left alone and has its own Off
    /// methods.
    /// </summary>
    public void OffTutorial()
    {
        textHookingExplain.gameObject.SetActive(false);
        aniTutorial.gameObject.SetActive(false);
        
        if (blinkTouchUp != null)
        {
            blinkTouchUp.End();
        }

        if (blinkTouchDown != null)
        {
            blinkTouchDown.End();
        }

        aniFinger.gameObject.SetActive(false);
    }



    /// <summary>
    /// Uses a loop count of 0, while the fish-move hints on the same object use 1.
    /// </summary>
    public void ShowTutorial_Hooking()
    {
        textHookingExplain.gameObject.SetActive(true);
        aniTutorial.gameObject.SetActive(true);

        aniTutorial.SetAnimation(0);
        aniTutorial.bEndAnimation = false;
        aniTutorial.SetMaxLoopCnt(0);
    }

    public void ShowTutorial_FishMove(enSMART_FISH_DIRECTION fishDirection, enSMART_FISH_SHAKE fishShake)
    {
        // Skips everything when the same direction and shake are requested again while the hint is
        // visible, so its animation is not restarted.
        if (aniTutorial.gameObject.activeSelf)
        {
            if (prevFishDirection == fishDirection && prevFishShake == fishShake)
            {
                return;
            }
        }

        // Previous blinks and finger are cleared before the new case is chosen, so at most one
        // button blinks afterwards.
        if (blinkTouchUp != null)
        {
            blinkTouchUp.End();
        }

        if (blinkTouchDown != null)
        {
            blinkTouchDown.End();
        }
		
		if (aniFinger.gameObject.activeSelf)
		{
			aniFinger.gameObject.SetActive(false);
		}

        prevFishDirection = fishDirection;
        prevFishShake = fishShake;

		// A NONE direction hides all hints; because aniTutorial is then inactive, the next call is
		// never skipped by the check above.
		if (fishDirection == enSMART_FISH_DIRECTION.NONE)
		{
            OffTutorial();
			return;
		}
		
		int iIndex = -1;
		
        // Index table: with no shake, RIGHT gives 1 and LEFT gives 2. Example: simulation mode,
        // LEFT and DOWN gives 8, blinks the down button and puts the finger on its centre.
        if (fishShake == enSMART_FISH_SHAKE.NONE)
        {
            if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
            {
                iIndex = 1;
            }
            else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
            {
                iIndex = 2;
            }
        }
        else
        {
			// In arcade mode the down button is used whatever the shake is, with index 3 for RIGHT
			// and 4 for LEFT.
			if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
			{
				if (blinkTouchDown != null)
				{
					blinkTouchDown.Start();
                    if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                    {
                        iIndex = 3;
                    }
                    else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                    {
                        iIndex = 4;
                    }

                    SERect rect;
                    GUIFishingRodControl.shared.aniDOWN.GetBoundaryRect(out rect);


					aniFinger.SetWorldPosition(rect.center);
				}
			}
			else
			{
                if (fishShake == enSMART_FISH_SHAKE.UP)
                {
                    blinkTouchUp.Start();
                    if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                    {
                        iIndex = 5;
                    }
                    else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                    {
                        iIndex = 7;
                    }

	                SERect rect;
    	            GUIFishingRodControl.shared.aniUP.GetBoundaryRect(out rect);
        	        aniFinger.SetWorldPosition(rect.center);
                }
                else if (fishShake == enSMART_FISH_SHAKE.DOWN)
                {
                    blinkTouchDown.Start();
                    if (fishDirection == enSMART_FISH_DIRECTION.RIGHT)
                    {
                        iIndex = 6;
                    }
                    else if (fishDirection == enSMART_FISH_DIRECTION.LEFT)
                    {
                        iIndex = 8;
                    }

                    SERect rect;
                    GUIFishingRodControl.shared.aniDOWN.GetBoundaryRect(out rect);
                    aniFinger.SetWorldPosition(rect.center);
                }
			}

            // The finger animation is restarted on index 22 for any shake value, even when no
            // branch above placed it.
            aniFinger.SetAnimation(22);
            aniFinger.bEndAnimation = false;
            aniFinger.SetPlayEnd_InActivate();

            aniFinger.SetMaxLoopCnt(1);

            aniFinger.gameObject.SetActive(true);
        }

		// iIndex is still -1 when the direction is neither RIGHT nor LEFT, or in arcade mode when
		// blinkTouchDown is null; in that case only the hint animation is hidden.
		if (iIndex == -1)
		{
            aniTutorial.gameObject.SetActive(false);
			return;
		}

        // Skips the restart if the chosen hint is already playing.
        if (aniTutorial.gameObject.activeSelf)
        {
            if (aniTutorial.CurrAniIdx == iIndex)
            {
                return;
            }
        }

        aniTutorial.SetAnimation(iIndex);
        aniTutorial.bEndAnimation = false;
        aniTutorial.SetMaxLoopCnt(1);

        aniTutorial.gameObject.SetActive(true);
	}

    void OnDestroy()
    {
        shared = null;
    }
    #endregion
}



/// <summary>
/// Reduced form of the light tutorial that has no hint text or direction animations.
/// </summary>
public class GUIStageShakingTutorial : MonoBehaviour
{
	public static GUIStageShakingTutorial shared;
	
	protected internal PlayObjectBlink blinkTouchUp;
	protected internal PlayObjectBlink blinkTouchDown;
	
	protected internal AnimationPlay aniFinger;
	
	#region MONO
	
		void Awake()
		{
			shared = this;
			if (GUIFishingRodControl.shared != null && GUIFishingRodControl.shared.aniUP != null)
			{
				blinkTouchUp = new PlayObjectBlink(GUIFishingRodControl.shared.aniUP, 0.5f, new Color(0.5f, 0.5f, 0.5f, 1));
			}

			if (GUIFishingRodControl.shared != null && GUIFishingRodControl.shared.aniDOWN != null)
			{
				blinkTouchDown = new PlayObjectBlink(GUIFishingRodControl.shared.aniDOWN, 0.5f, new Color(0.5f, 0.5f, 0.5f, 1));
			}
			
			// Index 20 is used for the finger here, and unlike the light tutorial no
			// UpdateAnimationRecursively call follows.
			aniFinger = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 20);
			aniFinger.SetPosition(0.0f, 0.0f);
			aniFinger.gameObject.SetActive(false);
		}
	
	void FixedUpdate()
	{
		if (blinkTouchUp != null)
		{
			blinkTouchUp.FixedUpdate();
		}
		
		if (blinkTouchDown != null)
		{
			blinkTouchDown.FixedUpdate();
		}
	}
	
	public void OffTutorial()
	{
		if (blinkTouchUp != null)
		{
			blinkTouchUp.End();
		}
		
		if (blinkTouchDown != null)
		{
			blinkTouchDown.End();
		}
		
		aniFinger.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// fishDirection is not read here. Both blinks are always ended first, and the finger is then
	/// shown even when no branch placed it, in which case it keeps its previous position.
	/// </summary>
	public void ShowTutorial(enSMART_FISH_DIRECTION fishDirection, enSMART_FISH_SHAKE fishShake)
	{
		if (blinkTouchUp != null)
		{
			blinkTouchUp.End();
		}
		if (blinkTouchDown != null)
		{
			blinkTouchDown.End();
		}
		
		// In arcade mode the down button is used whatever the shake is.
		if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
		{
			if (blinkTouchDown != null)
			{
				blinkTouchDown.Start();
                SERect rect;
                GUIFishingRodControl.shared.aniDOWN.GetBoundaryRect(out rect);
				aniFinger.SetWorldPosition(rect.center);
			}
		}
		else
		{
			if (fishShake == enSMART_FISH_SHAKE.UP)
			{
				blinkTouchUp.Start();
                SERect rect;
                GUIFishingRodControl.shared.aniUP.GetBoundaryRect(out rect);
				aniFinger.SetWorldPosition(rect.center);
			}
			else if (fishShake == enSMART_FISH_SHAKE.DOWN)
			{
				blinkTouchDown.Start();
                SERect rect;
                GUIFishingRodControl.shared.aniDOWN.GetBoundaryRect(out rect);
                aniFinger.SetWorldPosition(rect.center);
			}
		}
		
		// The finger restarts from frame zero on each call and plays with a loop count of 1.
		aniFinger.SetFrameZero();
		aniFinger.bEndAnimation = false;
		
		aniFinger.SetMaxLoopCnt(1);
		
		aniFinger.gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		shared = null;
	}
	
	#endregion
}
