/*
 * Runs a login flow built from chained dialogs. Login stores a static result callback and spawns a
 * GameObject carrying this component. Its Awake picks the first dialog from network reachability
 * and the AccountInfo account type. Each button handler then does one of these: opens the next
 * dialog, updates AccountInfo (account type and validation flag), signs out of SEFacebook, or ends
 * the flow. Endings go through LoginOK or LoginFailed, which report true or false and destroy the
 * object.
 */
using UnityEngine;
using System;

public class GUIGlobalLogin : MonoBehaviour
{
	/// <summary>
	/// Static, so a second Login before the first flow ends replaces this callback, and both live
	/// objects then report to the newer one.
	/// </summary>
	public static Action<bool> actionLogin;

	/// <summary>
	/// The callback is stored before AddComponent because Unity runs Awake inside AddComponent, and
	/// Awake already wires handlers that end in actionLogin.
	/// </summary>
	public static void Login(Action<bool>	actionLogin_) 
	{
		actionLogin = actionLogin_;

		GameObject goClass = new GameObject("GUIGlobalLogin");

		goClass.AddComponent<GUIGlobalLogin>();
	}

	void Awake()
	{
		// When offline, the only way forward is a confirm dialog that leads to LoginFailed.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIGlobalDialog dialog_noti = GUIGlobalDialog.Create_Confirm( LoginFailed );
			dialog_noti.Show(401060190);
			return;
		}

