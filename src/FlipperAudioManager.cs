using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
    /// <summary>
    /// Flipper audio manager. Attached to a singleton in the scene.
    /// </summary>
    [Serializable]
    public class FlipperAudioManager : MonoBehaviour
    {
        /// <summary>
        /// The length of "_00" in the audio names..
        /// </summary>
        private const int AUDIO_NAME_REMOVAL_AMOUNT = 3;

        /// <summary>
        /// The instance of this singleton - this value is not nulled so we have a persistent audio manager for the game.
        /// </summary>
        public static FlipperAudioManager Instance { get; set; }

        /// <summary>
        /// The sound dict.
        /// </summary>
        public SoundDictionary SoundDict;

        /// <summary>
        /// The music source, public so we can stop it when we like.
        /// </summary>
        public AudioSource music;

        /// <summary>
        /// If we play sounds or not, defaults to true until set in options.
        /// </summary>
        public bool playSFX = true;

        /// <summary>
        /// If we play music or not, defaults to true until set in options.
        /// </summary>
        public bool playMusic = true;

        /// <summary>
        /// The audio manager.
        /// </summary>
        private AudioManager audioManager;

        /// <summary>
        /// The parent folder resources path.
        /// </summary>
        public string audioParentFolderResourcesPath = "Game/Audio/Groups/";

        /// <summary>
        /// A reference to the singleton is set for persistency.
        /// </summary>
        public void Awake()
        {
            // The last Awake wins, so with two managers in the scene the later one becomes
            // Instance.
            Instance = this;
            audioManager = AudioManager.Instance;
        }

        /// <summary>
        /// Initial setup.
        /// </summary>
        private void Start()
        {
            //look for saved prefs for playSFX playMusic

            //start with current values
            playMusic = SaveGameManager.Active.Music;
            playSFX = SaveGameManager.Active.SFX;

            //play state is handled differently as sfx is a lot.
            audioManager.SetSFXVolume(playSFX ? 1 : 0);

        }

        /// <summary>
        /// Populates the sound dict. Only meant to be used in editor! Messy function.
        /// Assumes worksfx in lab format for numbering schemes.
        /// </summary>
        public void PopulateSoundDict()
        {
            // Loads and unloads every clip in the folder, so this is refused in play mode.
            if (Application.isPlaying)
            {
                Debug.LogError("This function is only meant to be used in editor!");
                return;
            }

            //if we already have a dictionary, clear it
            if (SoundDict != null)
            {
                SoundDict.Clear();
            }
            else
            {
                SoundDict = new SoundDictionary();
            }

            // Counting assumes clips with the same base name come back next to each other; if they
            // do not, a base name is added twice.
            AudioClip[] audios = Resources.LoadAll<AudioClip>(audioParentFolderResourcesPath);

            //quickly iterate and count.
            string prevAudioName = string.Empty;
            string audioName = string.Empty;
            int numberOfSounds = 0;
            //iterate all audio in our folder.
            for (int i = 0; i < audios.Length; i++)
            {
                audioName = audios[i].name;
                // Names of three characters or fewer have no base name left once the suffix is
                // removed, so they are skipped.
                if (audioName.Length <= AUDIO_NAME_REMOVAL_AMOUNT)
                {
                    Debug.LogWarning("Invalid audio clip name: " + audioName.Length);
                    continue;
                }

                //remove the last 3 characters, e.g. _00
                audioName = audioName.Remove(audioName.Length - AUDIO_NAME_REMOVAL_AMOUNT);

                //if this is a new audio name, store the count of the previous one
                if (audioName != prevAudioName)
                {
                    if (prevAudioName != string.Empty && numberOfSounds > 0)
                    {
                        //add the complete number of this sound
                        SoundDict.Add(prevAudioName, numberOfSounds);
                    }

                    //reset audioname and number of occurances
                    prevAudioName = audioName;
                    numberOfSounds = 1;
                }
                else
                {
                    //if we've already encountered it then we just increment number of sounds
                    numberOfSounds++;
                }
            }

            //add the last sound
            if (prevAudioName != string.Empty && numberOfSounds > 0)
            {
                // The loop only stores a name when the next name differs, so the final group is
                // stored here.
                SoundDict.Add(prevAudioName, numberOfSounds);
            }

            //go through them in reverse unloading each clip.
            for (int i = audios.Length - 1; i >= 0; i--)
            {
                // The clips are loaded only for counting, so they are released again here.
                Resources.UnloadAsset(audios[i]);
            }

            return;
        }

        /// <summary>
        /// Plays the music.
        /// </summary>
        /// <param name="musicTrackName">The music track name. This could be represented differently e.g. 02 value changed.</param>
        public void PlayMusic(string musicTrackName)
        {
            if (null != music)
            {
                //if it's the same track, keep playing it.
                if (musicTrackName == music.clip.name)
                {
                    return;
                }

                music.Stop();
                // The old source is handed back to AudioManager before a new one is requested.
                audioManager.ReleaseSound(music);
            }

            music = audioManager.PlaySound(musicTrackName, "Music");
            if (null == music)
            {
                TDebug.LogWarning("Could not play music: " + musicTrackName);
                return;
            }

            music.loop = true;
            // Music plays at a quarter of the source's volume.
            music.volume = music.volume * 0.25f;
            // The source is created and then stopped, so ToggleMusic has a source to start later.
            if (!playMusic)
            {
                music.Stop();
            }
        }

        /// <summary>
        /// Plays the music.
        /// </summary>
        /// <param name="worldTheme">The world theme, part of the audio name.</param>
        /// <param name="difficulty">The difficulty, part of the audio name.</param>
        public void PlayMusic(FlipperLevelManager.LevelTheme worldTheme, int difficulty)
        {
            // e.g. theme World_02 at difficulty 1 gives "MU_World_02_01".
            string trackName = "MU_" + worldTheme.ToString() + "_" + difficulty.ToString("00");

            PlayMusic(trackName);
        }

        /// <summary>
        /// Crossfades the new music.
        /// </summary>
        /// <param name="trackName">Track name.</param>
        public void CrossfadeNewMusic(string trackName)
        {
            // Without a playing source there is nothing to fade from, so this falls back to a hard
            // switch.
            if (!playMusic || null == music)
            {
                PlayMusic(trackName);
            }

            else
            {
                if ((null != music) && trackName == music.clip.name)
                {
                    return;
                }

                StartCoroutine(CrossfadeNewMusicTrackCoroutine(trackName));
            }
        }

        /// <summary>
        /// Crossfades the new music.
        /// </summary>
        /// <param name="worldTheme">The theme of the world, which is a part of the audio file name.</param>
        /// <param name="difficulty">The difficulty, which is a part of the audio file name.</param>
        public void CrossfadeNewMusic(FlipperLevelManager.LevelTheme worldTheme, int difficulty)
        {
            string trackName = "MU_" + worldTheme.ToString() + "_" + difficulty.ToString("00");

            CrossfadeNewMusic(trackName);
        }

        /// <summary>
        /// Crossfades the new music track coroutine.
        /// </summary>
        /// <returns>Coroutine yield.</returns>
        /// <param name="musicTrackName">Track name.</param>
        private IEnumerator CrossfadeNewMusicTrackCoroutine(string musicTrackName)
        {
            AudioSource newMusic = audioManager.PlaySound(musicTrackName, "Music");
            if (null == newMusic)
            {
                TDebug.LogWarning("Could not play music: " + musicTrackName);
                yield break;
            }
            newMusic.loop = true;
            newMusic.volume = 0f;
            // The new track fades up to the old track's current volume, keeping the level steady
            // across the fade.
            float targetVolume = music.volume;

            float timer = 0f;
            while (timer < 1f)
            {
                timer += Time.deltaTime;

                // Lerp clamps, so the last frame, with timer past 1, leaves the new track at full
                // and the old at zero; the fade lasts about one second.
                newMusic.volume = Mathf.Lerp(0f, targetVolume, timer);
                music.volume = Mathf.Lerp(0f, targetVolume, (1 - timer));
                yield return null;
            }

            // The old source is released only after the fade, and music then points to the new
            // one.
            music.Stop();
            audioManager.ReleaseSound(music);
            music = newMusic;
        }

        /// <summary>
        /// Plays the sound.
        /// </summary>
        /// <param name="s">The sound name.</param>
        /// <returns>Invoked Audio Source.</returns>
        public AudioSource PlaySound(string s)
        {
            int soundNo = 1;
            //check that the sound exist in our dictionary.
            try
            {
                //pick from our value if we have more than one.
                soundNo = UnityEngine.Random.Range(1, SoundDict[s] + 1);
            }
            catch
            {
                TDebug.LogWarning("Could not find " + s + " in our sound dictionary.");
                return null;
            }

            return PlaySound(s, soundNo);
        }

        /// <summary>
        /// Plays a given sound.
        /// </summary>
        /// <param name="s">The Clip Name.</param>
        /// <param name="soundNo">The number of the sounds played.</param>
        /// <returns>Invoked Audio Source.</returns>
        public AudioSource PlaySound(string s, int soundNo)
        {
            //integers format with whatever we want, which makes our padding format a lot easier.
            string soundID = s + "_" + soundNo.ToString("00");

            // Auto-released sources return to AudioManager by themselves; the caller must not keep
            // using the source.
            AudioSource source = audioManager.PlayAutoReleaseSound(soundID, "Global");
            // Every one-shot sound is set to 0.3, whatever volume the group uses.
            source.volume = 0.3f;
            return source;
        }

        /// <summary>
        /// Plays a sound persistently
        /// </summary>
        /// <param name="s">The Clip Name.</param>
        /// <returns>Invoked Audio Source.</returns>
        public AudioSource PlaySoundPersistant(string s)
        {
            //generate a random number with our number of s as the max, we want each instance to be unique.
            string soundID = string.Empty;

            try
            {
                int soundNo = UnityEngine.Random.Range(1, SoundDict[s] + 1);
                soundID = s + "_" + soundNo.ToString("00");
            }
            catch
            {
                TDebug.LogWarning("Could not find " + s + " in our sound dictionary.");
                return null;
            }
 
            // Not auto-released; the caller must hand it back through ReleaseSound.
            return audioManager.PlaySound(soundID, "Global");
        }

        /// <summary>
        /// Plays a sound persistently
        /// </summary>
        /// <param name="s">String representing unique sound ID</param>
        /// <param name="soundNo">The sound no</param>
        /// <returns>Audio source that corresponds to sound played.</returns>
        public AudioSource PlaySoundPersistant(string s, int soundNo)
        {
            //integers format with whatever we want, which makes our padding format a lot easier.
            string soundID = s + "_" + soundNo.ToString("00");

            return audioManager.PlaySound(soundID, "Global");
        }

        /// <summary>
        /// Releases a sound
        /// </summary>
        /// <param name="source">The sound source to release</param>
        public void ReleaseSound(AudioSource source)
        {
            audioManager.ReleaseSound(source);
        }

        /// <summary>
        /// Toggles music on/off.
        /// </summary>
        /// <param name="saveResult">If true, result of toggle is persistently saved.</param>
        /// <returns>Returns state of Music after toggling.</returns>
        public bool ToggleMusic(bool saveResult = true)
        {
            //toggle functionality is handled when we have a valid source.
            if (music.isPlaying)
            {
                music.Stop();
            }
            else
            {
                music.Play();
            }

            // Save state of music.
            playMusic = music.isPlaying;

            if (saveResult)
            {
                SaveGameManager.Active.Music = playMusic;
                return SaveGameManager.Active.Music;
            }

            return playMusic;
        }

        /// <summary>
        /// Toggles SFX on/off.
        /// </summary>
        /// <param name="saveResult">If true, result of toggle is persistently saved.</param>
        /// <returns>Returns state of SFX after toggling.</returns>
        public bool ToggleSFX(bool saveResult = true)
        {
            // Flips the flag without checking the current volume, so calls must be paired to
            // restore the previous state.
            playSFX = !playSFX;
            // Set volume in specific instances. We don't toggle global playback like music.
            audioManager.SetSFXVolume(playSFX ? 1f : 0f);

            if (saveResult)
            {
                SaveGameManager.Active.SFX = playSFX;
                return SaveGameManager.Active.SFX;
            }

            return playSFX;
        }
    }
}
