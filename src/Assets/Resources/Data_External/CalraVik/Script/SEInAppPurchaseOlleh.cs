/*
 * Wraps an Android Java plugin object behind SEInAppPurchaseInterface for in-app purchases. Most
 * request methods pass a call to the plugin and return at once. Results arrive later through the
 * On... methods. These read the plugin's static fields (last transaction id, item id, usable list,
 * remaining use count) and wrap them in result objects or return them directly. The plugin
 * instance is fetched once in the constructor, and the requests and success callbacks all depend
 * on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SEInAppPurchaseOlleh : SEInAppPurchaseInterface
{
	/// <summary>
	/// Set only by the constructor; each plugin request and success callback dereferences it.
	/// </summary>
	UnityEngine.AndroidJavaObject ollehPlugin= null;
	

	public SEInAppPurchaseOlleh (){
		using(AndroidJavaClass ajc = new AndroidJavaClass("com.elmemex.ollehiap.OllehIAPPlugin")){
			if(ajc == null)
			{
				Debug.Log("com.elmemex.ollehiap.OllehIAPPlugin is null"); 
			}
			else
			{
				Debug.Log("try get com.elmemex.ollehiap.OllehIAPPlugin"); 
			}
			// Gets the plugin singleton through its static instance method. The AndroidJavaClass
			// is disposed at the end of the using block, but this object reference is kept.
			ollehPlugin = ajc.CallStatic<AndroidJavaObject>("instance");  
			
		}
	}
	
	public bool purchaseItem(string iapID)
	{
		
		ollehPlugin.Call<bool>("TryPurchase",iapID); 
		// The plugin's bool result is discarded, so callers always see true. The real outcome
		// comes through OnPurchaseSuccess or OnPurchaseFailed.
		return true;
	}
	
	public bool approveUseItem(string iapID)
	{
		ollehPlugin.Call<bool>("TryApproveUse", iapID);
		return true;
	}
	
	public bool getUsableList()
	{
		ollehPlugin.Call<bool>("TryGetUsableList");
		return true;
	}
	
	public bool getItemStatus(string iapID)
	{
		ollehPlugin.Call<bool>("TryGetItemStatus", iapID);
		return true;
	}
	public PurchaseResultData OnPurchaseSuccess(string msg)
	{
		
		Debug.Log("OnPurchaseSuccess - " + msg);
		 
		PurchaseResultData retData = new PurchaseResultData();
		retData.result = enINAPP_PURCHASE_RESULT.SUCCESS;
	     // Reads the plugin's last successful transaction and item ids as static fields, so the
	     // plugin must have set them before this callback runs.
	     retData.iapData1 = ollehPlugin.GetStatic<string>("lastSuccess_tr_ID");
     	 retData.iapID = ollehPlugin.GetStatic<string>("lastSuccess_di_ID");
		
		return retData;
	}
	
	public PurchaseResultData OnPurchaseFailed(string msg)
	{
		Debug.Log("OnPurchaseFailed - " + msg); 
		PurchaseResultData retData = new PurchaseResultData();
		retData.result = enINAPP_PURCHASE_RESULT.UNKNOWN; 
		return retData;
	}
	
	public ApproveUseData OnApprovedUseSuccess(string msg)
	{
		Debug.Log("OnApprovedUseSuccess - " + msg); 
		ApproveUseData retData = new ApproveUseData();
		retData.result = enINAPP_APPROVE_USE_RESULT.SUCCESS;
		retData.iapData1 = ollehPlugin.GetStatic<string>("lastSuccess_tr_ID");
		retData.iapID = ollehPlugin.GetStatic<string>("lastSuccess_di_ID");
 
		return retData;
	}
	
	public ApproveUseData OnApprovedUseFailed(string msg)
	{
		Debug.Log("OnApprovedUseFailed - " + msg); 
		ApproveUseData retData = new ApproveUseData();
		retData.result = enINAPP_APPROVE_USE_RESULT.UNKNOWN; 
		return retData;
	}
	
	public List<string> OnUsableListSuccess(string msg)
	{
		Debug.Log("OnUsableListSuccess - " + msg); 
		//사용 리스트로 처리
		string[] arrIapID = ollehPlugin.GetStatic<string[]>("usableList");
		List<string> retData = new List<string>(); 
		
		if(arrIapID.Length > 0)
		{
			retData.AddRange(arrIapID); 
		}
		
		return retData;
	}
	
	public void OnUsableListFailed(string msg)
	{
		Debug.Log("OnUsableListFailed - " + msg); 
	}
	
	public int OnItemStatusSuccess(string msg)
	{
		Debug.Log("OnItemStatusSuccess - " + msg); 
		return ollehPlugin.GetStatic<int>("lastSuccess_remain_use_count"); 
	}
	
	public void OnItemStatusFailed(string msg)
	{
		Debug.Log("OnItemStatusFailed - " + msg); 
	}
	
	public bool consumeItem(string iapID)
	{
		Debug.Log("ConsumeItem - " + iapID); 
		return true;
	}
	
	public void OnConsumeSuccess(string msg)
	{
		Debug.Log("OnConsumeSuccess - " + msg);
	}
	
	public void OnConsumeFailed(string msg)
	{
		Debug.Log("OnConsumeFailed - " + msg);
	} 

} 
