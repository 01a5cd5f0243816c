/*
 * Builds a tutorial menu screen and turns taps on it into navigation. Awake creates the background
 * under GUITutorialCustum.shared and a panel holding a title, two row labels, four selectable
 * icons split into two rows by a fading divider, a selection marker, a language-specific
 * go-fishing animation and a back button. TouchBegin is registered with InputControl under key
 * 802. Tapping an icon only records selectedIcon and moves the marker; tapping go-fishing then
 * acts on that choice, either opening a GUITutorialGuide page or setting StageManager statics and
 * loading the STAGE scene. Other code can also request a guide through the two static flags, which
 * FixedUpdate polls and clears.
 */
using UnityEngine;

public class GUITutorialMain : MonoBehaviour
{
    //==================================================================
    // singleton
    public static GUITutorialMain shared = null;
    //==================================================================

    //==================================================================
    // Public Variable
    public static bool bGuideToArcade = false;
    /// <summary>
    /// Request flags that any code can set through the class rather than the instance. FixedUpdate
    /// handles them on its next tick and clears both, so each request runs once; if both are set,
    /// only the arcade guide is shown.
    /// </summary>
    public static bool bGuideToSimulation = false;
    /// <summary>
    /// Created in Awake and used as the parent of every widget except the background, which goes
    /// straight under GUITutorialCustum.shared.
    /// </summary>
    public PlayObjectPanel panel = null;
    //==================================================================

    //==================================================================
    // Private Variable
    private AnimationPlay aniBG = null;
    private SETextMesh_Play textTitle = null;
    private SETextMesh_Play textGuide = null;
    private SETextMesh_Play textTutorial = null;
    /// <summary>
    /// Entry i is the icon for enTutorial_Main_Icon value i: TouchBegin casts the loop index to the
    /// enum and SetActivate casts back, so the enum's integer order must match the order these are
    /// filled in Awake.
    /// </summary>
    private SpritePlay[] sprIcons = new SpritePlay[4];
    private AnimationPlay aniSelectCharacter = null;
    /// <summary>
    /// Initial choice, applied in Awake through SetActivate so the marker starts on that icon; the
    /// go-fishing branch in TouchBegin reads it to decide what to launch.
    /// </summary>
    private enTutorial_Main_Icon selectedIcon = enTutorial_Main_Icon.GUIDE_ARCADE;
    private AnimationPlay aniGoFishing = null;
    private SpritePlay sprBack = null;
    //==================================================================

    //==================================================================
    // Awake
    private void Awake()
    {
        //==================================================================
        // 싱글톤 설정
        shared = this;
        //==================================================================

        //==================================================================
        // Background
        aniBG = AnimationPlay.CreateAnimationPlay(GUITutorialCustum.shared, BF2FilePath.UI + "UI_CREDIT_TUTORIAL.ANI", 0);
        //==================================================================

        //==================================================================
        // Panel
        panel = PlayObjectPanel.CreatePanel(GUITutorialCustum.shared);
        //==================================================================

        // Title
        textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, 408040090u);
        // Coordinates are in the same screen space as the divider below, which runs from x 0 to
        // 960, so x 480 centres the title.
        textTitle.SetCenterAlignment();
        textTitle.SetPosition(480.0f, 80.0f);

        // GUIDE_NAME
        textGuide = SETextMesh_Play.CreateTextMeshPlay(panel, 408040100u);
        // The two row labels sit at x 200, left of the icons, level with the icon rows at y 230
        // and y 400.
        textGuide.SetCenterAlignment();
        textGuide.SetPosition(200.0f, 230.0f);

        // TUTORIAL_NAME
        textTutorial = SETextMesh_Play.CreateTextMeshPlay(panel, 408040110u);
        textTutorial.SetCenterAlignment();
        textTutorial.SetPosition(200.0f, 400.0f);

