/*
 * Achievement table row, read in this order: three string elements, coin and point rewards, a
 * reward item list and a goods code, followed by the base name and UIID. Loading registers each
 * nonzero reward under the goods code in BF2Table, and GetRewardItemString turns the rewards into
 * a comma-separated label.
 */
using UnityEngine;
using System.Text;

public class BF2TableElementAchievement : BF2TableElement 
{
	public stRewardItem[]	rewardItems;
	public	int				coin;
	public	ulong			point;
	public	int				goodsCode;
	
	BF2TableElementString	eleStrExplain = new BF2TableElementString();
	BF2TableElementString	eleStrExplain_Complete = new BF2TableElementString();
	BF2TableElementString	eleStrName = new BF2TableElementString();
	
	public BF2TableElementString EleStrExplain
	{
		get { return eleStrExplain; }
		set { eleStrExplain = value; }
	}
	
	public BF2TableElementString EleStrExplain_Complete
	{
		get { return eleStrExplain_Complete; }
		set { eleStrExplain_Complete = value; }
	}
	
	public BF2TableElementString EleStrName
	{
		get { return eleStrName; }
		set { eleStrName = value; }
	}
	
	public override TABLE_ELEMENT_TYPE GetElementType()
	{
		return TABLE_ELEMENT_TYPE.ACHIEVEMENT;
	}
	
	/// <summary>
	/// The base fields come last in this record, so Load calls base.Load at the end.
	/// </summary>
	public override void Load(SEBinaryReader br)
	{
		eleStrExplain.Load(br);
		EleStrExplain_Complete.Load(br);
		eleStrName.Load(br);

		coin	= br.ReadInt32();
		point	= (ulong)br.ReadInt32();
		
		int reward_length = br.ReadInt32();
		
		rewardItems = new stRewardItem[reward_length];
		
		for (int i = 0; i < reward_length; i++)
		{
			rewardItems[i].id = br.ReadUInt32();
			rewardItems[i].count = br.ReadInt32();
		}
		
		goodsCode = br.ReadInt32();

		// Rewards with count 0 are not registered as goods, and BF2Table.shared must already be
		// set.
		for (int i = 0; i < reward_length; i++)
		{
			if (rewardItems[i].count != 0)
				BF2Table.shared.AddGoodsInfo((uint)goodsCode, rewardItems[i].id, (uint)rewardItems[i].count);
		}
		
		base.Load (br);
	}
	
	/// <summary>
	/// Class is the hundred-thousands and ten-thousands digits minus 1, and kind is the millions
	/// digit minus 1: UIID 712030005 gives class 2 and kind 1.
	/// </summary>
	public enACHIEVEMENT_CLASS GetAchievementClass()
	{
		return (enACHIEVEMENT_CLASS)((UIID % 1000000u) / 10000u - 1);
	}
	
	public enACHIEVEMENT_KIND GetAchievementKind()
	{
		return (enACHIEVEMENT_KIND)((UIID % 10000000u) / 1000000u - 1);
	}
	
	/// <summary>
	/// Rewards whose element is missing or is not OBJ_ENV, EQUIP or BF_STAGE are skipped, and
	/// CHARACTER equipment is formatted without a count. Returns empty when nothing is printed.
	/// </summary>
	public string GetRewardItemString(BF2TableElementString tableString_CountStyle, BF2TableElementString tableString_Style)
	{
		if (rewardItems.Length == 0)
			return string.Empty;
		
		StringBuilder sbItem = new StringBuilder();
		int itemCount = 0;
		
		foreach (stRewardItem reward in rewardItems)
		{
			BF2TableElement tableElement = BF2Table.shared.GetElement(reward.id / 100000000u, reward.id);
			
			if (tableElement == null)
				continue;
			
			BF2TableElementItemInfo eleInfo = null;
			
			bool useCount = true;
			
			switch (tableElement.GetElementType())
			{
				case TABLE_ELEMENT_TYPE.OBJ_ENV:
				eleInfo = (tableElement as BF2TableElementObjEnv).ItemInfo;
				break;
				
				case TABLE_ELEMENT_TYPE.EQUIP:
				enTABLE_EQUIP_KIND kind = (tableElement as BF2TableElementEquip).GetKind();
				if (kind == enTABLE_EQUIP_KIND.CHARACTER)
					useCount = false;
				eleInfo = (tableElement as BF2TableElementEquip).ItemInfo;
				break;
				
				case TABLE_ELEMENT_TYPE.BF_STAGE:
				eleInfo = (tableElement as BF2TableElementStage).ItemInfo;
				break;
			}
			
			if (eleInfo == null)
				continue;
			
			// The separator goes before every entry except the first one actually printed.
			if (itemCount > 0)
				sbItem.Append(", ");
			
			if (useCount)
				sbItem.Append(tableString_CountStyle.AppendFormat(0, eleInfo.EleStrName.GetString(), reward.count));
			else
				sbItem.Append(tableString_Style.AppendFormat(0, eleInfo.EleStrName.GetString()));
			
			itemCount++;
		}
		
		if (itemCount == 0)
			return string.Empty;
	
		return sbItem.ToString();
	}
}
