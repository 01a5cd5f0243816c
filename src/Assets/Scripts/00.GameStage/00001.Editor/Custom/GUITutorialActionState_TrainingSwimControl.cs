/*
 * Runs the swim-direction drill. In each round the fish swims one way for a second, then the stage
 * freezes until the angler's fishing direction is opposite the fish. Holding that direction lets
 * the stage run; once the held time reaches the difficulty's swim reaction time, a success is
 * counted and the fish flips side. After two successes per side, the jump-control explanation
 * state takes over.
 */
using UnityEngine;

public class GUITutorialActionState_TrainingSwimControl : ActionStepStateBase
{
    private SmartFishActionSwim smartActionSwim;

    private SmartFishActionTutorialSwim smartActionTutorialSwim;

    private AnglerActionFishing anglerFishing;

    private int leftCount;

    private int rightCount;

    private float fSwimTime;

    /// <summary>
    /// False while the fish swims freely, and true once the stage is frozen for the reaction.
    /// </summary>
    private bool bWaitingReaction;

    /// <summary>
    /// Time the correct direction has been held. It is reset only when a round starts, so releasing
    /// and pressing again keeps the time already gathered.
    /// </summary>
    private float fReactionContinuesTime;

    public override void FixedUpdate()
    {
        if (!this.bWaitingReaction)
        {
            this.fSwimTime += Time.deltaTime;
            if (this.fSwimTime >= 1f)
            {
                // Pausing only when nothing is paused lets a single UnPause release this state's
                // pause.
                if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount == 0)
                {
                    BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
                }
                this.bWaitingReaction = true;
            }
        }
        else if ((int)SmartFish.shared.direction == (int)this.anglerFishing.fishingDirection * -1)
        {
            if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount > 0)
            {
                BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
            }
            // For example, with a 1.5 s reaction time the success lands on the first tick at which
            // the sum reaches 1.5.
            this.fReactionContinuesTime += Time.deltaTime;
            float swimReactionTime = FishDifficultInfo.shared.GetSwimReactionTime(SmartFish.shared.GetDifficultRampage());
            if (this.fReactionContinuesTime >= swimReactionTime)
            {
                ProAngler.shared.ControlSuccess(false, false);
                if (SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT)
                {
                    this.leftCount++;
                }
                else if (SmartFish.shared.direction == enSMART_FISH_DIRECTION.RIGHT)
                {
                    this.rightCount++;
                }
                // Sides alternate, so from a LEFT start the counts go 1/0, 1/1, 2/1, 2/2.
                if (this.leftCount == 2 && this.rightCount == 2)
                {
                    GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_ExplainJumpControl());
                }
                else
                {
                    // Negating the enum value flips between LEFT and RIGHT.
                    this.SetupTraningDirection((enSMART_FISH_DIRECTION)((int)SmartFish.shared.direction * -1));
                }
            }
        }
        else if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount == 0)
        {
            // In the wrong direction the stage stays frozen, but the held time is kept.
            BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
        }
    }

    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
    }

    /// <summary>
    /// Releases the pause, sets the side, turns swimming on, clears the round timers and shows that
    /// side's animation and speech.
    /// </summary>
    private void SetupTraningDirection(enSMART_FISH_DIRECTION direction)
    {
        if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount > 0)
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
        }
        SmartFish.shared.direction = direction;
        this.smartActionTutorialSwim.SetbSwim(true);
        this.fSwimTime = 0f;
        this.bWaitingReaction = false;
        this.fReactionContinuesTime = 0f;
        if (SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT)
        {
            GUIStageTutorial.shared.aniTutorial.SetAnimation(2);
            ProAssistant.Speech(407120220u, 99999f);
        }
        else
        {
            GUIStageTutorial.shared.aniTutorial.SetAnimation(1);
            ProAssistant.Speech(407120210u, 99999f);
        }
        GUIStageTutorial.shared.aniTutorial.bEndAnimation = false;
        GUIStageTutorial.shared.aniTutorial.SetMaxLoopCnt(1);
        GUIStageTutorial.shared.aniTutorial.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first side is LEFT unless the swim action reports that it cannot move during the
    /// reaction time.
    /// </summary>
    public override void StateOn()
    {
        this.anglerFishing = (ProAngler.shared.actions[8] as AnglerActionFishing);
        this.smartActionSwim = (SmartFish.shared.actions[2] as SmartFishActionSwim);
        this.smartActionTutorialSwim = (SmartFish.shared.actions[5] as SmartFishActionTutorialSwim);
        SmartFish.shared.direction = enSMART_FISH_DIRECTION.LEFT;
        bool canMove = this.smartActionSwim.CanMoveDuringSwimReactionTime();
        if (!canMove)
        {
            SmartFish.shared.direction = enSMART_FISH_DIRECTION.RIGHT;
        }
        this.SetupTraningDirection(SmartFish.shared.direction);
    }

    public override void StateOff()
    {
        if (BF2Stage.shared.GetCurrentMap().stageTransform.pauseCount > 0)
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
        }
        GUIStageTutorial.shared.aniTutorial.gameObject.SetActive(false);
        this.smartActionTutorialSwim.SetbSwim(false);
        ProAssistant.HideSpeech();
    }

    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return false;
    }
}
