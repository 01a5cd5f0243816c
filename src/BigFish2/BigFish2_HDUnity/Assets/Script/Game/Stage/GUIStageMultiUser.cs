/*
 * Builds and animates one player's card in the multiplayer stage HUD: the nickname, an indicator
 * animation, a progress gauge with a sweeping effect overlay, a row of up to five item icons and,
 * for the local player only, a bonus text. The gauge keeps a displayed position, fGaugePos, and a
 * target, fToGaugePos. SetGauge sets the target, and FixedUpdate walks the displayed position
 * toward it each tick, redraws the clipped sprites through UpdateGauge and counts the gain up in
 * textAddExp. Items fill five slots, and those that don't fit wait in listHideItem until a
 * fade-out frees a slot. SetIndicator also reports the local player's fishing start and end to the
 * cached multiplayer room.
 */
using UnityEngine;

public class GUIStageMultiUser
{
    public PlayObjectPanel panel;
    public AnimationPlay aniIndicator;
    public SETextMesh_Play textNickName;
    public SpritePlay sprGaugeBG;
    public SpritePlay sprGauge;
    public SpritePlay sprGaugeCap;
    public SpritePlay sprGauge_Effect;
    public SpritePlay sprGaugeCap_Effect;
    /// <summary>
    /// Sweep position of the effect overlay as a fraction of the gauge width; it restarts at 1 and
    /// falls toward fGaugePos, while fEffectTime counts the seconds the effect still has to run.
    /// </summary>
    float fEffect_Gauge;
    float fEffectTime;

    public AnimationPlay aniIcon;

    /// <summary>
    /// Parallel per-slot arrays: the sprite, the item it shows and whether it is fading out; a slot
    /// counts as free only while its sprite is inactive, so a fading slot stays taken until its
    /// fade-out callback runs.
    /// </summary>
    public SpritePlay[] sprItems = new SpritePlay[5];
    public enMULTI_ITEM[] items = new enMULTI_ITEM[5];
    public bool[] bItemFadeOut = new bool[5];
    /// <summary>
    /// Queue of items waiting for a free slot, served oldest first by the fade-out callback.
    /// </summary>
    public System.Collections.Generic.List<enMULTI_ITEM> listHideItem = new System.Collections.Generic.List<enMULTI_ITEM>();

    public MultiplayUser multiUser;
	SETextMesh_Play textAddExp;
	SETextMesh_Play textFishExp;
	
	/// <summary>
	/// Fillable span of the gauge sprite in pixels, taken from collision box 100 and shifted by
	/// half the sprite's size; both gauge redraws clip against its left and right edges.
	/// </summary>
	SERect rcMiddle;
    /// <summary>
    /// Both are fractions of rcMiddle's width; the info panel caps the targets it sends at 1.
    /// </summary>
    protected internal float fGaugePos;
    protected internal float fToGaugePos;
	public bool bItsMe;
	
	float fFishWeight; //물고기로 획득한 보너스타임
	/// <summary>
	/// Gain of the current gauge move times 100, counted up by FixedUpdate as the gauge moves.
	/// </summary>
	float fAddExp;
	/// <summary>
	/// Displayed position at the moment SetGauge started the current move, the base for
	/// FixedUpdate's progress ratio.
	/// </summary>
	float fSetGauge_PrevGaugePos;

