/*
 * Runs the game's top-level flow as one persistent behaviour. Awake builds the manager objects and
 * the player, Start loads the world select, and UpdateScript, once registered with
 * BritetoBehaviourManager, handles input each frame. Mouse, touch and controller input become tile
 * flips, character destinations and camera pan or zoom offsets on SmoothCameraFollow. Shared
 * fields such as DragTile, tileMoving and mouseDownScreenPosition carry one gesture from press to
 * release. A loading coroutine wipes the screen, replaces the FlipperLevelManager, waits until it
 * is ready and calls StateChange, which sets up HUD, menus and camera for the new GameState;
 * finishing a level records analytics and save data.
 */
namespace Briteto
{
	using System;
	using System.Collections;
	using UnityEngine;

	public class FlipperManager : BritetoBehaviour
	{
		#region Enums
		/// <summary>
		/// The current State selects which input and per-frame work runs. StateChange performs the
		/// entry and exit steps when the state switches.
		/// </summary>
		public enum GameState
		{
			LOADING,
			LEVELSELECT,
			WORLDSELECT,
			GAME,
			PARTYROOM
		}
		#endregion

		#region Constants
		public const bool DISABLE_ADS = false;
		public const bool DISABLE_CUTSCENES = false;

		public const bool DISABLE_COSTS = false;
		public const bool ACCESS_ALL_LEVELS = false;

		/// <summary>
		/// The number of levels in every world except World_00. CalculateNumberOfLevels returns it,
		/// and LoadNextLevel uses that count to decide when a world is finished.
		/// </summary>
		public const int WORLD_LEVEL_COUNT = 60;
		public const int TUTORIAL_WORLD_LEVEL_COUNT = 10;
		public const bool DEMO_MODE = false;
		public const int SCREEN_TIMEOUT_DEFAULT_DURATION = 120;

		/// <summary>
		/// Distances measured in viewport space with x scaled by the camera aspect, so 0.10 is a
		/// tenth of the screen height in any direction. The drag multiplier gives 0.15 and the
		/// swipe multiplier gives 0.05; MouseDrag and MouseUp compare pointer movement against
		/// these values.
		/// </summary>
		public const float TILE_FLIP_DISTANCE = 0.10f;
		public const float TILE_DRAG_THRESHOLD_MULTIPLIER = 1.5f;
		public const float TILE_SWIPE_THRESHOLD_MULTIPLIER = 0.5f;
		public const int BADGE_COMPLETION_COIN_BONUS = 100;

		public const string LEVELS_RESOURCES_BASE_PATH = "Levels/";
		public const string LEVEL_NAME_LEVEL_SELECT = "Level_Select";
		public const string LEVEL_NAME_WORLD_SELECT = "World_Select";
		public const string LEVEL_NAME_CREDITS = "Credits_Level";
		/// <summary>
		/// Each world after World_01 has its level array added this much further right in the world
		/// select scene. World_01 sits at (11,0), World_02 at (22,0), and so on.
		/// </summary>
		public static Vector2 WORLD_SELECT_ADDITIVE_LEVEL_OFFSET = (Vector2.right * 11);
		public static int CloneStringLength = 7;
		/// <summary>
		/// Unity mouse button index 2 is the middle button. Holding it pans the camera through
		/// MouseInputHandler.
		/// </summary>
		public const int PAN_CAMERA_MOUSE_BUTTON = 2;
		/// <summary>
		/// World units kept between the camera offset and each edge of the level bounds in
		/// ClampToLevelBounds.
		/// </summary>
		public const float PAN_CAMERA_NUM_TILES_BUFFER = 6.0f;
		public const float CONTROLLER_PAN_CAMERA_SMOOTHING_TIME = 0.1f;
		#endregion

		#region Public Variables
		public GameObject CharacterPrefab;
		public Pet playerPet;
		public GameObject MoveMarker;
		public MovementTile DragTile;
		public Camera UiCamera = null;
		public Camera uiModelCamera = null;
		public PartyRoom PartyRoom = null;
		public float timeBeforeNextTrackPlays = 120; // 2 minutes
		public SmoothCameraFollow smoothCamera;

        public ParticleSystem[] cannonParticles;

		public Transform levelSelectCameraLocator;
		public Transform worldSelectCameraLocator;

		public GameObject[] worldCharacterPrefabs;

		/// <summary>
		/// Filled by CreateWorldCharacters with one instance per entry of worldCharacterPrefabs, at
		/// the same index. Entries whose prefab is null stay null, so callers check before use.
		/// </summary>
		[HideInInspector]
		public GameObject[] worldMenuCharacters;
		public ControllerInputCursor controllerInputCursor;

		public float controllerZoomSensitivity = 100f;

		[SerializeField]
		private float controllerPanSpeed = 20f;

		/// <summary>
		/// True until SetUpLevelSelect or SetUpWorldSelect first runs. StateChange uses it to snap
		/// the camera and delay the menu setup only on the first menu shown after launch.
		/// </summary>
		[HideInInspector]
		public bool appStarting = true;
		#endregion

		#region Private Variables

		/// <summary>
		/// Set when a press lands on the player character. MouseUp uses it to play a poke animation
		/// instead of moving the character.
		/// </summary>
		private bool isDraggingCharacter = false;
		private float dragStartTime = 0;
		/// <summary>
		/// A count of holders, not a flag. GameUpdate ignores all player input while it is above
		/// zero.
		/// </summary>
		private int playerControlLocks = 0;
		/// <summary>
		/// Screen position where the current press began. FlipTile moves it to the flipped tile's
		/// new screen position, so later distances and directions are measured from the tile.
		/// </summary>
		private Vector3 mouseDownScreenPosition = Vector3.zero;
		/// <summary>
		/// Becomes true after the first flip of the current press. It raises the threshold for
		/// another flip and stops a release from also moving the character.
		/// </summary>
		private bool tileMoving = false;
		private bool cameraIsPanning = false;
		private bool cameraCanPan = true;
		private bool destinationMarkerEnabled = true;
		/// <summary>
		/// Distance between the two touches on the previous frame. MultiTouchHandler divides by it
		/// to get a per-frame zoom ratio.
		/// </summary>
		private float multiTouchPrevDist = 0f;
		/// <summary>
		/// Touch count from the previous MultiTouchHandler call. A drop from two touches to one
		/// re-anchors the pan origin, so the camera does not jump.
		/// </summary>
		private int multiTouchPrevCount = 0;
		/// <summary>
		/// Screen point where the current pan started, with the camera offset saved at that moment
		/// beside it. Pans are computed from this fixed anchor rather than by adding frame-by-frame
		/// deltas.
		/// </summary>
		private Vector3 multiTouchOrigin = Vector3.zero;
		private Vector3 multiTouchOriginCameraOffset = Vector3.zero;
		private Coroutine LevelMusicCoroutine = null;
		private GameObject activeTutorialObject = null;
		private Animator moveMarkerAnimator = null;

		private UI ui;
		#endregion

		#region Properties
		public static FlipperManager Instance { get; set; }

		public int LevelCount { get; set; }

		public GameState State { get; set; }

		/// <summary>
		/// Only PlaceMarkerAtVisibleTileLocaiton reads it, and it returns without placing the
		/// marker when the value is false.
		/// </summary>
		public bool DestinationMarkerEnabled
		{
			private get { return destinationMarkerEnabled; }
			set { destinationMarkerEnabled = value; }
		}

		public bool LoadingLevel { get; set; }

		public int LevelNumber { get; set; }

		#region Player Control Lock
		/// <summary>
		/// PlayerControlLock.
		/// </summary>
		public int PlayerControlLock
		{
			get { return playerControlLocks; }
			set { playerControlLocks = value; }
		}
		#endregion

		public FlipperLevelManager CurrentLevel { get; set; }

        public FlipperLevelManager.LevelTheme CurrentLevelTheme { get; set; }

		public Character PlayerCharacter { get; private set; }

		public GameState PreviousGameState { get; private set; }

		public string CurrentLevelName { get; private set; }

		public bool playerHasZoomed = false;

		public float CameraPanSpeed { get; private set; }

		/// <summary>
		/// True from entering GAME until ZoomResetAfterIntro finishes or StateChange stops it.
		/// While it is true, SetCharacterDestinationFromInput ignores taps.
		/// </summary>
		public bool LevelIntroPlaying
		{
			get { return null != ZoomResetIntroCoroutine; }
		}

		#region Controller
		public bool AllowControllerCursor
		{
			// Gates showing the controller cursor. Clearing it while a controller is in use hides
			// the cursor immediately. Setting it does not show the cursor; ZoomResetAfterIntro
			// shows it explicitly after the intro.
			get
			{
				return allowControllerCursor;
			}

			set
			{
				allowControllerCursor = value;
				if (isControllerActive && !value)
				{
					controllerInputCursor.SetControllerCursorActive(value, true);
				}
			}
		}

		private bool isControllerActive;
		public bool ControllerActive
		{
			get
			{
				return isControllerActive;
			}

			// Shows or hides the cursor: on only when cursors are allowed, off always. It then
			// tells every SetUpdateController receiver under the UI and its overlay canvas which
			// input mode is in use. It reads ui, so Start assigns ui before the first assignment
			// here.
			private set
			{
				isControllerActive = value;
				if ((allowControllerCursor && value) || !value)
				{
					controllerInputCursor.SetControllerCursorActive(value, true);
				}
				ui.BroadcastMessage("SetUsingController", isControllerActive, SendMessageOptions.DontRequireReceiver);
				ui.canvasOverlay.BroadcastMessage("SetUsingController", isControllerActive, SendMessageOptions.DontRequireReceiver);
				// Clear the selected UI component.
				if (false == isControllerActive)
				{
					UI.SelectedObject = null;
				}
			}
		}
		private bool allowControllerCursor;
		#endregion
		#endregion

