/*
 * Keeps five dictionaries, one per shop tab, that map an equip sub-category to a count. From these
 * it computes a scroll position for a sub-category: the sum of counts enumerated before it and the
 * tab's total.
 */
using System;
using System.Collections.Generic;

public class TableEquipSubScrollIndexGroup
{
    public Dictionary<enTABLE_EQUIP_SUB, int>[] arrDicTableEquipSubScrollIndexs = new Dictionary<enTABLE_EQUIP_SUB, int>[5];

    public TableEquipSubScrollIndexGroup()
    {
        for (int i = 0; i < 5; ++i)
        {
            arrDicTableEquipSubScrollIndexs[i] = new Dictionary<enTABLE_EQUIP_SUB, int>();
        }
    }

    public Dictionary<enTABLE_EQUIP_SUB, int> GetTableEquipSubTab(SHOP_TAB_INDEX index)
    {
        if ((int)index < 0 || (int)index >= 5)
            return null;

        return arrDicTableEquipSubScrollIndexs[(int)index];
    }

    public bool IsContainTableSubEquipContainer(SHOP_TAB_INDEX tabIndex , enTABLE_EQUIP_SUB equipSub)
    {
        return arrDicTableEquipSubScrollIndexs[(int)tabIndex].ContainsKey(equipSub);
    }

    /// <summary>
    /// Adds to the caller's ref values rather than resetting them, so callers start them at zero.
    /// Each tab containing equipSub contributes, and the "current" sum depends on dictionary
    /// enumeration order, which Dictionary does not guarantee.
    /// </summary>
    public void GetTableEquipSubScrollIndex(enTABLE_EQUIP_SUB equipSub, ref int tableEquipSubCurrentCount, ref int tableEquipSubTotalCount)
	{
		foreach(SHOP_TAB_INDEX iter in Enum.GetValues(typeof(SHOP_TAB_INDEX)))
		{
            if (GetTableEquipSubTab(iter) != null && GetTableEquipSubTab(iter).ContainsKey(equipSub) == true)
			{
				bool stopFlag = true ;
				foreach (var kv in GetTableEquipSubTab(iter))
				{	
					if ( kv.Key == equipSub )
						stopFlag = false;


					if ( stopFlag )
						tableEquipSubCurrentCount += kv.Value;

					tableEquipSubTotalCount += kv.Value;	                    
				}
			}			
		}
	}

}
