using UnityEngine;

/// <summary>
/// 사운드를 관리한다. .
/// </summary>
public class PBSoundSource
{
	// public으로 선언하여 사용 할 구조체.
	public GameObject		gameObject;
	public AudioSource		audioSource;
}
