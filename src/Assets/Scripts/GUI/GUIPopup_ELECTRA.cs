/*
 * Shows a minigame explanation as a scroll popup, built from values that a static setter stores
 * before the component's Awake runs. Awake builds the scroll animation, its text, an exit button
 * sprite and a panel under the stored parent. It then fades the scroll in and grows it from zero
 * to full size over one second, and calls the open-end callback when that finishes. While the
 * popup is open, a touch handler under key -89997 only reports hits on the exit button to its
 * callback. HideMinigameExplain does the actual closing: it tears the objects down, removes the
 * handler and runs the exit callback once.
 */
using UnityEngine;
public class GUIPopup_ELECTRA : GUIPopupFishingPlayInfo_Minigame
{

    public delegate void deleProcessFunction();

    /// <summary>
    /// Static so SetPopupElectraOption can hand these values to the next instance before its Awake
    /// reads them; only exitProcess is cleared after use.
    /// </summary>
    private static uint uExplainTableID = 0;
    private static deleProcessFunction exitProcess;
    private static deleProcessFunction deleOpenEnd;
    private static deleProcessFunction deleClickExitButton;

    public static PlayObjectBase parentObject = null;

    private SpritePlay exitMessagePaperButton;

    public AnimationPlay GetAniMinigameExplain()
    {
        return aniMinigameExplain;
    }

    public static void SetPopupElectraOption(uint id, PlayObjectBase obj, deleProcessFunction exit, deleProcessFunction openEnd, deleProcessFunction clickExitButton)
    {
        uExplainTableID = id;
        parentObject = obj;
        exitProcess = exit;
        deleOpenEnd = openEnd;
        deleClickExitButton = clickExitButton;
    }

    protected override void Awake()
    {
        // With no parent set beforehand nothing is built, so SetPopupElectraOption must run before
        // this component wakes.
        if (parentObject == null)
        {
            return;
        }

        aniMinigameExplain = AnimationPlay.CreateAnimationPlay(parentObject, BF2FilePath.UI + "UI_NEWS_SCROLL.ANI", 1);
        aniMinigameExplain.SetPosition(480.0f, 320.0f);

        // The text is created on the animation track named "Layer 1" of the scroll, at the given
        // offset.
        SETextMesh_Play textScoll = SETextMesh_Play.CreateTextMeshPlay(aniMinigameExplain.GetAniTrackPlayObjectBaseForName("Layer 1"),
                                        uExplainTableID);
        textScoll.SetLeftUpAlignment();
        textScoll.SetPosition(-312.0f, -163.0f);
        textScoll.UpdateAnimationRecursively();

        exitMessagePaperButton = SpritePlay.CreateSpritePlay(aniMinigameExplain, BF2FilePath.UI + "UI_NEWS_SCROLL.ISP", 7);
        exitMessagePaperButton.SetPosition(338.0f, -232.0f);
        exitMessagePaperButton.SetScale(0.8f);

        panel = PlayObjectPanel.CreatePanel(parentObject);
        panel.name = "GUIPopupFishingPlayInfo_Minigame";
        panel.SetPosition(BF2Screen.center);
        panel.SetColor(Color.white);

        bExplainMinigame = true;
        aniMinigameExplain.gameObject.SetActive(true);

        PlayObjectTransitionColor.CreateTransitionFadeIn(aniMinigameExplain, 1.0f);

        fShowTime = 0.0f;
        Show();

        // 양식의 다른 곳을 터치해도 안 닫히도록 수정 추가
        InputControl.shared.ADD_DelegateMethod(TouchElectra, null, null, -89997);

        // Set to zero scale first so the 1-second scale transition grows it to Vector2.one, and
        // then calls deleOpenNewsScrollPage.
        aniMinigameExplain.SetScale(Vector2.zero);
        aniMinigameExplain.UpdateAnimationRecursively();
        PlayObjectTransitionScale.CreateTransition(aniMinigameExplain, Vector2.one, 1f, -1000, deleOpenNewsScrollPage);
    }

    void deleOpenNewsScrollPage(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        if(deleOpenEnd != null)
        {
            deleOpenEnd();
        }
    }

    void CloseNewsScrollPage(PlayObjectBase obj)
    {
        HideMinigameExplain();
    }

    /// <summary>
    /// Empty override, so this popup runs no per-frame timer and closes only through
    /// HideMinigameExplain.
    /// </summary>
    protected override void FixedUpdate()
    {
    }

    /// <summary>
    /// Only invokes the exit-button callback on a hit and never closes the popup itself; it returns
    /// false for every touch.
    /// </summary>
    protected bool TouchElectra(Vector2 vLTPos, BF2Touch touch)
    {
        if (exitMessagePaperButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            if(deleClickExitButton != null)            
            {
                deleClickExitButton();
            }
        }

        return false;
    }

    protected override void HideMinigameExplain()
    {
        enabled = false;

        // If the panel's parent is a PlayObjectPanel, that parent is destroyed instead; otherwise
        // the scroll animation and the panel are destroyed and nulled one by one.
        PlayObjectPanel a = panel.parentPlayObject as PlayObjectPanel;

        if (a != null)
        {
            a.Destroy();
            a = null;
        }        
        else
        {
            if (aniMinigameExplain != null)
            {
                aniMinigameExplain.Destroy();
                aniMinigameExplain = null;
            }

            if (panel != null)
            {
                panel.Destroy();
                panel = null;
            }
        }

        // 양식의 다른 곳을 터치해도 안 닫히도록 수정 추가
        InputControl.shared.DEL_DelegateMethod(-89997);

        if(exitProcess != null)
        {
            exitProcess();
            // Cleared after the call so a second HideMinigameExplain does not run the exit
            // callback again.
            exitProcess = null;
        }
    }

    /// <summary>
    /// Removes the touch handler also when the object is destroyed without HideMinigameExplain
    /// having run.
    /// </summary>
    protected override void OnDestroy()
    {
        // 양식의 다른 곳을 터치해도 안 닫히도록 수정 추가
        InputControl.shared.DEL_DelegateMethod(-89997);
    }
}
