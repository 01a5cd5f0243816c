/*
 * Sets up the settings stage. It registers with the root play object manager, creates the option
 * layout animation whose hit ids the setting components test, and adds those components. Each
 * fixed update it also asks MultiplayData to check for and show a match request.
 */
using UnityEngine;

public class GUISettingCustum : BF2Stage_Transform
{
	public static GUISettingCustum	shared					= null;

	public AnimationPlay			aniOptionSetting;

	protected override void Awake()
	{
		base.Awake();
		// shared is set before the components are added because each one's Awake runs immediately
		// and attaches its icons to GUISettingCustum.shared.
		shared				= this;

		PlayObjectRoot.shared.playObjectManager.Insert(100000, this);

		aniOptionSetting	= AnimationPlay.CreateAnimationPlay(this, BF2FilePath.UI + "OPTION_SETTING.ANI", 0);
		aniOptionSetting.SetPosition(480, 320);

		gameObject.AddComponent<GUISettingEffectVolume>();
		gameObject.AddComponent<GUISettingBGMVolume>();
		gameObject.AddComponent<GUISettingVibration>();
		gameObject.AddComponent<GUISettingRightHand>();
		gameObject.AddComponent<GUISettingLanguage>();
		gameObject.AddComponent<GUISettingTwoHandPlay>();

		SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
	}

	void FixedUpdate()
	{
		MultiplayData.shared.CheckRequestMatchingAndShow();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared				= null;
	}
}
