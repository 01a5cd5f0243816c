/*
 * Loads game table records from a binary stream and answers rule queries built from those records.
 * Most classes read their fields in Load in a fixed order, which must match the file layout
 * exactly, and several call base.Load before or after their own fields. Item info is optional
 * inside equipment, environment-object and stage records, and while it loads it registers goods
 * links with BF2Table.shared. Fish, stage and object records compute type, folder, grade and
 * unlock rules from the decimal digits of UIID. They also look up constants that other records
 * hold at fixed positions in a data list.
 */
using UnityEngine;
using System;


/// <summary>
/// One localized string entry inside a data list; its payload is exactly what
/// BF2TableElementString.Load reads.
/// </summary>
public class TableElementDataLocalize : TableElementDataBase
{
public	BF2TableElementString	localize = new BF2TableElementString();
	public	TableElementDataLocalize ()
	{
	}

	public	override enTABLE_ELEMENT_DATA_TYPE GetDataType ()
	{
		return enTABLE_ELEMENT_DATA_TYPE.LOCALIZE;
	}

	public	override void Load (SEBinaryReader br)
	{
		localize.Load(br);
	}
}

/// <summary>
/// Data-list entry holding two item/count pairs, a percent and a goods code.
/// </summary>
public 	class	TableElementDataItemGain : TableElementDataBase
{
public	float	fPercent;
	public int goodsCode;
	public	uint[]	itemID = new uint[2];
	public	int[]	count = new int[2];

	public	TableElementDataItemGain()
	{
	}

	public	override enTABLE_ELEMENT_DATA_TYPE GetDataType()
	{
		return enTABLE_ELEMENT_DATA_TYPE.ITEM_GAIN;
	}

	/// <summary>
	/// Reads itemID0, count0, itemID1, count1, the percent, then the goods code. The goods
	/// registration happens during Load, so BF2Table.shared must already exist when this record is
	/// read.
	/// </summary>
	public	override void Load( SEBinaryReader br )
	{
		itemID[0] = br.ReadUInt32();
		count[0] = br.ReadInt32();

		itemID[1] = br.ReadUInt32();
		count[1] = br.ReadInt32();

		fPercent = br.ReadSingle();
		goodsCode = br.ReadInt32();

		// 상점에서 아이템을 구매할 때 랜덤상자로 들어간 아이템포인트를 제공하기 위해서
		// byItemID와 byCount를 링크한다.
		if(count[0] != 0)
			BF2Table.shared.AddGoodsInfo((uint)goodsCode, itemID[0], (uint)count[0]);

		// The second pair is registered under the same goodsCode, so one goods code can link to
		// two items.
		if (count[1] != 0)
			BF2Table.shared.AddGoodsInfo((uint)goodsCode, itemID[1], (uint)count[1]);
	}

	/// <summary>
	/// Comparison delegate for sorting by the first item ID only, in ascending order; the second
	/// pair and the other fields are ignored, so entries with equal first IDs compare as 0.
	/// </summary>
	public	static int SortItemCode( TableElementDataItemGain a, TableElementDataItemGain b )
	{
		if( a.itemID[0] > b.itemID[0] )		return	1;
		else if( a.itemID[0] < b.itemID[0] )	return	-1;
		return	0;
	}

}

/// <summary>
/// A record holding a typed value list: base fields first, then an entry count, then for each entry
/// an int type tag followed by that type's payload.
/// </summary>
public	class	BF2TableElementData : BF2TableElement
{

	/// <summary>
	/// Callers index this array by position and cast each entry (GetfRandom casts datas[0] to
	/// TableElementDataInt), so the order and types in the file are fixed by what those callers
	/// expect.
	/// </summary>
	public TableElementDataBase[] datas;

	public BF2TableElementData()
	{
	}

	public	override TABLE_ELEMENT_TYPE GetElementType ()
	{
		return TABLE_ELEMENT_TYPE.DATA;
	}

	public	override void Load( SEBinaryReader br )
	{
		base.Load(br);

		int count = br.ReadInt32();

		datas = new TableElementDataBase[count];

		for( int i = 0; i < count; i++ )
		{
			// The tag picks which subclass reads the next bytes; a tag outside the seven cases
			// leaves datas[i] null, and the Load call below then throws NullReferenceException.
			enTABLE_ELEMENT_DATA_TYPE type = (enTABLE_ELEMENT_DATA_TYPE)br.ReadInt32();
			switch( type )
			{
			case enTABLE_ELEMENT_DATA_TYPE.INT:
				datas[i] = new TableElementDataInt();
				break;
				
			case enTABLE_ELEMENT_DATA_TYPE.FLOAT:
				datas[i] = new TableElementDataFloat();
				break;

			case enTABLE_ELEMENT_DATA_TYPE.RANGE_INT:
				datas[i] = new TableElementDataRangeInt();
				break;

			case enTABLE_ELEMENT_DATA_TYPE.RANGE_FLOAT:
				datas[i] = new TableElementDataRangeFloat();
				break;

			case enTABLE_ELEMENT_DATA_TYPE.SID:
				datas[i] = new TableElementDataSID();
				break;

			case enTABLE_ELEMENT_DATA_TYPE.LOCALIZE:
				datas[i] = new TableElementDataLocalize();
				break;

			case enTABLE_ELEMENT_DATA_TYPE.ITEM_GAIN:
				datas[i] = new TableElementDataItemGain();
				break;

			}

			// The payload is read right after its tag, so entries are packed as tag, payload, tag,
			// payload.
			datas[i].Load( br );
		}

		br.SeekBinaryString();
	}
}



