/*
 * Grows the ScaleItems from zero to their recorded scales and plays ItemAnimation until the action
 * finishes, then shrinks the items back to zero. Here the finish only sets endCoroutine. The play
 * coroutine then does the shrinking and clears isPlaying, so touches stay ignored until the items
 * are gone.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
    public class ShrinkPartyItem : BasePartyItem
    {
        public Animation ItemAnimation;
        public float ScaleDuration = 0.25f;

        public Transform[] ScaleItems;

        protected Coroutine playCoroutine = null;
        protected bool endCoroutine = false;

        protected Vector3[] originalScales;

        protected override void Awake()
        {
            base.Awake();

            // The time-out is shortened by ScaleDuration so that the shrink still fits inside the
            // total. With 3 and 0.25, the time-out fires at 2.75 s and the shrink ends near 3 s.
            // If the result is 0 or less, it becomes 1.
            TimeOutDuration -= ScaleDuration;
            if (TimeOutDuration <= 0)
            {
                TimeOutDuration = 1;
            }

            if (null != ItemAnimation)
            {
                ItemAnimation.Stop();
            }

            // Every item is hidden at zero scale until the first touch.
            originalScales = new Vector3[ScaleItems.Length];
            for (int i = 0; i < ScaleItems.Length; i++)
            {
                originalScales[i] = ScaleItems[i].localScale;
                ScaleItems[i].localScale = Vector3.zero;
            }
        }

        protected override void TouchAction(bool timeout)
        {
            base.TouchAction(timeout);

            if (null != playCoroutine)
            {
                StopCoroutine(playCoroutine);
                playCoroutine = null;
            }

            // This is reset after base.Awake's finish call, and after any earlier finish, so the
            // new loop waits for its own finish.
            endCoroutine = false;
            playCoroutine = StartCoroutine(PlayCoroutine());
        }

        protected override void ActionFinished()
        {
            // The base step is left out here; PlayCoroutine calls it after the shrink.
            endCoroutine = true;
        }

        protected IEnumerator PlayCoroutine()
        {
            for (int i = 0; i < ScaleItems.Length; i++)
            {
                // Each item's duration is cut by up to a quarter at random, so items finish at
                // slightly different times.
                FlipperEffectManager.ScaleTo(this, ScaleItems[i].gameObject, originalScales[i], ScaleDuration - UnityEngine.Random.Range(0f, ScaleDuration * 0.25f));
            }

            yield return new WaitForSeconds(ScaleDuration);

            if (null != ItemAnimation)
            {
                ItemAnimation.Play();
            }

            while (false == endCoroutine)
            {
                yield return null;
            }

            if (null != ItemAnimation)
            {
                ItemAnimation.Stop();
            }

            for (int i = 0; i < ScaleItems.Length; i++)
            {
                FlipperEffectManager.ScaleTo(this, ScaleItems[i].gameObject, Vector3.zero, ScaleDuration - UnityEngine.Random.Range(0f, ScaleDuration * 0.25f));
            }

            yield return new WaitForSeconds(ScaleDuration);

            playCoroutine = null;
            // isPlaying clears only now, after the shrink has finished.
            base.ActionFinished();
        }
    }
}
