/*
 * Sets itself as the shared photo-studio stage, registers with the object manager, then adds
 * GUIPhotoStudioMain, whose Awake builds its UI under it.
 */
using UnityEngine;

public class GUIPhotoStudioCustum : BF2Stage_Transform
{
	#region Client
	public static GUIPhotoStudioCustum shared;
	#endregion

	#region implement monobehaviour
	protected override void Awake()
	{
		base.Awake();
		shared = this;
		PlayObjectRoot.shared.playObjectManager.Insert(100000, this);
		gameObject.AddComponent<GUIPhotoStudioMain>();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}
	#endregion
}
