/*
 * Shows a speech-bubble explanation for a minigame, configured through a static setter that must
 * run before Awake. Awake builds the speech animation, played once, together with its text and a
 * transparent panel under the stored parent. It then fades the animation in and registers
 * TouchSytatia under key -89998. A touch closes the popup once 3 seconds have passed, and it
 * closes by itself at 7 seconds. Closing fades the animation out over 1 second, and the fade's end
 * callback destroys the objects, removes the handler and calls the exit callback.
 */
using UnityEngine;
public class GUIPopup_SYTATIA : GUIPopupFishingPlayInfo_Minigame
{

    public delegate void ExitProcessFunction();

    private static uint uExplainTableID = 0;
    private static ExitProcessFunction exitProcess;

    private static PlayObjectBase parentObject = null;

    public static void SetPopupSytatiaOption(uint id, PlayObjectBase obj, ExitProcessFunction exit)
    {        
        uExplainTableID = id;
        parentObject = obj;
        exitProcess = exit;
    }

    protected override void Awake()
    {
        if (parentObject == null)
        {
            return;
        }

        aniMinigameExplain = AnimationPlay.CreateAnimationPlay(parentObject, BF2FilePath.MINIGAME + "MINI_SYTATIA_SPEECH.ANI");
        aniMinigameExplain.SetPosition(500.0f, 320.0f);
        aniMinigameExplain.SetMaxLoopCnt(1);
        SETextMesh_Play textScoll = SETextMesh_Play.CreateTextMeshPlay(aniMinigameExplain.GetAniTrackPlayObjectBaseForName("WORD"),
                                        uExplainTableID);
        textScoll.SetLeftUpAlignment();
        // y works out to 320 - 365 = -45 relative to the WORD track.
        textScoll.SetPosition(-340.0f, 320.0f - 365.0f);

        panel = PlayObjectPanel.CreatePanel(parentObject);
        panel.name = "GUIPopupFishingPlayInfo_Minigame";
        panel.SetPosition(BF2Screen.center);
        panel.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));

        bExplainMinigame = true;
        aniMinigameExplain.gameObject.SetActive(true);

        PlayObjectTransitionColor.CreateTransitionFadeIn(aniMinigameExplain, 1.0f);

        fShowTime = 0.0f;
        Show();

        InputControl.shared.ADD_DelegateMethod(TouchSytatia, null, null, -89998);
    }

    public bool TouchSytatia(Vector2 vLTPos, BF2Touch touch)
    {
        // bExplainMinigame turns false in HideMinigameExplain, so touches during the closing fade
        // do nothing; the handler returns true for every touch.
        if(bExplainMinigame == true)
        {
            if (fShowTime >= 3.0f)
            {
                HideMinigameExplain();
            }
        }

        return true;
    }

    protected override void FixedUpdate()
    {
        // 토비 튜토리얼의 경우는 자동으로 꺼지도록 하는 것으로 결정
        if (bExplainMinigame == true)
        {
            // Example: a touch at 3.2 s starts the close; with no touch, the close starts once the
            // sum reaches 7.0.
            fShowTime += Time.deltaTime;

            // 토비 튜토리얼의 경우는 자동으로 꺼지도록 하는 것으로 결정
            if (fShowTime >= 7.0f)
            {
                HideMinigameExplain();
            }            
        }
    }

    protected override void HideMinigameExplain()
    {
        // Disabling stops FixedUpdate, so the 7-second check cannot start the fade a second time.
        enabled = false;

        bExplainMinigame = false;
        PlayObjectTransitionColor.CreateTransition(aniMinigameExplain, new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f, 0, TransitionColorEnd_ExplainSYTATIA);
    }

    public void TransitionColorEnd_ExplainSYTATIA(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        aniMinigameExplain.Destroy();
        aniMinigameExplain = null;

        panel.Destroy();
        panel = null;

        InputControl.shared.DEL_DelegateMethod(-89998);

        // Called without a check, so SetPopupSytatiaOption must have supplied exitProcess.
        exitProcess();
    }

    protected override void OnDestroy()
    {
    }
}
