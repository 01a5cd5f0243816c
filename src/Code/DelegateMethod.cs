/*
 * Pairs touch and back-press callbacks with a layer index, plus flags for whether that layer is
 * active and accepts multi-touch.
 */
using UnityEngine;

public class DelegateMethod__BackPressed
{
	public DelegateMethod_BackPressed deleBackPressed;
	public int iLayerIndex;
}

public class DelegateMethod 
{
	public DelegateMethod_TouchBegin 	deleTouchBegin;
	public DelegateMethod_TouchMove 	deleTouchMove;
	public DelegateMethod_TouchEnd 		deleTouchEnd;
	public int							iLayerIndex;
	public bool							bLayerActive;
	public bool							bMultiTouch;
}
