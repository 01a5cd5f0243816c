/*
 * Keeps a small encrypted Android settings record. Awake sets the static shared instance, reads
 * the record through LoadFromLocal, then stores the current Unity player activity as a Java
 * object. Save writes a version int and then a boolean. Load reads them back in that order and
 * flags whether the stored version is older than s_Version.
 */
using System.IO;

using UnityEngine;

public class BF2AndroidSupport : MonoBehaviour 
{
	public static BF2AndroidSupport shared;

	public AndroidJavaObject androidMainActivity;

	public bool bFirstExecute = true;
	public bool bNewVersion = true;

	static int s_Version = 2;

	void Awake()
	{
		shared = this;
		LoadFromLocal();

		using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			androidMainActivity = jclass.GetStatic<AndroidJavaObject>("currentActivity");

			Debug.Log("androidMainActivity : " + androidMainActivity);
		}
	}

	public bool Save(BinaryWriter binaryWriter)
	{
		binaryWriter.Write(s_Version);

		bool bTemp = false;
		// The flag written is always false, so after any save the next Load sets bFirstExecute to
		// false.
		binaryWriter.Write(bTemp);

		return true;
	}

	public bool Load(SEBinaryReader binaryReader)
	{
		int ver = binaryReader.ReadInt32();
		// For example, a stored 1 against s_Version 2 gives true; if no file exists, both flags
		// keep their default of true.
		bNewVersion = ver < s_Version;

		bFirstExecute = binaryReader.ReadBoolean();

		return true;
	}

	public void SaveToLocal()
	{
		if (Cryptography.EncryptAndWrite(this.Save, BF2FilePath.GetAndroidSupportPath()))
		{
			Debug.Log("AndroidSupport Write Scuccess");
		}
		else
		{
			Debug.LogError("AndroidSupport Write Failed!");
		}
	}

	public bool LoadFromLocal()
	{
		bool bResult = false;
		if (File.Exists(BF2FilePath.GetAndroidSupportPath()))
		{
			SEBinaryReader sRFile;
			if (Cryptography.DecryptFile(out sRFile, BF2FilePath.GetAndroidSupportPath()))
			{
				if (Load(sRFile))
				{
					Debug.Log("AndroidSupport LoadFromLocal Success");
					bResult = true;
				}

				sRFile.Close();
			}
			else
			{
				Debug.LogError("AndroidSupport LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not AndroidSupport");
		}

		return bResult;
	}

	void OnDestroy()
	{
		shared = null;
	}
}
