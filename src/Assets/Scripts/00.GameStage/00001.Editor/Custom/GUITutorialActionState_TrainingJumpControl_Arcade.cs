/*
 * Runs a jump-reaction drill in which the fish is steered left and right in turn. Each round warms
 * up with a short swim and then a head shake. The stage then freezes, with an arrow and text over
 * the jumping fish, until the angler's fishing direction is opposite the fish and the forward
 * value matches the fish's shake. SetupTraningDirection resets every phase flag for a round, and
 * FixedUpdate moves through the phases. After two successes on each side, the fish-stamina
 * explanation state takes over.
 */
using UnityEngine;

public class GUITutorialActionState_TrainingJumpControl_Arcade : ActionStepStateBase
{
    private SmartFishActionSwim smartActionSwim;

    private SmartFishActionTutorialSwim smartActionTutorialSwim;

    private AnglerActionFishing anglerFishing;

    private AnimationPlay aniArrow;

    private SETextMesh_Play textExplain;

    /// <summary>
    /// Successful rounds per side. The first round on a side uses an UP shake and later rounds use
    /// DOWN; the drill ends when both counts reach 2.
    /// </summary>
    private int leftCount;

    private int rightCount;

    private float fSwimTime;

    /// <summary>
    /// FixedUpdate checks the phase flags in this order: warm-up, then the swim timer while this
    /// flag is false, then bWaitingSwim after a success.
    /// </summary>
    private bool bWaitingReaction;

    private float fReactionContinuesTime;

    private bool bWaitingSwim;

    private bool bWaitingWarmingUpSwim;

    private float fSwamingUpSwimTime;

    /// <summary>
    /// Blinks the rod control's down button. It is started in each round and ended on a correct
    /// reaction.
    /// </summary>
    private PlayObjectBlink blink;

