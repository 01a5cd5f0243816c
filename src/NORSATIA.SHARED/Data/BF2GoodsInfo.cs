/// <summary>
/// Immutable pair of an item code and a count, one entry in a goods list.
/// </summary>
public class BF2GoodsInfo
{
	private uint itemCode;
	private uint count;
	
	public BF2GoodsInfo(uint itemCode_, uint count_)
	{
		itemCode = itemCode_;
		count = count_;
	}

	public uint ItemCode
	{
		get
		{
			return itemCode;
		}
	}
	
	public uint Count
	{
		get
		{
			return count;
		}
	}
}
