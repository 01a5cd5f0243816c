using UnityEngine;
using System.Collections.Generic;

public class SEFacebook : MonoBehaviour, SEFacebookInterface
{
	// 페이스북은 Singleton으로 사용.
	public static SEFacebook shared = null;
	
	// 페이스북 플러그인
	protected SEFacebookInterface facebook;
	
	// stage에서 테스트할경우, 임의의 facebook id값으로 설정.
	public string facebookTestID;
	
	public static bool bFriendListOn = false;

	// Use this for initialization
	void Start()
	{
		// 페이스북 컨트롤을 초기화 합니다.
		if(BF2Global.shared.isFacebookID_BuiltIn() == true)
		{
			// 에디터 에서만 사용.
			facebook = gameObject.AddComponent<SEFacebookEditor>();
		}
		else
		{
			// 안드로이드 폰에서만 사용
			facebook = gameObject.AddComponent<SEFacebookAndroid>();
		}
		
		shared = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	// iPhone/Facebook.h.notmm 참조
	public bool isValidSession()
	{
		return facebook.isValidSession();
	}
	
	public void extendAccessToken()
	{
		facebook.extendAccessToken();
	}
	
	public bool LoginWithPermission(string[] permissions)
	{
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enFACEBOOK_REPONSE_ID.LOGIN);
		return facebook.LoginWithPermission( permissions );
	}
	
	public string getAccessToken()
	{
		return facebook.getAccessToken();
	}
	
	
	// Graph명령
	public void requestGraph(string graphDescription, System.Action<enFACEBOOK_ERROR_CODE, enFACEBOOK_ERROR_SUB_CODE, string, Dictionary<string, string>> delegateResponse)
	{
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enFACEBOOK_REPONSE_ID.REQUEST_GRAPH);
		facebook.requestGraph(graphDescription, delegateResponse);
	}
	
	// 페이스북에 이미지를 업로드 합니다.
	public bool publishPicture(string message, byte[] picture)
	{
		return facebook.publishPicture(message, picture);
	}
	
	public void requestFriendList()
	{
		if(bFriendListOn == true)
		{
			// 이미 친구 정보는 있다.
			FacebookManager.shared.RequestFriendListSuccess(string.Empty);
		}
		else
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(enFACEBOOK_REPONSE_ID.FRIENDLIST);
			facebook.requestFriendList();
		}
	}
	
	public Facebook_FriendData[] getFriendListFromPlugin()
	{
		bFriendListOn = true;
		Facebook_FriendData[] friends = facebook.getFriendListFromPlugin();
		if(BF2Global.shared.isCommercial() == false)
		{
			// for debug.
			UnityEngine.Debug.Log("Friend Count = " + friends.Length);	
			foreach(Facebook_FriendData friend in friends)
			{
				UnityEngine.Debug.Log("My Friend = " + friend.id + ", " + friend.name);	
			}
		}
		
		return friends;
	}
	
	public Texture getFacebookProfilePicture(string facebookID)
	{
		return facebook.getFacebookProfilePicture(facebookID);
	}
	
	public void requestFacebookProfilePicture(string facebookID, Facebook_ProfilePictureLoadInterface obj)
	{
		// 리스트에 더하기.
		if(obj != null)
		{
			FacebookManager.shared.AddWaitingProfilePicture(facebookID, obj);
		}
		
		if(FacebookManager.shared.bWaitingRequestProfilePictureResponse == false)
		{
			FacebookManager.shared.bWaitingRequestProfilePictureResponse = true;
			facebook.requestFacebookProfilePicture(facebookID, obj);
		}
	}	

	// 로그아웃 합니다.
	public void Logout()
	{
		UnityEngine.Debug.Log("SEFacebook LogOut");
		bFriendListOn = false;
		if(facebook != null)
		{
			facebook.Logout();
		}
	}
	
	// 자신의 친구들에게 게임을 하라고 권유하기 위한 인터페이스.
	// 특정 유저에게 게임을 하라고 요청하는 인터페이스.
	// 사용자에 의한 인터페이스 값을 리턴하지 않으므로 결과를 받을 필요가 없다.
	// void 리턴 타입.
	public void friendRequestForUsers(string message, string[] facebookIDs)
	{
		facebook.friendRequestForUsers(message, facebookIDs);
	}	
	
	// 소유한 친구에게 스토리를 뿌림.
	public void publishStory(string message)
	{
		facebook.publishStory(message, string.Empty);
	}

	public void publishStory(string message, string to)
	{
		facebook.publishStory(message, to);
	}
	
	void OnDestroy()
	{
		shared = null;
	}
	
}
