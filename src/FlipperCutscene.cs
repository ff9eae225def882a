/*
 * Plays a named animator state as a cutscene with an on-screen skip control. Awake creates the
 * skip display with EndCutscene as its callback. StartCutscene stores the end delegate and action,
 * then plays the animation. EndCutscene passes the action to that delegate and destroys the
 * object, whose OnDestroy removes the skip display.
 */
using UnityEngine;
using System;

namespace Briteto
{
	public class FlipperCutscene : MonoBehaviour
	{
		const float SKIP_TEXT_OFFSET_MAG = 35;
		public const float CUTSCENE_SKIP_TIME = 0.75f;
		public Animator animator;
		private OnCutsceneEnd onEnd;
		private Action onEndAction;
		private SkipFingerDisplay skipDisplay;
		[SerializeField] private string cutsceneAnimName = string.Empty;
		
		public void Awake()
		{
			animator = GetComponent<Animator>();

			// create fingers
			skipDisplay = SkipFingerDisplay.Create(UI.Instance.canvasOverlay, CUTSCENE_SKIP_TIME, EndCutscene);
		}

		public void OnDestroy()
		{
			Destroy(skipDisplay.gameObject);
		}

		public void EndCutscene()
		{
			if (null != onEnd) onEnd(onEndAction);
			
			Destroy(gameObject);
		}

		public void StartCutscene(OnCutsceneEnd OnCutsceneEnd, Action OnCutsceneEndAction)
		{
			onEnd = OnCutsceneEnd;
			onEndAction = OnCutsceneEndAction;

			animator.Play(cutsceneAnimName);
		}

		public delegate void OnCutsceneEnd(Action onEnd);
	}
}
