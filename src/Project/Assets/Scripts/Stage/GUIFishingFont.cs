/*
 * Shows one on-screen message animation at a time during fishing, with an optional text line, and
 * queues requests that arrive while one is playing. The public ShowFont overloads filter and route
 * each request: some kinds go to EffectSpecial, pausing requests clear the queue and cut the
 * current message, and the rest either play now or join listFontData. The private ShowFont starts
 * the animation, pauses the stage when asked, and fills, attaches and places the text. When the
 * animation ends, PlayEndDelegate releases the pause, hides everything and plays the next queued
 * entry, or calls fishingFontEnd when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIFishingFont : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static GUIFishingFont shared;

#region protected members

    /// <summary>
    /// The entry being shown. PlayEndDelegate sets its fontAni to MAX to mark that nothing is
    /// playing.
    /// </summary>
    protected internal stGUI_FISHING_FONT_DATA currentFontData;
    private AnimationPlay       aniFont;
    protected internal AnimationPlay       aniFontShaking;
    protected internal AnimationPlay       aniFireworks;
    private SETextMesh_Play     textPlay;
    private SETextMesh_Play     textPlay_ForMiniGame;
    /// <summary>
    /// First-in, first-out queue of entries waiting for aniFont to finish.
    /// </summary>
    protected internal List<stGUI_FISHING_FONT_DATA> listFontData = new List<stGUI_FISHING_FONT_DATA>();
#endregion

    /// <summary>
    /// Called when a message ends and the queue is empty.
    /// </summary>
    public DelegateMethod_FishingFontEnd fishingFontEnd;
    /// <summary>
    /// True while this object holds a stage pause. Every path that releases the pause also clears
    /// this flag, so Pause and UnPause stay paired.
    /// </summary>
    private bool bPause = false;

    void Awake()
    {
        shared = this;

        // The main message animation, centred on screen. Its end drives the queue through
        // PlayEndDelegate.
        aniFont = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI" , (int)enGUI_FISHING_FONT_ANI.EXP_NOVICE);
        aniFont.gameObject.SetActive(false);
        aniFont.SetPosition(BF2Screen.center);
        aniFont.playEndDelegate = this.PlayEndDelegate;

        aniFontShaking = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI" , (int)enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_BAD);
        aniFontShaking.gameObject.SetActive(false);
        aniFontShaking.SetPosition(480,150);

        // Fireworks played with the mastery messages; it deactivates itself when it finishes.
        aniFireworks = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "EFFECT_FIREWORKS.ANI" , 0);
        aniFireworks.gameObject.SetActive(false);
        aniFireworks.SetPosition(BF2Screen.center);
        aniFireworks.SetPlayEnd_InActivate();

        // Both text meshes are children of aniFont and start hidden. ShowFont moves textPlay onto
        // the animation's first track.
        textPlay = SETextMesh_Play.CreateTextMeshPlay(aniFont);
        textPlay_ForMiniGame = SETextMesh_Play.CreateTextMeshPlay(aniFont);
        textPlay.gameObject.SetActive(false);
        textPlay_ForMiniGame.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only aniFont is given this callback here. When it ends, any pause is released and the
    /// animation and both texts are hidden. The oldest queued entry is then shown before it is
    /// removed from the list; with an empty queue, fishingFontEnd is called instead.
    /// </summary>
    public void PlayEndDelegate(PlayObjectBase obj)
    {
        if (aniFont == obj)
        {
            if (bPause)
            {
                BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
                bPause = false;
            }
        }

        obj.gameObject.SetActive(false);
        textPlay.gameObject.SetActive(false);
        textPlay_ForMiniGame.gameObject.SetActive(false);

        currentFontData.fontAni = enGUI_FISHING_FONT_ANI.MAX;

        if (listFontData.Count > 0)
        {
            ShowFont(listFontData[0]);
            listFontData.RemoveAt(0);
        }
        else
        {
            if (fishingFontEnd != null)
            {
                fishingFontEnd();
            }
        }
    }

    /// <summary>
    /// Reports whether a message animation is playing now. ShowFont uses the same test to choose
    /// between queuing and playing.
    /// </summary>
    public bool IsShowFont()
    {
        return aniFont.gameObject.activeSelf;
    }


    /// <summary>
    /// Convenience overloads that pass tableID 0 and/or fValue 0. With fValue 0, no text is shown
    /// unless the kind always carries a string.
    /// </summary>
    public void ShowFont(enGUI_FISHING_FONT_ANI font, uint tableID, bool bPause_)
    {
        ShowFont(font, tableID, 0.0f, bPause_);
    }
    public void ShowFont(enGUI_FISHING_FONT_ANI font, bool bPause_ = false)
    {
        ShowFont(font, 0, 0.0f, bPause_);
    }
    public void ShowFont(enGUI_FISHING_FONT_ANI font, float fValue, bool bPause_ = false)
    {
        ShowFont(font, 0, fValue, bPause_);
    }

    /// <summary>
    /// テーブルIDに応じて文字を動的にセットするもの
    /// </summary>
    public void ShowFont(enGUI_FISHING_FONT_ANI font, uint tableID, float fValue, bool bPause_)
    {
        // Out-of-range kinds are ignored.
        if( font < 0 || font >= enGUI_FISHING_FONT_ANI.MAX)
        {
            return;
        }

        // HOOK_IT is handed to EffectSpecial and never queued.
        if (font == enGUI_FISHING_FONT_ANI.HOOK_IT)
        {
            EffectSpecial.shared.ShowHookIt();
            return;
        }

        // A pausing request or RAMPAGE cuts in: the queue is dropped, any held pause is released
        // and the current message is hidden, so the check below always plays this request at once.
        if( bPause_ || (font == enGUI_FISHING_FONT_ANI.RAMPAGE) )
        {
            listFontData.Clear();

            if (bPause)
            {
                BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
                bPause = false;
            }

            aniFont.gameObject.SetActive(false);
            textPlay.gameObject.SetActive(false);
            textPlay_ForMiniGame.gameObject.SetActive(false);
        }

        // For example, a GOOD that arrives while BAD plays is appended and shown when BAD's
        // animation ends.
        if (aniFont.gameObject.activeSelf)
        {
            listFontData.Add(new stGUI_FISHING_FONT_DATA(font, tableID, fValue, bPause_));
        }
        else
        {
            ShowFont(new stGUI_FISHING_FONT_DATA(font, tableID, fValue, bPause_));
        }
    }

    private void ShowFont(stGUI_FISHING_FONT_DATA fontData)
    {
        // SHOW_TIME is handed to EffectSpecial without activating aniFont.
        if (fontData.fontAni == enGUI_FISHING_FONT_ANI.SHOW_TIME)
        {
            EffectSpecial.shared.ShowShowTime();
            return;
        }

        currentFontData = fontData;

        aniFont.gameObject.SetActive(true);
        // The enum value is used directly as the animation index in FISH_JUMP_FONT.ANI.
        aniFont.SetAnimation((int)fontData.fontAni);
        aniFont.bEndAnimation = false;
        aniFont.SetMaxLoopCnt(1);
        aniFont.SetPosition(BF2Screen.center);

        // Refreshes the animation tree now, before its first track takes the text and its bounds
        // are read below.
        aniFont.UpdateAnimationRecursively();

        // A pause left from an earlier message is released before pausing again, so at most one
        // Pause is outstanding.
        if (fontData.bPause)
        {
            if (bPause)
            {
                BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
                bPause = false;
            }
            BF2Stage.shared.GetCurrentMap().stageTransform.Pause();

            bPause = fontData.bPause;
        }

        // Text appears only for a non-zero value or for kinds that always carry a string;
        // otherwise textPlay stays hidden and the message is the animation alone.
        if( (fontData.fValue != 0) ||
            (fontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_ADEPT)  ||
            (fontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_EXPERT) ||
            (fontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_MASTER) ||
            (fontData.fontAni == enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD) ||
            (fontData.fontAni == enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD_LONG) ||
            (fontData.fontAni == enGUI_FISHING_FONT_ANI.MULTI_RANKING))
        {
            // Left-aligned by default; the branches below switch most kinds to centred.
            textPlay.textMesh.SetAlignment(TextAlignment.Left);
            textPlay.textMesh.SetAnchor(TextAnchor.MiddleLeft);

            textPlay_ForMiniGame.SetCenterAlignment();


            if (fontData.fontAni == enGUI_FISHING_FONT_ANI.MULTI_RANKING)
            {
                textPlay.SetPosition(0, 0);
                textPlay.textMesh.SetTable(fontData.tableID);
                textPlay.textMesh.SetAlignment(TextAlignment.Center);
                textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);
            }
            else if ((fontData.fontAni == enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD) ||
                     (fontData.fontAni == enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD_LONG) )
            {
                textPlay.SetPosition(0, 0);
                textPlay.textMesh.SetTable(fontData.tableID);
                textPlay.textMesh.SetAlignment(TextAlignment.Center);
                textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);

                // For this one table entry, the two ProAngler probabilities are formatted into the
                // text.
                if (fontData.tableID == 401020100)
                {
                    textPlay.textMesh.SetAppendFormatInTable(0, ProAngler.shared.GetGoldenFishProbability(), ProAngler.shared.GetUpgradeFishProbability());
                }
            }
            else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_ADEPT)
            {
                // Mastery kinds use a fixed table entry formatted with the current fish's name,
                // and they also play the fireworks animation once.
                textPlay.textMesh.SetTable(401040080);
                textPlay.textMesh.SetAppendFormatInTable(0, SmartFish.table.GetElementStrName().GetString_Without_LineDelimiter());
                textPlay.textMesh.SetAlignment(TextAlignment.Center);
                textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);

                aniFireworks.gameObject.SetActive(true);
                aniFireworks.SetAnimation(1);
                aniFireworks.bEndAnimation = false;
                aniFireworks.SetMaxLoopCnt(1);
            }
            else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_EXPERT)
            {
                textPlay.textMesh.SetTable(401040070);
                textPlay.textMesh.SetAppendFormatInTable(0, SmartFish.table.GetElementStrName().GetString_Without_LineDelimiter());
                textPlay.textMesh.SetAlignment(TextAlignment.Center);
                textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);

                aniFireworks.gameObject.SetActive(true);
                aniFireworks.SetAnimation(1);
                aniFireworks.bEndAnimation = false;
                aniFireworks.SetMaxLoopCnt(1);
            }
            else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_MASTER)
            {
                textPlay.textMesh.SetTable(401040085);
                textPlay.textMesh.SetAppendFormatInTable(0, SmartFish.table.GetElementStrName().GetString_Without_LineDelimiter());
                textPlay.textMesh.SetAlignment(TextAlignment.Center);
                textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);

                aniFireworks.gameObject.SetActive(true);
                aniFireworks.SetAnimation(1);
                aniFireworks.bEndAnimation = false;
                aniFireworks.SetMaxLoopCnt(1);
            }
            else if (fontData.fValue > 0.0f)
            {
                // MINIGAME_CASTING_GOOD uses the caller's tableID and ignores fValue.
                if (fontData.fontAni == enGUI_FISHING_FONT_ANI.MINIGAME_CASTING_GOOD)
                {
                    textPlay.textMesh.SetTable(fontData.tableID);
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.GOOD ||
                         fontData.fontAni == enGUI_FISHING_FONT_ANI.WOW)
                {
                    textPlay.textMesh.SetTable(402040160);
                    textPlay.textMesh.SetAppendFormatInTable(0, fontData.fValue);
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.BAD)
                {
                    textPlay.textMesh.SetTable(402040170);
                    textPlay.textMesh.SetAppendFormatInTable(0, fontData.fValue);
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.STAMINA_UP)
                {
                    textPlay.textMesh.SetTable(402040180);
                    textPlay.textMesh.SetAppendFormatInTable(0, fontData.fValue);
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.EXP_NOVICE)
                {
                    textPlay.textMesh.SetTable(401040050);

                    // Experience kinds format the fish name, fValue, and the catch record's ratio
                    // toward the next grade scaled by 100, so 0.42 becomes 42.
                    UserFishCatchInfo catchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(SmartFish.table.UIID);

                    textPlay.textMesh.SetAppendFormatInTable(0, SmartFish.table.GetElementStrName().GetString_Without_LineDelimiter(), fontData.fValue, catchInfo.GetRatioExpForNextGrade()*100);
                    textPlay.textMesh.SetAlignment(TextAlignment.Center);
                    textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.EXP_ADEPT)
                {
                    textPlay.textMesh.SetTable(401040060);

                    UserFishCatchInfo catchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(SmartFish.table.UIID);

                    textPlay.textMesh.SetAppendFormatInTable(0, SmartFish.table.GetElementStrName().GetString_Without_LineDelimiter(), fontData.fValue, catchInfo.GetRatioExpForNextGrade()*100);
                    textPlay.textMesh.SetAlignment(TextAlignment.Center);
                    textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.EXP_EXPERT)
                {
                    textPlay.textMesh.SetTable(401040065);
                    UserFishCatchInfo catchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(SmartFish.table.UIID);

                    textPlay.textMesh.SetAppendFormatInTable(0, SmartFish.table.GetElementStrName().GetString_Without_LineDelimiter(), fontData.fValue, catchInfo.GetRatioExpForNextGrade()*100);
                    textPlay.textMesh.SetAlignment(TextAlignment.Center);
                    textPlay.textMesh.SetAnchor(TextAnchor.MiddleCenter);
                }
            }
            else if (fontData.fValue < 0.0f)
            {
                if (fontData.fontAni == enGUI_FISHING_FONT_ANI.STAMINA_DOWN)
                {
                    textPlay.textMesh.SetTable(402040190);
                    textPlay.textMesh.SetAppendFormatInTable(0, Mathf.Abs(fontData.fValue));
                }
                else if (fontData.fontAni == enGUI_FISHING_FONT_ANI.MINIGAME_CASTING_BAD)
                {
                    textPlay.textMesh.SetTable(409040100);
                    textPlay.textMesh.SetAppendFormatInTable(0, (int)fontData.fValue);
                }
            }


            
            // Detaching first leaves the text with one parent, the first track of aniFont, so it
            // moves with the animation.
            textPlay.gameObject.SetActive(true);
            textPlay.Detach();
            aniFont.GetAniTrackPlayObjectBase(0).playObjectManager.InsertToLast( textPlay);

            // Except for CUSTUM_MESSAGE_GOOD, the text is placed to the right of the animation's
            // own bounds; a width of 300 gives x 160. The (0, 0) set above for
            // CUSTUM_MESSAGE_GOOD_LONG and MULTI_RANKING is overwritten here.
            if (fontData.fontAni != enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD)
            {
                SERect rect;
                aniFont.GetBoundaryRectThisOnly(out rect);
                textPlay.SetPosition(rect.width / 2 + 10, 0);
            }
        }
    }

	/// <summary>
	/// Releases a held pause so the stage is not left paused when this object is destroyed.
	/// </summary>
	void OnDestroy()
    {
        shared = null;

        if (bPause)
        {
            BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
            bPause = false;
        }
    }
}
