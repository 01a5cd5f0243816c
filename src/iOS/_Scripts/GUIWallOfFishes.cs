/*
 * Builds the scrolling wall of fish: one GUIWallFish card per element of fish folder 20101, six to
 * a 960-pixel page in two rows of three, over a tiled background with page dots, title and back
 * button. Cards, tiles and glow effects sit under panelScroll, whose x position is the scroll
 * offset. Dragging moves that offset within [-(pageCount-1)*960, 0]. When no drag is active,
 * Update eases it to a page boundary, chosen by the last drag direction or by the nearer side, and
 * moves the active dot. A tap on the shown page with no fling direction opens
 * GUIWallOfFishDetailInfo.
 */
using UnityEngine;

/// <summary>
/// Builds one card from catch info; panel, aniFish, mastery and fishID are read by GUIWallOfFishes
/// for layout, glow placement and tap handling.
/// </summary>
public class GUIWallFish {

    public PlayObjectPanel panel;
    public uint fishID;

    SpritePlay sprPanel;
    public AnimationPlay aniFish;
    SpritePlay sprMaster;
    SETextMesh_Play textName;
    SpritePlay sprKeyFish;
    public enFISH_MASTERY mastery;
    AnimationPlay[] aniStar = new AnimationPlay[3];


    public void Set(PlayObjectBase parent, UserFishCatchInfo catchInfo) {
        fishID = catchInfo.maxFishInfo.fishID;

        panel = PlayObjectPanel.CreatePanel(parent);

        mastery = catchInfo.GetMastery();

        sprPanel = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "WALL_OF_FISH/UI_WALL_OF_FISH.ISP", 3);

        // Fish with no catches use motion 4 of their animation and caught fish use motion 0; only
        // motion 0 gets the star row below.
        if(catchInfo.catchCount > 0) {
            aniFish = AnimationPlay.CreateAnimationPlay(sprPanel, BF2FilePath.FISH + catchInfo.maxFishInfo.GetTable().GetResName(), 0);
        } else {
            aniFish = AnimationPlay.CreateAnimationPlay(sprPanel, BF2FilePath.FISH + catchInfo.maxFishInfo.GetTable().GetResName(), 4);
        }

        aniFish.SetPosition(0, -100);
        aniFish.SetScalePixelByWidth(200);
        aniFish.bEndAnimation = true;

        if(aniFish.CurrAniIdx == 0) {       //잡아서 박제한 어종
            float width = 50;
            // nStar of the three stars are lit (motion 2) and the rest stay unlit (motion 0);
            // startX is -50, so the stars sit at -50, 0 and 50, and a mastery value of 1 lights
            // two.
            int nStar = (int)mastery + 1;
            float startX = -((3 - 1) * width) / 2;
            for(int i = 0; i < 3; ++i) {
                if(i < nStar)
                    aniStar[i] = AnimationPlay.CreateAnimationPlay(sprPanel, BF2FilePath.EFFECT + "UI_STAR.ANI", 2);
                else
                    aniStar[i] = AnimationPlay.CreateAnimationPlay(sprPanel, BF2FilePath.EFFECT + "UI_STAR.ANI", 0);

                aniStar[i].SetPosition(startX + i * width, 10);
                aniStar[i].SetScalePixelByWidth(17);
            }
        }

        textName = SETextMesh_Play.CreateTextMeshPlay(sprPanel, 408050010);
        textName.SetCenterAlignment();
        // Only the first line of the fish name is shown.
        textName.textMesh.SetText(catchInfo.maxFishInfo.GetTable().GetElementStrName().GetString_Split_LineDelimiter()[0]);
        textName.SetPosition(0, -15);


        // Key fish get an extra marker, motion 2 of the wall sheet, below the name.
        if(catchInfo.maxFishInfo.GetTable().bKeyFish) {
            sprKeyFish = SpritePlay.CreateSpritePlay(sprPanel, BF2FilePath.UI + "WALL_OF_FISH/UI_WALL_OF_FISH.ISP", 2);
            sprKeyFish.SetPosition(0, 50);
        }
    }
}



public class GUIWallOfFishes : MonoBehaviour {
    PlayObjectPanel panel;

    PlayObjectPanel panelScroll;
    PlayObjectPanel panelTile;
    PlayObjectPanel panelFishes;

