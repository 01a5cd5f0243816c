// Stand-in for the app store's billing, not the store: the Google IAP plugin (Java class
// com.elmemex.googlebilling.GoogleIAPPlugin) that SEInAppPurchaseGoogle calls through Android's Java bridge, served to
// the bridge by name (Host.JavaClasses). It answers as the store answers a user who does not pay: a purchase fails,
// nothing is usable, no item has a use left, a use is refused. Only a test's own call (SetPaid) makes the next purchase
// of an id succeed. The answers come as the plugin's do: by UnitySendMessage to the SEInAppPurchase object, on a later
// frame.
using System.Collections.Generic;
using UnityEngine;

namespace BF2
{
	public class Billing
	{
		public const string ClassName = "com.elmemex.googlebilling.GoogleIAPPlugin";
		// The GameObject the plugin's answers go to (the scene's SEInAppPurchase: UnitySendMessage addresses it by name).
		public const string Receiver = "SEInAppPurchase";

		// The plugin's statics the game reads after an answer.
		public string lastSuccess_tr_ID = "", lastSuccess_di_ID = "";
		public int lastSuccess_remain_use_count;

		static Billing current;
		readonly HashSet<string> paid = new HashSet<string>();
		readonly List<string> bought = new List<string>();

		// A fresh store, nothing paid, serves the plugin's class (the host does it at each start, after Host.Reset).
		public static void Serve()
		{
			current = new Billing();
			Host.JavaClasses[ClassName] = current;
		}

		// For a test only: the next purchase of iapID is paid.
		public static void SetPaid(string iapID)
		{
			current.paid.Add(iapID);
		}

		// The plugin's calls (each returns whether the request went out).
		public AndroidJavaObject instance()
		{
			return new AndroidJavaObject(ClassName);
		}

		// Success: "orderId|purchase data|productId" (SEInAppPurchaseGoogle.OnPurchaseSuccess); else the response code.
		public bool TryPurchase(string iapID, string payload)
		{
			if (!paid.Remove(iapID))
			{
				return Answer("OnPurchaseFailed", "1|USER_CANCELED|" + iapID);
			}
			bought.Add(iapID);
			string order = "GPA.0000-" + bought.Count;
			return Answer("OnPurchaseSuccess", order + "|{\"orderId\":\"" + order + "\",\"productId\":\"" + iapID + "\",\"purchaseState\":0}|" + iapID);
		}

		public bool TryConsume(string iapID)
		{
			return Answer(bought.Remove(iapID) ? "OnConsumeSuccess" : "OnConsumeFailed", iapID);
		}

		public bool TryApproveUse(string iapID)
		{
			return Answer("OnApprovedUseFailed", iapID);
		}

		public bool TryGetUsableList()
		{
			return Answer("OnUsableListSuccess", "");
		}

		public bool TryGetItemStatus(string iapID)
		{
			lastSuccess_remain_use_count = 0;
			return Answer("OnItemStatusSuccess", iapID);
		}

		bool Answer(string method, string message)
		{
			Host.UnitySendMessage(Receiver, method, message);
			return true;
		}
	}
}
