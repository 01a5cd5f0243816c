/*
 * Builds the main menu screen under one root object. Awake registers the root as the shared
 * parent, attaches each menu panel as a component, then reads MainMenuManager.initMenuLevel to
 * decide where the menu opens. The panels' own Awake methods build their sprites under
 * GUIMainMenuCustum.shared, so the order inside Awake matters. OnDestroy clears the shared
 * reference.
 */
using UnityEngine;

public class GUIMainMenuCustum : BF2Stage_Transform {

	#region public properties
	
	public static GUIMainMenuCustum shared = null;
	
	#endregion

	#region MonoBehaviour overrides

	protected override void Awake()
	{
		UserProfileInfo.shared.checkLevelAchievementComplete();
		base.Awake();
		// Must be set before the AddComponent calls below, because Unity runs each added
		// component's Awake at once and those Awake methods create their objects under
		// GUIMainMenuCustum.shared.
		shared = this;
        PlayObjectRoot.shared.playObjectManager.Insert(100000, this);
		
		// components
		gameObject.AddComponent<GUIMainMenuTitleBtns>();
		gameObject.AddComponent<GUIMainMenuUserInfo>();
		gameObject.AddComponent<GUIMainMenuSingleInfos>();
		gameObject.AddComponent<GUIMainMenuSingleBtns>();
		gameObject.AddComponent<GUIMainMenuMultiInfos>();
		gameObject.AddComponent<GUIMainMenuMultiBtns>();
		gameObject.AddComponent<GUIMainMenuOption>();
        gameObject.AddComponent<GUIMainMenuAquarium>();
        
        gameObject.AddComponent<GUIAchievementReward>();
	
		// For MULTI, SINGLE and OPTION the title intro is skipped and the title buttons and user
		// info are hidden before the matching panel gets focus. With no such level, the intro is
		// skipped only when this is not the first entry to the main title.
		if ( MainMenuManager.initMenuLevel == enMAINMENU_LEVEL.MULTI )
		{
			StageCustumMainMenuTitle.shared.SkipTitleUpDown();
			GUIMainMenuTitleBtns.shared.Hide();
			GUIMainMenuUserInfo.shared.Hide();
			MainMenuManager.shared.FocusToMulti( true );
		}
		else if ( MainMenuManager.initMenuLevel == enMAINMENU_LEVEL.SINGLE )
		{
			StageCustumMainMenuTitle.shared.SkipTitleUpDown();
			GUIMainMenuTitleBtns.shared.Hide();
			GUIMainMenuUserInfo.shared.Hide();
			MainMenuManager.shared.FocusToSingle( true );
		}		
		else if ( MainMenuManager.initMenuLevel == enMAINMENU_LEVEL.OPTION)
		{
			StageCustumMainMenuTitle.shared.SkipTitleUpDown();
			GUIMainMenuTitleBtns.shared.Hide();
			GUIMainMenuUserInfo.shared.Hide();
			MainMenuManager.shared.FocusToOption( true );
		}
		else if(StageCustumMainMenuTitle.bFirstEnterMainTitle == false)
		{
			StageCustumMainMenuTitle.shared.SkipTitleUpDown();	
		}
		// Resets the request after it is used, so a later creation of the menu opens on the title
		// unless another caller sets the level again.
		MainMenuManager.initMenuLevel = enMAINMENU_LEVEL.TITLE;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
	
	#endregion
}
