/*
 * Shows a modal card for one fish from the catch record, added as a component to the current GUI
 * custum object by Show. PrivateShow sizes a GUIGlobalDialog and fills a child panel with mastery
 * title and icon, catch count, best weight and length, and mastery text. It then adds either a
 * go-fishing button in the wall-of-fish scene or the spot name elsewhere. The dialog's touch and
 * back intercepts point here, and any touch outside the button closes the dialog. Hide_End, run
 * when hiding ends, destroys the panel and this component.
 */
using UnityEngine;

public class GUIWallOfFishDetailInfo : MonoBehaviour {

    GUIGlobalDialog dialog;
    PlayObjectPanel panel;
    SETextMesh_Play textGoFishing;
    AnimationPlay aniGoFishing;

    /// <summary>
    /// Kept so TouchBegin can search stages for this fish.
    /// </summary>
    uint fishID;

    void Awake() {

    }

    void PrivateShow(uint fishID_) {
        fishID = fishID_;

        UserFishCatchInfo catchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(fishID);

        dialog = GUIGlobalDialog.Create();
        BF2TableElementFish table_fish = catchInfo.maxFishInfo.GetTable();
        // Dialog height depends on context: 320 in the wall-of-fish scene to fit the go-fishing
        // button, 300 for key fish, 280 for the rest.
        if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.WALL_OF_FISH))
            dialog.Show(0, 560, 320);
        else if(table_fish.bKeyFish)
            dialog.Show(0, 560, 300);
        else
            dialog.Show(0, 560, 280);

        panel = PlayObjectPanel.CreatePanel(dialog.panel);

        dialog.deleBeginMethod_Intercept = TouchBegin;
        dialog.deleBackPressedMethod_Intercept = BackPressed;
        dialog.deleHide_End = Hide_End;

        // The dialog is laid out at full scale so positions taken from dialog.boundaryRect below
        // are computed at size 1; scale goes back to 0 once layout is done.
        dialog.panel.SetScale(1.0f);
        dialog.panel.UpdateAnimationRecursively();
        panel.UpdateAnimationRecursively();


        SETextMesh_Play txt;
        // Mastery picks the title string; a value outside the four listed falls back to the novice
        // string.
        if(catchInfo.GetMastery() == enFISH_MASTERY.NOVICE) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020010);
        }else
        if(catchInfo.GetMastery() == enFISH_MASTERY.ADEPT) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020020);
        }else
        if(catchInfo.GetMastery() == enFISH_MASTERY.EXPERT) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020030);
        }else
        if(catchInfo.GetMastery() == enFISH_MASTERY.MASTER) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020031);
        }else {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020010);
        }
        txt.SetCenterAlignment();
        txt.SetWorldPosition(dialog.boundaryRect.middleTop + new Vector2(0, 35));

        // The icon's motion index is the mastery enum value, placed 50 below the title as the
        // title's child.
        SpritePlay.CreateSpritePlay(txt, BF2FilePath.UI + "UI_PROFICIENCY_ICON.ISP", (int)(catchInfo.GetMastery())).SetPosition(0, 50);

        txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020040);
        txt.SetCenterAlignment();
        // "n0" adds group separators with no decimals, for example 12345 becomes "12,345" under a
        // culture that uses commas.
        txt.textMesh.SetAppendFormatInTable(0, catchInfo.catchCount.ToString("n0"));
        txt.SetWorldPosition(dialog.boundaryRect.middleTop + new Vector2(0, 140));

        txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020050);
        txt.SetCenterAlignment();
        txt.textMesh.SetAppendFormatInTable(0, catchInfo.maxFishInfo.GetLocalizeWeight(), catchInfo.maxFishInfo.GetLocalizeLength());
        txt.SetWorldPosition(dialog.boundaryRect.middleTop + new Vector2(0, 170));

        // Mastery picks the descriptive text, with the same fallback to the novice string.
        if(catchInfo.GetMastery() == enFISH_MASTERY.NOVICE) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020060);
        } else if(catchInfo.GetMastery() == enFISH_MASTERY.ADEPT) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020070);
        } else if(catchInfo.GetMastery() == enFISH_MASTERY.EXPERT) {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020080);
        } else if (catchInfo.GetMastery() == enFISH_MASTERY.MASTER){
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020085);
        } else {
            txt = SETextMesh_Play.CreateTextMeshPlay(panel, 408020060);
        }
        txt.SetCenterUpAlignment();
        txt.SetWorldPosition(dialog.boundaryRect.middleTop + new Vector2(0, 195));

        if(BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.WALL_OF_FISH)) {
            textGoFishing = SETextMesh_Play.CreateTextMeshPlay(panel, 408020090);
            textGoFishing.SetCenterAlignment();
            textGoFishing.textMesh.SetAppendFormatInTable(0, catchInfo.maxFishInfo.GetLocalizeWeight(), catchInfo.maxFishInfo.GetLocalizeLength());
            textGoFishing.SetWorldPosition(dialog.boundaryRect.middleBottom + new Vector2(-25, -50));

            aniGoFishing = AnimationPlay.CreateAnimationPlay(textGoFishing, BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/WORLDMAP_BUTTON_OBJ.ANI", 1);
            // The button sits right of the text: half the text width plus 40.
            aniGoFishing.SetWorldPosition(textGoFishing.GetSize().x / 2 + 40, -15);
        }else {
            SETextMesh_Play sttSpotName = SETextMesh_Play.CreateTextMeshPlay(panel, catchInfo.maxFishInfo.GetTable().GetElementStrName());
            sttSpotName.SetCenterAlignment();
            // Key fish have a 20-pixel taller dialog, so the spot name sits 10 pixels further up
            // from the bottom (-45 against -35).
            if(table_fish.bKeyFish) {
                sttSpotName.SetWorldPosition(dialog.boundaryRect.middleBottom + new Vector2(0, -45));
            }else
                sttSpotName.SetWorldPosition(dialog.boundaryRect.middleBottom + new Vector2(0, -35));
        }

        // Returned to scale 0 after layout.
        dialog.panel.SetScale(0.0f);
        dialog.panel.UpdateAnimationRecursively();
    }

    /// <summary>
    /// Each call adds a new component to the current GUI custum's game object and builds a new
    /// dialog.
    /// </summary>
    public static void Show(uint fishID_) {
        GUIWallOfFishDetailInfo kk = BF2Global.shared.GetCurrentGUICustum().gameObject.AddComponent<GUIWallOfFishDetailInfo>();
        kk.PrivateShow(fishID_);

        BF2Sound.PlayButtonPush();
    }


    bool BackPressed() {
        // Hides the dialog and detaches the intercepts; the panel itself is destroyed later in
        // Hide_End.
        dialog.Hide();

        dialog.deleBeginMethod_Intercept = null;
        dialog.deleBackPressedMethod_Intercept = null;

        dialog = null;


        return true;
    }
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {
        if(textGoFishing != null) {
            SERect boundaryRect;
            textGoFishing.GetBoundaryRect(out boundaryRect);
            if(boundaryRect.PtInRect(touch.GetLTScreenPositionRate())) {
                // Searches every stage element in folder 30101 by loading its map and scanning the
                // cell's fish list for fishID. One BF2Stage component is reused, so each iteration
                // unloads before loading.
                BF2TableElement[] cellTables = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101).GetElements();

                BF2Stage stage = gameObject.AddComponent<BF2Stage>();
                foreach(BF2TableElementStage cellTable in cellTables) {
                    stage.UnLoad();
                    // For example, UIID 30123 loads "Maps/STAGE_30123_0.BFS".
                    stage.Load("Maps/STAGE_" + cellTable.UIID.ToString() + "_0.BFS", true);

                    BF2Stage_Cell cell = (stage.GetMap(0).GetGameData() as BF2Stage_GameData).GetCell();
                    foreach(BF2CellFish cellFish in cell.cellTotalFish.listFish) {
                        if(cellFish.fishID == fishID) {
                            // The first stage that holds the fish decides the outcome; if it
                            // cannot be played, the dialog closes, a confirm notice with string
                            // 408060010 is shown, and the temporary stage is removed.
                            if(!cellTable.IsCanPlay()) {
                                dialog.Hide();

                                dialog.deleBeginMethod_Intercept = null;
                                dialog = null;

                                GUIGlobalDialog.Create_Confirm(null).Show(408060010);

                                Destroy(stage);
                                return true;
                            }

                            // UIID is rounded down to a multiple of 10 before it is handed to the
                            // world map, for example 30123 becomes 30120.
                            WorldMapManager.preSelectStageID = cellTable.UIID - cellTable.UIID % 10;
                            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);

                            return true;
                        }
                    }
                }
                // No stage holds the fish: the temporary stage is removed, the dialog stays open
                // and the touch is consumed.
                Destroy(stage);

                return true;
            }
        }


        // Any touch outside the go-fishing text closes the dialog.
        dialog.Hide();

        dialog.deleBeginMethod_Intercept = null;
        
        dialog = null;


        return true;
    }

    /// <summary>
    /// Registered as deleHide_End, so it runs after the dialog's hide completes, then removes this
    /// component.
    /// </summary>
    void Hide_End() {
        if(panel != null)
            panel.Destroy();
        panel = null;

        Destroy(this);
    }

    /// <summary>
    /// Covers removal that happens without Hide_End, such as when the owning object is destroyed.
    /// </summary>
    void OnDestroy() {
        if(panel != null)
            panel.Destroy();
        panel = null;

    }



}
