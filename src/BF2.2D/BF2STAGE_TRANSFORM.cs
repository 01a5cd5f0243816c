/*
 * Drives the stage root's pan and zoom. FocusRect and SetDrawRect record a start and a target
 * position and scale, and FixedPlay eases between them each fixed step through smoothSpeed.
 * SetDrawRect can also blend in a screen matrix that places the 960x640 canvas inside a
 * sub-rectangle. After each step FixedPlay rebuilds the animation matrix, caches its inverse and
 * advances the child object manager, unless pauseCount is positive. SetStaticImageMode snapshots
 * the main camera onto a quad and deactivates the children, and UnSetStaticImageMode fades back
 * before its transition callback frees the snapshot and reactivates them.
 */
using UnityEngine;

public class BF2Stage_Transform : PlayObjectBase, IPlayObjectManager
{

	/// <summary>
	/// Inverse of aniMatrix, refreshed at the end of every unpaused FixedPlay.
	/// </summary>
	public Matrix2D matAniMatrix_Inverse;
	/// <summary>
	/// FocusRect clears this and SetDrawRect sets it afterwards; while it is true, FixedPlay also
	/// interpolates matScreen.
	/// </summary>
	bool bFocusScreen;
	public PlayEndDelegate focusEndDelegate;
	public int pauseCount;
	/// <summary>
	/// True while the previous FixedPlay step was still interpolating, so focusEndDelegate is
	/// queued once, on the first step after interpolation ends.
	/// </summary>
	bool bPrevFocusing;

	/// <summary>
	/// Returns early until a renderer component exists on this object, as SetStaticImageMode adds
	/// one; the material colour follows aniColor, so colour transitions tint the snapshot.
	/// </summary>
	public override void PlayRenderObject()
	{
		if (renderer == null)
			return;

		renderer.materials[0].SetPass(0);
		renderer.materials[0].color = aniColor;

		renderer.Render(0);
	}
	

	public Vector2 vFromPosition = Vector2.zero;
	public Vector2 vFromScale = Vector2.one;
	
	public Vector2 vFocusToPosition = Vector2.zero;
	public Vector2 vFocusToScale = Vector2.one;
	
	Vector2 vFocusToScreenPosition = Vector2.zero;
	Vector2 vFocusToScreenScale = Vector2.zero;

	/// <summary>
	/// Last rectangle requested through FocusRect, in 960x640 canvas units; it starts as the full
	/// canvas.
	/// </summary>
	public SERect rcTo = new SERect(0, 0, 960f, 640f);	
	/// <summary>
	/// Its total length is the blend weight: at 1 the object sits at the start values, at 0 at the
	/// target, and IsFocusing is true while it is nonzero.
	/// </summary>
	SmoothSpeed smoothSpeed = new SmoothSpeed();
	/// <summary>
	/// Extra transform multiplied onto localMatrix after position and scale each step; FocusRect
	/// resets it to identity and SetDrawRect gives it a value.
	/// </summary>
	Matrix2D matScreen = Matrix2D.Identity;

	public override enPlayObjectType GetPlayObjectType()
	{
		return enPlayObjectType.STAGE_TRANSFORM;
	}

	protected override void Awake()
	{
		base.Awake();
		
		
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		
	}
	
	public Matrix2D GetScreenMatrix()
	{
		return this.matScreen;
	}


	/// <summary>
	/// Combines the two matrices without storing the result, unlike GetApplyScreenMatrixInversed
	/// below.
	/// </summary>
	public Matrix2D GetTotalMatrix()
	{
		return localMatrix * matScreen;
	}


	/// <summary>
	/// Post-multiplies localMatrix by the inverse screen matrix, stores the product back into
	/// localMatrix and returns it, so every call changes the object's state.
	/// </summary>
	public Matrix2D GetApplyScreenMatrixInversed()
	{
		return localMatrix = localMatrix * matScreen.inverse();
	}

	/// <summary>
	/// Returns the centre of the last requested rectangle, even while the move there is still in
	/// progress.
	/// </summary>
	public Vector2 GetFocusCenter()
	{
		return rcTo.center;
	}


	/// <summary>
	/// Focusing on the full 960x640 rectangle yields scale 1 and position 0.
	/// </summary>
	public void UnFocus(int SmoothLevel, float fTime)
	{
		FocusRect(new SERect(0, 0, 960f, 640f), SmoothLevel, fTime);
	}

