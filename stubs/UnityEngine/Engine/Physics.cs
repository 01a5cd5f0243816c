// Part of the stand-in for the Unity engine: LayerMask (layer names), colliders (their bounds) and Physics.Raycast against those bounds.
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

		// Where the ray (from its origin on) enters the bounds, by the slab method.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			Bounds box = bounds;
			float near = 0f, far = float.MaxValue;
			Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
			bool crosses = Slab(o.x, d.x, min.x, max.x, ref near, ref far) && Slab(o.y, d.y, min.y, max.y, ref near, ref far) && Slab(o.z, d.z, min.z, max.z, ref near, ref far);
			hitInfo = new RaycastHit { collider = this, distance = near, point = o + d * near };
			return crosses && near <= maxDistance;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (System.Math.Abs(direction) < 1e-6f)
			{
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
			return near <= far;
		}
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
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public static class Physics
	{
		// The nearest enabled collider of an active object on a layer of the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Host.objects)
			{
				if (!go || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Collider collider in go.GetComponents<Collider>())
				{
					RaycastHit hit;
					if (collider.enabled && collider.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
					{
						hitInfo = hit;
						found = true;
					}
				}
			}
			return found;
		}
	}
}
