/*
 * Pushes the player's local data to the server as one chain of uploads. TrySync creates a
 * temporary object, and its Awake publishes it as shared. Each SyncToServer callback then starts
 * the next upload in a fixed order: aquarium, stage playing, achievement, inventory, minigame
 * stage info, profile. Results of the earlier steps are ignored; only the profile result reaches
 * the caller.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class BFAllDataSyncToServer : BFPacketHandler
{
    private System.Action<bool> actionResult;

    // 공용 인터페이스.
    public static BFAllDataSyncToServer shared = null;



    public static bool TrySync( System.Action<bool> actionResult_ )
    {
		GameObject goBFAllDataSyncToServer = new GameObject("BFAllDataSyncToServer");
		goBFAllDataSyncToServer.AddComponent<BFAllDataSyncToServer>();
	
		// This works only because AddComponent runs Awake at once, which sets shared to the new
		// component.
		shared.actionResult = actionResult_;
		shared.Sync();
	
        return true;
    }

    void Sync()
    {
        // UserAquariumInfo
        UserAquariumInfo.Shared().SyncToServer( SyncToServerResult_UserAquariumInfo );
    }

    void SyncToServerResult_UserAquariumInfo( bool bResult )
    {
        // UserStagePlayingData
        UserStagePlayingData.shared.SyncToServer( SyncToServerResult_UserStagePlayingData );
    }

    void SyncToServerResult_UserStagePlayingData( bool bResult )
    {
        // UserAchievement.
        UserAchievement.shared.SyncToServer( SyncToServerResult_UserAchievement );
    }

    void SyncToServerResult_UserAchievement( bool bResult )
    {
        // UserInventoryInfo
        UserInventoryInfo.shared.SyncToServer( SyncToServerResult_UserInventoryInfo );
    }

    void SyncToServerResult_UserInventoryInfo( bool bResult )
    {
        UserStageInfo.shared.SyncMinigameToServer( SyncToServerResult_StageInfoMinigame );
    }

    void SyncToServerResult_StageInfoMinigame(bool bResult)
    {
        UserProfileInfo.shared.SyncToServer(SyncToServerResult_UserProfileInfo);       
    }
    
    void SyncToServerResult_UserProfileInfo(bool bResult)
    {
        // The callback is copied first because DestroyImmediate runs OnDestroy, which clears
        // shared. The caller's callback therefore runs after this object is gone and may start a
        // new sync.
        System.Action<bool> bTmp = this.actionResult;
        Object.DestroyImmediate(this.gameObject);
        bTmp(bResult);
    }

	protected override void Awake()
    {
        base.Awake();

		BFAllDataSyncToServer.shared = this;
        Object.DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

		BFAllDataSyncToServer.shared = null;
    }
}
