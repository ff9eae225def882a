// Stand-in of the Unity runtime: UnityEngine.Animation (legacy). Plays no clips: it holds whether it is playing.
namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		private bool playing;

		public bool isPlaying => playing;

		/// <summary>Plays the default clip; true, as it has one to play.</summary>
		public bool Play()
		{
			playing = true;
			return true;
		}

		public void Stop() { playing = false; }
	}
}
