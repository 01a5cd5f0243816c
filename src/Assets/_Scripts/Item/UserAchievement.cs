/*
 * Keeps the set of completed achievements for the current account, keyed by ID, and stores it in
 * an encrypted per-account file. Local completions go through SetComplete, which queues
 * achievement-kind IDs for a one-shot popup list and saves at once. SyncToServer sends each entry
 * whose achievedDate is 0 and counts the pending replies. ServerEventHandler counts those replies
 * down, then rebuilds the dictionary from the server's missions and reports through the stored
 * callback. A successful login merges the server's missions without clearing first.
 */
using System.IO;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
using UnityEngine;

public class UserAchievement : BFPacketHandler
{
	System.Action<bool> actionSyncResult;						//! 업적 싱크 결과를 받기 위한 델리게이트
	/// <summary>
	/// Raised once per request in requestSend_UpdateMission and lowered once per ACHIEVE_MISSION
	/// reply; only a disconnect resets it to 0.
	/// </summary>
	int requested_AchieveMission_Count = 0;						//! 업적 요청한 개수.

	Dictionary<uint, BFUserMission> dicAchievement = new Dictionary<uint, BFUserMission>();			//! 업적 데이터. 이미 한번 테이블의 정보를 복사해서 받아왔음.
	List<uint> listRecently_CompleteAchievement = new List<uint>();										//<! 최근 업적 달성 리스트. 한번 팝 하면 비워지는 휘발성 리스트.

	/// <summary>
	/// Save and Load pass this same value for the account ID block, so it must match between
	/// writing and reading a file.
	/// </summary>
	int encryptSeed = 71936;

	public static UserAchievement shared = null;
	
	protected override void Awake()
	{
		base.Awake();
		shared = this;
		
		// Needs AccountInfo.shared to exist already, because the file path comes from its file ID.
		LoadFromLocal();
	}

	public enACHIEVEMENT_STATE GetAchievementState(uint achievementID)
	{
		// Presence in the dictionary alone means COMPLETE; no other state is ever returned.
		if (dicAchievement.ContainsKey(achievementID) == false)
		{
			return enACHIEVEMENT_STATE.NONE;
		}

		return enACHIEVEMENT_STATE.COMPLETE;
	}

	public uint[] PopRecently_AchievementCompleteList()
	{
		// Copy and then clear, so each completion is handed out once. After completing 5 and 9,
		// the first call returns {5,9} and the next returns an empty array.
		uint[] complete_list = listRecently_CompleteAchievement.ToArray();
		listRecently_CompleteAchievement.Clear();
		return complete_list;
	}

	public bool SetComplete(uint achievementID)
	{
		return SetComplete(achievementID, true);
	}

	bool SetComplete(uint achievementID, bool bLocalComplete)
	{
		if (GetAchievementState(achievementID) == enACHIEVEMENT_STATE.COMPLETE)
		{
			return false;
		}

		// The entry is added before the table lookup, so an ID missing from the table still counts
		// as complete but returns false and is not saved.
		dicAchievement.Add(achievementID, new BFUserMission(achievementID));
		
		// The server path passes false: nothing is queued for popups and nothing is saved per
		// item, because LoadFromServer saves once at the end.
		if (bLocalComplete == true)
		{
			BF2TableElementAchievement table_achieve = BF2Table.shared.GetElement_ACHIEVEMENT(achievementID);
			if (table_achieve == null)
			{
				return false;
			}

			if (table_achieve.GetAchievementKind() == enACHIEVEMENT_KIND.ACHIEVEMENT)
			{
				listRecently_CompleteAchievement.Add(achievementID);
			}

			SaveToLocal();
		}
		
		return true;
	}

	private bool Save(BinaryWriter binaryWriter)
	{
		// Load rejects any version of 3 or lower, so the written version must stay above
		// MINIMUM_VERSION.
		int version = 4;
		binaryWriter.Write (version);

		BF2FilePath.SaveModifiedTime(binaryWriter);
		AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);
		
		// The layout after the header is the count, then each ID followed by its mission record.
		// Load reads it back in this order.
		binaryWriter.Write (dicAchievement.Count);

		foreach (var pair in dicAchievement)
		{
			binaryWriter.Write (pair.Key);
			pair.Value.Save (binaryWriter);
		}
		
