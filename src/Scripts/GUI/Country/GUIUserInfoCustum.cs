/*
 * Root transform for the user info screen. Awake runs the base setup, sets the singleton, inserts
 * itself into PlayObjectRoot's manager at 100000, then adds GUIUserInfo, whose Awake builds its
 * panel under GUIUserInfoCustum.shared, so the singleton must be set first. It also preloads the
 * button click sound, and OnDestroy clears the singleton.
 */
using UnityEngine;

public class GUIUserInfoCustum : BF2Stage_Transform
{
	//==================================================================
	// singleton
	public static GUIUserInfoCustum shared;
	//==================================================================

	protected override void Awake()
	{
		base.Awake();

		//==================================================================
		// singleton
		shared = this;
		//==================================================================

		//==================================================================
		PlayObjectRoot.shared.playObjectManager.Insert(100000, this);
		this.gameObject.AddComponent<GUIUserInfo>();

		// sound preload
		SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
		//==================================================================
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		//==================================================================
		// singleton
		shared = null;
		//==================================================================

	}
}