		// A guest is offered a Facebook join, and a Facebook account is offered a logout. Any
		// other type gets YES to become a guest or NO to be asked again.
		if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.GUEST)
		{
			GUIGlobalDialog kDialog = GUIGlobalDialog.Create_YesNo( TryFacebookJoin,LoginFailed);
			kDialog.Show(401070260);
		}
		else if (AccountInfo.shared.AccountType == enACCOUNT_TYPE.FACEBOOK)
		{
			GUIGlobalDialog kDialog = GUIGlobalDialog.Create_YesNo( TryFacebookLogout,LoginFailed ); 
			kDialog.Show(401070280);
		}
		else
		{
			GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
			kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_UnknownToGuest_GameServerSuccess,401010110);
			kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_UnknownToGuest_GameServerFailed ,401010020);
			kDialog.Show(401070200);
		}
	}


	/// <summary>
	/// Makes the account a validated guest, then moves on to the same Facebook-join prompt that
	/// Awake shows to a guest.
	/// </summary>
	bool Try_UnknownToGuest_GameServerSuccess()
	{
		AccountInfo.shared.SetAccount(enACCOUNT_TYPE.GUEST, "GuestID");
		AccountInfo.shared.SetbValidate(true);

		GUIGlobalDialog kDialog = GUIGlobalDialog.Create_YesNo( TryFacebookJoin,LoginFailed);
		kDialog.Show(401070260);
		return true;
	}

	/// <summary>
	/// Repeats Awake's dialog, but NO now ends in LoginFailed, so declining twice fails the login.
	/// </summary>
	bool Try_UnknownToGuest_GameServerFailed()
	{
		GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_UnknownToGuest_GameServerSuccess,401010110);
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,LoginFailed ,401010020);
		kDialog.Show(401070200);
		return true;
	}







	bool TryCreate()
	{
		GameServerConnected();
		return true;
	}


	/// <summary>
	/// Marks the account validated and finishes through LoginOK once the confirm is pressed.
	/// </summary>
	void	GameServerConnected()
	{
		AccountInfo.shared.SetbValidate(true);

		GUIGlobalDialog dialog_ok = GUIGlobalDialog.Create_Confirm( LoginOK );
		dialog_ok.Show(401060150);
	}

	

	/// <summary>
	/// Adopts the Facebook ID held in BF2FacebookJoin.strAccountID as the account and ends in
	/// success.
	/// </summary>
	bool Try_OverlapFacebook_DoOverlap()
	{
		AccountInfo.shared.SetAccount(enACCOUNT_TYPE.FACEBOOK,BF2FacebookJoin.strAccountID);
		AccountInfo.shared.SetbValidate(true);
		LoginOK();
		return true;
	}

	/// <summary>
	/// Logs out of AccountInfo and returns without calling actionLogin or destroying this object.
	/// </summary>
	bool Try_GuestLogout_Gameserver_Success()
	{
		AccountInfo.shared.Logout(true);
		return true;
	}

	bool Try_GuestLogout_Gameserver_Failed()
	{
		LoginFailed();
		return true;
	}



	bool TryGuestLogOut()
	{
		GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_GuestLogout_Gameserver_Success,401010110);
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_GuestLogout_Gameserver_Failed ,401010120);
		kDialog.Show(401070200);
		return true;
	}

	/// <summary>
	/// Ends the Facebook session first, then asks whether the guest should also be logged out.
	/// </summary>
	bool Try_OverlapFacebook_GuestLogout()
	{
		SEFacebook.shared.Logout();

		GUIGlobalDialog kDialog = GUIGlobalDialog.Create_YesNo( TryGuestLogOut,LoginFailed); 
		kDialog.Show(401070240);
		return true;
	}

	bool Try_OverlapFacebook_Cancel()
	{
		SEFacebook.shared.Logout();
		LoginFailed();
		return true;
	}


	/// <summary>
	/// Dialog for an overlapping Facebook ID. YES adopts the Facebook account, NEUTRAL drops
	/// Facebook and goes to the guest-logout prompt, and NO drops Facebook and fails.
	/// </summary>
	bool Try_UnknownToFacebook_Gameserver_Overlap()
	{
		GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_OverlapFacebook_DoOverlap,401010070);
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL ,Try_OverlapFacebook_GuestLogout,401010140);
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_OverlapFacebook_Cancel ,401010020);
		kDialog.Show(401080010);
		return true;
	}



	bool Try_UnknownToFacebook_Gameserver_Success()
	{
		AccountInfo.shared.SetAccount(enACCOUNT_TYPE.FACEBOOK,BF2FacebookJoin.strAccountID);
		AccountInfo.shared.SetbValidate(true);
		LoginOK();
		return true;
	}

	/// <summary>
	/// Unlike the other failure handlers, this one also clears the validation flag before failing.
	/// </summary>
	bool Try_UnknownToFacebook_Gameserver_Failed()
	{
		SEFacebook.shared.Logout();
		AccountInfo.shared.SetbValidate(false);
		LoginFailed();
		return true;
	}


	bool Try_UnknownToGuest_Gameserver_Success()
	{
		AccountInfo.shared.SetAccount(enACCOUNT_TYPE.GUEST, "GuestID");
		AccountInfo.shared.SetbValidate(true);
		LoginOK();
		return true;
	}

	bool Try_UnknownToGuest_Gameserver_Failed()
	{
		LoginFailed();
		return true;
	}

	/// <summary>
	/// Result handler for GUIGlobalCreateAccount. Any created type other than FACEBOOK or GUEST
	/// reopens creation with this same handler, so the flow loops until one of those two appears. A
	/// failed creation reopens it after a confirm.
	/// </summary>
	void	actionCreateAccountResult(bool	bCreated,enACCOUNT_TYPE	accountType)
	{
		if (bCreated)
		{
			if (accountType == enACCOUNT_TYPE.FACEBOOK)
			{
				GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
				// AddButton returns the button, so the chained SetText replaces the label that
				// came from the numeric id.
				kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_UnknownToFacebook_Gameserver_Success,401010110)
					.GetTextMesh_Play().textMesh.SetText("is NewID");

				kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL,Try_UnknownToFacebook_Gameserver_Overlap ,401010110)
					.GetTextMesh_Play().textMesh.SetText("Overlap");

				kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_UnknownToFacebook_Gameserver_Failed ,401010120)
					.GetTextMesh_Play().textMesh.SetText("ConnectFail");

				kDialog.Show(401070200);
			}
			else if (accountType == enACCOUNT_TYPE.GUEST)
			{
				GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
				kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_UnknownToGuest_Gameserver_Success,401010110)
					.GetTextMesh_Play().textMesh.SetText("Connect");

				kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_UnknownToGuest_Gameserver_Failed ,401010120)
					.GetTextMesh_Play().textMesh.SetText("ConnectFail");

				kDialog.Show(401070200);
			}
			else
			{
				GUIGlobalCreateAccount.CreateAccount(actionCreateAccountResult);
			}
		}
		else
		{
			GUIGlobalDialog dialog_ok = GUIGlobalDialog.Create_Confirm( OpenCreateAccount );
			
			dialog_ok.Show(401060130);
		}
	}


	bool OpenCreateAccount()
	{
		GUIGlobalCreateAccount.CreateAccount(actionCreateAccountResult);
		return true;
	}

	bool	CreateAccount()
	{
		GUIGlobalCreateAccount.CreateAccount(actionCreateAccountResult);
		return true;
	}




	
	/// <summary>
	/// Signs out of both SEFacebook and AccountInfo and, like the guest logout, ends without
	/// reporting a result.
	/// </summary>
	bool TryFacebookLogout_Gameserver_Success()
	{
		SEFacebook.shared.Logout();
		AccountInfo.shared.Logout(true);

		return true;
	}

	bool TryFacebookLogout_Gameserver_Failed()
	{
		LoginFailed();
		return true;
	}
	

	bool TryFacebookLogout()
	{
		GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,TryFacebookLogout_Gameserver_Success,401010110);
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,TryFacebookLogout_Gameserver_Failed ,401010020);
		kDialog.Show(401070200);
		return true;
	}



	/// <summary>
	/// Shows the same three-way choice as the FACEBOOK branch of actionCreateAccountResult.
	/// </summary>
	bool Try_GuestToFacebook_Gameserver_Success()
	{
		GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_UnknownToFacebook_Gameserver_Success,401010110)
			.GetTextMesh_Play().textMesh.SetText("is NewID");
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NEUTRAL,Try_UnknownToFacebook_Gameserver_Overlap ,401010110)
			.GetTextMesh_Play().textMesh.SetText("Overlap");
		kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_UnknownToFacebook_Gameserver_Failed ,401010120)
			.GetTextMesh_Play().textMesh.SetText("ConnectFail");
		kDialog.Show(401070200);
		return true;
	}
	bool Try_GuestToFacebook_Gameserver_Failed()
	{
		SEFacebook.shared.Logout();
		LoginFailed();
		return true;
	}


	/// <summary>
	/// Called back by BF2FacebookJoin.TryJoin. An incomplete join fails straight away, with no
	/// retry dialog.
	/// </summary>
	void	FacebookJoinResult(bool	bJoinComplete)
	{
		if (bJoinComplete)
		{
			GUIGlobalDialog	kDialog = GUIGlobalDialog.Create();
			kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.YES,Try_GuestToFacebook_Gameserver_Success		,401010110);
			kDialog.AddButton(enGUI_GLOBAL_DIALOG_BTN.NO ,Try_GuestToFacebook_Gameserver_Failed		,401010020);

			kDialog.Show(401070200);

		}
		else
		{
			LoginFailed();
		}
	}

	
	/// <summary>
	/// Returns at once; the flow continues only when FacebookJoinResult is called.
	/// </summary>
	bool TryFacebookJoin()
	{
		BF2FacebookJoin.TryJoin(FacebookJoinResult);

		return true;
	}






	

	/// <summary>
	/// The callback runs before Destroy, and Unity defers object destruction to the end of the
	/// frame, so this component still exists while the callback runs.
	/// </summary>
	bool LoginOK()
	{
		GUIGlobalDialog dialog_ok = GUIGlobalDialog.Create_Confirm(null);
		dialog_ok.Show(0, "Login Success & GameServer Connected");

		GUIGlobalLogin.actionLogin(true);
		Destroy(gameObject);
		return true;
	}
	
	bool	LoginFailed()
	{
		GUIGlobalLogin.actionLogin(false);
		Destroy(gameObject);

		return true;
	}
	
	
	void OnDestroy()
	{
	}
}
