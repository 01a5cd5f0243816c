/*
 * Runs a one-at-a-time login check against the game server and reports the outcome to callers
 * through static callbacks. A static entry point records the mode flags and callback, then creates
 * a GameObject carrying this component, whose Awake starts the chain: network reachability,
 * loading GLS, then getting a guest ID, registering, logging in or syncing as the account state
 * requires. Server replies come back through ServerEventHandler, which moves the chain on or
 * routes to a retry dialog. Each path ends in LoginOK or LoginFailed, which clear the in-progress
 * flag, invoke the callbacks, destroy the object and run one queued prepare action.
 */
using System;
using UnityEngine;

using ElmeMex.Game.BigFish2;

public class GUIGlobalLoginCheck : BFPacketHandler
{
    /// <summary>
    /// Multicast callback given the final result; while a check is running, later callers are
    /// chained onto it instead of starting a second check.
    /// </summary>
    public static System.Action<bool> actionLoginCheck;
	/// <summary>
	/// Actions deferred by LoginCheckForSync while a check is in progress; each completion dequeues
	/// and runs only the first one.
	/// </summary>
	public static System.Collections.Generic.List<System.Action> listActionPrepare = new System.Collections.Generic.List<Action>();

    public static bool bRetryDialog = false;
    public static bool bSilentCheck = false;

    /// <summary>
    /// Set in Awake and cleared by LoginOK, LoginFailed and OnDestroy; it is the gate that keeps a
    /// second component from being created during a check.
    /// </summary>
    public static bool bProgressLoginCheck = false;
    public static bool bLastResult = false;
    public static bool bFacebookValidateDone = false;

    public static void LoginCheckWithRetryDialog(System.Action<bool> actionLoginCheck_)
    {
        if (bProgressLoginCheck)
        {
            // Null is filtered so a null callback is never combined into the multicast delegate.
            if (actionLoginCheck_ != null) actionLoginCheck += actionLoginCheck_;
            return;
        }

        // Plain assignment replaces whatever callback a previous finished check left behind, since
        // completion does not clear it.
        actionLoginCheck = actionLoginCheck_;

        bRetryDialog = true;
        bSilentCheck = false;

        // The static flags must be set before AddComponent, because Awake runs inside that call
        // and reads them right away.
        GameObject obj = new GameObject("GUIGlobalLoginCheck");
        obj.AddComponent<GUIGlobalLoginCheck>();
    }


	public static void LoginCheckForSync(System.Action actionPrepareSync)
	{
		if (bProgressLoginCheck)
		{
			// Queued actions run after the current check finishes, in LoginOK or LoginFailed, one
			// per completion.
			listActionPrepare.Add(actionPrepareSync);
		}
		else
		{
			actionPrepareSync.Invoke();
		}
	}


    // true - SilentLogin, false - ReTryDialog
    public static void LoginCheck(System.Action<bool> actionLoginCheck_, bool bSilentCheck_)
    {
        if (bProgressLoginCheck)
        {
            if (actionLoginCheck_ != null) actionLoginCheck += actionLoginCheck_;
            return;
        }

        actionLoginCheck = actionLoginCheck_;

        // The silent flag suppresses every dialog on failure paths; bRetryDialog is forced off, so
        // failures end the check instead of offering a retry.
        bSilentCheck = bSilentCheck_;

        bRetryDialog = false;


        GameObject obj = new GameObject("GUIGlobalLoginCheck");
        obj.AddComponent<GUIGlobalLoginCheck>();

    }

