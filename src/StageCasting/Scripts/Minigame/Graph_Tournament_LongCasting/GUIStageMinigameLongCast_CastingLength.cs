/*
 * Shows the live cast distance during the long-cast minigame. Awake builds one text mesh that
 * starts at zero and fully transparent, FadeIn and FadeOut reveal or hide it over one second, and
 * FixedUpdate refreshes the value from the lure position only while the angler is in the long-cast
 * casting state.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

// 멀리 케스팅 미니게임에서 캐스팅한 거리 보여줌

public class GUIStageMinigameLongCast_CastingLength : MonoBehaviour {
	public	static	GUIStageMinigameLongCast_CastingLength		shared	= null;

	private	SETextMesh_Play	textLength;

	void Awake() {
		shared	= this;

		textLength				= SETextMesh_Play.CreateTextMeshPlay( GUIStageCustum.shared, 409040230u );
		textLength.textMesh.SetAppendFormatInTable( 0, 0f );
		textLength.SetRightUpAlignment();
		// Alpha zero keeps the text hidden until FadeIn runs.
		textLength.SetColor( new Color( 1, 1, 1, 0 ) );
		textLength.SetPosition( 935, 40 );
	}

	public	void	FadeIn() {
		PlayObjectTransitionColor.CreateTransitionFadeIn( textLength, 1, null );
	}

	public	void	FadeOut() {
		PlayObjectTransitionColor.CreateTransitionFadeOut( textLength, 1, null );
	}

	public	void	SetLengthZero() {
		textLength.textMesh.SetAppendFormatInTable( 0, 0f );
	}

	public	void	UpdateLength() {
		// Converts the lure's current position into a localized length on every physics step, so
		// the text follows the lure while it flies.
		float	fFeet	= CELL_SIZE.GetLocalizeLengthFromLB( WellMadeFishingGut.shared.vLure );
		textLength.textMesh.SetAppendFormatInTable( 0, fFeet );
	}

	void	FixedUpdate() {
		if ( ProAngler.shared.state == enANGLER_ACTION_STATE.CASTING_LONGCAST ) {
			UpdateLength();
		}
	}

	void	OnDestroy() {
		shared	= null;
	}
}
