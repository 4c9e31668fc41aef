// Stand-in for the Unity engine: MonoBehaviour, the base of the scripts. It declares none of the messages
// (Awake, Start, Update...): the host finds them by reflection on the script's own type.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Invocation> invokes = new List<Invocation>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal class Invocation
		{
			public string method;
			public float due;
			public float repeat;
		}

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new Invocation { method = methodName, due = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

		public bool IsInvoking() { return invokes.Count > 0; }

		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Messages.Invoke(this, methodName, value, value != null, out bool found);
			if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return result is IEnumerator e ? StartCoroutine(e) : null;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.routine == routine) co.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.methodName == methodName) co.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}
	}
}
