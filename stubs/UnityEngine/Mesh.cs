// Stand-in of the Unity runtime: UnityEngine.Mesh, which holds its vertex data; nothing is drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		[SerializeField] private Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] private int[] m_Triangles = new int[0];
		[SerializeField] private Vector2[] m_UV = new Vector2[0];

		public Mesh() { }

		/// <summary>Copies, as in Unity: the arrays given or read are the mesh's own copies.</summary>
		public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
		public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])value.Clone(); }

		/// <summary>Lighting and culling data are not kept here.</summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}
}
