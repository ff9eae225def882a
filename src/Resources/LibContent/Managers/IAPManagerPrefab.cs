/*
 * Creates a childless GameObject named IAPManager carrying only an IAPManager component, with
 * nothing else configured.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab LibContent/Managers/IAPManager.</summary>
	public static class IAPManagerPrefab
	{
		[Prefab("LibContent/Managers/IAPManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("IAPManager");
			root.AddComponent<IAPManager>();
			return root;
		}
	}
}
