// Stand-in for the Facebook plugins of the Android player, not Facebook (a sign-in service): the Facebook plugin
// (Java class com.facebook.android.UnityPlugin) and the profile cache plugin
// (com.elmemex.facebookCache.FacebookCachePlugin) that the game's SEFacebookAndroid calls through Android's Java
// bridge, served to the bridge by name (Host.JavaClasses) at each start (Game.Start). The device has one Facebook user (one per save folder: the app's install). A login opens
// a session for that user with a new access token, which the plugin keeps on the device as the SDK does (a file in the
// save folder), so a later start finds it valid; logout ends it. The answers come as the plugin's do: by
// UnitySendMessage to the FacebookManager object, on a later frame: the login, the Graph API's "me" (the user's id),
// the friend list (empty: no friend plays), a posted picture (accepted), the logout.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace BF2
{
	public static class Facebook
	{
		public static FacebookPlugin Plugin;

		// The plugins, with the session the device kept (the host does it at each start, after Host.Reset).
		public static void Serve()
		{
			Host.JavaClasses[FacebookPlugin.ClassName] = Plugin = new FacebookPlugin();
			Host.JavaClasses[FacebookCachePlugin.ClassName] = new FacebookCachePlugin();
		}
	}

	public class FacebookPlugin
	{
		public const string ClassName = "com.facebook.android.UnityPlugin";
		// The GameObject the plugin's answers go to (UnitySendMessage addresses it by name).
		public const string Receiver = "FacebookManager";

		// The device's Facebook user, and the session's access token (null: no session).
		public readonly string UserID;
		public string AccessToken;

		readonly string sessionFile;
		int graphRequests;

		public FacebookPlugin()
		{
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Host.PersistentDataPath ?? ""));
			UserID = "1000" + (BitConverter.ToUInt64(hash, 0) % 100000000000UL).ToString("D11");
			sessionFile = Path.Combine(Host.PersistentDataPath ?? "", "facebook-session");
			AccessToken = File.Exists(sessionFile) ? File.ReadAllText(sessionFile) : null;
		}

		public AndroidJavaObject instance()
		{
			return new AndroidJavaObject(ClassName);
		}

		// The user signs in: a new session.
		public bool Facebook_TryLogin(string[] permissions)
		{
			AccessToken = "EAA" + Guid.NewGuid().ToString("N");
			File.WriteAllText(sessionFile, AccessToken);
			return Answer("facebookLoginSucceeded", "");
		}

		public bool isValidSession()
		{
			return AccessToken != null;
		}

		public string GetAccessToken()
		{
			return AccessToken ?? "";
		}

		// A Graph API request (the game asks "me"): its number, then its fields by that number; with no session, an OAuth
		// error (190).
		public int graphRequest(string graphCommand)
		{
			int n = ++graphRequests;
			if (AccessToken == null)
			{
				Answer("graphReciveError", n + "|190|0|Error validating access token: the session is closed");
				return n;
			}
			Answer("graphReciveStart", n.ToString());
			Answer("graphReciveKey", n + "|id");
			Answer("graphReciveValue", n + "|" + UserID);
			Answer("graphReciveEnd", n.ToString());
			return n;
		}

		public bool publishPicture(string message, byte[] picture)
		{
			return Answer("publishPictureResult", "true");
		}

		public void requestFriendList()
		{
			Answer("RequestFriendListSuccess", "");
		}

		public int getFriendCount()
		{
			return 0;
		}

		public void Logout()
		{
			AccessToken = null;
			File.Delete(sessionFile);
			Answer("facebookDidLogout", "");
		}

		bool Answer(string method, string message)
		{
			Host.UnitySendMessage(Receiver, method, message);
			return true;
		}
	}

	// The profile picture cache plugin: the game only takes its instance (the pictures come through WWWProfilePicture).
	public class FacebookCachePlugin
	{
		public const string ClassName = "com.elmemex.facebookCache.FacebookCachePlugin";

		public AndroidJavaObject instance()
		{
			return new AndroidJavaObject(ClassName);
		}
	}
}
