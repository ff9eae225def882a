// Stand-in of the Unity runtime: UnityEngine.Component, a part attached to a GameObject. Its lookups and messages
// go through its GameObject.
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Component : Object
	{
		/// <summary>The GameObject this is attached to, set once when it is added.</summary>
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
			owner.BroadcastMessage(methodName, parameter, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, null, options);
	}
}
