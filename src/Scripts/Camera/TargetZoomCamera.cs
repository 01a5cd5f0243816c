/*
 * Builds the zoom camera's projection as the product of a list of matrices: the starting
 * projection, a 960x640 screen scale and temporary target matrices. SetTarget or the TargetMatrix
 * setter divides each target down and pushes it. Update then keeps it in the product for about ten
 * frames before dropping the last list entry and reapplying the product.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetZoomCamera : MonoBehaviour {
	private Camera               zoomCamera;
	private float                distanceValue;
	private bool                 zoomState;
	private float                zoomValue = 10f;
	private Vector3              screenRate = Vector3.zero;
	
	// extension able list
	private List<Matrix4x4>  zoomList = new List<Matrix4x4>();
	private Matrix4x4       targetMatrix = Matrix4x4.identity;
	
	public Camera ZoomCamera {
		get { return zoomCamera; }
		set { zoomCamera = value; }
	}
	
	public Matrix4x4 TargetMatrix {
		get { return targetMatrix; }
		set { targetMatrix = value; SetMatrixApplyTarget(); }
	}
	
	// set target state
	public void SetTarget(Vector2 pos, Vector2 scale) {
		targetMatrix = Matrix4x4.identity;
		targetMatrix.m00 = scale.x;
		targetMatrix.m11 = scale.y;
		targetMatrix.m22 = 1;
		targetMatrix.m03 = pos.x;
		targetMatrix.m13 = pos.y;
		targetMatrix.m23 = 0;
		
		SetMatrixApplyTarget();
	}
	
	public void SetMatrixApplyTarget() {
		// Scale and translation terms are divided by zoomValue; the F6 target (-160,-120) at 0.9
		// becomes scale 0.09 with translation (-16,-12), and m22 stays 1.
		targetMatrix.m00 /= zoomValue;
		targetMatrix.m11 /= zoomValue;
		targetMatrix.m03 /= zoomValue;
		targetMatrix.m13 /= zoomValue;
				
		distanceValue = zoomValue;
		
		zoomList.Add(targetMatrix);
		
		// targetMatrix returns to identity after the push, so the getter afterwards yields
		// identity.
		targetMatrix  = Matrix4x4.identity;
		
		zoomState     = true;
	}
	
	// TRS * Vector.
	public Matrix4x4 TotalTransformProjectionMatrix() {
		Matrix4x4 result = Matrix4x4.identity;
		
		// The product runs left to right in list order, so the starting projection ends up
		// outermost and the latest entry acts on vertices first.
		foreach(Matrix4x4 matrix in zoomList) {
			result *= matrix;
		}
			
		return result;
	}
	
	// append Set Target
	public void ApplyZoomCameraMatrixList() {
		zoomCamera.projectionMatrix = TotalTransformProjectionMatrix();
	}
	
	public void AddZoomCameraMatrix(Matrix4x4 addMat) {
		zoomList.Add(addMat);
	}
	
	public void InitCameraSetting() {
		if(zoomCamera == null) {
			Debug.Log("ZoomCamera is not Link.");
			return;
		}
		
		ZoomCamera.orthographic           = true;
		ZoomCamera.orthographicSize       = ((float)Screen.height) *0.5f;
		ZoomCamera.transform.position     = new Vector3 (0f, 0f, -100f);
		ZoomCamera.nearClipPlane          = 0f;
		ZoomCamera.farClipPlane           = 1000f;
		
		screenRate.Set((float)Screen.width/960f, (float)Screen.height/640f, 1f);
		Matrix4x4 TransMatrix = Matrix4x4.identity;
		TransMatrix.SetTRS(Vector3.zero, Quaternion.identity, screenRate);
	
		zoomList.Add(ZoomCamera.projectionMatrix);
		zoomList.Add(TransMatrix);
		
		ApplyZoomCameraMatrixList();
	}
	
	void Awake() {
		ZoomCamera = Camera.main;
		
		InitCameraSetting();
	}
	
	void Update() {
		if(distanceValue > 0) {
			// The countdown starts at zoomValue (10), and each frame reapplies the same product.
			distanceValue--;
			ApplyZoomCameraMatrixList();
		}
		else {
			if(zoomState) {
				// This removes whatever is last in the list, which is the target only if nothing
				// was added after it.
				zoomList.RemoveAt(zoomList.Count-1);
				ApplyZoomCameraMatrixList();
				distanceValue = 0;
				zoomState     = false;
			}
		}
		
		if(Input.GetKeyUp(KeyCode.F6)) {
			SetTarget(new Vector2(-160f, -120f), new Vector2(0.9f, 0.9f));
		}
	}
}
