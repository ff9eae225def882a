// Stand-in of the Unity runtime: UnityEngine.PlayerPrefs (the int keys the game keeps). The keys live in memory;
// Save writes them to PlayerPrefs.txt under Application.persistentDataPath, one "key=value" line each, and they
// are read back from there when the player starts (Player.Reset).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
					Load();
				return values;
			}
		}

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value)); }

		/// <summary>Reads the saved keys back (none if nothing was saved), dropping unsaved changes.</summary>
		internal static void Load()
		{
			values = new Dictionary<string, int>();
			if (File.Exists(FilePath))
			{
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int split = line.LastIndexOf('=');
					values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
				}
			}
		}
	}
}
