namespace Briteto
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The player fox. It stands in the empty cell above a tile, drawn one unit below the cell
	/// centre, and walks cell by cell (left, right, one-cell climbs and drops) towards its
	/// destination, taking the shortest path to the reachable cell nearest it and re-planning at
	/// every cell, so a flipped tile can open or close the way. It picks up coins in the cells it
	/// enters, falls when nothing holds it up, finishes the level at the exit and restarts it when
	/// it falls off the board.
	/// </summary>
	public class Character : MonoBehaviour
	{
		#region Enums
		public enum CharacterState
		{
			NULL,
			IDLE,
			WALK,
			INTRO,
			FALL,
			RIDE,
			TELEPORT,
			EXIT,
			DEAD,
			INVALID,
			CHARACTERCUSTOMISATION
		}
		#endregion

		#region Constants
		private const float WALK_STEP_TIME = 0.3f;
		private const float FALL_STEP_TIME = 0.12f;
		private const float INTRO_TIME = 1f;
		private const float FINISH_CELEBRATION_TIME = 1.5f;
		private const float PARTY_ITEM_BOX_LAUNCH_TIME = 0.5f;
		private const float IDLE_ANIMATION_TIME = 8f;

		/// <summary>
		/// Cells fallen below row 0 before the fox counts as off the board.
		/// </summary>
		private const int FALL_CELLS_BELOW_BOARD = 2;

		private const string ANIM_WALKING = "walking";
		private const string ANIM_INTRO = "intro";
		private const string ANIM_POKE = "poke";
		private const string ANIM_FALL = "fall";
		private const string ANIM_EXIT = "exit";
		private const string ANIM_IDLE_VARIATION = "idleVariation";
		private const string ANIM_STATE_IDLE = "Idle_01";
		#endregion

		#region Public Variables
		public Animator animator;

		public Transform CameraTarget;

		public Transform TransformHips;
		public Transform TransformHat;
		public Transform TransformScarf;
		public Transform TransformLeftFoot;
		public Transform TransformRightFoot;
		#endregion

		#region Private Variables
		/// <summary>
		/// The level the fox was last placed in; it does nothing in a level until placed there.
		/// </summary>
		private FlipperLevelManager placedLevel = null;
		private Vector2 cell;
		private Vector2 nextCell;
		private bool stepping = false;
		private float stepTime = 0f;
		private Vector3 stepStart;

		private Vector2 destination;
		private bool singleStepMove = false;

		private float idleTime = 0f;
		private Coroutine introCoroutine = null;
		private Coroutine finishCoroutine = null;
		private GameObject carriedPartyItemBox = null;
		#endregion

		#region Properties
		public CharacterState State { get; private set; }

		public bool IntroAnimationComplete { get; set; }

		/// <summary>
		/// The customisation screen may open once the fox is idle; not while it leaves the level,
		/// is dead, locked or already being customised.
		/// </summary>
		public bool CanCustomise
		{
			get
			{
				return CharacterState.EXIT != State && CharacterState.DEAD != State
					&& CharacterState.INVALID != State && CharacterState.CHARACTERCUSTOMISATION != State;
			}
		}

		public CharacterCustomisation Customisation { get; private set; }

		/// <summary>
		/// Centre of the fox's body.
		/// </summary>
		public Vector3 CenterPosition
		{
			get { return transform.position + 0.5f * FlipperLevelManager.CELL_SIZE * Vector3.up; }
		}

		/// <summary>
		/// The tile under the destination cell; null when the fox has nowhere to go. Clearing it
		/// stops the fox at the next cell.
		/// </summary>
		public BaseTile FinalDestinationTile { get; set; }

		private FlipperLevelManager Level
		{
			get { return FlipperManager.Instance.CurrentLevel; }
		}
		#endregion

		#region Unity callbacks
		private void Awake()
		{
			Customisation = GetComponent<CharacterCustomisation>();
		}

		private void Start()
		{
			Customisation.LoadSavedCharacterOutfit();
		}

		private void Update()
		{
			FlipperLevelManager level = Level;
			if (null == level || level != placedLevel || !level.IsReady || !IsMobile(State))
			{
				return;
			}

			if (stepping)
			{
				UpdateStep(level);
			}
			else if (!level.IsStandable(cell))
			{
				Fall();
			}
			else
			{
				if (CharacterState.FALL == State)
				{
					State = CharacterState.IDLE;
				}
				if (null != FinalDestinationTile || CharacterState.WALK == State)
				{
					WalkTowardsDestination(level);
				}
				else if (CharacterState.IDLE == State)
				{
					UpdateIdleAnimation();
				}
			}
		}
		#endregion

		#region State
		/// <summary>
		/// Changes state; force re-enters the current state. Leaving the level's control (intro,
		/// cutscene lock, customisation ...) stops the fox where it is, and any state change cuts
		/// the finish sequence short.
		/// </summary>
		public void StateChange(CharacterState newState, bool force = false)
		{
			if (newState == State && !force)
			{
				return;
			}

			if (null != finishCoroutine)
			{
				StopCoroutine(finishCoroutine);
				finishCoroutine = null;
			}
			if (!IsMobile(newState) || CharacterState.INTRO == newState)
			{
				StopMovement();
			}
			State = newState;
			idleTime = 0f;
		}

		/// <summary>
		/// Called one frame after the level is shown: plays the intro, after which the fox is idle.
		/// </summary>
		public void LevelStart()
		{
			IntroAnimationComplete = false;
			animator.SetTrigger(ANIM_INTRO);
			if (null != introCoroutine)
			{
				StopCoroutine(introCoroutine);
			}
			introCoroutine = StartCoroutine(PlayIntro());
		}

		private IEnumerator PlayIntro()
		{
			yield return new WaitForSeconds(INTRO_TIME);

			IntroAnimationComplete = true;
			introCoroutine = null;
			if (CharacterState.INTRO == State)
			{
				StateChange(CharacterState.IDLE);
			}
		}

		/// <summary>
		/// States in which the fox walks and falls.
		/// </summary>
		private static bool IsMobile(CharacterState state)
		{
			return CharacterState.NULL == state || CharacterState.IDLE == state || CharacterState.WALK == state
				|| CharacterState.FALL == state || CharacterState.INTRO == state;
		}
		#endregion

		#region Placement
		public void SetToSpawnPos()
		{
			if (null != carriedPartyItemBox)
			{
				Destroy(carriedPartyItemBox);
			}
			// World select holds a layout a world, each an offset further on: the fox starts in the current one.
			Vector2 spawnCell = Level.SpawnCell;
			if (FlipperManager.LEVEL_NAME_WORLD_SELECT == FlipperManager.Instance.CurrentLevelName)
			{
				spawnCell += FlipperManager.WORLD_SELECT_ADDITIVE_LEVEL_OFFSET * (int)FlipperManager.Instance.CurrentLevelTheme;
			}
			TeleportFoxToLocation(spawnCell);
			Face(1f);
		}

		/// <summary>
		/// Puts the fox in a level-array cell.
		/// </summary>
		public void TeleportFoxToLocation(Vector2 levelArrayPosition)
		{
			StopMovement();
			placedLevel = Level;
			cell = levelArrayPosition;
			transform.position = placedLevel.CellFloorPosition(cell);

			// The pet hurries after the fox; it slows again after the next level load.
			Pet pet = FlipperManager.Instance.playerPet;
			if (null != pet)
			{
				pet.moveToPosFast = true;
			}
		}

		/// <summary>
		/// Moves the fox to the standable cell of its column: down to the ground, or up out of tiles.
		/// </summary>
		public void RepositionCharacterToGround()
		{
			FlipperLevelManager level = Level;
			int range = level.LevelArray.GetLength(1) + FALL_CELLS_BELOW_BOARD;
			Vector2 ground;
			if (level.FindStandableCell(cell, range, range, out ground))
			{
				cell = ground;
				transform.position = level.CellFloorPosition(cell);
			}
		}

		/// <summary>
		/// True for the fox's cell and, mid-step, the cell it is stepping into.
		/// </summary>
		public bool OccupiesCell(Vector2 levelArrayPosition)
		{
			return cell == levelArrayPosition || (stepping && nextCell == levelArrayPosition);
		}

		private void Face(float directionX)
		{
			transform.rotation = Quaternion.Euler(0f, (directionX < 0f) ? 270f : 90f, 0f);
		}
		#endregion

		#region Movement
		/// <summary>
		/// Sends the fox towards a world point. The point's cell is resolved to a standable cell:
		/// up to searchUp cells up a tile stack, or searchDown cells down from the air.
		/// playerSelected shows the move marker; singleStep (the controller's nudge) only allows one
		/// step to a neighbouring cell.
		/// </summary>
		public void SetEndDestination(Vector3 worldPosition, bool playerSelected, bool singleStep, int searchUp, int searchDown)
		{
			FlipperLevelManager level = Level;
			Vector2 target;
			if (null == level || !level.IsReady || !IsMobile(State)
				|| !level.FindStandableCell(level.WorldPosToLevelArrayPos(worldPosition), searchUp, searchDown, out target))
			{
				return;
			}

			destination = target;
			singleStepMove = singleStep;
			FinalDestinationTile = level.GetTile(target + Vector2.down);
			idleTime = 0f;

			if (playerSelected)
			{
				FlipperManager.Instance.PlaceMarkerAtVisibleTileLocaiton(FinalDestinationTile);
			}
		}

		/// <summary>
		/// Forgets the destination and stops the fox in its cell.
		/// </summary>
		public void RemoveCurrentDestination()
		{
			StopMovement();
			if (CharacterState.WALK == State)
			{
				State = CharacterState.IDLE;
			}
		}

		private void StopMovement()
		{
			FinalDestinationTile = null;
			singleStepMove = false;
			if (stepping)
			{
				stepping = false;
				transform.position = Level.CellFloorPosition(cell);
			}
			animator.SetBool(ANIM_WALKING, false);
		}

		/// <summary>
		/// Takes the next step, or stops when there is none: arrived, as near as the board allows,
		/// or the destination was cleared.
		/// </summary>
		private void WalkTowardsDestination(FlipperLevelManager level)
		{
			Vector2 step = destination;
			bool canStep = (null != FinalDestinationTile)
				&& (singleStepMove ? IsStepAllowed(level, cell, destination) : FindNextStep(level, out step));

			if (!canStep || cell == destination)
			{
				StopMovement();
				State = CharacterState.IDLE;
				FlipperManager.Instance.SetMoveMarkerAnimationTrigger("end");
				return;
			}

			State = CharacterState.WALK;
			animator.SetBool(ANIM_WALKING, true);
			Face(step.x - cell.x);
			BeginStep(step);
		}

		/// <summary>
		/// Breadth-first search over the standable cells reachable from the fox's cell; the first
		/// step of the shortest path to the reachable cell nearest the destination.
		/// </summary>
		private bool FindNextStep(FlipperLevelManager level, out Vector2 step)
		{
			Dictionary<Vector2, Vector2> cameFrom = new Dictionary<Vector2, Vector2>();
			Queue<Vector2> open = new Queue<Vector2>();
			cameFrom[cell] = cell;
			open.Enqueue(cell);
			Vector2 nearest = cell;
			float nearestDistance = (destination - cell).sqrMagnitude;

			while (open.Count > 0)
			{
				Vector2 current = open.Dequeue();
				float distance = (destination - current).sqrMagnitude;
				if (distance < nearestDistance)
				{
					nearest = current;
					nearestDistance = distance;
				}
				for (int dx = -1; dx <= 1; dx += 2)
				{
					for (int dy = -1; dy <= 1; ++dy)
					{
						Vector2 neighbour = current + new Vector2(dx, dy);
						if (!cameFrom.ContainsKey(neighbour) && IsStepAllowed(level, current, neighbour))
						{
							cameFrom[neighbour] = current;
							open.Enqueue(neighbour);
						}
					}
				}
			}

			step = nearest;
			while (cameFrom[step] != cell)
			{
				step = cameFrom[step];
			}
			return nearest != cell;
		}

		/// <summary>
		/// One step sideways into a standable cell, climbing one cell (with headroom above the fox)
		/// or dropping one cell (past an empty cell).
		/// </summary>
		private static bool IsStepAllowed(FlipperLevelManager level, Vector2 from, Vector2 to)
		{
			if (1f != Mathf.Abs(to.x - from.x) || Mathf.Abs(to.y - from.y) > 1f || !level.IsStandable(to))
			{
				return false;
			}
			if (to.y > from.y)
			{
				return level.IsEmpty(from + Vector2.up);
			}
			if (to.y < from.y)
			{
				return level.IsEmpty(new Vector2(to.x, from.y));
			}
			return true;
		}

		private void Fall()
		{
			if (cell.y < -FALL_CELLS_BELOW_BOARD)
			{
				FellOffBoard();
				return;
			}
			if (CharacterState.FALL != State)
			{
				State = CharacterState.FALL;
				animator.SetBool(ANIM_WALKING, false);
				animator.SetTrigger(ANIM_FALL);
			}
			BeginStep(cell + Vector2.down);
		}

		private void FellOffBoard()
		{
			if (FlipperManager.GameState.GAME == FlipperManager.Instance.State)
			{
				StateChange(CharacterState.DEAD);
				FlipperManager.Instance.ReStartLevel();
			}
			else
			{
				SetToSpawnPos();
			}
		}

		private void BeginStep(Vector2 target)
		{
			nextCell = target;
			stepStart = transform.position;
			stepTime = 0f;
			stepping = true;
		}

		private void UpdateStep(FlipperLevelManager level)
		{
			float duration = (CharacterState.FALL == State) ? FALL_STEP_TIME : WALK_STEP_TIME;
			stepTime += Time.deltaTime;
			transform.position = Vector3.Lerp(stepStart, level.CellFloorPosition(nextCell), stepTime / duration);
			if (stepTime < duration)
			{
				return;
			}

			stepping = false;
			cell = nextCell;
			transform.position = level.CellFloorPosition(cell);
			level.CollectCoinAt(cell);
			if (level.HasExit && level.ExitCell == cell && FlipperManager.GameState.GAME == FlipperManager.Instance.State)
			{
				finishCoroutine = StartCoroutine(FinishSequence(level));
			}
		}
		#endregion

		#region Finish
		/// <summary>
		/// At the exit: the level is completed, the cannons fire, the party item box (if the level
		/// holds one) is launched onto the fox, then the level finishes.
		/// </summary>
		private IEnumerator FinishSequence(FlipperLevelManager level)
		{
			FlipperManager flipperManager = FlipperManager.Instance;
			StopMovement();
			State = CharacterState.EXIT;
			animator.SetTrigger(ANIM_EXIT);
			flipperManager.LevelCompleted();
			foreach (ParticleSystem cannon in flipperManager.cannonParticles)
			{
				cannon.Play();
			}

			yield return new WaitForSeconds(FINISH_CELEBRATION_TIME);

			GameObject partyItemBox = level.PartyItemBox;
			if (null != partyItemBox)
			{
				// Now a child of the fox; removed at the next spawn.
				flipperManager.PostFinishLevelAnimations(partyItemBox);
				carriedPartyItemBox = partyItemBox;
				yield return new WaitForSeconds(PARTY_ITEM_BOX_LAUNCH_TIME);
			}

			finishCoroutine = null;
			flipperManager.FinishLevel(partyItemBox);
		}
		#endregion

		#region Animation
		public void PlayPokeAnimation()
		{
			idleTime = 0f;
			animator.SetTrigger(ANIM_POKE);
		}

		public void ToggleBoolAnimation(string parameterName)
		{
			animator.SetBool(parameterName, !animator.GetBool(parameterName));
		}

		/// <summary>
		/// Clears the fox's animation parameters and returns it to the idle pose.
		/// </summary>
		public void KillAllAnimations()
		{
			animator.SetBool(ANIM_WALKING, false);
			animator.ResetTrigger(ANIM_INTRO);
			animator.ResetTrigger(ANIM_POKE);
			animator.ResetTrigger(ANIM_FALL);
			animator.ResetTrigger(ANIM_EXIT);
			animator.ResetTrigger(ANIM_IDLE_VARIATION);
			animator.Play(ANIM_STATE_IDLE);
		}

		/// <summary>
		/// Restarts the wait before the next idle variation.
		/// </summary>
		public void RestartIdleAnimationTime()
		{
			idleTime = 0f;
		}

		private void UpdateIdleAnimation()
		{
			idleTime += Time.deltaTime;
			if (idleTime >= IDLE_ANIMATION_TIME)
			{
				idleTime = 0f;
				animator.SetTrigger(ANIM_IDLE_VARIATION);
			}
		}
		#endregion
	}
}
