/*
 * Keeps a pool of bonus fish-group animations on map layer B1, starting with three hidden ones and
 * creating more when none is free. ShowFishGroup(count, type) picks random castable cells beyond
 * the implicit rampage distance and activates pooled animations there with staggered delays.
 * FixedUpdate, while the angler is fishing, tests each visible fish against the current fish
 * silhouette. A hit grants a reward once, marks the fish through custumData and switches it to a
 * one-loop ending animation, after which PlayEndDelegate hides the object and returns it to the
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EffectBonusFishGroup : MonoBehaviour {
	/// <summary>
	/// Singleton set in Awake and cleared in OnDestroy.
	/// </summary>
	public static EffectBonusFishGroup shared = null;
	
	/// <summary>
	/// Every fish-group animation this effect created; an entry is free when it is neither active
	/// nor reserved for delayed activation.
	/// </summary>
	List<AnimationPlay> listFishGroup = new List<AnimationPlay>();
	
	void Awake () {
		
		shared = this;
		
		for (int i = 0; i < 3; i++)
		{
			CreateFishGroupAnimationPlay(enBONUS_FISH_GROUP_TYPE.GREEN);	// 그린 생선 초기화. 
		}
	}
	//--------------------------------------------------------------------
	AnimationPlay CreateFishGroupAnimationPlay(enBONUS_FISH_GROUP_TYPE type)
	{
		AnimationPlay animationPlay = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_GROUP.ANI", (int)type);
		
		BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B1, animationPlay);
		animationPlay.gameObject.SetActive(false);
		
		// Each pooled object shares PlayEndDelegate, which is what returns a finished fish to the
		// free state.
		animationPlay.playEndDelegate = new PlayEndDelegate(PlayEndDelegate);
		
		listFishGroup.Add(animationPlay);
		
		return animationPlay;
	}
	//--------------------------------------------------------------------
	void PlayEndDelegate (PlayObjectBase obj)
	{
		// Hides the object only when the whole animation is ending, not after each loop, so a fish
		// with loops left stays visible.
		if ((obj as AnimationPlay).IsWillAnimationEnd())
		{
			obj.gameObject.SetActive(false);
		}
	}
	//--------------------------------------------------------------------
	public void HideAllFishGroup()
	{
		foreach (AnimationPlay anim in listFishGroup)
		{
			if (anim.gameObject.activeSelf == true)
			{
				// Limiting an active fish to one loop lets it finish its current play and then be
				// hidden by PlayEndDelegate instead of vanishing at once.
				anim.SetMaxLoopCnt(1);
				
			}
			if (anim.bActiveReserved == true)
			{
				anim.CancelActivateWithDelay();
			}
		}
	}
	public void ShowFishGroup(int count, enBONUS_FISH_GROUP_TYPE type)
	{
		if (ProAngler.shared.state != enANGLER_ACTION_STATE.FISHING)
		{
			return;
		}
		
		BF2Stage_Cell stageCell = (BF2Stage.shared.GetMap(0).GetGameData() as BF2Stage_GameData).GetCell();
		
		int nowActivateCount = 0;
		
		foreach (AnimationPlay fish in listFishGroup)
		{
			if (fish.gameObject.activeSelf == true || fish.bActiveReserved == true)
			{
				++nowActivateCount;
			}
		}
		
		// Caps new fish so active plus reserved ones never exceed castingEnableCount; with
		// castingEnableCount 5 and 2 already in use, a request for 4 becomes 3.
		if (count > stageCell.castingEnableCount - nowActivateCount)
		{
			count = stageCell.castingEnableCount - nowActivateCount;
		}
		
		int randomDelay = 0;
		
		// Keeps drawing random cells until enough fish are placed; a cell is used only if casting
		// is enabled there, it lies farther than implicitRampageArea, and no active or reserved
		// fish already sits at its center.
		while (count > 0)
		{
			int ranIdx = UnityEngine.Random.Range(0, stageCell.cellInfo.Length);
			
			if (stageCell.cellInfo[ranIdx].bCastingEnable == false)
			{
				continue;
			}
			
			float cellPosDist = CELL_SIZE.GetFeetLengthFromLB(stageCell.cellInfo[ranIdx].CellCenterPosition());
			
			if (cellPosDist > FishDifficultInfo.shared.implicitRampageArea)
			{
				if (isShowFishGroupArea(stageCell.cellInfo[ranIdx].CellCenterPosition()) == false)
				{
					ShowFishGroup(stageCell.cellInfo[ranIdx].CellCenterPosition(), randomDelay * 1f, type);
					// Each placed fish gets the next delay value, 0, 1, 2 and so on, so they
					// appear one after another.
					++randomDelay;
					--count;
				}
			}
		}
	}
	

	public void FixedUpdate () 
	{
		if (ProAngler.shared.state != enANGLER_ACTION_STATE.FISHING)
		{
			return;
		}
		
		SERect rectSilhouethouette;
		
		// During HEAD_SHAKE the jumping fish's rectangle is the hit area; otherwise the normal
		// silhouette's own rectangle is.
		if (SmartFish.shared.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE)
		{
			FishingSilhouetteAni.shared.aniNormalSilhouette.GetBoundaryRectThisOnly(out rectSilhouethouette);
		}
		else
		{
			SmartFish.shared.aniJumpFish.GetBoundaryRect(out rectSilhouethouette);
		}
		
		foreach (AnimationPlay fish in listFishGroup)
		{
			if (fish.gameObject.activeSelf == false)
			{
				continue;
			}
			
			// custumData true means this fish was already collected, so it cannot reward twice.
			if (fish.custumData != null && (bool)fish.custumData == true)
			{
				continue;
			}
			
			SERect rectFish;
						
			fish.GetBoundaryRect(out rectFish);
			
			if (rectSilhouethouette.IntersectionRect(rectFish))
			{
				if (MultiplayData.shared.MultiplayActive == true)
				{
					// In multiplayer, animation index 2 passes 0.1 and any other index 0.3 to
					// GetfExpValueBy100Per.
					if (fish.CurrAniIdx == 2)
					{
						ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(0.1f), true);
					}
					else
					{
						ProAngler.shared.AddGood(StageManager.shared.GetfExpValueBy100Per(0.3f), true);					
					}
				}
				else
				{
					if (GUIStageSinglePoint.shared != null)
					{
						if (fish.CurrAniIdx == 2)
						{
							GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.greenBonusFish, rectFish.center);
						}
						else if (fish.CurrAniIdx == 3)
						{
							GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.redBonusFish, rectFish.center);
						}
						
					}
				}
				
				// Animation 4 with one loop plays the collected ending once, after which
				// PlayEndDelegate hides the object.
				fish.custumData = true;
				fish.SetAnimation(4);
				fish.SetMaxLoopCnt(1);
			}
		}
	}
	//-----------------------------------------------------------------------
	void ShowFishGroup (Vector2 vPosition, float fDelay, enBONUS_FISH_GROUP_TYPE type)
	{
		if (type == enBONUS_FISH_GROUP_TYPE.RANDOM)
		{
			// RANDOM resolves to GREEN 70% of the time and to RED otherwise.
			if (UnityEngine.Random.Range(0, 100) < 70) // 그린 생선이다.
			{
				type = enBONUS_FISH_GROUP_TYPE.GREEN;
			}
			else
			{
				type = enBONUS_FISH_GROUP_TYPE.RED;
			}
		}
		
		AnimationPlay fish = null;
		
		// 안그리고 있는 생선을 찾는다.
		foreach (AnimationPlay fishg in listFishGroup)
		{
			if (fishg.gameObject.activeSelf == true || fishg.bActiveReserved == true)
			{
				continue;
			}
			
			fish = fishg;
			break;
		}
		
		if (fish == null)
		{
			// When every pooled fish is busy the pool grows, and the new object already starts on
			// the requested animation.
			fish = CreateFishGroupAnimationPlay(type);
		}
		else
		{
			fish.SetAnimation((int)type);
		}
		
		// Resets the collected flag so a reused fish can reward again.
		fish.custumData = false;
		
		fish.bEndAnimation = false;
		if (type == enBONUS_FISH_GROUP_TYPE.GREEN)
		{
			// Green fish loop 8 times and red ones 6 before ending on their own.
			fish.SetMaxLoopCnt(8);
		}
		else
		{
			fish.SetMaxLoopCnt(6);
		}
		fish.SetPosition(vPosition);
		
		if (UnityEngine.Random.Range(0, 100) < 50)
		{
			fish.SetScale(-1f, 1f);
		}
		else
		{
			fish.SetScale(1f, 1f);
		}
		
		// Refreshes the animation with its animation, position and scale already set, before the
		// delayed activation is scheduled.
		fish.UpdateAnimationRecursively();
		fish.SetActiavteWithDelay(fDelay);
	}
	//-----------------------------------------------------------------------
	public bool isShowFishGroupArea(Vector2 vPos)
	{
		foreach (AnimationPlay fish in listFishGroup)
		{
			if (fish.gameObject.activeSelf == false && fish.bActiveReserved == false)
			{
				continue;
			}
			
			// Uses Vector2 equality against the cell center where fish are placed, so it detects a
			// cell that is already taken.
			if (fish.GetWorldPosition() == vPos)
			{
				return true;
			}
		}
		return false;
	}
	//--------------------------------------------------------------------
	void OnDestroy()
	{
		shared = null;
	}
}
