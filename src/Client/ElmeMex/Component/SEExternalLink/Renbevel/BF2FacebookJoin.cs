/*
 * Runs a one-shot Facebook sign-in on a temporary GameObject. Adding the component starts the
 * login in Awake, and a successful login then fetches the user id. The outcome goes to the static
 * callback, and then the object destroys itself.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;  

public class BF2FacebookJoin : MonoBehaviour 
{
	public static BF2FacebookJoin shared;
	public static string strAccountID = string.Empty; 
	
	protected static System.Action<bool> actionJoinResult = null;
	
	
	public static BF2FacebookJoin TryJoin(System.Action<bool> actionJoinResult_)
	{	
		
		// When shared is already set, that instance is returned and the new callback is not
		// stored.
		if(shared != null) 
		{
			return shared; 
		}
			
		actionJoinResult = actionJoinResult_;
		GameObject newGO = new GameObject("BF2FacebookJoin");
		return newGO.AddComponent<BF2FacebookJoin>();
	}

	
	void Awake ()
	{
		BF2FacebookHandler.shared.TryLogin(LoginComplete, LoginFailed);
	}
	
	
	void LoginComplete()
	{
		TryGetUserID();
	}

	bool TryGetUserID()
	{
		BF2FacebookHandler.shared.GetUserID(UserIDSuccess, UserIDFailed);
		
		return true;
	}
	
	
	bool FacebookJoinFailed()
	{ 
	 	SEFacebook.shared.Logout();
		
		actionJoinResult(false);
		DestroyImmediate(gameObject);
		
		return true;
	}
	
	void LoginFailed(string msg)
	{
		
		// With no network, a confirm dialog is shown first, and the failure is reported only after
		// it is dismissed.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIGlobalDialog.Create_Confirm(FacebookJoinFailed).Show(401060160);
		}else
		{
			FacebookJoinFailed();
		}	
		 
		
	}
	
	void UserIDSuccess (string accessToken, string accountID)
	{ 
		strAccountID = accountID;
		actionJoinResult(true);
		
		DestroyImmediate(gameObject);
	}
	

	void UserIDFailed(enFACEBOOK_ERROR_CODE errorCode, enFACEBOOK_ERROR_SUB_CODE errorSubCode, string error)
	{
		GUIGlobalDialog temp = GUIGlobalDialog.Create();
		// The first button retries the user-id request; the second gives up through
		// FacebookJoinFailed.
		temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, TryGetUserID, 401010100);  
		
		temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, FacebookJoinFailed, 401010020 );
		temp.Show(401070100);
	}
	
	void OnDestroy()
	{
	}
}
