namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/Coin: a coin in a level cell, collected when the fox enters the cell.
	/// </summary>
	public static class CoinPrefab
	{
		[Prefab("Prefabs/Coin")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("Coin");
			root.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
			root.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
