// Stand-in of the Unity runtime: UnityEngine.Collider, the base of the colliders Physics.Raycast tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		/// <summary>Distance along the normalized direction to where the ray enters this collider; false if it
		/// misses or starts inside.</summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 direction, out double distance)
		{
			distance = 0;
			return false;
		}
	}
}
