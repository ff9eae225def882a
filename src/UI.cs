/*
 * Builds and drives the game's menu canvas as a singleton. Awake loads each screen prefab from
 * Resources, parents it under this canvas or canvasOverlay, hides most of them and sets sibling
 * order so later screens draw on top, so Awake must run before any other member is used.
 * Afterwards the public methods show and hide screens according to flipperManager.State, point the
 * SmoothCameraFollow on Camera.main at fixed zoom setups, and run coroutines for the wipe
 * transition, the coin display slide and party room loading. ShowCharacterCustomisation and
 * HideCharacterCustomisation share flipperManager.PlayerControlLock as a counter and must be
 * called in pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Briteto
{
	public class UI : MonoBehaviour 
	{
		public GameObject Menu;
		public FlipperManager flipperManager;

		/// <summary>
		/// Returns null when there is no current EventSystem. The setter first copies the old
		/// selection into LastSelectedObject, so with no EventSystem it records null and changes
		/// nothing else.
		/// </summary>
		public static GameObject SelectedObject
		{
			get 
			{
				GameObject result = null;
				if(EventSystem.current)
				{
					result = EventSystem.current.currentSelectedGameObject;
				}
				return result;
			}
			set
			{
				LastSelectedObject = UI.SelectedObject;

				if(EventSystem.current)
				{
					EventSystem.current.SetSelectedGameObject(value);
				}
			}
		}

		/// <summary>
		/// Routed through Instance, so before Awake sets Instance reads return null and writes are
		/// dropped.
		/// </summary>
		public static GameObject LastSelectedObject
		{
			get
			{
				return Instance ? Instance.lastSelectedObject : null;

			}

			set
			{
				if(Instance)
				{
					Instance.lastSelectedObject = value;
				}
			}
		}

		public ScreenMenu ScreenMenu { get; private set; }
		public ScreenLevelSelect ScreenLevelSelect  { get; private set; }
		public ScreenWorldSelect ScreenWorldSelect { get; private set; }
		public ScreenHUD ScreenHUD { get; private set; }
		public ScreenPostGame ScreenPostGame { get; private set; }
		public ScreenCharacterCustomisation ScreenCharacterCustomisation { get; private set; }
		public ScreenPartyRoom ScreenPartyRoom { get; private set; }
		public ScreenCoinDisplay CoinDisplay { get; private set; }
		public ScreenPurchaseIAP ScreenPurchaseIAPDisplay { get; private set; }
		public ScreenMessages ScreenMessages { get; private set; }
		public ScreenPartyPack ScreenPartyPack { get; private set; }

		/// <summary>
		/// Read once at the end of Awake from this object's CanvasScaler and not refreshed by the
		/// code here.
		/// </summary>
		public float CanvasScaleFactor;

		public Transform canvasOverlay;

		/// <summary>
		/// Set true by ZoomInToCharacter, ZoomOut and ZoomMenuSelect and cleared only by ZoomReset,
		/// so it is true for every camera setup except the reset one.
		/// </summary>
		public bool zoomedOut;
		public bool zoomedIn;
		public GameObject FoxWipe;

		/// <summary>
		/// Divides the larger of the level midpoint's local x and y to give the background scale: a
		/// midpoint of (18, 9) gives 18 / 4.5 = 4.
		/// </summary>
		public float zoomOutMult = 4.5f;

		private GameObject lastSelectedObject;

		private MonoBehaviour FoxWipeBehaviour;

		public static float SWIPE_THRESHOLD = 5625f;
		public static float SWIPE_TIME = 0.4f;	//amount of time before we no longer count it as a "swipe"

		public bool CharacterCustomisationTutorialActive { get; private set; }
		/// <summary>
		/// Every Button under ScreenMenu found when the tutorial begins, kept so the tutorial's end
		/// can make them interactable again; null until BeginCharacterCustomisationTutorial first
		/// runs.
		/// </summary>
		private Button[] charCustTutBtnsDisabled;

		
		/// <summary>
		/// Assigned in Awake, so if two of these components wake, the later one wins.
		/// </summary>
		public static UI Instance { get; set; }
		
		
		
		private void Awake()
		{
			// The threshold is stored squared: on a 1080 wide screen it becomes 54 squared, which
			// is 2916.
			SWIPE_THRESHOLD = (Mathf.Pow (Screen.width*0.05f, 2)); // when the screen is 1080 wide, it will be 54 pixels wide

			Instance = this;

			ScreenMenu = Instantiate(Resources.Load<GameObject>("Screens/ScreenMenu")).GetComponent<ScreenMenu>();
			ScreenMenu.transform.SetParent(transform, false);
			ScreenMenu.transform.localScale = Vector3.one;
			ScreenMenu.transform.localPosition = Vector3.zero;
			ScreenMenu.SetMenuButtonEnabled(false);

			ScreenLevelSelect = Instantiate(Resources.Load<GameObject>("Screens/ScreenLevelSelect")).GetComponent<ScreenLevelSelect>();
			// Unlike the other screens this SetParent keeps world position, so the localScale and
			// localPosition resets below are what place it the same way as the rest.
			ScreenLevelSelect.transform.SetParent(transform);
			ScreenLevelSelect.transform.localScale = Vector3.one;
			ScreenLevelSelect.transform.localPosition = Vector3.zero;
			ScreenLevelSelect.gameObject.SetActive(false);

			ScreenWorldSelect = Instantiate(Resources.Load<GameObject>("Screens/ScreenWorldSelect")).GetComponent<ScreenWorldSelect>();
			ScreenWorldSelect.transform.SetParent(transform, false);
			ScreenWorldSelect.transform.localScale = Vector3.one;
			ScreenWorldSelect.transform.localPosition = Vector3.zero;
			ScreenWorldSelect.gameObject.SetActive(false);

			ScreenHUD = Instantiate(Resources.Load<GameObject>("Screens/ScreenHUD")).GetComponent<ScreenHUD>();
			ScreenHUD.transform.SetParent(transform, false);
			ScreenHUD.transform.localScale = Vector3.one;
			ScreenHUD.transform.localPosition = Vector3.zero;
			ScreenHUD.gameObject.SetActive(false);
			
			// Overlay screens are parented with their prefab's local values kept and moved to the
			// UIOverlay layer, rather than reset like the screens under this canvas.
			CoinDisplay = Instantiate (Resources.Load<GameObject> ("Screens/CoinDisplay")).GetComponent<ScreenCoinDisplay> ();
			CoinDisplay.transform.SetParent(canvasOverlay, false);
			CoinDisplay.gameObject.SetActive (false);
			HelperFunctions.SetLayerRecursively (CoinDisplay.gameObject, "UIOverlay");
		
			// Unlike the other screens, ScreenPostGame's active state is left as the prefab has
			// it.
			ScreenPostGame = Instantiate (Resources.Load<GameObject> ("Screens/ScreenPostGame")).GetComponent<ScreenPostGame> ();
			ScreenPostGame.transform.SetParent (transform, false);
			ScreenPostGame.transform.localScale = Vector3.one;
			ScreenPostGame.transform.localPosition = Vector3.zero;

			ScreenCharacterCustomisation = Instantiate (Resources.Load<GameObject> ("Screens/ScreenCharacterCustomisation")).GetComponent<ScreenCharacterCustomisation> ();
			ScreenCharacterCustomisation.transform.SetParent (transform, false);
			ScreenCharacterCustomisation.transform.localScale = Vector3.one;
			ScreenCharacterCustomisation.transform.localPosition = Vector3.zero;
			// Item sets are loaded while the screen is still active, before it is switched off
			// below.
			ScreenCharacterCustomisation.LoadItemSets ();
			ScreenCharacterCustomisation.gameObject.SetActive (false);

			ScreenPartyRoom = Instantiate (Resources.Load<GameObject> ("Screens/ScreenPartyRoom")).GetComponent<ScreenPartyRoom> ();
			ScreenPartyRoom.transform.SetParent (transform, false);
			ScreenPartyRoom.transform.localScale = Vector3.one;
			ScreenPartyRoom.transform.localPosition = Vector3.zero;
			ScreenPartyRoom.gameObject.SetActive (false);
			
			ScreenPurchaseIAPDisplay = Instantiate (Resources.Load<GameObject> ("Screens/ScreenPurchaseIAP")).GetComponent<ScreenPurchaseIAP> ();
			ScreenPurchaseIAPDisplay.transform.SetParent (canvasOverlay, false);
			ScreenPurchaseIAPDisplay.gameObject.SetActive (false);

			ScreenMessages = Instantiate (Resources.Load<GameObject> ("Screens/ScreenMessages")).GetComponent<ScreenMessages> ();
			ScreenMessages.transform.SetParent (transform, false);
			// ScreenMessages is the only screen here switched on at creation.
			ScreenMessages.gameObject.SetActive (true);

			ScreenPartyPack = Instantiate (Resources.Load<GameObject> ("Screens/ScreenPartyPack")).GetComponent<ScreenPartyPack> ();
			ScreenPartyPack.transform.SetParent (canvasOverlay, false);
			ScreenPartyPack.gameObject.SetActive (false);
			
			// The ads manager is created and parented under the overlay with no reference kept.
			GameObject adsManager = Instantiate (Resources.Load<GameObject> ("Managers/FlipperAds"));
			adsManager.transform.SetParent(canvasOverlay, false);

			CanvasScaleFactor = gameObject.GetComponent<CanvasScaler> ().scaleFactor;

			ScreenMenu.SetMenuButtonEnabled (false);

			// SetAsLastSibling calls run in order, so within this canvas ScreenMenu ends up above
			// the other screens and ScreenMessages above ScreenMenu; the purchase display is moved
			// last among canvasOverlay's children. Reordering these calls changes what draws on
			// top.
			ScreenMenu.transform.SetAsLastSibling();


			ScreenMessages.transform.SetAsLastSibling();

			ScreenPurchaseIAPDisplay.transform.SetAsLastSibling();

			FoxWipe.transform.SetAsLastSibling();
			// This is an empty behaviour used only to host the wipe's coroutines, so they can be
			// stopped apart from this object's own coroutines. The bare MonoBehaviour base can't be
			// added, so the library's base behaviour stands in.
			FoxWipeBehaviour = FoxWipe.AddComponent<BritetoBehaviour>();


			// Both the overlay and this canvas are kept across scene loads, so the screens built
			// above stay with them.
			DontDestroyOnLoad(canvasOverlay.gameObject);
			DontDestroyOnLoad(this);

			CharacterCustomisationTutorialActive = false;
		}
		
		private void Start()
		{
			// Falls back to the manager's singleton when no reference was set on the component.
			if(flipperManager == null)
			{
				flipperManager = FlipperManager.Instance;
			}
		}
		
		
		/// <summary>
		/// Hides the Menu object and asks the manager to restart the level with a negative sting.
		/// </summary>
		public void LoadLevel(string type)
		{
			Menu.SetActive(false);
			
			flipperManager.ReStartLevel(false, "MU_sting_negative");

		}
		
		public void EnableLevelSelect()
		{
			flipperManager.smoothCamera.BackgroundScale = Vector3.one;

			// The theme comes from the saved "currentTheme" key (0 if absent), but the page key is
			// built from flipperManager.CurrentLevelTheme, so both must refer to the same theme
			// for the page to match.
			ScreenLevelSelect.UpdateLevelSelect((FlipperLevelManager.LevelTheme)PlayerPrefs.GetInt("currentTheme", 0), PlayerPrefs.GetInt(flipperManager.CurrentLevelTheme.ToString () + "_currentLevelPage", 0));
			ScreenLevelSelect.gameObject.SetActive (true);
			ScreenWorldSelect.gameObject.SetActive (false);
		}
		
		public void EnableWorldSelect()
		{
			flipperManager.smoothCamera.BackgroundScale = Vector3.one;

			ScreenLevelSelect.gameObject.SetActive (false);
			ScreenWorldSelect.gameObject.SetActive (true);
		}

		/// <summary>
		/// Polls one frame at a time until the manager's CurrentLevel is cleared, then opens level
		/// select; it keeps waiting for as long as a level stays loaded.
		/// </summary>
		public IEnumerator LoadLevelCoroutine()
		{
			while(flipperManager.CurrentLevel != null)
			{
				yield return null;
			}
			
			flipperManager.LoadLevelSelect();
		}

		public void SetZoomButtonEnabled(bool enabled)
		{
			ScreenHUD.SetZoomButtonEnabled(enabled);
		}

		public void OnZoomButtonClicked()
		{
			FlipperAudioManager.Instance.PlaySound ("UI_click");

			// Passing false leaves the background's scale to be reached gradually instead of
			// snapping.
			ZoomReset (false);
		}

		public void ZoomInToCharacter()
		{
			ZoomInToCharacter (Vector3.zero, 0f, false);
		}
		
		/// <summary>
		/// The camera target is raised one unit above the character plus offset, and the zoom
		/// becomes -172 plus targetZoomOffset, so an offset of 20 gives -152. The field of view is
		/// forced to 1 in every camera setup in this class.
		/// </summary>
		public void ZoomInToCharacter(Vector3 offset, float targetZoomOffset = 0f, bool moveInstantly = false)
		{
			Camera.main.fieldOfView = 1;
			
			var targetPosition = new Vector3(0, 1, 0) + offset;
			flipperManager.PlayerCharacter.CameraTarget.transform.localPosition = targetPosition;
			
			var cameraFollow = Camera.main.GetComponent<SmoothCameraFollow>();
			
			cameraFollow.targetZoom = -172 + targetZoomOffset;
			cameraFollow.targetOffset = Vector3.zero;  
			
			
			cameraFollow.UpdateTarget(
				flipperManager.PlayerCharacter.CameraTarget, moveInstantly );
			
			cameraFollow.BackgroundLocation = new Vector3(0,0,655);
			
			
			zoomedOut = true;

		}

		public void TeleportFoxToMenuLevelPosition(float midPoint)
		{
			var playerCharacter = flipperManager.PlayerCharacter;
			
			var teleportPosition = new Vector2(midPoint, 3);
			
			// The world point (midPoint, 3) is turned into level array coordinates and moved two
			// units along negative x, so an array position of (12, 3) becomes (10, 3).
			teleportPosition = flipperManager.CurrentLevel.WorldPosToLevelArrayPos(teleportPosition) + (Vector2.left * 2);
			
			playerCharacter.TeleportFoxToLocation(teleportPosition);
			
			playerCharacter.RepositionCharacterToGround();
			
			// After teleporting and grounding, the character's destination is set to the world
			// position of that same array cell.
			var characterDestination = flipperManager.CurrentLevel.LevelArrayToWorldPosition(teleportPosition);
			
			playerCharacter.SetEndDestination(characterDestination, false, false, 3, 3);
		}

		public void ZoomReset()
		{
			ZoomReset (true);
		}

		/// <summary>
		/// Follows the player at a zoom of -792 and sets the background scale as described for
		/// zoomOutMult. With snapScale the background transform takes that scale at once; otherwise
		/// only the target BackgroundScale is written here. Also hides the HUD zoom button.
		/// </summary>
		public void ZoomReset(bool snapScale)
		{
			var cameraHolder = Camera.main.GetComponent<SmoothCameraFollow>();
			
			cameraHolder.targetZoom = -792f;
			
			cameraHolder.UpdateTarget(flipperManager.PlayerCharacter.transform, false);

			var bgScale = 
				Mathf.Max(flipperManager.CurrentLevel.midPosition.transform.localPosition.x, 
				          flipperManager.CurrentLevel.midPosition.transform.localPosition.y) / zoomOutMult;

			cameraHolder.BackgroundScale = bgScale * Vector3.one;

			if(snapScale)
			{
				cameraHolder.Background.transform.localScale = cameraHolder.BackgroundScale;
			}

			cameraHolder.BackgroundLocation = new Vector3(0,0,655);
			
			cameraHolder.targetOffset = Vector3.zero;
			
			
			Camera.main.fieldOfView = 1;
			
			zoomedOut = false;

			ScreenHUD.SetZoomButtonEnabled(false);
		}

		
		/// <summary>
		/// Frames the whole level by following its midpoint; the zoom grows with the same
		/// background scale, so a scale of 4 gives -700 × 4 = -2800.
		/// </summary>
		private void ZoomOut()
		{
			var cameraHolder = Camera.main.GetComponent<SmoothCameraFollow>();
			
			var bgScale = 
				Mathf.Max(flipperManager.CurrentLevel.midPosition.transform.localPosition.x, 
				          flipperManager.CurrentLevel.midPosition.transform.localPosition.y) / zoomOutMult;
			
			
			cameraHolder.targetZoom = -700f * bgScale;
			
			cameraHolder.UpdateTarget(flipperManager.CurrentLevel.midPosition.transform, false);

			
			cameraHolder.BackgroundScale = bgScale * Vector3.one;

			cameraHolder.BackgroundLocation = new Vector3(0,0,655);

			
			zoomedOut = true;
		}

		public void ZoomMenuSelect(bool zoomInstantly = true)
		{
			var cameraHolder = Camera.main.GetComponent<SmoothCameraFollow>();	
			
			// The locator is chosen by state and its own local x is overwritten with the current
			// theme's world display midpoint, so the change persists on that transform.
			var target = 
				flipperManager.State == FlipperManager.GameState.WORLDSELECT ? 
					flipperManager.worldSelectCameraLocator : 
					flipperManager.levelSelectCameraLocator;

			var levelSelectTargetPos = target.localPosition;
			var nextMidPoint =
				ScreenWorldSelect.GetWorldDisplayMidPoint((int)flipperManager.CurrentLevelTheme);
			
			levelSelectTargetPos.x = nextMidPoint;
			
			target.localPosition = levelSelectTargetPos;
			
			cameraHolder.targetZoom = -672f;
			
			Camera.main.fieldOfView = 1;

			cameraHolder.targetOffset = Vector3.zero;
			cameraHolder.UpdateTarget(target, false);

			cameraHolder.BackgroundScale = Vector3.one;
			cameraHolder.BackgroundLocation = new Vector3(0, 0, 655);

			if(zoomInstantly)
			{
				
				// Without this jump the camera reaches the target through SmoothCameraFollow's own
				// movement.
				cameraHolder.InstantlyMoveCameraToTarget();
			}

			zoomedOut = true;
		}

		public IEnumerator FadeInAndOut(bool fadeToBlack = true, string stingSound = "MU_sting_neutral", float duration = .5f)
		{
			// When fading to black and the wipe is already at full size (scale above 9.9), the
			// wipe is only shown again and no animation runs.
			if(fadeToBlack && FoxWipe.transform.localScale.x > 9.9f)
			{
				FoxWipe.SetActive(true);
				yield break;
			}

			// Stops any wipe scale still running on the helper behaviour so a new one doesn't
			// compete with it.
			FoxWipeBehaviour.StopAllCoroutines ();
			
			if(string.Empty != stingSound)
			{
				FlipperAudioManager.Instance.PlaySound(stingSound);
			}
			
			FoxWipe.SetActive(true);
			float start = .1f;
			float end = 12f;
			FlipperEffectManager.TransformData.TransitionType transType =
				FlipperEffectManager.TransformData.TransitionType.Exponential;
			
			// To black the wipe grows from 0.1 to 12 on an exponential curve; the reverse shrinks
			// from 12 to 0.1 on a square root curve.
			if(!fadeToBlack)
			{
				start = 12f;
				end = .1f;
				
				transType =
					FlipperEffectManager.TransformData.TransitionType.SquareRoot;
			}
			
			FoxWipe.transform.localScale = start * Vector3.one;
			
			FoxWipe.SetActive(true);
			yield return FlipperEffectManager.ScaleTo(FoxWipeBehaviour, FoxWipe,
			                              end, duration, 
			                              transType);

			if(fadeToBlack)
			{
				// Garbage collection and unloading of unused assets happen only after a fade to
				// black, while the wipe covers the screen.
				System.GC.Collect();
				yield return Resources.UnloadUnusedAssets();
			}
					
			// The wipe stays visible after fading to black and is hidden after fading back.
			FoxWipe.SetActive(fadeToBlack);
		}
		
		public void LoadPartyRoom(bool goToNextLevelOptionEnabled, bool playNewItemSequence)
		{
			StartCoroutine (PartyRoomCoroutine(goToNextLevelOptionEnabled, playNewItemSequence));
		}

		public void ShowCoinDisplay(bool customisationScreen)
		{
			CoinDisplay.SetCoins(SaveGameManager.Active.CurrentCoinAmount);

			var coinDisplayRectTrans = CoinDisplay.GetComponent<RectTransform>(); 
			// The position depends on the screen, and the background image shows only on the
			// customisation screen.
			coinDisplayRectTrans.anchoredPosition = customisationScreen? 
				CoinDisplay.customisationScreenPos : CoinDisplay.postGameScreenPos;

			CoinDisplay.background.enabled = customisationScreen;

			var posStart = coinDisplayRectTrans.anchoredPosition;
			// The display starts 64 units above its target and slides down to it over 0.25
			// seconds; the start and end are passed boxed in an object array and cast back in the
			// setter.
			coinDisplayRectTrans.anchoredPosition += new Vector2(0f, 64f);

			CoinDisplay.gameObject.SetActive(true);
			
			TransitionManager.StartTransition(
				(position) => { coinDisplayRectTrans.anchoredPosition = (Vector2)position; }, 
				new object[] { coinDisplayRectTrans.anchoredPosition, posStart }, 
				0.25f);
		}

		public void HideCoinDisplay()
		{
			StartCoroutine(HideCoinDisplayCoroutine());
		}

		/// <summary>
		/// Slides the display up 64 units over 0.25 seconds, waits for that, hides it, then puts it
		/// back at its original position so the next show begins from there.
		/// </summary>
		private IEnumerator HideCoinDisplayCoroutine()
		{
			var coinDisplayRectTrans = CoinDisplay.GetComponent<RectTransform>(); 

			var originalPos = coinDisplayRectTrans.anchoredPosition;

			Vector2 moveToPos = originalPos + new Vector2(0f, 64f);
			yield return TransitionManager.StartTransition(
				(position) => { coinDisplayRectTrans.anchoredPosition = (Vector2)position; }, 
				new object[] { coinDisplayRectTrans.anchoredPosition, moveToPos }, 
				0.25f);

			CoinDisplay.gameObject.SetActive(false);

			coinDisplayRectTrans.anchoredPosition = originalPos;
		}

		public IEnumerator PartyRoomCoroutine(bool goToNextLevelOptionEnabled, bool playNewItemSequence)
		{
			// The fade to black runs alongside this coroutine, and the 0.5 second wait matches its
			// duration so the swap below happens while the screen is covered; nothing here fades
			// back.
			StartCoroutine (Instance.FadeInAndOut (true, "MU_sting_neutral", .5f));
			
			yield return new WaitForSeconds(0.5f);
				
			FlipperManager.Instance.StateChange(FlipperManager.GameState.PARTYROOM);
			Camera.main.GetComponent<SmoothCameraFollow> ().Background.SetActive (false);
			
			foreach(var cannonParticle in flipperManager.cannonParticles)
			{
				cannonParticle.Stop ();
				cannonParticle.Clear();
			}
			
			
			ScreenPostGame.gameObject.SetActive (false);
			
			// Loads "PartyRooms/" plus the current theme name plus "_PartyRoom" asynchronously and
			// waits for it before instancing.
			var req = Resources.LoadAsync ("PartyRooms/" + flipperManager.CurrentLevelTheme.ToString() + "_PartyRoom");
			yield return req;
			
			var obj = (GameObject)Instantiate(req.asset);
			
			flipperManager.PartyRoom = obj.GetComponent<PartyRoom> ();

			Instance.ScreenPartyRoom.InitialisePartyRoomScreen (goToNextLevelOptionEnabled);

			// Either unlocks the item for the current level number or plays the normal entrance.
			if (playNewItemSequence) 
			{
				flipperManager.PartyRoom.UnlockNewItem (flipperManager.LevelNumber);
			} 
			else {
				flipperManager.PartyRoom.PlayStandardEntrance ();
			}

		}

		/// <summary>
		/// Hides the post-game, party room, HUD, level select and world select screens; character
		/// customisation and party pack are left as they are, while IsAnyMenuActive checks those
		/// two but not the HUD.
		/// </summary>
		public void TurnOffAllMenus()
		{
			if(ScreenPostGame.gameObject.activeSelf)
			{
				ScreenPostGame.gameObject.SetActive (false);
			}

			if(ScreenPartyRoom.gameObject.activeSelf)
			{
				ScreenPartyRoom.gameObject.SetActive (false);
			}
			
			if(ScreenHUD.gameObject.activeSelf)
			{
				ScreenHUD.gameObject.SetActive (false);
			}
			
			if(ScreenLevelSelect.gameObject.activeSelf)
			{
				ScreenLevelSelect.gameObject.SetActive (false);
			}
			
			if(ScreenWorldSelect.gameObject.activeSelf)
			{
				ScreenWorldSelect.gameObject.SetActive (false);
			}
		}

		public bool IsAnyMenuActive()
		{
			return (ScreenPostGame.gameObject.activeSelf || 
			        ScreenPartyRoom.gameObject.activeSelf || 
			        ScreenLevelSelect.gameObject.activeSelf ||
			        ScreenWorldSelect.gameObject.activeSelf ||
			        ScreenCharacterCustomisation.gameObject.activeSelf ||
			        ScreenPartyPack.gameObject.activeSelf);
		}


		public void BeginCharacterCustomisationTutorial()
		{
			ScreenMenu.ShowMenu ();

			// The loop disables every Button under ScreenMenu, including the character button when
			// it is one of them, so re-enabling that button has to come after the loop.
			charCustTutBtnsDisabled = ScreenMenu.GetComponentsInChildren<Button> ();
			for(int i = 0; i < charCustTutBtnsDisabled.Length; i++)
			{
				charCustTutBtnsDisabled [i].interactable = false;
			}
			ScreenMenu.ButtonCharacter.interactable = true;

			CharacterCustomisationTutorialActive = true;
			ScreenMenu.CharacterCustomisationTutorialHand.SetActive (true);
		}

		public void EndCharacterCustomisationTutorial()
		{
			SaveGameManager.Active.SetTutorialComplete (Tutorial.eTutorial.TutorialCharacterCustomisation);
			CharacterCustomisationTutorialActive = false;
			ScreenMenu.CharacterCustomisationTutorialHand.SetActive (false);
			// The null check in the loop condition lets this run when the tutorial was never
			// begun; every stored button is made interactable whatever its state was before.
			for(int i = 0; charCustTutBtnsDisabled!= null && i < charCustTutBtnsDisabled.Length; i++)
			{
				charCustTutBtnsDisabled [i].interactable = true;
			}
		}

		public void ShowCharacterCustomisation()
		{
			FlipperAudioManager.Instance.PlaySound ("UI_click");

			// Each call raises the lock by one; HideCharacterCustomisation lowers it only when the
			// screen is not locked.
			flipperManager.PlayerControlLock ++;

			flipperManager.PlayerCharacter.FinalDestinationTile = null;
			
			ScreenMenu.HideMenu (true);
			
			ScreenMenu.SetMenuButtonEnabled (false);

			// Clears both leaving flags before the select screens are hidden below.
			ScreenLevelSelect.LeavingLevelSelect = false;
			ScreenWorldSelect.LeavingWorldSelect = false;
			
			ScreenCharacterCustomisation.gameObject.SetActive (true);
			ScreenHUD.gameObject.SetActive (false);
			ScreenCharacterCustomisation.DisplayCharacterCustomisation ();
			
	

			var state = flipperManager.State;
			if(state == FlipperManager.GameState.LEVELSELECT)
			{
				ScreenLevelSelect.gameObject.SetActive (false);
			}
			else if(state == FlipperManager.GameState.WORLDSELECT)
			{
				ScreenWorldSelect.gameObject.SetActive (false);
			}
		}

		public void HideCharacterCustomisation(bool playSound = true)
		{
			if(playSound)
			{
				FlipperAudioManager.Instance.PlaySound ("UI_click");
			}


			// The click sound above still plays when the screen is locked, but nothing else
			// changes, including the control lock.
			if(ScreenCharacterCustomisation.ScreenLocked)
			{
				return;
			}

			if(CharacterCustomisationTutorialActive)
			{
				EndCharacterCustomisationTutorial();
			}

			flipperManager.PlayerControlLock--;

			ScreenCharacterCustomisation.HideCharacterCustomisation ();

			switch(flipperManager.State)
			{
			case FlipperManager.GameState.LEVELSELECT:
				// In level select the menu's opening selectable is selected before the menu and
				// level select screen are shown again.
				SelectedObject = ScreenMenu.SelectableOnOpen;
				ScreenMenu.ShowMenu ();
			
				ScreenLevelSelect.gameObject.SetActive (true);
				ScreenLevelSelect.AnimateButtons ();
				break;
			case FlipperManager.GameState.WORLDSELECT:
				ScreenWorldSelect.gameObject.SetActive (true);
				break;
			case FlipperManager.GameState.GAME:
				ScreenHUD.gameObject.SetActive (true);
				
				if(flipperManager.ControllerActive && flipperManager.AllowControllerCursor)
				{
					flipperManager.controllerInputCursor.SetControllerCursorActive(true, true);
				}
				break;
				default:
				break;
			}
			
			// Every state, including those not matched above, ends with the menu button enabled
			// and the menu hidden.
			ScreenMenu.SetMenuButtonEnabled (true);
			ScreenMenu.HideMenu (false);
		}
	}
}
