/*
 * Makes a childless GameObject named SaveGameManager with a lone SaveGameManager component and
 * default field values.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Managers/SaveGameManager.</summary>
	public static class SaveGameManagerPrefab
	{
		[Prefab("Managers/SaveGameManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("SaveGameManager");
			root.AddComponent<SaveGameManager>();
			return root;
		}
	}
}
