/*
 * Runs the result popup shown after a fish is caught. Show builds stars, the angler and assistant
 * sprites, an optional treasure box, the fish, text and buttons, attaches them under basePlay and
 * starts its intro animation. PlayEndDelegate moves basePlay through intro, loop and outro and
 * turns touch input on once the intro ends. TouchBegin handles the box and the sell and keep
 * buttons, and Hide records the catch, achievements and mastery. Teardown in Popup_EndProcess
 * waits until both the outro has ended and AddCaughtFish has called back. In single play, a popup
 * with a treasure box asks the server for the box item, and the reply sets
 * bAcquireTreasureBox_Success.
 */
using UnityEngine;
using System;
using ElmeMex.Game.BigFish2;

/// <summary>
/// Gets ServerEventHandler, RequestIfLogin and bWaitingResponse from BFPacketHandler, and puts its
/// single live instance in shared.
/// </summary>
public class GUIPopupFishingResult : BFPacketHandler
{
    /// <summary>
    /// Window animation created once in Awake; every other play object here becomes its child. Its
    /// animation index marks the phase: 0/1/2 are intro/loop/outro for normal fish, 3/4/5 the same
    /// for big fish.
    /// </summary>
    protected AnimationPlay basePlay;

    protected AnimationPlay aniTreasure;
    protected SETextMesh_Play textMeshPlay_FishName;
    protected SETextMesh_Play textMeshPlay_FishInfo;
    protected SETextMesh_Play textMeshPlay_FishPoint;
    protected SETextMesh_Play textMeshPlay_Explain;
    protected SpritePlay sprAngler = null;
    protected SpritePlay sprAssistant = null;
    protected SpritePlay sprBtnSell = null;
    protected SpritePlay sprBtnKeep = null;
    protected AnimationPlay aniFireworks = null;
    protected AnimationPlay aniBigFish = null;
    protected AnimationPlay aniFish = null;

    /// <summary>
    /// One star per grade step: Show allocates grade + 1 entries.
    /// </summary>
    protected AnimationPlay[] aniStar = null;
    
    /// <summary>
    /// Set to true by Sell and false by the keep path; Hide passes it to AddCaughtFish.
    /// </summary>
    protected bool bIsForSelling = false;
    /// <summary>
    /// Reset to false in Show; set to true only by an ACQUIRE_ITEM reply with retCode 0. It decides
    /// whether the box can be opened and which box type Hide reports.
    /// </summary>
    protected bool bAcquireTreasureBox_Success = false;
    
    /// <summary>
    /// These two flags form a join: Popup_EndProcess runs only once both the outro end and the save
    /// callback have come in, in either order.
    /// </summary>
    private bool bPlayEndDelegate_PopOut = false;
    private bool bActionCaughtFishSyncResult_Recv = false;

    /// <summary>
    /// Tutorial blink on the angler, ticked by hand in FixedUpdate until the inventory opens.
    /// </summary>
    protected internal PlayObjectBlink blinkInvenTut_Character;
    protected internal AnimationPlay aniInvenTut_Arrow;

    /// <summary>
    /// Count-up helpers for the weight and length text; set in Show and advanced each FixedUpdate.
    /// </summary>
    protected SmoothSpeed smoothWeight = new SmoothSpeed();
    protected SmoothSpeed smoothLength = new SmoothSpeed();
    
