/*
 * Loads the shared popup button sprite file, passing the style as an integer.
 */
using UnityEngine;

public class SEPlayButtonCreate
{
	public static SpritePlay CreateCommonButton_NormalSize(enSEPLAY_BUTTON_STYLE btnStyle) {
		return SpritePlay.CreateSpritePlay(BF2FilePath.BUTTON + "UI_POPUP_BUTTON.ISP", (int)btnStyle);
	}
}
