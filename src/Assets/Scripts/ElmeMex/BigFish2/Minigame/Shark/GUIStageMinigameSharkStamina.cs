/*
 * Runs the stamina gauge HUD: a background sprite, a fill sprite clipped to the current fraction,
 * a cap sprite that follows the fill's end, and an icon. SetGauge sets a target fraction (1 at
 * Awake). FixedUpdate moves fGauge toward it by half a unit per second, can play a progress sound
 * while it rises, and redraws through UpdateGauge only when the value changed. With the scale
 * effect, the panel grows to 1.15 first, the gauge stays frozen until that ends, and reaching the
 * target shrinks it back. SetBlink chains fades on fill and cap blinkMax times, or without end
 * when blinkMax is 0.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIStageMinigameSharkStamina : MonoBehaviour
{
	public static GUIStageMinigameSharkStamina shared = null;
	
	protected PlayObjectPanel panel = null;
	
	protected internal SpritePlay	sprGauge = null;
	protected internal SpritePlay	sprGaugeCap = null;
	protected 		   AnimationPlay aniIcon = null;
	
	/// <summary>
	/// fGauge is the drawn fraction and fToGauge the target that FixedUpdate moves toward.
	/// </summary>
	float	fGauge = 0f;
	float	fToGauge = 0f;
	
	// BLINK
	int			blinkCount = 0;
	/// <summary>
	/// A blinkMax of 0 means blink until SetBlinkStop.
	/// </summary>
	int			blinkMax = 0;
	float		fBlinkTime = 0f;
	
	SmoothSpeed	smoothSpeed = new SmoothSpeed();
	SERect	rcMiddle;
	
	// ScaleEffect 
	protected internal	bool	bScaleEffectOn = false;
	bool	bScaleEffectUP = false;
	bool	bScaleEffectDOWN = false;
	/// <summary>
	/// Index returned by PlayClip so the progress sound can be stopped; -1 when none is tracked.
	/// </summary>
	int		soundProgressIndex = -1;
	
	bool	bProgressSound = false;
	/// <summary>
	/// Seconds since the last SetGauge; the progress sound waits until this passes 0.1.
	/// </summary>
	float	fGaugeUpTime = 0f;
	
	#region MonoBehaviour Methods
	// Use this for initialization
	void Awake ()
	{
		shared = this;
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared, "GUIStageMinigameSharkStamina");
		panel.gameObject.SetActive(false);
		panel.SetPosition(480f, 60f);
		
		// GAUGE
		SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD+"UI_INGAME_FISH.ISP", 8);
		sprGauge = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD+"UI_INGAME_FISH.ISP", 11);
		// Fill bounds come from collision box 100, shifted by half the sprite's width and height
		// before being used as clip bounds.
		rcMiddle = sprGauge.getCollisionBoxWithID(100, false).GetBoundaryRect();
		rcMiddle.Translate(sprGauge.GetCurrSprWidth()/2f, sprGauge.GetCurrSprHeight()/2f);
		sprGauge.SetPosition(1f, 2f);
		
		// CAP
		sprGaugeCap = SpritePlay.CreateSpritePlay(panel, BF2FilePath.HUD+"UI_INGAME_FISH.ISP", 11);
		sprGaugeCap.SetPosition(1f, 1f);
		
		// ICON
		aniIcon = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.HUD+"UI_INGAME_FISH.ANI", 0);
		aniIcon.SetPosition(-70f, -8f);
		aniIcon.bEndAnimation = true;
		
		
		// Starts full and is drawn at once.
		SetGauge(1f, true, false, false);
	}
	
	#endregion
	
	#region GAUGE CHANGE
	// SetGauge
	public void SetGauge( float fNewGauge, bool bImmediate, bool bScaleEffect, bool bProgressSound_)
	{
		fToGauge = fNewGauge;
		fGaugeUpTime = 0f;
		
		this.bProgressSound = bProgressSound_;
		
		if( bImmediate)
		{
			fGauge = fToGauge;
			UpdateGauge();
		}
		
		if( bScaleEffect)
		{
			// 나타났다가 없어지는
			bScaleEffectOn = true;
			bScaleEffectUP = true;
			bScaleEffectDOWN = false;
			// Grows over 0.2. The shrink back to 1 starts in FixedUpdate once the gauge reaches
			// the target.
			PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1.15f, 1.15f), 0.2f, 0, PlayObjectTransitionEndDelegate_ScaleEffectUP);
		}
	}
	
	// 올라가는 TRANSITION 이 끝나고
	public void PlayObjectTransitionEndDelegate_ScaleEffectUP(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bScaleEffectUP = false;
	}
	// 내려가는 TRANSITION 이 끝나고
	public void PlayObjectTransitionEndDelegate_ScaleEffectDOWN(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bScaleEffectOn = false;
		bScaleEffectDOWN = false;
	}
	
	void UpdateGauge()
	{
		// For example, with rcMiddle 200 wide and fGauge 0.25, the fill is clipped at left + 50
		// and the cap moves 150 to the left of the fill's position.
		float 	fWidth = rcMiddle.width*fGauge;
		float 	fWidthRev = rcMiddle.width*(1f-fGauge);

		sprGauge.ClipRectPixel( 0f, rcMiddle.left+fWidth, 0f, sprGauge.GetCurrSprHeight());
		
		Vector2		vPos = sprGauge.GetPosition();
		vPos.x -= fWidthRev;
		sprGaugeCap.SetPosition(vPos);
		sprGaugeCap.ClipRectPixel(rcMiddle.right, sprGaugeCap.GetCurrSprWidth(), 0f, sprGauge.GetCurrSprHeight());
	}
	#endregion
	
	public void Show()
	{
		panel.gameObject.SetActive(true);
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, null);
	}
	public void Hide()
	{
		// Only fades the panel; it stays active.
		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, null);
	}
	
	protected virtual void FixedUpdate()
	{
        if(bScaleEffectOn)
		{
			if(bScaleEffectDOWN)
			{
				return;
			}
			if(bScaleEffectUP)
			{
				return;
			}
		}
		
		// Snapshot used to skip redrawing when nothing moved.
		float	tempGauge = fGauge;

		fGaugeUpTime += Time.deltaTime;
		if( fGauge < fToGauge)
		{
			// Starts the sound only if it isn't already playing, so one clip covers the rise.
			if( fGaugeUpTime > 0.1f && bProgressSound &&  !SESoundManager.shared.isPlaying( SESoundTable.shared.GetSoundInfo( enSoundType.OBJECT, 9)))
			{
				soundProgressIndex = SESoundManager.shared.PlayClip( enSoundType.OBJECT, 9);
			}
			// At 0.5 per second, a rise from 0.2 to 1 takes 1.6 seconds; the clamp stops it from
			// overshooting.
			fGauge += Time.deltaTime/2f;
			if( fToGauge <= fGauge)
			{
				fGauge = fToGauge;
			}
		}
		else if( fGauge > fToGauge)
		{
			fGauge -= Time.deltaTime/2f;
			if( fToGauge >= fGauge)
			{
				fGauge = fToGauge;
			}
		}
		
		// Snaps small gaps within 0.005 so the target is reached exactly.
		if( Mathf.Abs( fGauge-fToGauge) < 0.005f)
		{
			fGauge = fToGauge;
			
			// 완료되었다.
			if( bScaleEffectOn)
			{
				// 올라오는 TRANSITION 이 끝난뒤 시작하면 됨
				// 사운드 제거
				SESoundManager.shared.Stop(soundProgressIndex);
				soundProgressIndex = -1;
				
				bScaleEffectDOWN = true;
				PlayObjectTransitionScale.CreateTransition(panel, new Vector2(1f, 1f), 0.2f, 0, PlayObjectTransitionEndDelegate_ScaleEffectDOWN);
			}
		}
	
		// 달라졌다면
		if( tempGauge != fGauge)
		{
			UpdateGauge();
		}
	}
	
	void OnDestroy()
	{
		shared = null;
	}
	
	// BlinkStopCall
	public void SetBlinkStop()
	{
		blinkCount = 0;
		blinkMax = 1;
	}
	public void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Only the fill's fade carries the callback, so the chain advances once per cycle even
		// though the cap fades too.
		PlayObjectTransitionColor.CreateTransitionFadeIn(sprGauge, fBlinkTime, new PlayObjectTransitionEndDelegate(PlayObjectTransitionEndDelegate_Show));
		PlayObjectTransitionColor.CreateTransitionFadeIn(sprGaugeCap, fBlinkTime, null);
	}
	
	public void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		if( blinkMax != 0)
		{
			// For example, blinkMax 3 stops after the third fade-in; blinkMax 0 skips this check
			// and loops.
			blinkCount++;
			if( blinkCount >= blinkMax)
			{
				return;
			}
		}
		
		PlayObjectTransitionColor.CreateTransitionFadeOut(sprGauge, fBlinkTime, new PlayObjectTransitionEndDelegate(PlayObjectTransitionEndDelegate_Hide));
		PlayObjectTransitionColor.CreateTransitionFadeOut(sprGaugeCap, fBlinkTime, null);
	}
	
	public void SetBlink( int blinkMax_, float fBlinkTime_)
	{
		// Resets the count and starts a new chain with a fade-out.
		blinkCount = 0;
		blinkMax = blinkMax_;
		fBlinkTime = fBlinkTime_;
		
		PlayObjectTransitionColor.CreateTransitionFadeOut(sprGauge, fBlinkTime, new PlayObjectTransitionEndDelegate(PlayObjectTransitionEndDelegate_Hide));
		PlayObjectTransitionColor.CreateTransitionFadeOut(sprGaugeCap, fBlinkTime, null);
	}
}