		#region Unity callbacks
		/// <summary>
		/// Builds the persistent manager set from Resources prefabs and parents them under a child
		/// object named Managers. AudioManager and LocalisationManager are set up only after their
		/// prefabs exist, and the save profile is chosen before the player character is created.
		/// </summary>
		protected override void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(this);

			// Auto-detect quality settings based on the device we are running on
			AutoGraphicsDetectManager.AutoDetectGraphicsQuality(0, 1000, true);

			GameObject manangerObject = new GameObject("Managers");
			manangerObject.transform.parent = transform;
			GameObject tbm = Instantiate(Resources.Load<GameObject>("LibContent/Managers/BritetoBehaviourManager"));
			GameObject tfm = Instantiate(Resources.Load<GameObject>("LibContent/Managers/TransitionManager"));
			GameObject audiomgr = Instantiate(Resources.Load<GameObject>("LibContent/Managers/AudioManager"));
			GameObject loc = Instantiate(Resources.Load<GameObject>("LibContent/Managers/LocalisationManager"));
			controllerInputCursor = Instantiate(Resources.Load<GameObject>("Managers/ControllerInputCursor")).GetComponent<ControllerInputCursor>();
			GameObject iapmgr = Instantiate(Resources.Load<GameObject>("LibContent/Managers/IAPManager"));
			iapmgr.transform.parent = manangerObject.transform;

			tbm.transform.parent = manangerObject.transform;
			tfm.transform.parent = manangerObject.transform;
			audiomgr.transform.parent = manangerObject.transform;
			loc.transform.parent = manangerObject.transform;

			// These calls read AudioManager.Instance, so they must follow the instantiation of the
			// AudioManager prefab above.
			AudioManager.Instance.Initialise(32);
			AudioManager.Instance.LoadAudioMixer("Master");

			AudioManager.Instance.AddAudioClipGroup("Global");
			AudioManager.Instance.AddAudioClipGroup("Music"); // Music is added here so the volume slider is in sync with the audio manager.

			LocalisationManager.Initialise(LocalisationManager.GetSupportedLanguagesFromResources());

			// Initialise Our Save Game Manager
			GameObject sgm = Instantiate(Resources.Load<GameObject>("Managers/SaveGameManager"));

			GameObject iapManager = Instantiate(Resources.Load<GameObject>("Managers/FlipperIAPManager"));

			// Initialise our FlipperAudioManager
			GameObject fam = Instantiate(Resources.Load<GameObject>("Managers/FlipperAudioManager"));

			sgm.transform.parent = manangerObject.transform;
			fam.transform.parent = manangerObject.transform;

            iapManager.transform.parent = manangerObject.transform;

			SaveGameManager.Initialise();

			SaveGameManager.SetActiveProfile(0);

			// Instantiate our player and store a reference to it
			GameObject character = Instantiate(CharacterPrefab);
			PlayerCharacter = character.GetComponent<Character>();

			// Move the listener to the player object
			character.AddComponent<AudioListener>();

			AutoGraphicsDetectManager.SetSleepTimeOut(SCREEN_TIMEOUT_DEFAULT_DURATION, false);

			lastMousePosition = Input.mousePosition;
		}

		/// <summary>
		/// Runs after every Awake. Restores the saved world theme (World_00 when none is stored),
		/// creates the world menu characters, starts in controller-off mode and loads the world
		/// select. It then registers for UpdateScript calls and applies the saved camera pan
		/// sensitivity without writing it back.
		/// </summary>
		private void Start()
		{
			smoothCamera = Camera.main.GetComponent<SmoothCameraFollow>();

			ui = UI.Instance;

            CurrentLevelTheme = (FlipperLevelManager.LevelTheme) PlayerPrefs.GetInt("currentTheme", (int)FlipperLevelManager.LevelTheme.World_00);

			LevelCount = CalculateNumberOfLevels(CurrentLevelTheme);

			CreateWorldCharacters();

			// ui must already be set here, because the ControllerActive setter broadcasts through
			// it.
			ControllerActive = false;
			controllerInputCursor.transform.SetParent(Camera.main.transform, false);
			LoadWorldSelect();

			BritetoBehaviourManager.AddUpdate(this);

			moveMarkerAnimator = MoveMarker.GetComponent<Animator>();

			if(FlipperBackgroundManager.Instance == null)
			{
				Debug.LogError("Did you turn off the background?!");
			}

			FlipperBackgroundManager.Instance.ChangeToTheme((int)CurrentLevelTheme);

			// FirstTimeLoad is written straight after this check, so screen messages are fetched
			// on every launch except the very first.
			if ( PlayerPrefs.HasKey("FirstTimeLoad") )
			{
				UI.Instance.ScreenMessages.GetMessages();
			}

			PlayerPrefs.SetInt("FirstTimeLoad", 1);
			PlayerPrefs.Save();

			// Upon load, set camera sensitivity
			SetCameraPanSensitivity(SaveGameManager.Active.CameraPanSensitivity, false);
		}

		/// <summary>
		/// Runs once per frame through BritetoBehaviourManager. Gameplay input is processed only in
		/// GAME or the two menu states, and only when the pointer is not over UI or a controller is
		/// in use. Then per-state work runs, the input mode is switched, and button presses are
		/// handled.
		/// </summary>
		public override void UpdateScript()
		{
			// Update Game
			if (this.State == GameState.GAME || this.State == GameState.LEVELSELECT || this.State == GameState.WORLDSELECT )
            {
                if ((false == IsTouchOverUI())
                    || ControllerActive)
                {
                    GameUpdate();
                }
			}

			StateUpdate();

			// Deciding on controller vs. keyboard
			if (ControllerActive && Input.mousePosition != lastMousePosition)
			{
				ControllerActive = false;
			}
			else if (!ControllerActive && FlipperInput.AnyControllerInputDown())
			{
				ControllerActive = true;
			}

			UpdateButtonInput();
			lastMousePosition = Input.mousePosition;
		}

