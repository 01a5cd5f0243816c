/*
 * Draws a stamina bar that follows the hooked fish's silhouette. Show scales and colours the bar
 * from the fish's table data and fades it in. SetGauge sets a target fill, and FixedPlay eases the
 * shown fill toward it each tick, redrawing by clipping the gauge sprite and sliding a cap sprite
 * to the fill edge. A second, half-transparent gauge and cap pair draws a looping sweep up to full
 * while the recover effect is on. FadeHide fades the bar out and deactivates it, and position
 * tracking and knockout fades pause while that fade runs.
 */
using UnityEngine;

public class FishingStaminaSpr : SpritePlay
{
	public static FishingStaminaSpr shared = null;

	protected internal SpritePlay sprGauge;
	protected           SpritePlay sprGaugeCap;

	protected SpritePlay sprGauge_RecoverEffect;
	protected SpritePlay sprGaugeCap_RecoverEffect;

	protected AnimationPlay aniTreasureBox;

	float fPlusSize;
	/// <summary>
	/// Shown fill, 0 to 1, eased toward fToGauge.
	/// </summary>
	float fGauge;
	float fToGauge;
	float fRecoverEffect_Gauge;

	bool bRecoverEffect;

	/// <summary>
	/// Fill region of the gauge sprite, in pixels from the sprite's top-left corner.
	/// </summary>
	SERect rcMiddle;

	protected override void Awake()
	{
		shared = this;
		base.Awake();
		
		gameObject.SetActive( false );

		sprGauge_RecoverEffect = SpritePlay.CreateSpritePlay( this, BF2FilePath.HUD + "UI_INGAME_FISH_STAMINA.ISP", 1 );
		sprGauge_RecoverEffect.SetColor( new Color( 1, 1, 1, 0.5f ) );
		sprGauge_RecoverEffect.gameObject.SetActive( false );
		
		sprGaugeCap_RecoverEffect = SpritePlay.CreateSpritePlay( this, BF2FilePath.HUD + "UI_INGAME_FISH_STAMINA.ISP", 1 );
		sprGaugeCap_RecoverEffect.SetColor( new Color( 1, 1, 1, 0.5f ) );
		sprGaugeCap_RecoverEffect.gameObject.SetActive( false );
		
		sprGauge = SpritePlay.CreateSpritePlay( this, BF2FilePath.HUD + "UI_INGAME_FISH_STAMINA.ISP", 1 );
		rcMiddle = sprGauge.getCollisionBoxWithID( 100, false ).GetBoundaryRect();
		// The collision box is centred on the sprite, so shifting by half the frame size gives
		// pixel coordinates usable with ClipRectPixel.
		rcMiddle.Translate( sprGauge.GetCurrSprWidth()/2f, sprGauge.GetCurrSprHeight()/2f );
		// Clipping to an empty rect keeps the bar invisible until the first UpdateGauge.
		sprGauge.ClipRectPixel( 0, 0, 0, 0 );

		sprGaugeCap = SpritePlay.CreateSpritePlay( this, BF2FilePath.HUD + "UI_INGAME_FISH_STAMINA.ISP", 1 );
		sprGaugeCap.ClipRectPixel( 0, 0, 0, 0 );

		aniTreasureBox = AnimationPlay.CreateAnimationPlay( this, BF2FilePath.MINIGAME + "MINI_BONUS.ANI", 5 );
		aniTreasureBox.SetPosition( 0, -20f );
		aniTreasureBox.SetScale( 0.5f );
		aniTreasureBox.gameObject.SetActive( false );
	}

	private void PlayEndDelegate( PlayObjectBase obj )
	{

	}

