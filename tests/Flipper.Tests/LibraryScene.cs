using System.Reflection;
using UnityEngine;

namespace Flipper.Tests
{
	/// <summary>
	/// A fresh scene with the maker's library managers, for tests of single components.
	/// </summary>
	internal static class LibraryScene
	{
		public static void Start()
		{
			Player.Reset();
			Object.Instantiate(Resources.Load<GameObject>("LibContent/Managers/BritetoBehaviourManager"));
			Object.Instantiate(Resources.Load<GameObject>("LibContent/Managers/TransitionManager"));
		}

		/// <summary>A main camera at position looking along +z.</summary>
		public static Camera MainCamera(Vector3 position)
		{
			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.transform.position = position;
			return camera.AddComponent<Camera>();
		}

		/// <summary>Sets a serialized field as the inspector would.</summary>
		public static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
