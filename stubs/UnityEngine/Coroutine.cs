// Stand-in of the Unity runtime: UnityEngine.Coroutine and what a coroutine can yield. A coroutine runs on its
// host MonoBehaviour: yield null (or any other value) waits for the next frame, WaitForSeconds for that much game
// time, WaitForEndOfFrame for the end of this frame, a Coroutine until that one ends, an IEnumerator runs as a
// nested routine at once. It dies with its host (destroyed or deactivated) or when stopped.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour host;
		private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		private readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool done;
		private Coroutine waitingFor;
		private bool endOfFrame;
		private int resumeFrame;
		private double resumeTime;

		internal Coroutine(MonoBehaviour host, IEnumerator routine)
		{
			this.host = host;
			routines.Push(routine);
		}

		/// <summary>Whether it waits for the frame's coroutine pass (or for its end) and its time has come.</summary>
		internal bool Due(bool atEndOfFrame) => !done && waitingFor == null && endOfFrame == atEndOfFrame
			&& Time.frameCount >= resumeFrame && Time.now >= resumeTime - Time.Tolerance;

		/// <summary>Runs the routine up to its next yield (or its end).</summary>
		internal void Run()
		{
			while (!done && routines.Count > 0)
			{
				IEnumerator routine = routines.Peek();
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					routines.Clear();
					break;
				}
				if (done)
					return;
				if (!more)
					routines.Pop();
				else if (routine.Current is IEnumerator nested)
					routines.Push(nested);
				else
				{
					Wait(routine.Current);
					return;
				}
			}
			if (!done)
				End(true);
		}

		private void Wait(object instruction)
		{
			endOfFrame = instruction is WaitForEndOfFrame;
			resumeFrame = endOfFrame ? Time.frameCount : Time.frameCount + 1;
			resumeTime = instruction is WaitForSeconds wait ? Time.now + wait.seconds : 0;
			if (instruction is Coroutine other && !other.done)
			{
				waitingFor = other;
				other.waiters.Add(this);
			}
		}

		internal void Stop() => End(false);

		/// <summary>Ends it; a coroutine yielding on this one goes on at once when this one finished, or at the next
		/// coroutine pass when it was stopped.</summary>
		private void End(bool finished)
		{
			done = true;
			host.coroutines.Remove(this);
			Scene.coroutines.Remove(this);
			foreach (Coroutine waiter in waiters)
			{
				waiter.waitingFor = null;
				waiter.resumeFrame = Time.frameCount;
				if (finished && !waiter.done)
					waiter.Run();
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	/// <summary>Loads are done at once here, so yielding one waits a frame.</summary>
	public class AsyncOperation { }

	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object asset) { this.asset = asset; }
		public Object asset { get; }
	}
}
