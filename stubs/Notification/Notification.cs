// Stand-in for the device's notification plugins, not the device: the local alarm plugin
// (com.elmemex.localnotification.LocalNotificationPlugin) and the Google Cloud Messaging plugin (com.elmemex.gcm.GCMPlugin)
// that the game's SENotificationAndroid calls through Android's Java bridge, served to the bridge by name
// (Host.JavaClasses) at each start (Game.Start). The local plugin holds the alarms scheduled, as the device's alarm
// list does. The GCM plugin registers the device as the plugin does when it starts: on a later frame it gives the
// device's registration token by UnitySendMessage to the SENotificationManager object ("DeviceToken"); the token is the
// device's own (one per save folder: the app's install). No push message comes (the push list is empty).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace BF2
{
	public static class Notification
	{
		public static LocalNotificationPlugin Local;
		public static GcmPlugin Gcm;

		// Fresh plugins, no alarm set (the host does it at each start, after Host.Reset).
		public static void Serve()
		{
			Host.JavaClasses[LocalNotificationPlugin.ClassName] = Local = new LocalNotificationPlugin();
			Host.JavaClasses[GcmPlugin.ClassName] = Gcm = new GcmPlugin();
		}
	}

	public class LocalNotificationPlugin
	{
		public const string ClassName = "com.elmemex.localnotification.LocalNotificationPlugin";

		public class Alarm
		{
			public DateTime UtcTime;
			public string Title, Message;
			public int Type;
		}

		public readonly List<Alarm> Alarms = new List<Alarm>();

		public AndroidJavaObject instance()
		{
			return new AndroidJavaObject(ClassName);
		}

		public void LocalNotificationAtUTCTime(long msTimeToNoti, string title, string message, int type)
		{
			Alarms.Add(new Alarm { UtcTime = DateTime.UtcNow.AddMilliseconds(msTimeToNoti), Title = title, Message = message, Type = type });
		}

		public void RemoveAllNotification()
		{
			Alarms.Clear();
		}
	}

	public class GcmPlugin
	{
		public const string ClassName = "com.elmemex.gcm.GCMPlugin";
		// The GameObject the token goes to (UnitySendMessage addresses it by name) and the message.
		public const string Receiver = "SENotificationManager";

		// The device's registration token, once the plugin started.
		public string Token;

		public AndroidJavaObject instance()
		{
			if (Token == null)
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Host.PersistentDataPath ?? ""));
				Token = "APA91b" + Convert.ToHexString(hash);
				Host.UnitySendMessage(Receiver, "DeviceToken", Token);
			}
			return new AndroidJavaObject(ClassName);
		}
	}
}
