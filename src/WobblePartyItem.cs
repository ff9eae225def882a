/*
 * Wobbles the object around Z in a loop while it plays and stops the loop when the action
 * finishes. The coroutine handle is kept so that a new touch or the finish can stop the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
    public class WobblePartyItem : BasePartyItem
    {
        public float WobbleIntensity = 0.25f;
        public float LoopsPerDuration = 1.0f;

        protected Coroutine wobbleCoroutine = null;

        protected override void TouchAction(bool timeout)
        {
            base.TouchAction(timeout);
            // A loop still running from a touch is stopped, so only one wobbles the object.
            if (null != wobbleCoroutine)
            {
                StopCoroutine(wobbleCoroutine);
            }
            wobbleCoroutine = StartCoroutine(WobbleLoopCoroutine(timeout));
        }

        protected override void ActionFinished()
        {
            base.ActionFinished();

            if (null != wobbleCoroutine)
            {
                StopCoroutine(wobbleCoroutine);
                wobbleCoroutine = null;
            }
        }

        protected IEnumerator WobbleLoopCoroutine(bool timeout)
        {
            // Counts below 1 are raised to 1 in the field itself.
            if (LoopsPerDuration <= 1)
            {
                LoopsPerDuration = 1;
            }

            // With a time-out of 3 and 3 loops, each wobble lasts 1 s; a count of 2.5 gives 1.2 s
            // wobbles but only 2 loops.
            float singleDuration = TimeOutDuration / LoopsPerDuration;

            int loopAmount = (int)LoopsPerDuration;
            while (loopAmount > 0)
            {
                yield return FlipperEffectManager.WiggleZ(this, gameObject, WobbleIntensity, singleDuration);

                // With no time-out, as at the party, the count never drops, and wobbling goes on
                // until the coroutine is stopped.
                if (timeout)
                {
                    loopAmount--;
                }

                yield return null;
            }
        }
    }
}
