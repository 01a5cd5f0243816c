/*
 * Builds a vertically stacked user-profile view when the component wakes, then turns touches on
 * its account sprite into a login request. Awake creates a root panel shifted 290 units right and
 * keeps a running height, starting at 180, that each section advances in turn: the
 * level-achievement list, the account sprite with its account-type text, then the detail
 * statistics block. The two section builders take the current height as their top offset and
 * return the height they used, so the order of the calls fixes the vertical layout. TouchBegin is
 * registered with the shared input controller under key 102 in Awake and removed under that same
 * key in OnDestroy, and the static shared reference is set and cleared the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIUserInfo_Scroll : MonoBehaviour
{
	//==================================================================
	// singleton
	public static GUIUserInfo_Scroll shared;
    //==================================================================
	// PlayObjectPanel
	protected internal PlayObjectPanel panel = null;
    /// <summary>
    /// Child of the root panel holding the achievement lines; its rows are placed relative to its
    /// own origin, so moving this panel moves the whole list.
    /// </summary>
    protected internal PlayObjectPanel panel_LevelAchievement = null;
    /// <summary>
    /// Child of the root panel for the statistics rows, placed below the account row using the
    /// height Awake has reached.
    /// </summary>
    protected internal PlayObjectPanel panel_Detail = null;
	//==================================================================
	// Sprite
	private SpritePlay sprFacebook = null;
	//==================================================================

	private void Awake()
	{
		//==================================================================
		// singleton
		shared = this;
		//==================================================================

		//==================================================================
		// PlayObjectPanel
		panel = PlayObjectPanel.CreatePanel();
		panel.name = "GUIUserInfo_Scroll";
        const float fSCREEN_LEFT = 290.0f;
        // Every section panel is a child of this root, so this one offset moves all sections
        // sideways, while their vertical placement comes only from fHeight.
        panel.SetPosition(fSCREEN_LEFT, 0.0f);
        //==================================================================

        float fHeight = 180.0f;

        //==================================================================
        // LevelAchievement
        fHeight += CreateLevelAchievement(fHeight);
        //==================================================================

        //==================================================================
        // Facebook
        sprFacebook = SpritePlay.CreateSpritePlay(panel, BF2FilePath.SOCIAL + "SOCIAL_FACEBOOK.ISP", 0);
        // A 30-unit gap separates the achievement list from the account sprite.
        fHeight += 30.0f;
        // Half the sprite size is added on both axes so the sprite's edge, not its middle, sits at
        // x 0 and at the running height.
        sprFacebook.SetPosition(sprFacebook.GetSize().x / 2, fHeight + sprFacebook.GetSize().y / 2);
        // Text
        SETextMesh_Play textFacebook;
        // FACEBOOK and GUEST accounts each get their own text entry, and any other account type
        // falls through to the third.
        if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK)
            textFacebook = SETextMesh_Play.CreateTextMeshPlay(panel, 401040200u);
        else if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST)
            textFacebook = SETextMesh_Play.CreateTextMeshPlay(panel, 401040210u);
        else
            textFacebook = SETextMesh_Play.CreateTextMeshPlay(panel, 401040220u);
        textFacebook.SetLeftCenterAlignment();
        // Using the sprite's own position with left-center alignment keeps the text vertically
        // centred on the sprite, starting 45 units right of its centre.
        textFacebook.SetPosition(sprFacebook.GetPosition() + new Vector2(45.0f, 0.0f));
        // Adds the full sprite height plus another 30-unit gap; for example, from 180 with a
        // 200-unit list and a 64-unit sprite, the detail block starts at 180 + 200 + 30 + 64 + 30
        // = 504.
        fHeight += sprFacebook.GetSize().y;
        fHeight += 30.0f;
        //==================================================================

        //==================================================================
        // Detail
        fHeight += CreateDetail(fHeight);
        //==================================================================

        //==================================================================
        InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 102);
        //==================================================================
    }
    //==================================================================
    // CreateDetail
    private float CreateDetail(float fHeight)
    {
        // Assigns the field each time it is called, so only the most recently built block stays
        // referenced.
        panel_Detail = PlayObjectPanel.CreatePanel(panel);
        panel_Detail.name = "Detail";
        // The panel sits at the caller's height, so the rows inside use a local offset that starts
        // at 0.
        panel_Detail.SetPosition(0.0f, fHeight);

        float fHeightStart = 0.0f;

        // 상세 기록
        SETextMesh_Play textDetail = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040260u);
        textDetail.SetLeftUpAlignment();
        textDetail.SetPosition(0.0f, fHeightStart);
        // Each row advances the local offset by its rendered height plus 5 units of spacing, so
        // the order of the blocks below is the on-screen order.
        fHeightStart += textDetail.GetSize().y + 5.0f;

        // 보유 금액
        SETextMesh_Play textCoin = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040270u);
        textCoin.SetLeftUpAlignment();
        textCoin.SetPosition(0.0f, fHeightStart);
        // "n0" adds group separators and drops decimals, for example 1234567 becomes "1,234,567"
        // under an en-US culture.
        textCoin.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.coin.ToString("n0"));
        fHeightStart += textCoin.GetSize().y + 5.0f;

        // Single Point
        SETextMesh_Play textSinglePoint = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040280u);
        textSinglePoint.SetLeftUpAlignment();
        textSinglePoint.SetPosition(0.0f, fHeightStart);
        textSinglePoint.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.singlePoint.ToString("n0"));
        fHeightStart += textSinglePoint.GetSize().y + 5.0f;

        // Single World Rank
        SETextMesh_Play textSingleWorldRank = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040290u);
        textSingleWorldRank.SetLeftUpAlignment();
        textSingleWorldRank.SetPosition(0.0f, fHeightStart);
        // A rank of 0 counts as unranked, so both format slots get empty strings instead of
        // showing rank 0 out of the total.
        if (UserProfileInfo.shared.singleRank == 0)
            textSingleWorldRank.textMesh.SetAppendFormatInTable(0, string.Empty, string.Empty);
        else
            textSingleWorldRank.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.singleRank, UserProfileInfo.shared.totalUser);
        // The two-slot format takes the raw rank and user total rather than "n0" strings, so their
        // display depends on the table's format string.
        fHeightStart += textSingleWorldRank.GetSize().y + 5.0f;

        // Multi Point
        SETextMesh_Play textMultiPoint = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040300u);
        textMultiPoint.SetLeftUpAlignment();
        textMultiPoint.SetPosition(0.0f, fHeightStart);
        textMultiPoint.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiPoint.ToString("n0"));
        fHeightStart += textMultiPoint.GetSize().y + 5.0f;

        // Multi World Rank
        SETextMesh_Play textMultiWorldRank = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040310u);
        textMultiWorldRank.SetLeftUpAlignment();
        textMultiWorldRank.SetPosition(0.0f, fHeightStart);
        // The same rule as the single rank: a multiplayer rank of 0 blanks both the rank and the
        // total.
        if (UserProfileInfo.shared.multiRank == 0)
            textMultiWorldRank.textMesh.SetAppendFormatInTable(0, string.Empty, string.Empty);
        else
            textMultiWorldRank.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.multiRank, UserProfileInfo.shared.totalMultiUser);
        fHeightStart += textMultiWorldRank.GetSize().y + 5.0f;

        // Completion Rate of Game
        SETextMesh_Play textCompletionRateOfGame = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040320u);
        textCompletionRateOfGame.SetLeftUpAlignment();
        textCompletionRateOfGame.SetPosition(0.0f, fHeightStart);
        // The completion value is passed unformatted, so its precision and any percent sign come
        // from the table format.
        textCompletionRateOfGame.textMesh.SetAppendFormatInTable(0, UserAchievement.shared.GetfProgressComplete());
        fHeightStart += textCompletionRateOfGame.GetSize().y + 5.0f;

        // Fish Caught
        SETextMesh_Play textCatchFish = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040330u);
        textCatchFish.SetLeftUpAlignment();
        textCatchFish.SetPosition(0.0f, fHeightStart);
        textCatchFish.textMesh.SetAppendFormatInTable(0, UserFishRecord.shared.FishRecord.GetCatchTotalCount().ToString("n0"));
        fHeightStart += textCatchFish.GetSize().y + 5.0f;

        // Best Fish
        UserFishCatchInfo bestFishInfo = UserFishRecord.shared.FishRecord.GetBestFishInfo();
        // The fish's name, weight and length fill three slots, with weight and length already
        // localized by the fish info.
        SETextMesh_Play textBestFish = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040340u);
        textBestFish.SetLeftUpAlignment();
        textBestFish.SetPosition(0.0f, fHeightStart);
        textBestFish.textMesh.SetAppendFormatInTable(0, bestFishInfo.maxFishInfo.GetTable().GetElementStrName().GetString(), bestFishInfo.maxFishInfo.GetLocalizeWeight(), bestFishInfo.maxFishInfo.GetLocalizeLength());
        fHeightStart += textBestFish.GetSize().y + 5.0f;

        // Perfect Movements
        SETextMesh_Play textPerfectMovements = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040350u);
        textPerfectMovements.SetLeftUpAlignment();
        textPerfectMovements.SetPosition(0.0f, fHeightStart);
        // Reads indices 0 to 4, so perfectMovements must hold at least five entries or this
        // throws.
        textPerfectMovements.textMesh.SetAppendFormatInTable(
            0,
            UserProfileInfo.shared.perfectMovements[0].ToString("n0"),
            UserProfileInfo.shared.perfectMovements[1].ToString("n0"),
            UserProfileInfo.shared.perfectMovements[2].ToString("n0"),
            UserProfileInfo.shared.perfectMovements[3].ToString("n0"),
            UserProfileInfo.shared.perfectMovements[4].ToString("n0"));
        fHeightStart += textPerfectMovements.GetSize().y + 5.0f;

        // Failed to Catch Fish
        SETextMesh_Play textFishingFailed = SETextMesh_Play.CreateTextMeshPlay(panel_Detail, 401040360u);
        textFishingFailed.SetLeftUpAlignment();
        textFishingFailed.SetPosition(0.0f, fHeightStart);
        textFishingFailed.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.fishingFailed.ToString("n0"));
        fHeightStart += textPerfectMovements.GetSize().y + 5.0f;

        // The total height used by the block, which Awake adds to its running height.
        return fHeightStart;
    }
    //==================================================================

    //==================================================================
    // CreateLevelAchievement
    private float CreateLevelAchievement(float fHeight)
    {
        // Created under the root panel so it shares the root's 290-unit horizontal offset.
        panel_LevelAchievement = PlayObjectPanel.CreatePanel(panel);
        panel_LevelAchievement.name = "LevelAchievement";

        //==================================================================
        // 레벨 달성 조건 생성
        uint nLevelAchievementFolderID = 70301u + (uint)UserProfileInfo.shared.level;
        // The folder ID is derived from the level, for example a level value of 3 gives folder
        // 70304. The foreach below casts each element to BF2TableElementAchievement, so any other
        // element type in this folder throws InvalidCastException.
        BF2TableElement[] arrLevelAchievement = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.ACHIEVEMENT, nLevelAchievementFolderID).GetElements();

        // The x of 10 indents the achievement list relative to the other sections.
        panel_LevelAchievement.SetPosition(10.0f, fHeight);

        // Drives the 1-based numbering of the achievement lines.
        int nCount = 0;
        float fHeightStart = 0.0f;

        // 달성에 필요한 조건
        SETextMesh_Play textLevelAchievementCondition;
        // CROWN has no next level, so it uses a fixed text; every other level formats in the name
        // of level + 1.
        if (UserProfileInfo.shared.level == enPLAYER_LEVEL.CROWN)
            textLevelAchievementCondition = SETextMesh_Play.CreateTextMeshPlay(panel_LevelAchievement, 401040255u);
        else
        {
            textLevelAchievementCondition = SETextMesh_Play.CreateTextMeshPlay(panel_LevelAchievement, 401040250u);
            textLevelAchievementCondition.textMesh.SetAppendFormatInTable(0, UserProfileInfo.shared.GetLevelNameString(UserProfileInfo.shared.level + 1).GetString());
        }
        textLevelAchievementCondition.SetLeftUpAlignment();
        textLevelAchievementCondition.SetPosition(0.0f, fHeightStart);
        // The header takes the first row, so achievement lines start below its height plus 5.
        fHeightStart += textLevelAchievementCondition.GetSize().y + 5.0f;

        //==================================================================
        // Level Achievement List
        foreach (BF2TableElementAchievement element in arrLevelAchievement)
        {
            // Incremented before use so the first line reads "1. ".
            ++nCount;

            SETextMesh_Play textLevelAchievement;
            // Only the COMPLETE state counts as done; any other state shows the plain explanation.
            bool bComplete = UserAchievement.shared.GetAchievementState(element.UIID) == enACHIEVEMENT_STATE.COMPLETE;
            if (bComplete)
                textLevelAchievement = SETextMesh_Play.CreateTextMeshPlay(panel_LevelAchievement, element.EleStrExplain_Complete);
            else
                textLevelAchievement = SETextMesh_Play.CreateTextMeshPlay(panel_LevelAchievement, element.EleStrExplain);
            textLevelAchievement.SetLeftUpAlignment();
            textLevelAchievement.SetPosition(0.0f, fHeightStart);
            // Replaces the text with a numbered copy of the same chosen string, for example "2. "
            // followed by the completed explanation.
            textLevelAchievement.textMesh.SetText(nCount + ". " + (bComplete ? element.EleStrExplain_Complete : element.EleStrExplain).GetString());
            fHeightStart += textLevelAchievement.GetSize().y + 5.0f;
        }
        //==================================================================

        return fHeightStart;
    }
    //==================================================================
    private void LoginResult(bool bSuccess)
    {

    }

    //==================================================================
    // Touch Begin
    public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
        //==================================================================
        // Facebook
        if (sprFacebook.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) == true)
        {
            //==================================================================
            // Sound
            BF2Sound.PlayButtonPush();
            //==================================================================

            GUIGlobalLoginStateChange.Login(LoginResult);
            // True is returned only when the touch's screen-rate position falls inside the
            // sprite's bounds, after the button sound plays and the login request is made; every
            // other touch returns false.
            return true;
        }
        //==================================================================

        //==================================================================
        return false;
	}
	//==================================================================
	// OnDestroy
	private void OnDestroy()
	{
		//==================================================================
		// singleton
		shared = null;
		//==================================================================

		//==================================================================
		// InputControl
		InputControl.shared.DEL_DelegateMethod(102);
		//==================================================================
	}
	//==================================================================
}
