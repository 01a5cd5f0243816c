/*
 * Adds the main menu title controller component to this object as soon as it wakes.
 */
using UnityEngine;

public class StageCustumMainMenu : MonoBehaviour
{
	void Awake()
	{
		gameObject.AddComponent<StageCustumMainMenuTitle>();
	}
}
