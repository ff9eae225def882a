using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// One badge of a level button (level completed, all coins, par beaten): the icon shown once it
	/// is earned, the shadow marking its slot, and a shine that flashes over it.
	/// </summary>
	public class LevelSelectBadge : MonoBehaviour
	{
		private const float SHINE_DURATION = 1.4f;

		public Image Icon;
		public Image Shadow;
		public Image Shine;

		/// <summary>
		/// The shine grows to scale and shrinks away again.
		/// </summary>
		public void ShowShine(float scale)
		{
			Transform shineTransform = Shine.transform;
			Shine.enabled = true;
			TransitionManager.StartTransition(value => { shineTransform.localScale = Vector3.one * (float)value; },
				new object[] { 0f, scale, 0f }, SHINE_DURATION, TransitionManager.TransitionSmooth, 1, 0f,
				() => { Shine.enabled = false; });
		}
	}
}
