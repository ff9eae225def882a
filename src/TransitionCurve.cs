using System;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Easing curves for TransitionManager.StartTransition: each maps time 0..1 to progress 0..1.
	/// </summary>
	public static class TransitionCurve
	{
		public static float LinearCurve(float t)
		{
			return t;
		}

		/// <summary>
		/// Starts slow: 1 - cos(t * pi / 2).
		/// </summary>
		public static float SineCurve_EaseIn(float t)
		{
			return 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f);
		}

		/// <summary>
		/// Ends slow: sin(t * pi / 2).
		/// </summary>
		public static float SineCurve_EaseOut(float t)
		{
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		}

		/// <summary>
		/// Slow at both ends, with the given slope at the middle.
		/// </summary>
		public static Func<float, float> GenerateEaseInOutCurve(float tangent)
		{
			return t => (t < 0.5f) ? 0.5f * Mathf.Pow(2.0f * t, tangent) : 1.0f - 0.5f * Mathf.Pow(2.0f - 2.0f * t, tangent);
		}

		/// <summary>
		/// Leaves with the given slope and slows to a stop: 1 - (1 - t)^tangent.
		/// </summary>
		public static Func<float, float> GenerateEaseOutCurve(float tangent)
		{
			return t => 1.0f - Mathf.Pow(1.0f - t, tangent);
		}
	}
}
