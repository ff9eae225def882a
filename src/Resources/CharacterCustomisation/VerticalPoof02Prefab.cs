using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the effect CharacterCustomisation/VerticalPoof02: the poof shown at the fox's middle when the scarf changes.</summary>
	public static class VerticalPoof02Prefab
	{
		[Prefab("CharacterCustomisation/VerticalPoof02")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("VerticalPoof02");
			root.AddComponent<ParticleSystem>();
			return root;
		}
	}
}
