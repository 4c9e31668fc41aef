// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines are stepped by Host's frame loop, which checks each pending yield in the fixed,
	/// update and end-of-frame phases; a routine that throws is logged and stopped.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal object waiting;
		internal float resumeAt;
		internal int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		// Is the thing this coroutine waits on over, at this point of the frame?
		internal bool Ready(Host.Phase phase)
		{
			bool nextFrame = phase == Host.Phase.Update && Time.frameCount > yieldFrame;
			switch (waiting)
			{
				case WaitForSeconds _: return nextFrame && Time.time >= resumeAt;
				case WaitForEndOfFrame _: return phase == Host.Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Host.Phase.Fixed;
				case Coroutine other: return other.done && nextFrame;
				default: return nextFrame;
			}
		}

		internal void Step()
		{
			if (done) return;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Stop();
				return;
			}
			waiting = routine.Current;
			yieldFrame = Time.frameCount;
			if (waiting is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
			else if (waiting is IEnumerator nested) waiting = owner.StartCoroutine(nested);
		}
	}
}
