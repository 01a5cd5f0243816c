// What an EZ GUI scene or prefab holds, as the Inspector sets it: the UI camera, the manager's cameras and the controls
// (their place, their size, which is their collider, and the GUI layer the UI camera casts to).
using UnityEngine;
using static BF2.Inspector;

namespace BF2
{
	public static class Ez
	{
		public static readonly int GUI = LayerMask.NameToLayer("GUI");

		// The EZ GUI camera: orthographic, a unit a pixel of the 960x640 screen with the origin at its centre (y up), in
		// front of the controls (negative z), drawing the GUI layer over the scene.
		public static Camera UICamera(GameObject go)
		{
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 320f;
			camera.nearClipPlane = 0.3f;
			camera.farClipPlane = 1000f;
			camera.cullingMask = 1 << GUI;
			camera.clearFlags = CameraClearFlags.Depth;
			go.transform.position = new Vector3(0f, 0f, -100f);
			return camera;
		}

		// SEUIManager's uiCameras, as the code that sets them later (MainShopCategoryUI) and SEUIManager.Awake expect them:
		// [0] the camera of the scene (the stage camera, which casts to no layer: the 2D engine has no colliders), whose ray
		// the input loop polls; [1] the EZ GUI camera, casting to the GUI layer.
		public static SEUIManager Manager(SEUIManager manager, Camera main, Camera ui)
		{
			manager.uiCameras = new EZCameraSettings[]
			{
				new EZCameraSettings { camera = main, mask = 0 },
				new EZCameraSettings { camera = ui, mask = 1 << GUI },
			};
			return manager;
		}

		// An empty node of the UI tree (a group the code finds by name).
		public static GameObject Node(GameObject parent, string name, float x, float y, float z)
		{
			GameObject go = parent != null ? Child(parent, name) : new GameObject(name);
			go.layer = GUI;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		// A control of w x h pixels centred at x, y (z: nearer the camera when lower).
		public static T Control<T>(GameObject parent, string name, float x, float y, float z, float w, float h) where T : EZControl
		{
			T control = Add<T>(Node(parent, name, x, y, z));
			control.SetSize(w, h);
			return control;
		}

		public static UIButton Button(GameObject parent, string name, float x, float y, float z, float w, float h)
		{
			return Control<UIButton>(parent, name, x, y, z, w, h);
		}

		public static UIRadioBtn Radio(GameObject parent, string name, float x, float y, float z, float w, float h, int group)
		{
			UIRadioBtn radio = Control<UIRadioBtn>(parent, name, x, y, z, w, h);
			radio.radioGroup = group;
			return radio;
		}

		// A text of the project's own EZ text (SETextMesh_EZ, as its prefab DynamicFonts/SETextMesh_EZ holds it).
		public static SETextMesh_EZ Text(GameObject parent, string name, float x, float y, float z)
		{
			GameObject go = Node(parent, name, x, y, z);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<TextMesh>();
			return Add<SETextMesh_EZ>(go);
		}

		// A list whose items scroll inside its viewable area (w x h, centred on it).
		public static UIScrollList List(GameObject parent, string name, float x, float y, float z, UIScrollList.ORIENTATION orientation, float w, float h)
		{
			UIScrollList list = Add<UIScrollList>(Node(parent, name, x, y, z));
			list.orientation = orientation;
			list.viewableArea = new Vector2(w, h);
			return list;
		}
	}
}