		return true;
	}

	private bool Load(SEBinaryReader binaryReader)
	{
		// Cleared first, so a load that fails partway leaves the dictionary empty or partly
		// filled.
		dicAchievement.Clear();

		int ver = binaryReader.ReadInt32();
		const int MINIMUM_VERSION = 3;
		if (ver <= MINIMUM_VERSION)
		{
			return false;
		}

		if (BF2FilePath.LoadModifiedTime (binaryReader) == false)
		{
			return false;
		}

		if (AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader) == false)
		{
			return false;
		}
		
		int count = binaryReader.ReadInt32();
		for (int i = 0 ; i < count ; ++i)
		{
			uint achievementID = binaryReader.ReadUInt32();
			if (dicAchievement.ContainsKey(achievementID) == false)
			{
				dicAchievement.Add(achievementID, new BFUserMission(achievementID));
			}
			dicAchievement[achievementID].Load(binaryReader);
		}
		return true;
	}

	public void SaveToLocal()
	{
		// With no account, changes stay in memory only.
		if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
		{
			return;
		}
		
		if (Cryptography.EncryptAndWrite (Save, BF2FilePath.GetUserAchievementPath(AccountInfo.shared.GetAccountFileID())))
		{
			Debug.Log ("UserAchievement Write Scuccess");
		}
		else
		{
			Debug.LogError ("UserAchievement Write Failed!");
		}
	}
	
	public bool LoadFromLocal()
	{
		bool load_success = false;		
		if (File.Exists (BF2FilePath.GetUserAchievementPath(AccountInfo.shared.GetAccountFileID())))
		{
			SEBinaryReader binaryReader;
			if (Cryptography.DecryptFile (out binaryReader, BF2FilePath.GetUserAchievementPath(AccountInfo.shared.GetAccountFileID())))
			{
				if (Load(binaryReader))
				{
					Debug.Log ("UserAchievement LoadFromLocal Success");
					load_success = true;
				}
				// Returns false when the file is missing, decryption fails, or Load rejects the
				// data.
				binaryReader.Close ();
			}
			else
			{
				Debug.LogError ("UserAchievement LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log ("There is not UserAchievement");
		}

		return load_success;
	}

	public float GetfProgressComplete()
	{
		List<BF2TableElement> elements = new List<BF2TableElement>();
		// Every element in table folder 701 and its subfolders is the denominator. For example, 3
		// complete out of 12 gives 25. An empty folder gives 0/0, which is NaN.
		BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.ACHIEVEMENT, 701u)
			.GetElementsIncludeSubFolder(elements);
		
		int complete_count = 0;
		// The foreach casts each element, so an element of another type throws
		// InvalidCastException.
		foreach (BF2TableElementAchievement achievement in elements)
		{
			if (GetAchievementState(achievement.UIID) == enACHIEVEMENT_STATE.COMPLETE)
			{
				complete_count++;
			}
		}
		
		return (float)complete_count / (float)elements.Count * 100.0f;
	}

	void OnLevelWasLoaded()
	{
		// A scene change drops any popups that have not been shown.
		listRecently_CompleteAchievement.Clear();
	}

	public void SyncToServer(System.Action<bool> actionSyncResult_)
	{
		actionSyncResult = actionSyncResult_;
		RequestIfLogin(requestSend_UpdateMission);
	}

	bool requestSend_UpdateMission(bool bConnected)
	{
		if (bConnected)
		{
			foreach (KeyValuePair<uint, BFUserMission> mission in dicAchievement)
			{
				if(mission.Value.achievedDate == 0)
				{
					requested_AchieveMission_Count++;
					
					GUIGlobalWaitingServerResponse.Shared ().PushResponse (ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.ACHIEVE_MISSION);
					BFProxyServer.shared.Server.AchieveMission (mission.Key, true);
				}
			}
			// When any request went out, the result arrives later through ServerEventHandler;
			// otherwise the callback is called here.
			if (requested_AchieveMission_Count > 0)
			{
				return true;
			}

			actionSyncResult (true);
		}
		else
		{
			actionSyncResult (false);
		}
		return false;
	}

	void LoadFromServer(bool bAfterSync)
	{
		Debug.Log ("UserAchievement - LoadFromServer - AfterSync : " + bAfterSync);

		if (BFProxyServer.shared.Server.IsLogin)
		{
			if (BFProxyServer.shared.Server.Me == null)
			{
				return;
			}
		}

		if (bAfterSync)
		{
			// After a sync the dictionary holds only what the server returns, so local entries the
			// server lacks are dropped.
			dicAchievement.Clear();
		}

		UserMission[] missions = new UserMission[BFProxyServer.shared.Server.Me.Missions.Values.Count];
		BFProxyServer.shared.Server.Me.Missions.Values.CopyTo(missions, 0);
		// 갱신 후라도 서버에 가지고 있는 데이터는 남아있어 테이블의 정보를 남겨둔다.
		foreach (UserMission serverMsn in BFProxyServer.shared.Server.Me.Missions.Values)
		{
			// IDs already present are skipped by SetComplete, but their dates are still
			// overwritten from the server.
			SetComplete(serverMsn.MissionCode, false);			
			dicAchievement[serverMsn.MissionCode].receivedDate = serverMsn.ReceivedDate.Ticks;
			dicAchievement[serverMsn.MissionCode].achievedDate = serverMsn.AchievedDate.Ticks;
		}
	
		
		SaveToLocal();
	}
	
	public void Logout()
	{
		dicAchievement.Clear();
		listRecently_CompleteAchievement.Clear();
	}
	
	protected override void ServerEventHandler (ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);

		switch (code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LOGIN:
			if (retCode == (uint)ERR_CODE.ERR_SUCCESS)
			{
				LoadFromServer (false);
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.ACHIEVE_MISSION:
			if (bWaitingResponse == false)
			{
				break;
			}
			// With 3 requests sent, the third reply reloads from the server and reports true;
			// retCode is not checked here.
			requested_AchieveMission_Count--;
			if (requested_AchieveMission_Count <= 0)
			{
				bWaitingResponse = false;
				LoadFromServer (true);
				actionSyncResult (true);
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			if (bWaitingResponse == false)
			{
				break;
			}
			// A disconnect while waiting abandons the outstanding replies and reports false.
			requested_AchieveMission_Count = 0;
			actionSyncResult (false);
			bWaitingResponse = false;
			break;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
}
