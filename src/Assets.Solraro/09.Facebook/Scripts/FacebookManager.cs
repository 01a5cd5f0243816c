/*
 * Receives string messages from the native Facebook plugin and turns them into static events,
 * waiting-screen pops and callbacks. Graph responses arrive as a start message, then alternating
 * key and value messages, then an end or error message, all tagged with a request hash. They are
 * gathered per hash and handed to the callback that SetNewGraphResponse stored and
 * SetGraphResponse bound to that hash. Profile pictures are fetched one at a time through
 * SEFacebook: waiters queue in a list and a shared flag marks an outstanding request. Each load or
 * failure answers every waiter for that ID before the next ID is requested. Friend records are
 * kept by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
	/// it is destroyed.
	/// </summary>
	public static FacebookManager shared;

	/// <summary>
	/// SEFacebook.requestFacebookProfilePicture sets this before asking the plugin and sends
	/// nothing while it is true; the load and failure handlers clear it so the next queued ID can
	/// be requested.
	/// </summary>
	protected internal bool bWaitingRequestProfilePictureResponse = false;
	/// <summary>
	/// Holds one callback that is not yet tied to a request hash; SetGraphResponse moves it into
	/// dicDelegateResponse, and the end and error handlers fall back to it when their hash has no
	/// bound callback.
	/// </summary>
	System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, Dictionary<string, string>> newDelegateResponse = null;
	protected internal Dictionary<string, Facebook_FriendData>		dicFriendData = new Dictionary<string, Facebook_FriendData>();
	/// <summary>
	/// The queue of waiters; the entry at index 0 supplies the ID that is requested next.
	/// </summary>
	List<Facebook_WaitingProfilePicture>	listWaitingProfilePicture = new List<Facebook_WaitingProfilePicture>();	
	
	/// <summary>
	/// The key/value pairs of each graph request being assembled, keyed by hash; an entry lives
	/// from graphReciveStart to graphReciveEnd.
	/// </summary>
	Dictionary<int, Dictionary<string, string>>								dicGraphData		= new Dictionary<int, Dictionary<string, string>>();
	/// <summary>
	/// The last key name received for each hash; the next value message is stored under it.
	/// </summary>
	Dictionary<int, string>														dicGraphCurrentKey	= new Dictionary<int, string>();
	/// <summary>
	/// Callbacks bound to request hashes by SetGraphResponse; each is called at most once and then
	/// removed.
	/// </summary>
	Dictionary<int, System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, 
								  	 Dictionary<string, string>>>	dicDelegateResponse	= new Dictionary<int, System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, 
								  	 Dictionary<string, string>>>();	
	
	public static event System.Action loginSucceededEvent;
	public static event System.Action<string> loginFailedEvent;
	public static event System.Action loggedOutEvent;
	public static event System.Action<System.DateTime> accessTokenExtendedEvent;
	public static event System.Action failedToExtendTokenEvent;
	public static event System.Action sessionInvalidatedEvent;
	
	public static event System.Action dialogCompletedEvent;
	public static event System.Action<string> dialogFailedEvent;
	public static event System.Action dialogDidNotCompleteEvent;
	public static event System.Action<string> dialogCompletedWithUrlEvent;
	
	public static event System.Action<object> customRequestReceivedEvent;
	public static event System.Action<string> customRequestFailedEvent;
	
	public static event System.Action<bool> publishPictureEvent;		
	public static event System.Action		requestFriendListCompleteEvent;		
	public static event System.Action		requestFriendListFailedEvent;		
	
	void Awake()
	{
		// GetType().ToString() gives the class name, so the object is named "FacebookManager" and
		// messages addressed to it by that name reach it.
		gameObject.name = this.GetType().ToString();
		shared = this;
		// Passing the component still keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad(this);
	}
	
	#region 페이스북 로그인
	// 원격의 메세지를 받기 위한 인터페이스
	// FacebookManager함수는 iphone의 .m 파일에서 호출된다.
	// 이 함수들은 원격에서 호출된다. 이 파일을 Editor에서
	// 다뤄야 하는 이유.
	public void facebookLoginSucceeded(string empty)
	{
		UnityEngine.Debug.Log("facebookLoginSucceeded");
		// Pairs with the PushResponse in SEFacebook.LoginWithPermission; success and failure both
		// pop, so the waiting entry goes away either way.
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enFACEBOOK_REPONSE_ID.LOGIN);
		
		if(loginSucceededEvent != null)
			loginSucceededEvent();		
	}


	public void facebookLoginDidFail(string error)
	{
		UnityEngine.Debug.Log("facebookLoginDidFail = " + error);
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enFACEBOOK_REPONSE_ID.LOGIN);
		
		if(loginFailedEvent != null)
			loginFailedEvent(error);
	}


	public void facebookDidLogout(string empty)
	{
		UnityEngine.Debug.Log("facebookDidLogout");
		
		if(loggedOutEvent != null)
			loggedOutEvent();
	}
	
	
	public void facebookDidExtendToken(string secondsSinceEpoch)
	{
		if(accessTokenExtendedEvent != null)
		{
			// Parsing only happens when someone listens; a value of 86400 gives an expiry one day
			// after the Unix epoch, in UTC. double.Parse throws on text that is not a number.
			double seconds = double.Parse(secondsSinceEpoch);
			var epoc = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			var expiryDate = epoc.AddSeconds(seconds);	
			accessTokenExtendedEvent(expiryDate);
		}
	}
	
	
	public void facebookFailedToExtendToken(string empty)
	{
		if(failedToExtendTokenEvent != null)
			failedToExtendTokenEvent();
	}
	
	
	public void facebookSessionInvalidated(string empty)
	{
		if(sessionInvalidatedEvent != null)
			sessionInvalidatedEvent();
	}

	#endregion

	#region 페이스북 Dialog	
	
	public void facebookDialogDidComplete(string empty)
	{
		if(dialogCompletedEvent != null)
			dialogCompletedEvent();
	}
	
	public void facebookDialogDidCompleteWithUrl(string url)
	{
		if(dialogCompletedWithUrlEvent != null)
			dialogCompletedWithUrlEvent(url);
	}

	public void facebookDialogDidNotComplete(string empty)
	{
		if(dialogDidNotCompleteEvent != null)
			dialogDidNotCompleteEvent();
	}

	public void facebookDialogDidFailWithError(string error)
	{
		if(dialogFailedEvent != null)
			dialogFailedEvent(error);
	}

	#endregion
	
	#region 그래프 요청
	public void facebookCustomRequestDidFail(string error)
	{
		if(customRequestFailedEvent != null)
			customRequestFailedEvent(error);
	}
	
	// 요청에 대한 응답
	// ihashCode'|'이름, ihashCode'|'응답
	// FacebookManager의 경우 단일 Aysnc가 아니므로 여러개의 요청에 대한 응답 처리이므로addGraph의 리턴값으로 처리한다.
	public void graphReciveStart(string hashCode)
	{
		UnityEngine.Debug.Log("graphReciveStart");
		// A hash that is not an integer is ignored. A repeated start for the same hash clears
		// earlier pairs but keeps that hash's current key.
		int ihashCode = 0;
		if( int.TryParse(hashCode, out ihashCode) == false ){
			return;
		}
		
		if( dicGraphData.ContainsKey(ihashCode) == false ){
			dicGraphData.Add(ihashCode, new Dictionary<string, string>());
		}else{
			dicGraphData[ihashCode].Clear();
		}
		
		if( dicGraphCurrentKey.ContainsKey(ihashCode) == false ){
			dicGraphCurrentKey.Add(ihashCode, string.Empty);
		}
	}
	
	/// <summary>
	/// Expects "hash|name"; for example, "123|id" makes "id" the current key of request 123. The
	/// call is ignored without a '|', when the hash is not an integer, or when no start was
	/// received for that hash.
	/// </summary>
	public void graphReciveKey(string key)
	{
		UnityEngine.Debug.Log("graphReciveKey = " + key);
		int index = key.IndexOf('|');
		if(index == -1){
			return;
		}
		
		string stringHashCode = key.Substring(0, index);
		int ihashCode = 0;
		if( int.TryParse(stringHashCode, out ihashCode) == false ){
			return;
		}
		
		if( dicGraphCurrentKey.ContainsKey(ihashCode) == false ){
			return;
		}
		
		// Only the first '|' splits the message, so a key name may itself contain '|'.
		dicGraphCurrentKey[ihashCode] = key.Remove(0, index+1);
	}
	
	/// <summary>
	/// Expects "hash|value"; after the key "id", the message "123|Alice" stores Alice under id for
	/// request 123. A second value for the same key overwrites the first, and a value sent before
	/// any key is stored under the empty string.
	/// </summary>
	public void graphReciveValue(string values)
	{
		UnityEngine.Debug.Log("graphReciveValue = " + values);
		int index = values.IndexOf('|');
		if(index == -1){
			return;
		}
		
		string stringHashCode = values.Substring(0, index);
		int ihashCode = 0;
		if( int.TryParse(stringHashCode, out ihashCode) == false ){
			return;
		}
		
		if( dicGraphCurrentKey.ContainsKey(ihashCode)== false ){
			return;
		}
		
		// graphReciveStart fills both dictionaries for a hash and graphReciveEnd empties both, so
		// the current-key check above also guarantees this data entry exists.
		if( dicGraphData[ihashCode].ContainsKey(dicGraphCurrentKey[ihashCode]) == false ){
			dicGraphData[ihashCode].Add(dicGraphCurrentKey[ihashCode], values.Remove(0, index+1));
		}else{
			dicGraphData[ihashCode][dicGraphCurrentKey[ihashCode]] = values.Remove(0, index+1);
		}
		UnityEngine.Debug.Log("FacebookManager : Insert " + dicGraphCurrentKey[ihashCode] + " = " + dicGraphData[ihashCode][dicGraphCurrentKey[ihashCode]]);
	}
	
	public void graphReciveEnd(string hashCode)
	{
		UnityEngine.Debug.Log("graphReciveEnd");
		// The pop comes before parsing, so the waiting entry is removed even when the hash is
		// malformed.
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enFACEBOOK_REPONSE_ID.REQUEST_GRAPH);
		int ihashCode = 0;
		if( int.TryParse(hashCode, out ihashCode) == false ){
			return;
		}
		
		if( dicGraphData.ContainsKey(ihashCode) == false ){
			return;
		}
		
		// A hash with no bound callback goes to the pending unbound one, which is then cleared; a
		// bound callback is called and removed. Success is signalled by a null message and the
		// data dictionary, with both codes UNKNOWN.
		if(dicDelegateResponse.ContainsKey(ihashCode) == false && newDelegateResponse != null)
		{
			newDelegateResponse(enFACEBOOK_ERROR_CODE.UNKNOWN, enFACEBOOK_ERROR_SUB_CODE.UNKNOWN, null, dicGraphData[ihashCode]);
			newDelegateResponse = null;
		}
		else if(dicDelegateResponse.ContainsKey(ihashCode) == true)
		{
			dicDelegateResponse[ihashCode](enFACEBOOK_ERROR_CODE.UNKNOWN, enFACEBOOK_ERROR_SUB_CODE.UNKNOWN, null, dicGraphData[ihashCode]);
			dicDelegateResponse.Remove(ihashCode);
		}

		// Dropping both entries lets the same hash be used again by a later request.
		dicGraphData.Remove(ihashCode);
		dicGraphCurrentKey.Remove(ihashCode);
	}
	
	// 해시코드'|'에러코드'|'서브에러코드'|'에러
	void graphReciveError(string error)
	{
		UnityEngine.Debug.Log("graphReciveError = " + error);
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enFACEBOOK_REPONSE_ID.REQUEST_GRAPH);
		// Expects "hash|code|subcode|message"; for example, "5|1|2|text" yields code 1, sub-code 2
		// and message "text". If any part is missing or not an integer, the method returns with no
		// callback, and everything after the third '|' is kept whole.
		int index = error.IndexOf('|');
		if( index == -1 )
			return;
		string stringHashCode = error.Substring(0, index);
		int ihashCode = 0;
		if( int.TryParse(stringHashCode, out ihashCode) == false ){
			return;
		}
		
		error = error.Remove(0, index+1);
		index = error.IndexOf('|');
		if( index == -1 )
			return;
		
		string graphError = error.Substring(0, index);
		int igraphError = 0;
		if( int.TryParse(graphError, out igraphError) == false ){
			return;
		}
		
		error = error.Remove(0, index+1);
		index = error.IndexOf('|');
		if( index == -1 )
			return;
		
		string graphSubError = error.Substring(0, index);
		int igraphSubError = 0;
		if( int.TryParse(graphSubError, out igraphSubError) == false ){
			return;
		}
		
		error = error.Remove(0, index+1);
		
		if(dicDelegateResponse.ContainsKey(ihashCode) == false && newDelegateResponse != null)
		{
			// The integers are cast straight to the enums, so values the enums do not define pass
			// through unchanged; the data argument is null on error.
			newDelegateResponse((enFACEBOOK_ERROR_CODE)igraphError, (enFACEBOOK_ERROR_SUB_CODE)igraphSubError, error, null);			
			newDelegateResponse = null;
		}
		else if(dicDelegateResponse.ContainsKey(ihashCode) == true)
		{
			dicDelegateResponse[ihashCode]((enFACEBOOK_ERROR_CODE)igraphError, (enFACEBOOK_ERROR_SUB_CODE)igraphSubError, error, null);
			dicDelegateResponse.Remove(ihashCode);
		}
	}
	
	/// <summary>
	/// There is only one pending slot, so a second call before SetGraphResponse replaces the first
	/// callback.
	/// </summary>
	public void SetNewGraphResponse(System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, Dictionary<string, string>> delegateResponse)
	{
		newDelegateResponse = delegateResponse;
	}
	
	/// <summary>
	/// Call this after SetNewGraphResponse, with the hash of the request just sent. It does nothing
	/// when no callback is pending, replaces any callback already bound to that hash, and empties
	/// the pending slot.
	/// </summary>
	public void SetGraphResponse(int ihashCode)
	{
		if(newDelegateResponse == null)
			return;
		
		if(dicDelegateResponse.ContainsKey(ihashCode) == false)
		{
			dicDelegateResponse.Add(ihashCode, newDelegateResponse);
		}
		else
		{
			dicDelegateResponse[ihashCode] = newDelegateResponse;
		}
		newDelegateResponse = null;
	}
	#endregion
	
	public void publishPictureResult(string strBooleanResult)
	{
		bool bSuccess = false;
		// "true" in any letter case gives true; anything else, including unparseable text, leaves
		// false.
		bool.TryParse(strBooleanResult, out bSuccess);
		
		if(publishPictureEvent != null)
		{
			publishPictureEvent(bSuccess);
		}
	}

	public void RequestFriendListError(string error)
	{
		// Pairs with the PushResponse in SEFacebook.requestFriendList; the error text is not
		// passed on to listeners.
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enFACEBOOK_REPONSE_ID.FRIENDLIST);
		if(requestFriendListFailedEvent != null)
			requestFriendListFailedEvent();
	}

	public void RequestFriendListSuccess(string msg)
	{
		// Also called directly by SEFacebook.requestFriendList when friend data was already
		// fetched, with an empty message.
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enFACEBOOK_REPONSE_ID.FRIENDLIST);
		if(requestFriendListCompleteEvent != null)
			requestFriendListCompleteEvent();
	}

	public void FacebookProfilePictureFailed(string facebookID)
	{
		// Clearing the flag first lets the follow-up request below go out.
		bWaitingRequestProfilePictureResponse = false;
		// Every waiter for the failed ID receives the first texture of the default user picture
		// sprite instead.
		SPRITE_DATA.SpriteData sprDat = SprMotManager.GetSprPtr( 0,
                                                      		   SprMotManager.GetSpriteDataIdx(0, BF2FilePath.UI + "DEFAULT_USER_PIC.ISP") ) ;
		// The loop walks a copy because matching entries are removed from the list inside it.
		Facebook_WaitingProfilePicture[] profiles = listWaitingProfilePicture.ToArray();
		foreach(Facebook_WaitingProfilePicture profile in profiles)
		{
			if(profile.facebookID.Equals(facebookID) == true)
			{
				profile.obj.FacebookProfilePictureLoaded(facebookID, sprDat.textures[0]);
				listWaitingProfilePicture.Remove(profile);
			}			
		}
		
		// The next request passes a null waiter so SEFacebook does not queue the head entry a
		// second time.
		if(listWaitingProfilePicture.Count > 0)
		{
			// 다음 요청.
			SEFacebook.shared.requestFacebookProfilePicture(listWaitingProfilePicture[0].facebookID, null);
		}
	}

	public void FacebookProfilePictureLoaded(string facebookID)
	{
		bWaitingRequestProfilePictureResponse = false;
		Texture texture = SEFacebook.shared.getFacebookProfilePicture(facebookID);
		// When the plugin has no texture, only the head entry is dropped and no waiter is called;
		// no further request is sent from here.
		if(texture == null)
		{
			if(listWaitingProfilePicture.Count > 0)
			{
				listWaitingProfilePicture.RemoveAt(0);
			}
			return;
		}
		
		Facebook_WaitingProfilePicture[] profiles = listWaitingProfilePicture.ToArray();
		foreach(Facebook_WaitingProfilePicture profile in profiles)
		{
			if(profile.facebookID.Equals(facebookID) == true)
			{
				profile.obj.FacebookProfilePictureLoaded(facebookID, texture);
				listWaitingProfilePicture.Remove(profile);
			}			
		}
		
		// The flag was cleared above, so SEFacebook sends this request for the new head of the
		// queue.
		if(listWaitingProfilePicture.Count > 0)
		{
			// 다음 요청.
			SEFacebook.shared.requestFacebookProfilePicture(listWaitingProfilePicture[0].facebookID, null);
		}
	}

	public bool GetbWaitingProfilePictureWithFacebookID(string facebookID)
	{
		foreach(Facebook_WaitingProfilePicture profile in listWaitingProfilePicture)
		{
			if(profile.facebookID.Equals(facebookID) == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void AddWaitingProfilePicture(string facebookID, Facebook_ProfilePictureLoadInterface obj)
	{
		// Removing the same ID and waiter pair first keeps one entry per pair and moves it to the
		// back of the queue; different waiters for one ID are all kept.
		DelWaitingProfilePicture(facebookID, obj);
		
		Facebook_WaitingProfilePicture profile = new Facebook_WaitingProfilePicture();
		profile.facebookID = facebookID;
		profile.obj = obj;
		listWaitingProfilePicture.Add(profile);
	}
	
	public void DelWaitingProfilePicture(string facebookID, Facebook_ProfilePictureLoadInterface obj)
	{
		Facebook_WaitingProfilePicture[] profiles = listWaitingProfilePicture.ToArray();
		foreach(Facebook_WaitingProfilePicture profile in profiles)
		{
			if(profile.obj == obj && profile.facebookID.Equals(facebookID) == true)
			{
				listWaitingProfilePicture.Remove(profile);
			}			
		}
	}
	
	/// <summary>
	/// Removes every entry of this waiter, whatever the ID.
	/// </summary>
	public void DelWaitingProfilePicture(Facebook_ProfilePictureLoadInterface obj)
	{
		Facebook_WaitingProfilePicture[] profiles = listWaitingProfilePicture.ToArray();
		foreach(Facebook_WaitingProfilePicture profile in profiles)
		{
			if(profile.obj == obj)
			{
				listWaitingProfilePicture.Remove(profile);
			}			
		}
	}
	
	public int CountWaitingProfilePicture()
	{
		return listWaitingProfilePicture.Count;
	}
	
	/// <summary>
	/// Reads a record as an int32, two strings (id, then name) and an int64 tick count; this order
	/// must match whatever wrote the stream.
	/// </summary>
	public Facebook_FriendData Load(SEBinaryReader binaryReader)
	{
		// 버전번호를 읽음.
		int iVersion = binaryReader.ReadInt32();
		Facebook_FriendData friend = new Facebook_FriendData();
		friend.id 				= binaryReader.ReadString();
		friend.name 			= binaryReader.ReadString();
		friend.dateUpdatedTime	= new System.DateTime(binaryReader.ReadInt64());
		
		return friend;
	}
	
	/// <summary>
	/// Inserts or replaces by ID, so a later duplicate in the same array wins; Dictionary throws on
	/// a null id.
	/// </summary>
	public void UpdateFriends(Facebook_FriendData[] friends)
	{
		foreach(Facebook_FriendData friend in friends)
		{
			if(dicFriendData.ContainsKey(friend.id) == false)
			{
				dicFriendData.Add(friend.id, friend);
			}
			else
			{
				// 업데이트
				dicFriendData[friend.id] = friend;
			}
		}
	}
	
	void OnApplicationPause( bool paused )
	{
		if( !paused )
		{
		}
	}
	
	void OnDestroy()
	{
		// Clearing the static stops callers from reaching a destroyed component through it.
		shared = null;
	}
}
