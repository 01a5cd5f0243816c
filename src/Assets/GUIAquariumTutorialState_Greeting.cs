/*
 * Opening tutorial step that shows two speech entries one after another, each dismissed by a
 * touch. It then moves to the continue dialog, or to the button explanation when
 * AquariumPlay.bReTutorial is set.
 */
using UnityEngine;
 
public class GUIAquariumTutorialState_Greeting : GUIAquariumTutorialState_Base
{
	float fShowTime = 0f;
	
	float		fDelay = 2.0f;
	int			greetingIndex = -1;
	uint[]		tableGreeting = {
		404030040,
		404030050,
	};
	
	public GUIAquariumTutorialState_Greeting()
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
			
			// Index 2 is one past the table. With bReTutorial set, the flow skips Dialog_Continue
			// and goes straight to ExplainButtons; otherwise it reaches the last branch.
			if( AquariumPlay.bReTutorial &&  greetingIndex == 2 )
			{
				AquariumTutorial.shared.SetActionState( new GUIAquariumTutorialState_ExplainButtons() );
			}
			else if( greetingIndex < tableGreeting.Length )
			{
				AquariumTutorial.shared.ShowSytatiaSpeech( tableGreeting[greetingIndex] );
				fShowTime = 0f;
				fDelay = 0f;
			}
			else
			{
				AquariumTutorial.shared.SetActionState( new GUIAquariumTutorialState_Dialog_Continue() );
			}
		}
	}
	public override void StateOn()
	{
		enStateType = TUTORIAL_STATE_TYPE.GREETING;
	}
	public override void StateOff()
	{
	}
	public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		if( AquariumTutorial.shared.txtTouchPlz.gameObject.activeSelf == true )
		{
			AquariumTutorial.shared.txtTouchPlz.gameObject.SetActive(false);
			fShowTime = 0f;
			AquariumTutorial.shared.HideSytatiaSpeech();
		}
		
		return false;
	}
}
