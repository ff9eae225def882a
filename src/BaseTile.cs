namespace Briteto
{
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.EventSystems;

	/// <summary>
	/// A tile of the level grid. Ground just stands there; a bomb, held long enough (by the pointer
	/// or the controller cursor's interaction), sets off and is removed. Movement tiles are the
	/// MovementTile subclass.
	/// </summary>
	public class BaseTile : MonoBehaviour
	{
		#region Enums
		public enum TileType
		{
			Ground,
			Flip,
			Counter,
			Horizontal,
			Vertical,
			Up,
			Down,
			Left,
			Right,
			MovableStone,
			Bomb,
			Platform,
			Slide,
			Rail,
			ConduitMovable,
			ConduitSource,
			TeleporterEnd,
			PlatformCounter
		}
		#endregion

		#region Constants
		/// <summary>
		/// Seconds a bomb must be held to set it off.
		/// </summary>
		public const float BOMB_HOLD_TIME = 1.5f;
		#endregion

		#region Private Variables
		[SerializeField]
		private TileType type = TileType.Ground;

		private Coroutine interaction = null;
		#endregion

		#region Properties
		public TileType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Current cell in the level array.
		/// </summary>
		public Vector2 TilePosition { get; set; }

		/// <summary>
		/// The level that built this tile.
		/// </summary>
		public FlipperLevelManager Level { get; set; }
		#endregion

		/// <summary>
		/// Raised when the tile activates (a bomb setting off).
		/// </summary>
		public event Action onTileActivation;

		#region Interaction
		/// <summary>
		/// Starts holding the tile. Only a bomb can be held; false for any other tile.
		/// </summary>
		public bool StartInteraction(Vector3 position)
		{
			if (TileType.Bomb != type)
			{
				return false;
			}
			if (null == interaction)
			{
				interaction = StartCoroutine(HoldBomb());
			}
			return true;
		}

		/// <summary>
		/// Lets go of the tile before the hold completes.
		/// </summary>
		public void EndInteraction(object sender)
		{
			if (null != interaction)
			{
				StopCoroutine(interaction);
				interaction = null;
				HideLoadingIcon();
			}
		}

		private IEnumerator HoldBomb()
		{
			ProgressCircle icon = Level.BombLoadingIcon;
			icon.gameObject.SetActive(true);
			for (float held = 0f; held < BOMB_HOLD_TIME; held += Time.deltaTime)
			{
				icon.SetPosition(Camera.main.WorldToViewportPoint(transform.position));
				icon.SetProgress(held / BOMB_HOLD_TIME);
				yield return null;
			}

			interaction = null;
			HideLoadingIcon();
			if (null != onTileActivation)
			{
				onTileActivation();
			}
			Level.RemoveTile(this);
			Destroy(gameObject);
		}

		private void HideLoadingIcon()
		{
			Level.BombLoadingIcon.SetProgress(0f);
			Level.BombLoadingIcon.gameObject.SetActive(false);
		}

		/// <summary>
		/// Pointer holds on a bomb: FlipperManager's board input only drags movement tiles and sends
		/// the fox, so the bomb watches presses on itself.
		/// </summary>
		private void Update()
		{
			if (TileType.Bomb != type)
			{
				return;
			}

			if (Input.GetMouseButtonDown(0))
			{
				FlipperManager flipperManager = FlipperManager.Instance;
				if (FlipperManager.GameState.GAME == flipperManager.State && 0 == flipperManager.PlayerControlLock && !Level.IsLevelFinished
					&& !EventSystem.current.IsPointerOverGameObject() && gameObject == HelperFunctions.ObjectUnderClick())
				{
					StartInteraction(transform.position);
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				EndInteraction(null);
			}
		}
		#endregion
	}
}
