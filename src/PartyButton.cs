/*
 * Sets up the party scene each time it is enabled. It shows the mailbox for the current level
 * theme and animates it growing and swaying into place. It also spawns a balloon on each locator
 * whose party item is unlocked, gives each balloon its own tinted material copy from a shuffled
 * palette, and plays music notes if every checked item is owned. OnDisable stops the notes and
 * destroys the balloons and their materials, and the next enable rebuilds everything. Awake
 * records the rest pose of the mailboxes, and the animation returns to that pose.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Briteto
{
    public class PartyButton : MonoBehaviour
    {
        public GameObject[] MailBoxes;
        public GameObject[] WorldBalloonPrefabs;
        public GameObject[] BalloonLocators;
        public ParticleSystem MusicNotes;

        FlipperManager flipperManager = null;
        List<GameObject> balloons;

        #region Colours
        /// <summary>
        /// ColourObjects shuffles this palette and gives balloon i colour i.
        /// </summary>
        public readonly Color32[] Balloon_Colours = new Color32[]
        {
            new Color32(255, 182, 244, 255),
            new Color32(255, 131, 131, 255),
            new Color32(255, 131, 241, 255),
            new Color32(131, 255, 255, 255),
            new Color32(107, 255, 163, 255),
            new Color32(93, 127, 253, 255),
            new Color32(235, 255, 51, 255),
            new Color32(255, 188, 013, 255),
            new Color32(000, 214, 010, 255),
            new Color32(188, 000, 255, 255),
            new Color32(178, 255, 000, 255),
            new Color32(000, 255, 255, 255),
        };

        Vector3[] initialMailboxScales;
        Vector3[] initialMailboxRotations;
        #endregion

        private void Awake()
        {
            // The rest pose is read once in Awake because each OnEnable starts the mailbox at zero
            // scale and tilted. Reading it later could capture a pose from partway through the
            // animation.
            initialMailboxScales = new Vector3[MailBoxes.Length];
            initialMailboxRotations = new Vector3[MailBoxes.Length];

            for (int i = 0; i < MailBoxes.Length; i++)
            {
                initialMailboxScales[i] = MailBoxes[i].transform.localScale;
                initialMailboxRotations[i] = MailBoxes[i].transform.localRotation.eulerAngles;
            }
        }

        private void OnEnable()
        {
            balloons = new List<GameObject>();

            flipperManager = FlipperManager.Instance;
            FlipperLevelManager.LevelTheme theme = flipperManager.CurrentLevelTheme;
            int themeIndex = (int)theme;

            for (int i = 0; i < MailBoxes.Length; i++)
            {
                // The theme's enum value is the index into MailBoxes, initialMailbox arrays and
                // WorldBalloonPrefabs, so each needs an entry at that index.
                MailBoxes[i].SetActive(i == themeIndex);
            }

            StartCoroutine(AnimateMailboxCoroutine(MailBoxes[themeIndex], themeIndex, initialMailboxScales[themeIndex], initialMailboxRotations[themeIndex]));

            bool[] balloonsOwned = SaveGameManager.Active.GetPartyItemsUnlocked(theme);
            // The flag starts true only if there is at least one entry, and any unowned slot
            // clears it. Slots beyond the number of locators are never checked. For example,
            // [true, false] gives false, [true, true] gives true, and [] gives false.
            bool balloonsOwnedAll = (balloonsOwned.Length > 0);
            for (int i = 0; i < Mathf.Min(balloonsOwned.Length, BalloonLocators.Length); i++)
            {
                if (balloonsOwned[i])
                {
                    // Each balloon is parented to its locator with an identity local transform, so
                    // the locator sets where the balloon sits.
                    GameObject balloon = GameObject.Instantiate(WorldBalloonPrefabs[themeIndex]);
                    balloon.transform.parent = BalloonLocators[i].transform;
                    balloon.transform.localScale = Vector3.one;
                    balloon.transform.localPosition = Vector3.zero;
                    balloon.transform.localRotation = Quaternion.Euler(Vector3.zero);

                    Animator balloonAnimator = balloon.GetComponent<Animator>();
                    if (balloonAnimator)
                    {
                        // A random speed between 0.5 and 0.6 per balloon keeps the balloons from
                        // animating in step.
                        balloonAnimator.speed = UnityEngine.Random.Range(0.5f, 0.6f);
                    }

                    balloons.Add(balloon);
                }
                else
                {
                    balloonsOwnedAll = false;
                }
            }
            ColourObjects(ref balloons, Balloon_Colours);

            if (balloonsOwnedAll)
            {
                MusicNotes.Play();
            }
            else
            {
                // Clear also removes notes already emitted, so none linger from an earlier enable.
                MusicNotes.Stop();
                MusicNotes.Clear();
            }
        }

        IEnumerator AnimateMailboxCoroutine(GameObject mailboxObject, int themeIndex, Vector3 finalScale, Vector3 finalRotation, float totalDuration = 1f, float initialDelay = 0.4f)
        {
            float swayMagnitude = 0;
            if (themeIndex != (int)FlipperLevelManager.LevelTheme.World_02)
            {
                // The tilt is 22.5° to 27.5° with a random sign, so mailboxes sway in either
                // direction. The World_02 theme's mailbox gets no tilt.
                swayMagnitude = (20 + UnityEngine.Random.Range(2.5f, 7.5f)) * RandomSign();
            }

            Transform mailboxTransform = mailboxObject.transform;
            // Zero scale and the tilt are set before the delay, so the mailbox stays hidden for
            // the 0.4 s wait.
            mailboxTransform.localScale = Vector3.zero;
            mailboxTransform.localRotation = Quaternion.Euler(finalRotation + new Vector3(swayMagnitude, 0));

            yield return new WaitForSeconds(initialDelay);

            // The scale overshoots through 0 → 1.25× → 0.9× → 1× the rest scale over 0.8 s.
            TransitionManager.StartTransition(this, (scale) => { mailboxTransform.localScale = (Vector3)scale; },
                new object[] { mailboxTransform.localScale, finalScale * 1.25f, finalScale * 0.9f, finalScale },
                totalDuration * 0.8f,
                TransitionManager.TransitionExponential, 1);

            // The sway dies down around the X axis: with a tilt of 25°, it goes 25 → −12.5 → 6.25
            // → −3.125 → 0 over 1 s.
            TransitionManager.StartTransition(this, (swayAmount) => { mailboxTransform.localRotation = Quaternion.Euler(finalRotation + new Vector3((float)swayAmount, 0)); },
                new object[] { swayMagnitude, swayMagnitude * -0.5f, swayMagnitude * 0.25f, -swayMagnitude * 0.125f, 0f },
                totalDuration,
                TransitionManager.TransitionExponential, 1);
        }

        int RandomSign()
        {
            // Random.value is in [0, 1]; below 0.5 gives 1, otherwise −1.
            return (UnityEngine.Random.value < 0.5f) ? 1 : -1;
        }

        private void OnDisable()
        {
            if (null != MusicNotes)
            {
                MusicNotes.Stop();
                MusicNotes.Clear();
            }

            if (null != balloons)
            {
                for (int i = 0; i < balloons.Count; i++)
                {
                    if (null != balloons[i])
                    {
                        // The balloon's own material copy from ColourObjects goes with it.
                        UnityEngine.Object.Destroy(balloons[i].GetComponentInChildren<Renderer>().sharedMaterial);
                        UnityEngine.Object.Destroy(balloons[i]);
                    }
                }

                balloons.Clear();
            }
        }

        static void ColourObjects(ref List<GameObject> objects, Color32[] colours)
        {
            // Colours are shuffled before they are assigned, so each enable can give the balloons
            // different colours.
            HelperFunctions.ShuffleArray(ref colours);

            for (int i = 0; i < objects.Count; i++)
            {
                Renderer[] balloonRenderers = objects[i].GetComponentsInChildren<Renderer>();
                // One new material, copied from the first renderer's shared material, is shared by
                // all of that balloon's renderers. This tints one balloon without changing the
                // prefab's material.
                Material balloonMaterial = new Material(balloonRenderers[0].sharedMaterial);
                balloonMaterial.color = colours[i];

                for (int j = 0; j < balloonRenderers.Length; j++)
                {
                    balloonRenderers[j].material = balloonMaterial;
                }
            }
        }
    }
}
