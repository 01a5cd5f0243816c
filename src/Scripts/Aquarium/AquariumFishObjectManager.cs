/*
 * Keeps the aquarium's visible fish as AnimationPlay objects in listAniPlay, plus a queue of fish
 * waiting to appear. The queue is three parallel lists (fish info, direction, state delay) that
 * must stay index-aligned. StandbyFishActiveStart and StandbyFishActive push onto the queue and
 * each add fishDelayTime to refreshTime. Each FixedUpdate counts refreshTime down, and whenever it
 * reaches a multiple of fishDelayTime the front entry is passed to AddFishObjectCheck. If the
 * visible count is already at the size-level cap, that fish waits another period instead.
 * AddFishObjectCheck builds the animation, attaches an AquariumFishObject, places it in the widest
 * vertical gap and re-sorts the list by layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AquariumFishObjectManager : MonoBehaviour {
	private List<AnimationPlay> listAniPlay = new List<AnimationPlay>();
	/// <summary>
	/// SEC_2 is the default for fishDelayTime, the number of FixedUpdate ticks between two queued
	/// fish appearing.
	/// </summary>
	public enum DELAY_TIME{
		SEC_2 = 60,
	}
	/// <summary>
	/// Default delay given to the FishStateViewData of a queued fish whose state is not carried
	/// over from an existing fish.
	/// </summary>
	public int FISH_STATE_TIME = BF2Global.GAME_FRAME * 30;
	/// <summary>
	/// Front of the queue is index 0; listDir and listStateDelayData hold the matching entries at
	/// the same index.
	/// </summary>
	private List<CatchedFishInfo>	listStandbyFish = new List<CatchedFishInfo>();
	private List<sbyte> listDir = new List<sbyte>();
	private List<FishStateViewData> listStateDelayData = new List<FishStateViewData>();
	
    public int fishDelayTime = ((int)DELAY_TIME.SEC_2);
	public Color fishColor = new Color(0.25f, 0.62f, 0.86f, 1f);
	/// <summary>
	/// Alternates between calls so fish in the upper part of the tank spread across two layers.
	/// </summary>
	private bool bLayer1Pos = true;
	/// <summary>
	/// fishAreaCount is the running sum of the -1/+1 areas handed out; it is kept within plus or
	/// minus this limit.
	/// </summary>
	public int fishAreaLimitedCount = 3;
	private sbyte fishAreaCount;
	public int addFishHappyTimeAccumulate;
	public static AquariumFishObjectManager shared = null;
	/// <summary>
	/// Indexed by aquarium size level: most fish an aquarium may hold (aquaFishMaxs) and most shown
	/// at once (aquaFishViewMaxs).
	/// </summary>
	private static int[] aquaFishMaxs = new int[]
	{
		30,
		25,
		20,
		15,
		10
	};
	private static int[] aquaFishViewMaxs = new int[]
	{
		10,
		9,
		8,
		7,
		6
	};
	/// <summary>
	/// Countdown in FixedUpdate ticks; with delay 60 and two fish queued it starts at 120, so one
	/// fish appears at 60 and one at 0.
	/// </summary>
	private int refreshTime;
	public List<AnimationPlay> ListFishObject
	{
		get
		{
			return this.listAniPlay;
		}
		set
		{
			this.listAniPlay = value;
		}
	}
	/// <summary>
	/// Destroys every fish game object immediately; the list entries themselves are not removed
	/// here, while InitSetAquaFish clears the list.
	/// </summary>
	public void RemoveComponentFishObjects()
	{
		using (List<AnimationPlay>.Enumerator enumerator = this.listAniPlay.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AnimationPlay current = enumerator.Current;
				UnityEngine.Object.DestroyImmediate(current.gameObject);
			}
		}
	}
	public void SortFishObjectList()
	{
		this.listAniPlay.Sort((AnimationPlay ObjA, AnimationPlay ObjB) => ObjA.GetLayerInManager().CompareTo(ObjB.GetLayerInManager()));
	}
	/// <summary>
	/// Looks the fish up by the serial number stored in custumData; the break right after Remove
	/// stops the enumerator before it advances over the changed list.
	/// </summary>
	public void DeleteBySN(ulong sn)
	{
		using (List<AnimationPlay>.Enumerator enumerator = this.listAniPlay.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AnimationPlay current = enumerator.Current;
				if ((ulong)current.custumData == sn)
				{
					this.listAniPlay.Remove(current);
					current.Destroy();
					break;
				}
			}
		}
		// A fish still in the queue is dropped from all three lists at the same index so they stay
		// aligned.
		for (int i = 0; i < this.listStandbyFish.Count; i++)
		{
			if (this.listStandbyFish[i].sn == sn)
			{
				this.listStandbyFish.RemoveAt(i);
				this.listDir.RemoveAt(i);
				this.listStateDelayData.RemoveAt(i);
				break;
			}
		}
	}
	private void OnFishCellOKResult()
	{
		SEUIManager.shared.RemoveAllControlObject(SEUIType.FishInfoDialog);
		AquariumPlay.shared.ShowAquariumMainUIs(false);
	}
	/// <summary>
	/// Out-of-range size levels give 0, which makes Check_FishMoveOK return false.
	/// </summary>
	public static int GetAquaFishMax(int index)
	{
		if (index < 0 || index >= AquariumFishObjectManager.aquaFishMaxs.Length)
		{
			return 0;
		}
		return AquariumFishObjectManager.aquaFishMaxs[index];
	}
	public static int GetAquaFishViewMax(int index)
	{
		if (index < 0 || index >= AquariumFishObjectManager.aquaFishViewMaxs.Length)
		{
			return 0;
		}
		return AquariumFishObjectManager.aquaFishViewMaxs[index];
	}
	/// <summary>
	/// True while there is room: at size level 0 the cap is 30, so 29 stored fish gives true and 30
	/// gives false.
	/// </summary>
	public bool Check_FishMoveOK(AquariumInfo info)
	{
		return AquariumFishObjectManager.GetAquaFishMax((int)info.sizeLevel) > info.dicCatchedFishInfo.Count;
	}
	public void InitSetAquaFish()
	{
		this.refreshTime = 0;
		this.listStandbyFish.Clear();
		this.listDir.Clear();
		this.listStateDelayData.Clear();
		this.listAniPlay.Clear();
	}
	/// <summary>
	/// Random.Range(0, 2) yields 0 or 1, and 0 is mapped to -1. A pick that would push the running
	/// count past the limit is reversed, e.g. limit 3, count 3, pick +1 gives 4 &gt; 3, so -1 is
	/// returned and the count becomes 2.
	/// </summary>
	public sbyte GetFishPosArea()
	{
		sbyte b = (sbyte)UnityEngine.Random.Range(0, 2);
		if (b == 0)
		{
			b = -1;
		}
		if (this.fishAreaLimitedCount < this.fishAreaCount + b)
		{
			b = -1;
		}
		else
		{
			if (-this.fishAreaLimitedCount > this.fishAreaCount + b)
			{
				b = 1;
			}
		}
		this.fishAreaCount += b;
		return b;
	}
	public void AddFishObjectCheck(CatchedFishInfo fishInfo, bool Check, bool revivalFish, sbyte dir, FishStateViewData stateData)
	{
		// A missing table entry or animation data (index -1) adds nothing, but the list is still
		// re-sorted below.
		BF2TableElementFish eLEMENT_FISH = BF2Table.shared.GetElement_FISH(fishInfo.userFishInfo.fishID);
		if (eLEMENT_FISH != null)
		{
			string resFile = "data/04_FISH/" + eLEMENT_FISH.GetResName();
			int aniDataIdx = SprMotManager.GetAniDataIdx(0, resFile);
			if (aniDataIdx != -1)
			{
				AnimationPlay animationPlay = AnimationPlay.CreateAnimationPlay(SprMotManager.GetAniDataPtr(0, aniDataIdx), 1, eLEMENT_FISH.GetResName());
				if (animationPlay != null)
				{
					animationPlay.bEndAnimation = false;
					animationPlay.SetScale(1f, 1f);
					animationPlay.SetPosition(0f, 0f);
					animationPlay.custumData = fishInfo.sn;
					AquariumFishObject aquariumFishObject = animationPlay.gameObject.AddComponent<AquariumFishObject>();
					// dir 0 means no saved direction, so a new area is drawn from GetFishPosArea.
					if (dir == 0)
					{
						aquariumFishObject.SetFishObject(fishInfo, this.GetFishPosArea(), eLEMENT_FISH.bKeyFish);
					}
					else
					{
						aquariumFishObject.SetFishObject(fishInfo, dir, eLEMENT_FISH.bKeyFish);
					}
					float fish_YPosition = this.GetFish_YPosition();
					SERect currentAquariumEditorRect = AquariumPlay.shared.GetCurrentAquariumEditorRect();
					// Fish placed low in the rect always take the true layer; e.g. bottom 640
					// gives a threshold of 408. Others alternate through bLayer1Pos.
					if (fish_YPosition > currentAquariumEditorRect.bottom * 0.7f - 40f)
					{
						aquariumFishObject.SetFishObjectLayer(fish_YPosition, true);
					}
					else
					{
						aquariumFishObject.SetFishObjectLayer(fish_YPosition, this.bLayer1Pos);
						this.bLayer1Pos = !this.bLayer1Pos;
					}
					aquariumFishObject.SetFishStateViewData(stateData);
					if (revivalFish)
					{
						aquariumFishObject.RevivalFishSpeed();
					}
					this.listAniPlay.Add(animationPlay);
				}
			}
		}
		// Keeps listAniPlay ordered by layer after each add.
		this.listAniPlay.Sort((AnimationPlay ObjA, AnimationPlay ObjB) => ObjA.GetLayerInManager().CompareTo(ObjB.GetLayerInManager()));
	}
	/// <summary>
	/// Queues a new fish with a freshly drawn direction and the default state delay; each queued
	/// fish lengthens the countdown by one period.
	/// </summary>
	public void StandbyFishActiveStart(CatchedFishInfo info)
	{
		this.listStandbyFish.Add(info);
		this.listDir.Add(this.GetFishPosArea());
		this.listStateDelayData.Add(new FishStateViewData(0, this.FISH_STATE_TIME));
		this.refreshTime += this.fishDelayTime;
	}
	/// <summary>
	/// Sends an on-screen fish back to the queue, keeping its direction. Its pending state is kept
	/// too, unless its state animation is active, in which case the default delay is used. Its
	/// animation is then removed from the list and destroyed.
	/// </summary>
	public void StandbyFishActive(AquariumFishObject standbyFish)
	{
		if (standbyFish == null)
		{
			return;
		}
		this.listStandbyFish.Add(standbyFish._CatchedFishInfo_);
		this.listDir.Add(standbyFish.Dir);
		if (standbyFish.IsActiveAniFishState())
		{
			this.listStateDelayData.Add(new FishStateViewData(0, this.FISH_STATE_TIME));
		}
		else
		{
			this.listStateDelayData.Add(new FishStateViewData(standbyFish.stateType, standbyFish.stateDelayTime));
		}
		if (standbyFish._ObjAniPlay_ != null)
		{
			this.listAniPlay.Remove(standbyFish._ObjAniPlay_);
			standbyFish._ObjAniPlay_.Destroy();
			standbyFish._ObjAniPlay_ = null;
		}
		this.refreshTime += this.fishDelayTime;
	}
	private void CheckStandbyFish()
	{
		// The queue is paused while the aquarium editor UI is reserved.
		if (SEUIManager.shared != null && SEUIManager.shared.IsSEUIReserve(SEUIType.AquariumEditorUI))
		{
			return;
		}
		// An empty queue resets the countdown, so leftover time does not carry over to later
		// additions.
		if (this.listStandbyFish.Count <= 0)
		{
			this.refreshTime = 0;
			return;
		}
		if (this.refreshTime > 0)
		{
			this.refreshTime--;
			if (this.refreshTime % this.fishDelayTime == 0)
			{
				this.StandbyFish();
			}
		}
	}
	private void StandbyFish()
	{
		int sizeLevel = (int)AquariumPlay.shared.GetAquariumInfo().sizeLevel;
		// At the visible cap for this size level, another period is added so the front fish tries
		// again later.
		if (this.listAniPlay.Count >= AquariumFishObjectManager.aquaFishViewMaxs[sizeLevel])
		{
			this.refreshTime += this.fishDelayTime;
			return;
		}
		// Spawns the front entry, then removes it from all three lists together.
		this.AddFishObjectCheck(this.listStandbyFish[0], false, false, this.listDir[0], this.listStateDelayData[0]);
		this.listStandbyFish.RemoveAt(0);
		this.listDir.RemoveAt(0);
		this.listStateDelayData.RemoveAt(0);
	}
	/// <summary>
	/// Collects top+40 and bottom-40 of the editor rect plus every fish's y, sorts them, and
	/// returns the midpoint of the largest gap between neighbours. With top 0 and bottom 640: no
	/// fish gives 40 and 600, returning 320. One fish at 320 gives two gaps of 280, and the strict
	/// &lt; keeps the first one, returning 40+140=180.
	/// </summary>
	public float GetFish_YPosition()
	{
		List<float> list = new List<float>();
		SERect currentAquariumEditorRect = AquariumPlay.shared.GetCurrentAquariumEditorRect();
		list.Add(currentAquariumEditorRect.top + 40f);
		list.Add(currentAquariumEditorRect.bottom - 40f);
		using (List<AnimationPlay>.Enumerator enumerator = this.listAniPlay.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AnimationPlay current = enumerator.Current;
				list.Add(current.GetPosition().y);
			}
		}
		list.Sort();
		float result = 0f;
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < list.Count - 1; i++)
		{
			if (num2 < list[i + 1] - list[i])
			{
				num2 = list[i + 1] - list[i];
				result = list[i];
				num = list[i + 1];
			}
		}
		return result + num2 * 0.5f;
	}
	private void Awake()
	{
		AquariumFishObjectManager.shared = this;
	}
	private void OnDestroy()
	{
		AquariumFishObjectManager.shared = null;
	}
	/// <summary>
	/// Drives the standby queue once per fixed tick.
	/// </summary>
	private void FixedUpdate()
	{
		this.CheckStandbyFish();
	}
}
