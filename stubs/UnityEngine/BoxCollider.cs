// Stand-in of the Unity runtime: UnityEngine.BoxCollider. Raycasts hit its world bounds: the axis-aligned box
// around the local box (center, size) carried through the transform.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }

		/// <summary>
		/// Unity tests the rotated box itself; here a rotated collider uses its larger axis-aligned
		/// bounds, so some rays that Unity misses will hit.
		/// </summary>
		internal override bool Intersect(Vector3 origin, Vector3 direction, out double distance)
		{
			distance = 0;
			Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; ++i)
			{
				Vector3 corner = m_Center + Vector3.Scale(m_Size * 0.5f,
					new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 world = transform.TransformPoint(corner);
				min = Vector3.Min(min, world);
				max = Vector3.Max(max, world);
			}
			double enter = double.NegativeInfinity, exit = double.PositiveInfinity;
			for (int axis = 0; axis < 3; ++axis)
			{
				double o = Axis(origin, axis), d = Axis(direction, axis), lo = Axis(min, axis), hi = Axis(max, axis);
				if (Math.Abs(d) < 1e-12)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				double t0 = (lo - o) / d, t1 = (hi - o) / d;
				enter = Math.Max(enter, Math.Min(t0, t1));
				exit = Math.Min(exit, Math.Max(t0, t1));
			}
			if (enter > exit || enter < 0)
				return false;
			distance = enter;
			return true;
		}

		private static double Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
	}
}
