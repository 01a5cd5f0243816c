/*
 * Routes in-app purchase requests through SEInAppPurchase, a persistent singleton that picks a
 * platform backend implementing SEInAppPurchaseInterface. Results come back as messages to its
 * private On* methods, which let the backend parse the message text and then broadcast the result
 * to every registered handler. Two handler components chain requests: one lists usable item IDs
 * and then queries each item's remaining count, the other requests one approval per remaining use
 * across a list of items. Each chain sends one request at a time, advances when its result
 * arrives, and wraps the run in a push and pop on GUIGlobalWaitingServerResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Ignores purchase, list and status results; only approval results drive its loop.
/// </summary>
public class SEInAppPurchase_CollectApproveUse : MonoBehaviour, SEInAppPurchaseResultHandlerInterface
{
	void SEInAppPurchaseResultHandlerInterface.OnPurchaseSuccess(PurchaseResultData purchaseResultData)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnPurchaseFailed(PurchaseResultData purchaseResultData)
	{
	}

	/// <summary>
	/// Success and failure are handled alike: the result is recorded, one use of the head item is
	/// spent and the next request goes out; only when RequestApproveUse finds nothing left does the
	/// wait pop and the callback fire with every recorded result.
	/// </summary>
	void SEInAppPurchaseResultHandlerInterface.OnApprovedUseSuccess(ApproveUseData approveUseData, bool bApproveAfterPurchase)
	{
		Debug.Log("CollectApproveUse::OnApprovedUseSuccess - " + approveUseData.iapID);
		this.listApproveUseData.Add(approveUseData);
		this.listUsableItem[0].usableCount--;
		if (!this.RequestApproveUse())
		{
			GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.APPROVE_USE);
			if (this.actionResult != null)
			{
				this.actionResult(this.listApproveUseData, bApproveAfterPurchase);
				// Cleared so a later stray result cannot invoke the same callback a second time.
				this.actionResult = null;
			}
		}
	}

	/// <summary>
	/// A failed approval still spends one use, so every result moves the loop forward.
	/// </summary>
	void SEInAppPurchaseResultHandlerInterface.OnApprovedUseFailed(ApproveUseData approveUseData, bool bApproveAfterPurchase)
	{
		Debug.Log("CollectApproveUse::OnApprovedUseFailed - " + approveUseData.iapID);
		this.listApproveUseData.Add(approveUseData);
		this.listUsableItem[0].usableCount--;
		if (!this.RequestApproveUse())
		{
			GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.APPROVE_USE);
			if (this.actionResult != null)
			{
				this.actionResult(this.listApproveUseData, bApproveAfterPurchase);
				this.actionResult = null;
			}
		}
	}

	void SEInAppPurchaseResultHandlerInterface.OnUsableListSuccess(System.Collections.Generic.List<string> listIapID)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnUsableListFailed()
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnItemStatusSuccess(int usableCount)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnItemStatusFailed()
	{
	}

	/// <summary>
	/// Registers with SEInAppPurchase.shared, which must already exist when this component wakes;
	/// DontDestroyOnLoad keeps it across scene loads.
	/// </summary>
	private void Awake()
	{
		SEInAppPurchase_CollectApproveUse.shared = this;
		SEInAppPurchase.shared.AddHandler(this);
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private void OnDestroy()
	{
		SEInAppPurchase_CollectApproveUse.shared = null;
		if (SEInAppPurchase.shared != null)
		{
			SEInAppPurchase.shared.DelHandler(this);
		}
	}

	/// <summary>
	/// Copies the caller's list so removals do not touch it, but the items are shared references,
	/// so their usableCount fields are decremented in place. Example: [(A,2),(B,0),(C,1)] sends
	/// approvals for A, A, C, skipping B, and the callback receives three results. If no item has a
	/// positive count, the callback runs at once with an empty list.
	/// </summary>
	public void DoCollect(System.Collections.Generic.List<InAppPurchase_UsableItem> listUsableItem_, Action<System.Collections.Generic.List<ApproveUseData>, bool> actionResult_, bool bApproveAfterPurchase_)
	{
		this.listUsableItem = new System.Collections.Generic.List<InAppPurchase_UsableItem>();
		this.listUsableItem.AddRange(listUsableItem_);
		this.listApproveUseData = new System.Collections.Generic.List<ApproveUseData>();
		this.bApproveAfterPurchase = bApproveAfterPurchase_;
		this.actionResult = actionResult_;
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enIAP_RESPONSE_ID.APPROVE_USE);
		if (!this.RequestApproveUse())
		{
			GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.APPROVE_USE);
			this.actionResult(this.listApproveUseData, this.bApproveAfterPurchase);
			this.actionResult = null;
		}
	}

	/// <summary>
	/// Drops leading items whose count is used up and requests approval for the first with uses
	/// left, returning false when none remain; recursion depth grows with the number of consecutive
	/// used-up items.
	/// </summary>
	private bool RequestApproveUse()
	{
		if (this.listUsableItem.Count == 0)
		{
			return false;
		}
		if (this.listUsableItem[0].usableCount <= 0)
		{
			this.listUsableItem.RemoveAt(0);
			return this.RequestApproveUse();
		}
		SEInAppPurchase.shared.approveUseItem(this.listUsableItem[0].iapID, this.bApproveAfterPurchase);
		return true;
	}

	public static SEInAppPurchase_CollectApproveUse shared;

	/// <summary>
	/// Passed to each approval request, and echoed to the callback when no approval was needed at
	/// all.
	/// </summary>
	private bool bApproveAfterPurchase;

	private System.Collections.Generic.List<InAppPurchase_UsableItem> listUsableItem = new System.Collections.Generic.List<InAppPurchase_UsableItem>();

	private System.Collections.Generic.List<ApproveUseData> listApproveUseData = new System.Collections.Generic.List<ApproveUseData>();

	private Action<System.Collections.Generic.List<ApproveUseData>, bool> actionResult;
}

/// <summary>
/// An item ID paired with how many uses it has left, as reported by a status query.
/// </summary>
public class InAppPurchase_UsableItem
{
	public InAppPurchase_UsableItem(string iapID_, int usableCount_)
	{
		this.iapID = iapID_;
		this.usableCount = usableCount_;
	}

	public string iapID;

	public int usableCount;
}
/// <summary>
/// Handles only list and status results: first asks for the usable IDs, then queries each ID's
/// status one after another, adding an InAppPurchase_UsableItem per successful query.
/// </summary>
public class SEInAppPurchase_CollectUsableList : MonoBehaviour, SEInAppPurchaseResultHandlerInterface
{
	void SEInAppPurchaseResultHandlerInterface.OnPurchaseSuccess(PurchaseResultData purchaseResultData)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnPurchaseFailed(PurchaseResultData purchaseResultData)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnApprovedUseSuccess(ApproveUseData approveUseData, bool bApproveAfterPurchase)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnApprovedUseFailed(ApproveUseData approveUseData, bool bApproveAfterPurchase)
	{
	}

	void SEInAppPurchaseResultHandlerInterface.OnUsableListSuccess(System.Collections.Generic.List<string> listIapID_)
	{
		// An empty list ends the run at once with no items and a failure count of 0.
		if (listIapID_.Count == 0)
		{
			GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.USABLE_LIST);
			this.actionResult(this.listUsableItem, this.iGetUsableCountFailedCount);
			return;
		}
		Debug.Log("CollectUsableList::OnUsableListSuccess - Count = " + listIapID_.Count);
		foreach (string iapID in listIapID_)
		{
			Debug.Log("Listed - " + iapID);
		}
		// Copied because IDs are removed from this copy as they are queried.
		this.listIapID = new System.Collections.Generic.List<string>();
		this.listIapID.AddRange(listIapID_);
		this.RequestUsableCountInList();
	}

	void SEInAppPurchaseResultHandlerInterface.OnUsableListFailed()
	{
		// A failed list request is reported as exactly one failure, with the item list still empty
		// from DoCollect.
		this.iGetUsableCountFailedCount = 1;
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.USABLE_LIST);
		this.actionResult(this.listUsableItem, this.iGetUsableCountFailedCount);
	}

	void SEInAppPurchaseResultHandlerInterface.OnItemStatusSuccess(int usableCount)
	{
		Debug.Log(string.Concat(new object[]
		{
			"CollectUsableList::OnItemStatusSuccess - ",
			this.listIapID[0],
			" = ",
			usableCount
		}));
		// Status results carry no ID, so the result is matched to the head of listIapID; this
		// holds only while one status query is in flight.
		this.listUsableItem.Add(new InAppPurchase_UsableItem(this.listIapID[0], usableCount));
		this.listIapID.RemoveAt(0);
		if (!this.RequestUsableCountInList())
		{
			GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.USABLE_LIST);
			this.actionResult(this.listUsableItem, this.iGetUsableCountFailedCount);
		}
	}

	void SEInAppPurchaseResultHandlerInterface.OnItemStatusFailed()
	{
		Debug.Log("CollectUsableList::OnItemStatusFailed - " + this.listIapID[0]);
		// The failed ID counts toward the failure total and is dropped, not retried.
		this.iGetUsableCountFailedCount++;
		this.listIapID.RemoveAt(0);
		if (!this.RequestUsableCountInList())
		{
			GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.USABLE_LIST);
			this.actionResult(this.listUsableItem, this.iGetUsableCountFailedCount);
		}
	}

	private void Awake()
	{
		SEInAppPurchase_CollectUsableList.shared = this;
		SEInAppPurchase.shared.AddHandler(this);
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private void OnDestroy()
	{
		SEInAppPurchase_CollectUsableList.shared = null;
		if (SEInAppPurchase.shared != null)
		{
			SEInAppPurchase.shared.DelHandler(this);
		}
	}

	/// <summary>
	/// Resets state for a new run; the callback gets the collected items and the number of failed
	/// queries, so three IDs with one failed query give two items and 1.
	/// </summary>
	public void DoCollect(Action<System.Collections.Generic.List<InAppPurchase_UsableItem>, int> actionResult_)
	{
		this.actionResult = actionResult_;
		this.iGetUsableCountFailedCount = 0;
		this.listUsableItem = new System.Collections.Generic.List<InAppPurchase_UsableItem>();
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enIAP_RESPONSE_ID.USABLE_LIST);
		SEInAppPurchase.shared.getUsableList();
	}

	/// <summary>
	/// Queries the head ID, or returns false when no IDs remain.
	/// </summary>
	private bool RequestUsableCountInList()
	{
		if (this.listIapID.Count == 0)
		{
			return false;
		}
		SEInAppPurchase.shared.getItemStatus(this.listIapID[0]);
		return true;
	}

	public static SEInAppPurchase_CollectUsableList shared;

	private Action<System.Collections.Generic.List<InAppPurchase_UsableItem>, int> actionResult;

	/// <summary>
	/// Filled in query order and handed to the callback as is.
	/// </summary>
	private System.Collections.Generic.List<InAppPurchase_UsableItem> listUsableItem;

	private int iGetUsableCountFailedCount;

	private System.Collections.Generic.List<string> listIapID = new System.Collections.Generic.List<string>();
}

/// <summary>
/// Persistent singleton reached through shared. Its private On* methods are message receivers found
/// by name through SendMessage, as SEInAppPurchaseEditor calls them, so renaming them breaks
/// delivery.
/// </summary>
public class SEInAppPurchase : MonoBehaviour
{
	public void AddHandler(SEInAppPurchaseResultHandlerInterface handler)
	{
		this.listHandler.Add(handler);
	}

	public void DelHandler(SEInAppPurchaseResultHandlerInterface handler)
	{
		this.listHandler.Remove(handler);
	}

	/// <summary>
	/// The editor check comes first, so inside the editor the market setting is ignored and the
	/// simulated backend is used.
	/// </summary>
	private void Awake()
	{
		SEInAppPurchase.shared = this;
		if (Application.isEditor)
		{
			this.inAppPurchase = new SEInAppPurchaseEditor();
		}
		else if (BF2Global.serviceMarket == enSERVICE_MARKET.OLLEH)
		{
			this.inAppPurchase = new SEInAppPurchaseOlleh();
		}
		else if (BF2Global.serviceMarket == enSERVICE_MARKET.GOOGLE)
		{
			this.inAppPurchase = new SEInAppPurchaseGoogle();
		}
		else if (BF2Global.serviceMarket == enSERVICE_MARKET.APPSTORE)
		{
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	/// <summary>
	/// Only purchases push their wait here, and OnPurchaseSuccess or OnPurchaseFailed pops it;
	/// approval and list waits are pushed by the collecting handlers.
	/// </summary>
	public bool purchaseItem(string iapID)
	{
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enIAP_RESPONSE_ID.PURCHASE);
		this.inAppPurchase.purchaseItem(iapID);
		return true;
	}

	/// <summary>
	/// Only one flag is kept, so whatever the latest call stored is what the next approval result
	/// carries to handlers.
	/// </summary>
	public bool approveUseItem(string iapID, bool bApproveAfterPurchase_)
	{
		this.inAppPurchase.approveUseItem(iapID);
		this.bApproveAfterPurchase = bApproveAfterPurchase_;
		return true;
	}

	public bool getItemStatus(string iapID)
	{
		this.inAppPurchase.getItemStatus(iapID);
		return true;
	}

	public bool getUsableList()
	{
		this.inAppPurchase.getUsableList();
		return true;
	}

	private void OnPurchaseSuccess(string msg)
	{
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.PURCHASE);
		PurchaseResultData purchaseResultData = this.inAppPurchase.OnPurchaseSuccess(msg);
		// Handlers must not call AddHandler or DelHandler from inside these callbacks, because
		// changing a List during foreach throws InvalidOperationException.
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnPurchaseSuccess(purchaseResultData);
		}
	}

	private void OnPurchaseFailed(string msg)
	{
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.PURCHASE);
		PurchaseResultData purchaseResultData = this.inAppPurchase.OnPurchaseFailed(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnPurchaseFailed(purchaseResultData);
		}
	}

	private void OnApprovedUseSuccess(string msg)
	{
		ApproveUseData approveUseData = this.inAppPurchase.OnApprovedUseSuccess(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnApprovedUseSuccess(approveUseData, this.bApproveAfterPurchase);
		}
	}

	private void OnApprovedUseFailed(string msg)
	{
		ApproveUseData approveUseData = this.inAppPurchase.OnApprovedUseFailed(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnApprovedUseFailed(approveUseData, this.bApproveAfterPurchase);
		}
	}

	private void OnUsableListSuccess(string msg)
	{
		// The last usable list is kept in listUsableIapID as well as broadcast.
		this.listUsableIapID = this.inAppPurchase.OnUsableListSuccess(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnUsableListSuccess(this.listUsableIapID);
		}
	}

	private void OnUsableListFailed(string msg)
	{
		this.inAppPurchase.OnUsableListFailed(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnUsableListFailed();
		}
	}

	private void OnItemStatusSuccess(string msg)
	{
		int usableCount = this.inAppPurchase.OnItemStatusSuccess(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnItemStatusSuccess(usableCount);
		}
	}

	private void OnItemStatusFailed(string msg)
	{
		this.inAppPurchase.OnItemStatusFailed(msg);
		foreach (SEInAppPurchaseResultHandlerInterface handler in this.listHandler)
		{
			handler.OnItemStatusFailed();
		}
	}

	/// <summary>
	/// Unlike the other requests, the backend's return value is passed through; consume results go
	/// only to the backend and are never broadcast.
	/// </summary>
	public bool consumeItem(string iapID)
	{
		return this.inAppPurchase.consumeItem(iapID);
	}

	private void OnConsumeSuccess(string msg)
	{
		this.inAppPurchase.OnConsumeSuccess(msg);
	}

	private void OnConsumeFailed(string msg)
	{
		Debug.Log("OnConsumeFailed - " + msg);
		this.inAppPurchase.OnConsumeFailed(msg);
	}

	private void OnDestroy()
	{
		SEInAppPurchase.shared = null;
	}

	public static SEInAppPurchase shared;

	private SEInAppPurchaseInterface inAppPurchase;

	private bool bApproveAfterPurchase;

	/// <summary>
	/// Every handler receives every kind of result and ignores the kinds it does not use.
	/// </summary>
	private System.Collections.Generic.List<SEInAppPurchaseResultHandlerInterface> listHandler = new System.Collections.Generic.List<SEInAppPurchaseResultHandlerInterface>();

	private System.Collections.Generic.List<string> listUsableIapID = new System.Collections.Generic.List<string>();
}

/// <summary>
/// Purchases go to native code linked into the app through __Internal; the other requests return
/// true without sending anything.
/// </summary>
public class SEInAppPurchaseAppStore : SEInAppPurchaseInterface
{
	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void TryPurchase(string productID);

	[System.Runtime.InteropServices.DllImport("__Internal")]
	public static extern void RegisterPaymentObserver();

	public bool purchaseItem(string iapID)
	{
		TryPurchase(iapID);
		return true;
	}

	public bool approveUseItem(string iapID)
	{
		return true;
	}

	public bool getUsableList()
	{
		return true;
	}

	public bool getItemStatus(string iapID)
	{
		return true;
	}

	/// <summary>
	/// Expects msg as "data|id": "x|y" gives iapData1 "x" and iapID "y"; a message without '|'
	/// throws IndexOutOfRangeException.
	/// </summary>
	public PurchaseResultData OnPurchaseSuccess(string msg)
	{
		Debug.Log("OnPurchaseSuccess - " + msg);
		string[] parts = msg.Split(new char[]{'|'});
		return new PurchaseResultData
		{
			result = enINAPP_PURCHASE_RESULT.SUCCESS,
			iapData1 = parts[0],
			iapID = parts[1]
		};
	}

	public PurchaseResultData OnPurchaseFailed(string msg)
	{
		Debug.Log("OnPurchaseFailed - " + msg);
		return new PurchaseResultData
		{
			result = enINAPP_PURCHASE_RESULT.UNKNOWN
		};
	}

	public ApproveUseData OnApprovedUseSuccess(string msg)
	{
		Debug.Log("OnApprovedUseSuccess - " + msg);
		return new ApproveUseData();
	}

	public ApproveUseData OnApprovedUseFailed(string msg)
	{
		Debug.Log("OnApprovedUseFailed - " + msg);
		return new ApproveUseData
		{
			result = enINAPP_APPROVE_USE_RESULT.UNKNOWN
		};
	}

	public System.Collections.Generic.List<string> OnUsableListSuccess(string msg)
	{
		Debug.Log("OnUsableListSuccess - " + msg);
		return null;
	}

	public void OnUsableListFailed(string msg)
	{
		Debug.Log("OnUsableListFailed - " + msg);
	}

	public int OnItemStatusSuccess(string msg)
	{
		Debug.Log("OnItemStatusSuccess - " + msg);
		return 0;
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

/// <summary>
/// Simulates a store inside the editor: each request immediately sends the matching success message
/// to SEInAppPurchase, and the parse methods build results from callIapID.
/// </summary>
public class SEInAppPurchaseEditor : SEInAppPurchaseInterface
{
	public bool purchaseItem(string iapID)
	{
		// callIapID must be set before SendMessage, which runs the receiver synchronously and
		// reads it back in OnPurchaseSuccess.
		this.callIapID = iapID;
		SEInAppPurchase.shared.SendMessage("OnPurchaseSuccess", "Editor");
		return true;
	}

	public bool approveUseItem(string iapID)
	{
		this.callIapID = iapID;
		SEInAppPurchase.shared.SendMessage("OnApprovedUseSuccess", "Editor");
		return true;
	}
	
	public bool getUsableList()
	{
		SEInAppPurchase.shared.SendMessage("OnUsableListSuccess", "Editor");
		return true;
	}
	
	public bool getItemStatus(string iapID)
	{
		this.callIapID = iapID;
		SEInAppPurchase.shared.SendMessage("OnItemStatusSuccess", "Editor");
		return true;
	}


	public PurchaseResultData OnPurchaseSuccess(string msg)
	{
		Debug.Log("OnPurchaseSuccess - " + msg);
		return new PurchaseResultData
		{
			result = enINAPP_PURCHASE_RESULT.SUCCESS,
			iapData1 = string.Empty,
			iapID = this.callIapID
		};
	}

	public PurchaseResultData OnPurchaseFailed(string msg)
	{
		Debug.Log("OnPurchaseFailed - " + msg);
		return new PurchaseResultData
		{
			result = enINAPP_PURCHASE_RESULT.UNKNOWN
		};
	}

	public ApproveUseData OnApprovedUseSuccess(string msg)
	{
		Debug.Log("OnApprovedUseSuccess - " + msg);
		return new ApproveUseData
		{
			result = enINAPP_APPROVE_USE_RESULT.SUCCESS,
			iapData1 = string.Empty,
			iapID = this.callIapID
		};
	}

	public ApproveUseData OnApprovedUseFailed(string msg)
	{
		Debug.Log("OnApprovedUseFailed - " + msg);
		return new ApproveUseData
		{
			result = enINAPP_APPROVE_USE_RESULT.UNKNOWN
		};
	}

	/// <summary>
	/// The simulated list is always empty, so an editor run of SEInAppPurchase_CollectUsableList
	/// ends without any status query.
	/// </summary>
	public System.Collections.Generic.List<string> OnUsableListSuccess(string msg)
	{
		Debug.Log("OnUsableListSuccess - " + msg);
		string[] usableIds = new string[0];
		System.Collections.Generic.List<string> listIapID = new System.Collections.Generic.List<string>();
		if (usableIds.Length > 0)
		{
			listIapID.AddRange(usableIds);
		}
		return listIapID;
	}

	public void OnUsableListFailed(string msg)
	{
		Debug.Log("OnUsableListFailed - " + msg);
	}

	/// <summary>
	/// Every simulated status query reports one remaining use.
	/// </summary>
	public int OnItemStatusSuccess(string msg)
	{
		Debug.Log("OnItemStatusSuccess - " + msg);
		return 1;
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
	
	private string callIapID;
}

/// <summary>
/// Forwards requests to a Java plugin object through AndroidJavaObject; results arrive as messages,
/// and some details are read back from the plugin's static fields.
/// </summary>
public class SEInAppPurchaseGoogle : SEInAppPurchaseInterface
{
	/// <summary>
	/// Keeps the object returned by the plugin class's static instance method for all later calls.
	/// </summary>
	public SEInAppPurchaseGoogle()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.elmemex.googlebilling.GoogleIAPPlugin"))
		{
			if (androidJavaClass == null)
			{
				Debug.Log("com.elmemex.googlebilling.GoogleIAPPlugin is null");
			}
			else
			{
				Debug.Log("try get com.elmemex.googlebilling.GoogleIAPPlugin");
			}
			this.googlePlugin = androidJavaClass.CallStatic<AndroidJavaObject>("instance", new object[0]);
		}
	}

	public bool purchaseItem(string iapID)
	{
		// The plugin's bool return is discarded; the outcome arrives later as a message.
		this.googlePlugin.Call<bool>("TryPurchase", new object[]
		{
			iapID,
			string.Empty
		});
		return true;
	}

	public bool approveUseItem(string iapID)
	{
		this.googlePlugin.Call<bool>("TryApproveUse", new object[]
		{
			iapID
		});
		return true;
	}

	/// <summary>
	/// This push pairs with the pops in OnUsableListSuccess and OnUsableListFailed.
	/// </summary>
	public bool getUsableList()
	{
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enIAP_RESPONSE_ID.USABLE_LIST);
		this.googlePlugin.Call<bool>("TryGetUsableList", new object[0]);
		return true;
	}

	public bool getItemStatus(string iapID)
	{
		this.googlePlugin.Call<bool>("TryGetItemStatus", new object[]
		{
			iapID
		});
		return true;
	}

	public PurchaseResultData OnPurchaseSuccess(string msg)
	{
		Debug.Log("OnPurchaseSuccess - " + msg);
		// Expects "data1|data2|id": "a|b|c" gives iapData1 "a", iapData2 "b" and iapID "c".
		string[] parts = msg.Split(new char[]{'|'});
		return new PurchaseResultData
		{
			result = enINAPP_PURCHASE_RESULT.SUCCESS,
			iapData1 = parts[0],
			iapData2 = parts[1],
			iapID = parts[2]
		};
	}

	public PurchaseResultData OnPurchaseFailed(string msg)
	{
		Debug.Log("OnPurchaseFailed - " + msg);
		return new PurchaseResultData
		{
			result = enINAPP_PURCHASE_RESULT.UNKNOWN
		};
	}

	/// <summary>
	/// The message text is only logged; the transaction and item IDs are read from plugin static
	/// fields holding the last successful approval.
	/// </summary>
	public ApproveUseData OnApprovedUseSuccess(string msg)
	{
		Debug.Log("OnApprovedUseSuccess - " + msg);
		return new ApproveUseData
		{
			result = enINAPP_APPROVE_USE_RESULT.SUCCESS,
			iapData1 = this.googlePlugin.GetStatic<string>("lastSuccess_tr_ID"),
			iapID = this.googlePlugin.GetStatic<string>("lastSuccess_di_ID")
		};
	}

	public ApproveUseData OnApprovedUseFailed(string msg)
	{
		Debug.Log("OnApprovedUseFailed - " + msg);
		return new ApproveUseData
		{
			result = enINAPP_APPROVE_USE_RESULT.UNKNOWN
		};
	}

	public System.Collections.Generic.List<string> OnUsableListSuccess(string msg)
	{
		Debug.Log("OnUsableListSuccess - " + msg);
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.USABLE_LIST);
		System.Collections.Generic.List<string> listIapID = new System.Collections.Generic.List<string>();
		return listIapID;
	}

	public void OnUsableListFailed(string msg)
	{
		Debug.Log("OnUsableListFailed - " + msg);
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.USABLE_LIST);
	}

	public int OnItemStatusSuccess(string msg)
	{
		Debug.Log("OnItemStatusSuccess - " + msg);
		// The remaining count comes from a plugin static field, not from msg.
		return this.googlePlugin.GetStatic<int>("lastSuccess_remain_use_count");
	}

	public void OnItemStatusFailed(string msg)
	{
		Debug.Log("OnItemStatusFailed - " + msg);
	}

	/// <summary>
	/// Only one consume is in flight; while one is pending, further IDs are queued and false is
	/// returned. Example: consuming A, B, C sends A and queues B and C; A's result sends B, and B's
	/// result sends C.
	/// </summary>
	public bool consumeItem(string iapID)
	{
		Debug.Log("ConsumeItem - " + iapID);
		if (this.bRequestedConsume)
		{
			this.listConsume.Add(iapID);
			return false;
		}
		GUIGlobalWaitingServerResponse.Shared().PushResponse(enIAP_RESPONSE_ID.CONSUME);
		this.bRequestedConsume = true;
		return this.googlePlugin.Call<bool>("TryConsume", new object[]
		{
			iapID
		});
	}

	/// <summary>
	/// The flag is cleared first so the queued head is sent instead of re-queued; it is removed
	/// after the call, which leaves the queue unchanged because nothing is queued while the flag is
	/// false.
	/// </summary>
	public void OnConsumeSuccess(string msg)
	{
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.CONSUME);
		this.bRequestedConsume = false;
		if (this.listConsume.Count > 0)
		{
			this.consumeItem(this.listConsume[0]);
			this.listConsume.RemoveAt(0);
		}
		Debug.Log("OnConsumeSuccess - " + msg);
	}

	/// <summary>
	/// A failure advances the queue exactly like a success; the failed ID is not retried.
	/// </summary>
	public void OnConsumeFailed(string msg)
	{
		GUIGlobalWaitingServerResponse.Shared().PopResponse(enIAP_RESPONSE_ID.CONSUME);
		this.bRequestedConsume = false;
		if (this.listConsume.Count > 0)
		{
			this.consumeItem(this.listConsume[0]);
			this.listConsume.RemoveAt(0);
		}
		Debug.Log("OnConsumeFailed - " + msg);
	}

	private AndroidJavaObject googlePlugin;

	/// <summary>
	/// True from sending a consume until its result arrives.
	/// </summary>
	private bool bRequestedConsume;

	/// <summary>
	/// IDs waiting for the current consume, sent first in, first out.
	/// </summary>
	private System.Collections.Generic.List<string> listConsume = new System.Collections.Generic.List<string>();
}


/// <summary>
/// Which iapData fields are filled depends on the backend: SEInAppPurchaseGoogle fills both,
/// SEInAppPurchaseAppStore only iapData1, and the editor sets iapData1 to empty.
/// </summary>
public class PurchaseResultData
{
	public enINAPP_PURCHASE_RESULT result;

	public string iapID;

	public string iapData1;

	public string iapData2;
}

/// <summary>
/// One approval result, passed unchanged to handlers and collected by
/// SEInAppPurchase_CollectApproveUse.
/// </summary>
public class ApproveUseData
{
	public enINAPP_APPROVE_USE_RESULT result;

	public string iapID;

	public string iapData1;

	public string iapData2;
}
