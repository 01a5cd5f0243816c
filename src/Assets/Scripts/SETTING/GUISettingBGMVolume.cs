/*
 * Shows the BGM volume icon and up to five level bars, and cycles the volume when the matching
 * area of the settings layout is tapped. The new value is saved to SettingInfo and passed to
 * BGMScript.
 */
using UnityEngine;

public class GUISettingBGMVolume : MonoBehaviour
{
	AnimationPlay						aniIcon;
	/// <summary>
	/// The bars are chained: each bar after the first is a child of the previous one.
	/// </summary>
	AnimationPlay[]						aniVolume			= new AnimationPlay[5];

	void	Awake()
	{
		aniIcon							= AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared, BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 2);
		aniIcon.SetPosition(BF2Screen.center);
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 602);

		int		i, fMULT		= 1;
		for (i = 0; i < aniVolume.Length; i++)
		{
			if (i == 0)
			{
				aniVolume[i]		= AnimationPlay.CreateAnimationPlay(GUISettingCustum.shared, BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 13);
			}
			else
			{
				aniVolume[i]		= AnimationPlay.CreateAnimationPlay(aniVolume[i - 1], BF2FilePath.UI + "OPTION_SETTING_OBJ.ANI", 13);
				aniVolume[i].linkTrackIndex		= -1;
				// Offsets relative to the previous bar alternate between (30,-40) and (-20,-40) as
				// fMULT flips sign.
				aniVolume[i].SetPosition(5.0f + 25.0f * fMULT, -40.0f);

				fMULT					*= -1;
			}
			aniVolume[i].gameObject.SetActive(false);
		}
		// Only the first bar gets a screen position; the others follow it as children.
		aniVolume[0].SetPosition(620, 280);
		aniVolume[0].UpdateAnimationRecursively();


		SetVolume(SettingInfo.shared.fBGMVolume);
	}

	public bool	TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Collision id 102 on the settings layout marks the BGM area.
		if (GUISettingCustum.shared.aniOptionSetting.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == 102)
		{
			SESoundInfo			soundInfo	= SESoundTable.shared.GetPublicSound(enSoundPublicType.UI_BTN_CLICK);
			SESoundManager.shared.PlayClip(soundInfo);

			float			effectVolume		= SettingInfo.shared.fBGMVolume;
			effectVolume			+= 0.2f;
			// Goes up in steps of 0.2 and wraps to 0 once the sum passes 1.0.
			if (effectVolume > 1.0f)											effectVolume					= 0.0f;

			SettingInfo.shared.fBGMVolume		= effectVolume;
			SettingInfo.shared.SaveToLocal();
			SetVolume(effectVolume);
			return true;
		}

		return false;
	}

	void	SetVolume(float fBGMVolume)
	{
		// Shows one bar per full 0.2: 0.6 gives 60 and then 3 bars, while 0.59 gives 2.
		int			nBakeVolume		= (int)(fBGMVolume * 100.0f);
		int			nActive			= nBakeVolume / 20;
		for (int i = 0; i < aniVolume.Length; i++)
		{
			aniVolume[i].gameObject.SetActive(i < nActive);
		}
		// Zero bars sets the icon's end flag.
		aniIcon.bEndAnimation		= nActive == 0;

		//	BGM 볼륨 로직 적용
		if (BGMScript.shared != null)				BGMScript.shared.ChangedSettingInfo();
	}

	void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod(602);
	}
}
