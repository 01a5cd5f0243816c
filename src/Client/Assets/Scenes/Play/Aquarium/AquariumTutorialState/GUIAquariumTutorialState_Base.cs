/*
 * Empty default hooks that each tutorial step overrides; enStateType is static and shared by all
 * steps.
 */
using UnityEngine;

public class GUIAquariumTutorialState_Base
{
    public static TUTORIAL_STATE_TYPE enStateType = TUTORIAL_STATE_TYPE.GREETING;

	public virtual void FixedUpdate(){}

	public virtual void StateOn() {}
	
	public virtual void StateOff() {}

	// 얘만 boolean 
	public virtual bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {return false;}
}