	/// <summary>
	/// FocusRect resets bFocusScreen and matScreen, so the screen settings must be set after that
	/// call. A 480x320 screen rectangle at left 480, top 0 gives scale (0.5, 0.5) and offset (480,
	/// 0).
	/// </summary>
	public void SetDrawRect(SERect rc, SERect screen, int SmoothLevel = 0, float fTime = 0f)
	{
		FocusRect(rc, SmoothLevel, fTime);
		bFocusScreen = true;
		float fScreenRateX = screen.width / 960f;
		float fScreenRateY = screen.height / 640f;
		
		vFocusToScreenPosition = new Vector2(screen.left, screen.top);
		vFocusToScreenScale = new Vector2(fScreenRateX, fScreenRateY);	
		Vector2 vPrev;
		// With no duration the screen matrix is applied at once; the zero factor makes vPrev and
		// vPrev2 equal the targets, the same result as FixedPlay's blend at weight 0.
		if (fTime == 0)
		{
			vPrev = vFocusToScreenPosition + (Vector2.zero - vFocusToScreenPosition) * 0;
			Vector2 vPrev2 = vFocusToScreenScale + (Vector2.one - vFocusToScreenScale) * 0;
			
			matScreen.Set(vPrev2.x, 0, 0, vPrev2.y, vPrev.x, vPrev.y);
			localMatrix = localMatrix * matScreen;
		}		
	}

	/// <summary>
	/// Maps rc onto the full canvas: a rect with left 240, top 160, width 480 and height 320 gives
	/// scale (2, 2) and position (-480, -320). The current position and scale become the start of
	/// the ease.
	/// </summary>
	public void FocusRect(SERect rc, int SmoothLevel, float fTime)
	{		
		float fScale_X = 960f / rc.width;
		float fScale_Y = 640f / rc.height;

		vFocusToPosition = new Vector2(-rc.left * fScale_X, -rc.top * fScale_Y);
		vFocusToScale = new Vector2(fScale_X, fScale_Y);
		
		vFromPosition = GetPosition();
		vFromScale = GetScale();
		
		matScreen.SetIdentity();

		bFocusScreen = false;

		smoothSpeed.Init();

		// A duration that yields NaN frames is treated as instant.
		if (fTime != 0 && float.IsNaN(fTime * BF2Global.GAME_FRAME))
			fTime = 0.0f;

		// Instant focus jumps straight to the target and queues focusEndDelegate right away rather
		// than waiting for FixedPlay.
		if (fTime == 0)
		{
			vFromPosition = vFocusToPosition;
			SetPosition(vFocusToPosition);
			vFromScale = vFocusToScale;
			SetScale(vFocusToScale);

			if (focusEndDelegate != null)
			{
				PlayObjectRoot.dicPlayEndDelegate.Add(this, focusEndDelegate);
			}
		}
		else
		{
			// A duration in seconds becomes whole frames: fTime times GAME_FRAME, truncated toward
			// zero.
			float FrameF = fTime * BF2Global.GAME_FRAME;
			smoothSpeed.SetSmooth((int)FrameF, (float)1, SmoothLevel);
		}

		rcTo = rc;
	}
	
	public bool IsFocusing()
	{
		return smoothSpeed.GetfTotalLength() != 0;
	}
	
	public void FixedPlay()
	{
		// While paused nothing moves, and the child manager is not stepped either.
		if (pauseCount > 0)
			return;

		if (smoothSpeed.GetfTotalLength() != 0)
		{
			smoothSpeed.Play();
		
			// Linear blend by weight t, computed as to + (from - to) * t; moving from 0 to -480, a
			// weight of 0.25 gives -360.
			SetPosition(vFocusToPosition + (vFromPosition - vFocusToPosition) * (float)smoothSpeed.GetfTotalLength());
			SetScale(vFocusToScale + (vFromScale - vFocusToScale) * (float)smoothSpeed.GetfTotalLength());

			// The screen blend runs from identity (offset 0, scale 1) at weight 1 toward the
			// target at weight 0.
			if (bFocusScreen)
			{
				Vector2 vScreenPosition = vFocusToScreenPosition + (Vector2.zero - vFocusToScreenPosition) * (float)smoothSpeed.GetfTotalLength();
				Vector2 vScreenScale = vFocusToScreenScale + (Vector2.one - vFocusToScreenScale) * (float)smoothSpeed.GetfTotalLength();

				matScreen.Set(vScreenScale.x, 0, 0, vScreenScale.y, vScreenPosition.x, vScreenPosition.y);
				localMatrix = localMatrix * matScreen;
			}
			
			bPrevFocusing = true;
		}
		else
		{
			if (bPrevFocusing)
			{
				if (focusEndDelegate != null)
				{
					PlayObjectRoot.dicPlayEndDelegate.Add(this, focusEndDelegate);
				}
			}

			// Once settled, the target values are reapplied every step together with the last
			// matScreen.
			SetPosition(vFocusToPosition);
			SetScale(vFocusToScale);

			localMatrix = localMatrix * matScreen;
				
			bPrevFocusing = false;
		}
		
		// The inverse is cached once per step from the freshly updated aniMatrix.
		UpdateAniMatrix();
		matAniMatrix_Inverse = aniMatrix.inverse();
		
		playObjectManager.FixedPlay();
	}
	

	
	/// <summary>
	/// Non-null while static-image mode is active, and a non-null value makes SetStaticImageMode
	/// return at once.
	/// </summary>
	public Texture renderTexture_StaticImage;
	MonoBehaviour scriptWithSetStaticImageModeComplete;

