/*
 * Keeps the player's profile (name, coins, level, last-played choices, points, ranks, match
 * records and paid flags) as a singleton that Awake registers in shared and fills from an
 * encrypted local file. Save and Load define a versioned binary layout, which SaveToLocal and
 * LoadFromLocal pass through Cryptography, and most mutators save right away. After a successful
 * LOGIN event, LoadFromServer overwrites the local copy from the server's user object.
 * SyncToServer pushes a pending country code and any higher local level the other way. Later
 * server notifications arrive through ServerEventHandler and refresh single fields and the screens
 * that show them.
 */
using System;
using System.IO;
using UnityEngine;
using ElmeMex.Game.BigFish2;

/// <summary>
/// Derives from BFPacketHandler so server events reach the ServerEventHandler override; each
/// override calls its base member first.
/// </summary>
public class UserProfileInfo : BFPacketHandler
{
    protected string UserName = string.Empty;
	/// <summary>
	/// Its integer value is one below the server's Level, as the conversions in LoadFromServer and
	/// SyncToServer show: server Level 3 corresponds to local value 2.
	/// </summary>
	protected internal enPLAYER_LEVEL level;
	
	protected internal enANGLER lastPlayedAngler;
	protected internal enASSISTANT lastPlayedAssistant;
	/// <summary>
	/// Default stage ID until a load or a caller replaces it; Init restores the same ID.
	/// </summary>
	protected internal uint lastPlayedStageID = 301010010;
	protected internal enSTAGE_PLAY_MODE lastPlayedMode;
	protected internal enMULTI_LEAGUE lastPlayedLeague;
	protected internal int iShakingSuccess_Aracde_Count;
    protected internal int iShakingSuccess_Simulation_Count;
    protected internal bool bAracdeGreeting_Done;
    protected internal bool bSimulationGreeting_Done;
	
	protected internal enNATIONAL_FLAG nationalflag;
	/// <summary>
	/// While true, LoadFromServer keeps the local flag and SyncToServer sends it; the
	/// CHANGE_COUNTRY_CODE reply clears it.
	/// </summary>
	protected internal bool bChangedNationalFlag;
	
	protected internal enANGLER startAngler;
	
	protected internal int coin;
	protected internal ulong singlePoint;
	protected internal int singleRank = 1;
	/// <summary>
	/// Ranks start at 1 out of 10000000 until Load or UpdateRankFromServer replaces them.
	/// </summary>
	protected internal int totalUser = 10000000;
	protected internal ulong multiPoint;
	protected internal ulong aquaPoint;
	protected internal ulong popularityPoint;
	protected internal int multiRank = 1;
	protected internal int totalMultiUser = 10000000;
	
	protected internal int multiWinCount;
	protected internal int multiLoseCount;
	protected internal int multiDrawCount;
	protected internal int multiDrawContinuesCount;
	protected internal int multiTotalPlayingCount;
	protected internal int fishingFailed;
	
	/// <summary>
	/// Five entries, matching the five PerfectMov values copied in LoadRecordFromServer; Save
	/// writes the length so Load can handle another count.
	/// </summary>
	protected internal int[] perfectMovements = new int[5];
	
	/// <summary>
	/// Cached paid flags, consulted by IsPaid only when no logged-in server user exists.
	/// </summary>
	protected bool bIsPaidByProduct;
	protected bool bIsPaidByGoods;
	
	/// <summary>
	/// Set once LoadFromServer has run; persisted, and forced false whenever LoadFromLocal fails.
	/// </summary>
	protected bool bLoadedFromServer;
	protected internal bool bMinigameEntered;
	
	/// <summary>
	/// Outstanding UPDATE_LEVEL requests; a save happens only when successful replies bring this
	/// back to zero.
	/// </summary>
	private int requested_UpdateLevel_Count;
	
	/// <summary>
	/// Callback given to SyncToServer; each call invokes it once with the login state.
	/// </summary>
	private Action<bool> actionSyncToServerResult;
	
	/// <summary>
	/// Passed to AccountInfo when writing and checking the account ID block; Save and Load must use
	/// the same value.
	/// </summary>
	private int encryptSeed = 32982;
	
