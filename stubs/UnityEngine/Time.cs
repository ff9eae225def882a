// Stand-in of the Unity runtime: UnityEngine.Time. The player loop (Player.Frame) advances it by a fixed step of
// 1/30 s a frame; game time is worked out from the frame count, so long runs stay on the frame grid.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds of one frame.</summary>
		internal const float Step = 1f / 30f;
		/// <summary>Slack when comparing game times, for the rounding of float waits.</summary>
		internal const double Tolerance = 1e-5;

		/// <summary>Game time in seconds.</summary>
		internal static double now => frameCount / 30.0;

		public static float time => (float)now;
		public static float deltaTime => Step;
		public static float fixedDeltaTime => Step;
		/// <summary>Frames run since the player started (Player.Frame counts them; Player.Reset sets 0).</summary>
		public static int frameCount { get; internal set; }
	}
}
