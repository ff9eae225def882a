namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/Tiles/GroundTile: a ground tile, one cell of 2 x 2 units.
	/// </summary>
	public static class GroundTilePrefab
	{
		[Prefab("Prefabs/Tiles/GroundTile")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("GroundTile");
			root.AddComponent<BaseTile>().Type = BaseTile.TileType.Ground;
			root.AddComponent<BoxCollider>().size = new Vector3(FlipperLevelManager.CELL_SIZE, FlipperLevelManager.CELL_SIZE, FlipperLevelManager.CELL_SIZE);
			root.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
