/*
 * Shows and places the underwater fish silhouette during a fight. Awake stores the single shared
 * instance, hides the object and builds a child animation with alpha zero. Show picks motions from
 * the bitten fish's silhouetteKind, fades in this object or the multi-item animation, and places
 * it at the lure. FixedPlay then moves it each tick unless a fade-hide is running, and fires a
 * water splash every 2 seconds. The Set methods choose motion indices from the kind, with other
 * indices while the steal stage is STEALING. FadeHide and Hide end the display; FadeHide's
 * callback later deactivates the object and clears bFadeHide.
 */
using UnityEngine;

public class FishingSilhouetteAni	: AnimationPlay
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before Awake and after destroy.
	/// </summary>
	public static FishingSilhouetteAni shared = null;

	public AnimationPlay aniNormalSilhouette;
	/// <summary>
	/// Copied from the bitten fish's table entry in Show; UpdateTRS multiplies the lure-based scale
	/// by it.
	/// </summary>
	float fRatio;

	protected override void Awake()
	{
		shared = this;
		base.Awake();

		bAlwaysChildPlay = true;
		gameObject.SetActive( false );
		aniNormalSilhouette = AnimationPlay.CreateAnimationPlay( this, BF2FilePath.EFFECT + "FISH_FIGHTING.ANI", 1 );
		aniNormalSilhouette.SetColor( new Color( 1f, 1f, 1f, 0f ) );
		aniNormalSilhouette.linkTrackIndex = -1;
	}

	//-----------------------------------------------------------------------------------
	public void Show()
	{
		// Worked example: silhouetteKind 3 gives 1 + 2*2 = 5; kinds are two indices apart,
		// matching SetNormal outside stealing.
		int motion = (int)( 1 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );

		aniNormalSilhouette.SetAnimation( motion );
		SetNormal();
		bEndAnimation = false;
		SetMaxLoopCnt( 0 );
		// Alpha starts at zero so the transitions below fade the silhouette in.
		SetColor( new Color( 1f, 1f, 1f, 0f ) );

		// With a multi item, only the multi-item animation fades in over 1 second and this object
		// stays at alpha zero.
		if( SmartFish.shared.multiItem != enMULTI_ITEM.NONE ) {
			SmartFish.shared.aniMultiItem.gameObject.SetActive( true );
			SmartFish.shared.aniMultiItem.SetColor( new Color( 1f, 1f, 1f, 0f ) );
			PlayObjectTransitionColor.CreateTransition( SmartFish.shared.aniMultiItem, new Color( 1f, 1f, 1f, 1f ), 1f );
		}
		else {
			PlayObjectTransitionColor.CreateTransition( this, new Color( 1f, 1f, 1f, 1f ), 1f );
		}

		gameObject.SetActive( true );

		// Must be set before UpdateTRS below, which scales by it.
		fRatio = FishingFloatAni.shared.tableBiteFish.fSilhouetteRatio;
		WellMadeFishingGut.shared.FixedPlay();

		//실루엣 방향전환 나쁜것을 막기 위해서 임의로 방향전환 방향 지정
		if( Random.Range( 0, 100 ) < 50 ) {
			WellMadeFishingGut.shared.fReelPrevAngle = WellMadeFishingGut.shared.fReelAngle -0.001f;
		}
		else {
			WellMadeFishingGut.shared.fReelPrevAngle = WellMadeFishingGut.shared.fReelAngle +0.001f;
		}

		UpdateTRS();

		// 물림멀티아이템 때 스태미나바를 숨겨준다.
		if( SmartFish.shared.multiItem == enMULTI_ITEM.NONE ) {
			FishingStaminaSpr.shared.Show();
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Runs when FadeHide's transition ends; clearing bFadeHide lets FixedPlay resume UpdateTRS
		// after the next Show.
		gameObject.SetActive( false );
		bFadeHide = false;
	}

	/// <summary>
	/// Seconds since the last splash. Because FixedPlay splashes once this passes 2, the value 2
	/// set by Hide splashes on the first tick, while 0.5 from FadeHide waits about 1.5 seconds.
	/// </summary>
	float fWaterSplashEffectTime = 2f;
	bool bFadeHide;
	public void FadeHide( float fTime )
	{
		fWaterSplashEffectTime = 0.5f;
		PlayObjectTransitionColor.CreateTransition( this,
													new Color( 1f, 1f, 1f, 0f ),
													fTime,
													1000,
													new PlayObjectTransitionEndDelegate( PlayObjectTransitionEndDelegate ) );
		// Stops FixedPlay from repositioning the silhouette while it fades out.
		bFadeHide = true;

		FishingStaminaSpr.shared.FadeHide(fTime);
	}

	//-----------------------------------------------------------------------------------
	public void Hide()
	{
		fWaterSplashEffectTime = 2f;
		gameObject.SetActive( false );
		FishingStaminaSpr.shared.Hide();

		if( SmartFish.shared.aniMultiItem != null ) {
			SmartFish.shared.aniMultiItem.gameObject.SetActive( false );
		}
	}

	//-----------------------------------------------------------------------------------
	void UpdateTRS()
	{
		float fPower = CELL_CASTING_POWER.GetCastingPower( WellMadeFishingGut.shared.vLure ).y;
		// The two steps reduce to 1 - fPower: fPower 0.25 gives p = 0.5, then 0.75, so fSizeRatio
		// = 0.75 * fRatio; fPower 1 gives 0.
		float p = 1f - fPower * 2f;
		p = 0.5f + p * 0.5f;
		float fSizeRatio = p * fRatio;
		
		//물속 정보 갱신 ( SetTRS 함수 호출 되기 전에 실행 될 것 )
		if( SmartFish.shared.stamina == 0f && SmartFish.shared.knockOutCount > 1 ) {
			//vStuckLure가 뒤 바뀌였을 테니, 조정.
			SetTRS( WellMadeFishingGut.shared.vLure, 180f - WellMadeFishingGut.shared.fReelAngle, new Vector2( -fSizeRatio, fSizeRatio ) ); 
		}
		else if( SmartFish.shared.direction == enSMART_FISH_DIRECTION.LEFT ) {
			// A negative x scale mirrors the silhouette to face left at a fixed 10 degree angle;
			// otherwise it is unmirrored.
			SetTRS( WellMadeFishingGut.shared.vLure, 10f, new Vector2( -fSizeRatio, fSizeRatio ) );
		}
		else {
			SetTRS( WellMadeFishingGut.shared.vLure, 10f, new Vector2( fSizeRatio, fSizeRatio ) );
		}

		// 물림멀티아이템 트랜스폼 갱신( StuckFish 가 UpdateTRS후 호출 될 것 ) 
		if( SmartFish.shared.multiItem != enMULTI_ITEM.NONE ) {
			// The multi-item animation follows the lure at the silhouette's scale.
			SmartFish.shared.aniMultiItem.SetPosition( WellMadeFishingGut.shared.vLure );
			SmartFish.shared.aniMultiItem.SetScale( fSizeRatio );
		}
	}

	public void SetKnockOut()
	{
		// KnockOut과 Drift는 Normal State이므로 예외처리해준다. CurrAniIdx 오염시키지말고..
		int motion = (int)( 21 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) );
		// Returning early keeps a repeated call from restarting the motion already playing.
		if( CurrAniIdx == motion ) return;

		SetAnimation( motion );
	}

	//-----------------------------------------------------------------------------------
	public void SetFastSwim()
	{
		// Kind 1 gives 13 here and 14 in SetRampage; while stealing, 33 and 34.
		int motion = (int)( 13 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		if( StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING ) {
			motion = (int)( 33 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		}
		if( CurrAniIdx == motion ) return;

		SetAnimation( motion );
	}

	//-----------------------------------------------------------------------------------
	public void SetRampage()
	{
		int motion = (int)( 14 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		if( StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING ) {
			motion = (int)( 34 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		}

		if( CurrAniIdx == motion ) return;

		SetAnimation( motion );
	}
	//-----------------------------------------------------------------------------------
	public void SetNormal()
	{
		int motion = (int)( 1 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		if( StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING ) {
			// While stealing, normal indices step by one: kind 3 gives 11.
			motion = (int)( 9 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) );
		}

		if( CurrAniIdx == motion ) return;

		SetAnimation( motion );
	}

	//-----------------------------------------------------------------------------------
	public void SetShaking( enSMART_FISH_SHAKE shake )
	{
		int motion = 0;
		if( shake == enSMART_FISH_SHAKE.DOWN ) {
			// DOWN uses 25 onward; any other shake value uses 26.
			motion = (int)( 25 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		}
		else {
			motion = (int)( 26 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
		}

		if( StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING ) {
			if( shake == enSMART_FISH_SHAKE.DOWN ) {
				motion = (int)( 41 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
			}
			else {
				motion = (int)( 42 + ( (int)FishingFloatAni.shared.tableBiteFish.silhouetteKind - 1 ) * 2 );
			}
		}

		if( CurrAniIdx == motion ) return;

		SetAnimation( motion );
	}

	public override void FixedPlay()
	{
		if( bFadeHide == false ) {
			UpdateTRS();
		}

		// When the timer passes 2 it is reset to 0, not reduced by 2, so the overshoot is dropped.
		fWaterSplashEffectTime += Time.deltaTime;
		if( fWaterSplashEffectTime > 2f ) {
			fWaterSplashEffectTime = 0f;
			EffectWaterSplash.shared.WaterSplash( GetPosition() );
		}

		base.FixedPlay();
	}

	protected override void OnDestroy()
	{
		shared = null;
		base.OnDestroy();
	}
}