/// <summary>
/// 장비아이템
/// </summary>
public	class	BF2TableElementEquip : BF2TableResElement
{
	/// <summary>
	/// Optional; null when the record's flag byte was false, which HasItemInfo reports.
	/// </summary>
	private	BF2TableElementItemInfo	itemInfo;

	private	int		iBreakPointCount;		// 손실 허용몇 회
	private	float	fBreakPointRecover;		// 손실 회복포인트

	private	float	fRecoverStamina;		// 물고기 체력회복 증가량 %
	private	float	fReelingTension;		// 물고기 물고기 운반시 텐션량

	private	float	fExpandAcc1Step;		// 적정빠르기 존 넓이 증가 %
	private	float	fExpandAcc2Step;		// 적절빠르기 존 넓이 증가 %

	private	float	fCastingSpeed;			// 캐스팅 조준바 속도 증가 %
	private	float	fCastingRange;			// 캐스팅 조준바 존 넓이 증가 %
	private	float	fHighTensionZone;		// 높은 긴장감 속도 증가 %
	private	float	fControlBad_Tension;	// 악조건시 제어평가에서 긴장감 증가량 감소 %

	private	float	fNibbleTime;			// 입질 시간 증가 %

	private	float	fStaminaReducePeriodTime;// 물고기 스테미나 감소주기 시간 감소 %

	private	float	fReelingSpeed;			// X 릴링 최대속도 = 9600 * ( (float)reellvl_ + fReelingSpeed / 100.0f - 0.1f )
	private	float	fKeyFish;				// X 팁 구매 항목, 성공여부
	private	float	fImmediateBite;			// X 팁 구매 항목, 성공여부

	private	float	fUpgradeMastery;		// 낚싯대 강화성공시 낚시도 상승 %

	private	int		iFishGroupAddCount;		// 낚시 제한 물고기 종류 증가(10마리 -> 10 + 1마리)

	private	float	fGroggy;				// 물고기 체력 소진율 감소 %
	private	float	fTreasure;				// 해적선 유물 획득갯수 증가 %

	public	BF2TableElementEquip()
	{
	}

	public	int		BreakPointCount			{ get { return	iBreakPointCount; }			set {	iBreakPointCount		= value; } }
	public	float	BreakPointRecover		{ get { return	fBreakPointRecover; }		set {	fBreakPointRecover		= value; } }

	public	float	RecoverStamina			{ get { return	fRecoverStamina; }			set {	fRecoverStamina			= value; } }
	public	float	ReelingTension			{ get { return	fReelingTension; }			set {	fReelingTension			= value; } }

	public	float	ExpandAcc1Step			{ get { return	fExpandAcc1Step; }			set {	fExpandAcc1Step			= value; } }
	public	float	ExpandAcc2Step			{ get { return	fExpandAcc2Step; }			set {	fExpandAcc2Step			= value; } }

	public	float	CastingSpeed			{ get { return	fCastingSpeed; }			set {	fCastingSpeed			= value; } }
	public	float	CastingRange			{ get { return	fCastingRange;}				set {	fCastingRange			= value; } }
	public	float	HighTensionZone			{ get { return	fHighTensionZone; }			set {	fHighTensionZone		= value; } }
	public	float	ControlBad_Tension		{ get { return	fControlBad_Tension; }		set {	fControlBad_Tension		= value; } }

	public	float	NibbleTime				{ get { return	fNibbleTime; }				set {	fNibbleTime				= value; } }

	public	float	StaminaReducePeriodTime	{ get { return	fStaminaReducePeriodTime; }	set {	fStaminaReducePeriodTime= value; } }

	public	float	ReelingSpeed			{ get { return	fReelingSpeed; }			set {	fReelingSpeed			= value; } }
	public	float	KeyFish					{ get { return	fKeyFish; }					set {	fKeyFish				= value; } }
	public	float	ImmediateBite			{ get { return	fImmediateBite; }			set {	fImmediateBite			= value; } }

	public	float	UpgradeMastery			{ get { return	fUpgradeMastery; }			set {	fUpgradeMastery			= value; } }

	public	int		FishGroupAddCount		{ get { return	iFishGroupAddCount; }		set {	iFishGroupAddCount		= value; } }

	public	float	Groggy					{ get { return	fGroggy; }					set {	fGroggy					= value; } }
	public	float	Treasure				{ get { return	fTreasure; }				set {	fTreasure				= value; } }

