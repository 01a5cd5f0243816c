/*
 * Holds the client-side state of the aquariums: placed decoration items (ItemSlotInfo), caught
 * fish (CatchedFishInfo), each aquarium's contents (AquariumInfo), and the AquariumData root that
 * owns three aquariums, the fish food list and the tombstone serial numbers. ItemSlotInfo and
 * CatchedFishInfo turn local floats and lifetimes into the integer encodings the server uses,
 * through their Server* properties, and back again. AquariumInfo.LoadFromServer reconciles its
 * local dictionaries with a server Aquarium. It drops entries the server lacks and adds new ones.
 * For the player's own aquarium it sends differing local values back through BFProxyServer.
 * Local-only items get serial numbers counted down from the static AquariumData.virtualSN.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ElmeMex.Game.BigFish2;

[Serializable]
public class ItemSlotInfo
{
	/// <summary>
	/// Key of this slot in AquariumInfo.dicItemSlotInfo; either the server SN or a virtual SN from
	/// CreateVirtualItem.
	/// </summary>
	public ulong sn;
	public uint id;
	public BF2STAGE_LAYER nLayer;
	public int sortOrder;
	public float posX;
	public float posY;
	public bool bSync;

    /// <summary>
    /// Horizontal facing, 1 or -1; carried as the sign of ServerPosXAndFlip.
    /// </summary>
    public sbyte flip = 1;
    /// <summary>
    /// Sent to the server as the item's scale and read back from PositionedObject.Scale; 3 is the
    /// default everywhere in this file.
    /// </summary>
    public int rateIndex = 3;

    public ItemSlotInfo()
    {

    }

    /// <summary>
    /// Packs posX and flip into one int: posX in hundredths, offset by 2000, multiplied by flip.
    /// Example: posX 4.5, flip -1 gives 450 + 2000 = 2450, then -2450; the setter turns -2450 back
    /// into flip -1 and posX (2450 - 2000) / 100 = 4.5.
    /// </summary>
    public int ServerPosXAndFlip { 
        get {
            // The getter truncates posX to two decimals in place, so the local value equals what
            // is sent; comparisons in LoadObjectFromServer then see matching values.
            this.posX = (int)(this.posX * 100f) / 100f;
            int result = (int)(this.posX * 100f) + 2000;
            result *= this.flip;
            return result;
        }
        set {
            this.flip = (sbyte)(value / Mathf.Abs(value));
            this.posX = (float)(System.Math.Abs(value) - 2000) / 100f;
        }
    }

    /// <summary>
    /// Same hundredths encoding as X but without offset or flip; the getter also truncates posY in
    /// place.
    /// </summary>
    public int ServerPosY
    {
        get
        {
            this.posY = (int)(this.posY * 100f) / 100f;
            return (int)(this.posY * 100f);
        }

        set
        {
            this.posY = (float)value / 100f;
        }
    }

    /// <summary>
    /// Packs layer and sort order as layer * 10,000,000 + sortOrder, e.g. layer value 2 and
    /// sortOrder 15 give 20000015; the setter splits it with / and %, so sortOrder must stay below
    /// 10,000,000 to round-trip.
    /// </summary>
    public int ServerLayerSeq
    {
        get
        {
            return (int)this.nLayer * 10000000 + this.sortOrder;
        }

        set
        {
            this.nLayer = (BF2STAGE_LAYER)(value / 10000000);
            this.sortOrder = value % 10000000;
        }
    }

	/// <summary>
	/// Price from the item table, or 0 when the id has no table entry.
	/// </summary>
	public int BuyPrice {
		get {
			BF2TableElementItemInfo info = BF2Table.shared.GetItemInfo(this.id);
			if (info == null)
				return 0;
			
			return info.BuyPrice;
		}
	}

    public sbyte ThemeIndex
    {
        get
        {
            // Ten-thousands digit of id, e.g. 123456789 % 100000 = 56789, / 10000 = 5.
            return (sbyte)((id % 100000) / 10000);
        }
    }

    public AQUA_ITEM_TYPE Type
    {
        get
        {
            return BF2TableElementObjEnv.GetAquaItemType(this.id);
        }
    }

    public void Set(uint id_, BF2STAGE_LAYER nLayer_, int sortOrder_, float posX_, float posY_, sbyte flip_, int rate_)
    {
        this.id = id_;
        this.nLayer = nLayer_;
        this.sortOrder = sortOrder_;
        this.posX = posX_;
        this.posY = posY_;
        this.flip = flip_;
        this.rateIndex = rate_;
    }

    /// <summary>
    /// Default placement: centre (480, 320) on layer F1, unflipped, rateIndex 3; returns this for
    /// chaining.
    /// </summary>
    public ItemSlotInfo SetItemSlotInfoDefault(uint id_, int itemSortOrder_)
    {
        this.id = id_;
        this.nLayer = BF2STAGE_LAYER.F1;
        this.sortOrder = itemSortOrder_;
        this.posX = 480f;
        this.posY = 320f;
        this.flip = 1;
        this.rateIndex = 3;
        return this;
    }

    /// <summary>
    /// Copies placement fields but not sn or bSync; returns the target.
    /// </summary>
    public ItemSlotInfo CopyTo(ItemSlotInfo itemSlotInfo)
    {
        itemSlotInfo.id = this.id;
        itemSlotInfo.nLayer = this.nLayer;
        itemSlotInfo.sortOrder = this.sortOrder;
        itemSlotInfo.posX = this.posX;
        itemSlotInfo.posY = this.posY;
        itemSlotInfo.flip = this.flip;
        itemSlotInfo.rateIndex = this.rateIndex;
        return itemSlotInfo;
    }

    /// <summary>
    /// Resets placement fields; sn and bSync are left as they are.
    /// </summary>
    public void Clear()
    {
        this.id = 0;
        this.nLayer = BF2STAGE_LAYER.F1;
        this.sortOrder = 0;
        this.posX = 0;
        this.posY = 0;
        this.flip = 1;
        this.rateIndex = 3;
    }
}

[Serializable]
public class CatchedFishInfo
{
	public string strFishNickName = string.Empty;
	public ulong sn;
    public stUserFishInfo userFishInfo;
    
	///오너만 볼 수 있는 변수들
	public bool bIsNewFish;
	/// <summary>
	/// Local lifetime in seconds (86400 per day), kept 604800 below the server's remaining
	/// lifetime; positive values mean alive, and AddFishLifeTime caps it at 604800.
	/// </summary>
	public int lifeTime;
	public int eatFoodCount;
    public int happyTime;
    
    public CatchedFishInfo(){}

    /// <summary>
    /// Server value is lifeTime + 604800, floored at 0, e.g. lifeTime 432000 gives 1036800 and
    /// lifeTime -700000 gives 0; the setter subtracts 604800 again.
    /// </summary>
    public uint ServerLifeTime {
        get {
            int result = this.lifeTime + 604800;
            if (result < 0)
                result = 0;
            return (uint)result;
        }
        set {
            this.lifeTime = (int)value - 604800;
        }
    }

    /// <summary>
    /// Identity is the serial number only; a null argument throws.
    /// </summary>
    public bool IsEqual(CatchedFishInfo info)
    {
        return this.sn == info.sn;
    }

    /// <summary>
    /// Thresholds: above 345600 HAPPY, above 259200 NORMAL, above 0 ANGRY, otherwise DEAD.
    /// </summary>
    public FISH_STATE GetFishState()
    {
            //행복한 물고기 > 평범한 물고기 > 화난 물고기 > 죽은 물고기
         if (this.lifeTime > 345600f)
        {
            return FISH_STATE.HAPPY;
        }
        else if(this.lifeTime > 259200f)
        {
            return FISH_STATE.NORMAL;
        }
        else if(this.lifeTime > 0)
        {
            return FISH_STATE.ANGRY;
        }

        return FISH_STATE.DEAD;
    }

    public bool bIsHungry()
    {
        // Hungry means alive with at most 86400 left, i.e. 0 < lifeTime <= 86400.
        return ((this.lifeTime <= 86400) && (this.GetFishState() != FISH_STATE.DEAD));
    }

    /// <summary>
    /// 죽은 물고기가 자동으로 없어지기 까지 남은 시간을 날짜로 리턴.
    /// </summary>
    /// <returns>1 보다 작은 값이 올 수 없음.</returns>
    public int GetFishTombStoneAutoClearDay()
    {
        // Example: lifeTime -172800 gives 432000 / 86400 = 5, plus 1 = 6 days; below -604800 the
        // division rounds toward zero and the clamp lifts the result to 1.
        int nDay = ((604800 + this.lifeTime) / 86400) + 1;
        if (nDay < 1)
            nDay = 1;
        return nDay;
    }

    /// <summary>
    /// FFIndex selects a multiplier (0-4 valid, others throw); the base amount comes from table
    /// element 603000050 indexed by fish grade.
    /// </summary>
    public void AddFishLifeTime(int FFIndex)
    {
        int[] lifeArray = {1, 2, 3, 6, 12};
        BF2TableElementData element = BF2Table.shared.GetElement_DATA(603000050);
        if (element != null)
        {
            // Example: a base of 3600 with FFIndex 3 adds 3600 * 6 = 21600.
            int addLifeTime = (element.datas[(int)this.userFishInfo.grade] as TableElementDataInt).iValue * lifeArray[FFIndex];
            if (this.GetFishState() == FISH_STATE.HAPPY)
            {
                this.lifeTime += addLifeTime;
            }else
            {
                // A non-happy fish is first reset to 345600, exactly the HAPPY threshold, so any
                // positive amount makes it HAPPY.
                this.lifeTime = 345600 + addLifeTime;
            }
            if (this.lifeTime > 604800)
                this.lifeTime = 604800;
            // Counted only when the table element exists, so food without that element changes
            // nothing.
            this.eatFoodCount++;
        }
    }

    /// <summary>
    /// Affection tier from meals eaten: over 30 gives 2, over 10 gives 1, otherwise 0.
    /// </summary>
    public int FishAffectionIndex()
    {
        if (this.eatFoodCount > 30)
            return 2;
        if (this.eatFoodCount > 10)
            return 1;
        return 0;
    }
}

[Serializable]
public class AquariumInfo
{
    public Dictionary<ulong, CatchedFishInfo> dicCatchedFishInfo = new Dictionary<ulong, CatchedFishInfo>(); // 여러 마리의 물고기
    /// <summary>
    /// Overwritten with 5 - Grade by LoadObjectFromServer.
    /// </summary>
    public byte sizeLevel = 4;

    public bool bLoadedFromServer = false;

    public bool enabled;

    public uint pointFish;
    public uint pointItem;
    public uint pointComm;

    /// <summary>
    /// Default background and lighting ids, also restored on every LoadObjectFromServer before
    /// server items override them.
    /// </summary>
    public uint backgroundID = 140200010;
    public uint lightingID = 140500010;
    public Dictionary<ulong, ItemSlotInfo> dicItemSlotInfo = new Dictionary<ulong, ItemSlotInfo>();

    public AquariumInfo(){}

    /// <summary>
    /// Returns null once the aquarium holds 100 items; otherwise takes the next lower virtual SN,
    /// retrying recursively while that SN is already a key, and stores a default slot under it.
    /// </summary>
    public ItemSlotInfo CreateVirtualItem(uint itemID, int order)
    {
        if (this.dicItemSlotInfo.Count >= 100)
        {
            return null;
        }
        
        AquariumData.virtualSN--;
        if (this.dicItemSlotInfo.ContainsKey(AquariumData.virtualSN))
        {
            return this.CreateVirtualItem(itemID, order);
        }

        ItemSlotInfo tmp = new ItemSlotInfo();
        tmp.SetItemSlotInfoDefault(itemID, order);
        tmp.sn = AquariumData.virtualSN;
        this.dicItemSlotInfo.Add(AquariumData.virtualSN, tmp);
        return tmp;
    }

    /// <summary>
    /// Ascending by sortOrder, across all layers.
    /// </summary>
    private static Comparison<ItemSlotInfo> ap = 
        delegate(ItemSlotInfo x, ItemSlotInfo y)
        {
            return x.sortOrder.CompareTo(y.sortOrder);
        };

    /// <summary>
    /// When any sortOrder exceeds 9,000,000, renumbers every item 0..n-1 in sorted order so values
    /// stay well below ServerLayerSeq's 10,000,000 boundary; otherwise nothing changes. List.Sort
    /// is not stable, so equal sort orders may swap.
    /// </summary>
    public void AdjustSortOrder()
    {
        List<ItemSlotInfo> orderList = new List<ItemSlotInfo>();
        orderList.InsertRange(0, this.dicItemSlotInfo.Values);
        orderList.Sort(AquariumInfo.ap);

        bool bNeedAdjust = false;
        foreach (ItemSlotInfo testInfo in orderList)
        {
            if (testInfo.sortOrder > 9000000)
            {
                bNeedAdjust = true;
                break;
            }
        }

        if (bNeedAdjust)
        {
            int i = 0;
            foreach (ItemSlotInfo slotItem in orderList)
            {
                slotItem.sortOrder = i++;
            }
        }
    }

    /// <summary>
    /// Objects load before fish, and bLoadedFromServer is set only after both finish.
    /// </summary>
    public void LoadFromServer(Aquarium aquarium, bool bMyAquarium)
    {
        this.enabled = true;
        this.LoadObjectFromServer(aquarium, bMyAquarium);
        this.LoadFishFromServer(aquarium, bMyAquarium);
        this.bLoadedFromServer = true;
    }

    public void LoadObjectFromServer(Aquarium aquarium, bool bMyAquarium)
    {
        this.enabled = true; 
        // Example: Grade 1 gives sizeLevel 4.
        this.sizeLevel = (byte)(5 - aquarium.Grade);
        if (this.sizeLevel < 0)
            this.sizeLevel = 0;
        
		this.pointFish = 0;
		this.pointItem = 0;
		this.pointComm = 0;
		
		this.backgroundID = 140200010;
		this.lightingID = 140500010;

        // Ends as the highest sortOrder among kept F1 items (at least 1), so unplaced new items
        // are appended above them.
        int i = 1;
        List<ItemSlotInfo> slotInfosToRemove = new List<ItemSlotInfo>();
        // Removals are collected first because a Dictionary cannot be changed while it is being
        // enumerated.
        foreach (ItemSlotInfo loadedSlotInfo in dicItemSlotInfo.Values)
        {
            if (aquarium.PositionedItems.ContainsKey(loadedSlotInfo.sn) == false)
            {
                slotInfosToRemove.Add(loadedSlotInfo);
                continue;
            }

            if (loadedSlotInfo.nLayer == BF2STAGE_LAYER.F1)
            {
                if (i < loadedSlotInfo.sortOrder)
                    i = loadedSlotInfo.sortOrder;
            }
        }

        foreach (ItemSlotInfo info in slotInfosToRemove)
        {
            this.dicItemSlotInfo.Remove(info.sn);
        }

        PositionedObject[] positionedObjects = new PositionedObject[aquarium.PositionedItems.Count];
		aquarium.PositionedItems.Values.CopyTo(positionedObjects, 0);
		
		foreach (PositionedObject serverObject in positionedObjects) {
			// BG and SHINE items replace the background and lighting ids, the last one enumerated
			// winning; OBJECT and PATTERN_OBJECT become slots; other types are ignored.
			switch (BF2TableElementObjEnv.GetAquaItemType(serverObject.ItemCode)) {
            case AQUA_ITEM_TYPE.BG:
				backgroundID = serverObject.ItemCode;
				break;
			case AQUA_ITEM_TYPE.SHINE:
				lightingID = serverObject.ItemCode;
				break;
			case AQUA_ITEM_TYPE.OBJECT:
                case AQUA_ITEM_TYPE.PATTERN_OBJECT:
                    if (!this.dicItemSlotInfo.ContainsKey(serverObject.SN))
                    {
                        ItemSlotInfo info = new ItemSlotInfo();
                        info.sn = serverObject.SN;
                        info.id = serverObject.ItemCode;
                        info.ServerPosXAndFlip = serverObject.PosX;
		                info.ServerPosY = serverObject.PosY;
                        
                        // Position -1000/-1000 marks an item never placed: it goes on F1 at the
                        // next sort order with rateIndex 3 instead of using the server layer and
                        // scale.
                        if (serverObject.PosY == -1000 && 
                            serverObject.PosX == -1000)
                        {
                            info.nLayer = BF2STAGE_LAYER.F1;
		                    info.rateIndex = 3;
		                    i++;
		                    info.sortOrder = i;
                        }
                        else
                        {
                            info.ServerLayerSeq = serverObject.LayerAndSeq;
		                    info.rateIndex = serverObject.Scale;
                        }
                        this.dicItemSlotInfo.Add(info.sn, info);
                    }
                    else
                    {
                        // An existing local slot wins: when its encoded values differ from the
                        // server's, they are sent to the server (own aquarium, logged in), and the
                        // server values are not applied locally.
                        ItemSlotInfo info = this.dicItemSlotInfo[serverObject.SN];
                        if (info.ServerPosXAndFlip != serverObject.PosX
                            || info.ServerPosY != serverObject.PosY
                            || info.ServerLayerSeq != serverObject.LayerAndSeq )
                        {
                            if( BFProxyServer.shared.Server.IsLogin && bMyAquarium )
                            {
                                BFProxyServer.shared.Server.AquariumBox.PositionItem(aquarium.AquaNum,
                                                                                     serverObject.SN,
                                                                                     info.ServerPosXAndFlip,
                                                                                     info.ServerPosY,
                                                                                     info.rateIndex,
                                                                                     info.ServerLayerSeq);
                                Debug.Log("AquariumObject Position Updated!!!!!!!!!!!!");
                            }
                        }
                    }
                    break;
			}
		}
    }

    public void LoadFishFromServer(Aquarium aquarium, bool bMyAquarium)
    {
        this.enabled = true;

        // Fish the server no longer lists are removed locally first, again via a separate list.
        List<CatchedFishInfo> fishToRemove = new List<CatchedFishInfo>();
        foreach (CatchedFishInfo info in this.dicCatchedFishInfo.Values)
        {
            if (!aquarium.CaughtFishes.ContainsKey(info.sn))
                fishToRemove.Add(info);
        }

        foreach (CatchedFishInfo removeInfo in fishToRemove)
        {
            this.dicCatchedFishInfo.Remove(removeInfo.sn);
        }

        foreach (ElmeMex.Game.BigFish2.CaughtFish caughtFish in aquarium.CaughtFishes.Values)
        {
            if (!this.dicCatchedFishInfo.ContainsKey(caughtFish.SN))
            {
				// A fish queued in listTomstoneAutoClearedSN is not added; the server is sent
				// state 0/0 and the SN leaves the queue.
				if (bMyAquarium && UserAquariumInfo.Shared().GetAquariumData().listTomstoneAutoClearedSN.Contains(caughtFish.SN))
                {
                        // 서버에서 밀린 Tomstone 들을 날려버리기.
						BFProxyServer.shared.Server.ChangeFishState(aquarium.AquaNum, caughtFish.SN,
                                              	0, 0);

                        UserAquariumInfo.Shared().GetAquariumData().listTomstoneAutoClearedSN.Remove(caughtFish.SN);
                }
                else
                {
					CatchedFishInfo info = new CatchedFishInfo();
					
					info.sn = caughtFish.SN;
                    info.userFishInfo.fishID = caughtFish.FishCode;
                    // The server grade starts at 1 and the enum at 0.
                    info.userFishInfo.grade = (enFISH_GRADE)(caughtFish.FishGrade-1);
                    // Length and weight arrive in hundredths and are divided as decimals before
                    // the float cast.
                    info.userFishInfo.fLength = (float)(caughtFish.Length / 100m);
                    info.userFishInfo.fWeight = (float)(caughtFish.Weight / 100m);
					info.ServerLifeTime = caughtFish.RemainedLifeTime;
	                info.eatFoodCount = caughtFish.CntEaten;

                    // lifeTime 432000 corresponds to server value 1036800; with no meals eaten the
                    // fish counts as new.
                    if (info.lifeTime == 432000 && info.eatFoodCount == 0)
                        info.bIsNewFish = true;

					this.dicCatchedFishInfo.Add(info.sn, info);

					// A fish that arrives dead in the player's own aquarium is reported with 0/0
					// and removed right after being added.
					if (bMyAquarium && info.ServerLifeTime == 0 )
					{
						BFProxyServer.shared.Server.ChangeFishState(aquarium.AquaNum, caughtFish.SN, 
						                                                0, 0);
						this.dicCatchedFishInfo.Remove(caughtFish.SN);
					}
                }
            }
            else
            {
                // The local entry is authoritative; other players' aquariums are not touched
                // beyond this point.
                CatchedFishInfo info = this.dicCatchedFishInfo[caughtFish.SN];

				if (bMyAquarium == false)
					continue;

				if (info.ServerLifeTime == 0)
				{
					BFProxyServer.shared.Server.ChangeFishState(aquarium.AquaNum, caughtFish.SN, 
																0, 0);
					this.dicCatchedFishInfo.Remove(caughtFish.SN);
				}
				else if (Mathf.Abs((int)info.ServerLifeTime - (int)caughtFish.RemainedLifeTime) > 3600
                		|| info.eatFoodCount != caughtFish.CntEaten)
                {
                    BFProxyServer.shared.Server.ChangeFishState(aquarium.AquaNum, info.sn, 
                                                            info.ServerLifeTime, (byte)info.eatFoodCount);
                }
            }
        }
    }

}


[Serializable]
public class AquariumData
{
    /// <summary>
    /// Static, so every AquariumInfo draws from one descending counter; the first virtual SN is
    /// ulong.MaxValue - 1.
    /// </summary>
    public static ulong virtualSN = ulong.MaxValue;

    public long aquariumElapsedTicks;
	public byte activeAquariumIndex = 0;
	
	public byte aquaJoinCount = 0;
	
	/// <summary>
	/// Three aquariums; index 0 is the main one.
	/// </summary>
	public AquariumInfo[] aquariumAll = new AquariumInfo[3];             // 전체 아쿠아리움 정보	
	public List<FishFoodInfo> listFishFood = new List<FishFoodInfo>();
    /// <summary>
    /// Consumed and emptied by LoadFishFromServer.
    /// </summary>
    public List<ulong> listTomstoneAutoClearedSN = new List<ulong>();
	public Dictionary<int, int> DicObjectRateLevel = new Dictionary<int, int>();

    public DateTime lastFishLifeCheckDateTime = DateTime.UtcNow;
	
	public AquariumData()
	{
		this.InitAquarium();
	}

    public void SetFishFoodList(List<FishFoodInfo> listFFInfo)
    {
        this.listFishFood = listFFInfo;
    }
	
	/// <summary>
	/// Replaces all three aquariums with fresh ones; the Dictionary.Add calls throw on a second
	/// call on the same instance, so it runs once, from the constructor.
	/// </summary>
	public void InitAquarium()
	{
		for (int i = 0; i < this.aquariumAll.Length; ++i)
		{
			this.aquariumAll[i] = new AquariumInfo();
		}
		
		// 메인 아쿠아리움은 살 필요 없이 켜주고, 크기 레벨을 1 로 초기화해줌.
		this.SetAquaInfoEnabled(0, true);
		this.SetAquaInfoSizeLevel(0, 1);
		
		this.DicObjectRateLevel.Add(1, 40);
		this.DicObjectRateLevel.Add(2, 50);
		this.DicObjectRateLevel.Add(3, 60);
		this.DicObjectRateLevel.Add(4, 80);
		this.DicObjectRateLevel.Add(5, 100);
	}
	
    public CatchedFishInfo SmartAddCatchedFishAquarium(int aquariumIndex, CatchedFishInfo catchF)
    {
        return null;
    }
	
	//! 아이템 보유정보리스트 디비 및 화면에 표시된 순서대로 나열하기 위한 비교코드.
	public int CompareFishFood(FishFoodInfo first, FishFoodInfo sec)
	{
		// Ascending by id, usable as a List.Sort comparison.
		return first.id.CompareTo(sec.id);
	}
	
    //! 아쿠아리움을 사용할 것인지 설정하는 함수.
    /*! 3개의 아쿠아리움을 언제든지 끄고 킬 수 있도록 설정해 놓았다.
     * \param aquaIndex 아쿠아리움 인덱스
     * \param enabled 활성화 여부
     */
    public void SetAquaInfoEnabled(int aquaIndex, bool enabled)
    {
        // aquaIndex must be 0-2, otherwise the array access throws; the same holds for the setters
        // below.
        this.aquariumAll[aquaIndex].enabled = enabled;
    }

    //! 아쿠아리움 사이즈를 설정하는 함수.
    /*!
     * \param aquaIndex 아쿠아리움 인덱스
     * \param ID 사이즈 ID
     */
    public void SetAquaInfoSizeLevel(int aquaIndex, byte ID)
    {
        this.aquariumAll[aquaIndex].sizeLevel = ID;
    }

    //! 아쿠아리움 바탕화면 설정
    public void SetAquaInfoBackground(int aquaIndex, uint ID)
    {
        this.aquariumAll[aquaIndex].backgroundID = ID;
    }

    //! 아쿠아리움 조명 설정
    public void SetAquaInfoLighting(int aquaIndex, uint ID)
    {
        this.aquariumAll[aquaIndex].lightingID = ID;
    }

    //! 서버 단위로 생선정보 구한다.
	public CatchedFishInfo GetCaughtFishByServerSN(ulong sn)
	{
        // Searches aquariums in index order and returns the first match, or null.
        foreach (AquariumInfo aqInfo in this.aquariumAll)
        {
            if (aqInfo == null)
                continue;
            if (aqInfo.dicCatchedFishInfo.ContainsKey(sn))
                return aqInfo.dicCatchedFishInfo[sn];
        }
		return null;
	}
	

	//!< 로컬에 처리된 정보가 없는 아이템일 경우 기본 FishFoodInfo type의 객체를 리턴함.
	public FishFoodInfo GetFishFoodInfoByIndex(int tableIndex)
	{
		// Example: tableIndex 2 gives 504020030. When no entry matches, a zero-count object is
		// returned without being added to listFishFood.
		uint id = (uint)(504020010 + (tableIndex * 10));
		
		foreach (FishFoodInfo item in this.listFishFood)
		{
			if (item.id == id)
				return item;
		}
		
		FishFoodInfo result = new FishFoodInfo();
		result.id = id;
		result.count = 0;
		result.usedCount = 0;
		
		return result;
	}
}
