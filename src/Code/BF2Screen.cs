using UnityEngine;

// 가상 화면 960 x 640 (좌상단 원점, y 아래 방향).
public static class BF2Screen
{
	const float WIDTH = 960f;
	const float HEIGHT = 640f;

	public static Vector2 center = new Vector2(WIDTH * 0.5f, HEIGHT * 0.5f);

	// 실제 화면 / 가상 화면.
	public static float ScreenRateWidth = 1f;
	public static float ScreenRateHeight = 1f;

	public static void SetScreenRate()
	{
		ScreenRateWidth = Screen.width / WIDTH;
		ScreenRateHeight = Screen.height / HEIGHT;
	}

	public static Vector2 FlipY(Vector2 v)
	{
		return new Vector2(v.x, HEIGHT - v.y);
	}

	// UI 좌표 -> 애니 좌표 (AquariumItemObject.GetItemPositionUI 의 역변환).
	public static void UIAniPosToAniPos(ref Vector2 pos)
	{
		pos.x = pos.x / ScreenRateWidth - center.x;
		pos.y = center.y - pos.y / ScreenRateHeight;
	}

	// 화면 자동 회전: 데스크톱 플레이어는 회전하지 않는다.
	public static void AutoRotateOn()
	{
	}

	public static void AutoRotateOff()
	{
	}
}