	/// <summary>
	/// Adds another record's stat bonuses into this one field by field, so repeated calls sum
	/// several pieces of equipment. A null argument changes nothing, and itemInfo is not merged.
	/// Example: BreakPointCount 2 plus 1 gives 3, and CastingSpeed 5.0 plus 10.0 gives 15.0.
	/// </summary>
	public	void	Merge(BF2TableElementEquip tableEquip)
	{
		if( tableEquip == null )
			return;

		BreakPointCount += tableEquip.BreakPointCount;
		BreakPointRecover += tableEquip.BreakPointRecover;
		RecoverStamina += tableEquip.RecoverStamina;
		ReelingTension += tableEquip.ReelingTension;
		ExpandAcc1Step += tableEquip.ExpandAcc1Step;
		ExpandAcc2Step += tableEquip.ExpandAcc2Step;
		CastingSpeed += tableEquip.CastingSpeed;
		CastingRange += tableEquip.CastingRange;
		HighTensionZone += tableEquip.HighTensionZone;
		ControlBad_Tension += tableEquip.ControlBad_Tension;
		NibbleTime += tableEquip.NibbleTime;
		StaminaReducePeriodTime += tableEquip.StaminaReducePeriodTime;
		ReelingSpeed += tableEquip.ReelingSpeed;
		KeyFish += tableEquip.KeyFish;
		ImmediateBite += tableEquip.ImmediateBite;
		UpgradeMastery += tableEquip.UpgradeMastery;
		FishGroupAddCount += tableEquip.FishGroupAddCount;
		Groggy += tableEquip.Groggy;
		Treasure += tableEquip.Treasure;
	}

	public	override	BF2TableElementItemInfo ItemInfo		{ get { return this.itemInfo;		} }
	public	override	bool					HasItemInfo		{ get { return this.itemInfo != null; } }

	/// <summary>
	/// The kind is the sub-type's integer value divided by 100 with integer division; for example,
	/// a sub-type value of 305 matches kind 3.
	/// </summary>
	public	static	bool	IsKindType(enTABLE_EQUIP_KIND kind, enTABLE_EQUIP_SUB type)
	{
		return kind == (enTABLE_EQUIP_KIND)((int)type / 100);
	}

	public	override TABLE_ELEMENT_TYPE GetElementType()
	{
		return TABLE_ELEMENT_TYPE.EQUIP;
	}

	/// <summary>
	/// The read order differs from the declaration order: FishGroupAddCount, Groggy and Treasure
	/// follow UpgradeMastery, and the two break-point values come last. A bool flag then says
	/// whether item info follows.
	/// </summary>
	public	override void Load( SEBinaryReader br )
	{
		base.Load( br );

		fRecoverStamina = br.ReadSingle();
		fReelingTension = br.ReadSingle();
		fExpandAcc1Step = br.ReadSingle();
		fExpandAcc2Step = br.ReadSingle();
		fCastingSpeed = br.ReadSingle();
		fCastingRange = br.ReadSingle();
		fHighTensionZone = br.ReadSingle();
		fControlBad_Tension = br.ReadSingle();
		fNibbleTime = br.ReadSingle();
		fStaminaReducePeriodTime = br.ReadSingle();
		fReelingSpeed = br.ReadSingle();
		fKeyFish = br.ReadSingle();
		fImmediateBite = br.ReadSingle();
		fUpgradeMastery = br.ReadSingle();
		FishGroupAddCount = br.ReadInt32();
		Groggy = br.ReadSingle();
		Treasure = br.ReadSingle();
		BreakPointCount = br.ReadInt32();
		BreakPointRecover = br.ReadSingle();

		bool have = br.ReadBoolean();

		if( have )
		{
			itemInfo = new BF2TableElementItemInfo();
			// ownTable is set before Load because BF2TableElementItemInfo.Load reads ownTable.UIID
			// whenever its count is nonzero.
			itemInfo.ownTable = this;
			itemInfo.Load( br );
		}
	}
}

/// <summary>
/// 로메오맵 물고기 크기타입
/// </summary>
public	class	BF2TableElementFish_Size
{
	/// <summary>
	/// Inclusive min/max range; the parameterless constructor makes it 1.0 to 1.0.
	/// </summary>
	public	float	min;
	public	float	max;

	public	BF2TableElementFish_Size()
	{
		this.min = 1.0f;
		this.max = 1.0f;
	}

	public	BF2TableElementFish_Size(float min_, float max_)
	{
		this.min = min_;
		this.max = max_;
	}

