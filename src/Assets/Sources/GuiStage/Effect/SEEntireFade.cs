/*
 * Drives a full-screen tinted overlay that fades between transparent and half-opaque and reports
 * completion through callbacks. One instance is loaded from a prefab on first request and
 * registers itself in Awake. Update advances the active fade each frame from the time elapsed
 * since it started. FadeOutIn chains the two fades by wrapping the out-callback so the fade-in
 * begins when the fade-out ends.
 */
using UnityEngine;

public enum enENTIRE_FADE_METHOD
{
	NONE = 0,
	IN,
	OUT,
	MAX
};

public class SEEntireFade : MonoBehaviour {
	protected GUITexture	guiWhite;
	
	protected enENTIRE_FADE_METHOD		fadeMethod;
	
	protected DelegateMethod_FadeOutEnd delegate_FadeOutIn_OutEnd;
	protected DelegateMethod_FadeInEnd delegate_FadeOutIn_InEnd;
	
	protected DelegateMethod_FadeInEnd delegate_FadeInEnd;
	protected DelegateMethod_FadeOutEnd delegate_FadeOutEnd;
	
	protected float fFadeTime;
	protected float fStartTime;
	
	protected float fFadeOutIn_InTime;
	
	protected static SEEntireFade shared = null;
	//----------------------------------------------------------------------------------
	public enENTIRE_FADE_METHOD GetFadeMethod()
	{
		return fadeMethod;
	}
	//----------------------------------------------------------------------------------
	public static SEEntireFade Shared() 
	{
		// The Instantiate result is not used here; shared is filled by the new instance's Awake.
		if (shared == null)
		{
			string fileName = "Prefabs/SEEntireFade";
 			Object loadingObject = Resources.Load(fileName);
	        
	        if (loadingObject == null) 
	        {
	            Debug.LogError("Prefab wasn't loaded!! -- " + fileName);
	            return null;
	        }

			GameObject entireFade = Instantiate(loadingObject) as GameObject;
		}
		// The layer is re-checked on every call: GUI when SEUIManager.shared exists, Default
		// otherwise.
		if (SEUIManager.shared != null)
		{
			if (shared.gameObject.layer != LayerMask.NameToLayer("GUI"))
			{
				shared.gameObject.layer = LayerMask.NameToLayer("GUI");
			}
		}
		else
		{
			if (shared.gameObject.layer != LayerMask.NameToLayer("Default"))
			{
				shared.gameObject.layer = LayerMask.NameToLayer("Default");
			}
		}
		
		return shared;
	}
	//----------------------------------------------------------------------------------
	void Awake () 
	{
		shared = this;
		
		guiWhite = gameObject.GetComponent<GUITexture>();
		// The overlay stays hidden until FadeIn or FadeOut activates it.
		gameObject.SetActive(false);
	}
	//----------------------------------------------------------------------------------
	void Update () {
		switch (fadeMethod)
		{
		case enENTIRE_FADE_METHOD.NONE:
			break;
		case enENTIRE_FADE_METHOD.IN:
			{
				Color color = guiWhite.color;
				
				if (Time.time - fStartTime >= fFadeTime)
				{
					color.a = 0f;
					guiWhite.color = color;
					gameObject.SetActive(false);
					
					// The delegate is copied and cleared before the call, so a callback that
					// starts another fade keeps the delegate it sets.
					DelegateMethod_FadeInEnd fadeInEnd = delegate_FadeInEnd;
					delegate_FadeInEnd = null;
					if (fadeInEnd != null)
					{
						fadeInEnd();
					}
					break;
				}
				else
				{	
					// Alpha falls from 0.5 to 0; with fFadeTime 2 and 0.5s elapsed, (1 - 0.25) *
					// 0.5 = 0.375.
					color.a = (1f - (Time.time - fStartTime) / fFadeTime) * 0.5f;
				}
					
				guiWhite.color = color;
			}
			
			break;
		case enENTIRE_FADE_METHOD.OUT:
			{
				Color color = guiWhite.color;
				
				if (Time.time - fStartTime >= fFadeTime)
				{
					// Unlike fade-in, the overlay stays active at 0.5 and fadeMethod stays OUT, so
					// later frames keep holding it until another fade is started.
					color.a = 0.5f;
					guiWhite.color = color;
					DelegateMethod_FadeOutEnd fadeOutEnd = delegate_FadeOutEnd;
					delegate_FadeOutEnd = null;
					if (fadeOutEnd != null)
					{
						fadeOutEnd();
					}
					break;
				}
				else
				{	
					// Alpha rises from 0 to 0.5; with fFadeTime 3 and 1.5s elapsed, 0.5 * 0.5 =
					// 0.25.
					color.a = (Time.time - fStartTime) / fFadeTime * 0.5f;
				}
				
				guiWhite.color = color;
			}
			break;
		}
	}
	//-----------------------------------------------------------------------
	public void FadeIn(float fFadeTime_, DelegateMethod_FadeInEnd fadeIn, Color color)
	{
		fFadeTime = fFadeTime_;
		delegate_FadeInEnd = fadeIn;
		
		fadeMethod = enENTIRE_FADE_METHOD.IN;
		
		// Fade-in starts at half opacity, the level where fade-out ends.
		color.a = 0.5f;
		guiWhite.color = color;
		
		fStartTime = Time.time;
		gameObject.SetActive(true);
	}
	
	public void FadeIn(float fFadeTime_, DelegateMethod_FadeInEnd fadeIn)
	{
		// Keeps the overlay's current tint.
		FadeIn(fFadeTime_, fadeIn, guiWhite.color);
	}
	
	public void FadeOut(Color color, float fFadeTime_, DelegateMethod_FadeOutEnd fadeOut)
	{
		fFadeTime = fFadeTime_;
		delegate_FadeOutEnd = fadeOut;
		
		fadeMethod = enENTIRE_FADE_METHOD.OUT;
		color.a = 0f;
		guiWhite.color = color;
		fStartTime = Time.time;
		gameObject.SetActive(true);
	}
	
	// 페이드아웃 후 페이드인 호출이 필요한 곳 호출됨
	public void FadeOutIn(float fFadeOutTime_, float fFadeInTime_, DelegateMethod_FadeOutEnd fadeOut, DelegateMethod_FadeInEnd fadeIn, Color color)
	{
		delegate_FadeOutIn_OutEnd = fadeOut;
		delegate_FadeOutIn_InEnd = fadeIn;
		fFadeOutIn_InTime = fFadeInTime_;
		// The caller's out-callback is held aside and FadeOutIn_OutEnd is passed instead, so the
		// fade-in can follow it.
		FadeOut(color, fFadeOutTime_, new DelegateMethod_FadeOutEnd(FadeOutIn_OutEnd));
	}
	
	void FadeOutIn_OutEnd()
	{
		if (delegate_FadeOutIn_OutEnd != null)
		{
			delegate_FadeOutIn_OutEnd();
			delegate_FadeOutIn_OutEnd = null;
		}
		// Runs from Update's OUT branch; the caller's callback fires before the fade-in restarts
		// the timer.
		FadeIn(fFadeOutIn_InTime, delegate_FadeOutIn_InEnd);
	}
	//-----------------------------------------------------------------------
	void OnDestroy()
	{
		// Clearing lets Shared() load a fresh prefab after destruction.
		shared = null;
	}
}
