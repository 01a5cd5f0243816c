/*
 * Keeps a per-fish catch record: for each fish ID a catch count and the best single catch, with
 * mastery levels read off table thresholds. FishRecord stores the entries in a dictionary whose
 * keys go through GetFishCatchInfo, which folds one ID variant into its base ID, and both local
 * catches and the server rebuild update entries there. UserFishRecord is the singleton component:
 * it loads the record from an encrypted local file on Awake, and after stage events from the
 * server it waits in FixedUpdate until the server-waiting UI is hidden, rebuilds the record from
 * the server stage box and writes it back locally. Save and Load use versioned binary layouts, so
 * write and read order must match.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;

using BigFish2 = ElmeMex.Game.BigFish2;


struct QuestPlayFishMinLength
{
    public uint	fishID;
    public float fMinLength;
}

public struct stUserFishInfo
{
    public uint fishID;

    public enFISH_GRADE grade;
    public float fLength;
    public float fWeight;

    /// <summary>
    /// Returns the value unchanged for English and otherwise multiplies by the pound-to-kilogram
    /// factor, so 10 becomes 4.53592.
    /// </summary>
    public static float GetLocalizeWeight(float fWeight_)
    {
        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.ENGLISH) {
            return fWeight_;
        }

        return fWeight_ * 0.453592f;
    }

    public float GetLocalizeWeight()
    {
        return stUserFishInfo.GetLocalizeWeight(fWeight);
    }

    /// <summary>
    /// Same rule as the weight, using the inch-to-centimetre factor: 10 becomes 25.4.
    /// </summary>
    public float GetLocalizeLength()
    {
        if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.ENGLISH) {
            return fLength;
        }

        return fLength * 2.54f;
    }

    /// <summary>
    /// True when this fish outranks the argument: a higher grade value wins outright, and an equal
    /// grade falls back to weight. Length is ignored and exact ties return false, so an earlier
    /// record is kept over an equal later one.
    /// </summary>
    public bool isBetterFish(stUserFishInfo userFishInfo)
    {
        bool bBetter = false;

        if (userFishInfo.grade < grade) {
            bBetter = true;
        }
        else if (userFishInfo.grade == grade && userFishInfo.fWeight < fWeight) {
            bBetter = true;
        }

        return bBetter;
    }

    /**
     * binary file IO 
     */
    public void Save(BinaryWriter binaryWrite)
    {
        // Layout is version, ID, grade as int, length, weight; Load reads the same order and does
        // not act on the version.
        int iVersion = 1;

        binaryWrite.Write(iVersion);

        binaryWrite.Write(fishID);

        binaryWrite.Write((int)grade);
        binaryWrite.Write(fLength);
        binaryWrite.Write(fWeight);
    }

    public void Load(SEBinaryReader binaryReader)
    {
        int iVersion = binaryReader.ReadInt32();

        fishID = binaryReader.ReadUInt32();

        grade = (enFISH_GRADE)binaryReader.ReadInt32();
        fLength = binaryReader.ReadSingle();
        fWeight = binaryReader.ReadSingle();
    }

    public BF2TableElementFish GetTable()
    {
        return BF2Table.shared.GetElement_FISH(fishID);
    }
}

public class UserFishCatchInfo
{
    public stUserFishInfo   maxFishInfo;

    public int catchCount;

    public UserFishCatchInfo()
    {
        catchCount = 0;
    }

    /// <summary>
    /// Reads the table row 602000020 and indexes it by the current mastery ordinal.
    /// </summary>
    public ulong    GetMasterySinglePoint()
    {
        BF2TableElementData elementData = BF2Table.shared.GetElement_DATA( 602000020 );
        TableElementDataInt dataInt = elementData.datas[(int)GetMastery()] as TableElementDataInt;

        return (ulong)dataInt.iValue;
    }

    /// <summary>
    /// Returns the mastery's threshold from row 603000010 plus one, the first catch count beyond
    /// that level.
    /// </summary>
    public static int GetFishCountForMastery( enFISH_MASTERY mastery )
    {
        BF2TableElementData elementData = BF2Table.shared.GetElement_DATA( 603000010 );

        return (elementData.datas[(int)mastery] as TableElementDataInt).iValue + 1;
    }

    public enFISH_MASTERY GetMastery()
    {
        return GetMastery( catchCount );
    }

