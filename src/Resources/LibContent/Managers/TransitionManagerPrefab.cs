/*
 * Creates a childless GameObject named TransitionManager holding only a TransitionManager
 * component, with its fields left at their defaults.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab LibContent/Managers/TransitionManager.</summary>
	public static class TransitionManagerPrefab
	{
		[Prefab("LibContent/Managers/TransitionManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("TransitionManager");
			root.AddComponent<TransitionManager>();
			return root;
		}
	}
}
