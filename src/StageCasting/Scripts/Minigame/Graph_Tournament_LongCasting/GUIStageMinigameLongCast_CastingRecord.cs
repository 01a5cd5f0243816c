/*
 * Holds the distances of three long-cast tries and shows each one as its text line fades in.
 * SetRecord writes the slot at currentTryIndex and advances the index, bGoToNext tells the caller
 * whether a slot is left, and GetBestRecord returns the largest stored value. The result screen
 * reads fLength directly.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;


// 멀리 케스팅 3회 결과

public class GUIStageMinigameLongCast_CastingRecord : MonoBehaviour {
	public	static	GUIStageMinigameLongCast_CastingRecord		shared	= null;

	private	PlayObjectPanel	panel;
	private	int				currentTryIndex;
	protected internal	float[]	fLength	= new float[3];

	private	SETextMesh_Play[]	textLength	= new SETextMesh_Play[3];

	void Awake() {
		shared	= this;

		panel			= PlayObjectPanel.CreatePanel( GUIStageCustum.shared );
		panel.gameObject.SetActive( false );

		textLength[0]	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040160u );
		textLength[1]	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040170u );
		textLength[2]	= SETextMesh_Play.CreateTextMeshPlay( panel, 409040180u );

		for ( int i=0; i<textLength.Length; i++ ) {
			textLength[i].SetLeftUpAlignment();
			// The lines stack downward 35 units apart, at y 125, 160 and 195 for the three tries.
			textLength[i].SetPosition( 20, 125 + i*(35) );
			textLength[i].textMesh.SetAppendFormatInTable( 0, 0f );
			textLength[i].SetColor( new Color( 1, 1, 1, 0 ) );
		}

		enabled	= false;
	}

	public	float	GetBestRecord() {
		// Starts at zero, so if every try is zero or less the best record is 0.
		float	fBest	= 0;
		for ( int i=0; i<fLength.Length; i++ ) {
			if ( fBest < fLength[i] ) {
				fBest	= fLength[i];
			}
		}
		return fBest;
	}

	public	void	SetRecord( float fFeet ) {
		// Precondition: bGoToNext() is true, because with currentTryIndex at 3 these array
		// accesses throw IndexOutOfRangeException.
		fLength[currentTryIndex]	= fFeet;
		textLength[currentTryIndex].textMesh.SetAppendFormatInTable( 0, BF2Math.LocalizeLengthForFeet(fFeet) );
		PlayObjectTransitionColor.CreateTransitionFadeIn( textLength[currentTryIndex], 1, null );
		currentTryIndex++;
	}

	public	bool	bGoToNext() {
		return	(currentTryIndex < textLength.Length);
	}

	public	void	FadeIn() {
		panel.gameObject.SetActive( true );
		PlayObjectTransitionColor.CreateTransitionFadeIn( panel, 1, null );
	}

	public	void	FadeOut() {
		PlayObjectTransitionColor.CreateTransitionFadeOut( panel, 1, null );
	}

	void	FixedUpdate() {
	}

	void	OnDestroy() {
		shared	= null;
	}
}
