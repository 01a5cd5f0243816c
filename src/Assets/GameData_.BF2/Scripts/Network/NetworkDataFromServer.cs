/*
 * Builds the rows of scrolling player lists. Each container creates a panel under a given parent
 * and lays out sprite-plus-text pairs for rank, name and scores, plus a check button with a hidden
 * mark, and optionally a level icon, national flag and profile picture.
 * GUIAquariumOfTheWeekScrollContainer plugs into the ScrollData scheme, answering for its panel,
 * depth test and vertical stacking. FriendListContainer is a standalone row that also shows online
 * state. In both, the level icon and the picture can share one spot, and SetViewFacebookPicture
 * and SetViewLevelImage cross-fade between them once the picture has loaded.
 */
#region etc STructure
/// <summary>
/// One ranked row for the weekly aquarium list; every visual part hangs off parentObjectPanel, so
/// moving that panel moves the whole row.
/// </summary>
public class GUIAquariumOfTheWeekScrollContainer : ScrollData
{
    public PlayObjectPanel parentObjectPanel;

    public SpritePlay sprCheckButton;
    public SpritePlay sprCheckButtonMark;
    /// <summary>
    /// Null only if construction never reached either branch; both branches assign it.
    /// </summary>
    public GUIGlobalProfilePicture picture;
    public SpritePlaySETextMesh_Play sprTxtRankLevel;
    /// <summary>
    /// Stays null unless the constructor was asked to show level and flag, and the view-switch
    /// methods rely on that null to do nothing.
    /// </summary>
    public AnimationPlay aniRankLevelImage;
    /// <summary>
    /// Like aniRankLevelImage, only created when the level and flag are shown, hence the null check
    /// in SetZTest.
    /// </summary>
    public SpritePlay sprNationalFlag;

    public SpritePlaySETextMesh_Play sprTxtUserName;
    public SpritePlaySETextMesh_Play sprTxtAquariumPoint;
    public SpritePlaySETextMesh_Play sprTxtCharmPoint;
    public SpritePlaySETextMesh_Play sprTxtTotalPoint;


    /// <summary>
    /// All setup is delegated to InitGUIAquariumOfTheWeekScrollContainer, which must run before any
    /// other member is used.
    /// </summary>
    public GUIAquariumOfTheWeekScrollContainer(PlayObjectBase parentBase, UserAquariumOfTheWeekData aquaOfTheWeekData, bool bUserInfoIsME, bool bShowLevelNationalFlag)
    {
        InitGUIAquariumOfTheWeekScrollContainer(parentBase, aquaOfTheWeekData, bUserInfoIsME, bShowLevelNationalFlag);
    }

