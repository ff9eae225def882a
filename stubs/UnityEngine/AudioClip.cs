// Stand-in of the Unity runtime: UnityEngine.AudioClip. Clips are blank placeholders: no samples, zero length.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>An empty clip, as the resource loader makes for a blank placeholder.</summary>
		internal AudioClip() { }
	}
}
