// Stand-in of the Unity runtime: UnityEngine.Application. Data is kept in the folder named by the environment
// variable FLIPPER_DATA when it is set, else in a "Flipper" folder in the user's local data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by Quit: the device loop (Player.Run) ends.</summary>
		internal static bool quitRequested;

		public static bool isPlaying => true;
		public static string version => "1.0";
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("FLIPPER_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Flipper");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit() { quitRequested = true; }
	}

	/// <summary>The languages the game asks about (Unity's values).</summary>
	public enum SystemLanguage { English = 10 }
}
