using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Managers/FlipperAudioManager. Its SoundDict counts the variants of each
	/// sound effect (UI_click_01, UI_click_02, ... count 2 for UI_click) among the clips of the Global
	/// group, as the editor's PopulateSoundDict fills it.
	/// </summary>
	public static class FlipperAudioManagerPrefab
	{
		[Prefab("Managers/FlipperAudioManager")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("FlipperAudioManager");
			FlipperAudioManager audioManager = root.AddComponent<FlipperAudioManager>();
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (AudioClip clip in Resources.LoadAll<AudioClip>(audioManager.audioParentFolderResourcesPath + "Global"))
			{
				// Clip names end in a two-digit variant number, e.g. "_01".
				string soundName = clip.name.Remove(clip.name.Length - 3);
				int count;
				counts.TryGetValue(soundName, out count);
				counts[soundName] = count + 1;
			}
			audioManager.SoundDict = new SoundDictionary();
			foreach (KeyValuePair<string, int> pair in counts)
			{
				audioManager.SoundDict.Add(pair.Key, pair.Value);
			}
			return root;
		}
	}
}
