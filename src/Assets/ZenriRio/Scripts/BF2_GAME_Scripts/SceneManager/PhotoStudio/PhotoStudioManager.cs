/*
 * Exposes the live photo-studio scene's manager through shared, null once destroyed.
 */
using UnityEngine;


public class PhotoStudioManager : MonoBehaviour
{
	static public	PhotoStudioManager	shared;
	
	void	Awake()
	{
		shared = this;
	}
	
	void	OnDestroy()
	{
		shared = null;
	}	
}
