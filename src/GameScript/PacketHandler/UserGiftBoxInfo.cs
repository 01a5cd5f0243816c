/*
 * Fetches the player's gift box after login or a gift-arrival notice, automatically claims gifts
 * from other users, and lets the UI claim a single gift by serial number. ReceiveGift records the
 * pending gift and defers the send to RequestIfLogin. The callback from RequestIfLogin pushes a
 * wait marker and sends the claim. The RECEIVE_GIFT reply then shows a dialog for the granted
 * goods and clears the pending gift. The pending gift, bWaitingResponse and bNewGiftOn are shared
 * by the request path, the event handler and CheckNewGiftAndNotice.
 */
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;


public class UserGiftBoxInfo : BFPacketHandler {
	public static UserGiftBoxInfo shared = null;						// share pointer

	private Action						actionComplete;

	/// <summary>
	/// Gift awaiting a RECEIVE_GIFT reply; it is set by ReceiveGift and cleared on the reply or on
	/// disconnect.
	/// </summary>
	private Gift						gift_requestReceive = null;
	private ulong						request_sn;

    /// <summary>
    /// Set from UpdateGifts after each successful gift-box fetch and consumed once by
    /// CheckNewGiftAndNotice.
    /// </summary>
    private bool bNewGiftOn = false;


    // Initialize
    protected override void Awake() {
		base.Awake();

		// The instance outlives scene loads, and OnDestroy sets shared back to null.
		shared = this;
		DontDestroyOnLoad( this.gameObject );
	}



	public void ReceiveGift(ulong sn) {
		if (false == BFProxyServer.shared.Server.IsLogin) {
			return;
		}

		if (null == BFProxyServer.shared.Server.Me.Gifts) {
			return;
		}

		gift_requestReceive = null;
		// If several gifts share the serial, the last one enumerated is kept; no match leaves it
		// null and nothing is sent.
		foreach (Gift g in BFProxyServer.shared.Server.Me.Gifts.Values) {
			if (g.GiftSN == sn) {
				gift_requestReceive = g;
			}
		}

		if (null == gift_requestReceive) {
			return;
		}


		RequestIfLogin( new DoSendPacketDelegate(requestSend_ReceiveGift) );
	}

	/// <summary>
	/// Returns true only when a claim was sent. On every other path it runs actionComplete if set
	/// and returns false, so an empty gift dictionary at callback time ends the flow without a
	/// request.
	/// </summary>
	private bool requestSend_ReceiveGift( bool bConnect ) {
		if (bConnect) {

			if (BFProxyServer.shared.Server.Me.Gifts.Count > 0) {

				GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.RECEIVE_GIFT );

				BFProxyServer.shared.Server.Me.ReceiveGift(gift_requestReceive.GiftSN);

				return true;
			}
			else {
				// 보낼 선물이 없다. 그냥 자기 캐릭터 생성화면으로 돌아간다.
				if (null != actionComplete) {
					actionComplete();
				}

			}
		}
		else {
			if (null != actionComplete) {
				actionComplete();
			}

			return false;
		}

