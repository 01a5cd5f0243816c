/*
 * Snapshots a Unity touch into mutable fields and converts its screen position to a 960 by 640
 * reference layout. Positions are scaled by 960/Screen.width and 640/Screen.height. Variants then
 * flip the y axis to a top-left origin, negate that value, centre the origin, or build a square
 * around the point.
 */
using UnityEngine;

public class BF2Touch
{
    public int fingerId;
    public Vector2 position;
    public int tapCount;
    public TouchPhase phase;
    public float time;
    public Vector2 deltaPosition;
    public float deltaTime;
    public float deltaTimeBegan;
    public bool bHitUI;

    public BF2Touch(Touch touch)
    {
        this.touch = touch;
    }
    public BF2Touch()
    {
        ;
    }

    /// <summary>
    /// Assigning a touch copies its fields but records Time.time instead of the touch's own time,
    /// and it resets deltaTimeBegan and bHitUI.
    /// </summary>
    public Touch touch
    {
        set
        {
            fingerId = value.fingerId;
            position = value.position;
            tapCount = value.tapCount;
            phase = value.phase;
            time = Time.time;
            deltaPosition = value.deltaPosition;
            deltaTime = value.deltaTime;
            deltaTimeBegan = 0f;
            bHitUI = false;
        }
    }

    /// <summary>
    /// The copy takes the current Time.time rather than this instance's time.
    /// </summary>
    public BF2Touch Clone()
    {
        return new BF2Touch()
        {
            fingerId = fingerId,
            position = position,
            tapCount = tapCount,
            phase = phase,
            time = Time.time,
            deltaPosition = deltaPosition,
            deltaTime = deltaTime,
            deltaTimeBegan = deltaTimeBegan,
            bHitUI = bHitUI
        };
    }

    /// <summary>
    /// Inverse of GetLTScreenPositionRate. On a 1920 by 1080 screen, the top-left point (480, 320)
    /// maps back to screen position (960, 540).
    /// </summary>
    public static Vector2 GetLTScreenToTouchPos(Vector2 vPos)
    {
        Vector2 vRate = new Vector2(960.0f / Screen.width, 640.0f / Screen.height);
        vRate.Set(vPos.x / vRate.x, -(vPos.y - 640) / vRate.y);
        return vRate;
    }

    public Vector2 GetLTScreenPositionRate()
    {
        Vector2 rate = new Vector2(960.0f / Screen.width, 640.0f / Screen.height);
        // Unity touch y grows upward, so subtracting from 640 puts the origin at the top left. On
        // a 1920 by 1080 screen, touch (960, 540) becomes (480, 320).
        rate.Set(position.x * rate.x, 640f - position.y * rate.y);
        return rate;

    }

    public Vector2 GetLTScreenPositionRateCompareObject()
    {
        Vector2 rate = new Vector2(960.0f / Screen.width, 640.0f / Screen.height);
        rate.Set(position.x * rate.x, (640f - position.y * rate.y) * -1f);
        return rate;

    }

    public SERect GetLTScreenPositionRateRect(float areaRange)
    {
        Vector2 rate = new Vector2(960.0f / Screen.width, 640.0f / Screen.height);
        rate.Set(position.x * rate.x , 640f - position.y * rate.y);
        // The square extends areaRange on each side of the top-left point on both axes.
        return new SERect(rate.x - areaRange, rate.y - areaRange, rate.x + areaRange, rate.y + areaRange);

    }

    public Vector2 GetScreenPositionRate()
    {
        Vector2 rate = new Vector2( 960.0f / Screen.width, 640.0f / Screen.height);
        rate.Set(position.x * rate.x, position.y * rate.y);
        return rate;

    }

    public Vector2 GetUIPositionRate()
    {
        Vector2 rate = new Vector2( 960.0f / Screen.width, 640.0f / Screen.height);
        // Subtracting half the reference size puts (0, 0) at the screen centre, so touch (960,
        // 540) on a 1920 by 1080 screen gives (0, 0).
        rate.Set(position.x * rate.x - 480f, position.y * rate.y - 320f);
        return rate;

    }

    public static Vector2 GetUIPositionRate_Pos(Vector2 pos)
    {
        Vector2 rate = new Vector2(960.0f / Screen.width, 640.0f / Screen.height);
        rate.Set(pos.x * rate.x - 480f, pos.y * rate.y - 320f);
        return rate;

    }
}
