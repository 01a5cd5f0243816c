/*
 * Pinch-to-zoom for the stage: while enabled, it tracks at most two touches. When both are down
 * and one moves, it widens the casting action's focus rect by the ratio of the fingers' starting
 * to current separation and asks the current map to refocus on it. On and Off add and remove the
 * touch handlers under id 230 and reset tracking, so the two calls should be paired.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageFingerZoomInOut : MonoBehaviour {

	private Dictionary<int, StageFingerZoomInOutInfo>	dicFingerID = new Dictionary<int, StageFingerZoomInOutInfo>();

	public static StageFingerZoomInOut shared = null;
	void Awake() { StageFingerZoomInOut.shared = this; }

	public void On() {
		InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, 230, true);
		dicFingerID.Clear();
	}
	public void Off() {
		InputControl.shared.DEL_DelegateMethod(230);
		dicFingerID.Clear();
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch) {
		// A third finger, or a repeat begin for a finger already tracked, is declined by returning
		// false.
		if (dicFingerID.Count >= 2) { return false; }
		if (dicFingerID.ContainsKey(touch.fingerId)) { return false; }
		dicFingerID.Add(touch.fingerId, new StageFingerZoomInOutInfo(touch.fingerId, touch.GetLTScreenPositionRate()));

		return true;
	}

	public void TouchMove(Vector2 vLTPos, BF2Touch touch) {
		if (dicFingerID.ContainsKey(touch.fingerId) == false) { return; }

		// With one finger down its start point follows the finger, so a pinch is measured from
		// where the fingers stood when the second one touched down.
		if (dicFingerID.Count == 1) {
			dicFingerID[touch.fingerId].vMovingTouch = dicFingerID[touch.fingerId].vTouch = touch.GetLTScreenPositionRate();
		}
		else if (dicFingerID.Count == 2) {
			dicFingerID[touch.fingerId].vMovingTouch = touch.GetLTScreenPositionRate();

			Vector2[]	vTouches		= new Vector2[2];
			Vector2[]	vMovingTouches	= new Vector2[2];

			int iIdx = 0;
			// Enumeration order doesn't matter: each index pairs one finger's start and current
			// positions, and the distance between two points is the same either way round.
			foreach(StageFingerZoomInOutInfo fingerInfo in dicFingerID.Values) {
				vTouches		[iIdx] = fingerInfo.vTouch;
				vMovingTouches	[iIdx] = fingerInfo.vMovingTouch;
				iIdx++;
			}

			float fTouchDist		= Vector2.Distance(vTouches		[0], vTouches		[1]);
			float fMovingTouchDist	= Vector2.Distance(vMovingTouches[0], vMovingTouches[1]);

			// Start over current distance: fingers moving from 0.2 to 0.1 apart give 2, doubling
			// the rect's right edge and its height upward from a fixed bottom; spreading the
			// fingers gives below 1, clamped so the view never gets tighter than the casting rect.
			float fDist = fTouchDist / fMovingTouchDist;
			if (fDist <  1.0f) { fDist = 1.0f; }

			SERect sePanCastingFocusRect = (ProAngler.shared.actions[(int)enANGLER_ACTION_STATE.CASTING] as AnglerActionCasting).rcFocusRect;
			sePanCastingFocusRect.right = sePanCastingFocusRect.right * fDist;
			sePanCastingFocusRect.top = sePanCastingFocusRect.bottom - ((sePanCastingFocusRect.bottom - sePanCastingFocusRect.top) * fDist);
			if (sePanCastingFocusRect.top	< 0.0f) { sePanCastingFocusRect.top		= 0.0f; }
			if (sePanCastingFocusRect.right	> 960) { sePanCastingFocusRect.right	= 960; }

			BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(sePanCastingFocusRect, -1000, 0.5f);
		}
	}

	public void TouchEnd(Vector2 vLTPos, BF2Touch touch) {
		// A finger that was never tracked is simply not found by Remove.
		dicFingerID.Remove(touch.fingerId);
	}

	void OnDestroy() {
		shared = null;
		InputControl.shared.DEL_DelegateMethod(230);
	}
}
