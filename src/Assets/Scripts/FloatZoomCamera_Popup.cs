/*
 * Sets up the attached camera as an orthographic popup camera whose projection is scaled so that a
 * 960x640 layout fills the screen.
 */
using UnityEngine;

public class FloatZoomCamera_Popup : MonoBehaviour
{
	static	public FloatZoomCamera_Popup	shared = null;
	
	public static Vector3 UIStartingPosCenter = Vector3.zero;

	void Awake()
	{
		shared = this;
		camera.orthographic = true;
		camera.orthographicSize = (float)(Screen.height * 0.5f);
		camera.transform.position = new Vector3( 0f, 0f, -100f );
		camera.nearClipPlane = 0.0f;
		camera.farClipPlane = 1000f;

		Matrix4x4 shiftMatrix = Matrix4x4.identity;

		// On a 1920x1280 screen this is (2,2,1); with orthographicSize 640, world y 320 scales to
		// 640, which is the top edge.
		Vector3 scaleVector = new Vector3(
			(float)Screen.width/960,
			(float)Screen.height/640,
			1f );
		shiftMatrix.SetTRS( Vector2.zero, Quaternion.identity, scaleVector );
		camera.projectionMatrix = camera.projectionMatrix * shiftMatrix;		
	}

	void OnDestroy()
	{
		shared = null;
	}
}
