// Part of the stand-in for the Unity engine: Camera, which holds its settings and computes its matrices for real; it draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();
		Matrix4x4? m_CustomProjection;

		public Camera()
		{
			s_Cameras.Add(this);
		}

		internal override void Destroying()
		{
			s_Cameras.Remove(this);
			base.Destroying();
		}

		// The first enabled camera on an object named as Unity names its main camera ("Main Camera", tagged MainCamera),
		// else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in s_Cameras)
				{
					if (c && c.enabled && c.gameObject != null && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
					{
						if (c.gameObject.name == "Main Camera")
						{
							return c;
						}
						first = first ?? c;
					}
				}
				return first;
			}
		}

		// The camera being rendered; null outside rendering, as in Unity.
		public static Camera current { get; internal set; }

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture { get; set; }

		float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		// Computed from the camera's settings (OpenGL convention, as Unity reports it) until one is set; then, as in
		// Unity, the set matrix stays in use whatever the settings.
		public Matrix4x4 projectionMatrix
		{
			get { return m_CustomProjection ?? (orthographic ? Ortho() : Perspective()); }
			set { m_CustomProjection = value; }
		}

		Matrix4x4 Ortho()
		{
			float top = orthographicSize, right = orthographicSize * aspect, near = nearClipPlane, far = farClipPlane;
			Matrix4x4 m = Matrix4x4.identity;
			m.m00 = 1f / right;
			m.m11 = 1f / top;
			m.m22 = -2f / (far - near);
			m.m23 = -(far + near) / (far - near);
			return m;
		}

		Matrix4x4 Perspective()
		{
			float f = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0), near = nearClipPlane, far = farClipPlane;
			Matrix4x4 m = Matrix4x4.zero;
			m.m00 = f / aspect;
			m.m11 = f;
			m.m22 = (far + near) / (near - far);
			m.m23 = 2f * far * near / (near - far);
			m.m32 = -1f;
			return m;
		}

		// World to camera space, where the camera looks down -z: the inverse of the unscaled transform, z flipped.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, 1f)).inverse;
				m.m20 = -m.m20;
				m.m21 = -m.m21;
				m.m22 = -m.m22;
				m.m23 = -m.m23;
				return m;
			}
		}

		// From the near plane through the screen point (pixels, origin bottom-left), by unprojecting it.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Matrix4x4 inverse = (projectionMatrix * worldToCameraMatrix).inverse;
			float x = 2f * position.x / pixelWidth - 1f, y = 2f * position.y / pixelHeight - 1f;
			Vector3 near = Unproject(inverse, x, y, -1f), far = Unproject(inverse, x, y, 1f);
			return new Ray(near, far - near);
		}

		static Vector3 Unproject(Matrix4x4 inverse, float x, float y, float z)
		{
			Vector4 p = inverse * new Vector4(x, y, z, 1f);
			return new Vector3(p.x / p.w, p.y / p.w, p.z / p.w);
		}

		public void Render()
		{
		}

		public void DoClear()
		{
		}
	}
}
