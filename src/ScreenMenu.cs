/*
 * Drives a menu panel that slides between a hidden start position and PanelMenuPosition, and Start
 * wires every button's click to a handler. ShowMenu and HideMenu each stop any slide still running
 * before starting a new 0.15-second one, so only one slide moves the panel at a time. Both keep
 * IsMenuVisible in step, move UI selection and the controller cursor, and broadcast OnMenuOpened
 * or OnMenuClosed to the UI object. SetQuitAndRestartEnabled picks which buttons show, and rewires
 * their navigation, according to the game state. The music and SFX buttons show on or off by
 * swapping their image sprite with the disabled sprite, so the tracked flags must stay in step
 * with those swaps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	public class ScreenMenu : BritetoBehaviour
	{
		public Button ButtonMenu;
		public Button ButtonRestart;
		public Button ButtonRestoreTransactions;
		public Button ButtonCutscene;
		public Button ButtonMusic;
		public Button ButtonSFX;
		public Button ButtonCharacter;
		public Button ButtonQuit;
		public Button ButtonCredits;
		public GameObject PanelMenu;
		/// <summary>
		/// Target local position of the shown panel. Its x is overwritten with the start x before
		/// every slide, so only y and z come from the inspector value.
		/// </summary>
		public Vector3 PanelMenuPosition;
		/// <summary>
		/// Taken from the panel in Start before it is deactivated; HideMenu slides back to this
		/// point.
		/// </summary>
		private Vector3 panelMenuStartPosition;
		private Vector3 panelMenuWorldSelectNoRestorePurchases;

		/// <summary>
		/// First Image on ButtonMenu or its children, inactive ones included. SetUsingController
		/// returns early while this is still null, that is, before Start has run.
		/// </summary>
		private Image ButtonMenuImage;

		/// <summary>
		/// These record which sprite each button currently shows. They start true, so the scene
		/// sprites are taken to show the enabled state; Start swaps once if the saved setting
		/// differs.
		/// </summary>
		private bool sfxEnabled = true;
		private bool musicEnabled = true;

		public GameObject CharacterCustomisationTutorialHand;
		public ParticleSystem characterButtonParticles;

		private Coroutine FadeMenuBtnCoroutine;
		/// <summary>
		/// Non-null while a slide is running; MenuTransitionComplete clears it when the slide ends.
		/// </summary>
		private Coroutine MenuMovingCoroutine;

		private static Color MENU_COLOR_SHOWN = Color.white;
		private static Color MENU_COLOR_HIDDEN = new Color(1, 1, 1, 0.5f);

		/// <summary>
		/// Set true at the end of ShowMenu, but set false only at the end of the frame in which
		/// HideMenu runs.
		/// </summary>
		public bool IsMenuVisible
		{
			get;
			private set;
		}

		/// <summary>
		/// The UI selection captured when the menu opened. ShowMenu then clears the live selection.
		/// </summary>
		public GameObject SelectableOnOpen
		{
			get;
			private set;
		}

		private void Start()
		{
			CharacterCustomisationTutorialHand.SetActive(false);

			ButtonMenuImage = ButtonMenu.GetComponentInChildren<Image>(true);

			// RemoveAllListeners clears only listeners added from script, not ones set in the
			// inspector.
			ButtonMusic.onClick.RemoveAllListeners();
			ButtonSFX.onClick.RemoveAllListeners();

			ButtonMenu.onClick.AddListener(() => {OnToggleMenuClicked();});
			ButtonRestoreTransactions.onClick.AddListener(() => {OnRestoreTransactionsButtonClicked();});
			ButtonRestart.onClick.AddListener(() => {OnButtonRestartClicked();});
			ButtonCutscene.onClick.AddListener(() => {OnButtonCutsceneClicked();});
			ButtonMusic.onClick.AddListener(() => {OnButtonMusicClicked();});
			ButtonSFX.onClick.AddListener(() => {OnButtonSFXClicked();});
			ButtonCharacter.onClick.AddListener(() => { UI.Instance.ShowCharacterCustomisation(); });
			ButtonQuit.onClick.AddListener(() => {OnLoadLevelSelectClicked();});
			ButtonCredits.onClick.AddListener(() => {OnLoadCreditsClicked();});

			// Captured before the panel is deactivated, so this is where the panel rests while
			// hidden.
			panelMenuStartPosition = PanelMenu.transform.localPosition;
			panelMenuWorldSelectNoRestorePurchases = PanelMenuPosition;
			panelMenuWorldSelectNoRestorePurchases.y += 114.0f; // offset it up by enough to hide the restore purchases button

			// Example: saved SFX is false and sfxEnabled starts true, so the sprites are swapped
			// once and false is recorded; the button then shows off.
			if (SaveGameManager.Active.SFX != sfxEnabled)
			{
				SwapButtonSprites(ButtonSFX);
				sfxEnabled = SaveGameManager.Active.SFX;
			}

			if (SaveGameManager.Active.Music != musicEnabled)
			{
				SwapButtonSprites(ButtonMusic);
				musicEnabled = SaveGameManager.Active.Music;
			}

			// The panel starts inactive; ShowMenu activates it before sliding it in.
			PanelMenu.SetActive(false);
		}

		/// <summary>
		/// Goes back to world select if that was the previous state, otherwise to level select. The
		/// menu is then hidden with forceHideCursor set, so the controller cursor is switched off
		/// rather than restored.
		/// </summary>
		public void OnLoadLevelSelectClicked()
		{
			FlipperManager flipMan = FlipperManager.Instance;

			if(flipMan.PreviousGameState == FlipperManager.GameState.WORLDSELECT)
			{
				flipMan.LoadWorldSelect();
			}
			else
			{
				flipMan.LoadLevelSelect();
			}

			FlipperAudioManager.Instance.PlaySound("UI_click");
			HideMenu(true);
		}

		public void OnLoadCreditsClicked()
		{
			FlipperManager.Instance.LoadCreditsLevel("MU_sting_neutral");
			FlipperAudioManager.Instance.PlaySound("UI_click");
			HideMenu(true);
		}

		/// <summary>
		/// Because IsMenuVisible stays true until the end of the frame after a hide, a second
		/// toggle in that same frame hides again rather than showing.
		/// </summary>
		public void OnToggleMenuClicked()
		{
			if(IsMenuVisible == false)
			{
				ShowMenu();
			}
			else
			{
				HideMenu(false);
			}
			FlipperAudioManager.Instance.PlaySound("UI_click");
		}

		public void ShowMenu()
		{
			// Calls made while the menu is already visible do nothing.
			if(IsMenuVisible == false)
			{
				PanelMenu.SetActive(true);

				// Stops a hide slide that is still running. Otherwise its completion callback
				// would deactivate the panel partway through showing it.
				if (null != MenuMovingCoroutine)
				{
					TransitionManager.StopTransition(MenuMovingCoroutine);
					MenuMovingCoroutine = null;
				}

				PanelMenuPosition.x = panelMenuStartPosition.x;

				// Slides from wherever the panel is now, possibly midway through an interrupted
				// hide, to PanelMenuPosition.
				MenuMovingCoroutine = TransitionManager.StartTransition((pos) =>
				{
					PanelMenu.transform.localPosition = (Vector3)pos;
				}, new object[] { PanelMenu.transform.localPosition, PanelMenuPosition }, 0.15f, TransitionManager.TransitionSmooth, 1, 0.0f, MenuTransitionComplete);

				SelectableOnOpen = UI.SelectedObject;
				UI.SelectedObject = null;

				// The first active button among Restart, RestoreTransactions and Cutscene gets
				// focus, with SFX as the fallback. SetQuitAndRestartEnabled shows one of the first
				// three for in-level, world select and level select states.
				if(FlipperManager.Instance.ControllerActive == true)
				{
					if (ButtonRestart.IsActive())
					{
						ButtonRestart.Select();
					}
					else if (ButtonRestoreTransactions.IsActive())
					{
						ButtonRestoreTransactions.Select();
					}
					else if (ButtonCutscene.IsActive())
					{
						ButtonCutscene.Select();
					}
					else
					{
						ButtonSFX.Select();
					}

					FlipperManager.Instance.controllerInputCursor.SetControllerCursorActive(false);
				}
				else
				{
					ButtonMenuImage.color = MENU_COLOR_SHOWN;
				}

				// DontRequireReceiver keeps Unity from logging an error when no component handles
				// the message.
				UI.Instance.BroadcastMessage("OnMenuOpened", SendMessageOptions.DontRequireReceiver);

				IsMenuVisible = true;
			}
		}

		private void MenuTransitionComplete()
		{
			MenuMovingCoroutine = null;
		}

		public void HideMenu(bool forceHideCursor = false)
		{
			if(IsMenuVisible == true)
			{
				if (null != MenuMovingCoroutine)
				{
					TransitionManager.StopTransition(MenuMovingCoroutine);
					MenuMovingCoroutine = null;
				}

				PanelMenuPosition.x = panelMenuStartPosition.x;

				// When the slide ends the panel is deactivated and the handle cleared. If ShowMenu
				// stops this slide, the deactivation never runs.
				MenuMovingCoroutine = TransitionManager.StartTransition((pos) =>
				{
					PanelMenu.transform.localPosition = (Vector3)pos;
				}, new object[] { PanelMenu.transform.localPosition, panelMenuStartPosition }, 0.15f, TransitionManager.TransitionSmooth, 1, 0.0f, () =>
				{
					PanelMenu.SetActive(false);
					MenuTransitionComplete();
				});

				// Until the end of this frame IsMenuVisible stays true, so ShowMenu does nothing
				// in the same frame and a second HideMenu would run again.
				HelperFunctions.DoActionAtEndOfFrame(this, () => { IsMenuVisible = false; });

				FlipperManager flipMan = FlipperManager.Instance;
				// Under a controller with the cursor allowed, the cursor comes back at the end of
				// the frame. A forced hide switches it off instead; in any other case it is left
				// as it is.
				if (flipMan.ControllerActive && flipMan.AllowControllerCursor && !forceHideCursor)
				{
					HelperFunctions.DoActionAtEndOfFrame(this, () =>
					{
						flipMan.controllerInputCursor.SetControllerCursorActive(true);
					});
				}
				else if (forceHideCursor)
				{
					flipMan.controllerInputCursor.SetControllerCursorActive(false, true);
				}

				UI.SelectedObject = null;
				UI.Instance.BroadcastMessage("OnMenuClosed", SendMessageOptions.DontRequireReceiver);

				// Under a controller the button colour is left to SetUsingController, which fades
				// it to clear.
				if (!FlipperManager.Instance.ControllerActive)
				{
					ButtonMenuImage.color = MENU_COLOR_HIDDEN;
				}
			}
		}

		/// <summary>
		/// When enabled is true, Quit shows, Credits hides, and Character's down-navigation leads
		/// to Quit; when false, the reverse. The state branches then set the top button, and SFX's
		/// up-navigation leads to whichever of Restart, Cutscene or RestoreTransactions is shown.
		/// Navigation is a struct, so each change is made on a copy and assigned back.
		/// </summary>
		public void SetQuitAndRestartEnabled(bool enabled)
		{
			ButtonRestart.interactable = enabled;
			ButtonQuit.interactable = enabled;
			ButtonQuit.gameObject.SetActive(enabled);

			ButtonCredits.interactable = !enabled;
			ButtonCredits.gameObject.SetActive(!enabled);

			Navigation characterNav = ButtonCharacter.navigation;
			characterNav.selectOnDown = enabled ? ButtonQuit : ButtonCredits;
			ButtonCharacter.navigation = characterNav;

			if (FlipperManager.Instance.State == FlipperManager.GameState.LEVELSELECT)
			{
				ButtonRestart.gameObject.SetActive(false);
				ButtonCutscene.gameObject.SetActive(true);
				ButtonRestoreTransactions.gameObject.SetActive(false);

				Navigation sfxNav = ButtonSFX.navigation;
				sfxNav.selectOnUp = ButtonCutscene;
				ButtonSFX.navigation = sfxNav;
			}
			else if(FlipperManager.Instance.State == FlipperManager.GameState.WORLDSELECT)
			{
				ButtonRestart.gameObject.SetActive(false);
				ButtonCutscene.gameObject.SetActive(false);
				Navigation sfxNav = ButtonSFX.navigation;
				sfxNav.selectOnUp = ButtonRestoreTransactions;
				ButtonRestoreTransactions.gameObject.SetActive(true);
				ButtonSFX.navigation = sfxNav;
			}
			else
			{
				ButtonRestart.gameObject.SetActive(true);
				ButtonCutscene.gameObject.SetActive(false);
				ButtonRestoreTransactions.gameObject.SetActive(false);

				Navigation sfxNav = ButtonSFX.navigation;
				sfxNav.selectOnUp = ButtonRestart;
				ButtonSFX.navigation = sfxNav;
			}
		}

		/// <summary>
		/// Does nothing in level select, where the Restart button is hidden.
		/// </summary>
		public void OnButtonRestartClicked()
		{
			if (FlipperManager.Instance.State != FlipperManager.GameState.LEVELSELECT)
			{
				FlipperAudioManager.Instance.PlaySound("UI_click");
				FlipperManager.Instance.ReStartLevel(true, "MU_sting_negative");
				HideMenu(true);
			}
		}

		public void OnButtonCutsceneClicked()
		{
			HideMenu(true);
			// The character is chosen by the current level theme's enum value used as an index
			// into worldMenuCharacters.
			UI.Instance.ScreenLevelSelect.PlayIntroCutscene(FlipperManager.Instance.worldMenuCharacters[(int)FlipperManager.Instance.CurrentLevelTheme]);
		}

		public void OnButtonSFXClicked()
		{
			FlipperAudioManager flipAudMan = FlipperAudioManager.Instance;
			// The sprites are swapped unless the saved setting differs from both the tracked flag
			// and the audio manager's playSFX. The flag is then replaced with what ToggleSFX
			// returns.
			if (SaveGameManager.Active.SFX == sfxEnabled || SaveGameManager.Active.SFX == flipAudMan.playSFX)
			{
				SwapButtonSprites(ButtonSFX);
			}

			sfxEnabled = flipAudMan.ToggleSFX(true);
			FlipperAudioManager.Instance.PlaySound("UI_click");
		}

		public void OnButtonMusicClicked()
		{
			FlipperAudioManager flipAudMan = FlipperAudioManager.Instance;
			// Follows the same rule as the SFX handler, using the saved Music setting and
			// playMusic.
			if (SaveGameManager.Active.Music == musicEnabled || SaveGameManager.Active.Music == flipAudMan.playMusic)
			{
				SwapButtonSprites(ButtonMusic);
			}

			musicEnabled = flipAudMan.ToggleMusic(true);
			FlipperAudioManager.Instance.PlaySound("UI_click");
		}

		/// <summary>
		/// Queues a localised notice that shows straight away, then asks the purchase manager to
		/// retry pending transactions.
		/// </summary>
		public void OnRestoreTransactionsButtonClicked()
		{
			BritetoMessage msg = new BritetoMessage();
			msg.heading = HelperFunctions.Localise("hud_restore_transactions_title");
			msg.body = HelperFunctions.Localise("hud_restore_transactions");

			UI.Instance.ScreenMessages.AddOfflineMessages(msg, true);
			FlipperIAPManager.Instance.RetryPendingTransactions();

			FlipperAudioManager.Instance.PlaySound("UI_click");
		}

		public void SwapButtonSprites(Button button)
		{
			// Exchanges the image sprite with the disabled sprite, so a second call puts back the
			// first pair. The new SpriteState sets only disabledSprite, so any highlighted,
			// pressed or selected sprites on the button are left unset.
			Sprite tempSprite = button.GetComponent<Image>().sprite;
			button.GetComponent<Image>().sprite = button.spriteState.disabledSprite;
			button.spriteState = new SpriteState { disabledSprite = tempSprite };
		}

		public void SetCharacterCustomisationEnabled(bool value)
		{
			ButtonCharacter.interactable = value;
		}

		public void SetMenuButtonEnabled(bool enabled)
		{
			ButtonMenu.gameObject.SetActive(enabled);
		}

		public void SetUsingController(bool usingController)
		{
			if (null == ButtonMenuImage)
			{
				return;
			}

			// Stops a fade still running so two fades do not both write the colour.
			if (null != FadeMenuBtnCoroutine)
			{
				TransitionManager.StopTransition(FadeMenuBtnCoroutine);
			}

			// While the menu is open, focus moves to the state's top button: Cutscene in level
			// select, RestoreTransactions in world select, and Restart otherwise.
			if (IsMenuVisible == true)
			{
				switch (FlipperManager.Instance.State)
				{
					case FlipperManager.GameState.LEVELSELECT:
						ButtonCutscene.Select();
						break;
					case FlipperManager.GameState.WORLDSELECT:
						ButtonRestoreTransactions.Select();
						break;
					default:
						ButtonRestart.Select();
						break;
				}
			}

			float fadeTime = 0.15f;
			// A controller fades the button to fully clear. Otherwise it fades to full white while
			// open and to half alpha while closed.
			Color fadeColour = usingController ? Color.clear : IsMenuVisible ? MENU_COLOR_SHOWN : MENU_COLOR_HIDDEN;

			// An inactive button gets the colour at once instead of through a 0.15-second linear
			// fade.
			if (true == ButtonMenu.gameObject.activeSelf)
			{
				FadeMenuBtnCoroutine = TransitionManager.StartTransition((color) =>
				{
					ButtonMenuImage.color = (Color)color;
				}, new object[] { ButtonMenuImage.color, fadeColour }, fadeTime, TransitionCurve.LinearCurve,
				1, 0.0f);
			}
			else
			{
				ButtonMenuImage.color = fadeColour;
			}
		}

		public void SetMenuButtonsEnabled(bool enabled)
		{
			// Toggles the Button components only. GameObjects stay visible, and child buttons of
			// any nested panels are included, inactive ones too.
			Button[] menuButtons = GetComponentsInChildren<Button>(true);
			foreach (Button b in menuButtons)
			{
				b.enabled = enabled;
			}
		}

		public void EmitCharacterButtonParticles(int count)
		{
			// Does nothing when no particle system is assigned.
			if (null != characterButtonParticles)
				characterButtonParticles.Emit(count);
		}

		/// <summary>
		/// These empty overrides make no base call, so the base class's OnEnable and OnDisable
		/// logic does not run for this component.
		/// </summary>
		protected override void OnEnable()
		{
		}

		protected override void OnDisable()
		{
		}
	}
}