    /// <summary>
    /// The panel is created first because every later sprite, text and picture is parented to it.
    /// </summary>
    void InitGUIAquariumOfTheWeekScrollContainer(PlayObjectBase parentBase, UserAquariumOfTheWeekData aquaOfTheWeekData, bool bUserInfoIsME, bool bShowLevelNationalFlag)
    {
        parentObjectPanel = PlayObjectPanel.CreatePanel(parentBase);


        // Yields 1 for the current user's row and 0 otherwise. It is added to each frame index so
        // that row uses the next frame: rank 20 becomes 21 and name 17 becomes 18.
        int nIdx = (0 < (bUserInfoIsME ? 1 : 0) ? 1 : 0);

        sprTxtRankLevel = new SpritePlaySETextMesh_Play( SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (20 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtRankLevel.spr.SetPosition(18, 19);
        // The rank is shown as plain text, so rank 3 renders as "3".
        sprTxtRankLevel.txt.textMesh.SetText(aquaOfTheWeekData.rank.ToString());
        sprTxtRankLevel.txt.SetPosition(2, 20);



        // 닉네임 아이콘 + 폰트 
        sprTxtUserName = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (17 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtUserName.txt.textMesh.SetText(aquaOfTheWeekData.name);
        sprTxtUserName.spr.SetPosition(213, 19);
        // This text position is provisional. Both branches below move the name text again, to 213
        // with flags or 201 without.
        sprTxtUserName.txt.SetPosition(183, 18);


        // 점수 아이콘 + 폰트
        sprTxtAquariumPoint = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (14 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtAquariumPoint.spr.SetPosition(376, 19);
        sprTxtAquariumPoint.txt.textMesh.SetText(aquaOfTheWeekData.aquariumScore.ToString());
        sprTxtAquariumPoint.txt.SetPosition(376, 20);

        // 친밀도 점수 아이콘 + 폰트
        sprTxtCharmPoint = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (14 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtCharmPoint.spr.SetPosition(539, 19);
        sprTxtCharmPoint.txt.textMesh.SetText(aquaOfTheWeekData.charmScore.ToString());
        sprTxtCharmPoint.txt.SetPosition(539, 20);

        // 종합 점수 아이콘 + 폰트
        sprTxtTotalPoint = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (14 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtTotalPoint.spr.SetPosition(702, 19);
        // The total is computed here rather than read from the data. An aquarium score of 120 and
        // a charm score of 30 show "150".
        sprTxtTotalPoint.txt.textMesh.SetText((aquaOfTheWeekData.aquariumScore+aquaOfTheWeekData.charmScore).ToString());
        sprTxtTotalPoint.txt.SetPosition(702, 20);



        // The mark is stacked on the button at the same spot and starts inactive, so the row
        // begins unchecked.
        sprCheckButton = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", 3);
        sprCheckButton.SetPosition(41, 18);
        sprCheckButtonMark = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", 2);
        sprCheckButtonMark.SetPosition(41, 18);
        sprCheckButtonMark.InActive();


        // With flags, the picture is placed on the level icon's spot (93,19), and the two are
        // later swapped by fading. Without flags there is no level icon, and the picture sits
        // alone at 86.
        if (bShowLevelNationalFlag == true)
        {
            sprTxtUserName.txt.SetPosition(213, 18);

            aniRankLevelImage = AnimationPlay.CreateAnimationPlay(parentObjectPanel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", (int)aquaOfTheWeekData.level);
            aniRankLevelImage.SetPosition(93, 19);
            aniRankLevelImage.SetScale(0.4f);

            sprNationalFlag = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.UI + "UI_NATIONAL_FLAG.ISP", (int)aquaOfTheWeekData.nationalFlag);
            sprNationalFlag.SetPosition(132, 18);
            sprNationalFlag.SetScale(0.6f);

            // The last argument differs from the other branch (false here, true there), so the
            // picture is created differently depending on whether it shares its spot with the
            // level icon.
            picture = GUIGlobalProfilePicture.Create(aquaOfTheWeekData.userID, parentObjectPanel, false, 36f, false);
            picture.SetPosition(93, 19);
        }
        else
        {
            picture = GUIGlobalProfilePicture.Create(aquaOfTheWeekData.userID, parentObjectPanel, false, 36f, true);
            picture.SetPosition(86, 19);

            sprTxtUserName.txt.SetPosition(201, 19);
        }




        return;
    }

    /// <summary>
    /// Does nothing in the no-flag layout or before the picture loads. Otherwise the level icon
    /// fades out over 0.1s and the picture fades in after a 0.2s delay, so the two do not overlap
    /// visibly.
    /// </summary>
    public void SetViewFacebookPicture()
    {
        if (aniRankLevelImage == null  || !picture.bLoaded)
        {
            return;
        }

        PlayObjectTransitionColor.CreateTransitionFadeOut(aniRankLevelImage, 0.1f, null);

        PlayObjectTransitionColor trans = PlayObjectTransitionColor.CreateTransitionFadeIn(picture, 0.1f, null);
        trans.fDelay = 0.2f;

    }

    /// <summary>
    /// Mirror of SetViewFacebookPicture under the same guard. The picture fades out and the level
    /// icon fades back in after the same delay.
    /// </summary>
    public void SetViewLevelImage()
    {
        if (aniRankLevelImage == null  || !picture.bLoaded)
        {
            return;
        }

        PlayObjectTransitionColor.CreateTransitionFadeOut(picture, 0.1f, null);

        PlayObjectTransitionColor trans = PlayObjectTransitionColor.CreateTransitionFadeIn(aniRankLevelImage, 0.1f, null);
        trans.fDelay = 0.2f;

    }

    public override PlayObjectPanel GetParentObjectPanel()
    {
        return parentObjectPanel;
    }

    /// <summary>
    /// The rank, name, score, check button and mark parts always exist. The picture, level icon and
    /// flag are null-checked because the flagless layout leaves some of them unset.
    /// </summary>
    public override void SetZTest()
    {
        sprCheckButton.SetZTest();
        sprCheckButtonMark.SetZTest();
        sprTxtRankLevel.SetZTest();

        if(picture != null)
        {
            picture.SetZTest();
        }

        if(aniRankLevelImage != null)
        {
            aniRankLevelImage.SetZTest();
        }

        if (sprNationalFlag != null)
        {
            sprNationalFlag.SetZTest();
        }

        sprTxtUserName.SetZTest();
        sprTxtAquariumPoint.SetZTest();
        sprTxtCharmPoint.SetZTest();
        sprTxtTotalPoint.SetZTest();
    }


    /// <summary>
    /// Only refreshes the panel's animation tree, so children pick up a position already set on the
    /// panel.
    /// </summary>
    public override void SetPositionUpdateRecursively(float fx, float fy)
    {
        parentObjectPanel.UpdateAnimationRecursively();
    }


    /// <summary>
    /// Stacks this row after the previous one. With a previous y of 100, height 40 and interval 5,
    /// the row goes to y 145, or to 55 when bReverse is true. x is always 0.
    /// </summary>
    public override void SetContainerPosition(float fPrevPositionY, float fPrevHeight, int intervalHeightValue, bool bReverse)
    {
        int reverseMultiply = bReverse==true ? -1 : 1;

        parentObjectPanel.SetPosition(0, fPrevPositionY + (fPrevHeight+intervalHeightValue)*reverseMultiply );
        // Refresh after moving so child animations follow the new panel position.
        parentObjectPanel.UpdateAnimationRecursively();
    }
}


#endregion


#region scroll container
/// <summary>
/// One friend row. Unlike the aquarium container, it always creates the level icon, flag and
/// picture, and it does not take part in ScrollData.
/// </summary>
public class FriendListContainer
{
    public PlayObjectPanel parentObjectPanel;

    public GUIGlobalProfilePicture picture;

    public SpritePlay sprCheckButton;
    public SpritePlay sprCheckButtonMark;
    public AnimationPlay aniRankLevelImage;
    public SpritePlay sprNationalFlag;
    public SpritePlaySETextMesh_Play sprTxtFriendName;

    public SpritePlaySETextMesh_Play sprTxtSingleScore;
    public SpritePlaySETextMesh_Play sprTxtMultiRank;
    public SpritePlaySETextMesh_Play sprTxtAquariumPoint;

    /// <summary>
    /// Background for the online indicator, using the same me/other frame shift as the text
    /// sprites.
    /// </summary>
    SpritePlay sprOnlineStateBackImage;
    public SpritePlay sprOnlineState;

    /// <summary>
    /// The friend's serial number is the only data value the row keeps after construction.
    /// </summary>
    public uint              userSN;


    public FriendListContainer(PlayObjectBase parentObject, UserFriendListData datas, bool bUserInfoIsME )
    {
        parentObjectPanel = PlayObjectPanel.CreatePanel(parentObject);

        // Same me/other switch as the aquarium row: 1 for the current user, which shifts each
        // frame index by one.
        int nIdx = (0 < (bUserInfoIsME ? 1 : 0) ? 1 : 0);

        // 닉네임 아이콘 + 폰트 
        sprTxtFriendName = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (17 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtFriendName.spr.SetPosition(161, 19);
        sprTxtFriendName.txt.textMesh.SetText(datas.name);
        sprTxtFriendName.txt.SetPosition(226, 21);


        // 점수 아이콘 + 폰트
        sprTxtSingleScore = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (14 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtSingleScore.spr.SetPosition(389, 19);
        sprTxtSingleScore.txt.textMesh.SetText(datas.singleScore.ToString());
        sprTxtSingleScore.txt.SetPosition(387, 21);

        // 멀티 점수 아이콘 + 폰트
        sprTxtMultiRank = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (14 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtMultiRank.spr.SetPosition(552, 19);
        sprTxtMultiRank.txt.textMesh.SetText(datas.multiScore.ToString());
        sprTxtMultiRank.txt.SetPosition(550, 21);

        // 수족관 점수 아이콘 + 폰트
        sprTxtAquariumPoint = new SpritePlaySETextMesh_Play(SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (14 + nIdx)) 
            , SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, BF2Table.shared.GetElement_STRING( 411050010u )) );
        sprTxtAquariumPoint.spr.SetPosition(715, 19);
        sprTxtAquariumPoint.txt.textMesh.SetText(datas.aquariumScore.ToString());
        sprTxtAquariumPoint.txt.SetPosition(715, 21);


        // 손님 접속 상태
        sprOnlineStateBackImage = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (20 + nIdx));
        sprOnlineStateBackImage.SetPosition(845, 19);

        // The indicator frame is picked once here, 22 when online and 23 otherwise. The row does
        // not change it later.
        if(datas.bOnlineState == true)
        {
            sprOnlineState = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", 22);
        }
        else
        {
            sprOnlineState = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", 23);
        }

        // Placed with SetWorldPosition, while its background uses SetPosition with the same
        // numbers.
        sprOnlineState.SetWorldPosition(845, 19);


        sprCheckButton = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", 3);
        sprCheckButton.SetPosition(41, 18);
        sprCheckButtonMark = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", 2);
        sprCheckButtonMark.SetPosition(41, 18);
        sprCheckButtonMark.InActive();

        // The level icon and the picture below share x 87, so only one should be visible at a
        // time. The view-switch methods fade between them.
        aniRankLevelImage = AnimationPlay.CreateAnimationPlay(parentObjectPanel, BF2FilePath.BUTTON + "UI_MAIN_LEVEL_MESSAGE_ICON.ANI", (int)datas.level);
        aniRankLevelImage.SetPosition(87, 18);
        aniRankLevelImage.SetScale(0.4f);

        
        // The picture is keyed by facebookID here, where the aquarium row uses userID.
        picture = GUIGlobalProfilePicture.Create(datas.facebookID, parentObjectPanel, false, 37f, false);
        picture.SetPosition(87, 19);

        sprNationalFlag = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.UI + "UI_NATIONAL_FLAG.ISP", (int)datas.nationalFlag);
        sprNationalFlag.SetPosition(132, 18);
        sprNationalFlag.SetScale(0.6f);

        userSN = datas.userSN;
    }

    /// <summary>
    /// No null checks are needed, since the constructor creates every part unconditionally.
    /// </summary>
    public void SetZTest()
    {
        sprCheckButton.SetZTest();
        sprCheckButtonMark.SetZTest();
        aniRankLevelImage.SetZTest();
        sprNationalFlag.SetZTest();
        sprTxtFriendName.SetZTest();


        sprTxtSingleScore.SetZTest();
        sprTxtMultiRank.SetZTest();
        sprTxtAquariumPoint.SetZTest();

        sprOnlineStateBackImage.SetZTest();
        sprOnlineState.SetZTest();

        picture.SetZTest();
    }

    /// <summary>
    /// Only waits for the picture to load, because the level icon always exists here. It uses the
    /// same 0.1s fade and 0.2s delayed fade-in as the aquarium row.
    /// </summary>
    public void SetViewFacebookPicture()
    {
        if (!picture.bLoaded)
        {
            return;
        }
        
        PlayObjectTransitionColor.CreateTransitionFadeOut(aniRankLevelImage, 0.1f, null);
        
        PlayObjectTransitionColor trans = PlayObjectTransitionColor.CreateTransitionFadeIn(picture, 0.1f, null);
        trans.fDelay = 0.2f;
        
    }
    
    /// <summary>
    /// Reverse swap: the picture fades out and the level icon fades in 0.2s later. It does nothing
    /// until the picture has loaded.
    /// </summary>
    public void SetViewLevelImage()
    {
        if (!picture.bLoaded)
        {
            return;
        }
        
        PlayObjectTransitionColor.CreateTransitionFadeOut(picture, 0.1f, null);
        
        PlayObjectTransitionColor trans = PlayObjectTransitionColor.CreateTransitionFadeIn(aniRankLevelImage, 0.1f, null);
        trans.fDelay = 0.2f;
    }
    
}
#endregion
