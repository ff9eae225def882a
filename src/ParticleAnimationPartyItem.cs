/*
 * While playing, this prop sets the animator's "animationPlaying" flag and enables emission on
 * each PropParticles system; when the action finishes, it clears both. Emission is switched off
 * rather than the systems stopped, so particles already out run to the end of their lifetime.
 */
using UnityEngine;

namespace Briteto
{
    public class ParticleAnimationPartyItem : BasePartyItem
    {
        public Animator PropAnimator;
        public ParticleSystem AnimationParticles;

        public ParticleSystem[] PropParticles;

        protected override void TouchAction(bool timeout)
        {
            base.TouchAction(timeout);

            UpdateAnimator(true);
            UpdateParticles(true);
        }

        protected override void ActionFinished()
        {
            base.ActionFinished();

            UpdateParticles(false);
            UpdateAnimator(false);
        }

        protected void UpdateAnimator(bool enabled)
        {
            if (null != PropAnimator)
            {
                PropAnimator.SetBool("animationPlaying", enabled);
            }
        }

        protected void UpdateParticles(bool enabled)
        {
            // A null or empty array is skipped, but each element in it must be assigned.
            if ((null != PropParticles) && (PropParticles.Length > 0))
            {
                for (int i = 0; i < PropParticles.Length; i++)
                {
                    var emission = PropParticles[i].emission;
                    emission.enabled = enabled;
                }
            }
        }

        void PropAnimation(string action)
        {
            // Only the "Particles" action plays AnimationParticles; any other string does nothing.
            switch (action)
            {
                case "Particles":
                    {
                        if (null != AnimationParticles)
                        {
                            AnimationParticles.Play();
                        }
                    }
                    break;
            }
        }
    }
}
