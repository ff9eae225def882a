/*
 * Drives a gamepad-steered hand cursor over the level. While no menu is visible, UpdateScript
 * handles button presses and LateUpdateScript moves either the free cursor or, while a movable
 * tile is held, that tile in grid steps. The free cursor stays inside a screen margin and
 * highlights selectable tiles under it. Shared state lives in selectedMovementTile (a tile being
 * dragged), selectedInteractTile (a tile to press and hold) and holdBtnTimer, which tells a tap
 * from a hold. SetControllerCursorActive clears that state and registers or removes the per-frame
 * updates, since OnEnable and OnDisable do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	public class ControllerInputCursor : BritetoBehaviour
	{
		// input
		public const float INPUT_REPEAT_DELAY_TIME = 0.3f;
		/// <summary>
		/// Seconds the interact button must stay down to count as a hold; when holdBtnTimer first
		/// reaches it, StartInteraction is tried once.
		/// </summary>
		public const float BTN_TIME_UNTIL_HOLD = 0.15f;
		public float triggerSensitivity = 0.2f;
	
		/// <summary>
		/// Fractions of screen width and height kept as a margin. Awake turns them into pixels,
		/// e.g. 0.08 of a 1920x1080 screen gives 153.6 by 86.4.
		/// </summary>
		public Vector2 normalisedScreenPercentageClamps = new Vector2(0.08f, 0.08f);
		[HideInInspector] public Vector2 screenClamps = Vector2.zero;
		/// <summary>
		/// Multiplied by the saved sensitivity to give CursorMovementSpeed, e.g. sensitivity 2
		/// gives 0.5 world units per second at full stick.
		/// </summary>
		[SerializeField] private float movementSpeed = 0.25f;

		// constants
		private const float SENSITIVITY_FOR_TILE_MOVEMENT = 0.7f;
		public static Color SELECTED_TILE_CURSOR_COLOR = new Color(1f, 1f, 1f, 0.75f);
		public static Color CURSOR_COLOR = Color.white;
		/// <summary>
		/// The free cursor's z is forced to this every move frame and when a held tile is released.
		/// </summary>
		private const float HAND_Z_VALUE = -10;
		private const float TILE_HIGHLIGHT_Z_BUFFER = -2;

		// references
		public Animator ClickerGraphicAnimator;
		public Transform tileHighlight;
		public Transform selectedTileHighlight;
		public RectTransform buttonPrompt;
		public ParticleSystem selectedTileParticles;
		public Renderer handRenderer;
		private FlipperManager flipperManager;
		private Character playerCharacter;
		private UI uiInstance;
		
		// selected tile
		private MovementTile selectedMovementTile;
		/// <summary>
		/// The tile that a press and hold acts on; a selected movement tile is stored here too.
		/// </summary>
		private BaseTile selectedInteractTile;
		
		// animations
		private static string CURSOR_SELECT_TRIGGER_NAME = "grab";
		private static string CURSOR_RELEASE_TRIGGER_NAME = "release";
		private static string CURSOR_HOLD_TRIGGER_NAME = "hold";
		
		public bool Active { get; set; }

		// temp
		private Camera mainCamera;
		/// <summary>
		/// Reset to 0 on every press and counted up only until it reaches BTN_TIME_UNTIL_HOLD, so
		/// its value on release tells a tap from a hold.
		/// </summary>
		private float holdBtnTimer;
		private Renderer tileHighlightRenderer;
		private Renderer selectedTileHighlightRenderer;
		public float CursorMovementSpeed { get; private set; }

		private string[] connectedControllers;

		/// <summary>
		/// Hides both highlights, the particles and the prompt. Gives the hand its own copy of the
		/// material, so colour changes do not touch the shared asset. Converts the margin to pixels
		/// once, from the screen size at this point.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// setup anims
			tileHighlightRenderer = tileHighlight.GetComponent<Renderer>();
			tileHighlightRenderer.enabled = false;
			selectedTileHighlightRenderer = selectedTileHighlight.GetComponent<Renderer>();
			selectedTileHighlightRenderer.enabled = false;
			selectedTileParticles.Stop();

			// remove button prompt
			buttonPrompt.gameObject.SetActive(false);

			// create hand material
			handRenderer.material = Instantiate<Material>(handRenderer.sharedMaterial);

			screenClamps.x = Screen.width * normalisedScreenPercentageClamps.x;
			screenClamps.y = Screen.height * normalisedScreenPercentageClamps.y;
		}

		public void Start()
		{
			// get references
			flipperManager = FlipperManager.Instance;
			playerCharacter = flipperManager.PlayerCharacter;
			uiInstance = UI.Instance;
			
			mainCamera = Camera.main;

			// parent button prompt to canvas
			buttonPrompt.SetParent(uiInstance.transform, false);
			buttonPrompt.localScale = Vector3.one;

			// Passes false so that applying the loaded sensitivity does not write it back to the
			// save.
			SetCursorMovementSensitivity(SaveGameManager.Active.CursorSensitivity, false);
		}

		/// <summary>
		/// Refreshes the joystick names every 10 seconds for as long as the coroutine runs.
		/// </summary>
		private System.Collections.IEnumerator detect()
		{
			while (true)
			{
				connectedControllers = Input.GetJoystickNames();
				
				// wait a while before running this function again
				yield return new WaitForSeconds(10);
			}
		}
		
		public override void UpdateScript()
		{
			if (!uiInstance.ScreenMenu.IsMenuVisible)
				UpdateButtonPresses();
		}

		/// <summary>
		/// Movement runs in late update, after UpdateScript has already changed the selection this
		/// frame.
		/// </summary>
		public override void LateUpdateScript()
		{
			if (!uiInstance.ScreenMenu.IsMenuVisible)
			{
				if (null != selectedMovementTile)
					UpdateSelectedTileMovement();
				else
					UpdateCursorMovement();
			}
		}

		/// <summary>
		/// The vertical axis is negated when the save asks for an inverted Y. The target is clamped
		/// to the screen margin, and the tile highlight follows the target rather than the smoothed
		/// hand.
		/// </summary>
		private void UpdateCursorMovement()
		{
			int invertFactor = SaveGameManager.Active.InvertCursorYAxis ? -1 : 1;

			// get new position and clamp to screen
			Vector3 stickInput = new Vector3(FlipperInput.GetAxis("MoveCursorHorizontal"), FlipperInput.GetAxis("MoveCursorVertical") * invertFactor, 0);
			Vector3 entityPosition = myTransform.position;
			// For example, stick (1,0) at speed 0.25 with a deltaTime of 0.02 adds 0.005 to x.
			entityPosition += (stickInput * CursorMovementSpeed * Time.deltaTime);
			// The pixel margins are projected at the near clip plane, so the clamp uses world
			// coordinates.
			Vector3 minPosition = mainCamera.ScreenToWorldPoint(new Vector3(screenClamps.x, screenClamps.y, mainCamera.nearClipPlane));
			Vector3 maxPosition = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width - screenClamps.x, Screen.height - screenClamps.y, mainCamera.nearClipPlane));
			entityPosition.x = Mathf.Clamp(entityPosition.x, minPosition.x, maxPosition.x);
			entityPosition.y = Mathf.Clamp(entityPosition.y, minPosition.y, maxPosition.y);
			entityPosition.z = HAND_Z_VALUE;

			// move self
			myTransform.position = Vector3.Lerp(myTransform.position, entityPosition, 0.9f);

			// highlight tiles
			if (null != flipperManager.CurrentLevel)
			{
				BaseTile newTile = flipperManager.CurrentLevel.WorldPositionToLevelTile(entityPosition);
				bool tileSelected = false;
				if (IsTileSelectable(newTile))
				{
					// position highlight
					Vector3 tilePosition = newTile.transform.position;
					tilePosition.z += TILE_HIGHLIGHT_Z_BUFFER;
					tileHighlight.position = tilePosition;
					
					// position button prompt
					Vector2 newButtonPromptPosition = Camera.main.WorldToViewportPoint(tilePosition + new Vector3(0, -1f, 0));
					buttonPrompt.anchorMin = newButtonPromptPosition;
					buttonPrompt.anchorMax = newButtonPromptPosition;

					tileSelected = true;
				}
				// only update highlight state when it makes sense
				if (tileSelected != tileHighlightRenderer.enabled)
					tileHighlightRenderer.enabled = tileSelected;
				if (tileSelected != buttonPrompt.gameObject.activeSelf)
					buttonPrompt.gameObject.SetActive(tileSelected);
			}
		}

		/// <summary>
		/// Stick input is not inverted here. Once the stick passes the threshold, it is snapped to
		/// a grid direction and given to MoveTile every frame it stays pushed. The hand then moves
		/// halfway toward the tile each frame, and the highlight sits one unit behind the tile's z.
		/// </summary>
		private void UpdateSelectedTileMovement()
		{
			// get input
			Vector3 stickInput = new Vector3(FlipperInput.GetAxis("MoveCursorHorizontal"), FlipperInput.GetAxis("MoveCursorVertical"), 0);
			
			// make sure input stays the same
			if (stickInput.sqrMagnitude > SENSITIVITY_FOR_TILE_MOVEMENT)
			{
				stickInput = FlipperManager.CalculateGridDirection(stickInput);
				
				// move tiles appropriately
				selectedMovementTile.MoveTile(stickInput);
			}

			// adjust hand and highlight
			Vector3 newHandPosition = selectedMovementTile.transform.position;
			newHandPosition.z = myTransform.position.z;
			myTransform.position = Vector3.Lerp(myTransform.position, newHandPosition, 0.5f);
			newHandPosition.z = selectedMovementTile.transform.position.z + 1;
			selectedTileHighlight.position = Vector3.Lerp(selectedTileHighlight.position, newHandPosition, 0.5f);
		}

		/// <summary>
		/// Button handling order: walk or poke, then interact press, hold or release, then camera
		/// reset, then stepping the hero with the second stick.
		/// </summary>
		private void UpdateButtonPresses()
		{
			if (FlipperInput.GetButtonDown("SetDestination"))
			{
				// set skip
				// the player should be animating by now, so set skipping so it can hurry to its destination
				HelperFunctions.DoActionAtEndOfFrame(this, () =>
				{
					playerCharacter.animator.SetBool("skipAnims", true);
				});

				// ignore clicking stuff behind the player character when it's touching the end
				GameObject clickedObject = HelperFunctions.ObjectUnderClick(Camera.main.WorldToScreenPoint(myTransform.position));
				if (null != clickedObject && null != clickedObject.GetComponent<Character>())
				{
					playerCharacter.PlayPokeAnimation();
				}
				else if (!flipperManager.LevelIntroPlaying)
				{
					// Skipped while the level intro plays.
					playerCharacter.SetEndDestination(myTransform.position, true, false, 3, 3);
				}
			}

			// A press first drops anything already held. Otherwise it takes whatever tile lies
			// under the cursor, without the IsTileSelectable filter that the highlight uses.
			if (FlipperInput.GetButtonDown("InteractWithTile"))
			{
				if (null != selectedMovementTile)
				{
					// drop the tile
					myTransform.position = selectedMovementTile.transform.position;
					SetTileSelectedHand(false);
					selectedMovementTile = null;
					selectedInteractTile = null;
				}
				else if (null != selectedInteractTile)
				{
					// drop interact
					myTransform.position = selectedInteractTile.transform.position;
					SetTileSelectedHand(false);
					selectedInteractTile = null;
					selectedMovementTile = null;
				}
				else if (null != flipperManager.CurrentLevel)
				{
					// select a new tile
					BaseTile selectedTile = flipperManager.CurrentLevel.WorldPositionToLevelTile(myTransform.position);
					if (selectedTile)
					{
						if (selectedTile.GetComponent<MovementTile>())
						{
							// the tile is movable
							selectedMovementTile = selectedTile.GetComponent<MovementTile>();
							
							SetTileSelectedHand(true);
						}
						// send interaction request, no matter what this device type is
						selectedInteractTile = selectedTile;

						// remove highlight
						tileHighlightRenderer.enabled = false;
						buttonPrompt.gameObject.SetActive(false);
					}
				}
				holdBtnTimer = 0;
			}
			else if (FlipperInput.GetButton("InteractWithTile"))
			{
				if (holdBtnTimer < BTN_TIME_UNTIL_HOLD)
				{
					holdBtnTimer += Time.deltaTime;
					if (holdBtnTimer >= BTN_TIME_UNTIL_HOLD && null != selectedInteractTile)
					{
						// hold an interact tile
						if (selectedInteractTile.StartInteraction(selectedInteractTile.transform.position))
						{
							// update anims
							ResetInteractionAnimVariables();
							ClickerGraphicAnimator.SetTrigger(CURSOR_HOLD_TRIGGER_NAME);
						}
						else
						{
							selectedInteractTile = null;
						}
					}
				}
				else
				{
					// end interaction if they move the hand
					Vector3 stickInput = new Vector3(FlipperInput.GetAxis("MoveCursorHorizontal"), FlipperInput.GetAxis("MoveCursorVertical"), 0);
					if (stickInput != Vector3.zero && null != selectedInteractTile)
					{
						// temporarily end the interaction visually
						selectedInteractTile.EndInteraction(null);
						selectedInteractTile = null;

						if (null != selectedMovementTile) SetTileSelectedHand(true); // the tile is selected, show it
						else SetTileSelectedHand(false);
					}
				}
			}
			else if (FlipperInput.GetButtonUp("InteractWithTile"))
			{
				if (null != selectedInteractTile)
				{
					// end the interaction
					selectedInteractTile.EndInteraction(null);
					selectedInteractTile = null;
				}
				if (holdBtnTimer >= BTN_TIME_UNTIL_HOLD)
				{
					// do just normal hand stuf when released
					SetTileSelectedHand(false);
					if (null != selectedMovementTile)
					{
						// lower the cursor in the same place as the tile to imitate
						// releasing the tile where it currently is
						Vector3 newHandPos = selectedMovementTile.transform.position;
						newHandPos.z = HAND_Z_VALUE;
						transform.position = newHandPos;
					}

					// drop the tile that was being dragged
					selectedMovementTile = null;
				}
			}

			// resets the camera view with right thumbstick click
			if (FlipperInput.GetButtonDown("ResetCamera"))
			{
				uiInstance.ScreenHUD.BtnZoom.onClick.Invoke();
			}

			// make player skate
			float playerHoriz = FlipperInput.GetAxis("MoveFoxHorizontal");
			// The hero is sent only while it rests (IDLE), so holding the stick does not resend a
			// destination while it is already moving.
			if (Mathf.Abs(playerHoriz) > 0 && playerCharacter.State == Character.CharacterState.IDLE)
			{
				SetPlayerDestinationAdjacent(playerHoriz);
			}
		}

		/// <summary>
		/// Aims two units along x, scaled by the axis, e.g. an axis of -0.5 moves x by -1. The
		/// skipAnims flag is set at the end of the frame, as on SetDestination.
		/// </summary>
		private void SetPlayerDestinationAdjacent(float direction)
		{
			Vector3 movePos = playerCharacter.transform.position;
			movePos.x += 2 * direction;
			movePos.y++;	// needed, otherwise sometimes attempts to move the wrong dir
			
			HelperFunctions.DoActionAtEndOfFrame(this, () =>
			{
				playerCharacter.animator.SetBool("skipAnims", true);
			});
			
			playerCharacter.SetEndDestination(movePos, false, true, -1, 3);
		}
		
		/// <summary>
		/// Always releases any held tile and hides highlight and prompt first, so both directions
		/// start from the same state. The restart and end triggers are reset before one is set, so
		/// no stale trigger fires.
		/// </summary>
		public void SetControllerCursorActive(bool active, bool removeUpdate = true)
		{
			// ensure a previously held item is released
			if (null != selectedInteractTile)
			{
				selectedInteractTile.EndInteraction(null);
				selectedInteractTile = null;
			}

			// ensure all states are done the same
			if (null != selectedMovementTile)
			{
				SetTileSelectedHand(false);
				selectedMovementTile = null;
			}
			tileHighlightRenderer.enabled = false;
			buttonPrompt.gameObject.SetActive(false);
			ClickerGraphicAnimator.ResetTrigger("restart");
			ClickerGraphicAnimator.ResetTrigger("end");

			// handle on/off
			ClickerGraphicAnimator.SetTrigger((active) ? "restart" : "end");

			Active = active;
			if (active)
			{
				EnableUpdates(true);

				// force new select state if menu visible
				if (uiInstance.ScreenMenu.IsMenuVisible)
				{
					// With a menu showing, restart is cancelled again, and a menu button chosen by
					// game state takes focus instead.
					ClickerGraphicAnimator.ResetTrigger("restart");

					UI.SelectedObject = null;
					switch (flipperManager.State)
					{
						case FlipperManager.GameState.LEVELSELECT:
							uiInstance.ScreenMenu.ButtonCutscene.Select();
							break;
						case FlipperManager.GameState.WORLDSELECT:
							uiInstance.ScreenMenu.ButtonRestoreTransactions.Select();
							break;
						default:
							uiInstance.ScreenMenu.ButtonRestart.Select();
							break;
					}
				}
				else
				{
					// move back to character
					myTransform.localPosition = Vector3.zero;
				}
			}
			else
			{
				// remove update
				if (removeUpdate)
					EnableUpdates(false);
			}
		}

		/// <summary>
		/// Sets colour, highlight, particles and animation together. All three triggers are reset
		/// first, so only the one set here can fire.
		/// </summary>
		private void SetTileSelectedHand(bool tileSelected)
		{
			handRenderer.material.color = (tileSelected) ? SELECTED_TILE_CURSOR_COLOR : CURSOR_COLOR;
			selectedTileHighlightRenderer.enabled = tileSelected;

			// animations
			ResetInteractionAnimVariables();
			if (tileSelected)
			{
				selectedTileParticles.Play();
				ClickerGraphicAnimator.SetTrigger(CURSOR_SELECT_TRIGGER_NAME);
			}
			else
			{
				selectedTileParticles.Stop();
				ClickerGraphicAnimator.SetTrigger(CURSOR_RELEASE_TRIGGER_NAME);
			}
		}

		/// <summary>
		/// Returns true only for the listed tile types; null or any other type gives false. Used
		/// only to decide the highlight and the prompt.
		/// </summary>
		private bool IsTileSelectable(BaseTile tile)
		{
			bool selectable = false;

			if (null != tile)
			{
				switch (tile.Type)
				{
					case BaseTile.TileType.Flip:
					case BaseTile.TileType.Counter:
					case BaseTile.TileType.Horizontal:
					case BaseTile.TileType.Vertical:
					case BaseTile.TileType.Up:
					case BaseTile.TileType.Down:
					case BaseTile.TileType.Left:
					case BaseTile.TileType.Right:
					case BaseTile.TileType.MovableStone:
					case BaseTile.TileType.Bomb:
					case BaseTile.TileType.Platform:
					case BaseTile.TileType.Slide:
					case BaseTile.TileType.Rail:
					case BaseTile.TileType.ConduitMovable:
					case BaseTile.TileType.ConduitSource:
					case BaseTile.TileType.TeleporterEnd:
					case BaseTile.TileType.PlatformCounter:
						selectable = true;
						break;
				}
			}
			
			return selectable;
		}

		public void SetCursorMovementSensitivity(float sensitivity, bool saveSensitivity = true)
		{
			CursorMovementSpeed = sensitivity * movementSpeed;
			if (saveSensitivity) SaveGameManager.Active.CursorSensitivity = sensitivity;
		}
		
		/// <summary>
		/// Registers or removes both the update and the late update together.
		/// </summary>
		protected void EnableUpdates(bool enabled)
		{
			if (enabled)
			{
				BritetoBehaviourManager.AddUpdate(this);
				BritetoBehaviourManager.AddLateUpdate(this);
			}
			else
			{
				BritetoBehaviourManager.RemoveUpdate(this);
				BritetoBehaviourManager.RemoveLateUpdate(this);
			}
		}

		private void ResetInteractionAnimVariables()
		{
			ClickerGraphicAnimator.ResetTrigger(CURSOR_SELECT_TRIGGER_NAME);
			ClickerGraphicAnimator.ResetTrigger(CURSOR_RELEASE_TRIGGER_NAME);
			ClickerGraphicAnimator.ResetTrigger(CURSOR_HOLD_TRIGGER_NAME);
		}

		/// <summary>
		/// Left empty; registration happens only through EnableUpdates.
		/// </summary>
		protected override void OnEnable()
		{
		
		}

		protected override void OnDisable()
		{
		
		}
	}
}
