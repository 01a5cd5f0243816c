/*
 * Keeps the player's aquarium state (fish, placed items, food and timestamps) in memory, writes it
 * to an encrypted local file and reconciles it with the game server, while a second instance of
 * the same component holds another user's aquariums during a visit. Shared() picks the visit
 * instance or the main one from the static visit flag, and Awake registers each new instance and
 * reads the local file. Changes call SaveToLocal, which only raises a flag; FixedUpdate then does
 * a single write through Save. SyncToServer either syncs at once from the cached server aquarium
 * box or requests that box; in the second case ServerEventHandler counts the detail replies and
 * finishes the sync before it invokes the stored result callback.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.IO;

using ElmeMex.Game.BigFish2;

public class UserAquariumInfo : BFPacketHandler
{
    /// <summary>
    /// The join counter wraps when it reaches MAX, so AddAquariumJoinCount only ever returns 0, 1
    /// or 2.
    /// </summary>
    public enum JOIN_COUNT { MAX = 3 }

    /// <summary>
    /// Static, so it decides for every caller which instance Shared() returns and whether Awake
    /// registers a new component as the main instance or the visit instance.
    /// </summary>
    protected static bool bVisitMode = false;

    /// <summary>
    /// The player's own instance, set in Awake when not in visit mode and cleared in OnDestroy.
    /// </summary>
    protected static UserAquariumInfo shared = null;
    /// <summary>
    /// Instance holding the visited user's aquariums; Shared() creates it on demand and it is
    /// destroyed when visit mode is turned off.
    /// </summary>
    protected static UserAquariumInfo sharedVisit = null;
    /// <summary>
    /// The visited user's data, used for the point total and the like action; cleared when visit
    /// mode ends.
    /// </summary>
    public static UserAquarium visitUserAqaurium = null;

    /// <summary>
    /// Awake replaces it with a fresh object before the local file is read, so Load always fills an
    /// empty container.
    /// </summary>
    AquariumData aquaData = new AquariumData();
    public AquariumData GetAquariumData() { return aquaData; }

    //내 수족관 로컬 알림
    List<AquariumFishWarningLocalAlarmData> listFishWarningAlarmData = new List<AquariumFishWarningLocalAlarmData>();
    public List<AquariumFishWarningLocalAlarmData> GetListFishWarningAlarmData() { return listFishWarningAlarmData; }
    /// <summary>
    /// Seconds subtracted from a fish's remaining life to get the time its warning fires; twice
    /// this value is also the smallest spacing between fish that get separate alarms.
    /// </summary>
    int checkFishWarningTime_Term = 43200;      //12시간

    /// <summary>
    /// Set when server object or fish data should be applied again; SyncToServer consumes these
    /// flags, and ServerEventHandler sets them instead of syncing while the aquarium scene is
    /// active.
    /// </summary>
    public bool bNeedSyncAquariumObjectForServer = true;
    public bool bNeedSyncAquariumFishForServer = true;
    /// <summary>
    /// Dirty flag, set by SaveToLocal and cleared by SaveToLocal_Real, so many changes within one
    /// step cost one file write.
    /// </summary>
    bool bNeedSaveToLocal = false;
    /// <summary>
    /// True after a successful local load or write; SyncAquariumFishForServer uses it to decide
    /// whether the local fish-check time or the server's wins.
    /// </summary>
    bool bLoadedFromLocal = false;
    /// <summary>
    /// Callback handed to SyncToServer; ServerEventHandler or requestSend_GetAquariumInfo may
    /// invoke it later, so it must stay valid until the sync completes.
    /// </summary>
    System.Action<bool> actionSyncResult;

    /// <summary>
    /// Number of GET_AQUARIUM_DETAIL replies still outstanding; each reply decrements it, and the
    /// sync finishes when it reaches zero.
    /// </summary>
    int requested_AquaDetail_Count;

    public static bool GetbVisitMode() { return bVisitMode; }
    /// <summary>
    /// Turning visit mode off destroys the visit instance at once, and its OnDestroy then clears
    /// sharedVisit. Turning visit mode on creates nothing until Shared() is next called.
    /// </summary>
    public static void SetbVisitMode(bool bVisitMode_)
    {
        bVisitMode = bVisitMode_;

        if (!bVisitMode && sharedVisit != null)
        {
            GameObject.DestroyImmediate(sharedVisit.gameObject);
            visitUserAqaurium = null;
        }
    }

    //암호화 시드 값
    int encryptSeed = 12045;

    //Catched Fish의 TimeLife 시간 배속 값
    public int fishTimeLifeSpeed = 1;

    #region ---------- BFPacketHandler ----------
    /// <summary>
    /// In visit mode a missing visit instance is created by adding the component to a new
    /// GameObject; AddComponent runs Awake immediately, which stores the component in sharedVisit,
    /// so this same call can return it. Outside visit mode it returns the main instance, which is
    /// null if none exists yet.
    /// </summary>
    public static UserAquariumInfo Shared()
    {
        if (bVisitMode)
        {
            if (sharedVisit == null)
            {
                GameObject obj = new GameObject("UserAquariumInfo-Visit");
                obj.AddComponent<UserAquariumInfo>();
            }
            return sharedVisit;
        }
        return shared;
    }

    /// <summary>
    /// Always the player's own instance, whatever the visit flag; SaveToLocal_Real compares against
    /// it so only that instance writes the file.
    /// </summary>
    public static UserAquariumInfo MyShared() { return shared; }

    protected override void Awake()
    {
        base.Awake();
        if (!bVisitMode) shared = this;
        else
        {
            sharedVisit = this;
            // Only the visit instance survives scene loads; it lives until SetbVisitMode(false) or
            // the main instance's OnDestroy removes it.
            DontDestroyOnLoad(this);
        }

		aquaData = new AquariumData();
        listFishWarningAlarmData.Clear();

        // LoadFromLocal returns early in visit mode, so a visit instance starts with empty data
        // that is filled later from the server.
        LoadFromLocal();
    }

    #endregion

    /// <summary>
    /// Returns the value from before the increment. Example: a count of 2 returns 2 and stores 0; a
    /// count of 0 returns 0 and stores 1.
    /// </summary>
    public int AddAquariumJoinCount()
    {
        int nRetVal = aquaData.aquaJoinCount;

        aquaData.aquaJoinCount++;
        if (aquaData.aquaJoinCount == (int)JOIN_COUNT.MAX)
            aquaData.aquaJoinCount = 0;

        return nRetVal;
    }

    public enADD_AQUARIUM_ITEM_RESULT IncAquariumItem(uint id)
    {
		BF2TableElementObjEnv t = BF2Table.shared.GetElement_ENV(id);
        return IncAquariumItem(t);
    }
    /// <summary>
    /// Tries the active aquarium first, then indices 0 to 2 in order, skipping the active one.
    /// Example: if active index 1 rejects and index 0 accepts, the result is MOVE_OTHER_AQUARIUM;
    /// if all three reject, it is AQUARIUM_INVENTORY_FULL.
    /// </summary>
    public enADD_AQUARIUM_ITEM_RESULT IncAquariumItem(BF2TableElementObjEnv aquariumItem)
    {
        if (IncAquariumItem(aquariumItem, aquaData.activeAquariumIndex))
            return enADD_AQUARIUM_ITEM_RESULT.SUCCESS;

        for (int i = 0; i < 3; ++i)
        {
            if (i == (int)aquaData.activeAquariumIndex) continue;
            if (IncAquariumItem(aquariumItem, i))
                return enADD_AQUARIUM_ITEM_RESULT.MOVE_OTHER_AQUARIUM;
        }

        return enADD_AQUARIUM_ITEM_RESULT.AQUARIUM_INVENTORY_FULL;
    }
    /// <summary>
    /// Background and lighting items replace the aquarium's current ID and always succeed. Aqua
    /// manager items change nothing but still report success. Every other item becomes a new slot
    /// placed in front of the existing F1-layer items.
    /// </summary>
    bool IncAquariumItem(BF2TableElementObjEnv aquariumItem, int activeAquariumIndex)
    {
        // Items without item info fail for every aquarium, so the public overload ends with the
        // inventory-full result.
        if (aquariumItem.ItemInfo == null)
            return false;

        AquariumInfo aqua = aquaData.aquariumAll[activeAquariumIndex];

        AQUA_ITEM_TYPE e = BF2TableElementObjEnv.GetAquaItemType(aquariumItem.UIID);
        switch (e)
        {
            case AQUA_ITEM_TYPE.BG:
                aquaData.aquariumAll[activeAquariumIndex].backgroundID = (uint)aquariumItem.UIID;
                break;
            case AQUA_ITEM_TYPE.SHINE:
                aquaData.aquariumAll[activeAquariumIndex].lightingID = (uint)aquariumItem.UIID;
                break;
            case AQUA_ITEM_TYPE.AQUA_MANAGER:
                break;
            default:
                // Starts at int.MinValue so that, when there are no F1 items, the increment below
                // leaves a negative value that the clamp turns into 0.
                int nMaxSortOrder = int.MinValue;
                foreach (ItemSlotInfo info in aqua.dicItemSlotInfo.Values)
                {
                    if (nMaxSortOrder < info.sortOrder)
                    {
                        //BF2Table에서의 값이 아니라 1이 맞다
                        if (info.nLayer == BF2STAGE_LAYER.F1)
                            nMaxSortOrder = info.sortOrder;
                    }
                }
                //다음 순서를 매긴다
                nMaxSortOrder++;
                // Example: F1 items with sort orders 2 and 5 give 6; with no F1 items,
                // int.MinValue + 1 is clamped to 0.
                if (nMaxSortOrder < 0) nMaxSortOrder = 0;

                // A null result means this aquarium did not take the item, and the public overload
                // then tries the next aquarium.
                ItemSlotInfo invItemInfo = aquaData.aquariumAll[activeAquariumIndex].CreateVirtualItem(aquariumItem.UIID, nMaxSortOrder);
                if(invItemInfo == null)
                    return false;

                // Only the placed-item path schedules a save here; background and lighting changes
                // wait for a later save.
                SaveToLocal();
                break;
        }

        return true;
    }

    #region Notification

    /// <summary>
    /// 로컬에서 활용하고 있는 FishLifeTime 변수 값이 필요함. - UpdateFishLifeTime 함수 필요
    /// </summary>
    public void CalculateFishWarningLocalAlarmData()
    {
		// The visit instance holds another user's fish, so it schedules no alarms.
		if (sharedVisit == this)
		{
            return;
		}

        // Every pending local notification is removed first, so the alarms below replace any
        // earlier set rather than adding to it.
        SENotification.shared.RemoveAllNotification(); // 주의 다른 곳에서 notification을 쓸 경우, 영향을 미칠수 있음

        // Life times are brought up to the current time first, so the remaining seconds used below
        // are current.
        UpdateFishLifeTime();
        listFishWarningAlarmData.Clear();

        List<CatchedFishInfo> listFishInfo = new List<CatchedFishInfo>();
        int totalCount = 0;
        int deadCount = 0;

        //모든 수족관을 체크한다. (TimeLife가 짧은 순으로...)
        foreach (AquariumInfo aqua in aquaData.aquariumAll)
        {
            if (!aqua.enabled) break;

            // Fish with ID 0 are ignored; dead fish are counted but not kept, so only living fish
            // can get alarms.
            foreach (CatchedFishInfo fishInfo in aqua.dicCatchedFishInfo.Values)
            {
                if (fishInfo.userFishInfo.fishID > 0)
                {
                    listFishInfo.Add(fishInfo);
                    if (listFishInfo[listFishInfo.Count - 1].GetFishState() == FISH_STATE.DEAD)
                    {
                        listFishInfo.RemoveAt(listFishInfo.Count - 1);
                        deadCount += 1;
                    }
                    totalCount += 1;
                }
            }
        }

        Debug.Log("totalCount: " + totalCount.ToString());
        Debug.Log("liveCount: " + (totalCount - deadCount).ToString());
        Debug.Log("removeCount: " + deadCount.ToString());

        if (listFishInfo.Count <= 0) return;

        //lifeTime으로 정렬한다.
        listFishInfo.Sort((CatchedFishInfo x, CatchedFishInfo y) => { return x.lifeTime.CompareTo(y.lifeTime); });
        int fishWarningTime_Term = 0;
        // Drops fish whose warning time would already be past (remaining life not greater than the
        // offset) until one remains whose warning lies ahead. Example: 40000 seconds left gives
        // -3200 and is dropped; 50000 gives an alarm 6800 seconds from now.
        while (listFishInfo.Count > 0)
        {
            fishWarningTime_Term = listFishInfo[0].lifeTime - checkFishWarningTime_Term;
            if (fishWarningTime_Term > 0)
            {
                if (fishWarningTime_Term < 300) fishWarningTime_Term = 300;     //최소 5분 본다.
                break;
            }
            listFishInfo.RemoveAt(0);
        }
        // Every living fish was within the offset, so no alarm is scheduled.
        if (listFishInfo.Count <= 0)
            return;

        //알림 시간을 만든다.
        listFishWarningAlarmData.Add(new AquariumFishWarningLocalAlarmData( System.DateTime.UtcNow.AddSeconds(fishWarningTime_Term)));
        int minimum = fishWarningTime_Term;
        // A later fish gets its own alarm only if its remaining life is at least the last alarm
        // delay plus twice the offset. Example: lifetimes 50000, 100000 and 200000 give alarms at
        // 6800, then 56800 (100000 ≥ 93200), then 156800 (200000 ≥ 143200) seconds from now.
        for (int i = 1; i < listFishInfo.Count; ++i)
        {
			if ( listFishInfo [ i ].lifeTime >= minimum + checkFishWarningTime_Term*2 )
			{
				minimum = listFishInfo [ i ].lifeTime - checkFishWarningTime_Term;
            	listFishWarningAlarmData.Add(new AquariumFishWarningLocalAlarmData(System.DateTime.UtcNow.AddSeconds(minimum)));
			}
        }

        //실제 알림을 추가한다.
		foreach ( var item in listFishWarningAlarmData )
		{
			//MSGID-WAR
			string title = BF2Table.shared.GetElement_STRING(404020030).GetString();
			string body = BF2Table.shared.GetElement_STRING(404020040).GetRandomString();
			// Each alarm uses the same title and a body picked by GetRandomString; all are
			// registered as FISH_LIFE notifications at UTC times.
			SENotification.shared.LocalNotificationAtUTCTime(item.fishWarningDateTime, title, body, enLOCAL_NOTIFICATION_TYPE.FISH_LIFE);
		}
    }

    private void AddFishElementCheck(ref int index, ref int minimumLifeTime, List<CatchedFishInfo> list)
    {
        int oldIndex = int.MinValue;
        int newIndex = int.MinValue;
        for (int i = index; i < list.Count; ++i)
        {
            if (minimumLifeTime + checkFishWarningTime_Term * 2 > list[i].lifeTime)
                oldIndex = i;
            else
            {
                newIndex = i;
                break;
            }
        }

        //기존 것에 포함되는 경우
        if (oldIndex < 0)
        {
            //orignal: 기존 알림에 추가되지 않았을 경우
            if (newIndex < 0) return;
            listFishWarningAlarmData.Add(new AquariumFishWarningLocalAlarmData(System.DateTime.UtcNow.AddSeconds(list[newIndex].lifeTime)));

            minimumLifeTime = list[newIndex].lifeTime;
            index = newIndex;
        }
        else
        {
            listFishWarningAlarmData.Add(new AquariumFishWarningLocalAlarmData(System.DateTime.UtcNow.AddSeconds(minimumLifeTime + checkFishWarningTime_Term)));

            minimumLifeTime = minimumLifeTime + checkFishWarningTime_Term;
            index = oldIndex;
        }
    }

    #endregion Notification

    #region NET
    /// <summary>
    /// Writes a version number, the modified time and the encrypted account ID, then for each
    /// aquarium its fields, fish and item slots, then food, totals and timestamps. Load reads
    /// exactly this order, so a field added here must be added there at the same position and
    /// guarded by the version.
    /// </summary>
    public bool Save(BinaryWriter binaryWriter)
    {
        // Load refuses any value up to 1000000010 and compares against 1000000012 and 1000000013
        // to decide which later fields exist, so a change of format needs a higher number here.
        binaryWriter.Write(1000000013);
        BF2FilePath.SaveModifiedTime(binaryWriter);

        // The same seed is passed on load; changing it makes files written earlier fail
        // LoadEncryptID_PreventDataVerify.
        AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);

        // 주의 : store 를 참조 하기 때문에 값을 세팅할 때 주의가 필요하다.
        foreach (AquariumInfo aquaInfo in aquaData.aquariumAll)
        {
            binaryWriter.Write(aquaInfo.enabled);
            binaryWriter.Write(aquaInfo.sizeLevel);
            // Each count comes before its records so Load knows how many to read.
            binaryWriter.Write(aquaInfo.dicCatchedFishInfo.Count);
            
            foreach (CatchedFishInfo fish in aquaInfo.dicCatchedFishInfo.Values)
            {
                binaryWriter.Write(fish.sn);
                binaryWriter.Write(fish.userFishInfo.fishID);
                binaryWriter.Write((int)fish.userFishInfo.grade);
                binaryWriter.Write(fish.userFishInfo.fWeight);
                binaryWriter.Write(fish.userFishInfo.fLength);
                binaryWriter.Write(fish.lifeTime);
                binaryWriter.Write(fish.eatFoodCount);
                binaryWriter.Write(fish.happyTime);

                //버젼 1000000012에 추가
                binaryWriter.Write(fish.strFishNickName);
            }

            binaryWriter.Write(aquaInfo.backgroundID);
            binaryWriter.Write(aquaInfo.lightingID);

            binaryWriter.Write(aquaInfo.dicItemSlotInfo.Count);
            foreach (ItemSlotInfo itemSlot in aquaInfo.dicItemSlotInfo.Values)
            {
                binaryWriter.Write(itemSlot.sn);
                binaryWriter.Write(itemSlot.id);
                binaryWriter.Write((int)itemSlot.nLayer);
                binaryWriter.Write(itemSlot.sortOrder);
                binaryWriter.Write(itemSlot.posX);
                binaryWriter.Write(itemSlot.posY);
                binaryWriter.Write(itemSlot.flip);
                binaryWriter.Write(itemSlot.rateIndex);
            }

            //점수
            binaryWriter.Write(aquaInfo.pointFish);
            binaryWriter.Write(aquaInfo.pointItem);
            binaryWriter.Write(aquaInfo.pointComm);
        }

        //먹이
        binaryWriter.Write(aquaData.listFishFood.Count);
        foreach (FishFoodInfo foodInfo in aquaData.listFishFood)
        {
            binaryWriter.Write(foodInfo.id);
            binaryWriter.Write(foodInfo.count);
            binaryWriter.Write(foodInfo.usedCount);
        }

        // A zero int is kept in the layout; Load reads it and discards it.
        int supplementZero = 0;
        binaryWriter.Write(supplementZero);
        binaryWriter.Write(aquaData.aquariumElapsedTicks);
        binaryWriter.Write(aquaData.activeAquariumIndex);
        binaryWriter.Write(aquaData.aquaJoinCount);

        //버젼 1000000003부터 사용하는 데이터
        binaryWriter.Write(aquaData.lastFishLifeCheckDateTime.Ticks);

        //버젼 1000000010에 추가
        binaryWriter.Write(aquaData.listTomstoneAutoClearedSN.Count);
        foreach (ulong sn in aquaData.listTomstoneAutoClearedSN)
        {
            binaryWriter.Write(sn);
        }


        return true;
    }

    /// <summary>
    /// Returns false for an old version, a modified-time mismatch or a failed account check, in
    /// each case before it touches aquarium data. After those checks pass it overwrites the
    /// aquariums in place and appends food, so it expects the fresh data created in Awake.
    /// </summary>
    public bool Load(SEBinaryReader binaryReader)
    {
        int version = binaryReader.ReadInt32();
        // Files written as version 1000000010 or earlier are refused, and the instance keeps the
        // empty data from Awake.
        if (version <= 1000000010) return false;

		if ( !BF2FilePath.LoadModifiedTime ( binaryReader ) ) return false;

        if (!AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader))
            return false;

        foreach (AquariumInfo aquaInfo in aquaData.aquariumAll)
        {
            aquaInfo.enabled = binaryReader.ReadBoolean();
            aquaInfo.sizeLevel = binaryReader.ReadByte();

            int count = binaryReader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                CatchedFishInfo fish = new CatchedFishInfo();
                fish.sn = binaryReader.ReadUInt64();
                fish.userFishInfo.fishID = binaryReader.ReadUInt32();
                fish.userFishInfo.grade = (enFISH_GRADE)binaryReader.ReadInt32();
                fish.userFishInfo.fWeight = binaryReader.ReadSingle();
                fish.userFishInfo.fLength = binaryReader.ReadSingle();
                fish.lifeTime = binaryReader.ReadInt32();
                fish.eatFoodCount = binaryReader.ReadInt32();
                fish.happyTime = binaryReader.ReadInt32();

                //버젼 1000000012에 추가
                if (version >= 1000000012)
                    fish.strFishNickName = binaryReader.ReadString();

                // Duplicate serial numbers keep the first record read and skip the later ones.
                if( !aquaInfo.dicCatchedFishInfo.ContainsKey ( fish.sn ) )
                    aquaInfo.dicCatchedFishInfo.Add ( fish.sn, fish );
            }

            aquaInfo.backgroundID = binaryReader.ReadUInt32();
            // A zero background or lighting ID is replaced by a fixed table ID, so every loaded
            // aquarium has one.
            if (aquaInfo.backgroundID == 0)
                aquaInfo.backgroundID = 140200010;

            aquaInfo.lightingID = binaryReader.ReadUInt32();
            if (aquaInfo.lightingID == 0)
                aquaInfo.lightingID = 140500010;

            count = binaryReader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                ItemSlotInfo itemSlot = new ItemSlotInfo();
                itemSlot.sn = binaryReader.ReadUInt64();
                itemSlot.id = binaryReader.ReadUInt32();
                itemSlot.nLayer = (BF2STAGE_LAYER)binaryReader.ReadInt32();
                itemSlot.sortOrder = binaryReader.ReadInt32();
                itemSlot.posX = binaryReader.ReadSingle();
                itemSlot.posY = binaryReader.ReadSingle();
                itemSlot.flip = binaryReader.ReadSByte();
                itemSlot.rateIndex = binaryReader.ReadInt32();

                // A zero rate index is read as 3.
                if (itemSlot.rateIndex == 0) itemSlot.rateIndex = 3;

                if( !aquaInfo.dicItemSlotInfo.ContainsKey ( itemSlot.sn ) )
                    aquaInfo.dicItemSlotInfo.Add ( itemSlot.sn, itemSlot );
            }

            //수족관 점수
            aquaInfo.pointFish = binaryReader.ReadUInt32();
            aquaInfo.pointItem = binaryReader.ReadUInt32();
            aquaInfo.pointComm = binaryReader.ReadUInt32();
        }

        //먹이
        int foodCount = binaryReader.ReadInt32();
        for (int i= 0; i < foodCount; ++i)
        {
            FishFoodInfo foodInfo = new FishFoodInfo();
            foodInfo.id = binaryReader.ReadUInt32();
            foodInfo.count = binaryReader.ReadInt32();
            foodInfo.usedCount = binaryReader.ReadInt32();

            aquaData.listFishFood.Add(foodInfo);
        }

        int supplementZero = binaryReader.ReadInt32();
        aquaData.aquariumElapsedTicks = binaryReader.ReadInt64();
        aquaData.activeAquariumIndex = binaryReader.ReadByte();
        aquaData.aquaJoinCount = binaryReader.ReadByte();

        // Join counts from files older than 1000000013 are reset to 0.
        if (version < 1000000013)
            aquaData.aquaJoinCount = 0;

        //버젼 1000000003부터 새로 추가 되는 데이터
        aquaData.lastFishLifeCheckDateTime = new System.DateTime(binaryReader.ReadInt64());

        //버젼 1000000010에 추가
        int listTomstoneAutoClearedSNCount = binaryReader.ReadInt32();
        // Cleared before reading so the list holds only the file's entries.
        aquaData.listTomstoneAutoClearedSN.Clear();
        for (int i = 0; i < listTomstoneAutoClearedSNCount; ++i)
        {
            aquaData.listTomstoneAutoClearedSN.Add(binaryReader.ReadUInt64());
        }

        binaryReader.Close();
        return true;
    }
    #endregion

    #region Point

    /// <summary>
    /// The visit instance reports the visited user's total, or 0 if none was received; the main
    /// instance reports the total stored in the profile.
    /// </summary>
    public ulong GetTotalAquariumPoint()
    {
        if(sharedVisit == this)
        {
            if (visitUserAqaurium == null)
                return 0;

			return visitUserAqaurium.PointAqua;
        }
        return UserProfileInfo.shared.aquaPoint;
    }

    ulong GetTotalFishPoint_AND_ItemPoint()
    {
        ulong retFishPoint = 0;
        ulong retItemPoint = 0;
					
		BF2TableElementObjEnv element = null;
        foreach (AquariumInfo aquaInfo in aquaData.aquariumAll)
        {
            foreach (CatchedFishInfo fishInfo in aquaInfo.dicCatchedFishInfo.Values)
            {
                if (fishInfo.userFishInfo.fishID <= 0)
                    break;

                if (fishInfo.GetFishState() == FISH_STATE.DEAD) continue;

                retFishPoint += BF2TableElementFish.GetFishPoint(fishInfo.userFishInfo.fishID, fishInfo.userFishInfo.grade, fishInfo.userFishInfo.fWeight);
            }

            foreach (ItemSlotInfo itemInfo in aquaInfo.dicItemSlotInfo.Values)
            {
                if (itemInfo.id <= 0)
                    break;

                element = BF2Table.shared.GetElement_ENV(itemInfo.id);
				if ( element != null && element.ItemInfo != null )
					retItemPoint += (ulong)element.ItemInfo.BuyPrice;
            }

            //배경
            element = BF2Table.shared.GetElement_ENV(aquaInfo.backgroundID);
			if (element != null && element.ItemInfo != null)
            	retItemPoint += (ulong)element.ItemInfo.BuyPrice;

            element = BF2Table.shared.GetElement_ENV(aquaInfo.lightingID);
			if (element != null && element.ItemInfo != null)
            	retItemPoint += (ulong)element.ItemInfo.BuyPrice;
        }

        return retFishPoint + retItemPoint;
    }

    //Activity 현재 상황
    ulong GetTotalActivityPoint()
    {
        return 0;
    }
    #endregion

    /// <summary>
    /// Destroying the main instance also ends visit mode, which destroys the visit instance, so no
    /// visit data outlives the player's own instance.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (this == shared)
        {
            shared = null;

            if (sharedVisit != null)
                SetbVisitMode(false);
        }

        if (this == sharedVisit) sharedVisit = null;
    }

    #region Save Load
    /// <summary>
    /// Only marks the data dirty; the write happens in the next FixedUpdate, so callers can call
    /// this as often as they like.
    /// </summary>
    public void SaveToLocal()
    {
        bNeedSaveToLocal = true;
    }

    /// <summary>
    /// Runs every fixed step and does at most one write, and only when the data is dirty.
    /// </summary>
    void FixedUpdate()
    {
        //쓰기 횟수 줄일 곳 한 곳으로
        if (bNeedSaveToLocal)
            SaveToLocal_Real();
    }

    /// <summary>
    /// Completes the achievement as soon as one aquarium's fish count, plus the fish kept from the
    /// current stage when bKeepFish is true, reaches that aquarium's capacity for its size level.
    /// Example: capacity 10, 8 fish and 2 kept fish complete it.
    /// </summary>
    public void CheckAquariumFishFullStateAchievement(bool bKeepFish)
    {
        if (UserAchievement.shared.GetAchievementState(701020180) != enACHIEVEMENT_STATE.COMPLETE)
        {
            int nAlreadyKeepFishCount = UserStagePlayingData.shared.GetKeepFishCount();
            if (!bKeepFish) nAlreadyKeepFishCount = 0;

            int currCount = 0;
            int maxCount = 0;
            foreach (AquariumInfo aquaInfo in Shared().GetAquariumData().aquariumAll)
            {
				maxCount = AquariumFishObjectManager.GetAquaFishMax ( aquaInfo.sizeLevel );
                currCount = aquaInfo.dicCatchedFishInfo.Count;
                if ((nAlreadyKeepFishCount + currCount) >= maxCount)
                {
                    UserAchievement.shared.SetComplete(701020180);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only the main instance writes; any other instance returns before the dirty flag is cleared.
    /// </summary>
    protected void SaveToLocal_Real()
    {
        if (this != MyShared()) return;

        bNeedSaveToLocal = false;
        // EncryptAndWrite calls Save with its writer; a successful write also counts as loaded
        // from local for the next fish sync.
        if (Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserAquariumInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
            Debug.Log("UserAquariumInfo Write Scuccess");
            bLoadedFromLocal = true;
        }
        else
            Debug.LogError("UserAquariumInfo Write Failed!");
    }

    /// <summary>
    /// Visit mode never reads the file. A missing file, a failed decryption or rejected content all
    /// leave bLoadedFromLocal false.
    /// </summary>
    public bool LoadFromLocal()
    {
        if (bVisitMode)
            return false;

        bool bSuccess = false;

        if (File.Exists(BF2FilePath.GetUserAquariumInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
            SEBinaryReader binaryReader;
            if (Cryptography.DecryptFile(out binaryReader, BF2FilePath.GetUserAquariumInfoPath(AccountInfo.shared.GetAccountFileID())))
            {
                if (Load(binaryReader))
                {
                    Debug.Log("UserAquariumInfo LoadFromLocal Success");
                    bSuccess = true;
                }
                binaryReader.Close();
            }
            else
                Debug.LogError("UserAquariumInfo LoadFromLocal Failed!");
        }
        else
        {
            Debug.Log("There is not UserAquariumInfo");
        }

        bLoadedFromLocal = bSuccess;
        return bSuccess;
    }
    #endregion

    #region sync

    /// <summary>
    /// Makes the local food list match the server's aquarium box: food the server no longer lists
    /// is dropped, server counts overwrite local ones, and food eaten locally is reported to the
    /// server.
    /// </summary>
    void SyncAquariumFoodForServer()
    {
        Debug.Log("UserAquariumInfo - SyncAquariumFoodForServer");

        if (BFProxyServer.shared.Server.AquariumBox == null)
            return;

        //없어진 아이템
        foreach (FishFoodInfo foodInfo in aquaData.listFishFood.ToArray())
        {
            if (!BFProxyServer.shared.Server.AquariumBox.Items.ContainsKey(foodInfo.id))
                aquaData.listFishFood.Remove(foodInfo);
        }

        //추가되거나 값이 바뀐 아이템
        foreach (uint id in BFProxyServer.shared.Server.AquariumBox.Items.Keys)
        {
            if (BF2TableElement.GetEquipSub(id) == enTABLE_EQUIP_SUB.FOOD_FISH)
            {
                bool bNewFood = true;
                for (int i = 0; i < aquaData.listFishFood.Count; ++i)
                {
                    if (aquaData.listFishFood[i].id == id)
                    {
                        bNewFood = false;

                        // usedCount holds food eaten locally since the last sync. The count
                        // becomes the server count minus that, clamped at 0, and the use is sent
                        // to the server. Example: server 10, used 3 gives count 7 and UseItem(id,
                        // 3).
                        if (aquaData.listFishFood[i].usedCount > 0)
                        {
                            aquaData.listFishFood[i].count = BFProxyServer.shared.Server.AquariumBox.Items[id] - aquaData.listFishFood[i].usedCount;
                            if (aquaData.listFishFood[i].count < 0) aquaData.listFishFood[i].count = 0;
                            BFProxyServer.shared.Server.AquariumBox.UseItem(id, (ushort)aquaData.listFishFood[i].usedCount);
                            aquaData.listFishFood[i].usedCount = 0;
                        }
                        else
                            aquaData.listFishFood[i].count = BFProxyServer.shared.Server.AquariumBox.Items[id];
                        break;
                    }
                }

                // Food that the server lists but the local list lacks is added with the server
                // count and no pending use.
                if (bNewFood)
                {
                    FishFoodInfo foodInfo = new FishFoodInfo();
                    foodInfo.id = id;
                    foodInfo.count = BFProxyServer.shared.Server.AquariumBox.Items[id];
                    aquaData.listFishFood.Add(foodInfo);
                }
            }
        }
        SaveToLocal();
    }

    /// <summary>
    /// Settles the last fish-check time between local data and the server, then reloads the fish
    /// for each server aquarium and rebuilds the warning alarms.
    /// </summary>
    void SyncAquariumFishForServer()
    {
        Debug.Log("UserAquariumInfo - SyncAquariumFishForServer");

        if (BFProxyServer.shared.Server.AquariumBox == null)
            return;

        bNeedSyncAquariumFishForServer = false;
        {
            // When local data was loaded, the local time wins: an empty local time is filled from
            // the server's (or with now if the server has none), and a value that differs from the
            // server's is uploaded.
            if (bLoadedFromLocal)
            {
                if (GetAquariumData().lastFishLifeCheckDateTime.Equals(new DateTime()))
                {
                    System.DateTime dtCompare = BFProxyServer.shared.Server.Me.AquaLastCheckedDate;
                    if (dtCompare.Equals(new DateTime()))
                        GetAquariumData().lastFishLifeCheckDateTime = System.DateTime.UtcNow;
                    else
                        GetAquariumData().lastFishLifeCheckDateTime = BFProxyServer.shared.Server.Me.AquaLastCheckedDate;
                }

                if (Converter.GetUlong(GetAquariumData().lastFishLifeCheckDateTime) != Converter.GetUlong(BFProxyServer.shared.Server.Me.AquaLastCheckedDate))
                {
                    BFProxyServer.shared.Server.SetUserData ( Converter.GetUlong ( GetAquariumData ().lastFishLifeCheckDateTime ) );
                    Debug.Log("FishCheckTime Ticks = " + GetAquariumData().lastFishLifeCheckDateTime.Ticks);
                }
            }
            else
            {
                // Without local data the server's time is taken, or now if the server has none.
                GetAquariumData().lastFishLifeCheckDateTime = BFProxyServer.shared.Server.Me.AquaLastCheckedDate;
                if (GetAquariumData().lastFishLifeCheckDateTime.Equals(new DateTime()))
                    GetAquariumData().lastFishLifeCheckDateTime = System.DateTime.UtcNow;
            }
        }

        AquariumData aquaData = GetAquariumData();
        foreach (KeyValuePair<byte, Aquarium> pair in BFProxyServer.shared.Server.AquariumBox.Aquariums)
        {
            Byte aqaurimNum = pair.Key;
            Aquarium aqaurim = pair.Value;

            // Server aquarium numbers beyond the local array are skipped.
            if (aqaurimNum >= aquaData.aquariumAll.Length)
                continue;

            AquariumInfo aqualInfo = aquaData.aquariumAll[aqaurimNum];
            aqualInfo.LoadFishFromServer(aqaurim, true);
        }

        // This also runs UpdateFishLifeTime, so the time passed since the check date is applied
        // right after the fish are reloaded.
        CalculateFishWarningLocalAlarmData();
    }

    /// <summary>
    /// Ages every fish by the seconds since the last check times fishTimeLifeSpeed, then stores now
    /// as the check time and schedules a save. If no positive time has passed, only the timestamp
    /// changes.
    /// </summary>
    public void UpdateFishLifeTime()
    {
        Debug.Log("UserAquariumInfo - UpdateFishLifeTime");

        System.DateTime before = GetAquariumData().lastFishLifeCheckDateTime;
        System.DateTime now = System.DateTime.UtcNow;

		int playTime = (int)(System.DateTime.UtcNow - before).TotalSeconds * fishTimeLifeSpeed;

        //업데이트 하기
        if (playTime > 0)
        {
            //모든 수족관 갱신
            for (int aquatiumIndex = 0; aquatiumIndex < aquaData.aquariumAll.Length; ++aquatiumIndex)
            {
                //fish info
                foreach (CatchedFishInfo catchedFishInfo in aquaData.aquariumAll[aquatiumIndex].dicCatchedFishInfo.Values)
                {
                    //로컬 저장만 할 경우 새로 추가된 물고기는 시간이 늘어나면 안된다.
                    if (catchedFishInfo.bIsNewFish)
                    {
                        // Fish added since the last pass skip one update and lose the new flag, so
                        // time from before they arrived is not charged to them.
                        catchedFishInfo.bIsNewFish = false;
                        continue;
                    }

                    // A living fish whose remaining life would reach zero or below is set to -1;
                    // otherwise the elapsed time is subtracted. Example: 1000 left and 1500
                    // elapsed gives -1; 5000 left gives 3500. Dead fish keep counting down.
                    if (catchedFishInfo.GetFishState() != FISH_STATE.DEAD)
                    {
                        //이미 행복 타임이면 최대 지속 총 시간을 넘기지 않는다.
                        if (catchedFishInfo.GetFishState() == FISH_STATE.HAPPY)
                        {
                            // Only the part of remaining life above this fixed threshold counts
                            // toward happy time, capped by the elapsed time. Example: 346000 left
                            // and 1000 elapsed add 400 to happyTime.
                            int n = catchedFishInfo.lifeTime - 345600;
                            if (n > 0)
                                catchedFishInfo.happyTime += Mathf.Min(n, playTime);
                        }
                        //물고기 수명 --

						//반영 후 0 이하는 -1로 조정
						if ( catchedFishInfo.lifeTime >= 0 && (catchedFishInfo.lifeTime - playTime) <= 0 )
							catchedFishInfo.lifeTime = -1;
						else
							catchedFishInfo.lifeTime -= playTime;
                    }
                    else
                    {
                        //죽은 물고기 시간 경과
                        catchedFishInfo.lifeTime -= playTime;
                    }
                }
            }
        }

        // Set even when no time has passed, so the next call measures from now.
        GetAquariumData().lastFishLifeCheckDateTime = now;
        SaveToLocal();
    }

    /// <summary>
    /// Applies food gifts to caught fish, then tells the server which gifts were taken; it needs a
    /// server that is initialized and logged in.
    /// </summary>
    void SyncCaughtFishGiftsFromServer()
    {
        if (BFProxyServer.shared.Server.IsInitialized == false || BFProxyServer.shared.Server.IsLogin == false)
            return;

        if (BFProxyServer.shared.Server.Me.CaughtFishGifts.Count == 0)
            return;

        // The gifts are copied into an array before the loop.
        CaughtFishGift[] giftList = new CaughtFishGift[BFProxyServer.shared.Server.Me.CaughtFishGifts.Count];
        BFProxyServer.shared.Server.Me.CaughtFishGifts.Values.CopyTo(giftList, 0);

        List<ulong> receiveCFGiftList = new List<ulong>();
        foreach (CaughtFishGift gift in giftList)
        {
            CatchedFishInfo fish = GetAquariumData().GetCaughtFishByServerSN(gift.CaughtFishSN);
            // Each food in a gift calls AddFishLifeTime once; gifts for dead fish are still
            // collected so the server removes them as well.
            if (fish.GetFishState() != FISH_STATE.DEAD)
            {
                //eat count 만큼 life time 증가
                for (int i = 0; i < gift.CntFood; ++i)
                    fish.AddFishLifeTime(0);
            }

            receiveCFGiftList.Add(gift.CFGiftSN);
        }

        //서버에서 가져간다.
        BFProxyServer.shared.Server.Me.ReceiveCFGift(receiveCFGiftList);
    }

    /// <summary>
    /// Replaces the local aquarium objects with the server's copy and schedules a save.
    /// </summary>
    void SyncAquariumObjectForServer()
    {
        Debug.Log("UserAquariumInfo - SyncAquariumObjectForServer");

        if (BFProxyServer.shared.Server.AquariumBox == null)
            return;

        bNeedSyncAquariumObjectForServer = false;
        // Every local aquarium is first disabled, so one the server no longer lists does not stay
        // enabled from earlier data.
        AquariumData aquaData = GetAquariumData();

        //자신이 가진 데이터를 업로드 하므로 온라인 연동 데이터를 전혀 들고 있지 않는다.
        //루프 방문시 해제를 위하여 이 동기화라는 컨셉의 체제와 별개로 지워준다.
        foreach (AquariumInfo aquaInfo in aquaData.aquariumAll)
            aquaInfo.enabled = false;

        foreach (KeyValuePair<byte, Aquarium> pair in BFProxyServer.shared.Server.AquariumBox.Aquariums)
        {
            Byte aqaurimNum = pair.Key;
            Aquarium aqaurim = pair.Value;

            // Server aquarium numbers beyond the local array are skipped.
            if (aqaurimNum >= aquaData.aquariumAll.Length)
                continue;

            AquariumInfo aqualInfo = aquaData.aquariumAll[aqaurimNum];
            aqualInfo.LoadObjectFromServer(aqaurim, true);
        }

        SaveToLocal();
    }

    /// <summary>
    /// Visit mode reports success at once. Without a cached aquarium box it sends a request and
    /// returns, and the result later comes through ServerEventHandler. Otherwise it runs gifts,
    /// then objects and fish when flagged, then food, and reports success right away.
    /// </summary>
    public void SyncToServer(System.Action<bool> actionSyncResult_)
    {
        if (bVisitMode)
        {
            if (actionSyncResult_ != null) actionSyncResult_(true);
            return;
        }

        actionSyncResult = actionSyncResult_;

        if (BFProxyServer.shared.Server.AquariumBox == null)
        {
            // RequestIfLogin passes requestSend_GetAquariumInfo a flag telling whether a
            // connection is available.
            RequestIfLogin ( requestSend_GetAquariumInfo );
        }
        else
        {
            if (BFProxyServer.shared.Server.Me.CaughtFishGifts.Count > 0)
                SyncCaughtFishGiftsFromServer();

            if (bNeedSyncAquariumObjectForServer)
                SyncAquariumObjectForServer();

            if (bNeedSyncAquariumFishForServer)
                SyncAquariumFishForServer();

            SyncAquariumFoodForServer();
            actionSyncResult(true);
        }
    }

    /// <summary>
    /// With a connection it registers the wait marker, sends the request and returns true;
    /// otherwise it reports failure to the stored callback.
    /// </summary>
    bool requestSend_GetAquariumInfo(bool bConnect)
    {
        if (bConnect)
        {
            GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_AQUARIUM_INFO);
            BFProxyServer.shared.Server.GetAquariumInfo();
            return true;
        }
        else
            actionSyncResult(false);
        return false;
    }
    #endregion

    #region SyncVisit
	//다른 사람 정보 조회
    public void GetVisitAquarimRequest ( byte aquaIndex )
    {
        // Works only on a visit instance; out-of-range or disabled aquariums are ignored. An
        // aquarium already loaded from the server just switches the UI; otherwise it is fetched
        // for the visited user by name, and the callback below applies it.
        if (UserAquariumInfo.sharedVisit == null)
            return;

        if (aquaData.aquariumAll.Length <= aquaIndex)
            return;

        if (aquaData.aquariumAll[aquaIndex].enabled == false)
            return;

        if (aquaData.aquariumAll[aquaIndex].bLoadedFromServer)
        {
            if (AquariumPlay.shared != null)
            {
                // Only AQUARIUM_1 and AQUARIUM_2 have a UI switch here.
                if (aquaIndex == (byte)AQUARIUM_NUM.AQUARIUM_1)
                    AquariumPlay.shared.AquariumUIShared.OnAquaChange2(true);
                else if (aquaIndex == (byte)AQUARIUM_NUM.AQUARIUM_2)
                    AquariumPlay.shared.AquariumUIShared.OnAquaChange3(true);
            }
        }
        else
        {
            PacketHandler_GetUserAquarium.GetUserAquarium(AquariumPlay.enterAquariumOtherUserName, aquaIndex, GetUserAquariumResult_VisitAquariumRequest);
        }
    }

    void GetUserAquariumResult_VisitAquariumRequest(UserAquarium userAquarium, List<Byte> aquas, uint retCode)
    {
        // This result code returns with no dialog; any other non-zero code shows an error dialog.
        if (retCode == 99999999) return;

		if ( retCode != 0 )
		{
			GUIGlobalDialog.Create_Confirm ( null ).Show ( 401060290 );
			return;
		}

        // The reply may arrive after visit mode has ended, and it is then dropped.
        if (!GetbVisitMode())
            return;

        if (UserAquariumInfo.Shared().GetAquariumData().aquariumAll.Length <= userAquarium.Aquarium.AquaNum )
            return;

        // Loaded into the visit instance through Shared(), at the aquarium number the server
        // returned.
        UserAquariumInfo.Shared().GetAquariumData().aquariumAll[userAquarium.Aquarium.AquaNum].LoadFromServer ( userAquarium.Aquarium, false ); //db에서 읽어온 놈들을 반영

        if (userAquarium.Aquarium.AquaNum == (byte)AQUARIUM_NUM.AQUARIUM_1)
            AquariumPlay.shared.AquariumUIShared.OnAquaChange2(true);
        else if (userAquarium.Aquarium.AquaNum == (byte)AQUARIUM_NUM.AQUARIUM_2)
            AquariumPlay.shared.AquariumUIShared.OnAquaChange3(true);

        //물고기 수 갱신
        AquariumPlay.shared.RefreshCurrentAquariumPlayTotalFishCount();
    }

	//방문 좋아요!
	public void GetVisitAquariumLikeIt()
	{
        // Needs both a visit instance and the visited user's data, whose user SN is the target of
        // the like.
        if (UserAquariumInfo.sharedVisit == null)
            return;

		if ( UserAquariumInfo.visitUserAqaurium == null )
			return;

		Request ( requestSend_LikeIt );
	}

    /// <summary>
    /// Sends a LIKE action to the visited user; without a connection it offers a retry that calls
    /// this method again. The reply is handled as DO_ACTION in ServerEventHandler.
    /// </summary>
    bool requestSend_LikeIt(bool bConnect)
    {
        if (bConnect)
        {
            GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.DO_ACTION);
            //다른 사람 USN(0), 나(0), 아이템(0), 갯수(0)
            BFProxyServer.shared.Server.DoAction(
				(byte)BF2_ACTION_TYPE.LIKE,
				UserAquariumInfo.visitUserAqaurium.UserSN, 0, 0, 0);
            return true;
        }
        else
            OpenRetryDialog(requestSend_LikeIt, null);
        return false;
    }
    #endregion

    /// <summary>
    /// Runs each aquarium's own sort-order adjustment; Save stores sortOrder as it is at the time
    /// of writing.
    /// </summary>
    public void ItemSlotInfo_AdjustSortOrder()
    {
        foreach (AquariumInfo aquaInfo in GetAquariumData ().aquariumAll)
            aquaInfo.AdjustSortOrder();
    }

    #region ServerEventHandler
    /// <summary>
    /// The base handler runs first. The visit instance handles only the like reply and disconnects,
    /// then returns; every other code drives the main instance's sync.
    /// </summary>
    protected override void ServerEventHandler(
		NOTIFY_EVENT_CODE code, 
		uint retCode, 
		object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        if (sharedVisit == this)
        {
            switch (code)
            {
                case NOTIFY_EVENT_CODE.DO_ACTION:
                    // Replies are ignored unless this instance is waiting.
                    if (!bWaitingResponse) break;

                    //로딩 멈춤.
                    bWaitingResponse = false;

                    if (AquariumPlay.shared != null)
                        AquariumPlay.shared.AquariumUIShared.GiveCoolFadeOut();

                    //fail에 따른 얼럿 처리
                    if (retCode == 120121054)
                        GUIGlobalDialog.Create_Confirm(null).Show(404060150);
                    else if (retCode != 0)
                        GUIGlobalDialog.Create_Confirm(null).Show(401060290);
                    break;
                case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
                    // A disconnect while the like request is pending reopens the retry dialog.
                    if (bWaitingResponse && delegateSendPacket_Called == requestSend_LikeIt)
                        OpenRetryDialog(requestSend_LikeIt, null);
                    bWaitingResponse = false;
                    break;
            }
            return;
        }

        switch (code)
        {
            case NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT:
                // A successful single play marks the fish for a re-sync on the next SyncToServer.
                if (retCode == 0)
                    bNeedSyncAquariumFishForServer = true;
                break;
            case NOTIFY_EVENT_CODE.GET_AQUARIUM_DETAIL:	//위에서 처리하고 왔을 거야.
                if (!bWaitingResponse) break;

                // Example: three aquariums requested set the count to 3; the third reply brings it
                // to 0 and finishes the sync.
                requested_AquaDetail_Count--;

                if (requested_AquaDetail_Count <= 0)
                {
                    bWaitingResponse = false;

                    // While the aquarium scene exists, object and fish sync are deferred by
                    // setting the flags, and the next SyncToServer applies them; otherwise they
                    // run now. Food is synced in both cases.
                    if (AquariumPlay.shared != null)
                    {
                        bNeedSyncAquariumObjectForServer = true;
                        bNeedSyncAquariumFishForServer = true;
                    }
                    else
                    {
                        SyncAquariumObjectForServer();
                        SyncAquariumFishForServer();
                    }
                    SyncAquariumFoodForServer();

                    actionSyncResult(true);
                }
                break;

            case NOTIFY_EVENT_CODE.NOTIFY_AQUA_ITEM_UPDATED:
                SyncAquariumFoodForServer();

				if ( param1 != null )
				{
					// The UI index comes from the item ID's digits as (id % 1000 / 10) - 1.
					// Example: an ID ending in 030 gives 3 - 1 = 2.
					if ( BF2TableElement.GetEquipSub( ( uint )param1 ) == enTABLE_EQUIP_SUB.FOOD_FISH )
					{
						if ( AquariumPlay.shared != null && AquariumPlay.shared.AquariumUIShared != null )
							AquariumPlay.shared.AquariumUIShared.RefreshFFTextCount ( ( int )( ( uint )param1 % 1000 / 10 ) - 1 );
					}
				}
                break;
            case NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED:
                // Deferred while the aquarium scene is active, in the same way as the detail
                // reply.
                if (AquariumPlay.shared != null)
                    bNeedSyncAquariumObjectForServer = true;
                else
                    SyncAquariumObjectForServer();
                break;
            case NOTIFY_EVENT_CODE.GET_AQUARIUM_INFO:	//수족관 정보를 받아오는 경우
                if (!bWaitingResponse) break;
                bWaitingResponse = false;

                // Sends one detail request per server aquarium, each with its own wait marker, and
                // sets the waiting flag again so the detail replies are accepted. With no
                // aquariums the sync succeeds at once.
                if (retCode == 0)
                {
                    requested_AquaDetail_Count = 0;
                    foreach ( byte key in BFProxyServer.shared.Server.AquariumBox.Aquariums.Keys )
                    {
                        requested_AquaDetail_Count++;
                        bWaitingResponse = true;
                        GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_AQUARIUM_DETAIL);
                        BFProxyServer.shared.Server.GetAquariumDetail(key);
                    }
                        
                    if (requested_AquaDetail_Count == 0)
                        actionSyncResult(true);
                }
                else
                    actionSyncResult(false);
                break;
            case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
                // A disconnect during the info or detail requests reports failure and resets the
                // counter.
                if (bWaitingResponse)
                {
                    requested_AquaDetail_Count = 0;
                    actionSyncResult(false);
                }
                bWaitingResponse = false;
                break;
        }
    }
    #endregion
}
