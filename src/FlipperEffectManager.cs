using System;
using Briteto.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Effects on objects (bounce, scale, move, fade, glow, shake, wobble, wiggle, a move along a
	/// Hermite curve). Each runs as a coroutine on the given host, so it can be yielded and it stops
	/// with the host's coroutines; callbacks get the animated object.
	/// </summary>
	public static class FlipperEffectManager
	{
		public class TransformData
		{
			public enum TransitionType { Linear, Smooth, Exponential, SquareRoot }
		}

		/// <summary>
		/// Easing of each TransitionType, indexed by its value.
		/// </summary>
		private static readonly Func<float, float>[] CURVES = { TransitionManager.TransitionLinear, TransitionManager.TransitionSmooth, TransitionManager.TransitionExponential, Mathf.Sqrt };

		/// <summary>
		/// Scales up by intensity and back to the scale it had.
		/// </summary>
		public static Coroutine Bounce(MonoBehaviour host, GameObject target, float intensity = 1.1f, float duration = 0.2f, TransformData.TransitionType transitionType = TransformData.TransitionType.Smooth)
		{
			Transform transform = target.transform;
			Vector3 scale = transform.localScale;
			return Run(host, value => transform.localScale = (Vector3)value, new object[] { scale, scale * intensity, scale }, duration, transitionType);
		}

		/// <summary>
		/// Scales uniformly to scale (local scale scale x one).
		/// </summary>
		public static Coroutine ScaleTo(MonoBehaviour host, GameObject target, float scale, float duration, TransformData.TransitionType transitionType, Action<GameObject> onComplete = null, float delayInSeconds = 0.0f)
		{
			Transform transform = target.transform;
			return Run(host, value => transform.localScale = (Vector3)value, new object[] { transform.localScale, Vector3.one * scale }, duration, transitionType, delayInSeconds, onComplete, target);
		}

		public static Coroutine ScaleTo(MonoBehaviour host, GameObject target, Vector3 scale, float duration, TransformData.TransitionType transitionType = TransformData.TransitionType.Smooth)
		{
			Transform transform = target.transform;
			return Run(host, value => transform.localScale = (Vector3)value, new object[] { transform.localScale, scale }, duration, transitionType);
		}

		/// <summary>
		/// Moves to destination, a local position unless localSpace is false (then a world position).
		/// </summary>
		public static Coroutine MoveTo(MonoBehaviour host, GameObject target, Vector3 destination, float duration, TransformData.TransitionType transitionType, Action<GameObject> onComplete = null, bool localSpace = true, float delayInSeconds = 0.0f)
		{
			Transform transform = target.transform;
			if (localSpace)
			{
				return Run(host, value => transform.localPosition = (Vector3)value, new object[] { transform.localPosition, destination }, duration, transitionType, delayInSeconds, onComplete, target);
			}
			return Run(host, value => transform.position = (Vector3)value, new object[] { transform.position, destination }, duration, transitionType, delayInSeconds, onComplete, target);
		}

		/// <summary>
		/// Fades the colour of the renderer's material to colour, after delayInSeconds.
		/// </summary>
		public static Coroutine FadeColourTo(MonoBehaviour host, Renderer renderer, Color colour, float duration, float delayInSeconds = 0.0f)
		{
			Material material = renderer.material;
			return Run(host, value => material.color = (Color)value, new object[] { material.color, colour }, duration, TransformData.TransitionType.Linear, delayInSeconds);
		}

		/// <summary>
		/// Turns the text to colour and back to its own colour within duration.
		/// </summary>
		public static void GlowText(MonoBehaviour host, Text text, Color colour, float duration)
		{
			Color original = text.color;
			Run(host, value => text.color = (Color)value, new object[] { original, colour, original }, duration, TransformData.TransitionType.Smooth);
		}

		/// <summary>
		/// Jolts the object's local position randomly by up to intensity, dying down to rest within
		/// duration.
		/// </summary>
		public static void Shake(MonoBehaviour host, GameObject target, float intensity, float duration)
		{
			Transform transform = target.transform;
			Vector3 origin = transform.localPosition;
			Run(host, value => transform.localPosition = origin + new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f) * (float)value,
				new object[] { intensity, 0.0f }, duration, TransformData.TransitionType.Linear);
		}

		/// <summary>
		/// Squashes and stretches the object wobbleCount times within duration, widening by up to
		/// widthChange while the height shrinks by up to heightChange (and the other way), dying down
		/// to the scale it had.
		/// </summary>
		public static void Wobble(MonoBehaviour host, GameObject target, float duration, float wobbleCount, float widthChange, float heightChange)
		{
			Transform transform = target.transform;
			Vector3 scale = transform.localScale;
			Run(host, value =>
			{
				float progress = (float)value;
				float wobble = Mathf.Sin(progress * wobbleCount * 2.0f * Mathf.PI) * (1.0f - progress);
				transform.localScale = scale + new Vector3(wobble * widthChange, -wobble * heightChange, 0.0f);
			}, new object[] { 0.0f, 1.0f }, duration, TransformData.TransitionType.Linear);
		}

		/// <summary>
		/// Rocks the object about its z axis, swinging up to intensity radians each way twice and
		/// dying down, within duration.
		/// </summary>
		public static Coroutine WiggleZ(MonoBehaviour host, GameObject target, float intensity, float duration)
		{
			Transform transform = target.transform;
			Vector3 angles = transform.localEulerAngles;
			return Run(host, value =>
			{
				float progress = (float)value;
				transform.localEulerAngles = angles + Vector3.forward * (Mathf.Sin(progress * 4.0f * Mathf.PI) * (1.0f - progress) * intensity * Mathf.Rad2Deg);
			}, new object[] { 0.0f, 1.0f }, duration, TransformData.TransitionType.Linear);
		}

		/// <summary>
		/// Moves the object along the Hermite curve from points[0] to points[1] (world positions) with
		/// the given tangents, after delayInSeconds.
		/// </summary>
		public static void HermiteSpline(MonoBehaviour host, GameObject target, Vector3[] points, Vector3[] tangents, float duration, Action<GameObject> onComplete, float delayInSeconds = 0.0f)
		{
			Transform transform = target.transform;
			Run(host, value => transform.position = Hermite.EvaluatePoint(points[0], points[1], tangents[0], tangents[1], (float)value, 1.0f),
				new object[] { 0.0f, 1.0f }, duration, TransformData.TransitionType.Linear, delayInSeconds, onComplete, target);
		}

		private static Coroutine Run(MonoBehaviour host, Action<object> setValue, object[] values, float duration, TransformData.TransitionType transitionType, float delayInSeconds = 0.0f, Action<GameObject> onComplete = null, GameObject target = null)
		{
			Action complete = null;
			if (null != onComplete)
			{
				complete = () => onComplete(target);
			}
			return TransitionManager.StartTransition(host, setValue, values, duration, CURVES[(int)transitionType], 1, delayInSeconds, complete);
		}
	}
}
