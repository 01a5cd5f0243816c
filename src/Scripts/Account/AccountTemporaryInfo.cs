/*
 * Holds an account type and ID string in static fields shared across the program, starting as NONE
 * and empty.
 */
using System;

public class AccountTemporaryInfo
{
	public static enACCOUNT_TYPE accountType = enACCOUNT_TYPE.NONE;
	public static String         strID = String.Empty;
}
