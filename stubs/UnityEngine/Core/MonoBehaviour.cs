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
		}

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new Invocation { method = methodName, due = Time.time + time });
		}

		public void CancelInvoke() { invokes.Clear(); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}
	}
}
