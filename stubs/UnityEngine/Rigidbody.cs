// Stand-in of the Unity runtime: UnityEngine.Rigidbody. No simulation: it holds its settings, and its position
// and rotation are the transform's.
namespace UnityEngine
{
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }

	public class Rigidbody : Component
	{
		[SerializeField] private bool m_IsKinematic;
		[SerializeField] private bool m_UseGravity = true;
		[SerializeField] private RigidbodyInterpolation m_Interpolate;

		public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
		public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
		public RigidbodyInterpolation interpolation { get => m_Interpolate; set => m_Interpolate = value; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
	}
}
