// Stand-in for the Unity engine: Collider and the box, sphere and capsule colliders.
// Each gives its world bounds from the transform (position, rotation, lossy scale); a sphere is tested
// as a sphere, every other shape as its world axis-aligned box. No meshes, no physics materials.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger { get; set; }

		/// <summary>The world axis-aligned box around the shape.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = owner != null ? transform : null; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// Enabled, not destroyed, on an active object: what physics sees.
		internal bool Live { get { return isEnabled && !destroyed && owner != null && owner.activeInHierarchy; } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// True for a sphere, with its world center and radius.
		internal virtual bool IsSphere(out Vector3 center, out float radius)
		{
			center = default;
			radius = 0f;
			return false;
		}

		// The world AABB of a local box (center, size) under the transform: rotation and lossy scale applied.
		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 scale = t.lossyScale;
			Vector3 half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ax = Abs(r * Vector3.right) * half.x, ay = Abs(r * Vector3.up) * half.y, az = Abs(r * Vector3.forward) * half.z;
			return new Bounds(t.TransformPoint(center), (ax + ay + az) * 2f);
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds() { return Box(transform, center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds WorldBounds()
		{
			IsSphere(out Vector3 c, out float r);
			return new Bounds(c, Vector3.one * (2f * r));
		}

		internal override bool IsSphere(out Vector3 worldCenter, out float worldRadius)
		{
			worldCenter = transform.TransformPoint(center);
			worldRadius = radius * MaxAbs(transform.lossyScale);
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override Bounds WorldBounds()
		{
			float d = 2f * radius, h = Mathf.Max(height, d);
			return Box(transform, center, new Vector3(d, h, d));
		}
	}
}
