// Stand-in of the Unity runtime: UnityEngine.Object, the base of everything the engine owns. A destroyed object
// compares equal to null and converts to false; Destroy takes effect at the end of the frame; Instantiate copies
// a whole hierarchy with its serialized fields (see ObjectCopier).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		/// <summary>Set once Destroy has taken effect.</summary>
		internal bool destroyed;

		/// <summary>The name; a component shares its GameObject's name.</summary>
		public string name
		{
			get => this is Component c ? c.gameObject.name : m_Name;
			set
			{
				if (this is Component c)
					c.gameObject.name = value;
				else
					m_Name = value;
			}
		}

		public static implicit operator bool(Object exists) => !IsNull(exists);
		public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);

		private static bool IsNull(Object o) => o is null || o.destroyed;

		#region Instantiate
		public static Object Instantiate(Object original) => ObjectCopier.Copy(original, null, false, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
			(T)ObjectCopier.Copy(original, parent, instantiateInWorldSpace, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)ObjectCopier.Copy(original, null, false, (position, rotation));
		#endregion

		/// <summary>Destroys the object (a GameObject with its children) at the end of the frame, or t seconds later.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
				Scene.DestroyLater(obj, t);
		}

		/// <summary>There is only one scene, so every object is kept anyway.</summary>
		public static void DontDestroyOnLoad(Object target) { }

		/// <summary>Every live component of type T on the active scene objects, in hierarchy order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Transform root in Scene.roots)
			{
				if (root.gameObject.activeSelf)
					root.gameObject.Collect(found, false, int.MaxValue);
			}
			return found.ToArray();
		}
	}
}
