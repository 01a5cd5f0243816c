/*
 * Android implementation of the Facebook interface, which forwards each call through JNI to a Java
 * plugin object. Awake fetches that object by calling the static "instance" method on its Java
 * class, so it must run before any other member is used. Graph requests register their callback
 * with FacebookManager and then hand it the count the plugin returns. Friend data is read back
 * from the plugin by index in getFriendListFromPlugin. Profile pictures are loaded and read
 * through WWWProfilePicture by Facebook ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class SEFacebookAndroid : MonoBehaviour
   												, SEFacebookInterface
{
    /// <summary>
    /// Static, so every component shares one plugin handle; it stays null if the lookup in Awake
    /// fails.
    /// </summary>
    private static AndroidJavaObject _facebookPlugin = null;
    private static AndroidJavaObject _facebookCachePlugin = null;
	
	void Awake()
	{
		Debug.Log("SEFacebookAndroid Start");
		
		// Each plugin lookup has its own try block, so if the first fails the second is still
		// attempted.
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.facebook.android.UnityPlugin"))
		    {
		    	if(pluginClass == null)
		        	Debug.Log("com.facebook.android.UnityPlugin pluginClass is null");
		    	else
		            Debug.Log("try get com.facebook.android.UnityPlugin");
		            
		        _facebookPlugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
		    }
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
		
		if(_facebookPlugin == null)
			Debug.Log("com.facebook.android.UnityPlugin is null");
			
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.elmemex.facebookCache.FacebookCachePlugin"))
		    {
		    	if(pluginClass == null)
		        	Debug.Log("com.facebook.android.FacebookCachePlugin pluginClass is null");
		    	else
		            Debug.Log("try get com.facebook.android.FacebookCachePlugin");
		            
		        _facebookCachePlugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
		    }
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
	
    public bool isValidSession()
    {
    	return _facebookPlugin.Call<bool>("isValidSession");
    }

    public void extendAccessToken()
    {
    }

    public bool LoginWithPermission(string[] permissions)
    {
        return _facebookPlugin.Call<bool>("Facebook_TryLogin", new object[] { permissions });
    }
    
    public String getAccessToken()
    {
        return _facebookPlugin.Call<String>("GetAccessToken");
    }
    
    public void requestGraph(string graphCommand, Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, Dictionary<string, string>> delegateResponse)
	{
		// The callback is registered before the Java call. The count that call returns is then
		// passed to FacebookManager.
		FacebookManager.shared.SetNewGraphResponse(delegateResponse);
		int nCount	= _facebookPlugin.Call<int>("graphRequest", new object[] { graphCommand });
		FacebookManager.shared.SetGraphResponse(nCount);
	}
	
	public bool publishPicture(string message, byte[] picture)
    {
        return _facebookPlugin.Call<bool>("publishPicture", new object[] { message, picture });
    }
    
    public void requestFriendList()
    {
		_facebookPlugin.Call("requestFriendList");
    }
    
    public Facebook_FriendData[] getFriendListFromPlugin()
    {
    	// Attaches this thread to the JVM and opens a local reference frame. PopLocalFrame then
    	// frees the many local references created by the per-friend calls. It runs after the
    	// catch, so the frame is closed on the failure path too.
    	AndroidJNI.AttachCurrentThread();
    	AndroidJNI.PushLocalFrame(0);
    	
		Facebook_FriendData[] friendArray;
		try
		{
	    	// The plugin is queried per index from 0 to count minus 1 for the ID, name and update
	    	// time.
	    	int nFriendCount 	= _facebookPlugin.CallStatic<int>("getFriendCount");
			
			friendArray			= new Facebook_FriendData[nFriendCount];
			for( int i = 0; i < friendArray.Length; i++ ) {
				friendArray[i] 					= new Facebook_FriendData();
				friendArray[i].id             	= _facebookPlugin.CallStatic<string>("getFriendID", i);
				friendArray[i].name           	= _facebookPlugin.CallStatic<string>("getFriendName", i);
				
				string sUpdateTime				= _facebookPlugin.CallStatic<string>("getFriendUpdatedTime", i);
				// DateTime.Parse throws on an unparseable string. The catch then replaces the
				// whole result with an empty array instead of returning a partial one.
				friendArray[i].dateUpdatedTime	= System.DateTime.Parse(sUpdateTime);
			}
		}
		catch( Exception ) 
		{
			friendArray		= new Facebook_FriendData[0];
		}
		
		AndroidJNI.PopLocalFrame(IntPtr.Zero);
		return friendArray;
    }
    
	public void requestFacebookProfilePicture(string facebookID, Facebook_ProfilePictureLoadInterface obj)
	{
		// The texture is later fetched by the same ID through getFacebookProfilePicture.
		WWWProfilePicture.RequestUserProfilePicture(facebookID);
	}
	
	public Texture getFacebookProfilePicture(string facebookID)
	{
		return WWWProfilePicture.GetUserProfilePicture(facebookID);
	}
	
	public void friendRequestForUsers(string message, string[] facebookIDs)
	{
		// Joins the IDs with commas, for example {"1","2","3"} becomes "1,2,3". A null or empty
		// array yields "".
		StringBuilder sb 	= new StringBuilder();
		if( facebookIDs != null ) {
			for( int i = 0; i < facebookIDs.Length; i++ ) {
				sb.Append(facebookIDs[i]);
				if( i + 1 < facebookIDs.Length )
					sb.Append(",");
			}
		}
		
		_facebookPlugin.Call("friendRequestForUsers", new object[] { message, sb.ToString() } );
	}
	
	public void publishStory(string message, string to)
	{
		_facebookPlugin.Call("publishStory", new object[] { "bigfish"
												          , message
												          , "http://www.game-studio.example"
												          , String.Empty });
	}
	
	public void Logout()
	{
		_facebookPlugin.Call("Logout");
	}
}
