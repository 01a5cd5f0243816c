/*
 * Sets its camera to a half-screen-height orthographic size with depth-only clearing, and copies
 * AquariumMainCamera's current matrix when that instance exists.
 */
using UnityEngine;


public class UICamera: MonoBehaviour {
	void Awake() {
		camera.orthographicSize = ((float)Screen.height) *0.5f;
		camera.transform.position   = new Vector3 (0f, 0f, -100f);
		camera.clearFlags           = CameraClearFlags.Depth;
		
		AquariumMainCamera mainCamera = AquariumMainCamera.shared;
		if(mainCamera != null) {
			camera.projectionMatrix = mainCamera.GetCurrentCameraMatrix();
		}
	}
	
	void Update() {
	}
}
