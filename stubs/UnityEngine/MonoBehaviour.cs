// Stand-in of the Unity runtime: UnityEngine.MonoBehaviour, the base of the game's scripts. The player loop
// (Scene, Player) sends it its messages by name; it hosts coroutines and delayed Invoke calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Life cycle state: Awake has run, Start has run, OnEnable has run without OnDisable since.</summary>
		internal bool awoken, started, onEnableSent;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs routine up to its first yield now and resumes it as Unity does; null (with an error) when
		/// this object is not active in the scene.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gameObject.isPrefab || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			Scene.coroutines.Add(coroutine);
			coroutine.Run();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.host == this)
				routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
				coroutine.Stop();
		}

		/// <summary>Calls the method of that name on this behaviour after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) => Scene.invokes.Add((this, methodName, Time.now + time));
	}
}
