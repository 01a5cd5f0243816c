/*
 * Wraps one DateTime given at construction, which ShowLog writes to Unity's debug log.
 */
using System;
public class AquariumFishWarningLocalAlarmData
{
	public DateTime fishWarningDateTime;
	public AquariumFishWarningLocalAlarmData(DateTime dateTime)
	{
		this.fishWarningDateTime = dateTime;
	}
	public void ShowLog()
	{
		UnityEngine.Debug.Log(this.fishWarningDateTime);
	}
}
