using UnityEngine;
using System.Collections;

namespace Briteto
{
    /// <summary>
    /// Flipper background manager.
    /// </summary>
    public class FlipperBackgroundManager : MonoBehaviour
    {
        // Reference to sky.
        public GameObject Sky;

        // Reference to sky material.
        private Material skyMaterial;

        // Reference to parallax group.
        private GameObject paralaxGroup;

        // Reference to second parallax group.
        private GameObject paralaxGroup2;

        // Reference to world background data
        public WorldBackgroundData[] worldData;

        // Stores last theme index.
        private int prevThemeIndex;

        // Reference to player.
        private Character fox;

        /// <summary>
        /// Class instance.
        /// </summary>
        public static FlipperBackgroundManager Instance { get; set; }

        public GameObject World02_FoxGlow;

        private int currentThemeIndex;

        private void Awake()
        {
            Instance = this;
            // Material 0 of this object must be the sky shader with _Color1 and _Color2.
            skyMaterial = this.gameObject.GetMaterials()[0];
        }
        // Use this for initialization
        private void Start()
        {
            // Indexed by theme number, so the child order must match the LevelTheme enum order.
            worldData = this.GetComponentsInChildren<WorldBackgroundData>();
            prevThemeIndex = (int)FlipperManager.Instance.CurrentLevelTheme;
            currentThemeIndex = (int)FlipperManager.Instance.CurrentLevelTheme;

            fox = FlipperManager.Instance.PlayerCharacter;
        }

        private void Update()
        {
            // Only the current theme's background is updated each frame.
            worldData[currentThemeIndex].UpdateBackground();
        }

        /// <summary>
        /// Changes the sky colors to the specified indexed theme. Also handles fading between
        /// the Paralax backgrounds and their sun images.
        /// </summary>
        /// <returns>Coroutine yield</returns>
        /// <param name="index">Theme index.</param>
        public IEnumerator FadeToTheme(int index)
        {
            // Matches AlphaFade's default so the sky and layer fades end together.
            float duration = 0.25f;

            // Stores colors before starting.
            Color topColour = worldData[index].skyTopColor;
            Color bottomColour = worldData[index].skyBottomColor;
            Color topIntialColor = skyMaterial.GetColor("_Color1");
            Color bottomIntialColor = skyMaterial.GetColor("_Color2");

            // Smoothly transition from orignal to new colour.
            TransitionManager.StartTransition((col) => { skyMaterial.SetColor("_Color1", (Color)col); },
                                            new object[] { topIntialColor, topColour },
                                            duration,
                                            TransitionManager.TransitionLinear);
            // paralaxGroup is already set to the new theme by ChangeToTheme before this first
            // runs, so this fades out the new groups just before they are faded in again below.
            if (paralaxGroup != null)
            {
                AlphaFade(paralaxGroup, 1, 0);

                if (paralaxGroup2 != null)
                {
                    AlphaFade(paralaxGroup2, 1, 0);
                }
            }

            // When index equals the previous theme, the same sun is faded out and then in again.
            if (worldData[prevThemeIndex].Sun != null)
            {
                AlphaFade(worldData[prevThemeIndex].Sun, 1, 0);
            }

            if (worldData[prevThemeIndex].SunBottom != null)
            {
                AlphaFade(worldData[prevThemeIndex].SunBottom, 1, 0);
            }

            // Paralax
            if (worldData[index].ParalaxGroup != null)
            {
                AlphaFade(worldData[index].ParalaxGroup, 0, 1);

                if (worldData[index].ParalaxGroup2 != null)
                {
                    AlphaFade(worldData[index].ParalaxGroup2, 0, 1);
                }
            }
            // Sun
            if (worldData[index].Sun != null)
            {
                AlphaFade(worldData[index].Sun, 0, 1);
            }
            // Bottom sun
            if (worldData[index].SunBottom != null)
            {
                AlphaFade(worldData[index].SunBottom, 0, 1);
            }
            // Smoothly transition from orignal to new colour.
            TransitionManager.StartTransition((col) => { skyMaterial.SetColor("_Color2", (Color)col); },
                                            new object[] { bottomIntialColor, bottomColour },
                                            duration,
                                            TransitionManager.TransitionLinear);

            // Fox Glow (when in spooky tree level)
            if (FlipperManager.Instance.CurrentLevelTheme == FlipperLevelManager.LevelTheme.World_02)
            {
                World02_FoxGlow.SetActive(true);
                World02_FoxGlow.GetComponent<SmoothSimpleFollow>().UpdateTarget(fox.TransformHips, true);
            }
            else
            {
                World02_FoxGlow.SetActive(false);
            }

            // Deactivate unused aspects once they have faded out. The theme is marked as left
            // before the wait, so a change during it fades out from this theme.
            if (prevThemeIndex != index)
            {
                WorldBackgroundData prevWorldData = worldData[prevThemeIndex];
                prevThemeIndex = index;
                yield return new WaitForSeconds(duration);

                if (prevWorldData.ParalaxGroup != null)
                {
                    prevWorldData.ParalaxGroup.SetActive(false);

                    if (prevWorldData.ParalaxGroup2 != null)
                    {
                        prevWorldData.ParalaxGroup2.SetActive(false);
                    }

                }

                if (prevWorldData.Sun != null)
                {
                    prevWorldData.Sun.SetActive(false);
                }

                if (prevWorldData.SunBottom != null)
                {
                    prevWorldData.SunBottom.SetActive(false);
                }
            }

            // All work is started by here; the coroutine mainly allows StopAllCoroutines to end
            // it.
            yield return null;
        }

