/*
 * Holds fixed uint IDs for three characters and six other named entries, and maps an enANGLER
 * value to its character ID.
 */
using UnityEngine;

public class UserInventoryItemID
{
	public static uint CHAR_ARIEL		    = 501010020;
	public static uint CHAR_JOE			    = 501010030;
	public static uint CHAR_BRENDAN		    = 501010010;
	
	public static uint WATERFALL            = 502010010; 
	public static uint BLUFFS               = 502010020; 
	public static uint LIGHTHOUSE           = 502010030; 
	public static uint ICEBERG              = 502010040; 
	public static uint SHARK_ZONE           = 502010050; 
	public static uint BLUEHOLE             = 502010060; 

	public static uint GetCharacterTableIDByAnglerType(enANGLER type)
	{
		switch(type)
		{
		case enANGLER.ARIEL: 	
			return CHAR_ARIEL;	
		case enANGLER.JOE:	
			return CHAR_JOE;	
		case enANGLER.BRANDEN:	
			return CHAR_BRENDAN;
		}
		// Any enANGLER value other than the three handled cases yields 0.
		return 0;
	}
}
