/*
 * Makes a childless GameObject named BritetoBehaviourManager holding just a
 * BritetoBehaviourManager component with its default serialized values.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab LibContent/Managers/BritetoBehaviourManager.</summary>
	public static class BritetoBehaviourManagerPrefab
	{
		[Prefab("LibContent/Managers/BritetoBehaviourManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("BritetoBehaviourManager");
			root.AddComponent<BritetoBehaviourManager>();
			return root;
		}
	}
}
