// Stand-in for the Unity engine: Rect, a 2D rectangle from a corner and a size. Only the members the game scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		float m_X, m_Y, m_Width, m_Height;

		public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }

		public float x { get => m_X; set => m_X = value; }
		public float y { get => m_Y; set => m_Y = value; }
		public float width { get => m_Width; set => m_Width = value; }
		public float height { get => m_Height; set => m_Height = value; }
		/// <summary>
		/// These four are read-only here; in Unity they can also be set, which moves that edge and
		/// keeps the opposite one fixed.
		/// </summary>
		public float xMin => m_X;
		public float yMin => m_Y;
		public float xMax => m_X + m_Width;
		public float yMax => m_Y + m_Height;

		public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

		public bool Equals(Rect o) => m_X.Equals(o.m_X) && m_Y.Equals(o.m_Y) && m_Width.Equals(o.m_Width) && m_Height.Equals(o.m_Height);
		public override bool Equals(object obj) => obj is Rect other && Equals(other);
		public override int GetHashCode() => HashCode.Combine(m_X, m_Y, m_Width, m_Height);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
	}
}
