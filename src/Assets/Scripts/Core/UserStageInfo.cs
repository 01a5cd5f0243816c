/*
 * Keeps the player's per-stage records, a themed custom record and a queue of unsent minigame
 * results, persisting them to an encrypted per-account file and refreshing them from the game
 * server. Awake loads the file. Stage-related server events set NOTIFY_STAGE_UPDATED and enable
 * the component, so FixedUpdate pulls stage data once the waiting overlay hides and then saves.
 * Minigame results are queued locally, saved, and sent oldest first one request at a time, each
 * response removing the head and triggering the next send. Once connected with an empty queue, the
 * caller's callback receives true.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


using ElmeMex.Game.BigFish2;

public class UserStageInfo : BFPacketHandler
{
	/// <summary>
	/// Keyed by stage ID rounded down to a multiple of 10 when filled through GetStageInfo;
	/// LoadFromServer uses the server map code as the key unchanged.
	/// </summary>
	private Dictionary<UInt32, UserStagePlayInfo> dicStagePlayInfo = new Dictionary<UInt32, UserStagePlayInfo>();
	/// <summary>
	/// Unsent minigame results in play order; index 0 is sent next and is removed only after the
	/// server answers.
	/// </summary>
	private List<MinigameResultHistroy> listMinigameResultHistory = new List<MinigameResultHistroy>();

	[HideInInspector]public UserStageTheme_1_CustumInfo theme1_CustumInfo = new UserStageTheme_1_CustumInfo(); 

	/// <summary>
	/// Set by stage events in ServerEventHandler and consumed by FixedUpdate, which then runs
	/// LoadFromServer once.
	/// </summary>
	public bool NOTIFY_STAGE_UPDATED = false;

	int encryptSeed = 29281;
	/// <summary>
	/// The PLAY_MINIGAME_RESULT handler dequeues only when this is set, so a disconnect that clears
	/// it keeps the entry for a later retry.
	/// </summary>
	private bool bRequested_minigameResult = true;
	/// <summary>
	/// Completion callback from SyncMinigameToServer; it receives true when the queue is empty
	/// while connected, and false on no connection, an error return code or a disconnect.
	/// </summary>
	private Action<bool> actionSyncMinigameToServerResult;

	public static UserStageInfo shared = null;
	protected override void Awake()
	{
		base.Awake();
		shared=this;
		// Disabled so FixedUpdate does nothing until a stage event re-enables the component.
		enabled=false;

		LoadFromLocal();
	}

	public UserStagePlayInfo GetStageInfo(uint stageID)
	{
		// Drops the last decimal digit, e.g. 301020037 becomes 301020030, so IDs differing only in
		// that digit share one record. Missing records are created, so this never returns null,
		// and every lookup leaves an entry that the next save writes out.
		stageID-=(stageID%10);
		if(!dicStagePlayInfo.ContainsKey(stageID))
		{
			dicStagePlayInfo.Add(stageID, new UserStagePlayInfo());
		}
		dicStagePlayInfo[stageID].stageID=stageID;
		return dicStagePlayInfo[stageID];
	}

	bool Save(BinaryWriter binaryWriter)
	{
		// Load accepts only versions above 12, so 13 and 14 both load; the field order below must
		// match Load exactly.
		int Version=14;
		binaryWriter.Write(Version);

		BF2FilePath.SaveModifiedTime(binaryWriter);
		
		AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);

		binaryWriter.Write(dicStagePlayInfo.Count);
		
		foreach(UserStagePlayInfo element in dicStagePlayInfo.Values)
		{
			element.Save(binaryWriter);
		}
		theme1_CustumInfo.Save(binaryWriter);
		
		binaryWriter.Write(listMinigameResultHistory.Count);
		for(int i=0; i<listMinigameResultHistory.Count; ++i)
		{
			listMinigameResultHistory[i].Save(binaryWriter);
		}
		
		return true;
	}

	bool Load(SEBinaryReader binaryReader)
	{
		// Cleared first, so a rejected file leaves no stage records behind.
		dicStagePlayInfo.Clear();

		int Version=binaryReader.ReadInt32();
		if(Version <= 12)
		{
			return false;
		}
		
		if(!BF2FilePath.LoadModifiedTime(binaryReader))
		{
			return false;
		}

		if (!AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader))
		{
			return false;
		}

		// Lets nested Load calls see the file's version; popped once all sections are read.
		binaryReader.PushCurrentVersion(Version);
		
		int dicStagePlayInfoCount=binaryReader.ReadInt32();
		
		for(int i=0; i<dicStagePlayInfoCount; ++i)
		{
			UserStagePlayInfo stagePlayInfo = new UserStagePlayInfo();
			stagePlayInfo.Load(binaryReader);
			
			// On duplicate stage IDs the first record read is kept.
			if(!dicStagePlayInfo.ContainsKey(stagePlayInfo.stageID))
			{
				dicStagePlayInfo.Add(stagePlayInfo.stageID, stagePlayInfo);
			}
		}

		theme1_CustumInfo.Load(binaryReader);
		
		int listMinigameResultHistoryCount=binaryReader.ReadInt32();
		listMinigameResultHistory.Clear();
		for(int i=0; i<listMinigameResultHistoryCount; ++i)
		{
			MinigameResultHistroy temp = new MinigameResultHistroy();
			temp.Load(binaryReader);
			listMinigameResultHistory.Add(temp);
		}
		binaryReader.PopCurrentVersion();
		
		return true;
	}

	public void SaveToLocal()
	{
		// Accounts of type NONE never write a file.
		if(AccountInfo.shared.AccountType==enACCOUNT_TYPE.NONE)
			return;
		if(Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserStageInfoPath(AccountInfo.shared.GetAccountFileID())))
		{
			Debug.Log ("UserStageInfo Write Scuccess");
		}
		else
		{
			Debug.LogError("UserStageInfo Write Failed!");
		}
	}


	public bool LoadFromLocal()
	{
		// Stays false when the file is missing, cannot be decrypted, or Load rejects it.
		bool bLoaded=false;
		if(File.Exists(BF2FilePath.GetUserStageInfoPath(AccountInfo.shared.GetAccountFileID())))
		{
			SEBinaryReader binaryReader;
			if(Cryptography.DecryptFile(out binaryReader, BF2FilePath.GetUserStageInfoPath(AccountInfo.shared.GetAccountFileID())))
			{
				if(Load(binaryReader))
				{
					Debug.Log ("UserStageInfo LoadFromLocal Success");
					bLoaded=true;
				}
				// The reader is closed whether or not Load succeeded, but only when decryption
				// produced one.
				binaryReader.Close();
			}
			else
			{
				Debug.LogError("UserStageInfo LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not UserStageInfo");
		}

		return bLoaded;
	}

	public bool checkSimulationModePlay()
	{
		// True as soon as any stored stage has a simulation-mode star record above zero.
		foreach(UserStagePlayInfo temp in dicStagePlayInfo.Values)
		{
			if(temp.GetStarRecord(enSTAGE_PLAY_MODE.SIMULATION) > 0)
			{
				return true;
			}
		}
		return false;
	}

	public int GetTotalPlayCount()
	{
		// Each lookup goes through GetStageInfo, so stages never played add empty records that
		// count as zero.
		BF2TableFolder tableStageIDs = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101);
		int totalPlayCount = 0;
		foreach(BF2TableElementStage element in tableStageIDs.GetElements())
		{
			if(element.UIID%10==0)		//OB는 체크에서 제외
				continue;
			UserStagePlayInfo info = GetStageInfo (element.UIID);
			totalPlayCount += info.clearCount + info.failedCount;
		}
		return totalPlayCount;
	}
	public bool checkAllClearAllMode()
	{
		BF2TableFolder tableStageIDs = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101);
		foreach(BF2TableElementStage element in tableStageIDs.GetElements())
		{
			if(element.UIID%10==0)		//OB는 체크에서 제외
				continue;
			UserStagePlayInfo info = GetStageInfo (element.UIID);
			// A stage needs a nonzero star record in both arcade and simulation mode; the first
			// stage missing either ends the check with false.
			if(info.GetStarRecord(enSTAGE_PLAY_MODE.ARCADE) == 0 || info.GetStarRecord(enSTAGE_PLAY_MODE.SIMULATION) == 0)
				return false;
		}
		return true;
	}

	void FixedUpdate()
	{
		// Waits until the waiting-response overlay is hidden, then clears the flag and disables
		// itself, so LoadFromServer runs once per batch of stage events.
		if( GUIGlobalWaitingServerResponse.Shared().IsHide() )
		{
			if(NOTIFY_STAGE_UPDATED)
			{
				NOTIFY_STAGE_UPDATED = false;
				enabled=false;

				LoadFromServer();
			}
		}
	}

	public void AddMinigameResultHistory(MinigameResultHistroy minigameResultHistory)
	{
		// Saved immediately so an unsent result survives a restart until the server acknowledges
		// it.
		listMinigameResultHistory.Add(minigameResultHistory);
		SaveToLocal();
	}

	public void SyncMinigameToServer(Action<bool> actionSyncMinigameToServerResult_)
	{
		actionSyncMinigameToServerResult = actionSyncMinigameToServerResult_;
		// Without minigame data from the server, the info is fetched first; its response handler
		// then starts sending results.
		if(BFProxyServer.shared.Server.MiniGameBox == null)
		{
			RequestIfLogin(requestSend_GetMinigameInfo);
		}
		else
		{
			RequestIfLogin(requestSend_MinigameResult);
		}
	}
	/// <summary>
	/// Maps server codes 1 to 5 to client minigame IDs, and GetMinigameCodeForServer maps them
	/// back; anything else gives 0, which LoadMinigameFromServer skips. These IDs end in 0, so
	/// GetStageInfo keeps them unchanged.
	/// </summary>
	private UInt32 GetMinigameIDForClient(Byte minigameCode)
	{
		if(minigameCode == 1)
		{
			return 301020010;
		}
		else if(minigameCode == 2)
		{
			return 301020030;
		}
		else if(minigameCode == 3)
		{
			return 301020040;
		}
		else if(minigameCode == 4)
		{
			return 301020060;
		}
		else if(minigameCode == 5)
		{
			return 301020070;
		}
		return 0;
	}

	private Byte GetMinigameCodeForServer(UInt32 minigameID)
	{
		if(minigameID == 301020010)
		{
			return 1;
		}
		else if(minigameID == 301020030)
		{
			return 2;
		}
		else if(minigameID == 301020040)
		{
			return 3;
		}
		else if(minigameID == 301020060)
		{
			return 4;
		}
		else if(minigameID == 301020070)
		{
			return 5;
		}
		return 0;
	}

	bool requestSend_MinigameResult(bool bConnect)
	{
		// Cleared before deciding, so the response handler dequeues only after a send made by this
		// call.
		bRequested_minigameResult = false;
		if(bConnect)
		{
			if(listMinigameResultHistory.Count > 0)
			{
				bRequested_minigameResult = true;

				GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.PLAY_MINIGAME_RESULT);

				// Sends only the oldest result; the next goes out when this one's response
				// arrives.
				Byte minigameCode = GetMinigameCodeForServer(listMinigameResultHistory[0].minigameID);
				BFProxyServer.shared.Server.PlayMiniGameResult(minigameCode, listMinigameResultHistory[0].score, listMinigameResultHistory[0].coin, listMinigameResultHistory[0].playedTimeTicksUTC);
				// One AcquireItem request per box counted in each of the three treasureBox slots,
				// e.g. counts {2,0,1} send two of the first item and one of the third.
				for(Int32 i=0; i < listMinigameResultHistory[0].treasureBox[0]; ++i)
				{
					BFProxyServer.shared.Server.AcquireItem(508010010u);
				}
				for(Int32 i=0; i < listMinigameResultHistory[0].treasureBox[1]; ++i)
				{
					BFProxyServer.shared.Server.AcquireItem(508010020u);
				}
				for(Int32 i=0; i < listMinigameResultHistory[0].treasureBox[2]; ++i)
				{
					BFProxyServer.shared.Server.AcquireItem(508010030u);
				}
				return true;
			}
			else
			{
				// Connected with nothing left to send, so the sync is complete.
				if(actionSyncMinigameToServerResult != null)
				{
					actionSyncMinigameToServerResult.Invoke(true);
				}
			}
		}
		else
		{
			if(actionSyncMinigameToServerResult != null)
			{
				actionSyncMinigameToServerResult.Invoke(false);
			}
		}
		return false;
	}

	bool requestSend_GetMinigameInfo(bool bConnect)
	{
		if(bConnect)
		{
			// Pushes the waiting state before the request, matching the GET_MINIGAME_INFO case in
			// ServerEventHandler.
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_MINIGAME_INFO);
			
			BFProxyServer.shared.Server.GetMiniGameInfo();
			return true;
		}
		else
		{
			if(actionSyncMinigameToServerResult != null)
			{
				actionSyncMinigameToServerResult.Invoke(false);
			}
		}
		return false;
	}

	void LoadFromServer()
	{
		Debug.Log("UserStageInfo - LoadFromServer");
		ElmeMex.Game.BigFish2.StageBox stageBox = BFProxyServer.shared.Server.StageBox;
		if(stageBox == null)
			return;
		
		// Server stages are copied to an array before the loop, and each matching local record is
		// overwritten with the server's counts, stars and fail streaks.
		ElmeMex.Game.BigFish2.Stage[] arrStage = new ElmeMex.Game.BigFish2.Stage[stageBox.Stages.Count];
		stageBox.Stages.Values.CopyTo(arrStage,0);
		foreach(ElmeMex.Game.BigFish2.Stage stage in arrStage)
		{
			if(!dicStagePlayInfo.ContainsKey(stage.MapCode))
			{
				dicStagePlayInfo.Add(stage.MapCode, new UserStagePlayInfo());
			}
			UserStagePlayInfo userStagePlayInfo = dicStagePlayInfo[stage.MapCode];
			userStagePlayInfo.stageID = stage.MapCode;
			userStagePlayInfo.clearCount = (int)stage.CntClear;
			userStagePlayInfo.failedCount = (int)stage.CntFailed;
			userStagePlayInfo.SetStarRecord(enSTAGE_PLAY_MODE.SIMULATION, stage.ScoreSimulation);
			userStagePlayInfo.SetStarRecord(enSTAGE_PLAY_MODE.ARCADE, stage.ScoreArcade);
			userStagePlayInfo.continuesMissingCount = stage.FailStSimulation;
			userStagePlayInfo.continuesMissingCount_Arcade = stage.FailStArcade;
			// A fresh fish record drops any local catches the server does not report.
			userStagePlayInfo.fishRecord = new FishRecord();
			foreach(ElmeMex.Game.BigFish2.RepFish repFish in stage.RepFishes.Values)
			{
				UserFishCatchInfo userFishCatchInfo = userStagePlayInfo.fishRecord.GetFishCatchInfo(repFish.FishCode);
				userFishCatchInfo.catchCount = (int)repFish.Count;
				userFishCatchInfo.maxFishInfo.fishID = repFish.FishCode;
				// Weight and length arrive scaled by 100, e.g. 1234 becomes 12.34; grades are
				// shifted down one, so server grade 1 becomes enum value 0.
				userFishCatchInfo.maxFishInfo.fWeight = repFish.WeightMax / 100.0f;
				userFishCatchInfo.maxFishInfo.fLength = repFish.LengthMax / 100.0f;
				userFishCatchInfo.maxFishInfo.grade = (enFISH_GRADE)(repFish.FishGradeMax - 1);
			}
		}
		
		// Persists the merged records so the next launch starts from server state.
		SaveToLocal();
	}

	void LoadMinigameFromServer()
	{
		Debug.Log("UserStageInfo - LoadMinigameFromServer");
		if(BFProxyServer.shared.Server.MiniGameBox == null)
			return;
		
		ElmeMex.Game.BigFish2.MiniGame[] arrMiniGame = new ElmeMex.Game.BigFish2.MiniGame[BFProxyServer.shared.Server.MiniGameBox.MiniGames.Count];
		BFProxyServer.shared.Server.MiniGameBox.MiniGames.Values.CopyTo(arrMiniGame,0);
		foreach(ElmeMex.Game.BigFish2.MiniGame minigame in arrMiniGame)
		{
			UInt32 minigameID = GetMinigameIDForClient(minigame.MiniGameCode);
			if(minigameID == 0)
			{
				continue;
			}
			UserStagePlayInfo userStagePlayInfo = GetStageInfo(minigameID);
			if(minigameID == 301020030)
			{
				// This minigame's score arrives scaled by 100, e.g. 12345 becomes 123.45; the
				// others are used as is.
				userStagePlayInfo.minigame_bestScore = minigame.ScoreMax/100f;
			}
			else
			{
				userStagePlayInfo.minigame_bestScore = minigame.ScoreMax;
			}
			// Last-play time only moves forward; an older server date leaves the local one.
			if(userStagePlayInfo.timeLastPlay.Ticks < minigame.LastPlayedDate.Ticks)
			{
				userStagePlayInfo.timeLastPlay = new DateTime(minigame.LastPlayedDate.Ticks);
			}
		}
		SaveToLocal();
	}

	protected override void ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		switch(code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_MINIGAME_RESULT:
			// Ignores responses this component is not waiting for.
			if(bWaitingResponse)
			{
				bWaitingResponse = false;

				if(bRequested_minigameResult)
				{
					if(listMinigameResultHistory.Count > 0)
					{
						// Acknowledged, so the head entry is dropped and the next one sent; if no
						// new request is awaited afterwards, best scores are pulled from the
						// server.
						listMinigameResultHistory.RemoveAt(0);
					}

					RequestIfLogin(requestSend_MinigameResult);

					if(bWaitingResponse==false)
					{
						LoadMinigameFromServer();
					}
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_MINIGAME_INFO:
			if(bWaitingResponse)
			{
				bWaitingResponse = false;

				// A nonzero return code ends the sync with false; zero moves on to sending queued
				// results.
				if(retCode == 0)
				{
					RequestIfLogin(requestSend_MinigameResult);

					if(bWaitingResponse==false)
					{
						LoadMinigameFromServer();
					}
				}
				else
				{
					actionSyncMinigameToServerResult(false);
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_STAGE_DETAIL:
			// All three stage events schedule a single LoadFromServer through FixedUpdate.
			enabled=true;
			NOTIFY_STAGE_UPDATED=true;
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.PLAY_SINGLE_RESULT:
			enabled=true;
			NOTIFY_STAGE_UPDATED=true;
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.NOTIFY_STAGE_UPDATED:
			enabled=true;
			NOTIFY_STAGE_UPDATED=true;
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			if(bWaitingResponse)
			{
				// Only a pending result send is abandoned here: the flag is cleared so a late
				// response cannot drop the entry, which stays queued for the next sync.
				if(delegateSendPacket_Called == requestSend_MinigameResult)
				{
					bRequested_minigameResult = false;
					LoadMinigameFromServer();
					actionSyncMinigameToServerResult(false);
				}
				bWaitingResponse = false;
			}
			break;
		}
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the static reference so callers do not reach a destroyed instance.
		shared=null;
	}
};
