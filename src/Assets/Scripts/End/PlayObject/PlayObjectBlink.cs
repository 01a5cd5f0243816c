/*
 * Makes an object pulse between its color at construction time and a blink color, driven by
 * repeated FixedUpdate calls, and can stop either at once or at the next return to the original
 * color.
 */
using UnityEngine;

public class PlayObjectBlink
{
	protected internal bool bOriginColor = true;

	float fTime;
	float fSpeed;
	float fDirection = -1.0f;

	PlayObjectBase objBlinker;
	Color color, colorBlink;

	bool bEnd = false;

	public PlayObjectBlink(PlayObjectBase objBlinker_, float fSpeed_, Color colorBlink_)
	{
		objBlinker = objBlinker_;
		fSpeed = fSpeed_;
		colorBlink = colorBlink_;
		color = objBlinker.GetColor();
	}

	public void FixedUpdate()
	{
		// After End(false) updates keep running until the cycle reaches the original color, so
		// blinking stops there.
		if(bEnd && bOriginColor) return;

		// fTime runs from 0 toward -fSpeed and back; the ratio is clamped to [-1, 0] and negated
		// into a lerp factor of 0 to 1, so fSpeed 0.5 takes about half a second per half cycle.
		fTime += Time.deltaTime * fDirection;

		bOriginColor = false;

		float time = fTime / fSpeed;
		if(time >= 0)
		{
			time = 0;
			fDirection *= -1.0f;
			bOriginColor = true;
		}
		else if(time <= -1.0f)
		{
			time = -1.0f;
			fDirection *= -1.0f;
		}

		time = -time;
		objBlinker.SetColor(Color.Lerp(color, colorBlink, time));
	}

	public void Start()
	{
		bEnd = false;
	}

	public void End()
	{ End(false); }
	public void End(bool bColorRecover)
	{
		bEnd = true;
		if(bColorRecover)
		{
			bOriginColor = true;
			objBlinker.SetColor(color);
		}
	}
}
