/*
 * Builds the world-map detail panel for the photo studio stage. Awake creates the name,
 * description, sample image, go button and back button under a hidden panel, and Show fills the
 * texts from the selected stage's table entry and fades the panel in over 0.5 s. Input is ignored
 * until the panel is active and fully opaque; back fades out and clears the selection, and the go
 * button switches to the photo studio scene.
 */
using UnityEngine;

public class GUIWorldMapSelectDetail_PhotoStudio : MonoBehaviour
{
    PlayObjectPanel panel;
    public static GUIWorldMapSelectDetail_PhotoStudio shared = null;

    SETextMesh_Play textMapName;
    SETextMesh_Play textDescription;
    SpritePlay sprBack;
    SpritePlay sprSample;
    SpritePlay sprGoPhotostudio;

    void Awake()
    {
        shared = this;

        panel = PlayObjectPanel.CreatePanel(GUIWorldMapCustum.shared);
        // Starts hidden; only Show activates it, and the end callback of Hide's fade-out
        // deactivates it.
        panel.gameObject.SetActive(false);

        //지역명
        textMapName = SETextMesh_Play.CreateTextMeshPlay(panel, 0);
        textMapName.SetPosition(37, 17);

        LinePlay.CreateLinePlay(panel, new Vector3[2] { new Vector2(0, 90), new Vector2(960, 90) }, new Color[2] { new Color(1, 1, 1, 1), new Color(1, 1, 1, 0) });

        textDescription = SETextMesh_Play.CreateTextMeshPlay(panel, 0);
        textDescription.SetPosition(37, 120);

        //PhotoStudio로 가기
        sprGoPhotostudio = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 409010010);
        sprGoPhotostudio.SetPosition(830, 590);

        sprSample = SpritePlay.CreateSpritePlay(panel, BF2FilePath.MINIGAME + "PHOTOSTUDIO/MINI_PHOTOSTUDIO.ISP", 2);
        sprSample.SetPosition(185, 440);

        //뒤로가기 버튼
        sprBack = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        sprBack.SetPosition(885, 48);

        //터치
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 307);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 307);

    }

    bool BackPressed()
    {
        if (!CheckInputEnable())
            return false;

        BF2Sound.PlayButtonPush();
        Hide();
        WorldMapSelect.shared.UnSelect();
        return true;
    }

    bool CheckInputEnable()
    {
        if (panel.gameObject.activeSelf == false)
            return false;

        // Alpha below 1 means a fade is in progress, so touches and the back key are ignored until
        // it ends.
        if (panel.aniColor.a < 1)
            return false;

        return true;

    }

    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        if (!CheckInputEnable())
            return false;

        // checkCollisionWithPoint returns -1 for a miss. Back is tested before the go button, and
        // the first hit consumes the touch.
        if (sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BackPressed();
            return true;
        }

        if (sprGoPhotostudio.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            BF2Sound.PlayButtonPush();
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.PHOTO_STUDIO);
            return true;
        }

        return false;
    }

    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        panel.gameObject.SetActive(false);
    }

    public void Hide()
    {
        PlayObjectTransitionColor.CreateTransition(panel, new Color(1, 1, 1, 0), 0.5f, 0, PlayObjectTransitionEndDelegate);
    }

    void FixedUpdate()
    {
    }

    public void Show()
    {
        UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(WorldMapSelect.shared.tableSelectedStage.UIID);

        BF2SceneLevel.shared.UnLoadUnUsedAssets("GUIWorldMapSelectDetail");

        //지역명
        BF2TableElementStage table = WorldMapSelect.shared.tableSelectedStage;
        textMapName.textMesh.SetTable(table.GetStringName());
        textDescription.textMesh.SetTable(table.GetElementStringExplain());

        textMapName.UpdateAniMatrix();
        SERect rect;
        textMapName.GetBoundaryRect(out rect);

        panel.SetColor(new Color(1, 1, 1, 0));
        // Unlike Hide, this fade has no end callback, so nothing runs when the fade-in finishes.
        PlayObjectTransitionColor.CreateTransition(panel, new Color(1, 1, 1, 1), 0.5f);

        panel.gameObject.SetActive(true);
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
        InputControl.shared.DEL_DelegateMethod(307);
        InputControl.shared.DEL_DelegateMethod_BackPressed(307);
    }
}
