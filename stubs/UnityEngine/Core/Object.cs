// Stand-in for the Unity engine: the base of every engine object, with Unity's null
// (a destroyed object compares equal to null and converts to false).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal static int NextId() { return ++nextId; }
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		public int GetInstanceID() { return instanceId; }

		/// <summary>
		/// The short type name gives "Cube (GameObject)", whereas Unity prints the full type name,
		/// as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && IsNull(this);
		}

		public override int GetHashCode() { return instanceId; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, default, default); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, default, default); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, true, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.ScheduleDestroy(obj, t);
		}
	}
}
