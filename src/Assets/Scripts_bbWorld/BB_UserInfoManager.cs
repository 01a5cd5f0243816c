/*
 * Once the full-screen fade is inactive, the first FixedUpdate offers a login dialog if the user
 * is not logged in. Every later step while the fade stays inactive checks for multiplayer match
 * requests instead.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class UserInfoManager : MonoBehaviour {

	public static UserInfoManager shared;
	
	bool bNeedSyncToServer = true;
	
	void Awake()
	{
		shared = this;
	}
	
	void FixedUpdate () {
		
		if( SEEntireFade.Shared() != null && !SEEntireFade.Shared().gameObject.activeSelf )
		{
			if( bNeedSyncToServer )
			{
				bNeedSyncToServer = false;
				if( BFProxyServer.shared.Server.IsLogin == false )
				{
					GUIGlobalDialog.Create_YesNo(TrySyncToServer).Show(401070390);
				}
			}
			else
			{
				MultiplayData.shared.CheckRequestMatchingAndShow();
			}
		}
	}
	
	bool TrySyncToServer()
	{
		// Starts the login check and returns true as the dialog's yes handler.
		GUIGlobalLoginCheck.LoginCheckWithRetryDialog(null);
		return true;
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
