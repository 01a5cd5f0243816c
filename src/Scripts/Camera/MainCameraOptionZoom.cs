/*
 * Drives an orthographic main camera between five fixed zoom levels and a short "fish" close-up,
 * advancing one step per Update. Awake sets the camera's size and scales its projection. Update
 * then runs key input, the fish-zoom state machine and the level-zoom stepper in that order. A
 * level change moves zoomState ahead of oldzoomState, and that gap is the "zoom under way" flag.
 * fishzoomState walks NONE, ZOOMIN, STAY, ZOOMOUT and back to NONE. Both animations share
 * distanceValue and distanceLength, and each routine returns early while the other is active, so
 * only one runs at a time.
 */
using UnityEngine;

public class MainCameraOptionZoom : MonoBehaviour {
	// default variable--
	private float zoomValue        = 4f;     // value zoom speed
	private float fishzoomValue    = 10f;    // fish in the display size zoom speed
	/// <summary>
	/// Update calls left in the STAY phase; ZoomStayCheck sets it to 20 and ProcessFishStay
	/// decrements it.
	/// </summary>
	private float fishzoomCount;
	
	// zoom Screen center
	private float screenWidthCenter;
	private float screenHeightCenter;
	
	// zoom state
	private ZOOMLEVEL    zoomState;
	private ZOOMLEVEL    oldzoomState;
	
	// fish in the display size zoom state
	private FISHZOOMSTATE  fishzoomState;
	
	// zoom level target state
	private ZOOMLEVEL      targetZoomState;
	
	// zoom position (x,y)
	private Vector2[]      vecZoomPos;
	private Vector2        fishZoom;
	
	// calc vector2 value
	private Vector2        distanceValue;
	/// <summary>
	/// Remaining path length; each step subtracts the step size (4 for a level zoom, 10 for a fish
	/// zoom), and the move ends once it drops below that step.
	/// </summary>
	private float          distanceLength;
	/// <summary>
	/// Total orthographic-size change for a fish zoom, which ProcessFishZoomInZoomOut splits into
	/// per-step slices.
	/// </summary>
	private float          orthoSizeValue;
	
	// zoom level display
	private float[]        levelRate;
	
	/// <summary>
	/// Returns to the full-size level with no fish zoom, the same state DefaultCameraSetting
	/// leaves.
	/// </summary>
	void ClearAll() {
		zoomState = oldzoomState = ZOOMLEVEL._1000;
		fishzoomState = FISHZOOMSTATE.NONE;
		fishZoom      = Vector3.zero;
	}
	// windowzoom state
	bool IsMainZoom() {
		// True while a level change runs: SetZoomLevel moves zoomState to the new level, and
		// ZoomStopCheck copies it into oldzoomState when the move ends.
		return (zoomState == oldzoomState)? false: true;
	}
	
	// fish in the display size zoom state
	bool IsFishZoom() {
		return (fishzoomState == FISHZOOMSTATE.NONE)? false: true;
	}
	
	// Default Camera Setting
	void DefaultCameraSetting() {
		screenWidthCenter     = ((float)Screen.width) *0.5f;
		screenHeightCenter    = ((float)Screen.height) *0.5f;
		
		Camera.main.orthographic           = true;
		// An orthographic size of half the screen height makes one world unit match one screen
		// pixel vertically.
		Camera.main.orthographicSize       = screenHeightCenter;
		Camera.main.transform.position     = new Vector3(0f, 0f, -100f);
		Camera.main.nearClipPlane          = 0f;
		Camera.main.farClipPlane           = 1000f;

		zoomState = oldzoomState = ZOOMLEVEL._1000;
		fishzoomState = FISHZOOMSTATE.NONE;
		fishZoom      = Vector3.zero;
		
		SetZoomPos();
		
		Debug.Log(Screen.width);
		Debug.Log(Screen.height);
	}
	
