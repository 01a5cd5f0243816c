/*
 * Wraps a native Android vibration plugin, obtained once in Awake. It offers three ways to
 * vibrate: a fixed-length buzz, a randomised scratch pattern, and repeating tension patterns
 * chosen by mode. Each of them returns early when vibration is turned off in the settings.
 * vibrateMode stops the same repeating mode from being restarted, and fNoneVibTime is set by the
 * one-shot calls and decreases every fixed step.
 */
#define LOG_OFF_
using UnityEngine;
using System.Collections.Generic;

public class StageVibrate : MonoBehaviour 
{
	AndroidJavaObject vibratePlugin = null;

	public static StageVibrate shared;
	public enSTAGE_VIBRATE_MODE vibrateMode = enSTAGE_VIBRATE_MODE.NONE;
	public float fNoneVibTime = 0;
	
	void Awake()
	{
		shared = this;
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.elmemex.support.VibratePlugin"))
		{
			if (UnityPlayer == null)
			{
				Debug.Log("com.elmemex.support.VibratePlugin is null");
			}
			else
			{
				Debug.Log("try get com.elmemex.support.VibratePlugin");
			}

			vibratePlugin = UnityPlayer.CallStatic<AndroidJavaObject>("instance");
	    }
	}
	
	public void VibrateScratch(float fTime)
	{
		VibrateScratch((long)(fTime*1000));
	}
	
	public void VibrateScratch(long time)
	{
		if (!SettingInfo.shared.bVibration)
			return;

		List<long> patternList = new List<long>();
		// The pattern starts with a 0 ms delay, followed by alternating on and off durations.
		patternList.Add(0);
		while(time > 0)
		{
			// Example: for 200 ms, pulses of 50–99 ms on and 5–9 ms off are added until the budget
			// is used up, so the total can exceed the request by up to one pair.
			long runTime = Random.Range(50,100);
			time -= runTime;
			patternList.Add(runTime);
			
			long waitTime = Random.Range(5,10);
			time -= waitTime;
			patternList.Add(waitTime);
		}
		
		// A pattern holding only the initial delay means time was not positive, so nothing is
		// played.
		if (patternList.Count == 1)
			return;
			
		VibrateCancel();
		vibratePlugin.Call("VibratePattern",patternList.ToArray(),-1);
		// One-shot vibrations clear vibrateMode, so a later call for a tension mode is not ignored
		// as a repeat.
		vibrateMode = enSTAGE_VIBRATE_MODE.NONE;
		fNoneVibTime = time / 1000f;
	}

	public void Vibrate(float fTime)
	{
		Vibrate((long)(fTime*1000));
	}
	
	public void Vibrate(long time)
	{
		if (!SettingInfo.shared.bVibration)
			return;
		
		VibrateCancel();
		long[] pattern = new long[2];
        pattern[0] = 0;
        pattern[1] = time;
		vibratePlugin.Call("VibratePattern",pattern,-1);
		vibrateMode = enSTAGE_VIBRATE_MODE.NONE;
		fNoneVibTime = time / 1000f;
	}

	public void Vibrate(enSTAGE_VIBRATE_MODE mode)
	{
		if (!SettingInfo.shared.bVibration)
			return;
		
		// The same mode is not restarted while it is already active.
		if (vibrateMode == mode)
		{
			return;
		}
		
		fNoneVibTime = 0;
		
		vibrateMode = mode;
		switch(mode)
		{
		case enSTAGE_VIBRATE_MODE.TENSION_70:
            long[] pattern1 = new long[2];
            pattern1[0] = 100;
            pattern1[1] = 100;
			vibratePlugin.Call("VibratePattern",pattern1,0);
			break;
		// TENSION_90 uses 50 ms steps where TENSION_70 uses 100 ms steps.
		case enSTAGE_VIBRATE_MODE.TENSION_90:
            long[] pattern2 = new long[2];
            pattern2[0] = 50;
            pattern2[1] = 50;
			vibratePlugin.Call("VibratePattern",pattern2,0);
			break;
		}
	}
	
	public void VibrateCancel()
	{
		vibratePlugin.Call("VibrateCancel");
		vibrateMode = enSTAGE_VIBRATE_MODE.NONE;
	}
	
	void FixedUpdate()
	{
		fNoneVibTime -= Time.deltaTime;
	}
	
	void OnDestroy()
	{
		VibrateCancel();
	}
}
