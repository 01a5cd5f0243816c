/*
 * Drives the on-screen reel buttons used while fishing. In simulation mode there are two animated
 * buttons, aniUP and aniDOWN; in arcade mode there is only aniDOWN. A touch on a button sets the
 * angler's fishing action to FORWARD or BACK, and releasing sets it to NONE. bTouchUP and
 * bTouchDOWN are never true at the same time. Show plays the intro animation (index 0); when it
 * ends, PlayEndDelegate loops the press animation (index 2) and registers the touch handlers on
 * the ROD_CONTROL input layer. Hide plays the outro (index 1) and unregisters input, and the end
 * of the outro deactivates the buttons.
 */
using UnityEngine;

public class GUIFishingRodControl : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static GUIFishingRodControl shared = null;

	//=========================================================================
	// [변수 - 멤버]
	//=========================================================================
	// 미끼 감기
	protected internal AnimationPlay aniUP = null;
	/// <summary>
	/// True while the reel-in direction is held. TouchUP sets it and TouchUPEnd clears it.
	/// </summary>
	private bool bTouchUP = false;

    // 미끼 풀기
    protected internal AnimationPlay aniDOWN = null;
    private bool bTouchDOWN = false;

    /// <summary>
    /// Time accumulated by FixedUpdate while no button is touched. A touch resets it to 0, and Show
    /// sets it to 9999.
    /// </summary>
    float fIdleTime = 0.0f;
	/// <summary>
	/// True from a touch that hits a button until TouchEnd. FixedUpdate uses it to choose between
	/// fading the buttons in and fading them out.
	/// </summary>
	bool bMouseTouch = false;

	//=========================================================================
	// [함수 - Unity]
	//=========================================================================

	// Awake는 최초 프로레임에서 Update가 호출되기 전에 호출된다
	void Awake()
	{
		// Awake reads StageManager.shared and GUIStageCustum.shared, so both must already exist
		// when this component wakes.
		shared = this;

		// 각각 버튼이미지 생성
		// simul모드
		if (StageManager.shared.playMode ==
			enSTAGE_PLAY_MODE.SIMULATION)
		{
			// 감기 버튼
			// up버튼 이미지
			aniUP = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController,
				BF2FilePath.BUTTON + "UI_SIMUL_ACTION_DOWN.ANI", 0);
			// The buttons stay hidden until Show activates them.
			aniUP.gameObject.SetActive(false);
            // Both buttons share the same delegates. The handlers tell the buttons apart by
            // comparing obj and by checking whether aniUP is null.
            aniUP.playEndDelegate = PlayEndDelegate;
			aniUP.eventOccurDelegate = EventOccurDelegate;

            // 풀기버튼
            // down버튼 이미지
            aniDOWN = AnimationPlay.CreateAnimationPlay(
					GUIStageCustum.shared.panelController,
					BF2FilePath.BUTTON + "UI_SIMUL_ACTION_UP.ANI", 0);
            aniDOWN.gameObject.SetActive(false);
            aniDOWN.playEndDelegate = PlayEndDelegate;
            aniDOWN.eventOccurDelegate = EventOccurDelegate;
          
        }
        // arcade모드
        else
        {
            // 풀기버튼
            // down버튼 이미지
            aniDOWN = AnimationPlay.CreateAnimationPlay(
                    GUIStageCustum.shared.panelController,
                        BF2FilePath.BUTTON + "UI_ARCADE_ACTION_BUTTON.ANI", 0);
            // In arcade mode aniUP stays null. The rest of the class treats aniUP != null as the
            // test for simulation mode.
            aniDOWN.gameObject.SetActive(false);
            aniDOWN.playEndDelegate = PlayEndDelegate;
            aniDOWN.eventOccurDelegate = EventOccurDelegate;

         
        }
	}

	void EventOccurDelegate(PlayObjectBase obj, AnimationEventBase eventBase)
	{
		// Only custom animation events whose custumData1 is 1 are handled. At that marker, the
		// button's animation gets bEndAnimation only while that button is held.
		if (eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM &&
			(eventBase as AnimationEventCustum).custumData1 == 1)
		{
			// simul모드
			if (aniUP != null)
			{
				if (obj == aniUP && bTouchUP == true)
				{
					aniUP.bEndAnimation = true;
				}
				else if (obj == aniDOWN && bTouchDOWN == true)
				{
					aniDOWN.bEndAnimation = true;
				}
			}
            // arcade 모드
			else if (obj == aniDOWN)
			{
				// In arcade mode the single button reacts to either flag, because TouchUP and
				// TouchDOWN both drive aniDOWN there.
				if (bTouchDOWN == true || bTouchUP == true)
				{
					aniDOWN.bEndAnimation = true;
				}
			}
		}
    }

    //=========================================================================
    // [함수 - Unity]
    //=========================================================================

    // FixedUpdate는 매 프레임마다 호출된다
    void FixedUpdate () 
	{
		// 특정 모드에서는 옳지 않음
		if (StageManager.shared.bTutorialMode == false &&
			GUIStageLightTutorial.shared == null &&
			GUIStageShakingTutorial.shared == null)
		{
			// 기본 알파값
			Color color = aniDOWN.GetColor();

			// While touched, alpha rises by deltaTime each step up to 1; for example, going from
			// 0.5 to 1 takes 0.5 s of accumulated deltaTime.
			if (bMouseTouch == true)
			{
				color.a += Time.deltaTime;
				if (color.a > 1.0)
				{
					color.a = 1.0f;
				}
			}
			else
			{
				fIdleTime += Time.deltaTime;

				// When untouched, alpha falls by deltaTime each step but never below 0.5, so the
				// buttons stay half visible.
				if (fIdleTime >= 0.0f)
				{
					color.a -= Time.deltaTime;
					if(color.a < 0.5)
					{
						color.a = 0.5f;
						
					}
				}
				else
				{
					color.a += Time.deltaTime;
					if (color.a > 1.0)
					{
						color.a = 1.0f;
					}
				}
			}

            // Both buttons receive aniDOWN's alpha, so they always fade together.
            if (aniUP != null)
            {
                aniUP.SetColor(color);
            }
            aniDOWN.SetColor(color);

		}
	}

    //=========================================================================
    // [함수 - 멤버]
    //=========================================================================

    void TouchUP()
	{
        // TouchMove calls this every move event while the finger stays on the button, so repeated
        // calls return here instead of restarting the animation.
        if(bTouchUP == true)
        {
            return;
        }

        // The opposite direction is ended first, which keeps the two flags from ever being true
        // together.
        if (bTouchDOWN == true)
        {
            TouchDOWNEnd();
        }

        // simul 모드
        if (aniUP != null)
        {
            aniUP.SetAnimation(2);
            aniUP.bEndAnimation = false;
            aniUP.SetMaxLoopCnt(1);
        }
        // arcade 모드
        else
        {
            aniDOWN.SetAnimation(2);
            aniDOWN.bEndAnimation = false;
            aniDOWN.SetMaxLoopCnt(1);
        }

        bTouchUP = true;

		// 회수
		AnglerActionFishing fishing = ProAngler.shared.actions[
			(int)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;

		// Expects the FISHING slot of ProAngler.shared.actions to hold an AnglerActionFishing.
		// FORWARD means reeling in.
		fishing.SetFishingForward(enANGLER_FISHING_FORWARD.FORWARD);
	}

	/// <summary>
	/// Has no guard of its own, so callers check bTouchUP before calling it.
	/// </summary>
	void TouchUPEnd()
	{
		// simul 모드
        if (aniUP != null)
        {
            aniUP.bEndAnimation = false;
        }
        // arcade 모드
        else
        {
            aniDOWN.bEndAnimation = false;
        }
        
		bTouchUP = false;

		// 회수
		AnglerActionFishing fishing = ProAngler.shared.actions[
			(int)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;
		// Returns the fishing action's forward state to NONE.
		fishing.SetFishingForward(enANGLER_FISHING_FORWARD.NONE);
	}

    /// <summary>
    /// Mirrors TouchUP, but always uses aniDOWN because that button exists in both modes.
    /// </summary>
    void TouchDOWN()
    {
        if (bTouchDOWN == true)
        {
            return;
        }

        if (bTouchUP == true)
        {
            TouchUPEnd();
        }

        aniDOWN.SetAnimation(2);
        aniDOWN.bEndAnimation = false;
        aniDOWN.SetMaxLoopCnt(1);

        bTouchDOWN = true;

        // 풀림
        AnglerActionFishing fishing = ProAngler.shared.actions[
            (int)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;

        // BACK means letting line out.
        fishing.SetFishingForward(enANGLER_FISHING_FORWARD.BACK);
    }

    /// <summary>
    /// Like TouchUPEnd, this has no guard and callers check bTouchDOWN first.
    /// </summary>
    void TouchDOWNEnd()
    {
        aniDOWN.bEndAnimation = false;
        bTouchDOWN = false;

        // 풀림
        AnglerActionFishing fishing = ProAngler.shared.actions[
            (int)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;
        fishing.SetFishingForward(enANGLER_FISHING_FORWARD.NONE);
    }

    /// <summary>
    /// Returns true to claim the touch and false when it hits nothing. It works from the touch's
    /// screen-rate position, not from vLTPos.
    /// </summary>
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// simul 모드
		if (StageManager.shared.playMode ==
			enSTAGE_PLAY_MODE.SIMULATION)
		{
			// 미끼 감기
			if (aniUP.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
			{
				TouchUP();

                bMouseTouch = true;
                fIdleTime = 0.0f;

                return true;
			}
			// 미끼 풀기
            else if (aniDOWN.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
            {
                TouchDOWN();

                bMouseTouch = true;
                fIdleTime = 0.0f;

                return true;
            }

            // Returns false when a simulation touch hits neither button.
            return false;
		}
        // arcade모드
		else
		{
			// In arcade mode, any touch with x below the screen centre counts. The fish decides
			// the direction, not the touch: if it is swimming with shake-moving time left,
			// shakeMovingDir is used, otherwise fishShake. For example, SWIM with
			// fShakingMovingRemainTime 0.3 and shakeMovingDir UP leads to TouchUP and FORWARD.
			if (touch.GetLTScreenPositionRate().x < BF2Screen.center.x)
			{
                SmartFishActionSwim swim = SmartFish.shared.actions[
                    (int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim;

                if (SmartFish.shared.state == enSMART_FISH_ACTION_STATE.SWIM &&
                    swim.fShakingMovingRemainTime > 0.0f)
                {
                    if (swim.shakeMovingDir == enSMART_FISH_SHAKE.UP)
                    {
                        TouchUP();
                    }
                    else
                    {
                        TouchDOWN();
                    }
                }
                else
                {
                    if (SmartFish.shared.fishShake == enSMART_FISH_SHAKE.UP)
                    {
                        TouchUP();
                    }
                    else
                    {
                        TouchDOWN();
                    }
                }

                bMouseTouch = true;
                fIdleTime = 0.0f;

                return true;
			}
		}
		
		// Arcade touches on the right half fall through to here.
		return false;
	}

	/// <summary>
	/// Only simulation mode reacts to moves. Sliding from one button to the other switches
	/// direction, because each Touch method ends the opposite one. Leaving both buttons keeps the
	/// last state until TouchEnd.
	/// </summary>
	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if (StageManager.shared.playMode ==
			enSTAGE_PLAY_MODE.SIMULATION)
		{
			if (aniUP.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
			{
				TouchUP();
				bMouseTouch = true;
			}
            else if (aniDOWN.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
            {
                TouchDOWN();
                bMouseTouch = true;
            }
        }
    }

	/// <summary>
	/// Ends whichever direction is active, so the fishing forward state returns to NONE when the
	/// finger lifts.
	/// </summary>
	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{		
		if(bTouchUP == true)
		{
			TouchUPEnd();
		}

        if (bTouchDOWN == true)
        {
            TouchDOWNEnd();
        }

        bMouseTouch = false;
    }

	// 플레이가 끝난 직후 호출되는 delegate
	public void PlayEndDelegate(PlayObjectBase obj)
	{
        // CurrAniIdx 0 is the intro played by Show, and 1 is the outro played by Hide.
        if (aniUP != null)
		{
			if (aniUP.CurrAniIdx == 0)
			{
				// 다시 반복 플레이
				aniUP.SetAnimation(2);
				aniUP.bEndAnimation = true;
				aniUP.SetMaxLoopCnt(1);

                // 다시 반복 플레이
                aniDOWN.SetAnimation(2);
                aniDOWN.bEndAnimation = true;
                aniDOWN.SetMaxLoopCnt(1);

                // Input is registered only after the intro ends, so the buttons cannot be pressed
                // while they are appearing.
                InputControl.shared.ADD_DelegateMethod(
					new DelegateMethod_TouchBegin(TouchBegin),
					new DelegateMethod_TouchMove(TouchMove),
					new DelegateMethod_TouchEnd(TouchEnd),
					(int)enINPUT_LAYER.ROD_CONTROL);
			}
			else if (aniUP.CurrAniIdx == 1)
			{
				// After the outro, both buttons are deactivated.
				aniUP.gameObject.SetActive(false);
                aniDOWN.gameObject.SetActive(false);
            }
		}
        else
        {
            // Arcade mode follows the same intro/outro sequence, using aniDOWN alone.
            if (aniDOWN.CurrAniIdx == 0)
            {
                // arcade에서는 aniDOWN 버튼만 반복하면 됨
                aniDOWN.SetAnimation(2);
                aniDOWN.bEndAnimation = true;
                aniDOWN.SetMaxLoopCnt(1);

                InputControl.shared.ADD_DelegateMethod(
                    new DelegateMethod_TouchBegin(TouchBegin),
                    new DelegateMethod_TouchMove(TouchMove),
                    new DelegateMethod_TouchEnd(TouchEnd),
                    (int)enINPUT_LAYER.ROD_CONTROL);
            }
            else if (aniDOWN.CurrAniIdx == 1)
            {
                aniDOWN.gameObject.SetActive(false);
            }
        }
	}

	/// <summary>
	/// With fIdleTime at 9999, FixedUpdate starts fading the buttons toward 0.5 alpha. Show does
	/// not register input; PlayEndDelegate does that once the intro ends.
	/// </summary>
	public void Show()
	{	
		fIdleTime = 9999.0f;
        // simul 모드
		if (aniUP != null)
		{
			aniUP.SetAnimation(0);
			aniUP.bEndAnimation = false;
			aniUP.gameObject.SetActive(true);
			aniUP.SetMaxLoopCnt(1);
        }
        // 미끼 풀기 조작버튼
        aniDOWN.SetAnimation(0);
        aniDOWN.bEndAnimation = false;
        aniDOWN.gameObject.SetActive(true);
        aniDOWN.SetMaxLoopCnt(1);

    }

    /// <summary>
    /// Input is unregistered at once, while the outro plays; the buttons are deactivated when the
    /// outro ends.
    /// </summary>
    public void Hide()
	{
        // simul 모드
        if (aniUP != null)
        {
            aniUP.SetAnimation(1);
            aniUP.bEndAnimation = false;
            aniUP.SetMaxLoopCnt(1);
        }
        // 미끼 풀기 조작 버튼
        aniDOWN.SetAnimation(1);
        aniDOWN.bEndAnimation = false;
        aniDOWN.SetMaxLoopCnt(1);

        InputControl.shared.DEL_DelegateMethod(
			(int)enINPUT_LAYER.ROD_CONTROL);
	}

	// 소멸되면서 호출
	void OnDestroy()
	{
		// Also drops the ROD_CONTROL input registration, so InputControl keeps no handlers
		// pointing at the destroyed component.
		shared = null;
		
		InputControl.shared.DEL_DelegateMethod(
			(int)enINPUT_LAYER.ROD_CONTROL);
	}
}
