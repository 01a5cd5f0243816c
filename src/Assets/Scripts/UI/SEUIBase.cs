/*
 * Base for UI screens: each one registers itself with SEUIManager under its type in Awake.
 */
using UnityEngine;


public class SEUIBase : MonoBehaviour
{
	protected SEUIType type;

	public virtual void RemoveAllControlObject()
	{
	
	}

	protected virtual void Awake()
	{
		SEUIManager.shared.AddUI(type, this);
	}

	protected virtual void OnDestroy()
	{

	}

}
