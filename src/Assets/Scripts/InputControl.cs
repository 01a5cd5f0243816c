/*
 * Routes screen touches, the Escape key and idle timing to handlers that other code registers
 * under integer layer indices. LateUpdate copies each frame's touches into a cache, or adds null
 * when there are none. The next Update passes each cached entry to TouchProcess. On Began, every
 * "always" handler is called first. Then the first override or ordinary handler that returns true,
 * or the GUI delegate when a UI camera ray hits, claims the finger in DicTouch. Later Move and End
 * calls for that finger go only to the claiming handler, plus the always handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputControl : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one returned.
	/// </summary>
	public static InputControl shared = null;
	
	/// <summary>
	/// True only while Update is draining the touch cache.
	/// </summary>
	public bool bTouchProcessing = false;
	
	/// <summary>
	/// Kept sorted by ascending layer index with no duplicates, so lower indices get the first
	/// chance to claim a Began touch.
	/// </summary>
	static public List<DelegateMethod> listDelegateMethod = new List<DelegateMethod>();
	/// <summary>
	/// Appended in registration order rather than sorted. Every entry sees every touch phase and
	/// never claims a finger.
	/// </summary>
	static public List<DelegateMethod> listDelegateMethod_Always = new List<DelegateMethod>();
	static public List<DelegateMethod> listDelegateMethod_Override_GUI =  new List<DelegateMethod>();
	
	/// <summary>
	/// Maps a fingerId to the handler that returned true on that finger's Began. A new claim for
	/// the same finger replaces the old one.
	/// </summary>
	Dictionary<int, DelegateMethod> DicTouch = new Dictionary<int, DelegateMethod>();
	
	UIManager UIMgr;
	
	/// <summary>
	/// int.MinValue means no exclusive layer. Any other value limits the always and ordinary lists
	/// to that single layer, but not the override list or the GUI delegate.
	/// </summary>
	int iExclusiveLayer = int.MinValue;
	
	/// <summary>
	/// Reference size divided by screen size; a 1920x1280 screen gives (0.5, 0.5).
	/// </summary>
	Vector3 vScreenScaleFactor = Vector3.zero;

	BF2Touch prevTouch = new BF2Touch();
	
	/// <summary>
	/// Filled in LateUpdate and emptied at the end of the next Update.
	/// </summary>
	List<BF2Touch> listTouchCache = new List<BF2Touch>();

	/// <summary>
	/// The last cached entry of the latest LateUpdate. It is null on frames without touches.
	/// </summary>
	public BF2Touch lastTouch = new BF2Touch();
	
	public Vector2 MousePosition  { get { return new Vector2(Input.mousePosition.x, Input.mousePosition.y); }}
	
	/// <summary>
	/// Receives a Began touch only when a UI camera raycast hit; it is not filtered by the
	/// exclusive layer.
	/// </summary>
	protected DelegateMethod guiDeleMethod = new DelegateMethod();

	public float WatchIdleTime {
		get {
			return fWatchIdleTime;
		}
		set {
			fWatchIdleTime = value;
		}
	}
	
	float fIdleTime;
	public float IdleTime {
		get {
			return fIdleTime;
		}
	}
	
	float fWatchIdleTime = 0.0f;
	
	float fPrevBeganTime = 0.0f;
	
	public void ExclusiveLayer(int iExclusiveLayer_)
	{
		iExclusiveLayer = iExclusiveLayer_;
	}
	
	public void UnExclusiveLayer()
	{
		iExclusiveLayer = int.MinValue;
	}

	/// <summary>
	/// The handler lists are static, so InitDelegateMethod drops every registration made before
	/// this Awake runs.
	/// </summary>
	void Awake()
	{
		shared = this;
		InitDelegateMethod();
		InitInputScaleFactor();
		DontDestroyOnLoad(this);
		
	}
	
	void Start()
	{
	}
	
	/// <summary>
	/// A new scene always starts without an exclusive layer.
	/// </summary>
	void OnLevelWasLoaded()
	{
		UnExclusiveLayer();
	}

	void InitInputScaleFactor()
	{
		Vector3 vScreenSize = new Vector3(960f, 640f, 0f);
		vScreenScaleFactor = new Vector3(vScreenSize.x/Screen.width, vScreenSize.y/Screen.height, 0f);
	}
	
	void InitDelegateMethod()
	{
		listDelegateMethod.Clear();
		listDelegateMethod_Always.Clear();
		listDelegateMethod_Override_GUI.Clear();
		
		Del_GUIDelegateMethod();	
	}
	
	int inputDisableCountExceptDialog = 0;
	
	/// <summary>
	/// Counted, so nested calls need matching Enable calls. Only the first call registers the
	/// blocking handler at layer -89999.
	/// </summary>
	public void InputDisableExceptDialog()
	{
		inputDisableCountExceptDialog++;
		if(inputDisableCountExceptDialog == 1)
			ADD_DelegateMethod(DelegateMethod_TouchBegin_DisableInput_ExceptDialog, null, null, -89999);
	}
	
	/// <summary>
	/// The removal is deferred until the next TouchProcess. Extra Enable calls clamp the count at
	/// zero.
	/// </summary>
	public void InputEnableExceptDialog()
	{
		inputDisableCountExceptDialog--;
		if(inputDisableCountExceptDialog <= 0)
		{
			DEL_DelegateMethod(-89999);
			inputDisableCountExceptDialog = 0;
		}
	}
	
	/// <summary>
	/// Returning true claims every Began touch that reaches this layer, so ordinary layers with
	/// higher indices never see it. Always handlers, override handlers and UI hits are unaffected.
	/// </summary>
	bool DelegateMethod_TouchBegin_DisableInput_ExceptDialog(Vector2 vLTPos, BF2Touch touch)
	{
		return true;
	}
	
	int inputDisableCount = 0;
	
	/// <summary>
	/// While the count is above zero, Update skips Escape handling and TouchProcess returns after
	/// applying pending deletions.
	/// </summary>
	public void InputDisable()
	{
		inputDisableCount++;
	}
	
	public void InputEnable()
	{
		inputDisableCount--;
		if(inputDisableCount <= 0)
			inputDisableCount = 0;
	}
	
	public void Set_GUIDelegateMethod(DelegateMethod_TouchBegin deleBeginMethod, DelegateMethod_TouchMove deleMoveMethod, DelegateMethod_TouchEnd deleEndMethod)
	{
		guiDeleMethod.deleTouchBegin = deleBeginMethod;
		guiDeleMethod.deleTouchMove = deleMoveMethod;
		guiDeleMethod.deleTouchEnd = deleEndMethod;
	}
	
	public void Del_GUIDelegateMethod()
	{
		guiDeleMethod.deleTouchBegin = null;
		guiDeleMethod.deleTouchMove = null;
		guiDeleMethod.deleTouchEnd = null;
	}
	
	static public List<DelegateMethod__BackPressed> listDelegateMethod_BackPressed = new List<DelegateMethod__BackPressed>();
	
	static public List<DelegateMethod__BackPressed> listReserve_DeleteDelegate_BackPressed = new List<DelegateMethod__BackPressed>();

	/// <summary>
	/// Inserted in ascending layer order. For example, with layers 1 and 5 present, a new layer 3
	/// goes at position 1; a second layer 3 is logged and ignored.
	/// </summary>
	public void ADD_DelegateMethod_BackPressed(DelegateMethod_BackPressed deleBackPressed, int iLayerIndex)
	{
		DelegateMethod__BackPressed pMethod_BackPressed = new DelegateMethod__BackPressed();
		pMethod_BackPressed.deleBackPressed = deleBackPressed;
		pMethod_BackPressed.iLayerIndex = iLayerIndex;
		
		int iOrder = 0;
		foreach(DelegateMethod__BackPressed del in listDelegateMethod_BackPressed)
		{
			if (iLayerIndex < del.iLayerIndex)
				break;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				Debug.LogWarning("[InputControl]Duplicate Layer ID " + del.iLayerIndex);
				return;
			}
			
			iOrder++;
		}
		
		listDelegateMethod_BackPressed.Insert(iOrder, pMethod_BackPressed);
	}
	
	/// <summary>
	/// Only queues the entry, because Update may be enumerating the back-pressed list. The removal
	/// happens in the next TouchProcess.
	/// </summary>
	public void DEL_DelegateMethod_BackPressed(int iLayerIndex)
	{
		foreach(DelegateMethod__BackPressed del in listDelegateMethod_BackPressed)
		{
			if (iLayerIndex < del.iLayerIndex)
				break;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				listReserve_DeleteDelegate_BackPressed.Add(del);
				break;
			}
		}		
	}
	
	public void ADD_DelegateMethod(DelegateMethod_TouchBegin deleBeginMethod, DelegateMethod_TouchMove deleMoveMethod, DelegateMethod_TouchEnd deleEndMethod, int iLayerIndex)
	{
		ADD_DelegateMethod(deleBeginMethod, deleMoveMethod, deleEndMethod, iLayerIndex, false);
	}
	
	public void ADD_DelegateMethod(DelegateMethod_TouchBegin deleBeginMethod, DelegateMethod_TouchMove deleMoveMethod, DelegateMethod_TouchEnd deleEndMethod, int iLayerIndex, bool bMultiTouchEnable)
	{
		ADD_DelegateMethod(deleBeginMethod, deleMoveMethod, deleEndMethod, iLayerIndex, bMultiTouchEnable, false);
	}
	
	/// <summary>
	/// Same sorted, duplicate-rejecting insert as the ordinary list. Duplicates are checked only
	/// within this list.
	/// </summary>
	public void ADD_DelegateMethod_Override_GUI(DelegateMethod_TouchBegin deleBeginMethod, DelegateMethod_TouchMove deleMoveMethod, DelegateMethod_TouchEnd deleEndMethod, int iLayerIndex, bool bMultiTouchEnable = false)
	{
		DelegateMethod pMethod = new DelegateMethod();
		pMethod.deleTouchBegin = deleBeginMethod;
		pMethod.deleTouchMove = deleMoveMethod;
		pMethod.deleTouchEnd = deleEndMethod;
		pMethod.iLayerIndex = iLayerIndex;
		pMethod.bLayerActive = true;
		pMethod.bMultiTouch = bMultiTouchEnable;
		
		int iOrder = 0;
		foreach(DelegateMethod del in listDelegateMethod_Override_GUI)
		{
			if (iLayerIndex < del.iLayerIndex)
				break;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				Debug.LogWarning("[InputControl]Duplicate Layer ID " + del.iLayerIndex);
				return;
			}
			
			iOrder++;
		}
		
		listDelegateMethod_Override_GUI.Insert(iOrder, pMethod);
	}
	
	/// <summary>
	/// A layer already queued for deletion counts as absent. Only the ordinary list is searched,
	/// not the always list.
	/// </summary>
	public bool IsContain_DelegateMethod(int iLayerIndex)
	{
		foreach(DelegateMethod del in listReserve_DeleteDelegate)
		{
			if ( iLayerIndex == del.iLayerIndex)
				return false;
		}
		
		foreach(DelegateMethod del in listDelegateMethod)
		{
			if (iLayerIndex == del.iLayerIndex)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Duplicate layer indices are rejected across both the ordinary and always lists. iOrder is
	/// the sorted insert position in the ordinary list.
	/// </summary>
	public void ADD_DelegateMethod(DelegateMethod_TouchBegin deleBeginMethod, DelegateMethod_TouchMove deleMoveMethod, DelegateMethod_TouchEnd deleEndMethod, int iLayerIndex, bool bMultiTouchEnable, bool bAlwaysHandling)
	{
		DelegateMethod pMethod = new DelegateMethod();
		pMethod.deleTouchBegin = deleBeginMethod;
		pMethod.deleTouchMove = deleMoveMethod;
		pMethod.deleTouchEnd = deleEndMethod;
		pMethod.iLayerIndex = iLayerIndex;
		pMethod.bLayerActive = true;
		pMethod.bMultiTouch = bMultiTouchEnable;
		
		int iOrder = 0;
		foreach(DelegateMethod del in listDelegateMethod)
		{
			if (iLayerIndex < del.iLayerIndex)
				break;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				Debug.LogWarning("[InputControl]Duplicate Layer ID " + del.iLayerIndex);
				return;
			}
			
			iOrder++;
		}
		
		// The always list is unsorted, so the scan uses continue instead of break and must visit
		// every entry.
		foreach(DelegateMethod del in listDelegateMethod_Always)
		{
			if (iLayerIndex < del.iLayerIndex)
				continue;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				Debug.LogWarning("[InputControl]Duplicate Layer ID " + del.iLayerIndex);
				return;
			}
		}
		
		if (bAlwaysHandling == false)
			listDelegateMethod.Insert(iOrder, pMethod);
		else
			listDelegateMethod_Always.Add(pMethod);
	}
	
	/// <summary>
	/// Pending deletions for both touch lists, applied at the start of the next TouchProcess so
	/// handlers can unregister while dispatch is running.
	/// </summary>
	static public List<DelegateMethod> listReserve_DeleteDelegate = new List<DelegateMethod>();
	
	
	/// <summary>
	/// Unlike the ordinary lists, this removes immediately. The break right after Remove stops the
	/// enumerator before it advances over the changed list.
	/// </summary>
	public void DEL_DelegateMethod_Override_GUI(int iLayerIndex)
	{
		foreach(DelegateMethod del in listDelegateMethod_Override_GUI)
		{
			if (iLayerIndex < del.iLayerIndex)
				break;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				listDelegateMethod_Override_GUI.Remove(del);
				break;
			}
			
		}
	}

	void DEL_DelegateMethod_BackPressed_Apply(DelegateMethod__BackPressed dele)
	{
		foreach(DelegateMethod__BackPressed del in listDelegateMethod_BackPressed)
		{
			if (dele == del)
			{
				listDelegateMethod_BackPressed.Remove(del);
				break;
			}
		}		
	}
	
	/// <summary>
	/// Also drops the DicTouch entry that points at the removed handler, so a finger it claimed
	/// gets no further Move or End calls.
	/// </summary>
	void DEL_DelegateMethod_Apply(DelegateMethod dele)
	{
		foreach(DelegateMethod del in listDelegateMethod)
		{
			if (dele == del)
			{
				foreach(KeyValuePair<int,DelegateMethod> pair in DicTouch)
				{
					if(pair.Value == del)
					{
						DicTouch.Remove(pair.Key);
						break;
					}
				}
				
				listDelegateMethod.Remove(del);
				break;
			}
		}
		
		foreach(DelegateMethod del in listDelegateMethod_Always)
		{
			if (dele == del)
			{
				listDelegateMethod_Always.Remove(del);
				break;
			}
		}
	}

	/// <summary>
	/// Queues the matching entry from each list. The always scan visits every entry because that
	/// list is unsorted.
	/// </summary>
	public void DEL_DelegateMethod(int iLayerIndex)
	{
		foreach(DelegateMethod del in listDelegateMethod)
		{
			if (iLayerIndex < del.iLayerIndex)
				break;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				listReserve_DeleteDelegate.Add(del);
				break;
			}
			
		}
		
		foreach(DelegateMethod del in listDelegateMethod_Always)
		{
			if (iLayerIndex < del.iLayerIndex)
				continue;
			
			if (iLayerIndex == del.iLayerIndex)
			{
				listReserve_DeleteDelegate.Add(del);
				break;
			}
			
		}
	}
	
	/// <summary>
	/// Flips y against a 640-unit height; y = 100 becomes 540, and x is unchanged.
	/// </summary>
	protected Vector2 ConvertTouchPosToTopLeftPos(Vector2 vPos)
	{
		Vector2 vRetPos = vPos;
		
		vRetPos.y = 640f - vPos.y;
		
		return vRetPos;
	}
	
	void OnEnable()
	{
	}
	
	public void CountWatchIdleTime()
	{
		fWatchIdleTime += Time.deltaTime;
	}
	
	public void CountWatchIdleTimeReset()
	{
		fWatchIdleTime = 0.0f;
	}

	void CountIdleTime()
	{
		fIdleTime += Time.deltaTime;
	}
	
	void CountIdleTeimReset()
	{
		fIdleTime = 0.0f;
	}
	
	/// <summary>
	/// Builds a touch from the mouse, always with fingerId 0. Stationary versus Moved depends on
	/// whether prevTouch still has the current mouse position.
	/// </summary>
	BF2Touch GetTouchInEditor()
	{
		BF2Touch touch = new BF2Touch();
		touch.fingerId = 0;
		touch.position = MousePosition; 
		touch.tapCount = 1;
		touch.time = Time.time;
		
		// Ended wins over Began when the button goes up and down in the same frame. With no button
		// activity, phase keeps its default.
		if (Input.GetButtonUp("Fire1"))
			touch.phase = TouchPhase.Ended;
		else if (Input.GetButtonDown("Fire1"))
			touch.phase = TouchPhase.Began;
		else if (Input.GetButton("Fire1"))
		{
			if (prevTouch.position == (Vector2)Input.mousePosition)
				touch.phase = TouchPhase.Stationary;
			else
				touch.phase = TouchPhase.Moved;
		}
		
		return touch;
	}
	
	void Update()
	{
		bTouchProcessing = true;
		
		if(inputDisableCount <= 0)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// The waiting-response check acts as a gate: when it returns true, back handlers
				// are skipped.
				if (GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null) == false)
				{
					// Handlers run in ascending layer order until one returns true. A
					// NullReferenceException is logged, and the loop moves on to the next layer.
					foreach(DelegateMethod__BackPressed pMethod in listDelegateMethod_BackPressed)
					{
						try
						{
							if (pMethod.deleBackPressed())
								break;
						}
						catch(System.NullReferenceException e)
						{
							Debug.LogError("listDelegateMethod_BackPressed Error : " + pMethod.iLayerIndex + " reason = " + e.ToString());
						}
					}
				}
			}
		}
		
		// Processes the touches cached by the previous LateUpdate, one frame after they were read.
		for (int i = 0; i<listTouchCache.Count; i++)
		{
			TouchProcess(listTouchCache[i]);
		}
		listTouchCache.Clear();
		
		bTouchProcessing = false;
	}
	
	public void TouchProcess(BF2Touch touch)
	{
		// Queued deletions are applied here, before any dispatch, even when input is disabled.
		foreach(DelegateMethod__BackPressed pMethod in listReserve_DeleteDelegate_BackPressed)
		{
			DEL_DelegateMethod_BackPressed_Apply(pMethod);
		}
		listReserve_DeleteDelegate_BackPressed.Clear();
		
		foreach(DelegateMethod pMethod in listReserve_DeleteDelegate)
		{
			DEL_DelegateMethod_Apply(pMethod);
		}
		listReserve_DeleteDelegate.Clear();

		if(inputDisableCount > 0)
			return;

		// A null entry (a frame with no touches) or a blocking gate cancels all finger claims.
		if((touch == null) || GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null))
		{
			if(DicTouch.Count > 0)
				DicTouch.Clear();
			
			return;
		}

		Vector2 vPos = ConvertTouchPosToTopLeftPos(touch.position);
		
		if (touch.phase == TouchPhase.Began)
		{
			float time = Time.time;
			// Time since the previous Began; a Began at 12.5 s after one at 12.2 s gives 0.3.
			touch.deltaTimeBegan = time - fPrevBeganTime;
			fPrevBeganTime = time;

			bool bGUIprocess = true;

			if(bGUIprocess)
			{
				// bHitUI becomes true on the first UI camera whose ray hits something in that
				// camera's mask.
				if(SEUIManager.shared != null)
				{
					RaycastHit hitInfo = new RaycastHit();
                    foreach(EZCameraSettings setting in SEUIManager.shared.uiCameras)
                    {
						if(setting.camera != null)
	                    {
	                        touch.bHitUI = Physics.Raycast(setting.camera.ScreenPointToRay(Input.mousePosition), out hitInfo, Mathf.Infinity, setting.mask);
	                        if(touch.bHitUI)
	                            break;
	                    }
                    }
				}

				// Iterates over a copy, so handlers can register or unregister during the call.
				// The return value is ignored, and one failing handler does not stop the others.
				DelegateMethod[] listHandler = listDelegateMethod_Always.ToArray();
				for (int i = 0; i<listHandler.Length; i++)
				{
					if(GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null))
						break; 
					
					DelegateMethod delegateMethod = listHandler[i];
					
					if ((iExclusiveLayer != int.MinValue) && (iExclusiveLayer != delegateMethod.iLayerIndex))
						continue;
					
					try
					{
						if (delegateMethod.deleTouchBegin != null)
							delegateMethod.deleTouchBegin(vPos, touch);
					}
					catch
					{
						Debug.LogError("listDelegateMethod_Always Error : " + delegateMethod.iLayerIndex);
					}
				}
				
				listHandler = listDelegateMethod_Override_GUI.ToArray();
				BF2Touch GUIHandlingTouch = touch.Clone();
				// Only the cloned touch is shifted; on a 960x640 screen, (480, 320) becomes (0,
				// 640). vPos stays unshifted, and later Move and End calls receive the original
				// touch.
				GUIHandlingTouch.position.x -= Screen.width / 2f;
				GUIHandlingTouch.position.y += Screen.height / 2f;
				for (int i = 0; i<listHandler.Length; i++)
				{
					if(GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null))
						break;
					
					DelegateMethod delegateMethod = listHandler[i];
					
					try
					{
						if (delegateMethod.deleTouchBegin != null)
						{
							// The first override handler that returns true claims the finger and
							// ends all further Began dispatch, including the GUI delegate and the
							// ordinary list.
							if (delegateMethod.deleTouchBegin(vPos, GUIHandlingTouch))
							{
								if(DicTouch.ContainsKey(GUIHandlingTouch.fingerId))
									DicTouch.Remove(GUIHandlingTouch.fingerId);
								
								DicTouch.Add(GUIHandlingTouch.fingerId, delegateMethod);
								
								return;
							}
						}
					}
					catch(System.Exception e)
					{
						Debug.LogError("listDelegateMethod_Override_GUI Error : " + delegateMethod.iLayerIndex + " reason = " + e.ToString());
					}
				}
				
				// A UI hit hands the finger to the GUI delegate and skips the ordinary layers
				// entirely.
				if(touch.bHitUI)
				{
					if(GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null) == false)
					{
						try
						{
							guiDeleMethod.deleTouchBegin(vPos, touch);
							
							if(DicTouch.ContainsKey(touch.fingerId))
								DicTouch.Remove(touch.fingerId);
							
							DicTouch.Add(touch.fingerId, guiDeleMethod);
						}
						catch
						{
							Debug.LogError("guiDeleMethod Error : " + guiDeleMethod.iLayerIndex);
						}
					}
				}

				if(touch.bHitUI == false)
				{	
				
					listHandler = listDelegateMethod.ToArray();
					for(int i = 0; i < listHandler.Length; i++)
					{
						if(GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null))
							break;
					
						DelegateMethod delegateMethod = listHandler[i];
					
						if((iExclusiveLayer != int.MinValue) && (iExclusiveLayer != delegateMethod.iLayerIndex))
							continue;
						
						try
						{
							bool bUIres = GUIGlobalWaitingServerResponse.Shared().TouchBegin(Vector2.zero, null);
							// Handlers are tried in ascending layer order, and the first to return
							// true claims the finger.
							if((delegateMethod.deleTouchBegin != null) && delegateMethod.deleTouchBegin(vPos, touch))
							{
								if(DicTouch.ContainsKey(touch.fingerId))
									DicTouch.Remove(touch.fingerId);
									
								DicTouch.Add(touch.fingerId, delegateMethod);
									
								return;
							}
						}
						catch(System.Exception e)
						{
							Debug.LogError("listDelegateMethod Error : " + delegateMethod.iLayerIndex + " reason = " + e.ToString());
						}
					}				
				}
			}
		}
		else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
		{
			// Only the claiming handler gets Move; a throw drops its claim, so it stops receiving
			// this finger.
			try
			{
				if(DicTouch.ContainsKey(touch.fingerId)) 
					if (DicTouch[touch.fingerId].deleTouchMove != null)
						DicTouch[touch.fingerId].deleTouchMove(vPos, touch);
			}
			catch
			{
				DicTouch.Remove(touch.fingerId);
				Debug.LogError("deleTouchMove Error : " + touch.fingerId);
			}

			// Always handlers get every Move, whether or not any handler claimed the finger.
			foreach(DelegateMethod del in listDelegateMethod_Always.ToArray())
			{
				if ((iExclusiveLayer != int.MinValue) && (iExclusiveLayer != del.iLayerIndex))
					continue;

				if(del.deleTouchMove != null)
					del.deleTouchMove(vPos, touch);
			}
		}
		else if (touch.phase == TouchPhase.Ended)
		{
			try
			{
				// The claiming handler gets End, then the claim is removed, even if the handler
				// throws.
				if(DicTouch.ContainsKey(touch.fingerId)) 
				{
					if(DicTouch[touch.fingerId].deleTouchEnd != null)
						DicTouch[touch.fingerId].deleTouchEnd(vPos, touch);
					
					DicTouch.Remove(touch.fingerId);
				}
			}
			catch(System.Exception e)
			{
				DicTouch.Remove(touch.fingerId);
				Debug.LogError("deleTouchMove Error : " + touch.fingerId +" "+ e.ToString());
			}
			
			foreach(DelegateMethod del in listDelegateMethod_Always.ToArray())
			{
				if ((iExclusiveLayer != int.MinValue) && (iExclusiveLayer != del.iLayerIndex))
					continue;
				
				if(del.deleTouchEnd != null)
					del.deleTouchEnd(vPos, touch);
			}
		}
		else if (touch.phase == TouchPhase.Canceled)
		{
			// A canceled finger is unclaimed without any End call.
			if(DicTouch.ContainsKey(touch.fingerId)) 
				DicTouch.Remove(touch.fingerId);
		}
	}
	
	/// <summary>
	/// Runs after all Update calls of the frame, so the cached touches reach TouchProcess in the
	/// next frame's Update.
	/// </summary>
	void LateUpdate()
	{
		if(Input.touches.Length <= 0)
		{
			// The null entry makes the next TouchProcess clear all finger claims.
			listTouchCache.Add(null);
			
			CountIdleTime();
			CountWatchIdleTime();
		}
		else
		{
			CountIdleTeimReset();
			CountWatchIdleTimeReset();
			
			foreach(Touch touch in Input.touches)
			{
				BF2Touch BF2t = new BF2Touch();
				BF2t.touch = touch;
				listTouchCache.Add(BF2t);
			}
		}
		
		// With no touches this becomes null, because the single cached entry is null.
		if( listTouchCache.Count > 0 )
			lastTouch = listTouchCache[listTouchCache.Count - 1];
		
	}

	void TouchEnd()
	{
	}
}