    public GUIStageMultiUser(PlayObjectPanel panelParent, MultiplayUser multiUser_)
    {
        multiUser = multiUser_;

        panel = PlayObjectPanel.CreatePanel(panelParent, "MultiUser : " + multiUser.serverUserInfo.Nickname);

        aniIndicator = AnimationPlay.CreateAnimationPlay(
            panel, BF2FilePath.MULTI + "MULTI_INDICATE.ANI", 0);
        aniIndicator.SetPosition(20f, 0);

        textNickName = SETextMesh_Play.CreateTextMeshPlay(panel, 403050030);
        textNickName.SetLeftCenterAlignment();
        textNickName.textMesh.SetText(NickName.MakeUserNameForFont(multiUser.serverUserInfo.Nickname));
        textNickName.SetPosition(40f, 0f);

        sprGaugeBG = SpritePlay.CreateSpritePlay(
            panel, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 8);
        sprGaugeBG.SetPosition(100f, 35f);
        sprGaugeBG.SetScale(0.75f, 0.5f);

        sprGauge_Effect = SpritePlay.CreateSpritePlay(
            sprGaugeBG, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 10);
        sprGauge_Effect.SetColor(new Color(1f, 1f, 1f, 0.5f));
        sprGauge_Effect.SetPosition(1f, 2f);
        sprGauge_Effect.gameObject.SetActive(false);

        sprGaugeCap_Effect = SpritePlay.CreateSpritePlay(
            sprGaugeBG, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 10);
        sprGaugeCap_Effect.SetColor(new Color(1f, 1f, 1f, 0.5f));
        sprGaugeCap_Effect.SetPosition(1f, 2f);
        sprGaugeCap_Effect.gameObject.SetActive(false);


        sprGauge = SpritePlay.CreateSpritePlay(
            sprGaugeBG, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 10);
        // rcMiddle must be measured from sprGauge before the SetGauge call at the end of the
        // constructor, because UpdateGauge clips with it.
        rcMiddle = sprGauge.getCollisionBoxWithID(100).GetBoundaryRect();
        rcMiddle.Translate(sprGauge.GetCurrSprWidth()/2f, sprGauge.GetCurrSprHeight()/2f);
        sprGauge.SetPosition(1f, 2f);

        sprGaugeCap = SpritePlay.CreateSpritePlay(
            sprGaugeBG, BF2FilePath.HUD + "UI_INGAME_FISH.ISP", 10);
        sprGaugeCap.SetPosition(1f, 2f);


        aniIcon = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.HUD + "UI_INGAME_FISH.ANI", 1);
        aniIcon.SetPosition(40f, 35f);
        aniIcon.SetScale(0.6f, 0.6f);
        aniIcon.bEndAnimation = true;

        for (int i = 0; i < sprItems.Length; i++)
        {
            sprItems[i] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_MULTI_BUTTON.ISP", 0);
            sprItems[i].SetScalePixel(24f,24f);
            sprItems[i].SetPosition(35f + 30f*i, 65f);
            sprItems[i].gameObject.SetActive(false);
        }

		// Only the card whose nickname matches the local user name gets textFishExp; on every
		// other card it stays null, which SetFishBonus checks.
		bItsMe=multiUser.serverUserInfo.Nickname.Equals(UserProfileInfo.shared.GetUserName());
		if(bItsMe)
		{
	        textFishExp=SETextMesh_Play.CreateTextMeshPlay(panel, 403040270);
			textFishExp.textMesh.SetAppendFormatInTable(0,0);
			textFishExp.SetCenterAlignment();
			textFishExp.SetPosition(96f,57f);
			textFishExp.SetColor(new Color(1f,1f,1f,0f));
			textFishExp.gameObject.SetActive(false);
		}

        textAddExp = SETextMesh_Play.CreateTextMeshPlay(panel, 403050060);
		textAddExp.SetCenterAlignment();
        // Placed relative to sprGauge, so sprGauge must already be positioned.
        textAddExp.SetPosition(sprGauge.GetPosition()+new Vector2(96f, 52f));
		textAddExp.SetColor(new Color(1f,1f,1f,0f));
		textAddExp.gameObject.SetActive(false);

		// Draws the empty gauge at once; this needs every gauge sprite and rcMiddle to exist
		// already.
		SetGauge(0f,true);

