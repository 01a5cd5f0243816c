/*
 * Editor variant of the aquarium camera: it registers itself as the static shared instance, steps
 * the zoom level by one within AQUA_CAMERA_LEVEL MIN..MAX, and rebuilds the projection matrix as
 * the base class's backed-up matrix times the rate for the current level.
 */
using UnityEngine;

public class AquariumEditorCamera : AquariumMainCamera {
	public static AquariumEditorCamera shared = null;
	//! 한 단계 더 확대 (가능여부 리턴)
	public bool ACT_NextZoomLevel()
	{
		// A lower level value means closer zoom; the step happens only if the new level stays in
		// range.
		if (BF2Math.InRange(GetCurrentCameraLevel() - 1, (int)AQUA_CAMERA_LEVEL.MIN, (int)AQUA_CAMERA_LEVEL.MAX))
		{
			ACT_SetZoomLevel((AQUA_CAMERA_LEVEL)(this.GetCurrentCameraLevel() - 1));
			return true;
		}
		
		return false;
	}

	//! 한 단계 더 축소 (가능여부 리턴)
	public bool ACT_PrevZoomLevel()
	{
		if (BF2Math.InRange(GetCurrentCameraLevel() + 1, (int)AQUA_CAMERA_LEVEL.MIN, (int)AQUA_CAMERA_LEVEL.MAX))
		{
			ACT_SetZoomLevel((AQUA_CAMERA_LEVEL)(GetCurrentCameraLevel() + 1));
			return true;
		}

		return false;
	}
    public void ReflashCameraMatrix()
    {
        // The level rate multiplies the backed-up matrix rather than the current one, so repeated
        // calls do not compound.
        camera.projectionMatrix = AquariumMainCamera.backupProjMat * DicCameraRate[AquariumMainCamera.currAquaCameraLevel];

    }


	protected override void Awake ()
	{	
		shared = this;
		
		this.DefaultCameraSetting(this.camera, 0.8f);
        ReflashCameraMatrix();
	}
	void OnDestroy()
	{
		// Clears the static reference so no destroyed camera stays reachable.
		if (shared != null) {
			shared = null;
		}
	}
	protected override void FixedUpdate ()
	{	
		ZoomTest();
		ProcessCameraZoom(this.camera);
	}
}
