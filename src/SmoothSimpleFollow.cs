using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Follows a target's position at an offset, smoothed over smoothingTime (the World_02 fox
	/// glow follows the fox's hips).
	/// </summary>
	public class SmoothSimpleFollow : MonoBehaviour
	{
		public Transform target;
		public Vector3 offset;
		public float smoothingTime = 0.1f;

		private Vector3 velocity;

		public void UpdateTarget(Transform target, bool moveInstantly)
		{
			this.target = target;
			velocity = Vector3.zero;
			if (moveInstantly)
			{
				transform.position = target.position + offset;
			}
		}

		private void LateUpdate()
		{
			if (null != target)
			{
				transform.position = Vector3.SmoothDamp(transform.position, target.position + offset, ref velocity, smoothingTime);
			}
		}
	}
}
