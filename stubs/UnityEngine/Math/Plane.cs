// Stand-in for the Unity engine: Plane, a unit normal and a distance from the origin. Only the members the game scripts call.
using System;

namespace UnityEngine
{
	// Points p with Dot(normal, p) + distance == 0 lie on the plane; normal points to the positive side.
	public struct Plane : IEquatable<Plane>
	{
		Vector3 m_Normal;
		float m_Distance;

		public Vector3 normal { get => m_Normal; set => m_Normal = value; }
		public float distance { get => m_Distance; set => m_Distance = value; }

		public bool Equals(Plane o) => m_Normal.Equals(o.m_Normal) && m_Distance.Equals(o.m_Distance);
		public override bool Equals(object obj) => obj is Plane other && Equals(other);
		public override int GetHashCode() => HashCode.Combine(m_Normal, m_Distance);
	}
}
