using UnityEngine;

public static class BF2Math
{
	public static bool InRange(int value, int min, int max)
	{
		return (min <= value && value <= max);
	}

	public static bool InRange(long value, long min, long max)
	{
		return (min <= value && value <= max);
	}

	public static bool InRange(float value, float min, float max)
	{
		return (min <= value && value <= max);
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}

	// 각도(degree)만큼 회전. Matrix2D.SetRotate 와 같은 방향.
	public static void v2Rotate(ref Vector2 v, float fAngle)
	{
		float rad = fAngle * Mathf.Deg2Rad;
		float c = Mathf.Cos(rad);
		float s = Mathf.Sin(rad);
		float x = v.x * c - v.y * s;
		float y = v.x * s + v.y * c;
		v.x = x;
		v.y = y;
	}

	// 0 ~ 360 (degree)
	public static float GetAngle(Vector2 v)
	{
		float fAngle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		if (fAngle < 0f)
		{
			fAngle += 360f;
		}
		return fAngle;
	}

	public static bool PtInRect(Vector2 pt, Rect rect)
	{
		return (rect.xMin <= pt.x && pt.x <= rect.xMax && rect.yMin <= pt.y && pt.y <= rect.yMax);
	}

	// 선분 a1-a2 와 선분 b1-b2 가 교차하는가.
	public static bool EvalIntersectLine(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		float d1 = Cross(b2 - b1, a1 - b1);
		float d2 = Cross(b2 - b1, a2 - b1);
		float d3 = Cross(a2 - a1, b1 - a1);
		float d4 = Cross(a2 - a1, b2 - a1);

		if (d1 == 0f && d2 == 0f && d3 == 0f && d4 == 0f)
		{
			// 한 직선 위: 범위가 겹치는가.
			return (Mathf.Min(a1.x, a2.x) <= Mathf.Max(b1.x, b2.x) && Mathf.Min(b1.x, b2.x) <= Mathf.Max(a1.x, a2.x) &&
					Mathf.Min(a1.y, a2.y) <= Mathf.Max(b1.y, b2.y) && Mathf.Min(b1.y, b2.y) <= Mathf.Max(a1.y, a2.y));
		}

		return (d1 * d2 <= 0f && d3 * d4 <= 0f);
	}

	static float Cross(Vector2 a, Vector2 b)
	{
		return a.x * b.y - a.y * b.x;
	}

	// 직선(point1, point2)과 원(center, radius)의 교점. 교점의 수를 돌려준다.
	public static int FindLineCircleIntersections(Vector2 center, float radius, Vector2 point1, Vector2 point2,
												  out Vector2 intersection1, out Vector2 intersection2)
	{
		float dx = point2.x - point1.x;
		float dy = point2.y - point1.y;

		float A = dx * dx + dy * dy;
		float B = 2 * (dx * (point1.x - center.x) + dy * (point1.y - center.y));
		float C = (point1.x - center.x) * (point1.x - center.x) + (point1.y - center.y) * (point1.y - center.y) - radius * radius;

		float det = B * B - 4 * A * C;
		if ((A <= 0.0000001f) || (det < 0))
		{
			intersection1 = new Vector2(float.NaN, float.NaN);
			intersection2 = new Vector2(float.NaN, float.NaN);
			return 0;
		}
		else if (det == 0)
		{
			float t = -B / (2 * A);
			intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
			intersection2 = new Vector2(float.NaN, float.NaN);
			return 1;
		}
		else
		{
			float t = (-B + Mathf.Sqrt(det)) / (2 * A);
			intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
			t = (-B - Mathf.Sqrt(det)) / (2 * A);
			intersection2 = new Vector2(point1.x + t * dx, point1.y + t * dy);
			return 2;
		}
	}

	// 피트 -> 표시 길이 (CELL_SIZE.GetLocalizeLengthFromLB 와 같은 규칙).
	public static float LocalizeLengthForFeet(float fFeet)
	{
		if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL) return fFeet;

		return fFeet * CELL_SIZE.FEET_TO_METER;
	}

	// 표시 길이 -> 피트.
	public static float FeetLengthForLocalize(float fLength)
	{
		if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL) return fLength;

		return fLength / CELL_SIZE.FEET_TO_METER;
	}
}