	/// <summary>
	/// Picks a random size in hundredths between min and max, then scales it. It always reads data
	/// record 603000020, whose datas[0] is a start count, datas[1] a growth per catch and datas[2]
	/// a cap. Example: MONSTER grade, start 10, growth 0.5, cap 20, catchCount 30 gives grow 20,
	/// rate 10 and adjust 1.1. Any other grade sets rate to 0 and adjust to 1.0.
	/// </summary>
	public	float	GetfRandom(enFISH_GRADE grade, int catchCount)
	{
		BF2TableElementData data = BF2Table.shared.GetElement_DATA(603000020);

		int startCount = ((TableElementDataInt)data.datas[0]).iValue;
		float growth = ((TableElementDataFloat)data.datas[1]).fValue;
		int max = ((TableElementDataInt)data.datas[2]).iValue;

		int grow = catchCount - startCount;
		
		if(grow < 0) grow = 0;
		
		float rate = growth * grow;

		if(rate > max) rate = max;

		if(grade != enFISH_GRADE.MONSTER) rate = 0;

		float adjust = 1.0f + rate/100.0f;

		// The int overload of Random.Range excludes its maximum, so the +1 makes max reachable:
		// min 1.2 and max 1.5 give Range(120, 151), which yields 1.20 to 1.50 before adjust.
		return	UnityEngine.Random.Range((int)(this.min * 100), (int)(this.max * 100) + 1) / 100.0f * adjust;
	}

}

/// <summary>
/// 로메오맵 물고기
/// </summary>
public	class	BF2TableElementFish : BF2TableResElement
{
	/// <summary>
	/// The number of size grades; weight and length each hold one range per grade, indexed 0 to 6.
	/// </summary>
	public	const	byte	SIZE_GRADE_MAX = 7;

	private	int		sizeRatio;
	private	string	strDesc;
	public	int		plusDifficult;
	public	float	maxStamina;
	public  float fSilhouetteRatio;
	public  int silhouetteKind;
	public  bool bKeyFish;

	private BF2TableElementFish_Size[] weight = new BF2TableElementFish_Size[SIZE_GRADE_MAX];
	private BF2TableElementFish_Size[] length = new BF2TableElementFish_Size[SIZE_GRADE_MAX];
    private BF2TableElementString eleStrExplain = new BF2TableElementString();
    private BF2TableElementString eleStrName = new BF2TableElementString();

	//판매 가격
	private	int		bigCoin;
	private	int		smallCoin;

	public	BF2TableElementFish()
	{
	}

	/// <summary>
	/// Returns the big-fish price when FishGrade.isBigFish reports the grade as big, and the small
	/// price otherwise.
	/// </summary>
	public	int	GetSellCoin(enFISH_GRADE  fishGrade)
	{
		if(FishGrade.isBigFish(fishGrade))
		{
			return bigCoin;
		}
		else
		{
			return smallCoin;
		}
	}

	public	int		SizeRatio		{ get { return	sizeRatio;}		set {	sizeRatio = value;} }
	public	string	StrDesc			{ get { return	strDesc;}		set {	strDesc = value;} }
	public	ulong		GetFishPoint(enFISH_GRADE	grade, float fWeight)
	{
		return	GetFishPoint(UIID, grade, fWeight);
	}

	/// <summary>
	/// True when the hundred-thousands and ten-thousands digits of UIID read 02; for example,
	/// 101020005 % 1000000 = 20005, and 20005 / 10000 = 2.
	/// </summary>
	public bool IsGoldenFish()
	{
		return ((UIID % 1000000) / 10000) == 2; 
	}

	/// <summary>
	/// Point is (grade value + 1 + plusDifficult) * 10 + weight, truncated to ulong, and key fish
	/// get 1.5 times that, truncated again. Example: grade value 2, plusDifficult 3 and weight 4.7
	/// give 64.7, so 64, or 96 for a key fish. An ID with no fish record returns 1.
	/// </summary>
	static public ulong GetFishPoint(uint fishID, enFISH_GRADE	grade, float fWeight)
	{
		//피쉬그레이드 + 1 x 10 + 무게
        BF2TableElementFish ele = BF2Table.shared.GetElement_FISH(fishID);

        if (ele == null)
            return 1;

        ulong point = (ulong)(((int)grade + 1 + ele.plusDifficult) * 10.0f + fWeight);

        if (ele.bKeyFish)
        {
            return (ulong)(point * 1.5);
        }
        else
        {
            return point;
        }
	}

	/// <summary>
	/// Out-of-range indexes return null instead of throwing, so callers must check the result.
	/// </summary>
	public	BF2TableElementFish_Size	GetWeight( int sizevalue )
	{
		if( sizevalue < 0 || sizevalue >= weight.Length )
		{
			return null;
		}
		return weight[sizevalue];
	}
	public	BF2TableElementFish_Size	GetLength( int lenvalue )
	{
		if( lenvalue < 0 || lenvalue >=  length.Length)
		{
			return null;
		}
		return length[lenvalue];
	}

	/// <summary>
	/// Returns the internal array itself, so changes a caller makes are seen by this record.
	/// </summary>
	public	BF2TableElementFish_Size[]	GetWeightArray()
	{
		return weight;
	}
	public	BF2TableElementFish_Size[]	GetLengthArray()
	{
		return length;
	}

	public	BF2TableElementString	GetElementStrExplain() { return eleStrExplain; }
	public	BF2TableElementString	GetElementStrName() { return eleStrName; }

	public	int	AdjustFishSize()
	{
		return	0;
	}

	public	override TABLE_ELEMENT_TYPE GetElementType()
	{
		return TABLE_ELEMENT_TYPE.BF_FISH;
	}

