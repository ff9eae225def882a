using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Prefabs/PartyBalloon (PartyButton.WorldBalloonPrefabs): a bobbing balloon
	/// whose material PartyButton copies and colours.
	/// </summary>
	public static class PartyBalloonPrefab
	{
		[Prefab("Prefabs/PartyBalloon")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("PartyBalloon");
			root.AddComponent<Animator>();
			root.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/PartyRoom/Balloon");
			return root;
		}
	}
}