        private void AlphaFade(GameObject fadeParent, float fadeFrom, float fadeTo, float duration = 0.25f)
        {
            // Activated first, so objects turned off by an earlier theme change can fade in.
            fadeParent.SetActive(true);

            // Stores colors before starting.
            Material[] fadingMaterials = fadeParent.GetMaterials();
            for (int i = 0; i < fadingMaterials.Length; i++)
            {
                Color startCol = fadingMaterials[i].GetColor("_Color");
                // Both colours come from the current RGB, so only alpha changes.
                Color endCol = fadingMaterials[i].GetColor("_Color");

                startCol.a = fadeFrom;
                endCol.a = fadeTo;

                // A per-iteration local so each lambda captures its own material.
                Material m = fadingMaterials[i];

                TransitionManager.StartTransition((col) => { m.SetColor("_Color", (Color)col); },
                                new object[] { startCol, endCol },
                                duration,
                                TransitionManager.TransitionLinear);

            }
        }

        /// <summary>
        /// Sets the sky colours.
        /// </summary>
        /// <param name="topColour">Top colour.</param>
        /// <param name="bottomColour">Bottom colour.</param>
        public void SetSkyColours(Color topColour, Color bottomColour)
        {
            skyMaterial.SetColor("_Color1", topColour);
            skyMaterial.SetColor("_Color2", bottomColour);
        }

        /// <summary>
        /// Changes to theme.
        /// </summary>
        /// <param name='index'>
        /// Index.
        /// </param>
        public void ChangeToTheme(int index)
        {
            // Stops an unfinished theme fade, though transitions already passed to
            // TransitionManager keep running.
            this.StopAllCoroutines();
            this.StartCoroutine(FadeToTheme(index));

            // Set after the coroutine starts, yet before its first fade runs, since StartCoroutine
            // runs only to the first yield.
            paralaxGroup = worldData[index].ParalaxGroup;
            paralaxGroup2 = worldData[index].ParalaxGroup2;

            currentThemeIndex = index;
        }

        /// <summary>
        /// Method used to create the parallax motion.
        /// The 0.5f modifier & parent objects inside the paralaxGroup,
        /// are used to set how high up the backgrounds look.
        /// </summary>
        public void ParalaxUpdate()
        {
            if (paralaxGroup != null)
            {
                Vector3 paralaxPosition = paralaxGroup.transform.position;
                // The back layer moves at half the camera's x and the second at 0.7, so the second
                // appears nearer.
                paralaxPosition.x = 0.5f * Camera.main.transform.position.x;
                paralaxGroup.transform.position = paralaxPosition;

                if (paralaxGroup2 != null)
                {
                    paralaxPosition = paralaxGroup2.transform.position;
                    paralaxPosition.x = 0.7f * Camera.main.transform.position.x;
                    paralaxGroup2.transform.position = paralaxPosition;
                }
            }
        }

        /// <summary>
        /// Shrinks the level when the Spooky Tree stair case appears.
        /// </summary>
        public void ShrinkLevel()
        {
            FlipperManager manager = FlipperManager.Instance;

            // Make level small
            FlipperEffectManager.ScaleTo(this, manager.CurrentLevel.gameObject, 0f, 0.6f, FlipperEffectManager.TransformData.TransitionType.Exponential);

            // Fade out the suns
            if (manager.CurrentLevelTheme == FlipperLevelManager.LevelTheme.World_02)
            {

                // Fades only the current theme's suns, and only in World_02, with renderers found
                // even on inactive children.
                if (Instance.worldData[(int)manager.CurrentLevelTheme].Sun != null)
                {
                    Renderer[] sunRenderers = Instance.worldData[(int)manager.CurrentLevelTheme].Sun.GetComponentsInChildren<Renderer>(true);
                    for (int i = 0; i < sunRenderers.Length; ++i)
                    {
                        FlipperEffectManager.FadeColourTo(this, sunRenderers[i], new Color(1f, 1f, 1f, 0f), 0.25f, 0.0f);
                    }
                }

                if (Instance.worldData[(int)manager.CurrentLevelTheme].SunBottom != null)
                {
                    Renderer[] sunRenderers = Instance.worldData[(int)manager.CurrentLevelTheme].SunBottom.GetComponentsInChildren<Renderer>(true);
                    for (int i = 0; i < sunRenderers.Length; ++i)
                    {
                        FlipperEffectManager.FadeColourTo(this, sunRenderers[i], new Color(1f, 1f, 1f, 0f), 0.25f, 0.0f);
                    }
                }
            }
        }

    }
}