    /// <summary>
    /// Walks the first four thresholds and returns the first level whose threshold is at least the
    /// count; with a first threshold of 9, count 9 gives level 0 and count 10 moves on. Counts
    /// above all four give MASTER.
    /// </summary>
    public static enFISH_MASTERY GetMastery( int catchCount_ )
    {
        BF2TableElementData elementData = BF2Table.shared.GetElement_DATA( 603000010 );

        for( int i = 0; i < 4; ++i ) {
            if( catchCount_ <= (elementData.datas[i] as TableElementDataInt).iValue ) {
                return (enFISH_MASTERY)i;
            }
        }

        return enFISH_MASTERY.MASTER;
    }

    /// <summary>
    /// Progress inside the current level, from 0 to 1. With thresholds 9 and 29 and a count of 15
    /// on the second level: total = 30 - 10 = 20, current = 15 - 10 = 5, ratio 0.25.
    /// </summary>
    public float GetRatioExpForNextGrade()
    {
        enFISH_MASTERY mastery = GetMastery();

        if (mastery == enFISH_MASTERY.MASTER) {
            return 1.0f;
        }
        
        if (mastery == enFISH_MASTERY.NOVICE) {
            return catchCount / (float)GetFishCountForMastery( mastery );
        }

        int	grandCountOfTotal	= GetFishCountForMastery( mastery ) - GetFishCountForMastery( mastery - 1 );
        int grandCountOfCurrent	= catchCount - GetFishCountForMastery( mastery - 1 );

        return grandCountOfCurrent / (float)grandCountOfTotal;
    }

    //----------------------

    public void Save( BinaryWriter binaryWrite )
    {
        maxFishInfo.Save( binaryWrite );

        binaryWrite.Write( catchCount );
    }

    public void Load( SEBinaryReader binaryReader )
    {
        maxFishInfo.Load( binaryReader );

        catchCount = binaryReader.ReadInt32();
    }
}

public class FishRecord
{
    /// <summary>
    /// Keyed by the folded fish ID from GetFishCatchInfo, so both grade variants of a fish share
    /// one entry.
    /// </summary>
    private Dictionary<uint, UserFishCatchInfo> dicFishCatchInfo = new Dictionary<uint, UserFishCatchInfo>();
    /// <summary>
    /// Passed to the account ID save and load, so it must be the same value when the file is
    /// written and read.
    /// </summary>
    private int encryptSeed = 91381;

    public UserFishCatchInfo GetFishCatchInfo( uint fishID )
    {
        // 고기별 카운트 는 Grade과 상관없이 하나의 물고기로 취급하자.
        if( (int)((fishID % 1000000) / 10000) == 2 ) {
            fishID -= 10000;
        }

        // Any lookup inserts an empty entry, so queries also grow the dictionary and the saved
        // file.
        if( !dicFishCatchInfo.ContainsKey( fishID ) ) {
            dicFishCatchInfo.Add( fishID, new UserFishCatchInfo() );
        }

        // Keeps the stored best fish tagged with the folded key even before anything is caught.
        dicFishCatchInfo[fishID].maxFishInfo.fishID = fishID;

        return dicFishCatchInfo[fishID];
    }

    public UserFishCatchInfo GetBestFishInfo()
    {
        // Placeholder returned when nothing beats it, e.g. with an empty record; otherwise the
        // live dictionary entry is returned.
        UserFishCatchInfo	bestFishInfo	= new UserFishCatchInfo();

        bestFishInfo.maxFishInfo.grade = enFISH_GRADE.SMALL;
        bestFishInfo.maxFishInfo.fWeight = 0.0f;
        bestFishInfo.maxFishInfo.fishID = 201010010;
        bestFishInfo.maxFishInfo.fLength = 0.0f;

        foreach( KeyValuePair<uint, UserFishCatchInfo> pair in dicFishCatchInfo ) {
            if( pair.Value.maxFishInfo.isBetterFish(bestFishInfo.maxFishInfo) ) {
                bestFishInfo = pair.Value;
            }
        }

        return bestFishInfo;
    }

    public int GetCatchTotalCount()
    {
        int total = 0;

        foreach( KeyValuePair<uint, UserFishCatchInfo> pair in dicFishCatchInfo ) {
            total += pair.Value.catchCount;
        }

        return total;
    }

