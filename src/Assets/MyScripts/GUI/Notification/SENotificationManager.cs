/*
 * Keeps the device registered with the push server and acts on incoming notification data. Each
 * setter stores a new user key, device token or locale and calls CheckNeedRegister. That starts a
 * request once all three are known and any of them differs from the stored, last-registered set.
 * Only a reply whose result attribute is 0 updates and saves that set, so after a failure the
 * request is tried again on the next setter call. Every fixed step also polls for push
 * notifications.
 */
using UnityEngine;
using System.Collections;

using System;
using System.IO;

/// <summary>
/// Notification manager for Local & Push Notification
/// </summary>
public class SENotificationManager : MonoBehaviour {
	public bool bFishLifeEventOn;
	
	UInt32 new_UserKey;
	string new_DeviceKey = string.Empty;
	int new_LocaleCode;
	
	UInt32 registered_UserKey;
	string registered_DeviceKey = string.Empty;
	int registered_LocaleCode;

	public static SENotificationManager shared = null;

	// PMS (push registration) base URL: a setting, so that runs and tests can point it at a local server
	public static string pmsBaseURL = "http://pms.push-server.example:9092";

	void Awake()
	{
		shared = this;

		// Loading before any setter runs lets CheckNeedRegister skip the request when nothing has
		// changed since the last saved registration.
		LoadFromLocal();
		
		DontDestroyOnLoad(gameObject);
	}

	void LocalNotificationInApp(string msg)
	{
		// Expects exactly three '|'-separated fields with an integer type in the third, for
		// example "a|b|2", and ignores anything else. Outside the aquarium scene the flag becomes
		// true for FISH_LIFE and false for any other type; inside that scene it is left unchanged.
		string[] split = msg.Split('|');

		if( split.Length == 3)
		{
			int type;
			if( Int32.TryParse(split[2], out type))
			{
				enLOCAL_NOTIFICATION_TYPE enType = (enLOCAL_NOTIFICATION_TYPE)type;
				
				if( false == BF2SceneLevel.shared.CurrentScene.Contains(SCENE_LEVEL_NAME.AQUARIUM))
				{
					bFishLifeEventOn = enType == enLOCAL_NOTIFICATION_TYPE.FISH_LIFE;
				}
			}
		}
	}

	public void SetUserKey(UInt32 userKey)
	{
		new_UserKey = userKey;
		CheckNeedRegister();
	}

	void DeviceToken(string deviceToken_)
	{
		new_DeviceKey = deviceToken_;
		CheckNeedRegister();
	}

	public void SetLocaleCode(int localeCode)
	{
		new_LocaleCode = localeCode;
		CheckNeedRegister();
	}

	void CheckNeedRegister()
	{
		// A zero or empty value means not yet known, so registration waits until all three setters
		// have supplied real values.
		if( new_DeviceKey.Length == 0)
			return;
		
		if( new_UserKey == 0)
			return;

		if( new_LocaleCode == 0)
			return;

		if( false == new_DeviceKey.Equals(registered_DeviceKey) ||
		  	false == new_UserKey.Equals(registered_UserKey) ||
			new_LocaleCode != registered_LocaleCode)
		{
			Debug.Log("Try QueryRegisterUser");
			// The coroutine is started by name, so this string must match the method's name.
			StartCoroutine("QueryRegisterUser");
		}
	}