	/// <summary>
	/// This class's own fields come first and base.Load runs last, the reverse of the equipment
	/// record. Seven weight pairs are read, then seven length pairs.
	/// </summary>
	public	override void Load( SEBinaryReader br )
	{
		int i = 0;
		for( i = 0; i < SIZE_GRADE_MAX; i++ )
		{
			weight[i] = new BF2TableElementFish_Size();
			weight[i].min = br.ReadSingle();
			weight[i].max = br.ReadSingle();
		}

		for( i = 0; i < SIZE_GRADE_MAX; i++ )
		{
			length[i] = new BF2TableElementFish_Size();
			length[i].min = br.ReadSingle();
			length[i].max = br.ReadSingle();
		}

		eleStrExplain.Load(br);
		eleStrName.Load(br);

		sizeRatio = br.ReadInt32();
		// One stored int packs two values: the tens-and-up part becomes maxStamina and the last
		// digit becomes plusDifficult. For example, 57 gives 50 and 7. C# % keeps the sign, so -13
		// gives -10 and -3.
		plusDifficult = br.ReadInt32();
		maxStamina = plusDifficult - plusDifficult % 10;
		plusDifficult = plusDifficult % 10;

		// Stored as an integer number of hundredths: 85 becomes 0.85.
		fSilhouetteRatio = br.ReadInt32()/100.0f;
		silhouetteKind = br.ReadInt32();
		// Kinds below 1, including 0 and negative values, are raised to 1.
		if(silhouetteKind < 1)
		{
			silhouetteKind = 1;
		}

		bKeyFish = br.ReadBoolean();

		// The small-fish price comes before the big-fish price in the file.
		smallCoin = br.ReadInt32();
		bigCoin = br.ReadInt32();

		base.Load(br);
	}
}

/// <summary>
/// 아이템 상태정보
/// </summary>
public	class	BF2TableElementItemInfo
{
	/// <summary>
	/// Must be assigned before Load, because Load reads ownTable.UIID when count is nonzero.
	/// </summary>
	public	BF2TableElement		ownTable;
	private	int		buyPrice;
	private	string	strIconPath;
	private	int		iconIndex;
	private	int		sellPrice;
	private	int		count;

	private	bool	bGift;
	private	bool	bSpend;
	private	bool	bEvent;	// isEvent

	private	int		categoryCode;

	private	uint	goodsCode;

	private	BF2TableElementString	eleStrExplain = new BF2TableElementString();
	private	BF2TableElementString	eleStrInvenExplain = new BF2TableElementString();
	private	BF2TableElementString	eleStrName = new BF2TableElementString();

	public	BF2TableElementItemInfo() { }

	/// <summary>
	/// Paying users see half the stored price with integer division, so 999 becomes 499.
	/// </summary>
	public	int		BuyPrice					{
		get
		{
			if(UserProfileInfo.shared.IsPaid)
			{
				return buyPrice / 2;
			}
			else
			{
				return buyPrice;
			}
		}
	}
	public	string	IconPath					{ get { return strIconPath;} }
	public	int		IconIndex					{ get { return iconIndex; } }
	public	int		SellPrice					{ get { return sellPrice; } }


	public	int		Count						{ get { return count; } }
	public	bool	IsGiftAble					{ get { return bGift; } }
	public	bool	IsSpendAble					{ get { return bSpend; } }
	public	bool	IsEvent						{ get { return bEvent; } }
	public	int		CategoryCode				{ get { return categoryCode; } }
	
	public	uint	GoodsCode					{ get { return goodsCode; } }

	public	BF2TableElementString	EleStrExplain			{ get { return eleStrExplain; } }
	public	BF2TableElementString	EleStrInvenExplain			{ get { return eleStrInvenExplain; } }
	public	BF2TableElementString	EleStrName				{ get { return eleStrName; } }

	/// <summary>
	/// Reads price, three strings, icon path and index, sell price, count, three flags, category
	/// and goods code in that order.
	/// </summary>
	public	void	Load( SEBinaryReader br )
	{
		buyPrice = br.ReadInt32();
		eleStrExplain.Load(br);
		eleStrInvenExplain.Load(br);
		eleStrName.Load(br);
		strIconPath = br.ReadBinaryString();
		iconIndex = br.ReadInt32();
		sellPrice = br.ReadInt32();
		count = br.ReadInt32();
		bGift = br.ReadBoolean();
		bSpend = br.ReadBoolean();
		bEvent = br.ReadBoolean();
		categoryCode = br.ReadInt32();
		// Read as a signed int and cast to uint, so a stored -1 becomes 4294967295.
		goodsCode = (uint)br.ReadInt32();

		// 상점에서 아이템을 구매할 때 랜덤상자로 들어간 아이템포인트를 제공하기 위해서
		// byItemID와 byCount를 링크한다.
		if(count != 0)
			BF2Table.shared.AddGoodsInfo(goodsCode, ownTable.UIID, (uint)count);
	}
}


