// Stand-in of the Unity runtime: UnityEngine.MeshFilter, which holds the mesh its renderer draws.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;

		public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
	}
}
