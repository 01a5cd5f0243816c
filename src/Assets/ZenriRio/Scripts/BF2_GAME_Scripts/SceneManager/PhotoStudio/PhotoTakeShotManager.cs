/*
 * Exposes the live take-shot scene's manager through shared, null once destroyed.
 */
using UnityEngine;

public class PhotoTakeShotManager : MonoBehaviour
{
	static public	PhotoTakeShotManager shared;
	
	void	Awake()
	{
		shared = this;
	}
	
	void	OnDestroy()
	{
		shared = null;
	}
}