/// <summary>
/// 로메오맵 아이템
/// </summary>
public	class	BF2TableElementObjEnv : BF2TableResElement
{
	private	BF2TableElementItemInfo	itemInfo;

	/// <summary>
	/// The category comes from UIID / 100000: 140100123 gives 1401, which is OBJECT. Any prefix not
	/// listed, including 1404, gives NONE.
	/// </summary>
	public AQUA_ITEM_TYPE GetAquaItemType() { return GetAquaItemType(UIID); }
	public static AQUA_ITEM_TYPE GetAquaItemType(uint id)
	{
		uint typeID = id / 100000;

		if( typeID == 1401 )
			return	AQUA_ITEM_TYPE.OBJECT;
		else if( (uint)typeID == 1402 )
			return	AQUA_ITEM_TYPE.BG;
		else if( (uint)typeID == 1403 )
			return	AQUA_ITEM_TYPE.PATTERN_OBJECT;
		else if( (uint)typeID == 1405 )
			return	AQUA_ITEM_TYPE.SHINE;
		else if( (uint)typeID == 1406 )
			return	AQUA_ITEM_TYPE.AQUA_MANAGER;

		return AQUA_ITEM_TYPE.NONE;
	}

	public	override	BF2TableElementItemInfo ItemInfo		{ get { return this.itemInfo;		} }
	public	override	bool					HasItemInfo		{ get { return this.itemInfo != null; } }

	public	override TABLE_ELEMENT_TYPE GetElementType()
	{
		return TABLE_ELEMENT_TYPE.OBJ_ENV;
	}

	/// <summary>
	/// The flag and item info come before the base fields in this record's layout.
	/// </summary>
	public	override void Load( SEBinaryReader br )
	{
		bool have = br.ReadBoolean();
		if( have )
		{
			itemInfo = new BF2TableElementItemInfo();
			itemInfo.ownTable = this;
			itemInfo.Load( br );
		}

		base.Load( br );
	}

}

/// <summary>
/// 로메오맵 스테이지
/// </summary>
public	class	BF2TableElementStage : BF2TableResElement
{		
	private	uint	uiRequireExp;
	private	uint	uiClearExp;
	private	uint	uiTheme;
	private	uint	uiStage;
	private	uint	uiRequireSClassPerfectCnt;		// S등급으로 완료해야할 물고기  수
	private	ushort	usCloseUpAniIdx;
	private	byte	byDifficult;
	private	byte	byClearGrade;
	private	uint	uiPrevStage;

	private	BF2TableElementItemInfo	itemInfo;
	private	BF2TableElementItemInfo	itemInfo_Tournament;

	/// <summary>
	/// Static, so one value is shared by all stage records.
	/// </summary>
	public static BF2TableElementStage currentStageTable = null;

	private	BF2TableElementString	eleStrPlayExplain = new BF2TableElementString();
	private	BF2TableElementString	eleStrExplain = new BF2TableElementString();
	private	BF2TableElementString	eleStrName = new BF2TableElementString();
	private	BF2TableElementString	eleStrDifficultInGame = new BF2TableElementString();
	private	BF2TableElementString	eleStrNameInGame = new BF2TableElementString();

	// 데이타 테이블
	private	BF2TableElementData		eleData = new BF2TableElementData();


	public	BF2TableElementStage()
	{
	}

	/// <summary>
	/// Replacing itemInfo also changes HasItemInfo and hasMapItem, which test it for null.
	/// </summary>
	public	void	SetItemInfo(BF2TableElementItemInfo itemInfo_)
	{
		itemInfo = itemInfo_;
	}

	public	override	BF2TableElementItemInfo ItemInfo		{ get { return this.itemInfo;		} }
	public	BF2TableElementItemInfo ItemInfo_Tournament		{ get { return this.itemInfo_Tournament; } }
	public	override	bool					HasItemInfo		{ get { return this.itemInfo != null; } }

	public	uint	UITheme								{ get { return uiTheme; } set { uiTheme = value; } }
	public	uint	UIStage								{ get { return uiStage; } set { uiStage = value; } }
	public	uint	UIRequireExp						{ get { return uiRequireExp; } set { uiRequireExp = value; } }
	public	uint	UIClearExp							{ get { return uiClearExp; } set { uiClearExp = value; } }
	public	uint	UIRequireSClassPerfectCnt			{ get { return uiRequireSClassPerfectCnt; } set { uiRequireSClassPerfectCnt = value; } }
	public	ushort	USCloseUpAniIdx						{ get { return usCloseUpAniIdx; } set { usCloseUpAniIdx = value; } }
	
	public	byte	BYDifficult							{ get { return byDifficult; } set { byDifficult = value; } }
	public	byte	BYClearGrade						{ get { return byClearGrade; } set { byClearGrade = value; } }
	
	public	uint	UIPrevStage							{ get { return uiPrevStage; } set { uiPrevStage = value; } }

