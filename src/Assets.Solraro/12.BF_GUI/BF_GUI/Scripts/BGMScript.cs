/*
 * Fades background music toward the volume set in SettingInfo: each fixed step moves the volume in
 * the current direction and clamps it between zero and fBGMVolume. A fade-in can be scheduled
 * after a delay through Invoke, and both fades cancel pending invokes so they never overlap.
 */
using UnityEngine;

public class BGMScript : MonoBehaviour
{
	public static BGMScript shared;

	float fVolume = 0.0f;
	float fDelayFadeIn_Time = 0.0f;
	float fDir = 1.0f;

	void Awake()
	{
		shared = this;
	}
	
	void FixedUpdate()
	{
		if(audio == null)
			return;
		
		if(!audio.isPlaying)
			return;
		
		fVolume += Time.deltaTime * fDir * SettingInfo.shared.fBGMVolume;
		if(fVolume >= 1.0f * SettingInfo.shared.fBGMVolume)
			fVolume = 1.0f * SettingInfo.shared.fBGMVolume;
		if(fVolume <= 0.0f)
			fVolume = 0.0f;
		
		audio.volume = fVolume;
	}

	public void ChangedSettingInfo()
	{
		audio.volume = fVolume * SettingInfo.shared.fBGMVolume;		
	}

	public void SetDelayFadeIn(float fDelay, float fTime)
	{
		fDelayFadeIn_Time = fTime;
		Invoke("DelayFadeIn", fDelay);		
	}
	
	void DelayFadeIn()
	{
		SetFadeIn(fDelayFadeIn_Time);
	}
	
	public void SetFadeIn(float fTime)
	{
		// 재생을 시작한다.
		audio.Play();
		// The rate is per second of full range; with fTime 2 and fBGMVolume 0.8, the volume rises
		// 0.4 per second and reaches 0.8 after 2 seconds.
		fDir = 1.0f / fTime;
		
		// 페이드 인, 아웃이 같이 적용되지 않도록 한다.
		CancelInvoke();
	}
	
	public void SetFadeOut(float fTime)
	{
		fDir = -1.0f / fTime;
		
		// 페이드 인, 아웃이 같이 적용되지 않도록 한다.
		CancelInvoke();
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
