namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// A tile the player flips one cell at a time: any way (Flip), left/right (Horizontal),
	/// up/down (Vertical) or one way only (Up, Down, Left, Right). Each move counts a flip.
	/// </summary>
	public class MovementTile : BaseTile
	{
		#region Constants
		/// <summary>
		/// Seconds a flip takes to slide the tile one cell.
		/// </summary>
		public const float MOVE_TIME = 0.2f;
		#endregion

		#region Properties
		public bool IsMoving { get; set; }
		#endregion

		#region Public methods
		/// <summary>
		/// Moves the tile one cell in a grid direction (Vector3.up/down/left/right) and counts the
		/// flip. Returns the move, or null when the tile cannot go that way, is already moving, the
		/// cell is taken or the level is over. The array and TilePosition change at once; the tile
		/// slides after.
		/// </summary>
		public Coroutine MoveTile(Vector3 direction)
		{
			Vector2 target = TilePosition + (Vector2)direction;
			if (IsMoving || !CanMove(direction) || Level.IsLevelFinished || Level.IsCellTaken(target))
			{
				return null;
			}

			Level.MoveTileInArray(this, target);
			Level.CurrentFlips++;
			UI.Instance.ScreenHUD.UpdateFlipUntilPar(Level.ParFlips - Level.CurrentFlips);

			IsMoving = true;
			return FlipperEffectManager.MoveTo(this, gameObject, Level.LevelArrayToWorldPosition(target), MOVE_TIME,
				FlipperEffectManager.TransformData.TransitionType.Linear, tile => { IsMoving = false; });
		}
		#endregion

		#region Private methods
		private bool CanMove(Vector3 direction)
		{
			switch (Type)
			{
				case TileType.Flip:
					return true;
				case TileType.Horizontal:
					return 0f != direction.x;
				case TileType.Vertical:
					return 0f != direction.y;
				case TileType.Up:
					return direction.y > 0f;
				case TileType.Down:
					return direction.y < 0f;
				case TileType.Left:
					return direction.x < 0f;
				case TileType.Right:
					return direction.x > 0f;
				default:
					return false;
			}
		}
		#endregion
	}
}
