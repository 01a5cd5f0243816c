/*
 * Keeps the player's account type, ID and serial number in a singleton component. Awake loads them
 * from an encrypted local file, and SetAccount and SetbValidate write them back through
 * Cryptography.EncryptAndWrite. When the identity changes, SetAccount renames the save files,
 * whose names come from GetAccountFileID. A login password and an encoded ID written into other
 * save streams are derived from the account ID by temporarily reseeding Unity's global Random.
 * Logout signs out of Facebook and the game server, moves the save files off the current ID and
 * resets to a fresh NONE account.
 */
using System.IO;
using UnityEngine;
using CyleDor.Foundation.Network.NWI;
using System.Text;
using System;


public class AccountInfo : MonoBehaviour {

    /// <summary>
    /// Changed only through SetbValidate, which rewrites the account file on every change; Logout
    /// sets it to false.
    /// </summary>
    protected bool bValidate;

	//---------------------------------------------------------
	protected enACCOUNT_TYPE accountType = enACCOUNT_TYPE.NONE;
	protected string strAccountID = string.Empty;
	/// <summary>
	/// Read back only from format version 3 and later; older files leave it at its current value.
	/// </summary>
	protected internal uint  userSN;

	//---------------------------------------------------------
	public enACCOUNT_TYPE	AccountType { get{ return accountType; } }

	//---------------------------------------------------------
	public static AccountInfo shared = null;

	//=========================================================
	void Awake()
	{
		shared = this;

		// With no file or a failed decrypt, the fields keep their defaults: type NONE and an empty
		// ID.
		LoadFromLocal();
	}

	void OnDestroy()
	{
		shared = null;
	}

	//=========================================================
	public bool Save( BinaryWriter binaryWriter )
	{
		// Format version is written first; Load reads the fields in this same order, so a new
		// field must be appended and the version raised.
		int nSaveMode = 3;
		binaryWriter.Write(nSaveMode);
		binaryWriter.Write((int)accountType);
		binaryWriter.Write(strAccountID);
		binaryWriter.Write(userSN);
		return true;
	}

	public bool Load( SEBinaryReader binaryReader )
	{
		Debug.Log( Application.persistentDataPath );
		int nSaveMode = binaryReader.ReadInt32();
		accountType = (enACCOUNT_TYPE)binaryReader.ReadInt32();
		strAccountID = binaryReader.ReadString();
		// Files of version 0 or 1 hold an extra string after the ID, which is read and discarded
		// to keep the stream aligned.
		if( nSaveMode < 2 )
		{
			binaryReader.ReadString();
		}
		if( nSaveMode >= 3 )
		{
			userSN = binaryReader.ReadUInt32();
		}
		return true;
	}

	//=========================================================
	public void SaveToLocal()
	{
		Cryptography.WriteDelegate writeDelegate = new Cryptography.WriteDelegate( Save );
		if( Cryptography.EncryptAndWrite( writeDelegate, BF2FilePath.GetAccountPath() ) )
		{
			Debug.Log( "Account Write Scuccess" );
		}
		else
		{
			Debug.LogError( "Account Write Failed!" );
		}
	}

	public bool LoadFromLocal()
	{
		bool result = false;
		if( File.Exists( BF2FilePath.GetAccountPath() ) == true )
		{
			SEBinaryReader binaryReader;
			if( Cryptography.DecryptFile( out binaryReader, BF2FilePath.GetAccountPath() ) == true )
			{
				if( Load( binaryReader ) )
				{
					Debug.Log( "Account LoadFromLocal Success" );
					result = true;
				}
				// DecryptFile leaves the reader open, so it is closed here whether or not Load
				// succeeded.
				binaryReader.Close();
			}
			else
			{
				Debug.LogError( "Account LoadFromLocal Failed!" );
			}
		}
		else
		{
			Debug.Log( "There is not Account" );
		}
		return result;
	}

