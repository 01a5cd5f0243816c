/*
 * Tracks sound channels that are playing and forgets those that have finished. It can also stop
 * every tracked channel at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PBDogSoundAniEvent
{
	// 강아지는 4가지 사운드가 랜덤하게 플레이 되므로. 여기서 관리한다.
	protected List<int> listPlayingSound = new List<int>();
	
	public void CheckPlayingSound()
	{
		for(int i = 0; i < listPlayingSound.Count; i++)
		{
			if(SESoundManager.shared.isPlaying(listPlayingSound[i]) == false)
			{
				listPlayingSound.RemoveAt(i);
				// Stepping back after RemoveAt keeps the next element from being skipped.
				i--;
			}	
		}		
	}
	
	public void StopPlayingSound()
	{
		foreach(int iChannel in listPlayingSound)
		{
			SESoundManager.shared.Stop(iChannel);
		}
		listPlayingSound.Clear();		
	}
}
