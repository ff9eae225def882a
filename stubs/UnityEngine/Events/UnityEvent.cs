// Stand-in of the Unity runtime: UnityEngine.Events. An event calls its listeners in the order they were added.
// A persistent listener (what the inspector wires, added here through UnityEventTools) carries a fixed argument
// and stays through RemoveAllListeners, as in Unity. Instantiate copies every listener (see ObjectCopier).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<(Delegate call, object argument, bool persistent)> calls = new List<(Delegate, object, bool)>();

		/// <summary>Removes the listeners added at run time (not the persistent ones).</summary>
		public void RemoveAllListeners() => calls.RemoveAll(c => !c.persistent);

		protected void RemoveCall(Delegate call) => calls.RemoveAll(c => !c.persistent && Equals(c.call, call));

		/// <summary>Calls every listener (a persistent one with its own argument); one removed or added meanwhile
		/// counts from the next call.</summary>
		protected void InvokeCalls(object[] arguments)
		{
			foreach (var c in calls.ToArray())
			{
				try
				{
					c.call.DynamicInvoke(c.persistent ? new[] { c.argument } : arguments);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Throw(e.InnerException);
				}
			}
		}

		internal void CopyCallsTo(UnityEventBase copy, Func<Delegate, Delegate> rebind)
		{
			copy.calls.Clear();
			foreach (var c in calls)
				copy.calls.Add((rebind(c.call), c.argument, c.persistent));
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => calls.Add((call, null, false));
		public void RemoveListener(UnityAction call) => RemoveCall(call);
		public void Invoke() => InvokeCalls(null);
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	/// <summary>What the Unity editor uses to wire a persistent listener, as a prefab builder does here.</summary>
	public static class UnityEventTools
	{
		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) =>
			unityEvent.calls.Add((call, argument, true));
	}
}
