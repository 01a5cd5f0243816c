/*
 * Holds the player's options: vibration, hand, volumes, language and two-hand play. It exposes
 * them as a shared instance and stores them in an encrypted local file through a versioned binary
 * format. On Awake it reads the device language code, then either loads the saved settings or maps
 * the code to a language. Save and Load must stay in the same field order.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;

public class SettingInfo : MonoBehaviour
{
	public bool		bLoadFromLocal			= false;

	//설정상수
	public bool		bVibration				= true;
	public bool		bRightHand				= true;
		
	public float	fEffectVolume			= 1.0f;
	public float	fBGMVolume				= 1.0f;
		
	public string	languageCode			= "";
	public STRING_LANGUAGE	nLanguage		= STRING_LANGUAGE.ENGLISH;

    public bool     bTwoHandPlay            = true; // Simulation Mode

	[DllImport ("__Internal")]
	private static extern string SEUtil_Currentlanguage();

	//-------------------------------

	public static SettingInfo shared = null;

	void	Awake()
	{
        shared = this;


		// Asks the Android support plugin for the device language. If the plugin is missing,
		// languageCode keeps its empty default, which maps to English below.
		using( AndroidJavaClass supportClass = new AndroidJavaClass("com.elmemex.support.UnitySupportPlugin") )
		{
			if( supportClass == null )
			{
				Debug.Log ("com.elmemex.support.UnitySupportPlugin is null");
			} else {
				// 언어코드 받아오기
				languageCode = supportClass.CallStatic<string>("getCurrentlanguage");
			}
		}

		// Uppercasing lets the Contains checks match any case. For example, "zh_TW" becomes
		// "ZH_TW", which contains ZH and TW and so gives CHINESE_TRADITIONAL.
		languageCode	= languageCode.ToUpper();

        Debug.Log("language code = " + languageCode);

		// The device language is used only when no saved settings file loads. A saved language
		// takes priority.
		if( LoadFromLocal() == false )
		{
			// ko_KR, zh_CN, zh_TW, ja_JP, en_US 
			if( languageCode.Contains("ZH") )
			{
				if (languageCode.Contains("TW") || languageCode.Contains("HANT"))
					nLanguage = STRING_LANGUAGE.CHINESE_TRADITIONAL;
				else
					nLanguage = STRING_LANGUAGE.CHINESE;
			}
			else if( languageCode.Contains("JA") )
				nLanguage = STRING_LANGUAGE.JAPANESE;
			else if( languageCode.Contains("KO") )
				nLanguage = STRING_LANGUAGE.HANGUL;
			else{
				nLanguage = STRING_LANGUAGE.ENGLISH;
			}

            Debug.Log("language set = " + nLanguage);
		}

        // Runs after loading, so any two-hand value read from the file is replaced by true at
        // startup.
        bTwoHandPlay    = true;
	}

	/// <summary>
	/// Format: a version int, then vibration, hand, effect volume, BGM volume, language as an int,
	/// and the two-hand flag. The trailing flag is why the version is 2.
	/// </summary>
	public bool	Save( BinaryWriter binaryWriter )
	{
		int		iVersion	= 2;
	
		binaryWriter.Write( iVersion );

		binaryWriter.Write( bVibration );
		binaryWriter.Write( bRightHand );
		binaryWriter.Write( fEffectVolume );
		binaryWriter.Write( fBGMVolume );
		binaryWriter.Write( (int)nLanguage );

        binaryWriter.Write(bTwoHandPlay);

		return	true;
	}
		
	public bool	Load( SEBinaryReader binaryReader )
	{
		int		iVersion	= binaryReader.ReadInt32();
		bVibration		= binaryReader.ReadBoolean();
		bRightHand		= binaryReader.ReadBoolean();
		fEffectVolume	= binaryReader.ReadSingle();
		fBGMVolume		= binaryReader.ReadSingle();
		nLanguage		= (STRING_LANGUAGE)binaryReader.ReadInt32();

        // Version 1 data has no two-hand flag, so the field keeps its current value.
        if( 2 <= iVersion ) { 
            bTwoHandPlay	= binaryReader.ReadBoolean();
        }

		return	true;
	}

	//---------------------------------------------------

	public void	SaveToLocal()
	{
		// Nothing is written while the account type is NONE.
		if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE )
		{
			return;
		}

		// Save is passed as the callback that writes the file contents.
		if( Cryptography.EncryptAndWrite( Save, BF2FilePath.GetSettingInfoPath() ) )
		{
			Debug.Log("SettingInfo Write Scuccess");
		}
		else
		{
			Debug.LogError("SettingInfo Write Failed!");
		}
	}

	public bool	LoadFromLocal()
	{
		bool	bSuccess	= false;

		if( File.Exists(BF2FilePath.GetSettingInfoPath()) )
		{
			SEBinaryReader	br = null;

			if( Cryptography.DecryptFile( out br, BF2FilePath.GetSettingInfoPath() ) )
			{
				if( Load( br ) ) {					
					Debug.Log("SettingInfo LoadFromLocal Success");

					bSuccess = true;
					bLoadFromLocal = true;
				}

				// The reader is closed only on the decrypt-success path, whether or not Load
				// succeeded.
				br.Close();
			}
			else
			{
				Debug.LogError("SettingInfo LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not SettingInfo");
		}

		return	bSuccess;
	}

	//-------------------------------------------------------------

	void	OnDestroy()
	{
		shared = null;
	}
}
