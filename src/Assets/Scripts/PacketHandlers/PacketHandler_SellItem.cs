/*
 * Sells either an inventory slot or an aquarium object through the server and reports the outcome
 * once through a callback. Each static factory creates a GameObject that hosts one handler, copies
 * its arguments into it and starts the request. CreateCount rises in Awake and falls in OnDestroy,
 * so the factories refuse a new sale while any handler is alive. Inventory sales pass a login
 * check first, while aquarium sales call Request directly. Server replies, cancelled retries and
 * disconnects all end in Result, which invokes the callback and destroys the handler.
 */
using UnityEngine;
using System;

public enum enPACKET_HANDLER_SELL_GOODS_RESULT
{
	SUCCESS,
	FAIL,
	CONNECT_FAIL,
}



public class PacketHandler_SellItem : BFPacketHandler
{
	/// <summary>
	/// Number of live handlers. It is raised when AddComponent runs Awake and lowered on
	/// destruction.
	/// </summary>
	public  static int  CreateCount	= 0;

	private Action<enPACKET_HANDLER_SELL_GOODS_RESULT, object>	actionResult;
	private bool		bSellAquaObj;
	private bool		bInventory;
	private byte		invenNum;
	private byte		slotNum;
	private byte		invenItemCount;
	private byte		aquaNum;
	private bool		bIsFish;
	private ulong		sn;
	
	public static void SellItem_Inventory( byte invenNum, byte slotNum, byte invenItemCount, Action<enPACKET_HANDLER_SELL_GOODS_RESULT, object>	actionResult )
	{
		// While another handler is alive, the caller gets CONNECT_FAIL at once and nothing is
		// created.
		if( 0 < CreateCount )
		{
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_SELL_GOODS_RESULT.CONNECT_FAIL, null);
			return;
		}
		
		GameObject			go		= new GameObject( "PacketHandler_SellItem" );
		PacketHandler_SellItem	pack	= go.AddComponent<PacketHandler_SellItem>();
		pack.actionResult	= actionResult;
		pack.bInventory		= true;
		pack.invenNum		= invenNum;
		pack.slotNum		= slotNum;
		pack.invenItemCount	= invenItemCount;
		GUIGlobalLoginCheck.LoginCheck( pack.SellInventory_LoginCheckResult, false );
		
	}

	private void SellInventory_LoginCheckResult( bool bResult )
	{
		if( bResult == true )
			Request( requestSend_SellItem_Inventory );
		else
			Result( enPACKET_HANDLER_SELL_GOODS_RESULT.CONNECT_FAIL, null );
	}
	
	public static void SellItem_AquaObj( byte aquaNum, bool bIsFish, ulong sn, Action<enPACKET_HANDLER_SELL_GOODS_RESULT, object>	actionResult )
	{
		if( 0 < CreateCount )
		{
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_SELL_GOODS_RESULT.CONNECT_FAIL, null);
			return;
		}
		
		GameObject			go		= new GameObject( "PacketHandler_SellItem_AquaObj" );
		PacketHandler_SellItem	pack	= go.AddComponent<PacketHandler_SellItem>();
		pack.actionResult	= actionResult;
		pack.bSellAquaObj	= true;
		pack.aquaNum		= aquaNum;
		pack.bIsFish		= bIsFish;
		pack.sn				= sn;
		pack.Request( pack.requestSend_SellItem_AquaObj );
	}
	
	
	
	protected override void Awake ()
	{
		CreateCount ++;
		
		base.Awake();
	}
	
	/// <summary>
	/// Clearing the callback before destruction keeps it from firing twice. DestroyImmediate runs
	/// OnDestroy, which releases CreateCount for the next sale.
	/// </summary>
	private void Result( enPACKET_HANDLER_SELL_GOODS_RESULT nResult, object param1 )
	{
		if( actionResult != null )
		{
			actionResult(nResult, param1);
			actionResult = null;
		}
		GameObject.DestroyImmediate( gameObject );
	}
	
	private bool Cancel()
	{
		Result( enPACKET_HANDLER_SELL_GOODS_RESULT.CONNECT_FAIL, null );
		return true;
	}
	
	/// <summary>
	/// Returns true once the request is sent. When disconnected, it opens a retry dialog that
	/// either calls this method again or calls Cancel, and it returns false.
	/// </summary>
	private bool requestSend_SellItem_Inventory( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.SELL_ITEM_IN_INVENTORY);
			BFProxyServer.shared.Server.SellItemInInventory( invenNum, slotNum, invenItemCount );
			return true;
		}
		else
		{
			OpenRetryDialog( requestSend_SellItem_Inventory, Cancel );
		}
		
		return false;
	}
	
	private bool requestSend_SellItem_AquaObj( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.SELL_ITEM_IN_AQUARIUM);
			BFProxyServer.shared.Server.SellItemInAquarium( aquaNum, bIsFish, sn );
			return true;
		}
		else
		{
			OpenRetryDialog( requestSend_SellItem_AquaObj, Cancel );
		}
		return false;
	}
	
	protected override void ServerEventHandler (ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		
		switch( code )
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.SELL_ITEM_IN_INVENTORY:
			// Only a pending request is answered, so stray replies for this event code are
			// ignored.
			if( bWaitingResponse )
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					bWaitingResponse = true;
					Result(enPACKET_HANDLER_SELL_GOODS_RESULT.SUCCESS, null );
				}
				else
				{
					Result( enPACKET_HANDLER_SELL_GOODS_RESULT.FAIL, null );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.SELL_ITEM_IN_AQUARIUM:
			if( bWaitingResponse )
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					bWaitingResponse = true;
					// On a successful aquarium sale, the sold object's sn goes to the callback.
					// Every other outcome passes null.
					Result(enPACKET_HANDLER_SELL_GOODS_RESULT.SUCCESS, sn );
				}
				else
				{
					Result( enPACKET_HANDLER_SELL_GOODS_RESULT.FAIL, null );
				}
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect reports CONNECT_FAIL only while a reply is still pending.
			if( bWaitingResponse )
			{
				Result( enPACKET_HANDLER_SELL_GOODS_RESULT.CONNECT_FAIL, null );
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