    public override void FixedUpdate()
    {
        this.blink.FixedUpdate();
        // Swimming turns on from 1 s and off at 2 s. On the 2 s tick both calls run, so the swim
        // stops that same tick and the fish switches to HEAD_SHAKE.
        if (this.bWaitingWarmingUpSwim)
        {
            this.fSwamingUpSwimTime += Time.deltaTime;
            if (this.fSwamingUpSwimTime >= 1f)
            {
                this.smartActionTutorialSwim.SetbSwim(true);
            }
            if (this.fSwamingUpSwimTime >= 2f)
            {
                this.smartActionTutorialSwim.SetbSwim(false);
                this.bWaitingWarmingUpSwim = false;
                SmartFish.shared.SetState(enSMART_FISH_ACTION_STATE.HEAD_SHAKE);
                ProAssistant.HideSpeech();
            }
        }
        else if (!this.bWaitingReaction)
        {
            // After 0.5 s of head shake, the stage freezes and the cues are placed on the jump
            // fish's rect centre, with the text 100 units above it.
            this.fSwimTime += Time.deltaTime;
            if (this.fSwimTime >= 0.5f)
            {
                // Pausing only when nothing is paused keeps at most one pause level here, so a
                // single UnPause releases it.
                if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount == 0)
                {
                    BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
                }
                this.bWaitingReaction = true;
                SERect fishRect;
                SmartFish.shared.aniJumpFish.GetBoundaryRect(out fishRect);
                Vector2 position = fishRect.center;
                this.aniArrow.SetPosition(position);
                this.aniArrow.gameObject.SetActive(true);
                position.y += 100f;
                this.textExplain.SetPosition(position);
                this.textExplain.gameObject.SetActive(true);
            }
        }
        else if (this.bWaitingSwim)
        {
            // Waits for the fish to return to TUTORIAL_SWIM before starting the next round.
            if (SmartFish.shared.state == enSMART_FISH_ACTION_STATE.TUTORIAL_SWIM)
            {
                if (this.leftCount == 2 && this.rightCount == 2)
                {
                    GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainFishStamina());
                }
                else
                {
                    // Negating the value flips the side, which relies on LEFT and RIGHT being
                    // numeric opposites. From a LEFT start, the rounds go LEFT UP, RIGHT UP, LEFT
                    // DOWN, RIGHT DOWN, and the fourth success gives counts of 2 and 2.
                    enSMART_FISH_DIRECTION nextDirection = (enSMART_FISH_DIRECTION)((int)SmartFish.shared.direction * -1);
                    if (nextDirection == enSMART_FISH_DIRECTION.RIGHT)
                    {
                        if (this.rightCount == 0)
                        {
                            this.SetupTraningDirection(enSMART_FISH_DIRECTION.RIGHT, enSMART_FISH_SHAKE.UP);
                        }
                        else
                        {
                            this.SetupTraningDirection(enSMART_FISH_DIRECTION.RIGHT, enSMART_FISH_SHAKE.DOWN);
                        }
                    }
                    else if (this.leftCount == 0)
                    {
                        this.SetupTraningDirection(enSMART_FISH_DIRECTION.LEFT, enSMART_FISH_SHAKE.UP);
                    }
                    else
                    {
                        this.SetupTraningDirection(enSMART_FISH_DIRECTION.LEFT, enSMART_FISH_SHAKE.DOWN);
                    }
                }
            }
        }
        else if ((int)SmartFish.shared.direction == (int)this.anglerFishing.fishingDirection * -1 && (int)SmartFish.shared.fishShake == (int)this.anglerFishing.fishingForward)
        {
            // This is a correct reaction: the stage resumes, the cues hide, the success counts on
            // the fish's side, and bWaitingSwim holds until the next round.
            if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount > 0)
            {
                BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
            }
            this.aniArrow.gameObject.SetActive(false);
            this.textExplain.gameObject.SetActive(false);
            this.fReactionContinuesTime += Time.deltaTime;
            this.blink.End();
            ProAngler.shared.ControlSuccess(false, false);
            if (SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT)
            {
                this.leftCount++;
            }
            else if (SmartFish.shared.direction == enSMART_FISH_DIRECTION.RIGHT)
            {
                this.rightCount++;
            }
            this.bWaitingSwim = true;
        }
        else if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount == 0)
        {
            // Any other input keeps the stage frozen.
            BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
        }
    }

    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }

    /// <summary>
    /// Starts a round. It releases the pause, sets the side and shake, clears every timer and flag,
    /// and arms the warm-up. It then shows the guide and speech for that side and leaves the fish
    /// in TUTORIAL_SWIM with swimming off, so the warm-up decides when it moves.
    /// </summary>
    private void SetupTraningDirection(enSMART_FISH_DIRECTION direction, enSMART_FISH_SHAKE fishShake)
    {
        if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount > 0)
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
        }
        SmartFish.shared.direction = direction;
        SmartFish.shared.fishShake = fishShake;
        this.smartActionTutorialSwim.SetbSwim(false);
        this.fSwimTime = 0f;
        this.bWaitingReaction = false;
        this.fReactionContinuesTime = 0f;
        this.bWaitingSwim = false;
        this.fSwamingUpSwimTime = 0f;
        this.bWaitingWarmingUpSwim = true;
        if (SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT)
        {
            GUIStageTutorial.shared.aniJumpGuide.SetAnimation(4);
            ProAssistant.Speech(407110240u, 99999f);
        }
        else
        {
            GUIStageTutorial.shared.aniJumpGuide.SetAnimation(3);
            ProAssistant.Speech(407110230u, 99999f);
        }
        this.blink.Start();
        this.textExplain.textMesh.SetTable(406020040u);
        GUIStageTutorial.shared.aniJumpGuide.bEndAnimation = false;
        GUIStageTutorial.shared.aniJumpGuide.SetMaxLoopCnt(1);
        GUIStageTutorial.shared.aniJumpGuide.gameObject.SetActive(true);
        SmartFish.shared.SetState(enSMART_FISH_ACTION_STATE.TUTORIAL_SWIM);
        this.smartActionTutorialSwim.SetbSwim(false);
    }

    /// <summary>
    /// The first side is LEFT unless the swim action reports that it cannot move during the
    /// reaction time. The blink is created ended so it stays idle until the first round.
    /// </summary>
    public override void StateOn()
    {
        this.aniArrow = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI + "TUTORIAL/UI_TUTORIAL.ANI", 16);
        this.aniArrow.gameObject.SetActive(false);
        this.textExplain = SETextMesh_Play.CreateTextMeshPlay(GUIStageCustum.shared, 0u);
        this.textExplain.SetCenterAlignment();
        this.textExplain.gameObject.SetActive(false);
        this.anglerFishing = (ProAngler.shared.actions[8] as AnglerActionFishing);
        this.smartActionSwim = (SmartFish.shared.actions[2] as SmartFishActionSwim);
        this.smartActionTutorialSwim = (SmartFish.shared.actions[5] as SmartFishActionTutorialSwim);
        SmartFish.shared.direction = enSMART_FISH_DIRECTION.LEFT;
        bool canMove = this.smartActionSwim.CanMoveDuringSwimReactionTime();
        if (!canMove)
        {
            SmartFish.shared.direction = enSMART_FISH_DIRECTION.RIGHT;
        }
        this.blink = new PlayObjectBlink(GUIFishingRodControl.shared.aniDOWN, 0.5f, new Color(0.5f, 0.5f, 0.5f, 1f));
        this.blink.End();
        this.SetupTraningDirection(SmartFish.shared.direction, enSMART_FISH_SHAKE.UP);
    }

    /// <summary>
    /// Releases any pause still held and destroys the arrow and text this state created.
    /// </summary>
    public override void StateOff()
    {
        if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount > 0)
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
        }
        GUIStageTutorial.shared.aniJumpGuide.gameObject.SetActive(false);
        this.smartActionTutorialSwim.SetbSwim(false);
        this.aniArrow.Destroy();
        this.textExplain.Destroy();
        ProAssistant.HideSpeech();
    }

    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return false;
    }
}
