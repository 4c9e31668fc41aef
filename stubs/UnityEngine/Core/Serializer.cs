// Stand-in for the Unity engine: what Unity's serializer does to scripts. A component that is added gets
// "" for its null strings, empty arrays and new instances of [Serializable] plain classes in its serialized
// fields (public or [SerializeField], not [NonSerialized]); Instantiate copies the serialized fields of each
// script and every field of the engine's own components, remapping references inside the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	internal static class Serializer
	{
		const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					yield return f;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Attributes & TypeAttributes.Serializable) != 0 && t != typeof(string) && !t.IsArray
				&& t.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static void ApplyDefaults(object target) { ApplyDefaults(target, 0); }

		static void ApplyDefaults(object target, int depth)
		{
			// Nested plain classes are filled only down to depth 7 (eight levels, counting the
			// script itself), whereas Unity's serializer stops at a depth limit of 10.
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!IsSerialized(f)) continue;
				Type type = f.FieldType;
				object value = f.GetValue(target);
				if (value != null)
				{
					if (IsPlainSerializable(type)) ApplyDefaults(value, depth + 1);
					continue;
				}
				if (type == typeof(string)) f.SetValue(target, "");
				else if (type.IsArray && type.GetArrayRank() == 1 && !type.GetElementType().IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, System.Activator.CreateInstance(type));
				else if (IsPlainSerializable(type) || type == typeof(AnimationCurve) || typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
				{
					object created = System.Activator.CreateInstance(type, true);
					ApplyDefaults(created, depth + 1);
					f.SetValue(target, created);
				}
			}
		}

		// ---- copying for Instantiate ----

		internal static void CopyComponent(Component source, Component copy, Dictionary<Object, Object> map)
		{
			bool engine = IsEngineType(source.GetType());
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				if (f.IsStatic || f.IsLiteral) continue;
				if (engine && (f.IsInitOnly || f.Name == "parentTransform")) continue;
				if (engine) f.SetValue(copy, CopyEngineValue(f.GetValue(source), map));
				else if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(source), f.FieldType, map, 0));
			}
			if (source is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
			if (copy is ICopiedState state) state.Copied(source, map);
		}

		static object Remap(Object o, Dictionary<Object, Object> map)
		{
			return o != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
		}

		static object CopyEngineValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return Remap(o, map);
			if (value is UnityEventBase ev)
			{
				var fresh = (UnityEventBase)System.Activator.CreateInstance(ev.GetType(), true);
				foreach (var call in ev.persistentCalls) fresh.persistentCalls.Add((call.target == null ? null : (Object)Remap(call.target, map), call.method, call.argument));
				return fresh;
			}
			if (value is Array arr && !arr.GetType().GetElementType().IsPrimitive)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++)
					if (copy.GetValue(i) is Object e) copy.SetValue(Remap(e, map), i);
				return copy;
			}
			return value;
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 7) return value;
			if (value is Object o) return Remap(o, map);
			if (value is string || type.IsValueType || value.GetType().IsValueType) return value;
			if (value is Array arr)
			{
				Type elem = arr.GetType().GetElementType();
				Array copy = Array.CreateInstance(elem, arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), elem, map, depth + 1), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elem = value.GetType().GetGenericArguments()[0];
				var copy = (IList)System.Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, elem, map, depth + 1));
				return copy;
			}
			// The clone gets the very same AnimationCurve or UnityEvent instance as the original,
			// so a change through one shows in the other; Unity's Instantiate gives the clone its
			// own copy of such serialized data.
			if (value is AnimationCurve || value is UnityEventBase) return value;
			if (IsPlainSerializable(value.GetType()))
			{
				object copy = System.Activator.CreateInstance(value.GetType(), true);
				foreach (FieldInfo f in Fields(value.GetType()))
					if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
				return copy;
			}
			return null;
		}
	}

	/// <summary>Engine components whose state needs more than a field-by-field copy when instantiated.</summary>
	internal interface ICopiedState
	{
		void Copied(Component source, Dictionary<Object, Object> map);
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// MemberwiseClone is shallow, so arrays, lists and nested objects stay shared
				// between the original and the copy, whereas Unity copies the serialized data of
				// an instantiated asset.
				var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(original, null);
				copy.instanceId = Object.NextId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject result = null;
			bool wasAsset = Host.buildingAsset;
			Host.buildingAsset = false;
			try
			{
				Host.BuildScene(() =>
				{
					result = CopyObject(source, map);
					result.name = source.name + "(Clone)";
					foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
						if (pair.Key is Component c && !(c is Transform)) Serializer.CopyComponent(c, (Component)pair.Value, map);
					Transform t = result.transform;
					if (parent != null) t.SetParent(parent, false);
					if (hasPose)
					{
						t.position = position;
						t.rotation = rotation;
					}
					CopyActive(source, result);
				});
			}
			finally
			{
				Host.buildingAsset = wasAsset;
			}
			return original is Component ? (Object)map[original] : result;
		}

		static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.SetActive(false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			if (source.transform is RectTransform) copy.AddComponent(typeof(RectTransform));
			Serializer.CopyComponent(source.transform, copy.transform, map);
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var added = (Component)System.Activator.CreateInstance(c.GetType(), true);
				added.owner = copy;
				copy.components.Add(added);
				Host.ComponentAdded(added);
				map[c] = added;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyObject(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyActive(GameObject source, GameObject copy)
		{
			for (int i = 0; i < source.transform.childCount; i++)
				CopyActive(source.transform.GetChild(i).gameObject, copy.transform.GetChild(i).gameObject);
			copy.SetActive(source.activeSelf);
		}
	}
}
