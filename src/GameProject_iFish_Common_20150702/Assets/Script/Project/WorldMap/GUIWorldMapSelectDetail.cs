/*
 * Builds and drives the stage-detail panel shown after a stage is picked on the world map. It
 * shows the stage's name, best grade, star record, catchable fish with mastery, and ranking
 * pictures, and lets the player pick play mode, angler and assistant before starting. Awake
 * creates every widget once under a hidden panel and restores the last saved choices. Show fills
 * the panel for WorldMapSelect.shared.tableSelectedStage and fades it in; Hide fades it out and
 * then clears the fish icons. Touches arrive through TouchBegin, gated by CheckInputEnable, and
 * purchases, tournament entry and the review reward run through dialog and packet callbacks that
 * come back into this class before a stage start writes the selections into StageManager statics.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Keeps one live instance in shared. Each selection setter writes its choice back to
/// UserProfileInfo.shared and saves it locally, so the next Awake restores it.
/// </summary>
public class GUIWorldMapSelectDetail : MonoBehaviour, StageRanking_RequestInterface
{
    /// <summary>
    /// Set here after a tournament ticket purchase succeeds and cleared by Hide.
    /// </summary>
    public bool bBuyedTournament = false;

    /// <summary>
    /// Root of every widget; its alpha is also what CheckInputEnable reads to block input during
    /// fades.
    /// </summary>
    PlayObjectPanel panel;
    /// <summary>
    /// Holds only the per-stage fish icons, gauges and mastery stars, so they can be destroyed
    /// together when the panel hides.
    /// </summary>
    PlayObjectPanel panelFishes;
    SETextMesh_Play textMapName;
    SETextMesh_Play textRemainTime;
    SETextMesh_Play textGameMode;
    SETextMesh_Play textArcade;
    SETextMesh_Play textSimulation;
    AnimationPlay aniModeCursor;
    SETextMesh_Play textCharacter;
    SETextMesh_Play textAssistant;
    SETextMesh_Play textYourFishing;
    AnimationPlay aniGoFishing;
    SpritePlay sprBack;

    AnimationPlay aniSelectCharacter;

    SpritePlay sprAssistantNone;
    AnimationPlay aniSelectAssistant;

    /// <summary>
    /// Number of filled slots in fishIDs, aniFishs and sprMasteryGauge, which are indexed in
    /// parallel; reset by every Show.
    /// </summary>
    int fishCount;

    enASSISTANT assistant = enASSISTANT.NONE;

    enSTAGE_PLAY_MODE playMode = enSTAGE_PLAY_MODE.ARCADE;

    AnimationPlay[]         aniStageStars       = new AnimationPlay[5];
    AnimationPlay           aniGrade;
    AnimationPlay           aniGuideBook;
    AnimationPlay           aniTournament;

    GUIGlobalProfilePicture picBest;
    GUIGlobalProfilePicture picMy;

    /// <summary>
    /// True from opening the review link until the delayed reward is granted; blocks all input
    /// meanwhile.
    /// </summary>
    bool                    bWaitingReviewReward = false;

    SpritePlay[]            sprCharacters       = new SpritePlay[3];

    /// <summary>
    /// Indexed by enASSISTANT value; only AL and ELECTRA get sprites here, while NONE uses
    /// sprAssistantNone.
    /// </summary>
    SpritePlay[]            sprAssistants       = new SpritePlay[(int)enASSISTANT.MAX];

    uint[] fishIDs                          = new uint[6];
    AnimationPlay[]         aniFishs            = new AnimationPlay[6];
    GUIWorldMapFishMasteryGaugeSpr[] sprMasteryGauge = new GUIWorldMapFishMasteryGaugeSpr[6];

    enANGLER                angler                  = enANGLER.ARIEL;

    /// <summary>
    /// Angler the player touched but does not own, kept so the purchase dialog and its result
    /// callback know which one to buy.
    /// </summary>
    enANGLER                trySelectAngler         = enANGLER.ARIEL;
    /// <summary>
    /// Seconds the visible ranking picture has stayed fully opaque; FixedUpdate swaps pictures once
    /// this passes 3.
    /// </summary>
    private float fPicShowTime = 0;

    public static GUIWorldMapSelectDetail shared = null;

    void Awake()
    {
        // Other code reaches this panel through shared; OnDestroy clears it again.
        shared = this;

        //필요한 리소스 미리 로드

        panel = PlayObjectPanel.CreatePanel(GUIWorldMapCustum.shared);
        // Created as a child of panel so the fish widgets follow its fade and its hiding.
        panelFishes = PlayObjectPanel.CreatePanel(panel);
        panelFishes.SetPosition(0.0f, -50.0f);

        // Stays inactive until Show runs.
        panel.gameObject.SetActive(false);

        textMapName = SETextMesh_Play.CreateTextMeshPlay(panel);
        textMapName.SetPosition(31.0f + 6.0f, 21.0f - 4.0f);

        //라인
        LinePlay.CreateLinePlay(panel, new Vector3[]
            {
                new Vector2(0.0f, 90.0f)
                , new Vector2(960.0f, 90.0f)
            },
            new Color[]
            {
                new Color(1.0f, 1.0f, 1.0f, 1.0f)
                , new Color(1.0f, 1.0f, 1.0f, 0.0f)
            }
        );

        //별
        for (int n = 0; n < aniStageStars.Length; ++n)
        {
            // Each star starts on animation 0; SetStarRecord switches the animation and SetGrade
            // positions the stars.
            aniStageStars[n] = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.EFFECT + "UI_STAR.ANI", 0);
            aniStageStars[n].SetScalePixelByWidth(45.0f);
        }

        textGameMode = SETextMesh_Play.CreateTextMeshPlay(panel, 402040070);
        textGameMode.SetPosition(37.0f, 108.0f);

        textArcade = SETextMesh_Play.CreateTextMeshPlay(panel, 402040080);
        textArcade.SetPosition(78.0f, 148.0f);

        textSimulation = SETextMesh_Play.CreateTextMeshPlay(panel, 402040100);
        textSimulation.SetPosition(280.0f, 148.0f);

        // Cursor that SetPlayMode moves under the selected mode label.
        aniModeCursor = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ANI", 12);

        textCharacter = SETextMesh_Play.CreateTextMeshPlay(panel, 402040120);
        textCharacter.SetPosition(37.0f, 216.0f);

        textAssistant = SETextMesh_Play.CreateTextMeshPlay(panel, 402040130);
        textAssistant.SetPosition(407.0f, 216.0f);

        //캐릭터
        sprCharacters[(int)enANGLER.ARIEL] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 3);
        sprCharacters[(int)enANGLER.BRANDEN] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 1);
        sprCharacters[(int)enANGLER.JOE] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 5);

        // Motions depend on ownership, so they are set right after the sprites exist.
        UpdateCharacters();

        sprCharacters[(int)enANGLER.ARIEL].SetPosition(72.0f, 294.0f);
        sprCharacters[(int)enANGLER.BRANDEN].SetPosition(156.0f, 294.0f);
        sprCharacters[(int)enANGLER.JOE].SetPosition(240.0f, 294.0f);

        sprAssistants[(int)enASSISTANT.AL] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 7);
        sprAssistants[(int)enASSISTANT.ELECTRA] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 9);

        UpdateAssistants();

        sprAssistants[(int)enASSISTANT.AL].SetPosition(450.0f, 294.0f);
        sprAssistants[(int)enASSISTANT.ELECTRA].SetPosition(530.0f, 294.0f);
        // Third assistant slot, meaning no assistant is taken.
        sprAssistantNone = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 10);
        sprAssistantNone.SetPosition(610.0f, 294.0f);

        textYourFishing = SETextMesh_Play.CreateTextMeshPlay(panel, 402040140);
        textYourFishing.SetPosition(37.0f, 364.0f);

        // The button animation index follows the current string language: 2, 4, 6 or 8 for the
        // four listed languages and 0 for any other.
        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 2);
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 4);
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 6);
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 8);
        else
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 0);

        // Stays true until GoStage clears it, which lets the button play one loop while the scene
        // changes.
        aniGoFishing.bEndAnimation = true;
        aniGoFishing.SetPosition(790.0f, 590.0f);

        sprBack = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        sprBack.SetPosition(885.0f, 50.0f);

        // Marker that SetCharacter attaches under the chosen angler's sprite; the assistant marker
        // below works the same way through SetAssistant.
        aniSelectCharacter = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ANI", 11);

        aniSelectAssistant = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ANI", 11);

        // Restores saved choices; the two markers must already exist because SetCharacter and
        // SetAssistant detach and reinsert them. A saved ELECTRA without the completed achievement
        // opens its dialog here instead of being selected.
        SetPlayMode(UserProfileInfo.shared.lastPlayedMode);

        SetAssistant(UserProfileInfo.shared.lastPlayedAssistant);

        // If the saved angler is not owned, fall back to the starting angler, which SetCharacter
        // always accepts.
        if (SetCharacter(UserProfileInfo.shared.lastPlayedAngler) == false)
        {
            SetCharacter(UserProfileInfo.shared.startAngler);
        }

        aniGrade = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.MINIGAME + "MINI_GRADE_MOVE.ANI", 0);
        aniGrade.gameObject.SetActive(false);

        // Both handlers are registered under key 305, the same key OnDestroy uses to remove them.
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 305);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 305);

        textRemainTime = SETextMesh_Play.CreateTextMeshPlay(panel, 409040021);
        textRemainTime.textMesh.SetAlignment(TextAlignment.Right);
        // Right alignment and a middle-right anchor make the text grow leftward from x 835.
        textRemainTime.textMesh.SetAnchor(TextAnchor.MiddleRight);
        textRemainTime.SetPosition(835.0f, 46.0f);

        textRemainTime.gameObject.SetActive(false);

        // Show turns the guide book and tournament buttons on or off per stage.
        aniGuideBook = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_GUIDEBOOK.ANI", 0);
        aniGuideBook.SetPosition(875.0f, 215.0f + 50.0f);

        aniTournament = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_TOURNAMENT_BOTTON.ANI", 0);
        aniTournament.SetPosition(875.0f, 115.0f + 50.0f);
    }

    /// <summary>
    /// Chooses each angler sprite's motion by ownership: an owned angler, or the profile's starting
    /// angler, gets 3, 1 or 5, any other gets the index one lower (2, 0 or 4). Also called after a
    /// character purchase succeeds.
    /// </summary>
    public void UpdateCharacters()
    {
        if (UserInventoryInfo.shared.isHasCharacter(UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.ARIEL))
            || UserProfileInfo.shared.startAngler == enANGLER.ARIEL)
        {
            sprCharacters[(int)enANGLER.ARIEL].SetMotion(3);
        }
        else
        {
            sprCharacters[(int)enANGLER.ARIEL].SetMotion(2);
        }

        if (UserInventoryInfo.shared.isHasCharacter(UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.BRANDEN))
            || UserProfileInfo.shared.startAngler == enANGLER.BRANDEN)
        {
            sprCharacters[(int)enANGLER.BRANDEN].SetMotion(1);
        }
        else
        {
            sprCharacters[(int)enANGLER.BRANDEN].SetMotion(0);
        }

        if (UserInventoryInfo.shared.isHasCharacter(UserInventoryItemID.GetCharacterTableIDByAnglerType(enANGLER.JOE))
            || UserProfileInfo.shared.startAngler == enANGLER.JOE)
        {
            sprCharacters[(int)enANGLER.JOE].SetMotion(5);
        }
        else
        {
            sprCharacters[(int)enANGLER.JOE].SetMotion(4);
        }
    }

    /// <summary>
    /// Only the ELECTRA sprite varies: motion 9 once achievement 701010040 is complete, otherwise
    /// 8.
    /// </summary>
    void UpdateAssistants()
    {
        if (UserAchievement.shared.GetAchievementState(701010040u) == enACHIEVEMENT_STATE.COMPLETE)
        {
            sprAssistants[(int)enASSISTANT.ELECTRA].SetMotion(9);
        }
        else
        {
            sprAssistants[(int)enASSISTANT.ELECTRA].SetMotion(8);
        }
    }

    /// <summary>
    /// Starts fresh: resets the selected stage's playing data, removes zero-count equipped items,
    /// saves locally, then starts like any normal run through GoStage.
    /// </summary>
    bool ContinueWithNewData()
    {
        UserStagePlayingData.shared.Init(WorldMapSelect.shared.tableSelectedStage.UIID, false, false, false);
        UserInventoryInfo.shared.RemoveEquipItemZeroCountAll();
        UserStagePlayingData.shared.SaveToLocal();
        GoStage(false);
        return true;
    }

    /// <summary>
    /// Resumes saved progress by handing the selected stage to UserStagePlayingData instead of
    /// GoStage, so the current mode, angler and assistant are not written to StageManager here and
    /// tournament mode is forced off.
    /// </summary>
    bool ContinueWithSaveData()
    {
        StageManager.bTournamentMode = false;
        UserStagePlayingData.shared.SetStageManagerEnviroment(WorldMapSelect.shared.tableSelectedStage.UIID);
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);
        return true;
    }

    /// <summary>
    /// Writes the current mode, angler, assistant and selected stage ID into StageManager statics
    /// before changing scene. In tournament mode the playing data is reset with stage ID 0 first.
    /// </summary>
    void GoStage(bool bTournament)
    {
    	StageManager.bTournamentMode = bTournament;

        if (bTournament)
        {
            UserStagePlayingData.shared.Init(0u, true, false, false);
        }

        aniGoFishing.bEndAnimation = false;
        aniGoFishing.SetMaxLoopCnt(1);

        StageManager.s_playMode = playMode;
        StageManager.s_angler = angler;
        StageManager.s_assistant = assistant;

        StageManager.stageID = WorldMapSelect.shared.tableSelectedStage.UIID;
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);
    }

    /// <summary>
    /// Called after the coin-charge notice; if coins were bought, the ticket dialog reopens so the
    /// player can retry.
    /// </summary>
    void IAPResult_ForTournamentTicket(bool buyItem)
    {
        if (true == buyItem)
        {
            ShowDialog_BuyTournamentTicket();
        }
    }

    /// <summary>
    /// Reopens the guide book dialog after coins were bought through the charge notice.
    /// </summary>
    void IAPResult_ForGuideBook(bool buyItem)
    {
        if (true == buyItem)
        {
            ShowDialog_BuyGuideBook();
        }
    }

    /// <summary>
    /// Success marks the ticket as bought; failure releases the matching block that
    /// BuyAndEnterTournament set before sending the request.
    /// </summary>
    void BuyTournamentTicket(enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param)
    {
        if (enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == nResult)
        {
            BF2Sound.PlayBuyItem();

            bBuyedTournament = true;
        }
        else
        {
            MultiplayData.shared.SetBlockingRequestMatching(false);
        }
    }

    void BuyGuideBookResult(enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param)
    {
        if (enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == nResult)
        {
            BF2Sound.PlayBuyItem();
        }
    }

    /// <summary>
    /// Yes-handler of the guide book dialog: a full inventory shows a notice, too few coins opens
    /// the coin-charge notice, otherwise the purchase request goes out with BuyGuideBookResult as
    /// callback. Returns true in every case.
    /// </summary>
    bool BuyGuideBook()
    {
        if (UserInventoryInfo.shared.IsInvenFull())
        {
            GUIGlobalDialog.Create_Confirm().Show(401060240);
        }
        else
        {
            if (UserProfileInfo.shared.coin < WorldMapSelect.shared.tableSelectedStage.GetTableGuideBook().ItemInfo.BuyPrice)
            {
                GUIGlobalCoinChargeNotice.DoNotice(IAPResult_ForGuideBook);
            }
            else
            {
                PacketHandler_BuyGoods.BuyGoods(WorldMapSelect.shared.tableSelectedStage.GetTableGuideBook().ItemInfo.GoodsCode, false, BuyGuideBookResult);
            }
        }

        return true;
    }

    /// <summary>
    /// Reads trySelectAngler, so that field must be set before this runs.
    /// </summary>
    void ShowDialog_BuyCharacter()
    {
        BF2TableElementEquip info = BF2Table.shared.GetElement_EQUIP(UserInventoryItemID.GetCharacterTableIDByAnglerType(trySelectAngler));
        
        GUIGlobalDialog diaglogInst = GUIGlobalDialog.Create_YesNo(BuyCharacter);
        diaglogInst.Show(401070030);

        // The equipment table's price fills slot 0 of the text, after Show has created it.
        diaglogInst.text.textMesh.SetAppendFormatInTable(0, info.ItemInfo.BuyPrice);
    }

    void ShowDialog_BuyTournamentTicket()
    {
        // Slot 0 of the string receives the stage name and the ticket price; Show gets both the
        // string ID and the formatted text.
        string strCombine = BF2Table.shared.GetElement_STRING(402070040).AppendFormat(0, WorldMapSelect.shared.tableSelectedStage.GetStringName().GetString(), WorldMapSelect.shared.tableSelectedStage.ItemInfo_Tournament.BuyPrice);
        GUIGlobalDialog.Create_YesNo(BuyAndEnterTournament).Show(402070040, strCombine);
    }

    void ShowDialog_BuyGuideBook()
    {
        GUIGlobalDialog diaglogInst = GUIGlobalDialog.Create_YesNo(BuyGuideBook);
        diaglogInst.Show(401070320);

        BF2TableElementEquip guidebookInfo = WorldMapSelect.shared.tableSelectedStage.GetTableGuideBook();
        diaglogInst.text.textMesh.SetAppendFormatInTable(0, guidebookInfo.ItemInfo.BuyPrice);
    }

    /// <summary>
    /// Returns false without acting while input is disabled; otherwise fades the panel out and
    /// clears the world-map selection.
    /// </summary>
    bool BackPressed()
    {
        if (CheckInputEnable() == false)
            return false;

        BF2Sound.PlayButtonPush();

        Hide();
        WorldMapSelect.shared.UnSelect();
        return true;
    }

    /// <summary>
    /// Input counts only when no review reward is pending and the panel is active and fully opaque;
    /// an alpha below 1, as during Show's fade-in or Hide's fade-out, blocks touches.
    /// </summary>
    bool CheckInputEnable()
    {
        if (bWaitingReviewReward)
            return false;

        if (panel.gameObject.activeSelf == false)
            return false;

        if (panel.aniColor.a < 1.0f)
            return false;

        return true;
    }

    /// <summary>
    /// Login check result: on success one use of the stage's tournament ticket is consumed from the
    /// inventory and the tournament starts; on failure the matching block set by EnterTournament is
    /// released.
    /// </summary>
    void SyncToServer_ForEnterTournament_Result(bool bResult)
    {
        if (bResult)
        {
            UserInvenItem item = UserInventoryInfo.shared.GetInvenInfoItemByID(WorldMapSelect.shared.tableSelectedStage.GetTableTournamentTicket().UIID);
            if (null != item)
            {
                item.UseCount(true);
                GoStage(true);
            }
        }
        else
        {
            MultiplayData.shared.SetBlockingRequestMatching(false);
        }
    }

    /// <summary>
    /// Yes-handler of the enter dialog; matching requests are blocked before the login check so
    /// none start while its result is pending.
    /// </summary>
    public bool EnterTournament()
    {
        MultiplayData.shared.SetBlockingRequestMatching(true);
        GUIGlobalLoginCheck.LoginCheckWithRetryDialog(SyncToServer_ForEnterTournament_Result);

        return true;
    }

    /// <summary>
    /// Mirrors BuyGuideBook for the tournament ticket, except that matching is blocked before the
    /// purchase request and BuyTournamentTicket releases it only on failure.
    /// </summary>
    bool BuyAndEnterTournament()
    {
        if (UserInventoryInfo.shared.IsInvenFull())
        {
            GUIGlobalDialog.Create_Confirm().Show(401060240);
        }
        else
        {
            if (UserProfileInfo.shared.coin < WorldMapSelect.shared.tableSelectedStage.GetTableTournamentTicket().ItemInfo.BuyPrice)
            {
                GUIGlobalCoinChargeNotice.DoNotice(IAPResult_ForTournamentTicket);
            }
            else
            {
                MultiplayData.shared.SetBlockingRequestMatching(true);
                PacketHandler_BuyGoods.BuyGoods(WorldMapSelect.shared.tableSelectedStage.GetTableTournamentTicket().ItemInfo.GoodsCode, false, BuyTournamentTicket);
            }
        }

        return true;
    }

    /// <summary>
    /// Tests hit areas in a fixed order and handles only the first match, returning true: guide
    /// book, tournament, back, go fishing, mode labels, anglers, assistants, the no-assistant slot,
    /// fish icons, then the best-ranking picture. Returns false when input is disabled or nothing
    /// handled the touch.
    /// </summary>
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (CheckInputEnable() == false)
            return false;

        if (aniGuideBook.gameObject.activeSelf)
        {
            // These two buttons are tested only while shown, since Show hides them for stages
            // without the matching table entry.
            if (aniGuideBook.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            {
                BF2Sound.PlayButtonPush();
                ShowDialog_BuyGuideBook();

                return true;
            }
        }

        if (aniTournament.gameObject.activeSelf)
        {
            if (aniTournament.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
            {
                // Owning a ticket asks to enter directly; otherwise the purchase dialog opens.
                if (UserInventoryInfo.shared.isHasItem(WorldMapSelect.shared.tableSelectedStage.GetTableTournamentTicket().UIID))
                {
                    GUIGlobalDialog.Create_YesNo(EnterTournament).Show(402070045);
                    BF2Sound.PlayButtonPush();
                }
                else
                {
                    ShowDialog_BuyTournamentTicket();
                    BF2Sound.PlayButtonPush();
                }
                    
                return true;
            }
        }

        if (sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BackPressed();
            return true;
        }
        if (aniGoFishing.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BF2Sound.PlayButtonPush();

			// Simulation cannot start until stage 301010010 has at least one arcade star; the
			// notice shows and nothing starts.
			if (this.playMode == enSTAGE_PLAY_MODE.SIMULATION)
		    {
			    UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(301010010);
				if (0 == stageInfo.GetStarRecord(enSTAGE_PLAY_MODE.ARCADE))
				{
					GUIGlobalDialog.Create_Confirm().Show(402060050);			
					return true;
				}
			}

            //컨티뉴가 아닐때는 그냥 시작한다.
            if (WorldMapSelect.shared.tableSelectedStage.isMinigameMap() == false && UserStagePlayingData.shared.IsContinuesDataOn(WorldMapSelect.shared.tableSelectedStage.UIID))
            {
                // A non-minigame stage with saved continue data asks whether to resume: Yes goes
                // to ContinueWithSaveData, No discards it through ContinueWithNewData.
                GUIGlobalDialog diaglogInst = GUIGlobalDialog.Create();
                diaglogInst.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, ContinueWithSaveData, 401010170);
                diaglogInst.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, ContinueWithNewData, 401010180);

                // The message depends on the saved run's mode, not the mode selected on this
                // panel.
                enSTAGE_PLAY_MODE tablePlaymode = UserStagePlayingData.shared.GetPlayingData(WorldMapSelect.shared.tableSelectedStage.UIID, false).playMode;
                if (enSTAGE_PLAY_MODE.ARCADE == tablePlaymode)
                {
                    diaglogInst.Show(402070010);
                }
                else
                {
                    diaglogInst.Show(402070015);
                }
            }
            else
            {
				ContinueWithNewData();
            }
            return true;
        }
        if (textArcade.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BF2Sound.PlayButtonPush();
            SetPlayMode(enSTAGE_PLAY_MODE.ARCADE);
            return true;
        }
        if (textSimulation.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BF2Sound.PlayButtonPush();

            // Below profile level 3, switching into simulation shows a notice, yet the mode still
            // changes right after.
            if ((enSTAGE_PLAY_MODE.SIMULATION != playMode)
            && (int)UserProfileInfo.shared.level < 3)
            {
                GUIGlobalDialog.Create_Confirm().Show(402060070);
            }

            SetPlayMode(enSTAGE_PLAY_MODE.SIMULATION);
            return true;
        }

        for (int i = 0; i < sprCharacters.Length; ++i)
        {
            if (sprCharacters[i].checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
            {
                BF2Sound.PlayButtonPush();

                // SetCharacter refuses unowned anglers; the touched index is kept so the purchase
                // dialog and its callback buy that one.
                if(false == SetCharacter((enANGLER)i))
                {
                    trySelectAngler = (enANGLER)i;
                    ShowDialog_BuyCharacter();
                }
                return true;
            }
        }

        for (int i = 0; i < sprAssistants.Length; ++i)
        {
            if (sprAssistants[i].checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
            {
                BF2Sound.PlayButtonPush();
                SetAssistant((enASSISTANT)i);
                return true;
            }
        }

        if (sprAssistantNone.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BF2Sound.PlayButtonPush();
            SetAssistant(enASSISTANT.NONE);
            return true;
        }
        
        // Only the first fishCount slots hold this stage's fish. A fish hit opens its detail info
        // but just breaks the loop, so the ranking check still runs and the method returns false
        // unless that also hits.
        for (int i = 0; i < fishCount; ++i)
        {
            SERect boundaryRect;
            aniFishs[i].GetBoundaryRect(out boundaryRect);
            if (boundaryRect.PtInRect(touch.GetLTScreenPositionRate()))
            {
                GUIWallOfFishDetailInfo.Show(fishIDs[i]);
                break;
            }
        }

        // picBest stays null until Result creates it.
        if (null != picBest && picBest.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            BF2Sound.PlayButtonPush();
            UserStagePlayInfo info = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);
            GUIGlobalStageRanking.Show(info.stageID, false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// ARCADE and SIMULATION update both labels and the cursor; any other mode is only stored.
    /// Stars and grade are refreshed afterwards because both records are kept per mode.
    /// </summary>
    void SetPlayMode(enSTAGE_PLAY_MODE mode)
    {
        if (enSTAGE_PLAY_MODE.ARCADE == mode)
        {
            textArcade.textMesh.SetTable(402040080);
            textSimulation.textMesh.SetTable(402040110);
            aniModeCursor.SetPosition(60.0f, 165.0f);
        }
        else
        {
            if (enSTAGE_PLAY_MODE.SIMULATION == mode)
            {
                textArcade.textMesh.SetTable(402040090);
                textSimulation.textMesh.SetTable(402040100);
                aniModeCursor.SetPosition(265.0f, 165.0f);
            }
        }

        UserProfileInfo.shared.lastPlayedMode = playMode = mode;
        UserProfileInfo.shared.SaveToLocal();

        SetStarRecord();
        SetGrade();
    }

    void IAPResult_ForBuyCharacter(bool buyItem)
    {
        if (true == buyItem)
        {
            ShowDialog_BuyCharacter();
        }
    }

    /// <summary>
    /// On success refreshes the angler sprites so the bought one shows as owned, then selects it,
    /// which now passes SetCharacter's ownership check.
    /// </summary>
    void BuyGoodsCharacter_Result(enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1)
    {
        if (enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == nResult)
        {
            BF2Sound.PlayBuyItem();
            UpdateCharacters();
            SetCharacter(trySelectAngler);
        }
    }

    /// <summary>
    /// Yes-handler of the character dialog. A missing table element or item info ends it quietly;
    /// too few coins opens the charge notice, whose callback reopens the dialog; otherwise the
    /// purchase request is sent. Returns true in every case.
    /// </summary>
    bool BuyCharacter()
    {
        BF2TableElement element = BF2Table.shared.GetElement(UserInventoryItemID.GetCharacterTableIDByAnglerType(trySelectAngler));
        if (null == element)
        {
            return true;
        }
        else
        {
            if (null == element.ItemInfo)
            {
                return true;
            }
        }

        if (UserProfileInfo.shared.coin < element.ItemInfo.BuyPrice)
        {
            GUIGlobalCoinChargeNotice.DoNotice(IAPResult_ForBuyCharacter);
        }
        else
        {
            PacketHandler_BuyGoods.BuyGoods_Character(element.ItemInfo.GoodsCode, false, BuyGoodsCharacter_Result);
        }

        return true;
    }

    /// <summary>
    /// Accepts the starting angler or any owned one; otherwise returns false and changes nothing.
    /// On success the selection marker moves under that angler's sprite and the choice is saved.
    /// </summary>
    bool SetCharacter(enANGLER angler_)
    {
        if ((angler_ != UserProfileInfo.shared.startAngler) && UserInventoryInfo.shared.isHasCharacter(UserInventoryItemID.GetCharacterTableIDByAnglerType(angler_)) == false)
            return false;

        // Detached first so the marker has a single parent before it goes under the new sprite.
        aniSelectCharacter.Detach();
        sprCharacters[(int)angler_].playObjectManager.InsertToLast(aniSelectCharacter);

        UserProfileInfo.shared.lastPlayedAngler = angler = angler_;
        UserProfileInfo.shared.SaveToLocal();

        return true;
    }

    /// <summary>
    /// Yes-handler of the ELECTRA dialog. Without network it only shows a notice; otherwise it
    /// opens the review URL, completes the achievement, schedules the reward, blocks input and
    /// selects ELECTRA.
    /// </summary>
    bool ElectraAchievementTry()
    {
        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
        {
            GUIGlobalDialog.Create_Confirm().Show(401060190);
            return true;
        }

        UnityEngine.Application.OpenURL(BF2Global.shared.GetReviewURL());

        // Completion must come before SetAssistant below, or SetAssistant would see the
        // achievement incomplete and open the dialog again.
        UserAchievement.shared.SetComplete(701010040u);

        StartCoroutine(MyCoroutine());

        // Set after starting the coroutine, whose first step waits one second, so the flag is
        // already true before the coroutine clears it.
        bWaitingReviewReward = true;

        UpdateAssistants();

        SetAssistant(enASSISTANT.ELECTRA);

        return true;
    }

    /// <summary>
    /// Waits one second, grants the achievement reward, then lets input through again.
    /// </summary>
    IEnumerator MyCoroutine()
    {
        yield return new WaitForSeconds(1.0f);

        GUIAchievementReward.shared.SetupReward(701010040u);

        bWaitingReviewReward = false;
    }

    void GameServerConnected_TrySyncReviewAchievement(bool bConnected)
    {
    }

    /// <summary>
    /// ELECTRA is gated by achievement 701010040: until it is complete, choosing her opens a yes/no
    /// dialog and returns without changing the selection. Otherwise the marker moves under the
    /// chosen slot, or the no-assistant slot for NONE, and the choice is saved.
    /// </summary>
    void SetAssistant(enASSISTANT assistant_)
    {
        if (assistant_ == enASSISTANT.ELECTRA)
        {
            if (UserAchievement.shared.GetAchievementState(701010040u) != enACHIEVEMENT_STATE.COMPLETE)
            {
                GUIGlobalDialog.Create_YesNo(ElectraAchievementTry).Show(402070020);

                return;
            }
        }
        
        aniSelectAssistant.Detach();

        if (assistant_ == enASSISTANT.NONE)
        {
            sprAssistantNone.playObjectManager.InsertToLast(aniSelectAssistant);
        }
        else
        {
            sprAssistants[(int)assistant_].playObjectManager.InsertToLast(aniSelectAssistant);
        }

        UserProfileInfo.shared.lastPlayedAssistant = assistant = assistant_;
        UserProfileInfo.shared.SaveToLocal();
    }

    /// <summary>
    /// Runs when Hide's fade-out ends: destroys every fish icon, gauge and mastery star, then
    /// deactivates the panel.
    /// </summary>
    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        panelFishes.playObjectManager.DestroyAllObject(false);
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the panel to alpha 0 over half a second; input is blocked from the start because the
    /// alpha drops below 1.
    /// </summary>
    public void Hide()
    {
        PlayObjectTransitionColor.CreateTransition(panel, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f, 0, PlayObjectTransitionEndDelegate);
        bBuyedTournament = false;
    }

    /// <summary>
    /// Picks the grade badge for the current mode (animation 8 for bronze, 7 for silver, 6 for any
    /// other grade) and shifts the map name right to make room when a badge shows. The stars are
    /// then placed after the name's measured right edge.
    /// </summary>
    void SetGrade()
    {
        if (null == WorldMapSelect.shared) { return; }
        if (null == WorldMapSelect.shared.tableSelectedStage) { return; }
        UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);
        enSTAGE_GRADE grade = stageInfo.GetStageBestGrade(playMode);

        if (enSTAGE_GRADE.NONE == grade)
        {
            textMapName.SetPosition(31.0f + 6.0f, 22.0f);
            aniGrade.gameObject.SetActive(false);
        }
        else
        {
            if (enSTAGE_GRADE.BRONZE == grade)
            {
                aniGrade.SetAnimation(8);
            }
            else if (enSTAGE_GRADE.SILVER == grade)
            {
                aniGrade.SetAnimation(7);
            }
            else
            {
                aniGrade.SetAnimation(6);
            }

            aniGrade.SetPosition(45.0f, 45.0f);
            aniGrade.gameObject.SetActive(true);

            textMapName.SetPosition(90.0f, 22.0f);
        }

        // The matrix is refreshed before measuring so the bounds reflect the position just set.
        textMapName.UpdateAniMatrix();
        SERect boundaryRect;
        textMapName.GetBoundaryRect(out boundaryRect);

        for (int n = 0; n < aniStageStars.Length; ++n)
        {
            // Stars start 56 units past the name and sit 52 apart; a name ending at x 300 puts
            // them at 356, 408, 460, 512 and 564.
            aniStageStars[n].SetPosition(boundaryRect.right + 56.0f + n * 52.0f, 44.0f);
        }

        panel.UpdateAnimationRecursively();
    }

    /// <summary>
    /// Needs WorldMapSelect.shared.tableSelectedStage to be set. Loads the stage map to list its
    /// fish, fills the panel, fades it in, and requests ranking data with this object as the
    /// callback.
    /// </summary>
    public void Show()
    {
        UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);

        BF2SceneLevel.shared.UnLoadUnUsedAssets("GUIWorldMapSelectDetail");

        // 맵
        BF2Stage stage = this.gameObject.GetComponent<BF2Stage>();
        if (null == stage)
        {
            stage = this.gameObject.AddComponent<BF2Stage>();
        }

        BF2TableElementStage tableStage = WorldMapSelect.shared.tableSelectedStage;

        textMapName.textMesh.SetTable(tableStage.GetStringName());
        // Called after the name is set because SetGrade places the stars from the name's bounds.
        SetGrade();

        stage.UnLoad();
        // The previous map is unloaded first; the file name is built from the stage ID, so ID
        // 301010010 loads Maps/STAGE_301010010_0.BFS.
        stage.Load("Maps/STAGE_" + tableStage.UIID + "_0.BFS", true);

        // 생선 아이콘
        BF2Stage_Cell cell = (stage.GetMap(0).GetGameData() as BF2Stage_GameData).GetCell();

        // Horizontal spacing between one fish's mastery stars.
        float fPitchOffset = 18.0f;

        fishCount = 0;
        foreach (BF2CellFish myFish in cell.cellTotalFish.listFish)
        {
            BF2TableElementFish fishInfo = BF2Table.shared.GetElement_FISH(myFish.fishID);
            // Fish missing from the table are skipped; for stage 301010090 only the two listed
            // fish IDs are kept.
            if (null == fishInfo)
            {
                continue;
            }
            if (stageInfo.stageID == 301010090)
            {
                if (fishInfo.UIID != 201010430 && fishInfo.UIID != 201010440)
                {
                    continue;
                }
            }

            fishIDs[fishCount] = fishInfo.UIID;
            UserFishCatchInfo userFishData = UserFishRecord.shared.FishRecord.GetFishCatchInfo(myFish.fishID);
            // Caught fish use animation 0 and uncaught fish animation 4; the mastery stars below
            // test for 0 so they appear only on caught fish.
            if (userFishData.catchCount > 0)
            {
                aniFishs[fishCount] = AnimationPlay.CreateAnimationPlay(panelFishes, BF2FilePath.FISH + fishInfo.GetResName(), 0);
            }
            else
            {
                aniFishs[fishCount] = AnimationPlay.CreateAnimationPlay(panelFishes, BF2FilePath.FISH + fishInfo.GetResName(), 4);
            }
            // Fish are laid out left to right 155 units apart, so slot 2 sits at x 395.
            aniFishs[fishCount].SetPosition(85.0f + 155 * fishCount, 490.0f);
            aniFishs[fishCount].SetScalePixelByWidth(120.0f);

            // The gauge appears only for caught fish whose mastery is below 3.
            if(userFishData.catchCount > 0 && (int)userFishData.GetMastery() < 3)
            {
                sprMasteryGauge[fishCount] = SpritePlay.CreateSpritePlay<GUIWorldMapFishMasteryGaugeSpr>(panelFishes, BF2FilePath.HUD + "UI_INGAME_FISH_MASTERY.ISP", 0);
                sprMasteryGauge[fishCount].SetPosition(85.0f + 155 * fishCount, 565.0f);
                sprMasteryGauge[fishCount].Set(userFishData);
            }

            if(aniFishs[fishCount].CurrAniIdx == 0)
            {
                // One star more than the mastery value, centred on the fish: mastery 2 gives 3
                // stars at x offsets -18, 0 and 18, with y plus 50.
                int starCount = ((int)userFishData.GetMastery()) + 1;
                float firstOffsetX = -(starCount - 1) * fPitchOffset / 2.0f;
                for(int star = 0; star < starCount; ++star)
                {
                    AnimationPlay aniIconMastery = AnimationPlay.CreateAnimationPlay(panelFishes, BF2FilePath.EFFECT + "UI_STAR.ANI", 2);
                    Vector2 iconPos = aniFishs[fishCount].GetPosition();
                    iconPos.x += firstOffsetX + (star * fPitchOffset);
                    iconPos.y += 50.0f;
                    aniIconMastery.SetPosition(iconPos);
                    aniIconMastery.SetScalePixelByWidth(17.0f);
                }
            }

            ++fishCount;
        }

        BF2TableElementEquip test = WorldMapSelect.shared.tableSelectedStage.GetTableGuideBook();
        // Each side button shows only when the stage has the matching table entry.
        aniGuideBook.gameObject.SetActive(null != test);
        aniTournament.gameObject.SetActive(null != WorldMapSelect.shared.tableSelectedStage.GetTableTournamentTicket());

        SetStarRecord();

        //트랜지션
        panel.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
        // Fades from alpha 0 to 1 over half a second with no end callback; CheckInputEnable blocks
        // touches until it completes.
        PlayObjectTransitionColor.CreateTransition(panel, new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.5f);
        panel.gameObject.SetActive(true);

        //stage ranking
        if (null != picBest)
        {
            // The previous stage's pictures are destroyed before the new request so Result starts
            // from nothing.
            picBest.Destroy();
            picBest = null;
        }
        if (null != picMy)
        {
            picMy.Destroy();
            picMy = null;
        }
        UserStageRankingInfo.shared.RequestStageRankingData(tableStage.UIID, false, 1, this);
    }

    /// <summary>
    /// Ranking callback: an empty ranking list leaves the panel unchanged. Otherwise shows the top
    /// entry's picture and score, and when the player's own entry exists and is not that top entry,
    /// a second picture at the same spot that FixedUpdate alternates with.
    /// </summary>
    public void Result(bool bFromServer, StageRankingData stageRankingData)
    {
        if (0 == stageRankingData.rankInfo.Length)
        {
            return;
        }

        picBest = GUIGlobalProfilePicture.Create(stageRankingData.rankInfo[0].m_param1, panel);
        picBest.SetPosition(68.0f, 590.0f);
        SETextMesh_Play text = SETextMesh_Play.CreateTextMeshPlay(picBest, 402040570);
        // "n0" formats with group separators and no decimals, e.g. 1234567 becomes 1,234,567 under
        // an English culture.
        text.textMesh.SetAppendFormatInTable(0, stageRankingData.rankInfo[0].m_score.ToString("n0"));
        text.SetLeftCenterAlignment();
        text.SetPosition(55.0f, 0.0f);

        if (stageRankingData.myInfo != stageRankingData.rankInfo[0] && stageRankingData.myInfo != null)
        {
            picMy = GUIGlobalProfilePicture.Create(AccountInfo.shared.GetAccountID(), panel, true, 50.0f);
            picMy.SetPosition(68.0f, 590.0f);
            SETextMesh_Play text2 = SETextMesh_Play.CreateTextMeshPlay(picMy, 402040580);
            text2.textMesh.SetAppendFormatInTable(0, stageRankingData.myInfo.m_score.ToString("n0"));
            text2.SetLeftCenterAlignment();
            text2.SetPosition(55.0f, 0.0f);
        }
    }

    /// <summary>
    /// Fills the five stars from the current mode's record: record 3 gives stars 0 to 2 animation 1
    /// and leaves 3 and 4 on 0. Record 6 is the special case, shown as all five stars on animation
    /// 2.
    /// </summary>
    void SetStarRecord()
    {
        if (null == WorldMapSelect.shared) { return; }
        if (null == WorldMapSelect.shared.tableSelectedStage) { return; }
        UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);

        int starRecord = stageInfo.GetStarRecord(playMode);

        bool bHalfStar = false;
        if (6 == starRecord)
        {
            bHalfStar = true;
            starRecord = 5;
        }

        //별
        for (int n = 0; n < aniStageStars.Length; ++n)
        {
            if (n < starRecord)
            {
                if (bHalfStar)
                {
                    //반개 짜리
                    aniStageStars[n].SetAnimation(2);
                }
                else
                {
                    aniStageStars[n].SetAnimation(1);
                }
            }
            else
            {
                aniStageStars[n].SetAnimation(0);
            }
        }
    }

    /// <summary>
    /// Alternates the two ranking pictures only when both exist and have loaded: the fully opaque
    /// one stays for 3 seconds, then fades out over 0.25 seconds while the other fades in after a
    /// 0.25 second delay.
    /// </summary>
    void FixedUpdate()
    {
        if ((null != picBest) && (null != picMy))
        {
            if ((picBest.bLoaded) && (picMy.bLoaded))
            {
                if (picBest.GetColor().a == 1.0f)
                {
                    fPicShowTime = fPicShowTime + Time.deltaTime;
                    if (fPicShowTime > 3.0f)
                    {
                        // Alpha is set just under 1 right away so the opaque checks fail while the
                        // fades run and the swap does not start again.
                        picBest.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.99f));

                        PlayObjectTransitionColor.CreateTransition(picBest, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.25f);
                        PlayObjectTransitionColor.CreateTransition(picMy, new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.25f).fDelay = 0.25f;

                        fPicShowTime = 0.0f;
                    }
                }
                else if (picMy.GetColor().a == 1.0f)
                {
                    fPicShowTime = fPicShowTime + Time.deltaTime;
                    if (fPicShowTime > 3.0f)
                    {
                        picMy.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.99f));

                        PlayObjectTransitionColor.CreateTransition(picMy, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.25f);
                        PlayObjectTransitionColor.CreateTransition(picBest, new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.25f).fDelay = 0.25f;

                        fPicShowTime = 0.0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears shared and removes both input handlers that Awake registered under key 305.
    /// </summary>
    void OnDestroy()
    {
        shared = null;

        InputControl.shared.DEL_DelegateMethod(305);
        InputControl.shared.DEL_DelegateMethod_BackPressed(305);
    }
}
