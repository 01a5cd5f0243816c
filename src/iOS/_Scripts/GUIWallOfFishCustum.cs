/*
 * Scene root for the wall-of-fish screen: it registers itself in the root object manager under
 * 100000, attaches GUIWallOfFishes, and on each fixed step lets MultiplayData check for match
 * requests.
 */
using UnityEngine;

public class GUIWallOfFishCustum : BF2Stage_Transform {

    public static GUIWallOfFishCustum shared;

	
    protected override void Awake()
    {
        base.Awake();

        GUIWallOfFishCustum.shared = this;

        PlayObjectRoot.shared.playObjectManager.Insert(100000, this);

        gameObject.AddComponent<GUIWallOfFishes>();
    }

    void FixedUpdate() {
        MultiplayData.shared.CheckRequestMatchingAndShow();
    }
	
    protected override void OnDestroy() 
    {
        base.OnDestroy();

        GUIWallOfFishCustum.shared = null;
	}
}
