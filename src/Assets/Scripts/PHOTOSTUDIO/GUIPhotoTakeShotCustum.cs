/*
 * Sets up the photo-taking stage. It registers with the root play object manager at order 100000,
 * then adds the print, preview, button and achievement reward components.
 */
using UnityEngine;

public class GUIPhotoTakeShotCustum : BF2Stage_Transform
{
	public static GUIPhotoTakeShotCustum shared	= null;

	protected override void Awake()
	{
		base.Awake();
		// shared is set before AddComponent because each added component's Awake runs at once and
		// builds its panel under GUIPhotoTakeShotCustum.shared.
		shared				= this;

		PlayObjectRoot.shared.playObjectManager.Insert(100000, this);

		gameObject.AddComponent<GUIPhotoTakeShotPrint>();
		gameObject.AddComponent<GUIPhotoTakeShotPreview>();

		gameObject.AddComponent<GUIPhotoTakeShotBtns>();

		gameObject.AddComponent<GUIAchievementReward>();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared				= null;
	}
}
