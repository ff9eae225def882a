/*
 * Moves an object through movePoints in an endless loop, easing each leg over
 * durationBetweenPoints. It moves the anchored position when a RectTransform is present, otherwise
 * the local position. Each transition calls MoveToNextPoint when it finishes, which starts the
 * next leg, so the chain begins once from Start.
 */
using UnityEngine;

namespace Briteto
{
	public class EffectMove : BritetoBehaviour
	{
		public float durationBetweenPoints = 0.75f;
		public Vector3[] movePoints;
		public float easeTangent = 3.5f;
		/// <summary>
		/// Starts at -1 so that the first advance targets point 0.
		/// </summary>
		private int index = -1;

		private RectTransform myRectTrans;

		protected override void Awake()
		{
			base.Awake();
			myRectTrans = GetComponent<RectTransform>();
		}

		protected void Start()
		{
			// get first point
			MoveToNextPoint();
		}

		private void MoveToNextPoint()
		{
			// get next index
			index = HelperFunctions.WrapInt(index + 1, 0, movePoints.Length);

			if (null != myRectTrans)
			{
				// Each leg starts from the current position, so the first leg eases from wherever
				// the object begins.
				TransitionManager.StartTransition((_pos) =>
				{
					myRectTrans.anchoredPosition = (Vector3)_pos;
				}, new object[] { (Vector3)myRectTrans.anchoredPosition, movePoints[index] }, durationBetweenPoints, TransitionCurve.GenerateEaseInOutCurve(easeTangent), 1, 0, MoveToNextPoint);
			}
			else
			{
				TransitionManager.StartTransition((_pos) =>
				{
					myTransform.localPosition = (Vector3)_pos;
				}, new object[] { myTransform.localPosition, movePoints[index] }, durationBetweenPoints, TransitionCurve.GenerateEaseInOutCurve(easeTangent), 1, 0, MoveToNextPoint);
			}
		}

		protected override void OnEnable()
		{
		}

		protected override void OnDisable()
		{
		}
	}
}
