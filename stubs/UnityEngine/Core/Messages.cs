// Stand-in for the Unity engine: messages found by name through reflection on a script's runtime type,
// the most-derived declaration first; a method that returns IEnumerator runs as a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Finds a message by name through reflection, from the script's own type up to MonoBehaviour,
	/// and takes only methods with no parameter or one. A method whose single parameter fits the
	/// value wins; otherwise the first parameterless one found is called. Primitive values are
	/// converted to the parameter's type, and a script with no such method is skipped without a
	/// log.
	/// </summary>
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The candidates by name, most-derived level first.
		static MethodInfo[] Candidates(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		static bool Accepts(Type parameter, object value, out object converted)
		{
			converted = value;
			if (value == null) return !parameter.IsValueType;
			if (parameter.IsInstanceOfType(value)) return true;
			if (parameter.IsPrimitive && value is IConvertible)
			{
				converted = Convert.ChangeType(value, parameter);
				return true;
			}
			return false;
		}

		static MethodInfo Select(Type type, string name, object value, bool hasValue, out object[] args)
		{
			args = null;
			MethodInfo fallback = null;
			Type level = null;
			foreach (MethodInfo m in Candidates(type, name))
			{
				if (level != null && m.DeclaringType != level && fallback != null) break;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasValue && Accepts(ps[0].ParameterType, value, out object converted))
				{
					args = new[] { converted };
					return m;
				}
				if (ps.Length == 0 && fallback == null)
				{
					fallback = m;
					level = m.DeclaringType;
					if (!hasValue) return m;
				}
			}
			return fallback;
		}

		// Calls the method; an IEnumerator result is started as a coroutine. Exceptions are logged, as Unity does.
		internal static object Invoke(MonoBehaviour mb, string name, object value, bool hasValue, out bool found)
		{
			MethodInfo m = Select(mb.GetType(), name, value, hasValue, out object[] args);
			found = m != null;
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static bool Call(MonoBehaviour mb, string name) { return Call(mb, name, null, false); }

		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			if (Candidates(mb.GetType(), name).Length == 0) return false;
			object result = Invoke(mb, name, value, hasValue, out bool found);
			if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
			return found;
		}

		// SendMessage: every script on an active object.
		internal static bool Send(GameObject go, string name, object value, bool hasValue)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					received |= Call(mb, name, value, hasValue);
			return received;
		}
	}
}
