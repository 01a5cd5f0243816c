/*
 * Builds and drives the single-play main-menu controls: a go-fishing button, inventory and ranking
 * buttons, a back button, a Facebook login icon on the account text and a world-map shortcut
 * beside the current-map text. Awake creates them hidden and attaches two of them to texts owned
 * by GUIMainMenuSingleInfos, so that component must exist first. Show slides and fades the
 * controls in, continuing the stagger delay that GUIMainMenuSingleInfos.Show left in
 * fMoveToInDelay, and registers TouchBegin with InputControl under key 112. Hide fades them out
 * and removes that key. Animation-end callbacks finish the back button's sequence and hand focus
 * back to the title once the go-fishing button is transparent.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;


public class GUIMainMenuSingleBtns : MonoBehaviour
{
  
    private AnimationPlay aniGoFishing;
    private AnimationPlay aniSytatiaBack;

    private AnimationPlay aniRanking;
    private AnimationPlay aniInven;

    AnimationPlay aniGoFishing_LastPlayed;

    /// <summary>
    /// Single instance for other menu code; set in Awake and cleared in OnDestroy.
    /// </summary>
    public static GUIMainMenuSingleBtns shared = null;
    SpritePlay sprFacebook;

    void Awake()
    {
        shared = this;

        // The back button reports its animation ends to PlayEndDelegate, which moves it from
        // animation 0 to 1 and deactivates it after animation 2.
        aniSytatiaBack = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_MAIN_BACK.ANI");
        aniSytatiaBack.playEndDelegate = this.PlayEndDelegate;
        aniSytatiaBack.gameObject.SetActive(false);

        aniGoFishing = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_MAIN_GOFISHING.ANI");
        aniGoFishing.bEndAnimation = true;
        aniGoFishing.SetPosition(195, 560);
        aniGoFishing.gameObject.SetActive(false);

        // facebook
        Vector2 size = GUIMainMenuSingleInfos.shared.textAccountInfo.GetSize();
        // The icon is a child of the account-info text, so its position is relative to that text.
        // It is a square of the text height plus 5 units, placed one text height past the text's
        // right end and centred on its height.
        sprFacebook = SpritePlay.CreateSpritePlay(GUIMainMenuSingleInfos.shared.textAccountInfo, BF2FilePath.SOCIAL + "SOCIAL_FACEBOOK.ISP");
        sprFacebook.SetScalePixel(size.y + 5, size.y + 5);          
        sprFacebook.SetTRS(new Vector2(size.x + size.y, size.y / 2), 0.0f, sprFacebook.GetScale());
        sprFacebook.CreateText(GUIMainMenuSingleInfos.shared.textAccountInfo.textMesh.GetTable().UIID);
        sprFacebook.GetTextMesh_Play().textMesh.SetText(")");
        sprFacebook.GetTextMesh_Play().SetLeftCenterAlignment();
        // The label is a child of the scaled icon, so its scale and x offset are divided by the
        // icon's scale to cancel it. For example, an icon scale of 0.5 gives a label scale of 2
        // and a local offset of twice the text height, which is one text height on screen.
        sprFacebook.GetTextMesh_Play().SetScale(1.0f / sprFacebook.GetScale().x);
        sprFacebook.GetTextMesh_Play().SetPosition(size.y / sprFacebook.GetScale().x, 1);

        // worldmap btn
        aniGoFishing_LastPlayed = AnimationPlay.CreateAnimationPlay(GUIMainMenuSingleInfos.shared.textCurrentMap, BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/WORLDMAP_BUTTON_OBJ.ANI", 1);
        aniGoFishing_LastPlayed.SetWorldPosition(GUIMainMenuSingleInfos.shared.textCurrentMap.GetSize().x + 10, 10);

        // Ranking and inventory use animation indices 1 and 0 of the same file and stay hidden
        // until Show.
        aniRanking = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SHOP_BOTTON.ANI", 1);
        aniRanking.gameObject.SetActive(false);
        
        aniInven = AnimationPlay.CreateAnimationPlay(GUIMainMenuCustum.shared, BF2FilePath.BUTTON + "UI_SHOP_BOTTON.ANI", 0);
        aniInven.gameObject.SetActive(false);
    }

    public void PlayEndDelegate(PlayObjectBase obj)
    {
        // The back key is registered only after animation 0 ends, so it does nothing during the
        // entry animation. When animation 2, which Hide sets, ends, the button is deactivated.
        if (aniSytatiaBack == obj)
        {
            if (aniSytatiaBack.CurrAniIdx == 0)
            {
                aniSytatiaBack.SetAnimation(1);
                InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 112);
            }
            else if (aniSytatiaBack.CurrAniIdx == 2)
            {
                aniSytatiaBack.gameObject.SetActive(false);
            }
        }
    }

    void LoginResult(bool bSuccess)
    {
    }
    
    bool BackPressed()
    {
        SytatiaBackEvent();
        return true;
    }

    /// <summary>
    /// Closes the whole single menu: the info panel and these buttons fade out together.
    /// </summary>
    void SytatiaBackEvent()
    {
        BF2Sound.PlayButtonPush();        
        GUIMainMenuSingleInfos.shared.Hide();
        Hide();
    }

    /// <summary>
    /// Hit-tests the touch, in screen-rate coordinates from the top-left, against each control in
    /// turn. Inventory, ranking and go-fishing return true at once. The back button, Facebook icon
    /// and world-map shortcut fall through to the later checks.
    /// </summary>
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
    {
        // goto inventory
        if (aniInven.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            GUIInventory inven = GUIInventory.CreateInventory(UserProfileInfo.shared.lastPlayedAngler);
            inven.initMenuLevel = enMAINMENU_LEVEL.SINGLE;
            inven.Show(); 
            BF2Sound.PlayButtonPush();
            return true;
        }
        // goto ranking
        else if (aniRanking.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            // The ranking screen opens only when none exists. Adding the component through new
            // GameObject runs its Awake immediately, and the next two lines depend on
            // GUIRankingMain.shared being set by then.
            if (GUIRankingMain.shared == null)
            {
                new GameObject("GUIRankingMain", typeof(GUIRankingMain));
                GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.SINGLE);
                GUIRankingMain.shared.guiTypeSelect.Hide();
            }
            BF2Sound.PlayButtonPush();
            return true;
        }
        
        // goto game
        else if (aniGoFishing.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            aniGoFishing.bEndAnimation = false;
            // The button animation is limited to a single loop while the change to the world-map
            // scene starts.
            aniGoFishing.SetMaxLoopCnt(1);
            BF2Sound.PlayButtonPush();
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);     
            return true;
        }

        // sytatia back
        else if (aniSytatiaBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
        {
            SytatiaBackEvent();
        }

        if (sprFacebook.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            GUIGlobalLoginStateChange.Login(LoginResult);
            return true;
        }

        if (aniGoFishing_LastPlayed.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
        {
            // The value is reset to 0 first. If stage 301010090 has never been cleared and no
            // stage in folder 30101 passes the checks, the world map receives 0.
            WorldMapManager.preSelectStageID = 0;

            // 한번도 해당 맵을 클리어 하지 않았으면 클리어 하지 않은 맵으로!
            if (UserStageInfo.shared.GetStageInfo(301010090).clearCount == 0)
            {
                // Minigame maps are skipped, and each later playable stage overwrites the earlier
                // one, so the last playable stage in folder order wins. Its id is rounded down to
                // a multiple of 10; for example, 301010093 becomes 301010090.
                // GUIMainMenuSingleInfos.Awake picks the current-map text by the same rule.
                foreach (BF2TableElementStage worldMapStageData in BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101).GetElements())
                {//@@#FGT기획 미니게임 전용 맵#
                    if (true == worldMapStageData.isMinigameMap()) { continue; } //`가장 앞에서 계산(7월후추가됨)

                    if (worldMapStageData.IsCanPlay_PrevStageCheck())
                    {
                        WorldMapManager.preSelectStageID = worldMapStageData.UIID - worldMapStageData.UIID % 10;
                    }
                }
            }
            else
            {
                WorldMapManager.preSelectStageID = UserProfileInfo.shared.lastPlayedStageID;
            }
            BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
        }
        return false;
    }


    public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
    {
        // End callback for the go-fishing fade started in Hide. Only when alpha reaches 0 is the
        // button deactivated and focus returned to the title screen.
        if (playObjectBase.GetColor().a == 0)
        {
            playObjectBase.gameObject.SetActive(false);

            MainMenuManager.shared.FocusToTitle();
        }
    }
    void FixedUpdate()
    {
        // Runs on every fixed step and forces track 1 of the world-map shortcut to full
        // transparency, even if its animation sets another colour.
        aniGoFishing_LastPlayed.GetAniTrackPlayObjectBase(1).SetColor(new Color(0, 0, 0, 0));
    }
    public void Show()
    {
        GUIMainMenuCustum.shared.UpdateAnimationRecursively();

        // Picks the go-fishing animation by language: 2, 4, 6 or 8 for Korean, Japanese,
        // Simplified Chinese and Traditional Chinese, and 0 for any other language.
        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
        {
            aniGoFishing.SetAnimation(2);
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.JAPANESE)
        {
            aniGoFishing.SetAnimation(4);
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE)
        {
            aniGoFishing.SetAnimation(6);
        }
        else if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
        {
            aniGoFishing.SetAnimation(8);
        }
        else 
        {
            aniGoFishing.SetAnimation(0);
        }

        // Ranking and inventory start fully transparent at fixed spots 90 units apart and fade to
        // opaque over 1 second.
        aniRanking.SetWorldPosition(new Vector2(890, 70));
        aniRanking.SetColor(new Color(1, 1, 1, 0));
        aniRanking.gameObject.SetActive(true);
        PlayObjectTransitionColor.CreateTransition(aniRanking, new Color(1, 1, 1, 1), 1);

        aniInven.SetWorldPosition(new Vector2(800, 70));
        aniInven.SetColor(new Color(1, 1, 1, 0));
        aniInven.gameObject.SetActive(true);
        PlayObjectTransitionColor.CreateTransition(aniInven, new Color(1, 1, 1, 1), 1);

        aniGoFishing.bEndAnimation = true;
        aniGoFishing.SetColor(Color.white);
        // Go-fishing starts at OutPosX and slides until its x is InPosX plus half its width; for
        // example, a width of 300 gives -422 + 150 = -272. Its delay is what
        // GUIMainMenuSingleInfos.Show accumulated (0.30 after its six items), and 0.1 is then
        // added for anything shown later.
        aniGoFishing.SetPosition(GUIMainMenuSingleInfos.OutPosX, aniGoFishing.GetPosition().y);
        SERect rect;
        aniGoFishing.GetBoundaryRect(out rect);
        PlayObjectTransitionPosition.CreateTransition(aniGoFishing, new Vector2(GUIMainMenuSingleInfos.InPosX + rect.width/2, aniGoFishing.GetPosition().y), 1).fDelay
                                = GUIMainMenuSingleInfos.fMoveToInDelay;
        GUIMainMenuSingleInfos.fMoveToInDelay += 0.1f;
        aniGoFishing.gameObject.SetActive(true);

        aniSytatiaBack.SetAnimation(0);
        aniSytatiaBack.gameObject.SetActive(true);
        aniSytatiaBack.SetWorldPosition(new Vector2(875, 600));

        // Registered under key 112, the same key that Hide and OnDestroy remove.
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 112);
    }

    public void Hide()
    {
        PlayObjectTransitionColor.CreateTransition(aniGoFishing, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, PlayObjectTransitionEndDelegate);
        // Pending fade-in transitions on ranking and inventory are removed first so they do not
        // compete with the fade-outs created next.
        PlayObjectTransitionManager.shared.Remove(aniRanking);
        PlayObjectTransitionManager.shared.Remove(aniInven);

        PlayObjectTransitionColor.CreateTransition(aniRanking, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, null);
        PlayObjectTransitionColor.CreateTransition(aniInven, new Color(1, 1, 1, 0), 0.5f, PLAYOBJECT_PRIORITY.NONE, null);
        
        // Animation 2 plays the back button out, and PlayEndDelegate deactivates it when it ends.
        aniSytatiaBack.SetAnimation(2);
        
        // 입력 계촐을 없앤다.
        InputControl.shared.DEL_DelegateMethod(112);
        InputControl.shared.DEL_DelegateMethod_BackPressed(112);
    }

    void OnDestroy()
    {
        shared = null;

        // The handlers are also removed here because Hide may not have run before destruction.
        InputControl.shared.DEL_DelegateMethod(112);
        InputControl.shared.DEL_DelegateMethod_BackPressed(112);
    }
}
