/*
 * Turns this object every late update to face a target transform, defaulting to the main camera
 * when none is set, and stays in the behaviour manager's late-update list from Awake until
 * destruction.
 */
using UnityEngine;

namespace Briteto
{
    /// <summary>
	/// Look at transform.
	/// </summary>
	public class LookAtTransform : BritetoBehaviour
	{

		public Transform LookAtTarget;
		public LookAtTransform() : base() { /* Default constructor */ }

        protected override void Awake()
        {
            // Only an unset target is replaced, so one assigned in the inspector is kept.
            if (LookAtTarget == null)
                LookAtTarget = Camera.main.transform;

            BritetoBehaviourManager.AddLateUpdate(this);
        }

        public override void LateUpdateScript()
		{
			transform.LookAt (LookAtTarget);
		}

        protected override void OnEnable()
        {
            // do nothing
        }

        protected override void OnDisable()
        {
            // do nothing
        }

        protected override void OnDestroy()
        {
            // Pairs with the registration in Awake; the empty OnEnable and OnDisable leave
            // registration unchanged.
            BritetoBehaviourManager.RemoveLateUpdate(this);
        }
    }
}
