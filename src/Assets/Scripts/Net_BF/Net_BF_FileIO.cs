/*
 * Builds the local save-file paths and handles a few device-side file tasks. Each per-account path
 * is persistentDataPath, a slash, the account file ID and a short suffix from the fields below;
 * account-independent files use the suffix alone as the file name. RenameAllSaveFile uses these
 * builders to resave the shared user-data objects when a new ID is given and to delete the files
 * under the old ID. The remaining helpers save a texture to the Android photo album, and write and
 * check a UTC timestamp stored inside save files.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
using UnityEngine;

public class BF2FilePath
{
	/// <summary>
	/// Suffixes appended after the account file ID, or used alone, to form save-file names; each
	/// must stay unique, since two equal suffixes would map two kinds of data to one file.
	/// </summary>
	public static string userFishRecordPostfix = "_a";
	public static string userStageInfoPostfix = "_b";
	public static string userProfileInfoPostfix = "_c";
	public static string account = "_d";
	public static string userInventoryInfoPostfix = "_e";
	public static string userAquariumInfoPostfix = "_f";
	public static string settingInfo = "_g";
	public static string androidSupport = "_h";
	public static string userAchievementPostfix = "_i";
	public static string userStagePlayingDataPostfix = "_j";
	public static string userUseCoinDataInfoPostfix = "_k";
	public static string userInAppPurchaseInfoPostfix = "_l";
	public static string userMessengerCommunityPostfix = "_m";
	public static string facebookFriendData = "_o";
	public static string userStageRankingPostfix = "_p";
	public static string userNoticeDataInfoPostfix = "_q";	
	public static string notificationRegisterPath = "_r";
	
	/// <summary>
	/// Folder prefixes under DATA for game resources; unlike the suffixes above, they are not
	/// combined with persistentDataPath here.
	/// </summary>
	public static string CHARACTER	= "DATA/03_CHARACTERS/";
	public static string UI			= "DATA/07_UI/";
	public static string HUD		= "DATA/07_UI/HUD/";
	public static string EFFECT 	= "DATA/08_EFFECT/";
	public static string MINIGAME	= "DATA/06_MINIGAME/";
	public static string BAIT		= "DATA/07_UI/BAIT/";
	public static string BUTTON		= "DATA/07_UI/BUTTON/";
	public static string SOCIAL		= "DATA/07_UI/SOCIAL/";
	public static string FISH		= "DATA/04_FISH/";
	public static string SHOP		= "DATA/10_SHOP/";
	public static string WORLDMAP	= "DATA/01_WORLDMAP/";
	public static string INVENTORY	= "DATA/07_UI/INVENTORY/";
	public static string LOCALMAP	= "DATA/02_LOCALMAP/";
	public static string MULTI		= "DATA/07_UI/MULTIPLAY/";
	public static string AQUARIUM	= "DATA/05_AQUARIUM/";
	public static string MESSENGER	= "DATA/07_UI/MESSENGER/";

	/// <summary>
	/// Keyed by the Facebook ID rather than an account file ID, so friend data for ID 123 lands in
	/// persistentDataPath/123_o.
	/// </summary>
	public static string GetFacebookFriendDataPath(string facebookID)
	{
		return Application.persistentDataPath + "/" + facebookID + BF2FilePath.facebookFriendData;
	}

	public static string GetAccountPath()
	{
		return Application.persistentDataPath + "/" + BF2FilePath.account;
	}
	
	public static string GetSettingInfoPath()
	{
		return Application.persistentDataPath + "/" + BF2FilePath.settingInfo;
	}

	public static string GetAndroidSupportPath()
	{
		return Application.persistentDataPath + "/" + BF2FilePath.androidSupport;
	}

	public static string GetUserInventoryInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userInventoryInfoPostfix;
	}
		
	public static string GetUserProfileInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userProfileInfoPostfix;
	}
	
	public static string GetUserFishRecordPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userFishRecordPostfix;
	}
	
	public static string GetUserStageInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userStageInfoPostfix;
	}

	public static string GetUserAquariumInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userAquariumInfoPostfix;

	}

	public static string GetUserAchievementPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userAchievementPostfix;
	}
	
	public static string GetUserStagePlayingDataPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userStagePlayingDataPostfix;
	}

	public static string GetUserUseCoinDataInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userUseCoinDataInfoPostfix;
	}

	public static string GetUserInAppPurchaseInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userInAppPurchaseInfoPostfix;
	}

	public static string GetUserMessengerCommunityPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userMessengerCommunityPostfix;
	}

	/// <summary>
	/// The stage ID sits between the account ID and the suffix, giving one file per stage: account
	/// abc and stage 12 give persistentDataPath/abc_12_p.
	/// </summary>
	public static string GetUserStageRankingPath(string accountFileID, uint stageID)
	{
		return Application.persistentDataPath + "/" + accountFileID + "_" + stageID + BF2FilePath.userStageRankingPostfix;
	}

	public static string GetUserNoticeDataInfoPath(string accountFileID)
	{
		return Application.persistentDataPath + "/" + accountFileID + BF2FilePath.userNoticeDataInfoPostfix;
	}

	public static string GetNotificationRegisterPath()
	{
		return Application.persistentDataPath + "/" + BF2FilePath.notificationRegisterPath;
	}

	/// <summary>
	/// For each kind of user data, a non-empty toID first makes the shared object save itself, then
	/// the file under fromID is deleted; an empty toID only deletes. Delete failures are caught, so
	/// one missing or locked file does not stop the rest, and only the profile failure is logged. A
	/// null toID throws on the first Length check, before anything is deleted.
	/// </summary>
	public static void RenameAllSaveFile(string fromID, string toID)
	{
		Debug.Log("RenameAllSaveFile() from ID = " + fromID + ", toID = " + toID);

		if (toID.Length > 0)
		{
            UserInventoryInfo.shared.SaveToLocal();
		}

		try
		{
			File.Delete(GetUserInventoryInfoPath(fromID));
		}
		catch
		{
		}
		
		if (toID.Length > 0)
		{
            UserProfileInfo.shared.SaveToLocal();
        }

		try
		{
       		File.Delete(GetUserProfileInfoPath(fromID));
		}
		catch (System.Exception e)
		{
            Debug.Log(GetUserProfileInfoPath(fromID) + ", Delete Error Reason = " + e.ToString());
		}
		
		if (toID.Length > 0)
		{
            UserFishRecord.shared.SaveToLocal();
		}

		try
		{
			File.Delete(GetUserFishRecordPath(fromID));
		}
		catch
		{
		}
		
		if (toID.Length > 0)
		{
            UserStageInfo.shared.SaveToLocal();
		}

		try
		{
			File.Delete(GetUserStageInfoPath(fromID));
		}
		catch
		{
		}

		if (toID.Length > 0)
		{
            UserAquariumInfo.Shared().SaveToLocal();
		}

		try
		{
			File.Delete(GetUserAquariumInfoPath(fromID));
		}
		catch
		{
		}

		if (toID.Length > 0)
		{
            UserAchievement.shared.SaveToLocal();
		}

		try
		{
			File.Delete(GetUserAchievementPath(fromID));
		}
		catch
		{
		}

		if (toID.Length > 0)
		{
            UserStagePlayingData.shared.SaveToLocal();
		}
		
		try
		{
			File.Delete(GetUserStagePlayingDataPath(fromID));
		}
		catch
		{
		}

		if (toID.Length > 0)
		{
            UserUseCoinDataInfo.shared.SaveToLocal();
		}
		
		try
		{
			File.Delete(GetUserUseCoinDataInfoPath(fromID));
		}
		catch
		{
		}

		if (toID.Length > 0)
		{
            UserInAppPurchaseInfo.shared.SaveToLocal();
		}
		
		try
		{
			File.Delete(GetUserInAppPurchaseInfoPath(fromID));
		}
		catch
		{
		}

        if (toID.Length > 0)
        {
            UserMessengerCommunity.shared.SaveToLocal();
        }

        try
        {
            File.Delete(GetUserMessengerCommunityPath(fromID));
        }
        catch
        {
        }

        // Ranking files exist once per stage, so the stage list is read from table folder 3 of
        // BF_STAGE, subfolders included, and one ranking file per stage UIID is deleted; no new
        // ranking files are written here.
        List<BF2TableElementStage> outList = new List<BF2TableElementStage>();
        BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 3u).GetElementsIncludeSubFolder<BF2TableElementStage>(outList);
        foreach (BF2TableElementStage iter in outList)
        {
            try
            {
                File.Delete(GetUserStageRankingPath(fromID, iter.UIID));
            }
            catch
            {
            }
        }

        if (toID.Length > 0)
        {
            UserNoticeDataInfo.shared.SaveToLocal();
        }

        try
        {
            File.Delete(GetUserNoticeDataInfoPath(fromID));
        }
        catch
        {
        }
	}
    
	/// <summary>
	/// The texture is JPEG-encoded at quality 50, and the bytes are passed through JNI to a static
	/// Java instance; the boolean returned by the Java call is discarded.
	/// </summary>
	public static void SaveToPhotoAlbum(string albumName, Texture2D tex)
	{
		using (AndroidJavaClass ajc = new AndroidJavaClass("com.elmemex.album.SavePhotoToAlbum"))
		{
			AndroidJavaObject instance = ajc.CallStatic<AndroidJavaObject>("instance");
        
			JPGEncoder encoder = new JPGEncoder(tex, 50);
			encoder.doEncoding();
        
			instance.Call<bool>("SaveToPhotoAlbum", albumName, encoder.GetBytes());
		}
	}
	
	/// <summary>
	/// __Internal binds to a native symbol linked into the app binary, as used for iOS plugins; the
	/// caller passes a pointer to the JPEG bytes and their length.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void SEUtil_ImageSaveToAlbum(System.IntPtr jpgData, int length);
    
	/// <summary>
	/// Writes the current UTC time as an 8-byte tick count; LoadModifiedTime must read it back from
	/// the same position in the stream.
	/// </summary>
	public static void SaveModifiedTime(System.IO.BinaryWriter bw)
	{	
		bw.Write(System.DateTime.UtcNow.Ticks);
	}

	/// <summary>
	/// Valid when the stored ticks lie within 60 seconds of SEBinaryReader.lastWriteTimeUTC in
	/// either direction: a stamp 30 s before the file's write time passes, and one 90 s off fails
	/// and is logged. The Int64 is consumed whether or not the check passes.
	/// </summary>
	public static bool LoadModifiedTime(SEBinaryReader br)
	{
		float timeDiff = (float)SEBinaryReader.lastWriteTimeUTC.Subtract(new System.DateTime(br.ReadInt64())).TotalSeconds;
		bool isValid = Mathf.Abs(timeDiff) < 60;

		if( !isValid )
		{
			Debug.Log("duplicated");
		}

		return isValid;
	}
}