    protected override void Awake()
    {
        base.Awake();

        Debug.Log("bRetryDialog = " + bRetryDialog + ", bSilentCheck = " + bSilentCheck + ", bProgressLoginCheck = " + bProgressLoginCheck + ", bLastResult = " + bLastResult);

        if (bSilentCheck)
        {
            // Only silent checks survive scene loads; a dialog-driven check is destroyed together
            // with its scene.
            DontDestroyOnLoad(this.gameObject);
        }


        bProgressLoginCheck = true;



        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("GUIGlobalLoginCheck - Awake - NetworkReachability.NotReachable");

            if (bSilentCheck)
            {
                LoginFailed();
            }
            else
            {
                // The confirm dialog's only action is LoginFailed, so the check still ends with a
                // false result once the user dismisses it.
                GUIGlobalDialog.Create_Confirm(LoginFailed).Show(401060190);
            }
        }
        else
        {
            // Maybe app was terminate and back to app. in that case did not close server connection.
            // so, Check GLSLoader.bResult for skip load GLS.
            if (GLSLoader.shared != null && GLSLoader.shared.bResult)
            {
                // GLS has already loaded, so the load is skipped and the result is handed straight
                // on, exactly as the async callback would.
                LoadGLSResult(true);
            }
            else
            {
                // The GLS waiting marker pushed here is popped in LoadGLSResult on both outcomes,
                // including the skip path, where the pop has no matching push.
                GUIGlobalWaitingServerResponse.Shared().PushResponse(enCUSTUM_RESPONSE_ID.GLS);
                GLSLoader.LoadGLS_Async(LoadGLSResult);
            }
        }
    }
    private void LoadGLSResult(bool bResult)
    {
        GUIGlobalWaitingServerResponse.Shared().PopResponse(enCUSTUM_RESPONSE_ID.GLS);

        if (bResult)
        {
            StartLoginCheck();
        }
        else
        {
			if (bSilentCheck)
			{
				LoginFailed();
			}
			else
			{
				GUIGlobalDialog.Create_Confirm(LoginFailed).Show(401060190);
			}
        }
    }

    void StartLoginCheck()
    {
        // Order matters: a missing account type fails at once, an "Unknown" ID starts the
        // guest-ID, register and login chain, a known account that is not logged in goes straight
        // to login, and an already logged-in session only syncs data.
        if ( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE )
        {
            Debug.Log("GUIGlobalLoginCheck - Awake - enACCOUNT_TYPE.NONE");
   
            // JUST RETURN
            LoginFailed();
        }
        else if (AccountInfo.shared.GetAccountID().Equals("Unknown"))
        {
            Debug.Log("GUIGlobalLoginCheck - Awake - Unknown");

            if (bSilentCheck)
			{
				// Silent mode is set. In this case, just return without any dialog.
				LoginFailed();
			}
			else
			{
				RequestNotLogin(requestSend_GetGuestID);
			}
        }
        else if (BFProxyServer.shared.Server.IsLogin == false)
        {
            RequestNotLogin(requestSend_Login);
        }
        else
        {
            Debug.Log("GUIGlobalLoginCheck - Awake - BFAllDataSyncToServer");
            BFAllDataSyncToServer.TrySync(AllDataToServerResult);
        }       
    }

	/// <summary>
	/// True from the moment a successful login starts the data sync until the sync reports back; a
	/// disconnect during that window fails the check instead of offering a retry.
	/// </summary>
	bool bTrySync = false;

	/// <summary>
	/// Holds the ID returned by GET_GUEST_ID so the register request and the later SetAccount use
	/// the same value.
	/// </summary>
	string strNewGuestID = string.Empty;

    /// <summary>
    /// Send delegate for RequestNotLogin: with a connection it sends the request and returns true;
    /// without one it offers a retry of itself or fails, and returns false.
    /// </summary>
    bool requestSend_GetGuestID(bool bConnect)
    {
        if (bConnect)
        {
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_GUEST_ID);
            BFProxyServer.shared.Server.GetGuestID();

            return true;
        }
        else
        {
            if (bRetryDialog)
            {
                OpenRetryDialogNotLogin(requestSend_GetGuestID, LoginFailed);
            }
            else
            {
                LoginFailed();
            }
        }
        return false;
    }

    bool requestSend_RegisterUser(bool bConnect)
    {
        if (bConnect)
        {
            User newUser = new User();
            newUser.TypeCode = USER_TYPE_CODE.GUEST;
            // The password comes from the same guest ID, so a later login for this guest can be
            // built from the stored ID.
            newUser.UserID = strNewGuestID;

            newUser.Nickname = UserProfileInfo.shared.GetUserName();
            newUser.Pwd = AccountInfo.GetMakingPassword(strNewGuestID);

			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.REGISTER_USER);
            BFProxyServer.shared.Server.RegisterUser(newUser, UserInventoryItemID.GetCharacterTableIDByAnglerType(UserProfileInfo.shared.startAngler));

            return true;
        }
        else
        {
            if (bRetryDialog)
            {
                // A failed connection here retries from the guest-ID request, not from
                // registration.
                OpenRetryDialogNotLogin(requestSend_GetGuestID, LoginFailed);
            }
            else
            {
                LoginFailed();
            }
        }
        return false;
    }

    bool requestSend_Login(bool bConnect)
    {
        if (bConnect)
        {
            // The locale code is sent together with the login user built from the stored account.
            User user = AccountInfo.shared.MakeUserForLogin();
            GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.LOGIN);
            BFProxyServer.shared.Server.Login(user, BF2TableElementString.LocaleCode);

            return true;
        }
        else
        {
            if (bRetryDialog)
            {
                OpenRetryDialogNotLogin(requestSend_Login, LoginFailed);
            }
            else
            {
                LoginFailed();
            }
        }
        return false;
    }

	void Facebook_FriendListResult(bool bResult)
	{
		// The friend-list result and bResult are ignored; LoginOK runs whatever the lookup
		// returns.
		UserMessengerCommunity.shared.Request_GetFriendList(bFriends => LoginOK(), false);
	}

	void Facebook_ValidateResult(bool bResult)
	{
		if (bResult)
		{
            // Static, so Facebook validation runs once per app session; later checks go straight
            // to the friend list.
            bFacebookValidateDone = true;
            BF2FacebookHandler.shared.requestFriendList(Facebook_FriendListResult);
		}
		else
		{
			LoginFailed();
		}
	}

    void AllDataToServerResult(bool bComplete)
    {
		Debug.Log("AllDataToServerResult bSilentCheck = " + bSilentCheck);
        if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK && bFacebookValidateDone == false)
        {
            Debug.Log("BF2FacebookValidateCheck ValidateCheck Called");
            // The silent flag is passed on so the validation follows the same dialog policy; a
            // false result ends in LoginFailed.
            BF2FacebookValidateCheck.ValidateCheck(Facebook_ValidateResult, false, bSilentCheck);
        }
        else
        {
			UserMessengerCommunity.shared.Request_GetFriendList(bResult => LoginOK(), false);
        }
		
		// Cleared after starting the follow-up requests, so a disconnect arriving later takes the
		// plain failure branch again.
		bTrySync = false;
    }



	void NicknameInputComplete(string strNickName)
	{
        UserProfileInfo.shared.SetUserName(strNickName);
		
		// Registration is retried with the newly entered nickname and the guest ID already held in
		// strNewGuestID.
		RequestNotLogin(requestSend_RegisterUser);
	}


    bool OpenNicknameInput()
    {
        GUIGlobalNickNameInput.TryInput(NicknameInputComplete, UserProfileInfo.shared.GetUserName(), enNICKNAME_INPUT_TYPE.MY_NAME);
        
        return true;
    }

    bool DoAppUpdate()
    {
        BF2Global.shared.OpenAppUpdate();
        return true;
    }
    
    protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
    {
        // The base handler runs first; bWaitingResponse and delegateSendPacket_Called, read below,
        // belong to it.
        base.ServerEventHandler(code, retCode, param1, param2);

        switch (code)
        {
            case NOTIFY_EVENT_CODE.LOWER_CLIENT_VERSION:
				if (bSilentCheck == false)
				{
					// The update dialog is only shown; LoginFailed on the next line ends the check
					// immediately, without waiting for the user's answer.
					GUIGlobalDialog.Create_Confirm(DoAppUpdate).Show(401060450);
				}
				LoginFailed();
                break;


            case NOTIFY_EVENT_CODE.LOGIN:
                // Replies that arrive when no request is outstanding are ignored, and clearing the
                // flag makes a duplicate reply fall through as well.
                if (bWaitingResponse == false) break;
                bWaitingResponse = false;

                if (retCode == 0)
                {
                    // Set before TrySync so a disconnect during the sync is told apart from a
                    // disconnect during login.
                    bTrySync = true;
                    BFAllDataSyncToServer.TrySync(AllDataToServerResult);
                }
				else
				{
					if (bSilentCheck)
					{
						LoginFailed();
					}
					else
					{
						if (retCode == 120110005u)						// 유저정보 없음.
						{
							LoginFailed();
							// LoginFailed runs before the logout, so callbacks see the failure
							// while the account data is still set.
							AccountInfo.shared.Logout(true);
						}
						else if (retCode == 120120606u)			// 캐릭터 정보 없음.
						{
							// For this code the whole login request is sent again.
							RequestNotLogin(requestSend_Login);
						}
						else if (retCode == 120121042u)		// 페이스북 어카운트 연동 실패.
						{
							// The result is never reported on this path: Logoff only logs out, and
							// the component stays alive until it is destroyed elsewhere.
							GUIGlobalDialog.Create_Confirm(Logoff).Show(401060440);
						}
						else
						{
							if (bRetryDialog)
							{
								OpenRetryDialogNotLogin(requestSend_Login, LoginFailed);
							}
							else
							{
								LoginFailed();
							}
						}
					}
				}

                break;

                
            case NOTIFY_EVENT_CODE.REGISTER_USER:
                if (bWaitingResponse == false) break;
                bWaitingResponse = false;

                if (retCode == 0) // Success
                {
                    // Saved before logging in so MakeUserForLogin builds the user from the new
                    // guest account; the welcome messages are added after the login request has
                    // been sent.
                    AccountInfo.shared.SetAccount(enACCOUNT_TYPE.GUEST, strNewGuestID);
                    RequestNotLogin(requestSend_Login);
                    
                    UserMessengerCommunity.shared.AddWelComeBigFish2Message();
					UserNoticeDataInfo.shared.AddWelComeBigFish2Message();
                }
                else if(retCode == 120110012u)
                {
					// For this code the user is asked for a nickname, and NicknameInputComplete
					// sends the registration again.
					GUIGlobalDialog.Create_Confirm(OpenNicknameInput).Show(401060200);
                }
                else
                {
                    if (bRetryDialog)
                    {
                        OpenRetryDialogNotLogin(requestSend_RegisterUser, LoginFailed);
                    }
                    else
                    {
                        LoginFailed();
                    }
                }

                break;

            case NOTIFY_EVENT_CODE.GET_GUEST_ID:
                if (bWaitingResponse == false) break;
                bWaitingResponse = false;

                if (retCode == 0) // Success
                {
                    // param1 is cast to string here, so a non-string payload on a successful reply
                    // would throw.
                    strNewGuestID = (string)param1;

                    RequestNotLogin(requestSend_RegisterUser);
                }
                else
                {
                    if (bRetryDialog)
                    {
                        OpenRetryDialogNotLogin(requestSend_GetGuestID, LoginFailed);
                    }
                    else
                    {
                        LoginFailed();
                    }
                }

                break;

            case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:

                // The retry re-sends whichever request was in flight, matched against the delegate
                // last given to the base class; during a sync, or with nothing outstanding, the
                // check simply fails.
                if (bTrySync == false && bWaitingResponse)
                {
                    if (bRetryDialog)
                    {
                        if (delegateSendPacket_Called == requestSend_GetGuestID)
                            OpenRetryDialogNotLogin(requestSend_GetGuestID, LoginFailed);
                        else if (delegateSendPacket_Called == requestSend_RegisterUser)
                            OpenRetryDialogNotLogin(requestSend_RegisterUser, LoginFailed);
                        else if (delegateSendPacket_Called == requestSend_Login)
                            OpenRetryDialogNotLogin(requestSend_Login, LoginFailed);
                    }
                    else
                    {
                        LoginFailed();
                    }
                }
                else
                {
                    LoginFailed();
                }
                // Cleared in every branch so a later stray reply is ignored.
                bWaitingResponse = false;

                break;

        }

    }


    // Try - Facebook Account Login GameServer Success
    bool Try_Facebook_Gameserver_Success()
    {
        // Marks the account as validated before the confirm dialog, whose only action is LoginOK.
        AccountInfo.shared.SetbValidate(true);
        GUIGlobalDialog.Create_Confirm(LoginOK).Show(401060150);

        return true;
    }


    // Try - Guest Account Login GameServer Success
    bool Try_Guest_Gameserver_Success()
    {
        // The account is stored as a guest with the literal ID "GuestID", not with strNewGuestID.
        AccountInfo.shared.SetAccount(enACCOUNT_TYPE.GUEST, "GuestID");
        AccountInfo.shared.SetbValidate(true);
        GUIGlobalDialog.Create_Confirm(LoginOK).Show(401060150);

        return true;
    }


    bool Logoff()
    {
        AccountInfo.shared.Logout(true);
        return true;
    }

    bool OfflinePlay()
    {
        // Marks the account as not validated, then reports failure so callers continue without the
        // server.
        AccountInfo.shared.SetbValidate(false);

        LoginFailed();
        return true;
    }

    bool TryOfflinePlay()
    {
        GUIGlobalDialog.Create_Confirm(OfflinePlay).Show(401060140);
        return true;
    }

    /// <summary>
    /// Facebook and guest results both ask whether to connect now or play offline; any other
    /// created type reopens account creation, and a declined creation shows a confirm dialog that
    /// reopens it.
    /// </summary>
    void actionCreateAccountResult(bool bCreated, enACCOUNT_TYPE accountType)
    {
        if (bCreated)
        {
            if(accountType == enACCOUNT_TYPE.FACEBOOK)
            {
                AccountInfo.shared.SetAccount(enACCOUNT_TYPE.FACEBOOK, BF2FacebookJoin.strAccountID);
                // Not validated until the user picks YES, which runs
                // Try_Facebook_Gameserver_Success.
                AccountInfo.shared.SetbValidate(false);

                GUIGlobalDialog dialog = GUIGlobalDialog.Create();
               
                dialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, Try_Facebook_Gameserver_Success, 401010110);
                dialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, TryOfflinePlay, 401010120);
                     
                dialog.Show(401070200);
            }
            else if(accountType == enACCOUNT_TYPE.GUEST)
            {
                GUIGlobalDialog dialog = GUIGlobalDialog.Create();
     
                dialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES, Try_Guest_Gameserver_Success, 401010110);
                dialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO, TryOfflinePlay, 401010120);
                
                dialog.Show(401070200);
            }
            else
            {
                GUIGlobalCreateAccount.CreateAccount(actionCreateAccountResult);
            }
        }
        else
        {
            GUIGlobalDialog.Create_Confirm(OpenCreateAccount).Show(401060130);
        }
    }

    bool OpenCreateAccount()
    {
        GUIGlobalCreateAccount.CreateAccount(actionCreateAccountResult);

        return true;
    }

    bool ReTryConnectToGameServer()
    {
        // Marks the account as validated and reports success without contacting the server again.
        AccountInfo.shared.SetbValidate(true);
        LoginOK();

        return true;
    }
    
    void FacebookValidateCheck(bool bValidate)
    {
        if (bValidate)
        {
                    
        }
        else
        {
            TryOfflinePlay();
        }
    }

    bool LoginOK()
    {
        bProgressLoginCheck = false;
        bLastResult = true;
        // The flag is cleared before the callback so a callback that starts a new check creates a
        // new component instead of being chained onto this finished one.
        if (actionLoginCheck != null) actionLoginCheck(true);

        // Destroy is deferred until the end of the frame, so the code below still runs on this
        // instance.
        Destroy(this.gameObject);

        // The flag is checked again because the callback or the destroy may already have started a
        // new check; in that case the queued action waits for that check to finish.
        if (bProgressLoginCheck == false && listActionPrepare.Count > 0)
        {
            Action action = listActionPrepare[0];
            listActionPrepare.Remove(action);
            action();
        }
        
        return true;
    }

    bool LoginFailed()
    {
        bProgressLoginCheck = false;
        bLastResult = false;
        // Same order as LoginOK: flag, result, callback, destroy, then one queued action.
        if (actionLoginCheck != null) actionLoginCheck(false);

        Destroy(this.gameObject);

		if (bProgressLoginCheck == false && listActionPrepare.Count > 0)
		{
			Action action = listActionPrepare[0];
			listActionPrepare.Remove(action);
			action();
		}

        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Resets the gate even when the object is destroyed without a result, for example on a
        // scene change during a check that is not silent.
        bProgressLoginCheck = false;
    }

}
