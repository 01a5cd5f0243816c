/*
 * Implements SEFacebookInterface with canned replies for running inside the editor. Where a device
 * plugin would answer asynchronously, it sends the matching callback messages to the SEFacebook
 * object by SendMessage. Graph requests are answered after a short Invoke delay with one id field.
 * Profile pictures borrow an SEFacebookAndroid component for the duration of the call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
        
public class SEFacebookEditor : MonoBehaviour
   												, SEFacebookInterface
{
	/// <summary>
	/// Increments per graph request and tags every reply message, so replies can be matched to
	/// their callback.
	/// </summary>
	int	requestGraphSeqNo;
	
	void Awake()
	{
		Debug.Log("SEFacebookEditor Start");
	}
	
    public bool isValidSession()
    {
    	return true;
    }

    public void extendAccessToken()
    {
    }

    public bool LoginWithPermission(string[] permissions)
    {
    	// Reports success immediately, whatever permissions were requested.
    	SEFacebook.shared.gameObject.SendMessage("facebookLoginSucceeded", "success");
    	return true;
    }
    
    public String getAccessToken()
    {
        return "accesstoken";
    }
    
    public void requestGraph(string graphCommand, Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, Dictionary<string, string>> delegateResponse)
    {
		requestGraphSeqNo++;
		
		Dictionary<string, string> dataDic  = new Dictionary<string, string>();
		dataDic.Add("id", SEFacebook.shared.facebookTestID);
		
		// Registers the callback and sequence number before scheduling the reply, so the reply
		// messages find a pending request.
		FacebookManager.shared.SetNewGraphResponse(delegateResponse);
		FacebookManager.shared.SetGraphResponse(requestGraphSeqNo);
		
		Invoke("requestGraph_DelayComplete", 0.03f);
	}
	
	void requestGraph_DelayComplete()
    {
    	// Replies are sent as start, key, value, end; key and value carry "seq|" prefixes, so
    	// request 3 sends "3|id" and then "3|" followed by the test ID.
    	SEFacebook.shared.gameObject.SendMessage("graphReciveStart", requestGraphSeqNo.ToString());
    	SEFacebook.shared.gameObject.SendMessage("graphReciveKey",   requestGraphSeqNo.ToString() + "|id");
		SEFacebook.shared.gameObject.SendMessage("graphReciveValue", requestGraphSeqNo.ToString() + "|" + SEFacebook.shared.facebookTestID);
		SEFacebook.shared.gameObject.SendMessage("graphReciveEnd",   requestGraphSeqNo.ToString());
	}
	
	public bool publishPicture(string message, byte[] picture)
    {
    	SEFacebook.shared.gameObject.SendMessage("publishPictureResult", "true");
    	return true;
    }
    
    public void requestFriendList()
    {
    	FacebookManager.shared.RequestFriendListSuccess(string.Empty);
    }
    
	public Texture getFacebookProfilePicture(string facebookID)
	{
		// Adds the Android component only for this call and destroys it immediately afterwards.
		SEFacebookAndroid plugin	= gameObject.AddComponent<SEFacebookAndroid>();
		Texture t					= plugin.getFacebookProfilePicture(facebookID);
		DestroyImmediate(plugin);
		return t;
	}
	
	public void requestFacebookProfilePicture(string facebookID, Facebook_ProfilePictureLoadInterface obj)
	{
		SEFacebookAndroid plugin	= gameObject.AddComponent<SEFacebookAndroid>();
		plugin.requestFacebookProfilePicture(facebookID, obj);
		DestroyImmediate(plugin);
	}
	
	public Facebook_FriendData[] getFriendListFromPlugin()
    {
		// All 5000 entries are allocated, and each loop pass fills ten consecutive slots. Pass i
		// writes ids made of one of ten fixed prefixes followed by i, so pass 12 fills slots 120
		// to 129.
		Facebook_FriendData[] friendArray = new Facebook_FriendData[5000];
		
		for( int i = 0; i < 5000; i++ ) {
			friendArray[i]		= new Facebook_FriendData();
		}
		
		for( int i = 0; i < 500; i++ ) {
			friendArray[i * 10 + 0].id		= "51250" + i.ToString();
			friendArray[i * 10 + 1].id		= "74521" + i.ToString();
			friendArray[i * 10 + 2].id		= "10666" + i.ToString();
			
			friendArray[i * 10 + 3].id		= "11519" + i.ToString();
			friendArray[i * 10 + 4].id		= "11815" + i.ToString();
			friendArray[i * 10 + 5].id		= "15724" + i.ToString();
			
			friendArray[i * 10 + 6].id		= "15751" + i.ToString();
			friendArray[i * 10 + 7].id		= "16539" + i.ToString();
			friendArray[i * 10 + 8].id		= "17462" + i.ToString();
			friendArray[i * 10 + 9].id		= "17842" + i.ToString();
		}
		
		return friendArray;
    }
    
	public void friendRequestForUsers(string message, string[] facebookIDs)
	{
	}
	
	public void publishStory(string message, string to)
	{
	}

	
	public void Logout()
	{
	}
}
