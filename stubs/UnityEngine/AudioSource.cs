// Stand-in of the Unity runtime: UnityEngine.AudioSource. Plays nothing: it holds its settings and whether it is
// playing. A looping source plays until stopped; any other stops at the end of its clip, and clips are blank
// placeholders of no length (AudioClip), so at the end of the frame Play was called in.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private bool m_Mute;
		private bool playing;
		private int playFrame;

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

		public bool mute { get => m_Mute; set => m_Mute = value; }

		public bool isPlaying => playing && (loop || Time.frameCount == playFrame);

		public void Play()
		{
			playing = true;
			playFrame = Time.frameCount;
		}

		public void Stop() { playing = false; }
	}
}
