/*
 * Exposes the live settings scene's manager through shared, null once destroyed.
 */
using UnityEngine;


public class	SettingManager : MonoBehaviour
{
	static public SettingManager shared;
	
	void Awake()
	{
		shared = this;
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
