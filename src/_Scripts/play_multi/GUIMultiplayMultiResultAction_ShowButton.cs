/*
 * Runs the button phase of a multiplayer result screen. StateOn shows the exit button, shows the
 * restart button only when the cached room still has opponents, starts a countdown of just under
 * 16 seconds and shows any regame requests already made. FixedUpdate runs the countdown and
 * refreshes the challenge count while this player waits. TouchBegin sends a regame request or
 * leaves the lobby for the title scene.
 */
using UnityEngine;


public class GUIMultiplayMultiResultAction_ShowButton : ActionStepStateBase
{
    public bool bWaitingOtherPlayer = false;

    private float fWaitingTime = 0.0f;

    /// <summary>
    /// The starting value 2 only makes the first compare in FixedUpdate differ. UpdateChallengeMsg
    /// stores each nonzero count it shows. A count of 0 returns early and leaves this unchanged, so
    /// the refresh is tried again on each tick.
    /// </summary>
    private int prevCount = 2;

    /// <summary>
    /// Set by the constructor, so it points at the most recently built instance.
    /// </summary>
    public static GUIMultiplayMultiResultAction_ShowButton shared = null;

    public GUIMultiplayMultiResultAction_ShowButton()
        : base()
    {
        shared = this;
    }
    
    
    public override void FixedUpdate()
    {
        // A zero timer means the countdown has ended, so nothing here runs again until StateOn
        // restarts it.
        if(fWaitingTime > 0.0f)
        {
            fWaitingTime -= Time.deltaTime;

            if(fWaitingTime <= 0.0f)
            {
                // Restart fades to transparent and exit fades back in. Exit comes back even if a
                // regame request had hidden it. TouchBegin needs alpha 1, so restart stops taking
                // taps once it starts fading.
                fWaitingTime = 0.0f;

                PlayObjectTransitionManager.shared.Remove(GUIStageMultiResult.shared.btnRestart);
                PlayObjectTransitionColor.CreateTransition(GUIStageMultiResult.shared.btnRestart, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f);

                PlayObjectTransitionManager.shared.Remove(GUIStageMultiResult.shared.btnExit);
                PlayObjectTransitionColor.CreateTransition(GUIStageMultiResult.shared.btnExit, new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.5f);

                if(bWaitingOtherPlayer)
                {
                    bWaitingOtherPlayer = false;
                }
            }
            else
            {
                if (bWaitingOtherPlayer)
                {
                    if (MultiplayData.shared.GetRegameUserCount() != prevCount)
                    {
                        UpdateChallengeMsg();
                    }
                }
            }

            // The cast truncates, so 15.99 shows 15 and 0.7 shows 0.
            GUIStageMultiResult.shared.btnRestart.GetTextMesh_Play().textMesh.SetAppendFormatInTable(0, (int)fWaitingTime);
        }
    }


    /// <summary>
    /// Hides the exit button once anyone has asked for a regame. On the first such call it also
    /// fades in the message naming the first requester. Each call writes the count and pulses the
    /// glow copy, which scales to 2x while it fades out.
    /// </summary>
    public void UpdateChallengeMsg()
    {
        int count = MultiplayData.shared.GetRegameUserCount();
        
        if (count == 0)
        {
            return;
        }

        PlayObjectTransitionManager.shared.Remove(GUIStageMultiResult.shared.btnExit);
        PlayObjectTransitionColor.CreateTransition(GUIStageMultiResult.shared.btnExit, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f);

        if (!GUIStageMultiResult.shared.textChallengeMsg.gameObject.activeSelf)
        {
            GUIStageMultiResult.shared.textChallengeMsg.SetActiveRecursively(true);
            GUIStageMultiResult.shared.textChallengeMsg.textMesh.SetAppendFormatInTable(0, MultiplayData.shared.firstRegameTryUser);

            GUIStageMultiResult.shared.textChallengeNo_Glow.gameObject.SetActive(true);

            PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.textChallengeMsg, 0.5f);
        }

        GUIStageMultiResult.shared.textChallengeNo.textMesh.SetText(" " + count.ToString());
        GUIStageMultiResult.shared.textChallengeNo_Glow.textMesh.SetText(" " + count.ToString());

        PlayObjectTransitionScale.CreateTransition(GUIStageMultiResult.shared.textChallengeNo_Glow, new Vector2(2.0f, 2.0f), 0.5f);
        PlayObjectTransitionColor.CreateTransitionFadeOut(GUIStageMultiResult.shared.textChallengeNo_Glow, 0.5f);

        GUIStageMultiResult.shared.textChallengeNo_Glow.UpdateAniMatrix();        
        GUIStageMultiResult.shared.textChallengeMsg.UpdateAnimationRecursively();

        prevCount = count;
    }


    public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // Both buttons need full opacity, so taps during a fade are ignored. Restart is tested
        // first, so a tap inside both areas counts as restart.
        if (GUIStageMultiResult.shared.btnRestart.GetColor().a == 1.0f && !bWaitingOtherPlayer && BFProxyServer.shared.CachedMultiRoom.Oppos.Count > 0 && GUIStageMultiResult.shared.btnRestart.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            BF2Sound.PlayButtonPush();
            
            bWaitingOtherPlayer = true;

            // Exit stays hidden while waiting and only returns when the countdown expires.
            PlayObjectTransitionColor.CreateTransition(GUIStageMultiResult.shared.btnExit, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f);

            MultiplayData.shared.RequestRegame();

            return true;
        }
        else if(GUIStageMultiResult.shared.btnExit.GetColor().a == 1.0f && GUIStageMultiResult.shared.btnExit.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            BF2Sound.PlayButtonPush();

            BFProxyServer.shared.Server.LeaveLobby();
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);

            return true;
        }
        return false;
    }


    public override void StateOn()
    {
        // 15.99 rather than 16 makes the truncated display start at 15.
        fWaitingTime = 15.99f;

        if (BFProxyServer.shared.CachedMultiRoom.Oppos.Count > 0)
        {
            GUIStageMultiResult.shared.btnRestart.SetActiveRecursively(true);
            PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.btnRestart, 0.25f);
        }

        GUIStageMultiResult.shared.btnExit.SetActiveRecursively(true);
        PlayObjectTransitionColor.CreateTransitionFadeIn(GUIStageMultiResult.shared.btnExit, 0.25f);

        UpdateChallengeMsg();
    }


    public override void StateOff()
    {
    }
}
