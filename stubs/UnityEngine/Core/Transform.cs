// Stand-in for the Unity engine: Transform, the hierarchy with local and world position, rotation and scale,
// paths ("a/b", "..", "/root/child"), and sibling order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = Normalized(value); }
		}

		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		static Quaternion Normalized(Quaternion q)
		{
			float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.localToWorldMatrix.MultiplyPoint3x4(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * Normalized(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				// The local scales up the chain are multiplied component by component, ignoring
				// rotations. Unity's lossyScale takes parent rotations into account, so the two
				// differ under a rotated, unevenly scaled parent.
				Vector3 s = localScl;
				for (Transform p = parentTransform; p != null; p = p.parentTransform)
					s = Vector3.Scale(s, p.localScl);
				return s;
			}
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		internal void ReparentRaw(Transform newParent, bool addToChildren = true)
		{
			parentTransform = newParent;
			if (addToChildren) newParent.children.Add(this);
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Host.RemoveRoot(gameObject);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (!gameObject.isAsset) Host.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject, !wasActive);
		}

		static float Div(float a, float b) { return Mathf.Abs(b) < 1e-6f ? a : a / b; }

		/// <summary>
		/// For a root object Siblings() is null, so this throws, whereas Unity returns the object's
		/// index among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return Siblings().IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = Siblings();
			// A root object is left where it is here, whereas Unity reorders it among the scene's
			// roots.
			if (list == null) return;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		List<Transform> Siblings() { return parentTransform != null ? parentTransform.children : null; }

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				if (t == other) return true;
			return false;
		}

		// Relative paths: "a/b/c", ".." for the parent; inactive children are found.
		// A leading '/' searches from the scene's roots.
		public Transform Find(string path)
		{
			if (path == null) return null;
			Transform current = this;
			if (path.StartsWith("/"))
			{
				GameObject root = GameObject.Find("/" + path.Substring(1).Split('/')[0]);
				if (root == null) return null;
				current = root.transform;
				int slash = path.IndexOf('/', 1);
				if (slash < 0) return current;
				path = path.Substring(slash + 1);
			}
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0 || part == ".") continue;
				if (part == "..") current = current.parentTransform;
				else current = current.children.Find(c => !c.destroyed && c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Vector3 TransformPoint(Vector3 point) { return localToWorldMatrix.MultiplyPoint3x4(point); }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// The old two-argument form: a world axis through the object's own position, the angle in radians.
		[Obsolete]
		public void RotateAround(Vector3 axis, float angle) { RotateAround(position, axis, angle * Mathf.Rad2Deg); }

	}
}
