/*
 * Runs a one-shot account switch flow on a temporary Unity object. The flow converts a guest
 * account to Facebook or logs a Facebook account out, and reports the outcome through a static
 * callback. Login stores the callback and spawns the object, and Awake starts a login check.
 * LoginStateChange then picks a dialog from network reachability and the account type. Dialog
 * answers lead to Facebook join, server requests through the base handler's Request, or failure,
 * and ServerEventHandler reacts to the server's replies. LoginOK and LoginFailed end the flow by
 * invoking the callback and destroying the object.
 */
using UnityEngine;
using System;
using ElmeMex.Game.BigFish2;

public class GUIGlobalLoginStateChange : BFPacketHandler
{
    /// <summary>
    /// Shared by every instance; it is overwritten on each Login call, so only the latest caller is
    /// notified.
    /// </summary>
    public static System.Action<bool> actionLogin;

    public static void Login(Action<bool> actionLogin_)
    {
        actionLogin = actionLogin_;

        // AddComponent runs Awake right away, so the check starts as soon as the component is
        // attached.
        GameObject obj = new GameObject("GUIGlobalLoginStateChange");
        obj.AddComponent<GUIGlobalLoginStateChange>();
    }

    protected override void Awake()
    {
        base.Awake();

        GUIGlobalLoginCheck.LoginCheckWithRetryDialog(loginCheckResult);
    }

    /// <summary>
    /// The check result is ignored; the state change is decided the same way whether the check
    /// passed or not.
    /// </summary>
    void loginCheckResult(bool bSuccess)
    {
        LoginStateChange();
    }