	/// <summary>
	/// Snapshots the scene, shows it on a full-canvas quad and deactivates every child. It then
	/// fades this object to grey, or completes at once when fFadeTime is not positive.
	/// </summary>
	public void SetStaticImageMode(float fFadeTime, MonoBehaviour scriptWithSetStaticImageModeComplete_ = null)
	{
		if (this.renderTexture_StaticImage != null)
			return;

		scriptWithSetStaticImageModeComplete = scriptWithSetStaticImageModeComplete_;

		this.renderTexture_StaticImage = GetSnapshotTexture();

		// The renderer is disabled further down, so Unity does not draw it on its own.
		MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
		renderer.material = new Material(BF2Global.shared.shader_ElmeMex_Sprite2DNone);
		renderer.name = "StaticImage";
		renderer.material.mainTexture = this.renderTexture_StaticImage;

		Matrix4x4 m = Matrix4x4.identity;
		// _DrawMatrix is set once here to matVP and is not updated by FixedPlay.
		renderer.material.SetMatrix("_DrawMatrix", PlayObjectRoot.matVP * m);
		MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();

		Vector3[] pos = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		int[] triangle = new int[6];
		Mesh mesh = new Mesh();
		mesh.name = "StaticImage";

		// The quad spans the 960x640 canvas with y downward as negative, widened by half a unit on
		// each side. UV (0,0) sits at the bottom-left vertex, matching the bottom-origin image
		// from ReadPixels.
		pos[0] = new Vector3(960+0.5f, -640-0.5f, 0);
		pos[1] = new Vector3(-0.5f, -640-0.5f, 0);
		pos[2] = new Vector3(960+0.5f, 0.5f, 0);
		pos[3] = new Vector3(-0.5f, 0.5f, 0);
		
		uv[0] = new Vector2(1, 0);
		uv[1] = new Vector2(0, 0);
		uv[2] = new Vector2(1, 1);
		uv[3] = new Vector2(0, 1);
		
		// The two triangles, 0-1-2 and 2-1-3, share the edge between vertices 1 and 2.
		triangle[0] = 0;
		triangle[1] = 1;
		triangle[2] = 2;

		triangle[3] = 2;
		triangle[4] = 1;
		triangle[5] = 3;

		mesh.vertices = pos;
		mesh.uv = uv;
		mesh.uv1 = null;
		mesh.uv2 = null;
		mesh.triangles = triangle;
		
		mesh.RecalculateBounds();
		mesh.Optimize();

		meshFilter.mesh = mesh;

		renderer.enabled = false;

		// The children are hidden because the snapshot now stands in for them.
		foreach (PlayObjectBase obj in playObjectManager.listPlayObjectManager)
		{
			if (obj == null)
				continue;

			obj.gameObject.SetActive(false);
		}

		if (fFadeTime > 0)
			PlayObjectTransitionColor.CreateTransition(this, new Color(0.5f, 0.5f, 0.5f, 1.0f), fFadeTime, -1000, SetStaticImageMode_ColorTransitionEnd);
		else
			SetStaticImageMode_ColorTransitionEnd(enPLAYOBJECT_TRANSITION.COLOR, this);
		
		
	}

	/// <summary>
	/// If a script was passed, Invoke calls its method named SetStaticImageModeComplete with no
	/// delay.
	/// </summary>
	public void SetStaticImageMode_ColorTransitionEnd(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		if (scriptWithSetStaticImageModeComplete != null)
		{
			scriptWithSetStaticImageModeComplete.Invoke("SetStaticImageModeComplete", 0);
		}
	}

