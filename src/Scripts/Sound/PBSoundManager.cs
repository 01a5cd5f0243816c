/*
 * Plays sound clips on a fixed pool of 32 audio objects, each instantiated from a prefab as a
 * child of this object, which persists across scene loads. PlayClip takes a free slot from
 * EmptyIndex and returns its index, and isPlaying and Stop take that index. After each scene load,
 * every source's max distance is set to 2 in the "Pet Shop" scene and to the prefab's value
 * elsewhere.
 */
using UnityEngine;

public class PBSoundManager : MonoBehaviour
{
	public static PBSoundManager shared;

	public Object prefabAudioSource;
	protected static int maxAudioSource = 32;
	protected PBSoundSource[] audioSource = new PBSoundSource[maxAudioSource];
	
	/// <summary>
	/// Slot that PlayClip filled last. It is -1 until the first play, and EmptyIndex starts its
	/// search just after it.
	/// </summary>
	protected int lastUseIndex;
	protected float fDefaultMaxDistance;
	
	void Awake()
	{
		shared = this;
	}
	
	void Start()
	{
		for( int i=0;i < audioSource.Length;++i)
		{
			audioSource[i] = new PBSoundSource();
			audioSource[i].gameObject = (GameObject)(object)UnityEngine.Object.Instantiate( prefabAudioSource);
			audioSource[i].gameObject.transform.parent = transform;
			audioSource[i].gameObject.transform.localPosition = Vector3.zero;
			audioSource[i].audioSource = audioSource[i].gameObject.GetComponent<AudioSource>();
		}
		
		// Every slot comes from the same prefab, so slot 0's max distance serves as the default
		// that OnLevelWasLoaded restores.
		fDefaultMaxDistance = audioSource[0].audioSource.maxDistance;
		
		lastUseIndex = -1;
		
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);	
	}
	
	public bool isPlaying( int index)
	{
		if( index < 0 || index >= audioSource.Length)
		{
			return false;
		}
		
		return audioSource[index].audioSource.isPlaying;
	}
		
	public void Stop( int index)
	{
		if( index < 0 || index >= audioSource.Length)
		{
			return;
		}
		
		audioSource[index].audioSource.Stop();
	}
	
	public void StopClip( AudioClip clip)
	{
		for( int i=0;i< audioSource.Length;++i)
		{
			if( audioSource[i].audioSource.clip == clip)
			{
				audioSource[i].audioSource.Stop();
			}
		}
	}
	
	/// <summary>
	/// Scans round-robin from the slot after lastUseIndex and returns the first source that is not
	/// playing; the slot at lastUseIndex itself is never returned. Example: with lastUseIndex 31
	/// the scan wraps to 0 and runs up to 30, and if all of those are playing the result is -1.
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
			if( !audioSource[tmpIndex].audioSource.isPlaying)
				return tmpIndex;
			
			++tmpIndex;
			
			if( tmpIndex >= audioSource.Length)
				tmpIndex = 0;
		} 
		
		return -1;
	}

	public int PlayClip( AudioClip clip, Vector3 position, bool bLoop, bool bDuplicate)
	{
		// With bDuplicate false, a clip already playing in any slot is refused with -1 rather than
		// started a second time.
		if( !bDuplicate)
		{
			foreach( PBSoundSource tmpSource in audioSource)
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
		audioSource[index].audioSource.transform.position = position;
		audioSource[index].audioSource.Play();
		audioSource[index].audioSource.loop = bLoop;
		
		lastUseIndex = index;

		return lastUseIndex;	
	}
	
	void FixedUpdate()
	{
		transform.position = Vector3.zero;	
	}
	
	void Update () 
	{
		
	}

	void OnLevelWasLoaded()
	{
		float fMaxDistance = 0.0f;
		
		if( Application.loadedLevelName == "Pet Shop")
		{
			fMaxDistance = 2.0f;
		}
		else
		{
			fMaxDistance = fDefaultMaxDistance;
		}
		
		for( int i=0;i < audioSource.Length;++i)
		{
			audioSource[i].audioSource.maxDistance = fMaxDistance;
		}
	}
}
