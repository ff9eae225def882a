// Stand-in of the Unity runtime: UnityEngine.MeshRenderer, the renderer of a MeshFilter's mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer { }
}