    public static GUIPopupFishingResult shared = null;
    protected override void Awake()
    {
        base.Awake();
        shared = this;

        // Created once and kept hidden; Show reactivates it for each catch and Popup_EndProcess
        // deactivates it again.
        basePlay = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.HUD + "UI_CUTSEEN_WINDOW_EFFECT.ANI", 0);
        // Every end of a basePlay animation runs through PlayEndDelegate, which advances the
        // popup's phases.
        basePlay.playEndDelegate = PlayEndDelegate;
        basePlay.gameObject.SetActive(false);
        basePlay.SetPosition(480.0f, 320.0f);
    }
    
    /// <summary>
    /// Returns bool so it can also serve as the confirm-dialog callback in the keep path; Hide
    /// starts the outro.
    /// </summary>
    private bool Sell() {
        bIsForSelling = true;
        Hide();
        return true;
    }
    
    // 보물상자가 성공적으로 열릴 경우.
    private void TreasureOpenEnd(bool bOpenSuccess) {
        // Callback from GUIInvenTreasureOpening. Setting the type to NONE makes TouchBegin ignore
        // the box from then on, and the fade removes it from view.
        if (bOpenSuccess == true && SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE) {
            SmartFish.shared.treasureBoxType = enTREASURE_BOX_TYPE.NONE;
            PlayObjectTransitionColor.CreateTransitionFadeOut(aniTreasure, 1f, null);
        }        
    }
    
    // GUI Touch Event.
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // The box is hit-tested only while a box type is still set, so after a successful open
        // further touches on it do nothing.
        if (aniTreasure != null && SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE && aniTreasure.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true) {
            BF2Sound.PlayButtonPush();
            
            // 보물상자 열기.
            if (bAcquireTreasureBox_Success != true) {
                // 보물상자 획득 실패로 인한 error popup.
                GUIGlobalDialog.Create_Confirm(null).Show(401060400);
            }
            else {
                UserInvenItem itemBox = null;
                
                // Maps the box type to an item ID by the same rule requestSend_AcquireItem uses,
                // so the item opened is the one the server was asked to grant.
                if (SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.WHITE)
                    itemBox = UserInventoryInfo.shared.GetInvenInfoItemByID(508010030);
                else if (SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.GRAY)
                    itemBox = UserInventoryInfo.shared.GetInvenInfoItemByID(508010020);
                else
                    itemBox = UserInventoryInfo.shared.GetInvenInfoItemByID(508010010);

                // If the item is not in the local inventory, the same error dialog is shown as for
                // a failed acquire.
                if (itemBox != null) {
                    GUIInvenTreasureOpening.Open(itemBox, TreasureOpenEnd);
                }
                else {
                    GUIGlobalDialog.Create_Confirm(null).Show(401060400);
                }
            } 
        }
        // checkCollisionWithPoint returns -1 for a miss; any other value counts as a press.
        if (sprBtnSell.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1) {
            Sell();
            SESoundManager.shared.PlayClip(enSoundType.GUI, 33);
        }
        else if(sprBtnKeep != null && sprBtnKeep.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1) {
            //해당 낚시터에 비어있는 수조가 있으면 보관으로.
            //비어있는 수조가 없으면 판매 확인하는 팝업
            int	keepCount = UserStagePlayingData.shared.GetKeepFishCount();
            int aquariumCount = 0;
            int maxKeepCount = 0;
            foreach(AquariumInfo currenaquarium in UserAquariumInfo.Shared().GetAquariumData().aquariumAll)
            {
                // Null and disabled aquariums add neither capacity nor stored fish.
                if (currenaquarium == null)
                    continue;
                
                if (currenaquarium.enabled == false)
                    continue;
                
                maxKeepCount += AquariumFishObjectManager.GetAquaFishMax(currenaquarium.sizeLevel);                
                aquariumCount += currenaquarium.dicCatchedFishInfo.Count;
            }
            
            if(keepCount + aquariumCount < maxKeepCount)
            {
                bIsForSelling = false;
                Hide();
            }
            else
            {
                // Confirming calls Sell, which marks the fish for sale and starts the outro;
                // cancelling leaves the popup open.
                GUIGlobalDialog.Create_Confirm(Sell).Show(402060030);
            }

            BF2Sound.PlayButtonPush();
        }
                
        return true;
    }
    public void TouchMove(Vector2 vLTPos, BF2Touch touch)
    {
    }
    public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
    {
    }    

    /// <summary>
    /// Reads objects that Show creates, so it only works between Show and Popup_EndProcess. It is
    /// called from Show, PlayEndDelegate and Hide, and the parent check on sprAssistant keeps
    /// children from being inserted twice.
    /// </summary>
    private void AttachToLayout()
    {
        if (sprAssistant.parentPlayObject != null)
            return;

        for (int i = 0; i < aniStar.Length; i++) {
            basePlay.playObjectManager.InsertToLast(aniStar[i]);
        }
        
        basePlay.playObjectManager.InsertToLast(sprAngler);
        basePlay.playObjectManager.InsertToLast(sprAssistant);
        // The treasure box and big-fish text are optional and are skipped when Show did not create
        // them.
        if (aniTreasure != null) 
            basePlay.playObjectManager.InsertToLast(aniTreasure);
        basePlay.playObjectManager.InsertToLast(aniFish);
        basePlay.playObjectManager.InsertToLast(textMeshPlay_FishName);
        basePlay.playObjectManager.InsertToLast(textMeshPlay_Explain);
        basePlay.playObjectManager.InsertToLast(textMeshPlay_FishInfo);
        basePlay.playObjectManager.InsertToLast(textMeshPlay_FishPoint);
        basePlay.playObjectManager.InsertToLast(sprBtnSell);
        basePlay.playObjectManager.InsertToLast(sprBtnKeep);
        if (aniBigFish != null)
            basePlay.playObjectManager.InsertToLast(aniBigFish);
        basePlay.playObjectManager.InsertToLast(aniFireworks);
        
        // Refreshes the animation tree so the newly inserted children update with basePlay.
        basePlay.UpdateAnimationRecursively();
    }
    
    /// <summary>
    /// Intro end (index 0, or 3 for big fish) switches to the loop animation and enables input.
    /// Outro end (index 2, or 5) records the pop-out and tears down if the save callback has
    /// already come in.
    /// </summary>
    public void PlayEndDelegate(PlayObjectBase obj) {
        if (basePlay == obj) {
            if ((basePlay.CurrAniIdx == 0 && FishGrade.isBigFish(SmartFish.shared.grade) == false)
                || (basePlay.CurrAniIdx == 3 && FishGrade.isBigFish(SmartFish.shared.grade) == true)) {
                if (FishGrade.isBigFish(SmartFish.shared.userFishInfo.grade) == true) {
                    SESoundManager.shared.PlayClip(enSoundType.ETC, 8);
                }
                else {
                    SESoundManager.shared.PlayClip(enSoundType.ETC, 2);
                }

                if (FishGrade.isBigFish(SmartFish.shared.grade) == true)
                    basePlay.SetAnimation(4);
                else
                    basePlay.SetAnimation(1);
                // The loop is set with SetMaxLoopCnt(0), unlike the SetMaxLoopCnt(1) that Show and
                // Hide use for the intro and outro.
                basePlay.bEndAnimation = false;
                basePlay.SetMaxLoopCnt(0);
                
                AttachToLayout();                               
                
                // Input is registered only after the intro, so touches during the intro never
                // reach the buttons or the box.
                InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, (int)enINPUT_LAYER.FISHING_SUCCESS_RESULT);
                for (int i = 0; i < aniStar.Length; i++) {
                    // Staggers the stars: star i starts after i * 0.4 seconds, so three stars
                    // start at 0, 0.4 and 0.8.
                    aniStar[i].SetbAnimtionEndFalseWithDelay(i * 0.4f);
                }
                if (aniBigFish != null) {
                    aniBigFish.SetMaxLoopCnt(1);
                    aniBigFish.gameObject.SetActive(true);
                }
                
                if (aniFireworks != null) {
                    aniFireworks.gameObject.SetActive(true);
                }
            }
            else if ((basePlay.CurrAniIdx == 2 && FishGrade.isBigFish(SmartFish.shared.grade) == false)
                || (basePlay.CurrAniIdx == 5 && FishGrade.isBigFish(SmartFish.shared.grade) == true)) {

                // The pop-out half of the join; ActionCaughtFishSyncResult checks this flag for
                // the other half.
                bPlayEndDelegate_PopOut = true;
                if (bActionCaughtFishSyncResult_Recv == true) {
                    Popup_EndProcess();
                }
            }
        }
    }
    
    /// <summary>
    /// Destroys all children, then nulls the references. This stops FixedUpdate from updating the
    /// fish-info text, whose null check it relies on. It then picks what follows: the two special
    /// fish IDs first, then resuming play, then the stage-clear path.
    /// </summary>
    private void Popup_EndProcess() {
        basePlay.gameObject.SetActive(false);
        basePlay.playObjectManager.DestroyAllObject(false);

        textMeshPlay_FishName = null;
        textMeshPlay_Explain = null;
        textMeshPlay_FishInfo = null;
        textMeshPlay_FishPoint = null;

        aniFireworks = null;
        sprAngler = null;
        
        aniTreasure = null;
        
        sprAssistant = null;
        sprBtnSell = null;
        sprBtnKeep = null;
        
        aniFish = null;
        aniStar = null;
        aniBigFish = null;
        
        // 파일 unload
        BF2SceneLevel.shared.UnLoadUnUsedAssets();
        if(SmartFish.shared.userFishInfo.fishID == 201010440) {
            // 보스몹 승리의 경우. 
            GUIPopupFishingBossResultDialog.Success();
        }
        else if(SmartFish.shared.userFishInfo.fishID == 201010430) {
            // 파워블럭 바위거북이 잡힌경우. 새로운 코인보상과, 보조(ELECTRA or AL) 가 등장.
            
            // [수정]
            // 보조 정보를 Local 에 저장해 둔 bakAssistant 에서 구해와서, 해당 정보를 원래 StageManager 에 다시 넣어주고.
            // 보조를 재생성 및 기타 필요 작업을 수행.
            // DATA 조작으로 강제로 보조를 하나 등장시킨다.
            if (GUIPopupFishingBossResultDialog.bakAssistant == enASSISTANT.NONE) {
                // With int arguments Random.Range excludes the maximum, so this yields 0 or 1,
                // cast to enASSISTANT.
                StageManager.s_assistant = (enASSISTANT)UnityEngine.Random.Range(0, 2);
            }
            else {
                StageManager.s_assistant = GUIPopupFishingBossResultDialog.bakAssistant;
            }
            StageManager.shared.assistant = StageManager.s_assistant;
            StageManager.shared.CreateAssistant();
            
            // 강제로 보조(ELECTRA or AL) 가 등장하게 되어있으므로, 일단 Pause 버튼을 가려줍니다. 이후에 풀어 줍니다.
            GUIStageSystemBtn.shared.Hide();

            if(GUIFishingFeverTime.shared != null) {
                GUIFishingFeverTime.shared.Hide();
            }
            
            UserStagePlayInfo StagePlayInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
            int starRecord = StagePlayInfo.GetStarRecord(StageManager.shared.playMode);
            
            // Star grade: normally the fish grade. A grade of 5 becomes 6 when the record for fish
            // 201010440 holds a MONSTER best, and the stored record is only ever raised. Example:
            // record 5, grade 5 with that MONSTER best gives 6, and 6 is written.
            int grade = (int)SmartFish.shared.userFishInfo.grade;
            // 기록이 빅몬스터(6) 이고, 잡은 몬스터가 foundFish 일 때에만, grade 를 1 올려준다. 그 외에는 빅몬스터보다 높은 몬스터가 강제로 나왔을 때
            if (grade == 5 && StagePlayInfo.fishRecord.GetFishCatchInfo(201010440).maxFishInfo.grade == enFISH_GRADE.MONSTER)
                grade = 6;

            if (starRecord < grade) {
                StagePlayInfo.SetStarRecord(StageManager.shared.playMode, grade);
            }
            // Resets the playing data for the same stage, then drops equipped items with zero
            // count, then saves both the playing data and the stage info.
            UserStagePlayingData.shared.Init(StageManager.shared.tableStage.UIID, StageManager.bTournamentMode, true, false);
            UserInventoryInfo.shared.RemoveEquipItemZeroCountAll();
            UserStagePlayingData.shared.SaveToLocal();            
            UserStageInfo.shared.SaveToLocal();
        }
        else if (UserStagePlayingData.shared.GetPlayingData().good < StageManager.shared.GetClearExp()
                || MultiplayData.shared.MultiplayActive == true) {
            BF2Stage.shared.GetCurrentMap().stageTransform.UnSetStaticImageMode(1f, this);
            if (GUIStageSinglePoint.shared != null) {
                GUIStageSinglePoint.shared.Show();
            }
            MultiplayData.shared.SetBlockingRequestMatching(false);
        }
        else {
            // Stage finished: the system button is hidden for good and the pause UI closed before
            // the boss-fail dialog or the stage-clear screen.
            GUIStageSystemBtn.shared.HideForever();
            GUIStagePause.shared.Hide();            
            if (StageManager.shared.tableStage.UIID == 301010090
                || StageManager.shared.tableStage.UIID == 301010091) {
                // 보스몹 잡기 실패의 경우. 
                GUIPopupFishingBossResultDialog.Failed();
            }
            else {
                // In multiplayer no stage-clear screen is set up here.
                if (MultiplayData.shared.MultiplayActive == false)
                    GUIPopupFishingStageClear.shared.SetupStageClear();
            }
        }

        // [캐스팅 튜토리얼] 낚시 결과가 보여지고 있을시, GUI를 정상적으로 활성화 합니다.
        if(GUITutorialActionState_Groggy.shared != null)
            GUITutorialActionState_Groggy.shared.FishingResultClosed();
    }
    /// <summary>
    /// Three duties each tick: forced close in multiplayer, ending the inventory tutorial, and the
    /// count-up of weight and length.
    /// </summary>
    private void FixedUpdate() {
        // 멀티플레이중 다른 유저가 나가는 것을 감지하면 현재 지급된 보상이나 그런것들 상관없이 강제로 진행하도록합니다.
        if (MultiplayData.shared.MultiplayActive && MultiplayData.shared.bNOTIFY_GAME_CLOSED && InputControl.shared.IsContain_DelegateMethod((int)enINPUT_LAYER.FISHING_SUCCESS_RESULT)) {
            Hide();
        }
        
        if (blinkInvenTut_Character != null) {
            blinkInvenTut_Character.FixedUpdate();
            // The tutorial ends as soon as an inventory instance exists: the blink stops, the
            // arrow is destroyed and the assistant's speech is hidden.
            if (GUIInventory.shared != null) {
                blinkInvenTut_Character.End(true);
                blinkInvenTut_Character = null;
                aniInvenTut_Arrow.Destroy();
                aniInvenTut_Arrow = null;
                
                ProAssistant.HideSpeech();
            }
        }
        
        // 숫자 찍어내는것.
        if (textMeshPlay_FishInfo != null) {
            smoothWeight.Play();
            smoothLength.Play();

            if(smoothWeight.GetfTotalLength() == 0f)
            {
                SESoundManager.shared.StopClip(enSoundType.OBJECT, 9);
            }

            textMeshPlay_FishInfo.textMesh.SetAppendFormatInTable(0, smoothWeight.GetfTotalLength_Inverse(), smoothLength.GetfTotalLength_Inverse());
        }
    }
    
    private void UnSetStaticImageModeComplete() {
        ProAngler.shared.SetState(enANGLER_ACTION_STATE.STAND);
    }
    
    // show 에서 할 일은 크게. 
    // - 값 셋팅
    // - sprite 생성
    // - 기타 등등.
    public void Show()
    {
        if (FishGrade.isBigFish(SmartFish.shared.grade) == true)
            basePlay.SetAnimation(3);
        else
            basePlay.SetAnimation(0);
        basePlay.bEndAnimation = false;
        basePlay.SetMaxLoopCnt(1);
        basePlay.gameObject.SetActive(true);

        // Stars are centred on x = 0. Example: grade 2 gives 3 stars, AniStartX = 2 * 55 / 2 = 55,
        // positions -55, 0, 55.
        aniStar = new AnimationPlay[((int)SmartFish.shared.grade) + 1];
        float AniSpacing_X = 55.0f;
        float AniStartX = ((int)SmartFish.shared.grade * AniSpacing_X) / 2.0f;
        
        for (int i = 0; i < ((int)SmartFish.shared.grade) + 1; i++) {
            // Golden fish use star animation 4, others 3.
            if (SmartFish.table.IsGoldenFish() == true) {
                aniStar[i] = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "UI_STAR.ANI", 4);
            }
            else {
                aniStar[i] = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "UI_STAR.ANI", 3);
            }
            // bEndAnimation true keeps each star idle until PlayEndDelegate starts it with a
            // delay.
            aniStar[i].bEndAnimation = true;
            aniStar[i].SetMaxLoopCnt(1);
            aniStar[i].SetPosition(new Vector2(-(AniStartX) + (AniSpacing_X * i), 60.0f));
        }
        
        // 낚시꾼.
        sprAngler = SpritePlay.CreateSpritePlay(BF2FilePath.HUD + ProAngler.shared.anglerData.CutSceneFile, 0);

        // 보조.
        if (StageManager.shared.assistant == enASSISTANT.AL) {
            sprAssistant = SpritePlay.CreateSpritePlay(BF2FilePath.HUD + "UI_CUTSEEN_SUCCESS_AL.ISP", 0);
        }
        else {
            sprAssistant = SpritePlay.CreateSpritePlay(BF2FilePath.HUD + "UI_CUTSEEN_SUCCESS_ELECTRA.ISP", 0);
        }

        // 보물상자.==================================
        bAcquireTreasureBox_Success = false;
        int catchTotalCount = UserFishRecord.shared.FishRecord.GetCatchTotalCount();
        // A box is shown only when the fish carries one and the total catch count is not 2. The
        // animation index follows the box type: WHITE 5, GRAY 4, otherwise 3.
        if (SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE && catchTotalCount != 2) 
        {
            if (SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.WHITE) {
                aniTreasure = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINI_BONUS.ANI", 5);
            }
            else if (SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.GRAY) {
                aniTreasure = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINI_BONUS.ANI", 4);
            }
            else {
                aniTreasure = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINI_BONUS.ANI", 3);
            }
            aniTreasure.SetPosition(300, -160);
            // 한번 획득하면, 낚시하는 중에는 하나 더 획득하기 버튼을 보여주지 않는다.
            UserStagePlayingData.shared.GetPlayingData().bTreasure = true;
        }
        else {
            aniTreasure = null;
        }
        //================================================
        
        // 물고기.
        aniFish = AnimationPlay.CreateAnimationPlay(BF2FilePath.FISH + SmartFish.table.GetResName(), 0);
        aniFish.SetPosition(0.0f, -50.0f);
        // Scale = (0.6 + grade * 0.1) * (SizeRatio / 100) * 1.5; for example grade 2 and SizeRatio
        // 100 give 0.8 * 1 * 1.5 = 1.2. Anything 500 or more wide is then scaled down to width
        // 500.
        aniFish.SetScale((0.6f + ((int)SmartFish.shared.grade * 0.1f)) * (SmartFish.table.SizeRatio / 100f) * 1.5f);
        SERect resRect;
        aniFish.GetBoundaryRect(out resRect);
        if (resRect.width >= 500)
            aniFish.SetScalePixelByWidth(500);
        
        // 물고기 이름.
        if (SmartFish.table.IsGoldenFish() == true) {
            textMeshPlay_FishName = SETextMesh_Play.CreateTextMeshPlay(401050015);
        }
        else {
            textMeshPlay_FishName = SETextMesh_Play.CreateTextMeshPlay(401050010);
        }
        textMeshPlay_FishName.textMesh.SetText(SmartFish.table.GetElementStrName().GetString());
        textMeshPlay_FishName.textMesh.SetAnchor(TextAnchor.MiddleCenter);
        textMeshPlay_FishName.textMesh.SetAlignment(TextAlignment.Center);
        textMeshPlay_FishName.SetPosition(0.0f, -160f);
        
        // 설명.
        textMeshPlay_Explain = SETextMesh_Play.CreateTextMeshPlay(401020010);
        textMeshPlay_Explain.textMesh.SetAnchor(TextAnchor.MiddleCenter);
        textMeshPlay_Explain.textMesh.SetAlignment(TextAlignment.Center);
        textMeshPlay_Explain.SetPosition(0.0f, 263.0f);
        
        // 무게, 길이.
        textMeshPlay_FishInfo = SETextMesh_Play.CreateTextMeshPlay(401040040);
        textMeshPlay_FishInfo.textMesh.SetAnchor(TextAnchor.MiddleLeft);
        textMeshPlay_FishInfo.textMesh.SetAlignment(TextAlignment.Left);
        textMeshPlay_FishInfo.SetPosition(0.0f, 110.0f);
        // The final weight and length are written first so the text width is measured at full
        // value; the centring below uses that width, and only afterwards is the text reset to 0
        // for the count-up.
        textMeshPlay_FishInfo.textMesh.SetAppendFormatInTable(0, SmartFish.shared.userFishInfo.GetLocalizeWeight(), SmartFish.shared.userFishInfo.GetLocalizeLength());
        bool bPlay = false;
        smoothWeight.SetSmooth(90, SmartFish.shared.userFishInfo.GetLocalizeWeight(), -1000);
        smoothLength.SetSmooth(90, SmartFish.shared.userFishInfo.GetLocalizeLength(), -1000);
        SESoundManager.shared.PlayClip( enSoundType.OBJECT, 9 );
        bPlay = true;
        
        //  포인트.
        
        textMeshPlay_FishPoint = SETextMesh_Play.CreateTextMeshPlay(401040030);
        textMeshPlay_FishPoint.textMesh.SetAnchor(TextAnchor.MiddleLeft);
        textMeshPlay_FishPoint.textMesh.SetAlignment(TextAlignment.Left);
        textMeshPlay_FishPoint.SetPosition(0.0f, 110.0f);
        ulong fishPoint = BF2TableElementFish.GetFishPoint(SmartFish.shared.userFishInfo.fishID, SmartFish.shared.grade, SmartFish.shared.fWeight);
        textMeshPlay_FishPoint.textMesh.SetAppendFormatInTable(0, fishPoint);
        
        // Centres the info and point texts as one row. Example: widths 200 and 100 give a total of
        // 300; info starts at -150, points at -150 + 200 + 30 = 80.
        float fTotalPointSize = textMeshPlay_FishInfo.textMesh.GetRect().width + textMeshPlay_FishPoint.textMesh.GetRect().width;
        float fTotalPointPos = -(fTotalPointSize / 2.0f);
        textMeshPlay_FishInfo.SetPosition(fTotalPointPos, textMeshPlay_FishInfo.GetPosition().y);
        textMeshPlay_FishPoint.SetPosition(fTotalPointPos +  textMeshPlay_FishInfo.textMesh.GetRect().width + 30.0f, textMeshPlay_FishInfo.GetPosition().y);

        if( bPlay )
            textMeshPlay_FishInfo.textMesh.SetAppendFormatInTable(0, 0f, 0f);
        
        sprBtnSell = SEPlayButtonCreate.CreateCommonButton_NormalSize(enSEPLAY_BUTTON_STYLE.POSITIVE);
        sprBtnSell.SetScale(0.8f);
        // In multiplayer only the sell button exists, centred at x = 0 with different text. In
        // single play, sell sits at -103 and keep at +103, with the coin value on sell.
        if (MultiplayData.shared.MultiplayActive == true) {
            sprBtnSell.SetPosition(0f, 170f);
        }
        else {
            sprBtnSell.SetPosition(-103f, 170f);
        }
        
        if (MultiplayData.shared.MultiplayActive == false) {
            SETextMesh_Play sellTextMesh = sprBtnSell.CreateText(404010170);
            int coin = SmartFish.table.GetSellCoin(SmartFish.shared.grade);
            sellTextMesh.textMesh.SetAppendFormatInTable(0, coin);
            
            sprBtnKeep = SEPlayButtonCreate.CreateCommonButton_NormalSize(enSEPLAY_BUTTON_STYLE.POSITIVE);
            sprBtnKeep.SetScale(0.8f);
            sprBtnKeep.SetPosition(103.0f, 170.0f);
            sprBtnKeep.CreateText(404010180);
        }
        else {
            sprBtnSell.CreateText(401010010);
        }
        // Checked from GIANT downward and the first match wins: GIANT gets the jump text plus
        // fireworks 2, MEDIUM fireworks 0, BIG fireworks 1. Any other grade leaves aniFireworks
        // null.
        if ((int)SmartFish.shared.grade >= (int)enFISH_GRADE.GIANT) {
            aniBigFish = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI", 30);
            aniBigFish.gameObject.SetActive(false);
            
            aniFireworks = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_FIREWORKS.ANI", 2);
        }
        else if ((int)SmartFish.shared.grade >= (int)enFISH_GRADE.MEDIUM) {
            aniFireworks = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_FIREWORKS.ANI", 0);
        }
        else if ((int)SmartFish.shared.grade >= (int)enFISH_GRADE.BIG) {
            aniFireworks = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_FIREWORKS.ANI", 1);
        }
        if (aniFireworks != null) {
            aniFireworks.gameObject.SetActive(false);
            aniFireworks.SetMaxLoopCnt(1);
            aniFireworks.SetPlayEnd_InActivate();
        }
        
        // Attached now so everything plays within the intro; the later calls to AttachToLayout
        // then return early.
        AttachToLayout();      
        
        // UserStagePlayingData 를 LocalSave 우선 해놓는다. 20 / 15 에서 20 / 16 로 갈 경우 등 처리하기 위해.
        UserStagePlayingData.shared.SaveToLocal();
        
        // The server acquire for the box is requested only in single play; in multiplayer
        // bAcquireTreasureBox_Success stays false.
        if (MultiplayData.shared.MultiplayActive == false 
            && SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE) {
            GUIGlobalLoginCheck.LoginCheck(SyncResult, true);    
        }                
    }
    
    
    /// <summary>
    /// bResult is ignored; the request goes through RequestIfLogin either way.
    /// </summary>
    private void SyncResult(bool bResult) {
        RequestIfLogin(requestSend_AcquireItem);
    }
    
    /// <summary>
    /// Registers the wait for ACQUIRE_ITEM before sending. Returns true when it sent, false when
    /// not connected, in which case nothing is requested.
    /// </summary>
    private bool requestSend_AcquireItem(bool bConnect) {
        if (bConnect == true) {
            GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.ACQUIRE_ITEM);
            if (SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.WHITE) {
                BFProxyServer.shared.Server.AcquireItem(508010030);
            }
            else if (SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.GRAY) {
                BFProxyServer.shared.Server.AcquireItem(508010020);
            }
            else {
                BFProxyServer.shared.Server.AcquireItem(508010010);
            }
            return true;
        }
        
        return false;
    }
    
    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, System.Object param1, System.Object param2) {
        base.ServerEventHandler(code, retCode, param1, param2);
        switch (code) {
        case NOTIFY_EVENT_CODE.ACQUIRE_ITEM:
            // Replies that arrive while no request is pending are ignored. A non-zero retCode
            // leaves the success flag false, so touching the box shows the error dialog.
            if (bWaitingResponse == false)
                break;
            
            bWaitingResponse = false;
            if (retCode == 0u) {
                bAcquireTreasureBox_Success = true;
            }
            break;
        case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
            // 08. 06. 보물상자와 관련된 데이터의 경우, 서버 DB 연동이후 sync 를 맞추어야하는 특성이 있으므로.
            // Networking 중 Disconnect 가 감지되면 그냥 자동으로 넘어가고, 데이터를 삭제 하도록 한다.
            bWaitingResponse = false;
            break;
        }
    }
    
    /// <summary>
    /// Save callback from AddCaughtFish; bResult is not used. It completes the join from its side.
    /// </summary>
    private void ActionCaughtFishSyncResult(bool bResult) {
        bActionCaughtFishSyncResult_Recv = true;
        if (bPlayEndDelegate_PopOut == true) {
            Popup_EndProcess();
        }
    }

    /// <summary>
    /// Starts the outro (5 for big fish, else 2), removes the input layer and records the catch.
    /// Both join flags are reset here so the teardown waits for this round's outro and save.
    /// </summary>
    public void Hide() {
        bPlayEndDelegate_PopOut = false;
        
        if (MultiplayData.shared.MultiplayActive == true) {
            GUIStageMultiUser multiMyself = GUIStageMultiUserInfo.shared.GetGUIMultiUser(MultiplayData.shared.GetMyUser().serverUserInfo.Nickname);
            if (multiMyself != null) {
                multiMyself.SetIndicator(enMULTI_USER_INDICATOR.NONE);
            }
        }
        SESoundManager.shared.StopClip(enSoundType.OBJECT, 9);
        
        if (FishGrade.isBigFish(SmartFish.shared.grade) == true)
            basePlay.SetAnimation(5);
        else
            basePlay.SetAnimation(2);
        basePlay.bEndAnimation = false;
        basePlay.SetMaxLoopCnt(1);
        
        AttachToLayout();
        
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.FISHING_SUCCESS_RESULT);

        UserFishCatchInfo fishInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(SmartFish.shared.userFishInfo.fishID);
        // Compared against the best catch before this one, because AddCatchInfo only runs further
        // down.
        bool bBetterFish = SmartFish.shared.userFishInfo.isBetterFish(fishInfo.maxFishInfo);
        
        bActionCaughtFishSyncResult_Recv = false;
        // Passes NONE as the box type once the server has granted the box; otherwise passes the
        // fish's box type.
        if (bAcquireTreasureBox_Success == true) {
            UserStagePlayingData.shared.AddCaughtFish(SmartFish.shared.userFishInfo, bBetterFish, bIsForSelling, enTREASURE_BOX_TYPE.NONE, ActionCaughtFishSyncResult);
        }
        else {
            UserStagePlayingData.shared.AddCaughtFish(SmartFish.shared.userFishInfo, bBetterFish, bIsForSelling, SmartFish.shared.treasureBoxType, ActionCaughtFishSyncResult);
        }
        if (GUIStageSinglePoint.shared != null) {
            GUIStageSinglePoint.shared.SaveToPlayingData();
        }
        
        // Stage records, achievements and mastery are updated only in single play.
        if (MultiplayData.shared.MultiplayActive == false) {
            UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(StageManager.shared.tableStage.UIID);
            stageInfo.fishRecord.AddCatchInfo(SmartFish.shared.userFishInfo);
            
            if (StageManager.shared.bTutorialMode == false) {
                UserAchievement.shared.SetComplete(701010030);
                // Nested thresholds on the stage's catch count. At 150 catches, the unconditional
                // achievement plus the 10 and 100 ones are set; 500 and 1000 each add one more.
                if (stageInfo.fishRecord.GetCatchTotalCount() >= 10) {
                    UserAchievement.shared.SetComplete(701010090);
                    if (stageInfo.fishRecord.GetCatchTotalCount() >= 100) {
                        UserAchievement.shared.SetComplete(701020140);
                        if (stageInfo.fishRecord.GetCatchTotalCount() >= 500) {
                            UserAchievement.shared.SetComplete(701030060);
                            if (stageInfo.fishRecord.GetCatchTotalCount() >= 1000) {
                                UserAchievement.shared.SetComplete(701040030);
                            }
                        }
                    }
                }
                UserAquariumInfo.Shared().CheckAquariumFishFullStateAchievement(true);
                if (stageInfo.fishRecord.checkAllKindFishCatched() == true) {
                    UserAchievement.shared.SetComplete(701040020);
                }
                if (stageInfo.fishRecord.checkAllExpert() == true) {
                    UserAchievement.shared.SetComplete(701040060);
                }
                if (stageInfo.fishRecord.checkAnyoneKeyFishExpert() == true) {
                    UserAchievement.shared.SetComplete(701040050);
                }
                
                // 되돌아감 미사용 낚시왕
                if (ProAngler.shared.currentFish_badCount == 0) {
                    switch (SmartFish.shared.grade) {
                    case enFISH_GRADE.SMALL:
                        UserAchievement.shared.SetComplete(701010050);
                        break;
                    case enFISH_GRADE.MEDIUM:
                        UserAchievement.shared.SetComplete(701010060);
                        break;
                    case enFISH_GRADE.BIG:
                        UserAchievement.shared.SetComplete(701020010);
                        break;
                    case enFISH_GRADE.GIANT:
                        UserAchievement.shared.SetComplete(701020020);
                        break;
                    case enFISH_GRADE.MONSTER:
                        UserAchievement.shared.SetComplete(701030010);
                        break;
                    }
                }
            }
            
            // Read before the catch is added, then compared with fishInfo.GetMastery() afterwards
            // to detect a level-up. A level-up shows the new tier's font; otherwise the progress
            // font is shown.
            enFISH_MASTERY beforeMastery = fishInfo.GetMastery();
            UserFishRecord.shared.FishRecord.AddCatchInfo(SmartFish.shared.userFishInfo);
            
            UserFishRecord.shared.SaveToLocal();
            
            if (StageManager.bReTutorial == false) {
                if (SmartFish.shared.userFishInfo.fishID != 201010440 && SmartFish.shared.userFishInfo.fishID != 201010430) {
                    if (beforeMastery != fishInfo.GetMastery()) {
                        if (fishInfo.GetMastery() == enFISH_MASTERY.ADEPT)
                            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MASTERY_ADEPT, false);
                        else if (fishInfo.GetMastery() == enFISH_MASTERY.EXPERT)
                            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MASTERY_EXPERT, false);
                        else if (fishInfo.GetMastery() == enFISH_MASTERY.MASTER)
                            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MASTERY_MASTER, false);
                    }
                    else {
                        if (fishInfo.GetMastery() == enFISH_MASTERY.NOVICE) {
                            int fishCnt = UserFishCatchInfo.GetFishCountForMastery(enFISH_MASTERY.NOVICE);
                            // Percent per catch within the current tier. Example: if NOVICE needs
                            // 10 fish, each catch shows 10%. ADEPT and EXPERT use the span between
                            // two tier counts, so 30 and 10 would give 5%.
                            float per = 100.0f / fishCnt;
                            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.EXP_NOVICE, per, false);
                        }
                        else if (fishInfo.GetMastery() == enFISH_MASTERY.ADEPT) {
                            int fishCnt = UserFishCatchInfo.GetFishCountForMastery(enFISH_MASTERY.ADEPT) - UserFishCatchInfo.GetFishCountForMastery(enFISH_MASTERY.NOVICE);
                            float per = 100.0f / fishCnt;
                            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.EXP_ADEPT, per, false);
                        }
                        else if (fishInfo.GetMastery() == enFISH_MASTERY.EXPERT) {
                            int fishCnt = UserFishCatchInfo.GetFishCountForMastery(enFISH_MASTERY.MASTER) - UserFishCatchInfo.GetFishCountForMastery(enFISH_MASTERY.ADEPT);
                            float per = 100.0f / fishCnt;
                            GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.EXP_EXPERT, per, false);
                        }
                    }
                }
            }
        }
        
        // If a font is playing, the follow-up runs when it ends; otherwise it runs at once, so
        // DelegateMethod_FishingFontEnd runs in both cases.
        if (GUIFishingFont.shared.IsShowFont() == true) {
            GUIFishingFont.shared.fishingFontEnd = DelegateMethod_FishingFontEnd;
        }
        else {
            GUIFishingFont.shared.fishingFontEnd = null;
            DelegateMethod_FishingFontEnd();
        }        
    }
    
    private void DelegateMethod_FishingFontEnd()
    {
        // Cleared first so a later font end cannot run this again.
        GUIFishingFont.shared.fishingFontEnd = null;

        int catchTotalCount = UserFishRecord.shared.FishRecord.GetCatchTotalCount();
                
        //업적 및 미니게임 등장 처리.
        if (StageManager.shared.bTutorialMode == false) {
            // Queues a reward popup for each newly completed achievement. When a box is present
            // and the total catch count is 3, the inventory tutorial is chained after the reward
            // popup.
            uint[] completeList = UserAchievement.shared.PopRecently_AchievementCompleteList();
            foreach (uint completeId in completeList) {
                GUIAchievementReward.shared.SetupReward(completeId);
                if (SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE 
                    && catchTotalCount == 3) {
                    GUIAchievementReward.shared.delegate_rewardEnd = RewardPopup_End_ShowInventoryTut;
                }
            }
        }

        // If no reward popup took the tutorial callback, the tutorial starts right away under the
        // same box and count-of-3 condition.
        if (GUIAchievementReward.shared.delegate_rewardEnd == null 
            && SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE
            && catchTotalCount == 3) {
            RewardPopup_End_ShowInventoryTut();
        }
    }


    /// <summary>
    /// Blinks the angler black, loops an arrow at the angler's x and y 540, and shows assistant
    /// speech for 9999 seconds. FixedUpdate ends all three once the inventory opens.
    /// </summary>
    private bool ShowInventoryTut() {
        blinkInvenTut_Character = new PlayObjectBlink(ProAngler.shared.GetAnimationPlay(), 1.0f, new Color(0.0f, 0.0f, 0.0f, 1.0f));
        SERect rect;
        ProAngler.shared.GetAnimationPlay().GetBoundaryRect(out rect);

        aniInvenTut_Arrow = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "UI_INVENTORY_ARROW.ANI", 0);
        aniInvenTut_Arrow.SetPosition(ProAngler.shared.anglerData.Position.x, 540.0f);
        aniInvenTut_Arrow.SetMaxLoopCnt(0);
        aniInvenTut_Arrow.bEndAnimation = false;


        if (StageManager.shared.assistant == enASSISTANT.AL) {
            ProAssistant.Speech(407310160, 9999f);
        }
        else {
            ProAssistant.Speech(407310161, 9999f);
        }
        
        return true;
    }
    public void RewardPopup_End_ShowInventoryTut() {
        ShowInventoryTut();
        // Shows the tutorial together with a confirm dialog.
        GUIGlobalDialog.Create_Confirm(null).Show(402060060);
    }
    
    // 현재 GUI 정보 창이 띄워져 있는가. 
    public bool IsShow() {
        // Guards against calls before Awake has created basePlay.
        if (basePlay == null)
            return false;
        
        return basePlay.gameObject.activeSelf;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static reference and removes the input layer so no touch handler points at a
        // destroyed popup.
        shared = null;
        
        InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.FISHING_SUCCESS_RESULT);
    }
}
