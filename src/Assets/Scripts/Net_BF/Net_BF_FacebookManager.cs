/*
 * Bridges the platform Facebook plugin to game code by turning its global events into per-request
 * callbacks. Awake publishes the instance in shared and subscribes to the FacebookManager events.
 * The public methods store the caller's callbacks in fields and then start the request through
 * SEFacebook.shared. When the matching event arrives, its handler calls the stored callback and
 * clears it, so each field holds at most one pending request and a new call replaces any earlier
 * one still waiting. Events with no stored callback are only logged.
 */
using UnityEngine;

public class BF2FacebookHandler : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
	/// it is destroyed.
	/// </summary>
	public static BF2FacebookHandler shared;

	System.Action<bool> actionPublishPictureResult;
	void Awake()
	{
		shared = this;

		// Subscribing here makes the handlers live as soon as the object wakes, before any
		// TryLogin or GetUserID call starts a request.
		FacebookManager.loginSucceededEvent += AndroidFacebook_LoginSucceededEvent;
		FacebookManager.loginFailedEvent += AndroidFacebook_LoginFailedEvent;
		FacebookManager.loggedOutEvent += AndroidFacebook_LoggedOutEvent;
		FacebookManager.accessTokenExtendedEvent += AndroidFacebook_AccessTokenExtendedEvent;
		FacebookManager.sessionInvalidatedEvent += AndroidFacebook_SessionInvalidatedEvent;
		FacebookManager.dialogCompletedEvent += AndroidFacebook_DialogCompletedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += AndroidFacebook_DialogCompletedWithUrlEvent;
		FacebookManager.dialogDidNotCompleteEvent += AndroidFacebook_DialogDidNotCompleteEvent;
		FacebookManager.dialogFailedEvent += AndroidFacebook_DialogFailedEvent;
		FacebookManager.customRequestReceivedEvent += AndroidFacebook_CustomRequestReceivedEvent;
		FacebookManager.customRequestFailedEvent += AndroidFacebook_CustomRequestFailedEvent;
		FacebookManager.publishPictureEvent += AndroidFacebook_PublishPictureEvent;
		FacebookManager.requestFriendListCompleteEvent += AndroidFacebook_RequestFriendListCompleteEvent;
		FacebookManager.requestFriendListFailedEvent += AndroidFacebook_RequestFriendListFailedEvent;
		
		Debug.Log("BF2FacebookHandler - Awake");
	}
	
	/// <summary>
	/// Login callbacks are held between TryLogin and the login success or failure event; both of
	/// those handlers clear them, so one attempt reports its result once.
	/// </summary>
	System.Action actionLoginComplete;
	System.Action<string> actionLoginFailed;
	/// <summary>
	/// Returns true whatever happens; the real outcome arrives later through
	/// AndroidFacebook_LoginSucceededEvent or AndroidFacebook_LoginFailedEvent.
	/// </summary>
	public bool TryLogin(System.Action loginComplete, System.Action<string> loginFailed)
	{
		actionLoginComplete = loginComplete;
		actionLoginFailed = loginFailed;

		SEFacebook.shared.LoginWithPermission(new string[]{"user_likes"});
		return true;
	}

	// UserID processing

	System.Action<string, string> actionUserIDSuccess;
	System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string> actionUserIDFailed;

	/// <summary>
	/// Reset by GetUserID and set by the first handler call, so a repeated completion for the same
	/// request is ignored.
	/// </summary>
	bool bUserIDCompletionHandler_Processed;
	protected string Facebook_AppID = "YOUR_FACEBOOK_APP_ID";

	/// <summary>
	/// On success the callback receives the access token and the Graph user id; on failure it
	/// receives the plugin's error codes and message.
	/// </summary>
	public void GetUserID(System.Action<string, string> userIDSuccess, System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string> userIDFailed)
	{
		actionUserIDSuccess = userIDSuccess;
		actionUserIDFailed = userIDFailed;

		bUserIDCompletionHandler_Processed = false;
		
		SEFacebook.shared.requestGraph("me", userIDCompletionHandler );
	}
	
	/// <summary>
	/// A non-null error always takes the failure path. Otherwise the result must contain the key
	/// id: a result with keys id and name calls success with the token and result[id], while a
	/// result without id calls failure with the received codes and a fixed message.
	/// </summary>
	void userIDCompletionHandler(enFACEBOOK_ERROR_CODE errorCode, enFACEBOOK_ERROR_SUB_CODE errorSubCode, string error, System.Collections.Generic.Dictionary<string,string> result )
	{
		if( bUserIDCompletionHandler_Processed )
		{
			return;
		}
		bUserIDCompletionHandler_Processed = true;
		
		if( error != null )
		{
			Debug.Log(error);
			
			if( actionUserIDFailed != null )
			{
				actionUserIDFailed(errorCode, errorSubCode, error);
			}
		}
		else
		{
			Debug.Log("AndroidFacebook_userIDCompletionHandler : Key = " + result);
			
			foreach(string key in result.Keys)
			{
				Debug.Log("AndroidFacebook_userIDCompletionHandler : Key = " + key);
			}
			
			if( result.ContainsKey("id") )
			{
				if(actionUserIDSuccess != null)
				{
					actionUserIDSuccess(SEFacebook.shared.getAccessToken(), result["id"]);
				}
			}
			else
			{
				if( actionUserIDFailed != null )
				{
					actionUserIDFailed(errorCode, errorSubCode, "can't find key = id");
				}
			}
		}

		actionUserIDSuccess = null;
		actionLoginFailed = null;
	}

	void AndroidFacebook_LoginSucceededEvent()
	{
		Debug.Log("AndroidFacebook_LoginSucceededEvent");

		if(actionLoginComplete != null)
		{
			actionLoginComplete();
		}

		actionLoginComplete = null;
		actionLoginFailed = null;
	}
	
	void AndroidFacebook_LoginFailedEvent(string msg)
	{
		Debug.Log("AndroidFacebook_LoginFailedEvent : " + msg);
		
		if (actionLoginFailed != null) 
		{
			// A null message is replaced by string.Empty, so the failure callback always gets a
			// non-null string.
			if (msg == null)
			{
				actionLoginFailed(string.Empty);
			}
			else
			{
				actionLoginFailed(msg);
			}
		}

		actionLoginComplete = null;
		actionLoginFailed = null;
	}
	
	/// <summary>
	/// Only one publish callback is kept; calling again before AndroidFacebook_PublishPictureEvent
	/// arrives replaces the earlier one.
	/// </summary>
	public void publishPicture(System.Action<bool> actionPublishPictureResult_, string message, byte[] picture)
	{		
		actionPublishPictureResult =  actionPublishPictureResult_;
		SEFacebook.shared.publishPicture(message, picture);
	}
	
	System.Action<bool> actionRequestFriendListResult;
	public void requestFriendList(System.Action<bool> actionRequestFriendListResult_)
	{
		actionRequestFriendListResult = actionRequestFriendListResult_;
		SEFacebook.shared.requestFriendList();
	}

	System.Action actionLogoutComplete;

	void AndroidFacebook_LoggedOutEvent()
	{
		Debug.Log("AndroidFacebook_LoggedOutEvent");

		if(actionLogoutComplete != null)
		{
			actionLogoutComplete();
		}							
		actionLogoutComplete = null;	
	}
	
	/// <summary>
	/// This handler and the five after it only log; they touch none of the stored callbacks.
	/// </summary>
	void AndroidFacebook_AccessTokenExtendedEvent(System.DateTime d)
	{
		Debug.Log("AndroidFacebook_AccessTokenExtendedEvent : " + d);
	}
	
	void AndroidFacebook_SessionInvalidatedEvent()
	{
		Debug.Log("AndroidFacebook_SessionInvalidatedEvent");
	}
	
	void AndroidFacebook_DialogCompletedEvent()
	{
		Debug.Log("AndroidFacebook_DialogCompletedEvent");
	}
	
	void AndroidFacebook_DialogCompletedWithUrlEvent(string msg)
	{
		Debug.Log("AndroidFacebook_DialogCompletedWithUrlEvent : " + msg);
	}
	
	void AndroidFacebook_DialogDidNotCompleteEvent()
	{
		Debug.Log("AndroidFacebook_dialogDidNotCompleteEvent");
	}
	
	void AndroidFacebook_DialogFailedEvent(string msg)
	{
		Debug.Log("AndroidFacebook_dialogFailedEvent : " + msg);
	}
	
	void AndroidFacebook_CustomRequestReceivedEvent(object obj)
	{
		Debug.Log("AndroidFacebook_customRequestReceivedEvent : " + obj);
	}
	
	void AndroidFacebook_CustomRequestFailedEvent(string msg)
	{
		Debug.Log("AndroidFacebook_customRequestFailedEvent : " + msg);
	}
	
	void AndroidFacebook_PublishPictureEvent(bool bResult)
	{
		if(actionPublishPictureResult != null)
		{
			actionPublishPictureResult(bResult);
			actionPublishPictureResult = null;
		}
	}
	
	void AndroidFacebook_RequestFriendListCompleteEvent()
	{
		// The friend list is copied from the plugin into FacebookManager before the callback runs,
		// so a caller reacting to true already sees the updated friends.
		FacebookManager.shared.UpdateFriends(SEFacebook.shared.getFriendListFromPlugin());
		
		if(actionRequestFriendListResult != null)
		{
			actionRequestFriendListResult(true);
			actionRequestFriendListResult = null;
		}
	}
	
	void AndroidFacebook_RequestFriendListFailedEvent()
	{
		if(actionRequestFriendListResult != null)
		{
			actionRequestFriendListResult(false);
			actionRequestFriendListResult = null;
		}
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
