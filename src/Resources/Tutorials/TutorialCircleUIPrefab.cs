/*
 * Builds the hold circle as one object whose ProgressCircle gets that object's own Image as
 * fillImage, set to Filled, empty and disabled, so nothing shows until the image is enabled and
 * filled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>Builds the prefab Tutorials/TutorialCircleUI: the hold progress circle.</summary>
	public static class TutorialCircleUIPrefab
	{
		[Prefab("Tutorials/TutorialCircleUI")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("TutorialCircleUI", typeof(RectTransform));
			ProgressCircle circle = root.AddComponent<ProgressCircle>();
			circle.fillImage = root.AddComponent<Image>();
			circle.fillImage.type = Image.Type.Filled;
			circle.fillImage.fillAmount = 0f;
			circle.fillImage.enabled = false;
			return root;
		}
	}
}
