/*
 * Caches stage ranking boards in memory and in encrypted per-account files, and refreshes them
 * from the game server through a queue of requests. Each request first ensures a cache entry
 * exists (loaded from disk or created empty), then is answered from that cache or sent to the
 * server. Only the request at the head of listRequest is ever sent; the server response is matched
 * against the field requested, handed to its caller, and then the next queued request is
 * dispatched. Friend rankings are not fetched but rebuilt locally from the friend list each time a
 * server request is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


using ElmeMex.Game.BigFish2;

using CyleDor.Ranking.Prilevik;
using CyleDor.Ranking.Prilevik.Comm2Prilevik;
using NOTIFY_EVENT_CODE = ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE;

public class StageRankingData
{
	/// <summary>
	/// Set to DateTime.UtcNow on a successful server response and compared against it in
	/// RequestStageRankingData, so it is treated as UTC.
	/// </summary>
	public DateTime lastUpdatedTime;
	public UInt32 stageID;
	
	/// <summary>
	/// Both arrays start empty rather than null, so Save and foreach loops work on an entry that
	/// was never filled.
	/// </summary>
	public UserRankingInfo[] friendRankInfo = new UserRankingInfo[0];
	public UserRankingInfo[] rankInfo = new UserRankingInfo[0];

	/// <summary>
	/// Not written by Save, so every entry loaded from disk starts as false and its first request
	/// this session is forced to the server.
	/// </summary>
	public bool bFromServerLoaded=false;

	/// <summary>
	/// Number of top rankers last fetched; a later request asking for more than this bypasses the
	/// 60-minute freshness window.
	/// </summary>
	public Byte topRankerCnt = 0;

	public UserRankingInfo friendMyInfo=null;
	/// <summary>
	/// Friend rank held in friendMyInfo just before the friend list was rebuilt, or 0 if none;
	/// likewise fromRank for the global board. Neither is saved to disk.
	/// </summary>
	public UInt32 fromFriendRank=0;
	public UserRankingInfo myInfo=null;
	public UInt32 fromRank=0;

	public StageRankingData(UInt32 stageID_)
	{
		stageID = stageID_;
	}
	
	/// <summary>
	/// Layout must match Load field for field: ticks, stageID, topRankerCnt, then a count-prefixed
	/// block for rankInfo and another for friendRankInfo.
	/// </summary>
	public void Save(BinaryWriter binaryWriter)
	{
		binaryWriter.Write(lastUpdatedTime.Ticks);
		binaryWriter.Write(stageID);
		
		binaryWriter.Write(topRankerCnt);
		binaryWriter.Write(rankInfo.Length);
		foreach(UserRankingInfo info in rankInfo)
		{
			binaryWriter.Write(info.m_rankMode);
			binaryWriter.Write(info.m_userSN);
			binaryWriter.Write(info.m_ranking);
			binaryWriter.Write(info.m_nickname);
			binaryWriter.Write(info.m_param1);
			binaryWriter.Write(info.m_score);
			binaryWriter.Write(info.m_scoreParam);
		}

		binaryWriter.Write(friendRankInfo.Length);
		foreach(UserRankingInfo info in friendRankInfo)
		{
			binaryWriter.Write(info.m_rankMode);
			binaryWriter.Write(info.m_userSN);
			binaryWriter.Write(info.m_ranking);
			binaryWriter.Write(info.m_nickname);
			// A null m_param1 is replaced in the entry itself with an empty string before writing.
			if(info.m_param1==null)
				info.m_param1=string.Empty;
			binaryWriter.Write(info.m_param1);
			binaryWriter.Write(info.m_score);
			binaryWriter.Write(info.m_scoreParam);
		}
	}
	
	public void Load(SEBinaryReader  binaryReader)
	{
		lastUpdatedTime = new DateTime(binaryReader.ReadInt64());
		stageID = binaryReader.ReadUInt32();
		// The version pushed by UserStageRankingInfo.Load gates fields: topRankerCnt exists from
		// version 2, the friend block from version 3; older files leave the defaults.
		if(binaryReader.CurrentVersion>=2)
			topRankerCnt = binaryReader.ReadByte();

		rankInfo = new UserRankingInfo[binaryReader.ReadInt32()];
		for(int i=0; i<rankInfo.Length; ++i)
		{
			rankInfo[i] = new UserRankingInfo();
			rankInfo[i].m_rankMode = binaryReader.ReadByte();
			rankInfo[i].m_userSN = binaryReader.ReadUInt32();
			rankInfo[i].m_ranking = binaryReader.ReadUInt32();
			rankInfo[i].m_nickname = binaryReader.ReadString();
			rankInfo[i].m_param1 = binaryReader.ReadString();
			rankInfo[i].m_score = binaryReader.ReadUInt32();
			rankInfo[i].m_scoreParam = binaryReader.ReadUInt32();

			// myInfo is matched here by nickname, whereas a server response matches it by userSN.
			if(UserProfileInfo.shared.GetUserName().Equals(rankInfo[i].m_nickname))
			{
				myInfo= rankInfo[i];
			}
		}
		//friend
		if(binaryReader.CurrentVersion>=3)
		{
			friendRankInfo = new UserRankingInfo[binaryReader.ReadInt32()];
			for(int i=0; i<friendRankInfo.Length; ++i)
			{
				friendRankInfo[i] = new UserRankingInfo();
				friendRankInfo[i].m_rankMode = binaryReader.ReadByte();
				friendRankInfo[i].m_userSN = binaryReader.ReadUInt32();
				friendRankInfo[i].m_ranking = binaryReader.ReadUInt32();
				friendRankInfo[i].m_nickname = binaryReader.ReadString();
				friendRankInfo[i].m_param1 = binaryReader.ReadString();
				friendRankInfo[i].m_score = binaryReader.ReadUInt32();
				friendRankInfo[i].m_scoreParam = binaryReader.ReadUInt32();

				if(UserProfileInfo.shared.GetUserName().Equals(friendRankInfo[i].m_nickname))
				{
					friendMyInfo = friendRankInfo[i];
				}
			}
		}
	}
}

/// <summary>
/// One queued ranking request; bIgnoreCache may be forced to true by RequestStageRankingData when
/// the cached entry was never loaded from the server.
/// </summary>
public class RequestStageRankingAction
{
	public UInt32 stageID;
	public Byte topRankerCnt;
	public StageRanking_RequestInterface obj;
	public bool bWaitingResponse;
	public bool bIgnoreCache;
	
	public RequestStageRankingAction(UInt32 stageID_, Byte topRankerCnt_, StageRanking_RequestInterface obj_, bool bWaitingResponse_, bool bIgnoreCache_)
	{
		stageID = stageID_;
		obj = obj_;
		topRankerCnt = topRankerCnt_;
		bWaitingResponse=bWaitingResponse_;
		bIgnoreCache=bIgnoreCache_; 
	}
}

public class UserStageRankingInfo : BFPacketHandler
{
	public static UserStageRankingInfo shared;

	/// <summary>
	/// In-memory cache keyed by stage ID; entries are added lazily from disk or as empty
	/// placeholders and are never removed except by RemoveAllData.
	/// </summary>
	Dictionary<UInt32, StageRankingData> dicStageRanking = new Dictionary<UInt32, StageRankingData>();
	
	StageRankingData saveRankingInfo;
	StageRankingData loadedRankingInfo;
	
	List<RequestStageRankingAction> listRequest = new List<RequestStageRankingAction>();
	/// <summary>
	/// The queued request whose packet was last sent; a response is accepted only when it is still
	/// the queue head.
	/// </summary>
	RequestStageRankingAction requested=null;
	
	protected override void Awake()
	{
		base.Awake();
		shared = this;
	}

	/// <summary>
	/// Invoked as a callback by Cryptography.EncryptAndWrite, so it writes saveRankingInfo, which
	/// SaveToLocal must set first.
	/// </summary>
	public bool Save(BinaryWriter binaryWriter)
	{
		int Version=3;
		binaryWriter.Write(Version);
		
		saveRankingInfo.Save(binaryWriter);
		
		return true;
	}
	
	public bool Load(SEBinaryReader  binaryReader)
	{
		// The version is pushed onto the reader so StageRankingData.Load can skip fields absent
		// from older files.
		int Version=binaryReader.ReadInt32();
		binaryReader.PushCurrentVersion(Version);
		
		// The stage ID 0 is overwritten by the ID stored in the file.
		loadedRankingInfo=new StageRankingData(0);
		loadedRankingInfo.Load(binaryReader);
		
		return true;
	}

	public void SaveToLocal(StageRankingData stageRankingData)
	{
		saveRankingInfo=stageRankingData;
		if(Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserStageRankingPath(AccountInfo.shared.GetAccountFileID(), stageRankingData.stageID)))
		{
			Debug.Log ("UserStageRankingInfo " + stageRankingData.stageID.ToString() + " Write Scuccess");
		}
		else
		{
			Debug.LogError("UserStageRankingInfo " + stageRankingData.stageID.ToString() + " Write Failed!");
		}
	}
	
	
	public StageRankingData LoadFromLocal(UInt32 stageID)
	{
		// Reset so that a missing or undecryptable file yields null instead of the previous
		// result.
		loadedRankingInfo=null;
		if(File.Exists(BF2FilePath.GetUserStageRankingPath(AccountInfo.shared.GetAccountFileID(), stageID)))
		{
			SEBinaryReader binaryReader;
			if(Cryptography.DecryptFile(out binaryReader, BF2FilePath.GetUserStageRankingPath(AccountInfo.shared.GetAccountFileID(), stageID)))
			{
				if(Load(binaryReader))
				{
					Debug.Log ("UserStageRankingInfo " + stageID.ToString() + " LoadFromLocal Success");
				}
				binaryReader.Close();
			}
			else
			{
				Debug.LogError("UserStageRankingInfo " + stageID.ToString() + " LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not UserStageRankingInfo " + stageID.ToString());
		}
		
		return loadedRankingInfo;
	}
	
	/// <summary>
	/// Resetting lastUpdatedTime to the default DateTime makes the elapsed time far exceed 60
	/// minutes, so the next request for this stage goes to the server; the reset is also persisted.
	/// </summary>
	public void DeleteCachingData(UInt32 stageID)
	{
		if(!dicStageRanking.ContainsKey(stageID))
		{
			StageRankingData dataFromServer=LoadFromLocal(stageID);
			if(dataFromServer!=null)
			{
				dicStageRanking.Add(stageID, dataFromServer);
			}
		}
		
		if(dicStageRanking.ContainsKey(stageID))
		{
			dicStageRanking[stageID].lastUpdatedTime = new DateTime();
			SaveToLocal(dicStageRanking[stageID]);
		}
	}
	
	public void RemoveRequest(StageRanking_RequestInterface obj)
	{
		// Iterates over a copy so entries can be removed during the loop. Clearing requested makes
		// a later response fall into the requested==null branch, which re-dispatches the new queue
		// head.
		RequestStageRankingAction[] removeWaitList = listRequest.ToArray();
		foreach( RequestStageRankingAction request in removeWaitList)
		{
			if(request.obj==obj)
			{
				if(request==requested)
				{
					requested=null;
				}
				listRequest.Remove(request);
			}
		}
	}
	
	/// <summary>
	/// Never returns null: a stage with no file gets an empty placeholder that stays cached.
	/// </summary>
	public StageRankingData GetStageRankingDataFromCache(UInt32 stageID)
	{
		if(!dicStageRanking.ContainsKey(stageID))
		{
			StageRankingData dataFromServer=LoadFromLocal(stageID);
			if(dataFromServer!=null)
			{
				dicStageRanking.Add(stageID, dataFromServer);
			}
			else
			{
				dicStageRanking.Add(stageID, new StageRankingData(stageID));
			}
		}
		
		return dicStageRanking[stageID];
	}
	
	public void RequestStageRankingData(UInt32 stageID, bool bIgnoreCache, Byte topRankerCnt, StageRanking_RequestInterface obj)
	{
		RequestStageRankingData(stageID, bIgnoreCache, topRankerCnt, obj, false);
	}
	
	public void RequestStageRankingData(UInt32 stageID, bool bIgnoreCache, Byte topRankerCnt, StageRanking_RequestInterface obj, bool bWaitingResponse)
	{
		RequestStageRankingData(new RequestStageRankingAction(stageID, topRankerCnt, obj, bWaitingResponse, bIgnoreCache));
	}
	
	public void RequestStageRankingData(RequestStageRankingAction request)
	{
		// False when this call re-dispatches a request already in the queue, as done after a
		// response or cache hit.
		bool bNewRequest = !listRequest.Contains(request);
		if(bNewRequest)
		{
			listRequest.Add(request);
		}

		if(!dicStageRanking.ContainsKey(request.stageID))
		{
			StageRankingData dataFromServer=LoadFromLocal(request.stageID);
			if(dataFromServer!=null)
			{
				dicStageRanking.Add(request.stageID, dataFromServer);
			}
			else
			{
				dicStageRanking.Add(request.stageID, new StageRankingData(request.stageID));
			}
		}

		//1시간 이상 사용하지 않으면 강제 동기화
		if(dicStageRanking[request.stageID].bFromServerLoaded == false)
		{
			request.bIgnoreCache = true;
		}

		bool bNowInServer = true;
		if(!request.bIgnoreCache)
		{
			// Example: cached 45 minutes ago with topRankerCnt 10; a request for 10 is served from
			// cache, a request for 20 goes to the server.
			if(((TimeSpan)DateTime.UtcNow.Subtract(dicStageRanking[request.stageID].lastUpdatedTime)).TotalMinutes < 60)
			{
				bNowInServer = false;
			}
			if(request.topRankerCnt > dicStageRanking[request.stageID].topRankerCnt)
			{
				bNowInServer = true;
			}
		}

		bool bStartedSendPacket=false;
		bool bOtherRequestProcessing=false;
		if(bNowInServer)
		{
			// Only a lone new request or a re-dispatched one sends a packet; any other new request
			// waits in the queue until earlier ones finish.
			if(listRequest.Count==1 || bNewRequest==false)
			{
				// Request_GetMapRanking always sends for listRequest[0], so this relies on the
				// current request being the queue head.
				bStartedSendPacket=RequestIfLogin(Request_GetMapRanking);
				if(bStartedSendPacket && request.bWaitingResponse)
				{
					GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_MAP_RANKING);
				}
			}
			else
			{
				bOtherRequestProcessing=true;
			}
		}
		
		// Reached on a cache hit or when RequestIfLogin does not start a send; the caller gets
		// Result(false) with the cached data, and a re-dispatched request hands over to the next
		// one in the queue.
		if(!bStartedSendPacket && !bOtherRequestProcessing)
		{
			request.obj.Result(false, dicStageRanking[request.stageID]);
			listRequest.Remove(request);
			if(!bNewRequest && listRequest.Count>0)
			{
				RequestStageRankingData(listRequest[0]);
			}
		}
	}

	/// <summary>
	/// Receives whether a connection is available; returning false leaves no packet outstanding.
	/// </summary>
	bool Request_GetMapRanking(bool bConnected)
	{
		if(!bConnected)
			return false;

		requested = listRequest[0];
		BFProxyServer.shared.Server.GetMapRanking(requested.stageID, requested.topRankerCnt);

		Debug.Log("Request_GetMapRanking = "+requested.stageID);

		if(!dicStageRanking.ContainsKey(requested.stageID))
		{
			StageRankingData dataFromServer=LoadFromLocal(requested.stageID);
			if(dataFromServer!=null)
			{
				dicStageRanking.Add(requested.stageID, dataFromServer);
			}
			else
			{
				dicStageRanking.Add(requested.stageID, new StageRankingData(requested.stageID));
			}
		}
		List<ElmeMex.Game.BigFish2.FriendInfo> friendList = BFProxyServer.shared.Server.Me.FriendGroup.GetRankedFriends(requested.stageID);
		UInt32 currentRanking=1;
		UserRankingInfo[] friendRankingList = new UserRankingInfo[friendList.Count];
		if(dicStageRanking[requested.stageID].friendMyInfo==null)
		{
			dicStageRanking[requested.stageID].fromFriendRank=0;
		}
		else
		{
			// The previous friend rank is saved before friendMyInfo can be replaced below.
			dicStageRanking[requested.stageID].fromFriendRank=dicStageRanking[requested.stageID].friendMyInfo.m_ranking;
		}
		for(int i=0; i<friendRankingList.Length; ++i)
		{
			friendRankingList[i]=new UserRankingInfo();
			
			friendRankingList[i].m_nickname=friendList[i].FriendUserInfo.m_nickname;
			friendRankingList[i].m_param1=friendList[i].FriendUserInfo.m_userID;
			friendRankingList[i].m_userSN=friendList[i].FriendUserInfo.m_userSN;
			if(friendList[i].FriendUserInfo.m_mapPoints.ContainsKey(requested.stageID))
			{
				friendRankingList[i].m_score=friendList[i].FriendUserInfo.m_mapPoints[requested.stageID].Point1;
			}
			// Friends with a nonzero score take consecutive ranks in list order; zero scores get
			// rank 0. Example: scores 500, 0, 300 give ranks 1, 0, 2.
			if(friendRankingList[i].m_score!=0)
			{
				friendRankingList[i].m_ranking=currentRanking++;
			}
			else
			{
				friendRankingList[i].m_ranking=0;
			}
			friendRankingList[i].m_rankMode=(byte)0;
			friendRankingList[i].m_scoreParam=0;
			if(UserProfileInfo.shared.GetUserName().Equals(friendRankingList[i].m_nickname))
			{
				dicStageRanking[requested.stageID].friendMyInfo=friendRankingList[i];
			}
		}
		dicStageRanking[requested.stageID].friendRankInfo = friendRankingList;
		
		return true;
	}

	protected override void ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		switch(code)
		{
		// A response is matched only against the queue head; a response arriving after its request
		// was removed is ignored unless requested was cleared.
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_MAP_RANKING:
			if(listRequest.Count>0)
			{
				RequestStageRankingAction request=listRequest[0];
				if(request==requested)
				{
					// A nonzero retCode leaves the cache unchanged, but the caller still receives
					// Result(true) with the existing data.
					if(retCode==0)
					{
						if(!dicStageRanking.ContainsKey(request.stageID))
						{
							dicStageRanking.Add(request.stageID, new StageRankingData(request.stageID));
						}
						if(dicStageRanking[request.stageID].myInfo==null)
						{
							dicStageRanking[request.stageID].fromRank=0;
						}
						else
						{
							// The rank from before this refresh is kept in fromRank before myInfo
							// is cleared and looked up again by userSN.
							dicStageRanking[request.stageID].fromRank=dicStageRanking[request.stageID].myInfo.m_ranking;
						}
						dicStageRanking[request.stageID].lastUpdatedTime = DateTime.UtcNow;
						dicStageRanking[request.stageID].topRankerCnt = request.topRankerCnt;

						dicStageRanking[request.stageID].rankInfo = param1 as UserRankingInfo[];
						dicStageRanking[request.stageID].myInfo = null;
						dicStageRanking[request.stageID].bFromServerLoaded=true;
						foreach(UserRankingInfo ranking in dicStageRanking[request.stageID].rankInfo)
						{
							if(BFProxyServer.shared.Server.Me.UserSN == ranking.m_userSN)
							{
								dicStageRanking[request.stageID].myInfo = ranking;
								break;
							}
						}

						SaveToLocal(dicStageRanking[request.stageID]);
					}

					request.obj.Result(true, dicStageRanking[request.stageID]);
					listRequest.Remove(request);
					if(listRequest.Count>0)
					{
						// Processing continues with the next queued request, which may be answered
						// from cache or sent.
						RequestStageRankingData(listRequest[0]);
					}
				}
				else if(requested==null)
				{
					RequestStageRankingData(listRequest[0]);
				}
			}
			break;
		// Every queued request fails with Result(false) and its cached data; the lookup cannot
		// miss because RequestStageRankingData adds an entry before queuing completes.
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_PRILEVIK:
			RequestStageRankingAction[] clearAllRequests = listRequest.ToArray();
			foreach( RequestStageRankingAction request in clearAllRequests)
			{
				request.obj.Result(false, dicStageRanking[request.stageID]);
				listRequest.Remove(request);
			}
			if(requested!=null && requested.bWaitingResponse)
				GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.GET_MAP_RANKING);
			requested=null;
			bWaitingResponse=false;
			break;
		}
	}

	/// <summary>
	/// Clears memory only; disk files remain and are reloaded on the next access.
	/// </summary>
	public void RemoveAllData()
	{
		dicStageRanking.Clear();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared=null;
	}
}
