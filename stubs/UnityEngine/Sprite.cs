// Stand-in of the Unity runtime: UnityEngine.Sprite, an image asset; sprites are blank placeholders here.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		/// <summary>An empty sprite, as the resource loader makes for a blank placeholder.</summary>
		internal Sprite() { }
	}
}
