/*
 * Drives the main orthographic camera through two animated zooms, both stepped once per frame from
 * Update. Keys F1 to F5 pick a zoom level and start an area zoom: CheckZoomLevel changes the
 * orthographic size by a time-scaled step until CheckZoom snaps to that level's size and center.
 * F6 starts a focus zoom: SetFishZoomLevel precomputes per-frame size and position steps,
 * CheckZoomFishInLevel applies them for 20 frames and holds until three seconds pass, then
 * CheckZoomFishOutLevel applies the reverse steps for another 20 frames. zoomTarget selects which
 * animation runs, and the level and step fields are shared between them.
 */
using UnityEngine;

public class MainCameraOption : MonoBehaviour {
	
	/// <summary>
	/// 화면 배율 
	/// </summary>
	public static float ZOOM_LEVEL0 = 100;
	public static float ZOOM_LEVEL1 = 87.5f;
	public static float ZOOM_LEVEL2 = 75;
	public static float ZOOM_LEVEL3 = 62.5f;
	public static float ZOOM_LEVEL4 = 50;
	
	/// <summary>
	/// Target level as a percentage; old_ZoomLevel is the level last reached, and the area zoom
	/// keeps stepping while the two differ.
	/// </summary>
	private float curr_ZoomLevel = 100;
	private float old_ZoomLevel = 100;
	
	private ZOOM_TARGET zoomTarget = ZOOM_TARGET.NONE;
	
	public static Vector2 CenterPos;
	private static Vector3 target;
	
	public int zoomvalue_test;
	private float frame_ZoomValue;
	
	private Vector2 frame_ZoomFishValue = new Vector2();
	public int zoomInLevel;
	private float fish_time;
	private float fish_orthoSize;
	
	private Vector2 currFishZoomVec = new Vector2();
	private int stopFishZoomValue = 0;
	private bool stopFish = false;
	static private bool zoomstate = false;
	
	/// <summary>
	/// Half the screen height as orthographic size with the camera at the screen center gives one
	/// world unit per pixel, with world (0,0) at the lower-left screen corner.
	/// </summary>
	void DefaultCameraSetting()
	{
		Camera.main.orthographic = true;
        Camera.main.orthographicSize = (float)(Screen.height/ 2);
		Camera.main.transform.position = new Vector3( (float)Screen.width / 2f , (float)Screen.height / 2f , -100 );
        Camera.main.nearClipPlane = 0;
        Camera.main.farClipPlane = 1000;
        Debug.Log(Screen.width);
        Debug.Log(Screen.height);
	}
			
	/// <summary>
	/// Precomputes the focus-in steps for 20 frames: the level's size here is 30% of its area-zoom
	/// size (96 of 320 at level 0), and the move runs from the level's center to vec. Example at
	/// level 0 with (100,100): size step 96/20 = 4.8, move step ((100-480)/20, (100-320)/20) =
	/// (-19, -11).
	/// </summary>
	private void SetFishZoomLevel ( Vector2 vec )
	{
		currFishZoomVec = vec;

		Vector2 targetCenter = new Vector2();
		
		if( curr_ZoomLevel == ZOOM_LEVEL0 )
		{
			fish_orthoSize = 96f;
			targetCenter = new Vector2( 480f, 320f );
		}
		else if( curr_ZoomLevel == ZOOM_LEVEL1 )
		{
			fish_orthoSize = 84f;
			targetCenter = new Vector2( 420f, 280f );
		}
		else if( curr_ZoomLevel == ZOOM_LEVEL2 )
		{
            fish_orthoSize = 72f;
            targetCenter = new Vector2( 360f, 240f );
        }
        else if (curr_ZoomLevel == ZOOM_LEVEL3)
        {
            fish_orthoSize = 60f;
            targetCenter = new Vector2( 300f, 200f );
        }
        else if (curr_ZoomLevel == ZOOM_LEVEL4)
        {
            fish_orthoSize = 48f;
            targetCenter = new Vector2( 240f, 160f );
		}
		
		fish_orthoSize = fish_orthoSize / 20;

		Vector2 frame_ZoomFishValue1 = currFishZoomVec - targetCenter;
		
		frame_ZoomFishValue.Set(frame_ZoomFishValue1.x / 20,
		                        frame_ZoomFishValue1.y / 20);
	}
	
