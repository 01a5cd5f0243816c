/*
 * Holds typed values read from binary table data. Each subclass reads its own fields from an
 * SEBinaryReader in a fixed order and reports its kind through GetDataType, so a caller can read a
 * value through the base type and then tell which subclass it got.
 */
using UnityEngine;
using System;

public class TableElementDataBase
{
	public virtual enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		// MAX marks the base as having no concrete type, and its Load reads nothing from the
		// stream.
		return enTABLE_ELEMENT_DATA_TYPE.MAX;
	}

	public virtual void Load(SEBinaryReader br)
	{
	}
};

public class TableElementDataInt : TableElementDataBase
{
	public int	iValue;

	public override enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		return enTABLE_ELEMENT_DATA_TYPE.INT;
	}

	public override void Load(SEBinaryReader br)
	{
		iValue = br.ReadInt32();
	}
};

public class TableElementDataFloat : TableElementDataBase
{
	public float	fValue;

	public override enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		return enTABLE_ELEMENT_DATA_TYPE.FLOAT;
	}

	public override void Load(SEBinaryReader br)
	{
		fValue = br.ReadSingle();
	}
};

public class TableElementDataRangeInt : TableElementDataBase
{
	public int	iMin;
	public int	iMax;

	public override enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		return enTABLE_ELEMENT_DATA_TYPE.RANGE_INT;
	}

	public override void Load(SEBinaryReader br)
	{
		// The minimum comes before the maximum in the stream, so swapping these reads would swap
		// the bounds.
		iMin = br.ReadInt32();
		iMax = br.ReadInt32();
	}
};

public class TableElementDataRangeFloat : TableElementDataBase
{
	public float	fMin;
	public float	fMax;

	public override enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		return enTABLE_ELEMENT_DATA_TYPE.RANGE_FLOAT;
	}

	public override void Load(SEBinaryReader br)
	{
		// Same order as the integer range: minimum first, then maximum.
		fMin = br.ReadSingle();
		fMax = br.ReadSingle();
	}
};

public class TableElementDataSID : TableElementDataBase
{
	public String	sid;

	public override enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		return enTABLE_ELEMENT_DATA_TYPE.SID;
	}

	public override void Load(SEBinaryReader br)
	{
		sid = br.ReadBinaryString();
	}
};
