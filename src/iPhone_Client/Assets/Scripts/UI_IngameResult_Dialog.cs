/*
 * Static entry points for the boss-fishing result dialogs. Each one hides the stage system buttons
 * and opens a global dialog whose buttons call instance methods on one shared object. Success
 * offers to continue. Yes on stage 301010090 moves to stage 301010091 with no assistant and fresh
 * counters, and No returns to the world map. Failed resets and saves the stage playing data before
 * returning to the world map. Missing picks its message by stage and always returns to the world
 * map.
 */
using UnityEngine;

public class GUIPopupFishingBossResultDialog
{
	public	static	enASSISTANT		bakAssistant;
	
	/// <summary>
	/// A single instance exists only so its instance methods can be passed as dialog callbacks.
	/// </summary>
	static	GUIPopupFishingBossResultDialog		temp = new GUIPopupFishingBossResultDialog();
	
	public	static	void	Success()
	{
		GUIStageSystemBtn.shared.Hide();
		GUIGlobalDialog.Create_YesNo(temp.EventSuccess, temp.EventSuccess_Exit).Show(409070060);
	}
	
	bool	EventSuccess_Exit()
	{
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
		return	true;
	}
	
	bool	EventSuccess()
	{
		// For any other stage, Yes changes nothing and just returns true.
		if( StageManager.shared.tableStage.UIID == 301010090 )
		{
			StageManager.stageID = 301010091;
			// Keeps the previous assistant in bakAssistant before clearing it for the follow-up
			// stage.
			bakAssistant = StageManager.s_assistant;
			StageManager.s_assistant = enASSISTANT.NONE;
			
			// Streak and good/bad counters are zeroed so the follow-up stage starts from clean
			// counts.
			UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount = 0;
			UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCountBySytatia = 0;
			
			UserStagePlayingData.shared.GetPlayingData().good = 0;
			UserStagePlayingData.shared.GetPlayingData().bad = 0;

			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE, true);
		}
		return	true;
	}

	public	static	void	Failed()
	{
		GUIStageSystemBtn.shared.Hide();
		GUIGlobalDialog.Create_Confirm(temp.EventFailed).Show(409060010);
	}

	bool	EventFailed()
	{
		UserStagePlayingData.shared.Init(StageManager.shared.tableStage.UIID,false, false, true);
		UserInventoryInfo.shared.RemoveEquipItemZeroCountAll();
		UserStagePlayingData.shared.SaveToLocal();
		
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
		return	true;
	}
	
	
	
	public	static	void	Missing()
	{
		GUIStageSystemBtn.shared.Hide();
		
		if( StageManager.shared.tableStage.UIID == 301010090 )
			GUIGlobalDialog.Create_Confirm(temp.EventMissing).Show(409060020);
		else
			GUIGlobalDialog.Create_Confirm(temp.EventMissing).Show(409060030);
	}
	
	bool	EventMissing()
	{
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
		return	true;
	}	
}