    public void AddCatchInfo(stUserFishInfo fishInfo)
    {
        UserFishCatchInfo	userFishInfo	= GetFishCatchInfo( fishInfo.fishID );

        if( fishInfo.isBetterFish(userFishInfo.maxFishInfo) ) {
            // Stores the folded ID, not the caught variant's, so the entry's ID keeps matching its
            // key after save and load.
            fishInfo.fishID = userFishInfo.maxFishInfo.fishID;
            userFishInfo.maxFishInfo = fishInfo;
        }

        // The count rises on every catch, better or not.
        userFishInfo.catchCount++;
    }

    public bool Save( BinaryWriter binaryWriter )
    {
        // Version 3 layout: version, modified time, encrypted account ID, entry count, then each
        // entry.
        int iVersion = 3;
        binaryWriter.Write( iVersion );

        BF2FilePath.SaveModifiedTime( binaryWriter );

        AccountInfo.shared.SaveEncryptID_PreventDataVerify( encryptSeed, binaryWriter );

        int iCount = dicFishCatchInfo.Count;

        binaryWriter.Write( iCount );

        foreach( UserFishCatchInfo catchInfo in dicFishCatchInfo.Values ) {
            catchInfo.Save( binaryWriter );
        }

        return true;
    }

    public bool Load( SEBinaryReader binaryReader )
    {
        // Cleared first, so a load that returns false leaves the record empty or partly filled.
        dicFishCatchInfo.Clear();

        int iVersion = binaryReader.ReadInt32();

        // Older files lack the time (below 3) or the account ID (below 2), and those reads are
        // skipped to stay in step.
        if( 3 <= iVersion ) {
            if( false == BF2FilePath.LoadModifiedTime( binaryReader ) ) {
                return false;
            }
        }

        if (2 <= iVersion) {
            if (false == AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader) ) {
                return false;
            }
        }

        int iCount = binaryReader.ReadInt32();

        for( int i = 0; i < iCount; i++ ) {
            UserFishCatchInfo	catchInfo	= new UserFishCatchInfo();

            catchInfo.Load( binaryReader );

            // With a duplicate ID the first entry read is kept.
            if( false == dicFishCatchInfo.ContainsKey( catchInfo.maxFishInfo.fishID ) ) {
                dicFishCatchInfo.Add( catchInfo.maxFishInfo.fishID, catchInfo );
            }
        }

        return true;
    }

    public bool checkAllKindFishCatched()
    {
        // Checks every fish in table folder 20101; through GetFishCatchInfo this also adds empty
        // entries for uncaught fish.
        BF2TableFolder tableFolder = BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.BF_FISH, 20101 );

        var fishes = tableFolder.GetElements();

        foreach( BF2TableElementFish fish in fishes ) {
            if( GetFishCatchInfo( fish.UIID ).catchCount == 0 ) {
                return false;
            }
        }

        return true;
    }

    public bool checkAllExpert()
    {
        BF2TableFolder tableFolder = BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.BF_FISH, 20101 );

        var fishes = tableFolder.GetElements();

        foreach( BF2TableElementFish fish in fishes ) {
            if( GetFishCatchInfo( fish.UIID ).GetMastery() < enFISH_MASTERY.EXPERT ) {
                return false;
            }
        }

        return true;
    }

    public bool checkAnyoneKeyFishExpert()
    {
        BF2TableFolder tableFolder = BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.BF_FISH, 20101 );

        var fishes = tableFolder.GetElements();

        foreach( BF2TableElementFish fish in fishes ) {
            // Only key fish count here, and one at EXPERT or above is enough.
            if( fish.bKeyFish && GetFishCatchInfo( fish.UIID ).GetMastery() >= enFISH_MASTERY.EXPERT ) {
                return true;
            }
        }

        return false;
    }
}

public class UserFishRecord : BFPacketHandler
{
    private FishRecord fishRecord = new FishRecord();



    //------------ Singletone ------------
    public static UserFishRecord shared = null;

    public FishRecord FishRecord {
        get {
            return fishRecord;
        }
    }

    //-------- override function ---------
    protected override void Awake()
    {
        base.Awake();

        shared = this;

        LoadFromLocal();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        shared = null;
    }

    //-----------------------


