using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// A chain of cubic Bezier curves through points local to this transform: points 3i and 3i + 3 are
	/// the ends of curve i, 3i + 1 and 3i + 2 its handles. t runs over the whole chain, 0 to 1, each
	/// curve taking an equal share; results are in world space.
	/// </summary>
	public class BezierSpline : MonoBehaviour
	{
		public Vector3[] points = { new Vector3(1.0f, 0.0f, 0.0f), new Vector3(2.0f, 0.0f, 0.0f), new Vector3(3.0f, 0.0f, 0.0f), new Vector3(4.0f, 0.0f, 0.0f) };

		[SerializeField] private bool loop;

		/// <summary>
		/// A looped chain ends where it starts.
		/// </summary>
		public bool Loop
		{
			get { return loop; }
		}

		public Vector3 GetPoint(float t)
		{
			int i = CurveStart(ref t);
			float u = 1.0f - t;
			Vector3 point = points[i] * (u * u * u) + points[i + 1] * (3.0f * u * u * t) + points[i + 2] * (3.0f * u * t * t) + points[i + 3] * (t * t * t);
			return transform.TransformPoint(point);
		}

		/// <summary>
		/// The unit world direction of travel at t.
		/// </summary>
		public Vector3 GetDirection(float t)
		{
			int i = CurveStart(ref t);
			float u = 1.0f - t;
			Vector3 velocity = (points[i + 1] - points[i]) * (3.0f * u * u) + (points[i + 2] - points[i + 1]) * (6.0f * u * t) + (points[i + 3] - points[i + 2]) * (3.0f * t * t);
			return (transform.TransformPoint(velocity) - transform.position).normalized;
		}

		/// <summary>
		/// The index of the first point of the curve that t falls on; t becomes the time on that curve.
		/// </summary>
		private int CurveStart(ref float t)
		{
			int curveCount = (points.Length - 1) / 3;
			t = Mathf.Clamp01(t) * curveCount;
			int curve = Mathf.Min((int)t, curveCount - 1);
			t -= curve;
			return curve * 3;
		}
	}
}
