/*
 * Tutorial swim state. Each step it eases speed halfway toward the difficulty's base speed, moves
 * the fish only after SetbSwim(true), and keeps the camera on it. Entering sets the line to its
 * swim state.
 */
using UnityEngine;


public class SmartFishActionTutorialSwim : SmartFishActionBase
{
    /// <summary>
    /// False until SetbSwim(true) is called; while false, speed still eases and focus still
    /// updates.
    /// </summary>
    bool bSwim;

    SmartFish_BehaviourDecision behaviourDecision = new SmartFish_BehaviourDecision();
    

    public SmartFishActionTutorialSwim(SmartFish smartFish_)
        : base(smartFish_)
    {
    }


    public override enSMART_FISH_ACTION_STATE GetState()
    {
        return enSMART_FISH_ACTION_STATE.TUTORIAL_SWIM;
    }

    public void SetbSwim(bool bSwim_)
    {
        this.bSwim = bSwim_;
    }

    public override void FixedUpdate()
    {
        float fMoveSpeed = FishDifficultInfo.shared.swimSpeed[smartFish.GetDifficultRampage()];

        smartFish.fSwimSpeed = Mathf.Lerp(smartFish.fSwimSpeed, fMoveSpeed, 0.5f);

        if (bSwim == true)
        {
            smartFish.Swim(Time.deltaTime, smartFish.fSwimSpeed, false);
        }

        smartFish.ControlFocusRect();
    }


    public override void StateOn(enSMART_FISH_ACTION_STATE prevState)
    {
        WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.SWIM);

    }

    public override void StateOff(enSMART_FISH_ACTION_STATE newState)
    {

    }


    public override void PlayEnd(PlayObjectBase obj)
    {

    }


    public override void EventOccur(AnimationEventBase eventBase)
    {
    }


    public override void FishingGutStateChange(enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState)
    {
    }

    public override void AddAccelerometer(Vector3 vAcc, float fDelta)
    {
    }

}