    public void SaveToLocal()
    {
        // Accounts of type NONE are never written; loading has no such check.
        if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
            return;

        // The record's Save is passed as the writer, so the encrypted file holds exactly its
        // binary layout.
        if (Cryptography.EncryptAndWrite(FishRecord.Save,
                BF2FilePath.GetUserFishRecordPath(AccountInfo.shared.GetAccountFileID()))) {
            Debug.Log("UserFishRecord Write Scuccess");
        }
        else {
            Debug.LogError("UserFishRecord Write Failed!");
        }
    }

    public bool LoadFromLocal()
    {
        bool bSuccess = false;

        if (File.Exists(BF2FilePath.GetUserFishRecordPath(AccountInfo.shared.GetAccountFileID()))) {
            SEBinaryReader br = null;

            // The reader is closed after any successful decrypt, even when parsing fails and false
            // is returned.
            if (Cryptography.DecryptFile(out br, BF2FilePath.GetUserFishRecordPath(AccountInfo.shared.GetAccountFileID()))) {
                if (FishRecord.Load(br)) {
                    Debug.Log("UserFishRecord LoadFromLocal Success");
                    bSuccess = true;
                }

                br.Close();
            }
            else {
                Debug.LogError("UserFishRecord LoadFromLocal Failed!");
            }
        }
        else {
            Debug.Log("There is not UserFishRecord");
        }

        return bSuccess;
    }

    //----------- MonoBehaviour Functrions --------
    bool NOTIFY_STAGE_UPDATED	= false;
    
	void FixedUpdate ()
    {
        // 두번연속 되면 한번만 Load하고 끝낸다. 쓰레드 충돌 방지
        if (GUIGlobalWaitingServerResponse.Shared().IsHide() && NOTIFY_STAGE_UPDATED) {
            // The component turns itself off, so several events before the waiting UI hides lead
            // to one rebuild.
            enabled = false;

            NOTIFY_STAGE_UPDATED = false;
            LoadFromServer();
        }
    }

    //--------------- MagicRobot2 Functions -------
    void LoadFromServer()
    {
		Debug.Log( "UserFishRecord - LoadFromServer" );

        // With no stage box yet the current record is kept and nothing is saved.
        BigFish2.StageBox    serverStageBox  = BFProxyServer.shared.Server.StageBox;

        if( serverStageBox == null ) {
            return;
        }

        BigFish2.Stage[]     stages  = new BigFish2.Stage[serverStageBox.Stages.Count];
        serverStageBox.Stages.Values.CopyTo( stages, 0 );
            
        // A new record replaces the old one, so local-only catches are dropped and counts for the
        // same fish are summed across stages.
        fishRecord = new FishRecord();

        foreach( BigFish2.Stage stage in stages ) {
            foreach( BigFish2.RepFish fish in stage.RepFishes.Values ) {
                UserFishCatchInfo	userFishInfo = fishRecord.GetFishCatchInfo( fish.FishCode );

                userFishInfo.catchCount += (int)fish.Count;

                stUserFishInfo	fishInfo;
					
                fishInfo.fishID		= fish.FishCode;
                // Server values are scaled by 100: a WeightMax of 250 becomes 2.5.
                fishInfo.fWeight	= fish.WeightMax/100.0f;
                fishInfo.fLength	= fish.LengthMax/100.0f;
                // The server grade is one above the local enum, so server grade 1 maps to value 0.
                fishInfo.grade		= (enFISH_GRADE)((uint)fish.FishGradeMax - 1);

                if (fishInfo.isBetterFish(userFishInfo.maxFishInfo)) {
                    fishInfo.fishID = userFishInfo.maxFishInfo.fishID;
                    userFishInfo.maxFishInfo = fishInfo;
                }
            }
        }

        SaveToLocal();
    }

    protected override void ServerEventHandler(BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch( code ) {
            case BigFish2.NOTIFY_EVENT_CODE.GET_STAGE_DETAIL:					// getStageBox
            case BigFish2.NOTIFY_EVENT_CODE.NOTIFY_STAGE_UPDATED:				// event 20111
                // Every handled event re-enables the component so FixedUpdate runs again and can
                // reload.
                enabled = true;
                NOTIFY_STAGE_UPDATED = true;
                break;
			
            case BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT:					// jobFishingDone
                enabled = true;
                NOTIFY_STAGE_UPDATED = true;
                break;
        }
    }
}
