/*
 * Tutorial step that shows two speech entries in turn, then highlights one aquarium UI button and
 * waits for the aquarium editor UI to open before moving to the item-edit step. StateOn locks
 * every UI push button first. FixedUpdate runs a timer-driven sequence. TouchBegin lets the player
 * dismiss the current speech, which FixedUpdate waits for before it advances. fDelay and fShowTime
 * are shared between FixedUpdate and TouchBegin.
 */
using UnityEngine;

public class GUIAquariumTutorialState_ExplainButtons : GUIAquariumTutorialState_Base
{
	float fShowTime = 0f;
	/// <summary>
	/// Set once the second speech is shown; from then on FixedUpdate only polls for the editor UI.
	/// </summary>
	bool bHoldAquariumTutorialState = false;
	
	/// <summary>
	/// Starts at the 2-second threshold, so the first FixedUpdate shows entry 0 without waiting,
	/// provided no speech is already showing.
	/// </summary>
	float		fDelay = 2.0f;
	int			greetingIndex = -1;
	uint[]		tableGreeting = {
		404030060,
		404030070,
	};
	
	public GUIAquariumTutorialState_ExplainButtons()
	{

	}
	public override void FixedUpdate()
	{
		if( bHoldAquariumTutorialState == false )
		{
			fDelay += Time.deltaTime;
			fShowTime += Time.deltaTime;
			if( fShowTime >= 2.0f )
			{
				// The touch prompt only appears for the first entry; once the second is shown, the
				// hold flag stops this branch from running.
				if( greetingIndex == 0 )
					AquariumTutorial.shared.txtTouchPlz.gameObject.SetActive(true);
			}
				
			// Advances only after 2 seconds have passed and once the previous speech has been
			// hidden, for example by TouchBegin.
			if( fDelay >= 2.0f && AquariumTutorial.shared.bIsSytatiaSpeech() == false )
			{
				greetingIndex++;
				if( greetingIndex < tableGreeting.Length )
				{
					fDelay = 0;
					fShowTime = 0;
					AquariumTutorial.shared.ShowSytatiaSpeech( tableGreeting[greetingIndex] );
					
					// Of the seven buttons, only the third blinks and is made pushable, so it is
					// the player's only way forward.
					if( greetingIndex == 1 )
					{
						bHoldAquariumTutorialState = true;
						AquariumPlay.shared.AquariumUIShared.SetBlinkAquariumUIButtons(	UI_ICON_FLAG.NOT,
						                                                               	UI_ICON_FLAG.NOT,
						                                                               	UI_ICON_FLAG.SHOW,
						                                                               	UI_ICON_FLAG.NOT,
						                                                               	UI_ICON_FLAG.NOT,
						                                                               	UI_ICON_FLAG.NOT,
						                                                               	UI_ICON_FLAG.NOT);
						AquariumPlay.shared.AquariumUIShared.SetAquariumUIPushStateButtons(	false,
						                                                                 	false,
						                                                                 	true,
						                                                                 	false,
						                                                                 	false,
						                                                                 	false,
						                                                               	 	false);
					}
				}
			}
		}
		else
		{
			// Both the editor UI registered with SEUIManager and its static instance must exist,
			// because ItemObjectEdit's StateOn uses AquariumEditorUI.shared.
			if( SEUIManager.shared.GetSEUIBase( SEUIType.AquariumEditorUI ) != null &&
			    AquariumEditorUI.shared != null )
				AquariumTutorial.shared.SetActionState( new GUIAquariumTutorialState_ItemObjectEdit() );
		}
			
	}
	public override void StateOn()
	{
		enStateType = TUTORIAL_STATE_TYPE.EXPLAIN_BUTTON;
		AquariumPlay.shared.SetAquariumItemAllActivate( false );
		AquariumPlay.shared.SetAquariumUIActive();

		// Locks all seven buttons; FixedUpdate unlocks the third one later.
		AquariumPlay.shared.AquariumUIShared.SetAquariumUIPushStateButtons(	false,
		                                                                 	false,
		                                                                 	false,
		                                                                 	false,
		                                                                 	false,
		                                                                 	false,
		                                                                 	false );
	}
	public override void StateOff()
	{
	}
	public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Only acts while the prompt is visible; hiding the speech here is what FixedUpdate's
		// bIsSytatiaSpeech check waits for. It always returns false.
		if( AquariumTutorial.shared.txtTouchPlz.gameObject.activeSelf == true )
		{
			AquariumTutorial.shared.txtTouchPlz.gameObject.SetActive(false);
			fShowTime = 0f;
			AquariumTutorial.shared.HideSytatiaSpeech();
		}
		
		return false;
	}
}