	// set level position
	void SetZoomPos() {
		int enNumZoom = 5;
		
		levelRate = new float[enNumZoom];
		
		// These are the view fractions per level, indexed by (int)ZOOMLEVEL, so the enum values
		// used must fall in 0..4; rate 0.5 halves the orthographic size.
		levelRate[0]            = 1.0f;
		levelRate[1]            = 0.87500006f;
		levelRate[2]            = 0.75000006f;
		levelRate[3]            = 5.0f/8.0f;
		levelRate[4]            = 4.0f/8.0f;
		
		vecZoomPos              = new Vector2[enNumZoom];
		
		for(int i=0; i<enNumZoom; i++) {
			vecZoomPos[i].Set(screenWidthCenter * levelRate[i], screenHeightCenter * levelRate[i]);
		}
	}
	
	// set zoom level UI
	void SetZoomLevel(ZOOMLEVEL enZoom) {
		// Asking for the current level keeps zoomState equal to oldzoomState, so no zoom starts.
		if(zoomState == enZoom) {
			return;
		}
		
		// On a 960x640 screen, going from rate 1 to 0.5 gives (480,320) to (240,160), so
		// distanceValue is (-240,-160) with a length of about 288.
		Vector2 firstPos  = new Vector2(screenWidthCenter * levelRate[(int)zoomState],
										screenHeightCenter * levelRate[(int)zoomState]);
		Vector2 endPos    = new Vector2(screenWidthCenter * levelRate[(int)enZoom],
										screenHeightCenter * levelRate[(int)enZoom]);
		distanceValue     = endPos - firstPos;
		distanceLength    = Mathf.Abs(distanceValue.magnitude);
		
		zoomState         = enZoom;
	}
	
	void Awake() {
		DefaultCameraSetting();
		
		Matrix4x4 TransMatrix = Matrix4x4.identity;
		// The scale is the screen size over a 960x640 reference, e.g. (2,2,1) on 1920x1280;
		// Vector2.one widens to a (1,1,0) translation.
		Vector3 sca = new Vector3((float)Screen.width/960f, (float)Screen.height/640f, 1f);
		
		TransMatrix.SetTRS(Vector2.one, Quaternion.identity, sca);
		// Multiplying on the right applies this TRS to view-space points before the existing
		// projection.
		Camera.main.projectionMatrix = Camera.main.projectionMatrix * TransMatrix;
	}
	
	void Start () {
	}
	
	void FixedUpdate () {
	}
	
	void Update () {
		KeyProc();
		FishZoomProc();
		ZoomProc();
		
		// While a fish target is set, each frame passes a red "*" at its coordinates to
		// BF2Font.CreateSingleton.
		if(fishZoom != Vector2.zero) {
			BF2Font.CreateSingleton(0, "*", (int)fishZoom.x, (int)fishZoom.y, true, 50f, new Color(1f,0f,0f,1f));
		}
	}
	
	// Key input--
	void KeyProc() {
		// zoom or fishzoom state
		if(IsMainZoom() || IsFishZoom()) {
			// New requests are dropped until the running zoom ends, because both animations reuse
			// distanceValue and distanceLength.
			return;
		}
		
		// key input
		if(Input.GetKeyDown(KeyCode.F1)) {
			SetZoomLevel(ZOOMLEVEL._1000);
		}
		else if(Input.GetKeyDown(KeyCode.F2)) {
			SetZoomLevel(ZOOMLEVEL._875);
		}
		else if(Input.GetKeyDown(KeyCode.F3)) {
			SetZoomLevel(ZOOMLEVEL._750);
		}
		else if(Input.GetKeyDown(KeyCode.F4)) {
			SetZoomLevel(ZOOMLEVEL._625);
		}
		else if(Input.GetKeyDown(KeyCode.F5)) {
			SetZoomLevel(ZOOMLEVEL._500);
		}
		else if(Input.GetKeyDown(KeyCode.F6)) {
			RandomFishZoom();
		}
	}
	
	// zoom in on a fixed target
	void RandomFishZoom() {
		// The fixed target is clamped later by AdjustPosition; at full size on 960x640, (920,40)
		// becomes (624,224).
		SetFishZoomIn(920f, 40f, ZOOMLEVEL._500);
	}
	