	/// <summary>
	/// Same size step as the focus-in, but the move runs from the stored focus point back to the
	/// level's center, so 20 steps undo the focus-in when the level has not changed.
	/// </summary>
	private void SetZoomOutFrameDistance ()
	{
		Vector2 targetCenter = new Vector2();
		
		if( curr_ZoomLevel == ZOOM_LEVEL0 )
		{
            fish_orthoSize = 96f;
            targetCenter = new Vector2( 480f, 320f );
		}
		else if( curr_ZoomLevel == ZOOM_LEVEL1 )
		{
            fish_orthoSize = 84f;
            targetCenter = new Vector2( 420f, 280f );
        }
		else if( curr_ZoomLevel == ZOOM_LEVEL2 )
		{
            fish_orthoSize = 72f;
            targetCenter = new Vector2( 360f, 240f );
        }
        else if (curr_ZoomLevel == ZOOM_LEVEL3)
        {
            fish_orthoSize = 60f;
            targetCenter = new Vector2( 300f, 200f );
        }
        else if (curr_ZoomLevel == ZOOM_LEVEL4)
        {
            fish_orthoSize = 48f;
            targetCenter = new Vector2( 240f, 160f );
        }
		
		fish_orthoSize = fish_orthoSize / 20;

		Vector2 frame_ZoomFishValue1 = targetCenter - currFishZoomVec;

        frame_ZoomFishValue.Set(frame_ZoomFishValue1.x / 20f,
                                frame_ZoomFishValue1.y / 20f);

	}
	
	/// <summary>
	/// Shrinks and moves one step per frame until StopCheckFishInLevel has counted 20 steps, then
	/// holds until three seconds after fish_time, when it loads the reverse steps and hands over to
	/// FISH_OUT.
	/// </summary>
	private void CheckZoomFishInLevel ()
	{
		if ( zoomTarget != ZOOM_TARGET.FISH_IN )
			return ;
		
		if ( Time.time - fish_time > 3 )
		{
			SetZoomOutFrameDistance();
			zoomTarget = ZOOM_TARGET.FISH_OUT;
			stopFish = false;
		}
		else
		{
			if ( !stopFish )
			{
				Camera.main.orthographicSize -= fish_orthoSize;
				transform.position = new Vector3( transform.position.x + frame_ZoomFishValue.x,
				                                 transform.position.y + frame_ZoomFishValue.y,
				                                 transform.position.z );
				StopCheckFishInLevel();
			}
		}
	}
	
	private void StopCheckFishInLevel ()
	{
		stopFishZoomValue++;
		
		// The counter is shared by both directions, so it is reset to 0 here for the zoom-out to
		// count its own 20 steps.
		if ( stopFishZoomValue >= 20 )
		{
			stopFishZoomValue = 0;
			stopFish = true;
		}
	}
	
	private void CheckZoomFishOutLevel ()
	{
		if ( zoomTarget != ZOOM_TARGET.FISH_OUT )
			return ;

		
		if ( !stopFish )
		{
			Camera.main.orthographicSize += fish_orthoSize;
			transform.position = new Vector3( transform.position.x + frame_ZoomFishValue.x,
			                                 transform.position.y + frame_ZoomFishValue.y,
			                                 transform.position.z );
			StopCheckFishOutLevel();
		}
	}	
	
	/// <summary>
	/// After 20 outward steps zoomTarget returns to NONE, which lets
	/// SetCurrentZoomLevelFocusPosition start another focus zoom.
	/// </summary>
	private void StopCheckFishOutLevel ()
	{
		stopFishZoomValue++;
		
		if ( stopFishZoomValue >= 20 )
		{
			stopFishZoomValue = 0;
			stopFish = false;
			zoomTarget = ZOOM_TARGET.NONE;
		}
	}
	
	public void SetZoomLevel ( float zoomLevel )
	{
		curr_ZoomLevel = zoomLevel;
	}
	
	/// <summary>
	/// Steps the size toward the chosen level by zoomvalue_test units per second, negative when the
	/// target percentage is smaller than the last one reached, then lets CheckZoom snap once close.
	/// </summary>
	public void CheckZoomLevel ()
	{
		if ( zoomTarget != ZOOM_TARGET.AREA )
			return ;
		
		if ( curr_ZoomLevel < old_ZoomLevel )
		{
			frame_ZoomValue = Time.deltaTime * zoomvalue_test * -1;
		}
		else if ( curr_ZoomLevel > old_ZoomLevel )
		{
			frame_ZoomValue = Time.deltaTime * zoomvalue_test;
		}
		else
		{
			frame_ZoomValue = 0;
		}

		Camera.main.orthographicSize += frame_ZoomValue;
        // Moving x by 1.5 and y by 1 times the size step keeps the center at (1.5 × size, size),
        // the same ratio as the snap targets such as (480,320) for size 320.
        transform.position = new Vector3(transform.position.x + (frame_ZoomValue * 1.5f),  
                                         transform.position.y + (frame_ZoomValue ), 
										 transform.position.z );

		
		CheckZoom();
	}
	
