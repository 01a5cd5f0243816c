/*
 * Keeps the player's friend list, inbox messages and read flags for GLS notices, and persists them
 * to one encrypted file per account. UserMessengerCommunity is the component that owns this state;
 * Awake clears it and reloads it from disk. Server events, Facebook callbacks and the gift and
 * notice refreshes then change the lists, and most changes end in SaveToLocal. The three data
 * classes each read their own block of that file. Their Load methods take the file version, so
 * older layouts still read in step. Their Write methods always emit the newest layout.
 */
using UnityEngine;

using ElmeMex.Game.BigFish2;

using System.IO;
using System.Collections.Generic;

/// <summary>
/// One ranking entry. It is only ever read here, from files whose version is 5 through 9.
/// </summary>
public class UserAquariumOfTheWeekData
{
	public int rank;
	public uint userSN;
	public string userID;
	public int level;
	public enNATIONAL_FLAG nationalFlag;
	public string name;
	public int aquariumScore;
	public int charmScore;

	public UserAquariumOfTheWeekData()
	{
		Set( 1, 1, enNATIONAL_FLAG.USA, "elmeMex", 1, 1 );
	}

	public UserAquariumOfTheWeekData( int rank_,
									  int level_,
									  enNATIONAL_FLAG nationalFlag_,
									  string name_,
									  int aquariumScore_,
									  int charmScore_ )
	{
		rank = rank_;
		level = level_;
		nationalFlag = nationalFlag_;
		name = name_;
		aquariumScore = aquariumScore_;
		charmScore = charmScore_;
	}

	public void Set( int rank_,
					 int level_,
					 enNATIONAL_FLAG nationalFlag_,
					 string name_,
					 int aquariumScore_,
					 int charmScore_ )
	{
		rank = rank_;
		level = level_;
		nationalFlag = nationalFlag_;
		name = name_;
		aquariumScore = aquariumScore_;
		charmScore = charmScore_;
	}

	/// <summary>
	/// Fields are read in the order they were written. The version decides which optional fields
	/// are present, so a wrong version misaligns everything that follows.
	/// </summary>
	public void Load( BinaryReader reader, int version )
	{
		rank = reader.ReadInt32();
		level = reader.ReadInt32();
		// Files before version 8 have no flag field, so nationalFlag keeps its earlier value (USA
		// from the default constructor).
		if( version >= 8 )
		{
			nationalFlag = (enNATIONAL_FLAG)reader.ReadInt32();
		}
		name = reader.ReadString();
		aquariumScore = reader.ReadInt32();
		charmScore = reader.ReadInt32();
		// Versions up to 8 carry one extra int. It is read and discarded only to keep the stream
		// aligned.
		if( version <= 8 )
		{
			int nOpenPrizeBoxCount = reader.ReadInt32();
		}
	}

	public void Write( BinaryWriter writer )
	{
		writer.Write( rank );
		writer.Write( level );
		writer.Write( (int)nationalFlag );
		writer.Write( name );
		writer.Write( aquariumScore );
		writer.Write( charmScore );
	}
}

/// <summary>
/// One friend entry. It is built from a server FriendInfo or loaded from the local file.
/// </summary>
public class UserFriendListData
{
	public string facebookID = string.Empty;

	public int rank;
	public int level;
	public enNATIONAL_FLAG nationalFlag;
	public string name;
	public uint userSN;
	
	public int singleScore;
	public int multiScore;
	public int aquariumScore;
	public int charmScore;
	
	public bool bOnlineState;

	public UserFriendListData() {}

	/// <summary>
	/// rank and charmScore start at 0. facebookID stays empty when the server sends no user ID.
	/// </summary>
	public UserFriendListData( FriendInfo friendInfo )
	{
		rank = 0;
		// The server level is shifted down by one and clamped at 0. A server level of 1 gives 0,
		// and 0 gives -1, which is clamped to 0.
		level 		= friendInfo.FriendUserInfo.m_level - 1;
		if( level <= 0 )
		{
			level = 0;
		}
		nationalFlag= (enNATIONAL_FLAG)friendInfo.FriendUserInfo.m_countryCode;
		name        = friendInfo.FriendUserInfo.m_nickname;
		singleScore = (int)friendInfo.FriendUserInfo.m_pointSingle;
		multiScore  = (int)friendInfo.FriendUserInfo.m_pointMulti;
		aquariumScore = (int)friendInfo.FriendUserInfo.m_pointAqua;
		charmScore  = 0;
		bOnlineState = friendInfo.IsOnline;

		if( friendInfo.FriendUserInfo.m_userID != null )
		{
			facebookID = friendInfo.FriendUserInfo.m_userID;
		}
		userSN = friendInfo.FriendUserInfo.m_userSN;
	}