	// Zoom In and Out
	void ZoomProc() {
		if(!IsMainZoom()) {
			return;
		}
		
		if(IsFishZoom()) {
			return;
		}
		
		// The stop check runs before stepping, so the last partial step is replaced by an exact
		// snap to the level's size and position.
		if(ZoomStopCheck()) {
			return;
		}
		
		// Dividing the vector by magnitude/zoomValue rescales it to length 4, so the 288-unit
		// example takes about 72 frames.
		float speed = (distanceValue.magnitude / zoomValue);
		
		float x     = distanceValue.x / speed;
		float y     = distanceValue.y / speed;
		
		distanceLength -= zoomValue;
		
		// camera ortho, cameraPos Set
		Camera.main.orthographicSize += y;
		transform.position = new Vector3(transform.position.x + x, transform.position.y + y, transform.position.z);
    }
	
	// Zoom In and Out end
	bool ZoomStopCheck() {
		if(distanceLength < zoomValue) {
			SetStateForZoomSize();
			
			oldzoomState = zoomState;
			
			return true;
		}
		return false;
	}
	
	// level Display zoom set
	void SetStateForZoomSize() {
		Camera.main.orthographicSize = screenHeightCenter * levelRate[(int)zoomState];
		// pos is the level's size minus the full size, e.g. 160 - 320 = -160 at rate 0.5 on
		// 960x640, giving a camera position of (-240,-160); 1.5 equals 960/640.
		float pos = ((screenHeightCenter * levelRate[(int)zoomState]) - (screenHeightCenter * levelRate[(int)0]));
		transform.position = new Vector3(pos*1.5f, (pos), transform.position.z);
	}
	
	// fish zoom Proc
	void FishZoomProc() {
		if(!IsFishZoom()) {
			return;
		}
		
		// A fish zoom waits while a level change is still running.
		if(IsMainZoom()) {
			return;
		}
		
		// ZOOMIN steps toward the target until ZoomStayCheck snaps and switches to STAY, STAY
		// counts down, and ZOOMOUT steps back until EndFishZoomState finishes.
		if(fishzoomState == FISHZOOMSTATE.ZOOMIN) {
			if(!ZoomStayCheck()) {
				ProcessFishZoomInZoomOut(true);
			}
		}
		else if(fishzoomState == FISHZOOMSTATE.STAY) {
			ProcessFishStay();
		}
		else if(fishzoomState == FISHZOOMSTATE.ZOOMOUT) {
			if(!EndFishZoomState()) {
				ProcessFishZoomInZoomOut(false);
			}
		}
	}
	
	/// <summary>
	/// Clamps the target so that a box of 70% of the screen at the current level, centred on it,
	/// stays on screen; at full size on 960x640 the box is 672x448, so x stays in 336..624 and y in
	/// 224..416.
	/// </summary>
	void AdjustPosition(ref float posX, ref float posY) {
		// Adjust Position setting
		float maxwidth  = Screen.width * levelRate[(int)zoomState] * 0.7f;
		float maxheight = Screen.height * levelRate[(int)zoomState] * 0.7f;
		
		if(posY > Screen.height-(maxheight*0.5f)) {
			posY = Screen.height-(maxheight*0.5f);
		}
		else if(posY - (maxheight*0.5f) < 0) {
			posY = maxheight*0.5f;
		}
		
		if(posX > Screen.width-(maxwidth*0.5f)) {
			posX = Screen.width-(maxwidth*0.5f);
		}
		else if(posX - (maxwidth*0.5f) < 0) {
			posX = maxwidth*0.5f;
		}
	}
	
	// fish zoom set for target position
	void SetFishZoomIn(float fx, float fy, ZOOMLEVEL enZoom) {
		// The target is clamped first, so fishZoom keeps the adjusted point that the zoom-out
		// later starts from.
		AdjustPosition(ref fx, ref fy);
		
		Vector2 firstPos = new Vector2(screenWidthCenter * levelRate[(int)zoomState],
									   screenHeightCenter * levelRate[(int)zoomState]);
		Vector2 endPos   = new Vector2(fx, fy);
		
		fishZoom.Set(fx, fy);
		targetZoomState = enZoom;
		
		distanceValue     = endPos - firstPos;
		distanceLength    = Mathf.Abs(distanceValue.magnitude);
		// orthoSizeValue is 30% of the current size, the amount removed on the way in, so the
		// close-up ends at 70%.
		orthoSizeValue    = Camera.main.orthographicSize - (Camera.main.orthographicSize * 0.7f);
		
		fishzoomState = FISHZOOMSTATE.ZOOMIN;
	}
	
