using System;
using System.Collections;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Tweens boxed key values (float, Vector2, Vector3 or Color) through a setter. The transitions run
	/// as coroutines on the manager (or on a given host), so they outlive the object that started them.
	/// </summary>
	public class TransitionManager : MonoBehaviour
	{
		public static TransitionManager Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		#region Transitions
		/// <summary>
		/// Runs on the manager: after delay seconds, passes through every key in order within duration
		/// (the curve eases the time over the whole run), repeatCount times, ending with the setter given
		/// the last key; then calls onComplete. The setter gets values of the keys' type.
		/// </summary>
		public static Coroutine StartTransition(Action<object> setValue, object[] values, float duration, Func<float, float> curve = null, int repeatCount = 1, float delay = 0.0f, Action onComplete = null)
		{
			return Instance.StartCoroutine(Transition(setValue, values, duration, curve, repeatCount, delay, onComplete));
		}

		/// <summary>
		/// The same, run on host: it stops with the host's coroutines.
		/// </summary>
		public static Coroutine StartTransition(MonoBehaviour host, Action<object> setValue, object[] values, float duration, Func<float, float> curve, int repeatCount, float delay = 0.0f, Action onComplete = null)
		{
			return host.StartCoroutine(Transition(setValue, values, duration, curve, repeatCount, delay, onComplete));
		}

		/// <summary>
		/// Stops a transition started on the manager where it is; its completion callback is not called.
		/// </summary>
		public static void StopTransition(Coroutine transition)
		{
			Instance.StopCoroutine(transition);
		}

		private static IEnumerator Transition(Action<object> setValue, object[] values, float duration, Func<float, float> curve, int repeatCount, float delay, Action onComplete)
		{
			if (delay > 0.0f)
			{
				yield return new WaitForSeconds(delay);
			}
			for (int repeat = 0; repeat < repeatCount; ++repeat)
			{
				for (float time = 0.0f; time < duration; time += Time.deltaTime)
				{
					setValue(Evaluate(values, (null != curve) ? curve(time / duration) : time / duration));
					yield return null;
				}
				setValue(values[values.Length - 1]);
			}
			if (null != onComplete)
			{
				onComplete();
			}
		}

		/// <summary>
		/// The value at t over the keys, spaced evenly: 0 is the first key, 1 the last.
		/// </summary>
		private static object Evaluate(object[] values, float t)
		{
			float position = Mathf.Clamp(t, 0.0f, 1.0f) * (values.Length - 1);
			int index = Mathf.Min((int)position, values.Length - 2);
			object from = values[index];
			object to = values[index + 1];
			t = t * (values.Length - 1) - index;
			if (from is float)
			{
				return Mathf.LerpUnclamped((float)from, (float)to, t);
			}
			if (from is Vector2)
			{
				return Vector2.LerpUnclamped((Vector2)from, (Vector2)to, t);
			}
			if (from is Vector3)
			{
				return Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
			}
			return Color.LerpUnclamped((Color)from, (Color)to, t);
		}
		#endregion

		#region Curves
		public static float TransitionLinear(float t)
		{
			return t;
		}

		/// <summary>
		/// Eases in and out (smoothstep).
		/// </summary>
		public static float TransitionSmooth(float t)
		{
			return t * t * (3.0f - 2.0f * t);
		}

		/// <summary>
		/// Starts slow and speeds up exponentially: (2^(10t) - 1) / 1023.
		/// </summary>
		public static float TransitionExponential(float t)
		{
			return (Mathf.Pow(2.0f, 10.0f * t) - 1.0f) / 1023.0f;
		}
		#endregion
	}
}
