using System;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// "Hold to skip" display for cutscenes: while the pointer (or the controller's Submit button)
	/// is held, a fill under the finger shows how long is left; holding for the whole skip time
	/// calls onSkip once. The owner destroys its GameObject.
	/// </summary>
	public class SkipFingerDisplay : MonoBehaviour
	{
		private float skipTime;
		private float holdTimer;
		private Action onSkip;
		private ProgressCircle fill;

		public static SkipFingerDisplay Create(Transform parent, float skipTime, Action onSkip)
		{
			GameObject displayObject = new GameObject("SkipFingerDisplay", typeof(RectTransform));
			displayObject.transform.SetParent(parent, false);

			SkipFingerDisplay display = displayObject.AddComponent<SkipFingerDisplay>();
			display.skipTime = skipTime;
			display.onSkip = onSkip;
			display.fill = displayObject.AddComponent<ProgressCircle>();
			display.fill.fillImage = displayObject.AddComponent<Image>();
			display.fill.fillImage.type = Image.Type.Filled;
			display.fill.SetProgress(0f);
			return display;
		}

		void Update()
		{
			// Letting go restarts the hold.
			bool held = Input.GetMouseButton(0) || Input.touchCount > 0 || FlipperInput.GetButton("Submit");
			holdTimer = held ? holdTimer + Time.deltaTime : 0f;

			// The fill sits under the finger.
			fill.SetPosition(new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height));
			fill.SetProgress(holdTimer / skipTime);

			if (holdTimer >= skipTime)
			{
				// Skips once: the owner's destroy only takes effect at the end of the frame.
				enabled = false;
				onSkip();
			}
		}
	}
}
