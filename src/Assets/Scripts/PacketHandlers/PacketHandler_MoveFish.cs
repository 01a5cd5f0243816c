/*
 * Asks the server to move one fish, identified by its serial number, from one aquarium to another,
 * and reports the outcome to a caller callback. MoveFish refuses while another handler is alive,
 * then creates a temporary GameObject component and passes requestSend_MoveFish to Request. The
 * reply or a disconnect leads to Result, which fires the callback once and destroys the handler.
 */
using UnityEngine;
using System;


public enum enPACKET_HANDLER_MOVE_FISH_RESULT
{
	SUCCESS,
	FAIL,
	CONNECT_FAIL,
}

public class PacketHandler_MoveFish : BFPacketHandler
{
	public  static int  CreateCount	= 0;
	
	/// <summary>
	/// The callback gets back the source aquarium, target aquarium and serial number, so a caller
	/// can tell which move finished.
	/// </summary>
	private Action<enPACKET_HANDLER_MOVE_FISH_RESULT, byte, byte, ulong>	actionResult;
	private byte			aquaNum;	
	private byte			toAquaNum;	
	private ulong			sn;
	
	public static void MoveFish( byte aquaNum, byte toAquaNum, ulong sn, Action<enPACKET_HANDLER_MOVE_FISH_RESULT, byte, byte, ulong>	actionResult )
	{
		if( 0 < CreateCount )
		{
			// A refused duplicate call reports CONNECT_FAIL with all three values set to zero, not
			// the requested ones.
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_MOVE_FISH_RESULT.CONNECT_FAIL, 0, 0, 0);
			return;
		}

		
		GameObject			go		= new GameObject( "PacketHandler_MoveFish" );
		PacketHandler_MoveFish	pack	= go.AddComponent<PacketHandler_MoveFish>();
		pack.actionResult	= actionResult;
		pack.aquaNum		= aquaNum;
		pack.toAquaNum		= toAquaNum;
		pack.sn				= sn;
		pack.Request( pack.requestSend_MoveFish );
	}
	
	
	
	protected override void Awake ()
	{
		CreateCount ++;
		
		base.Awake();
	}
	
	private void Result( enPACKET_HANDLER_MOVE_FISH_RESULT nResult )
	{
		if( actionResult != null )
		{
			actionResult(nResult, aquaNum, toAquaNum, sn);
			actionResult = null;
		}
		GameObject.DestroyImmediate( gameObject );
	}
	
	private bool Cancel()
	{
		Result( enPACKET_HANDLER_MOVE_FISH_RESULT.CONNECT_FAIL );
		return true;
	}
	
	/// <summary>
	/// Called with the connection state by Request or the retry dialog; it sends the move when
	/// connected, otherwise it offers to retry or to Cancel, which reports CONNECT_FAIL.
	/// </summary>
	private bool requestSend_MoveFish( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.MOVE_FISH);
			// The server call takes the serial number before the target aquarium, an order
			// different from the parameters of MoveFish.
			BFProxyServer.shared.Server.MoveFish( aquaNum, sn, toAquaNum );
			return true;
		}
		else
		{
			OpenRetryDialog( requestSend_MoveFish, Cancel );
		}
		return false;
	}
	
	protected override void ServerEventHandler (ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		
		switch( code )
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.MOVE_FISH:
			if( bWaitingResponse )
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					bWaitingResponse = true;
					Result(enPACKET_HANDLER_MOVE_FISH_RESULT.SUCCESS );
				}
				else
				{
					Result( enPACKET_HANDLER_MOVE_FISH_RESULT.FAIL );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect fails the move only while the reply is still awaited; the flag is
			// cleared either way.
			if( bWaitingResponse )
			{
				Result( enPACKET_HANDLER_MOVE_FISH_RESULT.CONNECT_FAIL );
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
