// Stand-in for the Unity engine: Physics queries, RaycastHit, and the physics step (rigidbodies, trigger and
// collision messages). Queries see enabled colliders on active objects, triggers included, on the mask's
// layers; a sphere is a sphere, any other shape its world box. A cast that starts inside a shape misses it.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's RaycastHit, this one has no normal, rigidbody or triangle index; only point,
	/// distance, collider and transform are filled.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			return Linecast(start, end, out RaycastHit _, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Cast(start, d, 0f, d.magnitude, layerMask, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, maxDistance, layerMask, out hitInfo);
		}

		/// <summary>Every collider hit by a sphere swept from points along the segment; one that the capsule
		/// overlaps at the start has distance 0 and point zero, as Unity.</summary>
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f) return hits.ToArray();
			Vector3 dir = direction.normalized;
			// Unity sweeps the exact capsule. This stub stands in with spheres of that radius,
			// spaced evenly from point1 to point2 (at most 33 of them), and keeps each collider's
			// nearest hit.
			int samples = Mathf.Clamp(Mathf.CeilToInt((point2 - point1).magnitude / Mathf.Max(radius, 0.01f)), 1, 32);
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				bool found = false;
				RaycastHit best = default;
				for (int i = 0; i <= samples; i++)
				{
					Vector3 from = Vector3.Lerp(point1, point2, (float)i / samples);
					if (!Sweep(c, from, dir, radius, out RaycastHit hit, out bool inside))
					{
						if (!inside) continue;
						hit = new RaycastHit { point = Vector3.zero, distance = 0f, collider = c };
					}
					if (hit.distance <= maxDistance && (!found || hit.distance < best.distance))
					{
						best = hit;
						found = true;
					}
				}
				if (found) hits.Add(best);
			}
			// Unity returns CapsuleCastAll hits in no set order; this stub sorts them nearest
			// first.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var found = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if (InMask(c, layerMask) && SphereOverlaps(position, radius, c)) found.Add(c);
			return found.ToArray();
		}

		// ---- geometry ----

		internal static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (Component c in Host.AllComponents())
				if (c is Collider col && col.Live) list.Add(col);
			return list;
		}

		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		// The nearest collider hit by a sphere of that radius (0: a ray) moving along the direction.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = default;
			if (direction.sqrMagnitude < 1e-12f) return false;
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask) || !Sweep(c, origin, dir, radius, out RaycastHit hit, out bool _)) continue;
				if (hit.distance > maxDistance || found && hit.distance >= hitInfo.distance) continue;
				hitInfo = hit;
				found = true;
			}
			return found;
		}

		// A sphere of radius r moving from o along the unit direction d against one collider. Starting inside
		// (or overlapping) is no hit, and says so.
		static bool Sweep(Collider c, Vector3 o, Vector3 d, float r, out RaycastHit hit, out bool inside)
		{
			hit = default;
			inside = false;
			if (c.IsSphere(out Vector3 center, out float radius))
			{
				float R = radius + r;
				Vector3 m = o - center;
				float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - R * R;
				if (cc < 0f) { inside = true; return false; }
				float disc = b * b - cc;
				if (b > 0f || disc < 0f) return false;
				float t = -b - Mathf.Sqrt(disc);
				Vector3 n = (o + d * t - center).normalized;
				hit = new RaycastHit { point = center + n * radius, distance = t, collider = c };
				return true;
			}
			Bounds box = c.WorldBounds();
			Vector3 lo = box.min - Vector3.one * r, hi = box.max + Vector3.one * r;
			if (o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z) { inside = true; return false; }
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float oi = Get(o, axis), di = Get(d, axis), l = Get(lo, axis), h = Get(hi, axis);
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (oi < l || oi > h) return false;
					continue;
				}
				float t1 = (l - oi) / di, t2 = (h - oi) / di;
				float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
				if (near > tMin) tMin = near;
				tMax = Mathf.Min(tMax, far);
			}
			if (tMin > tMax || tMin < 0f) return false;
			hit = new RaycastHit { point = Closest(box, o + d * tMin), distance = tMin, collider = c };
			return true;
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		static void Set(ref Vector3 v, int axis, float value)
		{
			if (axis == 0) v.x = value;
			else if (axis == 1) v.y = value;
			else v.z = value;
		}

		static Vector3 Closest(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}

		static bool SphereOverlaps(Vector3 p, float r, Collider c)
		{
			if (c.IsSphere(out Vector3 center, out float radius)) return (p - center).sqrMagnitude < (r + radius) * (r + radius);
			return (Closest(c.WorldBounds(), p) - p).sqrMagnitude < r * r;
		}

		// Whether two colliders' shapes overlap (strictly: touching is not overlapping).
		static bool Overlaps(Collider a, Collider b)
		{
			if (a.IsSphere(out Vector3 ca, out float ra)) return SphereOverlaps(ca, ra, b);
			if (b.IsSphere(out Vector3 cb, out float rb)) return SphereOverlaps(cb, rb, a);
			return PushOut(a.WorldBounds(), b.WorldBounds(), out Vector3 _);
		}

		/// <summary>If the boxes overlap, the shortest move along one axis that takes the first out of the second.</summary>
		internal static bool PushOut(Bounds mine, Bounds other, out Vector3 push)
		{
			push = Vector3.zero;
			Vector3 lo = mine.min, hi = mine.max, olo = other.min, ohi = other.max;
			float best = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float up = Get(ohi, axis) - Get(lo, axis), down = Get(hi, axis) - Get(olo, axis);
				if (up <= 0f || down <= 0f) return false;
				float depth = Mathf.Min(up, down);
				if (depth >= best) continue;
				best = depth;
				push = Vector3.zero;
				Set(ref push, axis, up < down ? up : -down);
			}
			return true;
		}

		// ---- the step ----

		static List<(Collider, Collider)> triggerPairs = new List<(Collider, Collider)>();
		static HashSet<(int, int)> triggerKeys = new HashSet<(int, int)>();
		static HashSet<(int, int)> contactKeys = new HashSet<(int, int)>();

		static (int, int) Key(Collider a, Collider b)
		{
			return a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
		}

		/// <summary>One fixed step: bodies move and land, then trigger and collision messages go out.</summary>
		internal static void Step(float dt)
		{
			List<Collider> colliders = LiveColliders();
			var bodyOf = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in colliders) bodyOf[c] = c.attachedRigidbody;

			// (a) bodies; a body under another moving body is carried by it.
			var contacts = new List<(Collider own, Collider other)>();
			foreach (Component comp in Host.AllComponents())
			{
				// Unity simulates a non-kinematic child body on its own. Here Carried skips any
				// body that has a non-kinematic body above it, so the child only moves with its
				// parent's transform.
				if (!(comp is Rigidbody rb) || rb.destroyed || rb.isKinematic || !rb.gameObject.activeInHierarchy || Carried(rb)) continue;
				rb.Integrate(dt);
				Transform root = rb.transform.root;
				foreach (Collider own in colliders)
				{
					if (own.isTrigger || !ReferenceEquals(bodyOf[own], rb)) continue;
					foreach (Collider other in colliders)
					{
						if (other.isTrigger || ReferenceEquals(bodyOf[other], rb) || other.transform.root == root) continue;
						if (!PushOut(own.WorldBounds(), other.WorldBounds(), out Vector3 push)) continue;
						rb.transform.position += push;
						Vector3 v = rb.velocity, n = push.normalized;
						if (Vector3.Dot(v, n) < 0f) rb.velocity = v - n * Vector3.Dot(v, n);
						contacts.Add((own, other));
					}
				}
			}

			// (b) trigger pairs: one side a trigger, one side a body or a character controller.
			var pairs = new List<(Collider, Collider)>();
			var keys = new HashSet<(int, int)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider a = colliders[i];
				bool aMoves = bodyOf[a] != null || a is CharacterController;
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (!aMoves && bodyOf[b] == null && !(b is CharacterController)) continue;
					if (bodyOf[a] != null && ReferenceEquals(bodyOf[a], bodyOf[b])) continue;
					if (!Overlaps(a, b)) continue;
					pairs.Add((a, b));
					keys.Add(Key(a, b));
				}
			}
			List<(Collider, Collider)> previous = triggerPairs;
			HashSet<(int, int)> previousKeys = triggerKeys;
			triggerPairs = pairs;
			triggerKeys = keys;

			// (c) collisions that start this step.
			var newContacts = new HashSet<(int, int)>();
			foreach (var contact in contacts) newContacts.Add(Key(contact.own, contact.other));
			HashSet<(int, int)> previousContacts = contactKeys;
			contactKeys = newContacts;

			foreach (var (a, b) in pairs)
				Deliver(a, b, previousKeys.Contains(Key(a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var (a, b) in previous)
				if (!keys.Contains(Key(a, b))) Deliver(a, b, "OnTriggerExit");
			// Unity also sends OnCollisionStay and OnCollisionExit and fills Collision with
			// contact data. This stub sends only OnCollisionEnter, once for each pair that is new
			// this step, to both sides and with an empty Collision.
			var sent = new HashSet<(int, int)>(previousContacts);
			foreach (var (own, other) in contacts)
			{
				if (!sent.Add(Key(own, other))) continue;
				To(own, new Collision(), "OnCollisionEnter");
				To(other, new Collision(), "OnCollisionEnter");
			}
		}

		static bool Carried(Rigidbody rb)
		{
			for (Transform t = rb.transform.parent; t != null; t = t.parent)
			{
				Rigidbody up = t.gameObject.GetComponent<Rigidbody>();
				if (up != null && !up.isKinematic) return true;
			}
			return false;
		}

		static void Deliver(Collider a, Collider b, string message)
		{
			To(a, b, message);
			To(b, a, message);
		}

		// To the collider's object, and to its body's object when that is another one.
		static void To(Collider c, object argument, string message)
		{
			GameObject go = c.gameObject;
			Messages.Send(go, message, argument, true);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != go) Messages.Send(rb.gameObject, message, argument, true);
		}
	}
}
