// Stand-in of the Unity runtime: UnityEngine.RaycastHit, what Physics.Raycast reports.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Collider m_Collider;
		private Vector3 m_Point;

		internal RaycastHit(Collider collider, Vector3 point)
		{
			m_Collider = collider;
			m_Point = point;
		}

		public Collider collider => m_Collider;
		public Vector3 point => m_Point;
	}
}
