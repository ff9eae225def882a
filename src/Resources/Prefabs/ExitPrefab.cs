namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/Exit: the level's exit, standing on the tile below its cell.
	/// </summary>
	public static class ExitPrefab
	{
		[Prefab("Prefabs/Exit")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("Exit");
			BoxCollider boxCollider = root.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0f);
			boxCollider.size = new Vector3(2f, 2f, 1f);
			root.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
