/*
 * Bounces BounceObject in a loop and turns on particle emission while the prop plays, then stops
 * both when the action finishes. The loop splits TimeOutDuration into LoopsPerDuration bounces,
 * each followed by DelayBetweenBounces. The coroutine handle is kept so that a new touch or the
 * finish can stop the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
    public class BouncePartyItem : BasePartyItem
    {
        public GameObject BounceObject;
        public ParticleSystem PartyItemParticles;

        public float BounceIntensity = 1.1f;
        public float DelayBetweenBounces = 0.15f;
        public float LoopsPerDuration = 1.0f;

        protected Coroutine bounceCoroutine = null;

        protected override void TouchAction(bool timeout)
        {
            base.TouchAction(timeout);
            // A loop still running from a touch is stopped, so only one bounces the object.
            if (null != bounceCoroutine)
            {
                StopCoroutine(bounceCoroutine);
            }
            bounceCoroutine = StartCoroutine(BounceLoopCoroutine(timeout));

            if (null != PartyItemParticles)
            {
                var emission = PartyItemParticles.emission;
                emission.enabled = true;
            }
        }

        protected override void ActionFinished()
        {
            base.ActionFinished();

            if (null != bounceCoroutine)
            {
                StopCoroutine(bounceCoroutine);
                bounceCoroutine = null;
            }

            if (null != PartyItemParticles)
            {
                var emission = PartyItemParticles.emission;
                emission.enabled = false;
            }
        }

        protected IEnumerator BounceLoopCoroutine(bool timeout)
        {
            // Counts below 1 are raised to 1 in the field itself. A count such as 2.5 still
            // divides the time by 2.5 but gives only 2 bounces.
            if (LoopsPerDuration <= 1)
            {
                LoopsPerDuration = 1;
            }

            // The delays come off first, so the bounces and delays together fill the time-out.
            // With 3 s, 0.15 s and 2 loops: 3 − 0.3 = 2.7, so each bounce lasts 1.35 s and 2 ×
            // (1.35 + 0.15) = 3 s.
            float undelayedTime = (TimeOutDuration - (DelayBetweenBounces * LoopsPerDuration));
            float singleDuration = (undelayedTime / LoopsPerDuration);

            int loopAmount = (int)LoopsPerDuration;
            while (loopAmount > 0)
            {
                yield return FlipperEffectManager.Bounce(this, BounceObject, BounceIntensity, singleDuration);
                yield return new WaitForSeconds(DelayBetweenBounces);

                // With no time-out, as at the party, the count never drops, and bouncing goes on
                // until the coroutine is stopped.
                if (timeout)
                {
                    loopAmount--;
                }
            }
        }
    }
}
