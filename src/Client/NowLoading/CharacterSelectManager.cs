/*
 * Keeps a static reference to the live instance while it exists and clears it on destroy.
 */
using UnityEngine;

public class CharacterSelectManager : MonoBehaviour 
{
	public static CharacterSelectManager shared = null;
	
	void Awake ()
	{
		shared = this;
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