		/// <summary>
		/// With touches present, a touch counts only if it is still active and over a UI object,
		/// and the first such touch decides the result. Without touches, the mouse pointer is
		/// tested instead.
		/// </summary>
		private bool IsTouchOverUI()
		{
			bool isTouchOverUI = false;
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; ++i)
				{
					var touch = Input.touches[i];
					if ((TouchPhase.Ended != touch.phase)
						&& (TouchPhase.Canceled != touch.phase)
						&& UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
					{
						isTouchOverUI = true;
						break;
					}
				}
			}
			else
			{
				isTouchOverUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
			}
			return isTouchOverUI;
		}

		/// <summary>
		/// Mouse position at the end of the previous UpdateScript, used to detect mouse movement.
		/// </summary>
		private Vector3 lastMousePosition;
		#endregion

		#region Standard GameState methods
		/// <summary>
		/// State Update.
		/// </summary>
		private void StateUpdate()
		{
			switch (State)
			{
				case GameState.GAME:
                    FlipperBackgroundManager.Instance.ParalaxUpdate();
					break;
				case GameState.LEVELSELECT:

				    break;

				case GameState.WORLDSELECT:

					break;

				case GameState.LOADING:
					break;
			}
		}

		/// <summary>
		/// State Change.
		/// </summary>
		public void StateChange(GameState state)
		{
			// Returns early when the requested state is already current, so no entry setup runs
			// twice.
			if (State == state)
			{
				return;
			}
			GameState OldState = State;

			switch (State)
			{
                // Leaving GAME stops the intro zoom coroutine and clears its handle, so
                // LevelIntroPlaying becomes false.
                case GameState.GAME:
                    if (null != ZoomResetIntroCoroutine)
                    {
                        StopCoroutine(ZoomResetIntroCoroutine);
                        ZoomResetIntroCoroutine = null;
                    }
                    break;

				case GameState.LEVELSELECT:
					
					break;

				case GameState.WORLDSELECT:
					break;

				case GameState.LOADING:
					break;
			}

			// Moving away from LOADING keeps the old PreviousGameState. For example, WORLDSELECT →
			// LOADING → GAME leaves PreviousGameState as WORLDSELECT.
			if (GameState.LOADING != State)
			{
				PreviousGameState = State;
			}
			State = state;

			if (ui == null)
			{
				ui = UI.Instance;
			}

			switch (state)
			{
				// Entering a level puts the character at its spawn point, hides the world menu
				// characters, shows the HUD, and starts a 3.5 second intro zoom before normal
				// camera control begins.
				case GameState.GAME:

					// place SpawnPos and Character at start position

					PlayerCharacter.SetToSpawnPos();

					SetWorldCharactersActive(false);

					ui.ScreenHUD.gameObject.SetActive(true);
					ui.ScreenMenu.SetQuitAndRestartEnabled(true);
					ui.ZoomReset();
					ui.ZoomInToCharacter(Vector3.zero, 0, true);
                    ZoomResetIntroCoroutine = StartCoroutine(ZoomResetAfterIntro(3.5f));
                    StartCoroutine(ui.FadeInAndOut(false));
					break;

				case GameState.LEVELSELECT:
					// When arriving from WORLDSELECT the character is already in the shared menu
					// scene, so it is not moved.
					if (OldState != GameState.WORLDSELECT)
					{
						PlayerCharacter.SetToSpawnPos();
						ui.TeleportFoxToMenuLevelPosition(ScreenWorldSelect.GetWorldDisplayMidPoint((int)CurrentLevelTheme));
					}

					if (appStarting && null != worldMenuCharacters[(int)CurrentLevelTheme])
					{
						worldMenuCharacters[(int)CurrentLevelTheme].SetActive(true);
					}
					// A world whose intro has not played sets up the menu without showing it, then
					// lets the intro cutscene present the world character.
					if (!SaveGameManager.Active.GetWorldIntroPlayed(CurrentLevelTheme) && null != worldCharacterPrefabs[(int)CurrentLevelTheme])
					{
						SetUpLevelSelect(false, false);
						ui.ScreenLevelSelect.PlayIntroCutscene(worldMenuCharacters[(int)CurrentLevelTheme]);
					}
					else
					{
						if (true == ui.FoxWipe.activeSelf)
						{
							StartCoroutine(ui.FadeInAndOut(false));
						}

						if (appStarting)
						{
							ui.ZoomMenuSelect(true);
							ui.ZoomInToCharacter(Vector3.zero, 0, true);
							smoothCamera.InstantlyMoveCameraToTarget();
							// Invoke calls a method by name with no arguments, which is why the
							// parameterless SetUpLevelSelect overload exists. The 2 second delay
							// follows the instant camera snap.
							Invoke("SetUpLevelSelect", 2);
						}
						else
						{
							// Zooms instantly unless arriving from WORLDSELECT, where the move
							// between the two menus is animated.
							SetUpLevelSelect(!(GameState.WORLDSELECT == OldState), true);
						}
					}
					break;

				case GameState.WORLDSELECT:

                    var instantTransition = false;

					if (true == ui.FoxWipe.activeSelf)
					{
						StartCoroutine(ui.FadeInAndOut(false));
					}

                    // Only a move from LEVELSELECT is animated; arriving from any other state sets
                    // the character to spawn and switches the camera instantly.
                    if (GameState.LEVELSELECT != OldState)
                    {
                        PlayerCharacter.SetToSpawnPos();

                        instantTransition = true;
                    }

					if (appStarting)
					{
						ui.ZoomMenuSelect(true);
                        ui.TeleportFoxToMenuLevelPosition(ScreenWorldSelect.GetWorldDisplayMidPoint((int)CurrentLevelTheme));
						ui.ZoomInToCharacter(Vector3.zero, 0, true);
						smoothCamera.InstantlyMoveCameraToTarget();
						Invoke("SetUpWorldSelect", 2);
                        UI.Instance.ScreenWorldSelect.WorldSelectCharacterPositioned = true;

					}
					else
					{
                        UI.Instance.ScreenWorldSelect.WorldSelectCharacterPositioned = true;

						SetUpWorldSelect(instantTransition);
					}
					break;

				case GameState.LOADING:
					break;
			}
		}

		private void SetUpLevelSelect()
		{
			SetUpLevelSelect(false, true);
		}
        
		/// <summary>
		/// Enables the level select UI and points the camera at levelSelectCameraLocator. With
		/// display false the menu is prepared but its page is not shown. It also clears
		/// appStarting.
		/// </summary>
		private void SetUpLevelSelect(bool zoomInstantly, bool display)
		{
			ui.ZoomMenuSelect(zoomInstantly);
			ui.ScreenMenu.SetMenuButtonEnabled(true);
			ui.ScreenMenu.SetQuitAndRestartEnabled(false);
			ui.EnableLevelSelect();

			if (display)
			{
				ui.ScreenLevelSelect.ShowLevelSelect(worldMenuCharacters[(int)CurrentLevelTheme]);
			}

			smoothCamera.UpdateTarget(levelSelectCameraLocator, zoomInstantly);
			appStarting = false;
		}

		private void SetUpWorldSelect()
		{
			SetUpWorldSelect(false);
		}

		/// <summary>
		/// Points the camera at worldSelectCameraLocator and enables the world select UI. It also
		/// clears appStarting, so later entries skip the launch-time delay.
		/// </summary>
		private void SetUpWorldSelect(bool zoomInstantly)
		{
			ui.EnableWorldSelect();
			ui.ScreenMenu.SetQuitAndRestartEnabled(false);
			ui.ZoomMenuSelect(zoomInstantly);
			ui.ScreenMenu.SetMenuButtonEnabled(true);

			// UpdateTarget target to worldSelectCameraLocator
			smoothCamera.UpdateTarget(worldSelectCameraLocator, zoomInstantly);
			appStarting = false;
		}
        
		/// <summary>
		/// Restores the default zoom only when the player has not zoomed by hand during this level,
		/// then re-enables character customisation in the menu.
		/// </summary>
		private void ZoomReset()
		{
			if (!playerHasZoomed)
            {
                ui.ZoomReset(false);
			}
			if (ui)
            {
                ui.ScreenMenu.SetCharacterCustomisationEnabled(true);
			}
		}

		/// <summary>
		/// Applies pointer input for one frame in this order: input locks, the finished-level
		/// state, primary button press, drag or release, then camera pan or zoom. A release ends
		/// the frame before any camera handling.
		/// </summary>
		private void GameUpdate()
		{
			//PlayerControlLock stops controlling the character if NOT EQUAL to 0.
			if (playerControlLocks > 0 || (PlayerCharacter != null && PlayerCharacter.State == Character.CharacterState.DEAD))
			{
				return;
			}

            // After the level ends, any key skips the character's end animations, and an active
            // tile drag is dropped.
            if (CurrentLevel != null && CurrentLevel.IsLevelFinished)
            {
                if ( Input.anyKeyDown )
                {
                    PlayerCharacter.ToggleBoolAnimation("skipAnims");
				}

				if (DragTile != null)
				{
					DragTile = null;
				}
                
				return;
			}

            // A second finger turns the gesture into a pinch or pan, so any tile drag is
            // abandoned.
            if (Input.touchCount > 1)
            {
				DragTile = null;
				cameraCanPan = true;
			}
            
			if (Input.GetMouseButtonDown(0) && Input.touchCount < 2)
			{
				MouseDown();
            }
			else if (Input.GetMouseButton(0))
            {
				MouseDrag();
            }
			else if (Input.GetMouseButtonUp(0))
			{
				MouseUp();
				return;
			}

			// Handle Panning/Zooming Camera
			if (State != GameState.LEVELSELECT && PlayerCharacter.IntroAnimationComplete && null == ZoomResetIntroCoroutine &&
                PlayerCharacter.State != Character.CharacterState.EXIT && 
				State != GameState.WORLDSELECT && DragTile == null && cameraCanPan)
			{
				if (Input.touchCount > 0 && !ControllerActive)
				{
					MultiTouchHandler();
				}
				else if ((Input.GetMouseButton(PAN_CAMERA_MOUSE_BUTTON) || 0 != FlipperInput.GetAxis("Zoom")) && !ControllerActive)
				{
					MouseInputHandler();
				}
                else if (ControllerActive)
                {
                    ControllerPanZoomInputHandler();
                }
			}
            else if (null != ZoomResetIntroCoroutine && FlipperInput.GetButtonDown("SetDestination"))
            {
                skipIntroZoom = true;
            }
		}

		/// <summary>
		/// Starts a new press: resets the gesture flags, records the time and screen position, and
		/// requests skipping of the intro zoom and character animations. It then hit-tests the
		/// pointer. A tile becomes DragTile and blocks panning, and the player character marks a
		/// character press.
		/// </summary>
		private void MouseDown()
		{
			smoothCamera.ResetFollowPlayer();
			tileMoving = false;
			cameraCanPan = true;
			cameraIsPanning = false;
			dragStartTime = Time.time;
            skipIntroZoom = true;
            PlayerCharacter.animator.SetBool("skipAnims", true);

            // When no level array is loaded, the press is recorded but nothing under it is tested.
            if (CurrentLevel.LevelArray == null)
			{
				return;
			}

			mouseDownScreenPosition = Input.mousePosition;

			DragTile = null;
			GameObject clicked = HelperFunctions.ObjectUnderClick();

			if (clicked != null)
			{
				MovementTile movementTile = clicked.GetComponent<MovementTile>();
				if (movementTile != null)
				{
					// need to store the screen position, NOT a world position as the TilePosition can change after a movement
					DragTile = movementTile;
					cameraCanPan = false;
				}
				else
				{
					Character character = clicked.GetComponent<Character>();
					if (character != null && character == PlayerCharacter)
					{
						isDraggingCharacter = true;
					}
				}
			}
		}

		/// <summary>
		/// Before the first flip of a press, a tile flips once the pointer moves more than
		/// TILE_FLIP_DISTANCE from the press point. After that, it flips again each time the
		/// pointer is over a grid cell other than the tile's current cell, so one long drag can
		/// move a tile several times.
		/// </summary>
		private void MouseDrag()
		{
			if (DragTile != null)
			{
                if (tileMoving == false)
                {
				    Vector3 mouseScreenPosition = Input.mousePosition;
				    float distanceFromStart = GetDistanceInViewportSpace(mouseDownScreenPosition, mouseScreenPosition);

				    float flipTileDistanceThreshold = tileMoving ? (TILE_FLIP_DISTANCE * TILE_DRAG_THRESHOLD_MULTIPLIER) : TILE_FLIP_DISTANCE;

				    if (distanceFromStart > flipTileDistanceThreshold && tileMoving == false)
				    {
					    FlipTile();
				    }
                }
                else
                {
                    Vector3 mouseWorldPosition = HelperFunctions.GetMouseWorldPositionAtZ(Camera.main, 0f);
                    Vector2 hoverTilePosition = CurrentLevel.WorldPosToLevelArrayPos(mouseWorldPosition);

                    if(hoverTilePosition != DragTile.TilePosition)
                    {
                        FlipTile();
                    }

                }
			}
		}

		/// <summary>
		/// Settles the press on release. A quick character press pokes the character, a short tap
		/// away from tiles moves the character, and a tile release either flips the tile as a swipe
		/// or, as a quick tap, moves the character.
		/// </summary>
		private void MouseUp()
		{
			// The release gives panning back, whichever way it leaves below.
			cameraCanPan = true;
			// if character was initialisation via click and the click time was less than 1 sec,
			// character pluck play character's pluck animation instead of setting a new character's destination
			if (isDraggingCharacter && (Time.time - dragStartTime < 1.0f))
			{
                PlayerCharacter.PlayPokeAnimation();
				isDraggingCharacter = false;
				return;
			}
			else if (DragTile == null && PlayerCharacter != null)
			{
				// A tap must stay within 0.04 of the press point, about 4% of the screen height,
				// unless the press began on the character.
				if (GetDistanceInViewportSpace(mouseDownScreenPosition, Input.mousePosition) > 0.04f && false == isDraggingCharacter)
				{
					return;
				}

				// Holds longer than 0.75 seconds, or presses that flipped a tile or panned the
				// camera, do not move the character.
				if (Time.time - dragStartTime > 0.75f || tileMoving || cameraIsPanning)
				{
					return;
				}

				SetCharacterDestinationFromInput();
				isDraggingCharacter = false;
				return;
			}
			else if (DragTile != null)
			{
				// With no flip yet, a release beyond 0.05 (0.10 × 0.5) flips the tile as a swipe. After a
				// flip, 0.15 (0.10 × 1.5) is needed before another flip on release.
				float threshold = tileMoving ? TILE_FLIP_DISTANCE * TILE_DRAG_THRESHOLD_MULTIPLIER : TILE_FLIP_DISTANCE * TILE_SWIPE_THRESHOLD_MULTIPLIER;
                float distance = GetDistanceInViewportSpace(mouseDownScreenPosition, Input.mousePosition);
				if (distance > threshold)
				{
					FlipTile();
				}
				else if (PlayerCharacter != null && !tileMoving && Time.time - dragStartTime < 0.75f)
				{
					SetCharacterDestinationFromInput();
				}

				isDraggingCharacter = false;
				DragTile = null;
			}
		}

		/// <summary>
		/// Moves the tile.
		/// </summary>
		private void FlipTile()
		{
			// A tile still moving from an earlier flip is left alone, so a fast drag cannot queue
			// a second move.
			if(DragTile.IsMoving)
			{
				return;
			}

			// The direction runs from the press point to the current pointer. After a successful
			// flip the press point becomes the tile's new screen position, so the next direction
			// is measured from where the tile now is.
			Vector3 gridDirection = CalculateGridDirection(Input.mousePosition, mouseDownScreenPosition);

			Coroutine moveTile = DragTile.MoveTile(gridDirection);
			if (moveTile == null)
			{
				// failed to move, set DragTile to null, so character won't move as well
				DragTile = null;
			}
			else
			{
                mouseDownScreenPosition = Camera.main.WorldToScreenPoint(CurrentLevel.LevelArrayToWorldPosition(DragTile.TilePosition));
                mouseDownScreenPosition.z = 0;
			}
			// Set even when the move fails, so the same release cannot also set a character
			// destination.
			tileMoving = true;
		}

		/// <summary>
		/// Converts both points to viewport space and multiplies the x difference by the aspect
		/// ratio, giving a distance in units of screen height. On a 16:9 screen, a drag across half
		/// the width gives 0.5 × 1.78 ≈ 0.89.
		/// </summary>
		private float GetDistanceInViewportSpace(Vector3 vectorAScreenSpace, Vector3 vectorBScreenSpace)
		{
			Camera cam = Camera.main;
			Vector3 vectorAViewportSpace = cam.ScreenToViewportPoint(vectorAScreenSpace);
			Vector3 vectorBViewportSpace = cam.ScreenToViewportPoint(vectorBScreenSpace);
			Vector3 deltaVector = vectorBViewportSpace - vectorAViewportSpace;
			deltaVector.x *= cam.aspect;
			return deltaVector.magnitude;
		}

		/// <summary>
		/// Calculates the grid direction.
		/// </summary>
		/// <returns>The grid direction.</returns>
		/// <param name="initialLocation">Initial location.</param>
		/// <param name="finalLocation">Final location.</param>
		public static Vector3 CalculateGridDirection(Vector3 finalLocation, Vector3 initialLocation)
		{
			Vector3 direction = finalLocation - initialLocation;

			if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
			{
				if (initialLocation.y < finalLocation.y)
				{
					return Vector3.up;
				}
                return Vector3.down;
			}
			else
			{
				if (initialLocation.x < finalLocation.x)
				{
					return Vector3.right;
				}
                return Vector3.left;
			}
		}

		/// <summary>
		/// Calculates the grid direction.
		/// </summary>
		/// <returns>The grid direction.</returns>
		/// <param name="direction">Direction.</param>
		public static Vector3 CalculateGridDirection(Vector3 direction)
		{
			if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
			{
				if (direction.y > 0)
				{
					return Vector3.up;
				}
				return Vector3.down;
			}
			else
			{
				if (direction.x > 0)
				{
					return Vector3.right;
				}
				return Vector3.left;
			}
		}

		/// <summary>
		/// Sets the destination.
		/// </summary>
		private void SetCharacterDestinationFromInput()
		{
			if (PlayerCharacter.State == Character.CharacterState.FALL ||
			    PlayerCharacter.State == Character.CharacterState.RIDE ||
			    PlayerCharacter.State == Character.CharacterState.INVALID ||
			    PlayerCharacter.State == Character.CharacterState.TELEPORT || 
                LevelIntroPlaying ||
                ui.CharacterCustomisationTutorialActive)
			{
				return;
			}

			Vector3 position = HelperFunctions.GetMouseWorldPositionAtZ(Camera.main, 0);

            PlayerCharacter.SetEndDestination(position, true, false, 3, 3);
		}

		/// <summary>
		/// Places the move marker on the top of the highest valid tile found from destinationTile,
		/// so the marker appears on a visible surface rather than inside a stack.
		/// </summary>
		public void PlaceMarkerAtVisibleTileLocaiton(BaseTile destinationTile)
		{
			if (false == destinationMarkerEnabled)
			{
				return;
			}

			BaseTile destinationLocation = CurrentLevel.GetHighestValidLevelTile(destinationTile, 3);
			Vector3 endLocation = CurrentLevel.LevelTileToWorldTopPosition(destinationLocation);

			PlaceMarkerAtLocation(endLocation);
		}

		/// <summary>
		/// The marker is drawn at z = -5 and mirrored on z when the target is to the right of the
		/// player, so it faces the direction of travel. Its animation restarts on each placement.
		/// </summary>
		public void PlaceMarkerAtLocation(Vector3 position)
		{
			position.z = -5f;
			MoveMarker.transform.position = position;

            if (position.x > PlayerCharacter.transform.position.x)
            {
                MoveMarker.transform.localScale = new Vector3(1, 1, -1);
            }
            else
            {
                MoveMarker.transform.localScale = Vector3.one;
            }

			MoveMarker.SetActive(true);
			SetMoveMarkerAnimationTrigger("restart");
		}
        
        /// <summary>
        /// Attaches the unlocked party item box to the player at a fixed local offset, starts its
        /// launch animation and makes it visible. Without a box it does nothing.
        /// </summary>
        public void PostFinishLevelAnimations(GameObject partyItemBox = null)
        {
            if (null != partyItemBox)
            {
				partyItemBox.transform.parent = PlayerCharacter.transform;
				HelperFunctions.ResetLocalTransform(partyItemBox.transform);

				partyItemBox.transform.localPosition = new Vector3(-2.252f, 1.481f, -1.188f);
				Animator partyItemBoxAnimator = partyItemBox.GetComponent<Animator>();
				partyItemBoxAnimator.SetTrigger("Launched");
				AnimEvent anim = partyItemBox.GetComponent<AnimEvent>();
				anim.SetRendererVisible(true);
            }
        }

		/// <summary>
		/// Closes menus and logs the coin and par results. Outside the credits it saves the level
		/// result and starts the post-game screen; inside the credits it schedules a return to the
		/// menu after 5 seconds. Either way the state then switches to LOADING.
		/// </summary>
		public void FinishLevel(GameObject partyItemBox = null)
		{
			ui.TurnOffAllMenus();

			bool itemUnlocked = null != partyItemBox;
			bool levelComplete = true;

            bool collectedCoins = false;
            bool underPar = false;

			// All coins count as collected when none are left. For example, 12 initial and 12
			// collected gives 0, a success.
			if((CurrentLevel.InitialCoins - CurrentLevel.CollectedCoins) <= 0)
			{
                collectedCoins = true;

                FlipperAnalytics.LogEvent("CollectAllCoins:Success:" + CurrentLevelTheme.ToString() + ":" + FlipperAnalytics.ConvertToAnalyticsLevelName(LevelNumber), CurrentLevel.CollectedCoins);
			}
			else
			{
                FlipperAnalytics.LogEvent("CollectAllCoins:Failure:" + CurrentLevelTheme.ToString() + ":" + FlipperAnalytics.ConvertToAnalyticsLevelName(LevelNumber), CurrentLevel.CollectedCoins);
			}

			// Matching par counts as under par: par 5 with 5 flips gives 0, a success.
			if((CurrentLevel.CurrentFlips - CurrentLevel.ParFlips) <= 0)
			{
                underPar = true;

                FlipperAnalytics.LogEvent("CompletedUnderPar:Success:" + CurrentLevelTheme.ToString() + ":" + FlipperAnalytics.ConvertToAnalyticsLevelName(LevelNumber), CurrentLevel.CurrentFlips);
			}
			else
			{
                FlipperAnalytics.LogEvent("CompletedUnderPar:Failure:" + CurrentLevelTheme.ToString() + ":" + FlipperAnalytics.ConvertToAnalyticsLevelName(LevelNumber), CurrentLevel.CurrentFlips);
			}

			// Only save data in regular play mode
			if(!isInCredits)
			{
				// The stored result is read before SaveLevelData overwrites it, so the post-game
				// screen can compare the old and new records.
				LevelSaveData oldData = SaveGameManager.Active.GetLevelData(CurrentLevelTheme, LevelNumber);
				LevelSaveData newData = new LevelSaveData(LevelNumber, levelComplete, underPar, collectedCoins, CurrentLevel.CurrentFlips, CurrentLevel.CollectedCoins);
				StartCoroutine(ui.ScreenPostGame.PostGame(oldData, newData, partyItemBox));
				SaveGameManager.Active.SaveLevelData(CurrentLevelTheme, LevelNumber, newData, itemUnlocked);

			}
			else
			{
				float waitBeforeLoadingNextLevel = 5.0f;
				// Returns to whichever menu led into the credits, using the state recorded before
				// the current one.
				if(PreviousGameState == GameState.WORLDSELECT)
				{
					Invoke("LoadWorldSelect", waitBeforeLoadingNextLevel);
				}
				else
				{
					Invoke("LoadLevelSelect", waitBeforeLoadingNextLevel);
				}
			}

			StateChange(GameState.LOADING);

            if (CurrentLevel.CollectedCoins > 0)
            {
                FlipperAnalytics.LogResourceEvent(FlipperAnalytics.ResourceFlowType.Source, CurrentLevel.CollectedCoins,
                                                  FlipperAnalytics.ResourceItemType.LevelComplete, "LevelCoins", FlipperAnalytics.ResourceCurrency.Coins);
            }

			FlipperAnalytics.LogProgressEvent(FlipperAnalytics.ProgressionType.Complete, CurrentLevelTheme.ToString(), FlipperAnalytics.ConvertToAnalyticsLevelName(LevelNumber), null, Mathf.FloorToInt(CurrentLevel.TimeTaken));
		}

		/// <summary>
		/// Reloads the current level, or the credits when in them. Only the default negative sting
		/// leaves music alone; any other wipe sound restarts the level music.
		/// </summary>
		public void ReStartLevel(bool logAnalyticsFailure = true, string foxWipeSound = "MU_sting_negative")
		{
			if(logAnalyticsFailure)
			{
				FlipperAnalytics.LogProgressEvent(FlipperAnalytics.ProgressionType.Fail, CurrentLevelTheme.ToString(), FlipperAnalytics.ConvertToAnalyticsLevelName(LevelNumber), null, Mathf.FloorToInt(CurrentLevel.TimeTaken));
			}

			if(isInCredits)
			{
				LoadCreditsLevel();
			}
			else
			{
                bool playMusic = ("MU_sting_negative" != foxWipeSound);

				LoadPlatformerLevel(LevelNumber, playMusic, foxWipeSound);
			}
		}

		/// <summary>
		/// Advances within the current world or finishes it. In World_00, with 10 levels, finishing
		/// level 10 gives 11 &gt; 10, so WorldComplete runs.
		/// </summary>
		public void LoadNextLevel()
		{
			int nextLevelNumber = LevelNumber + 1;
			int numberOfLevelsInWorld = CalculateNumberOfLevels(CurrentLevelTheme);

			if (nextLevelNumber > numberOfLevelsInWorld)
			{
				WorldComplete();
			}
			else
			{
				LoadPlatformerLevel(LevelNumber + 1, true);
			}
		}

		/// <summary>
		/// After the last world the credits play. Otherwise the next theme is saved to PlayerPrefs,
		/// the background changes once the new scene is loading, and the world select opens.
		/// </summary>
		private void WorldComplete()
		{
			int nextWorld = (int)CurrentLevelTheme + 1;

            if (nextWorld >= (int)FlipperLevelManager.LevelTheme.WorldCount)
			{
				// play end credit scene	
				LoadCreditsLevel();
			}
			else
			{
				CurrentLevelTheme = (FlipperLevelManager.LevelTheme)nextWorld;

				PlayerPrefs.SetInt("currentTheme", nextWorld);
				PlayerPrefs.Save();

                StartCoroutine(ChangeThemeAfterLoadingComplete(nextWorld));

				LoadWorldSelect();
			}
		}

        // Wait until our transition overlay is gone so we see the transition
		private IEnumerator ChangeThemeAfterLoadingComplete(int worldIndex)
		{
			// Yields each frame while no level exists or the current level reports IsReady, then
			// waits until the background object is active before changing its theme.
			while(null == CurrentLevel || (null != CurrentLevel && CurrentLevel.IsReady))
			{
				yield return null;
			}
			// Need to wait till our background is actually active
			while(!FlipperBackgroundManager.Instance.gameObject.activeSelf)
			{
				yield return null;
			}

			FlipperBackgroundManager.Instance.ChangeToTheme(worldIndex);
		}

		public void LoadLevelSelect()
		{
			LoadLevelSelect(false);
		}

		/// <summary>
		/// The level select shares the world select scene, so it is reloaded only when another
		/// scene is loaded or a reload is forced. Otherwise only the state switches.
		/// </summary>
		public void LoadLevelSelect(bool forceLoadLevelSelect)
		{
			if(LEVEL_NAME_WORLD_SELECT == CurrentLevelName && !forceLoadLevelSelect)
			{
				// We are already in our World Selection
				StateChange(GameState.LEVELSELECT);
			}
			else
			{
				StartCoroutine(LoadPlatformerLevel(LEVEL_NAME_WORLD_SELECT, GameState.LEVELSELECT, FlipperLevelManager.LevelTheme.World_00, true));
			}
			// LoadPlatformerLevel, sets the level.., but there's no level select level, so manually set it
			LevelNumber = -1;
		}

		public void LoadWorldSelect()
		{
			if(LEVEL_NAME_WORLD_SELECT == CurrentLevelName)
            {
                // We are already in our World Selection
                StateChange(GameState.WORLDSELECT);
			}
			else
            {
				StartCoroutine(LoadPlatformerLevel(LEVEL_NAME_WORLD_SELECT, GameState.WORLDSELECT, FlipperLevelManager.LevelTheme.World_00, true));
			}
			// LoadPlatformerLevel, sets the level.., but there's no level select level, so manually set it
			LevelNumber = -1;
		}
			
		/// <summary>
		/// True while the credits level is loaded. FinishLevel skips saving, and ReStartLevel
		/// reloads the credits, while it is set.
		/// </summary>
		private bool isInCredits = false;
		/// <summary>
		/// Loads the credits scene into the GAME state with the current theme and flags credits
		/// mode.
		/// </summary>
		public void LoadCreditsLevel(string foxWipeSound = "MU_sting_neutral")
		{
			isInCredits = true;
			StartCoroutine(LoadPlatformerLevel(LEVEL_NAME_CREDITS, GameState.GAME, CurrentLevelTheme, true, foxWipeSound, isInCredits));
			// LoadPlatformerLevel, sets the level.., but there's no level select level, so manually set it
			LevelNumber = -1;
		}

        /// <summary>
        /// Loads numbered level index of the current theme from the theme's folder. Values outside
        /// 0 to LevelCount go back to the level select. It also saves the level select page that
        /// holds this level, so returning to the menu opens on that page.
        /// </summary>
        public void LoadPlatformerLevel(int index, bool startMusic, string foxWipeSound = "MU_sting_neutral")
		{
			if (index < 0 || index > LevelCount)
			{
				LoadLevelSelect();
				return;
			}

			// add worldtheme folder on to level name

			string levelName = CurrentLevelTheme.ToString() + "/" + FlipperLevelManager.GetLevelName(CurrentLevelTheme, index);
			LevelNumber = index;
			ui.ScreenMenu.HideMenu(true);

			StartCoroutine(LoadPlatformerLevel(levelName, GameState.GAME, CurrentLevelTheme, startMusic, foxWipeSound));

			// need to update the saved level page number! otherwise we get nuked back to the wrong page when we re-load the level select!
			int newCurrentLevelSelectPage = ScreenLevelSelect.GetPageNumberFromLevelNumber(LevelNumber);

			PlayerPrefs.SetInt(CurrentLevelTheme.ToString() + "_currentLevelPage", newCurrentLevelSelectPage);
			PlayerPrefs.Save();

			FlipperAnalytics.LogProgressEvent(FlipperAnalytics.ProgressionType.Start, CurrentLevelTheme.ToString(), FlipperAnalytics.ConvertToAnalyticsLevelName(index));
		}

        /// <summary>
        /// Loading sequence: disable menu input, play the wipe and wait for it, clear effects,
        /// enter LOADING, and replace the level manager. For the world select it also appends each
        /// later world's level array. It then waits for readiness, switches to transitionToState,
        /// starts the character a frame later, picks music and spawns any unfinished tutorial.
        /// LoadingLevel stays true for the whole sequence.
        /// </summary>
        public IEnumerator LoadPlatformerLevel(string levelName, GameState transitionToState, FlipperLevelManager.LevelTheme theme, bool startMusic, string foxWipeSound = "MU_sting_neutral", bool isCredits = false)
        {
            UI.Instance.ScreenMenu.SetMenuButtonEnabled(false);

            isInCredits = isCredits;

            LoadingLevel = true;

            AllowControllerCursor = false;
            SetMoveMarkerAnimationTrigger("end");

            // A tutorial from the previous level is removed before the wipe.
            if (activeTutorialObject)
            {
                Destroy(activeTutorialObject);
            }

            if (null != ui)
            {
				// play fox wipe
				yield return StartCoroutine(ui.FadeInAndOut (true, foxWipeSound));
			}

            CurrentLevelName = levelName;

            // stop particles
            foreach (var cannonParticle in cannonParticles)
            {
                cannonParticle.Stop();
                cannonParticle.Clear(); // Stop doesn't clear previous particles
            }

            smoothCamera.Background.SetActive(true);

			Instance.playerHasZoomed = false;
			// Entering LOADING before the old level is destroyed means StateChange runs its exit
			// steps, such as stopping the intro zoom, while the old level still exists.
			StateChange(GameState.LOADING);

			// Put the character in its intro state for level loading
			PlayerCharacter.StateChange(Character.CharacterState.INTRO);

			DragTile = null;
			if (CurrentLevel != null)
			{
				// The old level object is destroyed before the new manager is created and given
				// the resource path.
				Destroy(CurrentLevel.gameObject);
			}

            var newLevelObject = new GameObject("CurrentLevelManager");
			CurrentLevel = newLevelObject.AddComponent<FlipperLevelManager>();
            CurrentLevel.Initialise(LEVELS_RESOURCES_BASE_PATH + levelName, theme);

			if (null != ui)
			{
				ui.TurnOffAllMenus();

                if (null != PartyRoom)
                {
                    Destroy(PartyRoom.gameObject);
                }

				ui.ScreenHUD.UpdateFlipUntilPar(Instance.CurrentLevel.ParFlips);
			}

			// The world select scene holds every world side by side. Each world from World_01 up
			// to WorldCount - 1 is added at the next multiple of the offset. Each addition waits
			// until the level reports ready, because the add is started, not awaited.
			if (levelName == LEVEL_NAME_WORLD_SELECT)
            {
				FlipperLevelManager.LevelTheme curWorld = FlipperLevelManager.LevelTheme.World_01;
				Vector2 additiveLevelOffset = Vector2.zero;
				do
				{
					while (false == CurrentLevel.IsReady)
					{
						yield return null;
					}

					additiveLevelOffset += WORLD_SELECT_ADDITIVE_LEVEL_OFFSET;
					StartCoroutine(CurrentLevel.AddToLevelArrayFromFile(LEVELS_RESOURCES_BASE_PATH + levelName, curWorld, additiveLevelOffset));

					curWorld = curWorld + 1; // AddToLevelArray starts off on another world
				}
				while (curWorld < FlipperLevelManager.LevelTheme.WorldCount);
			}

			yield return StartCoroutine(LevelLoadWaitCoroutine(transitionToState));

			yield return null; // Character start loading on the next frame

			PlayerCharacter.LevelStart();

			if (playerPet != null)
			{
				playerPet.moveToPosFast = false;
			}

			// Playable levels cycle through the theme's music tracks. Menu scenes crossfade to the
			// main theme loop. With startMusic false the current music keeps playing.
			if (levelName != LEVEL_NAME_LEVEL_SELECT && levelName != LEVEL_NAME_WORLD_SELECT)
            {
                if (startMusic)
                {
                    if (LevelMusicCoroutine != null)
                    {
                        StopCoroutine(LevelMusicCoroutine);
                    }
                    LevelMusicCoroutine = StartCoroutine(PlayLevelMusic(CurrentLevelTheme));
                }
            }
            else
            {
                if (startMusic)
                {
                    if (LevelMusicCoroutine != null)
                    {
                        StopCoroutine(LevelMusicCoroutine);
                    }
                    FlipperAudioManager.Instance.CrossfadeNewMusic("MU_theme_loop_01");
                }
            }
            
			if (CurrentLevel.levelTutorial != Tutorial.eTutorial.None)
			{ 
				if (false == SaveGameManager.Active.IsTutorialComplete(CurrentLevel.levelTutorial))
				{
					// The tutorial prefab is chosen by the level's tutorial enum value. Its
					// completion callback saves the tutorial as done, so it is not shown again.
					activeTutorialObject = Instantiate(Resources.Load("Tutorials/" + Tutorial.TutorialNames[(int)CurrentLevel.levelTutorial])) as GameObject;
					activeTutorialObject.GetComponent<Tutorial>().OnTutorialComplete = SetTutorialComplete;
				}
			}

			LoadingLevel = false;
		}
        
		/// <summary>
		/// Polls readiness once per frame and switches state only once the level is ready, so state
		/// entry code always sees a loaded level.
		/// </summary>
		private IEnumerator LevelLoadWaitCoroutine(GameState transitionToState)
		{
			while (false == CurrentLevel.IsReady)
			{
				yield return null;
			}
            
			StateChange(transitionToState);
		}

		public int CalculateNumberOfLevels(FlipperLevelManager.LevelTheme world)
		{
			// World 1 is the tutorial world, and only has 10 levels
			return (FlipperLevelManager.LevelTheme.World_00 == world) ? TUTORIAL_WORLD_LEVEL_COUNT : WORLD_LEVEL_COUNT;
		}

		/// <summary>
		/// The trigger is skipped when the marker is missing or inactive in the hierarchy.
		/// </summary>
		public void SetMoveMarkerAnimationTrigger(string triggerName)
		{
			if (MoveMarker && MoveMarker.activeInHierarchy)
			{
				moveMarkerAnimator.SetTrigger(triggerName);
			}
		}

		/// <summary>
		/// Touch pan and pinch zoom. A gesture anchors on its start point and the camera offset at
		/// that moment, and the new offset is the world distance from the anchor to the current
		/// point. Two touches use their midpoint and also zoom by the change in their spacing since
		/// the last frame.
		/// </summary>
		private void MultiTouchHandler()
		{
			Vector3 mouseInputPosition = (Input.touchCount > 0) ? (Vector3)Input.touches[0].position : Input.mousePosition;

			const float POINTER_MOVEMENT_BEFORE_CAMERA_PANNING = 20f;
			const float INITIAL_MULTITOUCH_CAMERA_SMOOTH_TIME = 0.05f;
			const float FINAL_MULTITOUCH_CAMERA_SMOOTH_TIME = 0.25f;

			// Set our component of multi touch view origin
			if (Input.touchCount > 1)
			{
				//First touch
				if (Input.touches[1].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Began)
				{
					// Centre of the two touches on camera move start
					multiTouchOrigin = 0.5f * (Input.touches[0].position + Input.touches[1].position);
					multiTouchOrigin.z = 1f;

					multiTouchOriginCameraOffset = smoothCamera.targetOffset;

					multiTouchPrevDist = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);

					smoothCamera.smoothingTime = INITIAL_MULTITOUCH_CAMERA_SMOOTH_TIME;
				}
				//Last touch
				else if (Input.touches[1].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Ended)
				{
					smoothCamera.smoothingTime = FINAL_MULTITOUCH_CAMERA_SMOOTH_TIME;
				}

				// Play has zoomed
				playerHasZoomed = true;

				// View origin is centre of all touches
				mouseInputPosition = 0.5f * (Input.touches[0].position + Input.touches[1].position);
			}
			else if (Input.touchCount == 1)
			{
				// First touch
				if (Input.touches[0].phase == TouchPhase.Began || Input.touchCount < multiTouchPrevCount)
				{
					// Position of the one touch on camera move start
					multiTouchOrigin = Input.touches[0].position;
					multiTouchOrigin.z = 1f;

					multiTouchOriginCameraOffset = smoothCamera.targetOffset;

					multiTouchPrevDist = 0f;

					smoothCamera.smoothingTime = INITIAL_MULTITOUCH_CAMERA_SMOOTH_TIME;
				}
				//Last touch
				else if (Input.touches[0].phase == TouchPhase.Ended)
				{
					smoothCamera.smoothingTime = FINAL_MULTITOUCH_CAMERA_SMOOTH_TIME;
				}
			}

			// Set our component of view target
			mouseInputPosition.z = 1f;

			// Get positions in world
			Vector3 worldOrigin = HelperFunctions.GetWorldPosAtInput(Camera.main, multiTouchOrigin);
			Vector3 worldTo = HelperFunctions.GetWorldPosAtInput(Camera.main, mouseInputPosition);

			// Dragging content right moves the offset left by the same world distance, so the
			// scene follows the finger.
			Vector3 camPosition = worldOrigin - worldTo + multiTouchOriginCameraOffset;

			float zoomMultiplier = 1.0f;

			// Touch zoom
			float touchDist = 0f;
			if (Input.touchCount > 1)
			{
				touchDist = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
				// A per-frame ratio: spacing 200 last frame and 220 now gives 1.1. The zoom step
				// below then becomes (1.1 - 1) × 600 = +60 on z.
				zoomMultiplier = touchDist / multiTouchPrevDist;
			}

			// Mouse Drag to pan
			float distFromDrag = Vector3.Distance(multiTouchOrigin, mouseInputPosition);
            // Until the pointer moves more than 20 pixels from the anchor, the offset is held, so
            // small jitter in a tap or pinch does not pan. Once panning starts it continues for
            // the rest of the gesture.
            if (distFromDrag > POINTER_MOVEMENT_BEFORE_CAMERA_PANNING || cameraIsPanning)
            {
                smoothCamera.ResetFollowPlayer();
                cameraIsPanning = true;
            }
            else
            {
                camPosition = smoothCamera.targetOffset;
            }

            // Zoom
            if (zoomMultiplier > 1f)
            {
                camPosition.z = (zoomMultiplier - 1) * 600f + smoothCamera.targetOffset.z;
            }
            else
            {
                camPosition.z = smoothCamera.targetOffset.z - (1f - zoomMultiplier) * 600f;
            }

            // The result is clamped to the level bounds before it is stored.
            camPosition = ClampToLevelBounds(camPosition);

			// Background scale is the larger coordinate of the level's midPosition divided by the
			// UI's zoomOutMult.
			float newScale = Mathf.Max(Instance.CurrentLevel.midPosition.transform.localPosition.x, Instance.CurrentLevel.midPosition.transform.localPosition.y) / ui.zoomOutMult;
			smoothCamera.BackgroundScale = newScale * Vector3.one;

			if (multiTouchPrevDist != touchDist 
				|| smoothCamera.targetOffset != camPosition
				|| cameraIsPanning)
			{
				ui.SetZoomButtonEnabled(true);
			}

			smoothCamera.targetOffset = camPosition;
			multiTouchPrevDist = touchDist;
			multiTouchPrevCount = Input.touchCount;
		}

		/// <summary>
		/// Controller pan and zoom. The pan stick moves the offset at CameraPanSpeed units per
		/// second. The cursor stick scrolls the camera only when the cursor is pushed against the
		/// edge of its clamped area. The offset is written back only on a frame with pan or zoom
		/// input.
		/// </summary>
		private void ControllerPanZoomInputHandler()
		{
            Vector3 camPosition = smoothCamera.targetOffset;

			const float CAMERA_SMOOTH_TIME = 0.1f;

			bool zoomInputPressed = false;
			bool didPan = false;

            // actual movement
			int invertY = SaveGameManager.Active.InvertPanCameraYAxis ? -1 : 1;
			Vector2 panInput = new Vector2(FlipperInput.GetAxis("PanCameraHorizontal"), FlipperInput.GetAxis("PanCameraVertical") * invertY);
			if (panInput != Vector2.zero)
			{
				camPosition.x += panInput.x * CameraPanSpeed * Time.deltaTime;
				camPosition.y += panInput.y * CameraPanSpeed * Time.deltaTime;

				smoothCamera.ResetFollowPlayer();
				didPan = true;
			}

			// if cursor active, move the cursor too
			if (controllerInputCursor.Active)
			{
				invertY = SaveGameManager.Active.InvertCursorYAxis ? -1 : 1;
				panInput = new Vector2(FlipperInput.GetAxis("MoveCursorHorizontal"), FlipperInput.GetAxis("MoveCursorVertical") * invertY);
				if (panInput != Vector2.zero)
				{
					Vector3 cursorWorldPosition = controllerInputCursor.transform.position;
					Vector3 cursorScreenClamps = controllerInputCursor.screenClamps;

					float screenSpaceTolerance = .02f; // how close can the cursor get to the edge
					// Screen clamps are scaled down by the tolerance and converted to world space
					// at the near clip plane. The cursor's world position is compared with these
					// bounds.
					Vector3 worldBottomClamp = Camera.main.ScreenToWorldPoint(new Vector3(cursorScreenClamps.x, cursorScreenClamps.y, Camera.main.nearClipPlane) * (1f - screenSpaceTolerance));
                    Vector3 worldTopClamp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - cursorScreenClamps.x, Screen.height - cursorScreenClamps.y, Camera.main.nearClipPlane) * (1f - screenSpaceTolerance/2f));
					
                    // check movement against the cursor target & move            
                    float controllerMovementX = 0f;
					float controllerMovementY = 0f;

                    if ((cursorWorldPosition.x <= worldBottomClamp.x && panInput.x < 0f) ||
                        (cursorWorldPosition.x >= worldTopClamp.x && panInput.x > 0f)
                        )
                    {
                        controllerMovementX += panInput.x * CameraPanSpeed * Time.deltaTime;
                    }

                    if ((cursorWorldPosition.y <= worldBottomClamp.y && panInput.y < 0f) ||
                        (cursorWorldPosition.y >= worldTopClamp.y && panInput.y > 0f)
                        )
                    {
                        controllerMovementY += panInput.y * CameraPanSpeed * Time.deltaTime;
                    }

					if ((controllerMovementX != 0) || (controllerMovementY != 0))
					{
						camPosition.x += controllerMovementX;
						camPosition.y += controllerMovementY;


						smoothCamera.ResetFollowPlayer();
						didPan = true;
					}
                }
			}

			// zoom input
			float controllerZoomInput = FlipperInput.GetAxis("Zoom");
			zoomInputPressed = (0 != controllerZoomInput);
            playerHasZoomed = zoomInputPressed ? true : playerHasZoomed;
			// For example, full zoom input with sensitivity 100 at a 0.016 s frame adds 1.6 to z.
			camPosition.z += controllerZoomInput * controllerZoomSensitivity * Time.deltaTime;

			// clamp cam positions to world
			camPosition = ClampToLevelBounds(camPosition);

			// Clear Zoom Button
			if(zoomInputPressed || didPan)
			{
				ui.SetZoomButtonEnabled(true);
				smoothCamera.targetOffset = camPosition;
				smoothCamera.smoothingTime = CAMERA_SMOOTH_TIME;
			}
		}

		/// <summary>
		/// Middle-button drag pans, and the wheel zooms in steps. A press or wheel tick re-anchors
		/// the pan. A wheel step moves z by 0.2 × 600 = 120: down for the 0.8 zoom-in value, up for
		/// the 1.2 zoom-out value.
		/// </summary>
		private void MouseInputHandler()
		{
			Vector3 mouseInputPosition = Input.mousePosition;

			// on mouse wheel button down, set the current cam location as the anchor (where we zoom out to)
			// on mosue wheel button up, set smooth damp back to normal
			const float POINTER_MOVEMENT_BEFORE_CAMERA_PANNING = 20f;
			const float INITIAL_CAMERA_ZOOM_SMOOTHING_TIME = 0.1f;
			const float FINAL_CAMERA_ZOOM_SMOOTHING_TIME = 0.25f;

			if (Input.GetMouseButtonDown(PAN_CAMERA_MOUSE_BUTTON) || 0 != FlipperInput.GetAxis("Zoom"))
			{
				multiTouchOrigin = Input.mousePosition;
				multiTouchOrigin.z = 1f;

				multiTouchOriginCameraOffset = smoothCamera.targetOffset;

				multiTouchPrevDist = 0f;
				smoothCamera.smoothingTime = INITIAL_CAMERA_ZOOM_SMOOTHING_TIME;
			}
			else if (Input.GetMouseButtonUp(PAN_CAMERA_MOUSE_BUTTON))
			{
				smoothCamera.smoothingTime = FINAL_CAMERA_ZOOM_SMOOTHING_TIME;
			}

			mouseInputPosition.z = 1f;

			// get positions in world
			Vector3 worldOrigin = HelperFunctions.GetWorldPosAtInput(Camera.main, multiTouchOrigin);
			Vector3 worldTo = HelperFunctions.GetWorldPosAtInput(Camera.main, mouseInputPosition);

			Vector3 camPosition = worldOrigin - worldTo + multiTouchOriginCameraOffset;

			float distFromDrag = Vector3.Distance(Input.mousePosition, multiTouchOrigin);
            if (distFromDrag > POINTER_MOVEMENT_BEFORE_CAMERA_PANNING || cameraIsPanning)
            {
                smoothCamera.ResetFollowPlayer();
                cameraIsPanning = true;
            }
            else
            {
                camPosition = smoothCamera.targetOffset;
            }

            float zoomMultiplier = 1f;
            bool zoomInputPressed = false;
            if (FlipperInput.GetAxis("Zoom") < 0f)
            {
                // Zoom in
                zoomMultiplier = 0.8f;
                zoomInputPressed = true;
                playerHasZoomed = true;
            }
            else if (FlipperInput.GetAxis("Zoom") > 0f)
            {
                // Zoom out
                zoomMultiplier = 1.2f;
                zoomInputPressed = true;
                playerHasZoomed = true;
            }

            if (zoomMultiplier > 1f)
            {
                camPosition.z = (zoomMultiplier - 1) * 600f + smoothCamera.targetOffset.z;
            }
            else
            {
                camPosition.z = smoothCamera.targetOffset.z - (1f - zoomMultiplier) * 600f;
            }

            // On the first manual zoom, targetZoom is set to -792 and the offset is pulled 620
            // further back on z. Later frames skip this because targetZoom already equals -792.
            if (playerHasZoomed && smoothCamera.targetZoom != -792f)
            {
                smoothCamera.targetZoom = -792f;
                camPosition.z -= 620;
            }

            camPosition = ClampToLevelBounds(camPosition);

			float newScale = Mathf.Max(Instance.CurrentLevel.midPosition.transform.localPosition.x, Instance.CurrentLevel.midPosition.transform.localPosition.y) / ui.zoomOutMult;
			smoothCamera.BackgroundScale = newScale * Vector3.one;

			// update prev dist
			multiTouchPrevDist = distFromDrag;

			if (smoothCamera.targetOffset != camPosition || zoomInputPressed || cameraIsPanning)
			{
				ui.SetZoomButtonEnabled(true);
			}
			smoothCamera.targetOffset = camPosition;
		}

		/// <summary>
		/// limits movements to within a certain range of the level array
		/// </summary>
		private Vector3 ClampToLevelBounds(Vector3 pos)
		{
			Vector3 targetPosition = smoothCamera.targetObject.position;

			Vector3 min = CurrentLevel.MinimumLevelWorldPosition - targetPosition;
			Vector3 max = CurrentLevel.MaximumLevelWorldPosition - targetPosition;

			pos.x = Mathf.Clamp(pos.x, min.x + PAN_CAMERA_NUM_TILES_BUFFER, max.x - PAN_CAMERA_NUM_TILES_BUFFER);
			pos.y = Mathf.Clamp(pos.y, min.y + PAN_CAMERA_NUM_TILES_BUFFER, max.y - PAN_CAMERA_NUM_TILES_BUFFER);
			pos.z = Mathf.Clamp(pos.z, -1000f, 500f);

			return pos;
		}

		/// <summary>
		/// Cancel closes an open menu. Otherwise OpenMenu toggles the menu when the menu button is
		/// usable. In the world select only controller input toggles it. Both are blocked while the
		/// customisation tutorial runs.
		/// </summary>
		private void UpdateButtonInput()
		{
			// Close menu if open
			if (FlipperInput.GetButtonDown("Cancel") && ui.ScreenMenu.IsMenuVisible && !ui.CharacterCustomisationTutorialActive)
			{
				ui.ScreenMenu.HideMenu(false);
			}
			else if (FlipperInput.GetButtonDown("OpenMenu") && ui.ScreenMenu.gameObject.activeSelf && ui.ScreenMenu.ButtonMenu.IsActive() && !ui.CharacterCustomisationTutorialActive) // Controller menu button pressed
			{
				if (ControllerActive || this.State != GameState.WORLDSELECT) // Don't allow gamepad to open menu from world select screen
				{
					ui.ScreenMenu.OnToggleMenuClicked();
				}
			}
		}

		//Called after level intro plays, reset zoom
        private IEnumerator ZoomResetAfterIntro(float maxDuration = 3.5f)
        {
            float timer = 0f;

            // Cleared at the start so a skip request from before this level cannot end the zoom
            // early.
            skipIntroZoom = false;

            while (timer <= maxDuration)
            {
                if (PlayerCharacter.IntroAnimationComplete && skipIntroZoom)
                {
                    break;
                }

                yield return null;

                timer += Time.deltaTime;
            }

            AllowControllerCursor = true;
            if (ControllerActive)
            {
                controllerInputCursor.SetControllerCursorActive(true, true);
            }

            // Forced true in case the timeout ended the wait before the animation reported
            // completion.
            PlayerCharacter.IntroAnimationComplete = true;
            ZoomReset();

            CheckAndRunCharacterCustomisationTutorial();

            ui.ScreenMenu.SetMenuButtonEnabled(true);

            ZoomResetIntroCoroutine = null;
        }

        private void SetTutorialComplete()
		{
			SaveGameManager.Active.SetTutorialComplete(CurrentLevel.levelTutorial);
		}

		/// <summary>
		/// Runs only when the customisation tutorial is pending, the player has enough coins for
		/// it, and the level has no unfinished tutorial of its own. If any item outside the
		/// tutorial set is already unlocked, the tutorial set is unlocked and the tutorial marked
		/// done. Otherwise the tutorial starts at the end of the frame.
		/// </summary>
		private void CheckAndRunCharacterCustomisationTutorial()
		{
			// Check to see if the character customisation tutorial should be run and if so, run it:
			if(!SaveGameManager.Active.IsTutorialComplete(Tutorial.eTutorial.TutorialCharacterCustomisation)
				&& SaveGameManager.Active.CurrentCoinAmount >= ScreenCharacterCustomisation.TUTORIAL_PARTY_PACK_COST)
			{
				if(CurrentLevel.levelTutorial == Tutorial.eTutorial.None
					|| SaveGameManager.Active.IsTutorialComplete(CurrentLevel.levelTutorial))
				{
					// If the character customisation tutorial is getting run then
					// check to see if the player has unlocked any items yet:
					CollectablesSaveData collectableData = SaveGameManager.Active.Collectables;
					bool unlockedAnItem = false;
					
					if(collectableData != null)
					{
						// Check to see if the player has unlocked any items:
						foreach(var item in collectableData.itemUnlocks)
						{
							if(item.Key != ScreenCharacterCustomisation.TUTORIAL_ITEM_SET_NAME && item.Value == true)
							{
								unlockedAnItem = true;
								// If the player has unlocked at least one item, then check to see if the 
								// item set is set to locked and if so then set it to unlocked:
								if(!collectableData.IsItemSetUnlocked(ScreenCharacterCustomisation.TUTORIAL_ITEM_SET_NAME))
								{
									collectableData.SetItemSetLockState(ScreenCharacterCustomisation.TUTORIAL_ITEM_SET_NAME, true);
								}
								break;
							}
						}
					}

					// If the player has at least one item unlocked, then mark the tutorial complete:
					if(unlockedAnItem)
					{
						SaveGameManager.Active.SetTutorialComplete(Tutorial.eTutorial.TutorialCharacterCustomisation);
					}
					else
					{ // Otherwise, run the customisation tutorial
						HelperFunctions.DoActionAtEndOfFrame(this, ()=>{ ui.BeginCharacterCustomisationTutorial(); });
					}
				}
			}
		}

		/// <summary>
		/// Marks the level finished, which makes GameUpdate stop normal input. It resets zoom when
		/// the zoom button is active, stops the music rotation, and ends the move marker.
		/// </summary>
		public void LevelCompleted()
		{
			// level complete
			CurrentLevel.IsLevelFinished = true;
            if (ui.ScreenHUD.BtnZoom.interactable)
            {
                ui.ZoomReset(false);
                ui.SetZoomButtonEnabled(false);
            }

            if (LevelMusicCoroutine != null)
            {
                StopCoroutine(LevelMusicCoroutine);
            }
            LevelMusicCoroutine = null;

			SetMoveMarkerAnimationTrigger("end");
		}

		/// <summary>
		/// Spawns one inactive menu character per non-null prefab. Each is placed along x by world
		/// index at height 3, turned by 270° and mirrored on x. StateChange activates them by theme
		/// index.
		/// </summary>
		private void CreateWorldCharacters()
		{
			float characterLevelPosX = 0;
			worldMenuCharacters = new GameObject[ worldCharacterPrefabs.Length ];

			for(int i = 0; i < worldCharacterPrefabs.Length; ++i)
			{
				if (null == worldCharacterPrefabs[i])
				{
					continue;
				}

				worldMenuCharacters[i] = Instantiate(worldCharacterPrefabs[i]);

				characterLevelPosX = ScreenWorldSelect.WORLD_SELECT_BASE_LEVEL_HALFWIDTH + ScreenWorldSelect.WORLD_SELECT_BASE_LEVEL_WIDTH * i + ScreenWorldSelect.WORLD_SELECT_BASE_LEVEL_HALFWIDTH / 4f;
				worldMenuCharacters[i].transform.position = new Vector3(characterLevelPosX, 3, 1);
                worldMenuCharacters[i].transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
				worldMenuCharacters[i].transform.localScale = new Vector3(-1, 1, 1);
				worldMenuCharacters[i].SetActive(false);
			}
		}
        
		/// <summary>
		/// Crossfades through tracks 1, 2 and 3 of the theme, waiting timeBeforeNextTrackPlays
		/// seconds between changes. Stopping the coroutine ends the rotation.
		/// </summary>
		private IEnumerator PlayLevelMusic(FlipperLevelManager.LevelTheme worldTheme)
		{
			FlipperAudioManager audioManager = FlipperAudioManager.Instance;

			audioManager.CrossfadeNewMusic(CurrentLevelTheme, 1);
			yield return new WaitForSeconds(timeBeforeNextTrackPlays);

			audioManager.CrossfadeNewMusic(worldTheme, 2);
			yield return new WaitForSeconds(timeBeforeNextTrackPlays);

			audioManager.CrossfadeNewMusic(worldTheme, 3);
		}

		private void SetWorldCharactersActive(bool active)
		{
			for(int i = 0; i < worldMenuCharacters.Length; ++i)
			{
				if(worldMenuCharacters[i])
				{
					worldMenuCharacters[i].SetActive(active);
				}
			}
		}

		/// <summary>
		/// Pan speed is the sensitivity times controllerPanSpeed, so sensitivity 1.5 with the
		/// default 20 gives 30 units per second. Start passes false, so loading the value does not
		/// write it back.
		/// </summary>
		public void SetCameraPanSensitivity(float sensitivity, bool saveSensitivity = true)
		{
			CameraPanSpeed = sensitivity * controllerPanSpeed;

            if (saveSensitivity)
            {
                SaveGameManager.Active.CameraPanSensitivity = sensitivity;
            }
		}

		public Coroutine PlayCutscene(string cutscenePath, System.Action OnCutsceneEnd)
		{
			return StartCoroutine(PlayCutsceneCoroutine(cutscenePath, OnCutsceneEnd));
		}

		/// <summary>
		/// Waits for the wipe to cover the screen, then hides the wipe and runs the cutscene from
		/// Resources/Cutscenes, which calls OnCutsceneEnd when done. If the prefab is missing, the
		/// end step runs immediately, so the caller's action still fires.
		/// </summary>
		private IEnumerator PlayCutsceneCoroutine(string cutscenePath, System.Action OnCutsceneEndAction)
		{
			yield return StartCoroutine(UI.Instance.FadeInAndOut(true, "MU_sting_neutral"));

			GameObject cutsceneObject = Resources.Load<GameObject>("Cutscenes/" + cutscenePath);
			if(cutsceneObject)
			{
				cutsceneObject = Instantiate(cutsceneObject);
				cutsceneObject.transform.SetParent(UI.Instance.transform, false);
				FlipperCutscene cutscene = cutsceneObject.GetComponent<FlipperCutscene>();
				UI.Instance.FoxWipe.SetActive(false);
				cutscene.StartCutscene(OnCutsceneEnd, OnCutsceneEndAction);
			}
			else
			{
				Debug.LogError("Could not find cutscene at path " + cutscenePath);
				OnCutsceneEnd(OnCutsceneEndAction);
			}
		}

		private void OnCutsceneEnd(System.Action onEndAction)
		{
			StartCoroutine(OnCutsceneEndCoroutine(onEndAction));
		}

		/// <summary>
		/// Shows the wipe again and waits for it to fade out before running the caller's action.
		/// </summary>
		private IEnumerator OnCutsceneEndCoroutine(System.Action onEndAction)
		{
			UI.Instance.FoxWipe.SetActive(true);
			yield return StartCoroutine(UI.Instance.FadeInAndOut(false));
			if(onEndAction != null)
			{
				onEndAction();
			}
		}

		public void RestorePlayerControl()
		{
			PlayerCharacter.StateChange(Character.CharacterState.IDLE);
		}

		/// <summary>
		/// Setting the INVALID state makes SetCharacterDestinationFromInput reject taps until
		/// IntroCutsceneEnd restores IDLE.
		/// </summary>
		public void PlayIntroCutscene()
		{
			// Lock the player character while playing the cutscene
			PlayerCharacter.StateChange(Character.CharacterState.INVALID);

			PlayCutscene("Intro/CutsceneIntro", IntroCutsceneEnd);
		}
        /// <summary>
        /// Set by a press or the SetDestination button. ZoomResetAfterIntro ends early only once
        /// this is true and the intro animation is complete.
        /// </summary>
        private bool skipIntroZoom = false;
        /// <summary>
        /// Handle of the running ZoomResetAfterIntro. It is non-null only while the intro zoom
        /// runs, and LevelIntroPlaying and GameUpdate test it.
        /// </summary>
        private Coroutine ZoomResetIntroCoroutine = null;
		#endregion

		#region Standard methods
		protected override void OnEnable()
		{
		}

		protected override void OnDisable()
		{
		}

		private void IntroCutsceneEnd()
		{
			RestorePlayerControl();
			if(!SaveGameManager.Active.GameIntroCutscenePlayed)
			{
				// Set the intro cutscene as having been run
				SaveGameManager.Active.GameIntroCutscenePlayed = true;
			}
		}
		#endregion
	}
}
