/*
 * Implements five angler states that share the AnglerActionBase hooks (GetState, StateOn,
 * FixedUpdate, PlayEnd, input callbacks, StateOff): treasure fishing, hooking, minigame end,
 * missing and nibble. In treasure fishing, accelerometer samples become a committed left, center
 * or right direction, using a short hold timer before small tilts take effect, plus a forward or
 * back mode in one-hand arcade play; direction, forward mode and a reeling flag together pick one
 * of eighteen animations. Nibble moves to hooking on a strong shake. When the hooking animation
 * ends, the hook outcome is checked once, and the code either drops the float back a step or moves
 * to missing. Missing applies penalties, waits, then returns to standing or ends the stage once
 * bad reaches 100, while minigame end compares the score with a table threshold to play WIN or
 * LOSE.
 */
using UnityEngine;

//======================================================================
//  낚시 액션 - 보물찾기
//======================================================================
public class AnglerActionFishing_Treasure : AnglerActionBase
{
    /// <summary>
    /// Committed direction used to pick the animation; AddAccelerometer only changes it through
    /// SetFishingDirection, and StateOn resets it to CENTER.
    /// </summary>
    public enANGLER_FISHING_DIRECTION fishingDirection = enANGLER_FISHING_DIRECTION.CENTER;
    /// <summary>
    /// Stays NONE unless SetFishingForward is called, which AddAccelerometer does only in one-hand
    /// arcade play while the fish is head-shaking.
    /// </summary>
    public enANGLER_FISHING_FORWARD fishingForward = enANGLER_FISHING_FORWARD.NONE;

    /// <summary>
    /// True while the reel is being turned; each SetbReeling(true) keeps it true for another 0.5 s,
    /// counted down in FixedUpdate.
    /// </summary>
    public bool bReeling = false;
    public float fReelingEndTime = 0.0f;

    /// <summary>
    /// Candidate direction the tilt is currently pointing at, not yet committed;
    /// fDirectionTryingTime measures how long it has stayed the same.
    /// </summary>
    public enANGLER_FISHING_DIRECTION fishingTryingDirection = enANGLER_FISHING_DIRECTION.CENTER;
    float fDirectionTryingTime = 0.0f;

    //------------------------------------------------------------------
    float BITE_DIRECTION_CENTER_DEGREE = 180.0f;
    /// <summary>
    /// Angles are measured as a gap from 180 degrees; a gap of 15 or more commits the side at once,
    /// with no hold time.
    /// </summary>
    float BITE_DIRECTION_CHANGE_DEGREE_FAST = 15.0f;     // 이만큼 넘어가면 방향 변경
    /// <summary>
    /// Gaps above 6 but under 15 pick a side only after the same candidate has held for at least
    /// 0.1 s.
    /// </summary>
    float BITE_DIRECTION_CHANGE_DEGREE = 6.0f;     // 이만큼 넘어가면 방향 변경
    /// <summary>
    /// Gaps under 3 move back to CENTER after the 0.1 s hold, while gaps from 3 to 6 change
    /// nothing, so small wobbles near the edge keep the current direction.
    /// </summary>
    float BITE_DIRECTION_NONE_DEGREE = 3.0f;        // 이만큼 이내면 중앙 방향
    //------------------------------------------------------------------

    public AnglerActionFishing_Treasure(ProAngler proAngler_) : base(proAngler_)
    {
    }

    //------------------------------------------------------------------
    public override enANGLER_ACTION_STATE GetState()
    {
        return enANGLER_ACTION_STATE.FISHING_TREASURE;
    }


    //------------------------------------------------------------------
    public override void FixedUpdate()
    {
        // Once the timer reaches zero, SetbReeling(false) runs on every tick; this is cheap
        // because SetFishingAnimation only restarts the animation when the index changes.
        fReelingEndTime -= Time.deltaTime;
        if (fReelingEndTime <= 0.0f)
        {
            fReelingEndTime = 0.0f;
            SetbReeling(false);
        }
    }

    //------------------------------------------------------------------
    public override void LateUpdate()
    {

    }

    //------------------------------------------------------------------
    public override void PlayEnd()
    {

    }


