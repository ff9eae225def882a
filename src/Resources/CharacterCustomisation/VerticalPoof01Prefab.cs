using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the effect CharacterCustomisation/VerticalPoof01: the body poof shown when a whole item set is put on.</summary>
	public static class VerticalPoof01Prefab
	{
		[Prefab("CharacterCustomisation/VerticalPoof01")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("VerticalPoof01");
			root.AddComponent<ParticleSystem>();
			return root;
		}
	}
}
