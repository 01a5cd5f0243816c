/*
 * Shows the player's running point total as a number that counts toward its target over about a
 * second, plus bonus numbers that fly from where they were earned into the total. AddSinglePoint
 * applies the fever multiplier, triggers bonus fish groups and the one-time new-record effect,
 * then hands the new target to SetSinglePoint. Update moves the displayed value from
 * setAtSinglePoint toward toSinglePoint and drives the caption colour and three nested panel
 * scales. FixedUpdate moves the active bonus numbers, and each one calls AddSinglePoint when it
 * arrives. The static shared field exposes the live instance until it is destroyed.
 */
using UnityEngine;

public class GUIStageSinglePoint : MonoBehaviour
{
	public static GUIStageSinglePoint shared = null;
    /// <summary>
    /// Once set, this stays true for the life of the component, so the new-record font and burning
    /// effect fire at most once.
    /// </summary>
    private bool bNewRecord = false;
	/// <summary>
	/// Three nested panels let three scale effects multiply without fighting: the outer one holds
	/// position and the fever/new-record enlargement, the middle one holds the fishing pulse, and
	/// the inner one holds the count-up pop and the show/hide alpha.
	/// </summary>
	private PlayObjectPanel panelDefaultScale;
    private PlayObjectPanel panelScaleEffect;
	private PlayObjectPanel panel;
	private SETextMesh_Play textSinglePoint_Caption;
	private SETextMesh_Play textSinglePoint_Num;
	/// <summary>
	/// Positive points carried over between calls until they reach another whole 100 for the bonus
	/// fish group.
	/// </summary>
	private float fAccPlusPoint = 0.0f;
	
	private int singlePoint = 0;						// 현재까지 표시된 점수
	private int setAtSinglePoint = 0;					// 이번에 점수 표시시 출발 점수
	private int toSinglePoint = 0;						// 최종적으로 표시될 점수
	/// <summary>
	/// Zero means no count-up is running. SetSinglePoint sets it to 0.001 to start one, and Update
	/// raises it by frame time until it reaches 1.
	/// </summary>
	private float fProgressTime = 0.0f;
	
	private float fDeductShowTime = 0.0f;
	private bool bDeduct = false;
	
	private bool bShow = false;
	
	private System.Collections.Generic.List<GUIStageSinglePoint_BigBonus> listBigBonus = new System.Collections.Generic.List<GUIStageSinglePoint_BigBonus>();
	
	private StageRankingData rankingData = null;
	
/// <summary>
/// Fraction left over from immediate additions, carried into the next immediate call so that
/// fractional points add up instead of being dropped.
/// </summary>
private float fRemainingAddSinglePoint = 0.0f;
/// <summary>
/// Handle returned by the sound manager for the counting sound, or -1 when none is playing.
/// </summary>
int soundProgressIndex = -1;
int iScaleEffectDirection = 1;

    #region MONO
	
	void Awake()
	{
		shared = this;
		fAccPlusPoint = 0;
		
		panelDefaultScale = PlayObjectPanel.CreatePanel(GUIStageCustum.shared, "GUIStageSinglePoint");
		panelDefaultScale.SetPosition(100, 110);

        panelScaleEffect = PlayObjectPanel.CreatePanel(panelDefaultScale, "GUIStageSinglePoint");
		
		panel = PlayObjectPanel.CreatePanel(panelScaleEffect, "GUIStageSinglePoint");
		// Alpha starts at 0, so the display stays invisible until Show fades it in.
		panel.SetColor(new Color(1.0f, 1.0f, 1.0f, 0));
		
		textSinglePoint_Caption = SETextMesh_Play.CreateTextMeshPlay(panel, 402040540);
		textSinglePoint_Caption.SetLeftCenterAlignment();
		textSinglePoint_Caption.SetPosition(-50, 0);


		textSinglePoint_Num = SETextMesh_Play.CreateTextMeshPlay(textSinglePoint_Caption, 402050040);
		textSinglePoint_Num.SetLeftCenterAlignment();
		// The number is a child of the caption, placed 10 units past the caption's width so it
		// sits just to its right.
		textSinglePoint_Num.SetPosition(textSinglePoint_Caption.GetSize().x + 10, 0);
		
		// 큰 보너스
		for (int i=0; i<3; i++)
		{
			// Pre-builds three flying bonus texts. CreateBigBonusEffect grows the pool if all of
			// them are in flight.
			listBigBonus.Add(new GUIStageSinglePoint_BigBonus(panel));
		}
		
		SetSinglePoint(UserStagePlayingData.shared.GetPlayingData().singlePoint, true);


		rankingData = UserStageRankingInfo.shared.GetStageRankingDataFromCache(StageManager.shared.tableStage.UIID);

		if (rankingData != null && rankingData.myInfo != null)
		{
			// A stored score of 0 counts as having no record, so any run starts in new-record
			// mode. Otherwise the saved points must already exceed the stored score.
			if (rankingData.myInfo.m_score == 0 || (long)rankingData.myInfo.m_score < UserStagePlayingData.shared.GetPlayingData().singlePoint)
			{
				bNewRecord = true;
			}
		}
	}

