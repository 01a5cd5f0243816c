/*
 * Plays two fixed GUI sound clips, chosen by index, through SESoundManager.
 */
using UnityEngine;

public class BF2Sound
{
	public static void PlayButtonPush()
	{
		SESoundManager.shared.PlayClip(enSoundType.GUI, 28);
	}
	
	public static void PlayBuyItem()
	{
		SESoundManager.shared.PlayClip(enSoundType.GUI, 33);
	}
	
}
