/*
 * Scene root for the world map: it registers itself in the root object manager under 100000 and
 * holds a static shared reference while alive. It also attaches the world-map GUI components, a
 * quick-match panel when multiplay is active and three select-detail panels otherwise. It serves
 * as an IPlayObjectManager by exposing its own game object, object manager and layer, and
 * FixedPlay forwards each step to that manager.
 */
using UnityEngine;

public class GUIWorldMapCustum : PlayObjectBase, IPlayObjectManager {

    public static GUIWorldMapCustum shared;

	// Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        GUIWorldMapCustum.shared = this;

        PlayObjectRoot.shared.playObjectManager.Insert (100000, this);

        gameObject.AddComponent<GUIWorldMapWholeViewBtns>();
		gameObject.AddComponent<GUIWorldMapLockInfos>();
		gameObject.AddComponent<GUIWorldMapLockInfos_Minigame>();
		gameObject.AddComponent<GUIAchievementReward>();
        if(MultiplayData.shared.MultiplayActive) {
            gameObject.AddComponent<GUIWorldMapQuickMatch>();
        }else {
            gameObject.AddComponent<GUIWorldMapSelectDetail>();
            gameObject.AddComponent<GUIWorldMapSelectDetail_Minigame>();
            gameObject.AddComponent<GUIWorldMapSelectDetail_PhotoStudio>();
        }
    }

	// 선물받기 완료시
	void ReceiveGiftComplete()
	{
	}
	
    public void FixedPlay() {
        playObjectManager.FixedPlay();
    }
    
    protected override void OnDestroy() {
        base.OnDestroy();

        GUIWorldMapCustum.shared = null;
	}

    /* custum must be implement IPlayObjectManager */
    public GameObject GetGameObject() {
        return gameObject;
    }
    public PlayObjectManager GetPlayObjectManager() {
        return playObjectManager;
    }
    public void SetLayerInManager(int nLayer) {
        // The layer is stored in nLayerInManager and GetLayerInManager returns it unchanged.
        nLayerInManager = nLayer;
    }
    public int GetLayerInManager() {
        return nLayerInManager;
    }
    public override enPlayObjectType GetPlayObjectType() {
		return enPlayObjectType.GUI_CUSTUM;
    }
    /// <summary>
    /// The interface's Destroy has an empty body; the shared reference is cleared in OnDestroy.
    /// </summary>
    public void Destroy() {
    }

}
