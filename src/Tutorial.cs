/*
 * Runs a scripted sequence of hand-gesture tutorial steps on the current level. Start hides the
 * outlines, resolves each step's start tile and spawns a TutorialHand from Resources. It then
 * starts the first step. StartNextTutorial waits out the step's delay, places the outlines for tap
 * and swipe steps, and passes the step to the matching TutorialHand method with OnTutorialEnd as
 * the callback. OnTutorialEnd advances tutorialStep, then either starts the next step or fires the
 * completion action and destroys this object, whose OnDestroy also removes the hand. The static
 * name table and eTutorial share one numbering.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{
    [System.Serializable]
    public class Tutorial : MonoBehaviour
    {
        public GameObject outlineFox;
        public Renderer rendererOutlineFox;

        public GameObject outlineTile;
        public Renderer rendererOutlineTile;

        /// <summary>
        /// Indexed by eTutorial values. The empty slot at index 0 lines up with None, so
        /// "Tutorial01" sits at index 1. The trailing empty slot is index 18, which is
        /// TutorialCharacterCustomisation. The array holds 19 entries, equal to eTutorial.Count.
        /// </summary>
        public static string[] TutorialNames =
        {
            string.Empty,       //F_COUNTS_FROM_1

            "Tutorial01",
            "Tutorial02",
            "Tutorial03",

            "Tutorial04",
            "Tutorial05",
            "Tutorial06",
            "Tutorial07",
            "Tutorial08",
            "Tutorial09",
            "Tutorial10",

            "Tutorial11",
            "Tutorial12",
            "Tutorial13",
            "Tutorial14",
            "Tutorial15",
            "Tutorial16",
            "Tutorial17",

            string.Empty        //F_COUNTS_FROM_1
        };

        /// <summary>
        /// Steps played in array order, one at a time. ConvertTutorialData fills in each entry's
        /// startTile from its worldStartPos, and the swipe and hold steps depend on that value.
        /// </summary>
        public TutorialData[] tutorialData;

        public static string RESOURCES_PATH_TO_HAND = "Tutorials/TutorialHand";

        /// <summary>
        /// Spawned in Start and destroyed in OnDestroy. Every step is driven through this one
        /// instance.
        /// </summary>
        private TutorialHand tutorialHand;

        /// <summary>
        /// Index of the running step in tutorialData. Only OnTutorialEnd advances it.
        /// </summary>
        int tutorialStep = 0;

        System.Action onTutorialComplete;
        /// <summary>
        /// Write-only. The action runs once, after the last step ends and just before this object
        /// destroys itself. Leaving it unset is allowed because OnTutorialEnd null-checks it.
        /// </summary>
        public System.Action OnTutorialComplete{set{onTutorialComplete = value;}}

        private FlipperLevelManager currentLevel;

        private FlipperManager flipperManager;

        void Start()
        {
            flipperManager = FlipperManager.Instance;
            currentLevel = flipperManager.CurrentLevel;

            // Outlines stay hidden until a tap or swipe step positions and shows them.
            // ConvertTutorialData must run before the first step starts, because swipe and hold
            // steps hand startTile to the hand.
            SetOutlinesEnabled(false);

            //Get data types
            ConvertTutorialData();

            //Create hand
            GameObject handObject = Instantiate(Resources.Load(RESOURCES_PATH_TO_HAND)) as GameObject;
            tutorialHand = handObject.GetComponent<TutorialHand>();

            //Start tutorial
            StartCoroutine(StartNextTutorial());
        }

        void OnDestroy()
        {
            if(tutorialHand)
            {
                Destroy(tutorialHand.gameObject);
            }
        }

        /// <summary>
        /// Reads the step at tutorialStep, so tutorialData needs at least one entry. After
        /// delayBeforeStart seconds it dispatches on tutorialType. An Idle type matches no case, so
        /// no hand method is called, OnTutorialEnd never runs, and the sequence stays on that step.
        /// </summary>
        IEnumerator StartNextTutorial()
        {
            //Get current step data
            TutorialData curTutorialStepData = tutorialData[tutorialStep];

            //Wait before triggering
            yield return new WaitForSeconds(curTutorialStepData.delayBeforeStart);

            TDebug.Log("Starting tutorial: " + curTutorialStepData.tutorialType);

            //Trigger tutorial
            switch (curTutorialStepData.tutorialType)
            {
                case TutorialHand.TutorialHandState.Tap:
                    {
                        StartTapTutorial(curTutorialStepData);
                        break;
                    }
                case TutorialHand.TutorialHandState.Swipe:
                    {
                        StartSwipeTutorial(curTutorialStepData);
                        break;
                    }
                case TutorialHand.TutorialHandState.Pan:
                    {
                        StartPanTutorial(curTutorialStepData);
                        break;
                    }
                // Both zoom directions share one method, which forwards tutorialType so the hand
                // knows which way to animate.
                case TutorialHand.TutorialHandState.ZoomIn:
                case TutorialHand.TutorialHandState.ZoomOut:
                    {
                        StartZoomTutorial(curTutorialStepData);
                        break;
                    }
                case TutorialHand.TutorialHandState.Hold:
                    {
                        StartHoldTutorial(curTutorialStepData);
                        break;
                    }
            }
        }

        protected virtual void StartTapTutorial(TutorialData curTutorialStepData)
        {
            // Round-trips the authored world position through the level grid, so the outlines and
            // hand land on that grid cell's world position rather than on the raw authored point.
            Vector2 foxTilePosition = currentLevel.WorldPosToLevelArrayPos(curTutorialStepData.worldStartPos);

            //Offset up because fox appears on top of tiles
            Vector3 foxWorldPosition = currentLevel.LevelArrayToWorldPosition(foxTilePosition);
            foxWorldPosition.y -= 1;

            //Move the outlines
            if (outlineFox)
            {
                outlineFox.transform.position = foxWorldPosition;

                //Enable outlines for tap
                outlineFox.SetActive(true);
            }

            if (outlineTile)
            {
                // Steps one grid row down from the fox's cell to reach the tile beneath it. It
                // then applies the same one-unit y shift as the fox, plus a z offset of 2, for the
                // tile outline.
                foxTilePosition.y -= 1;
                Vector3 tileWorldPosition = currentLevel.LevelArrayToWorldPosition(foxTilePosition);
                tileWorldPosition.y -= 1;
                tileWorldPosition.z += 2;
                outlineTile.transform.position = tileWorldPosition;

                //Enable outlines for tap
                outlineTile.SetActive(true);
            }

            // The hand sits at the fox position, and the tap step ends once the player character
            // comes within the hand's leniency of that point.
            tutorialHand.StartTapTutorial(foxWorldPosition, OnTutorialEnd);
        }

        protected virtual void StartSwipeTutorial(TutorialData curTutorialStepData)
        {
            if (outlineTile)
            {
                //Move the outlines
                Vector2 tilePosition = currentLevel.WorldPosToLevelArrayPos(curTutorialStepData.worldEndPos);
                var worldTilePos = currentLevel.LevelArrayToWorldPosition(tilePosition);
                worldTilePos.y -= 1;
                outlineTile.transform.position = worldTilePos;

                //Enable outlines for swipe
                outlineTile.SetActive(true);
            }

            // The hand starts from startTile, which ConvertTutorialData filled in, not from
            // worldStartPos. The tile outline marks the grid cell at worldEndPos.
            tutorialHand.StartSwipeTutorial(curTutorialStepData.startTile, curTutorialStepData.worldEndPos, OnTutorialEnd);
        }

        protected virtual void StartPanTutorial(TutorialData curTutorialStepData)
        {
            // Pan and zoom use the raw world positions, with no grid snapping and no outlines.
            tutorialHand.StartPanTutorial(curTutorialStepData.worldStartPos, curTutorialStepData.worldEndPos, OnTutorialEnd);
        }

        protected virtual void StartZoomTutorial(TutorialData curTutorialStepData)
        {
            tutorialHand.StartZoomTutorial(curTutorialStepData.worldStartPos, curTutorialStepData.tutorialType, OnTutorialEnd);
        }

        protected virtual void StartHoldTutorial(TutorialData curTutorialStepData)
        {
            // Hold uses only the precomputed startTile. The hand ends this step when that tile
            // reports activation.
            tutorialHand.StartHoldTutorial(curTutorialStepData.startTile, OnTutorialEnd);
        }

        /// <summary>
        /// Loops while the renderer exists and is active in the hierarchy. It fades the renderer's
        /// colour to white at 0.2 alpha and back to full, taking transitionDuration each way.
        /// </summary>
        IEnumerator PulseColor(Renderer rendererToPulse)
        {
            while (rendererToPulse != null && rendererToPulse.gameObject.activeInHierarchy)
            {
                float transitionDuration = 1.0f; //1 seconds to fade

                //Fade down
                yield return FlipperEffectManager.FadeColourTo(
                        this, 
                        rendererToPulse, 
                        new Color(1.0f, 1.0f, 1.0f, 0.2f), 
                        transitionDuration
                );

                //Fade back up after transition finishes
                yield return FlipperEffectManager.FadeColourTo(
                        this, 
                        rendererToPulse, 
                        new Color(1.0f, 1.0f, 1.0f, 1.0f), 
                        transitionDuration
                );
            }
        }

        //Get data from the typeless inspector into the data we need
        void ConvertTutorialData()
        {
            var loadedLevel = FlipperManager.Instance.CurrentLevel;
            TutorialData curData = null;

            for (int dataIndex = 0; dataIndex < tutorialData.Length; dataIndex++)
            {
                curData = tutorialData[dataIndex];
                // TutorialData is a reference type, since curData can hold null. Setting startTile
                // through curData therefore updates the array entry itself.
                curData.startTile = loadedLevel.WorldPositionToLevelTile(curData.worldStartPos);
            }
        }

        //Called after a tutorial manages to complete itself successfully
        void OnTutorialEnd()
        {
            // The index advances before the length check, so after the last step tutorialStep
            // equals tutorialData.Length and no further step is read.
            tutorialStep++;

            SetOutlinesEnabled(false);

            if (tutorialStep < tutorialData.Length)
            {
                StartCoroutine(StartNextTutorial());
            }
            else //All tutorials done
            {
                //Trigger callback and destroy
                if (onTutorialComplete != null)
                {
                    onTutorialComplete();
                }

                // Destroying this object runs OnDestroy, which also destroys the hand.
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// The null checks let either outline be left unassigned in the inspector.
        /// </summary>
        void SetOutlinesEnabled(bool enabled)
        {
            if(outlineFox)
            {
                outlineFox.SetActive(enabled);
            }
            if(outlineTile)
            {
                outlineTile.SetActive(enabled);
            }
        }

        /// <summary>
        /// Numbering matches TutorialNames: None is 0, Tutorial01 to Tutorial17 are 1 to 17,
        /// TutorialCharacterCustomisation is 18 and Count is 19.
        /// </summary>
        public enum eTutorial
        {
            None = 0,

            /// SELECT PIT
            Tutorial01,

            Tutorial02,

            Tutorial03,

            /// STRAIGHT LINE
            Tutorial04,

            Tutorial05,

            Tutorial06,

            Tutorial07,

            Tutorial08,

            Tutorial09,

            Tutorial10,


            /// STRAIGHT L LINE 
            Tutorial11,

            Tutorial12,

            Tutorial13,

            Tutorial14,

            Tutorial15,

            Tutorial16,


            /// STACK TILES
            Tutorial17,


            TutorialCharacterCustomisation,

            Count,
        };


    }
}
