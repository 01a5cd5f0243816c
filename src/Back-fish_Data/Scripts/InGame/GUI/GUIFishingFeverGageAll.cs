/*
 * Declares an enum of font data set events (combo, fever time, gold and others) and a struct that
 * pairs a font animation with a table ID, a float value and a pause flag.
 */
using UnityEngine;


public enum enGUI_FISHING_FONT_DATA_SET_EVENT
{
    COMBO,
    FEVER_TIME,
    DIRECTION,
    GOLD,
    GRADE,
    SPECIAL_DIRECTION,
    GET_WEIGHT,
    RELEASE,
    JP,
    GET_KEEP,
    WORLD_RECORD,
	GET_GOOD_FISH
};

public struct stGUI_FISHING_FONT_DATA
{
	public enGUI_FISHING_FONT_ANI fontAni;
	public bool bPause;

	public uint tableID;
	public float fValue;

	public stGUI_FISHING_FONT_DATA(enGUI_FISHING_FONT_ANI fontAni_, uint tableID_, float fValue_, bool bPause_)
	{
		this.fontAni = fontAni_;
		this.tableID = tableID_;
		this.fValue = fValue_;
		this.bPause = bPause_;
	}
}
