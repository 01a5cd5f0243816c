/*
 * Keeps per-map fishing play data for the current user, keyed by map code rounded down to a
 * multiple of ten, plus one tournament slot. It is persisted as an encrypted local file, written
 * on the FixedUpdate after SaveToLocal is called. When a play ends, Init turns the map's data into
 * a history entry queued in listPlayingDataHistory. SyncToServer then drives a chain of requests:
 * stage info and details if none are held, unsynced caught fish per map, then each history entry's
 * result and record. ServerEventHandler advances the chain on each reply until the queue is empty
 * and the caller's callback gets true.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using ElmeMex.Game.BigFish2;

public class UserStagePlayingData : BFPacketHandler
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; isValidateEquipByType reads the applied items through
	/// it rather than through this.
	/// </summary>
	public static UserStagePlayingData shared;
	protected internal List<StagePlayingDataHistory> listPlayingDataHistory = new List<StagePlayingDataHistory>();
	
	//충전을 선택해서 해당 스테이지의 낚시를 계속진행하는지 표시
	protected internal bool bConfirmContinue = false;
	
	//nLocalCode를 이용하는 map(normal,training,tournament)
	// paidcoin, spc 는 map안에 들어있는 데이터임.
	// shared.dicPlayingData[stageID] 는 UserStagePlayingDataByMap 를 리턴
	protected internal Dictionary<uint,UserStagePlayingDataByMap> dicPlayingData = new Dictionary<uint,UserStagePlayingDataByMap>();
	
	// UserStagePlayingData.shared.tournamentPlayingData 에 직접 접근 
	protected internal UserStagePlayingDataByMap tournamentPlayingData = new UserStagePlayingDataByMap();
	
	//null return 을 방지하기 위한 더미옵젝..
	private UserStagePlayingDataByMap dummyPlayingData = new UserStagePlayingDataByMap();
	
	/// <summary>
	/// Passed unchanged to both the save and the load of the account ID, so both sides use the same
	/// value.
	/// </summary>
	int encryptSeed = 48901;
	
	/// <summary>
	/// Fish sent in the current batch by RequestSync. They are marked synced and the list is
	/// emptied when the PLAY_SINGLE_RESULT reply arrives, and it is emptied without marking on
	/// disconnect.
	/// </summary>
	List<CaughtFish> listRequestSyncToServer_CaughtFish = new List<CaughtFish>();

	// 적용된 장비들
	protected internal uint applyItem_FishingRod = 0;
	protected internal uint applyItem_FishingGut = 0;
	protected internal uint applyItem_Reel = 0;
	protected internal uint applyItem_Float = 0;
	protected internal uint applyItem_Charm = 0;
	protected internal uint applyItem_Lure = 0;
	
	/// <summary>
	/// The single fish sent by AddCaughtFish; while it is set, a PLAY_SINGLE_RESULT reply is taken
	/// as its answer rather than as the batch's or a history entry's.
	/// </summary>
	CaughtFish requestSyncToServer_CaughtFish = null;
	Action<bool> actionCaughtFishSyncResult = null;
	
	/// <summary>
	/// Set by SaveToLocal and checked each FixedUpdate, so several saves in one step become one
	/// file write.
	/// </summary>
	bool bNeedSaveToLocal = false;
	Action<bool> actionSyncResult;
	
	
	/// <summary>
	/// Number of GET_STAGE_DETAIL requests still outstanding; the sync chain resumes when it falls
	/// to zero.
	/// </summary>
	int Requested_StageDetailCount = 0;
	
	/// <summary>
	/// Map key used for all multiplayer play; its data is skipped by the keep-fish count and by the
	/// caught-fish sync.
	/// </summary>
	public static uint MULTIPLAY_STAGEID = 99990;
	
	protected override void Awake()
	{
		base.Awake();
		
    shared = this;
		// Loads as soon as the instance exists; a missing or rejected file leaves the empty
		// collections in place.
		LoadFromLocal();
	}
	
	public UserStagePlayingDataByMap GetPlayingData()
	{	
		// Falls back to the dummy object when there is no StageManager, so callers never get null
		// here.
		if( StageManager.shared == null ) return dummyPlayingData;
		if( MultiplayData.shared.MultiplayActive )
		{
			return GetPlayingData(MULTIPLAY_STAGEID, StageManager.bTournamentMode);
		}
		return GetPlayingData(StageManager.shared.tableStage.UIID, StageManager.bTournamentMode);
	}
	
	public UserStagePlayingDataByMap GetPlayingData(uint stageID, bool bTournament)
	{
		// Tournament play always shares one object, whose localStageID follows the last non-zero
		// ID passed in.
		if( bTournament )
		{
			if( 0 !=  stageID )
				tournamentPlayingData.localStageID = stageID;
			
			return tournamentPlayingData;
		}
		
		// Other IDs are rounded down to a multiple of ten, so 1237 and 1230 both use key 1230, and
		// a missing entry is created on first access.
		stageID -= stageID % 10;
		
		if( dicPlayingData.ContainsKey(stageID) == false )
		{
			UserStagePlayingDataByMap newData = new UserStagePlayingDataByMap();
			newData.localStageID = stageID;
			dicPlayingData.Add(stageID,newData);
		}
		
		return dicPlayingData[stageID];
	}
	
	public bool MakeHistory(uint stageID, bool bTournament, bool bClear, bool bFailed)
	{
		UserStagePlayingDataByMap playData = GetPlayingData(stageID, bTournament);
		// && binds tighter than ||, so this skips maps with neither a success nor a failure, and
		// maps already turned into history.
		if(playData.fishingFailCount == 0 && playData.fishingSuccessCount == 0 || playData.bPlayEndData)
		{
			return false;
		}
		
		StagePlayingDataHistory history = new StagePlayingDataHistory();
		
		history.playSingleResult = new StagePlayingDataHistory_PlaySingeResult();
		history.playSingleResult.mapCode = playData.localStageID - playData.localStageID%10;
		history.playSingleResult.isArcade = (playData.playMode == enSTAGE_PLAY_MODE.ARCADE);
		history.playSingleResult.isClear = bClear;
		history.playSingleResult.isFailed = bFailed;
		history.playSingleResult.cntFailStreak = (byte)playData.continuesFishingFailCount;
		// Star score and single points are stored only on a clear; the score comes from the clear
		// popup only if one exists.
		if(bClear)
		{
			if(GUIPopupFishingStageClear.shared != null)
			{
				history.playSingleResult.score = (byte)GUIPopupFishingStageClear.shared.GetFinalStarScore();
			}
			history.playSingleResult.singlePoint = (uint)playData.singlePoint;
		}
		
		// Only fish not yet accepted by the server are copied, so fish synced during play are not
		// sent twice. Treasure boxes are tallied per type, ignoring NONE and MAX.
		foreach(var catchFish in playData.listCaughtFish)
		{
			if(catchFish.bIsSyncComplete)
				continue;
			
			ElmeMex.Game.BigFish2.CaughtFishInMap fish = catchFish.GetServerData();
			if(catchFish.treasureBoxType != enTREASURE_BOX_TYPE.NONE && catchFish.treasureBoxType != enTREASURE_BOX_TYPE.MAX)
			{
				history.treasureBox[(int)catchFish.treasureBoxType]++;
			}
			history.playSingleResult.fishes.Add(fish);
		}
		
		history.record = new StagePlayingDataHistory_Record();
		history.record.perfectMov1 = playData.perfectMovements[0];
		history.record.perfectMov2 = playData.perfectMovements[1];
		history.record.perfectMov3 = playData.perfectMovements[2];
		history.record.perfectMov4 = playData.perfectMovements[3];
		history.record.perfectMov5 = playData.perfectMovements[4];
		history.record.lineBreak = playData.fishingFailCount;
		
		
		listPlayingDataHistory.Add(history);
		// Marks the data as ended so a second call for the same play adds no duplicate entry.
		playData.bPlayEndData = true;

		return true;
	}
	
	public void SetStageManagerEnviroment(uint stageID)
	{
		bConfirmContinue = true;
		GetPlayingData(stageID, StageManager.bTournamentMode).SetStageManagerEnviroment();
	}
	
	public bool IsContinuesDataOn(uint stageID)
	{
		// These two stage IDs never offer a continue.
		if(stageID == 301010090 || stageID == 301010091)				// 고래 사냥 스테이지라면 이어갈 데이터는 없다.
			return false;
		
		if(MultiplayData.shared.MultiplayActive)
			return false;
		
		
		if(stageID == 0 || GetPlayingData(stageID, false).bPlayEndData)	// 게임이 끝났거나 맨 처음이다.
			return false;
		
		// An unfinished run counts as resumable if it has caught fish or if the guide book flag is
		// set.
		if(GetPlayingData(stageID, false).listCaughtFish.Count > 0)	// 낚인 물고기가 있으면
			return true;
		
		if(GetPlayingData(stageID, false).bGuideBook)				// 첫 진입 튜토리얼을 했나?
			return true;
		
		return false;
	}
	
	public void Init(uint stageID, bool bTournament, bool bClear, bool bFailed)
	{
		// In multiplayer the stage ID is replaced by MULTIPLAY_STAGEID and no history is made.
		if(MultiplayData.shared.MultiplayActive)
			stageID = MULTIPLAY_STAGEID;
		
		if(bClear || bFailed)
		{
			if(StageInvenItem.shared != null)
				StageInvenItem.shared.enabled = false;
		}
		
		// The history is made before the map data's Init below, so it captures the play as it
		// stands.
		if(MultiplayData.shared.MultiplayActive == false)
			MakeHistory(stageID, bTournament, bClear, bFailed);
			
		bConfirmContinue = false;
		
		if(bTournament)
		{
			tournamentPlayingData.Init();
			tournamentPlayingData.localStageID = stageID;
		}
		else
		{
			GetPlayingData(stageID,bTournament).Init();
		}

		// With the applied IDs back at zero, isValidateEquipByType fails for an active item with a
		// non-zero ID until new IDs are applied.
		applyItem_FishingRod = 0;
		applyItem_FishingGut = 0;
		applyItem_Reel = 0;
		applyItem_Float = 0;
		applyItem_Charm = 0;
		applyItem_Lure = 0;
	}
	
	
	/// <summary>
	/// Counts kept fish, meaning those not for selling: unsynced ones in each non-multiplayer map
	/// plus all kept fish in queued history entries. Example: one unsynced kept fish in a map and
	/// two kept fish in a history entry give 3.
	/// </summary>
	public int GetKeepFishCount()
	{
	
		int total = 0;
		
		foreach(UserStagePlayingDataByMap it in dicPlayingData.Values)
		{
			if(it.localStageID == MULTIPLAY_STAGEID)
				continue;
			
			foreach(CaughtFish fish in it.listCaughtFish)
			{
				if(fish.bIsSyncComplete)
					continue;
				
				if(fish.bIsForSelling == false)
					total++;
			}
		}
		
		foreach(StagePlayingDataHistory it in listPlayingDataHistory)
		{
			foreach(ElmeMex.Game.BigFish2.CaughtFishInMap fish in it.playSingleResult.fishes)
			{
				if(fish.IsForSelling == false)
					total++;
			}
		}
		
		return total;
	}
	
	/// <summary>
	/// Adds the fish to the current play data. In multiplayer it is also copied to the local user
	/// without a treasure box; otherwise, if logged in, it is sent alone to the server and the
	/// callback waits for the reply.
	/// </summary>
	public void AddCaughtFish(stUserFishInfo fishInfo, bool bIsNewRecord, bool bIsForSelling, enTREASURE_BOX_TYPE treasureBoxType, Action<bool> actionCaughtFishSyncResult_)
	{
		actionCaughtFishSyncResult = null;
		
		UserStagePlayingDataByMap playData = GetPlayingData();
		
		playData.listCaughtFish.Add(new CaughtFish(fishInfo,bIsNewRecord,bIsForSelling,treasureBoxType));

		if( MultiplayData.shared.MultiplayActive )
		{
			MultiplayData.shared.GetMyUser().listCaughtFish.Add(new CaughtFish(fishInfo,bIsNewRecord,bIsForSelling,enTREASURE_BOX_TYPE.NONE));
		}
		else if( BFProxyServer.shared.Server.IsInitialized && BFProxyServer.shared.Server.IsLogin )
		{
			requestSyncToServer_CaughtFish = playData.listCaughtFish[playData.listCaughtFish.Count-1];
			
			List<ElmeMex.Game.BigFish2.CaughtFishInMap> listTmpCaughtFish = new List<ElmeMex.Game.BigFish2.CaughtFishInMap>();
			listTmpCaughtFish.Add(requestSyncToServer_CaughtFish.GetServerData());
			BFProxyServer.shared.Server.PlaySingleResult(playData.localStageID, playData.playMode == enSTAGE_PLAY_MODE.ARCADE, false, false, 0, 0, 0, listTmpCaughtFish);
			bWaitingResponse = true;
			
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT);
			actionCaughtFishSyncResult = actionCaughtFishSyncResult_;
		}
		
		// The stored callback differs from the argument only when the fish was not sent and a
		// callback was given, so that caller gets false at once.
		if( actionCaughtFishSyncResult != actionCaughtFishSyncResult_ )
		{
			actionCaughtFishSyncResult_(false);
			actionCaughtFishSyncResult_ = null;
		}
	}
	
	
	/// <summary>
	/// Sorts the current play's list in place, best first: higher grade wins, then heavier weight.
	/// The list must not be empty, since reading index 0 of an empty list throws.
	/// </summary>
	public CaughtFish GetBestOfBestFishes()
	{
		//! 3성급 > 2성급 > 1성급
		// 무게가 높은 순~
		GetPlayingData().listCaughtFish.Sort(delegate(CaughtFish p1, CaughtFish p2)
		{ 
			if( p1.userFishInfo.grade == p2.userFishInfo.grade ) 
			{
				if( p1.userFishInfo.fWeight > p2.userFishInfo.fWeight )
					return -1;
				
				return 1;
			}
			
			if( p1.userFishInfo.grade > p2.userFishInfo.grade ) 
				return -1;
			
			return 1;
		});
		
		return GetPlayingData().listCaughtFish[0];
	}
	
	
	public void SetUnEquipItem(enTABLE_EQUIP_SUB equipType)
	{
		
		// Clears the applied ID for that slot; any other type leaves everything unchanged.
		switch(equipType)
		{
		case enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE: 
			applyItem_FishingRod = 0;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE: 
			applyItem_FishingGut = 0;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_REEL: 
			applyItem_Reel = 0;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_FLOAT: 
			applyItem_Float = 0;
			break;

		case enTABLE_EQUIP_SUB.CHARM_WOOD: 
			applyItem_Charm = 0;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_LURE: 
			applyItem_Lure = 0;
			break;
			
		default:
			break;
		}
	}
	
	/// <summary>
	/// True when the active inventory item of that type has the ID applied for this play, and false
	/// when no item is active. Types not listed in the switch return true.
	/// </summary>
	public bool isValidateEquipByType(enTABLE_EQUIP_SUB equipType)
	{

		BF2TableElementEquip loadData = UserInventoryInfo.shared.GetActiveEquipItemID(equipType);
		if(loadData == null)
			return false;
		
		bool bDisable = false;
		
		switch(equipType)
		{
		case enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE:
			bDisable = loadData.UIID != shared.applyItem_FishingRod;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE:
			bDisable = loadData.UIID != shared.applyItem_FishingGut;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_FLOAT:
			bDisable = loadData.UIID != shared.applyItem_Float;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_LURE:
			bDisable = loadData.UIID != shared.applyItem_Lure;
			break;

		case enTABLE_EQUIP_SUB.EQUIP_REEL:
			bDisable = loadData.UIID != shared.applyItem_Reel;
			break;

		case enTABLE_EQUIP_SUB.CHARM_WOOD:
			bDisable = (loadData.UIID != shared.applyItem_Charm);
			break;
		}
		return !bDisable;
	}
	
	/// <summary>
	/// Layout is version 15, modified time, encrypted account ID, then counted map data and counted
	/// history entries; Load reads them back in this same order.
	/// </summary>
	public bool Save(BinaryWriter binaryWriter)
	{
		const int currentVer = 15;
		
		binaryWriter.Write(currentVer);
		
		BF2FilePath.SaveModifiedTime(binaryWriter);
		
		AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);
		
		binaryWriter.Write(dicPlayingData.Count);
		
		foreach(UserStagePlayingDataByMap it in dicPlayingData.Values)
		{
			it.Save(binaryWriter);
		}
		
		binaryWriter.Write(listPlayingDataHistory.Count);
		
		foreach(StagePlayingDataHistory it in listPlayingDataHistory)
		{
			it.Save(binaryWriter);
		}
		
		return true;
	}
	
	
	public bool Load(SEBinaryReader binaryReader)
	{
		int fileVer = binaryReader.ReadInt32();
		// The version is pushed onto the reader before anything else is read from it.
		binaryReader.PushCurrentVersion(fileVer);
		
		// Files of version 11 or older are rejected before anything is cleared, so the in-memory
		// data stays as it was.
		if(fileVer <= 11)
			return false;
		
		if(BF2FilePath.LoadModifiedTime(binaryReader) == false)
		    return false;
		
		if(AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader) == false)
			return false;
		
		int count = binaryReader.ReadInt32();
		
		dicPlayingData.Clear();
		for(int i=0;i<count;i++)
		{
			UserStagePlayingDataByMap playData = new UserStagePlayingDataByMap();
			playData.Load(binaryReader);
			
			// A repeated localStageID keeps the first entry read and drops the later one.
			if(dicPlayingData.ContainsKey(playData.localStageID) == false )
				dicPlayingData.Add(playData.localStageID, playData);
		}
		
		count = binaryReader.ReadInt32();
		listPlayingDataHistory.Clear();
		for(int i=0;i<count;i++)
		{
			StagePlayingDataHistory history = new StagePlayingDataHistory();
			history.LoadFromFile(binaryReader);
			
			listPlayingDataHistory.Add(history);
		}
		
		return true;
	}
	
	//플레이 중에 변경 사항을 표시해 두고
	//멀티를 하지 않는 한 다음 FixedUpdate에서
	//저장해주는 방식
	public void SaveToLocal()
	{
		// Nothing is marked for saving during multiplayer.
		if(MultiplayData.shared.MultiplayActive)
			return;
		
		bNeedSaveToLocal = true;
	}
	
	void FixedUpdate()
	{
		if(bNeedSaveToLocal)
		{
			SaveToLocal_Real();
		}
	}
	
	
	/// <summary>
	/// Returns without clearing the flag when there is no account or no login, so FixedUpdate
	/// retries every step. In multiplayer the flag is cleared and the write is dropped.
	/// </summary>
	public void SaveToLocal_Real()
	{
		if( AccountInfo.shared == null )
			return;
		
		//disable not login
		if(AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE )
			return;
		
		bNeedSaveToLocal = false;
		
		if( MultiplayData.shared != null && MultiplayData.shared.MultiplayActive )
		{
			Debug.Log("UserStagePlayingData Can't Write. Now Playing a Multiplay");
			return;
		}
		
		if(Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserStagePlayingDataPath(AccountInfo.shared.GetAccountFileID())))
			Debug.Log("UserStagePlayingData Write Scuccess");
		else
			Debug.LogError("UserStagePlayingData Write Failed!");
		
	}
	
	/// <summary>
	/// Returns true only if the file exists, decrypts and passes Load; the reader is closed after
	/// any successful decrypt, whatever Load returns.
	/// </summary>
	public bool LoadFromLocal()
	{
		if( MultiplayData.shared.MultiplayActive )
			return false;
		
		bool bLoadSuccess = false;
		
		if(File.Exists(BF2FilePath.GetUserStagePlayingDataPath(AccountInfo.shared.GetAccountFileID())))
		{
			SEBinaryReader myBinary;
			
			if(Cryptography.DecryptFile(out myBinary, BF2FilePath.GetUserStagePlayingDataPath(AccountInfo.shared.GetAccountFileID())))
			{
				if(Load(myBinary))
				{
					Debug.Log("UserStagePlayingData LoadFromLocal Success");
					bLoadSuccess = true;
				}
				
				myBinary.Close();
			}
			else
			{
				Debug.LogError("UserStagePlayingData LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not UserStagePlayingData");
		}
		
		return bLoadSuccess;
	}
	
	void SyncResult(bool bSync)
	{
		// Saves, then calls the stored sync callback once and clears it; does nothing when no sync
		// is pending.
		if( actionSyncResult == null )		return;
		
    SaveToLocal();
		actionSyncResult(bSync);
		actionSyncResult = null;
	}
	
	public void SyncToServer(Action<bool> actionSyncResult_)
	{
		actionSyncResult = actionSyncResult_;
		
		///멀티플레이 중일떄..
		if( MultiplayData.shared.MultiplayActive && null != actionSyncResult )
		{
			actionSyncResult(true);
			actionSyncResult = null;
			return;
		}
		
		
		// GetStageInfo가 되었으면, RequestSync
		// GetStageInfo 전이면 일단 요청
		if( BFProxyServer.shared.Server.StageBox == null )
		{
			RequestIfLogin(requestSend_GetStageInfo);
		}
		else
		{
			RequestSync();
		}
	}
	
	/// <summary>
	/// Sends at most one request per call. First, when no batch is in flight and the server is
	/// logged in, the unsynced fish of the first map that has any go out as one batch. Then the
	/// front history entry sends its result, then its record. An entry with both parts cleared is
	/// removed and the next one is tried, and an empty queue ends the sync with true.
	/// </summary>
	bool RequestSync()
	{
		if(listRequestSyncToServer_CaughtFish.Count == 0)
		{
			if(BFProxyServer.shared.Server.IsInitialized && BFProxyServer.shared.Server.IsLogin)
			{
				foreach(var UserStagePlayingDataByMap in dicPlayingData.Values)
				{
					if(UserStagePlayingDataByMap.localStageID == MULTIPLAY_STAGEID)
						continue;
					
					List<ElmeMex.Game.BigFish2.CaughtFishInMap> listTmpCaughtFish = new List<ElmeMex.Game.BigFish2.CaughtFishInMap>();
					foreach(var caughtFish in UserStagePlayingDataByMap.listCaughtFish)
					{
						if( caughtFish.bIsSyncComplete )
							continue;

						listRequestSyncToServer_CaughtFish.Add(caughtFish);
						listTmpCaughtFish.Add(caughtFish.GetServerData());
					}
					if(listTmpCaughtFish.Count > 0)
					{
						BFProxyServer.shared.Server.PlaySingleResult(UserStagePlayingDataByMap.localStageID, UserStagePlayingDataByMap.playMode == enSTAGE_PLAY_MODE.ARCADE, false, false, 0, 0, 0, listTmpCaughtFish);
						GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT);
						
						bWaitingResponse = true;
						return true;
					}
				}
			}
		}
		
		if(listPlayingDataHistory.Count == 0)
		{
			SyncResult(true);
			return false;
		}
		
		
		// Each reply nulls its part and calls RequestSync again, so an entry is sent as result,
		// then record, and is dropped on the third pass.
		if( listPlayingDataHistory[0].playSingleResult != null )
		{
			RequestIfLogin(requestSend_PlaySingleResult);
		}
		else if( listPlayingDataHistory[0].record != null )
		{
			RequestIfLogin(requestSend_Record);
		}
		else
		{
			listPlayingDataHistory.RemoveAt(0);
			return RequestSync();
		}
		return true;
	}
	
	/// <summary>
	/// A failed connection ends the pending sync with false, as in the other two senders.
	/// </summary>
	bool requestSend_GetStageInfo(bool bConnect)
	{
		if(bConnect == false)
		{
			SyncResult(false);
			return false;
		}
		
		GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_STAGE_INFO);
		BFProxyServer.shared.Server.GetStageInfo();
		
		return true;
	}
	
	public bool requestSend_PlaySingleResult(bool bConnect)
	{
		if(bConnect == false)
		{
			SyncResult(false);
			return false;
		}
		
		GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT);
		// Drops the cached ranking for that map before sending the front entry's result.
		UserStageRankingInfo.shared.DeleteCachingData(listPlayingDataHistory[0].playSingleResult.mapCode);
		BFProxyServer.shared.Server.PlaySingleResult(listPlayingDataHistory[0].playSingleResult.mapCode, listPlayingDataHistory[0].playSingleResult.isArcade, listPlayingDataHistory[0].playSingleResult.isClear, listPlayingDataHistory[0].playSingleResult.isFailed, listPlayingDataHistory[0].playSingleResult.cntFailStreak, listPlayingDataHistory[0].playSingleResult.score, listPlayingDataHistory[0].playSingleResult.singlePoint, listPlayingDataHistory[0].playSingleResult.fishes);
		
		return true;
	}
	
	public bool requestSend_Record(bool bConnect)
	{
		if(bConnect == false)
		{
			SyncResult(false);
			return false;
		}
		
		GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RECORD);
		BFProxyServer.shared.Server.PlaySingleRecord((byte)listPlayingDataHistory[0].record.perfectMov1, (byte)listPlayingDataHistory[0].record.perfectMov2, (byte)listPlayingDataHistory[0].record.perfectMov3, (byte)listPlayingDataHistory[0].record.perfectMov4, (byte)listPlayingDataHistory[0].record.perfectMov5, (byte)listPlayingDataHistory[0].record.lineBreak);
		return true;
	}
	
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		// Replies are acted on only while bWaitingResponse is set, and each handled reply clears
		// it before any next request sets it again.
		base.ServerEventHandler(code, retCode, param1,param2);
		switch(code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.ACQUIRE_ITEM:			//! 아이템을 획득한다 
			break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_STAGE_DETAIL:	//! 스테이지 정보를 서버로부터 취득한다 
			// Example: three stages in the box give three detail requests, and the third reply
			// brings the count to 0 and resumes the sync.
			Requested_StageDetailCount--;
			if(Requested_StageDetailCount <= 0)
			{
				if(bWaitingResponse == true)
				{
					bWaitingResponse = false;
					RequestSync();
				}
			}
			break;
			
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_STAGE_INFO:		//! 스테이지 정보를 서버로부터 취득한다 
			if(bWaitingResponse == false)
				break;
			
			bWaitingResponse = false;
		
			if(retCode == 0)
			{
				// With no stages there are no details to wait for, so the sync goes on at once.
				if(BFProxyServer.shared.Server.StageBox.Stages.Values.Count == 0)
				{
					RequestSync();
				}
				else
				{
					foreach(var element in BFProxyServer.shared.Server.StageBox.Stages.Values)
					{
						GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_STAGE_DETAIL);
						BFProxyServer.shared.Server.GetStageDetail(element.MapCode);
						bWaitingResponse = true;
						Requested_StageDetailCount++;
					}
				}
			}
			else
			{
				SyncResult(false);
			}
			break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RECORD:
			if(bWaitingResponse == false)
				break;

			bWaitingResponse = false;
			
			// Clearing the record lets the next RequestSync drop this entry.
			listPlayingDataHistory[0].record = null;
			
			// Each treasure box type, index 0 to 2, sends one item request per box. The counts are
			// zeroed and saved so a later resend of this entry does not request them again.
			for(int i=0;i<listPlayingDataHistory[0].treasureBox[0];i++)
				BFProxyServer.shared.Server.AcquireItem(508010010);
			
			listPlayingDataHistory[0].treasureBox[0] = 0;
			
			for(int i=0;i<listPlayingDataHistory[0].treasureBox[1];i++)
				BFProxyServer.shared.Server.AcquireItem(508010020);
			
			listPlayingDataHistory[0].treasureBox[1] = 0;
			
			for(int i=0;i<listPlayingDataHistory[0].treasureBox[2];i++)
				BFProxyServer.shared.Server.AcquireItem(508010030);
			
			listPlayingDataHistory[0].treasureBox[2] = 0;
			
			SaveToLocal();
		
			RequestSync();
			break;
			
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT:		//! 싱글플레이 결과를 서버에 등록한다 
			if(bWaitingResponse == false)
				break;
			
			bWaitingResponse = false;

			// A reply to AddCaughtFish marks just that fish and answers its caller, without
			// continuing the sync chain.
			if(requestSyncToServer_CaughtFish != null)
			{
				requestSyncToServer_CaughtFish.bIsSyncComplete = true;
				requestSyncToServer_CaughtFish = null;
				if(actionCaughtFishSyncResult != null)
				{
					actionCaughtFishSyncResult(true);
					actionCaughtFishSyncResult = null;
				}
			}
			else
			{
				// Otherwise the reply answers either the batch from RequestSync or the front
				// history entry's result.
				if(listRequestSyncToServer_CaughtFish.Count > 0)
				{
					foreach(var fish in listRequestSyncToServer_CaughtFish)
					{
						fish.bIsSyncComplete = true;
					}
					listRequestSyncToServer_CaughtFish.Clear();
				}
				else
				{
					listPlayingDataHistory[0].playSingleResult = null;
				}
				
				RequestSync();
			}
			SaveToLocal();
			break;
			
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			
			// A pending sync fails. A pending single fish is left unsynced but its caller still
			// gets true, and the batch list is emptied so those fish go out again on the next
			// sync.
			if(bWaitingResponse == true)
				SyncResult(false);
			
			Requested_StageDetailCount=0;
			if(requestSyncToServer_CaughtFish != null)
			{
				requestSyncToServer_CaughtFish = null;
				if(actionCaughtFishSyncResult != null)
				{
					actionCaughtFishSyncResult(true);
				}
			}
			actionCaughtFishSyncResult = null;
			
			listRequestSyncToServer_CaughtFish.Clear();
			break;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
}
