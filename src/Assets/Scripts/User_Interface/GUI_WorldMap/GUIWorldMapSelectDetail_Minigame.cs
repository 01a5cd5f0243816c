/*
 * Builds and drives the world-map detail panel for a minigame stage. Awake creates every text,
 * sprite and button once under a hidden panel. Show fills them from the selected stage's table
 * entry and the player's stage record, then fades the panel in. While the panel is active,
 * FixedUpdate keeps a wait-time countdown current, and whether that countdown is visible decides
 * if the go-fishing button starts the stage at once or first asks to spend coins. Touch and
 * back-key handlers are registered in Awake and removed in OnDestroy under the same id, and input
 * is ignored until the fade-in reaches full opacity.
 */
using UnityEngine;

public class GUIWorldMapSelectDetail_Minigame : MonoBehaviour
{
    PlayObjectPanel panel;
    /// <summary>
    /// Single live instance, set in Awake and cleared in OnDestroy, so other code can reach this
    /// panel without holding a reference.
    /// </summary>
    public static GUIWorldMapSelectDetail_Minigame shared = null;

    SETextMesh_Play textMapName;
    SETextMesh_Play textRemainTime;
    SETextMesh_Play textCharacter;
    SETextMesh_Play textMission;
    SETextMesh_Play textDescription;
    SETextMesh_Play textWorldBestScore;
    SETextMesh_Play textWorldBestScore_Desc;
    SETextMesh_Play textYourBestScore;
    SETextMesh_Play textYourBestScore_Desc;
    AnimationPlay aniGoFishing;
    SpritePlay sprBack;
    AnimationPlay aniSelectCharacter;
    AnimationPlay aniGrade;
    SpritePlay[] sprCharacters = new SpritePlay[3];

    /// <summary>
    /// Angler handed to StageManager when the stage starts; SetCharacter keeps it equal to
    /// UserProfileInfo.lastPlayedAngler.
    /// </summary>
    enANGLER angler = enANGLER.ARIEL;

    void Awake()
    {
        shared = this;

        panel = PlayObjectPanel.CreatePanel(GUIWorldMapCustum.shared);
        // The panel starts hidden; Show activates it and the end callback of Hide's fade-out
        // deactivates it.
        panel.gameObject.SetActive(false);

        //지역명
        textMapName = SETextMesh_Play.CreateTextMeshPlay(panel, 0);
        textMapName.SetPosition(37, 17);

        LinePlay.CreateLinePlay(panel, new Vector3[2] { new Vector2(0, 90), new Vector2(960, 90) }, new Color[2] { new Color(1, 1, 1, 1), new Color(1, 1, 1, 0) });

        //미니게임 제목
        textMission = SETextMesh_Play.CreateTextMeshPlay(panel, 409040010);
        textMission.SetPosition(37, 120);

        //미니게임 설명
        textDescription = SETextMesh_Play.CreateTextMeshPlay(textMission, 0);
        textDescription.SetPosition(0, 38);

        //전세계 최고 기록
        textWorldBestScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040030);
        // Y is the title's measured height plus a fixed offset, so this block and the two below it
        // shift down together when the title is taller; these sizes are read once here and not
        // again in Show.
        textWorldBestScore.SetPosition(37, textMission.GetSize().y + 355);

        textWorldBestScore_Desc = SETextMesh_Play.CreateTextMeshPlay(textWorldBestScore, 409040040);
        textWorldBestScore_Desc.SetPosition(0, 38);

        //내 최고 기록
        textYourBestScore = SETextMesh_Play.CreateTextMeshPlay(panel, 409040050);
        textYourBestScore.SetPosition(37, textMission.GetSize().y + 457);

        textYourBestScore_Desc = SETextMesh_Play.CreateTextMeshPlay(textYourBestScore, 409040060);
        textYourBestScore_Desc.SetPosition(0, 38);