		return false;
	}


	void ShowReceivedGift(Gift gift) {
		// Only the first goods entry is used. A gift whose item is not the coin code and has no
		// ownTable shows no dialog.
		List<BF2GoodsInfo> gi = BF2Table.shared.GetGoodsInfo (gift.GoodsCode);
		if (null == gi) {
			return;
		}

        // 이런일은 없겠지만 혹시몰라 체크
        BF2TableElementItemInfo tableItem = BF2Table.shared.GetItemInfo(gi[0].ItemCode);
        if (null == tableItem)
            return;

        // fish coin
        if (gi[0].ItemCode == 1000000) {
			string st = BF2Table.shared.GetElement_STRING(401060340).AppendFormat(0, new object[] { gift.SenderNickname, gi[0].Count });
			GUIGlobalDialog.Create_Confirm(null).Show(401060340, st);
		}
		else if( tableItem.ownTable != null ){

			// event code 가 붙은 가방
			if( tableItem.ownTable.UIID == 506020010 ){
				string st = BF2Table.shared.GetElement_STRING(401060370).AppendFormat(0, new object[] { gift.SenderNickname });
				GUIGlobalDialog.Create_Confirm(null).Show(401060370, st);	
			}
			else{
				string st = BF2Table.shared.GetElement_STRING(401060430).AppendFormat(0, new object[] { gift.SenderNickname, tableItem.EleStrName.GetString() });
				GUIGlobalDialog.Create_Confirm(null).Show(401060430, st);
			}
		}
	}


	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2) {
		base.ServerEventHandler(code, retCode, param1, param2);


		switch (code) {

			case NOTIFY_EVENT_CODE.LOGIN: {
				if (0 == retCode) {
					BFProxyServer.shared.Server.GetGiftBox();
				}
			}
			break;
			case NOTIFY_EVENT_CODE.RECEIVE_GIFT: {
				// Replies that arrive while this handler is not waiting are ignored.
				if (false == bWaitingResponse) { break; }

				bWaitingResponse = false;

				if (null != gift_requestReceive) {

					if (0 == retCode) {
						// param1 holds the granted goods codes; the first one overwrites the
						// gift's GoodsCode before the dialog reads it.
						List<uint> goodsList = (List<uint>)param1;
						if (goodsList.Count > 0) {
							gift_requestReceive.GoodsCode = goodsList[0];

							ShowReceivedGift( gift_requestReceive );
						}

						gift_requestReceive = null;
					}
					else {

						if (null != actionComplete) {
							actionComplete();
						}

						gift_requestReceive = null;
					}


					UserMessengerCommunity.shared.UpdateGifts();
				}
			}
			break;

			case NOTIFY_EVENT_CODE.GET_GIFT_BOX: {
				if (0 != retCode) { 
					break; 
				}

				Dictionary<ulong, Gift> giftList = BFProxyServer.shared.Server.Me.Gifts;
				bNewGiftOn = UserMessengerCommunity.shared.UpdateGifts();

				// User gifts are claimed directly on the server object, bypassing ReceiveGift, so
				// gift_requestReceive is not set for these claims.
				foreach (Gift gift in giftList.Values) {
					if (gift.GiftType == GIFT_TYPE.FROM_USER) {
						BFProxyServer.shared.Server.ReceiveGift(gift.GiftSN);
					}
				}
			}
			break;

			case NOTIFY_EVENT_CODE.NOTIFY_GIFT_ARRIVED: {
				BFProxyServer.shared.Server.GetGiftBox();
			}
			break;


			case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER: {

				// A connection lost mid-claim is handled like a failed claim.
				if (bWaitingResponse) {
					if (null != gift_requestReceive) {
						if (null != actionComplete) {
							actionComplete();
						}

						gift_requestReceive = null;
					}
				}

				bWaitingResponse = false;
			}
			break;
		}
	}




    public bool CheckNewGiftAndNotice(DelegateMethod_Dialog_Btn btn)
    {
        // The flag is cleared before the null checks, so later calls return false until the next
        // gift-box fetch sets it again.
        if (false == bNewGiftOn)
            return false;

        bNewGiftOn = false;

        if (null == BFProxyServer.shared.Server.Me)
            return false;

        if (null == BFProxyServer.shared.Server.Me.Gifts)
            return false;

        if (0 == BFProxyServer.shared.Server.Me.Gifts.Count)
            return false;

        string st = BF2Table.shared.GetElement_STRING(411060050).GetString();
        // Each pass replaces st, so the dialog names only the sender of the last gift enumerated.
        foreach (Gift gift in BFProxyServer.shared.Server.Me.Gifts.Values)
        {
            st = BF2Table.shared.GetElement_STRING(411060050).AppendFormat(0, new object[] { gift.SenderNickname });
        }

        GUIGlobalDialog.Create_Confirm(btn).Show(411060050, st);


        bNewGiftOn = false;

        return true;
    }


	// destroy
	protected override void OnDestroy() {
		base.OnDestroy();

		shared = null;
	}

}