	public void Show()
	{
		float fElementDefaultStamina = BF2Table.shared.GetElement_FISH(201010010).maxStamina;
		float fElementFullScaleStamina = BF2Table.shared.GetElement_FISH(201010420).maxStamina;

		// Places the fish's max stamina between two reference fish, clamps it to 0..1, then
		// centres it, so the x scale ranges from 0.5 to 1.5. For example, with references 100 and
		// 300 and a fish of 200, the ratio is 0.5, fPlusSize is 0 and the scale is 1.
		fPlusSize = ( SmartFish.table.maxStamina - fElementDefaultStamina ) / ( fElementFullScaleStamina - fElementDefaultStamina );
		if( fPlusSize < 0 ) fPlusSize = 0;
		if( fPlusSize > 1 ) fPlusSize = 1;
		fPlusSize -= 0.5f;

		SetScale( 1f + fPlusSize, 1 ); //HARDCODING

		sprGauge.SetMotion( (int)SmartFish.shared.grade +1); //HARDCODING 
		sprGaugeCap.SetMotion( (int)SmartFish.shared.grade +1); //HARDCODING 

		// The new motion can have a different frame, so the fill region is measured again.
		rcMiddle = sprGauge.getCollisionBoxWithID( 100, false ).GetBoundaryRect();
		rcMiddle.Translate( sprGauge.GetCurrSprWidth()/2f, sprGauge.GetCurrSprHeight()/2f );

		SetColor( new Color( 1f, 1f, 1f, 0f ) );
		PlayObjectTransitionColor.CreateTransition( this, new Color( 1f, 1f, 1f, 1f ), 1f );

		if( SmartFish.shared.treasureBoxType != enTREASURE_BOX_TYPE.NONE ) {
			if( SmartFish.shared.treasureBoxType == 0 ) {
				aniTreasureBox.SetAnimation( 5 );
			}
			else if( SmartFish.shared.treasureBoxType == enTREASURE_BOX_TYPE.GRAY ) {
				aniTreasureBox.SetAnimation( 4 );
			}
			else {
				aniTreasureBox.SetAnimation( 3 );
			}

			// Dividing by the bar's x scale cancels the inherited stretch, so the box keeps the
			// same 0.3 width whatever the bar's length.
			aniTreasureBox.SetScale( 0.3f * (1f /GetScale().x), 0.3f );

			aniTreasureBox.gameObject.SetActive( true );
		}
		else {
			aniTreasureBox.gameObject.SetActive( false );
		}

		gameObject.SetActive( true );
		// A new Show never starts with a leftover recovery sweep.
		HideRecoverEffect();
	}

