/*
 * Checks that the Facebook session still belongs to the registered account and reports true or
 * false through a static callback. Awake queries the graph "me" endpoint, or goes straight to the
 * error path when no session is valid. The returned id is compared with AccountInfo's stored
 * account id. Session errors lead to a logout and, unless bSilent is set, to dialogs offering
 * relogin or offline play. A relogin returns through BF2FacebookHandler to the same id comparison.
 * A match or OfflinePlay invokes the callback and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;  

public class BF2FacebookValidateCheck : MonoBehaviour 
{ 
  
  	/// <summary>
  	/// Static and overwritten on each ValidateCheck call, so only the most recently created
  	/// checker's callback and flags are kept.
  	/// </summary>
  	public static System.Action<bool> actionValidateCheckResult = null;
  	
  	
  	public static bool bImmediateTryLogin = false;
  	public static bool bSilent = false;
  	/// <summary>
  	/// Set while a relogin attempt is in flight, so ReloginFailed can choose a different dialog
  	/// message; cleared after each failure.
  	/// </summary>
  	bool bTryRelogin = false;
  	
  	public static int count = 0;
  	
	public static BF2FacebookValidateCheck ValidateCheck(System.Action<bool> actionValidateCheckResult_, bool bImmediateTryLogin_, bool bSilent_)
	{	
		bImmediateTryLogin = bImmediateTryLogin_;
		actionValidateCheckResult = actionValidateCheckResult_;
		
		bSilent = bSilent_;
		
		GameObject newGO = new GameObject("BF2FacebookValidateCheck");
		return newGO.AddComponent<BF2FacebookValidateCheck>();
	} 
	
	
	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
		
		Debug.Log(string.Empty);
		count++;
		
		if(!SEFacebook.shared.isValidSession()) 
		{
			// An invalid session is fed into the same handler as an OAuth error with a null
			// result, which reuses the relogin path.
			requestCompletionHandler(enFACEBOOK_ERROR_CODE.OAuth, enFACEBOOK_ERROR_SUB_CODE.UNKNOWN, "maybe expired", null);
		}
		else
		{
			SEFacebook.shared.requestGraph("me", requestCompletionHandler);
		}
	}
	 
	
	void requestCompletionHandler(enFACEBOOK_ERROR_CODE errorCode, enFACEBOOK_ERROR_SUB_CODE errorSubCode, string error, Dictionary<string, string> result)
	{
		if(error == null) // success 
		{
			Debug.Log("requestGraph OK");
			if(result.ContainsKey("id"))
			{
				UserIDSuccess(SEFacebook.shared.getAccessToken(), result["id"]);
			}
			else
			{
				ReloginOK();
			}
		}
		else
		{
			// 로그인이 필요한 케이스 : OAuth(2), API_Session (190, 495) 
			
			Debug.Log("requestGraph Result - enFACEBOOK_ERROR_CODE = " + errorCode + ",enFACEBOOK_ERROR_SUB_CODE = " + errorSubCode + ", msg = " + error);

			if(bSilent)
			{
				OfflinePlay();
				return;
			}
			
			// Only OAuth and API_Session errors force a logout and relogin; other errors go to the
			// else branch.
			if( errorCode == enFACEBOOK_ERROR_CODE.OAuth 
			 || errorCode == enFACEBOOK_ERROR_CODE.API_Session 
			 ) 
			{
				SEFacebook.shared.Logout();
				
				switch(errorSubCode)
				{
					case enFACEBOOK_ERROR_SUB_CODE.User_Checkpointed:
					case enFACEBOOK_ERROR_SUB_CODE.Unconfirmed_User:
					{
			        	GUIGlobalDialog temp = GUIGlobalDialog.Create();
			        	temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, CheckAccount, 401010010);
				        temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, OfflinePlay, 401010120);
				        temp.Show(401070190);
					}
					break;
					default:
					{
						if(!bImmediateTryLogin)
						{
							GUIGlobalDialog temp = GUIGlobalDialog.Create();
							temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, FacebookReLogin, 401010100);
							temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, OfflinePlay, 401010120);
							temp.Show(401070120);
						}
						else
						{
							FacebookReLogin();
						}
					}
					break;
				} 
			} 
			else
			{
				Debug.Log("Reason is not account issue. anyway requestGraph OK");
			
				// Passes the stored id itself, so the comparison in UserIDSuccess matches and the
				// session is accepted when the error is not account related.
				UserIDSuccess(string.Empty, AccountInfo.shared.GetAccountID());
			}
		}
	}
	
	
	void UserIDSuccess (string accessToken, string accountID)
	{ 
		// The check passes only when the Facebook id equals the registered id. A different
		// logged-in account is logged out and treated as a relogin failure.
		if(AccountInfo.shared.GetAccountID().Equals(accountID))
		{
			Debug.Log("UserIDSuccess OK.. register ID : " + AccountInfo.shared.GetAccountID() + ". login ID : " + accountID);
			 
			AccountInfo.shared.SetbValidate(true);
			 
			
			actionValidateCheckResult(true);
			 
			DestroyImmediate(gameObject);
		}
		else
		{
			//다른 아이디로 로그인 중인가봄..
			
			SEFacebook.shared.Logout(); 
		
			Debug.Log("UserIDSuccess, But Not identical facebook ID.. register ID : " + AccountInfo.shared.GetAccountID() + ". login ID : " + accountID);
			 
			ReloginFailed("Not identical facebook ID..");  
			bTryRelogin = false; 
		}
	}
	

	void UserIDFailed(enFACEBOOK_ERROR_CODE errorCode, enFACEBOOK_ERROR_SUB_CODE errorSubCode, string error)
	{
		ReloginFailed("UserID Getting Failed ");
	}
	

	void ReloginOK()
	{
		BF2FacebookHandler.shared.GetUserID(UserIDSuccess, UserIDFailed);		
	}
	
	void ReloginFailed(string strFailed)
	{	
		// In silent mode no dialog is shown and the check reports false at once.
		if(bSilent)
		{
			OfflinePlay();
			return;
		}	
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIGlobalDialog.Create_Confirm(OfflinePlay).Show(401060190);
		}
		else
		{
	    	GUIGlobalDialog temp = GUIGlobalDialog.Create();
			temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, FacebookReLogin, 401010100);
			temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, OfflinePlay, 401010120);
			
			if(bTryRelogin)
			{
				temp.Show(401070130);
			}else
			{
				temp.Show(401070120);
			}
		}
		
		bTryRelogin = false; 
	}
	
	
	bool CheckAccount()
	{
		Application.OpenURL("http://www.facebook.com");
		
    	GUIGlobalDialog temp = GUIGlobalDialog.Create();
		temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, FacebookReLogin, 401010100);
		temp.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, OfflinePlay, 401010120);
		temp.Show(401070190); 
		
		return true;
	} 
	
	bool OfflinePlay()
	{
		actionValidateCheckResult(false);
		DestroyImmediate(gameObject);
		
		return true;
	}

	
	bool FacebookReLogin() // 재로그인
	{
		// On success, login continues at ReloginOK, which fetches the user id for comparison; on
		// failure it goes to ReloginFailed.
		bImmediateTryLogin = false;
		bTryRelogin = true;
		BF2FacebookHandler.shared.TryLogin(ReloginOK, ReloginFailed);
		

		return true;
	}
}
