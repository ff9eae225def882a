/*
 * Drives an animated hand that demonstrates one gesture at a time and detects when the player has
 * performed it. Each Start method activates the object, stops any running swipe transition and
 * places the hand at a fixed z. It also stores the end callback, sets currentHandState and starts
 * a coroutine that replays the gesture while that state stays current. Update polls the completion
 * test for the current state, while hold steps end through the tile's activation event instead.
 * EndTutorial sets the state to Idle, so the loops stop after their current pass, hides the
 * progress circle and starts WaitForEnd, which plays the end animation and fires the stored
 * callback.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{
    public class TutorialHand : MonoBehaviour
    {
        public Animator handAnimator;

        /// <summary>
        /// Replaced in Start with an instance loaded from Resources and parented to the UI. It
        /// shows the demo fill during hold steps.
        /// </summary>
        public ProgressCircle progressCircle;
        /// <summary>
        /// Used without a null check whenever flipperManager.ControllerActive is true. Elsewhere it
        /// is used only after a null check.
        /// </summary>
        public ControllerButtonGuideTutorial buttonGuide;

        /// <summary>
        /// Every Start method forces the hand's z to this value, and the swipe and pan loops
        /// reapply it on each pass.
        /// </summary>
        private const float tutorialHandZLock = -5f;

        /// <summary>
        /// A swipe or pan move lasts swipeDurationPerTile times half the 2D distance. For example,
        /// a 4-unit swipe takes 0.8 × 2 = 1.6 s, plus swipeSpawnDelay before it and swipeEndDelay
        /// after it.
        /// </summary>
        public float swipeDurationPerTile = 0.8f;
        public float swipeCurveTangent = 3.5f;
        public float swipeSpawnDelay = 0.45f;
        public float swipeEndDelay = 0.3f;

        /// <summary>
        /// Completion thresholds. Pan ends when the camera's x,y target offset moves more than
        /// panningLeniency from its start, and zoom when its z moves more than zoomLeniency. Tap
        /// ends when the player is within characterPositionLeniency of the hand, and swipe when the
        /// start tile is within tilePositionLeniency of the destination.
        /// </summary>
        public float panningLeniency = 2.0f;
        public float zoomLeniency = 2.0f;
        public float characterPositionLeniency = 1.5f;
        public float tilePositionLeniency = 1.5f;

        /// <summary>
        /// Tutorial steps reuse these values as their step type. Idle means no gesture is running
        /// and is the only state that makes HandActive false.
        /// </summary>
        public enum TutorialHandState
        {
            Tap,
            Swipe,
            Pan,
            ZoomIn,
            ZoomOut,
            Hold,
            Idle
        }

        /// <summary>
        /// Each loop coroutine checks this only at the end of a pass, so changing it ends the loop
        /// after the current pass finishes.
        /// </summary>
        private TutorialHandState currentHandState = TutorialHandState.Idle;

        private BaseTile startTile;

        private Transform myTransform;

        private FlipperManager flipperManager;

        private Vector3 startWorldPosition;

        private Vector3 swipeDestWorldPosition;

        /// <summary>
        /// Camera target offset captured when a pan starts. The Vector3 offset converts to Vector2
        /// and drops z; zoom tracks z separately in startZoom.
        /// </summary>
        private Vector2 playerCameraTargetStartOffset;

        private Transform playerTransform;

        private SmoothCameraFollow smoothCamera;

        private System.Action endTutorialCallback;

        /// <summary>
        /// Handle of the current swipe or pan movement, kept so EndSwipeTransition can stop it when
        /// a new step starts or EndTutorial runs.
        /// </summary>
        private Coroutine swipeTransitionCoroutine;

        private float startZoom;

        /// <summary>
        /// Set every frame during Hold by UpdateHoldEnd from the level's own progress circle.
        /// HoldLoop pauses its demo fill while this is true.
        /// </summary>
        private bool circleActive;
        private ProgressCircle levelProgressCircle;
        private Camera mainCamera;

        /// <summary>
        /// Seconds the demo circle takes to fill during one hold pass.
        /// </summary>
        private const float CIRCLE_FILL_TIME = 1.5f;

        public bool HandActive
        {
            get
            {
                return (TutorialHandState.Idle != currentHandState);
            }
        }

        protected void Awake()
        {
            myTransform = transform;
            // Cached once; every Start method and loop reads flipperManager.
            flipperManager = FlipperManager.Instance;
        }

        public void Start()
        {
            //Create circle graphic
            progressCircle = Instantiate(Resources.Load<GameObject>("Tutorials/TutorialCircleUI")).GetComponent<ProgressCircle>();
            // The circle and guide are moved under the UI root, so they stop being children of the
            // hand. StartHoldTutorial uses the circle created here.
            progressCircle.transform.SetParent(UI.Instance.transform);
            progressCircle.transform.SetAsFirstSibling(); //Should not overdraw other UI, such as menus
            progressCircle.gameObject.SetActive(false);

            if(buttonGuide != null)
            {
                // Passing false keeps the guide's local position, rotation and scale instead of
                // preserving its world placement.
                buttonGuide.transform.SetParent(UI.Instance.transform, false);
                buttonGuide.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Runs the completion test for the active gesture each frame. Hold only refreshes
        /// circleActive, because it ends through the tile's event. The default branch catches any
        /// enum value that has no case here.
        /// </summary>
        protected void Update()
        {
            switch (currentHandState)
            {
                case TutorialHandState.Tap:
                    {
                        UpdateTapEnd();
                        break;
                    }
                case TutorialHandState.Swipe:
                    {
                        UpdateSwipeEnd();
                        break;
                    }
                case TutorialHandState.Pan:
                    {
                        UpdatePanEnd();
                        break;
                    }
                case TutorialHandState.ZoomIn:
                case TutorialHandState.ZoomOut:
                    {
                        UpdateZoomEnd();
                        break;
                    }
                case TutorialHandState.Hold:
                    {
                        UpdateHoldEnd();
                        break;
                    }
                case TutorialHandState.Idle:
                    //Do nothing
                    break;
                default:
                    {
                        TDebug.LogWarning("Tutorial Hand state " + currentHandState.ToString() + "Update behavior has not been implemented!");
                        break;
                    }
            }
        }

        /// <summary>
        /// During Hold this re-pins the circle every frame, after Update, so it stays over the tile
        /// as the camera moves.
        /// </summary>
        protected void LateUpdate()
        {
            switch (currentHandState)
            {
                case TutorialHandState.Tap:
                case TutorialHandState.Swipe:
                case TutorialHandState.Pan:
                case TutorialHandState.ZoomIn:
                case TutorialHandState.ZoomOut:
                    //Late update not necessary
                    break;
                case TutorialHandState.Hold:
                    {
                        LateUpdateHold();
                        break;
                    }
                case TutorialHandState.Idle:
                    //Do nothing
                    break;
                default:
                    {
                        TDebug.LogWarning("Tutorial Hand state " + currentHandState.ToString() + "LateUpdate behavior has not been implemented!");
                        break;
                    }
            }
        }

        public void OnDestroy()
        {
            // Both objects were reparented under the UI in Start, so destroying the hand would not
            // remove them on its own.
            if (null != progressCircle)
            {
                Destroy(progressCircle.gameObject);
            }

            if(null != buttonGuide)
            {
                Destroy(buttonGuide.gameObject);
            }
        }

        public void StartTapTutorial(Vector3 tapWorldPosition, System.Action onEndCallback = null)
        {
            // Activated first so StartCoroutine below can run, because Unity does not start
            // coroutines on an inactive object.
            gameObject.SetActive(true);

            // Stops a swipe or pan movement left over from a previous step so it cannot keep
            // moving the hand.
            EndSwipeTransition();

            currentHandState = TutorialHandState.Tap;

            //Set position
            startWorldPosition = tapWorldPosition;
            startWorldPosition.z = tutorialHandZLock;

            //Get players transform
            playerTransform = flipperManager.PlayerCharacter.transform;

            //Callback
            endTutorialCallback = onEndCallback;

            //Move hand to position
            myTransform.position = startWorldPosition;

            if(flipperManager.ControllerActive)
            {
                buttonGuide.SetGuide(ControllerButtonGuide.ButtonGuide.Select);
            }

            // The hand never moves during a tap, so UpdateTapEnd compares the player against the
            // tap position itself.
            StartCoroutine(TapLoop());
        }

        public void StartSwipeTutorial(BaseTile inTile, Vector3 swipeEndWorldPosition, System.Action onEndCallback = null)
        {
            gameObject.SetActive(true);

            EndSwipeTransition();

            // The tile, not a fixed point, is the swipe origin. Each SwipeTransition pass restarts
            // from the tile's current position, and UpdateSwipeEnd ends the step when the tile
            // nears the destination.
            startTile = inTile;

            currentHandState = TutorialHandState.Swipe;

            //Set position
            startWorldPosition = startTile.transform.position;

            swipeDestWorldPosition = swipeEndWorldPosition;

            //Callbacks
            endTutorialCallback = onEndCallback;

            // Lock z axis
            swipeDestWorldPosition.z = tutorialHandZLock;
            startWorldPosition.z = tutorialHandZLock;

            //Move hand to position
            myTransform.position = startWorldPosition;

            if(flipperManager.ControllerActive)
            {
                buttonGuide.SetGuide(ControllerButtonGuide.ButtonGuide.Grab);
            }

            StartCoroutine(SwipeTransition());
        }

        /// <summary>
        /// The startWorldPosition parameter hides the field of the same name, so pan steps leave
        /// the field unchanged. The positions go straight to PanTransition.
        /// </summary>
        public void StartPanTutorial(Vector3 startWorldPosition, Vector3 endWorldPosition, System.Action onEndCallback = null)
        {
            gameObject.SetActive(true);

            EndSwipeTransition();

            currentHandState = TutorialHandState.Pan;

            //Callback
            endTutorialCallback = onEndCallback;

            // Load camera for panning detection
            if (!smoothCamera)
            {
                smoothCamera = flipperManager.smoothCamera;
            }
            // Baseline for UpdatePanEnd. The smooth camera is fetched on first use and reused
            // across steps.
            playerCameraTargetStartOffset = smoothCamera.targetOffset;

            //Move hand to position
            startWorldPosition.z = tutorialHandZLock;
            endWorldPosition.z = tutorialHandZLock;
            myTransform.position = startWorldPosition;

            if(flipperManager.ControllerActive)
            {
                buttonGuide.SetGuide(ControllerButtonGuide.ButtonGuide.PanStick);
            }

            StartCoroutine(PanTransition(startWorldPosition, endWorldPosition));
        }

        public void StartZoomTutorial(Vector3 spawnWorldPosition, TutorialHandState zoomState, System.Action onEndCallback = null)
        {
            gameObject.SetActive(true);

            EndSwipeTransition();

            if (!smoothCamera)
            {
                smoothCamera = flipperManager.smoothCamera;
            }

            // Baseline for UpdateZoomEnd. A move of more than zoomLeniency in either direction
            // ends the step, whichever zoom state was requested. For example, a start of -10 with
            // leniency 2 ends below -12 or above -8.
            startZoom = smoothCamera.targetOffset.z;

            currentHandState = zoomState;

            //Callback
            endTutorialCallback = onEndCallback;

            //Move hand to position
            spawnWorldPosition.z = tutorialHandZLock;
            myTransform.position = spawnWorldPosition;

            if(flipperManager.ControllerActive)
            {
                // ZoomLoop replaces this guide on every pass with the one matching the actual zoom
                // direction.
                buttonGuide.SetGuide(ControllerButtonGuide.ButtonGuide.ZoomOut);
            }

            //Start inner loop
            StartCoroutine(ZoomLoop());
        }

        public void StartHoldTutorial(BaseTile inTile, System.Action onEndCallback = null)
        {
            gameObject.SetActive(true);

            EndSwipeTransition();

            //Set position
            startTile = inTile;

            currentHandState = TutorialHandState.Hold;

            //Set position
            startWorldPosition = startTile.transform.position;
            startWorldPosition.z = tutorialHandZLock;

            //Callback
            endTutorialCallback = onEndCallback;

            //Move hand to position
            myTransform.position = startWorldPosition;

            //Show in World-Space
            Vector2 circlePos = Camera.main.WorldToViewportPoint(startWorldPosition);
            // WorldToViewportPoint gives screen-relative coordinates from 0 to 1. LateUpdateHold
            // refreshes the position every frame while the step runs.
            progressCircle.SetPosition(circlePos);
            progressCircle.gameObject.SetActive(true);

            //Wait for this to activate
            mainCamera = Camera.main;
            // The level's own loading circle. While its Progress is above zero the player is
            // already holding, and HoldLoop stops its demonstration.
            levelProgressCircle = flipperManager.CurrentLevel.BombLoadingIcon;
            // Hold has no polled end test. The tile's activation event calls EndTutorial, which
            // removes this handler again.
            inTile.onTileActivation += this.EndTutorial;

            if (flipperManager.ControllerActive)
            {
                buttonGuide.SetGuide(ControllerButtonGuide.ButtonGuide.Grab);
            }

            StartCoroutine(HoldLoop());
        }

        public void EndTutorial()
        {
            EndSwipeTransition();
            // This must run before the state becomes Idle below, because the unsubscribe depends
            // on the state still being Hold.
            if (currentHandState == TutorialHandState.Hold && null != startTile)
            {
                startTile.onTileActivation -= this.EndTutorial;
            }

            //circle
            if (null != progressCircle)
            {
                progressCircle.SetProgress(0);
                progressCircle.gameObject.SetActive(false);
            }

            // Idle stops Update's polling, so Update cannot call EndTutorial again. It also lets
            // the current loop coroutine exit after its pass.
            currentHandState = TutorialHandState.Idle;

            StartCoroutine(WaitForEnd());
        }

        private void UpdateTapEnd()
        {
            // Vector2.Distance ignores z, so the hand's locked z of -5 does not count. With
            // defaults, the step ends once the player is within 1.5 units of the tap point.
            if (Vector2.Distance(myTransform.position, playerTransform.position) < characterPositionLeniency)
            {
                EndTutorial();
            }
        }

        private void UpdateSwipeEnd()
        {
            // Compares the tile's live position with the destination in x and y, so the step ends
            // only when the player has dragged the tile there.
            if (Vector2.Distance(startTile.transform.position, swipeDestWorldPosition) < tilePositionLeniency)
            {
                EndTutorial();
            }
        }

        private void UpdatePanEnd()
        {
            if (Vector2.Distance(smoothCamera.targetOffset, playerCameraTargetStartOffset) > panningLeniency)
            {
                EndTutorial();
            }
        }

        private void UpdateZoomEnd()
        {
            if (Mathf.Abs(smoothCamera.targetOffset.z - startZoom) > zoomLeniency)
            {
                EndTutorial();
            }
        }

        private void UpdateHoldEnd()
        {
            //Check if circle is shown
            circleActive = levelProgressCircle.Progress > 0;
        }

        private void LateUpdateHold()
        {
            //Lock circle in place
            Vector2 newViewportPos = mainCamera.WorldToViewportPoint(startWorldPosition);
            progressCircle.SetPosition(newViewportPos);
        }

        private void EndSwipeTransition()
        {
            // End the active swipe transition;
            if (null != swipeTransitionCoroutine)
            {
                // The handle is cleared after stopping, so repeated calls do nothing.
                TransitionManager.StopTransition(swipeTransitionCoroutine);
                swipeTransitionCoroutine = null;
            }
        }

        /// <summary>
        /// One pass snaps the hand to the tile, presses, waits swipeSpawnDelay, glides to the
        /// destination on an ease-out curve, releases and waits swipeEndDelay. With defaults and a
        /// 6-unit distance, a pass lasts 0.45 + 2.4 + 0.3 = 3.15 s.
        /// </summary>
        private IEnumerator SwipeTransition()
        {
            do
            {
                Vector3 startPos = startTile.transform.position;
                startPos.z = tutorialHandZLock;
                myTransform.position = startPos;
                // Measured from the hand, which was just moved to the tile, so the duration
                // follows the tile's current distance.
                float swipeDuration = swipeDurationPerTile * (Vector2.Distance(myTransform.position, swipeDestWorldPosition) / 2.0f);

                //Show hold button guide
                if (flipperManager.ControllerActive)
                {
                    buttonGuide.SetGuideEnabled(true);
                }

                //Make press/grab animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("click"))
                {
                    // The trigger is set only when the animator is not already in click, so a
                    // running press is not restarted. Controllers get the grab animation instead.
                    handAnimator.SetTrigger(flipperManager.ControllerActive ? "grab" : "restart");
                }
                if (null != buttonGuide)
                {
                    // Shrinks the guide to 0.6 over 0.2 s to show the button held. After release
                    // it is scaled back to 1 and then hidden.
                    FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 0.6f, 0.2f, FlipperEffectManager.TransformData.TransitionType.Linear, null);
                }

                yield return new WaitForSeconds(swipeSpawnDelay);

                // Start the swipe transition.
                swipeTransitionCoroutine = TransitionManager.StartTransition(
                    (position) =>
                    {
                        myTransform.position = (Vector3)position;
                    },
                    new object[] { startPos, swipeDestWorldPosition },
                    swipeDuration,
                    TransitionCurve.GenerateEaseOutCurve(swipeCurveTangent)
                );

                // Waiting on the stored handle finishes the move before the release. The handle is
                // then cleared so EndSwipeTransition has nothing left to stop.
                yield return swipeTransitionCoroutine;
                swipeTransitionCoroutine = null;


                //Make relax/release animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("end"))
                {
                    handAnimator.SetTrigger("end");
                }
                if (null != buttonGuide)
                {
                    FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 1.0f, 0.2f, FlipperEffectManager.TransformData.TransitionType.Linear, (obj) =>
                    {
                        buttonGuide.SetGuideEnabled(false);
                    });
                }

                //Wait until looping again
                yield return new WaitForSeconds(swipeEndDelay);
            }
            while (TutorialHandState.Swipe == currentHandState);
        }

        private IEnumerator PanTransition(Vector3 startPosition, Vector3 endPosition)
        {
            do
            {
                startPosition.z = tutorialHandZLock;
                myTransform.position = startPosition;
                // Same duration rule as swipe, but the endpoints stay fixed for the whole pan
                // step.
                float swipeDuration = swipeDurationPerTile * (Vector2.Distance(startPosition, endPosition) / 2.0f);

                //Show hold button guide
                if (flipperManager.ControllerActive)
                {
                    buttonGuide.SetGuideEnabled(true);
                }

                //Make press/grab animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("click"))
                {
                    handAnimator.SetTrigger("restart");
                }

                yield return new WaitForSeconds(swipeSpawnDelay);

                // Start the swipe transition.
                swipeTransitionCoroutine = TransitionManager.StartTransition(
                    (position) =>
                    {
                        myTransform.position = (Vector3)position;
                    },
                    new object[] { startPosition, endPosition },
                    swipeDuration,
                    TransitionCurve.GenerateEaseOutCurve(swipeCurveTangent)
                );

                yield return swipeTransitionCoroutine;
                swipeTransitionCoroutine = null;


                //Make relax/release animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("end"))
                {
                    handAnimator.SetTrigger("end");
                }

                //Hide hold button guide
                if (null != buttonGuide)
                {
                    // Hidden at once, without the scale-back that swipe uses.
                    buttonGuide.SetGuideEnabled(false);
                }

                //Wait until looping again
                yield return new WaitForSeconds(swipeEndDelay);
            }
            while (TutorialHandState.Pan == currentHandState);
        }

        /// <summary>
        /// Each pass presses, plays the guide bounce if a controller is active, waits for the
        /// animator to leave click, releases, then pauses 2 × swipeEndDelay, which is 0.6 s by
        /// default.
        /// </summary>
        private IEnumerator TapLoop()
        {
            do
            {
                //Make press/grab animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("click"))
                {
                    handAnimator.SetTrigger("restart");
                }

                if (flipperManager.ControllerActive)
                {
                    //Show A is pressed
                    buttonGuide.SetGuideEnabled(true);

                    //Wait for animation to sync
                    yield return new WaitForSeconds(0.15f);

                    // Press bounce after a 0.15 s wait to match the hand animation: scale to 0.6,
                    // overshoot to 1.15 and settle at 1.0, over 0.1, 0.1 and 0.05 s.
                    yield return FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 0.6f, 0.1f, FlipperEffectManager.TransformData.TransitionType.Linear, null);
                    yield return FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 1.15f, 0.1f, FlipperEffectManager.TransformData.TransitionType.Linear, null);
                    yield return FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 1.0f, 0.05f, FlipperEffectManager.TransformData.TransitionType.Linear, null);
                }

                //Wait for button being pressed
                while (handAnimator.GetCurrentAnimatorStateInfo(0).IsName("click"))
                {
                    yield return null;
                }

                //Relax/release button
                if(!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("end"))
                {
                    handAnimator.SetTrigger("end");
                }


                //Wait for animation to return to reset before triggering again
                yield return new WaitForSeconds(swipeEndDelay * 2);
            }
            while (TutorialHandState.Tap == currentHandState);
        }

        private IEnumerator ZoomLoop()
        {
            do
            {
                //Let user see the last frame of the previous animation for a quick moment
                bool zoomIn = TutorialHandState.ZoomIn == currentHandState;
                if (flipperManager.ControllerActive)
                {
                    buttonGuide.SetGuideEnabled(true, zoomIn ? ControllerButtonGuide.ButtonGuide.ZoomIn : ControllerButtonGuide.ButtonGuide.ZoomOut);
                }

                handAnimator.SetTrigger(zoomIn ? "ZoomIn" : "ZoomOut");
                yield return new WaitForSeconds(0.5f);

                // After the 0.5 s wait, this holds until the current animator state's
                // normalizedTime reaches 1, meaning one full play, then pauses swipeEndDelay.
                while (handAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
                {
                    yield return null;
                }

                //Wait for animation to return to reset before triggering again
                yield return new WaitForSeconds(swipeEndDelay);
            }
            while (TutorialHandState.ZoomIn == currentHandState || TutorialHandState.ZoomOut == currentHandState);
        }

        private IEnumerator HoldLoop()
        {
            float timer = 0f;
            // The pause between demo fills, 0.6 s by default. Each pass waits while the level's
            // circle is active, then fills the demo circle and pauses. Either phase is cut short
            // as soon as circleActive turns true.
            float breakTimer = swipeEndDelay * 2;
            do
            {
                //Wait while there is a progress circle 
                while (circleActive)
                {
                    yield return null;
                }

                //Make press/grab animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("hold"))
                {
                    //Animation does not loop, reset every time
                    handAnimator.SetTrigger("restartHold");
                }

                //Show hold button guide
                if (flipperManager.ControllerActive)
                {
                    buttonGuide.SetGuideEnabled(true);
                }

                //Pulse UI >:D
                if (null != buttonGuide)
                {
                    FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 0.6f, 0.2f, FlipperEffectManager.TransformData.TransitionType.Linear, null);
                }

                timer = 0f;

                //Fill circle
                while (CIRCLE_FILL_TIME > timer)
                {
                    // Progress is timer / 1.5, so after 0.75 s the circle is half full. The loop
                    // exits before setting 1, so the last value shown is just under full.
                    progressCircle.SetProgress(timer / CIRCLE_FILL_TIME);
                    timer += Time.deltaTime;

                    if (circleActive)
                    {
                        break;
                    }

                    yield return null;
                }

                if (null != buttonGuide)
                {
                    FlipperEffectManager.ScaleTo(this, buttonGuide.gameObject, 1.0f, 0.1f, FlipperEffectManager.TransformData.TransitionType.Linear, null);
                }

                //Make relax/release animation
                if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("end"))
                {
                    handAnimator.SetTrigger("end");
                }

                //Get rid of circle
                progressCircle.SetProgress(0);

                //Wait for a while and for another burst
                timer = 0f;
                while (breakTimer > timer)
                {
                    if (circleActive)
                    {
                        break;
                    }

                    timer += Time.deltaTime;
                    yield return null;
                }
            }
            while (TutorialHandState.Hold == currentHandState);
        }

        private IEnumerator WaitForEnd()
        {
            // Waits 0.1 s before the final end trigger, then waits for the animator to reach end,
            // so the release is visible before the next step begins.
            handAnimator.StopPlayback();
            yield return new WaitForSeconds(0.1f);

            handAnimator.SetTrigger("end");

            // The callback runs only once the animator is in "end". It is cleared before the call,
            // so it fires at most once per step and a callback that starts the next step keeps the
            // one that step stores.
            while (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("end"))
            {
                yield return null;
            }

            if (null != endTutorialCallback)
            {
                System.Action callback = endTutorialCallback;
                endTutorialCallback = null;
                callback();
            }
        }
    }
}
