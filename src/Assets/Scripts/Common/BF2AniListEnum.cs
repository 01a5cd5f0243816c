/*
 * Lists the star record animation states, with DEACTIVE as zero.
 */
using UnityEngine;

public class BF2AniListEnum
{
	public enum enSTAR_RECORD_ANI
	{
		DEACTIVE = 0,
		YELLOW,
		RED,
		YELLOW_FADEIN,
		RED_FADEIN
	} ;

}