    /// <summary>
    /// Same order as the table elements, so page p holds indices 6p to 6p+5.
    /// </summary>
    GUIWallFish[] guiWallFishes;

    SpritePlay[] sprDots;
    int currentActiveDotIndex;

    SpritePlay sprTitle;

    SpritePlay sprBack;


    int pageCount;

    bool bDrag = false;
    Vector2 vDragPrev;
    int fingerID;

    /// <summary>
    /// 0 means no direction; +1 or -1 is the sign of the last drag step. A non-zero value
    /// suppresses taps in TouchEnd and steers the snap in Update.
    /// </summary>
    float fScrollDir;

    Vector2 vDragBegin;


    void Awake() {
        panel = PlayObjectPanel.CreatePanel(GUIWallOfFishCustum.shared);
        panelScroll = PlayObjectPanel.CreatePanel(panel);
        panelScroll.name = "Scroll";
        panelTile = PlayObjectPanel.CreatePanel(panelScroll);
        panelTile.name = "Tiles";
        panelFishes = PlayObjectPanel.CreatePanel(panelScroll);
        panelFishes.name = "Fishes";

		BF2TableFolder folder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_FISH, 20101);
		BF2TableElement[] arrElement = folder.GetElements();
        // Ceiling division: 13 elements give 2 full pages plus 1.
        pageCount = arrElement.Length / 6;
        if(arrElement.Length % 6 != 0)
            pageCount++;
       
        // Temporary sprite, used only to measure the tile size and destroyed after tiling.
        SpritePlay spr = SpritePlay.CreateSpritePlay(BF2FilePath.UI + "WALL_OF_FISH/UI_WALL_OF_FISH.ISP", 0);
        spr.SetPosition(0, 0);

        Vector2 vPos = new Vector2(-960, 0);
        Vector2 vTileSize = spr.GetSize();
        // Tiles cover pageCount+2 page widths starting at x=-960 and 641 pixels of height from
        // y=-1. Each is scaled one pixel larger than the step between tiles, so neighbours overlap
        // by a pixel.
        float pixelWidth = (pageCount + 2) * 960;
        float pixelHeight = 640;
        while(pixelWidth > 0) {
            vPos.y = -1;
            float pixel = pixelHeight+1;
            while(pixel > 0) {
                SpritePlay sprTile = SpritePlay.CreateSpritePlay(panelTile, BF2FilePath.UI + "WALL_OF_FISH/UI_WALL_OF_FISH.ISP", 0);
                sprTile.SetScalePixel(vTileSize.x+1, vTileSize.y+1);
                sprTile.SetPosition(vPos);

                pixel -= vTileSize.y;
                vPos.y += vTileSize.y;
            }

            pixelWidth -= vTileSize.x;
            vPos.x += vTileSize.x;
        }

        spr.Destroy();
        spr = null;


        guiWallFishes = new GUIWallFish[arrElement.Length];
        for(int i = 0; i < arrElement.Length; ++i) {
            UserFishCatchInfo catchInfo = UserFishRecord.shared.FishRecord.GetFishCatchInfo(arrElement[i].UIID);

            guiWallFishes[i] = new GUIWallFish();
            guiWallFishes[i].Set(panelFishes, catchInfo);

            // For example, i=7 is page 1, slot 1, placed at (960+480, 280) = (1440, 280); slots 0
            // to 2 form the upper row and 3 to 5 the lower.
            float fIndexPixel = 960 * (i / 6);
            int subIndex = i % 6;
            switch(subIndex) {
                case 0:
                    guiWallFishes[i].panel.SetPosition(fIndexPixel + 160, 280);
                    break;
                case 1:
                    guiWallFishes[i].panel.SetPosition(fIndexPixel + 480, 280);
                    break;
                case 2:
                    guiWallFishes[i].panel.SetPosition(fIndexPixel + 800, 280);
                    break;
                case 3:
                    guiWallFishes[i].panel.SetPosition(fIndexPixel + 160, 510);
                    break;
                case 4:
                    guiWallFishes[i].panel.SetPosition(fIndexPixel + 480, 510);
                    break;
                case 5:
                    guiWallFishes[i].panel.SetPosition(fIndexPixel + 800, 510);
                    break;
            }
        }
        // Updated before glows are placed so aniFish world positions are current.
        panel.UpdateAnimationRecursively();


