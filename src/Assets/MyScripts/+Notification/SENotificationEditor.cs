/*
 * Implements the notification interface for the editor. Scheduling and removal only write to the
 * log. Push notifications come from seven parallel in-memory lists, read together by index, which
 * getPushNotification drains.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SENotificationEditor : MonoBehaviour, SENotificationInterface
{	
	private List<string> listTitle = new List<string>();
	private List<string> listContents = new List<string>();
	private List<string> listIsRunning = new List<string>();
	private List<string> listParam1 = new List<string>();
	private List<string> listParam2 = new List<string>();
	private List<string> listParam3 = new List<string>();
	private List<string> listParam4 = new List<string>();
	
	void Awake()
	{
		Debug.Log("SENotificationEditor Start");
	}

	/** For Editor **/	
	public void LocalNotificationAtUTCTime(DateTime utcTime, string title, string message, enLOCAL_NOTIFICATION_TYPE type)
	{
		int msTimeToNoti = (int)(utcTime - DateTime.UtcNow).TotalMilliseconds;

		if( msTimeToNoti < 0)
		{
			Debug.LogError("Time Error = " + msTimeToNoti);
			return;
		}

		Debug.Log("LocalNotificationAtUTCTime : " + msTimeToNoti + " Message = [" + title + "]" + message + " Type = " + type);
	}
	
	public void RemoveAllNotification()
	{
		Debug.Log("RemoveAllNotification");
	}
	
	public SEPushNotification[] getPushNotification()
	{
		// The lists are copied and then cleared before the loop, so each queued notification is
		// returned at most once, and a second call with nothing queued returns an empty array.
		string[] arrTitle = listTitle.ToArray();
		
		if( arrTitle.Length == 0)
			return new SEPushNotification[0];
		
		string[] arrContents = listContents.ToArray();
		string[] arrIsRunning = listIsRunning.ToArray();
		string[] arrParam1 = listParam1.ToArray();
		string[] arrParam2 = listParam2.ToArray();
		string[] arrParam3 = listParam3.ToArray();
		string[] arrParam4 = listParam4.ToArray();
		
		listTitle.Clear();
		listContents.Clear();
		listIsRunning.Clear();
		listParam1.Clear();
		listParam2.Clear();
		listParam3.Clear();
		listParam4.Clear();
		
		// If a list was shorter than listTitle, the indexing throws. The lists are already cleared
		// at that point, so the catch returns an empty array and those entries are gone.
		try
		{
			SEPushNotification[] sePush = new SEPushNotification[arrTitle.Length];
			
			for(int i = 0; i < sePush.Length; ++i)
			{
				sePush[i] = new SEPushNotification();
				sePush[i].title = arrTitle[i];
				sePush[i].contents = arrContents[i];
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
