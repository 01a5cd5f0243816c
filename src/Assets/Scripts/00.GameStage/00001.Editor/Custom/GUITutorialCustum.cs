/*
 * Tutorial screen root that builds the tutorial components and polls multiplayer matching on each
 * fixed tick.
 */
using UnityEngine;

public class GUITutorialCustum : BF2Stage_Transform
{
    public static GUITutorialCustum shared;

    protected override void Awake()
    {
        base.Awake();
        // This must come before AddComponent, because Unity runs each added component's Awake at
        // once and GUITutorialGuide.Awake reads this shared instance.
        GUITutorialCustum.shared = this;
        PlayObjectRoot.shared.playObjectManager.Insert(100000, this);
        base.gameObject.AddComponent<GUITutorialMain>();
        base.gameObject.AddComponent<GUITutorialGuide>();
        base.gameObject.AddComponent<GUIAchievementReward>();
    }

    private void FixedUpdate()
    {
        MultiplayData.shared.CheckRequestMatchingAndShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GUITutorialCustum.shared = null;
    }
}
