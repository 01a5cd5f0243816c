/*
 * Sends a single goods purchase to the server and reports the outcome to a caller callback, using
 * a temporary GameObject component that destroys itself once it reports. The static entry points
 * fill the fields and pass requestSend_BuyGoods to Request. ServerEventHandler then follows the
 * replies: first the purchase reply, then, for in-app purchases, a completion notice, and for
 * character or aquarium-object buys, follow-up update notices. The static CreateCount goes up in
 * Awake and down in OnDestroy, which lets the non-IAP entry points refuse a new purchase while any
 * handler is alive. Result fires the callback at most once and ends the handler.
 */
using UnityEngine;
using System;
using ElmeMex.Game.BigFish2;

public class PacketHandler_BuyGoods : BFPacketHandler
{
	/// <summary>
	/// Number of live handlers of this class. Awake adds one, and OnDestroy, reached through
	/// DestroyImmediate in Result, removes it.
	/// </summary>
	public  static int  CreateCount	= 0;
	
	/// <summary>
	/// Result clears this after calling it, so the caller hears at most one outcome per handler.
	/// </summary>
	private Action<enPACKET_HANDLER_BUY_GOODS_RESULT, object>	actionResult;
	private uint		goodsCode;
	/// <summary>
	/// A non-empty value marks an in-app purchase, which makes ServerEventHandler wait for
	/// NOTIFY_BUY_GOODS_COMPLETED instead of reporting success on the purchase reply.
	/// </summary>
	private string		iapData1;
	private string		iapData2;
	private string		reciver;
	/// <summary>
	/// Sent with every purchase request; only BuyGoods_AquaObj sets it, to the aquarium number, so
	/// otherwise it stays 0.
	/// </summary>
	private byte		extra;
	private bool		bBuyAquaObject;
	private bool		bBuyCharacter;

	private bool		bUseCoupon;
	
	/// <summary>
	/// Does not check CreateCount, so it starts even while another handler is alive; it is also the
	/// only entry point that sets reciver.
	/// </summary>
	public static void BuyGoods_ForIAP( uint goodsCode, string iapData1, string iapData2, string reciver,
										Action<enPACKET_HANDLER_BUY_GOODS_RESULT, object>	actionResult )
	{
		GameObject			go		= new GameObject( "PacketHandler_BuyGoods_ForIAP" );
		PacketHandler_BuyGoods	pack	= go.AddComponent<PacketHandler_BuyGoods>();
		pack.actionResult	= actionResult;
		pack.goodsCode		= goodsCode;
		pack.iapData1		= iapData1;
		pack.iapData2		= iapData2;
		pack.reciver		= reciver;
		pack.Request( pack.requestSend_BuyGoods );
	}

	public static void BuyGoods_Character( uint goodsCode, bool bUseCoupon, Action<enPACKET_HANDLER_BUY_GOODS_RESULT, object>	actionResult )
	{
		// Another purchase is still in flight, so the caller gets CONNECT_FAIL at once and no
		// handler is created.
		if( 0 < CreateCount )
		{
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_BUY_GOODS_RESULT.CONNECT_FAIL, null);
			return;
		}
		