    //------------------------------------------------------------------
    public override void AddAccelerometer(Vector3 vAcc, float fDelta)
    {
        // The raw reading is kept so the dominant axis and any sign flip from the dead-zone step
        // below can be judged against the original values.
        Vector3 vAccOld = vAcc;

        // Each axis is pulled 0.06 toward zero as a dead zone, and a value that would cross zero
        // is clamped to 0: x = 0.5 becomes 0.44, while x = 0.05 would become -0.01 and is set to
        // 0.
        if (vAcc.x != 0.0f)
        {
            vAcc.x -= 0.06f * (Mathf.Abs(vAcc.x) / vAcc.x);
            if ((vAccOld.x > 0.0f && vAcc.x < 0.0f) || (vAccOld.x < 0.0f && vAcc.x > 0.0f))
                vAcc.x = 0.0f;
        }
        if (vAcc.y != 0.0f)
        {
            vAcc.y -= 0.06f * (Mathf.Abs(vAcc.y) / vAcc.y);
            if ((vAccOld.y > 0.0f && vAcc.y < 0.0f) || (vAccOld.y < 0.0f && vAcc.y > 0.0f))
                vAcc.y = 0.0f;
        }
        if (vAcc.z != 0.0f)
        {
            vAcc.z -= 0.06f * (Mathf.Abs(vAcc.z) / vAcc.z);
            if ((vAccOld.z > 0.0f && vAcc.z < 0.0f) || (vAccOld.z < 0.0f && vAcc.z > 0.0f))
                vAcc.z = 0.0f;
        }
        // Forcing z to be non-positive keeps Atan2(x, z) near 180 degrees when the device is held
        // level. For example, x = 0, z = -0.9 gives exactly 180, a gap of 0 and CENTER.
        if (vAcc.z > 0.0f)
            vAcc.z = -vAcc.z;

        float fDegree = 0.0f;

        // The axis pair is chosen from the raw magnitudes; y is used only when it is strictly the
        // largest, and ties fall to the x/z pair.
        if (Mathf.Abs(vAccOld.y) > Mathf.Abs(vAccOld.z) && Mathf.Abs(vAccOld.y) > Mathf.Abs(vAccOld.x))
        {
            fDegree = Mathf.Atan2(vAcc.x, vAcc.y) * Mathf.Rad2Deg;
        }
        else
        {
            fDegree = Mathf.Atan2(vAcc.x, vAcc.z) * Mathf.Rad2Deg;
        }
        // Atan2 returns -180..180 degrees, so negative angles are shifted into 0..360, where 180
        // sits in the middle and the gap below ranges from -180 to 180.
        if (fDegree < 0.0f)
            fDegree += 360.0f;

        // Worked case: adjusted x = 0.2, z = -0.8 gives about 165.96 degrees and a gap of -14.04,
        // which is past 6 but under 15, so RIGHT needs the 0.1 s hold.
        float fCenterGap = fDegree - BITE_DIRECTION_CENTER_DEGREE;

        if (Mathf.Abs(fCenterGap) > BITE_DIRECTION_CHANGE_DEGREE)
        {
            if (fCenterGap < 0.0f)
            {
                // Switching the candidate restarts the hold timer, so tilts that flicker between
                // sides under 15 degrees never commit.
                if (fishingTryingDirection != enANGLER_FISHING_DIRECTION.RIGHT)
                {
                    fDirectionTryingTime = 0.0f;
                    fishingTryingDirection = enANGLER_FISHING_DIRECTION.RIGHT;
                }
                if (Mathf.Abs(fCenterGap) < BITE_DIRECTION_CHANGE_DEGREE_FAST)
                {
                    // The timer accumulates across calls; once it reaches 0.1 s, every later call
                    // in this band re-commits RIGHT, and SetFishingDirection resets the timer each
                    // time.
                    if (fDirectionTryingTime < 0.1f)
                    {
                        fDirectionTryingTime += Time.deltaTime;
                    }
                    else
                    {
                        SetFishingDirection(enANGLER_FISHING_DIRECTION.RIGHT);
                    }
                }
                else
                {
                    // A gap of 15 degrees or more commits the direction right away, even if the
                    // candidate only just changed.
                    SetFishingDirection(enANGLER_FISHING_DIRECTION.RIGHT);
                }
            }
            else
            {
                // Mirror of the right-hand branch for positive gaps, which map to LEFT.
                if (fishingTryingDirection != enANGLER_FISHING_DIRECTION.LEFT)
                {
                    fDirectionTryingTime = 0.0f;
                    fishingTryingDirection = enANGLER_FISHING_DIRECTION.LEFT;
                }
                if (Mathf.Abs(fCenterGap) < BITE_DIRECTION_CHANGE_DEGREE_FAST)
                {
                    if (fDirectionTryingTime < 0.1f)
                    {
                        fDirectionTryingTime += Time.deltaTime;
                    }
                    else
                    {
                        SetFishingDirection(enANGLER_FISHING_DIRECTION.LEFT);
                    }
                }
                else
                {
                    SetFishingDirection(enANGLER_FISHING_DIRECTION.LEFT);
                }
            }
        }
        else
        {
            // When the gap is from 3 to 6 degrees, neither the candidate nor its timer is touched,
            // so a hold already in progress resumes if the tilt returns to a committing band.
            if (Mathf.Abs(fCenterGap) < BITE_DIRECTION_NONE_DEGREE)
            {
                if (fishingTryingDirection != enANGLER_FISHING_DIRECTION.CENTER)
                {
                    fDirectionTryingTime = 0.0f;
                    fishingTryingDirection = enANGLER_FISHING_DIRECTION.CENTER;
                }
                // Unlike the sides, CENTER always needs the 0.1 s hold; there is no fast path back
                // to the middle.
                if (fDirectionTryingTime < 0.1f)
                {
                    fDirectionTryingTime += Time.deltaTime;
                }
                else
                {
                    SetFishingDirection(enANGLER_FISHING_DIRECTION.CENTER);
                }
            }
        }

        // 아케이드 한손 플레이일때 전진/후진 구분
        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE && SettingInfo.shared.bTwoHandPlay == false)
        {
            // The magnitude is taken after the dead zone; the z sign flip does not change it.
            float fMag = vAcc.magnitude;

            // The forward or back choice comes from the fish's current shake direction, not from
            // the direction of the motion; the shake only acts as a trigger of at least 1.8.
            if (fMag >= 1.8f && SmartFish.shared.state == enSMART_FISH_ACTION_STATE.HEAD_SHAKE)
            {
                if (SmartFish.shared.fishShake == enSMART_FISH_SHAKE.UP)
                    SetFishingForward(enANGLER_FISHING_FORWARD.FORWARD);
                else
                    SetFishingForward(enANGLER_FISHING_FORWARD.BACK);
            }
        }
    }


    //------------------------------------------------------------------
    void SetFishingAnimation()
    {
        // Used as the fallback when fishingDirection matches none of the three cases below.
        enANGLER_ANI enANI = enANGLER_ANI.FISHING_CENTER;

        // Reeling selects the REEL variants; the forward mode then picks the F, B or plain set,
        // and the direction picks the clip inside that set.
        if (bReeling == true)
        {
            if (fishingForward == enANGLER_FISHING_FORWARD.FORWARD)
            {
                switch(fishingDirection)
                {
                case enANGLER_FISHING_DIRECTION.CENTER:     enANI = enANGLER_ANI.FISHING_F_REEL_CENTER;     break;
                case enANGLER_FISHING_DIRECTION.RIGHT:      enANI = enANGLER_ANI.FISHING_F_REEL_RIGHT;      break;
                case enANGLER_FISHING_DIRECTION.LEFT:       enANI = enANGLER_ANI.FISHING_F_REEL_LEFT;       break;
                }
            }
            else if (fishingForward == enANGLER_FISHING_FORWARD.BACK)
            {
                switch(fishingDirection)
                {
                case enANGLER_FISHING_DIRECTION.CENTER:     enANI = enANGLER_ANI.FISHING_B_REEL_CENTER;     break;
                case enANGLER_FISHING_DIRECTION.RIGHT:      enANI = enANGLER_ANI.FISHING_B_REEL_RIGHT;      break;
                case enANGLER_FISHING_DIRECTION.LEFT:       enANI = enANGLER_ANI.FISHING_B_REEL_LEFT;       break;
                }
            }
            else
            {
                switch(fishingDirection)
                {
                case enANGLER_FISHING_DIRECTION.CENTER:     enANI = enANGLER_ANI.FISHING_REEL_CENTER;     break;
                case enANGLER_FISHING_DIRECTION.RIGHT:      enANI = enANGLER_ANI.FISHING_REEL_RIGHT;      break;
                case enANGLER_FISHING_DIRECTION.LEFT:       enANI = enANGLER_ANI.FISHING_REEL_LEFT;       break;
                }
            }
        }
        else
        {
            if (fishingForward == enANGLER_FISHING_FORWARD.FORWARD)
            {
                switch(fishingDirection)
                {
                case enANGLER_FISHING_DIRECTION.CENTER:     enANI = enANGLER_ANI.FISHING_F_CENTER;     break;
                case enANGLER_FISHING_DIRECTION.RIGHT:      enANI = enANGLER_ANI.FISHING_F_RIGHT;      break;
                case enANGLER_FISHING_DIRECTION.LEFT:       enANI = enANGLER_ANI.FISHING_F_LEFT;       break;
                }
            }
            else if (fishingForward == enANGLER_FISHING_FORWARD.BACK)
            {
                switch(fishingDirection)
                {
                case enANGLER_FISHING_DIRECTION.CENTER:     enANI = enANGLER_ANI.FISHING_B_CENTER;      break;
                case enANGLER_FISHING_DIRECTION.RIGHT:      enANI = enANGLER_ANI.FISHING_B_RIGHT;       break;
                case enANGLER_FISHING_DIRECTION.LEFT:       enANI = enANGLER_ANI.FISHING_B_LEFT;        break;
                }
            }
            else
            {
                switch(fishingDirection)
                {
                case enANGLER_FISHING_DIRECTION.CENTER:     enANI = enANGLER_ANI.FISHING_CENTER;     break;
                case enANGLER_FISHING_DIRECTION.RIGHT:      enANI = enANGLER_ANI.FISHING_RIGHT;      break;
                case enANGLER_FISHING_DIRECTION.LEFT:       enANI = enANGLER_ANI.FISHING_LEFT;       break;
                }
            }
        }

        // Skipping the call when the index already matches stops repeated calls on every tick from
        // restarting the clip that is playing.
        if (proAngler.GetAnimationPlay().CurrAniIdx != (int)enANI)
        {
            proAngler.SetAnimation(enANI);
            proAngler.GetAnimationPlay().bEndAnimation = false;
            proAngler.GetAnimationPlay().SetMaxLoopCnt(0);
        }
    }

    //------------------------------------------------------------------
    public void SetFishingForward(enANGLER_FISHING_FORWARD fishingForward_)
    {
        // Public entry point; other code can set the forward mode as well as the one-hand
        // accelerometer path.
        fishingForward = fishingForward_;
        SetFishingAnimation();
    }
    /// <summary>
    /// The committed direction and candidate are made equal, and the hold timer is reset, so the
    /// next small-gap change needs a fresh 0.1 s hold.
    /// </summary>
    public void SetFishingDirection(enANGLER_FISHING_DIRECTION fishingDirection_)
    {
        fDirectionTryingTime = 0.0f;
        fishingTryingDirection = fishingDirection_;
        fishingDirection = fishingDirection_;
        SetFishingAnimation();
    }

    //------------------------------------------------------------------
    public void SetbReeling(bool bReeling_)
    {
        // Only true refreshes the 0.5 s window; false clears the flag but leaves fReelingEndTime
        // as it is.
        if (bReeling_ == true)
            fReelingEndTime = 0.5f;
        bReeling = bReeling_;
        SetFishingAnimation();
    }
    
    /// <summary>
    /// Direction, forward mode and reeling are reset before the first animation is picked, so the
    /// state always opens on FISHING_CENTER; the candidate direction and its timer are not reset
    /// here.
    /// </summary>
    public override void StateOn(enANGLER_ACTION_STATE prevState)
    {
        GUIFishingReel.shared.Show();
        fishingDirection = enANGLER_FISHING_DIRECTION.CENTER;
        fishingForward = enANGLER_FISHING_FORWARD.NONE;
        bReeling = false;
        this.SetFishingAnimation();
        StageVibrate.shared.VibrateScratch(1.0f);
    }

    //------------------------------------------------------------------
    public override void StateOff(enANGLER_ACTION_STATE newState)
    {

    }
};



