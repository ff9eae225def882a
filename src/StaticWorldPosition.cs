using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Keeps the given transform at the world position it had when it was handed over, so it stays
	/// put while its parents move.
	/// </summary>
	public class StaticWorldPosition : MonoBehaviour
	{
		public Transform staticTransformPosition;

		private Transform pinnedTransform;
		private Vector3 pinnedPosition;

		private void LateUpdate()
		{
			if (staticTransformPosition != pinnedTransform)
			{
				// A newly given transform is pinned where it is now.
				pinnedTransform = staticTransformPosition;
				pinnedPosition = pinnedTransform ? pinnedTransform.position : Vector3.zero;
			}
			else if (pinnedTransform)
			{
				pinnedTransform.position = pinnedPosition;
			}
		}
	}
}
