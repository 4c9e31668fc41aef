// Stand-in for the Unity engine: legacy Animation. Clips are art here: a placeholder clip has a name, a length
// and its events (and the position or scale curves a scene gives it). States keep time, speed, weight, layer and
// wrap mode; time advances every frame, a clip that does not loop stops at its end, and an event calls the method
// of that name on the object when play passes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		float floatValue;
		string stringValue;
		internal bool hasParameter;

		// An event given a parameter passes it to the method it calls.
		public float floatParameter { get { return floatValue; } set { floatValue = value; hasParameter = true; } }
		public string stringParameter { get { return stringValue; } set { stringValue = value; hasParameter = true; } }
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return eventList.ToArray(); } }

		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }

		// Curves that move the transforms under the Animation's object (by relative path; "" is the object
		// itself): "localPosition.x/y/z" and "localScale.x/y/z", sampled at the state's time every frame.
		internal readonly List<(string path, string property, AnimationCurve curve)> curves = new List<(string, string, AnimationCurve)>();

		/// <summary>
		/// Here the type argument is ignored, and Sample applies only localPosition and localScale
		/// curves. Unity animates any animatable property of the given component type.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add((relativePath, propertyName, curve)); }

		/// <summary>A clip written as Name:length[:loop|:once][:time=Method(arg)]...</summary>
		internal static AnimationClip Literal(string spec)
		{
			string[] parts = spec.Split(':');
			var clip = new AnimationClip { name = parts[0], length = float.Parse(parts[1], CultureInfo.InvariantCulture) };
			for (int i = 2; i < parts.Length; i++)
			{
				if (parts[i] == "loop") clip.wrapMode = WrapMode.Loop;
				else if (parts[i] == "once") clip.wrapMode = WrapMode.Once;
				else if (parts[i] == "clamp") clip.wrapMode = WrapMode.ClampForever;
				else clip.AddEvent(ParseEvent(parts[i]));
			}
			return clip;
		}

		static AnimationEvent ParseEvent(string text)
		{
			int eq = text.IndexOf('=');
			var e = new AnimationEvent { time = float.Parse(text.Substring(0, eq), CultureInfo.InvariantCulture) };
			string call = text.Substring(eq + 1);
			int paren = call.IndexOf('(');
			if (paren < 0)
			{
				e.functionName = call;
				return e;
			}
			e.functionName = call.Substring(0, paren);
			string arg = call.Substring(paren + 1, call.Length - paren - 2);
			e.hasParameter = true;
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) e.floatParameter = f;
			else e.stringParameter = arg;
			return e;
		}
	}

	public class AnimationState
	{
		internal readonly List<Transform> mixingTransforms = new List<Transform>();
		internal bool justStarted;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0f; }
			set { time = value * length; }
		}

		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }

		/// <summary>
		/// Here the recursive flag is ignored, and the stored transforms never limit what Sample
		/// moves. In Unity, mixing transforms restrict the state to those transforms.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { mixingTransforms.Add(mix); }

		internal AnimationState Copy()
		{
			var s = (AnimationState)MemberwiseClone();
			return s;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable, ICopiedState
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationState> states;
		bool autoPlayed;

		List<AnimationState> States()
		{
			if (states != null) return states;
			states = new List<AnimationState>();
			foreach (AnimationClip c in clips)
				if (c != null) AddClip(c, c.name);
			if (clip != null && Find(clip.name) == null) AddClip(clip, clip.name);
			return states;
		}

		AnimationState Find(string name) { return States().Find(s => s.name == name); }

		public AnimationState this[string name] { get { return Find(name); } }

		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = Find(newName);
			if (s == null)
			{
				s = new AnimationState { name = newName, wrapMode = clip.wrapMode };
				States().Add(s);
			}
			s.clip = clip;
		}

		public void RemoveClip(AnimationClip clip) { States().RemoveAll(s => s.clip == clip); }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if (s == null)
			{
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found! (" + name + ")");
				return false;
			}
			foreach (AnimationState other in States())
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) Halt(other);
			Start(s, 1f);
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		/// <summary>
		/// Both CrossFade overloads switch at once through Play, with no fade. Unity fades the
		/// state in and the others out over fadeLength, which defaults to 0.3 seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		/// <summary>
		/// fadeLength is ignored and the weight jumps to targetWeight at once. Unity moves the
		/// weight there over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(animation);
			if (s == null) return;
			if (targetWeight <= 0f) Halt(s);
			else Start(s, targetWeight);
		}

		public void Stop()
		{
			foreach (AnimationState s in States()) Halt(s);
		}

		static void Start(AnimationState s, float weight)
		{
			if (!s.enabled) s.justStarted = true;
			s.enabled = true;
			s.weight = weight;
		}

		static void Halt(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.weight = 0f;
		}

		internal void AutoPlay()
		{
			if (autoPlayed) return;
			autoPlayed = true;
			if (playAutomatically && clip != null) Play();
		}

		internal void Step(float dt)
		{
			AutoPlay();
			foreach (AnimationState s in States().ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time, to = from + dt * s.speed, length = s.length;
				bool fromStart = s.justStarted;
				s.justStarted = false;
				WrapMode wrap = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.speed >= 0f)
				{
					if (wrap == WrapMode.Loop && length > 0f && to >= length)
					{
						Fire(s, from, length, fromStart);
						to -= length * Mathf.Floor(to / length);
						Fire(s, 0f, to, true);
					}
					else if (to >= length)
					{
						Fire(s, from, length, fromStart);
						Sample(s, length);
						if (wrap == WrapMode.ClampForever) s.time = length;
						else Halt(s);
						continue;
					}
					else Fire(s, from, to, fromStart);
				}
				else
				{
					FireReverse(s, to, from);
					if (to <= 0f)
					{
						if (wrap == WrapMode.Loop && length > 0f) to += length;
						// played backwards, a clamped clip keeps its first frame, as it keeps its last forwards
						else if (wrap == WrapMode.ClampForever) to = 0f;
						else
						{
							Halt(s);
							continue;
						}
					}
				}
				s.time = to;
				Sample(s, to);
			}
		}

		void Sample(AnimationState s, float time)
		{
			if (s.clip == null) return;
			foreach (var (path, property, curve) in s.clip.curves)
			{
				Transform t = path.Length == 0 ? transform : transform.Find(path);
				if (t == null) continue;
				string[] p = property.Split('.');
				Vector3 v = p[0] == "localScale" ? t.localScale : t.localPosition;
				float value = curve.Evaluate(time);
				if (p[1] == "x") v.x = value; else if (p[1] == "y") v.y = value; else v.z = value;
				if (p[0] == "localScale") t.localScale = v; else t.localPosition = v;
			}
		}

		void Fire(AnimationState s, float from, float to, bool includeFrom)
		{
			if (s.clip == null) return;
			foreach (AnimationEvent e in s.clip.events)
				if ((e.time > from || includeFrom && e.time >= from) && e.time <= to) Call(e);
		}

		void FireReverse(AnimationState s, float to, float from)
		{
			if (s.clip == null) return;
			foreach (AnimationEvent e in s.clip.events)
				if (e.time >= to && e.time < from) Call(e);
		}

		void Call(AnimationEvent e)
		{
			object value = e.stringParameter != null ? (object)e.stringParameter : e.floatParameter;
			if (!Messages.Send(gameObject, e.functionName, value, e.hasParameter))
				Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver!");
		}

		void ICopiedState.Copied(Component source, Dictionary<Object, Object> map)
		{
			var from = (Animation)source;
			states = from.States().ConvertAll(s => s.Copy());
			autoPlayed = false;
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Straight lines between the keys, held flat past the ends.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return Mathf.Lerp(a.value, b.value, (time - a.time) / Mathf.Max(b.time - a.time, 1e-6f));
				}
			return keys[keys.Length - 1].value;
		}
	}
}
