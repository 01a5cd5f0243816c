/*
 * Plain data holder for one push notification read from the parallel arrays.
 */
using UnityEngine;

public class SEPushNotification
{
	public string title;
	public string contents;
	public bool isRunning;
	public string param1;
	public string param2;
	public string param3;
	public string param4;
}