    public void SaveToPlayingData()
    {
        // Saves the target rather than the displayed value, so a count-up still running is saved
        // at its final amount.
        UserStagePlayingData.shared.GetPlayingData().singlePoint = toSinglePoint;
    }

	public void CreateBigBonusEffect (float fAddSinglePoint, Vector2 vWorldPos)
	{
		GUIStageSinglePoint_BigBonus bigBonus = null;
		
		// Reuses the first inactive bonus text. Active ones are still flying toward the total.
		foreach (GUIStageSinglePoint_BigBonus each in listBigBonus)
		{
			if (each.textBigBonus.gameObject.activeSelf)
			{
				
			}
			else
			{
				bigBonus = each;
				break;
			}
			
		}
		
		if (bigBonus == null)
		{
			bigBonus = new GUIStageSinglePoint_BigBonus(panel);
			listBigBonus.Add(bigBonus);
		}
		
		float fValShow = fAddSinglePoint;
		// Only the shown label includes the fever multiplier. fSinglePoint keeps the raw value,
		// and AddSinglePoint applies the multiplier again if fever is active when the bonus
		// arrives.
		if (ProAngler.shared.IsFeverTime())
		{
			// 피버타임 보너스
			fValShow *= 1.5f;
		}
		
		if (fAddSinglePoint < 0.0f)
		{
			bigBonus.textBigBonus.textMesh.SetText (((int)fValShow).ToString("n0"));
			bigBonus.textBigBonus.SetColor(Color.red);
		}
		else
		{
			bigBonus.textBigBonus.textMesh.SetText ("+" + ((int)fValShow).ToString("n0"));
			bigBonus.textBigBonus.SetColor(Color.white);
		}

		bigBonus.textBigBonus.gameObject.SetActive(true);
		// FixedUpdate uses this starting distance to shrink the text from scale 3 down to 1 as it
		// closes in.
		bigBonus.fStartDistance = Vector2.Distance(vWorldPos, textSinglePoint_Num.GetWorldPosition());

		bigBonus.textBigBonus.SetWorldPosition(vWorldPos);
		// Starting at scale 0 puts the text in FixedUpdate's pop-in phase before it starts flying.
		bigBonus.textBigBonus.SetScale(0.0f);
		bigBonus.textBigBonus.UpdateAnimationRecursively();
		bigBonus.fSinglePoint = fAddSinglePoint;
		
		
			
	}
	
/// <summary>
/// 싱글포인트를 더해줌
/// </summary>
/// <param name='fAddSinglePoint'>
/// F add single point.
/// </param>
/// <param name='bImmediate'>
/// true는 즉시 반영
/// </param>
	public void AddSinglePoint (float fAddSinglePoint, bool bImmediate)
	{
		// 보너스 어군 관련
		// 100씩만 보너스 주도록 함.
		if (fAddSinglePoint > 0)
		{
			// Example: 80 carried over plus 150 gives 230, so iAdd is 2 and 30 is kept for the
			// next call.
			fAccPlusPoint += fAddSinglePoint;
			int iAdd = (int)(fAccPlusPoint / 100);
			fAccPlusPoint -= iAdd * 100;
			if (iAdd > 0)
			{
				if (StageSytatiaSteal.shared != null && StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING)
				{
					// 도둑잡기는 보너스 어군두배
					iAdd *= 2;
				}
				EffectBonusFishGroup.shared.ShowFishGroup(iAdd, enBONUS_FISH_GROUP_TYPE.RANDOM);
			}
		}

		if (ProAngler.shared.IsFeverTime())
		{
			// 피버타임 보너스
			fAddSinglePoint *= 1.5f;
		}
		
		// A negative amount turns the caption red for up to 2 seconds in Update. Any call restarts
		// that timer.
		bDeduct = fAddSinglePoint < 0.0f ? true : false;
		fDeductShowTime = 0.0f;

        if (bImmediate)
        {
            // Example: a carry of 0.4 plus 2.7 gives 3.1, so 3 points are added and 0.1 is kept.
            // The int cast truncates toward zero, so negative totals leave a negative carry.
            float fTtl = fRemainingAddSinglePoint + fAddSinglePoint;

            fRemainingAddSinglePoint = fTtl - (int)fTtl;

            SetSinglePoint(toSinglePoint + (int)fTtl, bImmediate);
        }
        else
        {
		    // Non-immediate additions drop their fraction and do not touch the carry.
		    SetSinglePoint(toSinglePoint + (int)fAddSinglePoint, bImmediate);
        }

        if (!bNewRecord)
        {
            rankingData = UserStageRankingInfo.shared.GetStageRankingDataFromCache(StageManager.shared.tableStage.UIID);

            if (rankingData != null && rankingData.myInfo != null)
            {
                // The check uses the currently displayed value, which may still be counting toward
                // the target.
                if ((long)rankingData.myInfo.m_score < singlePoint)
                {
                    bNewRecord = true;

                    GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.NEW_RECORD, true);
                    EffectSpecial.shared.ShowBurning();
                }
            }
        }
	}
