// Stand-in for the Unity engine: CharacterController, an upright capsule moved by Move.
// Its bounds are the capsule's box, upright whatever the rotation (as Unity's controller); Move pushes it out
// of the solid colliders it overlaps along the axis of least penetration. No slopes, steps or skin width.
namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		/// <summary>The last move divided by the frame time.</summary>
		public Vector3 velocity { get; private set; }

		/// <summary>Whether the last move was stopped from below (it stands on something).</summary>
		public bool isGrounded { get; private set; }

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float h = Mathf.Max(height * 0.5f * Mathf.Abs(s.y), r);
			return new Bounds(transform.TransformPoint(center), new Vector3(r, h, r) * 2f);
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live) return CollisionFlags.None;
			Transform t = transform;
			Vector3 start = t.position;
			t.position = start + motion;
			CollisionFlags flags = CollisionFlags.None;
			foreach (Collider other in Physics.LiveColliders())
			{
				if (other.isTrigger || other.transform.IsChildOf(t)) continue;
				if (!Physics.PushOut(WorldBounds(), other.WorldBounds(), out Vector3 push)) continue;
				t.position += push;
				if (push.y > 0f) flags |= CollisionFlags.Below;
				else if (push.y < 0f) flags |= CollisionFlags.Above;
				else flags |= CollisionFlags.Sides;
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? (t.position - start) / dt : Vector3.zero;
			return flags;
		}
	}
}
