/*
 * Places fish-group markers, one of them possibly golden, on stage cells listed as fish-group
 * spots, using a pool of animations on map layer B1 that starts with three objects and grows when
 * none is free. Five seconds after Awake, ShowFishGroup clears the previous markers and cell
 * flags, then shows a golden fish when the guide-book flag is set, plus one randomly picked cell.
 * The cell flags bGoldenFish and bIsShowFishGroup record which cells hold a marker, and
 * GetFishGroupCellInfoAtPos maps a position near a visible marker back to its cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class EffectFishGroup : MonoBehaviour {
	public static EffectFishGroup shared = null;
	
	/// <summary>
	/// True once ShowFishGroup has placed markers, false after HideFishGroup.
	/// </summary>
	public bool bShowFishGroup;
	
	List<AnimationPlay> listFishGroup = new List<AnimationPlay>();
	
	void Awake () 
	{
		shared = this;
		
		for (int i = 0; i < 3; i++)
		{
			CreateFishGroupAnimationPlay();
		}
		
		// 5초 후에 생성하기 시작한다.
		Invoke("ShowFishGroup", 5f);
	}
	
	AnimationPlay CreateFishGroupAnimationPlay()
	{
		AnimationPlay animationPlay = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_GROUP.ANI", 0);
		
		BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B1, animationPlay);
		animationPlay.gameObject.SetActive(false);
		
		animationPlay.playEndDelegate = new PlayEndDelegate(PlayEndDelegate);
		
		listFishGroup.Add(animationPlay);
		
		return animationPlay;
	}
	
	void PlayEndDelegate (PlayObjectBase obj)
	{
		// Hides only when the whole animation ends, returning the object to the pool.
		if ((obj as AnimationPlay).IsWillAnimationEnd())
		{
			obj.gameObject.SetActive(false);
		}
	}
	
	public void HideFishGroup()
	{
		foreach (AnimationPlay anim in listFishGroup)
		{
			if (anim.gameObject.activeSelf == true)
			{
				// Active markers finish their current loop instead of vanishing at once, and
				// pending delayed activations are cancelled.
				anim.SetMaxLoopCnt(1);
			}
			if (anim.bActiveReserved == true)
			{
				anim.CancelActivateWithDelay();
			}
		}
		
		bShowFishGroup = false;
	}
	
	public void ShowFishGroup ()
	{
		// For these two stage IDs no markers are placed.
		if (StageManager.shared.tableStage.UIID == 301010090 || StageManager.shared.tableStage.UIID == 301010091)
		{
			return;
		}
		
		// 새로운 스테이지가 되면 무늬 생성을 멈춘다. 이는 이전 위치에 생선을 잡으러 갈 수 있기 때문.
		BF2Stage_Cell stageCell = (BF2Stage.shared.GetMap(0).GetGameData() as BF2Stage_GameData).GetCell();
		// Clears flags from the previous round before hiding its markers, so no cell keeps
		// claiming a marker that is no longer drawn.
		foreach (BF2Stage_Cell_Info cellInfo in stageCell.listFishGroup_Activate)
		{
			cellInfo.bGoldenFish = false;
			cellInfo.bIsShowFishGroup = false;
		}
		
		HideFishGroup();
		
		int randomDelay = 0;

		// With the guide-book flag set, one cell whose GetFeetLengthFromLB distance is at least
		// 180 gets the golden fish, shown with no delay.
		if (UserStagePlayingData.shared.GetPlayingData().bGuideBook == true)
		{
			List<BF2Stage_Cell_Info> randomFishGroup = new List<BF2Stage_Cell_Info>();
			
			for (int i = 0; i < stageCell.listFishGroup_Activate.Count; i++)
			{
				float cellPosDist = CELL_SIZE.GetFeetLengthFromLB(stageCell.listFishGroup_Activate[i].CellCenterPosition());
				if (cellPosDist >= 180f)
				{
					randomFishGroup.Add(stageCell.listFishGroup_Activate[i]); 
				}
			}
			
			// 도감을 등록한 경우 정신없는 상황을 방지하기 위해서 무늬가 같이 생성되는 곳이 있나 체크하고 조정함.
			if (randomFishGroup.Count > 0)
			{
				int randomFishGroupNum = UnityEngine.Random.Range(0, randomFishGroup.Count);
				randomFishGroup[randomFishGroupNum].bGoldenFish = true;
				randomFishGroup[randomFishGroupNum].bIsShowFishGroup = true;
				ShowFishGroup(randomFishGroup[randomFishGroupNum].CellCenterPosition(), 0f, randomFishGroup[randomFishGroupNum].bGoldenFish);
				++randomDelay;
			}
		}
		
		// The loop runs once, so plusVal is randomKey modulo the list size.
		int iRandomCount = 1;
		int randomKey = UnityEngine.Random.Range(0, stageCell.listFishGroup_Activate.Count);
		
		while (iRandomCount > 0)
		{
			--iRandomCount;
			
			int plusVal = (randomKey + iRandomCount) % stageCell.listFishGroup_Activate.Count;

			// If the pick is the golden cell, steps one entry back with wrap-around: with 5 cells
			// and the golden one at index 0, index 4 is used.
			if (stageCell.listFishGroup_Activate[plusVal].bGoldenFish == true)
			{
				--plusVal;
				
				// 처음 랜덤을 돌리지 않도록...
				if (plusVal == -1)
				{
					plusVal = stageCell.listFishGroup_Activate.Count - 1;
				}
			}
			
			stageCell.listFishGroup_Activate[plusVal].bIsShowFishGroup = true;

			// Delay is 1 when a golden marker was shown first, otherwise 0.
			ShowFishGroup(stageCell.listFishGroup_Activate[plusVal].CellCenterPosition(), randomDelay * 1f, stageCell.listFishGroup_Activate[plusVal].bGoldenFish);
			++randomDelay;
		}
		
		bShowFishGroup = true;
	}
	
	private void ShowFishGroup (Vector2 vPosition, float fDelay, bool bGoldenFish)
	{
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
			fish = CreateFishGroupAnimationPlay();
		}
		
		if (bGoldenFish)
		{
			// Animation 1 is the golden marker and 0 the regular one.
			fish.SetAnimation(1);
		}
		else
		{
			fish.SetAnimation(0);
		}
		
		fish.bEndAnimation = false;
		// HideFishGroup later sets one loop to end the marker.
		fish.SetMaxLoopCnt(0);
		fish.SetPosition(vPosition);

		if (UnityEngine.Random.Range(0, 100) < 50)
		{
			fish.SetScale(-1f, 1f);
		}
		else
		{
			fish.SetScale(1f, 1f);
		}

		fish.UpdateAnimationRecursively();
		fish.SetActiavteWithDelay(fDelay);
	}
	
	public BF2Stage_Cell_Info GetFishGroupCellInfoAtPos(Vector2 vPos)
	{
		BF2Stage_Cell stageCell = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
		foreach (AnimationPlay fish in listFishGroup)
		{
			if (fish.gameObject.activeSelf == false)
			{
				continue;
			}
			
			// Returns the cell of the first visible marker within 50 units, flipping its world
			// position with BF2Screen.FlipY before the screen-position lookup; null when none is
			// near.
			if (Vector2.Distance(vPos, fish.GetWorldPosition()) < 50f)
			{
				return stageCell.GetCellInfoFromScreenPos(BF2Screen.FlipY(fish.GetWorldPosition()));
			}
		}
		return null;
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
