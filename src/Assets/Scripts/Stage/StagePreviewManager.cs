/*
 * Before the preview stage loads, picks its map file from the player's best star record across
 * arcade and simulation modes. Zero stars gives level 0, 1–2 stars give 1, 3–4 give 2, and 5 or
 * more give 3. For example, 4 stars loads STAGE_301010010_2.BFS.
 */
using UnityEngine;

public class StagePreviewManager : MonoBehaviour 
{
	public static uint stagePreview = 301010010;

	void Awake()
	{
		BF2TableElementStage tableStage = BF2Table.shared.GetElement_STAGE(stagePreview);
		UserStagePlayInfo userStageInfo = UserStageInfo.shared.GetStageInfo(tableStage.UIID);
		int starCount = Mathf.Max(userStageInfo.GetStarRecord(enSTAGE_PLAY_MODE.ARCADE),userStageInfo.GetStarRecord(enSTAGE_PLAY_MODE.SIMULATION));
		int starLevel = 0;
		if (starCount >= 1)
		{
			if (starCount <= 2)
			{
				starLevel = 1;
			}
			else if (starCount <= 4)
			{
				starLevel = 2;
			}
			else
			{
				starLevel = 3;
			}
		}
		BF2Stage.SetInitStage("Maps/STAGE_" + stagePreview.ToString() + "_" + starLevel + ".BFS");	
	}

	void Update () 
	{
	
	}
}
