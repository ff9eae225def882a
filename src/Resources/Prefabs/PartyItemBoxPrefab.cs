namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/PartyItemBox: the box a level holds ('p'), launched onto the fox at
	/// the finish (FlipperManager.PostFinishLevelAnimations uses its Animator and AnimEvent).
	/// </summary>
	public static class PartyItemBoxPrefab
	{
		[Prefab("Prefabs/PartyItemBox")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("PartyItemBox");
			root.AddComponent<Animator>();
			root.AddComponent<AnimEvent>();
			root.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