        //캐릭터 정보
        textCharacter = SETextMesh_Play.CreateTextMeshPlay(panel, 402040120);
        textCharacter.SetPosition(37, textMission.GetSize().y + 206);

        // The three slots are created right to left: index 2 at x 40, index 1 at x 124 and index 0
        // at x 208. TouchBegin casts the touched index straight to enANGLER, so slot index and
        // angler value must stay aligned.
        sprCharacters[2] = SpritePlay.CreateSpritePlay(textCharacter, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 3);
        sprCharacters[2].SetPosition(40, 78);
        sprCharacters[1] = SpritePlay.CreateSpritePlay(textCharacter, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 1);
        sprCharacters[1].SetPosition(124, 78);
        sprCharacters[0] = SpritePlay.CreateSpritePlay(textCharacter, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 5);
        sprCharacters[0].SetPosition(208, 78);

        //낚시하러 가기 버튼
        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 3);
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 5);
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 7);
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 9);
        else
            aniGoFishing = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI", 1);

        // GoMinigame clears this flag and limits the animation to one loop when the button is
        // pressed.
        aniGoFishing.bEndAnimation = true;
        aniGoFishing.SetPosition(860, 573);
    
        //뒤로가기 버튼
        sprBack = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        sprBack.SetPosition(885, 48);

        aniSelectCharacter = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ANI", 11);
        // Must run after aniSelectCharacter exists, because SetCharacter moves it under the
        // last-played angler's slot.
        SetCharacter(UserProfileInfo.shared.lastPlayedAngler);

        aniGrade = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.MINIGAME + "MINI_GRADE_MOVE.ANI", 0);
        // Hidden until Show finds a best grade for the stage.
        aniGrade.gameObject.SetActive(false);

        textRemainTime = SETextMesh_Play.CreateTextMeshPlay(panel, 409040021);
        textRemainTime.textMesh.SetAlignment(TextAlignment.Right);
        textRemainTime.textMesh.SetAnchor(TextAnchor.MiddleRight);
        textRemainTime.SetPosition(835, 46);
        // Hidden by default; CheckPlayPossible shows it only while the stage still has remaining
        // wait time.
        textRemainTime.gameObject.SetActive(false);

        //터치
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 0x00000132);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 0x00000132);

    }

    /// <summary>
    /// Callback from the coin-charge notice: after a successful purchase the spend-coins dialog is
    /// shown again so the player can retry.
    /// </summary>
    void IAPResult_MinigameUseCoin(bool buyItem)
    {
        if (buyItem)
        {
            ShowCoinUseDialog();
        }
    }


    /// <summary>
    /// Yes-handler of the spend-coins dialog. If the coin deduction fails, the charge notice opens
    /// and the stage is not started; otherwise the stage starts.
    /// </summary>
    bool UseCoin()
    {
        if (!UserProfileInfo.shared.UseCoin(WorldMapSelect.shared.tableSelectedStage.GetMinigameNeedCoin()))
        {
            GUIGlobalCoinChargeNotice.DoNotice(IAPResult_MinigameUseCoin);
            return true;
        }

        GoMinigame();

        return true;
    }

    /// <summary>
    /// Sets the static StageManager fields the stage scene reads, then switches scene, so every
    /// field must be assigned before GotoNextScene: simulation mode, the chosen angler, no
    /// assistant, the selected stage id and tournament mode off.
    /// </summary>
    void GoMinigame()
    {
        aniGoFishing.bEndAnimation = false;
        aniGoFishing.SetMaxLoopCnt(1);

        BF2Sound.PlayButtonPush();

        StageManager.s_playMode = enSTAGE_PLAY_MODE.SIMULATION;
        StageManager.s_angler = angler;
        StageManager.s_assistant = enASSISTANT.NONE;
        StageManager.stageID = WorldMapSelect.shared.tableSelectedStage.UIID;
        StageManager.bTournamentMode = false;
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);
    }

    void ShowCoinUseDialog()
    {
        // The dialog text is a table string whose first format slot receives the stage's minigame
        // coin cost.
        BF2TableElementString table = BF2Table.shared.GetElement_STRING(409070040);
        GUIGlobalDialog.Create_YesNo(UseCoin).Show(table.UIID, table.AppendFormat(0, WorldMapSelect.shared.tableSelectedStage.GetMinigameNeedCoin()));
    }
    /// <summary>
    /// Returns false without acting while input is disabled; otherwise it fades out the panel and
    /// clears the world-map selection.
    /// </summary>
    bool BackPressed()
    {
        if (!CheckInputEnable())
            return false;

        BF2Sound.PlayButtonPush();
        Hide();
        WorldMapSelect.shared.UnSelect();
        return true;
    }

    /// <summary>
    /// Input is accepted only when the panel is active and fully opaque, which blocks touches
    /// during both the fade-in and the fade-out.
    /// </summary>
    bool CheckInputEnable()
    {
        if (panel.gameObject.activeSelf == false)
            return false;

        if (panel.aniColor.a < 1)
            return false;

        return true;

    }

    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (!CheckInputEnable())
            return false;

        // checkCollisionWithPoint returns -1 for a miss. Back is tested first, then the go-fishing
        // button, then the character slots, and the first hit consumes the touch.
        if (sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BackPressed();
            return true;
        }

        if (aniGoFishing.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            // A visible countdown means the stage is still waiting, so the player is offered to
            // pay coins instead of starting directly.
            if (textRemainTime.gameObject.activeSelf)
            {
                ShowCoinUseDialog();
            }
            else
            {
                GoMinigame();
            }
            return true;
        }

        for (int i = 0; i < sprCharacters.Length; i++)
        {
            if (sprCharacters[i].checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
            {
                BF2Sound.PlayButtonPush();
                // The slot index is the enum value; touching the slot at x 40 (index 2) selects
                // angler 2.
                SetCharacter((enANGLER)i);
                return true;
            }
        }

        return false;
    }

    void SetCharacter(enANGLER angler_)
    {
        // Detaching and re-inserting as the last child moves the single highlight animation under
        // the chosen slot instead of creating a new one.
        aniSelectCharacter.Detach();
        sprCharacters[(int)angler_].playObjectManager.InsertToLast(aniSelectCharacter);

        // The choice is saved locally at once, so it becomes the default the next time Awake runs.
        UserProfileInfo.shared.lastPlayedAngler = angler = angler_;
        UserProfileInfo.shared.SaveToLocal();
    }

    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        // End callback of Hide's fade-out; deactivating here makes CheckInputEnable and
        // FixedUpdate treat the panel as closed.
        panel.gameObject.SetActive(false);
    }

    public void Hide()
    {
        PlayObjectTransitionColor.CreateTransition(panel, new Color(1, 1, 1, 0), 0.5f, 0, PlayObjectTransitionEndDelegate);
    }

    void FixedUpdate()
    {
        // The countdown text is refreshed on each fixed step, but only while the panel is shown.
        if (panel.gameObject.activeSelf)
        {
            CheckPlayPossible();
        }
    }

    void CheckPlayPossible()
    {
        UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);
        // The value becomes two format arguments, remainTime / 3600 and the remainder divided by
        // 60; for example 5430 gives 1 and 30. Zero or less hides the text.
        int remainTime = userStageInfo.GetMinigameRemainingTime();
        if( remainTime > 0)
        {
            textRemainTime.gameObject.SetActive(true);
            textRemainTime.textMesh.SetAppendFormatInTable(0, remainTime / 3600, remainTime % 3600 / 60);
        }
        else
        {
            textRemainTime.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);
        enMINIGAME_TYPE minigame = WorldMapSelect.shared.tableSelectedStage.GetMinigameType();

        BF2SceneLevel.shared.UnLoadUnUsedAssets("GUIWorldMapSelectDetail");
        //별갯수
        if (userStageInfo.GetMinigameBestGrade() == enMINIGAME_GRADE.NONE)
        {
            aniGrade.gameObject.SetActive(false);
            textMapName.SetPosition(37, 22);
        }
        else
        {
            if (userStageInfo.GetMinigameBestGrade() == enMINIGAME_GRADE.BRONZE)
                aniGrade.SetAnimation(8);
            else if (userStageInfo.GetMinigameBestGrade() == enMINIGAME_GRADE.SILVER)
                aniGrade.SetAnimation(7);
            else 
                aniGrade.SetAnimation(6);

            aniGrade.gameObject.SetActive(true);
            aniGrade.SetPosition(45, 45);
            textMapName.SetPosition(90, 22);
        }

        //지역명
        BF2TableElementStage table = WorldMapSelect.shared.tableSelectedStage;
        textMapName.textMesh.SetTable(table.GetStringName());

        // 미니게임 간단설명
        textDescription.textMesh.SetTable(table.GetElementStringExplain());

        // 전세계 최고기록
        // 내 최고기록
        if (minigame == enMINIGAME_TYPE.LONGCAST)
        {
            textWorldBestScore_Desc.textMesh.SetTable(409040220);
            // The world record line takes the best user's name in the first format slot and the
            // score in the second.
            textWorldBestScore_Desc.textMesh.SetAppendFormatInTable(0, NickName.MakeUserNameForFont(userStageInfo.minigame_world_bestUser), BF2Math.LocalizeLengthForFeet(userStageInfo.minigame_world_bestScore));
            textYourBestScore_Desc.textMesh.SetTable(409040200);
            textYourBestScore_Desc.textMesh.SetAppendFormatInTable(0, BF2Math.LocalizeLengthForFeet(userStageInfo.minigame_bestScore));
        }
        else
        {
            textWorldBestScore_Desc.textMesh.SetTable(409040040);
            textWorldBestScore_Desc.textMesh.SetAppendFormatInTable(0, NickName.MakeUserNameForFont(userStageInfo.minigame_world_bestUser), (int)userStageInfo.minigame_world_bestScore);
            textYourBestScore_Desc.textMesh.SetTable(409040060);
            textYourBestScore_Desc.textMesh.SetAppendFormatInTable(0, (int)userStageInfo.minigame_bestScore);
        }

        textMapName.UpdateAniMatrix();
        SERect rect;
        textMapName.GetBoundaryRect(out rect);

        // Alpha is set to 0 before the 0.5 s fade to 1, so input stays blocked until the fade
        // ends.
        panel.SetColor(new Color(1, 1, 1, 0));
        PlayObjectTransitionColor.CreateTransition(panel, new Color(1, 1, 1, 1), 0.5f, 0, PlayObjectTransitionEndDelegate_Show);

        // Called once here so the countdown and the go-fishing behaviour are correct on the first
        // shown frame, before FixedUpdate runs.
        CheckPlayPossible();

        panel.gameObject.SetActive(true);
    }


    void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        // Runs after the fade-in completes: on the first entry it shows a one-time confirm dialog
        // and saves the flag so the dialog does not appear again.
        if (UserProfileInfo.shared.bMinigameEntered == false)
        {
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm();
            dialog.Show(402060090);

            UserProfileInfo.shared.bMinigameEntered = true;
            UserProfileInfo.shared.SaveToLocal();
        }
    }

    void SetStarRecord()
    {
        if (WorldMapSelect.shared == null) return;
        if (WorldMapSelect.shared.tableSelectedStage == null) return;

        UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);
    }

    void OnDestroy()
    {
        shared = null;

        // Removes the handlers registered in Awake under the same id.
        InputControl.shared.DEL_DelegateMethod(0x00000132);
        InputControl.shared.DEL_DelegateMethod_BackPressed(0x00000132);

    }
}
