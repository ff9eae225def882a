/*
 * Drives the screen that is both the main menu and the world select. It shows one world at a time,
 * moves the camera and player character to that world's slot, and restyles the titles, badges and
 * purchase buttons from per-world arrays indexed by theme number. Enabling the component calls
 * Display, which starts an entry coroutine that runs UpdateWorldSelect and slides the buttons,
 * badges and arrows in. Swipes and world changes are ignored while that coroutine runs. Swipes and
 * controller input act only by invoking the arrow, play, quit and cancel buttons' onClick events,
 * so they reach world changes through whatever listeners those buttons have. While the quit
 * confirmation overlay is open, it takes over Cancel input and blocks swipes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Rewired;

namespace Briteto
{
    /// <summary>
    /// The world select screen represents zoning in and out of worlds.
    /// It has a seperarte UI element to the main game menu system (pause menu)
    /// It also functions as the main menu of the game
    /// </summary>
    [System.Serializable]
    public class ScreenWorldSelect : BritetoBehaviour
    {
        #region Public Variables
        public Text numBadges;
        public Text worldText;
        public Text playGameText;
        public Text adsStatusText;
        public Text worldPriceText;
        public Text characterName;
        public Text versionNumberText;
        public RectTransform playText;

        public Button buttonPurchaseWorld;
        public Button buttonContinueWithTrailers;
        public Button buttonWorldTitle;
        public Button buttonQuitGame;
        public Button buttonCancelQuitGameConfirm;

        public RectTransform nextWorldArrow;
        public RectTransform prevWorldArrow;
        public Transform badgesHolder;
        public Image titleBackground;
        public Gradient titleGradient;
        public Shadow titleShadow;
        public Text featuringText;
        public Gradient characterNameGradient;

        public GameObject quitGameScreen;
        public RectTransform quitGameScreenBackground;
        public Image quitGameScreenOverlay;
        
        /// <summary>
        /// Per-world inspector arrays, each indexed by theme number in UpdateWorldSelect, so each
        /// needs an element for every theme that can be shown.
        /// </summary>
        public string[] characterLocalisationCodesPerWorld;
        public string[] featuringTextCodesPerWorld;
        public Sprite[] titleBackgroundsPerWorld;
        public Color32[] titleShadowColour;
        public Color32[] featuringTextColor;

        //Color fields are not editable in inspector unity 5.2. They have no over/under colour. 
        [HideInInspector]
        [SerializeField]
        public Color32[] titleGradientTopColours;
        [HideInInspector]
        [SerializeField]
        public Color32[] titleGradientBottomColours;
        [SerializeField]
        [HideInInspector]
        public Color32[] characterNameGradientTopColours;
        [HideInInspector]
        [SerializeField]
        public Color32[] characterNameGradientBottomColours;
        #endregion

        #region Private Variables
        //Cached references
        private Animator myAnimator;
        /// <summary>
        /// Set from the continue button's inspector x position in Awake. It is restored when a
        /// locked world is shown, while unlocked worlds centre the button at x 0.
        /// </summary>
        private float xWorldNotPurchasedOffset;
        private FlipperManager flipperManager;
        /// <summary>
        /// Per-world menu characters indexed by theme number. Display takes them from
        /// FlipperManager and CleanUpWorldCharacters sets this to null. UpdateWorldSelect indexes
        /// it, so Display must have run first.
        /// </summary>
        private GameObject[] worldCharacters;
        private Sprite playWithAdsBtnBackground;
        private Sprite playBtnBackground;
        private Vector3 playWithAdsAnchoredPos;
        private Button nextWorldButton;
        private Button prevWorldButton;
        /// <summary>
        /// Seconds left in which a release still counts as a swipe. Zero means no press is being
        /// tracked.
        /// </summary>
        private float swipeTimer;
        private Vector2 startTouchPos;

        /// <summary>
        /// Non-null while the entry animation runs. UpdateSwipes and IncrementWorldSelect both
        /// return early until DisplayWorldSelect clears it at its end.
        /// </summary>
        private Coroutine displayCoroutine;
        /// <summary>
        /// Inspector positions of the arrows, cached in Awake. The entry animation slides the
        /// arrows back to them from 1000 units off to the side.
        /// </summary>
        private Vector2 nextWorldBtnPosition;
        private Vector2 prevWorldBtnPosition;
        /// <summary>
        /// Controller repeat lock: after an axis-driven world change, further axis moves are
        /// ignored for moveDelayTime (0.2 s).
        /// </summary>
        private float delayTimer;
        private Color quitGameOverlayColor;
        private Color versionTextColor;

        private UI uiInstance;
        #endregion

        #region Public Properties
        /// <summary>
        /// Set true the first time the teleport coroutine places the character. While it is false,
        /// that coroutine drops the character beside the world's midpoint instead of doing the
        /// off-screen checks.
        /// </summary>
        public bool WorldSelectCharacterPositioned { get; set; }
        /// <summary>
        /// Set true in OnEnable. OnDisable deactivates the other worlds' characters only while it
        /// is true.
        /// </summary>
        public bool LeavingWorldSelect { get; set; }
        #endregion

        #region Constants
        /// <summary>
        /// The default midpoint of each world post-game done.
        /// </summary>
        public static float WORLD_SELECT_BASE_LEVEL_HALFWIDTH = 10f;
        /// <summary>
        /// Spacing between neighbouring world slots along x, twice FlipperManager's additive level
        /// offset.
        /// </summary>
        public static float WORLD_SELECT_BASE_LEVEL_WIDTH = FlipperManager.WORLD_SELECT_ADDITIVE_LEVEL_OFFSET.x * 2f;
        /// <summary>
        /// Distances used by the entry animation: buttons and badges start 500 units below their
        /// targets, and arrows start 1000 units to either side.
        /// </summary>
        private const float offscreenBuffer = 500f;
        private const float offscreenBufferWidth = 1000f;
        /// <summary>
        /// Also reused as the transition time for the arrows and version text and for the quit
        /// panel slide.
        /// </summary>
        private const float moveDelayTime = 0.2f;
        #endregion

        private static string localisationCodeWorldPurchased = string.Empty;
        private static string localisationCodeWorldNotPurchased = "hud_ads_enabled";

        #region Public Methods
        /// <summary>
        /// Centre x of a world's slot: the half width plus one slot width per theme index. Theme 0
        /// sits at 10 and, with a slot width W, theme 2 sits at 10 + 2W. Camera and character
        /// placement both use it.
        /// </summary>
        public static float GetWorldDisplayMidPoint(int themeIndex) 
        {
            return WORLD_SELECT_BASE_LEVEL_HALFWIDTH + (WORLD_SELECT_BASE_LEVEL_WIDTH * themeIndex); 
        }
        #endregion

        #region Unity Methods
        /// <summary>
        /// Caches the inspector layout before anything moves it: the two button sprites, the play
        /// text and continue button positions, the arrow positions, and the quit overlay and
        /// version text colours. The quit screen is hidden here so that its activeSelf afterwards
        /// tells whether the confirmation is open.
        /// </summary>
        protected override void Awake()
        {
            playWithAdsBtnBackground = buttonContinueWithTrailers.GetComponent<Image>().sprite;
            playBtnBackground = buttonPurchaseWorld.GetComponent<Image>().sprite;
            playWithAdsAnchoredPos = playText.anchoredPosition;
            xWorldNotPurchasedOffset = buttonContinueWithTrailers.transform.localPosition.x;
            myAnimator = GetComponent<Animator>();
            nextWorldButton = nextWorldArrow.GetComponent<Button>();
            prevWorldButton = prevWorldArrow.GetComponent<Button>();
            nextWorldBtnPosition = nextWorldArrow.anchoredPosition;
            prevWorldBtnPosition = prevWorldArrow.anchoredPosition;

            quitGameOverlayColor = quitGameScreenOverlay.color;
            quitGameScreen.SetActive(false);

            versionTextColor = versionNumberText.color;
            if (null == myAnimator) {
                TDebug.LogError("No animator attached to ScreenWorldSelect! Title display won't work.");
            }
            uiInstance = UI.Instance;
        }

        /// <summary>
        /// Runs each frame while registered with BritetoBehaviourManager. Registration is added in
        /// OnEnable, removed in OnDisable and toggled by SetArrowButtonsInteractable.
        /// </summary>
        public override void UpdateScript()
        {
            //System checks.
            if (uiInstance.ScreenMenu.IsMenuVisible || uiInstance.ScreenMessages.DisplayingMessages || uiInstance.ScreenPartyPack.gameObject.activeSelf) { return; }

            UpdateSwipes();
            UpdateControllerButtons();
        }

        protected override void OnEnable() 
        {
            // FlipperManager is fetched here rather than in Awake, and Display below needs it.
            flipperManager = FlipperManager.Instance;
            BritetoBehaviourManager.AddUpdate(this);
            // Hidden before Display so the entry animation can fade it from clear to the colour
            // cached in Awake.
            versionNumberText.color = Color.clear;
            Display();
            LeavingWorldSelect = true;
        }

        protected override void OnDisable() 
        {
            BritetoBehaviourManager.RemoveUpdate(this);

            //Clean up and set unencountered world objects to inactive
            if (LeavingWorldSelect) {
                CleanUpWorldCharacters();
            }
            // Resetting the timer stops a press begun before disabling from counting as a swipe
            // after re-enabling.
            swipeTimer = 0f;
        }
        #endregion

        #region Input
        /// <summary>
        /// A press opens a window of UI.SWIPE_TIME seconds, and a release inside that window
        /// measures only the horizontal drag. Its squared length is compared with
        /// UI.SWIPE_THRESHOLD, so the threshold is in squared pixels. Rightward drags invoke the
        /// previous-world button and leftward drags the next-world button, each only when
        /// interactable.
        /// </summary>
        private void UpdateSwipes()
        {
            //Don't process swipes until prev coroutine is finished.
            if (displayCoroutine != null || quitGameScreen.activeSelf) { return; }

            //Mouse down
            if (Input.GetMouseButtonDown(0)) {
                swipeTimer = UI.SWIPE_TIME;
                startTouchPos = Input.mousePosition;
            }
            //Dragging
            if (swipeTimer > 0) {
                swipeTimer -= Time.deltaTime;
                //End swipe
                if (Input.GetMouseButtonUp(0)) {
                    Vector2 swipeDelta = (Vector2)Input.mousePosition - startTouchPos;
                    // Vertical movement is dropped, so a diagonal drag counts only by its
                    // horizontal part. For example, a drag of (30, 200) has a squared length of
                    // 900.
                    swipeDelta.y = 0;
                    //Check we've got a big enough swipe.
                    if (swipeDelta.sqrMagnitude > UI.SWIPE_THRESHOLD && !quitGameScreen.activeSelf) {
                        //Go to previous world
                        if (Vector2.Dot(swipeDelta, Vector2.right) > 0) {
                            if (prevWorldButton.interactable) { prevWorldButton.onClick.Invoke(); }
                        }
                        //Go to next world
                        else {
                            if (nextWorldButton.interactable) { nextWorldButton.onClick.Invoke(); }
                        }
                    }
                    // The window closes on any release, even one too short to count.
                    swipeTimer = 0;
                }
            }
        }

        /// <summary>
        /// While the quit overlay is hidden, Submit plays and Cancel opens the quit confirmation
        /// unless the IAP purchase screen is open. The horizontal axis past ±0.5 changes world at
        /// most once per 0.2 s. The chain is if-else, so only the first matching action runs per
        /// frame. While the overlay is open, only Cancel is read, and it closes the overlay.
        /// </summary>
        private void UpdateControllerButtons()
        {
            if (!quitGameScreen.activeSelf) {
                // The repeat timer only counts down while the overlay is hidden.
                if (delayTimer > 0) { delayTimer -= Time.deltaTime; }
                if (FlipperInput.GetButtonDown("Submit")) {
                    buttonContinueWithTrailers.onClick.Invoke();
                }
                else if (FlipperInput.GetAxis("MenuHorizontal") > 0.5f && delayTimer <= 0f && nextWorldButton.interactable) {
                    nextWorldButton.onClick.Invoke();
                    delayTimer = moveDelayTime;
                }
                else if (FlipperInput.GetAxis("MenuHorizontal") < -0.5f && delayTimer <= 0f && prevWorldButton.interactable) {
                    prevWorldButton.onClick.Invoke();
                    delayTimer = moveDelayTime;
                }
                else if (FlipperInput.GetButtonDown("Cancel") && !uiInstance.ScreenPurchaseIAPDisplay.gameObject.activeSelf) {
                    buttonQuitGame.onClick.Invoke();
                }
            }
            else if (FlipperInput.GetButtonDown("Cancel")) {
                buttonCancelQuitGameConfirm.onClick.Invoke();
            }
        }
        #endregion

        #region World Character Teleporting
        /// <summary>
        /// Set world characters that we haven't encountered in this world session to be inactive.
        /// </summary>
        public void CleanUpWorldCharacters()
        {
            // Keeps only the current theme's character active and drops the array reference. The
            // loop condition checks for null, so calling this with no array does nothing.
            for (int i = 0; worldCharacters != null && worldCharacters.Length > i; i++) {
                if (worldCharacters[i] && i != (int)flipperManager.CurrentLevelTheme) {
                    worldCharacters[i].SetActive(false);
                }
            }
            worldCharacters = null;
        }

        /// <summary>
        /// Steps the theme by increment and refuses results outside 0 to WorldCount - 1 with a
        /// warning instead of wrapping; from theme 0, an increment of -1 gives -1 and returns. On
        /// success it stops this component's running coroutines, such as a pending teleport from
        /// the previous change, then redraws the screen. It also saves the new theme in PlayerPrefs
        /// under currentTheme and switches the background.
        /// </summary>
        public void IncrementWorldSelect(int increment = 1)
        {
            int newTheme = (int)flipperManager.CurrentLevelTheme;
            newTheme += increment;

            //Limit
            if(newTheme >= (int)FlipperLevelManager.LevelTheme.WorldCount || newTheme < 0){
                TDebug.LogWarning("We are no longer wrapping world select!");
                return;
            }

            // The entry animation is left to finish, as swipes wait for it: stopping it below
            // would leave its buttons off screen and swipes blocked.
            if (null != displayCoroutine) { return; }

            FlipperAudioManager.Instance.PlaySound("UI_whoosh");

            //Stop current animation
            StopAllCoroutines();

            //Update worldSelect
            UpdateWorldSelect(newTheme, false, true);

            //Update save data
            PlayerPrefs.SetInt("currentTheme", newTheme);
            PlayerPrefs.Save();

            //Update background
            FlipperBackgroundManager.Instance.ChangeToTheme(newTheme);
        }

        /// <summary>
        /// Change the currently displayed world.
        /// </summary>
        /// <param name="worldSelected">The animation state of the world</param>
        private void UpdateWorldSelect(int worldSelected, bool foxTeleportOnScreen,bool teleportFox = true)
        {
            // Sets the theme and level count on FlipperManager first, because the badge total and
            // the arrow availability below read them back. A world counts as unlocked only if the
            // save list has an entry at the theme index and that entry is marked unlocked.
            // Otherwise the purchase button, ads status text and price are shown.
            FlipperLevelManager.LevelTheme desiredTheme = (FlipperLevelManager.LevelTheme)worldSelected;
            flipperManager.CurrentLevelTheme = desiredTheme;
            flipperManager.LevelCount = flipperManager.CalculateNumberOfLevels(desiredTheme);
            
            List<WorldSaveData> savedWorldData = SaveGameManager.Active.WorldSaveData;
            // Here this only means the save list is long enough to hold the index. With two saved
            // entries, theme 2 shows 0 badges and is treated as locked.
            bool worldSelectedHasBeenPlayed = savedWorldData != null && savedWorldData.Count > (int)desiredTheme;

            if (worldSelectedHasBeenPlayed && SaveGameManager.Active.WorldSaveData[(int)desiredTheme].worldUnlocked) {
                buttonPurchaseWorld.gameObject.SetActive(false);
                adsStatusText.text = HelperFunctions.Localise(localisationCodeWorldPurchased);
                buttonContinueWithTrailers.GetComponent<Image>().sprite = playBtnBackground;
                // Unlocked worlds use a fixed play text offset; locked ones restore the offset
                // cached in Awake.
                playText.anchoredPosition = new Vector3(0,10,0);
                Vector3 modifiedPos = buttonContinueWithTrailers.transform.localPosition;
                modifiedPos.x = 0f;
                buttonContinueWithTrailers.transform.localPosition = modifiedPos;
                buttonContinueWithTrailers.gameObject.SetActive(true);
            }
            else {
                buttonPurchaseWorld.gameObject.SetActive(true);
                adsStatusText.text = HelperFunctions.Localise(localisationCodeWorldNotPurchased);
                buttonContinueWithTrailers.GetComponent<Image>().sprite = playWithAdsBtnBackground;
                playText.anchoredPosition = playWithAdsAnchoredPos;
                // Cleared first, then handed to the IAP manager to fill with this theme's price.
                worldPriceText.text = string.Empty;
                FlipperIAPManager.Instance.SetWorldPrice(desiredTheme, worldPriceText);
                Vector3 modifiedPos = buttonContinueWithTrailers.transform.localPosition;
                modifiedPos.x = xWorldNotPurchasedOffset;
                buttonContinueWithTrailers.transform.localPosition = modifiedPos;
            }

            // Only the selected world's character is switched on here; the teleport coroutine
            // later switches the others off.
            if (worldCharacters[(int)desiredTheme]) {
                worldCharacters[(int)desiredTheme].SetActive(true);
            }

            //Move camera
            Vector3 camPos = flipperManager.worldSelectCameraLocator.localPosition;
            float worldSelectMidPoint = GetWorldDisplayMidPoint(worldSelected);
            camPos.x = worldSelectMidPoint;
            flipperManager.worldSelectCameraLocator.localPosition = camPos;

            //Move character
            Vector3 characterDestination = flipperManager.PlayerCharacter.transform.position;
            // The character aims 5 units (half of WORLD_SELECT_BASE_LEVEL_HALFWIDTH) left of the
            // slot centre and keeps its current y and z.
            characterDestination.x = worldSelectMidPoint - WORLD_SELECT_BASE_LEVEL_HALFWIDTH/2;

            //Gather Badges
            int badges = worldSelectedHasBeenPlayed ? SaveGameManager.Active.WorldSaveData[(int)desiredTheme].GetNumberOfBadgesAcquired() : 0;
            // Three badges per level, so a world of 8 levels with 5 badges earned shows "5/24".
            numBadges.text = badges + "/" + flipperManager.LevelCount*3;
            featuringText.text = HelperFunctions.Localise(featuringTextCodesPerWorld[worldSelected]);
            featuringText.color = featuringTextColor[worldSelected];

            //Gradients & colour
            titleGradient.topColor = titleGradientTopColours[worldSelected];
            titleGradient.bottomColor = titleGradientBottomColours[worldSelected];
            titleShadow.effectColor = titleShadowColour[worldSelected];

            //Set text and images
            worldText.text = HelperFunctions.Localise(desiredTheme + string.Empty, "world_select_");
            characterName.text = HelperFunctions.Localise(characterLocalisationCodesPerWorld[worldSelected]);
            characterNameGradient.topColor = characterNameGradientTopColours[worldSelected];
            characterNameGradient.bottomColor = characterNameGradientBottomColours[worldSelected];
            titleBackground.sprite = titleBackgroundsPerWorld[worldSelected];

            // The tutorial labels the play button with the hud_learn text instead of hud_play.
            playGameText.text = desiredTheme == FlipperLevelManager.LevelTheme.Tutorial ? LocalisationManager.Get("hud_learn") : LocalisationManager.Get("hud_play");

            //Display the world title
            DisplayWorldTitle(desiredTheme);

            // Re-enables the buttons. Through SetArrowButtonsInteractable, this also re-registers
            // for updates and sets arrow availability for the new theme.
            SetButtonsInteractable(true);

            if (teleportFox) {
                // The character is only repositioned when asked. The first display asks too, with
                // an off-screen fox brought in on screen.
                StartCoroutine(TeleportFoxIfOffscreenOnCameraArrival(worldSelectMidPoint, characterDestination, foxTeleportOnScreen));
            }
        }
        #endregion

        #region Button Callbacks
        /// <summary>
        /// Does nothing until the IAP manager reports it is initialised. The completion callback
        /// redraws the screen for the purchased theme.
        /// </summary>
        public void PurchaseWorld()
        {
            if (!FlipperIAPManager.Instance.IAPInitialised) { return; }
            FlipperIAPManager.Instance.PurchaseWorld(flipperManager.CurrentLevelTheme, PurchaseWorldComplete);
        }

        public void PurchaseWorldPack()
        {
            if (!FlipperIAPManager.Instance.IAPInitialised) { return; }
            FlipperIAPManager.Instance.PurchaseWorldPack(flipperManager.CurrentLevelTheme, PurchaseWorldPackComplete);
        }

        /// <summary>
        /// The pack callback carries no theme, so the currently shown theme is redrawn.
        /// </summary>
        private void PurchaseWorldPackComplete()
        {
            PurchaseWorldComplete(flipperManager.CurrentLevelTheme);
        }

        private void PurchaseWorldComplete(FlipperLevelManager.LevelTheme theme)
        {
            UpdateWorldSelect((int)theme, false, true);
        }

        /// <summary>
        /// Hides and locks the pause menu and this screen's buttons, which also stops input
        /// updates. It then asks FlipperManager to load level select and sends the character toward
        /// its destination.
        /// </summary>
        public void EnterWorld()
        {
            uiInstance.ScreenMenu.HideMenu(false);
            uiInstance.ScreenMenu.SetMenuButtonEnabled(false);
            SetButtonsInteractable(false);
            flipperManager.LoadLevelSelect();
            MoveCharacterToDestination();
        }

        public void PlayGameIntroCutscene()
        {
            flipperManager.PlayIntroCutscene();
        }

        /// <summary>
        /// Display the world select UI in the desired world.
        /// </summary>
        public void Display()
        {
            // Only runs once FlipperManager has a current level. Otherwise nothing is shown and no
            // entry coroutine starts, so displayCoroutine stays null.
            if (flipperManager.CurrentLevel) {
                uiInstance.ScreenMenu.SetMenuButtonEnabled(true);
                //Set world characters up
                worldCharacters = flipperManager.worldMenuCharacters;
                if (null != worldCharacters[(int)flipperManager.CurrentLevelTheme]) {
                    worldCharacters[(int)flipperManager.CurrentLevelTheme].SetActive(true);
                }
                // Stored so that input and world changes wait until the entry animation ends.
                displayCoroutine = StartCoroutine(DisplayWorldSelect());
            }
        }

        /// <summary>
        /// Toggles the purchase, play and world title buttons along with the arrows.
        /// </summary>
        public void SetButtonsInteractable(bool interactable)
        {
            buttonPurchaseWorld.interactable = interactable;
            buttonContinueWithTrailers.interactable = interactable;
            worldText.GetComponent<Button>().interactable = interactable;
            SetArrowButtonsInteractable(interactable);
        }

        /// <summary>
        /// The next arrow is available only for theme indices below 3, and the previous arrow only
        /// above 0; at theme 0 only next can be enabled. Unavailable arrows get a fully transparent
        /// disabled colour so they vanish, while available but disabled arrows keep an opaque one
        /// and stay visible. Disabling also unregisters from per-frame updates, so swipes and
        /// controller input stop until the buttons are re-enabled.
        /// </summary>
        private void SetArrowButtonsInteractable(bool interactable)
        {
            int worldInt = (int)flipperManager.CurrentLevelTheme;
            bool nextWorldAvailable = worldInt < 3;
            bool prevWorldAvailable = worldInt > 0;
            nextWorldButton.interactable = interactable ? nextWorldAvailable : false;
            prevWorldButton.interactable = interactable ? prevWorldAvailable : false;
            //Make sure they are visible only if interactable
            nextWorldButton.colors = ChangeAlphaOfDisabledColourBlock(nextWorldButton.colors, nextWorldAvailable ? 1: 0);
            prevWorldButton.colors = ChangeAlphaOfDisabledColourBlock(prevWorldButton.colors, prevWorldAvailable ? 1 : 0);
            //Assist update in locking/unlocking inputs (due to inputblocking system)
            if (interactable) { BritetoBehaviourManager.AddUpdate(this); }
            else { BritetoBehaviourManager.RemoveUpdate(this); }
        }

        /// <summary>
        /// ColorBlock is a struct, so the changed copy is returned and must be assigned back to the
        /// button's colors.
        /// </summary>
        private ColorBlock ChangeAlphaOfDisabledColourBlock(ColorBlock colorBlock, float desiredAlpha)
        {
            Color desiredColour = colorBlock.disabledColor;
            desiredColour.a = desiredAlpha;
            colorBlock.disabledColor = desiredColour;
            return colorBlock;
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// Plays the animator state named after the theme enum value, so the controller needs a
        /// state with each theme's exact name. Without an animator, the title is left as it is.
        /// </summary>
        private void DisplayWorldTitle(FlipperLevelManager.LevelTheme world)
        {
            if (null != myAnimator) {
                myAnimator.Play(world.ToString());
            }
        }

        /// <summary>
        /// Waits until the camera coroutine reports arrival, then decides where the character
        /// starts. The first time, it is dropped beside the slot centre. Otherwise, if it is more
        /// than 10% of the screen width past the left or right edge, it is teleported to a fixed
        /// distance from the centre on that side. It then walks to its destination, and every world
        /// character except the current one is switched off.
        /// </summary>
        private IEnumerator TeleportFoxIfOffscreenOnCameraArrival(float midPoint,Vector3 characterDestination,bool teleportFoxOnScreen)
        {
            //Wait until camera transition is done, so that we can check if the character is within screen or not
            yield return StartCoroutine(flipperManager.smoothCamera.WaitCameraArrivesAtTarget(2f));

            Character playerCharacter = flipperManager.PlayerCharacter;
            // The viewport position is sampled before the one-frame wait below.
            Vector3 characterViewportPoint = Camera.main.WorldToViewportPoint(playerCharacter.transform.position);
            // Local distance from the centre that shadows the class constant: 10 - 4 = 6 units
            // when teleportFoxOnScreen is true, and 10 + 4 = 14 when false.
            float offscreenBuffer = WORLD_SELECT_BASE_LEVEL_HALFWIDTH + (teleportFoxOnScreen ? -(WORLD_SELECT_BASE_LEVEL_HALFWIDTH * 0.4f) : WORLD_SELECT_BASE_LEVEL_HALFWIDTH*0.4f);

            yield return null;

            if (!WorldSelectCharacterPositioned) {
                WorldSelectCharacterPositioned = true;
                // The world position at height 4 is converted to level array coordinates and moved
                // 2 array units left. The destination becomes the world position of that cell, so
                // the walk target is the landing spot.
                Vector2 teleportPosition = new Vector2(midPoint, 4);
                //Convert to level pos
                teleportPosition = flipperManager.CurrentLevel.WorldPosToLevelArrayPos(teleportPosition) + Vector2.left*2f;
                playerCharacter.TeleportFoxToLocation(teleportPosition);
                characterDestination = flipperManager.CurrentLevel.LevelArrayToWorldPosition(teleportPosition);
            }
            //Fox is offscreen to the left
            else if (characterViewportPoint.x < -0.1f) {
                Vector2 teleportPosition = new Vector2(midPoint - offscreenBuffer, 4);
                //Convert to level pos
                teleportPosition = flipperManager.CurrentLevel.WorldPosToLevelArrayPos(teleportPosition);
                playerCharacter.KillAllAnimations();
                playerCharacter.TeleportFoxToLocation(teleportPosition);
            }
            //Fox is off screen to the right
            else if (characterViewportPoint.x > 1.1f) {
                Vector2 teleportPosition = new Vector2(midPoint + offscreenBuffer, 4);
                //Convert to level pos
                teleportPosition = flipperManager.CurrentLevel.WorldPosToLevelArrayPos(teleportPosition);
                playerCharacter.KillAllAnimations();
                playerCharacter.TeleportFoxToLocation(teleportPosition);
                // When entering from the right, the target moves one half width to 5 units right
                // of the centre instead of 5 left. For example, midpoint 50 gives 55 rather than
                // 45.
                characterDestination.x += WORLD_SELECT_BASE_LEVEL_HALFWIDTH;
            }
            playerCharacter.SetEndDestination(characterDestination,false,false,3,3);

            FlipperLevelManager.LevelTheme theme = flipperManager.CurrentLevelTheme;
            // This also deactivates the world left behind, which UpdateWorldSelect does not do.
            for (int i = 0; i < worldCharacters.Length; i++) {
                if (null != worldCharacters[i]) {
                    worldCharacters[i].SetActive((int)theme == i);
                }
            }
        }

        

        /// <summary>
        /// Animate the world UI onto the screen
        /// </summary>
        /// <returns>Add to coroutine</returns>
        private IEnumerator DisplayWorldSelect()
        {
            // Runs first so the buttons are laid out for this world, including the continue
            // button's x, before their target positions are captured.
            UpdateWorldSelect((int)flipperManager.CurrentLevelTheme,true);

            //Move stuff off screen
            FlipperEffectManager.TransformData.TransitionType effectTransitionType = FlipperEffectManager.TransformData.TransitionType.Smooth;

            // These are the final positions the elements slide back to; each is first placed 500
            // units below.
            Vector3 purchaseBtnPosition = buttonPurchaseWorld.transform.localPosition;
            Vector3 enterWorldBtnPosition = buttonContinueWithTrailers.transform.localPosition;
            Vector3 badgesPosition = badgesHolder.localPosition;
            Vector2 nextStartPos = new Vector2(offscreenBufferWidth, nextWorldBtnPosition.y);
            Vector2 prevStartPos = new Vector2(-offscreenBufferWidth, prevWorldBtnPosition.y);
            nextWorldArrow.anchoredPosition = nextStartPos;
            prevWorldArrow.anchoredPosition = prevStartPos;

            buttonPurchaseWorld.transform.localPosition = new Vector3(purchaseBtnPosition.x, -offscreenBuffer);
            buttonContinueWithTrailers.transform.localPosition = new Vector3(enterWorldBtnPosition.x, -offscreenBuffer);
            badgesHolder.localPosition = new Vector3(badgesPosition.x, -offscreenBuffer);

            float moveDuration = 0.15f;

            // Only the badge move is awaited before the arrows and version text start animating
            // in.
            FlipperEffectManager.MoveTo(this, buttonPurchaseWorld.gameObject, purchaseBtnPosition, moveDuration, effectTransitionType);
            FlipperEffectManager.MoveTo(this, buttonContinueWithTrailers.gameObject, enterWorldBtnPosition, moveDuration, effectTransitionType,null,true,0.1f);
            yield return FlipperEffectManager.MoveTo(this, badgesHolder.gameObject, badgesPosition, moveDuration, effectTransitionType, null, true, 0.15f);


            moveDuration = moveDelayTime;
            //Fade in version text
            TransitionManager.StartTransition(col => versionNumberText.color = (Color)col, new object[] { Color.clear, versionTextColor }, moveDuration, TransitionCurve.SineCurve_EaseOut);

            //Lerp back in nav arrows
            TransitionManager.StartTransition(pos => nextWorldArrow.anchoredPosition = (Vector2)pos, new object[] { nextStartPos, nextWorldBtnPosition }, moveDuration, TransitionCurve.LinearCurve);
            // Both arrows run for the same time, so awaiting the previous-world arrow covers both.
            yield return TransitionManager.StartTransition(pos => prevWorldArrow.anchoredPosition = (Vector2)pos, new object[] { prevStartPos, prevWorldBtnPosition }, moveDuration, TransitionCurve.LinearCurve);

            // Clearing this reopens swipes and world changes.
            displayCoroutine = null;
        }
        #endregion

        #region Inputs
        public void OnDrag()
        {
            Debug.Log("Drag? ");
        }
        #endregion

        #region QuitGame
        /// <summary>
        /// Set the overlay confirming that the player wants to close the game and 
        /// lock the UI whilst so.
        /// </summary>
        public void DisplayQuitGameConfirm()
        {
            StartCoroutine(DisplayQuitGameConfirmCoroutine());
        }

        /// <summary>
        /// Turn off the quit game screen
        /// </summary>
        public void HideQuitGameConfirm()
        {
            StartCoroutine(HideQuitGameConfirmCoroutine());
        }

        public void QuitGame()
        {
            Application.Quit();
        }

        /// <summary>
        /// Locks the pause menu button and hides the menu if it is open. The overlay then fades in
        /// over 0.15 s while the panel slides from 600 units up to its resting place over 0.2 s.
        /// Its buttons stay non-interactable until the slide ends, so a press cannot land
        /// mid-animation. With a controller active, the first child button is then selected.
        /// </summary>
        private IEnumerator DisplayQuitGameConfirmCoroutine()
        {
            uiInstance.ScreenMenu.SetMenuButtonEnabled(false);
            if (uiInstance.ScreenMenu.IsMenuVisible) {
                uiInstance.ScreenMenu.HideMenu(false);
            }
            quitGameScreenOverlay.color = Color.clear;
            Vector2 startPos = new Vector2(0, 600);
            quitGameScreenBackground.anchoredPosition = startPos;
            quitGameScreen.SetActive(true);
            //Disable buttons
            Button[] quitButtons = quitGameScreenBackground.GetComponentsInChildren<Button>();
            for (int i = 0; i < quitButtons.Length; i++) { quitButtons[i].interactable = false; }

            TransitionManager.StartTransition(col => quitGameScreenOverlay.color = (Color)col, new object[] { Color.clear, quitGameOverlayColor }, 0.15f, TransitionCurve.LinearCurve);
            yield return TransitionManager.StartTransition(pos => quitGameScreenBackground.anchoredPosition = (Vector2)pos, new object[] { startPos, Vector2.zero }, moveDelayTime, TransitionCurve.LinearCurve);
            //Enable Buttons
            for (int i = 0; i < quitButtons.Length; i++) { quitButtons[i].interactable = true; }
            UI.SelectedObject = null;
            if (flipperManager.ControllerActive) { quitButtons[0].Select(); }
        }

        /// <summary>
        /// Reverses the display: the buttons are locked, the overlay fades out and the panel slides
        /// back up to y 600. Only after the slide is the screen deactivated and the menu button
        /// re-enabled, which is when UpdateSwipes and UpdateControllerButtons return to world
        /// navigation.
        /// </summary>
        private IEnumerator HideQuitGameConfirmCoroutine()
        {
            Vector2 endPos = new Vector2(0, 600);

            //Disable buttons
            Button[] quitButtons = quitGameScreenBackground.GetComponentsInChildren<Button>();
            for (int i = 0; i < quitButtons.Length; i++) { quitButtons[i].interactable = false; }

            TransitionManager.StartTransition(col => quitGameScreenOverlay.color = (Color)col, new object[] { quitGameOverlayColor, Color.clear }, 0.15f, TransitionCurve.LinearCurve);
            yield return TransitionManager.StartTransition(pos => quitGameScreenBackground.anchoredPosition = (Vector2)pos, new object[] { Vector2.zero, endPos }, moveDelayTime, TransitionCurve.LinearCurve);
            UI.SelectedObject = null;
            quitGameScreen.SetActive(false);
            uiInstance.ScreenMenu.SetMenuButtonEnabled(true);
        }
        #endregion

        /// <summary>
        /// Reacts only to switching onto a controller while no messages show. If the quit overlay
        /// is open, its first child button gets focus so the controller can act on it.
        /// </summary>
        public void SetUsingController(bool usingController)
        {
            if (!usingController || uiInstance.ScreenMessages.DisplayingMessages) { return; }

            if (quitGameScreen.activeSelf) {
                Button button = quitGameScreenBackground.GetComponentInChildren<Button>();
                if (button) { button.Select(); }
            }
        }

        /// <summary>
        /// Repeats the teleport coroutine's off-screen checks without waiting for the camera,
        /// always using the 14-unit distance. A character more than 10% past either screen edge is
        /// teleported to centre ± 14 at height 4. It then walks to 5 units left of the centre, or 5
        /// right when it came from the right.
        /// </summary>
        public void MoveCharacterToDestination()
        {
            //Check if we need to move them to the end destination
            float worldSelectMidPoint = GetWorldDisplayMidPoint((int)flipperManager.CurrentLevelTheme);
            //Move character
            Character playerCharacter = flipperManager.PlayerCharacter;
            Vector3 characterViewportPoint = Camera.main.WorldToViewportPoint(playerCharacter.transform.position);
            Vector3 characterDestination = playerCharacter.transform.position;
            characterDestination.x = worldSelectMidPoint - WORLD_SELECT_BASE_LEVEL_HALFWIDTH / 2;

            // 10 + 4 = 14 units from the slot centre.
            float offscreenBuffer = WORLD_SELECT_BASE_LEVEL_HALFWIDTH + WORLD_SELECT_BASE_LEVEL_HALFWIDTH*0.4f;
            //Fox is offscreen to the left
            if (characterViewportPoint.x < -0.1f) {
                Vector2 teleportPosition = new Vector2(worldSelectMidPoint - offscreenBuffer, 4);
                teleportPosition = flipperManager.CurrentLevel.WorldPosToLevelArrayPos(teleportPosition);
                playerCharacter.KillAllAnimations();
                playerCharacter.TeleportFoxToLocation(teleportPosition);
            }
            //Fox is off screen to the right
            else if (characterViewportPoint.x > 1.1f) {
                Vector2 teleportPosition = new Vector2(worldSelectMidPoint + offscreenBuffer, 4);
                //Convert to level pos
                teleportPosition = flipperManager.CurrentLevel.WorldPosToLevelArrayPos(teleportPosition);
                playerCharacter.KillAllAnimations();
                playerCharacter.TeleportFoxToLocation(teleportPosition);
                characterDestination.x += WORLD_SELECT_BASE_LEVEL_HALFWIDTH;
            }
            playerCharacter.SetEndDestination(characterDestination, false, false, 3, 3);
        }
    }
}//End of namespace