	MonoBehaviour scriptWithUnSetStaticImageModeComplete;

	/// <summary>
	/// Runs after the fade back to white: frees the snapshot texture and the quad components, then
	/// reactivates the children and notifies the caller.
	/// </summary>
	public void UnSetStaticImageMode_ColorTransitionEnd(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		GameObject.DestroyImmediate(this.renderTexture_StaticImage);
		this.renderTexture_StaticImage = null;

		GameObject.DestroyImmediate(this.GetComponent<MeshRenderer>());
		GameObject.DestroyImmediate(this.GetComponent<MeshFilter>());

		foreach (PlayObjectBase obj in playObjectManager.listPlayObjectManager)
		{
			if (obj == null)
				continue;

			obj.gameObject.SetActive(true);
		}

		if (scriptWithUnSetStaticImageModeComplete != null)
		{
			scriptWithUnSetStaticImageModeComplete.Invoke("UnSetStaticImageModeComplete", 0);
		}
		
		
	}

	/// <summary>
	/// Stores the callback script, then fades back to white; all teardown happens in
	/// UnSetStaticImageMode_ColorTransitionEnd.
	/// </summary>
	public void UnSetStaticImageMode(float fFadeTime, MonoBehaviour scriptWithUnSetStaticImageModeComplete_)
	{
		scriptWithUnSetStaticImageModeComplete	= scriptWithUnSetStaticImageModeComplete_;

		PlayObjectTransitionColor.CreateTransition(this, new Color(1.0f, 1.0f, 1.0f, 1.0f), fFadeTime, -1000, UnSetStaticImageMode_ColorTransitionEnd);
	}

	/// <summary>
	/// The four GUI roots are hidden during the render so that the snapshot holds only the stage,
	/// and they are reactivated afterwards. The main camera renders into a temporary screen-sized
	/// target with a 16-bit depth buffer, which is read back into a new Texture2D that the caller
	/// owns.
	/// </summary>
	public Texture GetSnapshotTexture()
	{
		if (GUIWorldMapCustum.shared != null)
			GUIWorldMapCustum.shared.gameObject.SetActive(false);

		if (GUIStageCustum.shared != null)
			GUIStageCustum.shared.gameObject.SetActive(false);

		if (GUIMainMenuCustum.shared != null)
			GUIMainMenuCustum.shared.gameObject.SetActive(false);

		if (PlayObjectRootGUI.shared != null)
			PlayObjectRootGUI.shared.gameObject.SetActive(false);
		
		RenderTexture prevRenderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
		RenderTexture.active = prevRenderTexture;
	
		Camera.main.targetTexture = prevRenderTexture;
		Camera.main.camera.Render();
		
		Texture2D result = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		result.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		result.Apply();
		
		// The camera target and the active render texture are reset before the temporary texture
		// is destroyed.
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		
		GameObject.DestroyImmediate(prevRenderTexture);


		if (GUIWorldMapCustum.shared != null)
			GUIWorldMapCustum.shared.gameObject.SetActive(true);

		if (GUIStageCustum.shared != null)
			GUIStageCustum.shared.gameObject.SetActive(true);

		if (GUIMainMenuCustum.shared != null)
			GUIMainMenuCustum.shared.gameObject.SetActive(true);

		if (PlayObjectRootGUI.shared != null)
			PlayObjectRootGUI.shared.gameObject.SetActive(true);

		return result;
	}
	
	#region Implementation of IPlayObjectManager
	public int GetPauseCount()
	{
		return pauseCount;
	}

	public void Pause()
	{
		pauseCount++;
	}
	
	/// <summary>
	/// Clamped at zero, so extra UnPause calls cannot leave a negative count.
	/// </summary>
	public void UnPause()
	{
		pauseCount--;
		
		if (pauseCount <= 0)
		{
			pauseCount = 0;
		}
	}
	
	public GameObject GetGameObject()
	{
		return gameObject;
	}
	
	public PlayObjectManager GetPlayObjectManager()
	{
		return playObjectManager;
	}
	
	public void SetLayerInManager(int nLayer)
	{
		nLayerInManager = nLayer;
	}
	
	public int GetLayerInManager()
	{
		return nLayerInManager;
	}
	
	public void Destroy()
	{
		GetPlayObjectManager().DestroyAllObject(true);
	}
	#endregion
}
