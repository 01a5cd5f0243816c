/*
 * Singleton MonoBehaviour that lays out one GUIStageMultiUser card per multiplayer user in a row,
 * keeps the row ordered by score and runs each card's per-tick update. UpdateGauge turns each
 * server score into a gauge target, then UpdateRanking re-sorts the list and slides every panel to
 * its new slot. The end callbacks of those slides move the crown to a new leader and announce the
 * local player's ranking changes. FixedUpdate also plays a progress sound while any gauge is
 * moving, and Leave removes a card, pausing the stage with a dialog when fewer than two remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIStageMultiUserInfo : MonoBehaviour
{
    PlayObjectPanel panel;
    public List<GUIStageMultiUser> listMultiUser = new List<GUIStageMultiUser>();
    GUIStageMultiUser multiUserLeader;
    AnimationPlay aniCrown;

    /// <summary>
    /// Starts at -1 so the first valid ranking is always announced.
    /// </summary>
    int myPrevRanking = -1;
    public static GUIStageMultiUserInfo shared = null;
    /// <summary>
    /// Lets StopClip run only once after the sound has been started.
    /// </summary>
    bool bPlayedProgressSound;

    void Awake()
    {
        shared = this;

        panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared, "GUIStageMultiUserInfo");

        foreach (MultiplayUser multiUser in MultiplayData.shared.dicUsers.Values)
        {
            listMultiUser.Add(new GUIStageMultiUser(panel, multiUser));
        }

        // Sorting before placing puts the highest score in slot 0; the crown placement below needs
        // at least one user.
        listMultiUser.Sort(SortByGaugePos);

        for (int i = 0; i < listMultiUser.Count; i++)
        {
            listMultiUser[i].panel.SetPosition(GetUserInfoPanelPosition(i));
        }

        aniCrown = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", 5);
        aniCrown.SetScalePixelByWidth(40);
        aniCrown.SetPosition(listMultiUser[0].panel.GetPosition() + new Vector2(-7, 33));
        aniCrown.gameObject.SetActive(false);
        // The crown stays hidden and transparent until a leader with a nonzero score appears.
        aniCrown.SetColor(new Color(1f, 1f, 1f, 0f));
    }
    Vector2 GetUserInfoPanelPosition(int index)
    {
        // Spreads cards 170 px wide over a 680 px band with equal gaps: for 3 users the gap is
        // (680-510)/4 = 42.5, giving x = 150.5, 363 and 575.5.
        float fSpacing = (680f - listMultiUser.Count * 170f) / (listMultiUser.Count + 1);
        return new Vector2(108f + fSpacing + (170f + fSpacing) * index, 32f);
    }
    /// <summary>
    /// Orders by score descending, ties broken by higher UserSN first, so only identical entries
    /// compare equal.
    /// </summary>
    int SortByGaugePos(GUIStageMultiUser user1, GUIStageMultiUser user2)
    {
        if (user1.multiUser.serverUserInfo.Score > user2.multiUser.serverUserInfo.Score)
            return -1;
        else if (user1.multiUser.serverUserInfo.Score < user2.multiUser.serverUserInfo.Score)
            return 1;
        else if (user1.multiUser.serverUserInfo.UserSN > user2.multiUser.serverUserInfo.UserSN)
            return -1;
        else if (user1.multiUser.serverUserInfo.UserSN < user2.multiUser.serverUserInfo.UserSN)
            return 1;
        return 0;
    }

    public void UpdateGauge()
    {
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            Debug.Log("--- Multiplay Score : " + listMultiUser[i].multiUser.serverUserInfo.Nickname + " = " + listMultiUser[i].multiUser.serverUserInfo.Score);
            // Score is taken in hundredths and divided by the stage's clear value, capped at 1:
            // score 1500 with a clear value of 30 gives 15/30 = 0.5.
            float fAddExp = ((float)listMultiUser[i].multiUser.serverUserInfo.Score) / 100.0f;
            float fAddGauge = fAddExp / StageManager.shared.GetClearExp();
            if (fAddGauge >= 1f)
                fAddGauge = 1f;
            listMultiUser[i].SetGauge(fAddGauge, false);
		}
		
		UpdateRanking();
    }
	
    /// <summary>
    /// Returns the first card with that nickname, or null if none matches.
    /// </summary>
    public GUIStageMultiUser GetGUIMultiUser(string strNickName)
    {
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            if (listMultiUser[i].multiUser.serverUserInfo.Nickname.Equals(strNickName))
            {
                return listMultiUser[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Slide-end callback for slot 0. The crown changes only when a different user leads with a
    /// nonzero score; it fades in the first time, plays animation 10 once, and
    /// PlayEndDelegate_Crown then takes over.
    /// </summary>
    void PlayObjectTransitionEndDelegate_LeaderPosEnd(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        if (multiUserLeader != listMultiUser[0] && listMultiUser[0].multiUser.serverUserInfo.Score != 0)
        {
            if (multiUserLeader == null)
            {
			    aniCrown.gameObject.SetActive(true);
                PlayObjectTransitionColor.CreateTransitionFadeIn(aniCrown, .25f);
            }
            multiUserLeader = listMultiUser[0];
            aniCrown.SetAnimation(10);
            aniCrown.playEndDelegate = PlayEndDelegate_Crown;
            aniCrown.bEndAnimation = false;
            aniCrown.SetMaxLoopCnt(1);
        }

        // A panel gets only one slide callback, so when the leader is the local player, this
        // forwards to the ranking announcement.
        GUIStageMultiUser user = GetGUIMultiUser(MultiplayData.shared.GetMyUser().serverUserInfo.Nickname);
        if (user.panel == playObjectBase)
        {
            PlayObjectTransitionEndDelegate_MyPosEnd(transitionType, playObjectBase);
        }
    }
    /// <summary>
    /// Ranking is the panel's index in the sorted list. Zero-score users are counted only up to and
    /// including that panel, so the announcement is skipped when that count equals the list size,
    /// and also when the rank has not changed.
    /// </summary>
    void PlayObjectTransitionEndDelegate_MyPosEnd(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        int iRanking = -1;
        int nNoRankingPlayer = 0;
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            if (listMultiUser[i].multiUser.serverUserInfo.Score == 0)
            {
                nNoRankingPlayer++;
            }
            if (listMultiUser[i].panel == playObjectBase)
            {
                iRanking = i;
                break;
            }
        }

        if(nNoRankingPlayer < listMultiUser.Count && myPrevRanking != iRanking && iRanking != -1)
        {
            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MULTI_RANKING,
                403020280 + (uint)iRanking * 10, false);
            myPrevRanking = iRanking;
        }
    }

    /// <summary>
    /// The local card is found before sorting because its reference stays valid across the sort.
    /// Each panel then slides to its new slot in 1 second, with slot 0 getting the leader callback
    /// and the local card, if not first, the ranking callback.
    /// </summary>
    void UpdateRanking()
    {
        GUIStageMultiUser user = null;
        string strNickName = MultiplayData.shared.GetMyUser().serverUserInfo.Nickname;
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            if (listMultiUser[i].multiUser.serverUserInfo.Nickname.Equals(strNickName))
            {
                user = listMultiUser[i];
                break;
            }
        }

        listMultiUser.Sort(SortByGaugePos);
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            if (i == 0)
            {
                PlayObjectTransitionPosition.CreateTransition(listMultiUser[i].panel, GetUserInfoPanelPosition(i), 1.0f, 1000,
                    PlayObjectTransitionEndDelegate_LeaderPosEnd);

            }
            else if (user == listMultiUser[i])
            {
                PlayObjectTransitionPosition.CreateTransition(listMultiUser[i].panel, GetUserInfoPanelPosition(i), 1.0f, 1000,
                     PlayObjectTransitionEndDelegate_MyPosEnd);
            }
            else
            {
                PlayObjectTransitionPosition.CreateTransition(listMultiUser[i].panel, GetUserInfoPanelPosition(i), 1.0f, 1000);
            }
        }
    }

    /// <summary>
    /// After the one-shot animation 10 ends, switches the crown to animation 5 with a loop count of
    /// 0.
    /// </summary>
    public void PlayEndDelegate_Crown(PlayObjectBase obj)
    {
        if (aniCrown.CurrAniIdx == 10)
        {
            aniCrown.SetAnimation(5);
            aniCrown.bEndAnimation = false;
            aniCrown.SetMaxLoopCnt(0);
        }
    }

    public bool AllLeave()
    {
        return true;
    }
    /// <summary>
    /// Remaining cards are not repositioned here; when fewer than two remain, the stage pauses and
    /// a confirm dialog shows whose button handler returns true.
    /// </summary>
    public void Leave(string strNickName)
    {
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            if (listMultiUser[i].multiUser.serverUserInfo.Nickname.Equals(strNickName))
            {
                listMultiUser[i].panel.Destroy();
                listMultiUser[i].panel = null;
                listMultiUser.RemoveAt(i);
                break;
            }
        }

        if (listMultiUser.Count < 2)
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
            GUIGlobalDialog.Create_Confirm(new DelegateMethod_Dialog_Btn(AllLeave)).Show(403060130);
        }
    }

    public bool Disconnected_Exit()
    {
        return true;
    }

    void Disconnected()
    {
        BF2Stage.shared.GetCurrentMap().stageTransform.Pause();

        GUIGlobalDialog.Create_Confirm(new DelegateMethod_Dialog_Btn(Disconnected_Exit)).Show(403060140);
    }

    /// <summary>
    /// Updates every card, then starts sound 9 if any gauge is still moving and it isn't already
    /// playing, and stops it once after all gauges settle.
    /// </summary>
    void FixedUpdate()
    {
        bool bProgressSound = false;
        for (int i = 0; i < listMultiUser.Count; i++)
        {
            listMultiUser[i].FixedUpdate();

            if (listMultiUser[i].fGaugePos != listMultiUser[i].fToGaugePos)
            {
                bProgressSound = true;
            }
        }

        if (bProgressSound)
        {
			if(!SESoundManager.shared.isPlaying(SESoundTable.shared.GetSoundInfo(enSoundType.OBJECT, 9)))
			{
				SESoundManager.shared.PlayClip(enSoundType.OBJECT, 9);
				bPlayedProgressSound = true;
			}
        }
        else if (bPlayedProgressSound)
        {
            SESoundManager.shared.StopClip(enSoundType.OBJECT, 9);
            bPlayedProgressSound = false;
        }
    }
	
    void OnDestroy()
    {
        // Clears the static reference so it does not outlive the component.
        shared = null;
    }
}
