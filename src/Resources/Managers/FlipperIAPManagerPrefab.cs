/*
 * Creates a bare GameObject named FlipperIAPManager whose only content is a FlipperIAPManager
 * component, with no children.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Managers/FlipperIAPManager.</summary>
	public static class FlipperIAPManagerPrefab
	{
		[Prefab("Managers/FlipperIAPManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("FlipperIAPManager");
			root.AddComponent<FlipperIAPManager>();
			return root;
		}
	}
}
