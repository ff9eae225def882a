// Stand-in of the Unity runtime: UnityEngine.AudioListener, the scene's ears; nothing is heard here.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour { }
}
