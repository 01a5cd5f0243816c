/*
 * Sets up an orthographic main camera that publishes itself through the static shared field and
 * survives scene changes via DontDestroyOnLoad.
 */
using UnityEngine;


public class StageCamera: MonoBehaviour {
	public static StageCamera shared;
	
	void Awake() {
		shared = this;
		
		Camera.main.orthographic       = true;
		Camera.main.orthographicSize   = (((float)Screen.height) *0.5f);
		Camera.main.transform.position = new Vector3 (0f, 0f, -100f);
		Camera.main.nearClipPlane      = 0f;
		Camera.main.farClipPlane       = 200f;
		
		Matrix4x4 TransMatrix = Matrix4x4.identity;
		Vector3 sca = new Vector3((float)Screen.width/960f, (float)Screen.height/640f, 1f);
		TransMatrix.SetTRS(Vector3.zero, Quaternion.identity, sca);
		Matrix4x4 TransMatrix2 = Matrix4x4.identity;
		Vector3 pos = new Vector3 (-Screen.width/2, Screen.height/2, 0);
		TransMatrix2.SetTRS(pos, Quaternion.identity, new Vector3(1,1,1));
		
		// View points are scaled by screen size over 960x640, then shifted by (-width/2, height/2)
		// using integer halves.
		Camera.main.projectionMatrix = Camera.main.projectionMatrix * TransMatrix2 * TransMatrix;
		
		DontDestroyOnLoad(gameObject);
	}
}
