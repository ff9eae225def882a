/*
 * Each frame, advances progress by elapsed time over duration and moves this object to that point
 * on a BezierSpline. At the end it clamps, wraps or reverses according to mode.
 */
using UnityEngine;

namespace Briteto
{
	public class SplineWalker : MonoBehaviour {

		public BezierSpline spline;

		public float duration;

		public bool lookForward;

		public SplineWalkerMode mode;
			
		private float progress;
		private bool goingForward = true;

		private void Update () {
			if (goingForward) {
				progress += Time.deltaTime / duration;
				if (progress > 1f) {
					if (mode == SplineWalkerMode.Once) {
						progress = 1f;
					}
					else if (mode == SplineWalkerMode.Loop) {
						progress -= 1f;
					}
					else {
						// Other modes reflect the overshoot, so 1.1 becomes 0.9 and the walk turns
						// back; dropping below 0 reflects it forward in the same way.
						progress = 2f - progress;
						goingForward = false;
					}
				}
			}
			else {
				progress -= Time.deltaTime / duration;
				if (progress < 0f) {
					progress = -progress;
					goingForward = true;
				}
			}

			Vector3 position = spline.GetPoint(progress);

			transform.localPosition = position;
			
			if (lookForward)
			{
				transform.LookAt(position + spline.GetDirection(progress));
			}
		}
	}
}
