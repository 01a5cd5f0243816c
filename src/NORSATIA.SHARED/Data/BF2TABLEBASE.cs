/*
 * Base table element that reads a name and a UIID, with virtual hooks that subclasses override for
 * item info, element type and extra payload. BF2TableResElement adds a resource name and a motion
 * index, read after the base fields.
 */
using UnityEngine;


public class BF2TableElement 
{
	string	strName;
	uint	uiID;

	public		BF2TableElement()
	{
	}

	public virtual void Load(SEBinaryReader br)
	{
		strName = br.ReadBinaryString();
		uiID = br.ReadUInt32();
	}
	
	public string STRNAME{
		get{ return strName; }
		set{ strName = value; }
	}
	
	public uint UIID{
		get{ return uiID; }
		set{ uiID = value; }
	}

	public virtual BF2TableElementItemInfo ItemInfo
	{
		get {	return null;	}
	}
	
	public virtual bool HasItemInfo
	{
		get	{	return false;	}
	}
	
	public enTABLE_EQUIP_KIND GetKind()
	{
		return GetKind(UIID);
	}
	
	/// <summary>
	/// Kind is the ID divided by 1000000 and the equip sub the ID divided by 10000, so 5020001
	/// gives kind 5 and sub 502.
	/// </summary>
	public static enTABLE_EQUIP_KIND GetKind(uint ID)
	{
		return (enTABLE_EQUIP_KIND)(int)(ID / 1000000u);
	}
	
	public enTABLE_EQUIP_SUB GetEquipSub()
	{
		return GetEquipSub(UIID);
	}
	
	public static enTABLE_EQUIP_SUB GetEquipSub(uint ID)
	{
		return (enTABLE_EQUIP_SUB)(int)(ID / 10000u);
	}
	
	public virtual bool IsResType()
	{
		return false;
	}

	public virtual TABLE_ELEMENT_TYPE GetElementType()
	{
		return TABLE_ELEMENT_TYPE.NONE;
	}
};

public class BF2TableResElement : BF2TableElement
{
	/// <summary>
	/// Separate from the base's private strName: GetResName returns this one, and STRNAME returns
	/// the base one.
	/// </summary>
	string	strName;
	byte	motionIndex;

	public		BF2TableResElement()
	{
	}

	public override bool IsResType()
	{
		return true;
	}

	public string GetResName()
	{
		return strName;
	}

	public byte GetMotionIndex()
	{
		return motionIndex;
	}

	public override void Load(SEBinaryReader br)
	{
		base.Load (br);
		strName = br.ReadBinaryString();
		motionIndex = br.ReadByte();
	}
};
