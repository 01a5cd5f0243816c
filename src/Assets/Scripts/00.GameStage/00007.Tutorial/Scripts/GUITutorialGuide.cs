/*
 * Shows a paged cartoon guide for arcade or simulation on one panel, which stays hidden until
 * ShowArcade or ShowSimulation picks a page range. SetupPage swaps the animation, rebuilds texts
 * from numbered tracks and updates the arrows, counter and caption. Touch and back handlers are
 * registered under key 801 and act only while the panel is shown. Leaving the guide may grant the
 * mode's achievement, then either loads the stage or hides the panel, and shows the main panel
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUITutorialGuide : MonoBehaviour
{
    public static GUITutorialGuide shared;

    /// <summary>
    /// When true, closing the guide loads the stage scene instead of only hiding the panel.
    /// </summary>
    public bool bReturnToStage;

    private PlayObjectPanel panel;

    private AnimationPlay aniGuide;

    private SpritePlay sprLeft;

    private SpritePlay sprRight;

    private SpritePlay sprBack;

    private SETextMesh_Play textPage;

    private SETextMesh_Play textSytatia;

    /// <summary>
    /// Text meshes created for the current page's tracks. They are destroyed and cleared on every
    /// page change.
    /// </summary>
    private List<SETextMesh_Play> listGuideTexts = new List<SETextMesh_Play>();

    /// <summary>
    /// Inclusive page range used as animation indices: 1 to 8 for arcade and 9 to 16 for
    /// simulation.
    /// </summary>
    private int pageStart;

    private int pageActivate;

    private int pageEnd;

    /// <summary>
    /// Caption table index for the first page; each later page adds 10.
    /// </summary>
    private uint sytatiaTableIndex = 408030030u;

    private enSTAGE_PLAY_MODE playMode;

    private void Awake()
    {
        GUITutorialGuide.shared = this;
        this.panel = PlayObjectPanel.CreatePanel(GUITutorialCustum.shared);
        this.aniGuide = AnimationPlay.CreateAnimationPlay(this.panel, BF2FilePath.UI + "TUTORIAL/UI_CARTOON_TUTORIAL.ANI", 0);
        this.aniGuide.SetPosition(BF2Screen.center);
        this.sprLeft = SpritePlay.CreateSpritePlay(this.panel, BF2FilePath.UI + "TUTORIAL/UI_CARTOON_TUTORIAL.ISP", 0);
        this.sprLeft.SetPosition(40f, 320f);
        this.sprRight = SpritePlay.CreateSpritePlay(this.panel, BF2FilePath.UI + "TUTORIAL/UI_CARTOON_TUTORIAL.ISP", 0);
        this.sprRight.SetScale(-1f, 1f);
        this.sprRight.SetPosition(920f, 320f);
        this.sprBack = SpritePlay.CreateSpritePlay(this.panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        this.sprBack.SetPosition(905f, 45f);
        this.textPage = SETextMesh_Play.CreateTextMeshPlay(this.panel, 408040140u);
        this.textPage.SetCenterAlignment();
        this.textPage.SetPosition(50f, 25f);
        this.textSytatia = SETextMesh_Play.CreateTextMeshPlay(this.panel, 408030030u);
        this.textSytatia.SetLeftUpAlignment();
        this.textSytatia.SetPosition(90f, 500f);
        this.panel.gameObject.SetActive(false);
        // Both handlers use key 801, which OnDestroy uses to remove them.
        InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(this.TouchBegin), null, null, 801);
        InputControl.shared.ADD_DelegateMethod_BackPressed(new DelegateMethod_BackPressed(this.BackPressed), 801);
    }

    private bool BackPressed()
    {
        // Returns false while the panel is hidden, so the back key is not handled here.
        if (!this.panel.gameObject.activeSelf)
        {
            return false;
        }
        this.BackEvent();
        return true;
    }

    private void BackEvent()
    {
        if (!this.panel.gameObject.activeSelf)
        {
            return;
        }
        BF2Sound.PlayButtonPush();
        bool bRewarded = false;
        // The reward popup is set up only when SetComplete returns true. In that case
        // RewardPopup_End waits for the popup's end delegate; otherwise it runs at once.
        if (this.playMode == enSTAGE_PLAY_MODE.ARCADE)
        {
            if (UserAchievement.shared.SetComplete(701010021u))
            {
                GUIAchievementReward.shared.SetupReward(701010021u);
                bRewarded = true;
            }
        }
        else if (this.playMode == enSTAGE_PLAY_MODE.SIMULATION && UserAchievement.shared.SetComplete(701010022u))
        {
            GUIAchievementReward.shared.SetupReward(701010022u);
            bRewarded = true;
        }
        if (bRewarded)
        {
            GUIAchievementReward.shared.delegate_rewardEnd = new DelegateMethod_Reward_End(this.RewardPopup_End);
        }
        else
        {
            this.RewardPopup_End();
        }
    }

    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (!this.panel.gameObject.activeSelf)
        {
            return false;
        }
        // Arrows are tested only while visible, and SetupPage hides the arrow at each end, so the
        // page never leaves the range.
        if (this.sprLeft.gameObject.activeSelf && this.sprLeft.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            this.SetupPage(this.pageActivate - 1);
            BF2Sound.PlayButtonPush();
        }
        else if (this.sprRight.gameObject.activeSelf && this.sprRight.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            this.SetupPage(this.pageActivate + 1);
            BF2Sound.PlayButtonPush();
        }
        else if (this.sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            this.BackEvent();
        }
        // Once the panel is shown, every touch returns true, even one that misses all the buttons.
        return true;
    }

    private void RewardPopup_End()
    {
        if (this.bReturnToStage)
        {
            UserStagePlayingData.shared.SetStageManagerEnviroment(StageManager.stageID);
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);
        }
        else
        {
            this.panel.gameObject.SetActive(false);
        }
        GUITutorialMain.shared.panel.gameObject.SetActive(true);
    }

    private void SetupPage(int pageIndex)
    {
        // The previous page's texts are destroyed first so they do not pile up.
        foreach (SETextMesh_Play guideText in this.listGuideTexts)
        {
            guideText.Destroy();
        }
        this.listGuideTexts.Clear();
        this.pageActivate = pageIndex;
        this.aniGuide.SetAnimation(pageIndex);
        this.aniGuide.bEndAnimation = false;
        this.aniGuide.SetMaxLoopCnt(1);
        Animation_ animation = this.aniGuide.GetAnimation();
        for (int i = 0; i < animation.aniTracks.Length; i++)
        {
            uint tableIndex = 0u;
            // Only tracks whose name parses as a positive unsigned number get a text, with that
            // number as the table index. A track named 0 or containing letters gets none.
            if (uint.TryParse(animation.aniTracks[i].name, out tableIndex) && tableIndex > 0u)
            {
                SETextMesh_Play textMeshPlay = SETextMesh_Play.CreateTextMeshPlay(this.aniGuide.GetAniTrackSpritePlay(i), tableIndex);
                textMeshPlay.SetCenterAlignment();
                this.listGuideTexts.Add(textMeshPlay);
            }
        }
        this.sprLeft.gameObject.SetActive(true);
        this.sprRight.gameObject.SetActive(true);
        // The left arrow is hidden on the first page and the right arrow on the last.
        if (this.pageActivate == this.pageStart)
        {
            this.sprLeft.gameObject.SetActive(false);
        }
        else if (this.pageActivate == this.pageEnd)
        {
            this.sprRight.gameObject.SetActive(false);
        }
        // For example, simulation page 11 shows 11 - 9 + 1 = 3 of 16 - 9 + 1 = 8.
        this.textPage.textMesh.SetAppendFormatInTable(0, new object[]
        {
            this.pageActivate - this.pageStart + 1,
            this.pageEnd - this.pageStart + 1
        });
        // For example, simulation page 12 gives 408030110 + 3 × 10 = 408030140.
        this.textSytatia.textMesh.SetTable(this.sytatiaTableIndex + (uint)((this.pageActivate - this.pageStart) * 10));
        this.panel.gameObject.SetActive(true);
        this.panel.UpdateAnimationRecursively();
    }

    /// <summary>
    /// Clamps the page into 1..8, so 0 opens page 1 and 20 opens page 8.
    /// </summary>
    public void ShowArcade(int pageIndex)
    {
        GUITutorialMain.shared.panel.gameObject.SetActive(false);
        this.playMode = enSTAGE_PLAY_MODE.ARCADE;
        this.sytatiaTableIndex = 408030030u;
        this.pageStart = 1;
        this.pageEnd = 8;
        if (pageIndex < this.pageStart)
        {
            pageIndex = this.pageStart;
        }
        if (pageIndex > this.pageEnd)
        {
            pageIndex = this.pageEnd;
        }
        this.SetupPage(pageIndex);
    }

    /// <summary>
    /// Works like ShowArcade, using the range 9..16 and the simulation caption base.
    /// </summary>
    public void ShowSimulation(int pageIndex)
    {
        GUITutorialMain.shared.panel.gameObject.SetActive(false);
        this.playMode = enSTAGE_PLAY_MODE.SIMULATION;
        this.sytatiaTableIndex = 408030110u;
        this.pageStart = 9;
        this.pageEnd = 16;
        if (pageIndex < this.pageStart)
        {
            pageIndex = this.pageStart;
        }
        if (pageIndex > this.pageEnd)
        {
            pageIndex = this.pageEnd;
        }
        this.SetupPage(pageIndex);
    }

    private void OnDestroy()
    {
        // Removes the handlers that Awake registered under key 801.
        InputControl.shared.DEL_DelegateMethod(801);
        InputControl.shared.DEL_DelegateMethod_BackPressed(801);
    }
}
