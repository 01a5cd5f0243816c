/*
 * Plays sound effects on a pool of 32 audio objects that persists across scene loads. A slot
 * counts as taken while its clip is set, not merely while it is playing, and ClearSound is what
 * frees it. FixedPlay does the per-call work: it moves the master fade volume, fades out the slots
 * queued for fade-out stop, replays sounds with loops remaining, and frees slots that have
 * finished or whose bound play object changed motion. Every source volume is the sound's own
 * volume times the master fade times the effect volume from the settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-slot state kept alongside the AudioSource, used by the replay and stop logic in FixedPlay.
/// </summary>
public class SESoundSource
{
	public GameObject gameObject;
	public AudioSource audioSource;
	/// <summary>
	/// Replays still owed after the current play; FixedPlay restarts the clip and decrements this
	/// while it is above 0.
	/// </summary>
	public int loopCount;
	/// <summary>
	/// Base volume of the sound, before the master fade and the effect setting are applied.
	/// </summary>
	public float volume;
	/// <summary>
	/// When set, the sound is cleared as soon as this object reports a motion change.
	/// </summary>
	public PlayObjectBase playObjectBase_MotionChangeThenStop;
}

public class SESoundManager : MonoBehaviour
{
	// PlayClip(enSoundType.OBJECT, ..) : 점수가 올라가는 소리 (OBJECT 9).
	public enum enClipOBJECT_ID
	{
		COUNT = 9,
	}

	// PlayClip(enSoundType.ETC, ..) : 카운트다운 (ETC 11, 12, 13).
	public enum enClipETC_ID
	{
		READY = 11,
		GO = 12,
		START = 13,
	}

	public static SESoundManager shared;
	
	public UnityEngine.Object prefabAudioSource;
	
	protected static int maxAudioSource = 32;
	protected SESoundSource[] audioSource = new SESoundSource[maxAudioSource];
	
	protected int lastUseIndex;
	protected float fDefaultMaxDistance;
	
	public float fFadeOutStopTime;
	
	/// <summary>
	/// Signed rate set by SetFadeIn or SetFadeOut; FixedPlay multiplies it by half of deltaTime.
	/// </summary>
	private float fVolumeFadeDir = 1.0f;
	/// <summary>
	/// Master fade factor, kept between 0 and 1 by FixedPlay.
	/// </summary>
	public float fVolume = 1.0f;
	
	/// <summary>
	/// Slots being faded to silence; an index stays here until ClearSound removes it.
	/// </summary>
	private List<int> listFadeOutStopIndex = new List<int>();
	
	void Awake()
	{
		shared = this;
	}
	
	void Start()
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			audioSource[i] = new SESoundSource();
			audioSource[i].gameObject = (GameObject)(object)UnityEngine.Object.Instantiate( prefabAudioSource);
			audioSource[i].gameObject.transform.parent = transform;
			audioSource[i].gameObject.transform.localPosition = Vector3.zero;
			audioSource[i].audioSource = audioSource[i].gameObject.GetComponent<AudioSource>();
		}
		
		fDefaultMaxDistance = audioSource[0].audioSource.maxDistance;
		
		lastUseIndex = -1;
		
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);	
	}
	
	public bool isPlaying( SESoundInfo soundInfo)
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			if( audioSource[i].audioSource == null)
			{
				continue;
			}
			
			if( audioSource[i].audioSource.clip == soundInfo.audioClip && audioSource[i].audioSource.isPlaying)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool isPlaying( int index)
	{
		if( index < 0 || index >= audioSource.Length)
		{
			return false;
		}
		
		return audioSource[index].audioSource.isPlaying;
	}
	
	/// <summary>
	/// Clearing the clip marks the slot free for EmptyIndex; the index also leaves the fade-out
	/// list and the play-object binding is dropped.
	/// </summary>
	private void ClearSound( int index)
	{
		listFadeOutStopIndex.Remove( index);
		
		audioSource[index].audioSource.Stop();
		audioSource[index].audioSource.clip = null;
		audioSource[index].loopCount = 0;
		audioSource[index].playObjectBase_MotionChangeThenStop = null;
	}
	
	public void Stop( int index)
	{
		if( index < 0 || index >= audioSource.Length)
		{
			return;
		}
		
		ClearSound( index);
	}
	
	public void StopClip( enSoundType type, int index)
	{
		SESoundInfo soundInfo = SESoundTable.shared.GetSoundInfo( type, index);
		if( soundInfo == null)
		{
			return;
		}
		
		StopClip( soundInfo.audioClip);
	}
	
	public void StopClip( AudioClip clip)
	{
		for( int i=0;i< audioSource.Length;++i)
		{
			if( audioSource[i].audioSource.clip == clip)
			{
				ClearSound( i);
			}
		}
	}
	
	/// <summary>
	/// Same round-robin scan as a plain pool, but it takes slots whose clip is null, so a finished
	/// sound that FixedPlay has not cleared yet still holds its slot.
	/// </summary>
	protected int EmptyIndex()
	{	
		if( lastUseIndex < 0)
			lastUseIndex = 0;
		
		int tmpIndex = lastUseIndex + 1;
		
		if( tmpIndex >= audioSource.Length)
			tmpIndex = 0;
				
		while( tmpIndex != lastUseIndex)
		{
			if( audioSource[tmpIndex].audioSource.clip == null)
				return tmpIndex;
			
			++tmpIndex;
			
			if( tmpIndex >= audioSource.Length)
				tmpIndex = 0;
		} 
		
		return -1;
	}
	
	public int PlayClip( enSoundType type, int index)
	{
		return PlayClip( SESoundTable.shared.GetSoundInfo( type, index));
	}
	
	public int PlayClip( SESoundInfo soundInfo)
	{
		return PlayClip( soundInfo, null);
	}

	public int PlayClip( SESoundInfo soundInfo, PlayObjectBase playObjectBase)
	{
		if( soundInfo == null)
		{
			return -1;
		}
		
		if( !soundInfo.bDuplicate)
		{
			foreach( SESoundSource tmpSource in audioSource)
			{
				if( tmpSource.audioSource.clip == soundInfo.audioClip && tmpSource.audioSource.isPlaying)
				{
					return -1;
				}
			}
		}
		
		int index = EmptyIndex();
		
		if( index == -1)
			return -1;
		
		audioSource[index].audioSource.clip = soundInfo.audioClip;
		audioSource[index].loopCount = soundInfo.LoopCnt;
		// LoopCnt 0 loops endlessly through AudioSource.loop; any other count plays the clip that
		// many times through loopCount.
		audioSource[index].audioSource.loop = ( soundInfo.LoopCnt == 0);
		audioSource[index].volume = soundInfo.fVolume;
		// Example: a sound volume of 0.8 with a master fade of 0.5 and an effect setting of 1.0
		// plays at 0.4.
		audioSource[index].audioSource.volume = soundInfo.fVolume * fVolume * SettingInfo.shared.fEffectVolume;
		
		// The Play below counts as the first play, so LoopCnt 3 leaves 2 replays for FixedPlay, 3
		// plays in all.
		if( audioSource[index].loopCount > 0)
		{
			--audioSource[index].loopCount;
		}
		
		audioSource[index].audioSource.pan = soundInfo.fPan;
		audioSource[index].audioSource.Play();
		
		lastUseIndex = index;
		
		if( soundInfo.bIfChangeMotionThenStop == true)
		{
			audioSource[index].playObjectBase_MotionChangeThenStop = playObjectBase;
		}
		else
		{
			audioSource[index].playObjectBase_MotionChangeThenStop = null;	
		}
		
		return lastUseIndex;	
	}
	
	public int PlayClip( AudioClip clip)
	{
		return PlayClip( clip, false, false);
	}
	
	public int PlayClip( AudioClip clip, bool bDuplicate)
	{
		return PlayClip( clip, false, bDuplicate);
	}
	
	public int PlayClip( AudioClip clip, bool bLoop, bool bDuplicate)
	{
		if( !bDuplicate)
		{
			foreach( SESoundSource tmpSource in audioSource)
			{
				if( tmpSource.audioSource.clip == clip && tmpSource.audioSource.isPlaying)
				{
					return -1;
				}
			}
		}
		
		int index = EmptyIndex();
		
		if( index == -1)
			return -1;

		audioSource[index].audioSource.clip = clip;
		audioSource[index].audioSource.loop = bLoop;
		// The slot's play-object binding is already null here, because a free slot was either
		// never used or was cleared by ClearSound.
		audioSource[index].loopCount = 0;
		audioSource[index].volume = 1.0f;
		audioSource[index].audioSource.volume = 1.0f * fVolume * SettingInfo.shared.fEffectVolume;
		audioSource[index].audioSource.pan = 0.0f;
		
		audioSource[index].audioSource.Play();
		
		lastUseIndex = index;

		return lastUseIndex;	
	}
	
	public void SetVolume( SESoundInfo soundInfo, float fVolume)
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			if( audioSource[i].audioSource == null)
			{
				continue;
			}
			
			// Every slot holding this clip gets the new base volume, playing or not.
			if( audioSource[i].audioSource.clip == soundInfo.audioClip)
			{
				audioSource[i].volume = fVolume;
				audioSource[i].audioSource.volume = audioSource[i].volume * SettingInfo.shared.fEffectVolume;
			}
		}
	}
	
	public void AllStop()
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			Stop( i);
		}
	}
	
	/// <summary>
	/// Each call advances by Time.deltaTime, so the fade rates below assume one call per frame.
	/// </summary>
	public void FixedPlay()
	{
		float oldVolume = fVolume;
		
		// Example: SetFadeOut(2) makes the rate -0.5, so the master volume drops 0.25 per second
		// and goes from 1 to 0 in 4 seconds.
		fVolume += (Time.deltaTime * 0.5f * fVolumeFadeDir);
		
		if( fVolume >= 1.0f)
			fVolume = 1.0f;
		if( fVolume <= 0.0f)
			fVolume = 0.0f;
		
		// Source volumes are rewritten only when the master volume actually changed, and only on
		// playing sources.
		if( oldVolume != fVolume)
		{
			for( int i=0;i < audioSource.Length;++i)
			{
				if( audioSource[i].audioSource.isPlaying)
				{
					audioSource[i].audioSource.volume = audioSource[i].volume * fVolume * SettingInfo.shared.fEffectVolume;
				}
			}	
		}
		
		foreach( int tmpIndex in listFadeOutStopIndex)
		{
			// Base volume falls by 1 over fFadeOutStopTime; at 0 the source is stopped but keeps
			// its clip, and the pass below then frees the slot.
			audioSource[tmpIndex].volume -= (Time.deltaTime / fFadeOutStopTime);	
			if( audioSource[tmpIndex].volume <= 0.0f)
			{
				audioSource[tmpIndex].volume = 0.0f;
				audioSource[tmpIndex].audioSource.Stop();
				audioSource[tmpIndex].loopCount = 0;
			}
			else
			{
				audioSource[tmpIndex].audioSource.volume = audioSource[tmpIndex].volume * fVolume * SettingInfo.shared.fEffectVolume;
			}
		}
		
		// PlayEnd
		for( int i=0;i < audioSource.Length;++i)
		{
			// A null clip means a free slot, so there is nothing to replay or clear.
			if( audioSource[i].audioSource.clip == null)
			{
				continue;
			}
			
			if( !audioSource[i].audioSource.isPlaying)
			{
				if( audioSource[i].loopCount > 0)
				{
					--audioSource[i].loopCount;
					audioSource[i].audioSource.Play();
				}
				else
				{
					ClearSound( i);
				}
			}
			else if( audioSource[i].playObjectBase_MotionChangeThenStop != null)
			{
				// A sound that is still playing is cut off when its bound play object reports a
				// motion change.
				if( audioSource[i].playObjectBase_MotionChangeThenStop.bMotionChangeOccur)
				{
					ClearSound( i);
				}
			}
		}
	}
	
	public void SetFadeIn( float fTime)
	{
		fVolumeFadeDir = 1.0f / fTime;
	}
	
	public void SetFadeOut( float fTime)
	{
		fVolumeFadeDir = -1.0f / fTime;
	}
	
	/// <summary>
	/// Queues every currently playing slot for the fade-out in FixedPlay, with one shared fade time
	/// for all of them.
	/// </summary>
	public void SetCurrentPlayingSound_FadeOutStop( float fTime)
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			if( audioSource[i].audioSource.isPlaying)
			{
				listFadeOutStopIndex.Add( i);	
			}
		}
		
		fFadeOutStopTime = fTime;
	}
	
	public void RemoveIndexInFadeOutStop( int soundIndex)
	{
		listFadeOutStopIndex.Remove( soundIndex);	
	}
	
	void Update () 
	{
		
	}

	void OnLevelWasLoaded()
	{
	}

	void OnDestroy()
	{
		
	}
	
	/// <summary>
	/// Drops the sound bound to the destroyed object if it is playing; a bound sound that has
	/// stopped keeps the reference until FixedPlay clears its slot.
	/// </summary>
	public void OnPlayObjectDestroyed( PlayObjectBase playObjectBase)
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			if( audioSource[i] == null)
			{
				continue;
			}
			
			if( audioSource[i].playObjectBase_MotionChangeThenStop != playObjectBase)
			{
				continue;
			}
			
			if( audioSource[i].audioSource.isPlaying)
			{
				ClearSound( i);
			}
		}
	}
	
	/// <summary>
	/// Returns the first slot playing this clip, or -1 if none is.
	/// </summary>
	public int FindPlayIndexThisClip( AudioClip clip)
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			if( audioSource[i].audioSource.clip == clip && audioSource[i].audioSource.isPlaying)
			{
				return i;
			}
		}
		
		return -1;
	}
}