	public	BF2TableElementString	GetElementStringPlayExplain()	{ return eleStrPlayExplain; }
	public	BF2TableElementString	GetElementStringExplain()	{ return eleStrExplain; }
	public	BF2TableElementString	GetStringName()		{ return eleStrName; }
	public	BF2TableElementString	GetStringDifficultInGame()		{ return eleStrDifficultInGame; }
	public	BF2TableElementString	GetStringNameInGame()		{ return eleStrNameInGame; }


	public	override TABLE_ELEMENT_TYPE GetElementType()
	{
		return TABLE_ELEMENT_TYPE.BF_STAGE;
	}

	/// <summary>
	/// Two optional item infos come first, each preceded by its own bool flag. Fixed fields follow
	/// in file order rather than declaration order, then five strings, the embedded data list, and
	/// finally the base fields.
	/// </summary>
	public	override void Load( SEBinaryReader br )
	{
		bool have = br.ReadBoolean();
		if( have )
		{
			//아이템 정보 로딩
			itemInfo = new BF2TableElementItemInfo();
			itemInfo.ownTable = this;
			itemInfo.Load( br );
		}


		have = br.ReadBoolean();
		if( have )
		{
			//아이템 정보 로딩
			itemInfo_Tournament = new BF2TableElementItemInfo();
			itemInfo_Tournament.ownTable = this;
			itemInfo_Tournament.Load( br );
		}
		
		uiRequireExp = br.ReadUInt32();
		uiTheme = br.ReadUInt32();
		uiStage = br.ReadUInt32();
		usCloseUpAniIdx = br.ReadUInt16();
		uiClearExp = br.ReadUInt32();
		byDifficult = br.ReadByte();
		byClearGrade = br.ReadByte();
		uiPrevStage = br.ReadUInt32();
		uiRequireSClassPerfectCnt = br.ReadUInt32();

		eleStrPlayExplain.Load(br);
		eleStrExplain.Load(br);
		eleStrName.Load(br);
		eleStrDifficultInGame.Load(br);
		eleStrNameInGame.Load(br);

		eleData.Load(br);

		base.Load(br);
	}

	// 스테이지파일명 : STAGE_1010
	public	string	GetStageFilename( bool bLow )
	{
		// Low mode uses theme * 20000 and normal mode uses theme * 10000; theme 3 and stage 5 give
		// STAGE_60005 or STAGE_30005.
		string filename;
		if (bLow)
		{
			filename = string.Format("STAGE_{0}", UITheme * 20000 + UIStage);
		}
		else
		{
			filename = string.Format("STAGE_{0}", UITheme * 10000 + UIStage);
		}

		return	filename;
	}

	//스테이지 난이도에 대한 문자열 리턴
	public	static	string	GetDifficultString( byte byDifficult )
	{
		if( byDifficult == 0 )
		{
			return	"BEGINNER";
		}
		else if( byDifficult == 1 )
		{
			return	"INTERMEDIATE";
		}
		else if( byDifficult == 2 )
		{
			return	"ADVANCE";
		}
		// Any value other than 0, 1 or 2 gives null.
		return	null;
	}

	/// <summary>
	/// Counts the stages in this stage's folder whose UIID ends in 0; IDs with any other last digit
	/// are sub-stages and are skipped. Every element in the folder is cast to BF2TableElementStage.
	/// </summary>
	public	int		GetCurrentWorldMaxStage()
	{
		int	currentMaxStage = 0;

		BF2TableFolder	folder = BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.BF_STAGE, GetTableFolderID() );

