// Stand-in of the Unity runtime: UnityEngine.QualitySettings and SystemInfo. The device reports Unity's default
// quality levels and 4 GB of memory; nothing is drawn, so setting a quality level changes nothing.
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public sealed class SystemInfo
	{
		/// <summary>Megabytes of memory.</summary>
		public static int systemMemorySize => 4096;
	}
}
