namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/MoveMarker: the marker on the fox's destination
	/// (FlipperManager.MoveMarker), with the Animator FlipperManager triggers; it starts hidden.
	/// </summary>
	public static class MoveMarkerPrefab
	{
		[Prefab("Prefabs/MoveMarker")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("MoveMarker");
			root.AddComponent<Animator>();
			root.AddComponent<MeshRenderer>();
			root.SetActive(false);
			return root;
		}
	}
}
