/*
 * Default no-op behavior for the angler's action states. Subclasses override only the hooks they
 * need, GetState reports NONE, and TouchBegin returns false.
 */
using UnityEngine;

public class AnglerActionBase
{
	/// <summary>
	/// The owning angler, through which every subclass changes state, plays animations and reads
	/// sensor values.
	/// </summary>
	public				ProAngler				proAngler;
	
	public AnglerActionBase(ProAngler proAngler_)
	{
		proAngler = proAngler_;
	}
	
	public virtual enANGLER_ACTION_STATE GetState()
	{
		return enANGLER_ACTION_STATE.NONE;
	}	
	
	public virtual void					FixedUpdate					()
	{
	}
	
	public virtual void					LateUpdate					()
	{
	}	
	
	public virtual void					StateOn						(enANGLER_ACTION_STATE prevState)
	{
	}
	
	public virtual void					StateOff					(enANGLER_ACTION_STATE newState)
	{
	}
	
	public virtual void					PlayEnd						()
	{
	}
	
	public virtual void					EventOccur					(AnimationEventBase eventBase)
	{
	}
	
	public virtual void					FishingGutStateChange		(enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState)
	{
	}
	
	public virtual void					AddAccelerometer			(Vector3 vAcc, float fDelta)
	{
	}
	
	public virtual void					FocusEnd					()
	{
	}
	
	public virtual bool					TouchBegin					(Vector2 vLTPos, BF2Touch touch)
	{
		return false;
	}	
}