//======================================================================
//
//  hooking 프로세싱. 입질 발생 후
//
//======================================================================
public class AnglerActionHooking : AnglerActionBase
{
    /// <summary>
    /// Makes the hook outcome in PlayEnd run once for each entry into this state; StateOn clears
    /// it.
    /// </summary>
    public bool bHookingCheck = false;

    public AnglerActionHooking(ProAngler proAngler_) : base(proAngler_)
    {
    }

    //------------------------------------------------------------------
    public override enANGLER_ACTION_STATE GetState()
    {
        return enANGLER_ACTION_STATE.HOOKING;
    }

    //------------------------------------------------------------------
    public override void FixedUpdate()
    {
    }

    //------------------------------------------------------------------
    public override void PlayEnd()
    {
        if (bHookingCheck)
            return;

        // The animation is switched before the outcome is checked, so both the success path and
        // the failure path start from the same standing pose.
        proAngler.SetAnimation(enANGLER_ANI.STAND_FISHING);

        // OccurHooking decides the outcome. On failure while the float is in NIBBLE, stamina is
        // reduced and the float steps back without changing the angler state; any other failure
        // goes to MISSING.
        if (!FishingFloatAni.shared.OccurHooking())
        {
            // step 2 에서 실패하면 상태 체크해서 step 1로 바꾸고 실패회수 카운트
            if (FishingFloatAni.shared.state == enFISHING_FLOAT_STATE.NIBBLE)
            {
                proAngler.AddStamina(-FishGaugeInfo.shared.hooking1StepFailedReduce_Stamina);
                FishingFloatAni.shared._2To1Step();
            }
            else
                proAngler.SetState(enANGLER_ACTION_STATE.MISSING);
        }
        else
        {
            // 낚기 성공
            if (StageManager.shared.bTutorialMode == true)
                ProAssistant.HideSpeech();

        }
            // Set on every path through the method, so any later PlayEnd call in this state
            // returns at once.
            bHookingCheck = true;
    }

