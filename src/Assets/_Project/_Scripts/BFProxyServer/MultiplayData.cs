/*
 * Holds the client-side state of a multiplayer room and reacts to proxy-server events.
 * ServerEventHandler handles friend challenge requests in every state, while room events are
 * handled only when MultiplayActive is true. Those events update dicUsers from the cached room
 * through UpdateMultiUserFromServer, keep per-user regame and offline flags, and set notification
 * flags. Dialogs and scene changes for the flags happen later in FixedUpdate, which Unity calls
 * only while the component is enabled, and the MultiplayActive setter switches that. A pending
 * challenge request is kept in its own fields until CheckRequestMatchingAndShow finds a screen
 * where it may be shown.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ElmeMex.Game.BigFish2;

/// <summary>
/// Single scene instance, reached through the static shared field set in Awake and cleared in
/// OnDestroy.
/// </summary>
public class MultiplayData : BFPacketHandler {
    public static MultiplayData shared = null;

    /// <summary>
    /// Static fields that are kept when the instance is destroyed; this class neither reads nor
    /// writes them.
    /// </summary>
    public static enMULTI_ACCESS_TYPE accessType;
    public static enMULTI_MATCH_TYPE matchType;

    protected bool bMultiplayActive;
    /// <summary>
    /// Setting the property clears the closed and left-lobby notices. It also sets the component's
    /// enabled flag, so FixedUpdate stops polling those notices while multiplay is off.
    /// </summary>
    public bool MultiplayActive {
        get {
            return bMultiplayActive;
        }
        set {
            bNOTIFY_GAME_CLOSED = false;
            bNOTIFY_USER_LEFT_LOBBY = false;
            bMultiplayActive = enabled = value;
        }
    }

    /// <summary>
    /// Results taken from the game-closed event's second parameter; the list is replaced, not
    /// merged, on each close.
    /// </summary>
    protected internal List<MultiGameResult>    listMultiGameResult;

    // multisocket data at server
    protected bool                              bStarted;

    // multisocket UI
    public bool                                 bNOTIFY_USER_LEFT_LOBBY;     // it means that server terminated this connection (maybe leaving room, changing player level : low -> middle -> high)
    /// <summary>
    /// Set by the game-closed event and used by FixedUpdate once the fishing-result popup is
    /// hidden; it also stops users from being marked offline while the room is torn down.
    /// </summary>
    public bool                                 bNOTIFY_GAME_CLOSED;         // show game closed dialog
    /// <summary>
    /// The request fields below are filled by RequestMatching and are read until the flag is
    /// cleared.
    /// </summary>
    public bool                                 bNOTIFY_REQUESTED_MATCHING;  // "Challenge Request from SN : %@"
    public uint                                 userSN_Requested_Matching;
    public string                               userName_Requested_Matching;
    /// <summary>
    /// Local time of the request; the 30-second and 5-minute checks both measure from it.
    /// </summary>
    public DateTime                             dateRequested_Matching;

    // multisocket data cache, saving last room options
    protected internal Dictionary<uint, MultiplayUser> dicUsers = new Dictionary<uint, MultiplayUser>();
    /// <summary>
    /// Keyed by user serial number. A friend request from a serial number whose stored time is less
    /// than one hour old is suppressed.
    /// </summary>
    public Dictionary<uint, DateTime> dicLastValidateRequestedTime = new Dictionary<uint, DateTime>();

    // multisocket gameplay data
    protected internal uint                     fishing_bonus;
    protected internal uint                     fishing_controlPoint;

    // multiresult
    protected internal string                   firstRegameTryUser = string.Empty;


    /// <summary>
    /// While true, CheckRequestMatchingAndShow keeps the request pending instead of showing it.
    /// </summary>
    bool    bBlockingRequesetMatching;          // no popup multi challenge on tutorial

    #region MultiUser
    /// <summary>
    /// Returns null when the local player's serial number is not in the user table, for example
    /// before the first rebuild from the room.
    /// </summary>
    public MultiplayUser GetMyUser() {
        if ( dicUsers.ContainsKey( BFProxyServer.shared.Server.Me.UserSN ) ) {
            return dicUsers[BFProxyServer.shared.Server.Me.UserSN];
        } else return null;
    }
    #endregion
    #region Regame
    public void RequestRegame() {
        // The send callback is handed to the base handler's Request, which passes it whether a
        // connection is available.
        Request( RequestSend_Regame );
    }
    /// <summary>
    /// Marks the local player ready in the cached room only when connected; the result arrives
    /// later as a SET_READY event.
    /// </summary>
    bool RequestSend_Regame( bool bConnect ) {
        if ( bConnect ) {
            BFProxyServer.shared.CachedMultiRoom.SetReady( true );
            return true;
        }
        return false;
    }
    /// <summary>
    /// Matches users by nickname and updates every user and result-screen row with that name.
    /// </summary>
    public void SetRegame( string strNickName, bool bRegame ) {
        // The count is taken before any flag changes, so firstRegameTryUser is set to the named
        // user whenever nobody was flagged before this call, even when the call clears the flag.
        int regameCount = GetRegameUserCount();

        foreach ( MultiplayUser user in dicUsers.Values ) {
            if ( user.serverUserInfo.Nickname.Equals( strNickName ) ) {
                user.bRegame = bRegame;
                if ( regameCount == 0 ) {
                    firstRegameTryUser = user.serverUserInfo.Nickname;
                }
                if ( GUIStageMultiResult.shared != null && GUIStageMultiResult.shared.userDetails != null ) {
                    foreach ( GUIStageMultiResult_UserDetail ud in GUIStageMultiResult.shared.userDetails ) {
                        if ( ud.multiUser == user ) {
                            ud.SetRegame( bRegame );
                        }
                    }
                }
            }
        }

        if ( GUIMultiplayMultiResultAction_ShowButton.shared != null ) {
            GUIMultiplayMultiResultAction_ShowButton.shared.UpdateChallengeMsg();
        }
    }
    /// <summary>
    /// Counts users whose regame flag is set; offline users count until SetRegame clears them.
    /// </summary>
    public int GetRegameUserCount() {
        int ret = 0;
        foreach ( MultiplayUser user in dicUsers.Values ) {
            if ( user.bRegame ) ret += 1;
        }
        return ret;
    }
    #endregion
    
    #region MultiSocket
    /// <summary>
    /// Rebuilds dicUsers from the cached room: users missing from the room are marked offline or
    /// removed, and users new to the room are added. With no cached room nothing changes.
    /// </summary>
    public void UpdateMultiUserFromServer() {
        if ( BFProxyServer.shared.CachedMultiRoom == null ) {
            return;
        }

        // check user's off-line
        Room room = BFProxyServer.shared.CachedMultiRoom;
        // The room's opponent list and its own user together make up the present members.
        List<DeleUser> listUser = room.Oppos;
        listUser.Add( room.User );
        // Removals are collected first and applied after the loop, because a dictionary cannot be
        // changed while its values are being enumerated.
        List<MultiplayUser> listDelUsers = new List<MultiplayUser>();
        foreach ( MultiplayUser user in dicUsers.Values ) {
            bool bContains = false;
            foreach ( DeleUser du in listUser ) {
                // Membership is checked by comparing the stored server user with each room entry
                // using ==, not by serial number.
                if ( user.serverUserInfo == du ) {
                    bContains = true;
                }
            }
            if ( !bContains ) {
                // After a game-closed notice, users are not marked offline or removed, but their
                // regame flag is still cleared below.
                if ( !bNOTIFY_GAME_CLOSED ) {
                    user.bOffline = true;
                    // Before the game starts a missing user is dropped from the table; after it
                    // starts the user is kept and only shown as offline.
                    if ( !room.IsGameStarted ) {
                        listDelUsers.Add( user );
                    } else {
                        GUIStageMultiUser guiMultiUser = GUIStageMultiUserInfo.shared.GetGUIMultiUser( user.serverUserInfo.Nickname );
                        if ( guiMultiUser != null ) {
                            guiMultiUser.SetOffline();
                        }
                    }
                }
                SetRegame( user.serverUserInfo.Nickname, false );
            }
        }
        foreach ( MultiplayUser user in listDelUsers ) {
            dicUsers.Remove( user.serverUserInfo.UserSN );
        }

        // New users are keyed by serial number; users already present keep their flags.
        foreach ( DeleUser du in listUser ) {
            if ( !dicUsers.ContainsKey( du.UserSN ) ) {
                dicUsers.Add( du.UserSN, new MultiplayUser( du ) );
            }
        }
    }
    #endregion
    
    #region awake
    /// <summary>
    /// The base Awake runs first, and then this instance is published as shared.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        shared = this;
    }
    #endregion

    #region Update
    /// <summary>
    /// Turns the notification flags set by server events into UI actions at a time when the screen
    /// can show them.
    /// </summary>
    void FixedUpdate() {

        if ( bNOTIFY_USER_LEFT_LOBBY ) {
            // The left-lobby notice stays pending until a GUI is present, no loading manager
            // exists and the full-screen fade is hidden.
            if ( BF2Global.shared.GetCurrentGUICustum() != null &&
                LoadingManager.shared == null &&
                !SEEntireFade.Shared().gameObject.activeSelf ) {

                bNOTIFY_USER_LEFT_LOBBY = false;
                // On the world map a confirm dialog is always shown, and its callback leaves
                // multiplay and returns to the title.
                if ( WorldMapManager.shared != null ) {
                    GUIGlobalDialog.Create_Confirm( NOTIFY_USER_LEFT_LOBBY ).Show( 403060140 );
                } else if ( StageManager.shared != null ) {
                    // In a stage the dialog is shown only when the result screen is hidden and no
                    // game-closed notice is pending. Otherwise the result screen's buttons are
                    // faded instead.
                    if ( !GUIStageMultiResult.shared.IsShow() && !bNOTIFY_GAME_CLOSED ) {
                        GUIGlobalDialog.Create_Confirm( NOTIFY_USER_LEFT_LOBBY ).Show( 403060140 );
                    } else if ( GUIMultiplayMultiResultAction_ShowButton.shared != null ) {
                        // It is for Result Screen transition.
                        PlayObjectTransitionManager.shared.Remove( GUIStageMultiResult.shared.btnRestart );
                        // Over 0.5 seconds, the restart button and challenge text fade to
                        // transparent and the exit button becomes fully opaque. Existing
                        // transitions are removed first so they do not compete.
                        PlayObjectTransitionColor.CreateTransition( GUIStageMultiResult.shared.btnRestart,
                                                                   new Color( 1f, 1f, 1f, 0f ),
                                                                   0.5f,
                                                                   0,
                                                                   null );
                        PlayObjectTransitionManager.shared.Remove( GUIStageMultiResult.shared.textChallengeMsg );
                        PlayObjectTransitionColor.CreateTransition( GUIStageMultiResult.shared.textChallengeMsg,
                                                                   new Color( 1f, 1f, 1f, 0f ),
                                                                   0.5f,
                                                                   0,
                                                                   null );
                        PlayObjectTransitionManager.shared.Remove( GUIStageMultiResult.shared.btnExit );
                        PlayObjectTransitionColor.CreateTransition( GUIStageMultiResult.shared.btnExit,
                                                                   new Color( 1f, 1f, 1f, 1f ),
                                                                   0.5f,
                                                                   0,
                                                                   null );
                    }
                }
            }
        }
        // The game-closed notice waits until the fishing-result popup is hidden. Then it returns
        // the angler to standing, hides the fishing effects and opens the multiplayer result
        // screen.
        if ( bNOTIFY_GAME_CLOSED && GUIStageMultiResult.shared != null && GUIPopupFishingResult.shared != null && !GUIPopupFishingResult.shared.IsShow() ) {
            bNOTIFY_GAME_CLOSED = false;

            ProAngler.shared.SetState( enANGLER_ACTION_STATE.STAND );
            SmartFish.shared.GoodBye();
            FishingSilhouetteAni.shared.gameObject.SetActive( false );
            WellMadeFishingGut.shared.gameObject.SetActive( false );
            FishingStaminaSpr.shared.gameObject.SetActive( false );
            EffectCastingTarget.shared.CastingTargetOff( true );

            GUIStageMultiResult.shared.Show();
        }
    }
    #endregion
    
    #region Challenge
    public void SetBlockingRequestMatching(bool bBlocking) {
        bBlockingRequesetMatching = bBlocking;
    }
    /// <summary>
    /// Each early return leaves bNOTIFY_REQUESTED_MATCHING set, so the request is tried again on a
    /// later call once every blocking screen or state has gone.
    /// </summary>
    public void CheckRequestMatchingAndShow() {
        if ( !bNOTIFY_REQUESTED_MATCHING ) return;
        if ( MultiplayActive ) return;
        if ( GUIGlobalDialog.bIsShowingDialog() ) return;
        if ( GUIGlobalWaitingServerResponse.Shared().IsWaiting() ) return;
        if ( !GUIGlobalWaitingServerResponse.Shared().IsHide() ) return;
        if ( SEEntireFade.Shared().gameObject.activeSelf ) return;
        if ( bBlockingRequesetMatching ) return;

        // In tournament or minigame stages the request stays pending.
        if ( StageManager.shared != null ) {
            if ( StageManager.bTournamentMode ) return;
            if ( StageManager.shared.bMinigame ) return;
        }
        // The request is deferred while both aquarium play and its editor UI exist.
        if ( AquariumPlay.shared != null && AquariumEditorUI.shared != null ) {
            // in case "My Aquarium"
            return;
        }
        if ( ShopMainManager.shared != null || MainShopCategoryUI.shared != null ) {
            return;
        }

        // An open challenge popup blocks a second one.
        if ( GUIGlobalMultiChallenge.shared    != null ) return;
        // A request older than 30 seconds is shown only as a confirm dialog with the requester's
        // name filled in. A newer one opens the challenge popup with the user's serial number.
        // Both paths clear the pending flag.
        if ( ( System.DateTime.Now - dateRequested_Matching ).TotalSeconds > 30 ) {
            bNOTIFY_REQUESTED_MATCHING = false;
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm();
            dialog.Show( 403060230 );
            dialog.text.textMesh.SetAppendFormatInTable( 0, new object[]{ userName_Requested_Matching } );
        } else {
            GUIGlobalMultiChallenge.Show( null, userName_Requested_Matching, userSN_Requested_Matching );
            bNOTIFY_REQUESTED_MATCHING = false;
        }
    }

    /// <summary>
    /// True only while a request is pending and less than 300 seconds old;
    /// CheckRequestMatchingAndShow clears the flag after 30 seconds at most.
    /// </summary>
    public bool GetbRequestMatchingRecently() {
        if ( !bNOTIFY_REQUESTED_MATCHING ) return false;

        if ( ( System.DateTime.Now - dateRequested_Matching ).TotalSeconds < 300 ) {                         // 5 minutes
            return true;
        }
        return false;
    }

    /// <summary>
    /// A new request overwrites any earlier pending one and is also passed to the messenger
    /// community list.
    /// </summary>
    public void RequestMatching( uint userSN, string userName ) {
        bNOTIFY_REQUESTED_MATCHING   = true;
        userSN_Requested_Matching    = userSN;
        userName_Requested_Matching  = userName;
        dateRequested_Matching       = System.DateTime.Now;

        UserMessengerCommunity.shared.AddRequestedMatching( userSN_Requested_Matching, userName_Requested_Matching );
    }
    #endregion

    #region Server Event
    /// <summary>
    /// The base handler runs first. The friend-request case is handled in every state, and the
    /// remaining events only while multiplay is active.
    /// </summary>
    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2) {
        base.ServerEventHandler( code, retCode, param1, param2 );
        
        switch ( code ) {
            case NOTIFY_EVENT_CODE.NOTIFY_FRIEND_REQUESTED_MATCHING:         // gift ticket request macthing from friend
                if ( retCode == 0 ) {
                    // The name stays "Unknown" only when param2 is null; a non-null value that is
                    // not a string gives null through the as-cast.
                    string name = "Unknown";
                    if ( param2 != null ) {
                        name = param2 as string;
                    }
                    // RequestMatching is called before the one-hour check, so a suppressed request
                    // is still added to the messenger list and only its notice is cleared.
                    RequestMatching( (uint)param1, name );
                    if ( dicLastValidateRequestedTime.ContainsKey( userSN_Requested_Matching ) ) {
                        if ( ( System.DateTime.Now - dicLastValidateRequestedTime[userSN_Requested_Matching] ).TotalHours < 1 ) {
                            bNOTIFY_REQUESTED_MATCHING = false;
                        }
                    }
                }
                break;
        }

        #region MultiSocket
        // While inactive, any pending response wait is dropped so the handler does not stay
        // waiting.
        if ( !MultiplayActive ) {
            bWaitingResponse = false;
            return;
        }
        switch ( code ) {
            case NOTIFY_EVENT_CODE.SET_READY:
                // The reply to this client's ready request is only acted on while a response is
                // awaited and a stage is loaded. Success flags the local player for regame, and
                // failure raises the left-lobby notice.
                if ( bWaitingResponse ) {
                    bWaitingResponse = false;
                    if ( StageManager.shared != null ) {
                        if ( retCode == 0 ) {
                            SetRegame( GetMyUser().serverUserInfo.Nickname, true );
                        } else {
                            bNOTIFY_USER_LEFT_LOBBY = true;
                        }
                    }
                }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_OPPO_SET_READY:
                // param2 carries the opponent's ready state and param1 its serial number; only a
                // true state is recorded.
                if ( (bool)param2 ) {
                    if ( StageManager.shared != null ) {
                        uint sn = (uint)param1;
                        if ( dicUsers.ContainsKey( sn ) ) {
                            SetRegame( dicUsers[sn].serverUserInfo.Nickname, true );
                        }
                    }
                }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_OPPO_PLAYED_START:
            {
                // Shows the fishing indicator for the opponent's row in the multiplayer user
                // panel.
                uint sn = (uint)param1;
                if ( dicUsers.ContainsKey( sn ) ) {
                    MultiplayUser user = dicUsers[sn];
                    if ( GUIStageMultiUserInfo.shared != null ) {
                        GUIStageMultiUser view = GUIStageMultiUserInfo.shared.GetGUIMultiUser( user.serverUserInfo.Nickname );
                        if ( view != null ) {
                            view.SetIndicator( enMULTI_USER_INDICATOR.FISHING );
                        }
                    }
                }
            }
                break;
            case NOTIFY_EVENT_CODE.PLAY_MULTI_END:
            {
                if ( GUIStageMultiUserInfo.shared != null ) {
                    GUIStageMultiUserInfo.shared.UpdateGauge();
                }
            }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_OPPO_PLAYED_END:
                if ( GUIStageMultiUserInfo.shared != null ) {
                    GUIStageMultiUserInfo.shared.UpdateGauge();

                    uint sn = (uint)param1;

                    // param2 is cast to the opponent's play result, and a failed play shows the
                    // missing indicator while a success clears it.
                    MultiPlayResult result = (MultiPlayResult)param2;
                
                    if ( dicUsers.ContainsKey( sn ) ) {
                        MultiplayUser user = dicUsers[sn];
                        GUIStageMultiUser view = GUIStageMultiUserInfo.shared.GetGUIMultiUser( user.serverUserInfo.Nickname );
                        if ( view != null ) {
                            if ( result.IsFailed ) {
                                view.SetIndicator( enMULTI_USER_INDICATOR.MISSING );
                            } else {
                                view.SetIndicator( enMULTI_USER_INDICATOR.NONE );
                            }
                        }
                    }
                }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_GAME_CLOSED:
                // Marks the game as not started and queues the result screen for FixedUpdate.
                bStarted = false;
                bNOTIFY_GAME_CLOSED = true;
                listMultiGameResult = (List<MultiGameResult>)param2;
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_ROOM_FROZEN:
                // Outside a stage the client marks itself ready as soon as the room is frozen.
                if ( StageManager.shared == null ) {
                    BFProxyServer.shared.Server.SetReady( true );
                }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_USER_ENTERED_ROOM:
            {
                // The table is cleared before the rebuild, so every current member is added fresh
                // and nobody is marked offline.
                dicUsers.Clear();
                shared.UpdateMultiUserFromServer();
            }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_OPPO_ENTERED_ROOM:
            {
                // update data from server.
                shared.UpdateMultiUserFromServer();

                // A frozen room with no opponents left means the others have gone. The world map
                // exits the room, and a stage either fades the result buttons or leaves the lobby.
                if ( BFProxyServer.shared.CachedMultiRoom.IsFrozen && BFProxyServer.shared.CachedMultiRoom.Oppos.Count == 0 ) {
                    if ( WorldMapManager.shared != null ) {
                        BFProxyServer.shared.Server.ExitRoom();
                        GUIGlobalDialog.Create_Confirm().Show( 403060130 );
                    } else {
                        // A player who asked for a regame gets the button fade and a notice.
                        // Otherwise the lobby is left only if the game had started, and the dialog
                        // callback returns to the title.
                        if ( GetMyUser().bRegame ) {
                            // It is for Result Screen transition.
                            PlayObjectTransitionManager.shared.Remove( GUIStageMultiResult.shared.btnRestart );
                            PlayObjectTransitionColor.CreateTransition( GUIStageMultiResult.shared.btnRestart,
                                                                       new Color( 1f, 1f, 1f, 0f ),
                                                                       0.5f,
                                                                       0,
                                                                       null );
                            PlayObjectTransitionManager.shared.Remove( GUIStageMultiResult.shared.textChallengeMsg );
                            PlayObjectTransitionColor.CreateTransition( GUIStageMultiResult.shared.textChallengeMsg,
                                                                       new Color( 1f, 1f, 1f, 0f ),
                                                                       0.5f,
                                                                       0,
                                                                       null );
                            PlayObjectTransitionManager.shared.Remove( GUIStageMultiResult.shared.btnExit );
                            PlayObjectTransitionColor.CreateTransition( GUIStageMultiResult.shared.btnExit,
                                                                       new Color( 1f, 1f, 1f, 1f ),
                                                                       0.5f,
                                                                       0,
                                                                       null );

                            BFProxyServer.shared.Server.LeaveLobby();
                            GUIGlobalDialog.Create_Confirm().Show( 403060150 );
                        } else if ( bStarted ) {
                            BFProxyServer.shared.Server.LeaveLobby();
                            GUIGlobalDialog.Create_Confirm( NOTIFY_USER_LEFT_LOBBY ).Show( 403060130 );
                        }
                    }
                }
            }
                break;
            // Clearing first and then rebuilding leaves dicUsers empty when the cached room is
            // null.
            case NOTIFY_EVENT_CODE.EXIT_ROOM:
                dicUsers.Clear();
                shared.UpdateMultiUserFromServer();
            break;
            case NOTIFY_EVENT_CODE.NOTIFY_USER_LEFT_LOBBY:
                {
                    bNOTIFY_USER_LEFT_LOBBY = true;
                }
                break;
            case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
                // A disconnect raises the left-lobby notice only when the client is no longer
                // joined to the lobby.
                if ( !BFProxyServer.shared.Server.IsJoinedLobby ) {
                    bNOTIFY_USER_LEFT_LOBBY = true;
                }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_ROOM_TIMEOUT:
                {
                    if ( EffectSpecial.shared != null ) {
                        EffectSpecial.shared.ShowShowTime_Multi();
                    }
                }
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_GAME_STARTED:
                {
                    // Only within a stage is the user table rebuilt and the stage scene loaded
                    // again for the new game.
                    bStarted = true;
                    if ( StageManager.shared != null ) {
                        dicUsers.Clear();
                        UpdateMultiUserFromServer();
                        BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.STAGE, true );
                    }
                }
                break;
        }
        #endregion
    }
    /// <summary>
    /// Confirm-dialog callback: it turns multiplay off, which also disables FixedUpdate, and loads
    /// the title scene; it returns true each time.
    /// </summary>
    private bool NOTIFY_USER_LEFT_LOBBY() {
        MultiplayActive = false;
        BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.MAIN_TITLE );
        return true;
    }
    #endregion

    /// <summary>
    /// The base teardown runs first, and then shared is cleared so other code sees no instance.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        shared = null;
    }
}