        if (multiUser.bOffline)
        {
            SetOffline();
        }
    }
	
	/// <summary>
	/// Switches the indicator animation; for NONE, FISHING and MISSING on the local player's card
	/// (a reference match with the room's User) it also reports the state to the room.
	/// </summary>
	public void SetIndicator(enMULTI_USER_INDICATOR indicator)
	{
        aniIndicator.SetAnimation((int)indicator);
		switch(indicator)
		{
		case enMULTI_USER_INDICATOR.NONE:
			aniIndicator.bEndAnimation = true;
			if(multiUser.serverUserInfo == BFProxyServer.shared.CachedMultiRoom.User)
			{
                ElmeMex.Game.BigFish2.CaughtFishInMulti caught = new ElmeMex.Game.BigFish2.CaughtFishInMulti();
                caught.FishCode = SmartFish.shared.userFishInfo.fishID;
                if (SmartFish.shared.multiItem == enMULTI_ITEM.NONE)
                {
                    // Grade is sent one higher than the stored grade, and weight is capped at the
                    // value GetfExpValueBy100Per(30f) returns.
                    caught.FishGrade = (byte)((SmartFish.shared.userFishInfo.grade) + 1);
                    float weight = SmartFish.shared.userFishInfo.fWeight;
                    if(weight >= StageManager.shared.GetfExpValueBy100Per(30f))
                    {
                        weight = StageManager.shared.GetfExpValueBy100Per(30f);
                    }
                    // Weight and length are sent in hundredths, truncated by the uint cast: 2.345
                    // becomes 234.
                    caught.Weight = (uint)(weight * 100f);
                    caught.Length = (uint)(SmartFish.shared.userFishInfo.fLength * 100f);
                }
                else
                {
                    // When a multi item is active, the catch is sent as grade 1 with zero weight
                    // and length.
                    caught.FishGrade = 1;
                    caught.Weight = 0;
                    caught.Length = 0;
                    
                }
				//어댑터 상위의 BFProxyServer가 문제인데 싱글톤의 멤버 접근은 위험하지만.. 이미 소스가 위험한구조라서.. 일단 급하게 변경함 
                BFProxyServer.shared.CachedMultiRoom.PlayMultiEnd(false, caught, MultiplayData.shared.fishing_bonus, MultiplayData.shared.fishing_controlPoint);

				// Clearing the weight first makes SetFishBonus(0) total zero, so the bonus text
				// fades out.
				SetFishWeight(0);
				SetFishBonus(0);
			}
			break;
		
		case enMULTI_USER_INDICATOR.FISHING:
			aniIndicator.bLoopEndToFirstFrame=false;
			aniIndicator.bEndAnimation=false;
			aniIndicator.SetMaxLoopCnt(0);
			
            //어댑터 상위의 BFProxyServer가 문제인데 싱글톤의 멤버 접근은 위험하지만.. 이미 소스가 위험한구조라서.. 일단 급하게 변경함 
			if(multiUser.serverUserInfo == BFProxyServer.shared.CachedMultiRoom.User)
			{
                BFProxyServer.shared.CachedMultiRoom.PlayMultiStart();
			}
			break;
		
		case enMULTI_USER_INDICATOR.MISSING:
			aniIndicator.bLoopEndToFirstFrame=true;
			aniIndicator.bEndAnimation=false;
			aniIndicator.SetMaxLoopCntByTime(3f);
            //어댑터 상위의 BFProxyServer가 문제인데 싱글톤의 멤버 접근은 위험하지만.. 이미 소스가 위험한구조라서.. 일단 급하게 변경함 
			if(multiUser.serverUserInfo==BFProxyServer.shared.CachedMultiRoom.User)
			{
				// MISSING ends the round with the failure flag set and no catch.
				BFProxyServer.shared.CachedMultiRoom.PlayMultiEnd(true,null,MultiplayData.shared.fishing_bonus,MultiplayData.shared.fishing_controlPoint);
			
				SetFishWeight(0);
				SetFishBonus(0);
			}
			break;
		}
	}
	
	/// <summary>
	/// Fade-out end callback for textFishExp: hides it and resets its number to 0 only after the
	/// fade has finished.
	/// </summary>
	void PlayObjectTransitionEndDelegate_Text(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		playObjectBase.gameObject.SetActive(false);
		(playObjectBase as SETextMesh_Play).textMesh.SetAppendFormatInTable(0, 0);
	}
	
	public void SetFishWeight(float fFishWeight_)
	{
		fFishWeight=fFishWeight_;
	}
	
	/// <summary>
	/// The shown value is the argument plus the stored fFishWeight. The text fades in when it is
	/// hidden and the total is nonzero, and fades out when it is visible and the total is zero; any
	/// pending transition is removed first so the new fade replaces it.
	/// </summary>
	public void SetFishBonus(float fFishBonus)
	{
		fFishBonus += fFishWeight;

        if (textFishExp == null)
            return;

        if(!textFishExp.gameObject.activeSelf)
		{
            if (fFishBonus != 0f)
            {
                PlayObjectTransitionManager.shared.Remove(textFishExp);
                PlayObjectTransitionColor.CreateTransition(textFishExp, new Color(1f, 1f, 1f, 1f), .25f);
                textFishExp.gameObject.SetActive(true);
            }
		}
		else if(fFishBonus==0)
		{
			PlayObjectTransitionManager.shared.Remove(textFishExp);
			PlayObjectTransitionColor.CreateTransition(textFishExp,new Color(1f,1f,1f,0f),.25f,0,PlayObjectTransitionEndDelegate_Text);	
		}
		
		// A zero total leaves the old number in place during the fade-out; the end callback zeroes
		// it.
		if(fFishBonus!=0f)
			textFishExp.textMesh.SetAppendFormatInTable(0, fFishBonus);
	}
	
	/// <summary>
	/// Immediate mode jumps both positions and redraws. Otherwise only the target and the move's
	/// base change, and FixedUpdate animates the rest; for example, from 0.2 to 0.5 gives fAddExp =
	/// 30.
	/// </summary>
	public void SetGauge(float fToGaugePos_, bool bImmediate)
	{
        if (fToGaugePos_ == 0f)
            fToGaugePos_ = 0f;
		if(bImmediate)
		{
			fGaugePos=fToGaugePos=fToGaugePos_;

			UpdateGauge();
		}
		else
		{
            // Compares with the previous target, not the displayed position: the icon animation
            // plays once when the new target is higher.
            if (fToGaugePos < fToGaugePos_)
            {
				aniIcon.bLoopEndToFirstFrame=true;
				aniIcon.bEndAnimation=false;
				aniIcon.SetMaxLoopCnt(1);
			}

            fSetGauge_PrevGaugePos=fGaugePos;
			fToGaugePos=fToGaugePos_;
			
			fAddExp=(fToGaugePos-fGaugePos)*100f;
			if(textAddExp!=null)
			{
				// Restarts the gain text transparent at "0"; FixedUpdate fills in the value and
				// the alpha.
				textAddExp.SetColor(new Color(1f, 1f, 1f, 0f));
				textAddExp.gameObject.SetActive(true);
				textAddExp.textMesh.SetText("0");
			}
		}
	}
	
	/// <summary>
	/// Same clipping as UpdateGauge but at the fEffect_Gauge fraction, applied to the effect
	/// sprites.
	/// </summary>
	void UpdateGauge_Effect()
	{
		float fLeft = rcMiddle.width*fEffect_Gauge;
		float fRight = rcMiddle.width*(1f-fEffect_Gauge);
		sprGauge_Effect.ClipRectPixel(0, rcMiddle.left+fLeft, 0, sprGauge_Effect.GetCurrSprHeight());

		Vector2 vtBGSprPos = sprGauge_Effect.GetPosition();
		vtBGSprPos.x -= fRight;
		sprGaugeCap_Effect.SetPosition(vtBGSprPos);
		sprGaugeCap_Effect.ClipRectPixel(rcMiddle.right, sprGauge_Effect.GetCurrSprWidth(), 0, sprGauge_Effect.GetCurrSprHeight());
	}

	public void ShowEffect(float fTime)
	{
		fEffectTime=fTime;
		fEffect_Gauge=1f;
		UpdateGauge_Effect();

		sprGauge_Effect.gameObject.SetActive(true);
		sprGaugeCap_Effect.gameObject.SetActive(true);
		sprGauge_Effect.UpdateAniMatrix();
		sprGaugeCap_Effect.UpdateAniMatrix();
	}
	
	public void HideEffect()
	{
		fEffectTime=0f;
		sprGauge_Effect.gameObject.SetActive(false);
		sprGaugeCap_Effect.gameObject.SetActive(false);
	}

    /// <summary>
    /// With rcMiddle left 10, width 100 and fGaugePos 0.3, the body is clipped to x 0..40. The cap
    /// moves 70 left and keeps only its part right of rcMiddle.right (110), which now begins at 40,
    /// so the two pieces meet at the fill edge.
    /// </summary>
    void UpdateGauge()
    {
        float fLeft = rcMiddle.width * fGaugePos;
        float fRight = rcMiddle.width * (1f - fGaugePos);
        sprGauge.ClipRectPixel(0, rcMiddle.left + fLeft, 0, sprGauge.GetCurrSprHeight());

        Vector2 vtBGSprPos = sprGauge.GetPosition();
        vtBGSprPos.x -= fRight;
        sprGaugeCap.SetPosition(vtBGSprPos);
        sprGaugeCap.ClipRectPixel(rcMiddle.right, sprGaugeCap.GetCurrSprWidth(), 0, sprGauge.GetCurrSprHeight());
    }

	/// <summary>
	/// Called each tick by GUIStageMultiUserInfo.
	/// </summary>
	public void FixedUpdate()
	{		
        if (sprGauge_Effect.gameObject.activeSelf)
        {
			fEffectTime-=Time.deltaTime;
			// The sweep falls 2 units per second; whenever it reaches the gauge level it restarts
			// at 1, and the effect hides only at such a restart once fEffectTime has run out.
			fEffect_Gauge-=Time.deltaTime*2f;
			
            if (fGaugePos >= fEffect_Gauge)
            {
                if (fEffectTime <= 0)
                {
                    fEffectTime = 0f;
                    HideEffect();            
                }
				fEffect_Gauge=1f;
            }
			
			UpdateGauge_Effect();
        }

        float fPrevGaugePos = fGaugePos;        
		float fRatio=0f;
        if (fGaugePos < fToGaugePos)
        {
            // The gauge moves 0.1 per second, so a move from 0.2 to 0.5 takes 3 seconds; it is
            // clamped so it never overshoots the target.
            fGaugePos += Time.deltaTime / 10f;

			if (fToGaugePos <= fGaugePos)
			{
                fGaugePos = fToGaugePos;
			}
			
			// Progress of the current move from its base: 0 at the start, 1 on arrival, e.g. 0.35
			// on the way from 0.2 to 0.5 gives 0.5.
			fRatio=(fGaugePos-fSetGauge_PrevGaugePos)/(fToGaugePos-fSetGauge_PrevGaugePos);
        }
        else if (fGaugePos > fToGaugePos)
        {
            fGaugePos -= Time.deltaTime / 10f;

			if (fToGaugePos >= fGaugePos)
			{
                fGaugePos = fToGaugePos;
			}
			
			fRatio=(fSetGauge_PrevGaugePos-fGaugePos)/(fSetGauge_PrevGaugePos-fToGaugePos);
        }

		if(fPrevGaugePos!=fGaugePos)
		{
			// The gain text shows that share of fAddExp, fading out and growing from 0.9 to 1.4
			// scale as the ratio reaches 1.
			float fAddExp_=fRatio*fAddExp;
			if(textAddExp!=null)
			{
				textAddExp.textMesh.SetText(fAddExp_.ToString("0.0"));
				textAddExp.SetColor(new Color(1f, 1f, 1f, 1f - fRatio));
				textAddExp.SetScale(0.9f+fRatio*.5f);
			}

			// While the gauge moves, the panel grows 0.5 per second up to 1.15; once it stops, the
			// panel shrinks back to 1 and the gain text is hidden.
			float fScale=panel.GetScale().x;
			fScale+=Time.deltaTime/2f;
			if(fScale>=1.15f)
				fScale=1.15f;
			
			panel.SetScale(fScale,fScale);
            UpdateGauge();
        }
		else
		{
			float fScale=panel.GetScale().x;
			fScale-=Time.deltaTime/2f;
			if(fScale<=1f)
				fScale=1f;
				
			if(textAddExp!=null)
			{
				textAddExp.gameObject.SetActive(false);
			}
				
			panel.SetScale(fScale,fScale);
		}
	}

    /// <summary>
    /// An item already shown is never shown twice; if its slot is fading out, the fade is cancelled
    /// and reversed. An item already queued is ignored, a new item takes the first free slot, and
    /// with all five slots taken it is queued.
    /// </summary>
    public void AddItem(enMULTI_ITEM multiItem)
    {
        for (int i = 0; i < sprItems.Length; i++)
        {
            if (sprItems[i].gameObject.activeSelf)
            {
                if (items[i] == multiItem)
                {
                    if (bItemFadeOut[i])
                    {
                        bItemFadeOut[i] = false;
                        PlayObjectTransitionManager.shared.Remove(sprItems[i]);
                        PlayObjectTransitionColor.CreateTransitionFadeIn(sprItems[i], .5f);
					}

					return;
				}
			}
		}
		
		if(listHideItem.Contains(multiItem))return;
		
		for (int i = 0; i < sprItems.Length; i++)
		{
			if(!sprItems[i].gameObject.activeSelf)
			{
				bItemFadeOut[i]=false;
				sprItems[i].gameObject.SetActive(true);
				sprItems[i].SetMotion((int)multiItem);
				items[i]=multiItem;
				
                PlayObjectTransitionColor.CreateTransitionFadeIn(sprItems[i], .5f);
				sprItems[i].UpdateAniMatrix();

				return;
			}
		}
		
		listHideItem.Add(multiItem);
	}
	
	/// <summary>
	/// Fade-out end callback: frees the slot, then moves the oldest queued item into it through
	/// AddItem.
	/// </summary>
	public void PlayObjectTransitionEndDelegate_ItemFadeOut(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		playObjectBase.gameObject.SetActive(false);
		
		if(listHideItem.Count>0)
		{
			enMULTI_ITEM multiItem = listHideItem[0];
			listHideItem.RemoveAt(0);
			AddItem(multiItem);
		}
	}

    /// <summary>
    /// Starts a fade-out of the first slot showing the item, or, if no slot shows it, drops its
    /// first queued copy.
    /// </summary>
    public void RemoveItem(enMULTI_ITEM multiItem)
    {
        for (int i = 0; i < sprItems.Length; i++)
        {
            if (sprItems[i].gameObject.activeSelf && items[i] == multiItem)
            {
                bItemFadeOut[i] = true;
                PlayObjectTransitionManager.shared.Remove(sprItems[i]);
                PlayObjectTransitionColor.CreateTransitionFadeOut(sprItems[i], .5f, PlayObjectTransitionEndDelegate_ItemFadeOut);

                return;
            }
        }

        for (int i = 0; i < listHideItem.Count; i++)
        {
            if (listHideItem[i] == multiItem)
            {
                listHideItem.RemoveAt(i);
                return;
            }
        }
    }

    public void SetOffline()
    {
        // Leave sets panel to null after destroying it, hence the check.
        if (panel != null)
        {
            panel.SetColor(new Color(0.5f,0.5f,0.5f,1f));
        }
    }
}
