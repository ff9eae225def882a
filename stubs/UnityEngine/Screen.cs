// Stand-in of the Unity runtime: UnityEngine.Screen, the device's screen: 1920x1080 pixels. There is no display
// to dim, so sleepTimeout is only kept.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