        //==================================================================
        // GUIDE_ARCADE
        sprIcons[0] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 1);
        // Each icon is the same sprite file with a different frame index, shown at 1.5 times its
        // size; the two rows share the x columns 500 and 700.
        sprIcons[0].SetPosition(500.0f, 230.0f);
        sprIcons[0].SetScale(1.5f);

        // The label is a child of the icon, so it is placed 50 units from the icon rather than in
        // screen space.
        SETextMesh_Play text_GUIDE_ARCADE = SETextMesh_Play.CreateTextMeshPlay(sprIcons[0], 408040120u);
        text_GUIDE_ARCADE.SetCenterAlignment();
        text_GUIDE_ARCADE.SetPosition(0.0f, 50.0f);
        // The reciprocal of the icon's 1.5 scale, about 0.667, offsets the parent's enlargement so
        // the label is not enlarged along with the icon.
        text_GUIDE_ARCADE.SetScale(1.0f / sprIcons[0].GetScale().x);
        //==================================================================
        // GUIDE_SIMUL
        sprIcons[1] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 3);
        sprIcons[1].SetPosition(700.0f, 230.0f);
        sprIcons[1].SetScale(1.5f);

        SETextMesh_Play text_GUIDE_SIMUL = SETextMesh_Play.CreateTextMeshPlay(sprIcons[1], 408040130u);
        text_GUIDE_SIMUL.SetCenterAlignment();
        text_GUIDE_SIMUL.SetPosition(0.0f, 50.0f);
        text_GUIDE_SIMUL.SetScale(1.0f / sprIcons[1].GetScale().x);
        //==================================================================
        // Line
        Vector3[] point = new Vector3[4];
        point[0] = new Vector2(0.0f, 332.0f);
        point[1] = new Vector2(200.0f, 332.0f);
        point[2] = new Vector2(760.0f, 332.0f);
        point[3] = new Vector2(960.0f, 332.0f);

        Color[] color = new Color[4];
        // Alpha is 0 at x 0 and 960 and 1 at x 200 and 760, so the black line fades in from each
        // screen edge and is solid across the middle.
        color[0] = new Color(0, 0, 0, 0.0f);
        color[1] = new Color(0, 0, 0, 1.0f);
        color[2] = new Color(0, 0, 0, 1.0f);
        color[3] = new Color(0, 0, 0, 0.0f);

        LinePlay.CreateLinePlay(panel, point, color);

        //==================================================================
        // TUTORIAL_ARCADE
        sprIcons[2] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 5);
        sprIcons[2].SetPosition(500.0f, 400.0f);
        sprIcons[2].SetScale(1.5f);

        SETextMesh_Play textTUTORIAL_ARCADE = SETextMesh_Play.CreateTextMeshPlay(sprIcons[2], 408040120u);
        textTUTORIAL_ARCADE.SetCenterAlignment();
        textTUTORIAL_ARCADE.SetPosition(0.0f, 50.0f);
        textTUTORIAL_ARCADE.SetScale(1.0f / sprIcons[2].GetScale().x);
        //==================================================================
        // TUTORIAL_SIMUL
        sprIcons[3] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ISP", 9);
        sprIcons[3].SetPosition(700.0f, 400.0f);
        sprIcons[3].SetScale(1.5f);

        SETextMesh_Play text_TUTORIAL_SIMUL = SETextMesh_Play.CreateTextMeshPlay(sprIcons[3], 408040130u);
        text_TUTORIAL_SIMUL.SetCenterAlignment();
        text_TUTORIAL_SIMUL.SetPosition(0.0f, 50.0f);
        text_TUTORIAL_SIMUL.SetScale(1.0f / sprIcons[3].GetScale().x);
        //==================================================================
        // Select
        aniSelectCharacter = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_LOCALMAP_INFO.ANI", 11);
        // Scaled like the icons so the marker matches them when SetActivate moves it onto one.
        aniSelectCharacter.SetScale(1.5f);

        // Must come after all four sprIcons exist, because SetActivate reads the icon at the
        // selected index.
        SetActivate(selectedIcon);
        //==================================================================

        //==================================================================
        // GoFishing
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

        // Only the frame index depends on the language; any language not listed uses frame 1.
        aniGoFishing.bEndAnimation = true;
        aniGoFishing.SetPosition(860.0f, 573.0f);
        //==================================================================

        //==================================================================
        // Button
        sprBack = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        // Placed near the top-right corner; TouchBegin checks it after the icons and go-fishing.
        sprBack.SetPosition(905.0f, 45.0f);
        //==================================================================

        //==================================================================
        // Event Registration
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 802);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 802);
        //==================================================================
    }
    //==================================================================

    //==================================================================
    // BackPressed
    private bool BackPressed()
    {
        // Reports the back key as handled even when BackEvent returns early because a popup is
        // open.
        BackEvent();

        return true;
    }

    // BackEvent
    private void BackEvent()
    {
        //==================================================================
        // Check - PopUp 화면 체크
        if (PlayObjectRoot.prevShared != null)
            return;
        //==================================================================

        MainMenuManager.initMenuLevel = enMAINMENU_LEVEL.OPTION;
        // initMenuLevel is set before the scene change so the main title opens at its OPTION level
        // rather than its default.
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);     // goto next scene
    }
    //==================================================================

    //==================================================================
    // Touch Begin
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        //==================================================================
        // Icon
        for (int i = 0; i < sprIcons.Length; i++)
        {
            // Icons are tested in array order against the touch's left-top screen position; the
            // first hit wins.
            SERect rc;
            sprIcons[i].GetBoundaryRect(out rc);

            if (rc.PtInRect(touch.GetLTScreenPositionRate()))
            {
                //==================================================================
                // Sound
                BF2Sound.PlayButtonPush();
                //==================================================================

                SetActivate((enTutorial_Main_Icon)i);

                // Selecting an icon only moves the marker; nothing launches until go-fishing is
                // tapped.
                return true;
            }
        }
        //==================================================================

        //==================================================================
        // GO FISHING
        if (aniGoFishing.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            //==================================================================
            // Sound
            BF2Sound.PlayButtonPush();
            //==================================================================

            if (selectedIcon == enTutorial_Main_Icon.GUIDE_ARCADE)
            {
                // Opens the arcade guide at index 0 with no precondition, unlike the simulation
                // options below.
                GUITutorialGuide.shared.ShowArcade(0);
            }
            else if (selectedIcon == enTutorial_Main_Icon.GUIDE_SIMUL)
            {
                //==================================================================
                // Check
                if (UserStageInfo.shared.GetStageInfo(301010010u).GetStarRecord(enSTAGE_PLAY_MODE.ARCADE) == 0)
                {
                    // The simulation guide and tutorial both require a nonzero arcade star record
                    // on stage 301010010u. With a record of 0, a confirm dialog is shown instead
                    // and nothing else happens.
                    GUIGlobalDialog.Create_Confirm(null).Show(402060050u);
                    return true;
                }
                //==================================================================

                GUITutorialGuide.shared.ShowSimulation(0);
            }
            else if (selectedIcon == enTutorial_Main_Icon.TUTORIAL_ARCADE)
            {
                //==================================================================
                // Set
                StageManager.s_playMode = enSTAGE_PLAY_MODE.ARCADE;
                // StageManager statics are set before GotoNextScene because the STAGE scene reads
                // them after loading; bReTutorial and bTournamentMode are reset so this run is a
                // tutorial replay and not a tournament.
                StageManager.stageID = 301010010u;
                StageManager.bReTutorial = true;
                StageManager.bTournamentMode = false;
                //==================================================================

                BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);     // goto next scene
            }
            else if (selectedIcon == enTutorial_Main_Icon.TUTORIAL_SIMUL)
            {
                //==================================================================
                // Check
                if (UserStageInfo.shared.GetStageInfo(301010010u).GetStarRecord(enSTAGE_PLAY_MODE.ARCADE) == 0)
                {
                    GUIGlobalDialog.Create_Confirm(null).Show(402060050u);
                    return true;
                }
                //==================================================================

                //==================================================================
                // Set
                StageManager.s_playMode = enSTAGE_PLAY_MODE.SIMULATION;
                // Same stage and flags as the arcade tutorial; only the play mode differs.
                StageManager.stageID = 301010010u;
                StageManager.bReTutorial = true;
                StageManager.bTournamentMode = false;
                //==================================================================

                BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);     // goto next scene
            }

            // A go-fishing hit is consumed whatever branch ran, including the early returns after
            // the dialog.
            return true;
        }
        //==================================================================

        //==================================================================
        // Back Button
        if (sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            // Shares BackEvent with the hardware back key, so the open-popup check applies here
            // too.
            BackEvent();

            return true;
        }
        //==================================================================

        return false;
    }
    //==================================================================

    //==================================================================
    // FixedUpdate
    private void FixedUpdate()
    {
        // Checked on each fixed step. bReturnToStage is set before the guide opens, which marks
        // these requests apart from the go-fishing path, where it is never set.
        if (bGuideToArcade == true)
        {
            GUITutorialGuide.shared.bReturnToStage = true;
            GUITutorialGuide.shared.ShowArcade(0);

            // Both flags are cleared whichever branch ran, so a simulation request set alongside
            // an arcade one is dropped.
            bGuideToSimulation = false;
            bGuideToArcade = false;
        }
        else if (bGuideToSimulation == true)
        {
            GUITutorialGuide.shared.bReturnToStage = true;
            GUITutorialGuide.shared.ShowSimulation(0);

            bGuideToSimulation = false;
            bGuideToArcade = false;
        }
    }
    //==================================================================

    //==================================================================
    // SetActivate
    private void SetActivate(enTutorial_Main_Icon icon)
    {
        // The marker is moved to the icon's current position; any later move of an icon is not
        // followed unless this runs again.
        selectedIcon = icon;
        aniSelectCharacter.SetPosition(sprIcons[(int)icon].GetPosition());
    }
    //==================================================================

    //==================================================================
    // OnDestroy
    private void OnDestroy()
    {
        // Removes both handlers under the same key 802 used in Awake.
        shared = null;
        InputControl.shared.DEL_DelegateMethod(802);
        InputControl.shared.DEL_DelegateMethod_BackPressed(802);
    }
    //==================================================================
}
