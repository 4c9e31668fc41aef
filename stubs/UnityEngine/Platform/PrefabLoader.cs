// Stand-in for the Unity engine: reads the plain-text prefab files under Resources. One line an entry;
// a tab of indent makes an entry belong to the object above it.
//   Name tag=Enemy layer=13 active=false pos=0,1,0 rot=0,90,0 scale=1,1,1   an object (a child when indented;
//                                                                          a name with spaces is quoted)
//   +TypeName field=value field=value                                      a component of the object above
//   field=value                                                            more fields of that component
// Values: numbers, true/false, enum names, "quoted text", vectors as 1,2,3 (a rotation as Euler angles),
// &path for an object of this prefab ("&" is the root; a component field gets that object's component),
// @path for another resource, %Name:length[:loop][:time=Method(arg)]... for an animation clip,
// [a b c] for an array, null. A dotted field (standartAnimations.idle=...) sets a field of a field. An event
// (a Button's onClick) takes its persistent calls: [&path:Method &path:Method(argument)] on the objects there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		internal static GameObject Load(string file)
		{
			return Host.BuildAsset(() => Parse(File.ReadAllLines(file), file));
		}

		static GameObject Parse(string[] lines, string file)
		{
			var stack = new List<GameObject>();
			var fixups = new List<Action<GameObject>>();
			GameObject root = null;
			Component current = null;
			foreach (string raw in lines)
			{
				string line = raw.TrimEnd();
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int depth = 0;
				while (depth < line.Length && line[depth] == '\t') depth++;
				List<string> tokens = Tokens(line.Substring(depth));
				if (tokens[0].StartsWith("+"))
				{
					GameObject owner = stack[stack.Count - 1];
					Type type = FindType(tokens[0].Substring(1)) ?? throw new Exception(file + ": no component type " + tokens[0]);
					current = type == typeof(Transform) ? owner.transform : owner.AddComponent(type);
					SetFields(current, tokens, 1, fixups);
				}
				else if (tokens[0].Contains("="))
				{
					SetFields(current, tokens, 0, fixups);
				}
				else
				{
					while (stack.Count > depth) stack.RemoveAt(stack.Count - 1);
					var go = new GameObject(Unquote(tokens[0]));
					if (stack.Count > 0) go.transform.SetParent(stack[stack.Count - 1].transform, false);
					else root = go;
					stack.Add(go);
					current = null;
					for (int i = 1; i < tokens.Count; i++) ObjectSetting(go, tokens[i]);
				}
			}
			foreach (var fix in fixups) fix(root);
			return root;
		}

		static void ObjectSetting(GameObject go, string token)
		{
			int eq = token.IndexOf('=');
			string key = token.Substring(0, eq), value = Unquote(token.Substring(eq + 1));
			switch (key)
			{
				case "tag": go.tag = value; break;
				case "layer": go.layer = int.Parse(value, Inv); break;
				case "active": go.SetActive(bool.Parse(value)); break;
				case "pos": go.transform.localPosition = (Vector3)Value(value, typeof(Vector3)); break;
				// Rotation is read as three Euler angles through Quaternion.Euler, whereas Unity's
				// own prefab files store a local rotation as the four parts of a quaternion.
				case "rot": go.transform.localRotation = (Quaternion)Value(value, typeof(Quaternion)); break;
				case "scale": go.transform.localScale = (Vector3)Value(value, typeof(Vector3)); break;
				default: throw new Exception("unknown object setting " + key);
			}
		}

		static List<string> Tokens(string line)
		{
			var tokens = new List<string>();
			int start = 0, brackets = 0;
			bool quoted = false;
			for (int i = 0; i <= line.Length; i++)
			{
				bool end = i == line.Length;
				if (!end && line[i] == '"') quoted = !quoted;
				else if (!end && !quoted && line[i] == '[') brackets++;
				else if (!end && !quoted && line[i] == ']') brackets--;
				if (end || (!quoted && brackets == 0 && (line[i] == ' ' || line[i] == '\t')))
				{
					if (i > start) tokens.Add(line.Substring(start, i - start));
					start = i + 1;
				}
			}
			return tokens;
		}

		static string Unquote(string s) { return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; }

		/// <summary>
		/// Component types are matched by class name alone, taking a type with no namespace first;
		/// Unity ties a script component in a prefab to its script asset, not to a name.
		/// </summary>
		internal static Type FindType(string name)
		{
			Type found = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in SafeTypes(a))
					if (t.Name == name && typeof(Component).IsAssignableFrom(t))
					{
						if (t.Namespace == null) return t;
						found = found ?? t;
					}
			return found;
		}

		static Type[] SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
		}

		static void SetFields(object target, List<string> tokens, int from, List<Action<GameObject>> fixups)
		{
			for (int i = from; i < tokens.Count; i++)
			{
				int eq = tokens[i].IndexOf('=');
				string path = tokens[i].Substring(0, eq), value = tokens[i].Substring(eq + 1);
				object obj = target;
				string[] parts = path.Split('.');
				for (int p = 0; p < parts.Length - 1; p++) obj = Member(obj, parts[p]).Get(obj);
				Accessor member = Member(obj, parts[parts.Length - 1]);
				object holder = obj;
				if (value.StartsWith("&") || value.StartsWith("[") && value.Contains("&"))
					fixups.Add(root => member.Set(holder, Value(value, member.Type, root)));
				else member.Set(holder, Value(value, member.Type, null));
			}
		}

		class Accessor
		{
			public Type Type;
			public Func<object, object> Get;
			public Action<object, object> Set;
		}

		static Accessor Member(object obj, string name)
		{
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			for (Type t = obj.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, all | BindingFlags.DeclaredOnly);
				if (f != null) return new Accessor { Type = f.FieldType, Get = f.GetValue, Set = f.SetValue };
				PropertyInfo p = t.GetProperty(name, all | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) return new Accessor { Type = p.PropertyType, Get = p.GetValue, Set = p.SetValue };
			}
			throw new Exception("no field " + name + " on " + obj.GetType().Name);
		}

		static float F(string s) { return float.Parse(s, Inv); }

		internal static object Value(string text, Type type) { return Value(text, type, null); }

		static object Value(string text, Type type, GameObject root)
		{
			if (text == "null") return null;
			if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Event(text, type, root);
			if (text.StartsWith("[") && text.EndsWith("]"))
			{
				Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<string> items = Tokens(text.Substring(1, text.Length - 2));
				Array arr = Array.CreateInstance(elem, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(Value(items[i], elem, root), i);
				if (type.IsArray) return arr;
				var list = (System.Collections.IList)System.Activator.CreateInstance(type);
				foreach (object o in arr) list.Add(o);
				return list;
			}
			if (text.StartsWith("&")) return Reference(root, text.Substring(1), type);
			if (text.StartsWith("@")) return Resources.Load(text.Substring(1), type == typeof(object) ? typeof(Object) : type);
			if (text.StartsWith("%")) return AnimationClip.Literal(text.Substring(1));
			text = Unquote(text);
			string[] n = text.Split(',');
			if (type == typeof(string)) return text;
			if (type == typeof(float)) return F(text);
			if (type == typeof(int)) return int.Parse(text, Inv);
			if (type == typeof(bool)) return bool.Parse(text);
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type == typeof(Vector3)) return new Vector3(F(n[0]), F(n[1]), F(n[2]));
			if (type == typeof(Vector2)) return new Vector2(F(n[0]), F(n[1]));
			if (type == typeof(Quaternion)) return Quaternion.Euler(F(n[0]), F(n[1]), F(n[2]));
			if (type == typeof(Color)) return new Color(F(n[0]), F(n[1]), F(n[2]), n.Length > 3 ? F(n[3]) : 1f);
			if (type == typeof(Rect)) return new Rect(F(n[0]), F(n[1]), F(n[2]), F(n[3]));
			return Convert.ChangeType(text, type, Inv);
		}

		// An event's persistent calls: [&path:Method &path:Method(argument) ...] on the object at that path.
		static object Event(string text, Type type, GameObject root)
		{
			var ev = (Events.UnityEventBase)System.Activator.CreateInstance(type, true);
			foreach (string item in Tokens(text.Trim('[', ']')))
			{
				int colon = item.IndexOf(':'), paren = item.IndexOf('(');
				string method = paren < 0 ? item.Substring(colon + 1) : item.Substring(colon + 1, paren - colon - 1);
				object argument = null;
				if (paren >= 0)
				{
					string arg = item.Substring(paren + 1, item.Length - paren - 2);
					// The argument becomes a bool, else a float, else text, so a whole number also
					// arrives as a float and no object can be passed; Unity's persistent calls
					// also take int and Object arguments.
					argument = bool.TryParse(arg, out bool b) ? b : float.TryParse(arg, NumberStyles.Float, Inv, out float f) ? (object)f : Unquote(arg);
				}
				ev.persistentCalls.Add(((Object)Reference(root, item.Substring(1, colon - 1), typeof(GameObject)), method, argument));
			}
			return ev;
		}

		static object Reference(GameObject root, string path, Type type)
		{
			Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
			if (t == null) throw new Exception("no object " + path + " in prefab " + root.name);
			if (type == typeof(GameObject)) return t.gameObject;
			if (type == typeof(Transform)) return t;
			return t.gameObject.GetComponent(type);
		}
	}
}