		GameObject			go		= new GameObject( "PacketHandler_BuyGoods_Character" );
		PacketHandler_BuyGoods	pack	= go.AddComponent<PacketHandler_BuyGoods>();
		pack.actionResult	= actionResult;
		pack.goodsCode		= goodsCode;
		pack.iapData1		= null;
		pack.iapData2		= null;
		pack.bBuyCharacter	= true;
		pack.Request( pack.requestSend_BuyGoods );
		pack.bUseCoupon = bUseCoupon;
	}
	
	/// <summary>
	/// aquaNum travels to the server as the extra byte, and bBuyAquaObject makes the handler react
	/// to the aquarium update notices.
	/// </summary>
	public static void BuyGoods_AquaObj( byte aquaNum, uint goodsCode, bool bUseCoupon, Action<enPACKET_HANDLER_BUY_GOODS_RESULT, object>	actionResult )
	{
		if( 0 < CreateCount )
		{
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_BUY_GOODS_RESULT.CONNECT_FAIL, null);
			return;
		}
		
		GameObject			go		= new GameObject( "PacketHandler_BuyGoods_AquaObj" );
		PacketHandler_BuyGoods	pack	= go.AddComponent<PacketHandler_BuyGoods>();
		pack.actionResult	= actionResult;
		pack.goodsCode		= goodsCode;
		pack.iapData1		= null;
		pack.iapData2		= null;
		pack.extra			= aquaNum;
		pack.bBuyAquaObject	= true;
		pack.bUseCoupon		= bUseCoupon;
		pack.Request( pack.requestSend_BuyGoods );
	}
	
	public static void BuyGoods( uint goodsCode, bool bUseCoupon, Action<enPACKET_HANDLER_BUY_GOODS_RESULT, object>	actionResult )
	{
		if( 0 < CreateCount )
		{
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_BUY_GOODS_RESULT.CONNECT_FAIL, null);
			return;
		}
		
		GameObject			go		= new GameObject( "PacketHandler_BuyGoods" );
		PacketHandler_BuyGoods	pack	= go.AddComponent<PacketHandler_BuyGoods>();
		pack.actionResult	= actionResult;
		pack.goodsCode		= goodsCode;
		pack.iapData1		= null;
		pack.iapData2		= null;
		pack.bUseCoupon		= bUseCoupon;
		pack.Request( pack.requestSend_BuyGoods );
	}
	
	
	
	/// <summary>
	/// Counts the handler as soon as AddComponent creates it, before the entry point fills its
	/// fields.
	/// </summary>
	protected override void Awake ()
	{
		CreateCount ++;

		handleOrder = 99999;
		
		base.Awake();
	}
	
	/// <summary>
	/// Hands nResult and param1 to the caller, then destroys the GameObject immediately, which runs
	/// OnDestroy and frees CreateCount for the next purchase.
	/// </summary>
	private void Result( enPACKET_HANDLER_BUY_GOODS_RESULT nResult, object param1 )
	{
		if( actionResult != null )
		{
			actionResult(nResult, param1);
			actionResult = null;
		}
		GameObject.DestroyImmediate( gameObject );
	}
	
	/// <summary>
	/// Used as the retry dialog's cancel action: it gives up with CONNECT_FAIL and returns true.
	/// </summary>
	private bool Cancel()
	{
		Result( enPACKET_HANDLER_BUY_GOODS_RESULT.CONNECT_FAIL, null );
		return true;
	}
	
	/// <summary>
	/// Receives the connection state from Request or from the retry dialog. When connected, it
	/// marks BUY_GOODS as awaited in the global waiting indicator, sends the purchase and returns
	/// true. Otherwise it offers a retry that calls this method again or Cancel, and returns false.
	/// </summary>
	private bool requestSend_BuyGoods( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.BUY_GOODS);

			// The goods code is logged only in non-commercial builds.
			if( !BF2Global.shared.isCommercial() )
				Debug.Log( "BFProxyServer.shared.Server.BuyGoods = " + goodsCode );
			bUseCoupon = false;
			BFProxyServer.shared.Server.BuyGoods( goodsCode, iapData1, iapData2, extra, bUseCoupon, reciver );
			return true;
		}
		else
		{
			OpenRetryDialog( requestSend_BuyGoods, Cancel );
		}
		
		return false;
	}
	
	protected override void ServerEventHandler (NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		
		switch( code )
		{
		case NOTIFY_EVENT_CODE.BUY_GOODS:
			// Replies that arrive while no request is outstanding are ignored.
			if( bWaitingResponse )
			{
				bWaitingResponse = false;

				// One specific pairing of param1 and retCode is counted as success; param1 must
				// hold a boxed uint here for the cast.
				if( (uint)param1 == 231 && retCode == 120121034 )
					retCode = 0;
				
				if( retCode == 0 )
				{
					// Plain purchases finish on this reply, while an in-app purchase sets the flag
					// again and waits for the completion notice.
					if( iapData1 == null || iapData1.Length == 0 )
					{
						Result(enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS, null);
					}
					else
					{
						bWaitingResponse = true;
						GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.NOTIFY_BUY_GOODS_COMPLETED);
					}
				}
				else
				{
					Result( enPACKET_HANDLER_BUY_GOODS_RESULT.FAIL, null );
				}
			}
			break;
		case NOTIFY_EVENT_CODE.NOTIFY_BUY_GOODS_COMPLETED:
			if( bWaitingResponse )
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					// Character buys then wait for the character update and aquarium-object buys
					// for both aquarium and object updates; any other purchase succeeds here and
					// hands the completion's param1 to the caller.
					if( bBuyCharacter )
						GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.NOTIFY_CHARACTER_UPDATED);
					else if( bBuyAquaObject )
					{
						GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED);
						GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED);
					}
					else
						Result(enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS, param1);
				}
				else
				{
					Result( enPACKET_HANDLER_BUY_GOODS_RESULT.FAIL, null );
				}
			}
			break;
		case NOTIFY_EVENT_CODE.NOTIFY_CHARACTER_UPDATED:
			if( bBuyCharacter )
				Result(enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS, null);
			break;
		case NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED:
			if( bBuyAquaObject )
			{
				// Whichever of the two aquarium notices arrives first pops the other from the
				// waiting indicator and ends the purchase, so the second notice is no longer
				// awaited.
				GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED);
				Result(enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS, null);
			}
			break;
		case NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED:
			if( bBuyAquaObject )
			{
				GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED);
				Result(enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS, param1);
			}
			break;
		// A disconnect fails the purchase only while a reply is awaited; the flag is cleared
		// either way.
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			if( bWaitingResponse )
			{
				Result( enPACKET_HANDLER_BUY_GOODS_RESULT.CONNECT_FAIL, null );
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