    //------------------------------------------------------------------
    public override void StateOn(enANGLER_ACTION_STATE prevState)
    {
        bHookingCheck = false;

        // The hooking clip is started with a loop count of 1, compared with 0 in most other states
        // in this file.
        proAngler.SetAnimation(enANGLER_ANI.FISHING_HOOKING);
        proAngler.GetAnimationPlay().bEndAnimation = false;
        proAngler.GetAnimationPlay().SetMaxLoopCnt(1);            
    }
    //------------------------------------------------------------------
    public override void StateOff(enANGLER_ACTION_STATE newState)
    {

    }
};

//======================================================================
//  미니게임 종료 상태
//======================================================================
public class AnglerActionMinigameEnd : AnglerActionBase
{
    public AnglerActionMinigameEnd(ProAngler proAngler_) : base(proAngler_)
    {

    }


    //------------------------------------------------------------------
    public override enANGLER_ACTION_STATE GetState()
    {
        return enANGLER_ACTION_STATE.MINIGAME_END;
    }


    //------------------------------------------------------------------
    public override void FixedUpdate()
    {

    }


    //------------------------------------------------------------------
    public override void PlayEnd()
    {

    }


    //------------------------------------------------------------------
    public override void StateOn(enANGLER_ACTION_STATE prevState)
    {
        // Both values default to 0, so for any other minigame type the record is not below the
        // threshold and WIN plays.
        float fSingleplayMiniGameFailedPoint = 0.0f;
        float fCurrentSinglePlayGameRecord = 0.0f;
        // 성공 실패 체크해서 찍어줌.
        if (StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING)
        {
            // The threshold is the iMin of the third data entry of the table element, cast to
            // float; each minigame type reads its own element and its own score source.
            fSingleplayMiniGameFailedPoint = (float)((TableElementDataRangeInt)BF2Table.shared.GetElement_DATA((uint)601000010).datas[2]).iMin;    // 성공 기준
            fCurrentSinglePlayGameRecord = GUIStageMinigameCasting.shared.GetPoint();
        }
        else if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST)
        {
            fSingleplayMiniGameFailedPoint = (float)((TableElementDataRangeInt)BF2Table.shared.GetElement_DATA((uint)601000020).datas[2]).iMin;    // 성공 기준
            fCurrentSinglePlayGameRecord = GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord();
        }
        else if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE)
        {
            fSingleplayMiniGameFailedPoint = (float)((TableElementDataRangeInt)BF2Table.shared.GetElement_DATA((uint)601000060).datas[2]).iMin;    // 성공 기준
            fCurrentSinglePlayGameRecord = GUIStageMinigameTreasure.shared.GetPoint();
        }

        // The comparison is strict: a record equal to the threshold counts as WIN, so a threshold
        // of 10 with a score of 10 gives WIN and 9.9 gives LOSE.
        if (fCurrentSinglePlayGameRecord < fSingleplayMiniGameFailedPoint)
        {
            proAngler.SetAnimation(enANGLER_ANI.LOSE);
            proAngler.GetAnimationPlay().bEndAnimation = false;
            proAngler.GetAnimationPlay().SetMaxLoopCnt(0);
        }
        else
        {
            proAngler.SetAnimation(enANGLER_ANI.WIN);
            proAngler.GetAnimationPlay().bEndAnimation = false;
            proAngler.GetAnimationPlay().SetMaxLoopCnt(0);
        }

        // Uses the same stage-transform UnFocus call as Missing.StateOn, then hides the system
        // buttons.
        BF2Stage.shared.GetCurrentMap().stageTransform.UnFocus(-1000, 1.0f);
        GUIStageSystemBtn.shared.Hide();
    }

    //------------------------------------------------------------------
    public override void FocusEnd()
    {

    }

    //------------------------------------------------------------------
    public override void StateOff(enANGLER_ACTION_STATE newState)
    {

    }
};


