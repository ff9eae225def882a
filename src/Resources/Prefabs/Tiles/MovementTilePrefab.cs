namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/Tiles/MovementTile: a movement tile (the level sets its Type), one cell of 2 x 2 units.
	/// </summary>
	public static class MovementTilePrefab
	{
		[Prefab("Prefabs/Tiles/MovementTile")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("MovementTile");
			root.AddComponent<MovementTile>().Type = BaseTile.TileType.Flip;
			root.AddComponent<BoxCollider>().size = new Vector3(FlipperLevelManager.CELL_SIZE, FlipperLevelManager.CELL_SIZE, FlipperLevelManager.CELL_SIZE);
			root.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