	//=========================================================
	public void SetAccount( enACCOUNT_TYPE newAccountType, string newAccountID )
	{
		// guest -> facebook변환시 파일명 변경
		if( ( accountType == enACCOUNT_TYPE.NONE && newAccountType == enACCOUNT_TYPE.GUEST )
			||  (accountType == enACCOUNT_TYPE.NONE && newAccountType == enACCOUNT_TYPE.FACEBOOK )
			||  (accountType == enACCOUNT_TYPE.GUEST && newAccountType == enACCOUNT_TYPE.FACEBOOK) )
		{
			// The old file ID is taken before the fields change so the rename gets both names; for
			// example, NONE_1a2b becomes GUEST_xyz.
			string strPreAccountID = GetAccountFileID();
			
			accountType = newAccountType;
			strAccountID = newAccountID;

			string strNextAccountID = GetAccountFileID();
			BF2FilePath.RenameAllSaveFile( strPreAccountID, strNextAccountID );

		}
		// 페이스북 로그아웃후 다시 로그인시 파일명 변경
		else if( newAccountID.Length > 0 && strAccountID.Length > 0 && strAccountID.Equals(newAccountID) == false )
		{
			// Covers logging in again with a different, non-empty ID, which also moves the
			// existing save files to the new file ID.
			string strPreAccountID = GetAccountFileID();
			
			accountType = newAccountType;
			strAccountID = newAccountID;

			string strNextAccountID = GetAccountFileID();
			BF2FilePath.RenameAllSaveFile( strPreAccountID, strNextAccountID );

		}
		else if( newAccountType == enACCOUNT_TYPE.NONE )
		{
			accountType = newAccountType;
			// The given ID is ignored; the new one is the current UTC tick count in hex, so 255
			// ticks would give ff.
			strAccountID = System.DateTime.UtcNow.Ticks.ToString("x");
		}
		else
		{
			// Same identity, or a switch that no branch above matches, only updates the fields
			// without renaming files.
			accountType = newAccountType;
			strAccountID = newAccountID;
		}
		if( GUIMainMenuUserInfo.shared != null )
		{
			GUIMainMenuUserInfo.shared.UpdateInfo();
        }

		// BFProxyServer.shared is used without a null check, so it must exist before SetAccount
		// runs.
		BFProxyServer.shared.WriteConfigData(null);

		SaveToLocal();
	}

	//=========================================================
	public string GetAccountID()
	{
		return strAccountID;
	}

	public string GetAccountFileID()
	{
		// Combines the enum name with the ID, for example GUEST_abc; this string names the save
		// files passed to RenameAllSaveFile.
		return accountType + "_" + strAccountID;
	}

	public string GetMakingPassword()
	{
		return GetMakingPassword( this.GetAccountID() );
	}

	public static string GetMakingPassword(string accountID )
	{
		StringBuilder sb = new StringBuilder();
	
		// The seed is the sum of character codes, so ab gives 97 + 98 = 195, and reordered
		// characters give the same seed.
		int seed = 0;
		foreach( char key in accountID )
		{
			seed += key;
		}

		// The earlier seed value is stored and put back at the end, around the draws made from the
		// ID-based seed.
		int tempSeed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = seed;

		uint key2 = (uint)UnityEngine.Random.Range( 0, int.MaxValue );
		byte[] mp = new byte[18];
		for( int i=0; i<mp.Length; ++i )
		{
			// Integer Range excludes its upper bound, so each byte is 1..254.
			mp[i] =  (byte)UnityEngine.Random.Range( 1, 255 );;
		}
		
		NMCryptor.EncryptBuffer( mp, key2 );

		UnityEngine.Random.seed = tempSeed;
		// 18 bytes encode to 24 Base64 characters, of which the first 18 are kept.
		return System.Convert.ToBase64String(mp, 0, mp.Length).Substring(0,18);
	}

    public void SetbValidate(bool bValidate_)
    {
        bValidate = bValidate_;

        // 변경할때마다 write
        shared.SaveToLocal();
    }

