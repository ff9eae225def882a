namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/Tiles/BombTile: a bomb tile, one cell of 2 x 2 units.
	/// </summary>
	public static class BombTilePrefab
	{
		[Prefab("Prefabs/Tiles/BombTile")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("BombTile");
			root.AddComponent<BaseTile>().Type = BaseTile.TileType.Bomb;
			root.AddComponent<BoxCollider>().size = new Vector3(FlipperLevelManager.CELL_SIZE, FlipperLevelManager.CELL_SIZE, FlipperLevelManager.CELL_SIZE);
			root.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
