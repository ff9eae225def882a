using UnityEngine;

namespace Briteto.Util
{
	/// <summary>
	/// Cubic Hermite curve maths.
	/// </summary>
	public static class Hermite
	{
		/// <summary>
		/// The point at t (0..1) of the curve from p0 to p1 leaving p0 along tangent0 and arriving at
		/// p1 along tangent1, each scaled by tension / 2: tension 1 with tangents that are the
		/// differences of the neighbouring points gives a Catmull-Rom curve, tension 0 a straight line.
		/// </summary>
		public static Vector3 EvaluatePoint(Vector3 p0, Vector3 p1, Vector3 tangent0, Vector3 tangent1, float t, float tension)
		{
			float t2 = t * t;
			float t3 = t2 * t;
			float scale = 0.5f * tension;
			return p0 * (2.0f * t3 - 3.0f * t2 + 1.0f)
				+ tangent0 * ((t3 - 2.0f * t2 + t) * scale)
				+ p1 * (3.0f * t2 - 2.0f * t3)
				+ tangent1 * ((t3 - t2) * scale);
		}
	}
}
