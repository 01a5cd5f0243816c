/*
 * Shows a ranking dialog for weekly aquarium scores and friend scores, and lets the player open an
 * aquarium from either list. Creating the component through Show runs Awake, which asks the server
 * for the top 50 rankings; the UI is built only when the GET_AQUA_RANKING reply arrives and fills
 * the shared weekly list. touchBegin then switches between the weekly list and a friend list,
 * opens a nickname search, or visits the selected row, and GetUserAquariumResult loads another
 * user's aquarium before changing scene. The static privateShared allows one live instance, and
 * bTouchDisabled blocks input during the opening transition and while the keyboard is open.
 * ExitProcess shrinks the panel, and its end callback destroys the object and calls the stored
 * close delegate.
 */
using System;

using UnityEngine;
using System.Collections.Generic;


public class GUIAquariumOfTheWeek : BFPacketHandler
{
    /// <summary>
    /// Root panel, centred on screen and scaled for the open and close transitions; OnDestroy
    /// destroys it along with every child.
    /// </summary>
    private PlayObjectPanel playObjectRootPanel;

    private AnimationPlay aniBackgroundImage;

    private SETextMesh_Play txtDialogName;
    private SETextMesh_Play txtAquariumOfTheWeekNotice;

    private SpritePlay sprBackButton;

    private SpritePlaySETextMesh_Play sprTxtRankTab;
    private SpritePlaySETextMesh_Play sprTxtIDTab;
    private SpritePlaySETextMesh_Play sprTxtAquariumPointTab;
    private SpritePlaySETextMesh_Play sprTxtCharmPointTab;
    private SpritePlaySETextMesh_Play sprTxtTotalPointTab;

    /// <summary>
    /// Row index into listAquariumUserInfoScroll.listContainer of the checked user, or -1 when no
    /// row is checked. It is reset whenever the list is rebuilt, so a stale index never points into
    /// a new list.
    /// </summary>
    private int selectedAquariumOfTheWeekUserIndex = -1;

    private GUIScroll<GUIAquariumOfTheWeekScrollContainer> listAquariumUserInfoScroll;

    /// <summary>
    /// Countdown in seconds, lowered in FixedUpdate; each time it drops below zero the rows switch
    /// between profile picture and level image, then it restarts at 2.
    /// </summary>
    private float fProfilePictureToggleTime = 2.0f;

    /// <summary>
    /// Called once the close transition ends. Show overwrites it and OnDestroy clears it.
    /// </summary>
    public static CloseDialog_End deleCloseDialog_End;

    private SpritePlay sprAquariumOfTheWeekButton;
    private SpritePlay sprAquariumOfTheFriendButton;
    private SpritePlay sprSearchIDButton;
    private SpritePlay sprAquariumVisitButton;

    /// <summary>
    /// The live instance, or null. Set in Awake and cleared in OnDestroy, so Show creates at most
    /// one dialog at a time.
    /// </summary>
    static GUIAquariumOfTheWeek privateShared = null;

    /// <summary>
    /// Which view the next toggle shows: true means pictures, false means level images. It flips
    /// after each toggle.
    /// </summary>
    private bool bProfilePicture = false;

    /// <summary>
    /// While true, touchBegin and BackPressed ignore input. Set when the open transition starts and
    /// when the keyboard opens; cleared when the transition ends or the keyboard reports back.
    /// </summary>
    private bool bTouchDisabled = false;

    protected override void Awake()
    {
        base.Awake();
        // Set before the request goes out so IsValidShared already reports true while the reply is
        // pending.
        privateShared = this;

        // Only the request is sent here. PrivateShow runs later from ServerEventHandler, so
        // nothing is on screen until the ranking reply arrives.
        Request(requestSend_GetAquariumRanking);
    }

