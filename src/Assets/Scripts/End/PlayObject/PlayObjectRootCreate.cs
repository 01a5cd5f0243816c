using UnityEngine;

public class PlayObjectRootCreate : MonoBehaviour
{
	// Use this for initialization
	void Awake () {
		gameObject.AddComponent<PlayObjectRoot>();
	}
}
