// Stand-in for the Unity engine: Rigidbody, ForceMode and Collision.
// Physics.Step moves a non-kinematic body by gravity and its velocity and stops it on solid colliders; forces
// change the velocity at once. No inertia tensor (torque is divided by the mass), joints, friction or bounce.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }

		/// <summary>Radians per second about the vector's axis.</summary>
		public Vector3 angularVelocity { get; set; }

		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return v * (Time.fixedDeltaTime / m);
				case ForceMode.Impulse: return v / m;
				default: return v;
			}
		}

		// One physics step: gravity, drag, then position and rotation.
		internal void Integrate(float dt)
		{
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
			Transform t = transform;
			t.position += velocity * dt;
			Vector3 w = angularVelocity;
			if (w.sqrMagnitude > 1e-12f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;
		}
	}

	/// <summary>What OnCollisionEnter receives; the scripts read none of it.</summary>
	public class Collision { }
}
