// Stand-in for the Unity engine: navigation (NavMeshAgent, NavMeshObstacle, NavMeshPath, NavMesh, NavMeshHit).
// There is no navigation mesh: an agent walks in a straight line to its destination at its speed, a path is the
// straight segment, and every point is on the mesh. The types are in UnityEngine, where the old scripts look.
namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}

	public class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>The straight path from source to target; always found.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		/// <summary>Every point is on the mesh: the hit is the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshObstacle : Behaviour { }

	public class NavMeshAgent : Behaviour, IEngineUpdate
	{
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; set; }

		Vector3 target;
		bool pathSet;
		Vector3 currentVelocity;
		bool velocitySet;

		/// <summary>A velocity set from outside moves the agent by it in its next update, in place of its own steering.</summary>
		public Vector3 velocity
		{
			get { return currentVelocity; }
			set { currentVelocity = value; velocitySet = true; }
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled) return false;
			this.target = target;
			pathSet = true;
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (path == null || path.corners.Length == 0) return false;
			return SetDestination(path.corners[path.corners.Length - 1]);
		}

		public void ResetPath() { pathSet = false; }

		public void Stop()
		{
			isStopped = true;
			currentVelocity = Vector3.zero;
			velocitySet = false;
		}

		public void Resume() { isStopped = false; }

		public void Move(Vector3 offset)
		{
			if (isActiveAndEnabled) transform.position += offset;
		}

		void IEngineUpdate.EngineUpdate(float dt)
		{
			if (!enabled)
			{
				pathSet = velocitySet = false;
				currentVelocity = Vector3.zero;
				return;
			}
			Transform t = transform;
			Vector3 move = Vector3.zero;
			if (velocitySet) move = currentVelocity * dt;
			else if (pathSet && !isStopped)
			{
				Vector3 to = target - t.position;
				float distance = to.magnitude;
				if (distance > Mathf.Max(stoppingDistance, 0.001f)) move = to * (Mathf.Min(speed * dt, distance) / distance);
			}
			velocitySet = false;
			t.position += move;
			currentVelocity = dt > 0f ? move / dt : Vector3.zero;
			Vector3 flat = new Vector3(move.x, 0f, move.z);
			if (updateRotation && flat.sqrMagnitude > 1e-10f)
			{
				Quaternion look = Quaternion.LookRotation(flat);
				float angle = Quaternion.Angle(t.rotation, look);
				t.rotation = angle <= angularSpeed * dt ? look : Quaternion.Slerp(t.rotation, look, angularSpeed * dt / angle);
			}
		}
	}
}

namespace UnityEngine.AI
{
	/// <summary>Nothing: it only makes the namespace UnityEngine.AI exist for the files that import it.
	/// The navigation types are in UnityEngine (see above) and are not declared again here.</summary>
	public static class NavMeshBuilder { }
}
