/*
 * Asks the server to turn each fish's accumulated happy time into coins and reports the summed
 * gain back to the caller. FishesCreateCoin sends one CREATE_COIN request per fish, and
 * ServerEventHandler matches the replies to fish by arrival order. For each fish it adds the coins
 * and leaves the fish with its leftover happy time. Every outcome shown here reaches the caller as
 * NOTIFY: a duplicate call, no connection, a disconnect or the last reply. The callback receives
 * the total and the same array, with its happyTime values changed in place.
 */
using UnityEngine;
using System;


public class FishCreateCoinData
{
	public			byte			aquaNum;
	public			enFISH_GRADE 	grade;
	public			ulong 			sn;
	public			uint 			happyTime;
}

public enum enPACKET_HANDLER_FISH_CREATE_COIN_RESULT
{
	SUCCESS,
	FAIL,
	CONNECT_FAIL,
	NOTIFY,
}

public class PacketHandler_FishCreateCoin : BFPacketHandler
{
	public  static int  CreateCount	= 0;
	
	private Action<enPACKET_HANDLER_FISH_CREATE_COIN_RESULT, uint, FishCreateCoinData[]>	actionResult;
	private FishCreateCoinData[]	datas;
	/// <summary>
	/// Sum of coins over all successful replies; if the handler ends early, the value so far is
	/// reported.
	/// </summary>
	private uint					totalGainCoin;

	/// <summary>
	/// Count of requests sent; the handler ends when responsedCount reaches it.
	/// </summary>
	private int						waitingResponseCount;
	private int						responsedCount;
	
	public static void FishesCreateCoin( FishCreateCoinData[] datas, Action<enPACKET_HANDLER_FISH_CREATE_COIN_RESULT, uint, FishCreateCoinData[]>	actionResult )
	{
		// A second call while one is running only gets NOTIFY with a zero total and a null array.
		if( 0 < CreateCount )
		{
			// 중복 호출시 action만 Notify 시킴
			if( actionResult != null )
				actionResult(enPACKET_HANDLER_FISH_CREATE_COIN_RESULT.NOTIFY, 0, null);
			return;
		}
		
		// An empty array returns without calling actionResult and without creating a handler.
		if( datas.Length == 0 )
			// 재화 증가하는 물고기가 없음
			return;
		
		GameObject			go		= new GameObject( "PacketHandler_FishCreateCoin" );
		PacketHandler_FishCreateCoin	pack	= go.AddComponent<PacketHandler_FishCreateCoin>();
		pack.actionResult	= actionResult;
		pack.datas				= datas;
		pack.RequestIfLogin( pack.requestSend_FishesCreateCoin );
	}
	
	
	
	protected override void Awake ()
	{
		CreateCount ++;
		
		base.Awake();
	}
	
	private void Result( enPACKET_HANDLER_FISH_CREATE_COIN_RESULT nResult )
	{
		if( actionResult != null )
		{
			actionResult(nResult, totalGainCoin, datas);
			actionResult = null;
		}
		GameObject.DestroyImmediate( gameObject );
	}
	
	private bool Cancel()
	{
		Result( enPACKET_HANDLER_FISH_CREATE_COIN_RESULT.NOTIFY );
		return true;
	}
	
	/// <summary>
	/// When connected, every fish gets its own request and its own wait entry. Without a connection
	/// there is no retry dialog, and Cancel reports NOTIFY at once.
	/// </summary>
	private bool requestSend_FishesCreateCoin( bool bConnected )
	{
		if( bConnected == true )
		{
			for( int i = 0; i < datas.Length; i ++ )
			{
				GUIGlobalWaitingServerResponse.Shared().PushResponse(ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.CREATE_COIN);
				BFProxyServer.shared.Server.CreateCoin( datas[i].aquaNum, datas[i].sn, datas[i].happyTime );
			}
			waitingResponseCount	= datas.Length;
			responsedCount			= 0;
			return true;
		}
		else
		{
			Cancel();
		}
		return false;
	}
	
	protected override void ServerEventHandler (ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		
		switch( code )
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.CREATE_COIN:
			if( retCode == 0 )
			{
				BF2TableElementData	data60	= BF2Table.shared.GetElement_DATA(603000060);
				BF2TableElementData	data70	= BF2Table.shared.GetElement_DATA(603000070);
				
				// The grade-indexed ints of the two table rows serve as the happy time needed per
				// unit and the coins per unit. Example: happyTime 250 with a needed value of 100
				// and 5 coins per unit gives 250 / 100 = 2 units, which is 10 coins, and 250 % 100
				// = 50 happy time left on the fish.
				int	iRequireHappyTime	= (data60.datas[(int)datas[ responsedCount ].grade] as TableElementDataInt).iValue;
				int gainCoin			= (int)(datas[ responsedCount ].happyTime / (uint)iRequireHappyTime)
										* (data70.datas[(int)datas[ responsedCount ].grade] as TableElementDataInt).iValue;
				datas[ responsedCount ].happyTime = datas[ responsedCount ].happyTime % (uint)iRequireHappyTime;
				totalGainCoin += (uint)gainCoin;
			}
			// A failed reply still advances responsedCount, so the next reply maps to the next
			// fish and the failed fish keeps its full happy time.
			responsedCount ++;
			if( waitingResponseCount <= responsedCount )
			{
				bWaitingResponse	= false;
				Result(enPACKET_HANDLER_FISH_CREATE_COIN_RESULT.NOTIFY);
			}
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			// A disconnect while waiting ends the handler with the coins gathered so far.
			if( bWaitingResponse )
			{
				Result( enPACKET_HANDLER_FISH_CREATE_COIN_RESULT.NOTIFY );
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
