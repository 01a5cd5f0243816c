/*
 * Shows the effect volume icon and up to five level bars. A tap on hit id 101 of the settings
 * layout raises the effect volume by 0.2, wrapping to 0 past 1.0, saves it to SettingInfo and
 * redraws the bars.
 */
using UnityEngine;

public class GUISettingEffectVolume : MonoBehaviour
{
	AnimationPlay						aniIcon;
	AnimationPlay[]						aniVolume			= new AnimationPlay[5];

	void	Awake()
	{
		aniIcon							= AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared, BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 0);
		aniIcon.SetPosition(BF2Screen.center);
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 601);

		// Each bar after the first is created as a child of the previous bar and offset by
		// (30,-40) or (-20,-40) in turn as nMULT flips sign.
		int		i, nMULT = 1;
		for (i = 0; i < aniVolume.Length; i++)
		{
			if (i == 0)
			{
				aniVolume[i]		= AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared, BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 12);
			}
			else
			{
				aniVolume[i]		= AnimationPlay.CreateAnimationPlay(aniVolume[i - 1], BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 12);
				aniVolume[i].linkTrackIndex		= -1;
				aniVolume[i].SetPosition(5.0f + 25.0f * nMULT, -40.0f);

				nMULT					*= -1;
			}
			aniVolume[i].gameObject.SetActive(false);
		}
		// Only the first bar is placed on screen; the rest follow it as children.
		aniVolume[0].SetPosition(400, 240);
		aniVolume[0].UpdateAnimationRecursively();

		SetVolume(SettingInfo.shared.fEffectVolume);
	}

	public bool	TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (GUISettingCustum.shared.aniOptionSetting.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 101)
		{
			float			effectVolume		= SettingInfo.shared.fEffectVolume;
			effectVolume			+= 0.2f;
			// The value climbs five steps to about 1.0, and the next tap brings it back to 0.
			if (effectVolume > 1.0f)											effectVolume					= 0.0f;

			SettingInfo.shared.fEffectVolume	= effectVolume;
			SettingInfo.shared.SaveToLocal();
			SetVolume(effectVolume);

			SESoundInfo			soundInfo	= SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
			SESoundManager.shared.PlayClip(soundInfo);

			return true;
		}

		return false;
	}

	void	SetVolume(float fEffectVolume)
	{
		// The number of bars is the whole percent divided by 20: 0.4 gives 40, so 2 bars.
		int			nBakeVolume		= (int)(fEffectVolume * 100.0f);
		int			nActive			= nBakeVolume / 20;
		for (int i = 0; i < aniVolume.Length; i++)
		{
			aniVolume[i].gameObject.SetActive(i < nActive);
		}
		// With no bars, meaning muted, the icon's end flag is set.
		aniIcon.bEndAnimation		= nActive == 0;
	}

	void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod(601);
	}
}