	/// <summary>
	/// Set by Awake and cleared by OnDestroy; other code reaches the profile through it.
	/// </summary>
	public static UserProfileInfo shared = null;
	
	public UserProfileInfo()
	{
	}

	public BF2TableElementString GetLevelNameString()
	{
		return GetLevelNameString(level);
	}
	
	/// <summary>
	/// BRONZE through CROWN each map to their own string ID; any other value, NOVICE included,
	/// falls through to the last ID.
	/// </summary>
	public BF2TableElementString GetLevelNameString(enPLAYER_LEVEL level_)
	{
		switch(level_)
		{
			case enPLAYER_LEVEL.BRONZE:		return BF2Table.shared.GetElement_STRING(402040400);
			case enPLAYER_LEVEL.SILVER:		return BF2Table.shared.GetElement_STRING(402040410);
			case enPLAYER_LEVEL.GOLD:		return BF2Table.shared.GetElement_STRING(402040420);
			case enPLAYER_LEVEL.PLATINUM:	return BF2Table.shared.GetElement_STRING(402040430);
			case enPLAYER_LEVEL.CROWN:		return BF2Table.shared.GetElement_STRING(402040440);
		}
		
		return BF2Table.shared.GetElement_STRING(402040450);
	}
	
	/// <summary>
	/// Pairs levels into steps: NOVICE and BRONZE give STEP_1, SILVER and GOLD give STEP_2,
	/// PLATINUM and CROWN give STEP_3; any other value also gives STEP_1.
	/// </summary>
	public enPLAYER_LEVEL_STEP UserLevelStep
    {
        get
        {
        	if(level == enPLAYER_LEVEL.NOVICE || level == enPLAYER_LEVEL.BRONZE)
				return enPLAYER_LEVEL_STEP.STEP_1;
			
			if(level == enPLAYER_LEVEL.SILVER || level == enPLAYER_LEVEL.GOLD)
				return enPLAYER_LEVEL_STEP.STEP_2;
			
			if(level == enPLAYER_LEVEL.PLATINUM || level == enPLAYER_LEVEL.CROWN)
				return enPLAYER_LEVEL_STEP.STEP_3;
			
			return enPLAYER_LEVEL_STEP.STEP_1;
        }
    }
    
	public bool IsPaid
    {
        get
        {
        	// When logged in, only the server's goods flag counts and bIsPaidByProduct is ignored;
        	// offline, either cached flag makes this true.
        	if(BFProxyServer.shared.Server.IsLogin && BFProxyServer.shared.Server.Me != null)
        		return BFProxyServer.shared.Server.Me.IsPaidByGoods;
        	
        	return bIsPaidByProduct || bIsPaidByGoods;
        }
    }
    
    /// <summary>
    /// Resets a fresh profile's starting values, including 10000 coins. It does not save, and it
    /// leaves points, ranks, match records, league and paid flags as they are.
    /// </summary>
    public void Init()
	{
		UserName = string.Empty;
		
		coin = 10000;
		
		lastPlayedStageID = 301010010;
		
		lastPlayedAngler = enANGLER.JOE;
		lastPlayedAssistant = enASSISTANT.AL;
		lastPlayedMode = enSTAGE_PLAY_MODE.ARCADE;
		
		bAracdeGreeting_Done = false;
		bSimulationGreeting_Done = false;
		
		level = enPLAYER_LEVEL.NOVICE;
		nationalflag = enNATIONAL_FLAG.USA;
		
		startAngler = enANGLER.NONE;
		
		bMinigameEntered = false;
		
		Array.Clear(perfectMovements, 0, perfectMovements.Length);
	}
	
	protected override void Awake() 
	{
        base.Awake();
        
		// shared is set before loading. DontDestroyOnLoad then keeps this object, and so the
		// profile, alive across scene loads.
		shared = this;
		
		LoadFromLocal();
		
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
	}

	public void SetUserName(string name)
	{
		UserName = name;
	}
	
	public string GetUserName()
	{
		return UserName;
	}

	public string GetUserNameForFont()
	{
		return NickName.MakeUserNameForFont(UserName);
	}

