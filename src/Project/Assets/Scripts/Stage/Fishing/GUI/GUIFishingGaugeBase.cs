/*
 * Draws one horizontal fishing gauge and runs the layout animations, shared through static fields,
 * that bring the gauges on and off screen. A subclass sets its name and type, then calls Awake,
 * which builds a panel with a fill sprite, a cap sprite and an icon and attaches it to the
 * matching track of the shared layout. SetGauge sets a target fraction that FixedUpdate moves
 * toward, calling UpdateGauge to clip the sprites. The static Show and Hide play the layout's
 * enter or exit animation, and its end callback disables the gauges. Blinking is a chain of fade
 * transitions started from each other's end callbacks.
 */
using UnityEngine;

public class GUIFishingGaugeBase : MonoBehaviour
{
    /// <summary>
    /// One layout animation is shared by every gauge. The first gauge to wake creates it, and
    /// OnDestroy clears it when aniLayoutRefCount falls back to zero. Show plays index 0 and Hide
    /// plays index 1.
    /// </summary>
    public static AnimationPlay aniLayout = null;
    /// <summary>
    /// A separate layout for the tension and depth displays, created lazily by Show_Tension.
    /// </summary>
    public static AnimationPlay aniLayout_Tension;
    public static int aniLayoutRefCount = 0;

    protected PlayObjectPanel panel;

    protected internal SpritePlay sprGauge;
    protected internal SpritePlay sprGaugeCap;
    protected AnimationPlay aniIcon;

    protected string strGaugeName;
    protected enFISHING_GAUGE_TYPE gaugeType;

    /// <summary>
    /// fGauge is the fraction currently drawn and fToGauge is the target, both as fractions of the
    /// middle width. FixedUpdate moves the first toward the second.
    /// </summary>
    private float fGauge;
    private float fToGauge;

    /// <summary>
    /// blinkCount counts finished fade-out/in cycles. A blinkMax of 0 means blink until
    /// SetBlinkStop. fBlinkTime is the length of each single fade.
    /// </summary>
    private int blinkCount;
    private int blinkMax;
    private float fBlinkTime;
    
    /// <summary>
    /// 現在のゲージからはみ出る部分を描画させないため rcMiddle.right のX座標で ClipRectを いじって描画している
    /// </summary>
    private SERect rcMiddle;

    /// <summary>
    /// While bScaleEffectOn is set, UP or DOWN marks a running scale transition, and FixedUpdate
    /// holds the fill still until it ends.
    /// </summary>
    protected internal bool bScaleEffectOn = false;
    private bool bScaleEffectUP = false;
    private bool bScaleEffectDOWN = false;

    /// <summary>
    /// fGaugeUpTime counts seconds since the last SetGauge and delays the progress sound.
    /// soundProgressIndex is -1 when no sound handle is held.
    /// </summary>
    private bool bProgressSound = false; 
    private float fGaugeUpTime = 0;
    private int soundProgressIndex = -1;
    private SmoothSpeed smoothSpeed = new SmoothSpeed();
    /// <summary>
    /// Subclasses must set strGaugeName and gaugeType before calling this, since the sprite frame,
    /// icon animation, icon position and layout track all come from them.
    /// </summary>
    protected virtual void Awake()
    {
        // Only the first gauge creates the shared layout. It starts hidden, with bEndAnimation set
        // and AniLayoutPlayEnd as its end callback.
        if (aniLayout == null)
        {
            if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
            {
                aniLayout = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_SIMUL_GAGE.ANI");
            }
            else
            {
                aniLayout = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_ARCADE_GAGE.ANI");
            }
            aniLayout.gameObject.SetActive(false);
            aniLayout.bEndAnimation = true;
            aniLayout.playEndDelegate = AniLayoutPlayEnd;
            aniLayout.bAlwaysChildPlay = true;
        }
        panel = PlayObjectPanel.CreatePanel("ScalePanel");
        panel.bApplyParentColor = false;


        if (gaugeType == enFISHING_GAUGE_TYPE.GOOD || gaugeType == enFISHING_GAUGE_TYPE.BAD || gaugeType == enFISHING_GAUGE_TYPE.TENSION)
        {
            sprGauge = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD+"UI_INGAME_FISH.ISP", 8);
        }

