using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Screen-space fill circle showing how far a hold has got, placed over a world point.
	/// </summary>
	public class ProgressCircle : MonoBehaviour
	{
		public Image fillImage;

		/// <summary>
		/// 0 to 1. Above 0 the circle is shown.
		/// </summary>
		public float Progress { get; private set; }

		public void SetProgress(float progress)
		{
			Progress = progress;
			fillImage.fillAmount = progress;
			// A progress of 0 gets rid of the circle.
			fillImage.enabled = progress > 0f;
		}

		/// <summary>
		/// Pins the circle to a viewport point (0..1 on both axes).
		/// </summary>
		public void SetPosition(Vector2 viewportPosition)
		{
			RectTransform rectTransform = (RectTransform)transform;
			rectTransform.anchorMin = viewportPosition;
			rectTransform.anchorMax = viewportPosition;
		}
	}
}
