/*
 * Builds a bare GameObject named LocalisationManager with a single LocalisationManager component,
 * adding no children and changing no settings.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab LibContent/Managers/LocalisationManager.</summary>
	public static class LocalisationManagerPrefab
	{
		[Prefab("LibContent/Managers/LocalisationManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("LocalisationManager");
			root.AddComponent<LocalisationManager>();
			return root;
		}
	}
}