//======================================================================
//
//  MissingEnd 프로세싱
//
//======================================================================
public class AnglerActionMissing : AnglerActionBase
{
    /// <summary>
    /// Set to 2 in StateOn and always counted down. Crossing zero runs the miss presentation once;
    /// touches can end the state from -3, which is 5 s after entry, and it ends by itself at -5,
    /// which is 7 s after entry.
    /// </summary>
    float fWaitingTime = 0.0f;
    /// <summary>
    /// Set in StateOn and read by both StateOn and MissingEnd to choose between penalties and which
    /// GUI to hide.
    /// </summary>
    enANGLER_ACTION_STATE prevState;
    /// <summary>
    /// Limits the easy-guide dialog to one offer per instance of this action, even across several
    /// misses.
    /// </summary>
    private bool bAniTutorialGuide = false;

    /// <summary>
    /// StateOn sets this to 150; each tick while the line is MISSING, it is lerped toward 4 with t
    /// = 0.99, so it goes 150 → 5.46 → 4.0146 and the lure moves fast only at first.
    /// </summary>
    float fLureSpeed = 5.0f;

    public AnglerActionMissing(ProAngler proAngler_) : base(proAngler_)
    {

    }

    //------------------------------------------------------------------
    public override enANGLER_ACTION_STATE GetState()
    {
        return enANGLER_ACTION_STATE.MISSING;
    }