	/// <summary>
	/// Ignored while a focus zoom runs; otherwise it replaces any area zoom, records the start time
	/// for the three-second hold and resets the step counter.
	/// </summary>
	public void SetCurrentZoomLevelFocusPosition ( float fx, float fy )
	{
		if ( zoomTarget == ZOOM_TARGET.FISH_IN || zoomTarget == ZOOM_TARGET.FISH_OUT )
			return ;
		zoomTarget = ZOOM_TARGET.FISH_IN;
		fish_time = Time.time;
		stopFish = false;
		stopFishZoomValue = 0;
		SetFishZoomLevel(new Vector2(fx, fy));
	}
	
	/// <summary>
	/// Snaps when the gap to the level's size is smaller than one frame's step, then copies curr
	/// into old so the next step in CheckZoomLevel is 0. Sizes are 320 times the percentage, e.g.
	/// 87.5% gives 280 with center (420,280).
	/// </summary>
	public void CheckZoom ()
	{
		if ( zoomTarget != ZOOM_TARGET.AREA )
			return ;
		
		if ( curr_ZoomLevel == old_ZoomLevel )
			return ;
		
		if ( curr_ZoomLevel == ZOOM_LEVEL0 && Mathf.Abs(Camera.main .orthographicSize - 320f ) < Mathf.Abs(frame_ZoomValue) )
		{
            Camera.main.orthographicSize = 320f;
            transform.position = new Vector3(480f, 320f, transform.position.z);
            old_ZoomLevel = curr_ZoomLevel;
		}
		else if ( curr_ZoomLevel == ZOOM_LEVEL1 && Mathf.Abs( Camera.main .orthographicSize - 280f ) < Mathf.Abs(frame_ZoomValue) )
		{
            Camera.main.orthographicSize = 280f;
            transform.position = new Vector3(420f, 280f, transform.position.z);
			old_ZoomLevel = curr_ZoomLevel;
		}
		else if ( curr_ZoomLevel == ZOOM_LEVEL2 && Mathf.Abs( Camera.main .orthographicSize - 240f ) < Mathf.Abs(frame_ZoomValue) )
		{
            Camera.main.orthographicSize = 240f;
            transform.position = new Vector3(360f, 240f, transform.position.z);
			old_ZoomLevel = curr_ZoomLevel;
		}
		else if ( curr_ZoomLevel == ZOOM_LEVEL3 && Mathf.Abs( Camera.main .orthographicSize - 200f ) < Mathf.Abs(frame_ZoomValue) )
		{
            Camera.main.orthographicSize = 200f;
            transform.position = new Vector3(300f, 200f, transform.position.z);
            old_ZoomLevel = curr_ZoomLevel;
		}
		else if ( curr_ZoomLevel == ZOOM_LEVEL4 && Mathf.Abs( Camera.main .orthographicSize - 160f ) < Mathf.Abs(frame_ZoomValue) )
		{
            Camera.main.orthographicSize = 160f;
            transform.position = new Vector3(240f, 160f, transform.position.z);
            old_ZoomLevel = curr_ZoomLevel;
		}
		
	}
	
	// Use this for initialization
	void Awake () {
		DefaultCameraSetting();
	}
	
	void Start () {
	}
	
	void PixedUpdate(){
        Debug.Log("what??");
	}
	
	// Update is called once per frame
	void Update () {
		// The keys only set the target; the animation itself advances in the checks below.
		if ( Input.GetKeyDown(KeyCode.F1) )
		{
			SetZoomLevel(ZOOM_LEVEL0);
			zoomTarget = ZOOM_TARGET.AREA; 
		}
		else if ( Input.GetKeyDown(KeyCode.F2) )
		{
			SetZoomLevel(ZOOM_LEVEL1);
			zoomTarget = ZOOM_TARGET.AREA; 
		}
		else if ( Input.GetKeyDown(KeyCode.F3) )
		{
			SetZoomLevel(ZOOM_LEVEL2);
			zoomTarget = ZOOM_TARGET.AREA; 
		}
		else if ( Input.GetKeyDown(KeyCode.F4) )
		{
			SetZoomLevel(ZOOM_LEVEL3);
			zoomTarget = ZOOM_TARGET.AREA; 
		}
		else if ( Input.GetKeyDown(KeyCode.F5) )
		{
			SetZoomLevel(ZOOM_LEVEL4);
			zoomTarget = ZOOM_TARGET.AREA; 
		}
		else if ( Input.GetKeyDown(KeyCode.F6) )
		{
			// 포커싱 xy
			SetCurrentZoomLevelFocusPosition(100, 100);
		}
		
		// When the focus-in hold ends, CheckZoomFishOutLevel runs in the same frame, so the first
		// outward step is not delayed.
		CheckZoomLevel();
		CheckZoomFishInLevel();		
		CheckZoomFishOutLevel();
	}
}
