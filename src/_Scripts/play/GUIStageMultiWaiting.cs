/*
 * Shows the multiplayer waiting panel, with the stage name, captions and one row per joined user,
 * over a stage dimmed to half gray. After four seconds, once the full-screen fade is inactive, it
 * signals the other players once. From then on it re-checks readiness whenever an opponent signals
 * or leaves. When every opponent is signaled, it runs a countdown through a string table, restores
 * the stage color, shows the system buttons, fades the panel out and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;



public class GUIStageMultiWaiting : BFPacketHandler
{
    //-------------- Private: Variables -------------- 

    private PlayObjectPanel panelMultiInfo = null;
    private SETextMesh_Play textTitle = null;
    private SETextMesh_Play textNickNameCaption = null;
    private SETextMesh_Play textRankingCaption = null;

    private SETextMesh_Play textDifficult = null;

    private SETextMesh_Play textDescription = null;


    /// <summary>
    /// One row per user from MultiplayData, built in Awake and refreshed by CheckSignaled.
    /// </summary>
    private List<GUIStageMultiWaitingUser> listWaitingUsers = new List<GUIStageMultiWaitingUser>();

    /// <summary>
    /// Index into the countdown string table; it picks the text and sound and advances each time a
    /// countdown fade ends.
    /// </summary>
    private int countDownIndex = 0;
    /// <summary>
    /// Stops DoCountDown from starting a second countdown when several signal events arrive.
    /// </summary>
    private bool bCountDownStarted = false;

    private float fTime = 0.0f;
    private bool bSignaled = false;

    protected override void Awake()
    {
        base.Awake();

        panelMultiInfo = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);

        textTitle = SETextMesh_Play.CreateTextMeshPlay(panelMultiInfo, StageManager.shared.tableStage.GetStringNameInGame());
        textTitle.SetCenterAlignment();
        textTitle.SetPosition(480.0f, 170.0f);

        textNickNameCaption = SETextMesh_Play.CreateTextMeshPlay(panelMultiInfo, 403040250);
        textNickNameCaption.SetCenterAlignment();
        textNickNameCaption.SetPosition(350, 300);

        textRankingCaption = SETextMesh_Play.CreateTextMeshPlay(panelMultiInfo, 403040260);
        textRankingCaption.SetCenterAlignment();
        textRankingCaption.SetPosition(610, 300);

        // Parented to the stage GUI rather than the panel, so the panel's fade-out leaves it alone
        // and OnDestroy has to destroy it.
        textDescription = SETextMesh_Play.CreateTextMeshPlay(GUIStageCustum.shared, 403020230);
        textDescription.SetCenterAlignment();
        textDescription.SetPosition(480, 320);
        textDescription.gameObject.SetActive(false);

        int i = 0;
        foreach (MultiplayUser user in MultiplayData.shared.dicUsers.Values)
        {
            listWaitingUsers.Add(new GUIStageMultiWaitingUser(panelMultiInfo, user));
            // Rows are spaced 50 apart starting at y 350, in dictionary order: 350, 400, 450 and
            // so on.
            listWaitingUsers[listWaitingUsers.Count - 1].panel.SetPosition(0, 350.0f + i * 50);

            ++i;
        }

        listWaitingUsers.Sort(SortByRanking);

        StageManager.shared.SetColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));

        // Registered under 202, the same value OnDestroy passes to remove it.
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 202);
    }


    /// <summary>
    /// Puts higher MultiRank first and, on equal rank, higher UserSN first; it returns 0 only when
    /// both match.
    /// </summary>
    private int SortByRanking(GUIStageMultiWaitingUser user1, GUIStageMultiWaitingUser user2)
    {
        if (user1.multiUser.serverUserInfo.MultiRank > user2.multiUser.serverUserInfo.MultiRank)
        {
            return -1;
        }
        else if (user1.multiUser.serverUserInfo.MultiRank < user2.multiUser.serverUserInfo.MultiRank)
        {
            return 1;
        }

        if (user1.multiUser.serverUserInfo.UserSN > user2.multiUser.serverUserInfo.UserSN)
        {
            return -1;
        }
        else if (user1.multiUser.serverUserInfo.UserSN < user2.multiUser.serverUserInfo.UserSN)
        {
            return 1;
        }

        return 0;
    }


    private void Start()
    {
    }


    private void PlayObjectTransitionEndDelegate_FadeOut(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        Destroy(this);
    }


    private void PlayObjectTransitionEndDelegate_CountDownFadeOut(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        ++countDownIndex;

        // True once the index passes the last string. With three strings, the index becomes 3
        // after entry 2 fades out, and the countdown finishes.
        if (textDescription.textMesh.GetTable().Strings.Length <= countDownIndex)
        {
            GUIStageSystemBtn.shared.Show();

            // Undoes the half-gray dimming from Awake and fades the panel; this component is
            // destroyed when that fade ends.
            PlayObjectTransitionColor.CreateTransition(StageManager.shared, Color.white, 1.0f);
            PlayObjectTransitionColor.CreateTransitionFadeOut(panelMultiInfo, 1.0f, PlayObjectTransitionEndDelegate_FadeOut);
        }
        else
        {
            ShowCountDownText();
        }
    }


    private void ShowCountDownText()
    {
        textDescription.gameObject.SetActive(true);

        textDescription.textMesh.SetTable(403020240, countDownIndex);

        textDescription.SetScale(1.0f);

        textDescription.SetColor(Color.white);

        // Only the first three steps play a sound; any later step is silent.
        if (countDownIndex == 0)
        {
            SESoundManager.shared.PlayClip(enSoundType.ETC, (int)SESoundManager.enClipETC_ID.READY);
        }
        else if (countDownIndex == 1)
        {
            SESoundManager.shared.PlayClip(enSoundType.ETC, (int)SESoundManager.enClipETC_ID.GO);
        }
        else if (countDownIndex == 2)
        {
            SESoundManager.shared.PlayClip(enSoundType.ETC, (int)SESoundManager.enClipETC_ID.START);
        }

        // The last entry scales up in half a second and fades its color to transparent over one
        // second, while earlier entries scale and fade over one second. Both kinds of fade call
        // back to advance the index.
        if (textDescription.textMesh.GetTable().Strings.Length <= countDownIndex + 1)
        {
            PlayObjectTransitionScale.CreateTransition(textDescription, new Vector2(2.5f, 2.5f), 0.5f);
            PlayObjectTransitionColor.CreateTransition(textDescription, new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f, 0, PlayObjectTransitionEndDelegate_CountDownFadeOut);
        }
        else
        {
            PlayObjectTransitionScale.CreateTransition(textDescription, new Vector2(2.5f, 2.5f), 1.0f);
            PlayObjectTransitionColor.CreateTransitionFadeOut(textDescription, 1.0f, PlayObjectTransitionEndDelegate_CountDownFadeOut);
        }
    }


    public void DoCountDown()
    {
        if (bCountDownStarted)
        {
            return;
        }

        bCountDownStarted = true;

        ShowCountDownText();
    }


    private bool Cancel()
    {
        return true;
    }


    /// <summary>
    /// Quickly fades the countdown text out and shows a confirm dialog; MultSomeLeave does the same
    /// with a different message id.
    /// </summary>
    public void MultiCancel()
    {
        PlayObjectTransitionColor.CreateTransitionFadeOut(this.textDescription, 0.25f);

        GUIGlobalDialog.Create_Confirm(Cancel).Show(403060110);
    }



    public void MultSomeLeave()
    {
        PlayObjectTransitionColor.CreateTransitionFadeOut(this.textDescription, 0.25f);

        GUIGlobalDialog.Create_Confirm(Cancel).Show(403060120);
    }


    /// <summary>
    /// Returns true for every touch while the panel is waiting.
    /// </summary>
    private bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        return true;
    }

    private void CheckSignaled()
    {
        // Every row updates itself before the readiness test, even when that test returns early.
        foreach (GUIStageMultiWaitingUser waitingUser in listWaitingUsers)
        {
            waitingUser.CheckSignaled();
        }

        // Any unsignaled opponent in the cached room stops the check; with no opponents, the
        // countdown starts at once.
        foreach (DeleUser oppo in BFProxyServer.shared.CachedMultiRoom.Oppos)
        {
            if (!oppo.IsSignaled)
            {
                return;
            }
        }

        DoCountDown();
    }

    private void FixedUpdate()
    {
        fTime += Time.deltaTime;

        // Needs more than four seconds and a full-screen fade object that exists and is inactive.
        // If that object is null, signaling never happens from here.
        if (fTime > 4.0f && !(SEEntireFade.Shared() == null) && !SEEntireFade.Shared().gameObject.activeSelf && !bSignaled)
        {
            // Disabling the component stops further FixedUpdate calls, and bSignaled also guards
            // this block.
            enabled = false;

            BFProxyServer.shared.CachedMultiRoom.SignalOthers();

            CheckSignaled();

            bSignaled = true;
        }
    }    


    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch (code)
        {
            case NOTIFY_EVENT_CODE.NOTIFY_OPPO_ENTERED_ROOM:
                {
                    // A departure triggers a re-check, since the players still in the room may now
                    // all be signaled.
                    bool entered = (bool)param1;

                    if (!entered)
                    {
                        CheckSignaled();
                    }
                }
                break;


            case NOTIFY_EVENT_CODE.NOTIFY_OPPO_SIGNALED:
                {
                    CheckSignaled();
                }
                break;
        }
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The description text sits outside the panel, so it is destroyed here; the touch delegate
        // is removed by its 202 key.
        textDescription.Destroy();
        textDescription = null;

        InputControl.shared.DEL_DelegateMethod(202);
    }
}
