/*
 * Runs the long-cast minigame's casting step. StateOn plays the slow or fast cast animation once,
 * chosen from the casting point stored by the prepare-long-cast action. When that animation raises
 * custom event 1, EventOccur casts the line to the point and focuses the camera on a rectangle
 * around it. After the cast animation ends and the line reports WAITING, FixedUpdate records the
 * distance and spawns a one-loop float animation. Its end delegate keeps the farthest throw's
 * animation, then either returns to STAND for another throw or shows the result screen.
 */
using UnityEngine;

public class AnglerActionCasting_LongCast : AnglerActionBase
{
	public AnglerActionCasting_LongCast(ProAngler proAngler_):base(proAngler_){}
	
	public override enANGLER_ACTION_STATE GetState() { return enANGLER_ACTION_STATE.CASTING_LONGCAST; }
	
	/// <summary>
	/// Camera focus area built in EventOccur: left edge 0, bottom 640, top clamped to at least 0
	/// and right to at most 960.
	/// </summary>
	public SERect rcFocusRect;
	//--------
	public float		fBest_Distance;
	public AnimationPlay	aniSytatiaFloat_Best;
	//--------
	public AnimationPlay	aniSytatiaFloat_Curr;
	//--------
	public void PlayEndDelegate_SytatiaFloat(PlayObjectBase obj)
	{
		// The delegate reacts only to the animation currently in flight.
		if( obj == aniSytatiaFloat_Curr ) {
			//
			float fDistance_LB = CELL_SIZE.GetLocalizeLengthFromLB( WellMadeFishingGut.shared.vLure );
			// Re-reads the lure position when the float animation ends and converts it the same
			// way FixedUpdate does for the record.
			float fDistance = BF2Math.FeetLengthForLocalize( fDistance_LB );
			//
			if( aniSytatiaFloat_Best == null || fBest_Distance < fDistance ) {
				//
				if( aniSytatiaFloat_Best != null ) {
					//
					aniSytatiaFloat_Best.Destroy();
					aniSytatiaFloat_Best = null;
				}					
				fBest_Distance  = fDistance;
				aniSytatiaFloat_Best = aniSytatiaFloat_Curr;
				// Clearing the delegate keeps later play ends of the kept animation from
				// re-entering this method.
				aniSytatiaFloat_Best.playEndDelegate = null;
				//--------
				aniSytatiaFloat_Best.SetAnimation( 29 );
				aniSytatiaFloat_Best.bEndAnimation = false;
				aniSytatiaFloat_Best.SetMaxLoopCnt( 0 );
				// Ownership has moved to aniSytatiaFloat_Best. Nulling this field lets FixedUpdate
				// spawn a new one on the next throw.
				aniSytatiaFloat_Curr = null;
			} else {
				//
				aniSytatiaFloat_Curr.Destroy();
				aniSytatiaFloat_Curr = null;
			}
			//
			if( GUIStageMinigameLongCast_CastingRecord.shared.bGoToNext() ) {
				//
				GUICastingButton.shared.SetState( enCASTING_BUTTON_STATE.CAST_IN );
				ProAngler.shared.SetState( enANGLER_ACTION_STATE.STAND );
				GUIStageMinigameLongCast_CastingLength.shared.SetLengthZero();
			} else {
				//
				GUIStageMinigameLongCast_CastingRecord.shared.FadeOut();
				GUIStageMinigameLongCast_CastingLength.shared.FadeOut();
				GUIStageMinigameLongCastResult.shared.Show();				
				ProAngler.shared.SetState( enANGLER_ACTION_STATE.MINIGAME_END );
			}
			// Both branches reset the line to NONE, so FixedUpdate's WAITING check cannot fire
			// again for this throw.
			WellMadeFishingGut.shared.SetState( enFISHING_GUT_STATE.NONE );
			//			
		}
	}
	//--------
	public override void FixedUpdate()
	{
		// Waits for the one-loop cast animation started in StateOn to finish.
		if( proAngler.GetAnimationPlay().bEndAnimation ) {
			//
			if( WellMadeFishingGut.shared.state == enFISHING_GUT_STATE.WAITING ) {
				//
				if( aniSytatiaFloat_Curr == null ) {
					//
					float fDistance_LB = CELL_SIZE.GetLocalizeLengthFromLB( WellMadeFishingGut.shared.vLure );
					GUIStageMinigameLongCast_CastingRecord.shared.SetRecord( BF2Math.FeetLengthForLocalize(fDistance_LB) );
					GUIStageMinigameLongCast_CastingLength.shared.UpdateLength();
					//
					FishingFloatAni.shared.Hide();
					//
					aniSytatiaFloat_Curr = AnimationPlay.CreateAnimationPlay( BF2FilePath.MINIGAME + "MINI_SYTATIA.ANI", 30 );
					BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B0_5, aniSytatiaFloat_Curr );
					//
					aniSytatiaFloat_Curr.SetTRS(FishingFloatAni.shared.GetPosition(), 180, FishingFloatAni.shared.GetScale());
					aniSytatiaFloat_Curr.playEndDelegate = PlayEndDelegate_SytatiaFloat;
					aniSytatiaFloat_Curr.SetMaxLoopCnt( 1 );
					
					aniSytatiaFloat_Curr.UpdateAnimationRecursively();
				}
			}
		}
	}
	//-------
	public override void StateOn(enANGLER_ACTION_STATE prevState)
	{
		// Reads the prepare action from the slot indexed by its state value. An x below 0.5 picks
		// the slow cast.
		AnglerActionCastingPrepare_LongCast a = proAngler.actions[ (int)enANGLER_ACTION_STATE.CASTING_PREPARE_LONGCAST ] as AnglerActionCastingPrepare_LongCast;
		if( a.vCastingPoint.x < 0.5f ) {
			proAngler.SetAnimation( enANGLER_ANI.LONGCAST_CASTING_SLOW );
		} else {
			proAngler.SetAnimation( enANGLER_ANI.LONGCAST_CASTING_FAST );
		}
		
		// Clearing the end flag makes FixedUpdate wait for this new animation.
		proAngler.GetAnimationPlay().bEndAnimation = false;
		proAngler.GetAnimationPlay().SetMaxLoopCnt( 1 );
		
		StageVibrate.shared.VibrateScratch( 1.5f );
	}
		
	public override void StateOff(enANGLER_ACTION_STATE newState)
	{
	}
		
	public override void EventOccur(AnimationEventBase eventBase)
	{
		if( eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM ) {
			//
			AnimationEventCustum eventCustum = eventBase as AnimationEventCustum;
			// Custom data 1 marks the moment the line is actually cast.
			if( eventCustum.custumData1 == 1 ) {
				//
				AnglerActionCastingPrepare_LongCast a = proAngler.actions[ (int)enANGLER_ACTION_STATE.CASTING_PREPARE_LONGCAST ] as AnglerActionCastingPrepare_LongCast;
				Vector2 vPoint = a.vCastingPoint;
				//
				WellMadeFishingGut.shared.DoCasting( vPoint );			
				//
				Vector2		vAnchour = BF2Screen.FlipY( vPoint );
				//
				if( (vAnchour.x)/3f < (vAnchour.y)/2f ) {
					//
					vAnchour.x = (vAnchour.y)/2f*3f;
				} else {	
					//
					vAnchour.y = (vAnchour.x)/3f*2f;
				}	
				//
				vAnchour = BF2Screen.FlipY( vAnchour );
				//
				float fRight = 120;
				// The rectangle reaches 120 to the right of the adjusted point and 80 above it.
				float fTop = 80;
				//
				rcFocusRect 	= new SERect( 0, vAnchour.y - fTop, vAnchour.x + fRight, 640 );
				//
				//
				if( rcFocusRect.top < 0 ) {
					rcFocusRect.top = 0;
				}				
				if( rcFocusRect.right > 960 ) {
					rcFocusRect.right = 960;
				}
				BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect( rcFocusRect, -1000, 1.5f );
				//
				FishingFloatAni.shared.SetThrow( );
			}
		}
	}
	
	public override void PlayEnd()
	{
	}
	
	public override void FishingGutStateChange(enFISHING_GUT_STATE prevState,enFISHING_GUT_STATE newState)
	{
	}
	
}
