/*
 * Keeps the list of notices shown to the player, newest first, and persists it to an encrypted
 * file per account in a version 3 layout. New entries come from server notices via
 * CheckAddNoticeData, which skips sns already present, or from the welcome entry. Adding an entry
 * raises bNoticeNewMessage, SetReadNoticeData lowers it, and the flag is saved with the list. Only
 * MessageTimeCheck and LoadFromLocal write to disk.
 */
using UnityEngine;

using ElmeMex.Game.BigFish2;

using System.IO;
using System.Collections.Generic;


/// <summary>
/// One stored notice. Each loaded field is gated by the file version.
/// </summary>
public class UserNoticeData
{
	public uint contentTitleID;
	public uint contentID;

	public string contentTitle;
	public string content;
	public long dateTimeTick;

	public bool bRead;

	public ulong sn;

	public UserNoticeData() {}
	
	public UserNoticeData( uint contentTitleID_,
						uint contentID_,
						string contentTitle_,
						string content_,
						long dateTimeTick_,
						ulong sn_)
	{
		contentTitleID = contentTitleID_;
		contentID  = contentID_;
		contentTitle = contentTitle_;
		content    = content_;
		dateTimeTick = dateTimeTick_;
		bRead = false;
		sn = sn_;
	}

	public void Save( BinaryWriter writer )
	{
		writer.Write( contentTitleID );
		writer.Write( contentID );
		writer.Write( contentTitle );
		writer.Write( content );
		writer.Write( dateTimeTick );
		writer.Write( bRead );
		writer.Write( sn );
	}

	/// <summary>
	/// Version 0 files lack the two IDs, files before 2 leave bRead false, and files before 3 leave
	/// sn at 0.
	/// </summary>
	public void Load( BinaryReader reader, int version )
	{
		if( version >= 1 )
		{
			contentTitleID = reader.ReadUInt32();
			contentID 		= reader.ReadUInt32();
		}
		contentTitle	= reader.ReadString();
		content			= reader.ReadString();
		dateTimeTick	= reader.ReadInt64();
		if( version >= 2 )
		{
			bRead = reader.ReadBoolean();
		}
		if( version >= 3 )
		{
			sn = reader.ReadUInt64();
		}
	}
}

public class UserNoticeDataInfo : BFPacketHandler 
{
	private List<UserNoticeData> listUserNoticeData = new List<UserNoticeData>();

	/// <summary>
	/// True once any notice has been added and until SetReadNoticeData is called. It is not derived
	/// from the per-notice bRead values.
	/// </summary>
	public bool bNoticeNewMessage;

	/// <summary>
	/// Used for both the ID write and the ID check. Load fails when the check made with it does not
	/// pass.
	/// </summary>
	private int encryptSeed = 20130904;

	public static UserNoticeDataInfo shared = null;

	void Init()
	{
		listUserNoticeData.Clear();
	}

	/// <summary>
	/// Returns the live list, so callers that change it change the stored data.
	/// </summary>
	public List<UserNoticeData> ListUserNoticeData
	{
		get{return listUserNoticeData;}
		set{}
	}
	
