/*
 * Keeps a saved queue of store purchases that still have to be redeemed with the game server. It
 * also converts between store product IDs, table IDs and price strings from the data tables. A
 * purchase reported by the store handler is inserted at the front of the list and saved, while
 * TryIAPDataToServer always sends the item at the back, so the oldest purchase goes first.
 * BuyGoods_Result removes that item on success or on any failure other than a connection failure,
 * shows the matching dialog, consumes the store item and, on success, sends the next one. The list
 * is written to an encrypted per-account file except on the Google market.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One stored purchase: the market it came from, the store product ID, two store-supplied strings
/// (AddItem passes the transaction ID and receipt data) and the gift receiver name.
/// </summary>
public class UserInAppPurchaseItem 
{
	public enSERVICE_MARKET purchaseMarket;
	public string iapID;
	public string iapData1;
	public string iapData2;

	public string reciver;
	
	public UserInAppPurchaseItem(){}
	
	public UserInAppPurchaseItem( enSERVICE_MARKET purchaseMarket_, string iapID_, string iapData1_, string iapData2_, string reciver_ ) { 
		purchaseMarket = purchaseMarket_;
		iapID = iapID_;
		iapData1 = iapData1_;
		iapData2 = iapData2_;
		reciver = reciver_;
	}
	
	/// <summary>
	/// Writes the market as an int, then for each string a presence flag followed by the string
	/// only when it is non-null, so nulls survive the round trip; Load must read the fields in
	/// exactly this order.
	/// </summary>
	public void Save(BinaryWriter bw){
		// purchase Market
		bw.Write((int)purchaseMarket);

		// iap ID
		bool isIAPID = null != iapID;
		bw.Write(isIAPID);
		if(isIAPID)
			bw.Write(iapID);

		// iap Data1
		bool isIAPData1 = null != iapData1;
		bw.Write(isIAPData1);
		if(isIAPData1)
			bw.Write(iapData1);

		// iap Data2
		bool isIAPData2 = null != iapData2;
		bw.Write(isIAPData2);
		if(isIAPData2)
			bw.Write(iapData2);

		// Str Giver
		bool isReciver = null != reciver;
		bw.Write(isReciver);
		if(isReciver)
			bw.Write(reciver);
	}
	
	/// <summary>
	/// Mirrors Save field by field; a string whose flag is false keeps its current value, which is
	/// null on the freshly constructed items that UserInAppPurchaseInfo.Load fills.
	/// </summary>
	public void Load(SEBinaryReader br){
		purchaseMarket = (enSERVICE_MARKET)br.ReadInt32();

		bool isIAPID = br.ReadBoolean();
		if(isIAPID) 
			iapID = br.ReadString();

		bool isIAPData1 = br.ReadBoolean();
		if(isIAPData1)
			iapData1 = br.ReadString();

		bool isIAPData2 = br.ReadBoolean();
		if(isIAPData2)
			iapData2 = br.ReadString();

		bool isReciver = br.ReadBoolean();
		if(isReciver)
			reciver = br.ReadString();
	}
}


public class UserInAppPurchaseInfo : MonoBehaviour, SEInAppPurchaseResultHandlerInterface 
{
	/// <summary>
	/// Pending purchases, newest at index 0 and oldest at the end; the end item is the one being
	/// sent, or about to be sent, to the server.
	/// </summary>
	protected List<UserInAppPurchaseItem> listIAP = new List<UserInAppPurchaseItem>();
	protected InAppPurchaseCompleteDelegate delegatePurchaseComplete;

	static public UserInAppPurchaseInfo shared = null;

	/// <summary>
	/// True while a BuyGoods request for the last list item is pending; AddItem only starts a send
	/// when this is false.
	/// </summary>
	private bool bRequested = false;
	private bool bPurchaseOccur = true;
	private bool bApprove = true;

	/// <summary>
	/// Seed passed to AccountInfo when writing and checking the account ID block in the save file,
	/// so Save and Load must use the same value.
	/// </summary>
	private int encryptSeed = 55813;
	
	/// <summary>
	/// A successful store purchase marks that a purchase occurred and queues it for server
	/// redemption.
	/// </summary>
	void SEInAppPurchaseResultHandlerInterface.OnPurchaseSuccess( PurchaseResultData purchaseResultData ){
		SetbPurchaseOccur( true );
		AddItem( purchaseResultData.iapID, purchaseResultData.iapData1, purchaseResultData.iapData2 );
	}
	void SEInAppPurchaseResultHandlerInterface.OnPurchaseFailed( PurchaseResultData purchaseResultData ){
	}
	void SEInAppPurchaseResultHandlerInterface.OnApprovedUseSuccess( ApproveUseData approveUseData, bool bApproveAfterPurchase){}
	void SEInAppPurchaseResultHandlerInterface.OnApprovedUseFailed( ApproveUseData approveUseData, bool bApproveAfterPurchase ){}
	void SEInAppPurchaseResultHandlerInterface.OnUsableListSuccess( List<string> listIapID ){}
	void SEInAppPurchaseResultHandlerInterface.OnUsableListFailed() {}
	void SEInAppPurchaseResultHandlerInterface.OnItemStatusSuccess( int usableCount ) { }
	void SEInAppPurchaseResultHandlerInterface.OnItemStatusFailed() { }

	
	/// <summary>
	/// The saved queue is loaded before registering with SEInAppPurchase, so purchase callbacks
	/// append to the restored list instead of being wiped by the Clear in Load; the object then
	/// survives scene changes.
	/// </summary>
	void Awake(){
		shared = this;
		LoadFromLocal();
		SEInAppPurchase.shared.AddHandler( this );
		DontDestroyOnLoad( this.gameObject );
	}
    
	/// <summary>
	/// Picks the data-table folder holding IAP rows for the current market; any other market yields
	/// 0.
	/// </summary>
	public static uint GetFolderID_IAPData(){
		switch( BF2Global.serviceMarket ){
		case enSERVICE_MARKET.OLLEH:		return 60401;
		case enSERVICE_MARKET.GOOGLE:		return 60402;
		case enSERVICE_MARKET.APPSTORE:		return 60403;
		}
		return 0;
	}
	
	public static List<BF2TableElementData> GetListDataTableIAP(){
		List<BF2TableElementData> listTable = new List<BF2TableElementData>();
		BF2TableFolder tableFolder = BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.DATA, GetFolderID_IAPData() );
		// With no folder for this market the caller gets an empty list, and the lookups below then
		// fall through to their "Unknown" or 0 result.
		if( tableFolder == null )
			return listTable;
		
		tableFolder.GetElementsIncludeSubFolder<BF2TableElementData>( listTable );
		return listTable;
	}
	
	public static string ConvertTableIDToIapID( uint tableID ){
		uint groupId = GetFolderID_IAPData() * 10000;
		uint categoryId = tableID / 10000;
		// The row is chosen by the two lowest digits of tableID / 10000, times ten, within this
		// market's group: for tableID 506030020, categoryId is 50603 and the row ID is groupId +
		// 30.
		BF2TableElementData tableData = BF2Table.shared.GetElement_DATA( groupId + ( categoryId % 100 ) * 10 );
		if( tableData == null )
			return "Unknown";
		
		
		// 일종의 암호화
		int numIAPID = (int)( tableID % 10000 / 10 - 1 ) * 2;
		int numPrice = numIAPID + 1;
		if( tableData.datas.Length <= numPrice )
			return "Unknown";
		
		return (tableData.datas[ numPrice ] as TableElementDataSID).sid;
	}
	
	/// <summary>
	/// Reverses ConvertTableIDToIapID by scanning only the odd entries of each IAP row: a match at
	/// ix 3 in a row whose UIID ends in 0030 gives numIAPID 2 and categoryId 3, so 506000000 +
	/// 30000 + 20 = 506030020. Returns 0 when no row matches.
	/// </summary>
	public static uint ConvertIapIDToTableID( string iapID ){
		List<BF2TableElementData> listTable = GetListDataTableIAP();
		foreach( BF2TableElementData table in listTable ){
			for( uint ix = 1; ix < table.datas.Length; ix+=2 ){
				if( (table.datas[ix] as TableElementDataSID ).sid.Equals( iapID ) ){
					uint numIAPID = ix / 2 + 1;
					uint categoryId = table.UIID % 10000 / 10;
					return 506000000 + /*itemID*/categoryId * 10000 + /*section*/numIAPID * 10 ;
				}
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Listeners receive the equip table entry of each redeemed purchase, or null when the store ID
	/// had no equip entry.
	/// </summary>
	public void AddDelegatePurchaseComplete( InAppPurchaseCompleteDelegate dele ){
		delegatePurchaseComplete += dele;
	}
	
	public void RemoveDelegatePurchaseComplete( InAppPurchaseCompleteDelegate dele ){
		delegatePurchaseComplete -= dele;
	}
	
	public string GetPrice( uint tableID ){
		return GetPrice( ConvertTableIDToIapID( tableID ) );
	}
	
	/// <summary>
	/// Returns the localized text stored just before the matching store ID in its row, or "Unknown"
	/// when no row has that ID.
	/// </summary>
	public static string GetPrice( string iapID ){
		List<BF2TableElementData> listTable = GetListDataTableIAP();
		foreach( BF2TableElementData table in listTable ){
			for( uint ix = 1; ix < table.datas.Length; ix+=2 ){
				if( (table.datas[ix] as TableElementDataSID ).sid.Equals( iapID ) ){
					return (table.datas[ix-1] as TableElementDataLocalize).localize.GetString();
				}
			}
		}
		
		return "Unknown";
	}
	
	public int GetCountContain( uint tableID ){
		return GetCountContain( ConvertTableIDToIapID( tableID ) );
	}
	
	/// <summary>
	/// Counts queued, not yet redeemed purchases with this store ID, with each duplicate counted.
	/// </summary>
	public int GetCountContain( string iapID ){
		int count = 0;
		foreach( UserInAppPurchaseItem item in listIAP ){
			if( item.iapID.Equals( iapID ) )
				++count;
		}
		return count;
	}


    // 메인화면으로
	private bool ReLoadMainMenu(){
		// Used as the confirm-button callback after a redeemed purchase while the main menu is
		// active.
		BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.MAIN_TITLE, true );

		return true;
	}

    // 상점으로
	private bool ReOpenMainShopCategoryUI(){
		// Reopens the shop on the bank tab only when both the shop manager and the category UI
		// exist.
		if (null != ShopMainManager.shared && null != MainShopCategoryUI.shared)
        {
			MainShopCategoryUI.shared.OnExit();
			InputControl.shared.TouchProcess(null);
			ShopMainManager.shared.OnMainShopCategory(SHOP_TAB_INDEX.BANK);
		}

		return true;
	}

    
    //충전 금액을 테이블에서 가져오기
    // 주의)현재는 이름이 같은 GCODE 에 대해서만 조회 가능
    public static int GetChargeCoinValueByTableID(uint tableID)
    {
        // The goods row shares the last four digits of tableID, so 506010020 looks up 603020020.
        // The result is the count of the first ITEM_GAIN entry whose first item ID is 1000000, or
        // 0 when the row or entry is missing.
        uint chargeFishCoinTableCode = 603020000 + (tableID % 10000);
        int chargeFishCoinValue = 0;

        BF2TableElementData goods = BF2Table.shared.GetElement_DATA( chargeFishCoinTableCode );
        if (null == goods)
            return 0;

        foreach( TableElementDataBase data in goods.datas )
        {
            if (data.GetDataType() == enTABLE_ELEMENT_DATA_TYPE.ITEM_GAIN)
            {
                TableElementDataItemGain itemgain = data as TableElementDataItemGain;
                if (itemgain.itemID[0] == 1000000)
                {
                    chargeFishCoinValue = itemgain.count[0];
                    break;
                }
            }
        }

        return chargeFishCoinValue;
    }

    
	/// <summary>
	/// Callback for the request sent by TryIAPDataToServer, which always concerns the last list
	/// item, so every branch below works on listIAP[Count - 1]; with an empty list, for example
	/// after a Clear, the result is ignored.
	/// </summary>
	private void BuyGoods_Result(enPACKET_HANDLER_BUY_GOODS_RESULT result, object param1) {

		if (0 == listIAP.Count) {
			return;
		}


        if (enPACKET_HANDLER_BUY_GOODS_RESULT.SUCCESS == result)
        {
            UserInAppPurchaseItem iapItem_validated = listIAP[listIAP.Count - 1];
            BF2TableElementEquip table_wBFIAP = BF2Table.shared.GetElement_EQUIP(ConvertIapIDToTableID(iapItem_validated.iapID));

            if (null != table_wBFIAP)
            {
                // 패킷핸들러에서 간단하게 처리할 수 있지만 그러면
                // 이벤트처리 / 토스트 처리 등 조합형 다이얼로그를 다루기 힘들다. 이쪽에서 처리함.
                uint groupType = table_wBFIAP.UIID % 100000 / 10000;

                if (1 == groupType)
                {
                    int fishCoinValue = GetChargeCoinValueByTableID(table_wBFIAP.UIID);
                    if (0 != fishCoinValue)
                    {
                        // A receiver of two or more characters marks a gift, which gets its own
                        // dialog naming the receiver.
                        if( iapItem_validated.reciver != null && iapItem_validated.reciver.Length >= 2 ){
                            string st = BF2Table.shared.GetElement_STRING(401060310).AppendFormat(0, new object[] { iapItem_validated.reciver, fishCoinValue });
                            GUIGlobalDialog.Create_Confirm(null).Show( 401060310, st );
                        }
                        else{
                            string st = BF2Table.shared.GetElement_STRING(405060080).AppendFormat(0, new object[] { fishCoinValue });
                            GUIGlobalDialog.Create_Confirm(null).Show(405060080, st);
                        }
                    }
				}
                else if (506020010 == table_wBFIAP.UIID) {
					if( iapItem_validated.reciver != null && iapItem_validated.reciver.Length >= 2 ){
						string st = BF2Table.shared.GetElement_STRING(401060360).AppendFormat(0, new object[] { iapItem_validated.reciver });
						GUIGlobalDialog.Create_Confirm(null).Show( 401060360, st );
					}
					else if(null != MainMenuManager.shared) {
						// 메인메뉴에서는 일단 로비로 이동
						GUIGlobalDialog.Create_Confirm(new DelegateMethod_Dialog_Btn(this.ReLoadMainMenu)).Show(405060090);
					}
					else {
						// 상점에서는 상점을 다시 불러오는 형식
						GUIGlobalDialog.Create_Confirm(new DelegateMethod_Dialog_Btn(this.ReOpenMainShopCategoryUI)).Show(405060090);
					}
				}
			}



			// The item is removed, saved and consumed only after the dialogs, and the next queued
			// item is sent last, so the queue drains one purchase per server reply.
			string purchaseIAPID = listIAP[listIAP.Count - 1].iapID;
			listIAP.RemoveAt(listIAP.Count - 1);
			SaveToLocal();

            if (null != delegatePurchaseComplete)
                delegatePurchaseComplete(table_wBFIAP);

			SEInAppPurchase.shared.consumeItem(purchaseIAPID);
			bRequested = TryIAPDataToServer();
		}
        else
        {

            // 결제실패했을 때
            if (result == enPACKET_HANDLER_BUY_GOODS_RESULT.CONNECT_FAIL)
            {
                // On a connection failure the item is not consumed and, outside the Google market,
                // stays in the list for a later send.
                if (listIAP[listIAP.Count - 1].reciver != null && listIAP[listIAP.Count - 1].reciver.Length >= 2)
                {
                    GUIGlobalDialog.Create_Confirm(null).Show(401060380);
                }
                else
                {
                    GUIGlobalDialog.Create_Confirm(null).Show(405060070);
                }

                // 결재 실패가 났지만 이미 앱스토어에서 결재를 진행하였기 때문에, 동일한 정보를 바로 또 보낼 수 는 없다.
                // 따라서, 리스트를 정리한다. 사용자가 다시 따로 접속을 끊으면 그때 리스트가 저장될 것이고, 다시 로그인하면 리스트정보로 보상을 받게 된다.
			    if( BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE )
				    listIAP.Clear();
			
            }
            else
            {
                // Any other rejection drops the item and consumes it in the store, so it is not
                // sent again.
                string purchaseIAPID = listIAP[listIAP.Count - 1].iapID;
                listIAP.RemoveAt(listIAP.Count - 1);
                SaveToLocal();

                GUIGlobalDialog.Create_Confirm(null).Show(401060290);

                SEInAppPurchase.shared.consumeItem(purchaseIAPID);
            }

			// Clearing the flag lets the next AddItem start sending again.
			bRequested = false;
		}
	}

	/// <summary>
	/// The gift receiver is read from the shop UI when the store reports success. It is reset
	/// afterwards unless the fish-coin gift mode is on, so a later plain purchase is not sent as a
	/// gift.
	/// </summary>
	public void AddItem( string iapID, string transactionID, string receiptData ){
		string strSendForm = string.Empty;
		if( null != MainShopCategoryUI.shared )
			strSendForm = MainShopCategoryUI.shared.strGiftReciver;

		if(!BF2Global.shared.isCommercial()) {
			Debug.Log("UserInAppPurchaseInfo.AddItem = " + iapID);
		}
		listIAP.Insert( 0, new UserInAppPurchaseItem( BF2Global.serviceMarket, iapID, transactionID, receiptData, strSendForm ) );
		SaveToLocal();

		if( bRequested == false )
			TryIAPDataToServer();
		
		if( null != MainShopCategoryUI.shared ){
			if( false == MainShopCategoryUI.shared.bGiftFriend_FishCoin )
				MainShopCategoryUI.shared.strGiftReciver = string.Empty;
		}
	}
	
	private bool TryIAPDataToServer()
    {
		// Returns false when nothing is queued, which SyncToServer treats as already synced.
		if( listIAP.Count == 0 )
			return false;
		
		// Find Item Info
		UserInAppPurchaseItem iapItem = listIAP[listIAP.Count-1];
		BF2TableElementEquip table = BF2Table.shared.GetElement_EQUIP( ConvertIapIDToTableID( iapItem.iapID ) );
		// An item whose store ID maps to no equip entry is discarded and the list is saved; the
		// next oldest item is then tried recursively until one is sent or the list is empty.
		if( table == null )
        {
			listIAP.RemoveAt(listIAP.Count - 1);
			SaveToLocal();
			return TryIAPDataToServer();
		}

		bRequested = true;


		uint goodsCode = table.ItemInfo.GoodsCode;

		PacketHandler_BuyGoods.BuyGoods_ForIAP( goodsCode, iapItem.iapData1, iapItem.iapData2, iapItem.reciver, BuyGoods_Result );
		return true;
	}


	public void RemoveItem( string iapData1 ){
		// Iterates a copy so the live list can be changed inside the loop; every item with a
		// matching iapData1 is removed.
		UserInAppPurchaseItem[] src = listIAP.ToArray();
		for(int iix = 0; iix < src.Length; ++iix ){
			if( src[iix].iapData1.Equals(iapData1)){
				listIAP.Remove(src[iix]);
			}
		}

		SaveToLocal();
	}
	
	/// <summary>
	/// Layout: a format version int, the account ID block written by AccountInfo with encryptSeed,
	/// the item count, then each item's Save output.
	/// </summary>
	public bool Save( BinaryWriter binaryWriter ) {

		int saveBigVersion = 0;
		binaryWriter.Write(saveBigVersion);


		AccountInfo.shared.SaveEncryptID_PreventDataVerify( encryptSeed, binaryWriter );

		binaryWriter.Write( listIAP.Count );
		foreach( UserInAppPurchaseItem item in listIAP )
		{
			item.Save(binaryWriter);
		}
		
		return true;
	}
	
	/// <summary>
	/// When AccountInfo rejects the account block, this returns false before the list is cleared,
	/// so the in-memory queue is kept.
	/// </summary>
	public bool Load( SEBinaryReader binaryReader ) {
		
		int bigVersion = binaryReader.ReadInt32();


		if( false == AccountInfo.shared.LoadEncryptID_PreventDataVerify( encryptSeed, binaryReader ) )
			return false;



		listIAP.Clear();
		int listCount = binaryReader.ReadInt32();
		for( int i = 0; i < listCount; ++i ){
			UserInAppPurchaseItem item = new UserInAppPurchaseItem();
			item.Load(binaryReader);
			listIAP.Add( item );
		}
		
		return true;
	}
	
	public void SaveToLocal(){
		// Nothing is written before an account exists or on the Google market, so on Google the
		// queue lives only in memory.
		if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE ) {
			return;		// 계정 생성 전
		}

		// 구글 모바일의 경우 GooglePlay에 이어받기/복구에 대한 솔루션이 제공되기 때문에 구태어 저장하지 않는 게 좋겠음.
		if( BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE )
			return;
		

		if(Cryptography.EncryptAndWrite(new Cryptography.WriteDelegate(Save),
			BF2FilePath.GetUserInAppPurchaseInfoPath( AccountInfo.shared.GetAccountFileID() ))) {
			Debug.Log("UserInAppPurchaseInfo Write Scuccess");
		}
		else {
			Debug.LogError("UserInAppPurchaseInfo Write Failed!");
		}	


	}
	
	/// <summary>
	/// Returns true only when the file exists, decrypts and passes Load; on Google it returns false
	/// without reading.
	/// </summary>
	public bool LoadFromLocal(){
		// 구글 모바일의 경우 GooglePlay에 이어받기/복구에 대한 솔루션이 제공되기 때문에 구태어 저장하지 않는 게 좋겠음.
		if( BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE )
			return false;
		
		
		
		bool isRead = false;
		if( File.Exists( BF2FilePath.GetUserInAppPurchaseInfoPath( AccountInfo.shared.GetAccountFileID() ) ) ) {
			SEBinaryReader binaryReader;
			if(Cryptography.DecryptFile(
				out binaryReader,
				BF2FilePath.GetUserInAppPurchaseInfoPath( AccountInfo.shared.GetAccountFileID() ))) {
				if(Load(binaryReader)){
					Debug.Log("UserInAppPurchaseInfo LoadFromLocal Success");
					isRead = true;
				}
				binaryReader.Close();
			}
			else {
				Debug.LogError("UserInAppPurchaseInfo LoadFromLocal Failed!");
			}
		}else {
			Debug.Log("There is not UserInAppPurchaseInfo");
		}
		return isRead;
	}

	public void SetbPurchaseOccur( bool bPurchaseOccur_ ) {
		bPurchaseOccur = bPurchaseOccur_;

		SaveToLocal();
	}

	public bool GetbPurchaseOccur() {
		return bPurchaseOccur;
	}


	/// <summary>
	/// Clears the singleton and unregisters from SEInAppPurchase if that object still exists.
	/// </summary>
	void OnDestroy()
    {
		shared = null;

        if (null != SEInAppPurchase.shared) {
			SEInAppPurchase.shared.DelHandler( this );
		}
	}
	

	private bool Confirm_DialogApprovedUseFailed(){
		return true;
	}

	private Action<bool> actionResult;

	/// <summary>
	/// With nothing to send, the callback fires at once with true; otherwise it is only stored
	/// here.
	/// </summary>
	public void SyncToServer( Action<bool> actionResult_ ) {

		actionResult = actionResult_;

		if (false == TryIAPDataToServer()) {

			actionResult(true);
		}
	}
	
}
