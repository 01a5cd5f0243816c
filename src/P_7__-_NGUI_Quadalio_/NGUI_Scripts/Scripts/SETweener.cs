/*
 * Holds a single smoothing speed constant with the value four.
 */
using UnityEngine;

public enum SMOOTH_SPEED
{
	VALUE = 4,
}
