/*
 * Controls the zoom of the orthographic main camera by multiplying a saved base projection with
 * one of five per-level matrices. DefaultCameraSetting builds those matrices from scale factors
 * and x offsets relative to a 960×640 reference screen, and saves the base projection.
 * SetZoomLevel jumps straight to a level. ACT_SetZoomLevel prepares a 50-step linear change of
 * scale and translation, which ProcessCameraZoom applies one step per FixedUpdate. The current
 * level, target level and base projection are static, so they are shared across instances and
 * remain after the component is destroyed. The matrix dictionary is per instance.
 */
using System.Collections.Generic;
using UnityEngine;
public class AquariumMainCamera : MonoBehaviour
{
	protected int zoomCount;
	protected bool zoomState;
	/// <summary>
	/// currAquaCameraLevel indexes the level tables. During an animated zoom, oldAquaCameraLevel
	/// holds the target until the steps run out.
	/// </summary>
	protected static AQUA_CAMERA_LEVEL currAquaCameraLevel = AQUA_CAMERA_LEVEL._1;
	protected static AQUA_CAMERA_LEVEL oldAquaCameraLevel = AQUA_CAMERA_LEVEL._1;
	/// <summary>
	/// Captured only when DefaultCameraSetting runs on Camera.main.
	/// </summary>
	protected static Matrix4x4 backupProjMat;
	protected Dictionary<AQUA_CAMERA_LEVEL, Matrix4x4> DicCameraRate = new Dictionary<AQUA_CAMERA_LEVEL, Matrix4x4>();
	protected Vector3 screenRate = default(Vector3);
	protected Matrix4x4 zoomTransformMat = default(Matrix4x4);
	protected Vector2 zoomTransformScale = default(Vector2);
	protected Vector2 zoomTransformPos = default(Vector2);
	public static AquariumMainCamera shared = null;
	public bool IsMoveZoomCamera()
	{
		return this.zoomState;
	}
	public int GetCurrentCameraLevel()
	{
		return (int)AquariumMainCamera.currAquaCameraLevel;
	}
	public Matrix4x4 GetCurrentCameraMatrix()
	{
		// Uses the level matrix only, so it ignores an animated zoom in progress.
		return AquariumMainCamera.backupProjMat * this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel];
	}
	public float GetLevelScreenWidth()
	{
		float[] array = new float[]
		{
			960f,
			768f,
			640f,
			548f,
			480f
		};
		// Indexed by the integer value of the current level.
		return array[(int)AquariumMainCamera.currAquaCameraLevel];
	}
	protected Matrix4x4 GetCurrentCameraMatrixRate(float rate)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		// Offsets by -10% of the screen size and scales uniformly by rate. The result is then
		// combined with the interpolated matrix during a zoom, or with the level matrix otherwise.
		identity.SetTRS(new Vector3((float)(-(float)Screen.width) * 0.1f, (float)(-(float)Screen.height) * 0.1f, 0f), Quaternion.identity, new Vector3(rate, rate, 1f));
		if (this.zoomState)
		{
			return AquariumMainCamera.backupProjMat * identity * this.zoomTransformMat;
		}
		return AquariumMainCamera.backupProjMat * identity * this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel];
	}
	protected void DefaultCameraSetting(Camera camera_, float rate)
	{
		camera_.orthographic = true;
		camera_.orthographicSize = (float)Screen.height * 0.5f;
		camera_.transform.position = new Vector3(0f, 0f, -100f);
		camera_.nearClipPlane = 0f;
		camera_.farClipPlane = 1000f;
		Matrix4x4 identity = Matrix4x4.identity;
		identity.SetTRS(new Vector3((float)(-(float)Screen.width) * 0.1f, (float)(-(float)Screen.height) * 0.1f, 0f), Quaternion.identity, new Vector3(rate, rate, 1f));
		// Screen size relative to 960×640; e.g. 1920×1280 gives (2, 2, 1).
		this.screenRate.Set((float)Screen.width / 960f, (float)Screen.height / 640f, 1f);
		// Per-level zoom factors; array2 holds the matching x offsets in reference pixels, which
		// are scaled by ScreenRateWidth.
		float[] array = new float[]
		{
			1f,
			1.143f,
			1.334f,
			1.6f,
			2f
		};
		float[] array2 = new float[]
		{
			0f,
			67f,
			158f,
			285f,
			480f
		};
		for (int i = 0; i < 5; i++)
		{
			Matrix4x4 identity2 = Matrix4x4.identity;
			// Example: level index 4 on a 960×640 screen gives scale 2.002 and offset
			// 480*ScreenRateWidth.
			Vector3 s = new Vector3(this.screenRate.x * array[i] + 0.002f, this.screenRate.y * array[i] + 0.002f, 1f);
			Vector3 t = new Vector3(array2[i] * BF2Screen.ScreenRateWidth, 0f, 0f);
			identity2.SetTRS(t, Quaternion.identity, s);
			// A camera other than the main one also gets the offset-and-rate matrix applied first.
			if (Camera.main != camera_)
			{
				identity2 = identity * identity2;
			}
			// Dictionary.Add throws on duplicate keys, so this can run only once per instance.
			this.DicCameraRate.Add((AQUA_CAMERA_LEVEL)i, identity2);
		}
		if (Camera.main == camera_)
		{
			AquariumMainCamera.backupProjMat = camera_.projectionMatrix;
		}
	}
	/// <summary>
	/// Applies the level immediately and sets both static levels to it, leaving no pending target.
	/// </summary>
	public void SetZoomLevel(AQUA_CAMERA_LEVEL level)
	{
		Camera.main.projectionMatrix = AquariumMainCamera.backupProjMat * this.DicCameraRate[level];
		AquariumMainCamera.currAquaCameraLevel = level;
		AquariumMainCamera.oldAquaCameraLevel = AquariumMainCamera.currAquaCameraLevel;
	}
	/// <summary>
	/// Starts from the current level matrix and computes per-step deltas: (target - current)/50 for
	/// scale (m00, m11) and translation (m03, m13). Example: level 0 to 4 with screen rate 1 takes
	/// m00 from 1.002 to 2.002 in steps of 0.02, and m03 from 0 to 480 in steps of 9.6.
	/// </summary>
	protected virtual void ACT_SetZoomLevel(AQUA_CAMERA_LEVEL level)
	{
		this.zoomCount = 50;
		this.zoomState = true;
		Vector2 a = new Vector2(this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel].m03, this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel].m13);
		Vector2 a2 = new Vector2(this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel].m00, this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel].m11);
		this.zoomTransformPos.Set(this.DicCameraRate[level].m03, this.DicCameraRate[level].m13);
		this.zoomTransformScale.Set(this.DicCameraRate[level].m00, this.DicCameraRate[level].m11);
		this.zoomTransformPos -= a;
		this.zoomTransformScale -= a2;
		this.zoomTransformPos /= 50f;
		this.zoomTransformScale /= 50f;
		this.zoomTransformMat = this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel];
		AquariumMainCamera.oldAquaCameraLevel = level;
	}
	/// <summary>
	/// Ignores the request while an animated zoom is running.
	/// </summary>
	public void ACT_SetZoomLevelAdv(AQUA_CAMERA_LEVEL level)
	{
		if (this.zoomState)
		{
			return;
		}
		this.ACT_SetZoomLevel(level);
	}
	/// <summary>
	/// Each call adds one step. After 50 calls the matrix reaches the target within float rounding;
	/// the state is then reset and the target becomes the current level. The camera keeps the last
	/// stepped projection.
	/// </summary>
	protected void ProcessCameraZoom(Camera camera_)
	{
		if (this.zoomState)
		{
			this.zoomTransformMat.m00 += this.zoomTransformScale.x;
			this.zoomTransformMat.m11 += this.zoomTransformScale.y;
			this.zoomTransformMat.m03 += this.zoomTransformPos.x;
			this.zoomTransformMat.m13 += this.zoomTransformPos.y;
			camera_.projectionMatrix = AquariumMainCamera.backupProjMat * this.zoomTransformMat;
			this.zoomCount--;
			if (this.zoomCount <= 0)
			{
				this.zoomCount = 0;
				this.zoomState = false;
				this.zoomTransformPos = Vector2.zero;
				this.zoomTransformScale = Vector2.zero;
				this.zoomTransformMat = Matrix4x4.identity;
				AquariumMainCamera.currAquaCameraLevel = AquariumMainCamera.oldAquaCameraLevel;
			}
		}
	}
	public void ReflashCameraMatrix()
	{
		Camera.main.projectionMatrix = AquariumMainCamera.backupProjMat * this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel];
	}
	protected virtual void Awake()
	{
		AquariumMainCamera.shared = this;
		// Builds the level matrices against Camera.main with rate 1, which also captures the base
		// projection used in the next line.
		this.DefaultCameraSetting(Camera.main, 1f);
		Camera.main.projectionMatrix = AquariumMainCamera.backupProjMat * this.DicCameraRate[AquariumMainCamera.currAquaCameraLevel];
		this.ReflashCameraMatrix();
	}
	private void OnDestroy()
	{
		AquariumMainCamera.shared = null;
	}
	/// <summary>
	/// F1 to F5 start an animated zoom directly, without the running-zoom guard of
	/// ACT_SetZoomLevelAdv.
	/// </summary>
	protected void ZoomTest()
	{
		if (Input.GetKeyUp(KeyCode.F1))
		{
			this.ACT_SetZoomLevel(AQUA_CAMERA_LEVEL._1);
		}
		else
		{
			if (Input.GetKeyUp(KeyCode.F2))
			{
				this.ACT_SetZoomLevel(AQUA_CAMERA_LEVEL.REDUCTION);
			}
			else
			{
				if (Input.GetKeyUp(KeyCode.F3))
				{
					this.ACT_SetZoomLevel(AQUA_CAMERA_LEVEL._3);
				}
				else
				{
					if (Input.GetKeyUp(KeyCode.F4))
					{
						this.ACT_SetZoomLevel(AQUA_CAMERA_LEVEL._4);
					}
					else
					{
						if (Input.GetKeyUp(KeyCode.F5))
						{
							this.ACT_SetZoomLevel(AQUA_CAMERA_LEVEL._5);
						}
					}
				}
			}
		}
	}
	protected virtual void FixedUpdate()
	{
		this.ZoomTest();
		this.ProcessCameraZoom(Camera.main);
	}
}
