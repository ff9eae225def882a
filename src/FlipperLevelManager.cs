namespace Briteto
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Loads a level from its text file under Resources and holds the board while it is played:
	/// the tile grid, the fox's spawn cell, the exit, the coins and the party item box, the flip,
	/// coin and time counters and the world-space bounds. Cell (x, y) is centred on world
	/// (2x, 2y, 0). Everything it builds is a child of its own GameObject, so destroying that ends
	/// the level.
	/// </summary>
	/// <remarks>
	/// File format: optional header lines "par N" and "tutorial &lt;eTutorial name&gt;", then the
	/// grid, one character a cell, the last line being row 0: '.' empty, '#' ground, 'F' movement
	/// tile (any direction), 'H' horizontal, 'V' vertical, 'U' 'D' 'L' 'R' one direction, 'B' bomb,
	/// 'S' the fox's start, 'E' the exit, 'c' a coin, 'p' a party item box until the save holds its
	/// item (the last four sit in empty cells).
	/// </remarks>
	public class FlipperLevelManager : MonoBehaviour
	{
		#region Enums
		public enum LevelTheme
		{
			World_00 = 0,
			World_01,
			World_02,
			World_03,
			WorldCount,

			/// <summary>
			/// The tutorial world. Declared after the others: for a value with two names .NET prints
			/// the first declared, so World_00.ToString() stays "World_00".
			/// </summary>
			Tutorial = World_00
		}
		#endregion

		#region Constants
		public const float CELL_SIZE = 2f;

		private const string PREFABS_PATH = "Prefabs/";
		private const string TILE_PREFABS_PATH = "Prefabs/Tiles/";
		private const string BOMB_LOADING_ICON_PATH = "Tutorials/TutorialCircleUI";

		private const string PAR_HEADER = "par ";
		private const string TUTORIAL_HEADER = "tutorial ";

		/// <summary>
		/// From a cell centre to its upper right corner.
		/// </summary>
		private static readonly Vector3 HalfCell = new Vector3(0.5f * CELL_SIZE, 0.5f * CELL_SIZE, 0f);

		/// <summary>
		/// The open sky around a level's grid that its bounds take in: FlipperManager keeps the
		/// camera 6 units inside the bounds, so the camera can still centre on the edge cells.
		/// </summary>
		private static readonly Vector3 BoundsMargin = new Vector3(3f * CELL_SIZE, 3f * CELL_SIZE, 0f);

		private static readonly Dictionary<char, BaseTile.TileType> TileCharacters = new Dictionary<char, BaseTile.TileType>
		{
			{ '#', BaseTile.TileType.Ground },
			{ 'F', BaseTile.TileType.Flip },
			{ 'H', BaseTile.TileType.Horizontal },
			{ 'V', BaseTile.TileType.Vertical },
			{ 'U', BaseTile.TileType.Up },
			{ 'D', BaseTile.TileType.Down },
			{ 'L', BaseTile.TileType.Left },
			{ 'R', BaseTile.TileType.Right },
			{ 'B', BaseTile.TileType.Bomb },
		};
		#endregion

		#region Public Variables
		public Tutorial.eTutorial levelTutorial = Tutorial.eTutorial.None;

		/// <summary>
		/// Sits at the centre of the board; the zoomed-out camera targets it and its local x/y size
		/// the background.
		/// </summary>
		public GameObject midPosition;
		#endregion

		#region Private Variables
		private readonly Dictionary<Vector2, GameObject> coins = new Dictionary<Vector2, GameObject>();
		private bool spawnSet = false;
		#endregion

		#region Properties
		/// <summary>
		/// False while a layout is being built; a build becomes ready on the frame after it ran.
		/// </summary>
		public bool IsReady { get; set; }

		public bool IsLevelFinished { get; set; }

		public BaseTile[,] LevelArray { get; set; }

		public int InitialCoins { get; set; }

		public int CollectedCoins { get; set; }

		public int CurrentFlips { get; set; }

		public int ParFlips { get; set; }

		public float TimeTaken { get; set; }

		public Vector3 MinimumLevelWorldPosition { get; set; }

		public Vector3 MaximumLevelWorldPosition { get; set; }

		/// <summary>
		/// Hold progress of a bomb, a circle on the UI.
		/// </summary>
		public ProgressCircle BombLoadingIcon { get; set; }

		public Vector2 SpawnCell { get; private set; }

		public bool HasExit { get; private set; }

		public Vector2 ExitCell { get; private set; }

		/// <summary>
		/// The party item box this level holds, or null.
		/// </summary>
		public GameObject PartyItemBox { get; private set; }
		#endregion

		#region Unity callbacks
		private void Update()
		{
			if (IsReady && !IsLevelFinished)
			{
				TimeTaken += Time.deltaTime;
			}
		}

		private void OnDestroy()
		{
			// The icon lives on the UI, outside this object.
			if (null != BombLoadingIcon)
			{
				Destroy(BombLoadingIcon.gameObject);
			}
		}
		#endregion

		#region Loading
		/// <summary>
		/// Level file name inside the theme folder, e.g. Level_07 for level 7.
		/// </summary>
		public static string GetLevelName(LevelTheme theme, int levelNumber)
		{
			return "Level_" + levelNumber.ToString("00");
		}

		/// <summary>
		/// Builds the level at once (ParFlips is known when this returns); IsReady turns true on the
		/// next frame.
		/// </summary>
		public void Initialise(string levelResourcePath, LevelTheme theme)
		{
			BombLoadingIcon = Instantiate(Resources.Load<GameObject>(BOMB_LOADING_ICON_PATH)).GetComponent<ProgressCircle>();
			BombLoadingIcon.transform.SetParent(UI.Instance.transform, false);
			BombLoadingIcon.gameObject.SetActive(false);

			StartCoroutine(AddToLevelArrayFromFile(levelResourcePath, theme, Vector2.zero));
		}

		/// <summary>
		/// Adds a layout at a cell offset, growing the level array to hold it (world select adds one
		/// per world). IsReady is false from the first line until the frame after the build.
		/// </summary>
		public IEnumerator AddToLevelArrayFromFile(string levelResourcePath, LevelTheme theme, Vector2 offset)
		{
			IsReady = false;

			List<string> rows = new List<string>();
			foreach (string fileLine in Resources.Load<TextAsset>(levelResourcePath).text.Split('\n'))
			{
				string line = fileLine.Trim();
				if (line.StartsWith(PAR_HEADER))
				{
					ParFlips = int.Parse(line.Substring(PAR_HEADER.Length));
				}
				else if (line.StartsWith(TUTORIAL_HEADER))
				{
					levelTutorial = (Tutorial.eTutorial)Enum.Parse(typeof(Tutorial.eTutorial), line.Substring(TUTORIAL_HEADER.Length));
				}
				else if (line.Length > 0)
				{
					rows.Add(line);
				}
			}

			int width = 0;
			foreach (string row in rows)
			{
				width = Mathf.Max(width, row.Length);
			}
			int originX = (int)offset.x;
			int originY = (int)offset.y;
			GrowLevelArray(originX + width, originY + rows.Count);

			// Each layout gets its own parent, named after the world it belongs to.
			Transform layout = new GameObject(theme.ToString()).transform;
			layout.SetParent(transform, false);

			for (int y = 0; y < rows.Count; ++y)
			{
				string row = rows[rows.Count - 1 - y];
				for (int x = 0; x < row.Length; ++x)
				{
					BuildCell(row[x], new Vector2(originX + x, originY + y), layout);
				}
			}

			// Borders around the layout, each initialised right after it is created.
			Vector3 lowerLeft = LevelArrayToWorldPosition(offset) - HalfCell;
			Vector3 upperRight = LevelArrayToWorldPosition(new Vector2(originX + width - 1, originY + rows.Count - 1)) + HalfCell;
			Vector3 lowerRight = new Vector3(upperRight.x, lowerLeft.y, 0f);
			Vector3 upperLeft = new Vector3(lowerLeft.x, upperRight.y, 0f);
			AddBorder(lowerLeft, lowerRight, layout);
			AddBorder(lowerRight, upperRight, layout);
			AddBorder(upperRight, upperLeft, layout);
			AddBorder(upperLeft, lowerLeft, layout);

			UpdateBounds();

			yield return null;

			IsReady = true;
		}

		private void GrowLevelArray(int width, int height)
		{
			BaseTile[,] oldArray = LevelArray;
			int oldWidth = (null == oldArray) ? 0 : oldArray.GetLength(0);
			int oldHeight = (null == oldArray) ? 0 : oldArray.GetLength(1);
			LevelArray = new BaseTile[Mathf.Max(width, oldWidth), Mathf.Max(height, oldHeight)];
			for (int x = 0; x < oldWidth; ++x)
			{
				for (int y = 0; y < oldHeight; ++y)
				{
					LevelArray[x, y] = oldArray[x, y];
				}
			}
		}

		private void BuildCell(char cellCharacter, Vector2 cell, Transform layout)
		{
			BaseTile.TileType tileType;
			if (TileCharacters.TryGetValue(cellCharacter, out tileType))
			{
				string prefabName = (BaseTile.TileType.Ground == tileType) ? "GroundTile" : (BaseTile.TileType.Bomb == tileType) ? "BombTile" : "MovementTile";
				BaseTile tile = CreateObject(TILE_PREFABS_PATH + prefabName, LevelArrayToWorldPosition(cell), layout).GetComponent<BaseTile>();
				tile.name = tileType.ToString();
				tile.Type = tileType;
				tile.Level = this;
				tile.TilePosition = cell;
				LevelArray[(int)cell.x, (int)cell.y] = tile;
			}
			else if ('S' == cellCharacter && !spawnSet)
			{
				// Only the first layout's start counts.
				SpawnCell = cell;
				spawnSet = true;
			}
			else if ('E' == cellCharacter)
			{
				ExitCell = cell;
				HasExit = true;
				CreateObject(PREFABS_PATH + "Exit", CellFloorPosition(cell), layout);
			}
			else if ('c' == cellCharacter)
			{
				coins[cell] = CreateObject(PREFABS_PATH + "Coin", LevelArrayToWorldPosition(cell), layout);
				++InitialCoins;
			}
			else if ('p' == cellCharacter && !IsPartyItemUnlocked())
			{
				PartyItemBox = CreateObject(PREFABS_PATH + "PartyItemBox", CellFloorPosition(cell), layout);
			}
		}

		/// <summary>
		/// Whether the save holds the party item of the level being played: its box is then gone.
		/// </summary>
		private static bool IsPartyItemUnlocked()
		{
			FlipperManager flipperManager = FlipperManager.Instance;
			LevelSaveData saved = SaveGameManager.Active.GetLevelData(flipperManager.CurrentLevelTheme, flipperManager.LevelNumber);
			return null != saved && saved.ItemUnlocked;
		}

		private GameObject CreateObject(string prefabPath, Vector3 position, Transform parent)
		{
			GameObject created = Instantiate(Resources.Load<GameObject>(prefabPath));
			created.transform.SetParent(parent, false);
			created.transform.localPosition = position;
			return created;
		}

		private void AddBorder(Vector3 start, Vector3 end, Transform parent)
		{
			// LevelBorder requires InitialiseBorder right after its CreateBorder.
			GameObject border = LevelBorder.CreateBorder(start, end);
			border.transform.SetParent(parent, true);
			border.AddComponent<LevelBorder>().InitialiseBorder();
		}

		private void UpdateBounds()
		{
			Vector3 lastCell = LevelArrayToWorldPosition(new Vector2(LevelArray.GetLength(0) - 1, LevelArray.GetLength(1) - 1));
			MinimumLevelWorldPosition = LevelArrayToWorldPosition(Vector2.zero) - HalfCell - BoundsMargin;
			MaximumLevelWorldPosition = lastCell + HalfCell + BoundsMargin;

			if (null == midPosition)
			{
				midPosition = new GameObject("MidPosition");
				midPosition.transform.SetParent(transform, false);
			}
			midPosition.transform.localPosition = 0.5f * lastCell;
		}
		#endregion

		#region Board queries
		/// <summary>
		/// The cell a world position falls in.
		/// </summary>
		public Vector2 WorldPosToLevelArrayPos(Vector3 worldPosition)
		{
			return new Vector2(Mathf.Floor(worldPosition.x / CELL_SIZE + 0.5f), Mathf.Floor(worldPosition.y / CELL_SIZE + 0.5f));
		}

		/// <summary>
		/// World centre of a cell.
		/// </summary>
		public Vector3 LevelArrayToWorldPosition(Vector2 levelArrayPosition)
		{
			return new Vector3(levelArrayPosition.x * CELL_SIZE, levelArrayPosition.y * CELL_SIZE, 0f);
		}

		/// <summary>
		/// Where something standing in the cell is drawn: on top of the tile below, one unit under
		/// the cell centre.
		/// </summary>
		public Vector3 CellFloorPosition(Vector2 cell)
		{
			return LevelArrayToWorldPosition(cell) + 0.5f * CELL_SIZE * Vector3.down;
		}

		public BaseTile WorldPositionToLevelTile(Vector3 worldPosition)
		{
			return GetTile(WorldPosToLevelArrayPos(worldPosition));
		}

		/// <summary>
		/// The top tile of the stack that starts at the given tile, climbing at most searchDistance
		/// tiles.
		/// </summary>
		public BaseTile GetHighestValidLevelTile(BaseTile tile, int searchDistance)
		{
			Vector2 cell = tile.TilePosition;
			for (int i = 0; i < searchDistance && null != GetTile(cell + Vector2.up); ++i)
			{
				cell += Vector2.up;
			}
			return GetTile(cell);
		}

		public Vector3 LevelTileToWorldTopPosition(BaseTile tile)
		{
			return CellFloorPosition(tile.TilePosition + Vector2.up);
		}

		public bool IsInLevel(Vector2 cell)
		{
			return cell.x >= 0 && cell.y >= 0 && cell.x < LevelArray.GetLength(0) && cell.y < LevelArray.GetLength(1);
		}

		/// <summary>
		/// The tile in a cell; null for an empty cell or one outside the board.
		/// </summary>
		public BaseTile GetTile(Vector2 cell)
		{
			return IsInLevel(cell) ? LevelArray[(int)cell.x, (int)cell.y] : null;
		}

		public bool IsEmpty(Vector2 cell)
		{
			return null == GetTile(cell);
		}

		/// <summary>
		/// The fox can stand in an empty cell above a tile.
		/// </summary>
		public bool IsStandable(Vector2 cell)
		{
			return IsEmpty(cell) && !IsEmpty(cell + Vector2.down);
		}

		/// <summary>
		/// The standable cell at or nearest the given one in its column: up the tile stack when the
		/// cell holds a tile, down to the ground when it is empty, within the given ranges.
		/// </summary>
		public bool FindStandableCell(Vector2 cell, int searchUp, int searchDown, out Vector2 standableCell)
		{
			bool searchDownwards = IsEmpty(cell);
			Vector2 step = searchDownwards ? Vector2.down : Vector2.up;
			int range = searchDownwards ? searchDown : searchUp;
			standableCell = cell;
			for (int i = 0; i <= range; ++i, standableCell += step)
			{
				if (IsStandable(standableCell))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A tile may not move into a cell outside the board, holding a tile, the exit or the fox.
		/// </summary>
		public bool IsCellTaken(Vector2 cell)
		{
			return !IsEmpty(cell) || !IsInLevel(cell) || (HasExit && ExitCell == cell) || FlipperManager.Instance.PlayerCharacter.OccupiesCell(cell);
		}

		public void MoveTileInArray(BaseTile tile, Vector2 to)
		{
			LevelArray[(int)tile.TilePosition.x, (int)tile.TilePosition.y] = null;
			LevelArray[(int)to.x, (int)to.y] = tile;
			tile.TilePosition = to;
		}

		public void RemoveTile(BaseTile tile)
		{
			LevelArray[(int)tile.TilePosition.x, (int)tile.TilePosition.y] = null;
		}

		/// <summary>
		/// Collects the coin in the cell, if there is one.
		/// </summary>
		public void CollectCoinAt(Vector2 cell)
		{
			GameObject coin;
			if (coins.TryGetValue(cell, out coin))
			{
				coins.Remove(cell);
				Destroy(coin);
				++CollectedCoins;
			}
		}
		#endregion
	}
}
