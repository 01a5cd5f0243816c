/*
 * Closing step of the edit tutorial. StateOn hides the main aquarium UIs and shows a first speech.
 * FixedUpdate shows a second speech once the first is dismissed, and moves to
 * GUIAquariumTutorialState_Complete after that one is dismissed too.
 */
using UnityEngine;

public class GUIAquariumTutorialState_ItemObjectEditComplete : GUIAquariumTutorialState_Base
{
	float fShowTime = 0f;
	
	float		fDelay = 2.0f;
	int			greetingIndex = -1;
	
	public GUIAquariumTutorialState_ItemObjectEditComplete()
	{

	}
	public override void FixedUpdate()
	{
		fDelay += Time.deltaTime;
		fShowTime += Time.deltaTime;
		if( fShowTime >= 2.0f )
		{
			AquariumTutorial.shared.txtTouchPlz.gameObject.SetActive(true);
		}
		
		if( fDelay >= 2.0f && AquariumTutorial.shared.bIsSytatiaSpeech() == false )
		{
			greetingIndex++;
			
			// Trace: after the StateOn speech is hidden, the index becomes 0 and the second speech
			// is shown; the next pass makes it 1 and ends the step.
			if( greetingIndex >= 1 )
				AquariumTutorial.shared.SetActionState( new GUIAquariumTutorialState_Complete() );
			else
			{
				AquariumTutorial.shared.ShowSytatiaSpeech( 404030100 );
				fShowTime = 0f;
				fDelay = 0f;
			}
		}
	}
	public override void StateOn()
	{
		enStateType = TUTORIAL_STATE_TYPE.ITEMOBJECT_EDIT_COMPLETE;
		AquariumTutorial.shared.UpdateSytatiaSpeechAquariumUI();
		AquariumPlay.shared.HideAquariumMainUIs( true );
		AquariumTutorial.shared.ShowSytatiaSpeech( 404030090 );
	}
	public override void StateOff()
	{
	}
	public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( AquariumTutorial.shared.txtTouchPlz.gameObject.activeSelf == true )
		{
			AquariumTutorial.shared.txtTouchPlz.gameObject.SetActive(false);
			AquariumTutorial.shared.HideSytatiaSpeech(); 
			fShowTime = 0f;
		}
		
		return false;
	}
}
