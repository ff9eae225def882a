// Stand-in of the Unity runtime: UnityEngine.GameObject, a named, taggable node of the scene with a Transform and
// components. A GameObject made while a prefab builder runs is a prefab asset (out of the scene, no life cycle).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		/// <summary>A prefab asset: made while a prefab builder ran (see Resources).</summary>
		internal readonly bool isPrefab = Scene.prefabDepth > 0;
		private Transform m_Transform;
		private bool m_Active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = (Transform)Attach(new Transform());
			if (!isPrefab)
				Scene.roots.Add(m_Transform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		public Transform transform => m_Transform;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && (m_Transform.parentRaw is null || m_Transform.parentRaw.gameObject.activeInHierarchy);

		/// <summary>Activates or deactivates the object; the life cycle of it and its children follows (Scene.ActiveChanged).</summary>
		public void SetActive(bool value)
		{
			if (m_Active == value)
				return;
			bool was = activeInHierarchy;
			m_Active = value;
			Scene.ActiveChanged(this, was);
		}

		#region Components
		/// <summary>Adds a component (and first the ones its [RequireComponent] asks for); on an active scene object a
		/// MonoBehaviour gets Awake and OnEnable at once. Adding a RectTransform turns the Transform into it.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType.IsAbstract || componentType == typeof(MonoBehaviour))
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType.Name);
				return null;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			}
			if (componentType == typeof(RectTransform))
				return m_Transform as RectTransform ?? ReplaceTransform(new RectTransform());
			Component component = Attach((Component)Activator.CreateInstance(componentType, true));
			if (component is MonoBehaviour behaviour)
				Scene.Wake(behaviour);
			return component;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Attaches a new component without any life cycle (also used by Instantiate's copies).</summary>
		internal Component Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			return component;
		}

		/// <summary>Puts transform in the place of the current Transform: same local values, parent, sibling slot and
		/// children.</summary>
		internal Transform ReplaceTransform(Transform transform)
		{
			Transform old = m_Transform;
			transform.owner = this;
			transform.CopyLocal(old);
			transform.TakePlaceOf(old);
			components[components.IndexOf(old)] = transform;
			old.destroyed = true;
			return m_Transform = transform;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found)
					return found;
			}
			return default;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T t)
					found.Add(t);
			}
			return found.ToArray();
		}

		/// <summary>The first T on this object or its children, depth first, on active objects only.</summary>
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
				Collect(found, includeInactive, 1);
			return found.Count > 0 ? found[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
				Collect(found, includeInactive, int.MaxValue);
			return found.ToArray();
		}

		/// <summary>Adds the Ts of this object and then of its children, depth first, up to max; children that are
		/// inactive are skipped unless includeInactive.</summary>
		internal void Collect<T>(List<T> found, bool includeInactive, int max)
		{
			foreach (Component component in components)
			{
				if (found.Count < max && component is T t)
					found.Add(t);
			}
			foreach (Transform child in m_Transform.children)
			{
				if (found.Count < max && (includeInactive || child.gameObject.m_Active))
					child.gameObject.Collect(found, includeInactive, max);
			}
		}
		#endregion

		#region Messages
		/// <summary>Calls the method on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) =>
			SendTo(GetComponents<MonoBehaviour>(), "SendMessage", methodName, value, options);

		/// <summary>Calls the method on every MonoBehaviour of this object and its active children.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
			SendTo(GetComponentsInChildren<MonoBehaviour>(), "BroadcastMessage", methodName, parameter, options);

		private static void SendTo(MonoBehaviour[] targets, string kind, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour target in targets)
				received |= Scene.Send(target, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError(kind + " " + methodName + " has no receiver!");
		}
		#endregion
	}
}
