// Part of the stand-in for the Unity engine: LayerMask (layer names), colliders (their bounds) and Physics.Raycast, which hits nothing.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the project's user layers from 8 on (the project's own setting is not in the tree).
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "GUI", "GUI_Popup" };

		public int value { get; set; }

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { value = intVal };
		}

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : System.Array.IndexOf(s_Names, layerName);
		}
	}

	// A collider's world-space box; the base has no volume. src reads collider.bounds and sets collider.enabled
	// through EZ GUI controls (Component.collider).
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

		// Axis-aligned around the box's transformed centre, scaled by the object's scale (rotation is not applied).
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 extent = new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y), System.Math.Abs(size.z * scale.z));
				return new Bounds(transform.TransformPoint(center), extent);
			}
		}
	}

	public struct RaycastHit
	{
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