	bool bFadeHide = false;
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		gameObject.SetActive( false );
		aniTreasureBox.gameObject.SetActive( false );
		bFadeHide = false;
	}

	public void FadeHide( float fTime )
	{
		PlayObjectTransitionColor.CreateTransition( this,
													new Color( 1f, 1f, 1f, 0f ),
													fTime,
													1000,
													new PlayObjectTransitionEndDelegate( PlayObjectTransitionEndDelegate ) );
		bFadeHide = true;
	}

	public void Hide()
	{
		gameObject.SetActive( false );
	}

	public void SetGauge( float fNewGauge, bool bImmediate )
	{
		fToGauge = fNewGauge;

		// Without bImmediate, only the target changes and FixedPlay animates toward it.
		if( bImmediate ) {
			fGauge = fToGauge;
			UpdateGauge();
		}
	}
	float fRecoverEffect_ToGauge = 1f; //Time
	void UpdateGauge_RecoverEffect()
	{
		// With a width of 200, a left edge of 10 and a fill of 0.25, the bar shows pixels 0 to 60,
		// and the cap moves 150 left so its end piece sits at the fill edge.
		float gauge = rcMiddle.width * fRecoverEffect_Gauge;
		float gap = rcMiddle.width * (1f-fRecoverEffect_Gauge);
		sprGauge_RecoverEffect.ClipRectPixel( 0, rcMiddle.left + gauge, 0, sprGauge_RecoverEffect.GetCurrSprHeight() );

		Vector2 vGaugeCapPos = sprGauge_RecoverEffect.GetPosition();
		vGaugeCapPos.x -= gap;
		
		sprGaugeCap_RecoverEffect.SetPosition( vGaugeCapPos );
		sprGaugeCap_RecoverEffect.ClipRectPixel( rcMiddle.right, sprGauge_RecoverEffect.GetCurrSprWidth(), 0, sprGauge_RecoverEffect.GetCurrSprHeight() );
	}
	void UpdateGauge()
	{
		float gauge = rcMiddle.width * fGauge;
		float gap = rcMiddle.width * (1f-fGauge);
		sprGauge.ClipRectPixel( 0, rcMiddle.left + gauge, 0, sprGauge.GetCurrSprHeight() );

		Vector2 vGaugeCapPos = sprGauge.GetPosition();
		vGaugeCapPos.x -= gap;
		
		sprGaugeCap.SetPosition( vGaugeCapPos );
		sprGaugeCap.ClipRectPixel( rcMiddle.right, sprGaugeCap.GetCurrSprWidth(), 0, sprGauge.GetCurrSprHeight() );
	}

	void UpdateTRS()
	{
		SERect rc;
		// The silhouette rect is mapped through the inverse stage matrix so that the bar sits 10
		// pixels above the fish and is centred on it.
		FishingSilhouetteAni.shared.aniNormalSilhouette.GetBoundaryRectThisOnly( out rc );
		Matrix2D shadowMapMat = BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse;
		rc.MultplyMatrix( shadowMapMat ); //물 속 화면 

		SetPosition( new Vector2( rc.center.x, rc.top - 10 ) ); //위치
	}

	public void ShowRecoverEffect()
	{
		if( bRecoverEffect == true ) return;
		bRecoverEffect = true;
		
		// The sweep starts from the current target fill.
		fRecoverEffect_Gauge = fToGauge;
		fRecoverEffect_ToGauge = 1f;
		// Drawn before activation so the first visible frame is already clipped.
		UpdateGauge_RecoverEffect();
		
		sprGauge_RecoverEffect.gameObject.SetActive( true );
		sprGaugeCap_RecoverEffect.gameObject.SetActive( true );

		UpdateAnimationRecursively();
	}

	public void HideRecoverEffect()
	{
		if( bRecoverEffect == false ) return;
		bRecoverEffect = false;

		sprGauge_RecoverEffect.gameObject.SetActive( false );
		sprGaugeCap_RecoverEffect.gameObject.SetActive( false );
	}

	public override void FixedPlay()
	{
		if( bFadeHide == false ) {
			UpdateTRS();
		}
		
		float fPrevGauge = 0;
		// Each tick closes 10% of the remaining gap, so a drop from 1 to 0 shows 0.9, then 0.81,
		// and so on.
		fGauge = Mathf.Lerp( fGauge, fToGauge, 0.1f );
		if( fPrevGauge != fGauge ) {
			UpdateGauge();
		}

		if( bFadeHide == false && SmartFish.shared.knockOutCount > 1 ) {
			if( fToGauge == 0 ) {
				if( fGauge <= 0.01f ) {
					// The exact alpha checks start a fade only from a fully settled state, so a
					// fade is not restarted while one runs.
					if( GetColor().a == 1 ) {
						PlayObjectTransitionColor.CreateTransitionFadeOut( this, 2 );//VALUETABLE
					}
				}
			}
			else {
				if( GetColor().a == 0 ) {
					PlayObjectTransitionColor.CreateTransitionFadeIn( this, 1 );//VALUETABLE
				}
			}
		}

		if( bRecoverEffect == true ) {
			// The sweep rises by deltaTime until it hits 1, snaps back to the current target on
			// the next tick, and rises again. From 0.4 at 0.02 per tick, it takes 30 ticks to
			// reach full.
			if( fRecoverEffect_ToGauge == fRecoverEffect_Gauge )
				fRecoverEffect_Gauge = fToGauge;
			else {
				fRecoverEffect_Gauge += Time.deltaTime;
				if( fRecoverEffect_ToGauge <= fRecoverEffect_Gauge ) {
					fRecoverEffect_Gauge = fRecoverEffect_ToGauge;
				}
			}

			UpdateGauge_RecoverEffect();
		}

		base.FixedPlay();
	}


	protected override void OnDestroy()
	{
		// Clears the static reference so it never points at a destroyed instance.
		shared = null;
		base.OnDestroy();
	}
}