		foreach( BF2TableElementStage stage in folder.GetElements() )
		{
			if( stage.UIID % 10 != 0 )
				continue;

			currentMaxStage++;
		}
		return	currentMaxStage;
	}
	
	//스테이지 번호
	public	int	GetCurrentWorldStage()
	{
		// The hundreds and tens digits: 301010090 % 1000 = 90, and 90 / 10 = 9.
		return	(int)((UIID % 1000) / 10);
	}

	///로컬스테이지 확인
	public bool isLocalMap()
	{
		// The ten-thousands digit marks the map kind, 1 for local and 2 for minigame; 301010090 %
		// 100000 = 10090, and 10090 / 10000 = 1.
		return (UIID % 100000) / 10000 == 1;
	}
	///미니게임스테이지 확인
	public bool isMinigameMap()
	{
		return (UIID % 100000) / 10000 == 2;
	}
	///미니게임 타입
	public enMINIGAME_TYPE GetMinigameType()
	{
		if(!isMinigameMap())
			return enMINIGAME_TYPE.NONE;

		// The type value is the last four digits with the units digit cleared: 302021230 gives
		// 1230 - 0 = 1230.
		return (enMINIGAME_TYPE)(int)(UIID % 10000 - UIID % 10);
	}
	///미니게임 입장료
	public int GetMinigameNeedCoin()
	{
		// The entry fee is read from data record 601000030 at one index per minigame type, 0 to 4.
		// Any other type, NONE included, falls back to index 0, the same as CASTING.
		BF2TableElementData data = BF2Table.shared.GetElement_DATA(601000030);
		switch(GetMinigameType())
		{
			case enMINIGAME_TYPE.CASTING:
				return((TableElementDataInt)data.datas[0]).iValue;
			case enMINIGAME_TYPE.LONGCAST:
				return((TableElementDataInt)data.datas[1]).iValue;
			case enMINIGAME_TYPE.TREASURE:
				return((TableElementDataInt)data.datas[2]).iValue;
			case enMINIGAME_TYPE.SHARK:
				return((TableElementDataInt)data.datas[3]).iValue;
			case enMINIGAME_TYPE.VSMODE:
				return((TableElementDataInt)data.datas[4]).iValue;
			default:
				return((TableElementDataInt)data.datas[0]).iValue;
		}
	}

	//FolderID
	public	uint	GetTableFolderID()
	{
		// UIID with its last four digits removed: 301010090 gives 30101.
		return (UIID - UIID % 10000) / 10000;
	}


	//TableStage검색및 조건정보 리턴
	////로메오 맵
	////이전 스테이지 엘리먼트
	public	BF2TableElementStage	GetPrevStageElement()
	{
		return BF2Table.shared.GetElement_STAGE( UIPrevStage );
	}

	////스테이지 플레이 가능 여부
	//	(이전스테이지가 Root또는 이전 스테이지가 클리어 하였을때 가능)
	public	bool	IsCanPlay_PrevStageCheck()
	{
		// A stage whose last digit is nonzero takes its answer from the base stage with that digit
		// cleared, and returns false if that record is missing. The recursion stops there because
		// the base ID ends in 0. A base stage can be played when it has no previous stage or the
		// previous one was cleared at least once; no map check is made.
		if( (UIID % 10) != 0 )
		{
			if( BF2Table.shared.GetElement_STAGE(UIID - (UIID % 10)) == null )
			{
				return false;
			}

			return	BF2Table.shared.GetElement_STAGE(UIID - (UIID % 10)).IsCanPlay_PrevStageCheck();
		}

		BF2TableElementStage prevStageTable = GetPrevStageElement();
		if( prevStageTable == null )			//이전스테이지 없으면 첫스테이지
			return	true;

		return	UserStageInfo.shared.GetStageInfo( prevStageTable.UIID ).clearCount > 0;
	}

	////스테이지 플레이 가능 여부
	//	(이전스테이지가 Root또는 이전 스테이지가 클리어 하였을때 가능)
	public	bool	IsCanPlay()
	{
		return IsCanPlay(true);
	}
	
	/// <summary>
	/// Same delegation as IsCanPlay_PrevStageCheck, but it calls the parameterless IsCanPlay, so
	/// the base stage is checked with bMapCheck true whatever was passed in.
	/// </summary>
	public	bool	IsCanPlay(bool bMapCheck)
	{
		//3자리수 이하의 스테이지는 하위스테이지의 조건으로 체크한다. 
		if( (UIID % 10) != 0 )
		{
			if( BF2Table.shared.GetElement_STAGE(UIID - (UIID % 10)) == null )
			{
				return false;
			}

			return	BF2Table.shared.GetElement_STAGE(UIID - (UIID % 10)).IsCanPlay();
		}

		BF2TableElementStage prevStageTable = GetPrevStageElement();
		if( prevStageTable == null )			//이전스테이지 없으면 첫스테이지
			return	true;

		// Minigame stages skip the map test. Other stages can be refused for a missing map before
		// the shared cleared-count test runs.
		if( isMinigameMap() )
		{
			return	UserStageInfo.shared.GetStageInfo( prevStageTable.UIID ).clearCount > 0;
		}
		else
		{
			// 지도아이템이 없으면
			if(bMapCheck == true && hasMapItem() == false)
				return	false;
		}
		return	UserStageInfo.shared.GetStageInfo( prevStageTable.UIID ).clearCount > 0;
	}
	
	/// <summary>
	/// A stage without item info needs no map, and stage 301010090 is exempt; otherwise the
	/// inventory decides.
	/// </summary>
	public bool hasMapItem()
	{
		// 아이템이 필요 없으면
		if(ItemInfo == null)
			return true;

		// 맵도 아이템인데 따로 지도아이템이 필요없게하는 예외처리
		if(UIID == 301010090)
			return true;

		return UserInventoryInfo.shared.isHasMap(UIID);
	}

	//가이드북
	public	BF2TableElementEquip			GetTableGuideBook()
	{
		// Adds the hundreds and tens digits of UIID, with the units cleared, to 502010000:
		// 301010090 gives 502010090.
		return BF2Table.shared.GetElement_EQUIP( (uint)502010000 + UIID % 1000 - UIID % 10 );
	}

	//토너먼트티켓
	public	BF2TableElementStage			GetTableTournamentTicket()
	{
		// The ticket is the stage whose ID is 1000 higher: 301010090 maps to 301011090.
		return BF2Table.shared.GetElement_STAGE( UIID + 1000 );
	}
	public	bool							IsTournamentTicket()
	{
		// True when the thousands digit is 1: 301011090 gives 1090 - 90 = 1000.
		return (UIID % 10000) - ( UIID % 1000 ) == 1000;
	}
}
