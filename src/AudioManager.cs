using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Plays clips by name from named clip groups through a pool of audio sources. A group's clips
	/// are the AudioClips under Game/Audio/Groups/&lt;group&gt;/. PlaySound hands out a source the caller
	/// gives back with ReleaseSound; PlayAutoReleaseSound's sources come back by themselves once they
	/// stop playing. The Music group is music; every other group is sound effects.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		#region Constants
		public const string AUDIO_GROUPS_RESOURCES_PATH = "Game/Audio/Groups/";
		public const string MUSIC_GROUP_NAME = "Music";
		#endregion

		#region Fields
		public static AudioManager Instance { get; private set; }

		private readonly Dictionary<string, Dictionary<string, AudioClip>> clipGroups = new Dictionary<string, Dictionary<string, AudioClip>>();
		private readonly Stack<AudioSource> freeSources = new Stack<AudioSource>();
		private readonly Dictionary<AudioSource, string> sourceGroups = new Dictionary<AudioSource, string>();
		private readonly List<AudioSource> autoReleaseSources = new List<AudioSource>();
		private float sfxVolume = 1f;
		#endregion

		#region Unity callbacks
		private void Awake()
		{
			Instance = this;
		}

		private void Update()
		{
			for (int i = autoReleaseSources.Count - 1; i >= 0; i--)
			{
				if (!autoReleaseSources[i].isPlaying)
				{
					ReleaseSound(autoReleaseSources[i]);
				}
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Creates the pool of sources.
		/// </summary>
		public void Initialise(int sourceCount)
		{
			for (int i = 0; i < sourceCount; i++)
			{
				freeSources.Push(CreateSource());
			}
		}

		/// <summary>
		/// The engine stand-in has no mixer, so the manager applies the effects volume to the
		/// sources itself (SetSFXVolume).
		/// </summary>
		public void LoadAudioMixer(string mixerName)
		{
		}

		/// <summary>
		/// Loads the clips of a group, found by their names.
		/// </summary>
		public void AddAudioClipGroup(string groupName)
		{
			Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
			foreach (AudioClip clip in Resources.LoadAll<AudioClip>(AUDIO_GROUPS_RESOURCES_PATH + groupName))
			{
				clips[clip.name] = clip;
			}
			clipGroups[groupName] = clips;
		}

		/// <summary>
		/// Sets the volume of the sound effects: 0 silences them, playing or to come; music is left
		/// alone.
		/// </summary>
		public void SetSFXVolume(float volume)
		{
			sfxVolume = volume;
			foreach (KeyValuePair<AudioSource, string> pair in sourceGroups)
			{
				pair.Key.mute = IsMuted(pair.Value);
			}
		}

		/// <summary>
		/// Plays a clip of a group on a source of the pool, or gives null if the group has no clip of
		/// that name. Give the source back with ReleaseSound.
		/// </summary>
		public AudioSource PlaySound(string soundName, string groupName)
		{
			Dictionary<string, AudioClip> clips;
			AudioClip clip;
			if (!clipGroups.TryGetValue(groupName, out clips) || !clips.TryGetValue(soundName, out clip))
			{
				Debug.LogWarning("AudioManager: no clip " + soundName + " in group " + groupName);
				return null;
			}

			AudioSource source = (freeSources.Count > 0) ? freeSources.Pop() : CreateSource();
			source.clip = clip;
			source.loop = false;
			source.volume = 1f;
			source.mute = IsMuted(groupName);
			sourceGroups[source] = groupName;
			source.Play();
			return source;
		}

		/// <summary>
		/// Plays a clip like PlaySound; the source goes back to the pool by itself when it stops.
		/// </summary>
		public AudioSource PlayAutoReleaseSound(string soundName, string groupName)
		{
			AudioSource source = PlaySound(soundName, groupName);
			if (null != source)
			{
				autoReleaseSources.Add(source);
			}
			return source;
		}

		/// <summary>
		/// Stops a source and puts it back in the pool.
		/// </summary>
		public void ReleaseSound(AudioSource source)
		{
			if (!sourceGroups.Remove(source))
			{
				return;
			}
			autoReleaseSources.Remove(source);
			source.Stop();
			source.clip = null;
			freeSources.Push(source);
		}
		#endregion

		#region Private methods
		private AudioSource CreateSource()
		{
			GameObject sourceObject = new GameObject("AudioSource");
			sourceObject.transform.SetParent(transform, false);
			return sourceObject.AddComponent<AudioSource>();
		}

		private bool IsMuted(string groupName)
		{
			return MUSIC_GROUP_NAME != groupName && sfxVolume <= 0f;
		}
		#endregion
	}
}
