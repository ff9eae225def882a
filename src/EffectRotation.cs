/*
 * Spins a UI element about its forward axis at rotationSpeed degrees per second, taking part in
 * updates only while enabled.
 */
using UnityEngine;

namespace Briteto
{
	public class EffectRotation : BritetoBehaviour
	{
		/// <summary>
		/// Degrees per second; a negative value spins the other way.
		/// </summary>
		public float rotationSpeed;

		private RectTransform myRectTrans;

		protected override void Awake()
		{
			base.Awake();
			myRectTrans = GetComponent<RectTransform>();
		}
		
		public override void UpdateScript()
		{
			myRectTrans.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
		}

		protected override void OnEnable()
		{
			BritetoBehaviourManager.AddUpdate(this);
		}

		protected override void OnDisable()
		{
			BritetoBehaviourManager.RemoveUpdate(this);
		}
	}
}
