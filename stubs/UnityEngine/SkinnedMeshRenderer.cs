// Stand-in of the Unity runtime: UnityEngine.SkinnedMeshRenderer, a renderer that holds its materials and the
// bones its mesh is skinned to.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Transform[] m_Bones = new Transform[0];

		public Transform[] bones { get => (Transform[])m_Bones.Clone(); set => m_Bones = (Transform[])value.Clone(); }
	}
}
