/*
 * Keeps four water-splash animations, alternating between animations 5 and 6, in
 * FishingSilhouetteAni's play-object manager. Each WaterSplash call replays the first inactive
 * one, and each animation hides itself when its single loop ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectWaterSplash : MonoBehaviour
{
	public static EffectWaterSplash shared = null;
	
	private List<AnimationPlay> listFishingWaterSplash = new List<AnimationPlay>();
	
	void Awake()
	{
		shared = this;
		for(int i = 0;i < 4;i++)
		{
			AnimationPlay ani = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "FISH_JUMP_WATER.ANI", 5 + i % 2);
			FishingSilhouetteAni.shared.playObjectManager.InsertToLast(ani);
			ani.gameObject.SetActive(false);
			ani.playEndDelegate = PlayEndDelegate;
			listFishingWaterSplash.Add(ani);
		}
	}
	
	void PlayEndDelegate(PlayObjectBase obj)
	{
		obj.gameObject.SetActive(false);
	}
	
	public void WaterSplash(Vector2 vPosition)
	{
		// When all four are still playing, the call shows nothing.
		foreach(AnimationPlay ani in listFishingWaterSplash)
		{
			if(ani.gameObject.activeSelf)
			{
				continue;
			}
			
			ani.SetFrameZero();
			ani.bEndAnimation = false;
			ani.SetMaxLoopCnt(1);
			ani.UpdateAnimationRecursively();
			ani.gameObject.SetActive(true);
			break;
		}
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
