/// <summary>
/// Builds one achievement entry under a parent panel. The user's state for the achievement picks
/// the style of each text from GUIAchievementList.shared and the icon frame: frame 0 when the state
/// is NONE, otherwise the achievement class plus 1. COMPLETE swaps in the completed explanation.
/// Coin and point are formatted with group separators, and the reward line is added only when its
/// string is not empty. The text heights are summed into h, and the lines are stacked from -h/2,
/// just right of the icon, to center the block on it. Heights 20, 30 and 20 give h 70, so the lines
/// start at -35, -15 and 15.
/// </summary>
public class GUIAchievement
{
	# region public method
	
	public void Set(PlayObjectBase parent, BF2TableElementAchievement tableAchievement_)
	{
		tableAchievement = tableAchievement_;
		
		enACHIEVEMENT_STATE eState = UserAchievement.shared.GetAchievementState(tableAchievement.UIID);
		
		panel = PlayObjectPanel.CreatePanel(parent);
		
		// sprite
		if(eState == enACHIEVEMENT_STATE.NONE )
		{
			sprIcon = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "UI_ACHIEVEMENT_ICON.ISP", 0);
		}
		else
		{
			sprIcon = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "UI_ACHIEVEMENT_ICON.ISP", (int)tableAchievement.GetAchievementClass() + 1);
		}
		
		sprIcon.SetPosition(0,0);				
		
		float h = 0;
		
		// title 
		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, GUIAchievementList.shared.tableStyle_Title[(int)eState]);
		textTitle.SetLeftUpAlignment();
		textTitle.textMesh.SetText(tableAchievement.EleStrName.GetString());
		
		UnityEngine.Vector2 TitleSize = textTitle.textMesh.GetSize();
		h += TitleSize.y;
		
		
		// explain 
		textExplain = SETextMesh_Play.CreateTextMeshPlay(panel, GUIAchievementList.shared.tableStyle_Explain[(int)eState]);
		textExplain.SetLeftUpAlignment();
		if(eState == enACHIEVEMENT_STATE.COMPLETE)
		{
			textExplain.textMesh.SetText(tableAchievement.EleStrExplain_Complete.GetString());
		}
		else
		{
			textExplain.textMesh.SetText(tableAchievement.EleStrExplain.GetString());
		}
		
		UnityEngine.Vector2 ExplainSize = textExplain.textMesh.GetSize();
		h += ExplainSize.y;
		
		// coin & point
		textCoinPoint = SETextMesh_Play.CreateTextMeshPlay(panel, GUIAchievementList.shared.tableStyle_CoinPoint[(int)eState]);
		textCoinPoint.SetLeftUpAlignment();
		textCoinPoint.textMesh.SetAppendFormatInTable(0, tableAchievement.coin.ToString("n0"), tableAchievement.point.ToString("n0"));		
		
		UnityEngine.Vector2 CoinPointSize = textCoinPoint.textMesh.GetSize();
		h += CoinPointSize.y;
		
		// rewards
		string sRewards = tableAchievement.GetRewardItemString(GUIAchievementList.shared.tableStyle_RewardItem_Count[(int)eState], GUIAchievementList.shared.tableStyle_RewardItem[(int)eState]);
		UnityEngine.Vector2 ItemSize = new UnityEngine.Vector2(0,0);
		if(sRewards.Length > 0)
		{
			textItems = SETextMesh_Play.CreateTextMeshPlay(panel, GUIAchievementList.shared.tableStyle_RewardItem[(int)eState]);
			textItems.SetLeftUpAlignment();
			textItems.textMesh.SetText(sRewards);
			
			ItemSize = textItems.textMesh.GetSize();
			h += ItemSize.y;
		}
		
		// calc position
		float x = sprIcon.GetSize().x/2+10;
		float y = -h/2;
		
		textTitle.SetPosition(x,y);
		y += TitleSize.y;
		textExplain.SetPosition(x,y);
		y += ExplainSize.y;
		textCoinPoint.SetPosition(x,y);
		y += CoinPointSize.y;
		if(textItems != null)
		{
			textItems.SetPosition(x,y);
		}
	}
	
	#endregion
	
	#region private properties
	
	private BF2TableElementAchievement tableAchievement;	
	protected internal PlayObjectPanel panel;	
	
	private SpritePlay sprIcon;
	private SETextMesh_Play textTitle;
	private SETextMesh_Play textExplain;
	private SETextMesh_Play textCoinPoint;
	private SETextMesh_Play textItems;
	
	#endregion
}
