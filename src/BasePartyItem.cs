/*
 * Tracks whether a touchable party prop is playing. A touch is ignored while the prop plays;
 * otherwise it may bounce the object and starts the action, which a coroutine ends after
 * TimeOutDuration seconds. Once the party starts, the action runs with no time-out, so isPlaying
 * stays true. Subclasses override TouchAction and ActionFinished and call the base versions to
 * keep isPlaying in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
    public class BasePartyItem : MonoBehaviour
    {
        public float TimeOutDuration = 3.0f;
        public bool PlayBounce = false;

        protected bool partyRoomComplete = false;
        protected bool isPlaying = false;

        protected virtual void Awake()
        {
            // Each subclass's stop step runs once at start-up, so the prop begins in its stopped
            // state.
            ActionFinished();
        }

        public void PartyItemTouched()
        {
            if (isPlaying)
            {
                return;
            }

            if ((PlayBounce) && (false == partyRoomComplete))
            {
                FlipperEffectManager.Bounce(this, gameObject);
            }

            TouchAction(true);
        }

        protected virtual void TouchAction(bool timeout)
        {
            isPlaying = true;
            if (timeout)
            {
                StartCoroutine(FinishObjectAfterDuration(TimeOutDuration));
            }
        }

        protected virtual void ActionFinished()
        {
            isPlaying = false;
        }

        /// <summary>
        /// This doesn't check isPlaying, so the action restarts even if a touch is still playing.
        /// </summary>
        public virtual void PartyCompleteAction()
        {
            partyRoomComplete = true;
            TouchAction(false);
        }

        protected virtual IEnumerator FinishObjectAfterDuration(float duration)
        {
            yield return new WaitForSeconds(duration);
            // A touch's time-out still pending when the party started must not end the party's
            // action, which never times out.
            if (!partyRoomComplete)
            {
                ActionFinished();
            }
        }
    }
}