        // The frame is 9 plus the gauge type, so each type has its own bar image. The cap below
        // uses the same frame.
        sprGauge = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 9+(int)gaugeType);

        // Collision box 100 bounds the middle section. Shifting it by half the sprite's width and
        // height puts it in the pixel space that UpdateGauge passes to ClipRectPixel.
        rcMiddle = sprGauge.getCollisionBoxWithID(100).GetBoundaryRect();
        rcMiddle.Translate(sprGauge.GetCurrSprWidth() / 2, sprGauge.GetCurrSprHeight() / 2);

        if (gaugeType == enFISHING_GAUGE_TYPE.TENSION)
            sprGauge.SetPosition(1,2);
        else
            sprGauge.SetPosition(1,1);

        sprGaugeCap = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 9+(int)gaugeType);
        if (gaugeType == enFISHING_GAUGE_TYPE.TENSION)
            sprGaugeCap.SetPosition(1,2);
        else
            sprGaugeCap.SetPosition(1,1);

        aniIcon = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.HUD + "UI_INGAME_FISH.ANI", (int)gaugeType);
        if (gaugeType == enFISHING_GAUGE_TYPE.GOOD)
        {
            aniIcon.SetPosition(-70.0f, -4.0f);
        }
        else if (gaugeType == enFISHING_GAUGE_TYPE.BAD)
        {
            aniIcon.SetPosition(-70.0f, 0.0f);
        }
        else
        {
            aniIcon.SetPosition(-70.0f, -8.0f);
        }
        aniIcon.bEndAnimation = true;

        AttachToLayout();

        // The gauge stays disabled so FixedUpdate does not animate the fill until Show enables it.
        // SetGauge with bImmediate still draws at once.
        enabled = false;

        // Paired with the decrement in OnDestroy.
        ++aniLayoutRefCount;
    }

    /// <summary>
    /// Shared end callback for both layouts. When the exit animation (index 1) finishes, the layout
    /// is hidden, re-armed with bEndAnimation, and the gauges on it are disabled so their
    /// FixedUpdate stops. The depth gauge is disabled only in simulation mode, matching
    /// Show_Tension, which only enables it there.
    /// </summary>
    public static void AniLayoutPlayEnd(PlayObjectBase obj)
    {
        if (aniLayout == obj)
        {
            if (aniLayout.CurrAniIdx == 1)
            {
                aniLayout.gameObject.SetActive(false);
                aniLayout.bEndAnimation = true;
                if (GUIFishingGaugeStamina.shared != null)
                    GUIFishingGaugeStamina.shared.enabled = false;
                if (GUIFishingGaugeGood.shared != null)
                    GUIFishingGaugeGood.shared.enabled = false;
                if (GUIFishingGaugeBad.shared != null)
                    GUIFishingGaugeBad.shared.enabled = false;
            }
        }

        if (aniLayout_Tension == obj)
        {
            if (aniLayout_Tension.CurrAniIdx == 1)
            {
                aniLayout_Tension.gameObject.SetActive(false);
                aniLayout_Tension.bEndAnimation = true;

                if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
                {
                    if (GUIFishingDepth.shared != null)
                        GUIFishingDepth.shared.enabled = false;
                }

                if (GUIFishingTension.shared != null)
                    GUIFishingTension.shared.enabled = false;
            }
        }
    }

    /// <summary>
    /// UI_xxx_GAGE.ANI の 適切な AniTrack に AddAll.
    /// <para>引数：UI_plist.csv 参照</para>
    /// </summary>
    public void AttachToLayout()
    {
        // Finds the layout track named after this gauge. If the panel already sits under that
        // track nothing changes, so Show can call this every time the gauges appear.
        PlayObjectBase attachPlayObjectBase = aniLayout.GetAniTrackPlayObjectBaseForName(strGaugeName);
        if (panel.parentPlayObject == attachPlayObjectBase)
            return;

        // Mirrors the track when the player is not right-handed.
        if (!StageManager.shared.bRightHand)
        {
            attachPlayObjectBase.bXFlip = true;
        }
        attachPlayObjectBase.playObjectManager.InsertToLast(panel);
    }

    /// <summary>
    /// fNewGauge becomes the target. With bImmediate the drawn value jumps there and is redrawn;
    /// otherwise FixedUpdate moves it. Resetting fGaugeUpTime holds the progress sound back for 0.1
    /// s. bScaleEffect first grows the panel to 1.15 over 0.2 s; FixedUpdate waits for that, then
    /// shrinks the panel back once the target is reached.
    /// </summary>
    protected void SetGauge(float fNewGauge, bool bImmediate, bool bScaleEffect,bool bProgressSound_)
    {
        fToGauge = fNewGauge;
        fGaugeUpTime = 0;
        bProgressSound = bProgressSound_;

        if (bImmediate)
        {
            fGauge = fToGauge;
            UpdateGauge();
        }

        if (bScaleEffect)
        {
            bScaleEffectOn = true;
            bScaleEffectUP = true;
            bScaleEffectDOWN = false;
            PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1.15f, 1.15f), 0.2f, 0, PlayObjectTransitionEndDelegate_ScaleEffectUP);
        }
    }
    /// <summary>
    /// Ends the grow phase, letting FixedUpdate resume moving the fill.
    /// </summary>
    public void PlayObjectTransitionEndDelegate_ScaleEffectUP(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        bScaleEffectUP = false;
    }
    /// <summary>
    /// Ends the shrink phase and the whole scale effect.
    /// </summary>
    public void PlayObjectTransitionEndDelegate_ScaleEffectDOWN(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        bScaleEffectOn = false;
        bScaleEffectDOWN = false;
    }

    /// <summary>
    /// Clips the fill sprite at the current fraction and slides the cap sprite so its right-hand
    /// piece starts where the fill ends. Example: with rcMiddle.left 20, width 200 and fGauge 0.25,
    /// the fill is clipped at x 70. The cap moves left by 150, so its visible part, which starts at
    /// rcMiddle.right 220, lands at 70.
    /// </summary>
    private void UpdateGauge()
    {
        // 「蓄積ゲージ」の 全体の ○割 経過 ように配置.
        float fGaugeWidth = rcMiddle.width * fGauge;
        float fCapGaugeWidth = rcMiddle.width * (1.0f - fGauge);

        sprGauge.ClipRectPixel(0, rcMiddle.left+fGaugeWidth, 0, sprGauge.GetCurrSprHeight());

        // The cap position is taken from the fill sprite each time, not from the cap itself, so
        // repeated calls do not add their offsets together.
        Vector2 posGaugeCap = sprGauge.GetPosition();
        posGaugeCap.x -= fCapGaugeWidth;

        sprGaugeCap.SetPosition(posGaugeCap);

        sprGaugeCap.ClipRectPixel(rcMiddle.right, sprGaugeCap.GetCurrSprWidth(), 0, sprGauge.GetCurrSprHeight());
    }

    protected virtual void FixedUpdate()
    {
        // Returning while a grow or shrink runs also stops the snap step below from starting a
        // second shrink.
        if (bScaleEffectOn)
        {
            if (bScaleEffectDOWN || bScaleEffectUP)
    
                return;
        }
        float fPrevGaugeVal = fGauge;
        fGaugeUpTime += Time.deltaTime;
        if (fGauge < fToGauge)
        {
            // The progress sound plays only while rising, after 0.1 s, when requested, and only if
            // the same clip is not already playing.
            if (fGaugeUpTime > 0.1f && bProgressSound && SESoundManager.shared.isPlaying(SESoundTable.shared.GetSoundInfo(enSoundType.OBJECT, (int)enSoundObjectIndex.GAUGE)) == false)
                soundProgressIndex = SESoundManager.shared.PlayClip(enSoundType.OBJECT, (int)enSoundObjectIndex.GAUGE);
            // The fill moves 0.1 of the bar per second in either direction, so going from empty to
            // full takes 10 s. Any overshoot is clamped to the target.
            fGauge += Time.deltaTime / 10.0f;
            
            if (fToGauge <= fGauge) 
            {
                fGauge = fToGauge;
            }
        }
        else if (fGauge > fToGauge)
        {
            fGauge -= Time.deltaTime / 10.0f;
            if (fToGauge >= fGauge) 
            {
                fGauge = fToGauge;
            }
        }

        // Within 0.005 of the target, the value snaps to it. If a scale effect is on, the progress
        // sound is stopped and the shrink starts; without one, the sound is not stopped here.
        if (Mathf.Abs(fGauge - fToGauge) < 0.005f)
        {
            fGauge = fToGauge;

            if (bScaleEffectOn)
            {
                SESoundManager.shared.Stop(soundProgressIndex);
                soundProgressIndex = -1;
                bScaleEffectDOWN = true;
                PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1, 1), 0.2f, 0, PlayObjectTransitionEndDelegate_ScaleEffectDOWN);
            }
        }

        // Redraws only when the value moved.
        if (fPrevGaugeVal != fGauge) 
        {
            UpdateGauge();
        }
    }

    /// <summary>
    /// When the last gauge is destroyed, the shared layout reference is dropped, so the next gauge
    /// to wake builds a new one.
    /// </summary>
    virtual protected void OnDestroy()
    {
        --aniLayoutRefCount;
        if (aniLayoutRefCount == 0) 
        {
            aniLayout = null;
        }
    }

    /// <summary>
    /// Builds the tension layout on first use, choosing the simulation file only in single-player
    /// simulation. It then plays the enter animation once and attaches and enables the depth gauge
    /// (simulation mode only) and the tension gauge, resetting tension to 0 immediately.
    /// </summary>
    public static void Show_Tension()
    {
        if (aniLayout_Tension == null)
        {
            if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION && MultiplayData.shared.MultiplayActive == false)
            {
                aniLayout_Tension = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_SIMUL_TENSIONGAGE.ANI");
            }
            else
            {
                aniLayout_Tension = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD + "UI_ARCADE_TENSIONGAGE.ANI");
            }
            aniLayout_Tension.gameObject.SetActive(false);
            aniLayout_Tension.bEndAnimation = true;
            aniLayout_Tension.playEndDelegate = AniLayoutPlayEnd;
            aniLayout_Tension.bAlwaysChildPlay = true;
        }

        aniLayout_Tension.gameObject.SetActive(true);
        aniLayout_Tension.SetAnimation(0);
        aniLayout_Tension.bEndAnimation = false;
        aniLayout_Tension.SetMaxLoopCnt(1);

        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
        {
            if (GUIFishingDepth.shared != null)
            {
                GUIFishingDepth.shared.AttachToLayout();
                GUIFishingDepth.shared.enabled = true;
            }
        }

        if (GUIFishingTension.shared != null)
        {
            GUIFishingTension.shared.AttachToLayout();
            GUIFishingTension.shared.SetTension(0, true);
            GUIFishingTension.shared.enabled = true;
        }

    }


    /// <summary>
    /// Plays the exit animation; AniLayoutPlayEnd hides and disables the tension gauges when it
    /// ends. aniLayout_Tension must already have been created by Show_Tension.
    /// </summary>
    public static void Hide_Tension()
    {
        aniLayout_Tension.SetAnimation(1);
        aniLayout_Tension.bEndAnimation = false;
        aniLayout_Tension.SetMaxLoopCnt(1);
    }

    /// <summary>
    /// Returns true only while the layout is on its enter animation and the good gauge is enabled;
    /// the good gauge stands for the whole group.
    /// </summary>
    public static bool IsGaugeShow()
    {
        if(aniLayout == null)
        {
            return false;
        }
        
        if(GUIFishingGaugeGood.shared == null)
        {
            return false;
        }
        
        if(aniLayout.CurrAniIdx == 0 && GUIFishingGaugeGood.shared.enabled)
        {
            return true;
        }
        
        return false;

    }
    public static void Show()
    {
        if(aniLayout == null)
        {
            return;
        }

        if(GUIFishingGaugeGood.shared == null)
        {
            return;
        }
        
        // Uses the same test as IsGaugeShow: if the gauges are already showing, a repeated call
        // does not restart the enter animation.
        if(aniLayout.CurrAniIdx == 0 && GUIFishingGaugeGood.shared.enabled)
        {
            return;
        }
      
        aniLayout.gameObject.SetActive(true);
        aniLayout.SetAnimation(0);
        aniLayout.bEndAnimation = false;
        aniLayout.SetMaxLoopCnt(1);

        // Attaches before enabling. AttachToLayout returns at once for panels already on their
        // track.
        if (GUIFishingGaugeStamina.shared != null)
            GUIFishingGaugeStamina.shared.AttachToLayout();
        if (GUIFishingGaugeGood.shared != null)
            GUIFishingGaugeGood.shared.AttachToLayout();
        if (GUIFishingGaugeBad.shared != null)
            GUIFishingGaugeBad.shared.AttachToLayout();

        if (GUIFishingGaugeStamina.shared != null)
            GUIFishingGaugeStamina.shared.enabled = true;
        if (GUIFishingGaugeGood.shared != null)
            GUIFishingGaugeGood.shared.enabled = true;
        if (GUIFishingGaugeBad.shared != null)
            GUIFishingGaugeBad.shared.enabled = true;
    }

    /// <summary>
    /// Plays the exit animation. The gauges stay enabled until AniLayoutPlayEnd sees it finish, and
    /// only the stamina gauge is reattached here.
    /// </summary>
    public static void Hide()
    {
        if (aniLayout == null)
        {
            return;
        }
        aniLayout.SetAnimation(1);
        aniLayout.bEndAnimation = false;
        aniLayout.SetMaxLoopCnt(1);
        if (GUIFishingGaugeStamina.shared != null)
            GUIFishingGaugeStamina.shared.AttachToLayout();
    }

    /// <summary>
    /// 点滅停止.
    /// </summary>
    public void SetBlinkStop()
    {
        // With blinkMax 1 and a count of 0, the next fade-in end counts to 1 and stops, so a
        // running blink finishes its current cycle with the sprites shown.
        blinkCount = 0;
        blinkMax = 1;
    }

    /// <summary>
    /// 点滅役_■.
    /// </summary>
    public void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        // Runs when the fill sprite's fade-out ends. Only the fill transition carries a callback;
        // the cap is faded alongside it with the same time.
        PlayObjectTransitionColor.CreateTransitionFadeIn(sprGauge, fBlinkTime, PlayObjectTransitionEndDelegate_Show);
        PlayObjectTransitionColor.CreateTransitionFadeIn(sprGaugeCap, fBlinkTime, null);
    }
    public void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        // A blinkMax of 0 never counts, so the loop runs until SetBlinkStop. Otherwise the blink
        // stops after blinkMax full cycles.
        if (blinkMax != 0)
        {
            blinkCount++;
            if (blinkCount >= blinkMax)
            {
                return;
            }
        }

        PlayObjectTransitionColor.CreateTransitionFadeOut(sprGauge, fBlinkTime, PlayObjectTransitionEndDelegate_Hide);
        PlayObjectTransitionColor.CreateTransitionFadeOut(sprGaugeCap, fBlinkTime, null);
    }
    /// <summary>
    /// 指定回数 点滅させろ_■.
    /// </summary>
    ///
    /// <param name="blinkMax_">回数</param>
    public void SetBlink(int blinkMax_, float fBlinkTime_)
    {
        // Starts the first fade-out. For example, SetBlink(3, 0.5f) gives three out-and-in cycles
        // of 1 s each and ends visible.
        blinkCount = 0;
        blinkMax = blinkMax_;
        fBlinkTime = fBlinkTime_;

        PlayObjectTransitionColor.CreateTransitionFadeOut(sprGauge, fBlinkTime, PlayObjectTransitionEndDelegate_Hide);
        PlayObjectTransitionColor.CreateTransitionFadeOut(sprGaugeCap, fBlinkTime, null);
    }
}