	public int GetCoin()
	{
		return coin;
	}

	/// <summary>
	/// Fails and leaves the balance untouched when it is short; on success the new balance is
	/// written at once. Example: with 300 coins, UseCoin(500) returns false and UseCoin(200) leaves
	/// 100.
	/// </summary>
	public bool UseCoin(int useCoin)
	{
		if(coin < useCoin)
			return false;
		
		coin -= useCoin;
		
		SaveToLocal();
		
		return true;
	}

	/// <summary>
	/// Adds the amount and persists the new balance immediately.
	/// </summary>
	public void IncCoin(int incCoin)
	{
		coin += incCoin;

		SaveToLocal();
	}

	/// <summary>
	/// Writes the version 20 layout. Load must read every field in the same order and width, so a
	/// new field needs a higher version and a matching versioned read.
	/// </summary>
	public bool Save(BinaryWriter binaryWriter)
	{
		int version = 20;
		binaryWriter.Write(version);
		
		// The account ID block follows the version; Load returns false if AccountInfo's check of
		// this block fails.
		AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);
		
		binaryWriter.Write((int)level);
		binaryWriter.Write(UserName);

		binaryWriter.Write(coin);

		binaryWriter.Write(lastPlayedStageID);

		binaryWriter.Write((int)lastPlayedAngler);
		binaryWriter.Write((int)lastPlayedAssistant);
		binaryWriter.Write((int)lastPlayedMode);
		binaryWriter.Write((int)lastPlayedLeague);
		
		binaryWriter.Write(iShakingSuccess_Aracde_Count);
		binaryWriter.Write(iShakingSuccess_Simulation_Count);
		
		binaryWriter.Write(bAracdeGreeting_Done);
		binaryWriter.Write(bSimulationGreeting_Done);

		binaryWriter.Write((int)nationalflag);
		binaryWriter.Write(bChangedNationalFlag);
		
		binaryWriter.Write((int)startAngler);
		
		binaryWriter.Write(singlePoint);
		binaryWriter.Write(multiPoint);
		binaryWriter.Write(aquaPoint);
		binaryWriter.Write(popularityPoint);
		
		binaryWriter.Write(singleRank);
		binaryWriter.Write(totalUser);
		binaryWriter.Write(multiRank);
		binaryWriter.Write(totalMultiUser);
		
		binaryWriter.Write(multiWinCount);
		binaryWriter.Write(multiLoseCount);
		binaryWriter.Write(multiDrawCount);
		binaryWriter.Write(multiDrawContinuesCount);
		binaryWriter.Write(multiTotalPlayingCount);
		
		binaryWriter.Write(fishingFailed);
		
		// Length-prefixed so Load can accept any entry count.
		binaryWriter.Write(perfectMovements.Length);
		foreach(int i in perfectMovements)
			binaryWriter.Write(i);
		
		binaryWriter.Write(bIsPaidByProduct);
		binaryWriter.Write(bIsPaidByGoods);

		binaryWriter.Write(bLoadedFromServer);
		
		binaryWriter.Write(bMinigameEntered);
		
