// Stand-in for the Unity engine: GeometryUtility, camera frustum planes and box tests. Only the members the game scripts call.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Order: left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		}

		// Gribb-Hartmann: each plane is the last row plus or minus another row of the clip matrix.
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 m)
		{
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				int row = i / 2;
				float sign = i % 2 == 0 ? 1f : -1f;
				float a = m[3, 0] + sign * m[row, 0];
				float b = m[3, 1] + sign * m[row, 1];
				float c = m[3, 2] + sign * m[row, 2];
				float d = m[3, 3] + sign * m[row, 3];
				float len = Mathf.Sqrt(a * a + b * b + c * c);
				if (len == 0f) len = 1f;
				Plane p = new Plane();
				p.normal = new Vector3(a / len, b / len, c / len);
				p.distance = d / len;
				planes[i] = p;
			}
			return planes;
		}

		// True unless the box lies wholly on the negative side of some plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			for (int i = 0; i < planes.Length; i++)
			{
				Vector3 n = planes[i].normal;
				float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
				if (Vector3.Dot(n, c) + planes[i].distance + reach < 0f) return false;
			}
			return true;
		}
	}
}