    /// <summary>
    /// With no network, the only choice is to fail. A guest is offered a Facebook join and a
    /// Facebook account is offered a logout; declining either fails the flow.
    /// </summary>
    void LoginStateChange()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GUIGlobalDialog.Create_Confirm(LoginFailed).Show(401060190);
        }
        else if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST)
        {
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(TryFacebookJoin, LoginFailed);

            dialog.Show(401070260);
        }
        else if(AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK)
        {
            GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(TryFacebookLogout, LoginFailed);

            dialog.Show(401070280);
        }
        else
        {
            // For any other account type the object is removed without invoking actionLogin.
            Destroy(this.gameObject);
        }
    }

    bool TryCreate()
    {
        GameServerConnected();
        return true;
    }

    void GameServerConnected()
    {
        AccountInfo.shared.SetbValidate(true);
        GUIGlobalDialog.Create_Confirm(LoginOK).Show(401060150);
    }

    bool AlreadyUse_UseFacebookID()
    {
        return true;
    }

    // Try - GuestLogout GameServer Success
    bool Try_GuestLogout_Gameserver_Success()
    {
        AccountInfo.shared.Logout( true );
        return true;
    }

    bool Try_GuestLogout_Gameserver_Failed()
    {
        LoginFailed();
        return true;
    }


    // (FACEBOOK->GUEST) -> Facebook Account Logout.(To Guest Account Login) Start.
    bool TryGuestLogOut()
    {
    	// YES logs the account out locally through Try_GuestLogout_Gameserver_Success, and NO
    	// fails the flow.
    	GUIGlobalDialog dialog = GUIGlobalDialog.Create();

    	dialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, Try_GuestLogout_Gameserver_Success, 401010110);
    	dialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, Try_GuestLogout_Gameserver_Failed, 401010120);

    	dialog.Show(401070200);
        return true;
    }

    bool Try_OverlapFacebook_GuestLogout()
    {
        SEFacebook.shared.Logout();
        GUIGlobalDialog.Create_YesNo(TryGuestLogOut, LoginFailed).Show(401070240);
        return true;
    }

    bool Try_OverlapFacebook_Cancel()
    {
        SEFacebook.shared.Logout();
        LoginFailed();
        return true;
    }

    bool TryFacebookLogout()
    {
		// Request passes the connection state to requestSend_Logout, which either sends the logout
		// or reopens a retry dialog.
		Request(requestSend_Logout);
        return true;
    }


    /// <summary>
    /// On success the expected LOGOUT reply is registered before sending, so ServerEventHandler can
    /// match it; returning false marks the send as not done.
    /// </summary>
    bool requestSend_Logout( bool bConnect )
    {
        if (bConnect)
        {
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.LOGOUT);
            BFProxyServer.shared.Server.Logout();
            
            return true;
        }
        else
        {
            OpenRetryDialog(requestSend_Logout, LoginFailed);
        }
        return false;
    }

    bool requestSend_ConvertToFacebook(bool bConnect)
    {
        if (bConnect)
        {
            User user = new User();
            user.TypeCode = USER_TYPE_CODE.FACEBOOK;
            user.UserID = BF2FacebookJoin.strAccountID;               
            // The password is derived from the Facebook account ID and not entered by the user.
            user.Pwd    = AccountInfo.GetMakingPassword(user.UserID);

            GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.CONVERT_USER);
            BFProxyServer.shared.Server.ConvertUser(user);

            return true;
        }
        else
        {
            OpenRetryDialog(requestSend_ConvertToFacebook, LoginFailed);
        }
        return false;
    }
    /// <summary>
    /// Called by BF2FacebookJoin when the join attempt ends; only a finished join goes on to the
    /// server conversion.
    /// </summary>
    void FacebookJoinResult(bool bJoinComplete)
    {
        if (bJoinComplete)
        {
            Request(requestSend_ConvertToFacebook);
        }
        else
        {
            LoginFailed();
        }
    }

    /// <summary>
    /// Drops the current session and switches the stored account to the Facebook ID just joined.
    /// </summary>
    bool ReloginForFacebook()
    {
        AccountInfo.shared.Logout(true);
        AccountInfo.shared.SetAccount(enACCOUNT_TYPE.FACEBOOK, BF2FacebookJoin.strAccountID);

        return true;
    }

    /// <summary>
    /// Server replies are handled only while bWaitingResponse is set, and the flag is cleared first
    /// so a duplicate reply is ignored.
    /// </summary>
    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        base.ServerEventHandler(code, retCode, param1, param2);

        switch (code)
        {
            case NOTIFY_EVENT_CODE.LOGOUT:
                if (bWaitingResponse == false) break;
                bWaitingResponse = false;

                if (retCode == 0)
                {
                    AccountInfo.shared.Logout(true);
                }
                else
                {
                    OpenRetryDialog(requestSend_Logout, LoginFailed);
                }

                break;

            case NOTIFY_EVENT_CODE.CONVERT_USER:
                if (bWaitingResponse == false) break;
                bWaitingResponse = false;

                // A zero retCode means the conversion succeeded.
                if (retCode == 0)
                {
                    AccountInfo.shared.SetAccount(enACCOUNT_TYPE.FACEBOOK, BF2FacebookJoin.strAccountID);
                    
                    BF2FacebookHandler.shared.requestFriendList(null);
                }
                else if(BF2Global.shared.isPaidVersion())
                {
                    // In the paid version these three codes all offer a relogin with the Facebook
                    // account, and any other failure ends the flow.
                    if(retCode == 120110004u ||
                        retCode == 120121049u ||
                        retCode == 120121050u)
                    {
                        GUIGlobalDialog.Create_YesNo(ReloginForFacebook, LoginFailed).Show(401070380);
                    }
                    else
                    {
                        LoginFailed();
                    }                    
                }
                else if (retCode == 120121049u || retCode == 120110004u)
                {
                    // Outside the paid version, only these two codes offer the relogin.
                    GUIGlobalDialog.Create_YesNo(ReloginForFacebook, LoginFailed).Show(401070380);
                }
				else if (retCode == 120121050u)
				{
					// The Facebook session is closed while the failure notice is shown; confirming
					// it fails the flow.
					GUIGlobalDialog.Create_Confirm(LoginFailed).Show(401060440);
					SEFacebook.shared.Logout();
				}
                else
                {
                    LoginFailed();
                }

                break;

            case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
                if (bWaitingResponse)
                {
                    // The dropped connection is retried with whichever sender was last called, so
                    // the pending request is re-sent.
                    if (delegateSendPacket_Called == requestSend_ConvertToFacebook)
                        OpenRetryDialog(requestSend_ConvertToFacebook, LoginFailed);
                    else if (delegateSendPacket_Called == requestSend_Logout)
                        OpenRetryDialog(requestSend_Logout, LoginFailed);
                }
				bWaitingResponse = false;

                break;

        }

    }

    bool TryFacebookJoin()
    {
        BF2FacebookJoin.TryJoin(FacebookJoinResult);
        return true;
    }

    bool LoginOK()
    {
        // Shows a fixed text message, passing 0 in place of a text ID.
        GUIGlobalDialog.Create_Confirm(null).Show(0, "Login Success & GameServer Connected");
                
        actionLogin(true);
        Destroy(this.gameObject);
        
        return true;
    }

    /// <summary>
    /// Every decline or unrecoverable error ends here: the caller receives false and the object is
    /// destroyed.
    /// </summary>
    bool LoginFailed()
    {
        actionLogin(false);
        Destroy(this.gameObject);
        
        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
