// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: UIManager, the input loop that polls the pointer, casts it from the UI cameras and hands it to the control under it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EZCameraSettings
{
	public Camera camera;
	public LayerMask mask = -1;
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		DRAG
	}

	public int actionID;
	public INPUT_EVENT evt;
	public bool active;
	public bool isTap;
	public Vector3 devicePos;
	public Vector3 origPos;
	public Vector3 inputDelta;
	public Ray ray;
	public Ray prevRay;

	// A new press: the pointer keeps its place and rays, the rest starts over under a new action id.
	public void Reset(int id)
	{
		actionID = id;
		evt = INPUT_EVENT.NO_CHANGE;
		active = false;
		isTap = false;
		inputDelta = Vector3.zero;
	}

	// The same pointer seen from another camera: everything but this camera's rays.
	public void Reuse(POINTER_INFO other)
	{
		actionID = other.actionID;
		evt = other.evt;
		active = other.active;
		isTap = other.isTap;
		devicePos = other.devicePos;
		origPos = other.origPos;
		inputDelta = other.inputDelta;
	}
}

public class UIManager : MonoBehaviour
{
	const int MaxPointers = 5;

	protected static UIManager s_Instance;

	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];
	public float dragThreshold = 8f;
	// Kept as set (the shop sets it): input is cast from uiCameras.
	public Camera rayCamera;

	// pointers[camera, pointer]: row 0 is polled, the other rows copy it with their own camera's ray.
	protected POINTER_INFO[,] pointers;
	protected int[] activePointers;
	protected int numActivePointers;
	protected int curActionID;
	protected int lastUpdateFrame = -1;
	protected Vector3 tempVec;
	// No control of the project takes keyboard focus, so nothing sets it and PollKeyboard (called while one has it) has no keys to pass.
	protected IKeyFocusable focusObj;

	EZControl[] m_Pressed = new EZControl[MaxPointers];
	int[] m_PressedCam = new int[MaxPointers];

	public static UIManager instance
	{
		get { return s_Instance; }
	}

	// The cameras come from the scene (the Inspector); without any, the camera on this object or the main one.
	protected virtual void Awake()
	{
		s_Instance = this;
		if (uiCameras == null || uiCameras.Length == 0)
		{
			EZCameraSettings settings = new EZCameraSettings();
			settings.camera = GetComponent<Camera>();
			if (settings.camera == null)
			{
				settings.camera = Camera.main;
			}
			uiCameras = new EZCameraSettings[] { settings };
		}
		pointers = new POINTER_INFO[uiCameras.Length, MaxPointers];
		activePointers = new int[MaxPointers];
	}

	// Each frame: the touches (a pointer per finger) or else the mouse, then every camera's ray, then the controls hit.
	public virtual void Update()
	{
		if (lastUpdateFrame == Time.frameCount)
		{
			return;
		}
		lastUpdateFrame = Time.frameCount;
		numActivePointers = 0;
		Touch[] touches = Input.touches;
		for (int p = 0; p < MaxPointers; p++)
		{
			int found = Array.FindIndex(touches, t => t.fingerId == p);
			if (found < 0 && !pointers[0, p].active)
			{
				continue;
			}
			TouchPhase phase = found < 0 ? TouchPhase.Ended : touches[found].phase;
			Vector3 pos = found < 0 ? pointers[0, p].devicePos : (Vector3)touches[found].position;
			Track(ref pointers[0, p], phase != TouchPhase.Ended && phase != TouchPhase.Canceled, pos);
			activePointers[numActivePointers++] = p;
		}
		if (numActivePointers == 0)
		{
			activePointers[numActivePointers++] = 0;
			PollMouse(ref pointers[0, 0]);
		}
		for (int i = 0; i < numActivePointers; i++)
		{
			int p = activePointers[i];
			for (int c = 1; c < uiCameras.Length; c++)
			{
				if (uiCameras[c].camera != null)
				{
					pointers[c, p].Reuse(pointers[0, p]);
					pointers[c, p].prevRay = pointers[c, p].ray;
					pointers[c, p].ray = uiCameras[c].camera.ScreenPointToRay(pointers[c, p].devicePos);
				}
			}
		}
		if (focusObj != null)
		{
			PollKeyboard();
		}
		DispatchInput();
	}

	protected virtual void PollMouse(ref POINTER_INFO curPtr)
	{
		Track(ref curPtr, Input.GetButton("Fire1"), Input.mousePosition);
	}

	// One pointer's step from down/up and place: PRESS, DRAG or NO_CHANGE while down, TAP or RELEASE on lifting
	// (a tap if it never strayed past dragThreshold pixels), MOVE while up; then its ray from the first camera.
	void Track(ref POINTER_INFO ptr, bool down, Vector3 pos)
	{
		if (down && !ptr.active)
		{
			ptr.Reset(curActionID++);
			ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
			ptr.active = true;
			ptr.isTap = true;
			ptr.origPos = pos;
		}
		else if (ptr.active)
		{
			ptr.evt = !down ? POINTER_INFO.INPUT_EVENT.RELEASE : pos != ptr.devicePos ? POINTER_INFO.INPUT_EVENT.DRAG : POINTER_INFO.INPUT_EVENT.NO_CHANGE;
			tempVec = ptr.origPos - pos;
			if (Mathf.Abs(tempVec.x) > dragThreshold || Mathf.Abs(tempVec.y) > dragThreshold)
			{
				ptr.isTap = false;
			}
			if (!down)
			{
				ptr.active = false;
				if (ptr.isTap)
				{
					ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
				}
			}
		}
		else
		{
			ptr.evt = pos != ptr.devicePos ? POINTER_INFO.INPUT_EVENT.MOVE : POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		}
		ptr.inputDelta = pos - ptr.devicePos;
		ptr.devicePos = pos;
		ptr.prevRay = ptr.ray;
		if (uiCameras.Length > 0 && uiCameras[0].camera != null)
		{
			ptr.ray = uiCameras[0].camera.ScreenPointToRay(pos);
		}
	}

	protected void PollKeyboard()
	{
	}

	// A press goes to the control under the pointer, which then gets the drags and the release; the release is a tap
	// only if the pointer is still over that control.
	protected void DispatchInput()
	{
		for (int i = 0; i < numActivePointers; i++)
		{
			int p = activePointers[i];
			POINTER_INFO.INPUT_EVENT evt = pointers[0, p].evt;
			if (evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				m_Pressed[p] = HitTest(p, out m_PressedCam[p]);
			}
			EZControl target = m_Pressed[p];
			if (target == null || evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || evt == POINTER_INFO.INPUT_EVENT.MOVE)
			{
				continue;
			}
			int cam = Math.Min(m_PressedCam[p], uiCameras.Length - 1);
			if (evt == POINTER_INFO.INPUT_EVENT.TAP || evt == POINTER_INFO.INPUT_EVENT.RELEASE)
			{
				m_Pressed[p] = null;
				int over;
				if (evt == POINTER_INFO.INPUT_EVENT.TAP && HitTest(p, out over) != target)
				{
					pointers[cam, p].evt = POINTER_INFO.INPUT_EVENT.RELEASE;
				}
			}
			target.OnInput(ref pointers[cam, p]);
		}
	}

	// The nearest live, shown control whose collider the pointer's ray crosses, trying the cameras in order
	// (skipping a camera that is off) and only the layers in each camera's mask; a child wins over its parent at the same depth.
	EZControl HitTest(int p, out int cam)
	{
		for (cam = 0; cam < uiCameras.Length; cam++)
		{
			EZCameraSettings settings = uiCameras[cam];
			if (settings == null || settings.camera == null || !settings.camera.enabled || !settings.camera.gameObject.activeInHierarchy)
			{
				continue;
			}
			Ray ray = pointers[cam, p].ray;
			EZControl best = null;
			float bestDistance = float.MaxValue;
			int bestDepth = -1;
			foreach (EZControl control in EZControl.live)
			{
				RaycastHit hit;
				Collider box = control ? control.collider : null;
				if (box == null || !box.enabled || control.IsHidden() || (settings.mask.value & (1 << control.gameObject.layer)) == 0 || !box.Raycast(ray, out hit, float.MaxValue))
				{
					continue;
				}
				float distance = hit.distance;
				UIScrollList list = control.List;
				if (list != null && !list.Shows(hit.point))
				{
					continue;
				}
				int depth = 0;
				for (Transform t = control.transform.parent; t != null; t = t.parent)
				{
					depth++;
				}
				if (distance < bestDistance - 1e-4f || distance <= bestDistance + 1e-4f && depth > bestDepth)
				{
					best = control;
					bestDistance = distance;
					bestDepth = depth;
				}
			}
			if (best != null)
			{
				return best;
			}
		}
		cam = 0;
		return null;
	}

	protected void RemoveCamera(int index)
	{
		List<EZCameraSettings> cameras = new List<EZCameraSettings>(uiCameras);
		cameras.RemoveAt(index);
		POINTER_INFO[,] old = pointers;
		pointers = new POINTER_INFO[cameras.Count, MaxPointers];
		for (int c = 0, from = 0; c < cameras.Count; c++, from++)
		{
			from += from == index ? 1 : 0;
			for (int p = 0; p < MaxPointers; p++)
			{
				pointers[c, p] = old[from, p];
			}
		}
		uiCameras = cameras.ToArray();
		for (int p = 0; p < MaxPointers; p++)
		{
			m_PressedCam[p] = m_PressedCam[p] > index ? m_PressedCam[p] - 1 : m_PressedCam[p] == index ? 0 : m_PressedCam[p];
		}
	}
}
