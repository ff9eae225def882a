using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Device settings: the graphics quality level for the device's memory and how long the screen
	/// stays awake.
	/// </summary>
	public static class AutoGraphicsDetectManager
	{
		/// <summary>
		/// Devices with less than minimumMemoryMB of memory get lowQualityLevel, the others the highest
		/// quality level.
		/// </summary>
		public static void AutoDetectGraphicsQuality(int lowQualityLevel, int minimumMemoryMB, bool applyExpensiveChanges)
		{
			int level = (SystemInfo.systemMemorySize < minimumMemoryMB) ? lowQualityLevel : QualitySettings.names.Length - 1;
			QualitySettings.SetQualityLevel(level, applyExpensiveChanges);
		}

		/// <summary>
		/// The screen dims after seconds without input, or never when neverSleep is set.
		/// </summary>
		public static void SetSleepTimeOut(int seconds, bool neverSleep)
		{
			Screen.sleepTimeout = neverSleep ? SleepTimeout.NeverSleep : seconds;
		}
	}
}