/// <summary>
/// 싱글포인트를 표시할 점수로 설정
/// </summary>
/// <param name='toSinglePoint_'>
/// 표시할 점수
/// </param>
/// <param name='bImmediate'>
/// 표시효과 없이 바로 표시
/// </param>
	public void SetSinglePoint (int toSinglePoint_, bool bImmediate)
	{
		// The target is clamped at zero, so deductions never push the total negative.
		if (toSinglePoint_ < 0)
		{
			toSinglePoint_ = 0;
		}
		
		int iDelta = toSinglePoint_ - toSinglePoint;
		
		toSinglePoint = toSinglePoint_;
		
		if (bImmediate)
		{
			// While a count-up is running, both its start and its current value shift by the same
			// delta. The jump is then applied at once, and the animation keeps its remaining
			// distance and timing.
			if (fProgressTime != 0.0f)
			{
				singlePoint += iDelta;
				setAtSinglePoint += iDelta;
				textSinglePoint_Num.textMesh.SetText (singlePoint.ToString("n0"));
			}
			else
			{
				singlePoint = setAtSinglePoint = toSinglePoint;
				textSinglePoint_Num.textMesh.SetText (singlePoint.ToString("n0"));
			}
			
		}
		else if (!bImmediate)
		{
            // A new animated target restarts the count from whatever value is currently displayed,
            // so any earlier counting sound is stopped first.
            if (soundProgressIndex != -1)
            {
                SESoundManager.shared.Stop(soundProgressIndex);
            }

			if (toSinglePoint != singlePoint)
			{
				// A nonzero value marks the animation as running for Update.
				fProgressTime = 0.001f;
				
				setAtSinglePoint = singlePoint;
				soundProgressIndex = SESoundManager.shared.PlayClip(enSoundType.OBJECT, 9);
			}
		}
		
	}

	void FixedUpdate ()
	{
		foreach (var each in listBigBonus)
		{
			if (!each.textBigBonus.gameObject.activeSelf)
			{
				continue;
			}

			// Phase one is a pop-in that grows the scale by 6 per second until it reaches 1, which
			// takes about a sixth of a second. Inside FixedUpdate, Unity's Time.deltaTime returns
			// the fixed step.
			float fCurrScale = each.textBigBonus.GetScale().x;
			
			if (fCurrScale < 1.0f)
			{
				fCurrScale += Time.deltaTime * 6.0f;
				
				if (fCurrScale >= 3.0f)
				{
					fCurrScale = 3.0f;
				}
			}
			else
			{
				Vector2 vDist = textSinglePoint_Num.GetWorldPosition() - each.textBigBonus.GetWorldPosition();

				float fRemainDist = vDist.magnitude;
				
				// The scale runs from 3 at the start point to 1 on arrival. Halfway there it is 2.
				fCurrScale = 1 + 2 * (fRemainDist / each.fStartDistance);
				
				// The speed multiplier is distance/100, with a floor of 1. At 400 units away the
				// text moves 1200 units per second, and within 100 units it moves a steady 300.
				float fMoveSpeed = fRemainDist / 100.0f;
				if (fMoveSpeed <= 1)
				{
					fMoveSpeed = 1;
				}
				
				each.textBigBonus.SetWorldPosition(each.textBigBonus.GetWorldPosition() + vDist.normalized * Time.deltaTime * 300.0f * fMoveSpeed);
				float fAlpha = 1.0f;
				
				if (fRemainDist < 100.0f)
				{
					fAlpha = fRemainDist / 100.0f;
				}
				
				var color = each.textBigBonus.GetColor();
				color.a = fAlpha;
				
				each.textBigBonus.SetColor(color);
				
				// On arrival the text goes back to the pool and its raw value is applied as an
				// animated addition.
				if (fRemainDist < 5.0f)
				{
					each.textBigBonus.gameObject.SetActive(false);
					AddSinglePoint(each.fSinglePoint, false);
				}

			}
			
			each.textBigBonus.SetScale(fCurrScale);
		}
	}
	
	void Update ()
	{
		// fever position
		{
            if (bShow)
            {
			    // During a count-down the red flag and its timer are held reset, so the caption
			    // stays red until the count finishes and then for 2 more seconds.
			    if (toSinglePoint < setAtSinglePoint && singlePoint > toSinglePoint)
			    {
				    bDeduct = true;
				    fDeductShowTime = 0.0f;
			    }
                
                if (bDeduct)
			    {
				    fDeductShowTime += Time.deltaTime;
				    textSinglePoint_Caption.SetColor(Color.Lerp(textSinglePoint_Caption.GetColor(), Color.red, Time.deltaTime));
				    if (fDeductShowTime > 2.0f)
				    {
					    fDeductShowTime = 0.0f;
					    bDeduct = false;
				    }
			    }
			    else if (ProAngler.shared.IsFeverTime())
			    {
				    textSinglePoint_Caption.SetColor(Color.Lerp(textSinglePoint_Caption.GetColor(), Color.yellow, Time.deltaTime * 4.0f));
			    }
			    else
			    {
				    textSinglePoint_Caption.SetColor(Color.Lerp(textSinglePoint_Caption.GetColor(), Color.white, Time.deltaTime * 4.0f));
			    }

                // DEFAULT SCALE CONTROL
                {
                    float fScale = panelDefaultScale.GetScale().x;

                    if (ProAngler.shared.IsFeverTime() || bNewRecord)
                    {
                        // Grows at 0.5 per second to at most 1.1 during fever or after a new
                        // record, and otherwise shrinks back to 1.0.
                        fScale += Time.deltaTime / 2.0f;
                        if (fScale >= 1.1f)
                        {
                            fScale = 1.1f;
                        }
                    }
                    else
                    {
                        fScale -= Time.deltaTime / 2.0f;
                        if (fScale <= 1.0f)
                        {
                            fScale = 1.0f;
                        }
                    }

                    panelDefaultScale.SetScale(fScale);
                }

                if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING && 
                    SmartFish.shared.state == enSMART_FISH_ACTION_STATE.SWIM)
                {
                    SmartFishActionSwim actSwim = SmartFish.shared.actions[(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim;

                    // Unless the swimming fish is shaking with an unstable time below 0.1, the
                    // direction is forced downward. The pulse then settles at 1.0 instead of
                    // oscillating between 1.0 and 1.1 at one third per second.
                    if (!(actSwim.fShakingMovingRemainTime > 0 && actSwim.fUnstableTime < 0.1f))
                    {
                        iScaleEffectDirection = -1;
                    }

                    float fScale = panelScaleEffect.GetScale().x;

                    fScale += Time.deltaTime / 3.0f * iScaleEffectDirection;

                    if (iScaleEffectDirection == 1)
                    {
                        if (fScale > 1.1f)
                        {
                            iScaleEffectDirection = -1;
                            fScale = 1.1f;
                        }

                        panelScaleEffect.SetScale(fScale);
                    }
                    else
                    {
                        if (fScale < 1.0f)
                        {
                            iScaleEffectDirection = 1;
                            fScale = 1.0f;
                        }

                        panelScaleEffect.SetScale(fScale);
                    }
                }
            }

        }
	
		// display point
		{
			float fScale = panel.GetScale().x;
			
			// When the target is reached, the inner panel eases back to scale 1 and the method
			// returns early, so progress stops advancing. While counting, the panel grows toward
			// 1.2.
			if (toSinglePoint >= setAtSinglePoint)
			{
				if (singlePoint >= toSinglePoint)
				{
					fScale -= Time.deltaTime;
					if (fScale <= 1.0f) 
					{
						fScale = 1.0f;
					}
					
					panel.SetScale(fScale);
					return;
				}
			}
			else
			{
				if (singlePoint <= toSinglePoint)
				{
					fScale -= Time.deltaTime;
					if (fScale <= 1.0f) 
					{
						fScale = 1.0f;
					}
					
					panel.SetScale(fScale);
					return;
				}
			}
			
			fScale += Time.deltaTime;
			
			if (fScale >= 1.2f)
			{
				fScale = 1.2f;
			}
			
			panel.SetScale(fScale);
		}
		
		fProgressTime += Time.deltaTime;
		if (fProgressTime >= 1.0f)
		{
			fProgressTime = 1.0f;
		}
	
		// Linear interpolation: starting at 100 with a target of 300 and a progress of 0.25 gives
		// 150.
		singlePoint = setAtSinglePoint + (int)((toSinglePoint - setAtSinglePoint) * fProgressTime);
		
		textSinglePoint_Num.textMesh.SetText(singlePoint.ToString("n0"));
		
		// When the count reaches its target, the value snaps to it exactly, the counter resets to
		// idle and the counting sound stops.
		if (toSinglePoint >= setAtSinglePoint)
		{
			if (singlePoint >= toSinglePoint)
			{
				fProgressTime = 0.0f;
				singlePoint = toSinglePoint;
				SESoundManager.shared.Stop(soundProgressIndex);
				soundProgressIndex = -1;
			}
		}
		else
		{
			if (singlePoint <= toSinglePoint)
			{
				fProgressTime = 0.0f;
				singlePoint = toSinglePoint;
				SESoundManager.shared.Stop(soundProgressIndex);
				soundProgressIndex = -1;
			}
		}
	}
	
	public void Show ()
	{
		// Repeated calls are ignored, so a second fade is not stacked on the first.
		if (bShow)
		{
			return;
		}
		
		bShow = true;
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, null);
	}

	public void Hide ()
	{
		if (!bShow)
		{
			return;
		}
		
		bShow = false;
		// Hiding cuts off any counting sound, but the count itself keeps running in Update.
		SESoundManager.shared.Stop(soundProgressIndex);
		soundProgressIndex = -1;

		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, null);
	}
	
	void OnDestroy ()
	{
		SESoundManager.shared.Stop(soundProgressIndex);
		
		shared = null;
	}

    #endregion
}
