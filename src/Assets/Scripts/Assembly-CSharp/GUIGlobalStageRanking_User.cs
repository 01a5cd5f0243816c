/*
 * Builds one stage ranking row: rank, nickname and score sprites with text, plus a profile
 * picture, under one panel. The frame set depends on the row: 7-9 if the nickname matches the
 * current user, 1-3 if the nickname is empty, otherwise 4-6. The constructor lays the row out and
 * then calls Set, which fills the texts and can be called again to refresh them.
 */
using UnityEngine;

using CyleDor.Ranking.Prilevik.Comm2Prilevik;

public class GUIGlobalStageRanking_User
{
	// PANEL
	public	PlayObjectPanel	panel;

	// RANKING INFO
	public GUIGlobalProfilePicture	pic;
	public UserRankingInfo			userInfo;

	// RANK
	public	SpritePlay		sprRank;
	public	SpritePlay		sprNickname;
	public	SpritePlay		sprPoint;

	public GUIGlobalStageRanking_User(PlayObjectBase parent, UserRankingInfo userInfo_)
	{
		userInfo	= userInfo_;

		int imgNormalIndex = 4;
		int imgNicknameIndex = 5;
		int imgScoreIndex = 6;
		if (userInfo.m_nickname.Equals(UserProfileInfo.shared.GetUserName()))
		{
			imgNormalIndex = 7;
			imgNicknameIndex = 8;
			imgScoreIndex = 9;
		}
		else if (userInfo.m_nickname.Length == 0)
		{
			imgNormalIndex = 1;
			imgNicknameIndex = 2;
			imgScoreIndex = 3;
		}

		// PANEL
		panel					= PlayObjectPanel.CreatePanel(parent);

		// RANK
		sprRank					= SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "RANKING/RANKING.ISP", imgNormalIndex);
		sprRank.CreateText(408050060);
		// Offsetting by half the size puts each sprite's left edge at its x offset: 0, 104 and
		// 325.
		sprRank.SetPosition(sprRank.GetSize() / 2);

		// NICKNAME
		sprNickname				= SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "RANKING/RANKING.ISP", imgNicknameIndex);
		sprNickname.CreateText(408050050);
		sprNickname.SetPosition(sprNickname.GetSize() / 2 + new Vector2(104, 0));
		// Only the nickname's text moves, 18 px right inside its sprite.
		sprNickname.GetTextMesh_Play().SetPosition(sprNickname.GetTextMesh_Play().GetPosition() + new Vector2(18, 0));

		// PICTURE
		pic			= GUIGlobalProfilePicture.Create(userInfo.m_param1, panel, false, 37f);
		pic.SetPosition(124, 20);

		// POINT
		sprPoint					= SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "RANKING/RANKING.ISP", imgScoreIndex);
		// "n0" adds digit grouping and no decimals, using the current culture; Set then writes the
		// same text again.
		sprPoint.CreateText(408050060).textMesh.SetText(userInfo.m_score.ToString("n0"));
		sprPoint.SetPosition(sprPoint.GetSize() / 2 + new Vector2(325, 0));


		Set(userInfo_);
	}

	public void Set(UserRankingInfo userInfo_)
	{
		userInfo	= userInfo_;

		// A ranking of 0 shows a table entry instead of a number.
		if (userInfo.m_ranking == 0)
		{
			sprRank.GetTextMesh_Play().textMesh.SetTable(401040410);	// -
		}
		else
		{
			sprRank.GetTextMesh_Play().textMesh.SetText(userInfo.m_ranking.ToString());
		}


		sprNickname.GetTextMesh_Play().textMesh.SetText(userInfo.m_nickname);
		sprPoint.GetTextMesh_Play().textMesh.SetText(userInfo.m_score.ToString("n0"));
	}

	/// <summary>
	/// Applies the z-test to every part of the row, picture included.
	/// </summary>
	public void SetZTest()
	{
		sprRank.SetZTest();
		sprNickname.SetZTest();
		sprPoint.SetZTest();
		pic.SetZTest();
	}
}