	void SetFishZoomOut() {
		Vector2 firstPos = new Vector2(fishZoom.x, fishZoom.y);
		// The zoom-out ends at targetZoomState's point and size, not at the level the fish zoom
		// started from.
		Vector2 endPos   = new Vector2(screenWidthCenter * levelRate[(int)targetZoomState],
									   screenHeightCenter * levelRate[(int)targetZoomState]);
		
		distanceValue    = endPos - firstPos;
		distanceLength   = Mathf.Abs(distanceValue.magnitude);
		// On the way out, the size grows by the gap between the target level's size and the
		// current close-up size.
		orthoSizeValue   = (screenHeightCenter*levelRate[(int)targetZoomState]) - Camera.main.orthographicSize;
		fishzoomState    = FISHZOOMSTATE.ZOOMOUT;
	}
	
	bool ZoomStayCheck() {
		if(distanceLength < fishzoomValue) {
			Camera.main.orthographicSize = screenHeightCenter* levelRate[(int)zoomState];
			float pos = ((screenHeightCenter * levelRate[(int)zoomState]) - (screenHeightCenter * levelRate[(int)0]));
			// Within one 10-unit step, the camera snaps to the current level's offset shifted by
			// the whole distanceValue, then the size is cut to 70% to match the zoom-in.
			transform.position = new Vector3(distanceValue.x + pos*1.5f, distanceValue.y + pos, transform.position.z);
			Camera.main.orthographicSize *= 0.7f;
			
			// STAY lasts 21 Update calls, because ProcessFishStay decrements first and moves on
			// only once the count goes below zero.
			fishzoomCount  = 20f;
			fishzoomState  = FISHZOOMSTATE.STAY;
			return true;
		}
		
		return false;
	}
	
	// fish zoom state end check return true
	bool EndFishZoomState() {
		if(distanceLength < fishzoomValue) {
			Camera.main.orthographicSize = (screenHeightCenter * levelRate[(int)targetZoomState]);
			float pos = ((screenHeightCenter * levelRate[(int)targetZoomState]) - (screenHeightCenter * levelRate[(int)0]));
			transform.position = new Vector3(pos*1.5f, (pos), transform.position.z);
			
			// Setting both fields to the target level keeps IsMainZoom false, so no level
			// animation starts afterwards.
			zoomState      = oldzoomState = targetZoomState;
			
			FishZoomClear();
			
			return true;
		}
		
		return false;
	}
	
	void ProcessFishStay() {
		fishzoomCount--;
		if(fishzoomCount < 0) {
			SetFishZoomOut();
		}
	}
	
	void ProcessFishZoomInZoomOut(bool bZoomIn) {
		// This uses the same rescaling as ZoomProc with a step of 10, and the size slices
		// orthoSizeValue/speed add up to about orthoSizeValue over the whole path.
		float speed  = (distanceValue.magnitude / fishzoomValue);
		
		float cPosX  = distanceValue.x / speed;
		float cPosY  = distanceValue.y / speed;
		float size   = orthoSizeValue / speed;
		
		distanceLength -= fishzoomValue;
		
		if(bZoomIn) {
			Camera.main.orthographicSize -= size;
		}
		else {
			Camera.main.orthographicSize += size;
		}
		
		transform.position = new Vector3(transform.position.x + cPosX, transform.position.y + cPosY, transform.position.z);
	}
	
	// Calc value and fish zoom state clear function call
	void FishZoomClear() {
		distanceLength   = 0f;
		fishzoomState    = FISHZOOMSTATE.NONE;
		// Zeroing fishZoom also stops the marker that Update draws.
		fishZoom         = Vector2.zero;
		fishzoomCount    = 0f;
		orthoSizeValue   = 0f;
	}
}
