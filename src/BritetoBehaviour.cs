using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Base of the library's behaviours. Per-frame work goes in UpdateScript, LateUpdateScript and
	/// FixedUpdateScript, which BritetoBehaviourManager calls only while the behaviour is registered
	/// with it; registering is each subclass's own business.
	/// </summary>
	public class BritetoBehaviour : MonoBehaviour
	{
		/// <summary>
		/// This object's transform, cached in Awake.
		/// </summary>
		protected Transform myTransform;

		protected virtual void Awake()
		{
			myTransform = transform;
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void UpdateScript()
		{
		}

		public virtual void LateUpdateScript()
		{
		}

		public virtual void FixedUpdateScript()
		{
		}
	}
}
