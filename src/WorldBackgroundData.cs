using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// One world's background, a child of FlipperBackgroundManager in theme order: its sky colours,
	/// its two parallax layers and its suns (any may be missing), and its per-frame animation, a
	/// slowly turning sun.
	/// </summary>
	public class WorldBackgroundData : MonoBehaviour
	{
		public Color skyTopColor;
		public Color skyBottomColor;
		public GameObject Sun;
		public GameObject SunBottom;
		public GameObject ParalaxGroup;
		public GameObject ParalaxGroup2;

		/// <summary>
		/// Degrees a second the sun turns.
		/// </summary>
		public float sunRotationSpeed = 5f;

		/// <summary>
		/// Run each frame while this is the current world.
		/// </summary>
		public void UpdateBackground()
		{
			if (null != Sun)
			{
				Sun.transform.Rotate(Vector3.forward, sunRotationSpeed * Time.deltaTime);
			}
		}
	}
}
