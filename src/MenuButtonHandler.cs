/*
 * Gives a menu button select and deselect effects. In controller mode, selecting the button grows
 * it to selectedScale times its rest size, tilts it to selectedRotation, shows the Select button
 * guide and can play a sound. Deselecting returns it to the rest pose. The rest pose is the scale
 * and rotation recorded in Awake, and OnDisable snaps the button back to it. In pointer mode,
 * pointer events clear the UI selection instead, and selecting adds no effect.
 */
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Briteto
{
    public class MenuButtonHandler : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler, IPointerExitHandler
    {
        protected Vector3 originalScale = new Vector3();
        protected Vector3 originalRotation = new Vector3();
        private ControllerButtonGuide buttonGuide = null;
        private Transform myTransform = null;
        protected FlipperManager flipperManager;

        public float selectedScale = 1.4f;
        public float selectedRotation = 20f;
        public float effectDuration = 0.1f;

        public string onSelectSound = string.Empty;

        // Use this for initialization
        protected virtual void Awake()
        {
            buttonGuide = GetComponent<ControllerButtonGuide>();
            myTransform = transform;
            // The pose at Awake is taken as the rest pose, so the button must be at rest size when
            // it wakes.
            originalScale = myTransform.localScale;
            originalRotation = myTransform.localRotation.eulerAngles;
            flipperManager = FlipperManager.Instance;
        }

        #region Event Funcs
        public virtual void OnSelect(BaseEventData eventData)
        {
            // This reads FlipperManager.Instance directly, while the pointer handlers use the
            // reference cached in Awake.
            bool isController = FlipperManager.Instance.ControllerActive;

            if (null != buttonGuide)
            {
                // In pointer mode the guide is switched off, yet Select is still passed as its
                // kind.
                buttonGuide.SetGuideEnabled(isController, ControllerButtonGuide.ButtonGuide.Select);
            }

            if ((null == TransitionManager.Instance) || (false == isController))
            {
                return;
            }

            // Both transitions start from the current values, so a select that arrives during a
            // deselect carries on from where the button is. For example, a rest scale of 1 grows
            // to 1.4 over 0.1 s.
            Vector3 currentScale = myTransform.localScale;
            Vector3 currentRotation = myTransform.localRotation.eulerAngles;
            TransitionManager.StartTransition((scale) => { myTransform.localScale = (Vector3)scale; },
                new object[] { currentScale, (originalScale * selectedScale) },
                effectDuration,
                TransitionCurve.LinearCurve);

            // The target is an absolute Z angle of selectedRotation, not an offset from the rest
            // rotation.
            TransitionManager.StartTransition((rotation) => { myTransform.localRotation = Quaternion.Euler((Vector3)rotation); },
                new object[] { currentRotation, new Vector3(0, 0, selectedRotation) },
                effectDuration,
                TransitionCurve.LinearCurve);

            // The sound needs a non-empty name and a non-null UI.LastSelectedObject.
            if ((string.Empty != onSelectSound) && (null != UI.LastSelectedObject))
            {
                FlipperAudioManager.Instance.PlaySound(onSelectSound);
            }
        }

        /// <summary>
        /// Unlike OnSelect, this doesn't check the input mode. A button enlarged under a controller
        /// still shrinks back when deselected in pointer mode.
        /// </summary>
        public virtual void OnDeselect(BaseEventData eventData)
        {
            if (null != buttonGuide)
            {
                buttonGuide.SetGuideEnabled(false, ControllerButtonGuide.ButtonGuide.None);
            }

            if (null == TransitionManager.Instance)
            {
                return;
            }

            Vector3 currentScale = myTransform.localScale;
            Vector3 currentRotation = myTransform.localRotation.eulerAngles;
            TransitionManager.StartTransition((scale) => { myTransform.localScale = (Vector3)scale; },
                new object[] { currentScale, originalScale },
                effectDuration,
                TransitionCurve.LinearCurve);

            TransitionManager.StartTransition((rotation) => { myTransform.localRotation = Quaternion.Euler((Vector3)rotation); },
                new object[] { currentRotation, originalRotation },
                effectDuration,
                TransitionCurve.LinearCurve);
        }

        /// <summary>
        /// In pointer mode, a click, a release or the pointer leaving clears UI.SelectedObject; in
        /// controller mode the selection is kept.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (false == flipperManager.ControllerActive)
            {
                UI.SelectedObject = null;
            }
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (false == flipperManager.ControllerActive)
            {
                UI.SelectedObject = null;
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (false == flipperManager.ControllerActive)
            {
                UI.SelectedObject = null;
            }
        }
        #endregion

        /// <summary>
        /// The rest pose is restored at once, so a button disabled while enlarged comes back at
        /// rest size.
        /// </summary>
        public virtual void OnDisable()
        {
            myTransform.localScale = originalScale;
            myTransform.localRotation = Quaternion.Euler(originalRotation);

            if (buttonGuide)
            {
                // A current Select guide is swapped for CycleRight before the guide is disabled.
                buttonGuide.SetGuideEnabled(false, ((ControllerButtonGuide.ButtonGuide.Select == buttonGuide.CurrentGuide) ? ControllerButtonGuide.ButtonGuide.CycleRight : buttonGuide.CurrentGuide));
            }
        }
    }
}