    public bool GetbValidate()
    {
        return bValidate;

    }
	// use 6.01
	public bool LoadEncryptID_PreventDataVerify(int seed, SEBinaryReader br)
	{
		// Expects the layout written by SaveEncryptID_PreventDataVerify: a length, then one int
		// per character.
		int cipherLength = br.ReadInt32();
		if (cipherLength != GetAccountID().Length)
		{
			// Skips the stored ints so the stream stays positioned at the next field even when the
			// lengths differ.
			br.SeekBytes(0 + sizeof(int) * cipherLength); // 잘못된 데이터 무시.
			return false;
		}

		StringBuilder sb = new StringBuilder();

		foreach (char key in GetAccountID())
		{
			seed += key;
		}

		int tempSeed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = seed;

		foreach (char mp in GetAccountID())
		{
			int tmp = mp;
			// Repeats the save-side draws with the same seed and bounds and subtracts them; this
			// matches only when the stored ID equals the current one.
			char unmp = (char)(br.ReadInt32() - UnityEngine.Random.Range(0, tmp));
			sb.Append(unmp);
		}
		UnityEngine.Random.seed = tempSeed;
		
		return sb.ToString().Equals(GetAccountID());
	}
	// use 6.01
	public void SaveEncryptID_PreventDataVerify( int seed, BinaryWriter bw)
	{
		bw.Write(GetAccountID().Length);

		foreach (char key in GetAccountID())
		{
			seed += key;
		}

		int tempSeed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = seed;

		foreach (char mp in GetAccountID())
		{
			int tmp = mp;
			// For a of 97 the draw is 0..96, so the written int is 97..193.
			tmp += UnityEngine.Random.Range(0, tmp);
			bw.Write(tmp);
		}

		UnityEngine.Random.seed = tempSeed;
	}

    //User.cs
    //client side user Class
    public ElmeMex.Game.BigFish2.User MakeUserForLogin()
    {
        ElmeMex.Game.BigFish2.User User = new ElmeMex.Game.BigFish2.User();

        //유저 로그인 타입
        ElmeMex.Game.BigFish2.USER_TYPE_CODE USER_TYPE;
        switch (this.AccountType)
        {
            case (enACCOUNT_TYPE.GUEST):
                USER_TYPE = ElmeMex.Game.BigFish2.USER_TYPE_CODE.GUEST;
                break;
            
            case (enACCOUNT_TYPE.FACEBOOK):
                USER_TYPE = ElmeMex.Game.BigFish2.USER_TYPE_CODE.FACEBOOK;
                break;

            default:
                // NONE and any other type log in as TEST.
                USER_TYPE = ElmeMex.Game.BigFish2.USER_TYPE_CODE.TEST;
                break;
        }
        User.TypeCode = USER_TYPE;
        User.UserID = this.strAccountID;

        //암호는 ID기반으로 생성된 문자열
        User.Pwd = this.GetMakingPassword( );

        return User;
    }

	public void Logout(bool bNeedReload)
	{
		// Order matters. Sign-outs come first, then the save files are renamed away from the
		// current file ID, which must be read before SetAccount replaces it. SetAccount with NONE
		// then creates a fresh tick-based ID and saves, and SetbValidate saves again.
		if (this.AccountType == enACCOUNT_TYPE.FACEBOOK)
		{
			if (SEFacebook.shared != null)
			{
				SEFacebook.shared.Logout();
			}
		}

		// 게임서버와 연결 종료.
		BFProxyServer.shared.Server.Logout();

		// 저장 화일 명칭 변경
		BF2FilePath.RenameAllSaveFile(GetAccountFileID(), string.Empty);

		// 아이디 삭제.
		SetAccount(enACCOUNT_TYPE.NONE, string.Empty);

        //validate 된 아이디가 지워지므로 bValidate도 false
        SetbValidate(false);


		// 타이틀 화면으로 복귀.
		if (bNeedReload)
		{
			BF2SceneLevel.shared.bUserPlayData = true;
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.MAIN_TITLE, true);
		}

		// These static social flags and the cached friend and ranking data are reset whether or
		// not the title scene reloads.
		UserMessengerCommunity.bGetFriendListSuccessed = false;
		UserMessengerCommunity.bQueryAddFriends = false;
		GUIGlobalLoginCheck.bFacebookValidateDone = false;

        //여기서 삭제.
		UserStageRankingInfo.shared.RemoveAllData();
		FacebookManager.shared.dicFriendData.Clear();
		SEFacebook.bFriendListOn = false;
		StageCustumMainMenuTitle.bFirstEnterMainTitle = true;

		UserAchievement.shared.Logout();
	}




};