    /// <summary>
    /// Used as the cancel path of the retry dialog and after an error reply. Destroying the object
    /// runs OnDestroy, which frees the singleton slot.
    /// </summary>
    bool CancelGetAquariumRanking()
    {
        Destroy(gameObject);
        return true;
    }

    /// <summary>
    /// With a connection it asks the server for 50 ranking entries. Without one it opens a retry
    /// dialog whose retry callback is this same method, so a retry runs through the same check
    /// again.
    /// </summary>
    bool requestSend_GetAquariumRanking(bool connect)
    {
        if (connect == true)
        {
            BFProxyServer.shared.Server.GetAquaRanking(50);
            return true;

        }
        else
        {
            OpenRetryDialog(requestSend_GetAquariumRanking, CancelGetAquariumRanking);
            return false;
        }
    }

    protected override void ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch (code)
        {
            case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_AQUA_RANKING:
                {
                    // A reply that arrives while no request is pending is ignored. Clearing the
                    // flag first means a duplicate reply is dropped.
                    if (bWaitingResponse == false)
                        break;

                    bWaitingResponse = false;

                    if (retCode != 0)
                    {
                        GUIGlobalDialog.Create_Confirm(CancelGetAquariumRanking)
                            .Show(401060290);
                    }
                    else
                    {
                        // param1 carries the ranking array for this event code. The shared list is
                        // cleared first, so each reply replaces the old rows.
                        CyleDor.Ranking.Prilevik.Comm2Prilevik.UserRankingInfo[] ri = (CyleDor.Ranking.Prilevik.Comm2Prilevik.UserRankingInfo[])param1;

                        UserMessengerCommunity.shared.listAquariumOfTheWeekData.Clear();

                        foreach (CyleDor.Ranking.Prilevik.Comm2Prilevik.UserRankingInfo r in ri)
                        {
                            UserAquariumOfTheWeekData Data = new UserAquariumOfTheWeekData();
                            Data.userSN = r.m_userSN;
                            Data.userID = r.m_param1;
                            Data.name = r.m_nickname;
                            // m_score is the total and m_scoreParam is the charm part. For
                            // example, a score of 1500 with a param of 300 gives an aquarium score
                            // of 1200 and a charm score of 300.
                            Data.aquariumScore = (int)(r.m_score - r.m_scoreParam);
                            Data.charmScore = (int)r.m_scoreParam;
                            Data.rank = (int)r.m_ranking;

                            UserMessengerCommunity.shared.listAquariumOfTheWeekData.Add(Data);
                        }
                        // Builds the UI from the list that was just filled.
                        PrivateShow();
                    }
                    break;
                }
            case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
                {
                    // A retry is offered only when the connection drops while this dialog's
                    // ranking request is still waiting.
                    if (bWaitingResponse == true &&
                        delegateSendPacket_Called == requestSend_GetAquariumRanking)
                    {
                        OpenRetryDialog(requestSend_GetAquariumRanking, CancelGetAquariumRanking);
                    }
                    bWaitingResponse = false;
                }
                break;
        }
    }

    public static bool IsValidShared()
    {
        return privateShared != null;
    }

    /// <summary>
    /// The callback is stored even when a dialog already exists, so a later caller replaces the
    /// close callback of the current dialog.
    /// </summary>
    public static void Show(CloseDialog_End deleDialogEnd)
    {
        deleCloseDialog_End = deleDialogEnd;

        if (privateShared != null)
            return;

        // The new component's Awake sets privateShared and starts the server request.
        GameObject GO = new GameObject("aquaWorldGO");
        GO.AddComponent<GUIAquariumOfTheWeek>();
    }

    /// <summary>
    /// Hides the aquarium's own UI and builds this dialog on top. It uses PlayObjectRoot when one
    /// exists, and otherwise the current GUI root.
    /// </summary>
    void PrivateShow()
    {
        AquariumPlay.shared.HideAquariumMainUIs(true);

        if (PlayObjectRoot.shared != null)
            playObjectRootPanel = PlayObjectPanel.CreatePanel(PlayObjectRoot.shared);
        else
            playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());

        playObjectRootPanel.SetPosition(BF2Screen.center);

        // The root panel sits at the screen centre, and this child is moved back by the same
        // amount. Children therefore use screen coordinates from the top-left, while scaling the
        // root still pivots on the centre.
        PlayObjectPanel parentGUIObjectPanel = PlayObjectPanel.CreatePanel(playObjectRootPanel);
        parentGUIObjectPanel.SetPosition(-BF2Screen.center);

        Init_UIs(parentGUIObjectPanel);

        Init_Scroll(parentGUIObjectPanel);

        // Input is registered under the same key that OnDestroy passes to DEL_DelegateMethod and
        // DEL_DelegateMethod_BackPressed. Both calls must keep matching keys.
        InputControl.shared.ADD_DelegateMethod
        (
            touchBegin,
            null,
            null,
            -39997
        );

        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, -39997);

        // The panel starts at scale 0 and grows to full size over one second. Touch stays off
        // until TransitionEndDelegate_Open runs.
        playObjectRootPanel.SetScale(0f);

        playObjectRootPanel.UpdateAnimationRecursively();

        PlayObjectTransitionScale.CreateTransition(
            playObjectRootPanel,
            Vector2.one, 1.0f,
            -1000, TransitionEndDelegate_Open
        );

        bTouchDisabled = true;

    }

    /// <summary>
    /// Returns false while touch is disabled, so the back key is not consumed during a transition
    /// or while the keyboard is open.
    /// </summary>
    private bool BackPressed()
    {
        if (bTouchDisabled)
        {
            return false;
        }

        ExitProcess();

        return true;

    }

    void TransitionEndDelegate_Open(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        // Once the dialog covers the screen, the stage map is turned off. ExitProcess turns it
        // back on before the close transition.
        BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(false);

        bTouchDisabled = false;
    }

    void Init_UIs(PlayObjectBase parentBase)
    {
        aniBackgroundImage = AnimationPlay.CreateAnimationPlay
        (
            parentBase, BF2FilePath.UI + "RANKING/RANKING.ANI", 0
        );

        aniBackgroundImage.SetPosition(BF2Screen.center);

        txtDialogName = SETextMesh_Play.CreateTextMeshPlay(parentBase, 404010190);
        txtDialogName.SetLeftCenterAlignment();
        txtDialogName.SetPosition(90.0f, 54.0f);

        txtAquariumOfTheWeekNotice = SETextMesh_Play.CreateTextMeshPlay(parentBase, 404020060);
        txtAquariumOfTheWeekNotice.SetLeftCenterAlignment();
        txtAquariumOfTheWeekNotice.SetPosition(90.0f, 100.0f);

        sprBackButton = SpritePlay.CreateSpritePlay(
                parentBase, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0
            );

        sprBackButton.SetPosition(842.0f, 62.0f);

        // Each column header pairs a sprite frame with a label at the same position. The ID header
        // is the one exception: its label sits 30 units left of its sprite.
        sprTxtRankTab = new SpritePlaySETextMesh_Play(
            SpritePlay.CreateSpritePlay(
                parentBase, BF2FilePath.MESSENGER + "MESSENGER.ISP", 19
            ),
            SETextMesh_Play.CreateTextMeshPlay(parentBase, 404010210)
        );
        sprTxtRankTab.spr.SetPosition(122.0f, 136.0f);
        sprTxtRankTab.txt.SetPosition(122.0f, 136.0f);

        sprTxtIDTab = new SpritePlaySETextMesh_Play(
            SpritePlay.CreateSpritePlay(
                parentBase, BF2FilePath.MESSENGER + "MESSENGER.ISP", 16
            ),
            SETextMesh_Play.CreateTextMeshPlay(parentBase, 404010220)
        );
        sprTxtIDTab.spr.SetPosition(317.0f, 136.0f);
        sprTxtIDTab.txt.SetPosition(287.0f, 136.0f);

        sprTxtAquariumPointTab = new SpritePlaySETextMesh_Play(
            SpritePlay.CreateSpritePlay(
                parentBase, BF2FilePath.MESSENGER + "MESSENGER.ISP", 13
            ),
            SETextMesh_Play.CreateTextMeshPlay(parentBase, 404010230)
        );
        sprTxtAquariumPointTab.spr.SetPosition(480.0f, 136.0f);
        sprTxtAquariumPointTab.txt.SetPosition(480.0f, 136.0f);

        sprTxtCharmPointTab = new SpritePlaySETextMesh_Play(
            SpritePlay.CreateSpritePlay(
                parentBase, BF2FilePath.MESSENGER + "MESSENGER.ISP", 13
            ),
            SETextMesh_Play.CreateTextMeshPlay(parentBase, 404010240)
        );
        sprTxtCharmPointTab.spr.SetPosition(643.0f, 136.0f);
        sprTxtCharmPointTab.txt.SetPosition(643.0f, 136.0f);

        sprTxtTotalPointTab = new SpritePlaySETextMesh_Play(
            SpritePlay.CreateSpritePlay(
                parentBase, BF2FilePath.MESSENGER + "MESSENGER.ISP", 13
            ),
            SETextMesh_Play.CreateTextMeshPlay(parentBase, 404010250)
        );
        sprTxtTotalPointTab.spr.SetPosition(806.0f, 136.0f);
        sprTxtTotalPointTab.txt.SetPosition(806.0f, 136.0f);

        // Bottom row of buttons, each scaled to 0.8. The visit button uses the YES style, and the
        // other three use NEUTRAL.
        sprAquariumOfTheWeekButton = GUIHelperClass.CreateButton(
            parentBase, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 404010020
        );
        sprAquariumOfTheWeekButton.SetScale(0.8f, 0.8f);
        sprAquariumOfTheWeekButton.SetPosition(146.0f, 594.0f);

        sprAquariumOfTheFriendButton = GUIHelperClass.CreateButton(
            parentBase, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 404010030
        );
        sprAquariumOfTheFriendButton.SetScale(0.8f, 0.8f);
        sprAquariumOfTheFriendButton.SetPosition(331.0f, 594.0f);

        sprSearchIDButton = GUIHelperClass.CreateButton(
            parentBase, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 404010050
        );
        sprSearchIDButton.SetScale(0.8f, 0.8f);
        sprSearchIDButton.SetPosition(516.0f, 594.0f);

        sprAquariumVisitButton = GUIHelperClass.CreateButton(
            parentBase, enGUI_GLOBAL_DIALOG_BTN.YES, 404010060
        );
        sprAquariumVisitButton.SetScale(0.8f, 0.8f);
        sprAquariumVisitButton.SetPosition(814.0f, 594.0f);
    }

    void Init_Scroll(PlayObjectBase parentBase)
    {
        // The vertical list is created first. Then rows are added from the cached weekly data, and
        // the scroll limits are computed after every row has been added.
        listAquariumUserInfoScroll = GUIScroll<GUIAquariumOfTheWeekScrollContainer>.Create(
                parentBase,
                SCROLL_TYPE.VERTICAL,
                104.0f, 854.0f, 156.0f, 546.0f, 39.0f, 10, 15.0f, -2,

                Vector2.zero,					// listPosition,
                new Vector2(960.0f, 156.0f),	// listOutBoundaryLTPosition,
                new Vector2(0.0f, 546.0f),		// listOutBoundaryRBPosition
                new Vector2(960f, 94.0f)		// scrollBarOffset,
            );
        listAquariumUserInfoScroll.SetDelegateMethod(
            deleProcessButtons,
            deleProcessScrollInButtons,
            deleProcessScroll,
            deleProcessButtonsLate,
            deleAquariumOfTheWeekScrollListUserLevelAnimation

        );

        for (int i = 0; i < UserMessengerCommunity.shared.listAquariumOfTheWeekData.Count; ++i)
        {
            // A row counts as the player's own when its nickname equals the local user name.
            bool isMyProfile = UserProfileInfo.shared.GetUserName().Equals(
                UserMessengerCommunity.shared.listAquariumOfTheWeekData[i].name
            );

            GUIAquariumOfTheWeekScrollContainer aquariumOfTheWorldContainer =
                new GUIAquariumOfTheWeekScrollContainer(
                listAquariumUserInfoScroll.listRootObjectPanel,
                UserMessengerCommunity.shared.listAquariumOfTheWeekData[i],
                isMyProfile, false );

            listAquariumUserInfoScroll.AddItem(aquariumOfTheWorldContainer, i);
        }

        listAquariumUserInfoScroll.CalculateScrollMinimumY();
        listAquariumUserInfoScroll.RefreshScrollList();
    }

    /// <summary>
    /// Looks up a string by table id and does nothing if no entry exists.
    /// </summary>
    public void SetDialogName(uint tableId)
    {
        BF2TableElementString d = BF2Table.shared.GetElement_STRING(tableId);

        if (d != null)
            txtDialogName.textMesh.SetText(d.GetString());
    }

    /// <summary>
    /// Restarts the rank-level animation only on rows whose panel is active. Inactive rows and rows
    /// without an animation are skipped.
    /// </summary>
    void deleAquariumOfTheWeekScrollListUserLevelAnimation()
    {
        foreach (GUIAquariumOfTheWeekScrollContainer container in listAquariumUserInfoScroll.listContainer)
        {
            if (container.parentObjectPanel.gameObject.activeSelf == false)
                continue;

            if (container.aniRankLevelImage != null)
                container.aniRankLevelImage.SetResetAnimation();
        }
    }

    /// <summary>
    /// Hit areas are checked in order and the first match wins. Returning true consumes the touch.
    /// The column headers swallow taps but do nothing with them.
    /// </summary>
    public bool touchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (bTouchDisabled)
        {
            return false;
        }

        if (sprTxtRankTab.spr.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            return true;

        if (sprTxtIDTab.spr.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            return true;

        if (sprTxtAquariumPointTab.spr.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            return true;

        if (sprTxtCharmPointTab.spr.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            return true;

        if (sprTxtTotalPointTab.spr.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            return true;

        if (sprBackButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            ExitProcess();

            return true;
        }

        if (sprAquariumOfTheWeekButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            BF2Sound.PlayButtonPush();

            // The notice text is shown only on the weekly list. If it is already active, the
            // weekly list is on screen and the tap only plays a sound.
            if (txtAquariumOfTheWeekNotice.IsActive() == true)
                return true;

            listAquariumUserInfoScroll.InitScrollPosition();
            selectedAquariumOfTheWeekUserIndex = -1;

            SetDialogName(404010190);

            txtAquariumOfTheWeekNotice.Active();

            // Existing row objects are destroyed and the container list cleared before rows are
            // rebuilt from the cached weekly data. No new server request is made.
            listAquariumUserInfoScroll.listRootObjectPanel.GetPlayObjectManager().DestroyAllObject(false);
            listAquariumUserInfoScroll.ClearContainerList();

            for (int i = 0; i < UserMessengerCommunity.shared.listAquariumOfTheWeekData.Count; ++i)
            {
                bool isMyProfile = UserProfileInfo.shared.GetUserName().Equals(
                    UserMessengerCommunity.shared.listAquariumOfTheWeekData[i].name
                );

                GUIAquariumOfTheWeekScrollContainer aquariumOfTheWorldContainer =
                    new GUIAquariumOfTheWeekScrollContainer(
                    listAquariumUserInfoScroll.listRootObjectPanel,
                    UserMessengerCommunity.shared.listAquariumOfTheWeekData[i],
                    isMyProfile, false );

                listAquariumUserInfoScroll.AddItem(aquariumOfTheWorldContainer, i);
            }

            listAquariumUserInfoScroll.CalculateScrollMinimumY();
            listAquariumUserInfoScroll.RefreshScrollList();

            return true;
        }

        if (sprAquariumOfTheFriendButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            BF2Sound.PlayButtonPush();

            // An inactive notice means the friend list is already shown, so the tap does nothing
            // more.
            if (txtAquariumOfTheWeekNotice.IsActive() == false)
                return true;

            listAquariumUserInfoScroll.InitScrollPosition();
            selectedAquariumOfTheWeekUserIndex = -1;

            SetDialogName(404010200);

            txtAquariumOfTheWeekNotice.InActive();

            // Friends come ranked from the local friend group, so no server round trip is needed
            // here.
            List<ElmeMex.Game.BigFish2.FriendInfo> friendList = BFProxyServer.shared.Server.Me.FriendGroup.GetRankedFriends(1u);

            listAquariumUserInfoScroll.listRootObjectPanel.GetPlayObjectManager().DestroyAllObject(false);
            listAquariumUserInfoScroll.ClearContainerList();

            int rank = 1;
            foreach (ElmeMex.Game.BigFish2.FriendInfo friend in friendList)
            {
                UserAquariumOfTheWeekData Data = new UserAquariumOfTheWeekData();

                Data.userSN = friend.FriendUserInfo.m_userSN;
                Data.userID = friend.FriendUserInfo.m_userID;
                Data.name = friend.FriendUserInfo.m_nickname;
                // The stored level is lowered by one and clamped at 0; a level of 1 becomes 0. For
                // the player's own row, the local profile level and flag replace it.
                Data.level = friend.FriendUserInfo.m_level - 1;

                if (Data.level < 0)
                    Data.level = 0;

                bool isMyProfile = UserProfileInfo.shared.GetUserName().Equals(Data.name);

                if (isMyProfile == true)
                {
                    Data.level = (int)UserProfileInfo.shared.level;
                    Data.nationalFlag = UserProfileInfo.shared.nationalflag;
                }
                else
                {
                    Data.nationalFlag = (enNATIONAL_FLAG)friend.FriendUserInfo.m_countryCode;
                }

                // Point1 holds the total and Point2 the charm part. For example, a total of 900
                // with 200 charm gives an aquarium score of 700.
                Data.charmScore = (int)friend.FriendUserInfo.m_mapPoints[1u].Point2;
                Data.aquariumScore = (int)friend.FriendUserInfo.m_mapPoints[1u].Point1 - Data.charmScore;
                Data.rank = rank++;


                GUIAquariumOfTheWeekScrollContainer aquariumOfTheWorldContainer =
                    new GUIAquariumOfTheWeekScrollContainer(
                        listAquariumUserInfoScroll.listRootObjectPanel,
                        Data,
                        isMyProfile,
                        true
                    );

                // rank has already been incremented, so rank - 2 is the zero-based row index. The
                // first friend has rank 1 and sits at index 0.
                listAquariumUserInfoScroll.AddItem(aquariumOfTheWorldContainer, rank - 2);
            }

            listAquariumUserInfoScroll.CalculateScrollMinimumY();
            listAquariumUserInfoScroll.RefreshScrollList();

            return true;
        }

        if (sprSearchIDButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            BF2Sound.PlayButtonPush();

            // Opens the keyboard with empty initial text and a table string as its title. Touch
            // stays disabled until DelegateMethod_SearchUserNameInputResult runs.
            GUIGlobalKeyboardInput.GetKeyboardInput().Open(
                TouchScreenKeyboardType.EmailAddress,
                string.Empty,
                BF2Table.shared.GetElement_STRING(401060040).GetString()
            );                      // 닉네임

            GUIGlobalKeyboardInput.GetKeyboardInput().delegate_stateChange = DelegateMethod_SearchUserNameInputResult;

            bTouchDisabled = true;

            return true;
        }

        if (sprAquariumVisitButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            // The visit button needs a checked row. Without one it shows a confirm dialog instead.
            if (selectedAquariumOfTheWeekUserIndex >= 0)
            {
                if (AquariumPlay.shared != null)
                {
                    AquariumPlay.shared.DeleteFishFoods();
                }

                // The row's displayed nickname decides the target. The player's own name goes
                // straight to their own aquarium, not in visit mode. Any other name asks the
                // server for that user's aquarium.
                string userNameTemp = listAquariumUserInfoScroll.listContainer[selectedAquariumOfTheWeekUserIndex].sprTxtUserName.txt.textMesh.GetText();

                if (UserProfileInfo.shared.GetUserName().Equals(userNameTemp))
                {
                    AquariumPlay.bOtherPlayerEnterAquarium = false;
                    UserAquariumInfo.SetbVisitMode(false);
                    BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM, true);
                    BF2Sound.PlayButtonPush();
                }
                else
                {
                    PacketHandler_GetUserAquarium.GetUserAquarium(
                        userNameTemp, 0,
                        GetUserAquariumResult
                    );
                }
            }
            else
            {
                BF2Sound.PlayButtonPush();
                GUIGlobalDialog.Create_Confirm(null).Show(411060030);
            }

            return true;
        }

        return false;
    }

    void TransitionEndDelegate_ExitButton(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        Destroy(gameObject);

        if (deleCloseDialog_End != null)
            deleCloseDialog_End();
    }

    /// <summary>
    /// Touch is turned back on before the empty check, so cancelling or entering nothing still
    /// unlocks the dialog.
    /// </summary>
    public void DelegateMethod_SearchUserNameInputResult(enGLOBAL_INPUT_STATE state, string text)
    {
        bTouchDisabled = false;

        if (text.Length == 0)
        {
            return;
        }

        // Searching for the player's own nickname enters their own aquarium directly, with no
        // server request.
        if (UserProfileInfo.shared.GetUserName().Equals(text))
        {
            AquariumPlay.bOtherPlayerEnterAquarium = false;
            UserAquariumInfo.SetbVisitMode(false);
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM, true);
        }
        else
        {
            PacketHandler_GetUserAquarium.GetUserAquarium(
                text, 0,
                GetUserAquariumResult
            );
        }
    }

    void GetUserAquariumResult(ElmeMex.Game.BigFish2.UserAquarium userAquarium, List<byte> aquas, uint retCode)
    {
        // This return code exits with no dialog. The next code has its own message, and any other
        // non-zero code shows the generic error.
        if (retCode == 99999999)
        {
            return;
        }
        if (retCode == 120110013u)
        {
            GUIGlobalDialog.Create_Confirm(null).Show(401060320);
            return;
        }
        if (retCode != 0)
        {
            GUIGlobalDialog.Create_Confirm(null).Show(401060290);
        }
        else
        {
            // The close transition starts first; the aquarium data is then loaded into the shared
            // aquarium info before the scene change.
            ExitProcess();

            UserAquariumInfo.SetbVisitMode(true);
            // The returned aquarium is loaded into slot 0. Each byte in aquas is then treated as
            // an index into aquariumAll, and that aquarium is marked enabled.
            UserAquariumInfo.Shared().GetAquariumData().aquariumAll[0].LoadFromServer(userAquarium.Aquarium, false);
            UserAquariumInfo.visitUserAqaurium = userAquarium;
            foreach (byte aquaType in aquas)
            {
                UserAquariumInfo.Shared().GetAquariumData().aquariumAll[aquaType].enabled = true;
            }

            // Tells the aquarium scene that it is showing another player's aquarium, and under
            // which nickname.
            AquariumPlay.bOtherPlayerEnterAquarium = true;
            AquariumPlay.enterAquariumOtherUserName = userAquarium.Nickname;
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM, true);
        }
    }

    /// <summary>
    /// Returns false and does nothing else.
    /// </summary>
    bool deleProcessButtons(BF2Touch touch)
    {
        return false;
    }

    /// <summary>
    /// Only the first row whose check button contains the touch is handled. The old mark is cleared
    /// only when the stored index is still within the current list, so -1 or an index from an
    /// earlier list is skipped.
    /// </summary>
    void deleProcessScrollInButtons(BF2Touch touch)
    {
        for (int i = 0; i < listAquariumUserInfoScroll.listContainer.Count; ++i)
        {
            if (listAquariumUserInfoScroll.listContainer[i].sprCheckButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            {
                if (BF2Math.InRange(selectedAquariumOfTheWeekUserIndex, 0, listAquariumUserInfoScroll.listContainer.Count - 1))
                {
                    listAquariumUserInfoScroll.listContainer[selectedAquariumOfTheWeekUserIndex].sprCheckButtonMark.InActive();
                }

                listAquariumUserInfoScroll.listContainer[i].sprCheckButtonMark.Active();

                selectedAquariumOfTheWeekUserIndex = i;

                break;
            }
        }
    }

    void deleProcessScroll(BF2Touch touch)
    {
    }

    void deleProcessButtonsLate(BF2Touch touch)
    {
    }

    /// <summary>
    /// Does nothing until PrivateShow has built the scroll list. After that it advances the scroll
    /// each fixed step and runs the picture/level toggle timer.
    /// </summary>
    void FixedUpdate()
    {
        if (listAquariumUserInfoScroll == null)
            return;

        listAquariumUserInfoScroll.UpdateScroll();

        fProfilePictureToggleTime -= Time.deltaTime;

        if (fProfilePictureToggleTime < 0.0f)
        {
            // The timer restarts at 2 rather than carrying the overshoot, so each cycle lasts at
            // least two seconds. The first toggle shows level images because bProfilePicture
            // starts false.
            fProfilePictureToggleTime = 2.0f;

            if (bProfilePicture == true)
            {
                foreach (GUIAquariumOfTheWeekScrollContainer item in listAquariumUserInfoScroll.listContainer)
                {
                    item.SetViewFacebookPicture();
                }
            }
            else
            {
                foreach (GUIAquariumOfTheWeekScrollContainer item in listAquariumUserInfoScroll.listContainer)
                {
                    item.SetViewLevelImage();
                }
            }

            bProfilePicture = !bProfilePicture;
        }
    }

    /// <summary>
    /// Shrinks the root from full size to zero over half a second. The transition's end callback
    /// destroys the dialog and fires the close delegate.
    /// </summary>
    private void ExitProcess()
    {
        BF2Sound.PlayButtonPush();

        BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(true);

        playObjectRootPanel.SetScale(1.0f);

        playObjectRootPanel.UpdateAnimationRecursively();

        PlayObjectTransitionScale.CreateTransition(
            playObjectRootPanel,
            Vector2.zero, 0.5f,
            -1000, TransitionEndDelegate_ExitButton
        );
    }

    /// <summary>
    /// Destroys the UI, then clears the static callback and singleton so Show can create a new
    /// dialog. Input handlers are removed with the key they were added under.
    /// </summary>
    protected override void OnDestroy()
    {
        if (playObjectRootPanel != null)
        {
            playObjectRootPanel.Destroy();
        }

        if (listAquariumUserInfoScroll != null)
            listAquariumUserInfoScroll.Destroy();

        base.OnDestroy();

        deleCloseDialog_End = null;

        privateShared = null;

        InputControl.shared.DEL_DelegateMethod(-39997);

        InputControl.shared.DEL_DelegateMethod_BackPressed(-39997);
    }
}
