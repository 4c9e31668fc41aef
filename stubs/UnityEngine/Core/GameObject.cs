// Stand-in for the Unity engine: GameObject, with its components, active state, lookups by name,
// and messages dispatched by name to its scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool isActive = true;
		string objectTag = "Untagged";

		public Transform transform { get; internal set; }
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return objectTag; }
			// Any string is accepted here and null becomes "Untagged". Unity throws when a tag is
			// not defined in the project.
			set { objectTag = value ?? "Untagged"; }
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Host.buildingAsset;
			Type transformType = Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
			transform = (Transform)System.Activator.CreateInstance(transformType);
			transform.owner = this;
			this.components.Add(transform);
			if (!isAsset) Host.AddRoot(this);
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		public bool activeSelf { get { return isActive; } }

		public bool activeInHierarchy
		{
			get { return isActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>The old name, whose getter tells whether the object is active in the scene.</summary>
		[Obsolete]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (isActive == value) return;
			bool was = activeInHierarchy;
			isActive = value;
			if (was != activeInHierarchy) Host.ActivationChanged(this, !was);
		}

		// Lookups in the scene: active objects only.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.StartsWith("/"))
			{
				string[] parts = name.Substring(1).Split(new[] { '/' }, 2);
				foreach (GameObject root in Host.Roots())
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					if (parts.Length == 1) return root;
					Transform found = root.transform.Find(parts[1]);
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			string[] split = name.Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.AllObjects())
			{
				if (go.name != split[0] || !go.activeInHierarchy) continue;
				if (split.Length == 1) return go;
				Transform found = go.transform.Find(split[1]);
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform))
				return Host.ReplaceTransform(this);
			var c = (Component)System.Activator.CreateInstance(type, true);
			c.owner = this;
			Serializer.ApplyDefaults(c);
			components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		// Component lookups: by type, by type name (the name of the type or of any base type).
		internal static bool Matches(Component c, Type type) { return c != null && !c.destroyed && type.IsInstanceOfType(c); }

		internal static bool Matches(Component c, string typeName)
		{
			if (c == null || c.destroyed) return false;
			for (Type t = c.GetType(); t != null; t = t.BaseType)
				if (t.Name == typeName) return true;
			return false;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.Find(c => Matches(c, type)); }

		public Component GetComponent(string type) { return components.Find(c => Matches(c, type)); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			CollectInChildren(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.FindAll(c => Matches(c, type)));
			foreach (Transform child in go.transform.children) CollectInChildren(child.gameObject, type, includeInactive, found);
		}

		// Messages: every script on the object, the most-derived method of that name.
		public void SendMessage(string methodName) { SendMessage(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }

		void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
	}
}