	/// <summary>
	/// For version 14 the read order matches Write exactly. Older versions skip the fields they
	/// lack: rank and charm before 8, flag before 6, facebookID before 7.
	/// </summary>
	public void Load( BinaryReader reader, int version )
	{
		if( version >= 8 )
		{
			rank = reader.ReadInt32();
		}
		level 	 = reader.ReadInt32();
		if( version >= 6)
		{
			nationalFlag = (enNATIONAL_FLAG)reader.ReadInt32();
		}
		name = reader.ReadString();
		singleScore = reader.ReadInt32();
		multiScore  = reader.ReadInt32();
		aquariumScore = reader.ReadInt32();
		bOnlineState = reader.ReadBoolean();
		// The stored online state is consumed but discarded, so every loaded friend starts offline
		// until the server list is fetched again.
		bOnlineState = false;	// 체크용 설정을 하지 않는다.
		if( version >= 7 )
		{
			facebookID = reader.ReadString();
		}

		if( version >= 8 )
		{
			charmScore = reader.ReadInt32();
			// Only version 8 has the trailing extra int. It is read and dropped so the next record
			// starts at the right byte.
			if( version == 8 )
			{
				int nOpenPrizeBoxCount = reader.ReadInt32();
			}
		}
	}

	/// <summary>
	/// Always writes the newest layout. UserMessengerCommunity.Save must therefore stamp version
	/// 14, or Load would misread these records.
	/// </summary>
	public void Write( BinaryWriter writer )
	{
		writer.Write( rank );
		writer.Write( level );
		writer.Write( (int)nationalFlag );
		writer.Write( name );
		writer.Write( singleScore );
		writer.Write( multiScore );
		writer.Write( aquariumScore );
		writer.Write( bOnlineState );

		writer.Write( facebookID );

		writer.Write( charmScore ); 	// version 8
	}
}

/// <summary>
/// One inbox entry, which can be system, present, visitor or match. Entries are ordered newest
/// first in listMessageData.
/// </summary>
public class UserMessengerData
{
	public string name;
	public bool bRead;
	public bool bTakePresentItem;
	public uint contentTitleID;
	public uint contentID;
	public string contentTitle;
	public string content;
	public long dateTimeTick;
	public MESSENGER_MESSAGETYPE messageType;
	public uint presentGoods;
	/// <summary>
	/// Server-side key: the notice SN, gift SN or matching user SN depending on messageType.
	/// Lookups compare it together with the type.
	/// </summary>
	public ulong sn;
	/// <summary>
	/// Client-side handle that the GUI uses to find and delete a message. It comes from
	/// local_Last_SN.
	/// </summary>
	public ulong local_sn;

	/// <summary>
	/// Shared counter for local_sn. It is saved and restored, from version 13 on, so numbering
	/// continues across sessions.
	/// </summary>
	public static ulong local_Last_SN = 0;

	public UserMessengerData() {}
	
	public UserMessengerData( string name_,
							  bool bRead_,
							  bool bTakePresentItem_,
							  uint contentTitleID_,
							  uint contentID_,
							  string contentTitle_,
							  string content_,
							  long dateTimeTick_,
							  MESSENGER_MESSAGETYPE messageType_,
							  uint presentGoods_ )
	{
		name       = name_;
		bRead      = bRead_;
		bTakePresentItem = bTakePresentItem_;
		contentTitleID = contentTitleID_;
		contentID  = contentID_;
		contentTitle = contentTitle_;
		content    = content_;
		dateTimeTick = dateTimeTick_;
		messageType  = messageType_;
		presentGoods = presentGoods_;

		// Post-increment: the message takes the current counter value, then the counter advances.
		// For example, with a counter of 5 the message gets 5 and the counter becomes 6. Loaded
		// messages keep their stored local_sn (version 14+) and do not advance the counter.
		local_sn = local_Last_SN ++;
	}

