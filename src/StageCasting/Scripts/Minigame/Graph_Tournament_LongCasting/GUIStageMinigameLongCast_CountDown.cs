/*
 * Runs a countdown on the long-cast stage and then shows a tutorial animation. DoCountDown resets
 * the timer to just under four seconds, pops label 3 with a scale-up and fade-out, and enables the
 * component. FixedUpdate then lowers fTime, skipping frames while the stage transform is paused.
 * Each time the whole-second part drops below currentTimeSec, it pops the label at that index and
 * plays that second's sound. When index 0 is reached, the tutorial animation starts.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

//멀리 케스팅 Count Down

public class GUIStageMinigameLongCast_CountDown : MonoBehaviour {
	public	static	GUIStageMinigameLongCast_CountDown		shared	= null;

	private	PlayObjectPanel		panel;
	private	SETextMesh_Play[]	textCountDown	= new SETextMesh_Play[4];
	private	int				currentTimeSec;
	/// <summary>
	/// Just under 4 so that (int)fTime starts at 3, equal to currentTimeSec, and each lower index
	/// is reached one second apart.
	/// </summary>
	private	float			fTime			= 4 - 0.01f;

	void Awake() {
		shared	= this;

		panel	= PlayObjectPanel.CreatePanel( GUIStageCustum.shared );
		panel.SetPosition( BF2Screen.center );
		panel.name	= "CountDown";
		panel.gameObject.SetActive( false );

		SETextMesh_Play	st;

		// The array index matches the second each label stands for, with 3 shown first and 0 shown
		// last.
		textCountDown[3]	= st	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040231u );
		st.SetCenterAlignment();
		st.gameObject.SetActive( false );

		textCountDown[2]	= st	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040232u );
		st.SetCenterAlignment();
		st.gameObject.SetActive( false );

		textCountDown[1]	= st	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040233u );
		st.SetCenterAlignment();
		st.gameObject.SetActive( false );

		textCountDown[0]	= st	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040234u );
		st.SetCenterAlignment();
		st.gameObject.SetActive( false );
		
		aniTutorial		= AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.MINIGAME + "MINI_LONG_CAST.ANI", 0 );
		aniTutorial.SetPosition( 0, -150 );
		aniTutorial.gameObject.SetActive( false );

		enabled	= false;
	}

	private	AnimationPlay	aniTutorial;

	public	void	DoCountDown() {
		HideAll();
		enabled						= true;
		fTime						= 4 - 0.01f;
		currentTimeSec				= 3;
		textCountDown[3].SetScale( 1, 1 );
		// Only this transition passes the end callback, so label 3 is deactivated when its
		// scale-up finishes.
		PlayObjectTransitionScale.CreateTransition( textCountDown[3], new Vector2(2, 2), 1, 0, PlayObjectTransitionEndDelegate_End );
		PlayObjectTransitionColor.CreateTransitionFadeOut( textCountDown[3], 1, null );
		textCountDown[3].gameObject.SetActive( true );
		panel.gameObject.SetActive( true );
		SESoundManager.shared.PlayClip( enSoundType.ETC, 11 );
	}

	public	void	HideAll() {
		enabled						= false;
		panel.gameObject.SetActive( false );
		aniTutorial.gameObject.SetActive( false );
		for ( int i=0; i<textCountDown.Length; i++ ) {
			textCountDown[i].gameObject.SetActive( false );
		}
	}

	public	void	PlayObjectTransitionEndDelegate_End( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase ) {
		// Panel and tutorial are hidden only when the finished object is label 0; any other object
		// is just deactivated.
		if ( playObjectBase == textCountDown[0] ) {
			panel.gameObject.SetActive( false );
			aniTutorial.gameObject.SetActive( false );
		}
		
		playObjectBase.gameObject.SetActive( false );
	}

	void	FixedUpdate() {
		// 타이머가 멈춰있는 중이면 리턴
		if ( BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 )
			return;

		fTime	-= Time.deltaTime;
		// Example: 3.99 minus 1.0 gives 2.99, so iBefore becomes 2 and label 2 is shown after
		// about one second.
		int		iBefore	= (int)fTime;
		
		// The cast truncates toward zero, so fTime between -1 and 0 still yields 0, which
		// currentTimeSec already equals. Below -1, iBefore is negative and the guard stops any
		// further indexing.
		if ( currentTimeSec > iBefore && iBefore >= 0 ) {
			currentTimeSec						= iBefore;
			textCountDown[currentTimeSec].gameObject.SetActive( true );
			textCountDown[currentTimeSec].SetScale( 1 );
			PlayObjectTransitionScale.CreateTransition( textCountDown[currentTimeSec], new Vector2(2, 2), 1 );
			PlayObjectTransitionColor.CreateTransitionFadeOut( textCountDown[currentTimeSec], 1, null );
			if ( currentTimeSec == 2 ) {
				SESoundManager.shared.PlayClip( enSoundType.ETC, 12 );
			}
			else if ( currentTimeSec == 1 ) {
				SESoundManager.shared.PlayClip( enSoundType.ETC, 13 );
			}
			
			if ( currentTimeSec == 0 ) {
				aniTutorial.SetAnimation( 0 );
				aniTutorial.gameObject.SetActive( true );
			}
		}
	}

	void	OnDestroy() {
		shared	= null;
	}
}
