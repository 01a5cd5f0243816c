/*
 * Loads the game's data table from the Table/TABLE.HTB resource when the component wakes and
 * serves lookups from static state. Load reads each folder into per-type hashtables keyed by UIID,
 * keeps only the current language's string block, reads the category item lists and then adds
 * derived tournament stage entries. Element loading can call back into AddGoodsInfo, so shared is
 * assigned and dicGoodsInfo is cleared before any folder is read. Typed getters index one type's
 * table directly, while GetElement picks the type from the ID's leading decimal digit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BF2Table : MonoBehaviour {
	
	public static BF2Table shared;
	/// <summary>
	/// A type whose folder is absent from the file keeps a null slot in both arrays.
	/// </summary>
	public static Hashtable[] hashTableElement;		//	TABLE_ELEMENT_TYPE.MAX 만큼 생성한다. //	참조할때 타입의 Index를 넣어준다...
	public static Hashtable[] hashTableFolder;		//	TABLE_ELEMENT_TYPE.MAX 만큼 생성한다. //	참조할때 타입의 Index를 넣어준다...
	
	/// <summary>
	/// All strings of the current language as one character block; for HANGUL it also carries 52
	/// appended private-use characters.
	/// </summary>
	public static string stringChars;

	/// <summary>
	/// The shared ItemInfo that GetItemInfo returns for the coin ID 1000000.
	/// </summary>
	private BF2TableElementItemInfo itemInfo_Coin = new BF2TableElementItemInfo();
	
	public static Dictionary<int, uint[]> dicItemsByCateogry = new Dictionary<int, uint[]>();
	public static Dictionary<uint, List<BF2GoodsInfo>> dicGoodsInfo = new Dictionary<uint, List<BF2GoodsInfo>>();
	
	/// <summary>
	/// An unknown category gives an empty array, not null.
	/// </summary>
	public uint[] GetItemsByCategory(int categoryCode)
	{
		if (!dicItemsByCateogry.ContainsKey(categoryCode))
			return new uint[0];
		
		return dicItemsByCateogry[categoryCode];
	}
	
	public List<BF2TableElement> GetTableItemsByCategory(int categoryCode)
	{
		return GetTableItemsByCategory(categoryCode, false);
	}
	
	/// <summary>
	/// Unlike the array overload, an unknown category returns null here. Elements without ItemInfo
	/// are skipped, and so are event items unless addEvent is true.
	/// </summary>
	public List<BF2TableElement> GetTableItemsByCategory(int categoryCode, bool addEvent)
	{
		if (!dicItemsByCateogry.ContainsKey(categoryCode))
			return null;
		
		List<BF2TableElement> listResult = new List<BF2TableElement>();
		
		BF2TableElement table = null;
		uint uiID = 0;
		for (int i = 0; i < dicItemsByCateogry[categoryCode].Length; i++)
		{
			uiID = dicItemsByCateogry[categoryCode][i];
			
			table = shared.GetElement(uiID);
			
			if (!table.HasItemInfo)
				continue;
			
			if (table.ItemInfo.IsEvent && !addEvent)
				continue;
			
			listResult.Add(table);
		}
		
		return listResult;
	}
	
	void Awake()
	{
		// shared is set before Load because element loading calls BF2Table.shared.AddGoodsInfo.
		shared = this;
		Load();
	}

	/// <summary>
	/// A missing folder ID gives null from the Hashtable indexer.
	/// </summary>
	public BF2TableFolder GetFolder(TABLE_ELEMENT_TYPE FolderType, uint FolderID)
	{
		return ((BF2TableFolder)hashTableFolder[(int)FolderType][FolderID]);
	}
	
	/// <summary>
	/// Strips digits until one remains, so the type is the ID's leading decimal digit: 312345678
	/// gives 3.
	/// </summary>
	TABLE_ELEMENT_TYPE GetFolderType(uint id)
	{
		while(id >= 10)	id /= 10;
		return (TABLE_ELEMENT_TYPE)id;
	}

	public BF2TableElement GetElement(uint uiID)
	{
		TABLE_ELEMENT_TYPE uiElementType = this.GetFolderType(uiID);
		return GetElement((uint)(int)uiElementType, uiID);
	}

	/// <summary>
	/// Returns null for an out-of-range type index or for ID 0; an ID that is not in the table also
	/// yields null.
	/// </summary>
	public BF2TableElement GetElement(uint FolderType, uint uiID)
	{
		if((ulong)FolderType >= (ulong)hashTableElement.Length)
			return null;
		if( uiID == 0 )
			return null;
		BF2TableElement element = (BF2TableElement)hashTableElement[FolderType][uiID];
		
		return element;
		
	}

	/// <summary>
	/// Typed getters go straight to their type's table: an absent ID gives null, and a different
	/// element class stored under that ID makes the cast throw.
	/// </summary>
	public BF2TableElementObjEnv GetElement_ENV(uint uiID)
	{
		BF2TableElementObjEnv element = (BF2TableElementObjEnv)hashTableElement[(int)TABLE_ELEMENT_TYPE.OBJ_ENV][uiID];
		
		return element;
		
	}

	public BF2TableElementFish GetElement_FISH(uint uiID)
	{
		BF2TableElementFish element = (BF2TableElementFish)hashTableElement[(int)TABLE_ELEMENT_TYPE.BF_FISH][uiID];
		
		return element;
		
	}

	public BF2TableElementStage GetElement_STAGE(uint uiID)
	{
		BF2TableElementStage element = (BF2TableElementStage)hashTableElement[(int)TABLE_ELEMENT_TYPE.BF_STAGE][uiID];
		
		return element;
		
	}

	public BF2TableElementString GetElement_STRING(uint uiID)
	{
		BF2TableElementString element = (BF2TableElementString)hashTableElement[(int)TABLE_ELEMENT_TYPE.STRING][uiID];
		
		return element;
		
	}

	public BF2TableElementEquip GetElement_EQUIP(uint uiID)
	{
		BF2TableElementEquip element = (BF2TableElementEquip)hashTableElement[(int)TABLE_ELEMENT_TYPE.EQUIP][uiID];
		
		return element;
		
	}

	public BF2TableElementData GetElement_DATA(uint uiID)
	{
		BF2TableElementData element = (BF2TableElementData)hashTableElement[(int)TABLE_ELEMENT_TYPE.DATA][uiID];
		
		return element;
		
	}
	
	public BF2TableElementAchievement GetElement_ACHIEVEMENT(uint uiID)
	{
		BF2TableElementAchievement element = (BF2TableElementAchievement)hashTableElement[(int)TABLE_ELEMENT_TYPE.ACHIEVEMENT][uiID];
		
		return element;
		
	}
	
	

	public void  Load()
	{
		SEBinaryReader br = SEBinaryReader.GetBinaryReaderFromResources("Table/TABLE.HTB");
		
		// A missing resource leaves all tables as they were.
		if (br == null)
			return;
		
		// Cleared first because achievement elements register goods while their folder loads.
		dicGoodsInfo.Clear();
		
		int iVersion = br.ReadInt32();
		int iTime = br.ReadInt32();
		
		int iStringLanguage = br.ReadInt32();
		// The header is four ints, the last giving how many folder records follow.
		int iFolderCount = br.ReadInt32();
		
		hashTableElement = new Hashtable[(int)TABLE_ELEMENT_TYPE.MAX];
		hashTableFolder = new Hashtable[(int)TABLE_ELEMENT_TYPE.MAX];
		
		for (int i = 0; i < iFolderCount; i++)
		{
			// Each folder record starts with its element type, which picks the element class used
			// to read its entries.
			int iElementType = br.ReadInt32();
			
			hashTableElement[iElementType] = new Hashtable();
			hashTableFolder[iElementType] = new Hashtable();
			
			BF2TableFolder folder = new BF2TableFolder();
			if(iElementType == (int)TABLE_ELEMENT_TYPE.NONE)
				folder.Load<BF2TableElement>(br);
			else
				if(iElementType == (int)TABLE_ELEMENT_TYPE.OBJ_ENV)
					folder.Load<BF2TableElementObjEnv>(br);
				else
					if(iElementType == (int)TABLE_ELEMENT_TYPE.BF_FISH)
						folder.Load<BF2TableElementFish>(br);
					else
						if(iElementType == (int)TABLE_ELEMENT_TYPE.BF_STAGE)
							folder.Load<BF2TableElementStage>(br);
						else
							if(iElementType == (int)TABLE_ELEMENT_TYPE.STRING)
								folder.Load<BF2TableElementString>(br);
							else
								if(iElementType == (int)TABLE_ELEMENT_TYPE.EQUIP)
									folder.Load<BF2TableElementEquip>(br);
								else
									if(iElementType == (int)TABLE_ELEMENT_TYPE.DATA)
										folder.Load<BF2TableElementData>(br);
									else
										if(iElementType == (int)TABLE_ELEMENT_TYPE.ACHIEVEMENT)
											folder.Load<BF2TableElementAchievement>(br);
			
			// AddFolder flattens the folder tree into this type's tables; a repeated UIID or
			// folder identity makes Hashtable.Add throw.
			AddFolder(iElementType, folder);
		}
		
		// One length-prefixed block per language; blocks for other languages are skipped so the
		// reader stays aligned.
		for (int i = 0; i < (int)STRING_LANGUAGE.MAX; i++)
		{
			int iStringLength = br.ReadInt32();
			
			if( i == (int)BF2TableElementString.CurrentLanguage )
			{
				if( BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL )
				{
					char[] chars = br.ReadChars( iStringLength );
					
					// HANGUL gets 52 extra characters after the table text: 0xE001 to 0xE01A, then
					// count jumps from 26 to 32, so the second run is 0xE021 to 0xE03A.
					char[] chars2 = new char[iStringLength + 26 + 26 ];
					chars.CopyTo( chars2, 0 );
					int count = 0;
					for( int n = chars.Length ; n < chars2.Length ; n++ ){
						chars2[n] = (char)( (ushort)0xE001 + (ushort)count );
						count++;
						if( count == 26 ){
							count+=6;
						}
					}		
					stringChars = new String( chars2 );
				}else{
					char[] chars = br.ReadChars( iStringLength );		
					stringChars = new String( chars );
					
				}
			}
			else
			{
				br.SeekChars( iStringLength );
				
			}
		}
		
		// Each category record is a category, a count and that many item IDs; a repeated category
		// makes Add throw.
		dicItemsByCateogry.Clear();
		int itemsBycategoryCount = br.ReadInt32();
		for (int i = 0; i < itemsBycategoryCount; i++)
		{
			int category = br.ReadInt32();
			int count = br.ReadInt32();
			
			dicItemsByCateogry.Add(category, new uint[count]);
			uint[] arrayItems = dicItemsByCateogry[category];
			for (int j = 0; j < count; j++)
			{
				arrayItems[j] = br.ReadUInt32();
			}
		}
		
		
		// Stages under BF_STAGE folder 3 that carry tournament item info get a second element with
		// UIID + 1000 that holds that info; 300012345 adds 300013345.
		List<BF2TableElementStage> listStage = new List<BF2TableElementStage>();
		GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 3).GetElementsIncludeSubFolder<BF2TableElementStage>(listStage);
		foreach (BF2TableElementStage eleStage in listStage)
		{
			if (eleStage.ItemInfo_Tournament != null)
			{
				BF2TableElementStage eleStage_New = new BF2TableElementStage();
				eleStage_New.UIID = eleStage.UIID + 1000;
				eleStage_New.SetItemInfo(eleStage.ItemInfo_Tournament);
				
				hashTableElement[(int)TABLE_ELEMENT_TYPE.BF_STAGE].Add(eleStage_New.UIID, eleStage_New);
			}
		}
	}
	
	/// <summary>
	/// Registers the folder and its direct elements, then recurses into subfolders, so a type's
	/// element table holds every element of the tree.
	/// </summary>
	void AddFolder(int type, BF2TableFolder folder)
	{
		hashTableFolder[type].Add(folder.FolderIdentity, folder);
		
		BF2TableElement[] elements = folder.GetElements();
		if (elements != null)
		{
			foreach (BF2TableElement element in elements)
			{
				hashTableElement[type].Add(element.UIID, element);
			}
		}
		
		BF2TableFolder[] subFolders = folder.GetSubFolders();
		if (subFolders != null)
		{
			foreach (BF2TableFolder subFolder in subFolders)
			{
				AddFolder(type, subFolder);
			}
		}
	}
	
	/// <summary>
	/// Groups entries by goods code, creating the list on first use; repeated entries are kept
	/// separately.
	/// </summary>
	public void AddGoodsInfo(uint goodsCode, uint itemCode, uint count)
	{
		if (!dicGoodsInfo.ContainsKey(goodsCode))
		{
			dicGoodsInfo.Add(goodsCode, new List<BF2GoodsInfo>());
		}
		
		dicGoodsInfo[goodsCode].Add(new BF2GoodsInfo(itemCode, count));
	}
	
	public List<BF2GoodsInfo> GetGoodsInfo(uint goodsCode)
	{
		if (!dicGoodsInfo.ContainsKey(goodsCode))
			return null;
		
		return dicGoodsInfo[goodsCode];
	}

	/// <summary>
	/// The type comes from tableID / 100000000, so 312345678 gives 3. Only OBJ_ENV, EQUIP and
	/// BF_STAGE IDs resolve; other types and missing elements return null.
	/// </summary>
	public BF2TableElementItemInfo GetItemInfo(uint tableID)
	{
		if (tableID == 1000000)	//	Coin
			return this.itemInfo_Coin;
		
		//	Tabel ID => ELEMENT_TYPE + UIID;
		TABLE_ELEMENT_TYPE type = (TABLE_ELEMENT_TYPE)(int)(tableID / 100000000);
		BF2TableElementObjEnv eleEnv = null;
		BF2TableElementEquip eleEquip = null;
		BF2TableElementStage eleStage = null;
		
		switch (type)
		{
		case TABLE_ELEMENT_TYPE.OBJ_ENV:
			eleEnv = GetElement_ENV(tableID);
			if (eleEnv == null)
				return null;
			return eleEnv.ItemInfo;
		case TABLE_ELEMENT_TYPE.EQUIP:
			eleEquip = GetElement_EQUIP(tableID);
			if (eleEquip == null)
				return null;
			return eleEquip.ItemInfo;
		case TABLE_ELEMENT_TYPE.BF_STAGE:
			eleStage = GetElement_STAGE(tableID);
			if (eleStage == null)
				return null;
			return eleStage.ItemInfo;
		default:
			return null;	
		}
	}
}
