/*
 * Records a finger ID with its starting touch point and a separately updated moving point.
 */
using UnityEngine;

public class StageFingerZoomInOutInfo
{
    public int fingerID;
    public Vector2 vTouch;
    public Vector2 vMovingTouch;

    public StageFingerZoomInOutInfo( int fingerID_, Vector2 vTouch_ ) {
        fingerID = fingerID_;
        vTouch = vTouch_;
    }
}
