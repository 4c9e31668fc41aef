// Stand-in for the Unity engine: UnityEvent and UnityAction, the events the UI fires.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// The calls set on the event in the editor (a scene's or a prefab's): an object, a method of it by
		// name and an optional argument. They are copied by Instantiate and run before the listeners added
		// by scripts.
		internal readonly List<(Object target, string method, object argument)> persistentCalls = new List<(Object, string, object)>();

		internal void InvokePersistent()
		{
			foreach (var (target, method, argument) in persistentCalls.ToArray())
			{
				if (target == null) continue;
				foreach (System.Reflection.MethodInfo m in target.GetType().GetMethods())
					if (m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1))
					{
						m.Invoke(target, argument == null ? null : new[] { argument });
						break;
					}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}