        for(int i = 0; i < arrElement.Length; ++i) {
            // Fish at EXPERT mastery or above get a glow at the fish's world position, motion 1
            // for key fish and 0 otherwise, each inserted with its own negative key -i-1.
            if(guiWallFishes[i].mastery >= enFISH_MASTERY.EXPERT) {
                AnimationPlay ap = null;
                if((arrElement[i] as BF2TableElementFish).bKeyFish) {
                    ap = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI + "WALL_OF_FISH/WALL_LIGHT.ANI", 1);
                } else {
                    ap = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI + "WALL_OF_FISH/WALL_LIGHT.ANI", 0);
                }
                ap.SetPosition( guiWallFishes[i].aniFish.GetWorldPosition() );
                panelFishes.playObjectManager.Insert(-i - 1, ap);
            }
        }



        sprDots = new SpritePlay[pageCount];
        float width = 55;
        // Dots are centred on x=480, 55 apart: with 3 pages startX is -55, giving 425, 480 and
        // 535. Motion 6 marks the active dot and 7 the others.
        float startX = -((pageCount - 1) * width) / 2;
        for(int i = 0; i < pageCount; ++i) {
            sprDots[i] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "WALL_OF_FISH/UI_WALL_OF_FISH.ISP", 7);
            sprDots[i].SetPosition(new Vector2(480 + startX + width * i, 585));
        }
        sprDots[0].SetMotion(6);
        currentActiveDotIndex = 0;

        sprTitle = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "WALL_OF_FISH/UI_WALL_OF_FISH.ISP", 1);
        sprTitle.SetPosition(480, 50);

        sprBack = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
        sprBack.linkTrackIndex = -1;
        sprBack.SetPosition(905, 45);


        InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, 701);
        InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 701);
    }

    bool BackPressed() {
        // While prevShared is set, the back key is consumed without leaving.
        if(PlayObjectRoot.prevShared != null)
            return true;

        BackEvent();

        return true;
    }
    void BackEvent() {
        MainMenuManager.initMenuLevel = enMAINMENU_LEVEL.OPTION;
        BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE);
    }

    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {
        // A touch that begins during a drag is swallowed, so only the first finger scrolls.
        if(bDrag)
            return true;

        // The back button is tested before a drag can start.
        if(sprBack.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1) {
            BackEvent();
            return true;
        }


        // Starts a drag: the finger is recorded, both reference points are reset and the direction
        // is cleared.
        if(!bDrag) {
            fScrollDir = 0;

            bDrag = true;

            fingerID = touch.fingerId;
            vDragPrev = touch.GetLTScreenPositionRate();
            vDragBegin = touch.GetLTScreenPositionRate();
        }

        return true;
    }

    void ProcDrag(BF2Touch touch) {
        // Scroll moves by the horizontal change since the previous event, not since the drag
        // began.
        float fDiffX = touch.GetLTScreenPositionRate().x - vDragPrev.x;
        vDragPrev = touch.GetLTScreenPositionRate();

        Vector2 vScrollPos = panelScroll.GetPosition();
        vScrollPos.x += fDiffX;

        // For example, with 3 pages the offset stays in [-1920, 0]. Hitting an edge zeroes the
        // step and direction, so release snaps instead of following a fling.
        if(vScrollPos.x > 0) {
            vScrollPos.x = 0;
            fDiffX = 0;
            fScrollDir = 0;
        } else if(vScrollPos.x < -960 * (pageCount - 1)) {
            vScrollPos.x = -960 * (pageCount - 1);
            fDiffX = 0;
            fScrollDir = 0;
        }

        panelScroll.SetPosition(vScrollPos);

        float distanceMove = Vector2.Distance(touch.GetLTScreenPositionRate(), vDragBegin);
        // Direction is taken from the sign of this step only once the touch is more than 10 from
        // where it began, so small jitters stay taps.
        if(fDiffX != 0 && Mathf.Abs(distanceMove) > 10)
            fScrollDir = fDiffX / Mathf.Abs(fDiffX);


        panelScroll.UpdateAnimationRecursively();
    }

    public void TouchMove(Vector2 vLTPos, BF2Touch touch) {
        // Events from fingers other than the one that started the drag are ignored.
        if(fingerID != touch.fingerId)
            return;


        if(bDrag) {
            ProcDrag(touch);
        }
    }

    public void TouchEnd(Vector2 vLTPos, BF2Touch touch) {
        if(fingerID != touch.fingerId)
            return;

        if(bDrag) {
            // Applies the release position before the tap check.
            ProcDrag(touch);
        }

        if(fScrollDir == 0) {
            // Page under the screen centre: (-x + 480) / 960, truncated; x = -1500 gives 1980 /
            // 960, so page 2. A tap only counts once the active dot has caught up with that page.
            int i = (int) ((-panelScroll.GetPosition().x + 480) / 960);

            if(currentActiveDotIndex == i) {
                // Checks at most six cards of the shown page, stopping at the first card whose
                // bounds contain the touch.
                for(int j = currentActiveDotIndex * 6, k = 0; j < guiWallFishes.Length && k < 6; ++j, ++k) {
                    SERect boundaryRect;
                    guiWallFishes[j].panel.GetBoundaryRect(out boundaryRect);
                    if(boundaryRect.PtInRect(touch.GetLTScreenPositionRate())) {
                        GUIWallOfFishDetailInfo.Show(guiWallFishes[j].fishID);
                        break;
                    }
                }
            }
        }
        
        // Cleared on every release from the tracked finger, whether or not a drag ran.
        bDrag = false;
    }


    void UpdateFishActive() {
        for(int i = 0; i < guiWallFishes.Length; ++i) {
            // Each card's origin is mapped through the scroll matrix; cards more than 200 outside
            // the 0 to 960 range are deactivated.
            Vector2 pos = (guiWallFishes[i].panel.localMatrix * panelScroll.aniMatrix).MultiplyVector2(Vector2.zero);
            if(pos.x < -200 || pos.x > 960 + 200)
                guiWallFishes[i].panel.gameObject.SetActive(false);
            else
                guiWallFishes[i].panel.gameObject.SetActive(true);
        }
    }

    void Update() {
        UpdateFishActive();

        if(bDrag)
            return;


        // Distance past the last page boundary in whole units, for example x = -1300 gives 340.
        int iScroll = Mathf.Abs((int)panelScroll.GetPosition().x) % 960;
        if(iScroll > 0) {
            // Without a drag direction, the snap goes to the nearer boundary: under 480 it moves x
            // up, otherwise down.
            if(fScrollDir == 0) {
                if(iScroll < 480)
                    fScrollDir = 1;
                else
                    fScrollDir = -1;
            }

            float fDiffX = 0;
            if(fScrollDir == 1) {
                // Mathf.Lerp clamps its factor to 1, so each frame covers Time.deltaTime*6 of the
                // remaining gap and never overshoots. At 60 fps that is a tenth, for example 34 of
                // 340. The snap ends once the truncated offset is a multiple of 960.
                fDiffX = Mathf.Lerp(0, iScroll, Time.deltaTime * 6);
                Vector2 vPos = panelScroll.GetPosition();
                vPos.x += fDiffX;
                panelScroll.SetPosition(vPos);
            } else if(fScrollDir == -1) {
                fDiffX = Mathf.Lerp(0, 960 - iScroll, Time.deltaTime * 6);
                Vector2 vPos = panelScroll.GetPosition();
                vPos.x -= fDiffX;
                panelScroll.SetPosition(vPos);
            }

            panelScroll.UpdateAnimationRecursively();
        }


        // Same centre-page formula as TouchEnd; the index is range-checked before the dot motions
        // swap.
        int activeDotIndex = (int) ((-panelScroll.GetPosition().x + 480) / 960);
        if(currentActiveDotIndex != activeDotIndex && activeDotIndex >= 0 && activeDotIndex < sprDots.Length) {
            sprDots[currentActiveDotIndex].SetMotion(7);

            sprDots[activeDotIndex].SetMotion(6);
            currentActiveDotIndex = activeDotIndex;
        }
    }



    void OnDestroy() {
        // Key 701 must match the one used in Awake.
        InputControl.shared.DEL_DelegateMethod(701);
        InputControl.shared.DEL_DelegateMethod_BackPressed(701);
    }
    
}
