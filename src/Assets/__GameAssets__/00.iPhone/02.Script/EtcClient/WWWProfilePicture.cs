/*
 * Downloads Facebook profile pictures and caches them in the temporary cache folder as "<id>.jpg".
 * A request uses a cached file younger than 14 days unless the friend's update time is later than
 * the file. Otherwise it downloads from graphBaseURL; either way it reports by SendMessage to
 * SEFacebook's GameObject. Reading decodes the cached file and falls back to the default user
 * picture. The static methods create their own host object on first use.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class PrivateRequestUserProfilePictureData
{
	public string	facebookID;
	public DateTime	updatedTime;
}

public class WWWProfilePicture : MonoBehaviour
{
	private static WWWProfilePicture shared;
	private System.Action<string, Texture> actionCompleteResult;

	// Graph API base URL of the profile pictures: a setting, so that runs and tests can point it at a local server
	public static string graphBaseURL = "https://graph.facebook.com";
	
	void Awake()
	{
		shared = this;
		DontDestroyOnLoad(this);	
	}
	
	void OnDestroy()
	{
		shared = null;
	}

	void FixedUpdate()
	{
	}

	public static void RequestUserProfilePicture(string facebookID)
	{
		if(shared == null)
		{
			// 없으면 준비한다.
			GameObject go = new GameObject( "WWWProfilePicture" );
			// AddComponent runs Awake at once, which sets shared before the coroutine below is
			// started on it.
			go.AddComponent<WWWProfilePicture>();
		}
		
		PrivateRequestUserProfilePictureData data = new PrivateRequestUserProfilePictureData();
		data.facebookID = facebookID;
		// Without friend data, updatedTime stays at DateTime's default, which is never later than
		// the file time, so a fresh cache file is used.
		if(FacebookManager.shared.dicFriendData.ContainsKey(facebookID) == true)
		{
			data.updatedTime = FacebookManager.shared.dicFriendData[facebookID].dateUpdatedTime;
		}
		shared.StartCoroutine("PrivateRequestUserProfilePicture", data);
	}

	public static Texture GetUserProfilePicture(string facebookID)
	{
		if(shared == null)
		{
			// 없으면 준비한다.
			GameObject go = new GameObject( "WWWProfilePicture" );
			go.AddComponent<WWWProfilePicture>();
		}
		
		return shared.PrivateGetuserProfilePicture(facebookID);
	}
	
	private Texture PrivateGetuserProfilePicture(string facebookID)
	{
		string cachePath = Application.temporaryCachePath + "/" + facebookID + ".jpg";
		Texture2D texture = null;
		try
		{
			using(FileStream stream = File.Open(cachePath, FileMode.Open))
			{
				using(SEBinaryReader binaryReader = new SEBinaryReader(stream))
				{
					byte[] bytes = new byte[stream.Length];
					binaryReader.Read(bytes, 0, bytes.Length);
					texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
					if(texture.LoadImage(bytes) == true)
					{
						// Decoded images under 50 pixels on either side are dropped in favour of
						// the default picture.
						if(texture.width < 50 || texture.height < 50)
						{
							texture = null;
						}
					}
				}
			}			
		}
		catch
		{
		}
		
		// A missing or unreadable file throws inside the try and is swallowed, leaving texture
		// null and triggering the fallback below.
		Texture result = texture;
		if(result == null)
		{
			SPRITE_DATA.SpriteData sprDat = SprMotManager.GetSprPtr( 0,
                                                      		   SprMotManager.GetSpriteDataIdx(0, BF2FilePath.UI + "DEFAULT_USER_PIC.ISP") ) ;
			result = sprDat.textures[0];
		}
		
		return result;
	}
	
	private IEnumerator PrivateRequestUserProfilePicture(PrivateRequestUserProfilePictureData data)
	{
		string cachePath = Application.temporaryCachePath + "/" + data.facebookID + ".jpg";
		bool bLoadFromLocal = false;
		if(File.Exists(cachePath) == true)
		{
			// 14일 이내에 캐시파일이 있으면 캐시파일 사용.
			if(DateTime.UtcNow.Subtract(File.GetLastWriteTimeUtc(cachePath)).TotalDays < 14)
			{
				// A positive difference means the friend's profile changed after the file was
				// written, so the cache is skipped; a file aged 13 days with an older update time
				// is used.
				bool bUpdatedUserProfile = false;
				if(data.updatedTime.Subtract(File.GetLastWriteTimeUtc(cachePath)).TotalDays > 0)
				{
					bUpdatedUserProfile = true;
				}
				
				if(bUpdatedUserProfile == false)
				{
					bLoadFromLocal = true;
					SEFacebook.shared.gameObject.SendMessage("FacebookProfilePictureLoaded", data.facebookID);
				}
			}
		}
		
		if(bLoadFromLocal == false)
		{
			// WWW로 유저의 프로필 이미지를 구한다.
			string wwwPath = graphBaseURL + "/" + data.facebookID + "/picture";
			// Builds "<base>/<id>/picture" and waits for the download before checking its error
			// text.
			WWW www = new WWW(wwwPath);
			yield return www;
			if(string.IsNullOrEmpty(www.error) == false)
			{
				// 오류난 경우.
				SEFacebook.shared.gameObject.SendMessage("FacebookProfilePictureFailed", data.facebookID);
			}
			else
			{
				// 파일을 로컬에 저장한다. 
	            BinaryWriter fileWriter = new BinaryWriter(File.Create(cachePath));
	            // The cache file is overwritten only after a download succeeds.
	            fileWriter.Write(www.bytes);
	            fileWriter.Close();
				
				// 이미지 로드가 성공한 경우.
				SEFacebook.shared.gameObject.SendMessage("FacebookProfilePictureLoaded", data.facebookID);
			}
		}
	}
}
