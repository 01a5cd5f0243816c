/*
 * Tutorial step in which the player must use the aquarium editor. StateOn creates a temporary
 * item, opens the inventory tab and hooks three callbacks into AquariumPlay and AquariumEditorUI,
 * each of which sets one flag. FixedUpdate keeps the speech up for 4 seconds, shows a blinking
 * setting prompt after 2, and moves to ItemObjectEditComplete once all three flags are set, in any
 * order. StateOn must run before FixedUpdate, because it creates txtSettingPlz.
 */
using UnityEngine;

public class GUIAquariumTutorialState_ItemObjectEdit : GUIAquariumTutorialState_Base
{
	float fShowTime = 0f;
	/// <summary>
	/// Becomes true after 4 seconds; after that the timer branch stops running, so the speech is
	/// hidden only once.
	/// </summary>
	bool bAquariumItemEditTime = false;
	
	public SETextMesh_Play txtSettingPlz;
	public 	PlayObjectBlink	blinkSettingPlz;
	
	/// <summary>
	/// Set by the callbacks hooked in StateOn; all three must be true to finish the step.
	/// </summary>
	public bool bInventorySet = false;
	public bool bTouchItemObjectBegin = false;
	public bool bTouchItemObjectEnd = false;
	
	public GUIAquariumTutorialState_ItemObjectEdit()
	{

	}
	public override void FixedUpdate()
	{
		if( bAquariumItemEditTime == false )
		{
			fShowTime += Time.deltaTime;
			
			if( fShowTime >= 4.0f )
			{
				AquariumTutorial.shared.HideSytatiaSpeech();
				bAquariumItemEditTime = true;
			}
			if( fShowTime >= 2.0f && txtSettingPlz.gameObject.activeSelf == false )
				txtSettingPlz.gameObject.SetActive(true);
		}
		
		if( bInventorySet == true &&
		   bTouchItemObjectBegin == true &&
		   bTouchItemObjectEnd == true )
		{
			AquariumTutorial.shared.HideSytatiaSpeech();
			txtSettingPlz.gameObject.SetActive(false);
			AquariumTutorial.shared.SetActionState( new GUIAquariumTutorialState_ItemObjectEditComplete() );
		}
		
		// The blink only advances while the prompt is visible.
		if( txtSettingPlz != null &&
		    txtSettingPlz.gameObject.activeSelf )
			blinkSettingPlz.FixedUpdate();
	}
	public override void StateOn()
	{
		enStateType = TUTORIAL_STATE_TYPE.ITEMOBJECT_EDIT;
		AquariumTutorial.shared.UpdateSytatiaSpeechAquariumEditorUI();
		AquariumPlay.shared.TempItemCreate();
		
		// Cleared before the callbacks are hooked, so only actions taken during this step count.
		bInventorySet = false;
		bTouchItemObjectBegin = false;
		bTouchItemObjectEnd = false;
		AquariumPlay.shared.deleClick_TouchBeginItemObject = new delegateClickButton( deleClickBeginItemObjectOK );
		AquariumPlay.shared.deleClick_TouchEndItemObject = new delegateClickButton( deleClickEndItemObjectOK );
		AquariumEditorUI.shared.deleClick_InventorySet = new delegateClickButton( deleClickInventorySetOK );
				
		AquariumTutorial.shared.ShowSytatiaSpeech( 404030080 );
		
		// Created hidden; FixedUpdate shows it after 2 seconds and StateOff destroys it.
		txtSettingPlz = SETextMesh_Play.CreateTextMeshPlay( AquariumTutorial.shared.playObjectRootPanel, 404020050 );
		txtSettingPlz.SetCenterAlignment();
		txtSettingPlz.SetColor( new Color( 0.8f,0.8f,0.8f,1f) );
		txtSettingPlz.gameObject.SetActive(false);
		
		blinkSettingPlz = new PlayObjectBlink( txtSettingPlz, 0.5f, new Color(1f,1f,1f,1f) );
		
		// Sets all seven buttons to NOT, replacing the blink ExplainButtons put on the third
		// button.
		AquariumPlay.shared.AquariumUIShared.SetBlinkAquariumUIButtons(UI_ICON_FLAG.NOT,
		                                                               	UI_ICON_FLAG.NOT,
		                                                               	UI_ICON_FLAG.NOT,
		                                                               	UI_ICON_FLAG.NOT,
		                                                               	UI_ICON_FLAG.NOT,
		                                                               	UI_ICON_FLAG.NOT,
		                                                               	UI_ICON_FLAG.NOT );

		AquariumEditorUI.shared.OnClickInvenTabOK();
	}
	public override void StateOff()
	{
		txtSettingPlz.Destroy();
	}
	public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		return false;
	}
	private void deleClickBeginItemObjectOK()
	{
		bTouchItemObjectBegin = true;
	}
	private void deleClickEndItemObjectOK()
	{
		bTouchItemObjectEnd = true;
	}
	private void deleClickInventorySetOK()
	{
		bInventorySet = true;
	}
}
