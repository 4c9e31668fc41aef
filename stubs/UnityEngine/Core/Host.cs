// Stand-in for the Unity engine: the host's side of it. Not a Unity type: the program that plays the engine's
// part (the example, the tests) builds scenes in code, registers the builders of the scenes that the scripts
// load, and runs frames of a fixed length so that every run repeats exactly.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		internal static bool buildingAsset;
		static bool buildingScene;
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static float fixedAccumulator;
		static int? pendingLoad;

		/// <summary>Where Debug.Log and the stand-in's reports go.</summary>
		public static TextWriter output = Console.Out;

		/// <summary>Errors and exceptions logged since the last Reset.</summary>
		public static readonly List<string> errors = new List<string>();

		/// <summary>The file PlayerPrefs keeps its keys in; the PLAYERPREFS_FILE environment variable names it.</summary>
		public static string prefsFile = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

		/// <summary>The folder Resources.Load reads: src/Resources as copied next to the built assembly.</summary>
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Set when the scripts call Application.Quit.</summary>
		public static bool quitRequested;

		public static void Say(string text) { output.WriteLine(text); }

		// ---- scenes ----

		/// <summary>Registers the builder of the scene with this build index and name.</summary>
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
		}

		internal static string SceneName(int index) { return scenes.TryGetValue(index, out var s) ? s.Key : ""; }

		/// <summary>Builds objects as a scene file would hold them: Awake runs once all of them stand, with their fields set.</summary>
		public static void BuildScene(Action build)
		{
			bool was = buildingScene;
			buildingScene = true;
			try { build(); }
			finally { buildingScene = was; }
			if (!was) AwakeAll();
		}

		/// <summary>Builds objects that are assets (prefabs): not in the scene, no messages.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); }
			finally { buildingAsset = was; }
		}

		internal static void RequestLoad(int index) { pendingLoad = index; }

		/// <summary>Ends the current scene and builds the scene of that build index, now.</summary>
		public static void LoadScene(int index)
		{
			pendingLoad = null;
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			destroyQueue.RemoveAll(p => p.Key.destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = SceneName(index);
			if (scenes.TryGetValue(index, out var scene) && scene.Value != null) BuildScene(scene.Value);
			else Say("[scene] scene " + index + " was asked for; this host has no builder for it");
		}

		/// <summary>Forgets every object and resets time, input and the log: a fresh engine for a test.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			components.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			errors.Clear();
			pendingLoad = null;
			fixedAccumulator = 0;
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.targetFrameRate = -1;
			Screen.SetResolution(1280, 800, true);
			Cursor.visible = true;
			AudioListener.volume = 1f;
			QualitySettings.SetQualityLevel(1, true);
			Random.InitState(0);
		}

		// ---- the frame loop ----

		/// <summary>Runs one frame of dt seconds: Start, FixedUpdate steps with physics, Update, invokes,
		/// coroutines, animation, LateUpdate, end of frame, destruction, a scene load asked for.</summary>
		public static void Frame(float dt)
		{
			Time.BeginFrame(dt);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Mathf.Max(Time.fixedDeltaTime, 0.0001f))
			{
				float step = Mathf.Max(Time.fixedDeltaTime, 0.0001f);
				fixedAccumulator -= step;
				Time.BeginFixed(step);
				CallAll("FixedUpdate");
				Physics.Step(step);
				ResumeCoroutines(Phase.Fixed);
				Time.EndFixed();
			}
			CallAll("Update");
			foreach (Component c in Live())
				if (c is IEngineUpdate u && c.gameObject.activeInHierarchy) u.EngineUpdate(Time.deltaTime);
			RunInvokes();
			ResumeCoroutines(Phase.Update);
			foreach (Component c in Live())
				if (c is Animation a && a.isActiveAndEnabled) a.Step(Time.deltaTime);
			CallAll("LateUpdate");
			foreach (Component c in Live())
				if (c is Camera cam && cam.isActiveAndEnabled)
					foreach (Component s in cam.gameObject.components.ToArray())
						if (s is MonoBehaviour mb && mb.isActiveAndEnabled) Messages.Call(mb, "OnPreCull");
			ResumeCoroutines(Phase.EndOfFrame);
			ProcessDestroyQueue();
			Input.EndFrame();
			if (pendingLoad.HasValue) LoadScene(pendingLoad.Value);
		}

		/// <summary>Runs frames of dt seconds until the given time has passed.</summary>
		public static void Run(float seconds, float dt = 0.02f)
		{
			int frames = Mathf.Max(1, (int)Math.Round(seconds / dt));
			for (int i = 0; i < frames && !quitRequested; i++) Frame(dt);
		}

		static Component[] Live() { return components.ToArray(); }

		static void RunStarts()
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour mb && !mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
				{
					mb.started = true;
					Messages.Call(mb, "Start");
				}
		}

		static void CallAll(string message)
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					Messages.Call(mb, message);
		}

		static void RunInvokes()
		{
			foreach (Component c in Live())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				foreach (MonoBehaviour.Invocation inv in mb.invokes.ToArray())
				{
					if (Time.time < inv.due || !mb.invokes.Contains(inv)) continue;
					mb.invokes.Remove(inv);
					Messages.Invoke(mb, inv.method, null, false, out bool found);
					if (!found) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
				}
			}
		}

		internal static void ResumeCoroutines(Phase phase)
		{
			foreach (Component c in Live())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || mb.coroutines.Count == 0) continue;
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (!co.done && co.Ready(phase)) co.Step();
			}
		}

		// ---- objects ----

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static List<GameObject> Roots() { return roots.FindAll(r => !r.destroyed); }

		internal static List<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject root in Roots()) Collect(root.transform, all);
			return all;
		}

		static void Collect(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform child in t.children) Collect(child, all);
		}

		internal static IEnumerable<Component> AllComponents() { return Live(); }

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			components.Add(c);
			if (!buildingScene && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static Component ReplaceTransform(GameObject go)
		{
			Transform old = go.transform;
			var rect = new RectTransform();
			rect.owner = go;
			rect.localPosition = old.localPosition;
			rect.localRotation = old.localRotation;
			rect.localScale = old.localScale;
			Transform parent = old.parent;
			int index = parent != null ? old.GetSiblingIndex() : -1;
			foreach (Transform child in old.children.ToArray())
			{
				old.children.Remove(child);
				child.ReparentRaw(rect);
			}
			if (parent != null)
			{
				parent.children[index] = rect;
				rect.ReparentRaw(parent, false);
			}
			go.components[go.components.IndexOf(old)] = rect;
			go.transform = rect;
			return rect;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		static void AwakeAll()
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		/// <summary>Awake and OnEnable, or OnDisable, for the objects under go whose active state changed.</summary>
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			var objects = new List<GameObject>();
			Collect(go.transform, objects);
			foreach (GameObject o in objects)
			{
				if (o.activeInHierarchy != nowActive) continue;
				foreach (Component c in o.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (nowActive)
					{
						if (!buildingScene) Wake(mb);
					}
					else
					{
						if (mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroyQueue()
		{
			foreach (var pair in destroyQueue.ToArray())
			{
				if (Time.time < pair.Value) continue;
				destroyQueue.Remove(pair);
				if (pair.Key) DestroyNow(pair.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				// As in Unity, the scripts of the whole hierarchy get OnDisable while all of it still
				// stands (a parent's OnDisable may use its children), and then it is destroyed.
				var objects = new List<GameObject>();
				Collect(go.transform, objects);
				foreach (GameObject o in objects)
					if (o.activeInHierarchy)
						foreach (Component c in o.components.ToArray())
							if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
				DestroyTree(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else
				{
					DestroyComponent(c, c.gameObject.activeInHierarchy);
					c.gameObject.components.Remove(c);
				}
			}
			else if (obj != null) obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			roots.Remove(go);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (active && mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
				mb.coroutines.Clear();
				mb.invokes.Clear();
			}
			c.destroyed = true;
			components.Remove(c);
		}
	}

	/// <summary>Engine components that advance every frame after Update (navigation, audio).</summary>
	internal interface IEngineUpdate
	{
		void EngineUpdate(float deltaTime);
	}
}
