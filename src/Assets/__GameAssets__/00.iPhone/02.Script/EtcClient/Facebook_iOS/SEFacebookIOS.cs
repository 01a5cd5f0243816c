/*
 * iOS implementation of the Facebook interface that forwards each call to native functions linked
 * into the app through P/Invoke. Login, session checks, logout and friend invitations go straight
 * to native code. Graph requests register their callback with FacebookManager before the native
 * call and then give it the hash code that call returns. The friend list comes back as three
 * comma-separated strings that are matched by position. Profile pictures are fetched and read
 * through WWWProfilePicture. extendAccessToken and publishStory do nothing here, and
 * getAccessToken returns an empty string.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Text;

public class SEFacebookIOS : MonoBehaviour, SEFacebookInterface
{
	/// <summary>
	/// "__Internal" binds to functions compiled statically into the iOS app binary rather than to a
	/// separate library.
	/// </summary>
	[DllImport("__Internal")]
	private static extern bool Facebook_TryLogin(ref string[] permisions);
	[DllImport("__Internal")]
	private static extern int Facebook_GraphRequest(string graphRequest);
	[DllImport("__Internal")]
	private static extern void Facebook_LogOut();
	[DllImport("__Internal")]
	private static extern bool Facebook_IsValidateSession();
	[DllImport("__Internal")]
	private static extern bool Facebook_PublishPicture(string message, IntPtr jpgData, int Length);
	
	[DllImport("__Internal")]
	private static extern void Facebook_RequestFriendList();
	
	[DllImport("__Internal")]
	private static extern string Facebook_GetFriendID();
	[DllImport("__Internal")]
	private static extern string Facebook_GetFriendName();
	[DllImport("__Internal")]
	private static extern string Facebook_GetFriendUpdatedTime();
	
	[DllImport("__Internal")]
	private static extern string Facebook_RequestProfilePicture(string facebookID, bool bIgnoreCache);
	[DllImport("__Internal")]
	private static extern string Facebook_GetProfilePicture(string facebookID, out IntPtr pixelPtr, out IntPtr width, out IntPtr height);
	
	[DllImport("__Internal")]
	private static extern void Facebook_friendRequestForUsers(string message, string fbIDArray, string additionalData);
	
    void Awake()
    {
		UnityEngine.Debug.Log("SEFacebookIOS Start");
    }

	// iPhone/Facebook.h.notmm 참조
	public bool isValidSession()
	{
		return Facebook_IsValidateSession();
	}
	
	public void extendAccessToken()
	{
	}

	public bool LoginWithPermission(string[] permissions)
	{
		return Facebook_TryLogin(ref permissions);
	}
	
	public string getAccessToken()
	{
		return string.Empty;
	}
	
	public void requestGraph(string graphCommand, System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, Dictionary<string, string>> delegateResponse)
	{
		// The callback is stored before the request is sent, then tied to the hash code the native
		// call returns, so that order must be kept.
		FacebookManager.shared.SetNewGraphResponse( delegateResponse );
		int ihashCode = Facebook_GraphRequest( graphCommand );
		FacebookManager.shared.SetGraphResponse( ihashCode );
	}
	
	// 페이스북에 이미지를 업로드 합니다.
	public bool publishPicture(string message, byte[] picture)
	{
		// 바이너리
		GCHandle pinnedArray = GCHandle.Alloc(picture, GCHandleType.Pinned);
		// Pinning stops the garbage collector from moving the array while native code reads
		// through this pointer; the pin is released with Free afterwards.
		IntPtr pointer = pinnedArray.AddrOfPinnedObject();
	
		Facebook_PublishPicture(message, pointer, picture.Length);
		
		// Free the handle
		pinnedArray.Free();
		
		return false;
	}
	
	public void requestFriendList()
	{
		Facebook_RequestFriendList();
	}
	
	public Facebook_FriendData[] getFriendListFromPlugin()
	{
		string[] stIDs = Facebook_GetFriendID().Split(',');
		// Splitting an empty string gives one empty element, so an empty ID string means no
		// friends and yields an empty array.
		if(stIDs.Length == 1 && stIDs[0].Length == 0) return new Facebook_FriendData[0];
		// Names and update times are read by the same index as IDs, so "1,2" with "A,B" gives
		// friends (1, A) and (2, B).
		string[] stNames = Facebook_GetFriendName().Split(',');
		string[] stUpdatedTimes = Facebook_GetFriendUpdatedTime().Split(',');
		Facebook_FriendData[] friends = new Facebook_FriendData[stIDs.Length];
		for(int i = 0; i < friends.Length; i++)
		{
			friends[i] = new Facebook_FriendData();
			friends[i].id = stIDs[i];
			friends[i].name = stNames[i];
			// DateTime.Parse throws FormatException if a time string cannot be parsed.
			friends[i].dateUpdatedTime = DateTime.Parse(stUpdatedTimes[i]);
		}
		return friends;
	}
	
	public Texture getFacebookProfilePicture(string facebookID)
	{
		return WWWProfilePicture.GetUserProfilePicture(facebookID);
	}
	
	public void requestFacebookProfilePicture(string facebookID, Facebook_ProfilePictureLoadInterface obj)
	{
		WWWProfilePicture.RequestUserProfilePicture(facebookID);
	}

	public void friendRequestForUsers(string message, string[] facebookIDs)
	{
		// Builds "a,b,c" from ["a","b","c"] with no trailing comma; a null array gives an empty
		// string.
		StringBuilder sb = new StringBuilder();
		if(facebookIDs != null)
		{
			for(int i = 0; i < facebookIDs.Length; i++)
			{
				sb.Append(facebookIDs[i]);
				if(i+1 < facebookIDs.Length)
				{
					sb.Append(",");
				}
			}
		}
		
		Facebook_friendRequestForUsers(message, sb.ToString(), string.Empty);
	}	
	
	public void publishStory(string message, string to)
	{
	}
	
	// 로그아웃 합니다.
	public void Logout()
	{
		Facebook_LogOut();
	}
}
