/*
 * Shows the current language icon. A tap on hit id 103 of the settings layout moves
 * SettingInfo.nLanguage to the next STRING_LANGUAGE value, saves it and updates the icon.
 */
using UnityEngine;

public class GUISettingLanguage : MonoBehaviour
{
	private AnimationPlay	aniIcon;

	void	Awake()
	{
		aniIcon							= AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared, BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 14);
		aniIcon.SetPosition(BF2Screen.center);
		// Registered under key 605, which matches the removal in OnDestroy.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 605);

		SetLanaugae(SettingInfo.shared.nLanguage);
	}

	public bool	TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (GUISettingCustum.shared.aniOptionSetting.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 103)
		{
			SESoundInfo			soundInfo	= SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
			SESoundManager.shared.PlayClip(soundInfo);

			int		nLanguage		= (int)(SettingInfo.shared.nLanguage) + 1;
			// Reaching MAX wraps to HANGUL, so the cycle never stores MAX.
			if (nLanguage == (int)STRING_LANGUAGE.MAX)									nLanguage	= (int)STRING_LANGUAGE.HANGUL;

			SettingInfo.shared.nLanguage		= (STRING_LANGUAGE)nLanguage;
			SettingInfo.shared.SaveToLocal();
			SetLanaugae(SettingInfo.shared.nLanguage);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Maps each language to its icon animation; a value without a case leaves the current icon
	/// unchanged.
	/// </summary>
	void	SetLanaugae(STRING_LANGUAGE nLanguage)
	{
		switch (nLanguage)
		{
		case	STRING_LANGUAGE.HANGUL	: aniIcon.SetAnimation(15);		break;
		case	STRING_LANGUAGE.ENGLISH	: aniIcon.SetAnimation(14);		break;
		case	STRING_LANGUAGE.JAPANESE: aniIcon.SetAnimation(16);		break;
		case	STRING_LANGUAGE.CHINESE	: aniIcon.SetAnimation(33);		break;
		case	STRING_LANGUAGE.CHINESE_TRADITIONAL:	aniIcon.SetAnimation(34);	break;
		}
	}

	void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod(605);
	}
}
