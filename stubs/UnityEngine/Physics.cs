// Stand-in of the Unity runtime: UnityEngine.Physics. No simulation: raycasts test the colliders of the active
// scene objects and report the nearest hit.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>Casts a ray against the colliders on the layers of layerMask; true with the nearest hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return false;
			double best = maxDistance;
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				if (collider.Intersect(origin, dir, out double distance) && distance <= best)
				{
					best = distance;
					found = true;
					hitInfo = new RaycastHit(collider, origin + dir * (float)distance);
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
	}
}
