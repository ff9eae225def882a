/*
 * On Awake, clones each item frequency times and spreads the clones evenly along a BezierSpline as
 * children of this object, optionally facing along the spline.
 */
using UnityEngine;

namespace Briteto
{
	public class SplineDecorator : MonoBehaviour {

		public BezierSpline spline;

		public int frequency;

		public bool lookForward;

		public Transform[] items;

		private void Awake () {
			if (frequency <= 0 || items == null || items.Length == 0) {
				return;
			}
			// With 2 items and frequency 2 there are 4 copies: an open spline spaces them 1/3
			// apart so both ends get one, while a loop uses 1/4 because t = 1 would repeat t = 0.
			float stepSize = frequency * items.Length;

			if (spline.Loop || stepSize == 1.0f) {
				stepSize = 1f / stepSize;
			}
			else
			{
				stepSize = 1f / (stepSize - 1f);
			}
			int j = 0;
			for (int i = 0; i < frequency; i++) {
				for (int b = 0; b < items.Length; ++b) {
					Transform item = Instantiate(items[b]);
					Vector3 position = spline.GetPoint(j * stepSize);
					item.transform.localPosition = position;
					if (lookForward) {
						item.transform.LookAt(position + spline.GetDirection(j* stepSize));
					}
					item.transform.parent = transform;
					++j;
				}
			}
		}
	}
}
