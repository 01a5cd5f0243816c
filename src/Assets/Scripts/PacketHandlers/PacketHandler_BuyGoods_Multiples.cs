/*
 * Buys several goods for one aquarium in a single server request and reports progress to a caller
 * callback through a temporary GameObject component. BuyGoods_Multiples_AquaObj refuses while
 * CreateCount shows a live handler, then passes requestSend_BuyGoods to Request, which builds one
 * MultipleGoods entry per code, all sharing the aquarium number. After the server accepts,
 * ServerEventHandler waits for update notices for each good and calls Result once per notice.
 * Result counts these calls and destroys the handler once the count reaches the number of codes,
 * or at once on any failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;

public enum enPACKET_HANDLER_BUY_MULTIPLES_RESULT
{
	SUCCESS,
	FAIL,
	CONNECT_FAIL,
}

public class PacketHandler_BuyGoods_Multiples : BFPacketHandler
{
	public  static int  CreateCount	= 0;
	
	private Action<enPACKET_HANDLER_BUY_MULTIPLES_RESULT, object>	actionResult;
	private uint[]		goodsCodes;
	/// <summary>
	/// Number of Result calls so far, compared with goodsCodes.Length to decide when the handler
	/// ends.
	/// </summary>
	private int			resultCount;
	private byte		extra;
	private bool		bAquaObj;

	private bool		bUseCoupon;
	
	public static void BuyGoods_Multiples_AquaObj( byte aquaNum, uint[] goodsCodes, bool bUseCoupon, Action<enPACKET_HANDLER_BUY_MULTIPLES_RESULT, object>	actionResult )
	{
		// Another handler is alive, so the caller gets CONNECT_FAIL at once and nothing is sent.
		if( 0 < CreateCount )
		{
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_BUY_MULTIPLES_RESULT.CONNECT_FAIL, null);
			return;
		}
		
		GameObject			go		= new GameObject( "BuyGoods_Multiples" );
		PacketHandler_BuyGoods_Multiples	pack	= go.AddComponent<PacketHandler_BuyGoods_Multiples>();
		pack.actionResult	= actionResult;
		pack.goodsCodes		= goodsCodes;
		pack.extra			= aquaNum;
		pack.Request( pack.requestSend_BuyGoods );
		pack.bAquaObj		= true;
		pack.bUseCoupon		= bUseCoupon;
	}
	
	
	protected override void Awake ()
	{
		CreateCount ++;
		
		handleOrder = 99999;
		
		base.Awake();
	}
	
	/// <summary>
	/// Unlike the single-purchase handler, the callback can run several times, once per reported
	/// good. With three codes, the third SUCCESS report ends the handler, while a FAIL or
	/// CONNECT_FAIL ends it on the spot.
	/// </summary>
	private void Result( enPACKET_HANDLER_BUY_MULTIPLES_RESULT nResult, object param1 )
	{
		resultCount ++;
		if( actionResult != null )
		{
			actionResult(nResult, param1);
		}
		if( resultCount == goodsCodes.Length || nResult == enPACKET_HANDLER_BUY_MULTIPLES_RESULT.FAIL
			|| nResult == enPACKET_HANDLER_BUY_MULTIPLES_RESULT.CONNECT_FAIL )
		{
			actionResult = null;
            GameObject.DestroyImmediate(gameObject);
        }
	}
	
	private bool Cancel()
	{
		Result( enPACKET_HANDLER_BUY_MULTIPLES_RESULT.CONNECT_FAIL, null );
		return true;
	}
	
	/// <summary>
	/// Called with the connection state by Request or the retry dialog; it sends the whole batch in
	/// one call when connected, otherwise it offers a retry that calls this method again or Cancel.
	/// </summary>
	private bool requestSend_BuyGoods( bool bConnected )
	{
		if( bConnected == true )
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.BUY_MULTIPLE_GOODS);
			
			List<ElmeMex.Game.BigFish2.MultipleGoods> goods = new List<ElmeMex.Game.BigFish2.MultipleGoods>();
			foreach( uint code in goodsCodes )
			{
				ElmeMex.Game.BigFish2.MultipleGoods item = new ElmeMex.Game.BigFish2.MultipleGoods();
				item.GoodsCode = code;
				// Every entry carries the same extra byte, the aquarium number given to the entry
				// point.
				item.Extra = extra;
				goods.Add (item);
			}
			bUseCoupon = false;

			BFProxyServer.shared.Server.BuyMultipleGoods( goods, bUseCoupon );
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
		case NOTIFY_EVENT_CODE.BUY_MULTIPLE_GOODS:
			if( bWaitingResponse )
			{
				bWaitingResponse = false;
				if( retCode == 0 )
				{
					// Two notices are awaited for each good, an aquarium update and an object
					// update, so two codes push four waits.
					if( bAquaObj )
						for ( int i = 0; i < goodsCodes.Length; i++)
						{							
							GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED);
							GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED);
						}
				}
				else
				{
					Result( enPACKET_HANDLER_BUY_MULTIPLES_RESULT.FAIL, null );
				}
			}
			break;
		case NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED:
			// Either notice pops one wait of the other kind and counts one good as done.
			if( bAquaObj )
			{
				GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED);
				Result(enPACKET_HANDLER_BUY_MULTIPLES_RESULT.SUCCESS, null);
			}
			break;
		case NOTIFY_EVENT_CODE.NOTIFY_AQUA_OBJECT_UPDATED:
			if( bAquaObj )
			{
				GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.NOTIFY_AQUARIUM_UPDATED);
				Result(enPACKET_HANDLER_BUY_MULTIPLES_RESULT.SUCCESS, param1);
			}
			break;
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect fails the batch only while the purchase reply is still awaited.
			if( bWaitingResponse )
			{
				Result( enPACKET_HANDLER_BUY_MULTIPLES_RESULT.CONNECT_FAIL, null );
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