    //------------------------------------------------------------------
    public override void FixedUpdate()
    {
        if (fWaitingTime > 0.0f)
        {
            fWaitingTime -= Time.deltaTime;
            // Only the tick that crosses zero runs this block, because afterwards the else branch
            // handles every tick.
            if (fWaitingTime <= 0.0f)
            {
                WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.NONE);
                GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MISSEDIT);
                proAngler.SetAnimation(enANGLER_ANI.LOSE);
                proAngler.GetAnimationPlay().bEndAnimation = false;
                proAngler.GetAnimationPlay().SetMaxLoopCnt(0);

                // Any steal in progress is resolved here: STEALING becomes STEALING_SUCCESS, and
                // any other state becomes OUT.
                if (StageSytatiaSteal.shared != null)
                {
                    if (StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING)
                    {
                        StageSytatiaSteal.shared.SetState(enSYTATIA_STEAL_STATE.STEALING_SUCCESS);
                    }
                    else
                        StageSytatiaSteal.shared.SetState(enSYTATIA_STEAL_STATE.OUT);
                }
            }
        }
        else
        {
            // The timer keeps running below zero so that TouchBegin can check the -3 mark and this
            // branch can check -5.
            fWaitingTime -= Time.deltaTime;
            if (fWaitingTime <= -5.0f)
            {
                MissingEnd();
            }
        }
        // The lure is reeled back each tick while the line state is MISSING; the negative argument
        // uses the lerped speed scaled by the frame time.
        if (WellMadeFishingGut.shared.state == enFISHING_GUT_STATE.MISSING)
        {
            fLureSpeed = Mathf.Lerp(fLureSpeed, 4.0f, 0.99f);
            WellMadeFishingGut.shared.ReelingWithFeet(-fLureSpeed * Time.deltaTime);
        }
    }

    //------------------------------------------------------------------
    void MissingEnd()
    {
        // The main gauge is always hidden; the tension gauge and fever panel are hidden only when
        // the miss came from FISHING.
        GUIFishingGaugeBase.Hide();
        if (prevState == enANGLER_ACTION_STATE.FISHING)
        {
            GUIFishingGaugeBase.Hide_Tension();
            if (GUIFishingFeverTime.shared != null)
            {
                GUIFishingFeverTime.shared.MoveToRight();
            }
        }

        // When bad reaches 100 the session ends: the stage failure count is raised and saved
        // locally, the ending popup fades, and ProAngler is disabled, with no return to STAND.
        if (UserStagePlayingData.shared.GetPlayingData().bad >= 100.0f)
        {
            // 스테미나 딸림.
            if (GUIFishingFeverTime.shared != null)
            {
                GUIFishingFeverTime.shared.Hide();
            }
            if (GUIPopupFishingEnding.shared != null)
            {
                UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID).failedCount++;
                UserStageInfo.shared.SaveToLocal();
                GUIPopupFishingEnding.shared.FadeOut();
            }
            ProAngler.shared.enabled = false;
        }
        else
        {
            // Releases the matching block set in StateOn; this happens only on the path that
            // continues play.
            MultiplayData.shared.SetBlockingRequestMatching(false);

            // Only single-player play updates the best consecutive-miss record, which arcade and
            // the other modes keep in separate fields.
            if (!MultiplayData.shared.MultiplayActive)
            {
                UserStagePlayInfo userPlayInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
                bool bIsNewRecord = false;
                if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
                {
                    if (userPlayInfo.continuesMissingCount_Arcade < UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount)
                    {
                        userPlayInfo.continuesMissingCount_Arcade = UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount;
                        bIsNewRecord = true;
                    }
                }
                else
                {
                    if (userPlayInfo.continuesMissingCount < UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount)
                    {
                        userPlayInfo.continuesMissingCount = UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount;
                        bIsNewRecord = true;
                    }
                }

                // Worked case: a stored record of 1 and a current streak of 2 makes a new record,
                // saves it and may offer the guide, whereas a first-ever miss (streak 1) never
                // does.
                if (bIsNewRecord == true && UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount >= 2)
                {
                    UserStageInfo.shared.SaveToLocal();

                    // The achievement check only covers ARCADE and SIMULATION; any other mode
                    // leaves it false.
                    bool bCheckAchievementSuccess = false;
                    if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
                    {
                        if (UserAchievement.shared.GetAchievementState(701010021) == enACHIEVEMENT_STATE.COMPLETE)
                            bCheckAchievementSuccess = true;
                    }
                    else if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION)
                    {
                        if (UserAchievement.shared.GetAchievementState(701010022) == enACHIEVEMENT_STATE.COMPLETE)
                            bCheckAchievementSuccess = true;
                    }
                    if (bAniTutorialGuide == false)
                    {
                        bAniTutorialGuide = true;
                        // With the achievement not yet complete, the dialog text is formatted with
                        // that achievement's coin reward; otherwise a fixed message is shown. In
                        // both cases Yes runs GotoEasyGuide.
                        if (bCheckAchievementSuccess == false)
                        {
                            GUIGlobalDialog guiGuildDialog = GUIGlobalDialog.Create_YesNo(GotoEasyGuide);
                            string strText = null;
                            if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
                            {
                                strText = BF2Table.shared.GetElement_STRING(406070050).AppendFormat(0, BF2Table.shared.GetElement_ACHIEVEMENT(701010021).coin);

                            }
                            else
                            {
                                strText = BF2Table.shared.GetElement_STRING(406070050).AppendFormat(0, BF2Table.shared.GetElement_ACHIEVEMENT(701010022).coin);
                            }
                            guiGuildDialog.Show(406070050, strText);
                        }
                        else
                        {
                            GUIGlobalDialog.Create_YesNo(GotoEasyGuide).Show(406070060);
                        }
                    }
                }
            }
            // Normal miss flow returns the angler to standing.
            proAngler.SetState(enANGLER_ACTION_STATE.STAND);
        }
        // 보스 미실패처리.
        if (StageManager.shared.tableStage.UIID == 301010090 || StageManager.shared.tableStage.UIID == 301010091)
        {
            if (SmartFish.table != null)
            {
                if (SmartFish.table.UIID == 201010430 || SmartFish.table.UIID == 201010440)
                {
                    GUIPopupFishingBossResultDialog.Missing();
                }
            }
        }
    }

    /// <summary>
    /// Sets the guide flag for the current mode, ARCADE or any other mode, then loads the tutorial
    /// scene.
    /// </summary>
    private bool GotoEasyGuide()
    {
        if (StageManager.shared.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            GUITutorialMain.bGuideToArcade = true;
        }
        else
        {
            GUITutorialMain.bGuideToSimulation = true;
        }
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.TUTORIAL);

        return true;
    }

    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Touches are ignored until the timer reaches -3, which is 5 s after entry; after that a
        // touch ends the state early and is consumed.
        if (fWaitingTime <= -3.0f)
        {
            MissingEnd();
            return true;
        }
        return false;
    }
    //------------------------------------------------------------------
    public override void PlayEnd()
    {

    }


    //------------------------------------------------------------------
    public override void StateOn(enANGLER_ACTION_STATE prevState_)
    {
        // Matching stays blocked until MissingEnd continues play; the session-ending branch does
        // not unblock it.
        MultiplayData.shared.SetBlockingRequestMatching(true);
        StageVibrate.shared.Vibrate(0.5f);
        // Success streaks are reset, and every failure counter is raised once per entry into this
        // state.
        UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount = 0;
        UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCountBySytatia = 0;
        UserStagePlayingData.shared.GetPlayingData().fishingFailCount++;
        UserProfileInfo.shared.fishingFailed++;
        UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount++;


        // 연속 실패회수 카운트중이라면 어종그룹 실패할때 증가.
        UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCountForFishGroup++;  
        prevState = prevState_;

        fLureSpeed = 150.0f;

        proAngler.SetAnimation(enANGLER_ANI.STAND_FISHING);

        WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.MISSING);

        // The 2 s wait is also the duration of the silhouette fade below, so the fish disappears
        // as the miss text appears.
        fWaitingTime = 2.0f;

        // Lure 위치 설정
        BF2Stage_Map_Layer stageMapLayer_C = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C);
        // The lure position is mapped through layer C's animation matrix so the point-deduction
        // effect appears at the lure on screen.
        Vector2 vLtPos = stageMapLayer_C.stageTransform.aniMatrix.MultiplyVector2(WellMadeFishingGut.shared.vLure);

        // Fail point 감소
        if (GUIStageSinglePoint.shared != null)
        {
            GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.fishingFail_Deduct, vLtPos); // Fail time
        }
        // The penalty depends on the previous state: a miss before FISHING hides the float view
        // and adds the hooking-failed bad amount, while a miss during FISHING hides the fishing
        // controls and adds the missing bad amount.
        if (prevState != enANGLER_ACTION_STATE.FISHING)
        {
            GUIFloatCamera.shared.Hide();
            FishingFloatAni.shared.Hide();
            proAngler.AddBad(FishGaugeInfo.shared.BadGugaeAdd_hookingFailed);
            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.BAD, FishGaugeInfo.shared.BadGugaeAdd_hookingFailed);
        }
        else
        {
            if (GUIFishingRodControl.shared != null)
                GUIFishingRodControl.shared.Hide();
            if (GUIFishingStickControl.shared != null)
                GUIFishingStickControl.shared.Hide();
            if (GUIFishingReel.shared != null)
                GUIFishingReel.shared.Hide();
            if (GUIFishingComboBase.shared != null)
                GUIFishingComboBase.shared.Hide();
            proAngler.AddBad(FishGaugeInfo.shared.BadGugaeAdd_missing);
            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.BAD, FishGaugeInfo.shared.BadGugaeAdd_missing);
        }
        FishingSilhouetteAni.shared.FadeHide(fWaitingTime);

        // 커모리가... 화냄.
        if (FishGrade.isBigFish(SmartFish.shared.grade) == true)
            SESoundManager.shared.PlayClip(enSoundType.CHARACTER, (int)enSECharacter.VOICE_Bad_Middle);
        else
            SESoundManager.shared.PlayClip(enSoundType.CHARACTER, (int)enSECharacter.VOICE_Bad_Small);

        SmartFish.shared.GoodBye();

        // The music is brought back in StateOff with a delayed fade-in.
        BGMScript.shared.SetFadeOut(2.0f); // 잠시나마 BGM fadeout

        BF2Stage.shared.GetCurrentMap().stageTransform.UnFocus(-1000, 1.0f); // 배경이동.

        // Assistant speech, when enabled: a miss from BITE always speaks, a miss from FISHING
        // speaks only when bad is strictly above 50, and other previous states stay silent.
        if (StageManager.shared.GetbEnable_SpecialSpeech(enPLAYER_LEVEL_STEP.STEP_1) == true)
        {
            if (prevState == enANGLER_ACTION_STATE.BITE)
                ProAssistant.Speech(407310100);
            else if (prevState == enANGLER_ACTION_STATE.FISHING)
            {
                // bad 수치가 50 이상 일때 부터 보인다.
                if (UserStagePlayingData.shared.GetPlayingData().bad > 50.0f)
                    ProAssistant.Speech(407310110);
            }
        }

        // In multiplayer, the player's own entry, looked up by nickname, shows MISSING with weight
        // and bonus cleared.
        if (MultiplayData.shared.MultiplayActive)
        {
            GUIStageMultiUser guiMultiuser = GUIStageMultiUserInfo.shared.GetGUIMultiUser(MultiplayData.shared.GetMyUser().serverUserInfo.Nickname);
            if (guiMultiuser != null)
            {
                guiMultiuser.SetIndicator(enMULTI_USER_INDICATOR.MISSING);
                guiMultiuser.SetFishWeight(0.0f);
                guiMultiuser.SetFishBonus(0.0f);
            }
        }

        if (GUIStageLightTutorial.shared != null)
            GUIStageLightTutorial.shared.OffTutorial_ReelingFinger();
    }

    //------------------------------------------------------------------
    public override void FocusEnd()
    {

    }

    //------------------------------------------------------------------
    public override void StateOff(enANGLER_ACTION_STATE newState)
    {
        // BGM is set again before the delayed fade-in, undoing the fade-out started in StateOn.
        BF2Stage.shared.SetBGM();
        BGMScript.shared.SetDelayFadeIn(5.0f, 2.0f);   // 바로 올라오지 않고 5초 후에 올라오도록 포기했으니 넘어갔으니 올려 줌.   

        // 스마트 피쉬 로드 웨이팅을 해제하며, 현재 스마트 피쉬도 지우고 대기한다.
        SmartFish.shared.FishResourceUnLoad();

        // 낚시 떼거지 실패시 처리
        if (StageMultiItem.shared != null && StageMultiItem.shared.isHasItemTime(enMULTI_ITEM.HELP_FISHES) && EffectFishGroup.shared != null)
        {
            // The fish group effect is shown again only while the HELP_FISHES item time is active
            // and the effect exists.
            EffectFishGroup.shared.ShowFishGroup();
        }
    }
};


