using System;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// One control point of a HermiteSpline (local position, rotation, tension and the number of
	/// samples of the segment that starts here) with the samples HermiteSpline.CalculateLength caches
	/// for that segment.
	/// </summary>
	[Serializable]
	public class HermiteSplineControlPointData
	{
		public Vector3 Position;
		public Quaternion Rotation;
		/// <summary>
		/// Samples of the segment starting here; at least 1.
		/// </summary>
		public int IntervalCount;
		public float Tension;

		/// <summary>
		/// IntervalCount + 1 world positions along the segment.
		/// </summary>
		public Vector3[] intervalPositions;
		/// <summary>
		/// Distance from the start of the spline to each of intervalPositions.
		/// </summary>
		public float[] intervalLengths;
		public float curveLength;
		public float curveLengthRecip;
		/// <summary>
		/// Distance from the start of the spline to the end of this segment.
		/// </summary>
		public float length;

		/// <summary>
		/// The world point at t (0..1) of the segment's length, read off the cached samples, so equal
		/// steps of t cover equal distances.
		/// </summary>
		public Vector3 InterpolateConstantSpeed(float t)
		{
			float distance = length - curveLength * (1.0f - t);
			int interval = 1;
			while (interval < IntervalCount && intervalLengths[interval] < distance)
			{
				++interval;
			}
			float intervalLength = intervalLengths[interval] - intervalLengths[interval - 1];
			float intervalT = (intervalLength > 0.0f) ? (distance - intervalLengths[interval - 1]) / intervalLength : 0.0f;
			return Vector3.LerpUnclamped(intervalPositions[interval - 1], intervalPositions[interval], intervalT);
		}
	}
}