	IEnumerator QueryRegisterUser()
	{
		int apiver = 1;
		string os = "ANDROID";
		string wwwPath = pmsBaseURL + "/registeruser.aspx?"
			+ "apiver=" + apiver
			+ "&os=" + os
			+ "&gc=" + BF2Global.server_gameCode
			+ "&lc=" + new_LocaleCode
			+ "&uk=" + new_UserKey
			+ "&dk=" + new_DeviceKey;
		
		Debug.Log("Try PMS RegisterUser : " + wwwPath);
		
		WWW www = new WWW(wwwPath);
		yield return www;

		bool bSuccess = false;

		if( string.IsNullOrEmpty(www.error) == false)
		{
		} 
		else
		{
			try
			{	
				Mono.Xml.SecurityParser xmlDoc = new Mono.Xml.SecurityParser();
				xmlDoc.LoadXml(www.text);
				
				System.Security.SecurityElement xmlRoot = xmlDoc.ToXml();
				
				if( xmlRoot != null)
				{
					// int.Parse throws when the attribute is missing or not a number, and the
					// catch below then leaves the request reported as failed.
					bool bResult = int.Parse(xmlRoot.Attribute("result")) == 0;

					if( bResult)
					{
						registered_UserKey = new_UserKey;
						registered_DeviceKey = new_DeviceKey;
						registered_LocaleCode = new_LocaleCode;
						SaveToLocal();

						bSuccess = true;
					}
				} 
			}
			catch {}
		}

		if( bSuccess)
			Debug.Log("PMS RegisterUser Success");
		else
			Debug.Log("PMS RegisterUser Failed");
	}

	public bool Save(BinaryWriter binaryWriter)
	{
		// Load reads the same four values in this order, so the two methods must change together.
		// BinaryWriter writes the string with a length prefix.
		int version = 1;
		binaryWriter.Write(version);
		binaryWriter.Write(registered_UserKey);
		binaryWriter.Write(registered_DeviceKey);
		binaryWriter.Write(registered_LocaleCode);

		return true;
	}
	
	public bool Load(SEBinaryReader binaryReader)
	{
		int LoadVersion = binaryReader.ReadInt32();
		registered_UserKey = binaryReader.ReadUInt32();
		registered_DeviceKey = binaryReader.ReadString();
		registered_LocaleCode = binaryReader.ReadInt32();
		
		return true;
	}

	public void SaveToLocal()
	{
		if( Cryptography.EncryptAndWrite(Save, BF2FilePath.GetNotificationRegisterPath()) == true)
			Debug.Log("NotificationRegister Write Scuccess");
		else
			Debug.LogError("NotificationRegister Write Failed!");
	}
	
	public bool LoadFromLocal()
	{
		bool bRet = false;
		
		string filepath = BF2FilePath.GetNotificationRegisterPath();
		
		if(File.Exists(filepath))
		{
			SEBinaryReader binaryReader;
			
			if(Cryptography.DecryptFile(out binaryReader, filepath))
			{
				if( Load(binaryReader) == true)
				{
					Debug.Log("NotificationRegister LoadFromLocal Success");
					bRet = true;
				}
				
				binaryReader.Close();
			}
			else
			{
				Debug.LogError("NotificationRegister LoadFromLocal Failed!");
			}
		}
		else
			Debug.Log("There is not NotificationRegister");

		return bRet;
	}

	void RemoteNotificationInApp(string msg)
	{
	}

	void NotifyPushNotification()
	{
	}

	void FixedUpdate()
	{
		ProcessNotifications();
	}

	public void ProcessNotifications()
	{
		SEPushNotification[] sePush = SENotification.shared.getPushNotification();

		foreach( SEPushNotification seNoti in sePush)
		{
			Debug.Log("Process Notification. Param1 = " + seNoti.param1 + ", Param2 = " + seNoti.param2 + ", Param3 = " + seNoti.param3 + ", Param4 = " + seNoti.param4);

			// A param1 of "1" marks a matching request: param2 must parse as an unsigned matching
			// code, and param3 is passed along unchanged. Example: "1", "12345", "x" requests
			// matching 12345 with "x".
			if( seNoti.param1.Equals("1"))
			{
				UInt32 matchingCode = 0;
				if(UInt32.TryParse(seNoti.param2, out matchingCode))
				{
					MultiplayData.shared.RequestMatching(matchingCode, seNoti.param3);
				}
			}
		}
	}
}
