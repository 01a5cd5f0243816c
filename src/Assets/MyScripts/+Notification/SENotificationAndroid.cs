/*
 * Connects the notification interface to two Android Java plugins. Awake gets each plugin's object
 * from its static "instance" method and keeps both in static fields. Local notification calls go
 * to the first plugin and push notification reads go to the second. The fields are set only in
 * Awake, so every other method needs Awake to have run and both lookups to have succeeded; an
 * exception in either lookup is only logged. Push data comes back as seven parallel string arrays,
 * which getPushNotification joins by index into SEPushNotification objects.
 */
using UnityEngine;
using System;

public class SENotificationAndroid : MonoBehaviour, SENotificationInterface {
	private static AndroidJavaObject plugin;
	private static AndroidJavaObject pluginGCM;
	
	void Awake()
	{
		Debug.Log("SENotificationAndroid Start");
		try
		{
			// Android Plugin for Local Notification
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.elmemex.localnotification.LocalNotificationPlugin")) 
			{
				if ( pluginClass == null) {
					Debug.Log("com.elmemex.localnotification.LocalNotificationPlugin pluginClass is null");
				} else {
					Debug.Log("try get com.elmemex.localnotification.LocalNotificationPlugin");
				}
				
				plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
			}
			
			// Android Plugin for Google Cloud Messaging
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.elmemex.gcm.GCMPlugin")) 
			{
				if ( pluginClass == null) {
					Debug.Log("com.elmemex.gcm.GCMPlugin pluginClass is null");
				} else {
					Debug.Log("try get com.elmemex.gcm.GCMPlugin");
				}
				
				pluginGCM = pluginClass.CallStatic<AndroidJavaObject>("instance");
			}

		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
	
    /** For Android Plugin **/
	/// <summary>
	/// Locals the notification at UTC time.
	/// </summary>
	/// <returns>The notification at UTC time.</returns>
	/// <param name="utcTime">Utc time. Use System.DateTime.UtcNow</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="type">Local Notification Type</param>
	public void LocalNotificationAtUTCTime(DateTime utcTime, string title, string message, enLOCAL_NOTIFICATION_TYPE type)
	{
		// The delay is the time left in milliseconds from now, and a time already past gives a
		// negative value and schedules nothing. Example: a target 90 s ahead gives 90000, which is
		// passed to the plugin widened to long, with the enum passed as its int value.
		int msTimeToNoti = (int)(utcTime - DateTime.UtcNow).TotalMilliseconds;
		
		if( msTimeToNoti < 0)
		{
			Debug.LogError("Time Error = " + msTimeToNoti);
			return;
		}
		
		plugin.Call("LocalNotificationAtUTCTime", (long)msTimeToNoti, title, message, (int)type);
	}
	
    /// <summary>
    /// Removes all notification.
    /// </summary>
	public void RemoveAllNotification()
	{
		plugin.Call("RemoveAllNotification");
	}
	
    /// <summary>
    /// Gets the push notification.
    /// </summary>
    /// <returns>Array of Notification</returns>
	public SEPushNotification[] getPushNotification()
	{
		string[] arrTitle = pluginGCM.CallStatic<string[]>("getNotificationTitle");
		string[] arrContents = pluginGCM.CallStatic<string[]>("getNotificationContents");
		string[] arrIsRunning = pluginGCM.CallStatic<string[]>("getNotificationIsRunning");
		string[] arrParam1 = pluginGCM.CallStatic<string[]>("getNotificationParam1");
		string[] arrParam2 = pluginGCM.CallStatic<string[]>("getNotificationParam2");
		string[] arrParam3 = pluginGCM.CallStatic<string[]>("getNotificationParam3");
		string[] arrParam4 = pluginGCM.CallStatic<string[]>("getNotificationParam4");
		
		// The title array sets the count, and the other six arrays are read at the same index, so
		// position i in every array must describe the same notification.
		if( arrTitle.Length == 0)
			return new SEPushNotification[0];

		// If any other array is shorter than the title array, the indexing throws and the catch
		// below returns an empty array, so every entry from that call is dropped.
		try
		{
			SEPushNotification[] sePush = new SEPushNotification[arrTitle.Length];
			
			for(int i = 0; i < sePush.Length; ++i)
			{
				sePush[i] = new SEPushNotification();
				sePush[i].title = arrTitle[i];
				sePush[i].contents = arrContents[i];
				// bool.TryParse accepts only "True" or "False" in any letter case, so any other
				// text, such as "1" or null, counts as running.
				if( false == bool.TryParse(arrIsRunning[i], out sePush[i].isRunning) )
					sePush[i].isRunning = true;
				sePush[i].param1 = arrParam1[i];
				sePush[i].param2 = arrParam2[i];
				sePush[i].param3 = arrParam3[i];
				sePush[i].param4 = arrParam4[i];
			}
			
			return sePush;
		}
		catch {
			
		}
		
		return new SEPushNotification[0];
	}
}