		return true;
	}

	/// <summary>
	/// Branches on the stored version to read older layouts. It returns false for version 13 or
	/// lower, or when the account check fails; both returns come before any field is assigned, so
	/// the profile keeps its previous values.
	/// </summary>
	public bool Load(SEBinaryReader binaryReader)
	{
		int version = binaryReader.ReadInt32();
		
		if(version <= 13)
			return false;
		
		if(!AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader))
			return false;
		
		level = (enPLAYER_LEVEL)binaryReader.ReadInt32();
		
		// Files older than version 18 carry an extra boolean here, skipped unused.
		if(version < 18)
			binaryReader.SeekBoolean();		// bool isLogin
		
		UserName = binaryReader.ReadString();

		coin = binaryReader.ReadInt32();
		
		lastPlayedStageID = binaryReader.ReadUInt32();

		lastPlayedAngler = (enANGLER)binaryReader.ReadInt32();
		lastPlayedAssistant = (enASSISTANT)binaryReader.ReadInt32();
		lastPlayedMode = (enSTAGE_PLAY_MODE)binaryReader.ReadInt32();
		
		// The league exists from version 16; older files leave lastPlayedLeague unchanged.
		if(16 <= version)
			lastPlayedLeague = (enMULTI_LEAGUE)binaryReader.ReadInt32();
		
		// Versions 15 and 16 stored one boolean for both modes, which becomes a count of 1 each
		// when true. From 17 each mode has its own count, and version 14 has neither, so both
		// counts stay as they were.
		if(15 <= version && version <= 16)
		{
			if(binaryReader.ReadBoolean())
			{
				iShakingSuccess_Aracde_Count = 1;
				iShakingSuccess_Simulation_Count = 1;
			}
		}
		else if(17 <= version)
		{			
			iShakingSuccess_Aracde_Count = binaryReader.ReadInt32();
			iShakingSuccess_Simulation_Count = binaryReader.ReadInt32();
		}
		
		bAracdeGreeting_Done = binaryReader.ReadBoolean();
		bSimulationGreeting_Done = binaryReader.ReadBoolean();
		
		nationalflag = (enNATIONAL_FLAG)binaryReader.ReadInt32();
		bChangedNationalFlag = binaryReader.ReadBoolean();
		
		startAngler = (enANGLER)binaryReader.ReadInt32();
		
		singlePoint = binaryReader.ReadUInt64();
		multiPoint = binaryReader.ReadUInt64();
		
		aquaPoint = binaryReader.ReadUInt64();
		
		// Popularity exists only from version 20.
		if(version >= 20)
			popularityPoint = binaryReader.ReadUInt64();
		
		singleRank = binaryReader.ReadInt32();
		totalUser = binaryReader.ReadInt32();
		multiRank = binaryReader.ReadInt32();
		totalMultiUser = binaryReader.ReadInt32();
		
		multiWinCount = binaryReader.ReadInt32();
		multiLoseCount = binaryReader.ReadInt32();
		multiDrawCount = binaryReader.ReadInt32();
		multiDrawContinuesCount = binaryReader.ReadInt32();
		multiTotalPlayingCount = binaryReader.ReadInt32();
		
		fishingFailed = binaryReader.ReadInt32();
		
		// Fills at most five entries and skips the rest. With len 7, entries 0 to 4 are read and
		// two ints are skipped; with len 3, entries 3 and 4 keep their previous values.
		int len = binaryReader.ReadInt32();
		int cnt = 0;
		for(int n=0; n<perfectMovements.Length && n<len; n++)
		{
			perfectMovements[n] = binaryReader.ReadInt32();
			cnt++;
		}
		for(int n=cnt; n<len; n++)
			binaryReader.SeekInt32();		// dummy perfectMovements
		
		bIsPaidByProduct = binaryReader.ReadBoolean();
		bIsPaidByGoods = binaryReader.ReadBoolean();
		
		bLoadedFromServer = binaryReader.ReadBoolean();
		
		// The minigame flag exists from version 19.
		if(19 <= version)
			bMinigameEntered = binaryReader.ReadBoolean();
		
		return true;
	}

    /// <summary>
    /// Does nothing while the account type is NONE; otherwise encrypts Save's output to the
    /// per-account profile path.
    /// </summary>
    public void SaveToLocal()
    {
    	if(AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
    		return;
    	
        if(Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserProfileInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
        }
        else
        {
            Debug.LogError("UserProfileInfo Write Failed!");
        }
    }
    
    /// <summary>
    /// Any failure (no file, failed decryption, or Load returning false) leaves bLoadedFromServer
    /// false and returns false.
    /// </summary>
    public bool LoadFromLocal()
    {
    	bool isSuccess = false;
    	
        if(File.Exists(BF2FilePath.GetUserProfileInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
        	SEBinaryReader binaryReader;
        	
            if(Cryptography.DecryptFile(out binaryReader, BF2FilePath.GetUserProfileInfoPath(AccountInfo.shared.GetAccountFileID())))
            {
                if(Load(binaryReader))
                {
                	Debug.Log("UserProfileInfo LoadFromLocal Success");
                	isSuccess = true;
                }
                
                // Closed whether or not Load succeeded.
                binaryReader.Close();
            }
            else
            {
                Debug.LogError("UserProfileInfo LoadFromLocal Failed!");
            }
        }
        else
        {
            Debug.Log("There is not UserProfileInfo");
        }
        
        if(!isSuccess)
			bLoadedFromServer = false;
        
        return isSuccess;
    }
    
	/// <summary>
	/// Marks level achievements whose conditions already hold, checking only the current level's
	/// set; CROWN marks nothing.
	/// </summary>
	private void UpdateLevelAchievementState()
	{
		
		if(level == enPLAYER_LEVEL.NOVICE)
		{
			if(UserStageInfo.shared.GetStageInfo(301010010).clearCount > 0)
				UserAchievement.shared.SetComplete(703010010);
			
			return;
		}
		
		if(level == enPLAYER_LEVEL.BRONZE)
		{
			if(UserStageInfo.shared.GetStageInfo(301010030).clearCount > 0)
				UserAchievement.shared.SetComplete(703020010);
			
			if((int)UserFishRecord.shared.FishRecord.GetBestFishInfo().maxFishInfo.grade >= (int)enFISH_GRADE.SMALL)
				UserAchievement.shared.SetComplete(703020020);
			
			return;
		}
		
		if(level == enPLAYER_LEVEL.SILVER)
		{
			if(UserStageInfo.shared.GetStageInfo(301010050).clearCount > 0)
				UserAchievement.shared.SetComplete(703030010);
			
			if(UserProfileInfo.shared.multiTotalPlayingCount > 0)
				UserAchievement.shared.SetComplete(703030020);
			
			if(UserStageInfo.shared.checkSimulationModePlay())
				UserAchievement.shared.SetComplete(703030030);
			
			return;
		}
		
		if(level == enPLAYER_LEVEL.GOLD)
		{
			if(UserStageInfo.shared.GetStageInfo(301010080).clearCount > 0)
				UserAchievement.shared.SetComplete(703040010);
			
			if(UserProfileInfo.shared.multiTotalPlayingCount >= 10)
				UserAchievement.shared.SetComplete(703040020);
			
			if(UserStageInfo.shared.checkAllClearAllMode())
				UserAchievement.shared.SetComplete(703040030);
			
			return;
		}
		
		if(level == enPLAYER_LEVEL.PLATINUM)
		{
			if(UserFishRecord.shared.FishRecord.GetFishCatchInfo(201010430).catchCount > 0)
				UserAchievement.shared.SetComplete(703050010);
			
			if(UserProfileInfo.shared.multiTotalPlayingCount >= 50)
				UserAchievement.shared.SetComplete(703050020);
			
			return;
		}
	}
	
	/// <summary>
	/// Promotes one level when every achievement in the current level's group is complete. The
	/// group ID is 70301 plus the level's enum value, so value 2 reads group 70303. CROWN returns
	/// false at once, and an empty group promotes straight away.
	/// </summary>
	public bool checkLevelAchievementComplete()
	{
		if(level == enPLAYER_LEVEL.CROWN)
			return false;
		
		UpdateLevelAchievementState();

		uint achievementGroupUIID = (uint)(70301 + level);
		
		BF2TableElement[] levelAchievements = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.ACHIEVEMENT , achievementGroupUIID).GetElements();
		for(int i=0 ; i < levelAchievements.Length ; i++)
		{
			BF2TableElementAchievement element = levelAchievements[i] as BF2TableElementAchievement;
			if(UserAchievement.shared.GetAchievementState(element.UIID) != enACHIEVEMENT_STATE.COMPLETE)
				return false;
		}

		// Incremented before the switch, so each case completes the achievement for the level just
		// reached, and the result is saved.
		level++;
		
		switch(level)
		{
			case enPLAYER_LEVEL.BRONZE:	UserAchievement.shared.SetComplete(701010110);	break;
			case enPLAYER_LEVEL.SILVER: UserAchievement.shared.SetComplete(701020160);	break;
			case enPLAYER_LEVEL.GOLD: UserAchievement.shared.SetComplete(701030080);	break;
			case enPLAYER_LEVEL.PLATINUM: UserAchievement.shared.SetComplete(701040070);	break;
			case enPLAYER_LEVEL.CROWN: UserAchievement.shared.SetComplete(701040080);	break;
		}
				
		SaveToLocal();
		
		return true;
	}
	
	/// <summary>
	/// Runs on a successful LOGIN. Local values win only for a pending national flag, and for a
	/// local level above the server's (server Level minus one), which is kept instead of lowered.
	/// </summary>
	private void LoadFromServer()
	{
		Debug.Log("UserProlfile - LoadFromServer");
		
		ElmeMex.Game.BigFish2.User getUser = BFProxyServer.shared.Server.Me;
		AccountInfo.shared.userSN = getUser.UserSN;
		
		// The first entry of ChrCodePlayers picks the start angler; any code other than the two
		// listed gives JOE.
		if(BFProxyServer.shared.Server.Me.ChrCodePlayers[0] == (uint)UserInventoryItemID.CHAR_ARIEL)
			startAngler = enANGLER.ARIEL;
		else if(BFProxyServer.shared.Server.Me.ChrCodePlayers[0] == (uint)UserInventoryItemID.CHAR_BRENDAN)
			startAngler = enANGLER.BRANDEN;
		else
			startAngler = enANGLER.JOE;
		
		// A last-played angler missing from the server's character list is replaced by the start
		// angler.
		if(!BFProxyServer.shared.Server.Me.ChrCodePlayers.Contains(UserInventoryItemID.GetCharacterTableIDByAnglerType(lastPlayedAngler)))
			lastPlayedAngler = startAngler;
		//updateNickname
		UserName = getUser.Nickname;

		UpdateCoinFromServer();
		UpdateMultiPointFromServer();
		
		UpdateSinglePointFromServer();
		
		UpdateAquaFromServer();
		aquaPoint = getUser.PointAqua; 
		popularityPoint = getUser.Popularity;
		
		bIsPaidByProduct = getUser.IsPaidByProduct;
		bIsPaidByGoods = getUser.IsPaidByGoods;
		
		// user_country_code
		if(!bChangedNationalFlag)
			nationalflag = (enNATIONAL_FLAG)getUser.CountryCode;

		// updateLevel
		if((byte)level <= getUser.Level - 1)
			level = (enPLAYER_LEVEL)(getUser.Level -1);
		
		// Records are copied before bLoadedFromServer is set; ranks follow, and a single save at
		// the end stores it all.
		LoadRecordFromServer();	
		bLoadedFromServer = true;

		UpdateRankFromServer();
	
		SaveToLocal();
	}
	
	/// <summary>
	/// Narrows the server's record values to int. It copies match counts, line breaks and the five
	/// perfect-movement counts, then refreshes the multi info screen if one exists.
	/// </summary>
	private void LoadRecordFromServer()
	{
		Debug.Log("UserProlfile - LoadRecordFromServer");
		
		ElmeMex.Game.BigFish2.User getUser = BFProxyServer.shared.Server.Me;
		
		//Update Counts
		multiWinCount = (int)getUser.Record.Win;
		multiLoseCount = (int)getUser.Record.Lose;
		multiDrawCount = (int)getUser.Record.DrawTotal;
		multiDrawContinuesCount = getUser.Record.DrawStreak;
		multiTotalPlayingCount = (int)getUser.Record.PlayedTotal;
		
		fishingFailed = (int)getUser.Record.LineBreak;
		
		perfectMovements[0] = (int)getUser.Record.PerfectMov1;
		perfectMovements[1] = (int)getUser.Record.PerfectMov2;
		perfectMovements[2] = (int)getUser.Record.PerfectMov3;
		perfectMovements[3] = (int)getUser.Record.PerfectMov4;
		perfectMovements[4] = (int)getUser.Record.PerfectMov5;
		
		if(SEGlobal.IsNotNull(GUIMainMenuMultiInfos.shared))
			GUIMainMenuMultiInfos.shared.UpdateMultiInfos();
		
	}
	
	/// <summary>
	/// When logged in, it sends the national flag if it is pending and differs from the server's,
	/// and the level if the local one is higher. The callback gets true as soon as the requests are
	/// sent, without waiting for replies, or false when not logged in.
	/// </summary>
	public void SyncToServer(Action<bool> actionSyncToServerResult_)
	{
		actionSyncToServerResult = actionSyncToServerResult_;
		
		if(BFProxyServer.shared.Server.IsLogin)
		{
			// user_country_code
			if(bChangedNationalFlag && nationalflag != (enNATIONAL_FLAG)BFProxyServer.shared.Server.Me.CountryCode)
			{
				// Each request is registered with the waiting-response UI before it is sent.
				GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.CHANGE_COUNTRY_CODE);
				BFProxyServer.shared.Server.Me.ChangeCountryCode((ushort)nationalflag);
			}
			
			// updateLevel
			if((byte)level > BFProxyServer.shared.Server.Me.Level - 1)
			{
				// Local value n is sent as n+1, so local 3 sends 4. The counter is reset and set
				// to one, so one successful reply brings it to zero and saves.
				requested_UpdateLevel_Count = 0;
				GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.UPDATE_LEVEL);
				++requested_UpdateLevel_Count;
				BFProxyServer.shared.Server.Me.UpdateLevel((byte)(level+1));
			}
			else
				level = (enPLAYER_LEVEL)(BFProxyServer.shared.Server.Me.Level - 1);

			if(SEGlobal.IsNotNull(actionSyncToServerResult))
				actionSyncToServerResult(true);
		}
		else		// check status "login"
		{
			if(SEGlobal.IsNotNull(actionSyncToServerResult))
				actionSyncToServerResult(false);
		}
	}
	
	/// <summary>
	/// Like the other Update*FromServer helpers, it copies one value from Server.Me and returns
	/// early when there is no server user.
	/// </summary>
	private void UpdatePopularityFromServer()
	{
		Debug.Log("UpdateAquaFromServer");
		if(BFProxyServer.shared.Server.Me == null)
			return;
		
		popularityPoint = BFProxyServer.shared.Server.Me.Popularity;
	}
	
	private void UpdateAquaFromServer()
	{
		Debug.Log("UpdateAquaFromServer");
		if(BFProxyServer.shared.Server.Me == null)
			return;
		
		aquaPoint = BFProxyServer.shared.Server.Me.PointAqua;
	}
	
	private void UpdateSinglePointFromServer()
	{
		Debug.Log("UpdateSinglePointFromServer");
		if(BFProxyServer.shared.Server.Me == null)
			return;
		
		singlePoint = BFProxyServer.shared.Server.Me.PointSingle;
	}
	
	private void UpdateMultiPointFromServer()
	{
		Debug.Log("UpdateMultiPointFromServer");
		if(BFProxyServer.shared.Server.Me == null)
			return;
		
		multiPoint = BFProxyServer.shared.Server.Me.PointMulti;
	}
	
	/// <summary>
	/// Besides the balance, it refreshes every coin display currently alive: world map buttons,
	/// main menu, shop, aquarium editor and inventory.
	/// </summary>
	private void UpdateCoinFromServer()
	{
		Debug.Log("UpdateCoinFromServer");
		if(BFProxyServer.shared.Server.Me == null)
			return;
		
		coin = (int)BFProxyServer.shared.Server.Me.Coin;
		
		if(SEGlobal.IsNotNull(GUIWorldMapWholeViewBtns.shared))
			GUIWorldMapWholeViewBtns.shared.UpdateCoin();
		
		if(SEGlobal.IsNotNull(GUIMainMenuSingleInfos.shared))
			GUIMainMenuSingleInfos.shared.UpdateCoin();
		
		if(SEGlobal.IsNotNull(MainShopCategoryUI.shared))
			MainShopCategoryUI.shared.RefreshCategoryMoney();
		
		if(SEGlobal.IsNotNull(AquariumEditorUI.shared))
			AquariumEditorUI.shared.SetMyCoin(GetCoin());
		
		if(SEGlobal.IsNotNull(GUIInventory.shared))
			GUIInventory.shared.SetRefreshInventoryCoin();
	}
	
	/// <summary>
	/// Copies single and multi ranks with their totals, refreshing the matching menu after each
	/// pair, then refreshes multi points.
	/// </summary>
	private void UpdateRankFromServer()
	{
		Debug.Log("UpdateRankFromServer");
		if(BFProxyServer.shared.Server.Me == null)
			return;
		
		singleRank = (int)BFProxyServer.shared.Server.Me.RankMySingle;
		totalUser = (int)BFProxyServer.shared.Server.Me.RankTotalSingle;
		
		if(SEGlobal.IsNotNull(GUIMainMenuSingleInfos.shared))
			GUIMainMenuSingleInfos.shared.UpdateRank();
		
		multiRank = (int)BFProxyServer.shared.Server.Me.RankMyMulti;
		totalMultiUser = (int)BFProxyServer.shared.Server.Me.RankTotalMulti;
	
		if(SEGlobal.IsNotNull(GUIMainMenuMultiInfos.shared))
			GUIMainMenuMultiInfos.shared.UpdateRank();
		
		UpdateMultiPointFromServer();
	}
	
    /// <summary>
    /// Cases that test retCode treat only 0 as success; the others act on any reply.
    /// </summary>
    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch(code)
        {
        case NOTIFY_EVENT_CODE.REGISTER_USER:
            if(0 == retCode)
				level = enPLAYER_LEVEL.NOVICE;
			break;
		
		case NOTIFY_EVENT_CODE.NOTIFY_RANK_UPDATED:
			UpdateRankFromServer();
			break;
			
		case NOTIFY_EVENT_CODE.UPDATE_LEVEL:
			if(retCode == 0)
			{
				--requested_UpdateLevel_Count;
				if(requested_UpdateLevel_Count == 0)
					SaveToLocal();
			}
			break;
		
		// Clears the pending flag and saves whatever retCode is, so the flag is not sent again.
		case NOTIFY_EVENT_CODE.CHANGE_COUNTRY_CODE:
			bChangedNationalFlag = false;
			SaveToLocal();
			break;
        
        case NOTIFY_EVENT_CODE.NOTIFY_POINT_UPDATED:
        	// param1 holds the point type as a boxed int.
        	if(0 == retCode && param1 != null)
			{
				POINT_TYPE type = (POINT_TYPE)(int)param1;
				if(type == POINT_TYPE.USER_POINT_SINGLE)
					UpdateSinglePointFromServer();
				else if(type == POINT_TYPE.USER_POINT_MULTI)
					UpdateMultiPointFromServer();
				else if(type == POINT_TYPE.USER_COIN)
					UpdateCoinFromServer();
				else if(type == POINT_TYPE.USER_POINT_AQUA)
					UpdateAquaFromServer();
				else if(type == POINT_TYPE.USER_POINT_POPULARITY)
					UpdatePopularityFromServer();
				else if(type == POINT_TYPE.USER_PAID)
				{
					// A paid update touches only the goods flag and is saved immediately.
					bIsPaidByGoods = BFProxyServer.shared.Server.Me.IsPaidByGoods;
					SaveToLocal();
				}
			}
			break;
		
		case NOTIFY_EVENT_CODE.LOGIN:
			if(0 == retCode)
			{
				// The record is requested first, but LoadFromServer already copies the current
				// one; the GET_RECORD reply reloads it later.
				BFProxyServer.shared.Server.GetRecord();
				LoadFromServer();
				
				SENotificationManager.shared.SetUserKey(BFProxyServer.shared.Server.Me.UserSN);
			}
			break;
		
		case NOTIFY_EVENT_CODE.NOTIFY_GAME_CLOSED:
			// Only the played, win and lose counts come from the cached multi room; draw counts
			// are left as they were.
			multiTotalPlayingCount = (int)BFProxyServer.shared.CachedMultiRoom.User.PlayedTotal;
			multiWinCount = (int)BFProxyServer.shared.CachedMultiRoom.User.Win;
			multiLoseCount = (int)BFProxyServer.shared.CachedMultiRoom.User.Lose;
			
			SaveToLocal();
			
			break;
		
		case NOTIFY_EVENT_CODE.GET_RECORD:
			LoadRecordFromServer();
			break;
		}
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // shared no longer points to this destroyed object.
        shared = null;
    }
}
