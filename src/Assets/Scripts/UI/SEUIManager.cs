/*
 * Tracks UI screens by type and feeds touch input into the base UIManager pointer pipeline. GetUI
 * loads a missing screen's scene additively and reserves its type so repeated calls don't load it
 * twice; screens then register through AddUI. InputControl touch callbacks queue cloned touches.
 * Update drains that queue one event per pass: it sets bDown and touchInfo, then PollMouse turns
 * them into press, drag, tap, release or move events, which are copied to the other cameras and
 * dispatched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One queued touch; bDown is true for begin and move and false for end.
/// </summary>
public struct stGUITouchEvent
{
	public bool bDown;
	public BF2Touch touchInfo;
	public stGUITouchEvent(bool bDown_, BF2Touch touchInfo_) { bDown = bDown_; touchInfo = touchInfo_;    }
}

public class SEUIManager : UIManager
{
	/// <summary>
	/// Several screens may share a type, and index 0 is the one GetSEUIBase returns by default.
	/// </summary>
	private Dictionary<SEUIType, List<SEUIBase>> DicSEUIManager = new Dictionary<SEUIType, List<SEUIBase>>();
	/// <summary>
	/// Types whose scene GetUI has requested; entries are cleared here only when the type is
	/// removed.
	/// </summary>
	private List<SEUIType> listSEUIReserve = new List<SEUIType>();

	private bool bDown = false;
	/// <summary>
	/// When set, the next TouchBegin is swallowed; each PollMouse call also clears it.
	/// </summary>
	private bool bOnceBlocking = false;
	private BF2Touch touchInfo = new BF2Touch();
	private List<stGUITouchEvent> listGUITouchEvent = new List<stGUITouchEvent>();


	public static SEUIManager shared = null;

	public bool OnceBlocking
	{
		set { bOnceBlocking = value; }
		get { return bOnceBlocking; }
	}


	/// <summary>
	/// Applies the layer to the object and, recursively, to all its descendants.
	/// </summary>
	public static void SetObjectLayer(GameObject go, int layer)
	{
		if (go == null)
			return;

		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			if (child == null)
				continue;

			SetObjectLayer(child.gameObject, layer);
		}
	}

	public bool bIsReserveKeyType(SEUIType type)
	{
		//현재 리저브가 걸린 리스트 타입
		if (listSEUIReserve.Contains(type))
			return true;

		return false;
	}

	public SEUIBase GetSEUIBase(SEUIType type)
	{
		if (DicSEUIManager.ContainsKey(type))
			return DicSEUIManager[type][0];
		return null;
	}

	public SEUIBase GetSEUIBase(SEUIType type, int index)
	{
		if (DicSEUIManager.ContainsKey(type))
			return DicSEUIManager[type][index];
		return null;
	}

	public void AddUI(SEUIType type, SEUIBase uiBase)
	{
		if (!DicSEUIManager.ContainsKey(type))
			DicSEUIManager.Add(type, new List<SEUIBase>());

		DicSEUIManager[type].Add(uiBase);
	}

	public bool IsSEUIReserve(SEUIType type)
	{
		//현재 리저브가 걸린 리스트 타입
		if (listSEUIReserve.Contains(type))
			return true;

		return false;
	}

	public void GetUI(SEUIType type)
	{
		//이미 ui가 로딩중.. 리턴
		if (listSEUIReserve.Contains(type))
			return;

		//존재하지 않으면.. 레벨을 로드한다
		if (!DicSEUIManager.ContainsKey(type))
		{
			// The scene name must match the enum name exactly; for example, FishInfoDialog loads
			// the scene FishInfoDialog.
			Application.LoadLevelAdditive(type.ToString());
			if (type == SEUIType.FishInfoDialog)
				bOnceBlocking = true;

			//로드중이라고 한번더 들어와서 로드를 또박또박 하지를 않는다
			//그래서 리저브에 추가, Create에서 리저브에서 삭제한다
			listSEUIReserve.Add(type);
		}
	}

	/// <summary>
	/// Lets each registered screen clean up its controls first; after the type is dropped, a later
	/// GetUI loads its scene again.
	/// </summary>
	public void RemoveAllControlObject(SEUIType type)
	{
		if (DicSEUIManager.ContainsKey(type))
		{
			foreach (SEUIBase obj in DicSEUIManager[type])
				obj.RemoveAllControlObject();

			DicSEUIManager.Remove(type);
			listSEUIReserve.Remove(type);
		}
	}

	/// <summary>
	/// Unlike RemoveAllControlObject, this drops the type without notifying its screens.
	/// </summary>
	public void RemoveSEUIBase(SEUIType type)
	{
		if (DicSEUIManager.ContainsKey(type))
		{
			DicSEUIManager.Remove(type);
			listSEUIReserve.Remove(type);
		}
	}

	void CheckReleaseAquariumFishInfo(Vector2 vec)
	{
        if (AquariumFishInfo.shared != null)
        {
            AquariumFishInfo.shared.CheckReleaseFishInfo(vec);
        }
	}

	protected override void Awake()
	{
		base.Awake();

		// Routes GUI touch callbacks here; OnDestroy unregisters them.
		InputControl.shared.Set_GUIDelegateMethod(new DelegateMethod_TouchBegin(this.TouchBegin), new DelegateMethod_TouchMove(this.TouchMove), new DelegateMethod_TouchEnd(this.TouchEnd));
	
		shared = this;

		// While a LoadingManager exists, the first UI camera is disabled unless it is the stage
		// camera itself.
		if (LoadingManager.shared != null)
		{
			if (uiCameras[0].camera != StageCamera.shared.camera)
				uiCameras[0].camera.enabled = false;
		}
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// The fish info release check runs even for a touch that ends up blocked; the method
		// returns false either way.
		CheckReleaseAquariumFishInfo(touch.GetLTScreenPositionRate());

		if (bOnceBlocking)
		{
			bOnceBlocking = false;
			return false;
		}
		bDown = true;
		listGUITouchEvent.Add(new stGUITouchEvent(true, touch.Clone()));
		return false;
	}

	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		// touchInfo is the touch that Update applied last, so moves and ends from other fingers
		// are ignored.
		if (touchInfo.fingerId != touch.fingerId)
			return;

		if (!bDown)
			return;

		listGUITouchEvent.Add(new stGUITouchEvent(true, touch.Clone()));
	}

	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if (touchInfo.fingerId != touch.fingerId)
			return;

		bDown = false;
		listGUITouchEvent.Add(new stGUITouchEvent(false, touch.Clone()));
	}

	/// <summary>
	/// Builds a pointer event by comparing the current bDown and touchInfo position with the
	/// pointer's previous state.
	/// </summary>
	protected override void PollMouse(ref POINTER_INFO curPtr)
	{
		bOnceBlocking = false;
		
		if (touchInfo == null)
			return;

		Vector3 vPointerPos = new Vector3(touchInfo.position.x, touchInfo.position.y, 0f);
		if (bDown && curPtr.active)
		{	// Currently pressed for this mouse button
			if (vPointerPos != curPtr.devicePos)
			{	// Moving
				curPtr.evt = POINTER_INFO.INPUT_EVENT.DRAG;
				curPtr.inputDelta = vPointerPos - curPtr.devicePos;
				curPtr.devicePos = vPointerPos;
				if (curPtr.isTap)
				{
					// A tap survives only while the pointer stays within dragThreshold of origPos
					// on both axes. For example, with a threshold of 8, a 10-pixel horizontal
					// shift turns it into a drag.
					tempVec = curPtr.origPos - curPtr.devicePos;
					if (Mathf.Abs(tempVec.x) > dragThreshold || Mathf.Abs(tempVec.y) > dragThreshold)
					{	// Turn off tap, this isn't a drag
						curPtr.isTap = false;
					}
				}
			}
			else
			{	// Remaining down
				curPtr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
				curPtr.inputDelta = Vector3.zero;
			}
		}
		else if (bDown && !curPtr.active)
		{	// Just pressed
			curPtr.Reset(curActionID++);
			curPtr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
			curPtr.active = true;
			curPtr.inputDelta = vPointerPos - curPtr.devicePos;
			curPtr.origPos = vPointerPos;
			curPtr.isTap = true;
		}
		else if (!bDown && curPtr.active)
		{	// Just released
			curPtr.inputDelta = vPointerPos - curPtr.devicePos;
			curPtr.devicePos = vPointerPos;
			if (curPtr.isTap)
			{	// verify the tap was stationary
				tempVec = curPtr.origPos - curPtr.devicePos;
				if (Mathf.Abs(tempVec.x) > dragThreshold || Mathf.Abs(tempVec.y) > dragThreshold)
				{	// Turn off tap, this isn't a drag
					curPtr.isTap = false;
				}
			}
			if (curPtr.isTap)
			{
				curPtr.evt = POINTER_INFO.INPUT_EVENT.TAP;
			}
			else
			{
				curPtr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
			}
			curPtr.active = false;
		}
		else if (!bDown && vPointerPos != curPtr.devicePos)
		{	// Simple move
			curPtr.evt = POINTER_INFO.INPUT_EVENT.MOVE;
			curPtr.inputDelta = vPointerPos - curPtr.devicePos;
			curPtr.devicePos = vPointerPos;
		}
		else
		{	// No change
			curPtr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
			curPtr.inputDelta = Vector3.zero;
		}

		// The position and rays are refreshed whichever branch ran, and the ray always uses the
		// first UI camera.
		curPtr.devicePos = vPointerPos;
		curPtr.prevRay = curPtr.ray;
		curPtr.ray = uiCameras[0].camera.ScreenPointToRay(curPtr.devicePos);
	}

	void OnDestroy()
	{
		shared = null;
		UIManager.s_Instance = null;

		InputControl.shared.Del_GUIDelegateMethod();
	}

	public override void Update()
	{
		// Stops the input pass from running twice in one frame.
		if (lastUpdateFrame == Time.frameCount)
			return;
		lastUpdateFrame = Time.frameCount;

		// Runs at least once, even with an empty queue, and repeats until every queued event is
		// handled this frame. A quick begin then end therefore gives a press on the first pass and
		// a tap or release on the second.
		do
		{
		if (listGUITouchEvent.Count > 0)
		{
			bDown = listGUITouchEvent[0].bDown;
			touchInfo = listGUITouchEvent[0].touchInfo;
			listGUITouchEvent.RemoveAt(0);
		}

		numActivePointers = 1;
		int curPointer = 0;
		activePointers[0] = curPointer;
		PollMouse(ref pointers[0, curPointer]);
				for (int curCam = 1; curCam < uiCameras.Length; curCam++)
				{
					if (uiCameras[curCam].camera == null) {
						RemoveCamera(curCam);
						continue;
					}

            		if (uiCameras[curCam].camera.gameObject.activeSelf == false) continue;
					// Each other active camera gets a copy of pointer 0 with its own ray.
					pointers[curCam, curPointer].Reuse(pointers[0, curPointer]);
					pointers[curCam, curPointer].prevRay = pointers[curCam, curPointer].ray;
					pointers[curCam, curPointer].ray = uiCameras[curCam].camera.ScreenPointToRay(pointers[curCam, curPointer].devicePos);
				}

		if (focusObj != null)
			PollKeyboard();

		DispatchInput();

		} while (listGUITouchEvent.Count > 0);
	}

	/// <summary>
	/// Drops queued touches only; the current bDown and touchInfo stay as they are.
	/// </summary>
	public void RemoveAllTouchEvent()
	{
		listGUITouchEvent.Clear();
	}
}