	/// <summary>
	/// The parameterless constructor leaves local_sn at 0. Messages loaded from files before
	/// version 14 all end up with local_sn 0.
	/// </summary>
	public void Load ( BinaryReader reader, int version )
	{
		name 		= reader.ReadString();
		bRead		= reader.ReadBoolean();
		if( version >= 4 )
		{
			bTakePresentItem = reader.ReadBoolean();
		}
		else
		{
			bTakePresentItem = false;
		}
		// Before version 11 the title and content IDs are absent and stay 0.
		if( version >= 11 )
		{
			contentTitleID = reader.ReadUInt32();
			contentID 		= reader.ReadUInt32();
		}
		if( version >= 3 )
		{
			contentTitle 	= reader.ReadString();
		}
		else
		{
			contentTitle 	= string.Empty;
		}							
		content		= reader.ReadString();
		dateTimeTick= reader.ReadInt64();
		messageType = (MESSENGER_MESSAGETYPE)reader.ReadInt32();
		presentGoods= reader.ReadUInt32();
		if( version >= 12 )
		{
			sn = reader.ReadUInt64();
		}
		if( version >= 14 )
		{
			local_sn = reader.ReadUInt64();
		}
	}

	public void Write( BinaryWriter writer )
	{
		writer.Write( name );
		writer.Write( bRead );
		writer.Write( bTakePresentItem );
		writer.Write( contentTitleID );
		writer.Write( contentID );
		writer.Write( contentTitle );
		writer.Write( content );
		writer.Write( dateTimeTick );
		writer.Write( (int)messageType);
		writer.Write( presentGoods );
		writer.Write( sn );
		writer.Write( local_sn );
	}
}

/// <summary>
/// Component that owns the community data. A single live instance is reachable through shared.
/// </summary>
public class UserMessengerCommunity : BFPacketHandler 
{
	private string addFriend_NickName;
	/// <summary>
	/// Static, so the Facebook friend import runs at most once per process even if the component is
	/// recreated.
	/// </summary>
	public static bool bQueryAddFriends = false;
	public static bool bGetFriendListSuccessed = false;
	public List<UserFriendListData> listFriendListData = new List<UserFriendListData>();
	public List<UserMessengerData> listMessageData = new List<UserMessengerData>();
	public List<UserAquariumOfTheWeekData> listAquariumOfTheWeekData = new List<UserAquariumOfTheWeekData>();
	/// <summary>
	/// Maps a GLS notice sn to whether it has been opened. It is pruned to the notices the loader
	/// currently returns.
	/// </summary>
	public Dictionary<uint,bool> dicGLSReadData = new Dictionary<uint, bool>();

	/// <summary>
	/// Pending callback for a friend-list request. Every path that invokes it clears it, so it
	/// fires at most once per request.
	/// </summary>
	private System.Action<bool> actionGetFriendListCompleted = null;

	/// <summary>
	/// The same seed is passed when saving and when loading. Load stops when the check made with it
	/// fails.
	/// </summary>
	private int encryptSeed = 19201080;

	public static UserMessengerCommunity shared = null;

	/// <summary>
	/// Load appends rather than replacing, so the lists must be empty before LoadFromLocal runs.
	/// </summary>
	void Init()
	{
		listFriendListData.Clear();
		listMessageData.Clear();
		listAquariumOfTheWeekData.Clear();
		dicGLSReadData.Clear();
	}

	public List< UserMessengerData> GetMessengerDatas( MESSENGER_TYPE type )
	{
		return listMessageData;
	}

	/// <summary>
	/// Returns true when any current GLS notice is unopened. Notices seen for the first time are
	/// recorded as unopened. Returns false without touching anything when the loader is missing or
	/// failed.
	/// </summary>
	public bool IsNotOpenGLSMessage()
	{
		bool bNotOpen = false;
		if( GLSLoader.shared == null || GLSLoader.shared.bResult == false )
		{
			return bNotOpen;
		}

		GLSNotice[] GLSNoticeDatas = GLSLoader.shared.GetNotices();
		List<uint> listSN = new List<uint>();
		foreach( GLSNotice stringData in GLSNoticeDatas )
		{
			listSN.Add( stringData.sn );
		}

		// ContainsKey guards Add, so a duplicate sn in the notice array does not throw.
		for( int i = 0; i < GLSNoticeDatas.Length; ++i )
		{
			if( !dicGLSReadData.ContainsKey( GLSNoticeDatas[i].sn ) )
			{
				dicGLSReadData.Add( GLSNoticeDatas[i].sn, false );
				bNotOpen = true;
			}
		}

		// Stale keys are collected first and removed after the loop, because removing from a
		// Dictionary during foreach throws.
		List<uint> listRemoveKey = new List<uint>();
		foreach( KeyValuePair<uint,bool> data in dicGLSReadData )
		{
			if( !listSN.Contains( data.Key ) )
			{
				listRemoveKey.Add( data.Key );
				continue;
			}

			if( data.Value == false )
			{
				bNotOpen = true;
			}
		}

		foreach( uint removeKey in listRemoveKey )
		{
			dicGLSReadData.Remove( removeKey );
		}

		// Saves on every call, since new keys may have been added and stale ones removed.
		SaveToLocal();
		return bNotOpen;
	}


