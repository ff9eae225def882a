/*
 * Creates a bare GameObject named AudioManager whose only content is one AudioManager component,
 * with no children.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab LibContent/Managers/AudioManager.</summary>
	public static class AudioManagerPrefab
	{
		[Prefab("LibContent/Managers/AudioManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("AudioManager");
			root.AddComponent<AudioManager>();
			return root;
		}
	}
}
