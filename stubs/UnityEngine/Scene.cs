// Stand-in of the Unity runtime (internal): the one scene and the life cycle of its objects. It keeps the root
// objects, the MonoBehaviours that have woken, the running coroutines, pending Invoke calls and destroys, and
// sends messages by name through reflection (private and inherited ones too, as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		/// <summary>The awoken, live MonoBehaviours in the order they woke: the order of the frame's messages.</summary>
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
		private static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		/// <summary>Above 0 while a prefab builder runs: what is made then is a prefab asset (see Resources).</summary>
		internal static int prefabDepth;

		#region Messages
		/// <summary>The method a message of that name calls on the type: the most derived one, at most one parameter
		/// (none when no argument is given); null if there is none.</summary>
		private static MethodInfo Method(Type type, string name, bool withArgument)
		{
			if (methods.TryGetValue((type, name, withArgument), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					int count = m.GetParameters().Length;
					if (m.Name == name && count <= (withArgument ? 1 : 0) && (found == null || count > found.GetParameters().Length))
						found = m;
				}
			}
			return methods[(type, name, withArgument)] = found;
		}

		/// <summary>Calls the message on the behaviour if it has it (a returned IEnumerator runs as a coroutine);
		/// an exception is logged, as Unity does. False if it has no such method.</summary>
		internal static bool Send(MonoBehaviour target, string name, object argument = null, bool withArgument = false)
		{
			MethodInfo method = Method(target.GetType(), name, withArgument);
			if (method == null)
				return false;
			try
			{
				object result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
				if (result is IEnumerator routine)
					target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>Sends the message to every started, active and enabled behaviour (Update, LateUpdate, ...).</summary>
		internal static void SendToAll(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && b.onEnableSent && !b.destroyed)
					Send(b, name);
			}
		}

		/// <summary>Start for every active, enabled behaviour that has not had it, including those woken meanwhile.</summary>
		internal static void StartPending()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (!b.started && b.onEnableSent && !b.destroyed)
					{
						b.started = any = true;
						Send(b, "Start");
					}
				}
			}
		}

		internal static void RunCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.Due(atEndOfFrame))
					coroutine.Run();
			}
		}

		internal static void RunInvokes()
		{
			foreach (var call in invokes.ToArray())
			{
				if (Time.now < call.time - Time.Tolerance || !invokes.Remove(call) || call.target.destroyed)
					continue;
				if (!Send(call.target, call.method))
					Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.method + " couldn't be called.");
			}
		}
		#endregion

		#region Life cycle
		/// <summary>Awake (once) and OnEnable (when enabled) for a behaviour on an active scene object.</summary>
		internal static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || b.gameObject.isPrefab || !b.gameObject.activeInHierarchy)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				behaviours.Add(b);
				Send(b, "Awake");
			}
			if (b.enabled && !b.onEnableSent && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnableSent = true;
				Send(b, "OnEnable");
			}
		}

		private static void Sleep(MonoBehaviour b)
		{
			if (b.onEnableSent)
			{
				b.onEnableSent = false;
				Send(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.enabled)
				Wake(b);
			else
				Sleep(b);
		}

		/// <summary>After a change that may have turned the object's activeInHierarchy (was: before): wakes the
		/// behaviours of it and its active children in hierarchy order, or disables them and stops their coroutines.</summary>
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (go.isPrefab || was == now)
				return;
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			go.Collect(found, false, int.MaxValue);
			foreach (MonoBehaviour b in found)
			{
				if (now)
					Wake(b);
				else
				{
					Sleep(b);
					b.StopAllCoroutines();
				}
			}
		}
		#endregion

		#region Destroy
		internal static void DestroyLater(Object target, float delay) => destroys.Add((target, Time.now + delay));

		/// <summary>The destroys whose time has come, at the end of the frame.</summary>
		internal static void DestroyDue()
		{
			foreach (var entry in destroys.ToArray())
			{
				if (Time.now >= entry.time - Time.Tolerance && destroys.Remove(entry))
					DestroyNow(entry.target);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		/// <summary>Destroys at once: a GameObject with its children, or one component, or an asset. The behaviours
		/// get OnDisable, then (if they woke) OnDestroy, while they are still alive.</summary>
		internal static void DestroyNow(Object target)
		{
			if (target.destroyed)
				return;
			if (target is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + target.name + "'.");
				return;
			}
			List<Component> parts = new List<Component>();
			if (target is GameObject go)
				go.Collect(parts, true, int.MaxValue);
			else if (target is Component component)
				parts.Add(component);
			foreach (Component c in parts)
			{
				if (c is MonoBehaviour b)
					Sleep(b);
			}
			foreach (Component c in parts)
			{
				if (c is MonoBehaviour b && b.awoken)
					Send(b, "OnDestroy");
			}
			if (target is GameObject root)
			{
				root.transform.SetParentRaw(null);
				roots.Remove(root.transform);
			}
			else if (target is Component removed)
				removed.gameObject.components.Remove(removed);
			target.destroyed = true;
			foreach (Component c in parts)
			{
				if (c is Transform)
					c.gameObject.destroyed = true;
				c.destroyed = true;
				(c as MonoBehaviour)?.StopAllCoroutines();
			}
		}

		/// <summary>Destroys every object of the scene and forgets all pending work.</summary>
		internal static void Clear()
		{
			foreach (Transform root in roots.ToArray())
				DestroyNow(root.gameObject);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
		}
		#endregion
	}
}
