/*
 * Fetches another user's aquarium by user name and aquarium number and passes the result to a
 * caller callback, using a temporary GameObject component that destroys itself after reporting.
 * There is no CreateCount check, so several requests can run at once. A disconnect while a reply
 * is awaited reopens the retry dialog rather than failing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;

public class PacketHandler_GetUserAquarium : BFPacketHandler
{
	public  static int  CreateCount	= 0;
	
	private Action<UserAquarium, List<byte>, uint>	actionResult;
	private string		userName;
	private byte		aquaNum;
	
	public static void GetUserAquarium( string userName, byte aquaNum, Action<UserAquarium, List<byte>, uint>	actionResult )
	{
		GameObject			go		= new GameObject( "PacketHandler_GetUserAquarium" );
		PacketHandler_GetUserAquarium	pack	= go.AddComponent<PacketHandler_GetUserAquarium>();
		pack.userName		= userName;
		pack.aquaNum		= aquaNum;
		pack.actionResult	= actionResult;
		pack.Request( pack.requestSend_GetUserAquarium );
	}
	
	protected override void Awake ()
	{
		CreateCount ++;
		
		base.Awake();
	}
	
	/// <summary>
	/// The callback receives the aquarium, a byte list and the server's return code; on failure the
	/// first two are null.
	/// </summary>
	private void Result( UserAquarium userAquarium, List<byte> aquas, uint retCode )
	{
		if( actionResult != null )
		{
			actionResult(userAquarium, aquas, retCode);
			actionResult = null;
		}
		GameObject.DestroyImmediate( gameObject );
	}
	
	private bool Cancel()
	{
		// Reports no data together with the fixed nonzero code 99999999.
		Result( null, null, 99999999 );
		return true;
	}
	
	/// <summary>
	/// Called with the connection state by Request or the retry dialog; it sends the request when
	/// connected, otherwise it offers to retry or to Cancel.
	/// </summary>
	private bool requestSend_GetUserAquarium( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_USER_AQUARIUM);
			BFProxyServer.shared.Server.GetUserAquarium(userName, aquaNum);

			return true;
		}
		else
		{
			OpenRetryDialog( requestSend_GetUserAquarium, Cancel );
		}
		
		return false;
	}
	
	protected override void ServerEventHandler (NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		
		switch( code )
		{
		case NOTIFY_EVENT_CODE.GET_USER_AQUARIUM:
			if( bWaitingResponse )
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					bWaitingResponse = true;
					// param1 and param2 are cast with as, so a value of another type reaches the
					// caller as null.
					Result(param1 as UserAquarium, param2 as List<byte>, retCode );
				}
				else
				{
					Result( null, null, retCode );
				}
			}
			break;
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect during the wait offers to resend instead of reporting failure.
			if( bWaitingResponse )
			{
				OpenRetryDialog( requestSend_GetUserAquarium, Cancel );
			}
			bWaitingResponse = false;
			break;
		}
	}	
	
	protected override void OnDestroy()
	{
		CreateCount --;
		base.OnDestroy();
	}
}
