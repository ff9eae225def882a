using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the effect CharacterCustomisation/SmallPoof01: the small poof shown where a hat, shoes, skin or pet changes.</summary>
	public static class SmallPoof01Prefab
	{
		[Prefab("CharacterCustomisation/SmallPoof01")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("SmallPoof01");
			root.AddComponent<ParticleSystem>();
			return root;
		}
	}
}
