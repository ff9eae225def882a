/*
 * Runs the level-select screen for the current world theme. Awake builds four fixed pages of
 * fifteen level buttons in a 5×3 grid and records their resting positions. UpdateLevelSelect then
 * sets each button's lock, ad, badge and present state from save data. Page changes come from the
 * arrow buttons, swipes or controller input. They go through IncrementLevelSelect, which wraps the
 * page index and starts a slide-and-fade coroutine, and the isTransitioning flag blocks
 * overlapping page changes. Showing the screen flies the buttons in from offscreen. An optional
 * intro cutscene hides the buttons, plays the character animations and then restores the screen
 * the same way. SetButtonsInteractable is the one switch for interaction, per-frame input and the
 * idle badge animation.
 */
using System.Collections;
using System.Collections.Generic;

namespace Briteto
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class ScreenLevelSelect : BritetoBehaviour
    {
        #region Consts

        /// <summary>
        /// Must equal NUM_COLUMNS × NUM_ROWS. Button lookup everywhere is page × LEVELS_PER_PAGE +
        /// slot, so the slot and column arithmetic only holds while fifteen buttons fill exactly
        /// three rows of five.
        /// </summary>
        private const int LEVELS_PER_PAGE = 15;
        /// <summary>
        /// Budget of not-yet-finished levels that UpdateLevelSelect leaves open. For example, if
        /// levels 1–5 are finished, 6 has an unfinished record and 7 and 8 have no data, then
        /// levels 6, 7 and 8 use up the budget of 3. Level 9 onward, with no data, shows as Locked.
        /// </summary>
        private const int AVAILABLE_UNCOMPLETE_LEVELS = 3;
        /// <summary>
        /// Transition style used for every fly-in move in ShowLevelSelectCoroutine.
        /// </summary>
        private const FlipperEffectManager.TransformData.TransitionType TRANSITION_SMOOTH = FlipperEffectManager.TransformData.TransitionType.Smooth;
        private const string UI_CUTSCENE_NAME_FORMAT = "Cutscenes/{0}/IntroUICutscene_{0}";
        private const int NUM_COLUMNS = 5;
        private const int NUM_ROWS = 3;
        /// <summary>
        /// Seconds between repeated slot or page steps while the horizontal menu axis is held past
        /// the threshold.
        /// </summary>
        private const float DELAY_TIME_CONTROLLER_PAGE_INCREMENT = 0.8f;

        #endregion

        #region Variables

        #region Public

        [Header("Init Properties")]
        public Button ButtonLevelSelectNext;
        public Button ButtonLevelSelectPrev;
        public Button ButtonPartyRoom;
        public Button ButtonWorldSelectLogo;
        public Button ResetProfileButton;
        public Button ButtonReturnToWorldSelect;

        /// <summary>
        /// Vertical offset alternated per button when the buttons are built: odd slots get
        /// +heightJitter and even slots get −heightJitter.
        /// </summary>
        public float heightJitter = 1.0f;

        public GameObject LevelSelectButtonPrefab;

        /// <summary>
        /// World-space distance along +x from the player at which PositionWorldCharacter places the
        /// world character.
        /// </summary>
        public float worldCharacterDistanceFromPlayer = 14.0f;

        /// <summary>
        /// Filled at runtime by InitialiseLevelSelectButtons, which is why it is hidden from the
        /// inspector. It holds one GameObject per fifteen buttons, and each page carries a
        /// GridLayoutGroup and a CanvasGroup.
        /// </summary>
        [HideInInspector]       
        public GameObject[] LevelSelectPages;

        // World properties
        [Header("References")]
        public RectTransform worldSelect;
        /// <summary>
        /// Indexed by the integer value of the current level theme in ShowLevelSelectCoroutine, so
        /// it needs an entry for every theme that can be shown.
        /// </summary>
        public Sprite[] worldBackgrounds;
        public Transform partyRoomBalloons;


        [Header("Particles")]
        public ParticleSystem LevelUncompletedBadgeParticleEffect;
        public ParticleSystem CoinsUncollectedBadgeParticleEffect;
        public ParticleSystem ParUnbeatenBadgeParticleEffect;

        public Image worldBackground;
        public Text WorldTitle;
        public Gradient worldTitleGradient;
        public Shadow worldTitleShadow;

        // Level Select Button Values
        public float cellWidth = 118.0f;
        /// <summary>
        /// cellWidth, cellHeight and the two spacing values feed each page's GridLayoutGroup and
        /// also set the page rect size when the buttons are built.
        /// </summary>
        public float cellHeight = 145.0f;
        public float spacingWidth = 10.0f;
        public float spacingHeight = 10.0f;

        // Level select page
        private int levelSelectCurrentPage = 0;
        /// <summary>
        /// One entry per world, indexed by the integer value of the theme in
        /// IsLevelIndexBelowThresholdForAds. A level index at or below its world's entry counts as
        /// below the threshold.
        /// </summary>
        private static readonly int[] LevelsWithoutAds = new int[] { 10, 9, 5, 5 };
        /// <summary>
        /// Resting local position of every page. Page transitions slide pages away from it and back
        /// to it, and UpdateLevelSelect restores the current page to it.
        /// </summary>
        private static Vector3 PAGE_START_LOCAL_POSITION = new Vector3(0.0f, -10.0f, 0.0f);

        /// <summary>
        /// Counts down in UpdateControllerButtons. A held stick produces at most one step each time
        /// it reaches zero.
        /// </summary>
        public float controllerInputDelayTimer = 0;

        /// <summary>
        /// Are we transitioning levels?
        /// </summary>
        private bool isTransitioning = false;

        // Level select button specific vars
        private UILevelSelectButton[] levelSelectButtons;


        // Button Properties
        private Vector3 nextPageBtnPos;
        private Vector3 prevPageBtnPos;
        /// <summary>
        /// Local positions of the first fifteen buttons as they stand at the end of Awake.
        /// ShowLevelSelectCoroutine sends slot k of whichever page is current back to entry k,
        /// which relies on every page sharing the same layout.
        /// </summary>
        private Vector3[] buttonPositions = new Vector3[LEVELS_PER_PAGE];
        /// <summary>
        /// Resting anchored position of the world-select button. SetButtonsOffscreen pushes it
        /// down, and ShowLevelSelectCoroutine slides it back here.
        /// </summary>
        private Vector2 worldSelectBtnPos;

        // Cutscene stuff
        private GameObject worldCharacter;
        /// <summary>
        /// Non-null while the intro cutscene runs. While it is set, UpdateScript ignores swipes and
        /// controller input, and PlayIntroCutscene refuses to start a second cutscene. Only the end
        /// of EndIntroCutscene clears it.
        /// </summary>
        private Coroutine introCoroutine;
        /// <summary>
        /// Handle to the idle badge animation, kept so StopAnimatingButtons can halt it before
        /// another one starts.
        /// </summary>
        private Coroutine animateButtonCoroutine;
        private SkipFingerDisplay skipCutsceneDisplay;
        /// <summary>
        /// Holds the loaded prefabs at first. Each entry is then replaced in place by its instance,
        /// so EndIntroCutscene can destroy exactly the instances.
        /// </summary>
        private GameObject[] cutsceneChatBubbles;
        /// <summary>
        /// Captured in Awake with the default GetComponentsInChildren, which skips inactive
        /// objects. The level buttons are left out, because InitialiseLevelSelectButtons has
        /// already deactivated their pages.
        /// </summary>
        private Button[] childButtons;

        // Party room tutorial
        private TutorialHand tutorialHand;

        // Swipes
        private Vector2 startTouchPos;
        /// <summary>
        /// Seconds left in which a mouse or touch release still counts as a swipe.
        /// </summary>
        private float swipeTimer = 0;

        // Reference to main UI screen
        private UI uiInstance;


        /// <summary>
        /// Copy of UI.SelectedObject taken in LateUpdateScript. Controller handling in the next
        /// update therefore works from the selection as it stood at the end of the previous frame.
        /// </summary>
        private GameObject selectedBtn;
        /// <summary>
        /// Selection saved when the intro cutscene starts. SelectButtonOnCurrentPage restores it
        /// once, instead of choosing a slot, and then clears it.
        /// </summary>
        private GameObject selectedLevelBeforeCutscene;
		/// <summary>
		/// Slot to select on the next page: −1 means none. Controller edge wrapping sets it just
		/// before invoking a page button, and IncrementLevelSelect consumes it and resets it to −1.
		/// </summary>
		private int overrideSelectedButtonIndex = -1;

        /// <summary>
        /// Within this class it is only ever set, to true, in OnEnable.
        /// </summary>
        public bool LeavingLevelSelect { get; set; }

        #endregion

        #endregion

        #region Initialisation
        /// <summary>
        /// Initialisation
        /// </summary>
        public void Awake()
        {
            // With a zero anchored position and sizeDelta, the rect covers exactly the area
            // spanned by its anchors.
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            // Cached for Start, the update methods and the cutscene code, so UI.Instance must
            // already exist when this Awake runs.
            uiInstance = UI.Instance;

            // Level Select Buttons
            InitialiseLevelSelectButtons();

            #region Button Positions
            // Set level select button page positions
            nextPageBtnPos = ButtonLevelSelectNext.transform.localPosition;
            prevPageBtnPos = ButtonLevelSelectPrev.transform.localPosition;

            // Set worldSelectBtnPosition
            worldSelectBtnPos = worldSelect.GetComponent<RectTransform>().anchoredPosition;

            // Set max particles for level completion badge effects (PER LEVEL SELECT BUTTON)
            LevelUncompletedBadgeParticleEffect.maxParticles = LEVELS_PER_PAGE;
            CoinsUncollectedBadgeParticleEffect.maxParticles = LEVELS_PER_PAGE;
            ParUnbeatenBadgeParticleEffect.maxParticles = LEVELS_PER_PAGE;
            #endregion

            // Init button positions
            for (int i = 0; i < LEVELS_PER_PAGE; ++i)
            {
                // Reads buttons 0–14, the first page. It depends on InitialiseLevelSelectButtons
                // having filled the array earlier in this Awake.
                buttonPositions[i] = levelSelectButtons[i].transform.localPosition;
            }

            // Hook up Party Room button functionality
            ButtonPartyRoom.onClick.AddListener(() =>
            {
                // Clicking marks the party room as visited, ends any tutorial hand, disables this
                // screen's buttons and asks the UI to load the room.
                LoadPartyRoom();
            });

            // Runs after the button pages exist and are deactivated, which is why the level
            // buttons are missing from this list.
            childButtons = GetComponentsInChildren<Button>();
        }

        /// <summary>
        /// First frame update
        /// </summary>
        public void Start()
        {
            // Start display the party room button tutorial if necessary
            if (!SaveGameManager.Active.PartyRoomButtonPressed)
            {
                // The hand is only offered while the party room button has never been pressed and
                // the theme is not World_00. For World_00, UpdateLevelSelect hides the party room
                // button.
                if(FlipperManager.Instance.CurrentLevelTheme != FlipperLevelManager.LevelTheme.World_00)
                {
                    GameObject tutorialHandObj = Resources.Load<GameObject>(Tutorial.RESOURCES_PATH_TO_HAND);
                    if(tutorialHandObj != null)
                    {
                        tutorialHandObj = Instantiate(tutorialHandObj);
                        // Dividing by the UI root's scale cancels the scale the hand inherits once
                        // it is parented under the button. Parenting with worldPositionStays true
                        // keeps the world transform, and the local scale is then overwritten with
                        // this value.
                        float scale = tutorialHandObj.transform.localScale.x / uiInstance.transform.localScale.x;
                        tutorialHandObj.transform.SetParent(ButtonPartyRoom.transform, true);
                        tutorialHandObj.transform.localScale = new Vector3(scale, scale, scale);
                        HelperFunctions.SetLayerRecursively(tutorialHandObj, "3DUI");
                        tutorialHand = tutorialHandObj.GetComponent<TutorialHand>();

                        // DestroyTutorialHand is passed as the completion callback, so the hand
                        // object is removed once the tap tutorial finishes.
                        tutorialHand.StartTapTutorial(Vector3.zero, DestroyTutorialHand);
                        tutorialHandObj.transform.localPosition = Vector3.zero; // reset position, so its at the center of the button
                    }
                }
            }
        }

        /// <summary>
        /// Per update
        /// </summary>
        public override void UpdateScript()
        {
			// Swipes and controller input are ignored while screen messages are up or the intro
			// cutscene coroutine is running.
			if(!uiInstance.ScreenMessages.DisplayingMessages && introCoroutine == null)
			{
                UpdateSwipes();
                UpdateControllerButtons();
			}
        }

        /// <summary>
        /// OnLateUpdate
        /// </summary>
        public override void LateUpdateScript()
        {
            // Runs after the frame's input and selection changes, giving UpdateControllerButtons a
            // stable selection to read next frame.
            selectedBtn = UI.SelectedObject;
        }

        private void UpdateSwipes()
        {
            #region Swiping to switch levels
            // Swipe to go to prev / next page
            if (Input.GetMouseButtonDown(0))
            {
                // A press opens a window of UI.SWIPE_TIME seconds. A release after the window has
                // closed is ignored, so slow drags do not page.
                swipeTimer = UI.SWIPE_TIME;
                startTouchPos = Input.mousePosition;
            }
            if (swipeTimer > 0)
            {
                swipeTimer -= Time.deltaTime;
                if (Input.GetMouseButtonUp(0))
                {
                    Vector2 currentTouchPos = Input.mousePosition;
                    Vector2 distance = currentTouchPos - startTouchPos;
                    // Get rid of vertical distance
                    distance.y = 0;

                    // Only the horizontal drag is compared, and as a squared length.
                    // UI.SWIPE_THRESHOLD is therefore in squared screen pixels.
                    if (distance.sqrMagnitude > UI.SWIPE_THRESHOLD)
                    {
                        // Swipes do nothing when no ad instance exists or while the ad waiting
                        // screen is showing.
                        if (BritetoAds.Instance != null && BritetoAds.Instance.waitingScreen.activeSelf==false)
                        {
                            // A rightward drag (positive dot with Vector2.right) invokes the
                            // previous-page button when it is active and interactable. A leftward
                            // drag falls through to the next-page button.
                            if (Vector2.Dot(distance, Vector2.right) > 0 && ButtonLevelSelectPrev.interactable && ButtonLevelSelectPrev.gameObject.activeSelf)
                            {
                                ButtonLevelSelectPrev.onClick.Invoke();
                            }
                            else if (ButtonLevelSelectNext.interactable && ButtonLevelSelectNext.gameObject.activeSelf)
                            {
                                ButtonLevelSelectNext.onClick.Invoke();
                            }
                        }
                    }
                    // Any release inside the window closes it, whether or not the drag was long
                    // enough.
                    swipeTimer = 0;
                }
            }
            #endregion
        }

        private void UpdateControllerButtons()
        {
            // The delay counts down every update, even on frames where another branch handles the
            // input.
            if (controllerInputDelayTimer > 0)
            {
                controllerInputDelayTimer -= Time.deltaTime;
            }

            // The axis is read once. Only the branch at the end of the chain below uses it.
            float h = FlipperInput.GetAxis("MenuHorizontal");

            // Cancel
            if (FlipperInput.GetButtonDown("Cancel"))
            {
                // The else-if chain lets at most one action fire per frame. The order of priority
                // is cancel, next page, previous page, party room, then stick movement.
                ButtonReturnToWorldSelect.onClick.Invoke();
            }

            // Next Page
            else if (FlipperInput.GetButtonDown("NextMenuPage"))
            {
                ButtonLevelSelectNext.onClick.Invoke();
            }

            // Prev Page 
            else if (FlipperInput.GetButtonDown("PreviousMenuPage"))
            {
                ButtonLevelSelectPrev.onClick.Invoke();
            }

            // Party Room
            else if (FlipperInput.GetButtonDown("OpenPartyRoom") && FlipperManager.Instance.CurrentLevelTheme != FlipperLevelManager.LevelTheme.World_00)
            {
                // For World_00 the party room input is ignored, matching the hidden party room
                // button there.
                ButtonPartyRoom.onClick.Invoke();
            }

            // Next / Prev level
            else if (Mathf.Abs(h) > 0.9f && controllerInputDelayTimer <= 0)
            {
                // The delay restarts before the selection is checked. A held stick with no level
                // button selected still waits out the full delay before it is tried again.
                controllerInputDelayTimer = DELAY_TIME_CONTROLLER_PAGE_INCREMENT;

                // Unity's GameObject truth test is false for null or destroyed objects. Non-level
                // selections yield null and do nothing here.
                UILevelSelectButton selectableComp = selectedBtn ? selectedBtn.GetComponent<UILevelSelectButton>() : null;

                if (null != selectableComp)
                {
                    // LevelIndex is the global zero-based index. Because fifteen is a multiple of
                    // five, its column equals the slot's column on the page.
                    int currentButtonColumn = selectableComp.LevelIndex % NUM_COLUMNS;
                    // The slots of every page this world uses, the last one's hidden slots included.
                    int pageSpan = (int)Mathf.Ceil(FlipperManager.Instance.LevelCount / (float)LEVELS_PER_PAGE) * LEVELS_PER_PAGE;
                    // get dir of input, disregard 0 component
                    int inputDirection = Mathf.RoundToInt(h / Mathf.Abs(h));
                    // if on first element in the row and the user wishes to go left then invoke the next page, 
                    // with focus on the last element
                    if (currentButtonColumn == 0 && inputDirection == -1)
                    {
                        // Moving back eleven places (two rows plus one) reaches the same row's
                        // last column on the previous page. For example, slot 10 on page 1 is
                        // index 25, and 25 − 11 = 14, which is row 2, column 4 of page 0. The
                        // result goes through WrapInt over pageSpan before % LEVELS_PER_PAGE keeps
                        // only the slot.
                        overrideSelectedButtonIndex = HelperFunctions.WrapInt(selectableComp.LevelIndex - (NUM_COLUMNS * 2 + 1), 0, pageSpan) % LEVELS_PER_PAGE;

                        ButtonLevelSelectPrev.onClick.Invoke();
                    }
                    // if on last element in the row and the user wishes to go right then invoke the next page, 
                    // with focus on the first element
                    else if (selectableComp.LevelIndex % NUM_COLUMNS == (NUM_COLUMNS-1) && inputDirection == 1)
                    {
                        // Moving forward eleven places reaches the same row's first column on the
                        // next page. For example, slot 4 on page 0 is index 4, and 4 + 11 = 15,
                        // which is slot 0 of page 1. The next IncrementLevelSelect call reads this
                        // slot.
                        overrideSelectedButtonIndex = HelperFunctions.WrapInt(selectableComp.LevelIndex + (NUM_COLUMNS * 2 + 1), 0, pageSpan) % LEVELS_PER_PAGE;

                        ButtonLevelSelectNext.onClick.Invoke();
                    }

                }
            }

        }

        /// <summary>
        /// Completion callback for the tap tutorial. Clearing the reference stops LoadPartyRoom
        /// from ending a tutorial whose hand is already gone.
        /// </summary>
        private void DestroyTutorialHand()
        {
            if (null != tutorialHand)
            {
                Destroy(tutorialHand.gameObject);
            }

            tutorialHand = null;
        }

        private void LoadPartyRoom()
        {
            // Set before loading, so later visits skip the tutorial hand in Start.
            SaveGameManager.Active.PartyRoomButtonPressed = true;

            if (null != tutorialHand)
            {
                tutorialHand.EndTutorial();
            }

            // Disabling buttons also stops the badge animation and unregisters the per-frame
            // update, so no input reaches this screen while the room loads.
            SetButtonsInteractable(false);

            uiInstance.LoadPartyRoom(false, false);
        }

        private void InitialiseLevelSelectButtons()
        {
            // Always sixty buttons (four pages), whatever the world's level count.
            // UpdateLevelSelect hides the buttons past the current world's LevelCount.
            int levelCount = LEVELS_PER_PAGE * 4;
            levelSelectButtons = new UILevelSelectButton[levelCount];

            // Both operands are integers, so this is 60 / 15 = 4 computed before Ceil, and the
            // Ceil has nothing to round.
            int numPages = (int)Mathf.Ceil(levelCount / LEVELS_PER_PAGE);
            LevelSelectPages = new GameObject[numPages];
            float yPos = 0.0f;
            for (int p = 0; p < numPages; ++p)
            {
                LevelSelectPages[p] = new GameObject();
                LevelSelectPages[p].name = "LevelSelectPage_" + p;
                LevelSelectPages[p].transform.SetParent(transform);
                // Sibling index 0 draws each page behind the screen's other children. Each new
                // page is inserted ahead of the previous ones.
                LevelSelectPages[p].transform.SetSiblingIndex(0);
                LevelSelectPages[p].transform.localScale = Vector3.one;
                LevelSelectPages[p].layer = gameObject.layer;

                // Set up grid layout group
                GridLayoutGroup gridLayout = LevelSelectPages[p].AddComponent<GridLayoutGroup>();
                // FadeLevelSelectInOut and UpdateLevelSelect drive this CanvasGroup's alpha and
                // interactable flag during page changes.
                LevelSelectPages[p].AddComponent<CanvasGroup>();

                gridLayout.cellSize = new Vector2(cellWidth, cellHeight);
                gridLayout.spacing = new Vector2(spacingWidth, spacingHeight);
                gridLayout.startAxis = GridLayoutGroup.Axis.Horizontal;
                RectTransform layoutRect = gridLayout.GetComponent<RectTransform>();
                // With the default values the page is 5×118 + 4×10 = 630 wide and 3×145 + 2×10 =
                // 455 tall.
                layoutRect.sizeDelta = new Vector2(NUM_COLUMNS * cellWidth + (NUM_COLUMNS - 1) * spacingWidth, NUM_ROWS * cellHeight + (NUM_ROWS - 1) * spacingHeight); // 3 rows || 5 columns
                layoutRect.localPosition = PAGE_START_LOCAL_POSITION;

                // The first global index on this page. Navigation links are limited to indices at
                // or above it, so navigation never crosses into the previous page.
                int pageStartIndex = p * LEVELS_PER_PAGE;
                for (int i = 0; i < LEVELS_PER_PAGE; ++i)
                {
                    int levelIndex = (p * LEVELS_PER_PAGE) + i;
                    if (levelIndex >= levelCount)
                    {
                        break;
                    }

					GameObject newBtn = Instantiate(LevelSelectButtonPrefab);
					// The UILevelSelectButton may sit below the prefab root. The array stores that
					// component, and later moves and scales act on its transform rather than the
					// root's.
					UILevelSelectButton layoutUIBtn = newBtn.GetComponentInChildren<UILevelSelectButton>();
                    levelSelectButtons[levelIndex] = layoutUIBtn;
                    // Alternates by slot parity: odd slots +heightJitter, even slots
                    // −heightJitter.
                    yPos = (i % 2 == 1) ? heightJitter : -heightJitter;
					layoutUIBtn.LevelIndex = levelIndex;
					// The label shows the one-based level number, e.g. index 0 shows "1".
					layoutUIBtn.LevelText.text = (levelIndex + 1).ToString();
                    layoutUIBtn.transform.localPosition = new Vector3(0, yPos, 0);
					newBtn.transform.SetParent(LevelSelectPages[p].transform);
					newBtn.name = "levelSelectButton_" + levelIndex;
					newBtn.transform.localScale = Vector3.one;

                    // Setting up navigation stuff
                    // Button top left
                    Navigation layoutButtonNav = layoutUIBtn.Button.navigation;
                    // Button to left
                    int leftBtnIndex = levelIndex - 1; // -1 buttons left
                    // Up
                    int upBtnIndex = levelIndex - NUM_COLUMNS; // -5 buttons above

                    // If exists and left button within page index range and not the leftmost button in a row
                    if (leftBtnIndex >= pageStartIndex && levelIndex % NUM_COLUMNS > 0)
                    {
                        // The link is made in both directions: this button's left is the
                        // neighbour, and the neighbour's right is this button.
                        Button leftBtn = levelSelectButtons[leftBtnIndex].Button;
                        Navigation otherBtnNav = leftBtn.navigation;
                        layoutButtonNav.selectOnLeft = leftBtn;
                        otherBtnNav.selectOnRight = layoutUIBtn.Button;
                        leftBtn.navigation = otherBtnNav;
                    }

                    // If exists and up button within page index range
                    if (upBtnIndex >= pageStartIndex)
                    {
                        // Likewise both ways: this button's up is the button five places back, and
                        // that button's down is this one.
                        Button upBtn = levelSelectButtons[upBtnIndex].Button;
                        Navigation otherBtnNav = upBtn.navigation;
                        layoutButtonNav.selectOnUp = upBtn;
                        otherBtnNav.selectOnDown = layoutUIBtn.Button;
                        upBtn.navigation = otherBtnNav;
                    }
                    layoutUIBtn.Button.navigation = layoutButtonNav;
					// Every page starts hidden. UpdateLevelSelect and ShowLevelSelectCoroutine
					// activate the current page.
					LevelSelectPages[p].SetActive(false);
                }
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Update the level select buttons for the each level.
        /// Should include states for:
        /// Enabled but uncompleted
        /// Enabled and completed
        /// Enabled completed, coins collected
        /// Enabled completed, flipPar beaten
        /// Enabled completed, flipPar beaten and coins collected
        /// Disabled means give ad option to view
        /// </summary>
        public void UpdateLevelSelect(FlipperLevelManager.LevelTheme theme, int startingPage = 0)
        {
            FlipperManager flipperManager = FlipperManager.Instance;

			// Always the four built pages, unlike IncrementLevelSelect, which derives its page
			// count from the world's level count.
			int numLevelSelectPages = LevelSelectPages.Length;

            // World_00 gets no party room button, and its last-column buttons never show a
            // present.
            bool showPartyRoom = (FlipperLevelManager.LevelTheme.World_00 != theme);
            // Enable / Disable party room button
            ButtonPartyRoom.gameObject.SetActive(showPartyRoom);

			bool lookingForLevelUnlock = true;

            // The requested start page is wrapped into the built page range before use.
            levelSelectCurrentPage = HelperFunctions.WrapInt(startingPage, 0, numLevelSelectPages);

            // Only used if we're looking for locks on the page when we transition
            int levelsNeededToComplete = AVAILABLE_UNCOMPLETE_LEVELS;

            int currentWorldLevelCount = flipperManager.LevelCount;
            for (int page = 0; page < numLevelSelectPages; ++page)
            {
                for (int i = 0; i < LEVELS_PER_PAGE; ++i)
                {
                    int levelIndex = (page * LEVELS_PER_PAGE) + i;
                    // All sixty buttons are visited. The ones past the world's level count are
                    // only hidden.
                    UILevelSelectButton levelSelectButton = levelSelectButtons[levelIndex];
                    // if we have a button which does not have a chance to be a valid level, dissable and move on
                    if (levelIndex >= currentWorldLevelCount)
                    {
                        levelSelectButton.gameObject.SetActive(false);

                        continue;
                    }

                    // We want to enable buttons at this point if they are disabled.
                    if (!levelSelectButton.gameObject.activeSelf)
                    {
                        levelSelectButton.gameObject.SetActive(true);
                    }

                    // The level save data for this button
                    LevelSaveData levelSaveData = SaveGameManager.Active.GetLevelData(theme, (levelIndex + 1));
                    // Save lookups use the one-based level number, levelIndex + 1.
                    bool isLevelUnlock = SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(theme, levelIndex + 1);

                    if (isLevelUnlock)
                    {
                        // Clicking shows a rewarded ad and passes levelIndex as the data that
                        // OnLevelUnlockAdvertisementComplete reads back as an int. levelIndex is
                        // declared inside the loop, so each lambda captures its own value.
                        levelSelectButton.SetToViewAd(true, () =>
                            {
                                BritetoAds.Instance.ShowRewardedVideoAd(OnLevelUnlockAdvertisementComplete, levelIndex);
                            });
                    }
                    else
                    {
                        // Buttons without the ad requirement load their level directly when
                        // clicked.
                        levelSelectButton.SetToViewAd(false, levelSelectButton.LoadLevel);
                    }

                    // Other level stuff
                    if (null != levelSaveData)
                    {
                        // Cleared
                        if (levelSaveData.LevelFinished && levelSaveData.AllCoinsCollected && levelSaveData.FlipParBeaten)
                        {
                            // Perfect requires the level to be finished, all coins collected and
                            // the flip par beaten.
                            levelSelectButton.State = UILevelSelectButton.AvailableState.Perfect;
                        }
                        else
                        {
                            levelSelectButton.State = UILevelSelectButton.AvailableState.Unlocked;

                            // Short-circuiting means the budget is only spent on levels that have
                            // a record but are not finished. Any level with a record stays
                            // Unlocked even after the budget runs out.
                            if (!levelSaveData.LevelFinished && (--levelsNeededToComplete <= 0))
                            {
                                lookingForLevelUnlock = false;
                            }
                        }
                    }
                    // No data on level
                    else
                    {
                        if (lookingForLevelUnlock)
                        {
                            levelSelectButton.State = UILevelSelectButton.AvailableState.Unlocked;

                            // A level without data consumes one unit of the unfinished-level
                            // budget. Once the budget reaches zero, all later levels without data
                            // become Locked.
                            if (--levelsNeededToComplete <= 0)
                            {
                                lookingForLevelUnlock = false;
                            }
                        }
                        else
                        {
                            levelSelectButton.State = UILevelSelectButton.AvailableState.Locked;
                        }

                        // A placeholder, not saved, so the badge flags below read false for a
                        // level that has never been played.
                        levelSaveData = new LevelSaveData(levelIndex, false, false, false, ProfileSaveData.NO_FLIPS_RECORDED, 0, 0);
                    }

                    levelSelectButton.LevelCompleted = levelSaveData.LevelFinished;
                    levelSelectButton.CoinsCollected = levelSaveData.AllCoinsCollected;
                    levelSelectButton.ParBeaten = levelSaveData.FlipParBeaten;
                    // After the refresh, slots in the last column (4, 9 and 14 of each page) also
                    // set their present marker. It shows only when the party room is available and
                    // that level is unfinished.
                    levelSelectButton.RefreshDisplay();

					// Set the last level select button to indicate if a present icon is to show.
					if (i % NUM_COLUMNS == NUM_COLUMNS-1)
					{
                        // Essentially, if we're in the party room then the balloon at the end is lit.
						levelSelectButton.SetPresentAvailable(showPartyRoom && !levelSaveData.LevelFinished);
					}
                }
				// Make sure to disable all but the first level select page.
				if (page > 0)
				{
					// Pages after the first are hidden. The current page is reactivated after the
					// loop, whichever page it is.
					LevelSelectPages[page].SetActive(false);
				}
            }

            // Turn off page buttons for worlds with no more levels than a full page.
            if (currentWorldLevelCount <= LEVELS_PER_PAGE)
            {
                // Worlds of fifteen levels or fewer lose both arrows and are forced to page 0,
                // overriding startingPage.
                ButtonLevelSelectNext.gameObject.SetActive(false);
                ButtonLevelSelectPrev.gameObject.SetActive(false);
                levelSelectCurrentPage = 0;
            }
            else
            {
                ButtonLevelSelectNext.gameObject.SetActive(true);
                ButtonLevelSelectPrev.gameObject.SetActive(true);
            }

			GameObject currentPage = LevelSelectPages[levelSelectCurrentPage];

            // Ensure the pages' canvas group is reset to interactable and visible
            CanvasGroup cg = currentPage.GetComponent<CanvasGroup>();
            // A page that was faded out earlier keeps alpha near 0, its slide offset and a
            // disabled CanvasGroup. The current page is restored before it is shown.
            cg.alpha = 1.0f;
            cg.interactable = true;
            currentPage.GetComponent<RectTransform>().localPosition = PAGE_START_LOCAL_POSITION;
            currentPage.SetActive(true);

            if (flipperManager.ControllerActive && !uiInstance.ScreenMessages.DisplayingMessages)
            {
                // Controller users get a selection right away. SelectButtonOnCurrentPage restores
                // a pre-cutscene selection in preference to slot 0.
                SelectButtonOnCurrentPage(0);
            }
        }

        /// <summary>
        /// Increment level select
        /// </summary>
        /// <param name="increment"></param>
        public void IncrementLevelSelect(int increment)
        {
            // The current selection's page slot (LevelIndex % 15) carries over to the new page. If
            // no level button is selected, slot 0 is used.
            UILevelSelectButton selectableButton = UI.SelectedObject ? UI.SelectedObject.GetComponent<UILevelSelectButton>() : null;
            // if not valid, default to index 0
            int startingIndex = selectableButton ? selectableButton.LevelIndex % LEVELS_PER_PAGE : 0;

            IncrementLevelSelect(increment, startingIndex);
        }

        public void IncrementLevelSelect(int increment, int selectedPageButtonIndex)
        {
            // Calls during a transition are dropped. Any pending override index stays set for the
            // next accepted call.
            if (isTransitioning)
                return;

            FlipperManager flipperManager = FlipperManager.Instance;
            // The page count comes from the world's level count. For example, 40 levels gives
            // ceil(40 / 15) = 3 pages, so stepping forward from page 2 wraps to page 0.
            int numLevelSelectPages = (int)Mathf.Ceil(flipperManager.LevelCount / (float)LEVELS_PER_PAGE);

            if (numLevelSelectPages <= 1)
                return;

            // Transition to level select page
            int prevPage = levelSelectCurrentPage;
            levelSelectCurrentPage += increment;
            levelSelectCurrentPage = HelperFunctions.WrapInt(levelSelectCurrentPage, 0, numLevelSelectPages);
            // Cleared so no button on the outgoing page stays selected during the slide.
            UI.SelectedObject = null;

            // An override from controller edge wrapping beats the slot passed in, and it is
            // consumed either way.
            if (-1 < overrideSelectedButtonIndex)
            {
                selectedPageButtonIndex = overrideSelectedButtonIndex;
            }
            overrideSelectedButtonIndex = -1;

            // A positive increment slides the new page in from the right. Zero or negative
            // increments slide it in from the left.
            if (increment > 0)
            {
                StartCoroutine(FadeLevelSelectInOut(0.25f, prevPage, levelSelectCurrentPage, true, selectedPageButtonIndex));
            }
            else
            {
                StartCoroutine(FadeLevelSelectInOut(0.25f, prevPage, levelSelectCurrentPage, false, selectedPageButtonIndex));
            }
        }

        /// <summary>
        /// Fade in and out each level select page. Change to use transitions
        /// </summary>
        /// <param name="fadeTime"></param>
        /// <param name="fadeOutIndex"></param>
        /// <param name="fadeInIndex"></param>
        /// <param name="isLeft"></param>
        /// <returns></returns>
        public IEnumerator FadeLevelSelectInOut(float fadeTime, int fadeOutIndex, int fadeInIndex, bool isLeft, int selectedButtonIndex)
        {
            // Disable buttons for transition
            SetButtonsInteractable(false);
            // While set, IncrementLevelSelect ignores further page requests. Only the end of this
            // coroutine clears it.
            isTransitioning = true;

            float startTime = Time.time;
            // Slide distance in local units. With isLeft true it becomes −830, so the outgoing
            // page moves left and the incoming page starts at +830.
            float xOffset = 830;

            if (isLeft)
            {
                xOffset = -xOffset;
            }

            LevelSelectPages[fadeInIndex].SetActive(true);
            CanvasGroup canvasGroupIn = LevelSelectPages[fadeInIndex].GetComponent<CanvasGroup>();
            CanvasGroup canvasGroupOut = LevelSelectPages[fadeOutIndex].GetComponent<CanvasGroup>();

            // Start state
            canvasGroupIn.alpha = 0;
            canvasGroupIn.gameObject.SetActive(true);

            // Do not allow interaction with either page in transition
            canvasGroupIn.interactable = false;
            canvasGroupOut.interactable = false;

            // Set forward transition variables
            Vector3 pos = canvasGroupOut.transform.localPosition;

            Vector3 StartPosIn = PAGE_START_LOCAL_POSITION;
            // The incoming page starts on the side opposite the outgoing page's direction of
            // travel.
            StartPosIn.x = -xOffset;
            canvasGroupIn.transform.localPosition = StartPosIn;
            Vector3 posIn = StartPosIn;
            // Each frame fades the outgoing page out by deltaTime / fadeTime, so the loop lasts
            // about fadeTime. lerp, from elapsed time, drives both positions. With xOffset −830,
            // halfway through the outgoing page is at −415 and the incoming page at +415.
            while (canvasGroupOut.alpha > 0.0f)
            {
                float lerp = (Time.time - startTime) / fadeTime;
                canvasGroupOut.alpha -= Time.deltaTime / fadeTime;
				canvasGroupIn.alpha += Time.deltaTime / fadeTime;

                // Positions
                pos.x = lerp * xOffset;
                canvasGroupOut.transform.localPosition = pos;

                // This equals −xOffset × (1 − lerp), so the incoming page reaches x = 0 as lerp
                // reaches 1.
                posIn.x = -(xOffset + lerp * -xOffset);
                canvasGroupIn.transform.localPosition = posIn;

                yield return null;
            }

            // Enable interaction and disable transitioned out level
            canvasGroupIn.transform.localPosition = PAGE_START_LOCAL_POSITION;
            canvasGroupIn.interactable = true;
            canvasGroupOut.gameObject.SetActive(false);

            isTransitioning = false;
            // Re-enable the button
            SetButtonsInteractable(true);

            // Only controller users get a selection, using the slot chosen in
            // IncrementLevelSelect.
            if (FlipperManager.Instance.ControllerActive)
            {
                SelectButtonOnCurrentPage(selectedButtonIndex);
            }
        }

        public void ResetProfile()
        {
            // The current profile is reset before the screen is redrawn, so UpdateLevelSelect sees
            // the emptied save data.
            SaveGameManager.ResetCurrentProfile();

            // PlayerPrefs.DeleteAll removes every stored preference key, not only those used by
            // this screen.
            PlayerPrefs.DeleteAll();

            // Stays on the current page, which UpdateLevelSelect wraps or forces to 0 for
            // single-page worlds.
            UpdateLevelSelect(FlipperManager.Instance.CurrentLevelTheme, levelSelectCurrentPage);
        }

        #endregion

        #region World Character

        private void PositionWorldCharacter()
        {
            // The flipped scale and the position are applied while the character is parented under
            // the current level. Returning it to its original parent with the default
            // worldPositionStays keeps the resulting world position, rotation and scale.
            Transform origParent = worldCharacter.transform.parent;
            Vector3 wcScale = worldCharacter.transform.localScale;
            // Mirrors the character on x.
            wcScale.x *= -1;

            worldCharacter.transform.SetParent(FlipperManager.Instance.CurrentLevel.transform);

            // Placed worldCharacterDistanceFromPlayer units along world +x from the player, at the
            // same height and depth.
            worldCharacter.transform.position = FlipperManager.Instance.PlayerCharacter.transform.position + new Vector3(worldCharacterDistanceFromPlayer, 0, 0);

            worldCharacter.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
            worldCharacter.transform.localScale = wcScale;
            // Nothing in this class enables the CharacterBrain again.
            worldCharacter.GetComponent<CharacterBrain>().enabled = false;

            worldCharacter.transform.SetParent(origParent);
        }

        #endregion

        #region Activation / Deactivation

        protected override void OnEnable()
        {
            // UpdateScript and LateUpdateScript run only while this screen is registered with the
            // behaviour manager.
            BritetoBehaviourManager.AddUpdate(this);
            BritetoBehaviourManager.AddLateUpdate(this);

            // Set to true each time the screen is enabled.
            LeavingLevelSelect = true;
        }

        /// <summary>
        /// Executes each time the object becomes disabled
        /// </summary>
        protected override void OnDisable()
        {
            // Clears the selection so a hidden button is not left selected.
            UI.SelectedObject = null;
            for (int i = 0; i < levelSelectButtons.Length; ++i)
            {
                // Covers all sixty buttons, not only the current page, and sets the first child of
                // each back to unit scale.
                levelSelectButtons[i].transform.GetChild(0).transform.localScale = Vector3.one;
            }

            // Stops the badge particles and the idle animation, and unregisters the per-frame
            // callbacks that OnEnable registered.
            StopAnimatingButtons();
            BritetoBehaviourManager.RemoveUpdate(this);
            BritetoBehaviourManager.RemoveLateUpdate(this);
            // A press made just before disabling cannot complete a swipe when the screen returns.
            swipeTimer = 0;
        }

        // // // // // // // // // // // // // // 
        // Level select button swap / open LS
        // // // // // // // // // // // // // // 

        /// <summary>
        /// Load world select screen
        /// </summary>
        public void LoadWorldSelect()
        {
            // The menu is hidden and the buttons disabled before the world select loads. Disabling
            // the buttons also unregisters the per-frame update.
            uiInstance.ScreenMenu.HideMenu();
            uiInstance.ScreenMenu.SetMenuButtonEnabled(false);
            SetButtonsInteractable(false);

            FlipperManager.Instance.LoadWorldSelect();
        }

        /// <summary>
        /// Flicker - Changed to coroutine
        /// </summary>
        public void ShowLevelSelect(GameObject existingWorldCharacter)
        {
            // Undoes the menu-button disabling done by LoadWorldSelect and the cutscene.
            uiInstance.ScreenMenu.SetMenuButtonEnabled(true);

            worldCharacter = existingWorldCharacter;
            // A null character is accepted. Only an existing, inactive one is switched on.
            if (worldCharacter != null && !worldCharacter.activeSelf)
            {
                worldCharacter.SetActive(true);
            }

            StartCoroutine(ShowLevelSelectCoroutine());
        }

        /// <summary>
        /// Flickering for level select screen, buttons are animated in
        /// </summary>
        /// <returns></returns>
        private IEnumerator ShowLevelSelectCoroutine()
        {
            // The balloons start at zero scale and pop in once the buttons are back.
            partyRoomBalloons.localScale = Vector3.zero;
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            // Enable the level select screen again before opening level
            for (int p = 0; p < LevelSelectPages.Length; ++p)
            {
                // Only the current page is active during the fly-in.
                LevelSelectPages[p].SetActive(p == levelSelectCurrentPage);
            }

			// The theme value indexes the background array and the world select screen's colour
			// arrays, which all need an entry per theme.
			int worldSelected = (int)FlipperManager.Instance.CurrentLevelTheme;
			ScreenWorldSelect worldSelectScreen = uiInstance.ScreenWorldSelect;
			// Change background
			worldBackground.sprite = worldBackgrounds[worldSelected];
            // The title text is looked up by the theme's name with the "world_select_" prefix.
            WorldTitle.text = HelperFunctions.Localise(FlipperManager.Instance.CurrentLevelTheme.ToString(), "world_select_", string.Empty);
			// Change title properties
			worldTitleGradient.topColor = worldSelectScreen.titleGradientTopColours[worldSelected];
			worldTitleGradient.bottomColor = worldSelectScreen.titleGradientBottomColours[worldSelected];
			worldTitleShadow.effectColor = worldSelectScreen.titleShadowColour[worldSelected];
            // World_02's title uses a smaller font size than the other worlds.
            if(worldSelected == (int)FlipperLevelManager.LevelTheme.World_02)
            {
                WorldTitle.fontSize = 104;
            }
            else
            {
                WorldTitle.fontSize = 125;
            }

            // Blocks page changes until the fly-in finishes.
            isTransitioning = true;
            // Move buttons to offscreen locations first
            SetButtonsOffscreen();

            float delay = 0.03f;
            // The walk runs from the page's last slot down to its first. Each button's delay is
            // 0.03 × (15 − slot), so slot 14 starts at 0.03 s and slot 0 at 0.45 s.
            int btnPosIndex = buttonPositions.Length - 1;
            for (int i = ((levelSelectCurrentPage + 1) * LEVELS_PER_PAGE) - 1; i >= (levelSelectCurrentPage * LEVELS_PER_PAGE); --i)
            {                
                FlipperEffectManager.MoveTo(
                    this,
                    levelSelectButtons[i].gameObject,
                    buttonPositions[btnPosIndex],
                    0.15f,         // speed
                    TRANSITION_SMOOTH,
                    delayInSeconds: delay * (LEVELS_PER_PAGE - btnPosIndex));

                btnPosIndex--;
            }

         	
            // The next-page arrow starts at once. The coroutine waits only on the previous-page
            // arrow's move, which starts 0.05 s later.
            FlipperEffectManager.MoveTo(
                    this,
                    ButtonLevelSelectNext.gameObject,
                    nextPageBtnPos,
                    0.25f,         // speed
                    TRANSITION_SMOOTH,
                    delayInSeconds: 0);

            yield return FlipperEffectManager.MoveTo(
                    this,
                    ButtonLevelSelectPrev.gameObject,
                    prevPageBtnPos,
                    0.25f,         // speed
                    TRANSITION_SMOOTH,
                    delayInSeconds: 0.05f);

            // The world-select button slides linearly from its offscreen position back to its rest
            // position over 0.25 s, and the coroutine waits for that too.
            yield return TransitionManager.StartTransition(
                value => { worldSelect.anchoredPosition = (Vector2)value; },
                new object[] { worldSelect.anchoredPosition, worldSelectBtnPos },
                0.25f,
                TransitionCurve.LinearCurve);

            // The balloons scale from 0 to 1.1 and settle at 1 over 0.5 s. This call is not
            // awaited.
            TransitionManager.StartTransition(value => { partyRoomBalloons.localScale = (Vector3)value; }, new object[] { Vector3.zero, new Vector3(1.1f, 1.1f, 1.1f), Vector3.one }, 0.5f, TransitionCurve.LinearCurve, 1, 0.2f);

            // Page changes and button interaction resume as soon as the world-select slide ends.
            isTransitioning = false;
            // Re-enable the button
            SetButtonsInteractable(true);

            // A controller selection is only made when neither the menu nor a message is covering
            // the screen.
            if (FlipperManager.Instance.ControllerActive && !uiInstance.ScreenMenu.IsMenuVisible && !uiInstance.ScreenMessages.DisplayingMessages)
            {
				UI.SelectedObject = null;
                SelectButtonOnCurrentPage(0);
            }
        }

        #endregion

        #region Level Select Buttons

        #region Set Buttons Interactable
        /// <summary>
        /// One switch for every interactive part of the screen.
        /// </summary>
        public void SetButtonsInteractable(bool interactable)
        {
            ButtonLevelSelectNext.interactable = interactable;
            ButtonLevelSelectPrev.interactable = interactable;
            ButtonPartyRoom.interactable = interactable;
            worldSelect.GetComponent<Button>().interactable = interactable;
            ButtonWorldSelectLogo.interactable = interactable;

            foreach (UILevelSelectButton uiLevelSelectButton in levelSelectButtons)
            {
                // Disable buttons if not visible, if locked or if waiting
                uiLevelSelectButton.Button.interactable = interactable && uiLevelSelectButton.State != UILevelSelectButton.AvailableState.Locked;
            }

            // Turning interaction on also starts the idle badge animation and registers the
            // per-frame update. Turning it off stops both, so swipes and controller input stop
            // with the buttons. Late update registration is left alone.
            if (interactable)
            {
                AnimateButtons();
                BritetoBehaviourManager.AddUpdate(this);
            }
            else
            {
                StopAnimatingButtons();
                BritetoBehaviourManager.RemoveUpdate(this);
            }
        }
        #endregion

        #region Level Complete Badge Animations
        /// <summary>
        /// Stops a given particle system
        /// </summary>
        /// <param name="particleSystem"></param>
        private static void StopParticleSystem(ParticleSystem particleSystem)
        {
            if (particleSystem == null)
            {
                return;
            }

            // Only the particles alive now are affected. Setting their lifetime to zero lets them
            // expire, while the systems here only emit through explicit Emit calls.
            int particleCount = particleSystem.particleCount;
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleCount];
            particleSystem.GetParticles(particles);
            for (int i = 0; i < particleCount; ++i)
            {
                particles[i].lifetime = 0.0f;
            }
            particleSystem.SetParticles(particles, particleCount);
        }

        /// <summary>
        /// Stop Animations on level selct buttons
        /// </summary>
        private void StopAnimatingButtons()
        {
            StopParticleSystem(LevelUncompletedBadgeParticleEffect);
            StopParticleSystem(CoinsUncollectedBadgeParticleEffect);
            StopParticleSystem(ParUnbeatenBadgeParticleEffect);

            if (animateButtonCoroutine != null)
            {
                StopCoroutine(animateButtonCoroutine);
                animateButtonCoroutine = null;
            }
        }

        /// <summary>
        /// Attempt to stop animating buttons in case we are already animating, then animate buttons
        /// </summary>
        public void AnimateButtons()
        {
            // Stopping first keeps at most one animation coroutine running.
            StopAnimatingButtons();
            animateButtonCoroutine = StartCoroutine(AnimateRandomButtons());
        }

        /// <summary>
        /// Coroutine for level select buttons
        /// </summary>
        private IEnumerator AnimateRandomButtons()
        {
            // Candidates are the current page's buttons, except Unlocked buttons outside the last
            // column. Locked and Perfect buttons, and every last-column slot, take part.
            List<UILevelSelectButton> levelSelectButtonsPage = new List<UILevelSelectButton>();
            int startIndex = LEVELS_PER_PAGE * levelSelectCurrentPage;
            for (int i = startIndex; i < startIndex+LEVELS_PER_PAGE; ++i)
            {
                UILevelSelectButton layoutUIBtn = levelSelectButtons[i];

                if(layoutUIBtn.State == UILevelSelectButton.AvailableState.Unlocked && layoutUIBtn.LevelIndex % NUM_COLUMNS != NUM_COLUMNS-1)
                {
                    continue;
                }

                levelSelectButtonsPage.Add(layoutUIBtn);
            }

            // Waits one frame before the first delay starts.
            yield return null;

            // Scale keys for a badge icon bounce: 1 up to 1.4 and back to 1.
            object[] bounceValues = new object[] { 1.0f, 1.4f, 1.0f };
            float shineDuration = 1.4f;
            float shineScale = 2.0f;
            float iconDisplayDuration = 0.3f;
            // Each animation waits a random 10–15 seconds first.
            Vector2 delayTimeRange = new Vector2(10, 15);

            // Remembered across rounds so the same button is not picked twice in a row.
            int prevButtonIndex = -1;
            while(true)
            {
                // Reset random range find
                List<int> indices = new List<int>();
                // Each round rebuilds the index list, and picked entries are removed. A round
                // therefore animates each candidate at most once.
                for(int i=0; i < levelSelectButtonsPage.Count; ++i)
                {
                    indices.Add(i);
                }

                while(0 < indices.Count)
                {
                    yield return new WaitForSeconds(UnityEngine.Random.Range(delayTimeRange.x, delayTimeRange.y));

                    //Find a new random level select button to animate
                    int randomIndexOfIndex = 0;
                    int buttonIndex = -1;
                    do
                    {
                        randomIndexOfIndex = UnityEngine.Random.Range(0, indices.Count - 1);
                        buttonIndex = indices[randomIndexOfIndex];
                    } while (buttonIndex == prevButtonIndex);
                    prevButtonIndex = buttonIndex;
                    UILevelSelectButton layoutUIBtn = levelSelectButtonsPage[buttonIndex];
                    indices.RemoveAt(randomIndexOfIndex);

                    // Locked buttons skip the number shake and the badge sequence, but a visible
                    // ad icon still pulses.
                    bool locked = UILevelSelectButton.AvailableState.Locked == layoutUIBtn.State;
                    // Animate text
                    if (!locked)
                    {
                        //Animate text shaking
                        Transform levelTextTransform = layoutUIBtn.LevelText.transform;
                        // The number swings ±10 degrees through its keys over 1.4 + 4 × 0.3 = 2.6
                        // s.
                        TransitionManager.StartTransition(value => { levelTextTransform.localEulerAngles = Vector3.forward * ((float)value); }, new object[] { levelTextTransform.localEulerAngles.z, 0.0f, -10.0f, 0.0f, 10.0f, 0.0f, -10.0f, 0.0f, 10.0f, 0.0f }, shineDuration + (iconDisplayDuration * 4), TransitionManager.TransitionSmooth);
                    }

                    // If showing a present off of the leaderboard then animate it shaking back and forth
                    if(layoutUIBtn.LevelIndex % NUM_COLUMNS == NUM_COLUMNS-1)
                    {
                        // Last-column presents swing ±5 degrees over the same 2.6 s.
                        Transform presentImageTransform = layoutUIBtn.PresentAvailableImage.transform;
                        TransitionManager.StartTransition(value => { presentImageTransform.localEulerAngles = Vector3.forward * ((float) value); },new object[] { presentImageTransform.localEulerAngles.z, 0.0f, 5.0f, 0.0f, -5.0f, 0.0f, 5.0f, 0.0f, -5.0f, 0.0f }, shineDuration + (iconDisplayDuration * 4), TransitionManager.TransitionSmooth);
                    }
                        
                    // The badge or ad-icon step begins 0.3 s after the shake starts.
                    yield return new WaitForSeconds(iconDisplayDuration);

                    // Buttons showing the ad icon pulse it between 1 and 0.8 over 1.4 + 2 × 0.3 =
                    // 2.0 s, wait 0.9 s, and skip the badges.
                    if (layoutUIBtn.ViewAdImage.enabled)
                    {
                        // Scale view ad icon
                        Transform viewAdImageTransform = layoutUIBtn.ViewAdImage.transform;
                        TransitionManager.StartTransition(value => { viewAdImageTransform.localScale = Vector3.one*((float)value); }, new object[] { viewAdImageTransform.localScale.x, 1.0f, 0.8f, 1.0f, 0.8f, 1.0f, 0.8f, 1.0f }, shineDuration + (iconDisplayDuration * 2), TransitionManager.TransitionSmooth);

                        yield return new WaitForSeconds(iconDisplayDuration * 3);

                    }
                    // Not showing an ad, then show level completed overlays
                    else
                    {
                        if (!locked)
                        {
                            if (layoutUIBtn.LevelCompleted)
                            {
                                // Earned badges shine and bounce their icons. Unearned badges get
                                // a single particle burst at the badge's shadow position instead.
                                layoutUIBtn.LevelCompleteBadge.ShowShine(shineScale);

                                // Scale up icon
                                Transform badgeIconTransform = layoutUIBtn.LevelCompleteBadge.Icon.transform;
                                TransitionManager.StartTransition(value => { badgeIconTransform.localScale = Vector3.one * ((float)value); }, bounceValues, shineDuration, TransitionManager.TransitionExponential);
                            }
                            else
                            {
                                // The one shared particle system is moved to each badge before
                                // emitting. This is why Awake caps it at one particle per button
                                // on a page.
                                LevelUncompletedBadgeParticleEffect.transform.position = layoutUIBtn.LevelCompleteBadge.Shadow.transform.position;
                                LevelUncompletedBadgeParticleEffect.Emit(1);
                            }
                            // The three badges play in order: completed, coins, par. Each is 0.3 s
                            // apart.
                            yield return new WaitForSeconds(iconDisplayDuration);

                            // Coins collected badge
                            if (layoutUIBtn.CoinsCollected)
                            {
                                layoutUIBtn.CoinsCollectedBadge.ShowShine(shineScale);

                                // Scale up icon
                                Transform coinCollectedIconTransform = layoutUIBtn.CoinsCollectedBadge.Icon.transform;
                                TransitionManager.StartTransition(value => { coinCollectedIconTransform.localScale = Vector3.one * ((float)value); }, bounceValues, shineDuration, TransitionManager.TransitionSmooth);
                            }
                            else
                            {
                                CoinsUncollectedBadgeParticleEffect.transform.position = layoutUIBtn.CoinsCollectedBadge.Shadow.transform.position;
                                CoinsUncollectedBadgeParticleEffect.Emit(1);
                            }

                            yield return new WaitForSeconds(iconDisplayDuration);

                            // Par Beaten badge
                            if (layoutUIBtn.ParBeaten)
                            {
                                layoutUIBtn.ParBeatenBadge.ShowShine(shineScale);

                                // Scale up icon
                                Transform parBeatIconTransform = layoutUIBtn.ParBeatenBadge.Icon.transform;
                                TransitionManager.StartTransition(value => { parBeatIconTransform.localScale = Vector3.one * ((float)value); }, bounceValues, shineDuration, TransitionManager.TransitionExponential);
                            }
                            else
                            {
                                ParUnbeatenBadgeParticleEffect.transform.position = layoutUIBtn.ParBeatenBadge.Shadow.transform.position;
                                ParUnbeatenBadgeParticleEffect.Emit(1);
                            }

                            yield return new WaitForSeconds(iconDisplayDuration);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        // // // // // // // // // // //
        // Positioning Level Select Buttons
        // // // // // // // // // // //
        #region Button Positioning

        /// <summary>
        /// Sets the buttons to off screen locations for flicker
        /// </summary>
        private void SetButtonsOffscreen()
        {

            // This offset is applied to Y for the level buttons and the world-select button,
            // and to X for the page arrows and the reset button.
            float offscreenOffset = 1000.0f;
            // Only the current page's buttons move. Each keeps its x and gets a local y of 1000.
            for (int i = levelSelectCurrentPage * LEVELS_PER_PAGE; i < (levelSelectCurrentPage + 1) * LEVELS_PER_PAGE; ++i)
            {
                Vector3 pos = levelSelectButtons[i].transform.localPosition;
                pos.y = offscreenOffset;
                levelSelectButtons[i].transform.localPosition = pos;
            }

            // The arrows go 1000 units sideways, the next arrow to the right and the previous
            // arrow to the left. Each keeps its resting y and z.
            ButtonLevelSelectNext.transform.localPosition = new Vector3(offscreenOffset, nextPageBtnPos.y, nextPageBtnPos.z);
            ButtonLevelSelectPrev.transform.localPosition = new Vector3(-offscreenOffset, prevPageBtnPos.y, prevPageBtnPos.z);

            // The world-select button keeps its resting x and drops to a y of −1000.
            worldSelect.GetComponent<RectTransform>().anchoredPosition = new Vector2(worldSelectBtnPos.x, -offscreenOffset);

            // The reset-profile button is placed at local (1000, 0, 0).
            ResetProfileButton.transform.localPosition = new Vector3(offscreenOffset, 0, 0);
        }
        #endregion

        #region Menu interface


        public static int GetPageNumberFromLevelNumber(int levelNumber)
        {
            // Integer division happens before Ceil, so Ceil has nothing to round. Level 15 gives
            // 14 / 15 = 0, and level 16 gives 1. Level 0 gives −1 / 15, which truncates to 0.
            return (int)Mathf.Ceil((levelNumber - 1) / LEVELS_PER_PAGE);
        }

        public void SetUsingController(bool usingController)
        {
            // Selection is only set when switching to a controller with no menu or message
            // showing.
            if (uiInstance.ScreenMenu.IsMenuVisible || !usingController || uiInstance.ScreenMessages.DisplayingMessages)
                return;

            // Restores a pre-cutscene selection if one is pending, otherwise selects slot 0.
            SelectButtonOnCurrentPage();

        }

        public void OnMenuOpened()
        {
            // While the menu is open, this screen takes no swipe or controller input and stops
            // tracking the selection.
            BritetoBehaviourManager.RemoveUpdate(this);
            BritetoBehaviourManager.RemoveLateUpdate(this);
        }

        /// <summary>
        /// Ensures that once the level select menu closes, the world select screen has a valid selected item
        /// Only sets selected item to first valid element on first world select being displayed
        /// </summary>
        public void OnMenuClosed()
        {
            // Both registrations are deferred to the end of the frame. Input that closed the menu
            // therefore cannot also act on this screen in the same frame.
            HelperFunctions.DoActionAtEndOfFrame(this, () =>
            {
                // These only get called AFTER the menu close / open animation
                BritetoBehaviourManager.AddUpdate(this);
            });
            HelperFunctions.DoActionAtEndOfFrame(this, () =>
            {
                // These only get called AFTER the menu close / open animation
                BritetoBehaviourManager.AddLateUpdate(this);
            });

            // The registrations above are queued even when no controller is active, and only the
            // selection step is skipped.
            if (!FlipperManager.Instance.ControllerActive)
            {
                return;
            }

            // The selection the menu recorded when it opened is preferred. If there is none, slot
            // 0 of the current page is selected.
            GameObject selected = uiInstance.ScreenMenu.SelectableOnOpen;
            if (null == selected)
            {
                SelectButtonOnCurrentPage(0);
            }
            else
            {
                UI.SelectedObject = selected;
            }
        }

        /// <summary>
        /// Sets the selected button on the current world select page
        /// </summary>
        /// <param name="buttonIndex">button idnex in the page</param>
        private void SelectButtonOnCurrentPage(int buttonIndex = 0)
        {
            // A pending pre-cutscene selection wins once and is then cleared.
            if(null != selectedLevelBeforeCutscene)
            {
                UI.SelectedObject = selectedLevelBeforeCutscene;
                selectedLevelBeforeCutscene = null;
            }
            else
            {
                // buttonIndex must be a page slot, 0–14. It is added to the page's first global
                // index.
                Button startBtn = levelSelectButtons[(levelSelectCurrentPage * LEVELS_PER_PAGE) + buttonIndex].Button;
                if (null != startBtn)
                {
                    startBtn.Select();
                }
            }
        }

        #endregion

        #region Advertising

        /// <summary>
        /// Do we not need an advertisement to access this treasure room?
        /// </summary>
        /// <param name="world"></param>
        /// <param name="levelIndex"></param>
        /// <returns></returns>
        public static bool IsLevelIndexBelowThresholdForAds(FlipperLevelManager.LevelTheme world, int levelIndex)
        {
            // The comparison is inclusive. For a world whose entry is 5, index 5 returns true and
            // index 6 returns false. The theme value must index an existing entry.
            return LevelsWithoutAds[(int)world] >= levelIndex;
        }

        /// <summary>
        /// Do the unlock stuff if we have unlocked a room
        /// </summary>
        /// <param name="result"></param>
        /// <param name="data"></param>
        public void OnLevelUnlockAdvertisementComplete(BritetoAds.AdResult result, object data)
        {
            // Finished and Unsupported results both grant the unlock. Every other result only
            // turns the screen's buttons back on.
            switch (result)
            {
                case BritetoAds.AdResult.Finished:
                case BritetoAds.AdResult.Unsupported:
                {
                    if (result == BritetoAds.AdResult.Unsupported)
                    {
                        TDebug.Log("Ads currently unsupported");
                    }
                    
                    /* Fade out the loading screen */
                    FlipperAds ads = BritetoAds.Instance as FlipperAds;
                    // The fade runs only when the ad instance is a FlipperAds and the ad was not
                    // skipped.
                    if (ads != null && !ads.AdSkipped)
                    {
                        uiInstance.StartCoroutine(uiInstance.FadeInAndOut(true, string.Empty, 0.0f));
                    }

                    FlipperManager gm = FlipperManager.Instance;
                    FlipperLevelManager.LevelTheme theme = gm.CurrentLevelTheme;
                    
                    // Extract level index from data
                    int newlyUnlockedLevel = -1;
                    // data is the int that UpdateLevelSelect passes, or a UILevelSelectButton.
                    // Both yield a zero-based level index.
                    if (data != null)
                    {
                        if (data is int)
                        {
                            newlyUnlockedLevel = (int) data;
                        }
                        else
                        {
                            UILevelSelectButton layoutUIBtn = data as UILevelSelectButton;
                            if (null != layoutUIBtn)
                            {
                                newlyUnlockedLevel = layoutUIBtn.LevelIndex;
                            }
                        }
                    }

                    if (newlyUnlockedLevel == -1)
                    {
                        Debug.LogWarning("Unable to obtain newlyUnlockedLevel. Was the data attached to the ShowAd function? Basing unlocked level on save data.");
                        // The fallback uses the available-level count directly as a zero-based
                        // index. With 7 levels available, index 7 (level 8) is unlocked.
                        newlyUnlockedLevel = SaveGameManager.Active.GetNumLevelsAvailable(theme);
                    }

                    // The blank record is saved, and the screen refreshed, only when the index is
                    // within the world's level count.
                    if (newlyUnlockedLevel < gm.CalculateNumberOfLevels(theme))
                    {
                        // The save slot is keyed by level number (index + 1), while LevelSaveData
                        // stores the zero-based index. NO_FLIPS_RECORDED matches the placeholder used
                        // for levels with no data.
                        SaveGameManager.Active.SaveLevelData(theme, newlyUnlockedLevel + 1, new LevelSaveData(newlyUnlockedLevel, false, false, false, ProfileSaveData.NO_FLIPS_RECORDED, 0, 0));
                        UpdateLevelSelect(theme, levelSelectCurrentPage);
                    }
                    else
                    {
                        TDebug.Log("Our level count is greater than our number of levels for this world?");
                    }

                    // The level number is index + 1. The load is requested in both branches above.
                    FlipperManager.Instance.LoadPlatformerLevel(newlyUnlockedLevel + 1, true, "MU_sting_neutral");

                    break;
                }
                default:
                    // The buttons are re-enabled so the player can try again or choose another
                    // level.
                    SetButtonsInteractable(true);
                    break;
            }
        }

        #endregion

        #region World Intro Animations

        /// <summary>
        /// Plays the intro animations when showing level select
        /// </summary>
        /// <param name="worldCharacterObject"></param>
        public void PlayIntroCutscene(GameObject worldCharacterObject)
        {
            // No world character means no cutscene.
            if (null == worldCharacterObject)
            {
                return;
            }

            this.worldCharacter = worldCharacterObject;
            // A second request while the cutscene is running only replaces the stored world
            // character.
            if (introCoroutine == null)
            {
                introCoroutine = StartCoroutine(PlayIntroCoroutine());
            }
        }

        /// <summary>
        /// Play ui
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayIntroCoroutine()
        {
            Character playerCharacter = FlipperManager.Instance.PlayerCharacter;
            FlipperManager flipperManager = FlipperManager.Instance;
            FlipperLevelManager.LevelTheme worldTheme = flipperManager.CurrentLevelTheme;

            // hide settings and character menu
            uiInstance.ScreenMenu.SetCharacterCustomisationEnabled(false);
            uiInstance.ScreenMenu.SetMenuButtonEnabled(false);

            // Set buttons off screen while transitioning in
            SetButtonsOffscreen();

            // The selection is saved for SelectButtonOnCurrentPage to restore and then cleared, so
            // nothing stays selected during the cutscene.
            selectedLevelBeforeCutscene = UI.SelectedObject;
            UI.SelectedObject = null;

            // Start fade in / out for 
            yield return StartCoroutine(uiInstance.FadeInAndOut(true, string.Empty, 0.5f));

            Animator playerCharacterAnimator = playerCharacter.GetComponent<Animator>();
            Animator worldCharacterAnimator = null != worldCharacter ? worldCharacter.GetComponent<Animator>() : null;
            // Without both animators the cutscene is abandoned: the fade is reversed and the
            // normal cleanup and fly-in run.
            if (null == worldCharacterAnimator || null == playerCharacterAnimator)
            {
                // End fade
                uiInstance.StartCoroutine(uiInstance.FadeInAndOut(false,string.Empty, 0.5f));
                StartCoroutine(EndIntroCutscene());
                yield break;
            }

            // The player's state, destination and animations are cleared, and the coroutine waits
            // a frame before forcing the idle animation.
            playerCharacter.StateChange(Character.CharacterState.INVALID, false);
            playerCharacter.RemoveCurrentDestination();
            playerCharacter.KillAllAnimations();

            yield return null;

            playerCharacterAnimator.Play("Idle_01");

            // Teleport fox to centre menu level position
            uiInstance.TeleportFoxToMenuLevelPosition(ScreenWorldSelect.GetWorldDisplayMidPoint((int)flipperManager.CurrentLevelTheme));
            playerCharacter.transform.localRotation = Quaternion.Euler(0, 90, 0);
            playerCharacter.transform.localScale = Vector3.one;

            if (null != worldCharacter)
            {
                PositionWorldCharacter();
            }

            // Hide the buttons while the cutscene plays
            foreach (Button btn in childButtons)
            {
                // Hides every button captured in Awake. EndIntroCutscene shows them all again and
                // then lets UpdateLevelSelect re-hide the ones this world does not use.
                btn.gameObject.SetActive(false);
            }

            playerCharacterAnimator.SetBool("skipAnims", true);
            WorldTitle.transform.parent.gameObject.SetActive(false);
            // The skip display is created with SkipIntro as its callback.
            skipCutsceneDisplay = SkipFingerDisplay.Create(uiInstance.transform, FlipperCutscene.CUTSCENE_SKIP_TIME, SkipIntro);

            playerCharacterAnimator.SetBool("skipAnims", false);
            List<Animation> chatBubbleAnimations = new List<Animation>();
            // Every GameObject under Resources/Cutscenes/<theme> is loaded and instantiated. Only
            // instances with an Animation are stopped, moved to the player, turned to 90 degrees
            // yaw and later played. All instances are destroyed in EndIntroCutscene.
            cutsceneChatBubbles = Resources.LoadAll<GameObject>(string.Format("Cutscenes/{0}", worldTheme.ToString()));
            if (cutsceneChatBubbles != null)
            {
                for (int j = 0; j < cutsceneChatBubbles.Length; ++j)
                {
                    if (null == cutsceneChatBubbles[j])
                    {
                        continue;
                    }

                    cutsceneChatBubbles[j] = Instantiate(cutsceneChatBubbles[j]);
                    Animation bubbleAnimation = cutsceneChatBubbles[j].GetComponent<Animation>();
                    if (null != bubbleAnimation)
                    {
                        chatBubbleAnimations.Add(bubbleAnimation);
                        bubbleAnimation.Stop();
                        bubbleAnimation.transform.position = playerCharacter.transform.position;
                        bubbleAnimation.transform.localPosition += new Vector3(0, 0, 0);
                        bubbleAnimation.transform.rotation = Quaternion.Euler(0, 90, 0);
                    }
                }
            }
            // The camera runs the world's intro camera animation while the bubbles play.
            Camera.main.GetComponent<SmoothCameraFollow>().PlayWorldIntroCutscene(worldTheme);

            foreach (Animation anim in chatBubbleAnimations)
            {
                anim.Play();
            }

            while (!playerCharacterAnimator.isInitialized && !worldCharacterAnimator.isInitialized)
            {
                yield return null;
            }
            // Both characters receive the same intro trigger.
            playerCharacterAnimator.SetTrigger("levelSelectIntro");

            worldCharacterAnimator.SetTrigger("levelSelectIntro");

            // Put it back so it's facing the right way
            worldCharacter.transform.localScale = Vector3.one;
            // The second fade call, with false, reverses the one made at the start.
            yield return StartCoroutine(uiInstance.FadeInAndOut(false, string.Empty, 0.5f));

            // The coroutine waits until either character's base-layer state is no longer
            // LevelSelectIntro.
            while (playerCharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("LevelSelectIntro")
                   && worldCharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("LevelSelectIntro"))
            {
                yield return null;
            }

            // The cleanup runs inside this coroutine, so introCoroutine stays set, and input stays
            // blocked, until the fly-in ends.
            yield return StartCoroutine(EndIntroCutscene());
        }

        /// <summary>
        /// Stop current coroutine
        /// </summary>
        private void SkipIntro()
        {
            // The handle is not cleared here. EndIntroCutscene clears it after its fly-in, so
            // input stays blocked until then.
            if (introCoroutine != null)
            {
                StopCoroutine(introCoroutine);
            }

            // Both characters are sent the skip trigger. worldCharacter is non-null because
            // PlayIntroCutscene rejects null.
            FlipperManager.Instance.PlayerCharacter.GetComponent<Animator>().SetTrigger("skipIntro");
            worldCharacter.GetComponent<Animator>().SetTrigger("skipIntro");

            StartCoroutine(EndIntroCutscene());
        }

        /// <summary>
        /// After a cutscene is done
        /// </summary>
        /// <returns></returns>
        private IEnumerator EndIntroCutscene()
        {
            // destroy cutscene finger skip display
            if (null != skipCutsceneDisplay)
            {
                // Removes the skip display if it was created.
                Destroy(skipCutsceneDisplay.gameObject);
            }

            if (cutsceneChatBubbles != null)
            {
                for (int j = 0; j < cutsceneChatBubbles.Length; ++j)
                {
                    // Destroys the instances that replaced the loaded prefabs in this array, then
                    // drops the array.
                    Destroy(cutsceneChatBubbles[j]);
                }

                cutsceneChatBubbles = null;
            }

            // The camera animation is finished before the menu zoom moves the camera back.
            Camera.main.GetComponent<SmoothCameraFollow>().FinishCameraAnimation();

            // Move camera back to menu position
            uiInstance.ZoomMenuSelect(false);
            uiInstance.ScreenMenu.SetMenuButtonEnabled(true);
            uiInstance.ScreenMenu.SetCharacterCustomisationEnabled(true);


            // Save world intro played
            SaveGameManager.Active.SetWorldIntroPlayed(FlipperManager.Instance.CurrentLevelTheme, true);

            FlipperManager.Instance.RestorePlayerControl();

            // Return foxy to his correct facing position
            if (worldCharacter)
            {
                // The world character is mirrored on x and its local z set to 1.
                worldCharacter.transform.localScale = new Vector3(-1, 1, 1);

                Vector3 worldCharacterLocalPos = worldCharacter.transform.localPosition;
                worldCharacterLocalPos.z = 1;
                worldCharacter.transform.localPosition = worldCharacterLocalPos;
            }

            foreach (Button btn in childButtons)
            {
                // Reactivates every button captured in Awake, including any that this world hides.
                // UpdateLevelSelect then re-hides them.
                btn.gameObject.SetActive(true);
            }
            WorldTitle.transform.parent.gameObject.SetActive(true);
            // Hides again the buttons this world does not show (World_00's party room and page buttons).
            UpdateLevelSelect(FlipperManager.Instance.CurrentLevelTheme, levelSelectCurrentPage);

            // Flicker buttons onto screen
            yield return StartCoroutine(ShowLevelSelectCoroutine());

            // Cleared only after the fly-in, which re-enables swipe and controller input in
            // UpdateScript and allows another cutscene.
            introCoroutine = null;
        }
        #endregion

    }
}