	/// <summary>
	/// The Facebook event is subscribed here and unsubscribed in OnDestroy. shared is set before
	/// loading so code reached during load can find the instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		FacebookManager.requestFriendListCompleteEvent += AndroidFacebook_RequestFriendListCompleteEvent;
		shared = this;
		Init();
		LoadFromLocal();
	}

	/// <summary>
	/// Counts unread messages of every type, not only system ones.
	/// </summary>
	public int GetNonReadMessageCount()
	{
		int nCount = 0;

		foreach( UserMessengerData data in listMessageData )
		{
			if( data.bRead == false )
			{
				nCount +=1;
			}
		}

		return nCount;
	}

	/// <summary>
	/// The nickname is held in a field because Request calls reqeustSend_AddFriend later with only
	/// a connection flag.
	/// </summary>
	public void AddFriend( string addFriend_NickName_ )
	{
		addFriend_NickName = addFriend_NickName_;
		Request( reqeustSend_AddFriend );
	}

	protected bool reqeustSend_AddFriend( bool bConnect )
	{
		if( bConnect == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME );
			BFProxyServer.shared.Server.AddFriendWithNickname( addFriend_NickName );
		}
		else
		{
			// When not connected, a retry dialog is shown that will call this same method again.
			OpenRetryDialog( reqeustSend_AddFriend, null );
			return false;
		}
		return true;
	}

	public void AddFriendListContainer( UserFriendListData data )
	{
		listFriendListData.Add( data );
		SaveToLocal();
	}

	public void AddMessageListContainer( UserMessengerData data )
	{
		// Inserting at index 0 keeps the list newest first. The main-menu unread badge is
		// refreshed only when that GUI exists.
		listMessageData.Insert( 0, data );
		SaveToLocal();
		
		if( GUIMainMenuUserInfo.shared != null )
		{
			GUIMainMenuUserInfo.shared.RefreshNonReadMessageCount();
		}
	}

	/// <summary>
	/// Sends one AddFriends request for Facebook friends who are neither friends already nor
	/// already requested, capped at 300 IDs. The request is sent even when the list is empty.
	/// </summary>
	void AndroidFacebook_RequestFriendListCompleteEvent()
	{
		// Once a request has been sent, later Facebook completions are ignored.
		if( bQueryAddFriends == true )
			return;

		FriendGroup frindGroup = BFProxyServer.shared.Server.Me.FriendGroup;
		if(  frindGroup == null )
			return;

		List<string> listFaceBook_UserID_AddRequest = new List<string>();

		foreach( Facebook_FriendData friendData in FacebookManager.shared.dicFriendData.Values )
		{
			string userID = friendData.id;

			bool bExistsUserID = false;
			foreach( FriendInfo friendInfo in frindGroup.Friends.Values )
			{
				if( string.Equals( friendInfo.FriendUserInfo.m_userID, userID ) == true )
				{
					bExistsUserID = true;
					break;
				}
			}

			if( bExistsUserID == false )
			{
				foreach( string requestedUserId in frindGroup.RequestedFriendIDs )
				{
					if( requestedUserId.Equals( userID ) == true )
					{
						bExistsUserID = true;
						break;
					}
				}
			}

			if( bExistsUserID == false )
			{
				listFaceBook_UserID_AddRequest.Add( userID );
				// Stops collecting at 300 IDs. Any remaining Facebook friends are not requested in
				// this pass.
				if( listFaceBook_UserID_AddRequest.Count >= 300 )
				{
					break;
				}
			}
		}

		BFProxyServer.shared.Server.AddFriends( listFaceBook_UserID_AddRequest );

		// Set only after the request is sent. An early return above leaves it false, so the next
		// event can try again.
		bQueryAddFriends = true;
	}
	
	/// <summary>
	/// The base handler runs first for every code. LOGIN pulls notices, GET_FRIEND_LIST rebuilds
	/// the friend list and resolves the pending callback, ADD_FRIENDS refreshes the list, and a
	/// disconnect fails the pending callback.
	/// </summary>
	protected override void ServerEventHandler(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, System.Object param1, System.Object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);
		switch(code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LOGIN:
			{
				UpdateNotices();
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.ADD_FRIEND_WITH_NICKNAME:
			{
				// A reply that arrives when no response is awaited is ignored.
				if( bWaitingResponse == false )
				{
					return;
				}
				bWaitingResponse = false;
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_FRIEND_LIST:
			{
				if( retCode == 0 )
				{
					// With no FriendGroup the handler returns before rebuilding, and the pending
					// callback stays set.
					if(  BFProxyServer.shared.Server.Me.FriendGroup == null )
					{
						return;
					}
					listFriendListData.Clear();

					foreach( FriendInfo friendInfo in BFProxyServer.shared.Server.Me.FriendGroup.Friends.Values )
					{
						listFriendListData.Add( new UserFriendListData( friendInfo ) );
					}

					bGetFriendListSuccessed = true;
					// Success is cached in bGetFriendListSuccessed, so later Request_GetFriendList
					// calls can answer at once without a server round trip.
					if( actionGetFriendListCompleted != null )
					{
						actionGetFriendListCompleted( true );
						actionGetFriendListCompleted = null;
					}
				}
				else
				{
					if( actionGetFriendListCompleted != null )
					{
						actionGetFriendListCompleted( false );
						actionGetFriendListCompleted = null;
					}
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.ADD_FRIENDS:
			{
				if( retCode == 0 )
				{
					// A successful batch add triggers a fresh friend list. Its GET_FRIEND_LIST
					// event then rebuilds listFriendListData.
					BFProxyServer.shared.Server.GetFriendList();
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
		{
			// A disconnect resolves any outstanding friend-list request as failed, so the caller
			// is not left waiting.
			if( actionGetFriendListCompleted != null )
			{
				actionGetFriendListCompleted( false );
				actionGetFriendListCompleted = null;
			}
			bWaitingResponse = false;

		}
			break;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
		FacebookManager.requestFriendListCompleteEvent -= AndroidFacebook_RequestFriendListCompleteEvent;
	}

	/// <summary>
	/// True when at least one system message is unread. Other message types are ignored.
	/// </summary>
	public bool IsNotOpenSystemMessage()
	{
		bool bNotOpen = false;
		for( int i = 0; i < listMessageData.Count; ++ i )
		{
			if( listMessageData[i].messageType == MESSENGER_MESSAGETYPE.SYSTEM && listMessageData[i].bRead == false )
			{
				bNotOpen = true;
				break;
			}
		}
		return bNotOpen;
	}

	/// <summary>
	/// Removes expired messages, walking backwards so RemoveAt does not shift entries still to be
	/// visited, then saves. A present expires 72 hours after it is taken and never while untaken.
	/// Another message expires 72 hours after it is read, or after 168 hours while unread.
	/// </summary>
	public void MessageTimeCheck()
	{
		for( int i = listMessageData.Count - 1; i >= 0; -- i )
		{
			long nowTick = System.DateTime.Now.ToBinary();
			long differCeTick = nowTick - listMessageData[i].dateTimeTick;
			// One hour is 36,000,000,000 ticks of 100 ns, so integer division yields whole hours.
			// For example, 80 hours elapsed gives 80: a read message is removed (80 >= 72), but an
			// unread one is kept until 168.
			differCeTick /= 60 * 60 * (long)10000000;

			if( listMessageData[i].messageType == MESSENGER_MESSAGETYPE.PRESENT )
			{
				if( listMessageData[i].bTakePresentItem == true )
				{
					if( differCeTick >= 72 )
					{
						listMessageData.RemoveAt( i );
					}
				}
			}
			else
			{
				if( listMessageData[i].bRead == true )
				{
					if( differCeTick >= 72 )
					{
						listMessageData.RemoveAt( i );
					}
				}
				else
				{
					if( differCeTick >= 168 )
					{
						listMessageData.RemoveAt( i );
					}
				}
			}
		}
		SaveToLocal();
	}

	/// <summary>
	/// Layout, in order: version 14, modified time, the encrypted ID check, the friends, the
	/// messages, the GLS read map, and local_Last_SN. Load reads the same sequence, so adding a
	/// field means bumping VERSION here and gating the read by version there.
	/// </summary>
	public bool Save(BinaryWriter binaryWriter)
	{
		int VERSION = 14;
		binaryWriter.Write(VERSION);

		BF2FilePath.SaveModifiedTime(binaryWriter);
		AccountInfo.shared.SaveEncryptID_PreventDataVerify( encryptSeed, binaryWriter );
		
		// 친구 리스트
		binaryWriter.Write( listFriendListData.Count );
		foreach( UserFriendListData data in listFriendListData )
		{
			data.Write( binaryWriter );
		}

		// 메신져
		binaryWriter.Write( listMessageData.Count ) ;
		foreach( UserMessengerData data in listMessageData )
		{
			data.Write( binaryWriter );
		}

		// Each pair is written as a uint key followed by a bool value.
		binaryWriter.Write( dicGLSReadData.Count );
		foreach( KeyValuePair<uint,bool> pair in dicGLSReadData )
		{
			binaryWriter.Write( pair.Key );
			binaryWriter.Write( pair.Value );
		}

		binaryWriter.Write( UserMessengerData.local_Last_SN );
		
		return true;
	}
	
	/// <summary>
	/// Appends to the existing lists without clearing them. A failed modified-time or ID check
	/// returns false before any data is read.
	/// </summary>
	public bool Load(SEBinaryReader binaryReader)
	{
		int VERSION = binaryReader.ReadInt32();
		if(BF2FilePath.LoadModifiedTime(binaryReader) == false)
			return false;
		if( ! AccountInfo.shared.LoadEncryptID_PreventDataVerify( encryptSeed, binaryReader ) )
			return false;

		// 친구 리스트
		int nFriendCount = binaryReader.ReadInt32();
		for( int i = 0; i < nFriendCount; ++i )
		{
			UserFriendListData data = new UserFriendListData();

			data.Load( binaryReader, VERSION );
			listFriendListData.Add( data );
		}

		// 메신져
		int nMessageCount = binaryReader.ReadInt32();
		for( int i = 0; i < nMessageCount; ++i )
		{
			UserMessengerData data = new UserMessengerData();
			data.Load( binaryReader, VERSION );
			listMessageData.Add( data );
		}

		// Aquarium of the Week
		if( 5 <= VERSION && VERSION <= 9  )
		{
			int nAquariumOfTheWeekCount = binaryReader.ReadInt32();
			for( int i = 0; i < nAquariumOfTheWeekCount; ++i )
			{
				UserAquariumOfTheWeekData data = new UserAquariumOfTheWeekData();
				data.Load( binaryReader, VERSION );
				listAquariumOfTheWeekData.Add( data );
			}
		}

		if( VERSION >= 8 )
		{
			int nGLSReadDataCount = binaryReader.ReadInt32();
			for( int i = 0; i < nGLSReadDataCount; ++i )
			{
				uint sn = binaryReader.ReadUInt32();
				bool bValue = binaryReader.ReadBoolean();
				dicGLSReadData.Add( sn, bValue );
			}
		}

		// Older files leave the counter at its current value, normally 0 at startup.
		if( VERSION >= 13 )
		{
			UserMessengerData.local_Last_SN = binaryReader.ReadUInt64();
		}

		return true;
	}
	
	/// <summary>
	/// Nothing is written while the account type is NONE. Otherwise Save is handed to
	/// Cryptography.EncryptAndWrite and runs there.
	/// </summary>
	public void SaveToLocal()
	{
		if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE )
		{
			return;
		}
		
		if( Cryptography.EncryptAndWrite( Save, BF2FilePath.GetUserMessengerCommunityPath(AccountInfo.shared.GetAccountFileID() ) ))
		{
			Debug.Log ("UserMessengerCommunity Write Scuccess");
		}
		else
		{
			Debug.LogError ("UserMessengerCommunity Write Failed!");
		}
	}
	
	/// <summary>
	/// Returns true only when the file exists, decrypts and passes Load. With no file, an empty one
	/// is written and false is returned.
	/// </summary>
	public bool LoadFromLocal()
	{
		bool bResult = false;
		if(File.Exists( BF2FilePath.GetUserMessengerCommunityPath(AccountInfo.shared.GetAccountFileID()) ))
		{
			SEBinaryReader binaryReader;
			if( Cryptography.DecryptFile( out binaryReader, BF2FilePath.GetUserMessengerCommunityPath(AccountInfo.shared.GetAccountFileID()) ) )
			{
				if(Load(binaryReader))
				{
					Debug.Log("UserMessengerCommunity LoadFromLocal Success");
					bResult = true;
				}
				binaryReader.Close();
			}
			else
			{
				Debug.LogError("UserMessengerCommunity LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not UserMessengerCommunity");
			// Writes the just-cleared state, so the next start finds a file, unless the account
			// type is NONE.
			SaveToLocal();
		}
		return bResult;
	}
	
	/// <summary>
	/// Unlike AddMessageListContainer, this appends at the end instead of the front and does not
	/// save.
	/// </summary>
	public void AddWelComeBigFish2Message()
	{
		listMessageData.Add( new UserMessengerData( string.Empty,	// system message
			false,
			false,
			411020080,
			411020090,
			string.Empty,
			string.Empty,
			System.DateTime.Now.ToBinary(),
			MESSENGER_MESSAGETYPE.SYSTEM,
			504010020 ) );
	}

	public void SetTempTest()
	{
	}

	void SetTempScrollTest()
	{
	}

	void SetTempPushAlarmTest()
	{
	}

	/// <summary>
	/// With a cached success and bMustRequest false, the callback gets true immediately. Otherwise
	/// the callback is stored until the GET_FRIEND_LIST reply, or called with false when
	/// RequestIfLogin does not go ahead.
	/// </summary>
	public void Request_GetFriendList( System.Action<bool> actionGetFriendListCompleted_ ,bool bMustRequest)
	{
		if( bGetFriendListSuccessed == true && bMustRequest == false )
		{
			actionGetFriendListCompleted = null;

			if( actionGetFriendListCompleted_ != null )
			{
				actionGetFriendListCompleted_( true );
			}
			return;
		}

		// The callback is stored only after the request is accepted. The server handler then
		// invokes it and clears it.
		if( RequestIfLogin( requestSend_GetFriendList ) == true )
		{
			actionGetFriendListCompleted = actionGetFriendListCompleted_;
		}
		else
		{
			actionGetFriendListCompleted = null;
			if( actionGetFriendListCompleted_ != null )
			{
				actionGetFriendListCompleted_( false );
			}
		}
	}

	bool requestSend_GetFriendList( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.GET_FRIEND_LIST );
			BFProxyServer.shared.Server.Me.GetFriendList();
		}

		return true;
	}

	void FixedUpdate()
	{
	}

	/// <summary>
	/// Turns every server notice that has no message with the same sn into an unread system message
	/// at the front of the list, and forwards each notice to UserNoticeDataInfo.
	/// </summary>
	public void UpdateNotices()
	{
		if(  BFProxyServer.shared.Server.IsLogin == false )
			return;

		if( BFProxyServer.shared.Server.Me.Notices == null )
		{
			return;
		}

		List<ulong> listReadNoticeSN = new List<ulong>();
		foreach( Notice notice in BFProxyServer.shared.Server.Me.Notices.Values )
		{
			bool bValid = true;
			foreach( UserMessengerData data in listMessageData )
			{
				// The sn is compared against messages of every type, not only system ones.
				if( data.sn == notice.NoticeSN )
				{
					bValid = false;
					break;
				}
			}

			// Every notice sn is reported as read to the server, including ones already in the
			// inbox.
			listReadNoticeSN.Add( notice.NoticeSN );

			if( bValid == true )
			{
				UserMessengerData data = new UserMessengerData( string.Empty,
							  		false,
							  		false,
							  		0,
							  		0,
							  		notice.Title,// 제목
							  		notice.Contents, // 내용
							  		System.DateTime.Now.ToBinary(),
							  		MESSENGER_MESSAGETYPE.SYSTEM,
							  		0 );
				data.sn = notice.NoticeSN;
				listMessageData.Insert( 0, data );
			}
			// Requires UserNoticeDataInfo.shared to be set. Duplicates are filtered there by sn.
			UserNoticeDataInfo.shared.CheckAddNoticeData( notice );
		}
		BFProxyServer.shared.Server.Me.ReadNotice( listReadNoticeSN );
	}
	
	// true 반환시 새로운 알림이 온 경우이다.
	public bool UpdateGifts()
	{
		// Returns true only when a new present message was added. New visitor marks are added
		// without setting the flag.
		if(  BFProxyServer.shared.Server.IsLogin == false )
			return false;

		if( BFProxyServer.shared.Server.Me.Gifts == null )
		{
			return false;
		}

		bool bExistsNewMessage = false;
		foreach( Gift gift in BFProxyServer.shared.Server.Me.Gifts.Values )
		{
			// LEAVE_A_MARK gifts become VISITOR messages. Every other gift type becomes a PRESENT
			// message, and dedup is by sn within that message type.
			if( gift.GiftType == GIFT_TYPE.LEAVE_A_MARK )
			{
				bool bValid = true;
				foreach( UserMessengerData data in listMessageData )
				{
					if( data.messageType == MESSENGER_MESSAGETYPE.VISITOR && data.sn == gift.GiftSN )
					{
						bValid = false;
						break;
					}
				}
				
				if( bValid == true )
				{
					UserMessengerData data = new UserMessengerData( gift.SenderNickname,
								  		false,
								  		false,
								  		411020060,
								  		411020060,
								  		string.Empty,
								  		string.Empty,
								  		System.DateTime.Now.ToBinary(),
								  		MESSENGER_MESSAGETYPE.VISITOR,
								  		gift.GoodsCode );
					data.sn = gift.GiftSN;
					listMessageData.Insert( 0, data );
				}
			}
			else
			{
				bool bValid = true;
				foreach( UserMessengerData data in listMessageData )
				{
					if( data.messageType == MESSENGER_MESSAGETYPE.PRESENT && data.sn == gift.GiftSN )
					{
						bValid = false;
						break;
					}
				}
				
				if( bValid == true )
				{
					bExistsNewMessage = true;
					UserMessengerData data = new UserMessengerData( gift.SenderNickname,
								  		false,
								  		false,
								  		411020040,
								  		411020050,
								  		string.Empty,
								  		string.Empty,
								  		System.DateTime.Now.ToBinary(),
								  		MESSENGER_MESSAGETYPE.PRESENT,
								  		gift.GoodsCode );
					data.sn = gift.GiftSN;
					listMessageData.Insert( 0, data );
				}
			}
		}

		// Iterates a copy so that Remove on the live list cannot disturb the loop. Present
		// messages whose sn no longer matches any server gift are dropped.
		UserMessengerData[] datas =  listMessageData.ToArray();
		for( int i = datas.Length - 1; i >=0; -- i )
		{
			if( datas[i].messageType == MESSENGER_MESSAGETYPE.PRESENT )
			{
				bool bFind = false;
				foreach( Gift gift in BFProxyServer.shared.Server.Me.Gifts.Values )
				{
					if( datas[i].sn == gift.GiftSN )
					{
						bFind = true;
						break;
					}
				}

				if( bFind == false )
				{
					// The GUI container is deleted by local_sn before the data goes, so an open
					// messenger view stays in step.
					if( GUIMessengerMainFrame.shared != null )
					{
						GUIMessengerMainFrame.shared.DeleteMessageContainer( datas[i].local_sn );
					}
					listMessageData.Remove( datas[i] );
				}
			}
		}

		SaveToLocal();
		return bExistsNewMessage;
	}

	/// <summary>
	/// Linear search by local_sn. Returns null when nothing matches.
	/// </summary>
	public UserMessengerData GetMessengerDataWithLocalSN( ulong local_sn )
	{
		foreach( UserMessengerData data in listMessageData )
		{
			if( data.local_sn == local_sn )
			{
				return data;
			}
		}
		return null;
	}

	public void RemoveWithLocalSN( ulong local_sn )
	{
		foreach( UserMessengerData data in listMessageData )
		{
			if( data.local_sn == local_sn )
			{
				// Returning right after Remove keeps the foreach from continuing over a modified
				// list, which would throw.
				listMessageData.Remove( data );
				UserMessengerCommunity.shared.SaveToLocal();
				return;
			}
		}
	}

	/// <summary>
	/// Keeps at most one MATCH message per userSN. A repeat request refreshes its time, marks it
	/// unread and moves it to the front, while a first request inserts a new one. Saves either way.
	/// </summary>
	public void AddRequestedMatching( uint userSN, string userName )
	{

		bool bValid = true;
		foreach( UserMessengerData data in listMessageData )
		{
			if( data.messageType == MESSENGER_MESSAGETYPE.MATCH && data.sn == userSN )
			{
				data.dateTimeTick = System.DateTime.Now.ToBinary();
				data.bRead = false;
				// Remove and Insert inside foreach are safe only because the loop breaks
				// immediately afterwards.
				listMessageData.Remove( data );
				listMessageData.Insert( 0, data );
				bValid = false;
				break;
			}
		}
		
		if( bValid == true )
		{
			UserMessengerData data = new UserMessengerData( userName,
							  		false,
							  		false,
							  		0,
							  		0,
							  		string.Empty,
							  		string.Empty,
							  		System.DateTime.Now.ToBinary(),
							  		MESSENGER_MESSAGETYPE.MATCH,
							  		0 );
			data.sn = userSN;
			listMessageData.Insert( 0, data );
		}
		
		SaveToLocal();
	}
}