//======================================================================
//
//
//  입질신호를 받았을때의 상태
//
//
//======================================================================
public class AnglerActionNibble : AnglerActionBase
{
    public AnglerActionNibble(ProAngler proAngler_) : base(proAngler_)
    {
    }
    //------------------------------------------------------------------
    public override enANGLER_ACTION_STATE GetState()
    {
        return enANGLER_ACTION_STATE.NIBBLE;
    }
    //------------------------------------------------------------------
    public override void FixedUpdate()
    {

    }
    //------------------------------------------------------------------
    public override void PlayEnd()
    {

    }

    //------------------------------------------------------------------
    public override void AddAccelerometer(Vector3 vAcc, float fDelta)
    {
        // The raw reading is used with no dead zone; any sample with magnitude of at least 1.5
        // moves to HOOKING, checked on each call while in this state.
        float fMag = vAcc.magnitude;
        // 덜컹 소리가 나면 입질이라 판단.
        if (fMag >= 1.5f)
        {
            proAngler.SetState(enANGLER_ACTION_STATE.HOOKING);
        }
    }

    public override void StateOn(enANGLER_ACTION_STATE prevState)
    {
        // The bite animation is started when the state is entered; an enabled special speech adds
        // the assistant's line.
        proAngler.SetAnimation(enANGLER_ANI.FISHING_BITE);
        proAngler.GetAnimationPlay().bEndAnimation = false;
        proAngler.GetAnimationPlay().SetMaxLoopCnt(0);

        if (StageManager.shared.GetbEnable_SpecialSpeech(enPLAYER_LEVEL_STEP.STEP_1) == true)
            ProAssistant.Speech(407310070);
    }


    public override void StateOff(enANGLER_ACTION_STATE newState)
    {

    }
}
