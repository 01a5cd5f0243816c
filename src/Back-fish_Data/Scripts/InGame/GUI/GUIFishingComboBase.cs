/*
 * Shows a sliding combo gauge for the fishing screen. Awake builds a background sprite with the
 * gauge, bezel and three animations as its children, parks it at vOut and disables the component.
 * Show slides it to vIn and turns on FixedUpdate, which eases the visible fill toward the target
 * set by SetGauge and clips the gauge sprite to that fraction. SetGauge also triggers milestone
 * font effects, queueing them while the slide-in transition is still running. Once the fill has
 * stayed at the current full value for a second, Hide slides it back out, and the transition's end
 * callback deactivates it and empties the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIFishingComboBase : MonoBehaviour
{
	public static GUIFishingComboBase shared = null;

	protected internal SpritePlay sprBG;
	
	protected internal SpritePlay sprBezel;
	protected internal SpritePlay sprGauge;
	

	protected AnimationPlay aniCombo;
	protected internal AnimationPlay aniMax;
	protected AnimationPlay aniFont;
	/// <summary>
	/// Displayed fill fraction from 0 to 1; it trails fToGauge, the target set by SetGauge.
	/// </summary>
	float fGauge;
	float fToGauge;

	float fComboValue;
	float fFullGaugeTime;
	float fShowTime;
	/// <summary>
	/// Fill fraction that counts as full for the current combo maximum; it stays 1 until SetGauge
	/// first runs.
	/// </summary>
	float fFullGaugeValue = 1;

	bool bHiding;

	Vector2 vIn = new Vector2(885, 290);
	Vector2 vOut = new Vector2(1050, 290);

	/// <summary>
	/// Combo values whose font effect waits until a second after Show.
	/// </summary>
	protected List<float> listCheckEffectValue = new List<float>();

	protected virtual void Awake()
	{
		shared = this; 
            
		sprBG = SpritePlay.CreateSpritePlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD+"UI_INGAME_COMBO_GAGE.ISP", 3);
		sprBG.SetPosition(vOut);

		sprGauge = SpritePlay.CreateSpritePlay(sprBG, BF2FilePath.HUD+"UI_INGAME_COMBO_GAGE.ISP", 2);
		sprGauge.SetPosition(0, 3);

		sprBezel = SpritePlay.CreateSpritePlay(sprBG, BF2FilePath.HUD+"UI_INGAME_COMBO_GAGE.ISP", 4);
		sprBezel.SetPosition(11, 0);

		
		aniMax = AnimationPlay.CreateAnimationPlay(sprBG, BF2FilePath.HUD+"UI_INGAME_COMBO_GAGE.ANI", 1);
		aniMax.bEndAnimation = true;
		aniMax.SetPosition(-2, -97);
		
		aniCombo = AnimationPlay.CreateAnimationPlay(sprBG, BF2FilePath.HUD+"UI_INGAME_COMBO_GAGE.ANI", 3);
		aniCombo.bEndAnimation = true;
		aniCombo.SetPosition(1, 98);

		aniFont = AnimationPlay.CreateAnimationPlay(sprBG, BF2FilePath.EFFECT+"FISH_JUMP_FONT.ANI", 16);
		aniFont.gameObject.SetActive(false);
		aniFont.bEndAnimation = true;
		aniFont.playEndDelegate = PlayEndDelegate;

        
        if(StageManager.shared.bRightHand == false)
        {
            sprBG.bXFlip = true;
        }
        
		// Starts hidden and disabled, so FixedUpdate does not run before Show.
		sprBG.gameObject.SetActive(false);
		this.enabled = false;
	}

	public void PlayEndDelegate(PlayObjectBase obj)
	{
		if(aniFont == obj)
		{
			aniFont.gameObject.SetActive(false);
		}
	}


	void OnDestroy()
	{
		shared = null;
	}

	void FixedUpdate()
	{
		// The exact comparison holds because MoveTowards lands exactly on its target, so the
		// one-second hide timer only runs once the target equals the full value.
		if(fGauge == fFullGaugeValue)
		{
			if(bHiding == false)
			{
				fFullGaugeTime += Time.deltaTime;

				if(fFullGaugeTime >= 1)
				{
					Hide();
				}
			}
		}


		// 0.0055 per fixed step, so going from empty to full takes about 182 steps.
		fGauge = Mathf.MoveTowards(fGauge, fToGauge, 0.0055f);
		
		float fHeight = sprGauge.GetCurrSprHeight();
		// The top (1 - fGauge) of the sprite is clipped away; with a height of 200 and fGauge 0.25
		// the clip starts at 150, leaving the bottom quarter.
		sprGauge.ClipRectPixel(0, sprGauge.GetCurrSprWidth(), fHeight*(1-fGauge), fHeight);

		fShowTime += Time.deltaTime;
		if(fShowTime >= 1)
		{
			foreach(float value in listCheckEffectValue)
			{
				ShowEffect(value);
			}

			listCheckEffectValue.Clear();
		}
	}

	public void SetGauge(float fComboValue_)
	{
		fComboValue = fComboValue_;

		// Each combo point adds 1/21 of the bar, with combo 0 already showing one step: combo 9
		// gives 10/21 ≈ 0.48, and combo 20 or more gives 1.
		fToGauge = 1f/21f * (fComboValue + 1);

		if(fToGauge >= 1)
			fToGauge = 1f;

		if(fToGauge < 0)
			fToGauge = 0;

        int maxComboCount = ProAngler.shared.GetCurrentMaxComboConditionCount();

        // With a maximum of 10, the full value is 11/21, so the bar reads as full about halfway
        // up.
        fFullGaugeValue = 1f / 21f * (maxComboCount + 1);
            
        if (maxComboCount == 10)
        {
            aniFont.SetPosition(0, -60);
            aniMax.SetPosition(-2, -7);
        }
        else if (maxComboCount == 15)
        {
            aniFont.SetPosition(0, 0);
            aniMax.SetPosition(-2, -51);
        }
        else
        {
            aniFont.SetPosition(0, 0);
            aniMax.SetPosition(-2, -97);
        }            
		
        // Combo four below the current maximum, for example 6 when the maximum is 10, starts
        // aniMax.
        if(fComboValue == ProAngler.shared.GetCurrentMaxComboConditionCount() - 4)
		{
			//ES1-4154 : 콤보몬스터 잡은 상태에서 낚시터 입장 UI 연출이상
			aniMax.bEndAnimation = false;
			aniMax.SetMaxLoopCnt(0);
		}

		// 연출하지 않고 값이 변경되면서 나타나는 경우
		if(PlayObjectTransitionManager.shared.IsContain(sprBG) == true && bHiding == false)
		{
			// Flushed by FixedUpdate once fShowTime reaches one second.
			listCheckEffectValue.Add(fComboValue);
		}
		// 처음 나올 때
		else
		{
			ShowEffect(fComboValue);
		}


		

		// The combo animation replays one loop on every call, milestone or not.
		aniCombo.bEndAnimation = false;
		aniCombo.bLoopEndToFirstFrame = true;
		aniCombo.SetMaxLoopCnt(1);
	}

	void ShowEffect(float fComboValue_)
	{
		// Only combo values 5, 10 and 15 have a font effect; PlayEndDelegate deactivates it after
		// its single loop.
		if(fComboValue_ == 5)
		{
			aniFont.SetAnimation(16);
			aniFont.gameObject.SetActive(true);
			aniFont.bEndAnimation = false;
			aniFont.SetMaxLoopCnt(1);
		}
		else if(fComboValue_ == 10)
		{
			aniFont.SetAnimation(17);
			aniFont.gameObject.SetActive(true);
			aniFont.bEndAnimation = false;
			aniFont.SetMaxLoopCnt(1);
		}
		else if(fComboValue_ == 15)
		{
			aniFont.SetAnimation(18);
			aniFont.gameObject.SetActive(true);
			aniFont.bEndAnimation = false;
			aniFont.SetMaxLoopCnt(1);
		}
	}

	public void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public void Show()
	{
		// Restarts the one-second delay before queued effects are shown.
		fShowTime = 0;

		// Reverses a hide that is still sliding out, keeping the current gauge values.
		if(bHiding == true)
		{
			bHiding = false;
			fFullGaugeTime = 0;

			PlayObjectTransitionManager.shared.Remove(sprBG);
			
			PlayObjectTransitionPosition.CreateTransition(sprBG, vIn, 2, -1000, PlayObjectTransitionEndDelegate_Show);
			return;
		}

		if(sprBG.gameObject.activeSelf)
			return;
		

		aniFont.gameObject.SetActive(false);


		sprBG.gameObject.SetActive(true);
		
		
		fFullGaugeTime = 0;
		fGauge = fToGauge = 0;

		// Runs one step now so the clip shows an empty gauge before the first frame.
		FixedUpdate();

		aniMax.SetFrameZero();
		aniMax.bEndAnimation = true;
		
		aniCombo.SetFrameZero();
		aniCombo.bEndAnimation = true;
			
		PlayObjectTransitionPosition.CreateTransition(sprBG, vIn, 2, -1000, PlayObjectTransitionEndDelegate_Show);
		this.enabled = true;
	}

	public void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		sprBG.gameObject.SetActive(false);
		this.enabled = false;
		
		bHiding = false;

		listCheckEffectValue.Clear();
	}

	public void Hide()
	{
		if(sprBG.gameObject.activeSelf == false)
			return;

		if(bHiding == true)
			return;
		
		
		// bHiding blocks repeat calls until PlayObjectTransitionEndDelegate_Hide resets it.
		PlayObjectTransitionPosition.CreateTransition(sprBG, vOut, 2, 1000, PlayObjectTransitionEndDelegate_Hide);

		bHiding = true;
	}
}
