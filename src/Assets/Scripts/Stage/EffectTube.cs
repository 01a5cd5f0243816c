/*
 * Manages a fixed pool of six tube animations placed on fish-group cells of the first map,
 * tracking each slot in parallel lists of animation, size and fish-group index. SetupTube fills
 * every slot whose size is NONE with a random unused cell, an 80/20 BIG/SMALL choice and a delayed
 * activation. CollisionCheck empties a hit slot and plays its hit animation, and when that
 * animation ends it calls SetupTube, so the pool refills itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectTube : MonoBehaviour
{
	public static EffectTube shared = null;
	
	private List<AnimationPlay> listTube = new List<AnimationPlay>();
	private List<enEFFECT_TUBE_SIZE> listSize = new List<enEFFECT_TUBE_SIZE>();
	
	private List<int> listFishGroupIndex = new List<int>();
	
	private int lastRemoveTube_FishGroupIndex = -1;
	
	void Awake()
	{
		shared = this;
		// The three lists are filled in step, so index i refers to the same slot in each; NONE
		// marks a slot that SetupTube may fill.
		for(int i = 0;i < 6;i++)
		{
			AnimationPlay aniTube = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINIGAME_TREASURE.ANI");
			
			BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B2, aniTube);
			aniTube.gameObject.SetActive(false);
			aniTube.playEndDelegate = PlayEndDelegate;
			listTube.Add(aniTube);
			listSize.Add(enEFFECT_TUBE_SIZE.NONE);
			
			listFishGroupIndex.Add(-1);
		}
	}
	
	void PlayEndDelegate(PlayObjectBase obj)
	{
		AnimationPlay ani = obj as AnimationPlay;
		// Appear animations 7 (BIG) and 8 (SMALL) switch to animations 0 and 1 after their single
		// loop; the end of hit animation 12 or 13 refills the free slots.
		if(ani.CurrAniIdx == 7)
		{
			ani.SetAnimation(0);
			ani.bEndAnimation = false;
			ani.SetMaxLoopCnt(0);
		}
		else if(ani.CurrAniIdx == 8)
		{
			ani.SetAnimation(1);
			ani.bEndAnimation = false;
			ani.SetMaxLoopCnt(0);
		}
		else if(ani.CurrAniIdx == 12 || ani.CurrAniIdx == 13)
		{
			SetupTube();
		}
	}
	
	/// <summary>
	/// Visible tubes finish their current loop instead of vanishing at once, and activations still
	/// pending from SetupTube's delay are cancelled.
	/// </summary>
	public void HideTube()
	{
		foreach(AnimationPlay ani in listTube)
		{
			if(ani.gameObject.activeSelf)
			{
				ani.SetMaxLoopCnt(1);
			}
			
			if(ani.bActiveReserved)
			{
				ani.CancelActivateWithDelay();
			}
		}
	}
	
	private int GetRandomFishGroupIndex()	//같은 자리에 빠지지 않게 관리
	{		
		BF2Stage_Map map = BF2Stage.shared.GetMap(0);
		BF2Stage_GameData gameData = map.GetGameData() as BF2Stage_GameData;
		BF2Stage_Cell cell = gameData.GetCell();
	
		bool bNextTry = false;
		int rtnInt = 0;
		do
		{
			// Retries until no slot holds the index, including the old index of the slot being
			// refilled, so there must be more fish-group cells than indices held or this loop
			// never ends.
			rtnInt = UnityEngine.Random.Range(0, cell.listCellInfo_FishGroup.Count);
			bNextTry = false;
			for(int i = 0;i < listFishGroupIndex.Count;i++)
			{
				if(listFishGroupIndex[i] == rtnInt)
				{
					bNextTry = true;
					break;
				}
			}
			
			if(rtnInt == lastRemoveTube_FishGroupIndex)
			{
				bNextTry = true;
			}
			
			
		}while(bNextTry);
		
		return rtnInt;
	}
	
	public Vector2 NearTubePosition()
	{
		Vector2 rtnVec2 = Vector2.zero;
		
		float fLength = 999999;
		
		for(int i =0;i < listSize.Count;i++)
		{
			// Tubes still waiting on a delayed activation count as present; if no tube does,
			// Vector2.zero is returned.
			if(!listTube[i].gameObject.activeSelf && !listTube[i].bActiveReserved)
			{
				continue;
			}
			Vector2 vPos = listTube[i].GetPosition();
			float fTempLength = CELL_SIZE.GetPixelLengthFromLB(vPos);
			if(fTempLength < fLength)
			{
				fLength = fTempLength;
				rtnVec2 = vPos;
			}
		}
		
		return rtnVec2;
	}
	
	public void SetupTube()
	{
		BF2Stage_Map map = BF2Stage.shared.GetMap(0);
		BF2Stage_GameData gameData = map.GetGameData() as BF2Stage_GameData;
		BF2Stage_Cell cell = gameData.GetCell();
		
		
		for(int i = 0;i < listSize.Count;i++)
		{
			if(listSize[i] == enEFFECT_TUBE_SIZE.NONE)
			{
				listFishGroupIndex[i] = GetRandomFishGroupIndex();
				Vector2 vPos = cell.listCellInfo_FishGroup[listFishGroupIndex[i]].CellCenterPosition();
				
				int random = UnityEngine.Random.Range(0, 100);
				if(random < 80)
				{
					listSize[i] = enEFFECT_TUBE_SIZE.BIG;
					listTube[i].SetAnimation(7);
				}
				else
				{
					listSize[i] = enEFFECT_TUBE_SIZE.SMALL;
					listTube[i].SetAnimation(8);
				}
				
				
				listTube[i].bEndAnimation = false;
				listTube[i].SetMaxLoopCnt(1);
				listTube[i].SetPosition(vPos);
				
				Vector2 power = CELL_CASTING_POWER.GetCastingPower(vPos);
				// Scale shrinks as the casting power's y grows: y = 0 gives 0.6 and y = 1 gives
				// 0.3.
				listTube[i].SetScale(0.6f-power.y*0.3f);
				
				listTube[i].UpdateAnimationRecursively();
				
				listTube[i].SetActiavteWithDelay(UnityEngine.Random.Range(0f, 0.5f));
			}
		}
	}
	
	public enEFFECT_TUBE_SIZE CollisionCheck(Vector2 vPos)
	{
		for(int i =0;i < listTube.Count;i++)
		{
			if(!listTube[i].gameObject.activeSelf)
			{
				continue;
			}
			
			// Only the first visible tube the point hits is consumed, and its size becomes NONE
			// immediately while the hit animation plays one loop.
			int checkResult = listTube[i].checkCollisionWithPoint(vPos);
			if(checkResult != -1)
			{
				Debug.LogWarning("Tube ColID : " + checkResult);
				enEFFECT_TUBE_SIZE Rtn =  listSize[i];
				listSize[i] = enEFFECT_TUBE_SIZE.NONE;
				listTube[i].bEndAnimation = false;
				listTube[i].SetMaxLoopCnt(1);
				
				if(Rtn == enEFFECT_TUBE_SIZE.BIG)
				{
					listTube[i].SetAnimation(12);
					return Rtn;
				}
				else
				{
					listTube[i].SetAnimation(13);
					return Rtn;
				}
			}
		}
		
		return enEFFECT_TUBE_SIZE.NONE;
	}
	
	
	public enEFFECT_TUBE_SIZE GetTubeSizeAtPosition(Vector2 vPos)
	{
		BF2Stage_Map map = BF2Stage.shared.GetCurrentMap();
		BF2Stage_GameData gameData = map.GetGameData() as BF2Stage_GameData;
		BF2Stage_Cell cell = gameData.GetCell();
		
		BF2Stage_Cell_Info linkCellInfo = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(vPos));
		if(linkCellInfo == null)
		{
			return enEFFECT_TUBE_SIZE.NONE;
		}
		
		if(!linkCellInfo.isFishGroupArea)
		{
			return enEFFECT_TUBE_SIZE.NONE;
		}
		
		for(int i =0;i < listTube.Count;i++)
		{
			if(!listTube[i].gameObject.activeSelf && !listTube[i].bActiveReserved)
			{
				continue;
			}
			
			BF2Stage_Cell_Info linkCellInfo2 = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(listTube[i].GetPosition()));
			// Matches when the tube sits on the center cell of the fish-group area that contains
			// vPos, so any point in that area reports that tube's size.
			if(linkCellInfo.GetFishGroupAreaCenterCell(false) == linkCellInfo2)
			{
				return listSize[i];
			}
		}
		
		return enEFFECT_TUBE_SIZE.NONE;
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