	/// <summary>
	/// Init empties the list before LoadFromLocal, because Load appends.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		shared = this;
		Init();
		LoadFromLocal();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}

	public void SetReadNoticeData()
	{
		bNoticeNewMessage = false;
	}

	public bool IsNotOpenNoticeMessage()
	{
		return bNoticeNewMessage;
	}

	public void AddUserNoticeData( UserNoticeData noticeData )
	{
		bNoticeNewMessage = true;
		listUserNoticeData.Insert( 0, noticeData );
	}

	public void AddWelComeBigFish2Message()
	{
		// Uses ulong.MaxValue as its sn, so CheckAddNoticeData only treats it as a duplicate of a
		// server notice with that same sn.
		AddUserNoticeData( new UserNoticeData( 	411020080,
			411020090,
			string.Empty,
			string.Empty,
			System.DateTime.Now.ToBinary(),
			ulong.MaxValue));
	}

	/// <summary>
	/// Removes read notices after 72 hours and unread ones after 168 hours, walking backwards so
	/// RemoveAt does not skip entries, then saves. The hour arithmetic matches
	/// UserMessengerCommunity.MessageTimeCheck.
	/// </summary>
	public void MessageTimeCheck()
	{
		for( int i = listUserNoticeData.Count - 1; i >= 0; -- i )
		{
			long nowTick = System.DateTime.Now.ToBinary();
			long differCeTick = nowTick - listUserNoticeData[i].dateTimeTick;
			differCeTick /= 60 * 60 * (long)10000000;
			
			if( listUserNoticeData[i].bRead == true )
			{
				if( differCeTick >= 72 )
				{
					listUserNoticeData.RemoveAt( i );
				}
			}
			else
			{
				if( differCeTick >= 168 )
				{
					listUserNoticeData.RemoveAt( i );
				}
			}
		}
		SaveToLocal();
	}

	// Notice중에 Message 존재 하지 않는것은 Data를 생성 하여 보여준다.
	public void CheckAddNoticeData( Notice notice )
	{
		// Adds nothing and raises no flag when a stored notice already has this sn. Does not save.
		bool bOpenMessage = true;
		foreach( UserNoticeData data in  listUserNoticeData )
		{
			if( data.sn == notice.NoticeSN )
			{
				bOpenMessage = false;
				break;
			}
		}

		if( bOpenMessage == true )
		{
			AddUserNoticeData( new UserNoticeData( 0,
					0,
					notice.Title,// 제목
					notice.Contents, // 내용
					System.DateTime.Now.ToBinary(),
					notice.NoticeSN ));
		}
	}

	/// <summary>
	/// Layout: version 3, modified time, the ID check, the count and records, then the new-message
	/// flag. Load reads them in this order.
	/// </summary>
	public bool Save(BinaryWriter binaryWriter)
	{
		int VERSION = 3;
		binaryWriter.Write(VERSION);
		
		BF2FilePath.SaveModifiedTime(binaryWriter);
		AccountInfo.shared.SaveEncryptID_PreventDataVerify( encryptSeed, binaryWriter );

		binaryWriter.Write( listUserNoticeData.Count );
		for( int i = 0; i < listUserNoticeData.Count; ++i )
		{
			listUserNoticeData[i].Save( binaryWriter );
		}

		binaryWriter.Write( bNoticeNewMessage );
		return true;
	}
	
	/// <summary>
	/// Appends records without clearing the list. Returns false before reading any records when the
	/// time or ID check fails.
	/// </summary>
	public bool Load(SEBinaryReader binaryReader)
	{
		int VERSION = binaryReader.ReadInt32();
		if(BF2FilePath.LoadModifiedTime(binaryReader) == false)
			return false;
		if( ! AccountInfo.shared.LoadEncryptID_PreventDataVerify( encryptSeed, binaryReader ) )
			return false;
		
		int nCount = binaryReader.ReadInt32();
		for( int i = 0; i < nCount; ++i )
		{
			UserNoticeData newData = new UserNoticeData();
			newData.Load( binaryReader, VERSION );
			listUserNoticeData.Add( newData );
		}

		bNoticeNewMessage = binaryReader.ReadBoolean();
		
		return true;
	}
	
	/// <summary>
	/// Skipped entirely while the account type is NONE.
	/// </summary>
	public void SaveToLocal()
	{
		if( AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE )
		{
			return;
		}
		
		if( Cryptography.EncryptAndWrite( Save, BF2FilePath.GetUserNoticeDataInfoPath(AccountInfo.shared.GetAccountFileID() ) ))
		{
			Debug.Log ("UserNoticeDataInfo Write Scuccess");
		}
		else
		{
			Debug.LogError ("UserNoticeDataInfo Write Failed!");
		}
	}
	
	/// <summary>
	/// Returns true only after a successful decrypt and Load. When the file is missing, an empty
	/// one is written and false is returned.
	/// </summary>
	public bool LoadFromLocal()
	{
		bool bResult = false;
		if(File.Exists( BF2FilePath.GetUserNoticeDataInfoPath(AccountInfo.shared.GetAccountFileID()) ))
		{
			SEBinaryReader binaryReader;
			if( Cryptography.DecryptFile( out binaryReader, BF2FilePath.GetUserNoticeDataInfoPath(AccountInfo.shared.GetAccountFileID()) ) )
			{
				if(Load(binaryReader))
				{
					Debug.Log("UserNoticeDataInfo LoadFromLocal Success");
					bResult = true;
				}
				binaryReader.Close();
			}
			else
			{
				Debug.LogError("UserNoticeDataInfo LoadFromLocal Failed!");
			}
		}
		else
		{
			Debug.Log("There is not UserNoticeDataInfo");
			SaveToLocal();
		}
		return bResult;
	}
}
